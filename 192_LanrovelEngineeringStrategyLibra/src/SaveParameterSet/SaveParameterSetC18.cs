/*
 * Saves a device's parameter set by running a C18CommandIPC command with argument 279. The command
 * is built on the first call from Device and ParameterCommunication and is reused on later calls.
 * While SaveParameterSet runs, its notification is held in a field so the command's
 * ProgressChanged events can be forwarded as percentages of 100. A failed run passes the command's
 * error object to that notification. Abort sets the command's Abort flag, but only after a command
 * has been created.
 */
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;

namespace Lanrovel.Engineering.StrategyLibrary.SaveParameterSet
{
    [StrategyComponent]
    public class SaveParameterSetC18 : ISaveParameterSet
    {
        private C18CommandIPC c18Command;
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

	        // Device and ParameterCommunication are passed to the command only here, so both must
	        // be set before the first save. The progress handler is attached once.
	        if (c18Command == null)
	        {
	            c18Command = new C18CommandIPC(Device, ParameterCommunication);
	            c18Command.ProgressChanged += new EventHandler(C18CommandProgressChanged);
	        }
            bool result = c18Command.Execute(279);
            if (!result)
            {
                notification.NotifyError(c18Command.ErrorObject);
            }
	
            // The notification is cleared so progress events raised after the call returns have
            // nothing to report to.
            currentNotification = null;
            return result;
        }
        #endregion

        #region IDeviceStrategy Members
        public void Abort()
        {
            if (c18Command != null)
            {
                c18Command.Abort = true;
            }
        }
        #endregion

        private void C18CommandProgressChanged(object sender, EventArgs e)
        {
            if (currentNotification != null)
            {
                currentNotification.NotifyProgress(c18Command.Progress, 100, "");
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
