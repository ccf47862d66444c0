using System.IO;
using ElviLia.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;

namespace Lanrovel.Implementations.DeviceApplicationBuilder.Model
{
    /// <summary>
    /// A device application: the LDA archive it is read from and written to, with its parameter set
    /// and loader configuration.
    /// </summary>
    internal class DeviceApplication : IDeviceApplication
    {
        public DeviceApplication(LDA lda, bool created)
        {
            Lda = lda;
            Created = created;
        }

        /// <summary>
        /// The LDA archive of the application.
        /// </summary>
        public LDA Lda { get; }

        /// <summary>
        /// True for an application created new (not opened from a file).
        /// </summary>
        public bool Created { get; }

        public FileInfo File { get; set; }

        public IParameterset Parameterset { get; set; }

        public ILoaderConfiguration LoaderConfiguration { get; set; }

        public string SafetyParameterSetFileName => "SafetyParameters.bin";

        public string SafetyDownloadPasswordFileName => "SafetyDownloadPassword.bin";

        public string SafetyLoaderPasswordFileName => "SafetyLoaderPassword.bin";
    }
}
