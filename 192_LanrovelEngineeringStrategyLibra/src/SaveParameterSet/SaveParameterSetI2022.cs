/*
 * Saves a device's parameter set through an I2022Command run with the string argument "1001". The
 * command is built on the first call from Device and IndexParameterManager. CanSaveParameterSet
 * reports true only when the manager finds an index parameter at 0x2022, subindex 0x00, for the
 * device. While a save runs, its notification is held in a field so command progress is forwarded
 * as a percentage of 100, and a failed run passes the command's error object to that notification.
 * Abort sets the command's Abort flag once the command exists.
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
    public class SaveParameterSetI2022 : ISaveParameterSet
    {
        private I2022Command i2022Command;
        private IParameterSetTransferNotification currentNotification;

        [Dependency]
        public IIndexParameterManager IndexParameterManager { get; set; }
        
        public IDevice Device { get; set; }

        #region ISaveParameterSet Members
        public bool CanSaveParameterSet
        {
            get 
            {
                // The index parameter is looked up on every read of this property rather than
                // cached.
                var indexParameter = this.IndexParameterManager.GetIndexParameter(Device, 0x2022, 0x00);
                return indexParameter != null;
            }
        }
        
        public bool SaveParameterSet(IParameterSetTransferNotification notification)
        {
            currentNotification = notification;

	        if (i2022Command == null)
	        {
	            i2022Command = new I2022Command(Device, IndexParameterManager);
	            i2022Command.ProgressChanged += new EventHandler(CommandProgressChanged);
	        }
            bool result = i2022Command.Execute("1001");
            if (!result)
            {
                notification.NotifyError(i2022Command.ErrorObject);
            }
	
            // The notification is cleared so progress events raised after the save returns are not
            // forwarded.
            currentNotification = null;
            return result;
        }
        #endregion

        #region IDeviceStrategy Members
        public void Abort()
        {
              if (i2022Command != null)
              {
                  i2022Command.Abort = true;
              }
        }
        #endregion

        private void CommandProgressChanged(object sender, EventArgs e)
        {
            if (currentNotification != null)
            {
                currentNotification.NotifyProgress(i2022Command.Progress, 100, "");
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
