/*
 * Saves a device's parameter set through a C2Command9400 command run with argument 0x0B and the
 * injected error text manager. The command is built on the first call from Device,
 * ParameterCommunication and DescriptionManager, and is reused afterwards, so its progress handler
 * is attached once. During the call the notification is held in a field so progress events are
 * forwarded as percentages of 100. On failure the command's error object is passed to the
 * notification. Abort sets the command's Abort flag once a command has been created.
 */
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;

namespace Lanrovel.Engineering.StrategyLibrary.SaveParameterSet
{
    [StrategyComponent]
    public class SaveParameterSetC2 : ISaveParameterSet
    {
        private C2Command9400 c2Command9400;

        private IParameterSetTransferNotification currentNotification;

        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        [Dependency]
        public ILxdDescriptionManager DescriptionManager { get; set; }

        [Dependency]
        public IErrorTextManager ErrorTextManager { get; set; }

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

	        if (c2Command9400 == null)
	        {
	            c2Command9400 = new C2Command9400(this.Device, this.ParameterCommunication, this.DescriptionManager);
	            c2Command9400.ProgressChanged += new EventHandler(c2Command9400_ProgressChanged);
	        }
            // The error text manager is handed to each run rather than to the constructor, so the
            // instance injected at the time of this call is the one used.
            bool result = c2Command9400.Execute(0x0B, this.ErrorTextManager);
            if (!result)
            {
                notification.NotifyError(c2Command9400.ErrorObject);
            }
	
            currentNotification = null;
            return result;
        }
        #endregion

        #region IDeviceStrategy Members
        public void Abort()
        {
            if (c2Command9400 != null)
            {
                c2Command9400.Abort = true;
            }
        }
        #endregion

        private void c2Command9400_ProgressChanged(object sender, EventArgs e)
        {
            if (currentNotification != null)
            {
                currentNotification.NotifyProgress(c2Command9400.Progress, 100, "");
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
