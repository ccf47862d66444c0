namespace Lanrovel.EASYStarter.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.WpfInfrastructure;
    using Lanrovel.Model.Device;

    using Microsoft.Practices.Unity;

    using Properties;

    /// <summary>
    /// Command for setting optical tracking function
    /// </summary>
    public class OpticalTrackingCommand : CommandBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OpticalTrackingCommand"/> class.
        /// </summary>
        public OpticalTrackingCommand()
        {
            // The list is fixed at construction, and only the 10 second entry starts checked, so a
            // parameterless Execute tracks for 10 seconds until the user picks another tile.
            this.TrackingTimes = new List<OpticalTrackingTime>
                {
                    new OpticalTrackingTime(this, Resources.OpticalTrackingOffText, 0, false),
                    new OpticalTrackingTime(this, Resources.OpticalTracking10secText, 10, true),
                    new OpticalTrackingTime(this, Resources.OpticalTracking60secText, 60, false),
                    new OpticalTrackingTime(this, Resources.OpticalTracking5minText, 300, false),
                    new OpticalTrackingTime(this, Resources.OpticalTracking10minText, 600, false),
                    new OpticalTrackingTime(this, Resources.OpticalTracking30minText, 1800, false),
                    new OpticalTrackingTime(this, Resources.OpticalTracking60minText, 3600, false)
                };
            // Subscribing in the constructor reads ConnectionManager, so the property must already
            // be populated at this point; Dispose removes the handler again.
            this.ConnectionManager.ConnectionStateChanged += this.ConnectionManager_ConnectionStateChanged;
        }

        #endregion

        #region Properties

        /// <summary> returns the list of available tracking times </summary>
        public IEnumerable<OpticalTrackingTime> TrackingTimes { get; }

        /// <summary>Gets or sets the optical tracking component.</summary>
        [Dependency]
        public IOpticalTracking OpticalTracking { get; set; }

        /// <summary>Gets or sets the connection manager.</summary>
        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        public override string Text
        {
            get { return Resources.OpticalTrackingText; }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tooltip
        {
            get { return Resources.OpticalTrackingTooltip; }
        }

        #endregion

        #region public

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            ushort trackingTime = 0;
            // A null parameter means the time comes from the checked tile; if no tile is checked
            // the time stays 0 and tracking is stopped.
            if (parameter == null)
            {
                foreach (OpticalTrackingTime time in this.TrackingTimes)
                {
                    // IsChecked clears every other tile when set, so at most one tile is checked
                    // and the last match is the only match.
                    if (time.IsChecked)
                    {
                        trackingTime = time.Time;
                    }
                }
            }
            else if (!ushort.TryParse(parameter.ToString(), out trackingTime))
            {
                trackingTime = 0;
            }

            this.StartOpticalTracking(trackingTime);
        }

        /// <summary>
        /// Disposes resources held by the command.
        /// </summary>
        /// <param name="disposing"><c>true</c> if called from <see cref="IDisposable.Dispose"/>, <c>false</c> if called from the destructor.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Unsubscribing keeps the connection manager from holding this command alive and
            // calling it after disposal.
            if (disposing)
            {
                this.ConnectionManager.ConnectionStateChanged -= this.ConnectionManager_ConnectionStateChanged;
            }
        }

        /// <summary> Clears the checked mark of all tiles </summary>
        public void ClearTrackingTimes()
        {
            foreach (OpticalTrackingTime trackingTime in this.TrackingTimes)
            {
                trackingTime.IsChecked = false;
            }
        }
        #endregion public

        #region CommandBase

        /// <summary>
        /// Gets the shortcut.
        /// </summary>
        public override Shortcut Shortcut
        {
            get { return Shortcut.CtrlT; }
        }

        #endregion CommandBase

        #region private

        /// <summary>
        /// A time of 0 stops tracking and any other value starts it for that many seconds, for
        /// example 300 for five minutes.
        /// </summary>
        private void StartOpticalTracking(ushort trackTime)
        {
            foreach (IDevice device in this.Navigator.SelectedOnlineDevices)
            {
                // Selected online devices without optical tracking are skipped silently instead of
                // failing the whole selection.
                if (this.OpticalTracking.HasOpticalTracking(device))
                {
                    if (trackTime == 0)
                    {
                        this.OpticalTracking.StopOpticalTracking(device);
                    }
                    else
                    {
                        this.OpticalTracking.StartOpticalTracking(device, trackTime);
                    }
                }
            }
        }

        #endregion

        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            // The connection state feeds CanExecute, so the UI is told to query it again.
            this.OnCanExecuteChanged();
        }
    }

    /// <summary>
    /// Helper class to display possible Tracking times
    /// </summary>
    public class OpticalTrackingTime : BindableObject
    {
        private bool isChecked;

        /// <summary> Initializes a new instance of the <see cref="OpticalTrackingTime"/> class.</summary>
        /// <param name="command">The command associated with this tile.</param>
        /// <param name="text">The text displayed on the tile.</param>
        /// <param name="time">The tracking time.</param>
        /// <param name="isChecked">Whether the tile is checked.</param>
        public OpticalTrackingTime(OpticalTrackingCommand command, string text, ushort time, bool isChecked)
        {
            this.Command = command;
            this.Text = text;
            this.Time = time;
            // The backing field is set directly so that construction does not clear the other
            // tiles or raise PropertyChanged.
            this.isChecked = isChecked;
        }

        /// <summary> gets the time displayed for this item </summary>
        public ushort Time { get; }

        /// <summary> gets the command associated with this tile</summary>
        public OpticalTrackingCommand Command { get; }

        /// <summary> gets the text displayed on the tile</summary>
        public string Text { get; }

        /// <summary> gets or sets the value that shows if the tile is checked or not </summary>
        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                // Checking a tile first clears all tiles, this one included, and then sets this
                // one, so exactly one stays checked; unchecking touches only this tile.
                if (value)
                {
                    this.Command.ClearTrackingTimes();
                }

                this.isChecked = value;
                this.OnPropertyChanged(nameof(this.IsChecked));
            }
        }
    }
}
