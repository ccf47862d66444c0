/*
 * Saves a device's parameter set by running a C2Command8400 command with arguments 0x0B and 0x01.
 * The command is created on the first call from Device and ParameterCommunication and reused
 * afterwards. The notification given to SaveParameterSet is stored only while the command runs, so
 * the progress handler can forward the command's progress as a percentage of 100. An unsuccessful
 * run reports the command's error object to the same notification.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;

namespace Lanrovel.Engineering.StrategyLibrary.SaveParameterSet
{
    [StrategyComponent]
    public class SaveParameterSetC2Sub11 : ISaveParameterSet
    {
        private C2Command8400 c2Command;

        private IParameterSetTransferNotification currentNotification;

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
            currentNotification = notification;

            // The handler is attached only when the command is created, so repeated saves do not
            // register it twice.
            if (c2Command == null)
	        {
	            c2Command = new C2Command8400(this.Device, this.ParameterCommunication);
	            c2Command.ProgressChanged += new EventHandler(c2Command_ProgressChanged);
	        }
            bool result = c2Command.Execute(0x0B, 0x01);
            if (!result)
            {
                notification.NotifyError(c2Command.ErrorObject);
            }
	
            // The notification is reset before returning, so progress events arriving outside a
            // save are not forwarded.
            currentNotification = null;
            return result;
        }
        #endregion

        #region IDeviceStrategy Members
        public void Abort()
        {
        }
        #endregion

        private void c2Command_ProgressChanged(object sender, EventArgs e)
        {
            if (currentNotification != null)
            {
                currentNotification.NotifyProgress(c2Command.Progress, 100, "");
            }
        }

        public string EndingMessage
        {
            get 
            {
                return null;
            }
        }
    }
}
