/*
 * Emits an assignment that sets a basic type node's variable to the complex initialization
 * instance registered for the current element and that node. The left side comes from the
 * expression generator, prefixed with the current instance name. Nodes the dynamic instances list
 * has no instance for yield an empty string rather than a statement.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal class ComplexElementInitializationGenerator : IAdditionalGeneration
    {
        /// <summary>
        /// The filter has no state, so one shared instance serves every generator.
        /// </summary>
        private static readonly FilterImpl s_Singleton = new FilterImpl();

        public string Generate(ICurrentGenerationInfoProvider infoProv, ITypeNode tn)
        {
            System.Diagnostics.Debug.Assert(tn is IBasicTypeNode);

            string stComplexInst = infoProv.DynamicInstances.GetComplexInitInstance(infoProv.CurrentVisualElement, tn);
            // An empty string is returned, and a visitor that collects the results still adds it
            // to its list.
            if (stComplexInst == null)
                return string.Empty;

            ITypeNodeExpressionGenerator gen = APEnvironment.CreateExpressionGenerator();
            gen.Prefix = infoProv.CurrentInstanceName;
            gen.Node = tn;

            string stLeft = gen.Expression;

            // With left side "a.b" and instance "c" this produces "a.b := c;" followed by a line
            // break.
            string stGenerated = string.Format("{0} := {1};{2}",
                    stLeft,            // left side variable
                    stComplexInst,     // right side value
                    System.Environment.NewLine);
            return stGenerated;
        }

        #region Filter

        public ITypeNodeFilter Filter
        {
            get { return s_Singleton; }
        }

        private class FilterImpl : ITypeNodeFilter
        {
            public bool AcceptsTypeNode(ICurrentGenerationInfoProvider infoProv, ITypeNode tn)
            {
                // Accepts only basic type nodes that carry the ComplexElementInitProvider
                // attribute.
                return (tn is IBasicTypeNode) && Utilities.NodeHasOldAttribute(tn, CommonAttributes.ComplexElementInitProvider, "ComplexElementInitProvider");
            }
        }
        #endregion
    }
}
