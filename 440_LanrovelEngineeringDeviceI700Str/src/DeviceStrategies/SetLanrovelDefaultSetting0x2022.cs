/*
 * Sets an i700 device to a default setting by writing the unsigned value 1000 to parameter 0x2022,
 * subindex 0, in one call to the parameter communication service. An error goes to the
 * notification and the method returns false; on success, progress is reported as complete and it
 * returns true.
 */
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.FactorySettings.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.DeviceI700.Strategies.DeviceStrategies
{
    [StrategyComponent]
    public class SetLanrovelDefaultSetting0x2022 : ISetLanrovelDefaultSetting
    {
        private IParameterSetTransferNotification currentNotification;

        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        public IDevice Device { get; set; }

        public bool CanSetLanrovelDefaultSetting
        {
            get { return true; }
        }

        /// <summary>
        /// The notification is kept in a field only so ProgressChanged can reach it; it is cleared
        /// on success but stays set when the write fails.
        /// </summary>
        public bool SetLanrovelDefaultSetting(IParameterSetTransferNotification notification)
        {
            this.currentNotification = notification;

            var result = this.ParameterCommunication.WriteUInt(
                this.Device, new IndexId(0x2022, 0), 1000u);

            if (result.HasError)
            {
                notification.NotifyError(result.ErrorObject);
                return false;
            }

            ProgressChanged(100);
            this.currentNotification = null;

            return true;
        }

        public void Abort()
        {
            // not implemented
        }

        public string EndingMessage
        {
            get { return null; }
        }

        /// <summary>
        /// Reports progress on a fixed scale of 100 with an empty message, and does nothing when no
        /// notification is held.
        /// </summary>
        private void ProgressChanged(int progress)
        {
            if (this.currentNotification != null)
            {
                this.currentNotification.NotifyProgress(progress, 100, "");
            }
        }
    }
}
