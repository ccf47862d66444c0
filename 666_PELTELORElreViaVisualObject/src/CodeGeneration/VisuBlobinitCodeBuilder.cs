/*
 * Builds one nested structure initialization expression from a sequence of OpenStruct,
 * AppendAssignment and CloseStruct calls. Assignments collect in one flat list, and a stack
 * remembers where each open struct began in that list. Closing a struct collapses the assignments
 * added since its opening into one structure initialization. That initialization either becomes a
 * member assignment in the enclosing struct or, for the outermost struct, the builder's result.
 * The overlay subclass uses type id 0 and a fixed rectangle structure type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal class VisuBlobInitCodeBuilder
    {
        #region fields

        private readonly IStructuredTypeNode _optNode;
        private readonly int _typeId;
        private readonly ILocalCodegenTypesMap _optTypesMap;
        private readonly LanguageModelHelper _lmHelp;
        private IStructureInitialization _result = null;

        private readonly Stack<StructTuple> _structStack = new Stack<StructTuple>();
        private readonly List<IAssignmentExpression> _initExprs = new List<IAssignmentExpression>();

        #endregion

        #region ctor

        /// <summary>
        /// Creates a builder for a blob element that is associated to a visual element (normal case)
        /// </summary>
        /// <param name="node">The visualelement's node</param>
        /// <param name="optTypesMap">maps the visual types to the ElreVia types.</param>
        /// <param name="lmHelp"></param>
        internal VisuBlobInitCodeBuilder(IStructuredTypeNode node, ILocalCodegenTypesMap optTypesMap, LanguageModelHelper lmHelp)
        {
            System.Diagnostics.Debug.Assert(node != null, "node != null");
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");
            _optNode = node;
            // The type id is read from the node's VisuBlobInit attribute. int.Parse throws if the
            // attribute is not an integer.
            _typeId = int.Parse(_optNode.Attributes.GetAttributeValue("VisuBlobInit"));
            _optTypesMap = optTypesMap;
            _lmHelp = lmHelp;
        }

        /// <summary>
        /// Creates a builder for a blob element that is NOT associated to a visual element (like specials)
        /// </summary>
        /// <param name="iTypeID">The index into the types array of the nParam1 variable</param>
        /// <param name="optTypesMap">maps the visual types to the ElreVia types.</param>
        /// <param name="lmHelp"></param>
        internal VisuBlobInitCodeBuilder(int iTypeID, ILocalCodegenTypesMap optTypesMap, LanguageModelHelper lmHelp)
        {
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");
            _optNode = null;
            _typeId = iTypeID;
            _optTypesMap = optTypesMap;
            _lmHelp = lmHelp;
        }


        #endregion

        #region public interface

        public void AppendAssignment(IExpression lvalue, IExpression rvalue)
        {
            System.Diagnostics.Debug.Assert(lvalue != null, "lvalue != null");
            System.Diagnostics.Debug.Assert(rvalue != null, "rvalue != null");

            // Both sides are duplicated, so the caller's expression objects are not placed into
            // this tree.
            _initExprs.Add(this._lmHelp.Builder.CreateAssignmentExpression(null, this._lmHelp.Duplicate(lvalue), this._lmHelp.Duplicate(rvalue)));
        }

        public void CloseStruct()
        {
            System.Diagnostics.Debug.Assert(_structStack.Count > 0, "_structStack.Count > 0");
            StructTuple str = this._structStack.Pop();
            // The number of assignments added since this struct opened. For example, opened at
            // index 2 with 5 now present, 3 assignments are taken starting at index 2.
            int iIndexInto_initExprs = this._initExprs.Count - str.ExpressionIndexOpen;
            if (iIndexInto_initExprs >= 0)
            {
                List<IAssignmentExpression> list = _initExprs.GetRange(str.ExpressionIndexOpen, iIndexInto_initExprs);
                this._initExprs.RemoveRange(str.ExpressionIndexOpen, iIndexInto_initExprs);
                var init = this._lmHelp.Builder.CreateStructureInitialisation(null, list);
                if (str.StructVar != null)
                {
                    // In the enclosing struct, the nested members are replaced by one assignment
                    // of the whole struct to its member.
                    _initExprs.Add(this._lmHelp.Builder.CreateAssignmentExpression(null, str.StructVar, init));
                }
                else
                {
                    Debug.Assert(this._structStack.Count == 0, "_structStack.Count == 0");
                    // Only the outermost struct has no member var. Closing it sets the result, and
                    // ElementInitResult stays null until then.
                    _result = (IStructureInitialization)init;
                }
            }
        }

        public void OpenStruct(String memberVar)
        {
            IExpression var = null;
            // Only nested structs need a member name. For the outermost struct the name is
            // ignored.
            if (_structStack.Count > 0)
            {
                if (memberVar != null)
                {
                    var = _lmHelp.CreateVarExpr(memberVar);
                }
                else
                {
                    System.Diagnostics.Debug.Fail("For inner structures, a member var is mandatory");
                    throw new System.ArgumentNullException("structMemberVar", "For inner structures, a member var is mandatory");
                }
            }
            _structStack.Push(new StructTuple(_initExprs.Count, var));
        }

        private class StructTuple
        {
            public readonly int ExpressionIndexOpen; // Stores index into _initExprs where struct initialisation starts.
            public readonly IExpression StructVar;

            public StructTuple(int index, IExpression var)
            {
                this.ExpressionIndexOpen = index;
                this.StructVar = var;
            }
        }

        public IExpression ElementInitResult
        {
            get
            {
                return this._result;
            }
        }


        public IStructuredTypeNode OptNode { get { return this._optNode; } }
        public int TypeId { get { return this._typeId; } }
        internal ILocalCodegenTypesMap OptTypesMap { get { return _optTypesMap; } }

        public virtual String StructureType
        {
            get
            {
                return Utilities.GetTypeWithOptionalNamespacePrefix(OptNode, OptTypesMap);
            }
        }
        #endregion
    }

    internal class VisuOverlayBlobInitCodeBuilder : VisuBlobInitCodeBuilder
    {
        #region c'tors

        /// <summary>
        /// Passes type id 0 and no node. StructureType is overridden below, so the base version,
        /// which reads OptNode, is not used here.
        /// </summary>
        public VisuOverlayBlobInitCodeBuilder(ILocalCodegenTypesMap optTypesMap, LanguageModelHelper lmHelp)
            : base(0, optTypesMap, lmHelp)
        {
        }
        #endregion

        public override string StructureType
        {
            get
            {
                return Utilities.GetTypeWithOptionalNamespacePrefixString("VisuStructRectangle", OptTypesMap);
            }
        }
    }
}
