/*
 * Saves a device's parameter set by writing 10000 to parameter code 3, subcode 0, then polling the
 * same parameter every 100 ms until it reads back 0, for at most 60 seconds. Progress is reported
 * as 50 after the write and 100 on success. A failed write, a failed read, an abort or the timeout
 * each report an error and return false. Abort only sets a flag that the polling loop checks.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Threading;

namespace Lanrovel.Engineering.StrategyLibrary.SaveParameterSet
{
    [StrategyComponent]
    public class SaveParameterSetC3 : ISaveParameterSet
    {
        private bool abort;

        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        public IDevice Device { get; set; }

        #region ISaveParameterSet Members
        public bool CanSaveParameterSet
        {
            get
            {
                return true;
            }
        }

        public bool SaveParameterSet(IParameterSetTransferNotification notification)
        {
            // The flag is cleared at the start so an Abort from an earlier save does not stop this
            // one.
            this.abort = false;
            CodeId save = new CodeId(3, 0);

            var result = this.ParameterCommunication.WriteUInt(Device, save, 10000);
            if (result.HasError)
            {
                notification.NotifyError(result.ErrorObject);
                return false;
            }

            notification.NotifyProgress(50, 100, "");

            DateTime timeoutDateTime = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < timeoutDateTime)
            {
                System.Threading.Thread.Sleep(100);
                // The flag is checked after each sleep, so an abort is noticed within about 100 ms
                // and before the next read.
                if (this.abort)
                {
                    notification.NotifyError("Abort");
                    return false;
                }

                var stateResult = this.ParameterCommunication.ReadUInt(Device, save);
                if (stateResult.HasError)
                {
                    notification.NotifyError(stateResult.ErrorObject);
                    return false;
                }

                // A read of 0 ends the save successfully; any other value keeps the loop polling
                // until the deadline.
                if (stateResult.ResultObject == 0)
                {
                    notification.NotifyProgress(100, 100, "");
                    return true;
                }
            }

            notification.NotifyError("Timeout");
            return false;
        }
        #endregion

        #region IDeviceStrategy Members
        public void Abort()
        {
            this.abort = true;
        }
        #endregion

        public string EndingMessage
        {
            get 
            {
                return null;
            }
        }
    }
}
