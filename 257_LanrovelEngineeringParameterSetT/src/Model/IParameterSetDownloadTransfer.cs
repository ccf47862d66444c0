using System.ComponentModel;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model
{
    /// <summary>
    /// A transfer for parameter set download
    /// </summary>
    public interface IParameterSetDownloadTransfer : ITransfer
    {
        /// <summary>
        /// Gets a value indicating whether the controller will be set to Inhibit during the Download 
        /// </summary>
        [Browsable(false)]
        bool InhibitController { get; }
        /// <summary>
        /// Gets a value indicating whether the application will be stopped before the download.
        /// </summary>
        [Browsable(false)]
        bool StopApplication { get; }
        /// <summary>
        /// Gets a value indicating whether the application will be started after the download.
        /// </summary>
        [Browsable(false)]
        bool StartApplication { get; }
        /// <summary>
        /// Gets a value indicating whether the controller will be enabled after the download.
        /// </summary>
        [Browsable(false)]
        bool EnableController { get; }


        /// <summary>
        /// Gets a value indicating whether the controller will load lanrovel default setting to the device.
        /// </summary>
        [Browsable(false)]
        bool LoadLanrovelDefaultSetting { get; }


        /// <summary>
        /// Gets a value indicating whether the controller will come to the force mode after Load lanrovel default setting.
        /// i.e. the value of the IDevice.RSTStatus will be set to forcestate.
        /// </summary>
        [Browsable(false)]
        bool SaveUserSetting { get; }
    }
}
