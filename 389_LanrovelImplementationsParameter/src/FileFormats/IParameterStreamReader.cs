using System.IO;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;

namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    /// <summary>
    /// File format independent contract for reading parameter files from streams.
    /// </summary>
    internal interface IParameterStreamReader
    {
        /// <summary>
        /// Reads parameter file information from a stream.
        /// </summary>
        /// <param name="stream">Data stream.</param>
        /// <param name="fileFormat">File format.</param>
        /// <returns>Parameter file information.</returns>
        IParameterFileInfo ReadParameterFileInfo(Stream stream, ParameterSetFileFormat fileFormat);
    }
}
