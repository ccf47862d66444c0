namespace Lanrovel.EASYStarter.Commands
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Forms;

    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.EASYStarter.Commands.Properties;
    using Lanrovel.Model.Device;

    using Microsoft.Practices.Unity;

    /// <summary>The Command is used to reset a fault in the device.</summary>
    public class ResetErrorCommand : CommandBase
    {
        #region properties

        /// <summary>
        /// Gets the display text.
        /// </summary>
        public override string Text
        {
            get { return Resources.ResetFault; }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tooltip
        {
            get { return Resources.ResetFaultInDevice; }
        }

        /// <summary>Gets or sets the observable collection of available Axes.</summary>
        public ObservableCollection<Axis> AvailableAxes { get; set; }

        /// <summary>Gets or sets the reset error component.</summary>
        [Dependency]
        public IResetError ResetErrorComponent { get; set; }

        /// <summary>Gets or sets the connection manager.</summary>
        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        #endregion

        #region construction + destruction

        /// <summary>Initializes a new instance of the <see cref="ResetErrorCommand"/> class.</summary>
        public ResetErrorCommand()
        {
            this.AvailableAxes = new ObservableCollection<Axis>();
            this.ConnectionManager.ConnectionStateChanged += this.ConnectionManager_ConnectionStateChanged;
        }

        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            this.OnCanExecuteChanged();
        }
        #endregion construction + destruction

        #region methods

        /// <summary>Determines if the command can execute.</summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns>
        /// <c>true</c> if the command can execute, otherwise <c>false</c>.
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            bool result = false;
            if (!this.IsViewOnly)
            {
                // Exactly one selected online device is required, since Execute acts on the first
                // one.
                if (this.Navigator.SelectedOnlineDevices.Count == 1)
                {
                    IDevice device = this.Navigator.SelectedOnlineDevices.First();

                    if (this.IsOneOrMoreOnlineDeviceSelectedAndConnectionBroken(this.ConnectionManager))
                    {
                        return false;
                    }

                    // The reset component decides for that device; a broken connection has already
                    // returned false above.
                    result = this.ResetErrorComponent.CanResetError(device);
                }
            }

            return result;
        }

        /// <summary>Gets the flag whether selected device has multiple axes</summary>
        public bool IsMultiAxesDevice
        {
            get
            {
                // A device with more than one axis gets three entries, so Count is either 0 or 3
                // after initialization.
                return this.AvailableAxes.Count > 1;
            }
        }

        /// <summary>Gets the flag whether selected device has a single axis</summary>
        public bool IsSingleAxisDevice
        {
            get
            {
                return !this.IsMultiAxesDevice;
            }
        }

        /// <summary>
        /// Represents a method that is called when Navigator's selection is changed.
        /// Updates the available axes for a single selected online device.
        /// </summary>
        protected override void NavigatorOnSelectionChanged(
            object sender,
            EventArgs eventArgs)
        {
            if (!this.IsViewOnly)
            {
                // The axes are refreshed only for exactly one online device, so after any other
                // selection the list from the previous device stays in place.
                if (this.Navigator.SelectedOnlineDevices.Count == 1)
                {
                    // Get the device
                    IDevice device = this.Navigator.SelectedOnlineDevices.First();
                    this.InitializeAvailableAxes(device);
                }

                // The two flags depend on AvailableAxes, so bindings are refreshed after every
                // selection change outside view-only mode.
                this.OnPropertyChanged(nameof(this.IsMultiAxesDevice));
                this.OnPropertyChanged(nameof(this.IsSingleAxisDevice));
            }

            base.NavigatorOnSelectionChanged(sender, eventArgs);
        }

        /// <summary>To fill available list of axes so that drop down is populated with axes</summary>
        /// <param name="device"> the device whose available axes have to be filled in drop down list. </param>
        private void InitializeAvailableAxes(IDevice device)
        {
            // Get the axis number of the device
            int axisNumber = this.ResetErrorComponent.GetAxis(device);

            this.AvailableAxes.Clear();
            // Single-axis devices leave the list empty, which makes IsSingleAxisDevice true.
            if (axisNumber > 1)
            {
                this.AvailableAxes.Add(new Axis(this, Resources.BothAxes));
                this.AvailableAxes.Add(new Axis(this, Resources.AxisAOnly));
                this.AvailableAxes.Add(new Axis(this, Resources.AxisBOnly));
            }
        }

        /// <summary>Executes the command.</summary>
        /// <param name="parameter">The command parameter.</param>
        public override void Execute(object parameter)
        {
            IDevice device = this.Navigator.SelectedOnlineDevices.First();
            // The parameter is the clicked control's text; a non-string parameter throws here.
            int axis = GetAxis((string)parameter);

            // A failed reset is reported to the user with a message box; no exception is raised.
            if (!this.ResetErrorComponent.ResetError(device, axis))
            {
                MessageBox.Show(MainForm, Resources.ErrorOccursWhenResettingFaultAtTheDevice, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static int GetAxis(string clickedControlContent)
        {
            // Null, the plain reset button text, axis A or both axes all map to axis 0.
            if (clickedControlContent == null || IsResetFaultButtonClicked(clickedControlContent) || IsAxisAOrBothAxesMenuItemClicked(clickedControlContent))
            {
                return 0;
            }

            // Axis A only maps to 1; any other unmatched text maps to 2.
            return IsAxisAOnlyMenuItemClicked(clickedControlContent) ? 1 : 2;
        }

        /// <summary>
        /// Disposes resources held by the command.
        /// </summary>
        /// <param name="disposing"><c>true</c> if called from <see cref="IDisposable.Dispose"/>, <c>false</c> if called from the destructor.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                this.ConnectionManager.ConnectionStateChanged -= this.ConnectionManager_ConnectionStateChanged;
            }
        }
        #endregion methods

        private static bool IsResetFaultButtonClicked(string clickedControlContent)
        {
            // The comparison is an ordinal match against the localised resource, so the captions
            // must equal these strings exactly.
            return clickedControlContent.Equals(Resources.ResetFault);
        }

        private static bool IsAxisAOrBothAxesMenuItemClicked(string clickedControlContent)
        {
            return clickedControlContent.Equals(Resources.AxisA) || clickedControlContent.Equals(Resources.BothAxes);
        }

        private static bool IsAxisAOnlyMenuItemClicked(string clickedControlContent)
        {
            return clickedControlContent.Equals(Resources.AxisAOnly);
        }
    }

    /// <summary> Represents a class that holds the item to show in Context Menu and Reset Button(for multi axes device) </summary>
    public class Axis : Lanrovel.Engineering.WpfInfrastructure.BindableObject
    {
        /// <summary> To get or set reference for Command</summary>
        public ResetErrorCommand Command { get; set; }

        /// <summary> To get or set text to display in Context Menu and Reset Button</summary>
        public string Text { get; set; }

        /// <summary> to initialize an instance of Axis</summary>
        /// <param name="command">command reference assigned to an instance of Axis</param>
        /// <param name="text">text to display in Context Menu</param>
        public Axis(ResetErrorCommand command, string text)
        {
            this.Command = command;
            this.Text = text;
        }
    }
}
