using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// The state a page of the loader wizard shares with the others: the buttons it wants, the
    /// chosen data, device and connection. The controller hands it on from page to page.
    /// </summary>
    internal interface IMyWizardEntry
    {
        bool ShowBackButton { get; set; }

        bool ShowNextButton { get; set; }

        bool ShowBackToStartButton { get; set; }

        bool RebootDeviceAfterDownload { get; set; }

        bool ToStart { get; set; }

        bool Next { get; set; }

        IApplicationDataSet ApplicationData { get; set; }

        IReadOnlyCollection<IConnection> Connection { get; set; }

        IDevice Device { get; set; }

        bool ConnectionControlIsInitialized { get; set; }

        NonBusServerCommunication UseNonBusServerCommunication { get; set; }

        string FtpUser { get; set; }

        string FtpPassword { get; set; }

        bool DeviceListForceReset { get; set; }

        int? IntrenalNavigationIndex { get; set; }

        void InitWizard();
    }
}
