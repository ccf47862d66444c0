/*
 * Emits, for each basic type node flagged as an input, an assignment of the address of GenInp to
 * that node's variable. The filter admits a node only if the current element's input configuration
 * has configured input or uses standard input handling. The left side is built by the expression
 * generator, prefixed with the current instance name.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// heavy lifter to split textnode_input init
    /// </summary>
    internal class InputTypeNodeInitialisationGenerator : IAdditionalGeneration
    {
        #region Construction

        internal InputTypeNodeInitialisationGenerator()
        { }

        #endregion
        #region Public methods

        /// <summary>
        /// Expects a basic type node; other nodes are asserted against only in debug builds.
        /// </summary>
        public string Generate(ICurrentGenerationInfoProvider infoProv, ITypeNode tn)
        {
            // only basically expected
            IBasicTypeNode node = tn as IBasicTypeNode;
            System.Diagnostics.Debug.Assert(node != null);

            ITypeNodeExpressionGenerator gen = APEnvironment.CreateExpressionGenerator();
            gen.Prefix = infoProv.CurrentInstanceName;
            gen.Node = node;
            string stLeft = gen.Expression;

            // With left side "x.y" this produces "x.y := ADR(GenInp);" followed by a line break.
            string stGenerated = string.Format("{0} := ADR({1});{2}",
                    stLeft,            // left side variable
                    "GenInp",
                    System.Environment.NewLine);
            return stGenerated;
        }

        #endregion
        #region Properties

        /// <summary>
        /// A new filter object is returned on each access; it keeps no state, so this makes no
        /// difference to results.
        /// </summary>
        public ITypeNodeFilter Filter
        {
            get { return new InputTypeNodeFilter(); }
        }
        #endregion
        #region Nested types

        internal class InputTypeNodeFilter : ITypeNodeFilter
        {
            public bool AcceptsTypeNode(ICurrentGenerationInfoProvider infoProv, ITypeNode tn)
            {
                // The input configuration is looked up only after the attribute check passes, and
                // it is read without a null check.
                IBasicTypeNode bnode = tn as IBasicTypeNode;
                // must have Input flag and must have a Expression node
                if (bnode != null && Utilities.NodeHasOldAttribute(bnode, CommonAttributes.Input, "Input"))
                {
                    // if true, it is systemvariable, if false it is usual input or none (not by attribute "Variable")
                    IInputConfiguration inputConfig = Utilities.GetInputConfiguration(infoProv.CurrentVisualElement, infoProv.CodeGenContext.DescriptionTrees);

                    if (LanguageModelUtils.HasConfiguredInputByInputConfiguration(inputConfig) || inputConfig.StandardInputhandling)
                        return true;
                }
                return false;
            }

        }

        #endregion
    }
}
