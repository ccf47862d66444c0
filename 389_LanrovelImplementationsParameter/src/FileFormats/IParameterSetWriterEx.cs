using System.IO;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;

namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    /// <summary>
    /// Represents a service that is able to write parameter sets.
    /// </summary>
    internal interface IParameterSetWriterEx : IParameterSetWriter
    {
        /// <summary>
        /// Writes the servicefile
        /// </summary>
        /// <param name="paramInfo"></param>
        StreamWriter WriteServiceParameterFile(ParameterSetInfo paramInfo);
    }
}
