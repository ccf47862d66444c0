/*
 * Saves a device's parameter set by writing the fixed key 0x65766173 to index 0x1010, subindex 1,
 * then polling that entry every 100 ms for up to 1000 seconds. The save succeeds once the low 16
 * bits of the read value equal 1. Progress is reported as 50 after the write and 100 on success. A
 * failed write, a failed read, an abort or the timeout each report an error to the notification
 * and return false.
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
    public class SaveParameterSetI1010 : ISaveParameterSet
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
            // The flag is reset on each call so that only an Abort issued during this save ends
            // the loop.
            this.abort = false;
            IndexId save = new IndexId(0x1010, 1);
            UInt32 saveKey = 0x65766173;

            var result = this.ParameterCommunication.WriteUInt(Device, save, saveKey);
            if (result.HasError)
            {
                notification.NotifyError(result.ErrorObject);
                return false;
            }

            notification.NotifyProgress(50, 100, "");

            DateTime timeoutDateTime = DateTime.Now.AddSeconds(1000);
            while (DateTime.Now < timeoutDateTime)
            {
                System.Threading.Thread.Sleep(100);
                // The flag is tested after each 100 ms sleep and before the next read.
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

                // Only the low 16 bits are compared. For example, a read of 0x00020001 counts as
                // done, while 0x00010000 does not.
                if (((Convert.ToUInt32(stateResult.ResultObject) & 0xFFFF) == 0x0001))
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
