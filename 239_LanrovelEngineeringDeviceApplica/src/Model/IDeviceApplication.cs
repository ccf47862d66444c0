using System.IO;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    /// <summary>
    /// A device application package with its parameter set, loader settings and safety file names.
    /// </summary>
    public interface IDeviceApplication
    {
        /// <summary>
        /// Returns the fileinfo of the deviceApplication file
        /// </summary>
        FileInfo File { get; }

        /// <summary>
        /// Retrieve the parameterset
        /// </summary>
        IParameterset Parameterset { get; }

        /// <summary>
        /// Retrieve the loader configuration
        /// </summary>
        ILoaderConfiguration LoaderConfiguration { get; }

        string SafetyParameterSetFileName { get; }
        string SafetyDownloadPasswordFileName { get; }
        string SafetyLoaderPasswordFileName { get; }
    }
}
