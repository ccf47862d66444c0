/*
 * Opens a modal form for saving the parameter sets of the online devices selected in the
 * navigator, and resumes data change on the communication service once the form closes. The
 * tooltip switches to a not-supported text when a single online device is selected whose parameter
 * set cannot be saved. Connection state changes raise CanExecuteChanged so the enabled state is
 * re-evaluated, and Dispose removes that handler.
 */
namespace Lanrovel.EASYStarter.Commands
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
    using Lanrovel.Gui.DataTransfer;
    using Lanrovel.EASYStarter.Commands.Properties;
    using Lanrovel.Model.Device;

    using Microsoft.Practices.Unity;

    /// <summary>SaveparameterSet Command.</summary>
    public class SaveParametersetCommand : CommandBase
    {
        #region properties

        /// <summary>Gets or sets the Communication Service.</summary>
        [Dependency]
        public ICommunication Communication { get; set; }

        /// <summary>Gets or sets SaveParameterSet service.</summary>
        [Dependency]
        public ISaveParameterSet SaveParameterSet { get; set; }

        /// <summary>Gets or sets the connection manager.</summary>
        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        /// <summary>Gets the display text.</summary>
        public override string Text
        {
            get
            {
                return Resources.SaveParameterset;
            }
        }
        #endregion properties

        #region construction + destruction

        /// <summary>Initializes a new instance of the <see cref="SaveParametersetCommand"/> class.</summary>
        public SaveParametersetCommand()
        {
            // Stays subscribed for the command's lifetime; the matching unsubscribe is in Dispose.
            this.ConnectionManager.ConnectionStateChanged += this.ConnectionManager_ConnectionStateChanged;
        }

        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            this.OnCanExecuteChanged();
        }

        /// <summary>Unsubscribes from the connection manager.</summary>
        /// <param name="disposing">A value indicating whether managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Detaching keeps the connection manager from calling into a disposed command.
                this.ConnectionManager.ConnectionStateChanged -= this.ConnectionManager_ConnectionStateChanged;
            }
        }
        #endregion construction + destruction

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tooltip
        {
            get
            {
                // Only a selection of exactly one online device is tested; with zero or several
                // devices the general tooltip is returned without asking the service.
                if (this.Navigator.SelectedOnlineDevices.Count == 1 && !this.SaveParameterSet.CanSaveParameterSet(this.Navigator.SelectedOnlineDevices[0]))
                {
                    return Resources.SaveParametersetNotSupportedTooltip;
                }

                return Resources.SaveParametersetTooltip;
            }
        }

        /// <summary>To initiate Save Parameter Set feature</summary>
        /// <param name="parameter">NULL</param>
        public override void Execute(object parameter)
        {
            // The selection is copied into a new list, so the form gets a snapshot that later
            // changes to the navigator's collection do not alter.
            List<IDevice> selectedDevices = new List<IDevice>();
            foreach (IDevice device in this.Navigator.SelectedOnlineDevices)
            {
                selectedDevices.Add(device);
            }

            using (var saveParameterSetForm = new SaveParameterSetForm())
            {
                saveParameterSetForm.Initialize(selectedDevices);
                // Blocks until the user closes the form, which is disposed when the using block
                // ends.
                saveParameterSetForm.ShowDialog(MainForm);
            }

            // Runs once the dialog has returned and the form is disposed, whatever the user chose
            // in it.
            this.Communication.ResumeDataChange(true);
        }

        /// <summary>
        /// Gets the shortcut.
        /// </summary>
        public override Shortcut Shortcut
        {
            get { return Shortcut.F6; }
        }

        private void UpdateCommand()
        {
            this.OnTooltipChanged();
            this.OnPropertyChanged(nameof(this.Tooltip));
        }
    }
}
