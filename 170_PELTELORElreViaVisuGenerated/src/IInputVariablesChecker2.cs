using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Interface for InputVariablesChecker2
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface IInputVariablesChecker2 : IInputVariablesChecker
    {
        /// <summary>
        /// Processes the given input action or input event variable.
        /// </summary>
        /// <param name="variable">The variable to check.</param>
        /// <param name="stExpressionOrg">The original expression. For example might the variable be created without a task name.</param>
        /// <param name="expectedType">Expected type.</param>
        /// <param name="visualElement">Visual element in which the variable was created.</param>
        /// <param name="iInputEventNr">if this variable is used for an input event, the input event number of the event is given here, otherwise -1.</param>
        /// <param name="iInputActionNr">if this variable is used for an input action, the input action number of the action is given here, otherwise -1.</param>
        /// <param name="variablePreprocessor">A VariablePreprocessor which is used to check if the variables are visible and if they are 
        /// allowed for online plc connections.</param>
        void ProcessVariable(
            IInputVariable variable, 
            string stExpressionOrg, 
            IInputVariableType expectedType, 
            IVisualisationElement visualElement, 
            int iInputEventNr, 
            int iInputActionNr, 
            IVariablePreprocessor variablePreprocessor);

        /// <summary>
        /// Creates an instance of the required input variable type class.
        /// </summary>
        /// <param name="typeClass">TypeClass that is required (e.g BYTE, BOOL or any)</param>
        IInputVariableType CreateInstance(TypeClass typeClass);

        /// <summary>
        /// Creates an instance of the required input variable type.
        /// </summary>
        /// <param name="type">Type that is required (e.g MyArrayType or MyStructType)</param>
        IInputVariableType CreateInstance(ICompiledType type);
    }
}
