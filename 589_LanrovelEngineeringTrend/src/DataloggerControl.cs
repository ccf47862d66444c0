/*
 * Runs a data-logger trend screen: a toolbar on top, a chart hosted from WPF in the upper split
 * panel, and a channel grid in the lower panel. Initialize must run first, because it stores the
 * session and builds the data set collection that almost every handler reads. After that, toolbar
 * clicks, chart events, grid events and device events from the engineer service all change the
 * active data set. Most of them then call View, which rebuilds the Y axes and sets the scale,
 * rulers and markers. Shared state includes isAutoScale, viewCompressedScale, the zoom button's
 * check state, and the ruler and X-range values kept in the active data set's DataSetProperties.
 * ShowControl and HideControl add and remove the handlers that only matter while the tool is
 * visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Engineering.Trend.Dialogs;
using Lanrovel.Engineering.Trend.HelperClasses;
using Lanrovel.Engineering.Trend.Controls;
using Lanrovel.Datalogger.Core.View;
using Lanrovel.Datalogger.Core;
using Lanrovel.Datalogger.Core.Dialogs;
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Datalogger.Core.Controls;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using System.Windows.Forms;
using EventHandler = System.EventHandler;
using PropertyChangedEventArgs = Lanrovel.Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;


namespace Lanrovel.Engineering.Trend
{
    /// <summary>
    /// Serves as the host's tool. The expected call order is the constructor, then Initialize with
    /// a session, then ShowControl and HideControl as the tool gains or loses visibility,
    /// StopControl to end a measurement, and finally Dispose. Nothing in the class checks for a
    /// missing Initialize, so most handlers assume session and dataSetCollection are set.
    /// </summary>
    public class DataloggerControl : UserControl, ITool
    {
        #region Member Variables 

        /// <summary>
        /// Used only by ShowPlayButton, to read the two play-button tooltips under the keys
        /// "tsPlay.ToolTipText" and "tsPlay.ToolTipText_Pause".
        /// </summary>
        private readonly ComponentResourceManager resources = new ComponentResourceManager(typeof(DataloggerControl));
        /// <summary>
        /// Created in Initialize and given the chart. It holds the online data set, the active data
        /// set and the collection-wide events this control listens to.
        /// </summary>
        private DataSets dataSetCollection;
        private ISession session;
        /// <summary>
        /// Kept in a field so that Dispose removes exactly the same delegate instance that
        /// Initialize added to ActiveDataSetChangedEvent.
        /// </summary>
        private EventHandler<ActiveDataSetChangedEventArgs> activeDataSetChangedHandler;
        /// <summary>
        /// True builds one Y axis per channel through AddYaxis and hides the grid's division,
        /// offset and position columns. False builds one manual axis fixed at +5 to -5 and shows
        /// those columns. LoadFromFile and tsAutoScale_Click flip it.
        /// </summary>
        private bool isAutoScale = true;        // Default
        /// <summary>
        /// Toggled by OnYScaleLabelClick and passed to AddYaxis for each channel, so a rebuild in
        /// SetCurveProperties keeps the label choice.
        /// </summary>
        private bool viewYScaleLabel = true;   // Default
        /// <summary>
        /// Set to true while OnActiveDataSetChangedEvent fills the grid and the sample-rate list.
        /// During that time UpdateControls returns at once, so it does not refresh a half-built
        /// grid.
        /// </summary>
        private bool isGUIInit;
        /// <summary>
        /// This flag and the next one make the OptionsChanged and IOModuleChanged registrations
        /// happen once per OnShow; OnHide clears them and deregisters.
        /// </summary>
        private bool eventOptionsSubscribed;
        private bool eventIOModuleSubscribed;
        /// <summary>
        /// The stacked-axis mode toggled by the tsView button (OnAutoscaleClick). Every View call
        /// passes it on, and SetCurveProperties hands it to SetStackedYAxis.
        /// </summary>
        private bool viewCompressedScale;
        /// <summary>
        /// True between OnShow and OnHide. OnMeasurementFinished recomputes the time base only
        /// while this is false.
        /// </summary>
        private bool isInView;
        /// <summary>
        /// Set by LoadFromFile. The next resume in Pause(false) clears it and drops the chart's
        /// saved X range, so the loaded file's range is not brought back.
        /// </summary>
        private bool isLoadedFromFile;
        private TrendControl trend;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the designer controls, sets the toolbar renderer, listens to the grid's property
        /// and merge-insert events, and creates the chart. No session exists yet, so nothing here
        /// may touch session services.
        /// </summary>
        public DataloggerControl()
        {
            this.InitializeComponent();
            this.osciToolbar.Renderer = new JalreRiotripSystemRenderer();
            this.channelControl.ChannelPropertyChanged += this.OnChannelPropertyChanged;
            this.channelControl.InsertMergeChannelClicked += this.OnInsertMergeChannelClicked;
            this.intializeChart();
        }

        // Added for LBSIVPIP-2212
       
         private void intializeChart()
        {
            // Creates the chart and routes its horizontal-axis, active-ruler, ruler-position and
            // right-click events to the handlers below. It then wraps the chart in an ElementHost
            // that fills the upper panel. TabStop is false, so keyboard tabbing does not land on
            // the host.
            this.trend = new TrendControl();
            trend.OnHorizontalAxisChange += Chart_OnHorizontalAxisChange;
            trend.OnActiveRulerChange += Chart_OnActiveRulerChange;
            trend.OnRulerPositionChange += Chart_OnRulerPositionChange;
            trend.OnMouseRightButtonClick += Chart_OnMouseRightButtonClick;
            System.Windows.Forms.Integration.ElementHost trendControl = new System.Windows.Forms.Integration.ElementHost();
            trendControl.Dock = DockStyle.Fill;
            trendControl.Child = trend;
            trendControl.TabStop = false;
            trendAndGridSplitContainer.Panel1.Controls.Add(trendControl);
        }

        /// <summary>
        /// A right-click in zoom mode undoes the zoom without leaving zoom mode.
        /// ResetZoomButtonAndUnzoom unchecks the button and runs tsZoom_Click, which restores the X
        /// and Y ranges. The button is then checked again and zoom is turned back on in both the
        /// data set and the chart.
        /// </summary>
        private void Chart_OnMouseRightButtonClick(object sender, EventArgs e)
        {
            if (this.tsZoom.CheckState == CheckState.Checked)
            {
                this.ResetZoomButtonAndUnzoom();
                this.tsZoom.CheckState = CheckState.Checked;
                this.dataSetCollection.ActiveDataSet.IsZoomingActive = true;
                this.trend.ActivateZoom(true);
            }
        }

        /// <summary>
        /// When a ruler is dragged, the new time is stored and the cursor values of channels 1 to
        /// MaximumChannels are recomputed at that time. Both ruler positions are pushed back to the
        /// chart. SetRulerVisible then updates the difference shown in the X-axis title, and
        /// UpdateControls(false) refreshes the grid's ruler cells if the data set flagged them.
        /// </summary>
        private void Chart_OnRulerPositionChange(double xValue)
        {
            this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue = xValue;
            this.dataSetCollection.ActiveDataSet.SetRulerGridScaleXPosition(this.dataSetCollection.ActiveDataSet.Channels, this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue, (int)this.session.GetSystemService<IDeviceOperations>().MaximumChannels);
            this.trend.SetLineValue(this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue, this.dataSetCollection.ActiveDataSet.DataSetProperties.LineTimeValue);
            this.SetRulerVisible();
            this.UpdateControls(false);
        }

        /// <summary>
        /// Reads both ruler times back from the chart, so DataSetProperties matches whichever ruler
        /// became active.
        /// </summary>
        private void Chart_OnActiveRulerChange()
        {
            this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue = this.trend.GetRulerTimeValue();
            this.dataSetCollection.ActiveDataSet.DataSetProperties.LineTimeValue = this.trend.GetLineTimeValue();
        }

        /// <summary>
        /// Stores the visible X extent that the chart reports, so LoadFromFile and
        /// SetTrendViewerTimeBase start from the last viewed range. Markers are then shown or
        /// hidden according to whether plotting is running.
        /// </summary>
        private void Chart_OnHorizontalAxisChange(double xMin, double xMax)
        {
            this.dataSetCollection.ActiveDataSet.DataSetProperties.XScaleActualRangeMax = xMax;
            this.dataSetCollection.ActiveDataSet.DataSetProperties.XScaleActualRangeMin = xMin;
            this.SetMarkersVisible();
        }
        #endregion
        #region ITool Members
        /// <summary>
        /// Set by the host. It decides whether Load stays enabled, whether Save follows the channel
        /// count, whether Play follows one device's connection state, and whether StopControl skips
        /// its warning.
        /// </summary>
        public bool IsDeviceSpecific { get; set; }

        /// <summary>
        /// Runs only when both the session and its context are present. Otherwise the fields stay
        /// unset. The handlers are attached before the toolbar is enabled. The device connection
        /// and deletion callbacks are registered with true here, and Dispose removes them by
        /// passing false.
        /// </summary>
        public void Initialize(ISession session)
        {
            try
            {
                if (session != null && session.Context != null)
                {
                    this.session = session;
                    // The collection receives the chart instance itself, and the data sets'
                    // DrawCurves calls elsewhere work against that same chart.
                    this.dataSetCollection = new DataSets(this.trend);

                    // The grid gets the session before InitializeEmptyGrid, so the empty layout
                    // can be built with session services available.
                    this.channelControl.SetSession(session);

                    // Init GUI
                    this.channelControl.InitializeEmptyGrid();

                    // event handling for Active dataSet respective by by MenuControl
                    this.activeDataSetChangedHandler = this.OnActiveDataSetChangedEvent;

                    // event handling for DataSet Collection Changes by DataSetManager
                    this.dataSetCollection.DataSetCollectionChangedEvent += this.OnDataSetCollectionChangedEvent;

                    // event handling for Dataset property changes by DataSet
                    this.dataSetCollection.DataSetPropertyChanged += this.OnDataSetPropertyChanged;

                    // Subscribed through the stored field, not a new method-group delegate, so
                    // Dispose can remove this exact instance.
                    this.dataSetCollection.ActiveDataSetChangedEvent += this.activeDataSetChangedHandler;


                    this.osciToolbar.Enabled = true;
                    this.Enabled = true;

                    this.session.GetSystemService<IEngineerService>().DeviceConnectionChanged(this.OnDeviceConnectionChanged, true);
                    this.session.GetSystemService<IEngineerService>().DeviceDeleted(this.OnDeviceDeleted, true);

                    // Print, Copy and View start disabled. OnToolBarButtonStatusChanged enables
                    // them later, once a data set with channels is active.
                    this.tsPrint.Enabled = false;
                    this.tsCopy.Enabled = false;
                    this.tsView.Enabled = false;

                    this.tsZoom.Enabled = true;
                    // Zoom stays available from the start. OnStartButtonClicked disables it while
                    // a measurement is plotting.
                    this.tsZoom.ToolTipText = Strings.Zoom;
                    // Initializing Trend chart with proper properties.
                    this.trend.IntializeChartControl();
                }
            }
            catch (Exception)  //LBSIVPIP-3577
            {
                // Uses the parameter instead of the field, because the field is assigned only
                // inside the guarded block above.
                session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.OsciInitError);
            }
        }

        public UserControl GetControl
        {
            // The host embeds this instance directly as the tool's visible control.
            get { return this; }
        }

        public void ShowControl()
        {
            try
            {
                // OnShow catches its own exceptions. This outer handler reports anything that
                // still escapes, both to the exception service and in a message box owned by the
                // host's parent form, after putting the cursor back to the default.
                OnShow();
            }
            catch(Exception ex)
            {
                Cursor.Current = Cursors.Default;
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.Error, ex);
                MessageBox.Show(this.session.GetSystemService<IEngineerService>().ParentForm, ex.Message, Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void HideControl()
        {
            // Clears the chart tooltip before the handlers are removed, so no tooltip stays open
            // after the tool is hidden.
            this.trend?.ResetToolTip();
            OnHide();
            
        }

        /// <summary>
        /// The warning appears only when the tool is not device-specific, showWarning is true, and
        /// an online data set with at least one channel exists. The stop handler runs in every
        /// case, but it stops acquisition only when the active data set is the online one.
        /// </summary>
        public void StopControl(bool showWarning)
        {
            // 24-05-2013 : Patch
            // Display the information to the user only during Device Specific instances
            if (!this.IsDeviceSpecific)
            {
                if (showWarning && this.dataSetCollection.OnlineDataSet != null)
                {
                    if (this.dataSetCollection.OnlineDataSet.Channels.Count > 0)
                    {
                        MessageBox.Show(this.session.GetSystemService<IEngineerService>().ParentForm, Strings.GlobalTrendDisabled, Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            OnStopButtonClicked(this, null);
        }

        /// <summary>
        /// Gets the shortcuts.
        /// </summary>
        /// <value>The shortcuts.</value>
        public IEnumerable<KeyValuePair<Shortcut, string>> Shortcuts
        {
            // Returns a new empty list on every call, so this tool registers no keyboard shortcuts
            // with the host.
            get { return new List<KeyValuePair<Shortcut, string>>(); }
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="actionName">Name of the action.</param>
        public void ExecuteAction(string actionName)
        {
        }
        #endregion
        #region Event Handling Methods


        /// <summary>
        /// Method to handle the options changed event. Method is called when an OK occurs in the option service
        /// </summary>
        private void OnOptionsChanged(object sender, EventArgs e)
        {
            // An options OK forces a full grid rebuild (UpdateControls(true)), because option
            // changes can affect how every channel row is shown.
            this.UpdateControls(true);
        }

        /// <summary>
        /// Method to handle the IO Module changed event. Method is called when an OK occurs in the option service
        /// </summary>
        /// <param name="e">The e.</param>
        private void OnIOModuleChanged(EventArgs e)
        {
            // Handled the same way as an options change: a forced full grid refresh.
            this.UpdateControls(true);
        }

        /// <summary>
        /// Handles the ChannelsUpdated event of the active channel collection
        /// </summary>
        private void Channels_ChannelsUpdated(object sender, EventArgs e)
        {
            // Play is enabled only when the channel collection is not empty and the device of the
            // first channel in the list reports Connected. The other channels' devices are not
            // checked here.
            var engineerService = this.session.GetSystemService<Lanrovel.Engineering.DataLogger.Contracts.Services.IEngineerService>();
            if (this.dataSetCollection.ActiveDataSet.Channels.Count > 0)
            {
                var s = this.dataSetCollection.ActiveDataSet.Channels.ToList()[0];
                if (engineerService.GetDeviceConnectionState(s.Variable.DeviceReferenceId) == DLConnectionState.Connected)
                {
                    this.OnToolBarButtonStatusChanged(ToolBarButton.Play, true);
                }
                else
                {
                    this.OnToolBarButtonStatusChanged(ToolBarButton.Play, false);
                }
            }
            else
            {
                this.OnToolBarButtonStatusChanged(ToolBarButton.Play, false);
            }
        }

        /// <summary>
        /// Method for Start Online Measurement
        /// </summary>
        private void OnStartButtonClicked(object sender, EventArgs e)
        {
            // One button both starts and pauses. Once checks pass, a running measurement is
            // paused, a paused one resumes, and an idle one starts fresh. Any active data set that
            // is not online leaves the button with no effect except the final Focus.
            if (this.dataSetCollection.ActiveDataSet is OnlineDataSet)
            {
                var onlineDataSet = this.dataSetCollection.ActiveDataSet as OnlineDataSet;

                // Starting with no channels shows an information box and leaves every toolbar
                // state untouched.
                if (onlineDataSet.Channels.Count == 0)
                {
                    MessageBox.Show(Strings.MissingChannel, Strings._410, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                // Validate if all channels are not offline
                if (this.CheckOfflineChannels(onlineDataSet))
                {
                    MessageBox.Show(Strings.AddOnlineChannel, Strings._410, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                // Clears the recorded actual ranges, so the auto scale of the new run or resume is
                // not widened by earlier values.
                this.dataSetCollection.OnlineDataSet.Channels.ResetActualRangeValues();

                // The deleted or offline device check runs only before a fresh start, not when
                // pausing or resuming a running measurement.
                if (!onlineDataSet.IsMeasuring)
                {
                    // Validate if Device deleted or Offline (LBSIVPIP - 1530)
                    this.CheckDeviceDeletedOrOffline();
                }

                #region Modified Logic Service Internal

                // Walks channel slots 1 to MaximumChannels and stops at the first channel the
                // engineer service would show. For example, with four slots and channels only in
                // slots 2 and 3 that the service hides, allInVisible stays true and the start is
                // refused.
                bool allInVisible = true;
                int maxChannels = this.session.GetSystemService<IDeviceOperations>().MaximumChannels;
                for (var i = 1; i <= maxChannels; i++)
                {
                    var channel = onlineDataSet.Channels.GetChannel(i);
                    if (channel != null && this.session.GetSystemService<IEngineerService>().ShowInvisibleParameter(channel))
                    {
                        allInVisible = false;
                        break;
                    }
                }

                if (allInVisible)
                {
                    MessageBox.Show(Strings.AllChannelsOfServiceType, Strings._410, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                #endregion

                // Zoom is unchecked and disabled for all three branches, and the chart's zoom is
                // turned off, so the view cannot be zoomed while points are arriving. Pause(true)
                // turns the button back on.
                if (this.tsZoom.Checked)
                {
                    this.tsZoom.Checked = false;
                }

                this.tsZoom.Enabled = false;

                // Disable zoom
                this.trend.ActivateZoom(false);

                if (onlineDataSet.IsMeasuring)
                {
                    // Resume: Pause(false) runs tsZoom_Click, which restores the saved ranges. The
                    // button shows the hold icon again and the chart's zoom history is discarded.
                    // Returning here skips the Focus call at the end.
                    if (onlineDataSet.InPausedMode)
                    {
                        this.Pause(false);

                        this.ShowPlayButton(false);
                        this.View(this.viewCompressedScale);

                        this.trend.ClearZoomHistory();
                        return;
                    }
                    else
                    {
                        // Pause: Pause(true) saves the current X range, the button shows the start
                        // icon again, and both rulers move to the middle of the visible X range
                        // before the redraw.
                        this.Pause(true);

                        this.ShowPlayButton(true);
                        this.ResetRulers();
                        this.View(this.viewCompressedScale);
                        return;
                    }
                }
                else
                {
                    #region LBSIVPIP-1165(Issue1) Time scale will be set to Time even after Inserting or removing a channel during measurement.

                    // A fresh start always uses a time axis, whatever scale the data set had
                    // before, because the time-base range below depends on it.
                    onlineDataSet.IsScaleTypeTime = true; // Timevalue Axis  

                    #endregion

                    // LBSIVPIP-877 - Initial value for restarting the measurement; the user can change it in the IO module properties dialog
                    onlineDataSet.TimingSpecifications.SampleRateMicroseconds = 1e5;

                    // Clears the chart buffer for every slot 1 to MaximumChannels, including empty
                    // slots, then clears each channel's own points, so the new run starts with no
                    // old curve on screen or in memory.
                    for (short i = 1, l = (short)maxChannels; i <= l; i++)
                    {                         
                        this.trend.DeleteData(i);
                    }

                    foreach (var channel in onlineDataSet.Channels.ToList())
                    {
                        channel.CurvePointCollection.Clear();
                    }

                    // Trend will be decided by timingspecification of dataset
                    this.SetTrendViewerTimeBase(onlineDataSet);
                    // Added on every fresh start. OnMeasurementFinished removes itself when it
                    // runs, so one finished run does not leave extra handlers behind.
                    onlineDataSet.MeasurementFinished += this.OnMeasurementFinished;

                    // Cleared before StartDatalogger, so the first update is treated as running,
                    // not paused.
                    this.dataSetCollection.OnlineDataSet.InPausedMode = false;
                    onlineDataSet.StartDatalogger();

                    // Load is blocked while measuring. Stop becomes available, and the play button
                    // switches to the hold icon, which means the next click pauses.
                    this.tsLoad.Enabled = false;
                    this.tsStop.Enabled = true;
                    this.ShowPlayButton(false);

                    this.View(this.viewCompressedScale);
                }
            }
            // Reached by the refusal paths' fall-through and by a fresh start, but not by the
            // pause or resume returns above.
            this.Focus();
        }

        /// <summary>
        /// Method to check online channels are offline
        /// </summary>
        private bool CheckOfflineChannels(OnlineDataSet onlineDataSet)
        {
            // Every channel whose device reports Disconnected is hidden, its ruler cell blanked,
            // its row refreshed and its visibility change passed to the grid. The result is true
            // only when every channel was offline. An empty collection also returns true (0 equals
            // 0), which the measuring check in OnDataSetPropertyChanged relies on as a stop
            // condition.
            int offlineCount = 0;
            var engineerService = this.session.GetSystemService<Lanrovel.Engineering.DataLogger.Contracts.Services.IEngineerService>();
            foreach (var channel in onlineDataSet.Channels.ToList())
            {
                if (engineerService.GetDeviceConnectionState(channel.Variable.DeviceReferenceId) == DLConnectionState.Disconnected)
                {
                    channel.Visible = false;
                    this.channelControl.SetChannelRulerBlankValue((int)channel.ChannelNumber);
                    // To remove stale entries of ruler while switching offline to online
                    this.channelControl.UpdateGuiChannel(channel.ChannelNumber);
                    this.channelControl.VisiblePropertyChanged(channel);
                    offlineCount++;
                }
            }

            return offlineCount == onlineDataSet.Channels.Count;
        }

        /// <summary>
        /// Method to stop online measurement
        /// </summary>
        private void OnStopButtonClicked(object sender, EventArgs e)
        {
            // Acquisition stops only when the active data set is the online one. Zoom is
            // re-enabled and the toolbar repainted in every case, so StopControl also restores the
            // zoom button.
            if (this.dataSetCollection.ActiveDataSet is OnlineDataSet)
            {
                this.dataSetCollection.OnlineDataSet.StopDatalogger();

                this.tsStop.Enabled = false;
                this.ShowPlayButton(true);
                this.dataSetCollection.OnlineDataSet.InPausedMode = false;
            }

            this.tsZoom.Enabled = true;
            this.osciToolbar.Refresh();
        }

        /// <summary>
        /// Handles the OnDeviceConnectionChanged event.
        /// </summary>
        private void OnDeviceConnectionChanged(object sender, DeviceEventArgs args)
        {
            try
            {
                // Device events can arrive before Initialize or before OnShow has created the
                // online data set, so both are checked before any field is used.
                if (this.dataSetCollection == null)
                {
                    return;
                }

                if (this.dataSetCollection.OnlineDataSet == null)
                {
                    return;
                }

                // In the global tool, any connection change enables Play. In a device-specific
                // tool, Play follows this event's connection state.
                if (!this.IsDeviceSpecific)
                {
                    this.OnToolBarButtonStatusChanged(ToolBarButton.Play, true);
                }
                else
                {
                    this.OnToolBarButtonStatusChanged(ToolBarButton.Play, args.DeviceConnectionState);
                }                

                // On disconnect, the first poll manager with the same device reference is stopped,
                // and only that one. Every channel of that device is marked DeviceOffline and its
                // grid row recolored.
                if (!args.DeviceConnectionState)
                {
                    // poll stop for diconnected device
                    if (this.dataSetCollection.OnlineDataSet.PollManagerCollection != null && this.dataSetCollection.OnlineDataSet.PollManagerCollection.Count != 0)
                    {
                        foreach (var poll in this.dataSetCollection.OnlineDataSet.PollManagerCollection.ToList())
                        {
                            if (args.DeviceReferenceId.Equals(poll.DeviceReferenceId))
                            {
                                poll.Stop();
                                break;
                            }
                        }
                    }

                    foreach (var channel in this.dataSetCollection.OnlineDataSet.Channels.ToList())
                    {
                        if (channel.Variable.DeviceReferenceId.Equals(args.DeviceReferenceId))
                        {
                            channel.Error = DeviceStatus.DeviceOffline;
                            this.channelControl.ChangeBackColor(channel.ChannelNumber);
                        }
                    }
                }
                else
                {                   
                    // On reconnect, the first matching poll manager is started again. Only
                    // channels that carry an error and belong to this device are reset to
                    // ValidDevice and recolored, so rows that are already valid are left alone.
                    if (this.dataSetCollection.OnlineDataSet.PollManagerCollection != null && this.dataSetCollection.OnlineDataSet.PollManagerCollection.ToList() != null)
                    {
                        foreach (var poll in this.dataSetCollection.OnlineDataSet.PollManagerCollection.ToList())
                        {
                            if (args.DeviceReferenceId.Equals(poll.DeviceReferenceId))
                            {
                                poll.Start();
                                break;
                            }
                        }
                    }

                    foreach (var channel in this.dataSetCollection.OnlineDataSet.Channels.ToList())
                    {
                        if (channel.Error != DeviceStatus.ValidDevice && channel.Variable.DeviceReferenceId.Equals(args.DeviceReferenceId))
                        {//LBSIVPIP-4375 Device Connected in Datalogger status is gettig deleted forever.
                            channel.Error = DeviceStatus.ValidDevice;
                            this.channelControl.ChangeBackColor(channel.ChannelNumber);
                        }
                    }
                }
            }
            catch
            {
                //-- LBSIVPIP-853 Exceptions thrown in method are being handled.
            }
        }

        /// <summary>
        /// Handles the OnDeviceDeleted event.
        /// </summary>
        private void OnDeviceDeleted(object sender, DeviceDeletedEventArgs args)
        {
            // Each deleted device reference marks that device's channels DeviceDeleted and
            // recolors them. Processing ends for all references as soon as the online data set has
            // no poll manager collection. Exceptions are discarded as in the connection handler.
            try
            {
                if (this.dataSetCollection.OnlineDataSet != null)
                {
                    foreach (var deviceReferenceId in args.DeviceReferenceIds)
                    {
                        if (this.dataSetCollection.OnlineDataSet.PollManagerCollection == null)
                        {
                            return;
                        }

                        foreach (var channel in this.dataSetCollection.OnlineDataSet.Channels.ToList())
                        {
                            if (channel.Variable.DeviceReferenceId.Equals(deviceReferenceId))
                            {
                                channel.Error = DeviceStatus.DeviceDeleted;
                                this.channelControl.ChangeBackColor(channel.ChannelNumber);
                            }
                        }
                    }
                }
            }
            catch
            {
                //-- LBSIVPIP-853 Exceptions thrown in method are being handled.
            }
        }

        /// <summary>
        /// Method to handle measurement finished event by Online DataSet
        /// </summary>       
        private void OnMeasurementFinished(object sender, EventArgs e)
        {
            // In a device-specific tool, loading a file becomes possible again once acquisition
            // ends.
            if (this.IsDeviceSpecific)
            {
                this.tsLoad.Enabled = true;
            }

            if (this.dataSetCollection.OnlineDataSet != null)
            {
                // Removes the handler added by the fresh start, so each run's subscription is used
                // once.
                this.dataSetCollection.OnlineDataSet.MeasurementFinished -= this.OnMeasurementFinished;

                // Stop is disabled and Play and Zoom restored only when the active data set uses a
                // time axis.
                if (this.dataSetCollection.ActiveDataSet.IsScaleTypeTime)
                {
                    this.tsStop.Enabled = false;
                    this.tsZoom.Enabled = true;
                    this.ShowPlayButton(true);
                }
            }

            // While the tool is hidden, the X window is recomputed from the active data set's
            // latest point. A visible tool keeps its current window.
            if (!this.isInView)
            {
                this.SetTrendViewerTimeBase(this.dataSetCollection.ActiveDataSet);
            }

            // The grid leaves paused state, and both rulers move to the middle of the final X
            // range before the redraw.
            this.channelControl.IsInPausedState = false;
            this.ResetRulers();
            // Redraw surface after that
            this.View(this.viewCompressedScale);
        }

        /// <summary>
        /// Works only for a merge data set. The dialog's OK result decides what happens. With no
        /// selected channel, the slot is cleared. With a selection, the slot's current channel is
        /// replaced by a MergeChannel built from the selected source data set and channel, which
        /// also records that source's index. Failures are reported through the exception service
        /// and a message box.
        /// </summary>
        private void OnInsertMergeChannelClicked(object sender, MergeChannelClickedEventArgs e)
        {
            try
            {
                if (!(this.dataSetCollection.ActiveDataSet is MergeDataSet))
                {
                    return;
                }

                var mergeDataSet = this.dataSetCollection.ActiveDataSet as MergeDataSet;

                var dialog = new EditMergeChannelsDialog(this.session, this.dataSetCollection);
                if (dialog.ShowDialog(this.session.GetSystemService<IEngineerService>().ParentForm) != DialogResult.OK)
                {
                    return;
                }

                var dataSetItem = dialog.SelectedChannel;

                // The lookup passes false as a second argument, unlike the single-argument
                // GetChannel calls elsewhere in this class. If the slot already holds a channel,
                // it is removed before any new one is created, so a slot never holds two channels.
                var currentChannelByNumber = this.dataSetCollection.ActiveDataSet.Channels.GetChannel((int)e.ChannelNumber, false);
                if (dataSetItem == null || currentChannelByNumber != null)
                {
                    this.dataSetCollection.ActiveDataSet.Channels.Remove((int)e.ChannelNumber);
                    this.channelControl.UpdateGuiChannels();
                }

                if (dataSetItem != null)
                {
                    var channel =
                        this.dataSetCollection.ActiveDataSet.Channels.CreateChannel(e.ChannelNumber, mergeDataSet, dataSetItem.DataSet, dataSetItem.Channel) as MergeChannel;
                    channel.MergeSourceDataSetIndex = dataSetItem.DataSetIndex;

                    // A non-empty merge set refreshes only the changed row. An empty one rebuilds
                    // the whole grid.
                    if (mergeDataSet.Channels.Count > 0)
                    {
                        this.channelControl.UpdateGuiChannel(e.ChannelNumber);
                    }
                    else
                    {
                        this.channelControl.UpdateGuiChannels();
                    }
                }
            }
            catch (Exception ex)
            {
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.CouldNotShowVariableSelection, ex);
                MessageBox.Show(this.session.GetSystemService<IEngineerService>().ParentForm, Strings.CouldNotShowVariableSelection, Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles the ActiveDataSetChangedEvent event.
        /// </summary>
        private void OnActiveDataSetChangedEvent(object sender, EventArgs e)
        {
            // When the active data set changes, the X window is reset, every chart slot cleared,
            // the grid rebuilt for the new set, and the toolbar set by the set's type. The curves
            // are then drawn with the current scale mode. Exceptions go to the exception service.
            try
            {
                var dataSet = this.dataSetCollection.ActiveDataSet;
                if (dataSet == null)
                {
                    return;
                }

                // The time base is set before the chart slots are cleared, so the X window fits
                // the new set even when it has no points.
                this.SetTrendViewerTimeBase(this.dataSetCollection.ActiveDataSet);

                int maxChannels = this.session.GetSystemService<IDeviceOperations>().MaximumChannels;
                for (short i = 1, l = (short)maxChannels; i <= l; i++)
                {
                    this.trend.DeleteData(i);
                }

                // Enable Channel Grid
                this.channelControl.Enabled = true;

                // Initialize Sample Rate GUI Component

                this.isGUIInit = true;
                // Between setting isGUIInit to true and back to false, UpdateControls ignores
                // calls, so grid events raised during this rebuild cannot refresh a half-built
                // grid.
                this.channelControl.InitializeControl(dataSet, this.IsDeviceSpecific);
                this.channelControl.UpdateGuiChannels();

                // The sample-rate list is filled only the first time. The first entry, "Max", has
                // value 10, and the entries that follow come from GetTimeBaseValidEntries(100,
                // 60000) in milliseconds.
                if (this.tsSampleRate.Items.Count == 0)
                {
                    this.tsSampleRate.Items.Clear();
                    this.tsSampleRate.Items.Add(new ComboBoxItem(10, Strings.Max));

                    // Initialize with background sampling rates
                    var sampleRates = dataSet.TimingSpecifications.GetTimeBaseValidEntries(100, 60000);
                    foreach (var sampleRateItem in sampleRates)
                    {
                        // Builds a short label from minutes, seconds and milliseconds. 1500 ms
                        // gives "1sec500ms", 250 gives "250ms", and 60000 gives 1 minute and 0
                        // seconds, which is "60sec".
                        var span = TimeSpan.FromMilliseconds(sampleRateItem);

                        string timeDescription = "";

                        if (span.Minutes != 0 || span.Seconds != 0)
                        {
                            timeDescription = ((span.Minutes * 60) + span.Seconds).ToString(CultureInfo.CurrentCulture) + "sec";
                        }

                        if (span.Milliseconds != 0)
                        {
                            timeDescription = timeDescription + span.Milliseconds.ToString(CultureInfo.CurrentCulture) + "ms";
                        }

                        var comboBoxItem = new ComboBoxItem(sampleRateItem, timeDescription);
                        this.tsSampleRate.Items.Add(comboBoxItem);
                    }

                    // When nothing is selected yet, the first entry ("Max") is selected.
                    if (this.tsSampleRate.Items.Count > 0 && this.tsSampleRate.SelectedIndex == -1)
                    {
                        this.tsSampleRate.SelectedIndex = 0;
                    }
                }

                this.isGUIInit = false;

                // Active the Toolbar button
                if (this.IsDeviceSpecific)
                {
                    this.OnToolBarButtonStatusChanged(ToolBarButton.LoadDataSet, true);
                }
                else
                {
                    this.OnToolBarButtonStatusChanged(ToolBarButton.LoadDataSet, false);
                }

                if (this.dataSetCollection.ActiveDataSet.Channels.Count == 0)
                {
                    this.OnToolBarButtonStatusChanged(ToolBarButton.CurveZoom, false);
                    this.OnToolBarButtonStatusChanged(ToolBarButton.SaveFile, false);
                }

                // A merge set cannot be saved, commented, rescaled in time, closed or deleted from
                // here. Copy and Print follow whether it has channels. An empty merge set opens
                // the channel dialog for slot 1 at once.
                if (dataSet is MergeDataSet)
                {
                    this.OnToolBarButtonStatusChanged(ToolBarButton.SaveFile, false);
                    this.OnToolBarButtonStatusChanged(ToolBarButton.Comment, false);
                    this.OnToolBarButtonStatusChanged(ToolBarButton.Timescale, false);
                    this.OnToolBarButtonStatusChanged(ToolBarButton.CloseDataSet, false);
                    this.OnToolBarButtonStatusChanged(ToolBarButton.DeleteDataSet, false);

                    if (dataSet.Channels.Count > 0)
                    {
                        this.OnToolBarButtonStatusChanged(ToolBarButton.Copy, true);
                        this.OnToolBarButtonStatusChanged(ToolBarButton.Print, true);
                    }
                    else
                    {
                        this.OnToolBarButtonStatusChanged(ToolBarButton.Copy, false);
                        this.OnToolBarButtonStatusChanged(ToolBarButton.Print, false);
                        this.OnInsertMergeChannelClicked(this, new MergeChannelClickedEventArgs() { ChannelNumber = 1 });
                    }
                }
                else if (dataSet is OnlineDataSet)
                {
                    // In the global tool, the online set can be neither saved nor loaded. The
                    // online set can never be closed or deleted.
                    if (!this.IsDeviceSpecific)
                    {
                        this.OnToolBarButtonStatusChanged(ToolBarButton.SaveFile, false);
                        this.OnToolBarButtonStatusChanged(ToolBarButton.LoadDataSet, false);
                    }

                    this.OnToolBarButtonStatusChanged(ToolBarButton.DeleteDataSet, false);
                    this.OnToolBarButtonStatusChanged(ToolBarButton.CloseDataSet, false);
                }
                else
                {
                    // Any other data set type has saving, comments and time-scale changes turned
                    // off.
                    this.OnToolBarButtonStatusChanged(ToolBarButton.SaveFile, false);
                    this.OnToolBarButtonStatusChanged(ToolBarButton.Comment, false);
                    this.OnToolBarButtonStatusChanged(ToolBarButton.Timescale, false);
                }

                // Draws every curve of the new set in the current scale mode. This runs after the
                // grid rebuild, so the rows and curves match.
                dataSet.DrawCurves(CurveDraw.All, this.isAutoScale);

                if (dataSet.IsZoomingActive)
                {
                    this.OnZoomClick(this, null);
                }
            }
            catch (Exception exception)
            {
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(exception.Message, exception);
            }
        }

        /// <summary>
        /// Method to Handle ToolBarButtonStatusChangedEvent of DataSet
        /// </summary>
        private void OnToolBarButtonStatusChanged(ToolBarButton toolbarButton, bool enable)
        {
            // Maps one toolbar enum value to its button. Print also needs the host adapter's
            // IsPrintAllowed.
            IHostToolAdapter hostToolAdapter = this.session.GetAdapter<IHostToolAdapter>();

            switch (toolbarButton)
            {
                case ToolBarButton.All:
                    this.tsView.Enabled = enable;
                    this.tsCopy.Enabled = enable;
                    this.tsLoad.Enabled = enable;
                    // For All, each button takes the given state except Print, which also needs
                    // host permission.
                    this.tsPrint.Enabled = enable && hostToolAdapter.IsPrintAllowed;
                    this.tsSave.Enabled = enable;
                    break;

                case ToolBarButton.AutoScale:
                    // The stack toggle (tsView) needs at least two Y axes. With one axis, a
                    // request to enable it is turned into false.
                    if (enable)
                    {
                        if (this.trend.YAxisCount() < 2)
                        {
                            enable = false;
                        }
                    }
                    this.tsView.Enabled = enable;
                    break;

                case ToolBarButton.Copy:
                    this.tsCopy.Enabled = enable;
                    break;

                case ToolBarButton.LoadDataSet:
                    this.tsLoad.Enabled = enable;
                    break;

                case ToolBarButton.Print:
                    this.tsPrint.Enabled = enable && hostToolAdapter.IsPrintAllowed;
                    break;

                case ToolBarButton.SaveFile:
                    this.tsSave.Enabled = enable;
                    break;

                case ToolBarButton.Stop:
                    this.tsStop.Enabled = enable;
                    break;

                case ToolBarButton.Play:
                    this.tsPlay.Enabled = enable;
                    break;

                case ToolBarButton.YAutoScale:
                    // YAutoScale ignores the enable argument. It brings the grid's manual-scale
                    // columns and the tsAutoScale check state and tooltip into line with
                    // isAutoScale.
                    if (this.isAutoScale)
                    {
                        this.channelControl.ColDivision.Visible = false;
                        this.channelControl.ColOffset.Visible = false;
                        this.channelControl.ColPosition.Visible = false;
                        this.tsAutoScale.ToolTipText = Strings.tsManual_Tooltip;
                        this.tsAutoScale.Checked = true;
                    }
                    else
                    {
                        this.channelControl.ColDivision.Visible = true;
                        this.channelControl.ColOffset.Visible = true;
                        this.channelControl.ColPosition.Visible = true;
                        this.tsAutoScale.ToolTipText = Strings.tsAuto_Tooltip;
                        this.tsAutoScale.Checked = false;
                    }

                    break;
            }
        }

        /// <summary>
        /// Handles the ChannelPropertyChanged event.
        /// </summary>
        private void OnChannelPropertyChanged(object sender, ChannelPropertyChangedEventArgs e)
        {
            // Events for a slot that has no channel in the active set are dropped. Position,
            // invert, unit, division and offset changes redraw that one curve and recompute its
            // cursor value. Color changes rebuild all axes. Visibility changes are handled below.
            if (this.dataSetCollection.ActiveDataSet == null)
            {
                return;
            }

            var updatedChannel = this.dataSetCollection.ActiveDataSet.Channels.GetChannel((int)e.ChannelNumber, false);
            if (updatedChannel == null)
            {
                return;
            }

            switch (e.Property)
            {
                case ChannelProperty.Position:
                    // Position changes also affect the markers, so they are shown or hidden again
                    // after the redraw.
                    this.dataSetCollection.ActiveDataSet.DrawCurve(updatedChannel, CurveDraw.All, this.isAutoScale);
                    this.SetCursorValue(updatedChannel);

                    //Set Markers Visibility Fix for LBSIVPIP-1058
                    this.SetMarkersVisible();

                    break;
                    
                case ChannelProperty.Invert:
                case ChannelProperty.Unit:
                case ChannelProperty.Division:
                case ChannelProperty.Offset:
                    this.dataSetCollection.ActiveDataSet.DrawCurve(updatedChannel, CurveDraw.All, this.isAutoScale);
                    this.SetCursorValue(updatedChannel);

                    break;

                case ChannelProperty.Color:
                    // A color change needs the axes rebuilt, not only the curve redrawn, so
                    // UpdateColor runs SetCurveProperties.
                    this.UpdateColor();

                    //Set Markers Visibility Fix for LBSIVPIP-1058
                    this.SetMarkersVisible();

                    break;

                case ChannelProperty.Visibility:
                    var onlineDataSet = this.dataSetCollection.ActiveDataSet as OnlineDataSet;
                    bool value = (bool)e.Value;
                    bool isrestartRequired = false;

                    // If Measurement in Progress and the visiblity property has been changed to 'false' from 'true'
                    // Restart the Trend  to redraw the curves properly.
                    if (onlineDataSet != null)
                    {
                        // Hiding a channel while points are arriving pauses first, redraws, and
                        // resumes after the update, so the curves are drawn again without the
                        // hidden channel. Showing a channel does not pause.
                        if (!value)
                        {
                            if (onlineDataSet.IsMeasuring && !onlineDataSet.InPausedMode)
                            {
                                this.Pause(true);
                                this.View(this.viewCompressedScale);
                                isrestartRequired = true;
                            }
                        }
                    }

                    if (updatedChannel != null)
                    {
                        updatedChannel.Visible = (bool)e.Value;
                    }

                    this.channelControl.UpdateGuiChannel(e.ChannelNumber);

                    // to set cursorvalues of other visible channels (rather then updated channel) LBSIVPIP-630.
                    if (this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue > 0)
                    {
                        this.dataSetCollection.ActiveDataSet.SetRulerGridScaleXPosition(this.dataSetCollection.ActiveDataSet.Channels, this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue, (int)this.session.GetSystemService<IDeviceOperations>().MaximumChannels);
                    }

                    // Resuming after the visibility change goes through Pause(false), which runs
                    // tsZoom_Click. Zoom is then disabled again, since the measurement is still
                    // running.
                    if (isrestartRequired)
                    {
                        this.Pause(false);
                        this.tsZoom.Enabled = false;
                    }

                    this.View(this.viewCompressedScale);
                    // The stack toggle follows whether any channel is visible.
                    // OnToolBarButtonStatusChanged also needs two or more Y axes before it enables
                    // the button.
                    this.OnToolBarButtonStatusChanged(ToolBarButton.AutoScale, this.AnyChannelVisible());
                    this.OnToolBarButtonStatusChanged(ToolBarButton.CurveZoom, this.AnyChannelVisible() && this.ChannelHasData());
                    break;
            }
        }

        /// <summary>
        /// Updates the Ycolor.
        /// </summary>
        private void UpdateColor()
        {
            // May be called from a thread other than the UI thread. It then re-runs itself through
            // Invoke and returns. The axes are rebuilt and the Y range set without refreshing, and
            // one final Refresh redraws once.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(this.UpdateColor));
                return;
            }

            this.SetCurveProperties();
            if (this.isAutoScale)
            {
                // Required for  LBSIVPIP-850
                this.ViewScaleRange(false);
            }
            else
            {
                // Required for  LBSIVPIP-850
                this.ViewManualScaleRange(false);
            }

            this.trend.Refresh();
        }

        /// <summary>
        /// Handles the DataSetCollectionChangedEvent event.
        /// </summary>
        private void OnDataSetCollectionChangedEvent(object sender, DataSetCollectionUpdatedEventArgs e)
        {
            // When the collection becomes empty, the grid is rebuilt for whatever ActiveDataSet
            // now returns.
            if (this.dataSetCollection.Count == 0)
            {
                this.channelControl.InitializeControl(this.dataSetCollection.ActiveDataSet, this.IsDeviceSpecific);
            }

            // After a removal, OnZoomClick runs when the remaining active set still has zoom
            // active.
            if ((DataSetCollectionOperation.Removed == e.Operation) && (this.dataSetCollection.ActiveDataSet != null) && this.dataSetCollection.ActiveDataSet.IsZoomingActive)
            {
                this.OnZoomClick(this, null);
            }
        }

        /// <summary>
        /// Handles the DataSetPropertyChanged event.
        /// </summary>
        private void OnDataSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Controls are refreshed only for events from the active set. The property switch
            // below runs for events from any set.
            if (e.DataSet == this.dataSetCollection.ActiveDataSet)
            {
                this.UpdateControls(false);
            }

            switch (e.Property)
            {
                // A Y-axis change clears every chart slot, redraws all curves, then recomputes the
                // time window when the set uses a time axis.
                case DataLogger.Contracts.Model.Property.YAxis:
                    this.RedrawTrend();
                    this.SetZoomScaleLimits(this.dataSetCollection.ActiveDataSet);
                    break;

                // A channel add or delete first refits the time window. Then each changed channel
                // is handled according to the action.
                case DataLogger.Contracts.Model.Property.ChannelsUpdated: // channells Add & delete
                    if (this.dataSetCollection.ActiveDataSet.IsScaleTypeTime)
                    {
                        this.SetTrendViewerTimeBase(this.dataSetCollection.ActiveDataSet);
                    }

                    var channelsUpdatedArg = e.Value as ChannelsUpdatedEventArgs;

                    if (channelsUpdatedArg != null)
                    {
                        foreach (var ch in channelsUpdatedArg.ChannelsUpdated)
                        {
                            switch (channelsUpdatedArg.Action)
                            {
                                case ChannelOperation.Add:                                    
                                    // Refresh GUI                               
                                    this.trend?.DeleteData(ch.ChannelNumber);
                                    if (!this.IsPlottingOn() && this.dataSetCollection.ActiveDataSet != null)
                                    {
                                        this.dataSetCollection.ActiveDataSet.SetRulerGridScaleXPosition(this.dataSetCollection.ActiveDataSet.Channels, this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue, (int)this.session.GetSystemService<IDeviceOperations>().MaximumChannels);
                                    }

                                    break;

                                case ChannelOperation.Delete:
                                    // Deleting any channel while the online set is measuring stops
                                    // acquisition.
                                    if (this.dataSetCollection.OnlineDataSet != null && this.dataSetCollection.OnlineDataSet.IsMeasuring)
                                    {
                                        this.dataSetCollection.OnlineDataSet.StopDatalogger();
                                    }

                                    break;

                                case ChannelOperation.ColorChanged:
                                    break;

                                case ChannelOperation.ChannelColorChanged:
                                    break;
                            }
                        }
                    }

                    // Toolbar state follows the channel count. Save is tied to the count only in a
                    // device-specific tool. YAutoScale brings the grid columns into line with the
                    // scale mode.
                    if (this.dataSetCollection.ActiveDataSet.Channels.Count > 0)
                    {
                        // activate the CurveZoom Button
                        if (this.ChannelHasData())
                        {
                            this.OnToolBarButtonStatusChanged(ToolBarButton.CurveZoom, true);
                        }

                        if (this.IsDeviceSpecific)
                        {
                            this.OnToolBarButtonStatusChanged(ToolBarButton.SaveFile, true);
                        }
                        this.OnToolBarButtonStatusChanged(ToolBarButton.Print, true);
                        this.OnToolBarButtonStatusChanged(ToolBarButton.Copy, true);
                        this.OnToolBarButtonStatusChanged(ToolBarButton.AutoScale, true);
                        this.OnToolBarButtonStatusChanged(ToolBarButton.YAutoScale, true);
                    }
                    else
                    {
                        if (this.IsDeviceSpecific)
                        {
                            this.OnToolBarButtonStatusChanged(ToolBarButton.SaveFile, false);
                        }
                        this.OnToolBarButtonStatusChanged(ToolBarButton.Print, false);
                        this.OnToolBarButtonStatusChanged(ToolBarButton.Copy, false);
                        this.OnToolBarButtonStatusChanged(ToolBarButton.AutoScale, false);
                    }

                    this.View(this.viewCompressedScale);

                    // If a running measurement is left with every channel offline, or with no
                    // channels, it is stopped. CheckOfflineChannels also hides each offline
                    // channel as a side effect.
                    if (this.dataSetCollection.OnlineDataSet != null && this.dataSetCollection.OnlineDataSet.IsMeasuring)
                    {
                        if (this.CheckOfflineChannels(this.dataSetCollection.OnlineDataSet) || this.dataSetCollection.OnlineDataSet.Channels.Count == 0)
                        {
                            this.dataSetCollection.OnlineDataSet.StopDatalogger();
                        }
                    }

                    break;

                // LBSIVPIP-853 - Redraw when the channel collapsible/expandable state changes
                case DataLogger.Contracts.Model.Property.ChannelCollapsibleExpandable:
                    this.View(this.viewCompressedScale);
                    break;                

                // Poll Manager Channel Status Change
                case DataLogger.Contracts.Model.Property.ChannelsStatus:
                    // Poll manager status updates only recolor the listed channels' rows. A value
                    // of any other type ends the handler.
                    var statusInfo = e.Value as ChannelStatusEventArgs;
                    if (statusInfo == null)
                    {
                        return;
                    }

                    foreach (var channel in statusInfo.Channels)
                    {
                        this.channelControl.ChangeBackColor(channel.ChannelNumber);
                    }

                    break;                
            }
        }

        /// <summary>
        /// Gets a value indicating whether ScaleOffArea
        /// </summary>
        private static bool GetScaleStatus(IDataSet dataSet)
        {
            // Auto scale is reported only when every channel has zero YScalePosition,
            // OffsetYInternValue and OffsetYUserValue. A single channel with OffsetYUserValue 2.5
            // gives false (manual). An empty set gives true.
            var channelCollection = dataSet.Channels;
            foreach (var channel in channelCollection.ToList())
            {
                if (channel.YScalePosition != 0 || channel.OffsetYInternValue != 0 || channel.OffsetYUserValue != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method to get Curve data
        /// </summary>
        private void OnCurveDataChanged(object sender, EventArgs e)
        {
            // Raised by the online set while the tool is shown. Curves are redrawn only when the
            // online set is active. The Y range is recomputed only when not paused, so a paused
            // view keeps its scale while data still comes in.
            if (this.dataSetCollection.ActiveDataSet is OnlineDataSet)
            {
                this.dataSetCollection.ActiveDataSet.DrawCurves(CurveDraw.All, this.isAutoScale);

                if (!this.dataSetCollection.OnlineDataSet.InPausedMode)
                {
                    if (this.isAutoScale)
                    {
                        this.ViewScaleRange(false);
                    }
                    else
                    {
                        this.ViewManualScaleRange(false);
                    }
                }

                this.trend.Refresh();
            }
        }

        /// <summary>
        /// Method to Handle Zoom Button Click Event
        /// </summary>
        private void OnZoomClick(object sender, EventArgs e)
        {
            // Shows the wait cursor and puts back the caller's cursor in finally. When zoom is not
            // active, it redraws and refits the time window.
            Cursor cr = Cursors.Default;
            cr = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Resetting Y axis range
                if (!this.dataSetCollection.ActiveDataSet.IsZoomingActive)
                {
                    this.View(this.viewCompressedScale);
                    this.SetTrendViewerTimeBase(this.dataSetCollection.ActiveDataSet);
                }
            }
            catch (Exception excep)
            {
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.Failure, excep);
            }
            finally
            {
                this.Cursor = cr;
            }
        }

        /// <summary>
        /// Method to Handle Auto scale Button Click Event
        /// </summary>
        private void OnAutoscaleClick(object sender, EventArgs e)
        {
            // Toggling the stacked view first ends any zoom and drops the saved X range, so the
            // new layout is not combined with an old zoom window.
            this.ResetZoomButtonAndUnzoom();
            this.trend.ResetBackupXAxisRange();

            Cursor cr = Cursors.Default;
            try
            {
                if (this.dataSetCollection == null)
                {
                    return;
                }

                if (this.dataSetCollection.ActiveDataSet == null)
                {
                    return;
                }

                // Toggle Button Click event set for ZoomScale
                this.viewCompressedScale = !this.viewCompressedScale;
                this.View(this.viewCompressedScale);
                this.tsView.Checked = this.viewCompressedScale;
            }
            catch (Exception excep)
            {
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.Failure, excep);
            }
            finally
            {
                this.Cursor = cr;
            }
        }

        /// <summary>
        /// Method to Handle ScaleOffArea Button Click Event
        /// </summary>
        private void OnYScaleLabelClick(object sender, EventArgs e)
        {
            Cursor cr = Cursors.Default;

            try
            {
                if (this.dataSetCollection == null)
                {
                    return;
                }

                if (this.dataSetCollection.ActiveDataSet == null)
                {
                    return;
                }

                // Toggle Button Click event set for ScaleOffArea
                this.viewYScaleLabel = !this.viewYScaleLabel;

                this.trend.UpdateYLabel(this.viewYScaleLabel);

                this.tsYScaleLabel.Checked = this.viewYScaleLabel;
            }
            catch (Exception excep)
            {
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.Failure, excep);
            }
            finally
            {
                this.Cursor = cr;
            }
        }

        /// <summary>
        /// Method to Handle Load Button Click Event
        /// </summary>
        private void OnLoadClick(object sender, EventArgs e)
        {
            // Asks for a configuration file and loads it through LoadFromFile. It warns about
            // missing parameters or an invalid trigger source, then refreshes the grid and curves
            // and applies the file's X range and scale mode. The chart is refreshed in finally,
            // even when loading fails.
            Cursor formCursor = this.Cursor;
            ErrorInfo resultCode = ErrorInfo.NoError;
            string strTriggerSource = string.Empty;
            string strMissParameters = string.Empty;
            ReadOnlyCollection<XmlVariable> missingCodeSubCodePairs = null;
            OpenDialogComment fileBrowser = null;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // FIX for LBSIVPIP - 1786
                fileBrowser = new OpenDialogComment();
                string dataLoggerFileExtension = this.session.GetSystemService<IDeviceOperations>().DataLoggerFileExtension;
                // The filter shows this device type's logger extension first and all files second,
                // in the dialog's "text|pattern" pairs.
                fileBrowser.Filter = Strings.TrendConfiguration + " (*." + dataLoggerFileExtension
                    + ")|*." + dataLoggerFileExtension
                    + "|" + Strings.AllFiles + " (*.*)|*.*";

                if (fileBrowser.ShowDialog(this.session.GetSystemService<IEngineerService>().ParentForm) == DialogResult.OK)
                {
                    resultCode = this.LoadFromFile(fileBrowser.FileName);

                    // For code 16, the message is kept, and later one extra line with
                    // Strings.InvalidTriggerSource is added to the warning.
                    if (resultCode.ErrorCode == 16)
                    {
                        strTriggerSource = resultCode.ErrorMessage;
                    }

                    // Details is cast directly. A value of another type throws, and the outer
                    // catch reports the exception as a failure.
                    missingCodeSubCodePairs = (ReadOnlyCollection<XmlVariable>)resultCode.Details;

                    if (missingCodeSubCodePairs != null && missingCodeSubCodePairs.Count > 0)
                    {
                        StringBuilder message = new StringBuilder();
                        foreach (var pair in missingCodeSubCodePairs)
                        {
                            // Each missing parameter becomes one line, "channel:name (Code:c,
                            // SubCode:s)", written with invariant culture.
                            message.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}:{1} (Code:{2}, SubCode:{3})", pair.ChannelNumber, pair.Name, pair.Code, pair.SubCode));
                        }

                        strMissParameters = string.Format(CultureInfo.CurrentCulture, Strings.WarningMissingCodeParameters, message);
                    }

                    if (!string.IsNullOrEmpty(strTriggerSource))
                    {
                        strMissParameters = strMissParameters + Environment.NewLine + Strings.InvalidTriggerSource;
                    }

                    if (!string.IsNullOrEmpty(strMissParameters))
                    {
                        MessageBox.Show(this, strMissParameters, Strings.Warnung, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    this.UpdateControls(false);
                    this.channelControl.UpdateGuiChannels();

                    this.dataSetCollection.ActiveDataSet.DrawCurves(CurveDraw.All, this.isAutoScale);

                    // A saved X range is used only when neither end is -1. Otherwise the window
                    // runs from the first to the last point of the first channel found among slots
                    // 1 up to the channel count.
                    if (this.dataSetCollection.ActiveDataSet.DataSetProperties.XScaleActualRangeMin != -1 && this.dataSetCollection.ActiveDataSet.DataSetProperties.XScaleActualRangeMax != -1)
                    {
                        this.trend.SetXZoom(this.dataSetCollection.ActiveDataSet.DataSetProperties.XScaleActualRangeMin, this.dataSetCollection.ActiveDataSet.DataSetProperties.XScaleActualRangeMax);
                    }
                    else
                    {
                        IChannel onlineDataSetChannel = null;
                        for (int i = 1; i <= this.dataSetCollection.ActiveDataSet.Channels.Count; i++)
                        {
                            if (this.dataSetCollection.ActiveDataSet.Channels.GetChannel(i) != null)
                            {
                                onlineDataSetChannel = this.dataSetCollection.ActiveDataSet.Channels.GetChannel(i);
                                break;
                            }
                        }

                        if (onlineDataSetChannel != null && onlineDataSetChannel.CurvePointCollection.Count > 0)
                        {
                            this.trend.SetXZoom((double)onlineDataSetChannel.CurvePointCollection[0].ValueX, (double)onlineDataSetChannel.CurvePointCollection[onlineDataSetChannel.CurvePointCollection.Count - 1].ValueX);
                        }
                    }

                    // Loaded sets are always shown on a time axis, whatever the file held.
                    this.dataSetCollection.ActiveDataSet.IsScaleTypeTime = true;

                    // Set ruler values
                    if (!this.IsPlottingOn() && this.dataSetCollection.ActiveDataSet != null)
                    {
                        this.dataSetCollection.ActiveDataSet.SetRulerGridScaleXPosition(this.dataSetCollection.ActiveDataSet.Channels, this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue, (int)this.session.GetSystemService<IDeviceOperations>().MaximumChannels);
                    }

                    // Putting the focus on Channel control on Loading the tool to apply Keydown event on Tabs 
                    this.Focus();

                    var dataSet = this.dataSetCollection.ActiveDataSet;
                    // The data set's own IsAutoScalingEnabled decides the mode here. It overrides
                    // the value LoadFromFile derived from GetScaleStatus and sets the columns, the
                    // flag and the button together.
                    if (!dataSet.IsAutoScalingEnabled)
                    {
                        // Update the states of the buttons w.r.t manual scale configuration
                        this.channelControl.ColOffset.Visible = true;
                        this.channelControl.ColPosition.Visible = true;
                        this.channelControl.ColDivision.Visible = true;
                        this.isAutoScale = false; // Manual Scale Range
                        dataSet.IsAutoScalingEnabled = false;

                        this.tsAutoScale.ToolTipText = Strings.tsAuto_Tooltip;
                        this.tsAutoScale.Checked = false;
                    }
                    else
                    {
                        this.channelControl.ColDivision.Visible = false;
                        this.channelControl.ColOffset.Visible = false;
                        this.channelControl.ColPosition.Visible = false;

                        this.isAutoScale = true; // Automatic Scale Range
                        dataSet.IsAutoScalingEnabled = true;

                        this.tsAutoScale.ToolTipText = Strings.tsManual_Tooltip;
                        this.tsAutoScale.Checked = true;
                    }

                    // After the redraw, any zoom is cleared and the X range restored, so the
                    // loaded view does not start zoomed. The markers are then shown or hidden.
                    this.View(this.viewCompressedScale);
                    dataSet.DrawCurves(CurveDraw.All, this.isAutoScale);

                    this.ResetZoomButtonAndUnzoom();
                    this.RestoreXScaleValues();

                    this.SetMarkersVisible();
                }
            }
            catch (Exception ex)
            {
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.Failure, ex);
            }
            finally
            {
                this.Cursor = formCursor;
                this.trend.Refresh();
            }
        }

        /// <summary>
        /// Helper method to load/read the data from Config file
        /// </summary>
        private ErrorInfo LoadFromFile(string fileName)
        {
            // The saved X range is cleared first, so a resume after loading cannot restore a range
            // from before the load.
            this.trend.ResetBackupXAxisRange();
            ErrorInfo result = ErrorInfo.NoError;

            var onlineDataSet = this.dataSetCollection.OnlineDataSet;
            // A missing online set and a running measurement each return a local code with its
            // message, without opening the file.
            if (onlineDataSet == null)
            {
                result.ErrorCode = 12;
                result.ErrorMessage = Strings.InvalidDataSet;
                return result;
            }

            if (this.dataSetCollection.OnlineDataSet.IsMeasuring)
            {
                result.ErrorCode = 10;
                result.ErrorMessage = Strings.CouldNotOpenSetCauseMeasuringActive;
                return result;
            }

            //// select online data set for measurement
            this.dataSetCollection.ActiveDataSet = onlineDataSet;

            // Validate Config File
            result = this.session.GetSystemService<IConfigurationService>().ValidateConfiguration(fileName);
            // For codes 15 and 17, a non-empty message asks Yes/No, and No ends the load. An empty
            // message continues without asking. Any other non-zero code shows the message and ends
            // the load.
            if (result.ErrorCode == 15 || result.ErrorCode == 17)
            {
                if (!string.IsNullOrEmpty(result.ErrorMessage) && MessageBox.Show(this, result.ErrorMessage, Strings.Warnung, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                {
                    //// DO not continue loading configuration file
                    return result;
                }
            }
            else if (result.ErrorCode != 0)
            {
                MessageBox.Show(this, result.ErrorMessage, Strings.Warnung, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return result;
            }

            // The result of creating the set from the file replaces the validation result. That
            // result is what OnLoadClick inspects for code 16 and for missing parameters.
            result = this.dataSetCollection.CreateOnlineDataSetFromFile(this.session, fileName);
            this.isAutoScale = GetScaleStatus(this.dataSetCollection.ActiveDataSet);
            // Brings the grid columns and the scale button into line with the scale mode just
            // derived.
            this.OnToolBarButtonStatusChanged(ToolBarButton.YAutoScale, true);

            // This tells the curve drawing method that the online and the offline scaling has to be same
            this.dataSetCollection.ActiveDataSet.Refresh();

            // FIX for LBSIVPIP-987 - Mark that the configuration is loaded from config file. 
            this.isLoadedFromFile = true;

            return result;
        }

        /// <summary>
        /// Method to Copy to the ClipBoard as Text Data or a Bitmap Image
        /// </summary>
        private void OnCopyToClipBoardClick(object sender, EventArgs e)
        {
            // Nothing is copied from an active set with no channels. The user picks text or
            // graphic in a dialog, and the choice is read from static properties of the dialog
            // class.
            try
            {
                var dataSet = this.dataSetCollection.ActiveDataSet;
                if (dataSet == null)
                {
                    return;
                }

                if (dataSet.Channels.Count == 0)
                {
                    MessageBox.Show(Strings.NoChannelAvailable, Strings._410, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                var popUpWindow = new CopyToClipboardDialog();
                // The chart image is captured before the dialog opens, even when text is chosen
                // afterwards.
                var graph_image = this.GetDataSetDataAsImage;
                if (popUpWindow.ShowDialog(this.session.GetSystemService<IEngineerService>().ParentForm) == DialogResult.OK)
                {
                    var dataObject = new DataObject();
                    if (CopyToClipboardDialog.IsTextSelected)
                    {
                        var clipboardData = this.GetActiveDataSetDataAsText;
                        dataObject.SetData(DataFormats.Text, true, clipboardData);
                    }
                    else if (CopyToClipboardDialog.IsGraphicSelected)
                    {
                        dataObject.SetData(DataFormats.Bitmap, true, graph_image);
                    }

                    // Passing true keeps the data on the clipboard after the application exits.
                    Clipboard.SetDataObject(dataObject, true);
                }
            }
            catch (Exception exception)
            {
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.Failure, exception);
            }
        }

        /// <summary>
        /// Method to Handle Print Button Click Event
        /// </summary>
        private void OnPrintClick(object sender, EventArgs e)
        {
            // Markers are forced visible for printing and restored to their normal state once the
            // print dialog closes. The chart is refreshed each time, so the printout and the
            // screen both show the right state.
            try
            {
                var dataSet = this.dataSetCollection.ActiveDataSet;
                if (dataSet == null)
                {
                    return;
                }

                // Set Cursor Marker
                // Fix for LBSIVPIP-1058
                this.SetMarkersVisible(true);
                
                // Fix for LBSIVPIP-040 - Refreshing the trend
                this.trend.Refresh();

                // The print content is built from the active data set, this control and the
                // session, then handed to the engineer service's print dialog.
                var content = HelperClasses.PrintHelper.PreparePrintContent(dataSet, this, this.session);

                // Execute print dialog (new as of version 1.1.1)
                this.session.GetSystemService<IEngineerService>().GetPrintDialog(content).ShowDialog(this.session.GetSystemService<IEngineerService>().ParentForm);

                // Fix for LBSIVPIP-1058 - Revert back to the actual markers visibility
                this.SetMarkersVisible();
                
                // Fix for LBSIVPIP-040 - Refreshing the trend
                this.trend.Refresh();
            }
            catch (Exception exception)
            {
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.SetPrintSlot, exception);
            }
        }

        /// <summary>
        /// Method to Handle Save DataSet Button Click Event
        /// </summary>
        private void OnSaveDatasetClick(object sender, EventArgs e)
        {
            try
            {
                // The save dialog gets the whole collection, not only the active set. Failures
                // show one generic save error.
                SaveDataSetDialog saveDialog = new SaveDataSetDialog(this.session, this.dataSetCollection);
                saveDialog.ShowDialog(this.session.GetSystemService<IEngineerService>().ParentForm);
            }
            catch (Exception)
            {
                // Fix for LBSIVPIP-903
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.ErrorSavingDataset);
            }
        }

        /// <summary>
        /// Function to check Devices are deleted or offline
        /// </summary>
        private DeviceStatus CheckDeviceDeletedOrOffline()
        {
            // Needs the active set to be the online set. Each device reference is counted once
            // through the two dictionaries. A missing device sets DeviceDeleted, and an existing
            // but disconnected one is combined in with DeviceOffline by bitwise OR. For example, a
            // first channel on a missing device followed by one on an offline device gives
            // DeviceDeleted | DeviceOffline.
            DeviceStatus retStatus = DeviceStatus.ValidDevice;
            var onlineDataSet = this.dataSetCollection.ActiveDataSet as OnlineDataSet;

            Dictionary<object, string> deletedDeviceReferenceIdCollection = new Dictionary<object, string>();
            Dictionary<object, string> offlineDeviceReferenceIdCollection = new Dictionary<object, string>();

            StringBuilder allDevicesStatus = new StringBuilder();
            var engineerService = this.session.GetSystemService<IEngineerService>();
            foreach (var channel in onlineDataSet.Channels.ToList())
            {
                if (!engineerService.IsDeviceExists(channel.Variable.DeviceReferenceId))
                {
                    if (!deletedDeviceReferenceIdCollection.ContainsKey(channel.Variable.DeviceReferenceId))
                    {
                        deletedDeviceReferenceIdCollection[channel.Variable.DeviceReferenceId] = channel.Variable.DeviceName;
                        retStatus = DeviceStatus.DeviceDeleted;
                    }
                }
                else
                {
                    if (!engineerService.IsDeviceConnected(channel.Variable.DeviceReferenceId))
                    {
                        if (!offlineDeviceReferenceIdCollection.ContainsKey(channel.Variable.DeviceReferenceId))
                        {
                            offlineDeviceReferenceIdCollection[channel.Variable.DeviceReferenceId] = channel.Variable.DeviceName;
                            retStatus = retStatus | DeviceStatus.DeviceOffline;
                        }
                    }
                }
            }

            // collect the status text for offline/deleted devices                    
            if (deletedDeviceReferenceIdCollection.Count > 0)
            {
                allDevicesStatus.AppendLine(Strings.DevNotExists);
                foreach (string deviceName in deletedDeviceReferenceIdCollection.Values)
                {
                    allDevicesStatus.AppendLine("-" + deviceName);
                }

                allDevicesStatus.Append(Environment.NewLine);
            }

            if (offlineDeviceReferenceIdCollection.Count > 0)
            {
                allDevicesStatus.AppendLine(Strings.GoOnline);
                foreach (string deviceName in offlineDeviceReferenceIdCollection.Values)
                {
                    allDevicesStatus.AppendLine("-" + deviceName);
                }

                allDevicesStatus.Append(Environment.NewLine);
                allDevicesStatus.AppendLine(Strings.GoOnline2);
            }

            return retStatus;
        }
        #endregion

        #region UI Adjustments & Operations
        /// <summary>
        /// Helper method to update the UI controls.
        /// </summary>
        /// <param name="blnForcedChannelUpdate">if set to <c>true</c> [BLN forced channel update].</param>
        private void UpdateControls(bool blnForcedChannelUpdate)
        {
            #region Sync Calls

            // Runs itself again on the UI thread through Invoke when called from another thread.
            // It returns early while the grid is being built, when no set is active, or when the
            // chart or grid is missing or disposed.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool>(this.UpdateControls), new object[] { blnForcedChannelUpdate });
                return;
            }

            #endregion
            if (this.isGUIInit || this.dataSetCollection.ActiveDataSet == null)
            {
                return;
            }

            // Fixed for LBSIVPIP-284            
            if (this.trend == null)
            {
                return;
            }

            if (this.channelControl == null || this.channelControl.IsDisposed)
            {
                return;
            }

            try
            {
                // Refresh UI
                if (blnForcedChannelUpdate)
                {
                    // A forced update rebuilds every row whatever the data set type. A normal
                    // update acts only on the online set's change flags.
                    this.channelControl.UpdateGuiChannels();
                }
                else
                {
                    var tDataSet = this.dataSetCollection.ActiveDataSet;
                    var onlineDataSet = tDataSet as OnlineDataSet;
                    if (onlineDataSet != null)
                    {
                        try
                        {
                            if (onlineDataSet.DataSetProperties.ChannelConfigurationChanged)
                            {
                                this.channelControl.UpdateGuiChannels();
                            }

                            // fix for LBSIVPIP-502 Issue:(7)- Cursor "T" value doesnt get updated
                            if (onlineDataSet.DataSetProperties.CursorValuesChanged)
                            {
                                this.channelControl.UpdateRulerValues();
                            }
                        }
                        finally
                        {
                            // Both flags are cleared in finally, so a refresh that throws does not
                            // leave them set, and the same refresh is not repeated on every call.
                            onlineDataSet.DataSetProperties.ChannelConfigurationChanged = false;
                            onlineDataSet.DataSetProperties.CursorValuesChanged = false;
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                // Any update error is shown to the user in a message box owned by the parent form,
                // not sent to the exception service.
                MessageBox.Show(this.session.GetSystemService<IEngineerService>().ParentForm, Strings.ErrorUpdatingGUI + Environment.NewLine + excep.Message, Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Show/Hide, ToolBox Initialize/Release Code

        /// <summary>
        /// Helper method to load the required resources to show the control and 
        /// invoked from cs file.
        /// </summary>
        private void OnShow()
        {
            // The tool is disabled when the engineer service has no device at all. With devices,
            // it creates the online set on first show, adds per-show handlers, removes channels
            // whose device or parameter no longer exists, and redraws unless zoomed. Finally, when
            // zoom is unchecked, it forces a grid update, places the rulers and refreshes the
            // chart, even after an error.
            try
            {
                this.isInView = true;
                var engineerService = this.session.GetSystemService<IEngineerService>();
                bool enableCtrl = engineerService.ContainsAnyDevice();

                this.Enabled = enableCtrl;          
                
                if (enableCtrl)
                {
                    if (this.dataSetCollection.OnlineDataSet == null)
                    {
                        // On first show, the new online set becomes active, and the toolbar
                        // buttons that depend on channels follow its channel count.
                        var onlineDataSet = this.dataSetCollection.CreateOnlineDataSet(this.session);
                        this.dataSetCollection.ActiveDataSet = onlineDataSet;

                        if (this.dataSetCollection.ActiveDataSet.Channels.Count > 0)
                        {
                            if (this.IsDeviceSpecific)
                            {
                                this.OnToolBarButtonStatusChanged(ToolBarButton.SaveFile, true);
                            }
                            this.OnToolBarButtonStatusChanged(ToolBarButton.Print, true);
                            this.OnToolBarButtonStatusChanged(ToolBarButton.Copy, true);
                            this.OnToolBarButtonStatusChanged(ToolBarButton.AutoScale, true);
                            this.OnToolBarButtonStatusChanged(ToolBarButton.YAutoScale, true);
                        }
                        else
                        {
                            if (this.IsDeviceSpecific)
                            {
                                this.OnToolBarButtonStatusChanged(ToolBarButton.SaveFile, false);
                            }
                            this.OnToolBarButtonStatusChanged(ToolBarButton.Print, false);
                            this.OnToolBarButtonStatusChanged(ToolBarButton.Copy, false);
                            this.OnToolBarButtonStatusChanged(ToolBarButton.AutoScale, false);
                        }
                    }

                    // Added on every show and removed in OnHide. The two calls must stay paired,
                    // or each curve update would run OnCurveDataChanged more than once.
                    this.dataSetCollection.OnlineDataSet.CurvesDataChanged += this.OnCurveDataChanged;

                    if (this.dataSetCollection.ActiveDataSet is OnlineDataSet)
                    {
                        // fixed to avoid exceptions
                        if (this.dataSetCollection?.ActiveDataSet?.Channels == null)
                        {
                            // This early return also skips the option and IO-module registrations
                            // below. The finally block still runs.
                            return;
                        }

                        // Paired with the removal in OnHide, which keeps Play in line with the
                        // first channel's connection state.
                        this.dataSetCollection.ActiveDataSet.Channels.ChannelsUpdated += this.Channels_ChannelsUpdated;

                        if (this.dataSetCollection.ActiveDataSet.Channels.Count == 0)
                        {
                            this.OnToolBarButtonStatusChanged(ToolBarButton.Play, false);                            
                        }
                        else
                        {
                            this.OnToolBarButtonStatusChanged(ToolBarButton.Play, true);
                        }

                        // In a device-specific tool, Play is set once per channel, so the last
                        // channel's device decides the final state. Channels whose device or
                        // parameter is gone are removed from the set. Connected devices get their
                        // name refreshed from the engineer service.
                        foreach (var channel in this.dataSetCollection.ActiveDataSet.Channels.ToList())
                        {                            
                            if (this.IsDeviceSpecific)
                            {
                                DLConnectionState state = engineerService.GetDeviceConnectionState(channel.Variable.DeviceReferenceId);
                                this.OnToolBarButtonStatusChanged(ToolBarButton.Play, state == DLConnectionState.Connected);
                            }
                            
                            // check for deleted device
                            if (!engineerService.IsDeviceExists(channel.Variable.DeviceReferenceId))
                            {
                                this.dataSetCollection.ActiveDataSet.Channels.Remove((int)channel.ChannelNumber);
                                continue;
                            }

                            // Check for Deleted Parameter on Service Port in Dev Session
                            if (!engineerService.IsParameterExists(channel.Variable))
                            {
                                this.dataSetCollection.ActiveDataSet.Channels.Remove((int)channel.ChannelNumber);
                                continue;
                            }

                            // LBSILOK-329 - Device name is updated if it comes online into access tree.
                            if (engineerService.IsDeviceConnected(channel.Variable.DeviceReferenceId))
                            {
                                channel.Variable.DeviceName = engineerService.GetDeviceFullName(channel.Variable.DeviceReferenceId);
                            }
                        }
                    }

                    // Registering the event handlers once the application is started in Dev mode
                    if (!this.eventOptionsSubscribed)
                    {
                        this.eventOptionsSubscribed = true;
                        this.session.GetSystemService<IEngineerService>().OptionsChanged(this.OnOptionsChanged, this.eventOptionsSubscribed);
                    }

                    // Registering the event handlers once the application is started in Dev mode
                    if (!this.eventIOModuleSubscribed)
                    {
                        this.eventIOModuleSubscribed = true;
                        this.session.GetSystemService<IEngineerService>().IOModuleChanged(this.OnIOModuleChanged, this.eventIOModuleSubscribed);
                    }

                    if (this.dataSetCollection.ActiveDataSet != null)
                    {
                        // Fix for LBSIVPIP-987
                        if (this.dataSetCollection.ActiveDataSet is OnlineDataSet)
                        {
                            (this.dataSetCollection.ActiveDataSet as OnlineDataSet).ResumeCurveRefresh();
                        }

                        // To Avoid lockup following Tool tab switching - LBSIVPIP-1809
                        if ((CheckState.Unchecked) == this.tsZoom.CheckState)
                        {
                            this.dataSetCollection.ActiveDataSet.DrawCurves(CurveDraw.All, this.isAutoScale);
                            this.View(this.viewCompressedScale);
                        }
                    }

                    this.Focus();
                }
            }
            catch (Exception excep)
            {
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.ErrorShowingDatalogger, excep);
            }
            finally
            {
                // Populate the trend Graph after click on 'Clear Zoom' - LBSIVPIP-1978
                if (CheckState.Unchecked == tsZoom.CheckState)
                {
                    this.UpdateControls(true);
                    this.SetRulerVisible();
                    this.trend.Refresh();
                }
            }
        }

        /// <summary>
        /// Unsubscribe all event handlers which are subscribed
        /// part of OnShow.
        /// </summary>
        private void OnHide()
        {
            // Reverses what OnShow set up: the view flag, both engineer service registrations, the
            // curve-data handler and the channel-update handler. Curve refresh is resumed before
            // the online handler is removed. Errors are reported with the same message as show
            // errors.
            OnlineDataSet onlineDataSet = null;

            try
            {
                this.isInView = false;
                // unsubscribe the event handlers
                if (this.eventOptionsSubscribed)
                {
                    this.eventOptionsSubscribed = false;
                    this.session.GetSystemService<IEngineerService>().OptionsChanged(this.OnOptionsChanged, this.eventOptionsSubscribed);
                }

                if (this.eventIOModuleSubscribed)
                {
                    this.eventIOModuleSubscribed = false;
                    this.session.GetSystemService<IEngineerService>().IOModuleChanged(this.OnIOModuleChanged, this.eventIOModuleSubscribed);
                }

                onlineDataSet = this.dataSetCollection.OnlineDataSet;
                if (onlineDataSet != null)
                {
                    this.dataSetCollection.OnlineDataSet.ResumeCurveRefresh();
                    onlineDataSet.CurvesDataChanged -= this.OnCurveDataChanged;
                }

                // fixed to avoid exceptions
                if (this.dataSetCollection?.ActiveDataSet?.Channels != null)
                {
                    this.dataSetCollection.ActiveDataSet.Channels.ChannelsUpdated -= this.Channels_ChannelsUpdated;
                }
            }
            catch (Exception excep)
            {
                this.session.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.ErrorShowingDatalogger, excep);
            }
        }
        #endregion

        #region Trend helper methods 

        /// <summary>
        /// Helper method to redraw the trend with auto scale / Manual Scale
        /// </summary>
        private void RedrawTrend()
        {
            // Clears every chart slot 1 to MaximumChannels, then draws all curves of the active
            // set again in the current scale mode.
            int maxChannels = this.session.GetSystemService<IDeviceOperations>().MaximumChannels;
            for (short i = 1, l = (short)maxChannels; i <= l; i++)
            {
                this.trend.DeleteData(i);
            }

            this.dataSetCollection.ActiveDataSet.DrawCurves(CurveDraw.All, this.isAutoScale);
        }

        /// <summary>
        /// Helper method to set Trend viewer time span
        /// </summary>
        private void SetTrendViewerTimeBase(IDataSet dataSet)
        {
            // Only time axes are handled. The window ends at the latest recorded point, or at the
            // current time when there are none, and spans ten time-base periods.
            // TimeBaseMicroseconds 100000 gives 100 ms × 10 = 1 s. While paused with a remembered
            // chart range, that range is used instead. The online data set must exist, because its
            // paused flag is read.
            if (dataSet.IsScaleTypeTime)
            {
                double xMaximumValue=0;
                double xMinimumValue=0;
                TimeSpan tSpan = TimeSpan.FromMilliseconds(Convert.ToDouble(dataSet.TimingSpecifications.TimeBaseMicroseconds / 1000d) * 10); // span                
                DateTime tMaxDate;
                DateTime tMinDate;

                // X values are OLE Automation dates, counted in days, so they convert directly
                // with FromOADate and ToOADate.
                if (GetMaxTimeRecorded(dataSet, out xMaximumValue))
                {
                    tMaxDate = DateTime.FromOADate(xMaximumValue);
                }
                else
                {
                    tMaxDate = DateTime.Now;
                    // Rebuilding the date from its parts drops the ticks below one millisecond in
                    // the current time.
                    tMaxDate = new DateTime(tMaxDate.Year, tMaxDate.Month, tMaxDate.Day, tMaxDate.Hour, tMaxDate.Minute, tMaxDate.Second, tMaxDate.Millisecond);
                    xMaximumValue = tMaxDate.ToOADate();
                }

                tMinDate = tMaxDate.Subtract(tSpan);
                tMinDate = new DateTime((short)tMinDate.Year, (short)tMinDate.Month, (short)tMinDate.Day, (short)tMinDate.Hour, (short)tMinDate.Minute, (short)tMinDate.Second, (short)tMinDate.Millisecond);
                xMinimumValue = tMinDate.ToOADate();

                if (this.dataSetCollection.OnlineDataSet.InPausedMode && !double.IsNaN(this.trend.RangeMinRemember) && !double.IsNaN(this.trend.RangeMaxRemember))
                {
                    xMinimumValue = this.trend.RangeMinRemember;
                    xMaximumValue = this.trend.RangeMaxRemember;
                }

                // The chart's default range is set before SetXZoom, so the zoom is applied from
                // the default and not from a range already zoomed. The result is stored as the
                // set's actual range.
                this.trend.SetDefaultXRange();
                this.trend.SetXZoom(xMinimumValue, xMaximumValue);

                this.dataSetCollection.ActiveDataSet.DataSetProperties.XScaleActualRangeMin = xMinimumValue;
                this.dataSetCollection.ActiveDataSet.DataSetProperties.XScaleActualRangeMax = xMaximumValue;
            }
        }

        /// <summary>
        /// Helper method to set zoom scale min and max when data spans out
        /// </summary>
        /// <param name="dataSet">Dataset object to retrieve maximum y value</param>
        private void SetZoomScaleLimits(IDataSet dataSet)
        {
            // Only time axes are refitted, through SetTrendViewerTimeBase. Other scale types keep
            // their range.
            if (dataSet.IsScaleTypeTime)
            {
                // Time axis
                this.SetTrendViewerTimeBase(dataSet);
            }
        }

        /// <summary>
        /// Gets the maximum time recorded
        /// </summary>
        /// <param name="dataSet">DataSet needed for the time recording</param>
        /// <param name="dblMaxTimeValue">All channel max time is stored</param>
        /// <returns>True if there are channel points else False if there are no channel points</returns>
        private static bool GetMaxTimeRecorded(IDataSet dataSet, out double dblMaxTimeValue)
        {
            // Takes the last point of each channel that has points and keeps the largest. Last X
            // values of 45000.5 and 45000.7 give 45000.7 and true. With no points anywhere, it
            // returns false and the value stays 0.
            dblMaxTimeValue = 0;
            bool returnStatus = false;
            if (dataSet.Channels.Count > 0)
            {
                foreach (IChannel channel in dataSet.Channels.ToList())
                {
                    if (channel.HasCurvePoints)
                    {
                        returnStatus = true;
                        double tValueX = Convert.ToDouble(channel.CurvePointCollection[channel.CurvePointCollection.Count - 1].ValueX, CultureInfo.InvariantCulture);
                        if (dblMaxTimeValue < tValueX)
                        {
                            dblMaxTimeValue = tValueX;
                        }
                    }
                }
            }

            return returnStatus;
        }

        /// <summary>
        /// Gets the minimum time recorded.
        /// </summary>
        /// <param name="dataSet">DataSet needed for the time recording</param>
        /// <param name="dblMinTimeValue">All channel min time is stored</param>
        /// <returns>True if there are channel points else False if there are no channel points</returns>
        private static bool GetMinTimeRecorded(IDataSet dataSet, out double dblMinTimeValue)
        {
            dblMinTimeValue = double.MaxValue;
            bool returnStatus = false;
            if (dataSet.Channels.Count > 0)
            {
                foreach (IChannel channel in dataSet.Channels.ToList())
                {
                    if (channel.HasCurvePoints)
                    {
                        returnStatus = true;
                        double tValueX = Convert.ToDouble(channel.CurvePointCollection[0].ValueX, CultureInfo.InvariantCulture);
                        if (tValueX < dblMinTimeValue)
                        {
                            dblMinTimeValue = tValueX;
                        }
                    }
                }
            }

            return returnStatus;
        }
        #endregion

        /// <summary>
        /// Helper method to issue/set pause command
        /// </summary>
        /// <param name="pause">bool Flag to set</param>
        private void Pause(bool pause)
        {
            // Pausing saves the chart's current X range and enables zoom, so the frozen view can
            // be inspected. The paused state is set on the grid and on the online set.
            this.channelControl.IsInPausedState = pause;
            //// if selected on Zoom, the time scale range should be paused
            this.dataSetCollection.OnlineDataSet.InPausedMode = pause;
            if (pause)
            {
                //// backup the X-Axis in the updating data state or paused state
                this.trend.GetBackupXAxisRange();
                this.tsZoom.Enabled = true; // zoom will be disabled on pressing play button on ZoomMode

                //// pause the measurement in datalogger                               
                this.channelControl.IsInPausedState = true;
                this.dataSetCollection.OnlineDataSet.InPausedMode = true;
            }
            else
            {
                //// Reset the Zoom Back up in case of Loaded Configurations on Play.
                if (this.isLoadedFromFile)
                {
                    this.isLoadedFromFile = false;
                    this.trend.ResetBackupXAxisRange();
                }

                this.tsZoom_Click(null, null);
            }
        }

        /// <summary>
        /// Helper method to show the start/pause button in the toolbar
        /// </summary>
        /// <param name="show">bool Flag to know the play/Pause button need to set in tool bar</param>
        private void ShowPlayButton(bool show)
        {
            // true shows the start icon and tooltip, meaning the next click starts or resumes.
            // false shows the hold icon with the pause tooltip.
            if (show)
            {
                this.tsPlay.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_enable_start_32x32;
                this.tsPlay.ToolTipText = (string)this.resources.GetString("tsPlay.ToolTipText");
            }
            else
            {
                this.tsPlay.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_hold_32x32;
                this.tsPlay.ToolTipText = (string)this.resources.GetString("tsPlay.ToolTipText_Pause");
            }
        }

        /// <summary>
        /// Gets the active data set data as Text
        /// </summary>
        private string GetActiveDataSetDataAsText
        {
            // The clipboard text contains the timing data, a "Date" line with today's date as
            // dd-MMM-yyyy in the current culture, a curve-data heading and the channel data, in
            // that order, separated by new lines.
            get
            {
                StringBuilder strBuilder = new StringBuilder("");
                strBuilder.Append(((IClipboardData)this.dataSetCollection.ActiveDataSet.TimingSpecifications).GetClipboardData);
                strBuilder.Append(Environment.NewLine);
                strBuilder.Append(Strings.Date);
                DateTime date = DateTime.Now;
                date = date.Date;
                strBuilder.Append(date.ToString("dd-MMM-yyyy", CultureInfo.CurrentCulture));
                strBuilder.Append(Environment.NewLine);
                strBuilder.Append(Environment.NewLine);
                strBuilder.Append(Strings.ClipboardCurveData);
                strBuilder.Append(Environment.NewLine);
                strBuilder.Append(((IClipboardData)this.dataSetCollection.ActiveDataSet.Channels).GetClipboardData);
                strBuilder.Append(Environment.NewLine);
                return strBuilder.ToString();
            }
        }

        /// <summary>
        /// Gets the active data set data as Pic
        /// </summary>
        private Bitmap GetDataSetDataAsImage
        {
            get
            {
                // The bitmap of this control comes from the engineer service. It may be null, and
                // then null is returned.
                Bitmap img = this.session.GetSystemService<IEngineerService>().GetGraphBitmap(this, false, false);

                if (img != null)
                {
                    Graphics g = Graphics.FromImage(img);
                    g.DrawImage(img, 0, 0, img.Width, img.Height);
                }

                return img;
            }
        }

        /// <summary>
        /// Helper method to set the text box items
        /// </summary>
        private void EditComments()
        {
            if (!(this.dataSetCollection.ActiveDataSet is OnlineDataSet))
            {
                return;
            }

            EditCommentDialog eComment = new EditCommentDialog(this.dataSetCollection.ActiveDataSet);
            eComment.ShowDialog(this.session.GetSystemService<IEngineerService>().ParentForm);
            this.Update();
        }

        /// <summary>
        /// Helper method to check any one of the channel has curvePoints to enable/disable the curve zoom tool
        /// </summary>
        /// <returns>Flag to return the curve points found or not</returns>
        private bool ChannelHasData()
        {
            // True as soon as one channel of the active set has curve points. False for an empty
            // set.
            bool foundValues = false;

            foreach (IChannel channel in this.dataSetCollection.ActiveDataSet.Channels.ToList())
            {
                if (channel.HasCurvePoints)
                {
                    foundValues = true;
                    break;
                }
            }

            return foundValues;
        }

        /// <summary>
        /// Helper method to check any one of the channel is visible or not to set the GUI Tool
        /// </summary>
        /// <returns>Flag to return if any one Channel is visible or not</returns>
        private bool AnyChannelVisible()
        {
            // True as soon as one channel of the active set is visible. False for an empty set.
            bool foundValues = false;

            foreach (var channel in this.dataSetCollection.ActiveDataSet.Channels.ToList())
            {
                if (channel.Visible)
                {
                    foundValues = true;
                    break;
                }
            }

            return foundValues;
        }

        /// <summary>
        /// Helper method for decision making when to view the Scale Range 
        /// </summary>
        /// <param name="viewCompressedMode">bool flag to know the stack mode to set</param>
        private void View(bool viewCompressedMode)
        {
            //BeginInvoke not working when this method is called from constructor, hence Invoke
            if (this.InvokeRequired)
            {
                // Invoke is used instead of BeginInvoke, so the redraw finishes before the caller
                // continues. The comment above says BeginInvoke failed when called from the
                // constructor.
                this.Invoke(new Action<bool>(this.View), new object[] { viewCompressedMode });
                return;
            }

            // The axes are rebuilt first, so the axis count checked below matches the current
            // channels and mode.
            this.SetCurveProperties();

            if (this.isAutoScale)
            {
                // Fix for LBSIVPIP-923. Enabling/Disabling the View tool based on the number of
                // Axis instance count.
                int totalAxis = this.trend.YAxisCount();
                // Stacking needs two or more axes, and Y labels need at least one. In manual mode
                // there is one shared axis, so both buttons are disabled.
                if (totalAxis < 2)
                {
                    this.tsView.Enabled = false;
                }
                else
                {
                    this.tsView.Enabled = true;
                }

                // Enable y-Axis only when there exists atleast one axis
                if (totalAxis > 0)
                {
                    this.tsYScaleLabel.Enabled = true;
                }
                else
                {
                    this.tsYScaleLabel.Enabled = false;
                }
            }
            else
            {
                this.tsView.Enabled = false;
                this.tsYScaleLabel.Enabled = false;
            }

            // The chart is told whether points are arriving before the ranges, rulers and markers
            // are set, so they match that state.
            this.trend.SetDataPlotingOn(this.IsPlottingOn());

            if (this.isAutoScale)
            {
                this.ViewScaleRange(false);
            }
            else
            {
                this.ViewManualScaleRange(false);
            }

            this.SetRulerVisible();
            this.SetMarkersVisible();
            // Call surface invalidate

            this.trend.Refresh();
        }

        /// <summary>
        /// Resets the chart, then builds axes for channel slots 1 to MaximumChannels. Auto scale
        /// gives one axis per channel, stacked when compressed. Manual scale gives one shared axis
        /// with a line series per channel. RestoreData then re-adds the buffered points to the new
        /// axes.
        /// </summary>
        private void SetCurveProperties()
        {
            this.trend.ResetChart();

            if (this.isAutoScale)
            {
                int maxChannels = this.session.GetSystemService<IDeviceOperations>().MaximumChannels;
                for (short i = 1, l = (short)maxChannels; i <= l; i++)
                {
                    var channel = this.dataSetCollection.ActiveDataSet.Channels.GetChannel(i);
                    if (channel != null)
                    {
                        this.trend.AddYaxis(channel, this.viewYScaleLabel);
                    }
                }

                // Stacking Y-Axis, if in stacking mode
                this.trend.SetStackedYAxis(this.viewCompressedScale);
            }
            else
            {
                this.trend.AddManualYAxis();
                int maxChannels = this.session.GetSystemService<IDeviceOperations>().MaximumChannels;
                for (short i = 1, l = (short)maxChannels; i <= l; i++)
                {
                    var channel = this.dataSetCollection.ActiveDataSet.Channels.GetChannel(i);
                    if (channel != null)
                    {
                        this.trend.AddManualLineSeries(channel);
                    }
                }
            }

            this.trend.RestoreData();
            this.trend.Refresh();
        }

        /// <summary>
        /// Helper to set the percentage in Y scale Range
        /// </summary>
        private void ViewManualScaleRange(bool needRefresh = true)
        {
            // Calculate and set the Y range. LBSIVPIP 469
            this.trend.UpdateManualYRange(5d, -5d, needRefresh);
        }

        /// <summary>
        /// Helper to percentage based in Y scale Range
        /// </summary>
        private void ViewScaleRange(bool needRefresh = true)
        {
            // Calculate and set the Y range. LBSIVPIP 469
            this.trend.UpdateYRange(this.trendAndGridSplitContainer.Panel1.Height);
            // After the auto Y range is computed from the upper panel's height, the chart's actual
            // X extents are copied into the set's properties, so later loads and restores start
            // from them.
            this.dataSetCollection.ActiveDataSet.DataSetProperties.XScaleActualRangeMax = this.trend.XActualMax;
            this.dataSetCollection.ActiveDataSet.DataSetProperties.XScaleActualRangeMin = this.trend.XActualMin;
            if (needRefresh)
            {
                this.trend.Refresh();
            }
        }

        /// <summary>
        /// Helper to set Marker visible
        /// </summary>
        private void SetMarkersVisible(bool forceVisible = false)
        {
            // Markers show when forced (for printing) or when no measurement is plotting. They are
            // hidden while points arrive.
            bool markerStatus = false;
            if (forceVisible)
            {
                markerStatus = true;
            }
            else
            {
                markerStatus = !this.IsPlottingOn();
            }

            this.trend.SetMarkerVisible(markerStatus);
        }

        private void ResetRulers()
        {
            // Both rulers move to the middle of the chart's X range and the cursor values are
            // recomputed there. A middle of 0 or less, such as an empty chart, leaves the rulers
            // where they were.
            double midOfX = this.trend.GetMidOfX();
            if (midOfX > 0)
            {
                this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue = midOfX;
                this.dataSetCollection.ActiveDataSet.DataSetProperties.LineTimeValue = midOfX;
                this.dataSetCollection.ActiveDataSet.SetRulerGridScaleXPosition(this.dataSetCollection.ActiveDataSet.Channels, midOfX, (int)this.session.GetSystemService<IDeviceOperations>().MaximumChannels);
            }
        }

        /// <summary>
        /// Helper method to set Ruler(T1 & T2) positions in Trend
        /// </summary>
        private void SetRulerVisible()
        {
            // Rulers are shown only when nothing is plotting and the chart has visible curve data,
            // or in manual mode. While plotting, both times are set to -1, and the next visible
            // call reads that pair as "no position" and centers the rulers.
            if (this.dataSetCollection.ActiveDataSet != null)
            {
                bool setrulervisible = false;
                if (!this.IsPlottingOn())
                {
                    setrulervisible = (this.trend.HasVisibleCurveData || (!this.isAutoScale));
                }
                else
                {
                    this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue = -1;
                    this.dataSetCollection.ActiveDataSet.DataSetProperties.LineTimeValue = -1;
                }

                if (setrulervisible)
                {
                    if (this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue == -1 && this.dataSetCollection.ActiveDataSet.DataSetProperties.LineTimeValue == -1)
                    {
                        this.ResetRulers();
                    }

                    DateTime tRulers_RulerTimeValue = DateTime.FromOADate(this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue);
                    DateTime tRulers_LineTimeValue = DateTime.FromOADate(this.dataSetCollection.ActiveDataSet.DataSetProperties.LineTimeValue);

                    // Move ruler-1 only if it is visible
                    this.trend.SetRuler1Visibility(this.dataSetCollection.ActiveDataSet.DataSetProperties.RulerTimeValue);

                    // Move ruler-2 only if it is visible
                    this.trend.SetRuler2Visibility(this.dataSetCollection.ActiveDataSet.DataSetProperties.LineTimeValue);

                    // The ruler difference is split into days, hours, minutes, seconds and
                    // hundredths. 10:00:01.250 against 10:00:00.000 gives 1 s, and 250 ms / 10 =
                    // 25 hundredths. The values are passed to the X-axis title format.
                    TimeSpan span = tRulers_RulerTimeValue.Subtract(tRulers_LineTimeValue).Duration();

                    double timeSpanInMilliseconds = Math.Round((double)(span.Milliseconds / 10));

                    this.trend.SetXaxisTitle(string.Format(CultureInfo.InvariantCulture, Strings.XScaleTextDifference, span.Days, span.Hours, span.Minutes, span.Seconds, timeSpanInMilliseconds));

                    #region ISSUE #LBSIVPIP-564 - Ruler value changes when switching between Auto scale  Start

                    // In auto scale, each channel takes the values the chart's cursors already
                    // computed. In manual scale, they are recomputed from the data set with
                    // GetCursorDateTime(channel, false), so switching modes does not shift the
                    // ruler readings.
                    if (this.dataSetCollection.ActiveDataSet.Channels.Count > 0)
                    {
                        foreach (var channelDetails in this.dataSetCollection.ActiveDataSet.AllCursors)
                        {
                            var onlineDSChannel = this.dataSetCollection.ActiveDataSet.Channels.GetChannel((int)channelDetails.ChannelNumber);
                            if (onlineDSChannel != null)
                            {
                                if (this.isAutoScale)
                                {
                                    // Fix for LBSIVPIP-564 - Ruler value changes when switching between Auto scale 
                                    // and Manual scale. Some miss on calculation of time span for Time Axis during ruler value calculation in this scale case. For TA , now value in ucs is converted of its corresponding line intersection point on x-axiis. 
                                    onlineDSChannel.SetCursorValues(channelDetails.VerticalLineValue, channelDetails.VerticalValue);
                                }
                                else
                                {
                                    CursorFrameDetails details = this.dataSetCollection.ActiveDataSet.GetCursorDateTime(onlineDSChannel, false);
                                    onlineDSChannel.SetCursorValues(details.VerticalLineValue, details.VerticalValue);
                                }
                            }
                        }
                    }

                    #endregion ISSUE #LBSIVPIP-564 End
                }
                else
                {
                    // Hidden rulers are moved to double.MinValue, out of view. The X title shows
                    // only the time label, and all grid ruler cells are blanked.
                    this.trend.SetRuler1Visibility(double.MinValue);
                    this.trend.SetRuler2Visibility(double.MinValue);
                    this.trend.SetXaxisTitle(Strings.XScaleTextTime);
                    this.channelControl.SetChannelRulerBlankValue();
                }

                this.trend.Refresh();
            }
        }

        /// <summary>
        /// Helper method to set the Cursor value for given channel
        /// </summary>
        private void SetCursorValue(IChannel channel)
        {
            // The second argument to GetCursorDateTime follows the scale mode (true in auto
            // scale). A null result leaves the channel's cursor values unchanged.
            if (channel != null)
            {
                CursorFrameDetails cursorValue;

                if (this.isAutoScale)
                {
                    cursorValue = this.dataSetCollection.ActiveDataSet.GetCursorDateTime(channel, true);
                }
                else
                {
                    cursorValue = this.dataSetCollection.ActiveDataSet.GetCursorDateTime(channel, false);
                }

                if (cursorValue != null)
                {
                    channel.SetCursorValues(cursorValue.VerticalLineValue, cursorValue.VerticalValue);
                }
            }
        }

        /// <summary>
        /// Helper method to predict the data is plotting or not in Online/Trend/Offline dataset
        /// </summary>
        private bool IsPlottingOn()
        {
            // Plotting means the active set is the online set, it is measuring, and it is not
            // paused. Offline and merge sets never plot.
            bool plottingStatus = false;
            if ((this.dataSetCollection.ActiveDataSet as OnlineDataSet) != null && ((OnlineDataSet)this.dataSetCollection.ActiveDataSet).IsMeasuring && !((OnlineDataSet)this.dataSetCollection.ActiveDataSet).InPausedMode)
            {
                plottingStatus = true;
            }

            return plottingStatus;
        }

        // ADD_TAB_KEY_SUPPORT - Patch - LBSIVPIP-647
        /// <summary>
        /// Method to invoke the tool bar , if there is no control with focus to handle the tab event.
        /// </summary>
        private void DataloggerControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab moves focus to the toolbar when no direct child that is a tab stop has focus.
            // Nested controls are not checked.
            if (e.KeyCode == Keys.Tab)
            {
                bool tabstopIsFocused = false;
                foreach (Control control in this.Controls)
                {
                    if (control.TabStop && control.Focused)
                    {
                        tabstopIsFocused = true;
                    }
                }

                if (!tabstopIsFocused)
                {
                    this.osciToolbar.Focus();
                }
            }
        }
        #region Toolbar group
        /// <summary>
        /// Method to Handle Autoscale Button
        /// </summary>
        private void tsAutoScale_Click(object sender, EventArgs e)
        {
            // Fixed for the issue #LBSIVPIP 424
            this.ResetZoomButtonAndUnzoom();

            // Flush the back up set Saved onprevious click.
            this.trend.ResetBackupXAxisRange();

            // Ends any zoom and drops the saved X range, then switches between auto and manual
            // scale. The grid columns, the data set flag, the Y range and the button are updated
            // together, and View rebuilds the axes in the new mode before the curves are drawn
            // again.
            var activeDataSet = this.dataSetCollection.ActiveDataSet;
            if (this.isAutoScale)
            {
                this.channelControl.ColOffset.Visible = true;
                this.channelControl.ColPosition.Visible = true;
                this.channelControl.ColDivision.Visible = true;
                // isAutoScale is changed before ViewManualScaleRange here, but after
                // ViewScaleRange in the other branch. View below rebuilds everything in the new
                // mode anyway.
                this.isAutoScale = false; // Manual Scale Range
                activeDataSet.IsAutoScalingEnabled = false;
                this.ViewManualScaleRange(true);
                this.tsAutoScale.ToolTipText = Strings.tsAuto_Tooltip;
                this.tsAutoScale.Checked = false;
            }
            else
            {
                this.channelControl.ColDivision.Visible = false;
                this.channelControl.ColOffset.Visible = false;
                this.channelControl.ColPosition.Visible = false;
                this.ViewScaleRange(true);
                this.isAutoScale = true; // Automatic Scale Range
                activeDataSet.IsAutoScalingEnabled = true;
                this.tsAutoScale.ToolTipText = Strings.tsManual_Tooltip;
                this.tsAutoScale.Checked = true;
            }

            this.View(this.viewCompressedScale);
            activeDataSet.DrawCurves(CurveDraw.All, this.isAutoScale);
            this.SetRulerVisible();

            //Set Markers Visibility Fix for LBSIVPIP-1058
            this.SetMarkersVisible();

            this.trend.Refresh();
        }

        /// <summary>
        /// Method to Handle Zoom Button
        /// </summary>
        private void tsZoom_Click(object sender, EventArgs e)
        {
            //resetting the xAxis range to trend.DefaultXAxisMin and trend.DefaultXAxisMax; since existing zoomed min and max is being  used for SetXZoom().
            this.trend.SetDefaultXRange();
            // With CheckOnClick, the button's check state already shows the click, so the data set
            // and the chart take zoom on or off from that state.
            this.dataSetCollection.ActiveDataSet.IsZoomingActive = this.tsZoom.CheckState == CheckState.Checked;
            this.trend.ActivateZoom(this.dataSetCollection.ActiveDataSet.IsZoomingActive);
            this.trend.Refresh();
            if (!this.dataSetCollection.ActiveDataSet.IsZoomingActive)
            {
                // Leaving zoom restores the X range. Y is restored with only a range update when
                // devices are all valid, or the result is DeviceOffline exactly. Any deleted
                // device, even combined with offline, causes a full View rebuild. Then the chart
                // undoes the zoom, rulers and markers are placed, and the saved Y range is
                // restored.
                this.RestoreXScaleValues();
                //// check for deleted device
                var returnValue = this.CheckDeviceDeletedOrOffline();

                if (this.isAutoScale)
                {
                    // Restore Y-Scale
                    if (returnValue == DeviceStatus.ValidDevice || returnValue == DeviceStatus.DeviceOffline)
                    {
                        this.trend.UpdateYRange(this.trendAndGridSplitContainer.Panel1.Height);
                    }
                    else
                    {
                        this.View(this.viewCompressedScale);
                    }
                }
                else
                {
                    this.View(this.viewCompressedScale);
                }

                this.trend.UndoZoomByRightClick();
                this.SetRulerVisible();
                this.SetMarkersVisible();
                this.trend.RestoreYAxisRange();
            }
            else
            {
                // Entering zoom saves the Y range. The X range is saved only if none is remembered
                // yet, so a range saved by Pause is not overwritten.
                this.trend.GetYAxisRangeBackup();
            
                if (double.IsNaN(this.trend.RangeMaxRemember))
                {
                    this.trend.GetBackupXAxisRange();
                }
            }
        }

        /// <summary>
        /// Helper method to restore the X-Scale values
        /// </summary>
        private void RestoreXScaleValues()
        {
            // Time axes restore the X range and other scale types restore the X zoom. Either way,
            // the saved X range is cleared afterwards.
            if (this.dataSetCollection.ActiveDataSet.IsScaleTypeTime)
            {
                this.trend.RestoreXRange();
            }
            else
            {
                this.trend.RestoreXZoom();
            }

            this.trend.ResetBackupXAxisRange();
        }

        /// <summary>
        /// Helper method to reset the zoom button and unzoom.
        /// </summary>
        // Fix for the issue #LBSIVPIP 424
        private void ResetZoomButtonAndUnzoom()
        {
            // Does nothing unless zoom is checked. When it is, the button is unchecked first, so
            // tsZoom_Click sees zoom off and runs the full restore path.
            if (this.tsZoom.CheckState == CheckState.Checked)
            {
                this.tsZoom.CheckState = CheckState.Unchecked;

                this.tsZoom_Click(null, null);
            }
        }

        #endregion
        /// <summary>
        /// Sets the toolbar icons when the control loads, replacing the images set in the designer
        /// code.
        /// </summary>
        private void DataloggerControl_Load(object sender, EventArgs e)
        {
            this.tsLoad.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_file_open_32x32;
            this.tsSave.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_save_32x32;
            this.tsPrint.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_print_32x32;
            this.tsCopy.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_copy_32x32;
            this.tsZoom.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_search_32x32;
            tsPlay.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_enable_start_32x32;
            tsStop.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_inhibit_stop_32x32;
            tsAutoScale.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_manual_scale_32x32;
            tsView.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_toggle_view_32x32;
            tsYScaleLabel.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.ic_lable_y_scale_32x32;
        }

        /// <summary>
        /// Every handler added in the constructor, Initialize and the start path is removed, and
        /// the online set and the collection are disposed. Any exception there is discarded,
        /// including one raised when Initialize never ran. The designer components and the base
        /// class are still disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                this.session.GetSystemService<IEngineerService>().DeviceConnectionChanged(this.OnDeviceConnectionChanged, false);
                this.session.GetSystemService<IEngineerService>().DeviceDeleted(this.OnDeviceDeleted, false);

                this.channelControl.ChannelPropertyChanged -= this.OnChannelPropertyChanged;
                this.channelControl.InsertMergeChannelClicked -= this.OnInsertMergeChannelClicked;

                if (this.dataSetCollection.OnlineDataSet != null)
                {
                    this.dataSetCollection.OnlineDataSet.CurvesDataChanged -= this.OnCurveDataChanged;
                    this.dataSetCollection.OnlineDataSet.MeasurementFinished -= this.OnMeasurementFinished;
                    this.dataSetCollection.OnlineDataSet.Dispose();
                }

                this.dataSetCollection.DataSetCollectionChangedEvent -= this.OnDataSetCollectionChangedEvent;
                this.dataSetCollection.DataSetPropertyChanged -= this.OnDataSetPropertyChanged;
                this.dataSetCollection.ActiveDataSetChangedEvent -= this.activeDataSetChangedHandler;

                this.dataSetCollection.Dispose();
            }
            catch
            {
                // Intentional empty catch as any exception may lead to throw an exception while closing the application.
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Generated Code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ToolStrip osciToolbar;
        private ToolStripButton tsLoad;
        private ToolStripButton tsSave;
        private ToolStripButton tsCopy;
        private ToolStripButton tsPrint;
        private ToolStripButton tsView;
        /// <summary>
        /// Panel1 holds the chart's ElementHost, added in intializeChart. Panel2 holds the channel
        /// grid. ViewScaleRange uses Panel1's height for the auto Y range.
        /// </summary>
        private SplitContainer trendAndGridSplitContainer;
        /// <summary>
        /// The channel grid. Its ChannelPropertyChanged and InsertMergeChannelClicked events drive
        /// curve redraws and merge-channel edits.
        /// </summary>
        private WinChannelControl channelControl;
        private ToolStripButton tsPlay;     
        /// <summary>
        /// Filled once, in OnActiveDataSetChangedEvent, with a "Max" entry followed by background
        /// sampling rates in milliseconds.
        /// </summary>
        private ToolStripComboBox tsSampleRate;
        private ToolStripSeparator toolStripSeparator1;      
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton tsStop;
        private ToolStripLabel toolStripLabel1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;   
        private ToolStripButton tsYScaleLabel;
        private ToolStripButton tsAutoScale;
        /// <summary>
        /// CheckOnClick is set in InitializeComponent, so each click flips the check state that
        /// tsZoom_Click reads.
        /// </summary>
        private ToolStripButton tsZoom;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DataloggerControl));
            this.trendAndGridSplitContainer = new System.Windows.Forms.SplitContainer();
            this.channelControl = new Lanrovel.Datalogger.Core.Controls.WinChannelControl();
            this.osciToolbar = new System.Windows.Forms.ToolStrip();
            this.tsLoad = new System.Windows.Forms.ToolStripButton();
            this.tsSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsPrint = new System.Windows.Forms.ToolStripButton();
            this.tsCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsZoom = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsPlay = new System.Windows.Forms.ToolStripButton();
            this.tsStop = new System.Windows.Forms.ToolStripButton();
            this.tsYScaleLabel = new System.Windows.Forms.ToolStripButton();
            this.tsView = new System.Windows.Forms.ToolStripButton();
            this.tsAutoScale = new System.Windows.Forms.ToolStripButton();
            this.tsSampleRate = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.trendAndGridSplitContainer)).BeginInit();
            this.trendAndGridSplitContainer.Panel2.SuspendLayout();
            this.trendAndGridSplitContainer.SuspendLayout();
            this.osciToolbar.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // trendAndGridSplitContainer
            // 
            this.trendAndGridSplitContainer.BackColor = System.Drawing.SystemColors.Control;
            this.trendAndGridSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.trendAndGridSplitContainer, "trendAndGridSplitContainer");
            this.trendAndGridSplitContainer.Name = "trendAndGridSplitContainer";
            // 
            // trendAndGridSplitContainer.Panel1
            // 
            this.trendAndGridSplitContainer.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.trendAndGridSplitContainer.Panel1.ForeColor = System.Drawing.SystemColors.Control;
            // 
            // trendAndGridSplitContainer.Panel2
            // 
            this.trendAndGridSplitContainer.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.trendAndGridSplitContainer.Panel2.Controls.Add(this.channelControl);
            this.trendAndGridSplitContainer.Panel2.ForeColor = System.Drawing.SystemColors.Control;
            this.trendAndGridSplitContainer.TabStop = false;
            // 
            // channelControl
            // 
            resources.ApplyResources(this.channelControl, "channelControl");
            this.channelControl.IsInPausedState = false;
            this.channelControl.LockDeviceColumnOnSingleDeviceDatalogger = false;
            this.channelControl.Name = "channelControl";
            this.channelControl.ShowDeviceColumn = false;
            // 
            // osciToolbar
            // 
            resources.ApplyResources(this.osciToolbar, "osciToolbar");
            this.osciToolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.osciToolbar.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.osciToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsLoad,
            this.tsSave,
            this.toolStripSeparator1,
            this.tsPrint,
            this.tsCopy,
            this.toolStripSeparator3,
            this.tsZoom,
            this.toolStripSeparator2,
            this.tsPlay,
            this.tsStop,
            this.tsYScaleLabel,
            this.tsView,
            this.tsAutoScale,
            this.tsSampleRate,
            this.toolStripLabel1});
            this.osciToolbar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.osciToolbar.Name = "osciToolbar";
            this.osciToolbar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.osciToolbar.TabStop = true;
            // 
            // tsLoad
            // 
            this.tsLoad.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsLoad, "tsLoad");
            this.tsLoad.Name = "tsLoad";
            this.tsLoad.Click += new System.EventHandler(this.OnLoadClick);
            // 
            // tsSave
            // 
            this.tsSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsSave, "tsSave");
            this.tsSave.Name = "tsSave";
            this.tsSave.Click += new System.EventHandler(this.OnSaveDatasetClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsPrint
            // 
            this.tsPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsPrint, "tsPrint");
            this.tsPrint.Name = "tsPrint";
            this.tsPrint.Click += new System.EventHandler(this.OnPrintClick);
            // 
            // tsCopy
            // 
            this.tsCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsCopy, "tsCopy");
            this.tsCopy.Name = "tsCopy";
            this.tsCopy.Click += new System.EventHandler(this.OnCopyToClipBoardClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // tsZoom
            // 
            this.tsZoom.CheckOnClick = true;
            this.tsZoom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsZoom.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.zoom_32x32;
            resources.ApplyResources(this.tsZoom, "tsZoom");
            this.tsZoom.Name = "tsZoom";
            this.tsZoom.Click += new System.EventHandler(this.tsZoom_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // tsPlay
            // 
            this.tsPlay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsPlay, "tsPlay");
            this.tsPlay.Name = "tsPlay";
            this.tsPlay.Click += new System.EventHandler(this.OnStartButtonClicked);
            // 
            // tsStop
            // 
            this.tsStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsStop, "tsStop");
            this.tsStop.Name = "tsStop";
            this.tsStop.Click += new System.EventHandler(this.OnStopButtonClicked);
            // 
            // tsYScaleLabel
            // 
            this.tsYScaleLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsYScaleLabel.Checked = true;
            this.tsYScaleLabel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsYScaleLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsYScaleLabel, "tsYScaleLabel");
            this.tsYScaleLabel.Name = "tsYScaleLabel";
            this.tsYScaleLabel.Click += new System.EventHandler(this.OnYScaleLabelClick);
            // 
            // tsView
            // 
            this.tsView.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsView.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.View2;
            resources.ApplyResources(this.tsView, "tsView");
            this.tsView.Name = "tsView";
            this.tsView.Click += new System.EventHandler(this.OnAutoscaleClick);
            // 
            // tsAutoScale
            // 
            this.tsAutoScale.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsAutoScale.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsAutoScale.Image = global::Lanrovel.Datalogger.Core.Properties.Resources.AutoScale;
            resources.ApplyResources(this.tsAutoScale, "tsAutoScale");
            this.tsAutoScale.Name = "tsAutoScale";
            this.tsAutoScale.ToolTipText = Strings.tsAuto_Tooltip;
            this.tsAutoScale.Click += new System.EventHandler(this.tsAutoScale_Click);
            // 
            // tsSampleRate
            // 
            this.tsSampleRate.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsSampleRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.tsSampleRate, "tsSampleRate");
            this.tsSampleRate.Name = "tsSampleRate";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLabel1.Name = "toolStripLabel1";
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            // 
            // DataloggerControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.trendAndGridSplitContainer);
            this.Controls.Add(this.osciToolbar);
            this.Controls.Add(this.statusStrip1);
            this.DoubleBuffered = true;
            this.Name = "DataloggerControl";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.DataloggerControl_Load);
            this.KeyDown += new KeyEventHandler(this.DataloggerControl_KeyDown);
            this.trendAndGridSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trendAndGridSplitContainer)).EndInit();
            this.trendAndGridSplitContainer.ResumeLayout(false);
            this.osciToolbar.ResumeLayout(false);
            this.osciToolbar.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
