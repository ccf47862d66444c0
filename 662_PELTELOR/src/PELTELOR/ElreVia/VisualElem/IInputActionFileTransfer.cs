using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface for input actions to generate input variables
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionFileTransfer
    {
        /// <summary>
        /// Generates the additional init value for declared inputvariables
        /// </summary>
        /// <returns>ST statement with assignments can be null or empty</returns>
        string GenerateAdditionalInitSTCode(IInputCodeGenerationData data, ICodeGenContext context, int elemId);

        /// <summary>
        /// Generates the inputvariables
        /// </summary>
        /// <returns>IGenericVarabledeclrations</returns>
        IGenericVariableDeclaration[] GenerateAdditionalInitVars(ICodeGenContext context);

        /// <summary>
        /// Generates the STCode for the input action
        /// </summary>
        /// <returns>ST code for input</returns>
        string GenerateSTCode(IInputCodeGenerationData data, ICodeGenContext context);
    }
}
