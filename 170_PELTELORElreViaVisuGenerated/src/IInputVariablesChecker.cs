using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Interface for input variables checkers.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface IInputVariablesChecker
    {
        /// <summary>
        /// Checks the whole visualization project for the required input variables.
        /// </summary>
        /// <param name="allVisualElements">this array contains all visual elements which are
        /// to check</param>
        /// <param name="variablePreprocessor">A variable preprocessor which is used
        /// to check if the variables are visible and if they are allowed for 
        /// online plc connections</param>
        /// <returns>Returns all found and checked InputVariables
        /// </returns>
        IInputVariables RegisterInputVariables(IVisualisationElement[] allVisualElements,
            IVariablePreprocessor variablePreprocessor);
    } 
}
