using Lanrovel.Model.ProjectManager;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;

namespace Lanrovel.Implementations.Safety
{
    /// <summary>
    /// Provides data specific to safety devices.
    /// </summary>
    internal class SafetyData : IDataElement, ISafetyData
    {
        #region Public Methods

        /// <summary>
        /// Initializes the data.
        /// </summary>
        /// <param name="projectElement">The project element that holds the data.</param>
        public void Initialize(IProjectElement projectElement)
        {
        }

        /// <summary>
        /// The parameter set of a SafetyController.
        /// </summary>
        public byte[] ParameterSet { get; set; }

        /// <summary>
        /// The CRC of the safety parameter set.
        /// </summary>
        public ulong ParameterSetCrc { get; set; }

        /// <summary>
        /// The password for downloading a safety parameter set
        /// </summary>
        public byte[] DownloadPassword { get; set; }

        /// <summary>
        /// The password for downloading the loader of the safety controller
        /// </summary>
        public byte[] LoaderPassword { get; set; }

        /// <summary>
        /// The password for editing the parameter set.
        /// </summary>
        public string EditPassword { get; set; }

        ///<inheritdoc/>
        public DriveMode DriveMode { get; set; }

        ///<inheritdoc/>
        public System.Version ParametersetVersion { get; set; }

        #endregion // Public Methods
    }
}
