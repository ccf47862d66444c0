/*
 * Saves a device's parameter set through an I2022S6Command run with argument 0x01.
 * CanSaveParameterSet is true only when the index parameter manager returns an entry for index
 * 0x2022, subindex 0x06. That same lookup is passed to the command when it is first built,
 * together with Device and ParameterCommunication. The command is reused on later calls. Its
 * progress goes to the notification held during a save, and a failed run reports the command's
 * error object. Abort flags the command if one exists.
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
    public class SaveParameterSetI2022Sub6 : ISaveParameterSet
    {
        private I2022S6Command i2022S6Command;
        private IParameterSetTransferNotification currentNotification;

        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        [Dependency]
        public IIndexParameterManager IndexParameterManager { get; set; }
        
        public IDevice Device { get; set; }

        #region ISaveParameterSet Members
        public bool CanSaveParameterSet
        {
            get 
            {
                var indexParameter = this.IndexParameterManager.GetIndexParameter(Device, 0x2022, 0x06);
                return indexParameter != null;
            }
        }
        
        public bool SaveParameterSet(IParameterSetTransferNotification notification)
        {
            currentNotification = notification;

            // The index parameter is fetched only when the command is created, not on each save.
            if (i2022S6Command == null)
            {
                i2022S6Command = new I2022S6Command(Device, this.ParameterCommunication, this.IndexParameterManager.GetIndexParameter(Device, 0x2022, 0x06));
                i2022S6Command.ProgressChanged += new EventHandler(C18CommandProgressChanged);
            }
            bool result = i2022S6Command.Execute(0x01);
            if (!result)
            {
                notification.NotifyError(i2022S6Command.ErrorObject);
            }
	
            currentNotification = null;
            return result;
        }
        #endregion

        #region IDeviceStrategy Members
        public void Abort()
        {
            if (this.i2022S6Command != null)
            {
                 i2022S6Command.Abort = true;
            }
        }
        #endregion

        /// <summary>
        /// Forwards i2022S6Command progress as a percentage of 100, but only while a save holds a
        /// notification.
        /// </summary>
        private void C18CommandProgressChanged(object sender, EventArgs e)
        {
            if (currentNotification != null)
            {
                currentNotification.NotifyProgress(i2022S6Command.Progress, 100, "");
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
