/*
 * Walks a type node tree and, for each node, runs every additional generator whose filter accepts
 * it, keeping the generated text. Children are visited before their parent, so a node's statements
 * come after those of everything below it. The visitor also passes itself to filters and
 * generators as the info provider, exposing the context, visual element, instance name and dynamic
 * instances given to the constructor. Output goes to the list read through GeneratedExpressions,
 * except for nodes where LanguageModelUtils.MustOmitColumnVarAssign is true. Those go to the
 * statement queue, which SetStatementQueue has to set before visiting starts.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// A single instance can visit several nodes, and generated text keeps piling up in the same
    /// list across all of those visits.
    /// </summary>
    internal class AdditionalCodeGeneratorVisitor : ITypeNodeVisitor, ICurrentGenerationInfoProvider
    {
        #region Private fields

        /// <summary>
        /// Used for generators whose Filter is null, so such a generator runs on every node.
        /// </summary>
        private ITypeNodeFilter _defaultFilter = new AcceptAllFilter();
        private IEnumerable<IAdditionalGeneration> _generators;
        /// <summary>
        /// Holds statements in the order they were produced; GeneratedExpressions returns this live
        /// list.
        /// </summary>
        private List<string> _generatedStatements = new List<string>();
        private string _elementInstance;
        private IVisualElem _currentVisualElement;
        private readonly DynamicInstancesList_Base _dynInstances;
        private readonly CodeGenContext _context;
        /// <summary>
        /// If this is null, statements for nodes that must omit the column variable assignment are
        /// produced but kept nowhere.
        /// </summary>
        private CodeGenerationTableDefinition.StatementQueue _statementQueue;
        #endregion
        #region Construction
        public AdditionalCodeGeneratorVisitor(CodeGenContext context, IVisualElem elem, string stInstance, IEnumerable<IAdditionalGeneration> generators, DynamicInstancesList_Base dynInsts)
        {
            if (context == null)
                throw new System.ArgumentNullException("context");
            _context = context;
            _elementInstance = stInstance;
            _currentVisualElement = elem;
            _dynInstances = dynInsts;
            // A null generator sequence becomes an empty array, so DoVisit then produces nothing.
            if (generators == null)
            {
                _generators = new IAdditionalGeneration[0];
            }
            else
            {
                _generators = generators;
            }
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Must be called before Accept starts the walk, or queued statements for that walk are
        /// lost.
        /// </summary>
        internal void SetStatementQueue(CodeGenerationTableDefinition.StatementQueue aStatementQueue)
        {
            _statementQueue = aStatementQueue;
        }
        #endregion
        #region Public methods

        public IEnumerable<string> GeneratedExpressions
        {
            get
            {
                return _generatedStatements;
            }
        }

        #endregion

        #region ITypeNodeVisitor Members

        public void visit(IDynamicArrayNode node)
        {
            DoVisit(node);
        }

        public void visit(IBasicTypeNode node)
        {
            DoVisit(node);
        }

        public void visit(IPointerTypeNode node)
        {
            DoVisit(node);
        }

        public void visit(IArrayTypeNode node)
        {
            DoVisit(node);
        }

        public void visit(IStructuredTypeNode node)
        {
            DoVisit(node);
        }

        public void visit(IVisualizationNode node)
        {
            DoVisit(node);
        }
        /// <summary>
        /// Recurses first and generates afterwards, so for a root R with child C, all output for C
        /// comes before output for R.
        /// </summary>
        private void DoVisit(ITypeNode node)
        {
            foreach (ITypeNode childNode in node)
            {
                childNode.Accept(this);
            }

            // generate the code only AFTER possible children are generated (Need them for a possible back reference in the interface structure)
            string stGenerated;
            foreach (IAdditionalGeneration adgen in _generators)
            {
                // A filter supplied by the generator always takes precedence; the accept-all
                // default applies only when Filter is null.
                bool bDoGen =
                    (adgen.Filter != null && adgen.Filter.AcceptsTypeNode(this, node))
                    || (adgen.Filter == null && _defaultFilter.AcceptsTypeNode(this, node));
                if (bDoGen)
                {
                    stGenerated = adgen.Generate(this, node);
                    // Nodes for which this is true have their statement routed to the queue and
                    // kept out of GeneratedExpressions.
                    if(LanguageModelUtils.MustOmitColumnVarAssign(node))
                    {
                        if (_statementQueue != null)
                        {
                            _statementQueue.Enqueue(stGenerated);
                        }
                    }
                    else
                    {
                        _generatedStatements.Add(stGenerated);
                    }
                }
            }
        }

        #endregion

        #region ICurrentGenerationInfoProvider Members

        public CodeGenContext CodeGenContext
        {
            get { return _context; }
        }

        public IVisualElem CurrentVisualElement
        {
            get { return _currentVisualElement; }
        }

        public string CurrentInstanceName
        {
            get { return _elementInstance; }
        }

        public DynamicInstancesList_Base DynamicInstances
        {
            get { return _dynInstances; }
        }
        #endregion

        #region Nested classes

        /// <summary>
        /// Stateless filter that accepts every node.
        /// </summary>
        private class AcceptAllFilter : ITypeNodeFilter
        {
            public bool AcceptsTypeNode(ICurrentGenerationInfoProvider infoProv, ITypeNode tn)
            {
                return true;
            }
        }
        #endregion
    }
}
