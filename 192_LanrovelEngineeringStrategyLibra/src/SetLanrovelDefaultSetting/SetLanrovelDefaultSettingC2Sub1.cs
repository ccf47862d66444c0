/*
 * Implements SetLanrovelDefaultSetting by running a C2Command8400 command with arguments 1 and 1.
 * The command is created on the first call from Device and ParameterCommunication and kept for
 * later calls. CanSetLanrovelDefaultSetting is always true. The notification passed in is stored
 * only for the duration of the call, so the progress handler can forward the command's progress as
 * a percentage of 100. A failed run reports the command's error object to that notification.
 */
using Lanrovel.Engineering.FactorySettings.Contracts.SystemFacade;
using Lanrovel.Engineering.FactorySettings.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;

namespace Lanrovel.Engineering.StrategyLibrary.SetLanrovelDefaultSetting
{
    [StrategyComponent]
    public class SetLanrovelDefaultSettingC2Sub1 : ISetLanrovelDefaultSetting
    {
        private C2Command8400 c2Command;
        private IParameterSetTransferNotification currentNotification;

        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }
        
        public IDevice Device { get; set; }

        #region ISetLanrovelDefaultSetting Members
        public bool CanSetLanrovelDefaultSetting
        {
            get 
            {
                return true;
            }
        }
        
        public bool SetLanrovelDefaultSetting(IParameterSetTransferNotification notification)
        {
            currentNotification = notification;

	        // The command and its progress handler are set up once. Device and
	        // ParameterCommunication must therefore be assigned before the first call.
	        if (c2Command == null)
	        {
	            c2Command = new C2Command8400(Device, ParameterCommunication);
	            c2Command.ProgressChanged += new EventHandler(c2Command_ProgressChanged);
	        }
            bool result = c2Command.Execute(1, 1);
            if (!result)
            {
                notification.NotifyError(c2Command.ErrorObject);
            }
	
            // The notification is cleared so later progress events are not forwarded.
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
