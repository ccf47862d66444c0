using System.IO;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;

namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    /// <summary>
    /// Contract for reading parameter files.
    /// </summary>
    internal interface IParameterFileReader
    {
        /// <summary>
        /// Reads parameter file information from a file.
        /// </summary>
        /// <param name="file">File information.</param>
        /// <returns>Parameter file information.</returns>
        IParameterFileInfo ReadParameterFileInfo(FileInfo file);
    }
}
