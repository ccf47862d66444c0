/*
 * Saves a device's parameter set in two stages: first a C18CommandIPC command with argument 279,
 * then a C650CommandIPC command with argument 1. Both commands are built together on the first
 * call and reused afterwards. The second stage runs only if the first succeeds, and the error
 * object of whichever command failed goes to the notification. Progress from each command is kept
 * in its own field and combined into one percentage, with each stage counting for half. Abort
 * flags whichever commands exist.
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
    public class SaveParameterSetC18AndC650 : ISaveParameterSet
    {
        /// <summary>
        /// These fields hold the latest progress of each command between events, so either handler
        /// can report the combined value.
        /// </summary>
        private int progressC18;
        private int progressC650;

        private C18CommandIPC c18Command;
        private C650CommandIPC c650Command;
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

            if (c18Command == null)
            {
                c18Command = new C18CommandIPC(Device, ParameterCommunication);
                c18Command.ProgressChanged += new EventHandler(C18CommandProgressChanged);

                c650Command = new C650CommandIPC(Device, ParameterCommunication);
                c650Command.ProgressChanged += new EventHandler(c650Command_ProgressChanged);
            }

            bool result = c18Command.Execute(279);
            if (!result)
            {
                notification.NotifyError(c18Command.ErrorObject);
            }
            else
            {
                result = c650Command.Execute(1);
                if (!result)
                {
                    notification.NotifyError(c650Command.ErrorObject);
                }
            }

            // The notification is cleared only after both stages, so progress events from the
            // second command are still forwarded while it runs.
            currentNotification = null;
            return result;
        }
        #endregion

        #region IDeviceStrategy Members
        public void Abort()
        {
            if (this.c18Command != null)
            {
                this.c18Command.Abort = true;
            }
            if (this.c650Command != null)
            {
                this.c650Command.Abort = true;
            }
        }
        #endregion

        private void C18CommandProgressChanged(object sender, EventArgs e)
        {
            progressC18 = c18Command.Progress;
            this.NotifyProgress();
        }

        private void c650Command_ProgressChanged(object sender, EventArgs e)
        {
            progressC650 = c650Command.Progress;
            this.NotifyProgress();
        }

        private void NotifyProgress()
        {
            if (currentNotification != null)
            {
                // Each share is halved with integer division before the two are added. For
                // example, C18 at 100 and C650 at 50 give 50 + 25 = 75, while both at 99 give 49 +
                // 49 = 98.
                currentNotification.NotifyProgress((progressC18 / 2) + (progressC650 / 2), 100, "");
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
