using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    /// <summary>
    /// Contract to evaluate read parameter data.
    /// </summary>
    internal interface IParameterEvaluator
    {
        /// <summary>
        /// Evaluates the parameters read from the given file and returns the well formed result.
        /// </summary>
        /// <param name="parameterFileInfo">The read parameter file information.</param>
        /// <param name="device">The device from the current project to which the parameters found in the file should be scoped to.</param>
        /// <param name="axis">Only relevant for general drives. Specifies which axis to use if more than one axis maps to the respective device.</param>
        /// <param name="downloadParametersOnly">A flag to signal if only downloadable parameters shall be considered.</param>
        IParameterFileDataSet EvaluateParameters(IParameterFileInfo parameterFileInfo, IDevice device, int axis, bool downloadParametersOnly);
    }
}
