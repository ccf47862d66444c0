/*
 * Walks the description tree of a complex input with a visitor and reports expression-capable leaf
 * values to the input-variables checker as read-access variables. ProcessComplexInput stores the
 * visual element and preprocessor in fields and then starts the visit. Structured, array, pointer,
 * dynamic array and visualization nodes only recurse into their children, so reporting happens at
 * basic nodes alone. Initialize has to run first with a checker that also implements
 * IInputVariablesChecker2, or nothing is reported.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisuGenerated.Input
{
	[TypeGuidAttribute("{B51654B2-DC08-4012-B5C8-411A6279ED9A}")]
	internal sealed class ComplexInputVariableCollector : IComplexInputVariableCollector, ITypeNodeVisitor
	{
		public ComplexInputVariableCollector()
		{
		}
		
		private IVisualisationElement _visualElement;
		private IVariablePreprocessor _variablePreprocessor;
		private IInputVariablesChecker2 _inputVariablesChecker2;
		
		public void Initialize(IInputVariablesChecker inputVariablesChecker)
		{
			// The "as" cast leaves the field null when the checker lacks the second interface,
			// which turns ProcessVariable into a no-op for every node.
			_inputVariablesChecker2 = inputVariablesChecker as IInputVariablesChecker2;
		}

        public void ProcessComplexInput(IComplexInput complexInput, IVisualisationElement visualElement, IVariablePreprocessor variablePreprocessor)
		{
			_visualElement = visualElement;
			_variablePreprocessor = variablePreprocessor;
            complexInput.DescriptionTree.Accept(this);
		}

        private void TraverseChilds(ITypeNode typeNode)
        {
            // ChildCount is read once before the loop and then each child is dispatched back into
            // this visitor.
            for (int cur = typeNode.ChildCount, i = 0; i < cur; i++)
            {
                typeNode.GetChild(i).Accept(this);
            }
        }

        #region ITypeNodeVisitor Members

        public void visit(IStructuredTypeNode node)
        {
            TraverseChilds(node);
        }

        public void visit(IArrayTypeNode node)
        {
            TraverseChilds(node);
        }

        public void visit(IPointerTypeNode node)
        {
            TraverseChilds(node);
        }

        public void visit(IBasicTypeNode node)
        {
            ITypeNode typeNode = node;
            // Only nodes marked ExpressionAllowed carry a variable expression, and a null value or
            // empty text is skipped.
            if (typeNode.Attributes.HasAttribute("ExpressionAllowed"))
            {
                if (node.Value != null)
                {
                    string text = node.Value.ToString();
                    if (!String.IsNullOrEmpty(text))
                    {
                        // Without an ExactType attribute any type is accepted; with it, the
                        // attribute text is parsed as a type declaration, and a failed parse
                        // passes a null type on rather than AnyType.
                        IInputVariableType inputVariableType = InputVariableType.AnyType;
                        if (typeNode.Attributes.HasAttribute("ExactType"))
                        {
                            Core.LanguageModel.ICompiledType compiledType = ((Core.LanguageModel.IParser)PluginAccess.LanguageModelManagerAccess.CreateParser2(typeNode.Attributes.GetAttributeValue("ExactType"))).ParseTypeDeclaration();
                            if (compiledType != null)
                            {
                                inputVariableType = new InputVariableType(compiledType);
                            }
                            else
                            {
                                inputVariableType = null;
                            }
                        }
                        ProcessVariable(text, InputVariableFlags.ReadAccess, inputVariableType);
                    }
                }
            }
        }

        private void ProcessVariable(string variable, InputVariableFlags flags, IInputVariableType type)
        {
            if (_inputVariablesChecker2 != null)
            {
                // The third interface is preferred because it also receives the access flags; the
                // fallback call drops them, while the null first argument and the two zeros are
                // passed the same way in both.
                IInputVariablesChecker3 inputVariablesChecker3 = _inputVariablesChecker2 as IInputVariablesChecker3;
                if (inputVariablesChecker3 != null)
                {
                    inputVariablesChecker3.ProcessVariable(null, variable, flags, type, _visualElement, 0, 0, _variablePreprocessor);
                }
                else
                {
                    _inputVariablesChecker2.ProcessVariable(null, variable, type, _visualElement, 0, 0, _variablePreprocessor);
                }
            }
        }

        public void visit(IDynamicArrayNode node)
        {
            TraverseChilds(node);
        }

        public void visit(IVisualizationNode node)
        {
        	TraverseChilds(node);
        }

        #endregion
	}
}
