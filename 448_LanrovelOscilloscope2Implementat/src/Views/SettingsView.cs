/*
 * Shows and edits the recording settings of one oscillogram: trigger source, edge and value,
 * delay, time base, sample rate, comments, and the time offsets of the sources in a merged
 * oscillogram. Assigning Oscillogram subscribes to the change events of the model and its
 * channels, and each relevant change leads to RefreshView. RefreshView rebuilds every control
 * while _updatingView is set, so the control events that the rebuild raises are ignored. User
 * edits flow the other way: KeyDown, Leave and Validating handlers parse the text, write it into
 * the oscillogram, raise a named property change and mark online oscillograms as changed by the
 * user. Device facts such as allowed edges, time bases and default sample rates come from
 * ToolBase.DeviceFacade.
 */
namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using Lanrovel.Engineering.Oscilloscope.Contracts;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
    using Lanrovel.Engineering.Oscilloscope.Contracts.View;
    using Lanrovel.Oscilloscope2.Common;
    using Lanrovel.Oscilloscope2.Implementations.View.Dialogs;

    using Exception = System.Exception;

    /// <summary>
    /// Implements the ISettingsView interface.
    /// </summary>
    public sealed class SettingsView : UserControl, ISettingsView
    {
        /// <summary>
        /// The oscillogram being shown. It is only replaced through the Oscillogram setter, which
        /// moves all event subscriptions from the old object to the new one.
        /// </summary>
        private IOscillogram _oscillogram;

        /// <summary>
        /// Typed presenter. It is assigned through the Presenter property, which throws for any
        /// presenter that is not an ISettingsPresenter.
        /// </summary>
        private ISettingsPresenter _presenter;

        /// <summary>
        /// State set from outside. RefreshView passes it to the device facade to ask whether a
        /// recording is running, and the answer decides whether import is enabled.
        /// </summary>
        private OscilloscopeStates _oscilloscopeState;

        /// <summary>
        /// Toolbar hosted in ToolBarPanel. The setter also requires the value to be a Control so
        /// that it can be docked.
        /// </summary>
        private ISeparatedToolBarView _localToolBarView;

        /// <summary>
        /// Result of the last TriggerValueTextBox_Validating run. That handler reports failure here
        /// and not through the event's Cancel flag, and ValidateTriggerValueTextBox reads this
        /// field to put focus back into the box.
        /// </summary>
        private bool isCancelled;

        /// <summary>
        /// Graphical label row 1-8.
        /// </summary>
        private readonly Label[] _originNameLabels;

        /// <summary>
        /// Graphical label row 1-8.
        /// </summary>
        private readonly Label[] _unitLabels;

        /// <summary>
        /// Graphical label row 1-8.
        /// </summary>
        private readonly TextBox[] _positionTextBoxes;

        /// <summary>
        /// Graphical label row 1-8.
        /// </summary>
        private readonly HScrollBar[] _positionScrollBars;

        // this flag suppressing event handling during graphical view update.
        private bool _updatingView;
        /// <summary>
        /// Set while PositionTextBox1_Validating runs. It stops nested validation and makes
        /// RefreshMergedOscillogramPanel return early, so a refresh caused by SetPosition does not
        /// rewrite the position rows while one of them is being applied.
        /// </summary>
        private bool _isUpdatingFromView;
        /// <summary>
        /// Set by any ordinary key press in the delay or sample-rate box and cleared when that box
        /// validates. While it is set, RefreshView does nothing, so model events cannot overwrite
        /// text the user is typing. The sample-rate validation also reads it to decide whether to
        /// show the hint dialog after a rejected entry.
        /// </summary>
        private bool _isUserEditing;

        /// <summary>
        /// Makes the RecordSetup property change refresh the view only once: the first time it
        /// arrives from an uploaded oscillogram. The field is only ever set, in
        /// Oscillogram_PropertyChanged.
        /// </summary>
        private bool _isLastSettingsUpdatedForFirstTime;
        /// <summary>
        /// Italic marks text that was typed but not yet accepted, and regular marks text that
        /// matches the model. Only the italic font is created by this control, so Dispose releases
        /// that one alone.
        /// </summary>
        private readonly Font _italicFont;
        private readonly Font _regularFont;
        /// <summary>
        /// False after any position text change and true after a position text parses and is
        /// applied. The shared position Leave handler skips its reset-and-validate step while this
        /// is true.
        /// </summary>
        private bool isPositionValidated;
        /// <summary>
        /// Set once in the constructor by comparing the target platform name with two fixed names.
        /// Only these two platforms get the diagnostic label filled by UpdateDiagnosticLabelText.
        /// </summary>
        private readonly bool isI900Device;
        private readonly bool isI750Device;
        /// <summary>
        /// Backing field for IsReadOnly. RefreshView reads it to enable or disable the editors of
        /// oscillograms that are not archived.
        /// </summary>
        private bool isReadOnly;
        /// <summary>
        /// Set after a sample rate is rejected, so that the next Validating call returns at once
        /// and clears it. Any key press in the box clears it as well. This keeps one bad entry from
        /// being reported twice in a row.
        /// </summary>
        private bool sampleRateTextBoxValidated;

        /// <summary>
        /// Designer container that owns both tooltips; Dispose releases it when disposing is true.
        /// </summary>
        private IContainer components;
        private Button TriggerSelectionButton;
        private TextBox TriggerValueTextBox;
        private TextBox DelayTextBox;
        private ComboBox TimeBaseComboBox;
        private TextBox CommentsTextBox;
        private ComboBox TriggerEdgeComboBox;
        private Panel MergedOscillogramPanel;
        private TextBox PositionTextBox1;
        private Label label8;
        private Label OriginNameLabel1;
        private HScrollBar PositionScrollBar1;
        private ToolTip toolTip;
        private Label OriginNameLabel8;
        private HScrollBar PositionScrollBar8;
        private TextBox PositionTextBox8;
        private Label OriginNameLabel7;
        private HScrollBar PositionScrollBar7;
        private TextBox PositionTextBox7;
        private Label OriginNameLabel6;
        private HScrollBar PositionScrollBar6;
        private TextBox PositionTextBox6;
        private Label OriginNameLabel5;
        private HScrollBar PositionScrollBar5;
        private TextBox PositionTextBox5;
        private Label OriginNameLabel4;
        private HScrollBar PositionScrollBar4;
        private TextBox PositionTextBox4;
        private Label OriginNameLabel3;
        private HScrollBar PositionScrollBar3;
        private TextBox PositionTextBox3;
        private Label OriginNameLabel2;
        private HScrollBar PositionScrollBar2;
        private TextBox PositionTextBox2;
        private TabControl SettingsTabControl;
        private TabPage NextSettingsTabPage;
        private TabPage ActualSettingsTabPage;
        private Panel UsedSetupPanel;
        private Label LastTimebaseLabel;
        private Label label20;
        private Label LastSampleRateLabel;
        private Label label18;
        private Label LastTriggerDelayLabel;
        private Label label14;
        private Label LastTriggerEdgeLabel;
        private Label label12;
        private Label LastTriggerValueLabel;
        private Label LastTriggerValueHeadlineLabel;
        private Label LastTriggerSignalSourceLabel;
        private Label label7;
        private Panel SettingsPanel;
        private Label LastRecordingTimeLabel;
        private Label label11;
        private Panel SettingsHistoryPanel;
        private Label label13;
        private Label label16;
        private Label label15;
        private Panel NextSettingsPanel;
        private Label label17;
        private Label label19;
        private Label label25;
        private Label TriggerLabel;
        private Label label27;
        private Label label29;
        private Label label31;
        private Label TriggerValueLabel;
        private Label label34;
        private Button ImportButton;
        private Button SampleRateSelectionButton;
        private TextBox SampleRateTextBox;
        private Button ScalingButton;
        private Label unitLabel1;
        private Label unitLabel8;
        private Label unitLabel7;
        private Label unitLabel6;
        private Label unitLabel5;
        private Label unitLabel4;
        private Label unitLabel3;
        private Label unitLabel2;
        private Panel ToolBarPanel;
        private ToolTip toolTip_Info;
        private PictureBox pictureBox_Info;
        private Label label_daignosticValues;
        private Panel panel1;
        private Panel panel2;

        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="SettingsView"/> class.
        /// </para>
        /// </summary>
        /// <param name="toolBase">
        /// <para>
        /// The toolBase.
        /// </para>
        /// </param>
        public SettingsView(IToolBase toolBase)
        {
            // ToolBase must be set first: the panel colours, the trigger caption, the platform
            // checks, the resource provider and the presenter factory below all read from it.
            this.ToolBase = toolBase;

            // PanelExtensions holds static colour properties, so these two lines set the colours
            // for every panel that uses those extensions, not just for this control. They are set
            // before InitializeComponent builds the controls.
            PanelExtensions.PanelBoxBackgroundColor = Color.FromArgb(this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().PanelBoxBackgroundColor);
            PanelExtensions.PanelBoxLineColor = Color.FromArgb(this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().PanelBoxLineColor);

            this.InitializeComponent();

            // set trigger condition label texts from the given device
            if (!string.IsNullOrEmpty(this.ToolBase?.DeviceFacade?.TriggerConditionLabel))
            {
                // The history panel and the next-settings panel both get the device's own caption
                // for the trigger condition. An empty or absent caption keeps the designer text.
                this.label12.Text = this.ToolBase.DeviceFacade.TriggerConditionLabel;
                this.label31.Text = this.ToolBase.DeviceFacade.TriggerConditionLabel;
            }

            // determine whether the device is an i900 or i750
            this.isI900Device = (this.ToolBase != null && this.ToolBase.TargetPlatformName == "i900");
            // Both flags stay false when ToolBase is null, so the diagnostic label is never filled
            // in that case.
            this.isI750Device = (this.ToolBase != null && this.ToolBase.TargetPlatformName == "i750");

            // "Group" Panel dock style new line
            this.MergedOscillogramPanel.Dock = DockStyle.Fill;

            // Each step of this chain is null-checked, so without a frame adapter or resource
            // provider the import button keeps the designer image.
            IResourceProvider resourceProvider = this.ToolBase?.FrameAdapterFactory?.CreateFrameEnvironmentAdapter()?.ResourceProvider;

            if (resourceProvider != null)
            {
                // The frame's icon wins; the built-in import icon is used when the frame returns
                // none.
                this.ImportButton.Image = resourceProvider.ImportImage16X16 ?? ViewResources.import_16x16;
            }

            // The four arrays put the eight designer-made row controls into row order, so index i
            // from 0 to 7 addresses the name label, unit label, position text box and scroll bar
            // of row i+1. RefreshMergedOscillogramPanel fills the rows by index, and the scroll
            // handler finds its row by searching _positionScrollBars.
            this._originNameLabels = new[]
                                         {
                                             this.OriginNameLabel1,
                                             this.OriginNameLabel2,
                                             this.OriginNameLabel3,
                                             this.OriginNameLabel4,
                                             this.OriginNameLabel5,
                                             this.OriginNameLabel6,
                                             this.OriginNameLabel7,
                                             this.OriginNameLabel8
                                         };

            this._unitLabels = new[]
                                   {
                                       this.unitLabel1,
                                       this.unitLabel2,
                                       this.unitLabel3,
                                       this.unitLabel4,
                                       this.unitLabel5,
                                       this.unitLabel6,
                                       this.unitLabel7,
                                       this.unitLabel8
                                   };

            this._positionTextBoxes = new[]
                                         {
                                             this.PositionTextBox1,
                                             this.PositionTextBox2,
                                             this.PositionTextBox3,
                                             this.PositionTextBox4,
                                             this.PositionTextBox5,
                                             this.PositionTextBox6,
                                             this.PositionTextBox7,
                                             this.PositionTextBox8
                                         };

            this._positionScrollBars = new[]
                                           {
                                               this.PositionScrollBar1,
                                               this.PositionScrollBar2,
                                               this.PositionScrollBar3,
                                               this.PositionScrollBar4,
                                               this.PositionScrollBar5,
                                               this.PositionScrollBar6,
                                               this.PositionScrollBar7,
                                               this.PositionScrollBar8
                                           };

            // The presenter is created after all controls and row arrays exist, because the
            // Presenter setter immediately calls Initialize with this view.
            this.Presenter = this.ToolBase?.PresenterFactory?.CreatePresenter<ISettingsPresenter>();

            // Both combo boxes switch to image-and-text drawing here, before
            // RefreshTriggerEdgeComboBox and RefreshTimeBaseComboBox fill them with
            // ComboBoxImageItem entries.
            this.TriggerEdgeComboBox.InitializeImageDisplay();
            // A fixed drop-down height of 50 for the edge list, set after InitializeImageDisplay.
            this.TriggerEdgeComboBox.DropDownHeight = 50; // don't ask were this value come from, but it looks nice.

            this.TimeBaseComboBox.InitializeImageDisplay();

            // These labels are prepared to draw a colour symbol or an edge image next to their
            // text; RefreshView sets them later through SetSymbolColor, SetImage,
            // RemoveSymbolColor and RemoveImage.
            LabelExtensions.InitializeColorDisplay(this.TriggerLabel);
            LabelExtensions.InitializeColorDisplay(this.LastTriggerSignalSourceLabel);
            LabelExtensions.InitializeImageDisplay(this.LastTriggerEdgeLabel);

            // _regularFont is the text box's own font and stays owned by the box. The italic copy
            // is a new Font owned by this control and released in Dispose.
            this._regularFont = this.SampleRateTextBox.Font;
            this._italicFont = new Font(this.SampleRateTextBox.Font, FontStyle.Italic);
        }

        /// <summary>
        /// Gets or Sets the current oscillogram object.
        /// <para>
        /// An exception will be thrown if the oscillogram object will be change if the
        /// view is not in ReadOnly mode.
        /// </para>
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// </exception>
        public IOscillogram Oscillogram
        {
            get => this._oscillogram;

            set
            {
                // Detach from the old oscillogram first, so its channels, its own property changes
                // and its channel collection stop calling this view.
                if (this.Oscillogram != null)
                {
                    foreach (IChannel channel in this.Oscillogram.Channels)
                    {
                        channel.PropertyChanged -= this.Channel_PropertyChanged;
                    }

                    // The model-level and collection-level handlers are removed as well, so the
                    // old oscillogram keeps no handler reference to this view.
                    this.Oscillogram.PropertyChanged -= this.Oscillogram_PropertyChanged;
                    this.Oscillogram.Channels.ChannelAdded -= this.Channels_ChannelAdded;
                    this.Oscillogram.Channels.ChannelRemoved -= this.Channels_ChannelRemoved;
                    this.Oscillogram.Channels.ChannelSignalSourceChanged -= this.Channels_ChannelSignalSourceChanged;
                }


                this._oscillogram = value;

                // A null value leaves the view detached; the controls keep their last content
                // because no refresh is made.
                if (this.Oscillogram == null)
                {
                    return;
                }

                // Channel_PropertyChanged is attached to each channel that exists at assignment
                // time, so a change of recorded values rebuilds the time base list.
                foreach (IChannel channel in this.Oscillogram.Channels)
                {
                    channel.PropertyChanged += this.Channel_PropertyChanged;
                }

                // Property changes of the oscillogram, channel additions and removals, and
                // signal-source changes on channels all lead back to RefreshView.
                this.Oscillogram.PropertyChanged += this.Oscillogram_PropertyChanged;
                this.Oscillogram.Channels.ChannelAdded += this.Channels_ChannelAdded;
                this.Oscillogram.Channels.ChannelRemoved += this.Channels_ChannelRemoved;
                this.Oscillogram.Channels.ChannelSignalSourceChanged += this.Channels_ChannelSignalSourceChanged;

                // Fills every control from the newly assigned oscillogram.
                this.RefreshView();
            }
        }

        /// <summary>
        /// Gets the root view object of the toolbase
        /// </summary>
        public IToolBase ToolBase { get; private set; }

        /// <summary>
        /// Gets or sets the custom toolbar view.
        /// </summary>
        /// <value>
        /// The custom toolbar view.
        /// </value>
        /// <exception cref="System.InvalidCastException">
        /// </exception>
        public ISeparatedToolBarView LocalToolBarView
        {
            get => this._localToolBarView;

            set
            {
                // The toolbar view is docked into ToolBarPanel, replacing whatever it held. A
                // value that is not a Control, including null, throws InvalidCastException before
                // anything is changed.
                var ctrl = value as Control;
                if (ctrl == null)
                {
                    throw new InvalidCastException("LocalToolBarView: Assigned value is not of type Control.");
                }

                this.ToolBarPanel.Controls.Clear();
                this.ToolBarPanel.Controls.Add(ctrl);
                ctrl.Dock = DockStyle.Fill;
                this._localToolBarView = value;

                // With the large icon set the toolbar panel keeps its designer height.
                if (this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsLargeIconSetPreferred == true)
                {
                    return;
                }

                // reduce hight ov tool bar and thus enlarge the comments text box
                this.ToolBarPanel.Height -= 16;
                // With small icons the toolbar gives up 16 pixels: the comments caption and the
                // box move up by 16 and the box grows by 16, so the bottom edge of the box stays
                // where it was.
                this.label13.Top -= 16;
                this.CommentsTextBox.Top -= 16;
                this.CommentsTextBox.Height += 16;
            }
        }

        /// <summary>
        /// Gets or sets the presenter.
        /// </summary>
        /// <value>
        /// <para>
        /// The presenter.
        /// </para>
        /// </value>
        /// <exception cref="InvalidCastException">
        /// The object is not of type ISettingsPresenter.</exception>
        public IPresenter Presenter
        {
            get => this._presenter;

            set
            {
                // ---------- cleanup first ---------
                if (this._presenter != null)
                {
                    // The previous presenter is cleaned up before any replacement, also when the
                    // new value is null.
                    this._presenter.Cleanup();
                }

                // ---------- do nothing if value == null ---------
                if (value == null)
                {
                    return;
                }

                // ---------- safe cast/check type ---------
                this._presenter = value as ISettingsPresenter;

                // A presenter of another type throws. The failed cast has already set _presenter
                // to null at this point.
                if (this._presenter == null)
                {
                    throw new InvalidCastException("Presenter instance is of wrong type.");
                }

                // ---------- initialize ---------
                this._presenter.Initialize(this);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it's readonly.
        /// </summary>
        public bool IsReadOnly
        {
            get => this.isReadOnly;

            set
            {
                // Changing the flag redraws at once, so editors become enabled or disabled without
                // waiting for a model event.
                this.isReadOnly = value;
                this.RefreshView();
            }
        }

        /// <summary>
        /// Gets or sets the oscilloscope state.
        /// </summary>
        /// <value>
        /// <para>
        /// The oscilloscope state.
        /// </para>
        /// </value>
        public OscilloscopeStates OscilloscopeState
        {
            get => this._oscilloscopeState;

            set
            {
                // A new device state redraws at once, because whether the device is recording
                // decides the import button state in RefreshView.
                this._oscilloscopeState = value;
                this.RefreshView();
            }
        }


        /// <summary>
        /// <param>Refreshs the view according to oscillogram object.</param>
        /// </summary>
        public void RefreshView()
        {
            // While the user types in the delay or sample-rate box, refreshes are skipped so the
            // typed text survives. The first model event after that box validates redraws the
            // view.
            if (this._isUserEditing)
            {
                return;
            }

            // check for reentry is detect
            if (this._updatingView)
            {
                // Writing to controls during a refresh raises TextChanged and
                // SelectedIndexChanged; the edit handlers check _updatingView too, and a nested
                // RefreshView call stops here.
                return;
            }

            // check if there is a oscillogram object for us.
            if (this.Oscillogram == null)
            {
                // With no oscillogram the controls keep whatever they showed before.
                return;
            }

            // ----------------------------------
            // here we begin to work
            // ----------------------------------
            this._updatingView = true;

            // The finally block clears _updatingView even if reading the model throws. Without it
            // every later refresh and every edit handler guarded by the flag would return early.
            try
            {
                // The frame's regional culture is used for the time base text. Other values in
                // this method are formatted with the current culture or default formatting.
                CultureInfo culture = this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture; // for displaying values in the view
                // Italic marks unconfirmed input, so a refresh sets both boxes back to regular
                // while their text is replaced by model values.
                this.DelayTextBox.Font = this._regularFont;
                this.SampleRateTextBox.Font = this._regularFont;
                // Disabled by default. The online branch and the trigger section below turn it on
                // only for a user-scalable signal source whose edge is not Changing.
                this.ScalingButton.Enabled = false;

                // Without device default sample rates the selection button is hidden and the text
                // box widened to 97 pixels to fill its place; otherwise the box is 72 pixels wide
                // next to the button.
                if (this.ToolBase.DeviceFacade.DefaultSampleRates.Count == 0)
                {
                    // no SampleRateSelectionButton
                    this.SampleRateSelectionButton.Visible = false;
                    this.SampleRateTextBox.Width = 97;
                }
                else
                {
                    // with SampleRateSelectionButton
                    this.SampleRateSelectionButton.Visible = true;
                    this.SampleRateTextBox.Width = 72;
                }

                // -------------------------------------------------
                // update left side of 'Next/Last' Settings
                // -------------------------------------------------

                // determine if the oscillogram is an IOnlineOscillogram
                // if so, the settings in the oscillogram is not the settings
                // of the history, but the settings we only have CURRENTLY
                // set and read from the device. the settings we have
                // for recording are saved in the IRecordSetup object 
                // in the oscillogram.
                var online = this.Oscillogram as IOnlineOscillogram;
                // Three cases follow. Never uploaded: only next settings exist and the history
                // shows Unknown. Online with a record setup: next settings plus the setup used for
                // the last recording. Anything else that was uploaded: history only, with the
                // next-settings tab removed.
                if (this.Oscillogram.IsUploaded == false)
                {
                    // there was no successful recording or upload for this
                    // oscillogram until now, so there is no recording history.
                    // we have only the 'Next Settings', i.e. the actual settings
                    // from the device.

                    // show one column settings view
                    if (!this.SettingsTabControl.TabPages.Contains(this.NextSettingsTabPage))
                    {
                        // The history-only branch may have removed this tab on an earlier refresh,
                        // so it is put back at position 0.
                        this.SettingsTabControl.TabPages.Insert(0, this.NextSettingsTabPage);
                    }

                    this.NextSettingsPanel.Visible = true;
                    // The editable tab is selected so the user sees the editors first.
                    this.SettingsTabControl.SelectedTab = this.NextSettingsTabPage;

                    // there is no text and color then
                    this.LastTriggerSignalSourceLabel.Text = ViewResources.Unknown;
                    // Clears a colour symbol left from an earlier oscillogram, as the Unknown text
                    // has no channel behind it.
                    this.LastTriggerSignalSourceLabel.RemoveSymbolColor();

                    // there is no Value and Value Name then
                    this.LastTriggerValueLabel.Text = ViewResources.Unknown;
                    this.LastTriggerValueHeadlineLabel.Text = ViewResources.Value;

                    this.LastTriggerDelayLabel.Text = ViewResources.Unknown;
                    this.LastTriggerEdgeLabel.Text = ViewResources.Unknown;

                    this.LastTriggerEdgeLabel.RemoveImage();

                    this.LastSampleRateLabel.Text = ViewResources.Unknown;
                    this.LastTimebaseLabel.Text = ViewResources.Unknown;
                    this.LastRecordingTimeLabel.Text = ViewResources.Unknown;

                    // compute the value for the import button.
                    this.ImportButton.Enabled = !this.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(this.OscilloscopeState);
                    this.SampleRateSelectionButton.Enabled = false;
                }
                else if (online != null)
                {
                    // in this mode the oscillogram is an online oscillogram
                    // and there exist a defined 'last' setting (from the
                    // IRecordSetup object in the online oscillogram).
                    // so we show the 'Actual Settings'.

                    // show 'Actual Settings'
                    if (!this.SettingsTabControl.TabPages.Contains(this.NextSettingsTabPage))
                    {
                        this.SettingsTabControl.TabPages.Insert(0, this.NextSettingsTabPage);
                    }

                    this.NextSettingsPanel.Visible = true;
                    this.SettingsTabControl.SelectedTab = this.NextSettingsTabPage;

                    // History values come from online.RecordSetup, the setup used for the last
                    // recording, and not from the oscillogram's editable settings.
                    this.LastTriggerSignalSourceLabel.Text = online.RecordSetup.Trigger.DisplayText;
                    this.LastTriggerDelayLabel.Text = $"{online.RecordSetup.Trigger.Delay}";
                    this.LastTimebaseLabel.Text = Converter.ToString(
                        culture,
                        online.RecordSetup.TimeBase,
                        3);

                    // Sample rate is stored in Hz and shown in MHz: 2,500,000 / 1,000,000 is shown
                    // as 2.5.
                    this.LastSampleRateLabel.Text =
                        $"{(online.RecordSetup.SampleRate / 1000000.0).ToString(CultureInfo.CurrentCulture)}";
                    // A DateTime of zero ticks means that no upload time was recorded, so it is
                    // shown as Unknown.
                    this.LastRecordingTimeLabel.Text = online.RecordSetup.UploadTime != new DateTime(0) ? $"{online.RecordSetup.UploadTime}" : ViewResources.Unknown;
                    var triggerValue = online.RecordSetup.Trigger as ITriggerWithValue;

                    // Edge, value and unit only exist for a recorded trigger that carries a value;
                    // other triggers fall to the else branch and show Unknown.
                    if (triggerValue != null)
                    {
                        // set color of the trigger source label
                        var channelTrigger = (this.Oscillogram as IOscillogramSettings)?.Trigger as IChannelTrigger;

                        // The unit string, which will be displayed in the 'Total Settings' panel, will be defined dependent on
                        // the online-recording-signal-source: either recorded/rendered signal source or direct channel unit as fallback if
                        // no recorded time has been defined.
                        var unit = string.Empty;
                        // Unit order: the trigger channel's scaled source sets it first, then a
                        // signal-source trigger's scaled source replaces it. With neither, the
                        // unit stays empty and the headline shows the template with an empty unit.
                        if (channelTrigger != null)
                        {
                            // Channel colours are stored as ARGB integers and converted for the
                            // label symbol.
                            this.LastTriggerSignalSourceLabel.SetSymbolColor(Color.FromArgb(channelTrigger.TriggerChannel.Color));

                            if (channelTrigger.TriggerChannel.SignalSource is IScaled)
                            {
                                unit = ((IScaled)channelTrigger.TriggerChannel.SignalSource).Unit;
                            }
                        }
                        else
                        {
                            this.LastTriggerSignalSourceLabel.RemoveSymbolColor();
                        }

                        var signalSourceTrigger = ((IOscillogramSettings)this.Oscillogram).Trigger as ISignalSourceTrigger;
                        if (signalSourceTrigger != null)
                        {
                            if (signalSourceTrigger.SignalSource is IScaled)
                            {
                                unit = ((IScaled)signalSourceTrigger.SignalSource).Unit;
                            }

                            if (signalSourceTrigger.SignalSource is IUserScalable)
                            {
                                // Scaling stays disabled for the Changing edge, even when the
                                // source is user-scalable.
                                if (triggerValue?.TriggerEdge != TriggerEdge.Changing)
                                {
                                    this.ScalingButton.Enabled = true;
                                }
                            }
                        }

                        // set text and image of the trigger edge label
                        this.LastTriggerEdgeLabel.Text = ConvertToString(triggerValue.TriggerEdge);

                        // Only the rising, falling and changing edges have an image; the
                        // comparison edges show only their symbol text from ConvertToString and
                        // the image is removed.
                        if (triggerValue.TriggerEdge == TriggerEdge.Falling)
                        {
                            this.LastTriggerEdgeLabel.SetImage(ViewResources.fallingEdgeImage);
                        }
                        else if (triggerValue.TriggerEdge == TriggerEdge.Rising)
                        {
                            this.LastTriggerEdgeLabel.SetImage(ViewResources.raisingEdgeImage);
                        }
                        else if (triggerValue.TriggerEdge == TriggerEdge.Changing)
                        {
                            this.LastTriggerEdgeLabel.SetImage(ViewResources.changingEdgeImage);
                        }                        
                        else
                        {
                            this.LastTriggerEdgeLabel.RemoveImage();
                        }


                        // set text of the trigger value and the value name
                        this.LastTriggerValueLabel.Text = Converter.ToString(triggerValue.TriggerSetPointValue);
                        this.LastTriggerValueHeadlineLabel.Text = string.Format(
                            CultureInfo.CurrentCulture,
                            ViewResources.ValueLabelTemplate,
                            unit);

                        // Editing is allowed here, but the enable block at the end of RefreshView
                        // sets the final enabled state from IsReadOnly and the boolean check.
                        this.TriggerValueTextBox.Enabled = true;
                        this.TriggerValueTextBox.ReadOnly = false;
                        this.TriggerValueTextBox.BackColor = SystemColors.Window;
                    }
                    else
                    {
                        this.LastTriggerEdgeLabel.Text = ViewResources.Unknown;

                        // there is no Value and Value Name then
                        this.LastTriggerValueLabel.Text = ViewResources.Unknown;
                        this.LastTriggerValueHeadlineLabel.Text = ViewResources.Value;

                        this.LastTriggerSignalSourceLabel.RemoveSymbolColor();
                        this.LastTriggerEdgeLabel.RemoveImage();
                    }

                    // compute the value for the import button.
                    this.ImportButton.Enabled = !this.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(this.OscilloscopeState);
                }
                else
                {
                    // we present a recording history
                    // and there are no settings from the device.
                    // so we show the 'last' settings (and there exist some actually
                    // recorded settings)

                    // show 'Actual Settings'
                    if (this.SettingsTabControl.TabPages.Contains(this.NextSettingsTabPage))
                    {
                        // A history-only oscillogram has no next settings, so its tab is taken out
                        // of the tab control; the other two branches insert it again when needed.
                        this.SettingsTabControl.TabPages.Remove(this.NextSettingsTabPage);
                    }

                    this.NextSettingsPanel.Visible = false;

                    // In this branch every value comes from the oscillogram itself, whose settings
                    // are those of its recording.
                    this.LastTriggerSignalSourceLabel.Text = this.Oscillogram.Trigger.DisplayText;
                    this.LastTriggerDelayLabel.Text = $"{this.Oscillogram.Trigger.Delay}";
                    this.LastRecordingTimeLabel.Text = $"{this.Oscillogram.UploadTime}";
                    this.LastRecordingTimeLabel.Text = this.Oscillogram.UploadTime != new DateTime(0)
                                                           ? $"{this.Oscillogram.UploadTime}"
                                                           : ViewResources.Unknown;

                    // Same unit, colour, edge and value display as the online branch, but read
                    // from the oscillogram's own trigger.
                    if (this.Oscillogram.Trigger is ITriggerWithValue)
                    {
                        // set color of the trigger source label
                        var channelTrigger = ((IOscillogramSettings)this.Oscillogram).Trigger as IChannelTrigger;

                        // The unit string, which will be displayed in the 'Total Settings' panel, will be defined dependent on
                        // the recorded-signal-source: either recorded/rendered signal source or direct channel unit as fallback if
                        // no recorded time has been defined.
                        var unit = string.Empty;
                        if (channelTrigger != null)
                        {
                            this.LastTriggerSignalSourceLabel.SetSymbolColor(Color.FromArgb(channelTrigger.TriggerChannel.Color));

                            if (channelTrigger.TriggerChannel.SignalSource is IScaled)
                            {
                                unit = ((IScaled)channelTrigger.TriggerChannel.SignalSource).Unit;
                            }
                        }
                        else
                        {
                            this.LastTriggerSignalSourceLabel.RemoveSymbolColor();
                        }
                        
                        var signalSourceTrigger = ((IOscillogramSettings)this.Oscillogram).Trigger as ISignalSourceTrigger;
                        if (signalSourceTrigger != null)
                        {
                            if (signalSourceTrigger.SignalSource is IScaled)
                            {
                                unit = ((IScaled)signalSourceTrigger.SignalSource).Unit;
                            }
                        }


                        var triggerValue = this.Oscillogram.Trigger as ITriggerWithValue;
                        // set text and image of the trigger edge label
                        this.LastTriggerEdgeLabel.Text = ConvertToString(triggerValue.TriggerEdge);

                        if (triggerValue.TriggerEdge == TriggerEdge.Falling)
                        {
                            this.LastTriggerEdgeLabel.SetImage(ViewResources.fallingEdgeImage);
                        }
                        else if (triggerValue.TriggerEdge == TriggerEdge.Rising)
                        {
                            this.LastTriggerEdgeLabel.SetImage(ViewResources.raisingEdgeImage);
                        }
                        else if (triggerValue.TriggerEdge == TriggerEdge.Changing)
                        {
                            this.LastTriggerEdgeLabel.SetImage(ViewResources.changingEdgeImage);
                        }                        
                        else
                        {
                            this.LastTriggerEdgeLabel.RemoveImage();
                        }

                        // set text of the trigger value and the value name
                        this.LastTriggerValueLabel.Text = Converter.ToString(triggerValue.TriggerSetPointValue);
                        this.LastTriggerValueHeadlineLabel.Text = string.Format(
                            CultureInfo.CurrentCulture,
                            ViewResources.ValueLabelTemplate,
                            unit);
                    }
                    else
                    {
                        this.LastTriggerEdgeLabel.Text = ViewResources.Unknown;

                        // there is no Value and Value Name then
                        this.LastTriggerValueLabel.Text = ViewResources.Unknown;
                        this.LastTriggerValueHeadlineLabel.Text = ViewResources.Value;

                        this.LastTriggerSignalSourceLabel.RemoveSymbolColor();
                        this.LastTriggerEdgeLabel.RemoveImage();
                    }

                    // Time base is formatted with the regional culture through Converter.ToString,
                    // and the sample rate is shown in MHz as elsewhere.
                    this.LastTimebaseLabel.Text = Converter.ToString(culture, this.Oscillogram.TimeBase, 3);
                    this.LastSampleRateLabel.Text = $"{this.Oscillogram.SampleRate / 1000000.0}";
                }

                // -------------------------------------------------
                // update group of signal sources
                // -------------------------------------------------

                this.RefreshMergedOscillogramPanel();

                // -------------------------------------------------
                // update trigger related items
                // -------------------------------------------------

                this.RefreshTriggerEdgeComboBox();

                // Becomes true when the trigger value's number set is boolean; the enable block
                // below then keeps the value box disabled.
                bool isBool = false;

                // With no signal source in any channel, all trigger and timing editors are blanked
                // and disabled. The code after this block still runs and writes the trigger label,
                // delay, time base, sample rate and comments from the oscillogram again.
                if (this.Oscillogram.Channels.SignalSourcesCount == 0)
                {
                    this.TriggerLabel.Enabled = false;
                    this.TriggerLabel.Text = string.Empty;
                    this.TriggerSelectionButton.Enabled = false;
                    this.TriggerValueTextBox.Enabled = false;

                    this.TriggerValueTextBox.BackColor = SystemColors.ButtonFace;

                    this.TriggerValueTextBox.Text = string.Empty;
                    this.TriggerEdgeComboBox.Enabled = false;
                    this.TriggerEdgeComboBox.Text = string.Empty;
                    this.DelayTextBox.Enabled = false;
                    this.DelayTextBox.Text = string.Empty;

                    this.DelayTextBox.BackColor = SystemColors.Window;
                    this.TimeBaseComboBox.Enabled = false;
                    this.TimeBaseComboBox.Text = string.Empty;
                    this.SampleRateTextBox.Enabled = false;
                    this.SampleRateTextBox.Text = string.Empty;

                    this.SampleRateTextBox.BackColor = SystemColors.Window;
                    this.CommentsTextBox.Text = string.Empty;
                    this.ImportButton.Enabled = !this.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(this.OscilloscopeState);
                    this.SampleRateSelectionButton.Enabled = false;

                    this.RefreshTimeBaseComboBox();
                }

                if (this.Oscillogram != null)
                {
                    // The trigger label always shows the trigger's display text, also after the
                    // blanking above.
                    this.TriggerLabel.Text = this.Oscillogram.Trigger.DisplayText;

                    bool isSingleBitSignalSource = false;

                    if (this.Oscillogram.Trigger is ITriggerWithValue)
                    {
                        var channelTrigger = this.Oscillogram.Trigger as IChannelTrigger;
                        string channelUnit = string.Empty;

                        if (channelTrigger?.TriggerChannel != null)
                        {
                            // For a boolean source the stored trigger value is forced to match the
                            // edge: Rising gives CreateNumber(true), every other edge
                            // CreateNumber(false). This is a write to the model made during a
                            // refresh.
                            if (channelTrigger.TriggerChannel.SignalSource != null && channelTrigger.TriggerChannel.SignalSource.NumberSet.IsBool)
                            {
                                // It&acute;s a boolean trigger value:
                                // if the source is a boolean, the trigger valuee must be 0 or 1

                                // Rising edge: trigger value if in range 0 or 1
                                ((ITriggerWithValue)this.Oscillogram.Trigger).TriggerValue =
                                  this.ToolBase.CreateNumber(((ITriggerWithValue)this.Oscillogram.Trigger).TriggerEdge == TriggerEdge.Rising);

                                isSingleBitSignalSource = true;
                            }

                            // The trigger label shows the trigger channel's colour next to its
                            // text.
                            this.TriggerLabel.SetSymbolColor(Color.FromArgb(channelTrigger.TriggerChannel.Color));

                            // use Scaled signal source with dynamic property for unit
                            var scaled = channelTrigger.TriggerChannel.SignalSource as IScaled;
                            // Unit source: the Unit of a scaled signal source, otherwise the Unit
                            // of the channel found at the trigger channel's Number in the channel
                            // collection.
                            if (scaled != null)
                            {
                                channelUnit = scaled.Unit;
                            }
                            else
                            {
                                // use Scaling property from channel
                                channelUnit = this.Oscillogram.Channels[channelTrigger.TriggerChannel.Number].Unit;
                            }
                        }
                        else
                        {                           
                            // Without a trigger channel the label's Tag is set to 0 and its colour
                            // symbol is removed.
                            this.TriggerLabel.Tag = 0;
                            this.TriggerLabel.RemoveSymbolColor();
                        }

                        var signalSourceTrigger = this.Oscillogram.Trigger as ISignalSourceTrigger;
                        if (signalSourceTrigger != null)
                        {
                            // Signal-source triggers get the same boolean handling as channel
                            // triggers, and a scaled source's unit replaces any channel unit found
                            // above.
                            if (signalSourceTrigger.SignalSource != null && signalSourceTrigger.SignalSource.NumberSet.IsBool)
                            {
                                // It´s a boolean trigger value:
                                // if the source is a boolean, the trigger valuee must be 0 or 1
                                
                                // Rising edge: trigger value if in range 0 or 1
                                ((ITriggerWithValue)this.Oscillogram.Trigger).TriggerValue =
                                  this.ToolBase.CreateNumber(((ITriggerWithValue)this.Oscillogram.Trigger).TriggerEdge == TriggerEdge.Rising);

                                isSingleBitSignalSource = true;
                            }

                            var sourceScaled = signalSourceTrigger.SignalSource as IScaled;
                            if (sourceScaled != null)
                            {
                                channelUnit = sourceScaled.Unit;
                            }

                            if ((signalSourceTrigger.SignalSource is IUserScalable)
                              && ((ITriggerWithValue)this.Oscillogram.Trigger).TriggerEdge != TriggerEdge.Changing)
                            {
                                this.ScalingButton.Enabled = true;
                            }
                        }

                        // A trigger without a TriggerValue leaves the value box and its headline
                        // as they were.
                        ITriggerWithValue triggerValue = this.Oscillogram.Trigger as ITriggerWithValue;
                        if (triggerValue.TriggerValue != null)
                        {
                            isBool = triggerValue.TriggerValue.NumberSet.IsBool;

                            // A boolean value that was not normalised above is normalised here, so
                            // after this step a boolean trigger value equals the test edge ==
                            // Rising.
                            if (isBool && !isSingleBitSignalSource)
                            {
                                triggerValue.TriggerValue = this.ToolBase.CreateNumber(triggerValue.TriggerEdge == TriggerEdge.Rising);
                            }


                            // Boolean values are not typed in: the box is disabled, read-only and
                            // grey.
                            this.TriggerValueTextBox.Enabled = !isBool;
                            this.TriggerValueTextBox.BackColor = isBool ? SystemColors.ButtonFace : SystemColors.Window;
                            this.TriggerValueTextBox.ReadOnly = isBool;

                            this.TriggerValueTextBox.Text = Converter.ToString(triggerValue.TriggerSetPointValue)
                              .Trim();
                            this.TriggerValueLabel.Text = string.Format(
                                CultureInfo.CurrentCulture,
                                ViewResources.ValueLabelTemplate,
                                channelUnit);
                        }
                    }
                    else
                    {
                        // A trigger without a value has nothing to edit: the box is cleared,
                        // read-only and grey, and the headline loses its unit.
                        this.TriggerValueTextBox.ReadOnly = true;
                        this.TriggerValueTextBox.Text = string.Empty;
                        this.TriggerValueTextBox.BackColor = SystemColors.ButtonFace;

                        this.TriggerValueLabel.Text = ViewResources.Value;
                        this.TriggerLabel.RemoveSymbolColor();
                    }

                    // The allowed time bases depend on the oscillogram's settings, so the list is
                    // rebuilt on every refresh.
                    this.RefreshTimeBaseComboBox();

                    // Delay and time base are written as plain numbers; the sample rate text is in
                    // MHz, e.g. 1,000,000 Hz is shown as 1.
                    this.DelayTextBox.Text = $"{this.Oscillogram.Trigger.Delay}";
                    this.TimeBaseComboBox.Text = $"{this.Oscillogram.TimeBase}";
                    this.SampleRateTextBox.Text = $"{this.Oscillogram.SampleRate / 1000000.0}";

                    this.CommentsTextBox.Text = this.Oscillogram.Comments;
                }

                // -------------------------------------------------
                // update enable/disable state of controls
                // -------------------------------------------------

                if (this.Oscillogram is IArchivedOscillogram)
                {
                    // this is the state for archived oscillograms

                    this.TriggerLabel.Enabled = false;
                    // Archived oscillograms cannot be reconfigured: every settings editor and
                    // import are disabled, and only the comments stay editable.
                    this.TriggerSelectionButton.Enabled = false;
                    this.TriggerValueTextBox.Enabled = false;
                    this.TriggerEdgeComboBox.Enabled = false;
                    this.DelayTextBox.Enabled = false;
                    this.TimeBaseComboBox.Enabled = false;
                    this.SampleRateTextBox.Enabled = false;
                    this.ImportButton.Enabled = false;
                    this.CommentsTextBox.Enabled = true;
                }
                else
                {
                    // this is the state for online oscillograms
                    this.TriggerLabel.Enabled = !this.isReadOnly;
                    // For other oscillograms everything follows IsReadOnly. The value box also
                    // needs a trigger with a value that is not boolean, and the edge box needs a
                    // trigger with a value.
                    this.TriggerSelectionButton.Enabled = !this.isReadOnly;

                    // Example: in a writable view with a boolean trigger value, isBool is true, so
                    // this gives false and the box turns grey.
                    bool enableTriggerTextBox = this.Oscillogram != null
                                                && this.Oscillogram.Trigger is ITriggerWithValue
                                                && !(this.isReadOnly | isBool);
                    this.TriggerValueTextBox.Enabled = enableTriggerTextBox;
                    this.TriggerValueTextBox.BackColor = enableTriggerTextBox
                                                           ? SystemColors.Window
                                                           : SystemColors.ButtonFace;

                    this.TriggerEdgeComboBox.Enabled = this.Oscillogram != null
                                                       && this.Oscillogram.Trigger is ITriggerWithValue
                                                       && !this.isReadOnly;
                    this.DelayTextBox.Enabled = !this.isReadOnly;
                    this.TimeBaseComboBox.Enabled = !this.isReadOnly;
                    this.SampleRateTextBox.Enabled = !this.isReadOnly;
                    this.CommentsTextBox.Enabled = !this.isReadOnly;
                    // These assignments come last, so they decide the final enabled state of
                    // import and sample-rate selection, over the values set in the three branches
                    // above.
                    this.ImportButton.Enabled = !this.isReadOnly;
                    this.SampleRateSelectionButton.Enabled = !this.isReadOnly;
                }
            }
            finally
            {
                this._updatingView = false;
            }
        }

        /// <summary>Refreshes the time base.</summary>
        private void RefreshTimeBaseComboBox()
        {
            // Clearing first means a null oscillogram leaves an empty list.
            this.TimeBaseComboBox.Items.Clear();
            CultureInfo culture = this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;

            if (this.Oscillogram == null)
            {
                return;
            }

            ComboBoxImageItem<ulong> selectItem = null;
            // The device facade computes the allowed values for this oscillogram, so the list
            // changes with its sample rate and recorded values.
            IEnumerable<ulong> timeBaseList = this.ToolBase.DeviceFacade.CalculateAllowedTimeBaseValues(this.Oscillogram);

            // fill the combo box
            foreach (ulong timeBase in timeBaseList)
            {
                var item = new ComboBoxImageItem<ulong>(timeBase, Converter.ToString(culture, timeBase, 3));
                this.TimeBaseComboBox.Items.Add(item);

                // An exact match is remembered first.
                if (item.Value == this.Oscillogram.TimeBase)
                {
                    selectItem = item;
                }
            }

            // select an equal or greater item if there is no exactly matching value
            foreach (var item in this.TimeBaseComboBox.Items)
            {
                // This pass replaces any earlier pick with the first item, in list order, whose
                // value is at least the current time base. With items 100, 200 and 500, a time
                // base of 300 selects 500 and 200 selects 200.
                var comboItem = item as ComboBoxImageItem<ulong>;
                if (comboItem != null && comboItem.Value >= this.Oscillogram.TimeBase)
                {
                    selectItem = comboItem;
                    break;
                }
            }

            // no match found...select the last item.
            if (selectItem == null && this.TimeBaseComboBox.Items.Count > 0)
            {
                // Above every item the last one is taken: with 100, 200 and 500 a time base of 900
                // selects 500. An empty list leaves nothing selected.
                selectItem = this.TimeBaseComboBox.Items[this.TimeBaseComboBox.Items.Count - 1] as ComboBoxImageItem<ulong>;
            }

            // Setting SelectedItem raises SelectedIndexChanged. Inside RefreshView the handler
            // ignores it because of _updatingView; when called from the sample-rate or channel
            // handlers, the handler writes the selected value into the oscillogram's TimeBase.
            this.TimeBaseComboBox.SelectedItem = selectItem;
        }

        /// <summary>
        /// <para>Refreshes the trigger edge combo box.</para></summary>
        /// <exception cref="System.InvalidOperationException">
        /// </exception>
        private void RefreshTriggerEdgeComboBox()
        {
            // Clearing also removes the two placeholder items that InitializeComponent puts into
            // the box.
            this.TriggerEdgeComboBox.Items.Clear();

            ITriggerWithValue trigger = null;
            if (this._oscillogram != null)
            {
                trigger = this._oscillogram.Trigger as ITriggerWithValue;
            }

            ComboBoxImageItem<TriggerEdge> triggerEdgeConditionItem = null;
            // Only the edges the device allows are listed, each with its text and, for the three
            // edge kinds, an image.
            foreach (var triggerEdge in this.ToolBase.DeviceFacade.AllowedTriggerEdges)
            {
                var item = new ComboBoxImageItem<TriggerEdge>(
                    triggerEdge,
                    ConvertToString(triggerEdge),
                    ConvertToImage(triggerEdge));
                this.TriggerEdgeComboBox.Items.Add(item);

                // The trigger's current edge is selected when the device allows it.
                if (trigger != null && trigger.TriggerEdge == triggerEdge)
                {
                    this.TriggerEdgeComboBox.SelectedItem = item;
                }

                // The Less item is remembered as the fallback selection.
                if (triggerEdge == TriggerEdge.Less)
                {
                    triggerEdgeConditionItem = item;
                }
            }

            // If the current edge is not in the list, or the trigger has no value, Less is shown
            // instead; if Less is not allowed either, nothing is selected. This only changes the
            // display: the method runs from RefreshView, where the edge handler ignores selection
            // changes.
            if (this.TriggerEdgeComboBox.SelectedItem == null)
            {
                this.TriggerEdgeComboBox.SelectedItem = triggerEdgeConditionItem;
            }

            // The box shows the trimmed set point, or empty text when there is no trigger with a
            // value or no set point.
            this.TriggerValueTextBox.Text = (trigger != null ? trigger.TriggerSetPointValue != null ? Converter.ToString(trigger.TriggerSetPointValue) : string.Empty : string.Empty).Trim();
        }

        /// <summary>
        /// Hides or shows the group panel depending on the type of the oscillogram.
        /// </summary>
        private void RefreshMergedOscillogramPanel()
        {
            // Skipped while a position text box is validating, so a refresh caused by SetPosition
            // does not overwrite the rows.
            if (this._isUpdatingFromView)
            {
                return;
            }

            var mergedOscillogram = this._oscillogram as IMergedOscillogram;

            // The panel fills the control (dock set in the constructor); it is brought to the
            // front for merged oscillograms and hidden and sent to the back otherwise.
            this.MergedOscillogramPanel.Visible = mergedOscillogram != null;

            if (mergedOscillogram != null)
            {
                this.MergedOscillogramPanel.BringToFront();
            }
            else
            {
                this.MergedOscillogramPanel.SendToBack();
            }

            if (mergedOscillogram == null)
            {
                return;
            }

            ReadOnlyCollection<IOscillogram> mergedOscillograms = mergedOscillogram.MergedOscillograms;
            // There are exactly eight rows: sources after the eighth are not shown, and rows
            // without a source are hidden and untagged.
            for (var i = 0; i < 8; i++)
            {
                if (i < mergedOscillograms.Count())
                {
                    this._originNameLabels[i].Visible = true;
                    this._positionTextBoxes[i].Visible = true;
                    this._positionScrollBars[i].Visible = true;
                    this._unitLabels[i].Visible = true;
                    this._originNameLabels[i].Text = mergedOscillograms[i].ToString();
                    // The source oscillogram is put in the Tag of the name label, text box and
                    // scroll bar; the shared position handlers read that Tag to know which source
                    // to move.
                    this._originNameLabels[i].Tag = mergedOscillograms[i];
                    this.toolTip.SetToolTip(this._originNameLabels[i], mergedOscillograms[i].ToString());
                    this._positionTextBoxes[i].Tag = mergedOscillograms[i];
                    this._positionScrollBars[i].Tag = mergedOscillograms[i];
                    // The stored position is divided by 1,000,000 for display, the inverse of the
                    // position handlers, which parse the text with a ms unit into nanoseconds. A
                    // position of 1,500,000 is shown as 1.5.
                    this._positionTextBoxes[i].Text = (mergedOscillogram.GetPosition(mergedOscillograms[i]) / 1000000.0).ToString(CultureInfo.CurrentCulture);
                    
                }
                else
                {
                    // A null Tag makes every position handler ignore the hidden row.
                    this._originNameLabels[i].Tag = null;
                    this.toolTip.SetToolTip(this._originNameLabels[i], string.Empty);
                    this._positionTextBoxes[i].Tag = null;
                    this._positionScrollBars[i].Tag = null;
                    this._originNameLabels[i].Visible = false;
                    this._positionTextBoxes[i].Visible = false;
                    this._positionTextBoxes[i].Text = string.Empty;
                    this._positionScrollBars[i].Visible = false;
                    this._unitLabels[i].Visible = false;
                }
            }
        }

        /// <summary>
        /// Maps an edge to its display text: localised words for the three edge kinds, a comparison
        /// symbol for the four condition edges, and empty text for any other value.
        /// </summary>
        private static string ConvertToString(TriggerEdge edge)
        {
            switch (edge)
            {
                case TriggerEdge.Rising:
                    return ViewResources.Rising;

                case TriggerEdge.Falling:
                    return ViewResources.Falling;

                case TriggerEdge.Changing:
                    return ViewResources.Changing;

                case TriggerEdge.Less:
                    return "<";

                case TriggerEdge.Equal:
                    return "=";

                case TriggerEdge.Greater:
                    return ">";

                case TriggerEdge.NotEqual:
                    return "≠";
            }

            return string.Empty;
        }

        /// <summary>
        /// Image for the three edge kinds only; comparison edges get null and show no image.
        /// </summary>
        private static Image ConvertToImage(TriggerEdge edge)
        {
            switch (edge)
            {
                case TriggerEdge.Rising:
                    return ViewResources.raisingEdgeImage;

                case TriggerEdge.Falling:
                    return ViewResources.fallingEdgeImage;

                case TriggerEdge.Changing:
                    return ViewResources.changingEdgeImage;
            }

            return null;
        }

        /// <summary>
        /// Handles the ChannelRemoved event of the Channels control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="args">
        /// The <see cref="ChannelEventArgs"/> instance containing the event data.
        /// </param>
        private void Channels_ChannelRemoved(object sender, ChannelEventArgs args)
        {
            // Removing a channel can change the trigger source and the set of signal sources, so
            // the whole view is rebuilt.
            this.RefreshView();
        }

        /// <summary>
        /// Handles the ChannelAdded event of the Channels control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="args">
        /// The <see cref="ChannelEventArgs"/> instance containing the event data.
        /// </param>
        private void Channels_ChannelAdded(object sender, ChannelEventArgs args)
        {
            // Adding a channel can enable the trigger editors, which are blanked while no signal
            // source exists.
            this.RefreshView();
        }

        /// <summary>
        /// Handles the ChannelSignalSourceChanged event of the Channels control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="args">
        /// The <see cref="ChannelEventArgs"/> instance containing the event data.
        /// </param>
        private void Channels_ChannelSignalSourceChanged(object sender, ChannelEventArgs args)
        {
            // An OverflowException while rebinding the trigger is swallowed, so the diagnostic
            // update and the refresh below still run.
            try
            {
                // When the changed channel is the trigger channel (compared by Number), the
                // trigger is pointed at the event's channel object so that it uses the new signal
                // source.
                var index = ((IOscillogramSettings)this.Oscillogram).Trigger as IChannelTrigger;

                var chIdx = index?.TriggerChannel?.Number;

                if (chIdx != null && chIdx == args.Channel.Number)
                {
                    var trigger = ((IOscillogramSettings)this.Oscillogram).Trigger as IChannelTrigger;
                    if (trigger != null)
                    {
                        trigger.TriggerChannel = args.Channel;
                    }
                }
            }
            catch (OverflowException)
            {
            }

            // The diagnostic label depends on which sources the channels use, so it is rebuilt
            // before the view refresh.
            this.UpdateDiagnosticLabelText();
            this.RefreshView();


            // After a source change the trigger value text is applied again under the new source's
            // scaling; read-only boxes, which hold no value or a boolean, are skipped.
            if (this.TriggerValueTextBox.ReadOnly == false)
            {
                // validate the trigger value: check for min/max
                this.ValidateTriggerValueTextBox();
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of a signal source.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void Channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var channel = sender as IChannel;
            if (channel == null)
            {
                return;
            }

            // if the values of a channel has changed
            // reevaluate the time base combo box entries
            // because the list count of this values in the oscillogram record
            // may be changed
            if (e.PropertyName == "RecordedValues")
            {
                this.RefreshTimeBaseComboBox();
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Oscillogram object.
        /// </summary>
        /// <param name="sender">
        /// The sender object.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void Oscillogram_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;

            // Any property name starting with Trigger or Channels rebuilds the whole view; dotted
            // names such as Trigger.Edge match by this prefix.
            if (propertyName.StartsWith("Trigger", StringComparison.Ordinal) || propertyName.StartsWith("Channels", StringComparison.Ordinal))
            {
                // It's redundant to check for concret trigger property changes because
                // the tool can not be changed while a oscillograms is online. Only after
                // oscillogram change the view have to be changed.
                this.RefreshView();
                return;
            }

            // The listed settings refresh the view; names not listed are ignored.
            switch (propertyName)
            {
                case "SampleRate":
                case "RecordTime":
                case "UploadTime":
                case "TimeBase":
                case "Position":
                case "Comment":
                case "Color":
                    this.RefreshView();
                    break;

                case "RecordSetup":
                    // since this is not a redundant call anymore (RefreshView() has been checked
                    // above), it possibly returns doubled view updates.
                    var sender2 = sender as IOscillogramSettings;
                    // RecordSetup refreshes only once per view: the first time it arrives from an
                    // uploaded oscillogram. After the flag is set, later RecordSetup changes do
                    // not refresh.
                    if (sender2 != null && sender2.IsUploaded && this._isLastSettingsUpdatedForFirstTime == false)
                    {
                        this.RefreshView();
                        this._isLastSettingsUpdatedForFirstTime = true;
                    }

                    break;
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the TimeBaseComboBox control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void TimeBaseComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // check for reentry during view update
            if (this._updatingView)
            {
                return;
            }

            var cb = sender as ComboBox;
            if (cb == null)
            {
                return;
            }

            // if there is no current oscillogram, return
            if (this._oscillogram == null || cb.SelectedItem == null)
            {
                return;
            }

            // update the model (it will raise an event, and the view
            // will do the required updates later...)
            this._oscillogram.TimeBase = ((ComboBoxImageItem<ulong>)cb.SelectedItem).Value;

            // Every selection made outside a refresh counts as a user change, including one that
            // RefreshTimeBaseComboBox makes after a sample-rate edit.
            this.SetUserChangeFlag();
        }

        /// <summary>
        /// Handles the onClick event of TriggerSelection Button
        /// to display the trigger selection view.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void TriggerSelectionButton_Click(object sender, EventArgs e)
        {
            // Without an oscillogram there is no trigger to choose.
            if (this.Oscillogram == null)
            {
                return;
            }

            // The trigger choice is built from the device's trigger set for the current trigger,
            // with the current trigger preselected, and shown as a modal popup.
            try
            {
                // create the necessary view and configure it
                using (var triggerSelectionView = new TriggerSelectionView(
                    this.ToolBase,
                    this.ToolBase.DeviceFacade.CreateTriggerSet(this._oscillogram.Trigger))
                    {
                        SelectedTrigger = this._oscillogram.Trigger
                    })
                {
                    IViewContainerPopupDialog triggerSelectionDialog = this.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(this.ToolBase);
                    triggerSelectionDialog.Title = ViewResources.TriggerSelection;
                    triggerSelectionDialog.View = triggerSelectionView;
                    triggerSelectionDialog.SetDimensions(DialogSettings.TriggerDialogWidth, DialogSettings.TriggerDialogHeight);
                    triggerSelectionDialog.ShowPopupDialog();
                    // The view is cleaned up as soon as the dialog closes; its SelectedTrigger is
                    // still read below.
                    triggerSelectionView.CleanUp();

                    // Cancelling keeps the old trigger as it was.
                    if (triggerSelectionDialog.IsCommitted == false)
                    {
                        return;
                    }

                    // The delay belongs to the trigger object, so it is copied from the old
                    // trigger to the new one: a delay of 20 stays 20 after switching source. With
                    // no old trigger the delay is 0.
                    int delay = 0;
                    if (this._oscillogram.Trigger != null)
                    {
                        delay = this._oscillogram.Trigger.Delay;
                    }

                    this._oscillogram.Trigger = triggerSelectionView.SelectedTrigger;
                    if (this._oscillogram.Trigger != null)
                    {
                        this._oscillogram.Trigger.Delay = delay;
                    }

                    // Initialize numbers
                    Tools.InitializeTriggerSetPointValue(this.ToolBase, this._oscillogram.Trigger as ITriggerWithValue, 3);
                } // using

                // Replacing the trigger counts as a user change; RefreshView then rebuilds the
                // edge list, the unit and the value box for the new trigger.
                this.SetUserChangeFlag();

                // update view in case of change
                this.RefreshView();
            }
            catch (OverflowException)
            {
            }

            // This also runs after an OverflowException was swallowed above, so the value box is
            // checked against whatever trigger is now set.
            if (this.TriggerValueTextBox.ReadOnly == false)
            {
                // validate the trigger value: check for min/max
                this.ValidateTriggerValueTextBox();
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the TriggerEdgeComboBox control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void TriggerEdgeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // check for reentry during view update
            if (this._updatingView)
            {
                return;
            }

            // if there is no current oscillogram, return
            if (this._oscillogram == null || this.TriggerEdgeComboBox.SelectedItem == null)
            {
                return;
            }

            ((ITriggerWithValue)this._oscillogram.Trigger).TriggerEdge = ((ComboBoxImageItem<TriggerEdge>)this.TriggerEdgeComboBox.SelectedItem).Value;

            // suppress Trigger.TriggerValue property changed
            this.Oscillogram.OnPropertyChanged("Trigger.Edge");

            // Marks the edge change as made by the user. The cast to ITriggerWithValue above needs
            // a trigger with a value; RefreshView only enables this box for such triggers.
            this.SetUserChangeFlag();
        }

        /// <summary>
        /// Handles the EnabledChanged event of the TriggerLabel control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void TriggerLabel_EnabledChanged(object sender, EventArgs e)
        {
            // The window colour marks the label as active and the control colour as disabled.
            this.TriggerLabel.BackColor = this.TriggerLabel.Enabled ? SystemColors.Window : SystemColors.Control;
        }

        /// <summary>
        /// Handles the Change event of the PositionScrollBar control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="ScrollEventArgs"/> instance containing the event data.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// </exception>
        private void PositionScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            // Shared by all eight scroll bars. Only single-step clicks move the position, and the
            // finally block puts the thumb back to 50 after every event, so the bar works as a
            // pair of step buttons around its middle.
            try
            {
                // do nothing if it is not a value change event.
                if (e.Type != ScrollEventType.SmallIncrement && e.Type != ScrollEventType.SmallDecrement)
                {
                    return;
                }

                // check for reentry during view update
                if (this._updatingView)
                {
                    return;
                }

                // if there is no current oscillogram return
                if (this.Oscillogram == null)
                {
                    return;
                }

                var scrollBar = sender as HScrollBar;

                if (scrollBar == null)
                {
                    return;
                }

                // The source to move is read from the bar's Tag, set by
                // RefreshMergedOscillogramPanel; hidden rows have a null Tag.
                var oscillogram = scrollBar.Tag as IOscillogram;

                if (oscillogram == null)
                {
                    return;
                }

                var mergedOscillogram = this.Oscillogram as IMergedOscillogram;

                if (mergedOscillogram == null)
                {
                    return;
                }

                // The row is found by reference in _positionScrollBars, so the matching text box
                // can be read.
                var index = -1;
                for (var i = 0; i < this._positionScrollBars.Length; i++)
                {
                    if (this._positionScrollBars[i] == scrollBar)
                    {
                        index = i;
                    }
                }

                if (index < 0)
                {
                    return;
                }

                // The step starts from the text box, not from the model: the text gets a ms unit
                // appended and is parsed into nanoseconds. Text that does not parse stops the
                // step.
                long value;
                if (!Converter.TryParseToNanoseconds(
                        this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture,
                        this._positionTextBoxes[index].Text
                        + " ms",
                        out value))
                {
                    return;
                }

                // One step adds or subtracts the source's SampleRate, cast to long, from the
                // parsed value. If the text parses to 1,500,000 and SampleRate is 1000, an
                // increment sets 1,501,000.
                switch (e.Type)
                {
                    case ScrollEventType.SmallIncrement:
                        value += (long)oscillogram.SampleRate;
                        break;

                    case ScrollEventType.SmallDecrement:
                        value -= (long)oscillogram.SampleRate;
                        break;
                }

                // The new value goes to the merged oscillogram for the tagged source.
                mergedOscillogram.SetPosition(oscillogram, value);
            }
            finally
            {
                e.NewValue = 50;
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the CommentsTextBox control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void CommentsTextBox_TextChanged(object sender, EventArgs e)
        {
            // check for reentry during view update
            if (this._updatingView)
            {
                // A refresh writes Comments into the box, and this guard keeps that write from
                // being copied back. Outside a refresh each keystroke goes straight into the
                // model's Comments, with no validation step.
                return;
            }

            // if there is no current oscillogram, return
            if (this._oscillogram == null)
            {
                return;
            }

            // update the text of the current oscillogram.
            this._oscillogram.Comments = this.CommentsTextBox.Text;
        }

        /// <summary>
        /// Handles the KeyPress event of the CommentsTextBox.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="KeyPressEventArgs"/> instance containing the event data.
        /// </param>
        private void CommentsTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        
        /// <summary>
        /// Runs the Validating handler by hand for Enter, Escape and Leave, and puts focus back
        /// into the box when the handler cancels.
        /// </summary>
        private void ValidateSampleRateTextBox()
        {
            var args = new CancelEventArgs();
            this.SampleRateTextBox_Validating(this.SampleRateTextBox, args);
            if (args.Cancel)
            {
                this.SampleRateTextBox.Focus();
            }
        }

#region Trigger Value Box

        /// <summary>
        /// Handles the KeyDown event of the TriggerValueTextBox control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="KeyEventArgs"/> instance containing the event data.
        /// </param>
        private void TriggerValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only triggers with a value are edited here. Escape restores the text from the
            // model's set point; Enter parses and applies the typed text.
            if (!(this.Oscillogram.Trigger is ITriggerWithValue))
            {
                return;
            }

            if (e.KeyCode == Keys.Escape)
            {
                this.ResetTriggerValue();
            }

            if (e.KeyCode == Keys.Enter)
            {
                this.ValidateTriggerValueTextBox();
            }
        }

        /// <summary>
        /// Handles the Validating event of the TriggerValueTextBox control.
        /// </summary>
        /// <remarks>
        /// Parses the TriggerValueTextBox text and cancels
        /// event if parse error occured. Sets error background color.
        /// </remarks>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void TriggerValueTextBox_Validating(object sender, CancelEventArgs e)
        {
            // Reset first, so a run skipped during a refresh counts as success.
            this.isCancelled = false;

            if (this._updatingView)
            {
                return;
            }

            // if there is no current oscillogram, return
            var triggerValue = this._oscillogram.Trigger as ITriggerWithValue;

            if (triggerValue == null)
            {
                // A trigger without a value counts as a failure, so ValidateTriggerValueTextBox
                // moves focus back to the box.
                this.isCancelled = true;
                return;
            }

            // For sources that are not scaled, the typed number is converted into the number set
            // of the trigger's current value, keeping its number type.
            INumberSet numberSet = triggerValue.TriggerValue.NumberSet;
            INumber value;
            IScaled scaled = null;
            var signalSourceTrigger = triggerValue as ISignalSourceTrigger;
            var channelTrigger = triggerValue as IChannelTrigger;

            // Scaling and unit come from the trigger channel's signal source, or from the
            // signal-source trigger's source. With neither, the unit is empty and numbers go
            // through the number set.
            if (channelTrigger != null)
            {
                scaled = channelTrigger.TriggerChannel.SignalSource as IScaled;
            }
            else if (signalSourceTrigger != null)
            {
                scaled = signalSourceTrigger.SignalSource as IScaled;
            }

            // The replacements below put a space between a metric prefix and the unit so that the
            // text splits into number and prefix-with-unit, and u is rewritten as µ. With unit V:
            // 5mV becomes 5 mV, 2kV becomes 2 kV, and 3uV becomes 3 µV. Prefixes are
            // case-sensitive, so m and M differ.
            var inputString = this.TriggerValueTextBox.Text;
            string unit = scaled != null ? scaled.Unit.Trim() : string.Empty;

            // Repleace scaling with unit to operate with unit strings (without scaling)
            inputString = inputString.Replace("G" + unit, " G" + unit);
            inputString = inputString.Replace("M" + unit, " M" + unit);
            inputString = inputString.Replace("k" + unit, " k" + unit);
            inputString = inputString.Replace("m" + unit, " m" + unit);
            inputString = inputString.Replace("u" + unit, " µ" + unit);
            inputString = inputString.Replace("µ" + unit, " µ" + unit);
            inputString = inputString.Replace("n" + unit, " n" + unit);

            // If unit available but not translated: now translation of the unit should fit
            if ((string.IsNullOrWhiteSpace(unit) == false)
              && (inputString.Contains("G" + unit) == false)
              && (inputString.Contains("M" + unit) == false)
              && (inputString.Contains("k" + unit) == false)
              && (inputString.Contains("m" + unit) == false)
              && (inputString.Contains("µ" + unit) == false)
              && (inputString.Contains("n" + unit) == false))
            {
                // With a unit but no prefix, the bare unit gets a leading space: 5V becomes 5 V.
                // Text without the unit is left as it is.
                inputString = inputString.Replace(unit, " " + unit);
            }

            // If there occured more than one space, reduce those to only one space
            while (inputString.Contains("  "))
            {
                // Typed spaces plus inserted spaces can double up, e.g. 5 mV becomes 5  mV; they
                // are collapsed so that Split gives exactly two parts.
                inputString = inputString.Replace("  ", " ");
            }

            // The normalised text is written back before parsing, so the user sees the inserted
            // spaces even when parsing then fails.
            this.TriggerValueTextBox.Text = inputString;
            var triggerValuesTexts = inputString.Split(' ');


            decimal dummyTriggerValue;
            // This decimal parse only feeds the precision warning. It reads the number before any
            // prefix scaling and gives 0 when parsing fails, so 2 GV never triggers the warning.
            decimal.TryParse(triggerValuesTexts[0], out dummyTriggerValue);
            // One part means a bare number with no unit or prefix.
            if (triggerValuesTexts.Length == 1)
            {
                // Trigger has no scaling, only value is present
                value = this.ToolBase.CreateNumber("DOUBLE", triggerValuesTexts[0], CultureInfo.CurrentCulture);

                if (value != null)
                {
                    try
                    {
                        // A scaled source turns the entered value back into its raw value with
                        // UnScale; otherwise the number is converted into the trigger's number
                        // set. An OverflowException from either turns the box red.
                        INumber val = scaled != null ? scaled.UnScale(value) : numberSet.CreateNumber(value);
                        // A magnitude of 999,999,999,999,999 or more shows the info icon with the
                        // precision-loss tooltip; smaller values hide the icon.
                        if (System.Math.Abs(dummyTriggerValue) >= 999999999999999)
                        { // Warning of rounding precision
                            this.pictureBox_Info.Visible = true;
                            this.toolTip_Info.SetToolTip(this.pictureBox_Info, ViewResources.PrecisionLossWarning);
                        }
                        else
                        {
                            this.pictureBox_Info.Visible = false;
                        }

                        // In this branch the model values, and their property-change
                        // notifications, only change when the new value differs; the user-change
                        // flag is not set here.
                        if (!triggerValue.TriggerValue.IsEqualTo(val))
                        {
                            triggerValue.TriggerValue = val;
                            this.Oscillogram.OnPropertyChanged("Trigger.Value");
                        }

                        if ((triggerValue.TriggerSetPointValue == null) || (!value.IsEqualTo(triggerValue.TriggerSetPointValue)))
                        {
                            triggerValue.TriggerSetPointValue = value;
                            this.Oscillogram.OnPropertyChanged("Trigger.SetPointValue");
                        }
                    }
                    catch (OverflowException)
                    {
                        this.TriggerValueTextBox.BackColor = Color.Red;
                        this.isCancelled = true;
                    }
                }
                else
                {
                    // CreateNumber returned null, so the text is not a number and the box turns
                    // red.
                    this.TriggerValueTextBox.BackColor = Color.Red;
                    this.isCancelled = true;
                }
            }
            else if (triggerValuesTexts.Length == 2)
            {

                // Two parts: the number and the prefix-with-unit text.
                value = this.ToolBase.CreateNumber("DOUBLE", triggerValuesTexts[0], CultureInfo.CurrentCulture);
                if (value == null)
                {
                    this.TriggerValueTextBox.BackColor = Color.Red;
                    this.isCancelled = true;
                    return;
                }

                // The prefix is the first character of the second part; a part that starts with
                // anything else, such as the bare unit, leaves the number unchanged. Examples: 5
                // mV gives 5 / 1000 = 0.005, 2 kV gives 2000, and 3 µV gives 0.000003.
                var scaling = triggerValuesTexts[1].Trim();

                // resulting scaling from number and scaling/unit target
                if (scaling.StartsWith("n", StringComparison.Ordinal))
                {
                    // Nano divide by 1000000000
                    value = value.Div(1000000000);
                }
                else if (scaling.StartsWith("µ", StringComparison.Ordinal))
                {
                    // Micro divide by 1000000
                    value = value.Div(1000000);
                }
                else if (scaling.StartsWith("m", StringComparison.Ordinal))
                {
                    // Milli divide by 1000 
                    value = value.Div(1000);
                }
                else if (scaling.StartsWith("k", StringComparison.Ordinal))
                {
                    // Kilo multiply by 1000
                    value = value.Mul(1000);
                }
                else if (scaling.StartsWith("M", StringComparison.Ordinal))
                {
                    // Mega multiply by 1000000
                    value = value.Mul(1000000);
                }
                else if (scaling.StartsWith("G", StringComparison.Ordinal))
                {
                    // Giga multiply by 1000000000
                    value = value.Mul(1000000000);
                }

                try
                {
                    // In boolean case we don´t allow a scaling that makes the trigger invalid (and false send to device)
                    triggerValue.TriggerValue = scaled != null ? scaled.UnScale(value) : numberSet.CreateNumber(value);
                    if (System.Math.Abs(dummyTriggerValue) >= 999999999999999)
                    { // Warning of rounding precision
                        this.pictureBox_Info.Visible = true;
                        this.toolTip_Info.SetToolTip(this.pictureBox_Info, ViewResources.PrecisionLossWarning);
                    }
                    else
                    {
                        this.pictureBox_Info.Visible = false;
                    }

                    // The set point keeps the value after prefix scaling but before UnScale, e.g.
                    // 0.005 for 5 mV.
                    triggerValue.TriggerSetPointValue = value;

                    // suppress Trigger.TriggerValue property changed, because we
                    // want only the Trigger.Value setpoint is monitored.
                    this.Oscillogram.OnPropertyChanged("Trigger.Value");

                    this.SetUserChangeFlag();
                }
                catch (OverflowException)
                {
                    this.TriggerValueTextBox.BackColor = Color.Red;
                    this.isCancelled = true;
                }
            }
            else
            {
                // Three or more parts cannot be read: 5 m V stays split after normalisation and
                // turns the box red.
                this.TriggerValueTextBox.BackColor = Color.Red;
                this.isCancelled = true;
            }

            // On success the box is rebuilt from the stored set point, so it shows Converter's
            // format of the value, with the normal colour and regular font.
            if (this.isCancelled == false)
            {
                this.TriggerValueTextBox.BackColor = SystemColors.Window;
                this.TriggerValueTextBox.Text = Converter.ToString(triggerValue.TriggerSetPointValue)
                  .Trim();
                this.TriggerValueTextBox.Font = this._regularFont;
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the TriggerValueTextBox control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void TriggerValueTextBox_TextChanged(object sender, EventArgs e)
        {
            // Outside a refresh, any edit turns the text italic until a successful validation
            // restores the regular font.
            if (!this._updatingView)
            {
                this.TriggerValueTextBox.Font = this._italicFont;
            }
        }

        /// <summary>
        /// Handles the Leave event of the TriggerValueTextBox control.
        /// </summary>
        /// <remarks>
        /// Reset the control to actual value (in the IOscillogram object) and validate
        /// the inputs if required.
        /// </remarks>
        /// <param name="sender">
        /// The sender object.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void TriggerValueTextBox_Leave(object sender, EventArgs e)
        {
            // Leaving the box drops text that was never applied: ResetTriggerValue restores the
            // model's set point and validates only if the text differed.
            this.ResetTriggerValue();
        }

        /// <summary>
        /// Resets the trigger value to the current value.
        /// </summary>
        /// <remarks>
        /// Validates the trigger value if required.
        /// </remarks>
        private void ResetTriggerValue()
        {
            var value = this.Oscillogram.Trigger as ITriggerWithValue;

            if (value == null)
            {
                return;
            }

            // The text is compared with the trimmed set point; equal text means nothing was typed
            // since the last apply, so no validation runs.
            string s = Converter.ToString(value.TriggerSetPointValue).Trim();

            if (this.TriggerValueTextBox.Text == s)
            {
                return;
            }

            this.TriggerValueTextBox.Text = s;
            // Validating the restored text applies the set point once more through the Validating
            // handler, which also restores the box colour and font.
            this.ValidateTriggerValueTextBox();
        }


        private void ValidateTriggerValueTextBox()
        {
            var args = new CancelEventArgs();
            // The handler reports through isCancelled and not through these event args, so that
            // flag decides the refocus.
            this.TriggerValueTextBox_Validating(this.TriggerValueTextBox, args);

            if (this.isCancelled)
            {
                this.TriggerValueTextBox.Focus();
            }
        }

#endregion

#region Delay

        /// <summary>
        /// Handles the KeyDown event of the DelayTextBox control.
        /// </summary>
        /// <param name="sender">
        /// The sender object.
        /// </param>
        /// <param name="e">
        /// The <see cref="KeyEventArgs"/> instance containing the event data.
        /// </param>
        private void DelayTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape restores the model's delay and validates it, which also ends the editing
            // state; Enter validates the typed text.
            if (e.KeyCode == Keys.Escape)
            {
                // reset the control.
                this.DelayTextBox.Text = this.Oscillogram.Trigger.Delay.ToString(CultureInfo.CurrentCulture);
                this.ValidateDelayTextBox();
                return;
            }

            if (e.KeyCode == Keys.Enter)
            {
                this.ValidateDelayTextBox();
                return;
            }

            // Any other key starts an edit, which blocks RefreshView until validation clears the
            // flag.
            this._isUserEditing = true;
        }

        /// <summary>
        /// Handles the Validating event of the DelayTextBox control.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void DelayTextBox_Validating(object sender, CancelEventArgs e)
        {
            // check for reentry during view update
            if (this._updatingView)
            {
                return;
            }

            // if there is no current oscillogram, return
            if (this.Oscillogram == null)
            {
                return;
            }

            try
            {
                // parse the input and update model
                int value;
                // Delay must be an integer in the current culture; other text turns red and
                // cancels, which keeps focus in the box when the call comes from a focus change.
                if (!
                    int.TryParse(
                      this.DelayTextBox.Text,
                      NumberStyles.Integer,
                      CultureInfo.CurrentCulture,
                      out value))
                {
                    this.DelayTextBox.BackColor = Color.Red;
                    e.Cancel = true;
                    return;
                }

                // Accepted range is -100 to 400, both included: 400 passes, while 401 or -101
                // turns the box red.
                if ((value < -100) || (value > 400))
                {
                    this.DelayTextBox.BackColor = Color.Red;
                    e.Cancel = true;
                    return;
                }

                // The delay is written, reported under the name Trigger.Delay and marked as a user
                // change.
                this.Oscillogram.Trigger.Delay = value;
                // suppress the 'Settings' highlighting on Trigger.Delay changed. It's not an important setting
                this.Oscillogram.OnPropertyChanged("Trigger.Delay");
                this.SetUserChangeFlag();

                // and reset it to the oscillogram value
                this.DelayTextBox.Text = this.Oscillogram.Trigger.Delay.ToString(CultureInfo.CurrentCulture);

                this.DelayTextBox.BackColor = SystemColors.Window;
                this.DelayTextBox.Font = this._regularFont;
                e.Cancel = false;
            }
            finally
            {
                // Runs on every exit, including the early returns for bad input, so a rejected
                // entry does not leave RefreshView blocked.
                this._isUserEditing = false;
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the DelayTextBox control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void DelayTextBox_TextChanged(object sender, EventArgs e)
        {
            // check for reentry during view update
            if (!this._updatingView)
            {
                this.DelayTextBox.Font = this._italicFont;
            }
        }

        /// <summary>
        /// Handles the Leave event of the DelayTextBox control.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void DelayTextBox_Leave(object sender, EventArgs e)
        {
            // reset the control.
            this.DelayTextBox.Text = this.Oscillogram.Trigger.Delay.ToString(CultureInfo.CurrentCulture); 
            // WinForms raises Leave before Validating, so leaving the box first resets the text to
            // the model's delay and then validates it; typed text that was never applied is
            // dropped.
            this.ValidateDelayTextBox();
        }

        /// <summary>
        /// Validates the delay text box.
        /// </summary>
        private void ValidateDelayTextBox()
        {
            var cea = new CancelEventArgs();
            this.DelayTextBox_Validating(this.DelayTextBox, cea);
            if (cea.Cancel)
            {
                this.DelayTextBox.Focus();
            }
        }

#endregion

        /// <summary>
        /// Sets the user change flag.
        /// </summary>
        private void SetUserChangeFlag()
        {
            // Only online oscillograms carry the IsChangedByUser flag; edits to other kinds leave
            // no such mark.
            var onlineOscillogram = this.Oscillogram as IOnlineOscillogram;
            if (onlineOscillogram != null)
            {
                onlineOscillogram.IsChangedByUser = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the ImportButton control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void ImportButton_Click(object sender, EventArgs e)
        {
            // Import runs only when the device facade allows a change of the recording
            // configuration at this moment.
            if (this.ToolBase.DeviceFacade.CheckIfRecordingConfigurationIsAllowed())
            {
                this.ImportSettings();
            }
        }

        /// <summary>
        /// Imports settings.
        /// </summary>
        private void ImportSettings()
        {
            IViewContainerPopupDialog dialog = this.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(this.ToolBase);
            IOscillogramSelectionView selectionView = this.ToolBase.ViewFactory.CreateView<IOscillogramSelectionView>(this.ToolBase);

            // list all oscillograms from all types to help the user
            List<IOscillogram> oscillograms = new List<IOscillogram>();
            // Only online and archived oscillograms are offered as sources; other kinds in the
            // tool's list are left out.
            foreach (var item in this.ToolBase.Oscillograms.Oscillograms)
            {
                if (item is IOnlineOscillogram)
                {
                    oscillograms.Add(item);
                }
                else if (item is IArchivedOscillogram)
                {
                    oscillograms.Add(item);
                }
            }

            selectionView.Oscillograms = oscillograms;

            dialog.View = selectionView;
            dialog.Title = ViewResources.ImportSettings;
            dialog.ShowPopupDialog();

            // A cancelled selection imports nothing.
            if (dialog.IsCommitted == false)
            {
                return;
            }

            try
            {
                // Three sources are handled in order: a file on disk, a file inside the project,
                // or one of the listed oscillograms.
                if (selectionView.IsOscillogramWantedFromFile)
                {
                    IArchivedOscillogram oscillogram = null;
                    // The first reader that accepts the path reads it. If none accepts it, or the
                    // reader returns null, a warning box is shown.
                    foreach (var reader in this.ToolBase.ModelFactory.GetOscillogramFileReaders(this.ToolBase))
                    {
                        if (reader.CanRead(selectionView.OscillogramFilePath))
                        {
                            oscillogram = reader.Read(selectionView.OscillogramFilePath);
                            break;
                        }
                    }

                    if (oscillogram != null)
                    {
                        this.ToolBase.ImportOscillogramSettings(oscillogram);
                    }
                    else
                    {
                        MessageBox.Show(ViewResources.InvalidOscilogram, ViewResources.InvalidOscilogram, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    return;
                }

                if (selectionView.IsOscillogramWantedFromProjectFile)
                {
                    // Project files need a frame adapter that supports grouped project storage;
                    // without one nothing happens. Empty content also imports nothing.
                    var fs = this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter() as IGroupedProjectFileStorageFrameAdapter;
                    if (fs != null)
                    {
                        IGroupedFileInfo fileInfo = selectionView.OscillogramProjectFileInfo;
                        var fileContents = fs.GetFileFromProject(this.ToolBase, fileInfo);
                        if (fileContents.Length == 0)
                        {
                            return;
                        }

                        foreach (var reader in this.ToolBase.ModelFactory.GetOscillogramFileReaders(this.ToolBase))
                        {
                            if (string.IsNullOrWhiteSpace(fileInfo.FileName))
                            {
                                continue;
                            }

                            // Readers decide by file name, so a name not ending in .los or
                            // .los_xml (any case) is tested as if it ended in .los_xml: settings
                            // is tested as settings.los_xml, while data.LOS is kept as it is.
                            var fileName = fileInfo.FileName.EndsWith(".LOS", StringComparison.OrdinalIgnoreCase)
                                           || fileInfo.FileName.EndsWith(
                                             ".LOS_XML",
                                             StringComparison.OrdinalIgnoreCase)
                                             ? fileInfo.FileName
                                             : fileInfo.FileName + ".los_xml";

                            if (reader.CanRead(fileName))
                            {
                                // The content comes from the project and not from a path, so it is
                                // read from memory.
                                var memoryStream = new MemoryStream(fileContents);
                                var oscillogram = reader.Read(memoryStream);
                                memoryStream.Close();
                                memoryStream.Dispose();

                                // set
                                if (oscillogram != null)
                                {
                                    this.ToolBase.ImportOscillogramSettings(oscillogram);
                                }
                                else
                                {
                                    // A reader that returns null for project content shows an
                                    // error through the frame, not the warning box used for files
                                    // on disk.
                                    this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(ViewResources.ErrorOscillogramSettingsLoad);
                                }

                                // Only the first reader that accepts the name is tried.
                                break;
                            }
                        }
                    }

                    return;
                }

                // An online oscillogram restores its own saved setup instead of going through
                // ImportOscillogramSettings; any other selection is passed on as an archived
                // oscillogram.
                var onlineOscillogram = selectionView.SelectedOscillogram as IOnlineOscillogram;
                if (onlineOscillogram != null)
                {
                    onlineOscillogram.RestoreSetup();
                    return;
                }

                this.ToolBase.ImportOscillogramSettings(selectionView.SelectedOscillogram as IArchivedOscillogram);
            }
            catch (OscillogramDocumentHasWrongTargetException ex)
            {
                // A document made for another target reports, in the message, which target it was
                // made for.
                this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        ViewResources.ErrorOscillogramSettingsWithWrongTarget,
                        ex.Target),
                    ex);
            }
            catch (OscillogramDocumentLoadException ex)
            {
                this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(
                    ViewResources.ErrorOscillogramSettingsLoad,
                    ex);
            }
            catch (Exception ex)
            {
                // Any other failure shows the generic load error together with the exception.
                this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(ViewResources.ErrorOscillogramSettingsLoad, ex);
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the LastTriggerSignalSourceLabel control.
        /// </summary>
        /// <remarks>
        /// Sets the tooltip to the Label text. Otherwise the tooltip will not be cleared
        /// if the control behind the tooltip is cleared by undo.
        /// </remarks>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void LastTriggerSignalSourceLabel_TextChanged(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.LastTriggerSignalSourceLabel, this.LastTriggerSignalSourceLabel.Text);
        }

        /// <summary>
        /// Handles the TextChanged event of the TriggerLabel control.
        /// </summary>
        /// <remarks>
        /// Sets the tooltip to the Label text. Otherwise the tooltip will not be cleared
        /// if the control behind the tooltip is cleared by undo.
        /// </remarks>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void TriggerLabel_TextChanged(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.TriggerLabel, this.TriggerLabel.Text);
        }

        /// <summary>
        /// Handles the KeyDown event of the SampleRateTextBox control.
        /// </summary>
        /// <param name="sender">
        /// The sender object.
        /// </param>
        /// <param name="e">
        /// The <see cref="KeyEventArgs"/> instance containing the event data.
        /// </param>
        private void SampleRateTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Each key press clears the skip flag, so the next validation really parses.
            this.sampleRateTextBoxValidated = false;

            // Escape restores the model's rate in MHz and validates it, and Enter validates the
            // typed text; both keys are marked handled so the box does not process them further.
            if (e.KeyCode == Keys.Escape)
            {
                // Reset the sample rate value
                this.SampleRateTextBox.Text =
                  (this.Oscillogram.SampleRate / 1000000.0).ToString(CultureInfo.CurrentCulture);
                this.ValidateSampleRateTextBox();
                e.Handled = true;
                return;
            }

            if (e.KeyCode == Keys.Enter)
            {
                this.ValidateSampleRateTextBox();
                e.Handled = true;
                return;
            }

            // Other keys start an edit: refreshes are blocked and the text turns italic until
            // validation.
            this._isUserEditing = true;
            this.SampleRateTextBox.Font = this._italicFont;
            e.Handled = false;
        }

       
        /// <summary>
        /// Handles the Validating event of the SampleRateTextBox control.
        /// </summary>
        /// <remarks>
        /// The Cancel event is raised when wrong inputs are
        /// detected.
        /// </remarks>
        /// <param name="sender">
        /// The sender object.
        /// </param>
        /// <param name="e">
        /// The <see cref="CancelEventArgs"/> instance containing the event data.
        /// </param>
        private void SampleRateTextBox_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                if (this._updatingView)
                {
                    return;
                }

                // Skipped once after a rejection, so the same bad entry is not reported again by
                // the next Validating call.
                if (this.sampleRateTextBoxValidated)
                {
                    // one time is enough
                    this.sampleRateTextBoxValidated = false;
                    return;
                }

                double value;
                // The text is read as MHz and turned into Hz before the device check: 2.5 becomes
                // 2,500,000. The ulong cast drops any fraction of a Hz.
                if (double.TryParse(this.SampleRateTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                  && this.ToolBase.DeviceFacade.ValidateSampleRate((ulong)(value * 1000000.0))) // sample rate from the view will be shown in MHz on the GUI
                {
                    // An accepted rate rebuilds the time base list, and its new selection is
                    // written into the model's TimeBase by the combo box handler.
                    this.Oscillogram.SampleRate = (ulong)(value * 1000000.0); // but in the device it's Hz.
                    this.SetUserChangeFlag();
                    this.RefreshTimeBaseComboBox();
                    this.SampleRateTextBox.Font = this._regularFont;
                }
                else
                {
                    this.SampleRateTextBox.BackColor = Color.Red;
                    this.sampleRateTextBoxValidated = true;
                    e.Cancel = true;
                }

                if (!e.Cancel)
                {
                    this.SampleRateTextBox.BackColor = SystemColors.Window;
                }
            }
            catch (Exception)
            {
                // Any exception while parsing or applying turns the box red and cancels.
                this.SampleRateTextBox.BackColor = Color.Red;
                e.Cancel = true;
            }
            finally
            {
                try
                {
                    // The hint dialog appears only when a validation that follows typed input
                    // fails. Its text comes from the device facade, and the dialog cannot be
                    // cancelled.
                    if (this._isUserEditing && e.Cancel)
                    {
                        using (SimpleRequestView infoMsg = new SimpleRequestView(this.ToolBase))
                        {
                            infoMsg.RequestText = this.ToolBase.DeviceFacade.SampleRateHintText;
                            using (IViewContainerPopupDialog dialog = this.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(this.ToolBase))
                            {
                                dialog.IsCancelable = false;
                                dialog.Title = ViewResources.InputError;
                                dialog.View = infoMsg;
                                dialog.ShowPopupDialog();
                            }
                        }
                    }
                }
                finally
                {
                    // The editing flag is cleared even if the dialog throws, so RefreshView is not
                    // left blocked.
                    this._isUserEditing = false;
                }
            }
        }

        /// <summary>
        /// Handles the Leave event of the SampleRateTextBox control.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void SampleRateTextBox_Leave(object sender, EventArgs e)
        {
            // Reset the sample rate value
            this.SampleRateTextBox.Text =
              (this.Oscillogram.SampleRate / 1000000.0).ToString(CultureInfo.CurrentCulture);
            // As with the delay box, leaving drops text that was never applied: the model's rate
            // is written back in MHz and validated.
            this.ValidateSampleRateTextBox();
        }

        /// <summary>
        /// Handles the Click event of the SampleRateSelectionButton control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void SampleRateSelectionButton_Click(object sender, EventArgs e)
        {
            using (IViewContainerPopupDialog dialog = this.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(this.ToolBase))
            {
                // The dialog offers the device's default rates, with the current rate preselected.
                using (var view = new SampleRateSelectionView(this.ToolBase)
                {
                    SampleRates = new ReadOnlyCollection<ulong>(this.ToolBase.DeviceFacade.DefaultSampleRates),
                    SelectedSampleRate = this.Oscillogram.SampleRate
                })
                {
                    dialog.Title = ViewResources.SampleRateSelection;
                    dialog.View = view;
                    dialog.ShowPopupDialog();
                    if (dialog.IsCommitted == false)
                    {
                        return;
                    }

                    // A selected rate of 0 changes nothing.
                    if (view.SelectedSampleRate == 0)
                    {
                        return;
                    }

                    // A picked rate is applied without ValidateSampleRate; the box then shows it
                    // in MHz in the normal look, and the time base list is rebuilt for it.
                    this.Oscillogram.SampleRate = view.SelectedSampleRate;
                    this.SampleRateTextBox.Text = (this.Oscillogram.SampleRate / 1000000.0).ToString(CultureInfo.CurrentCulture);
                    this.SampleRateTextBox.Font = this._regularFont;
                    this.SampleRateTextBox.BackColor = SystemColors.Window;
                    this.RefreshTimeBaseComboBox();
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the ScalingButton control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void ScalingButton_Click(object sender, EventArgs e)
        {
            // Only signal-source triggers whose source is user-scalable open the scaling editor,
            // which is given that source.
            var triggerValue = this._oscillogram.Trigger as ISignalSourceTrigger;

            if (triggerValue == null)
            {
                return;
            }

            var scaled = triggerValue.SignalSource as IUserScalable;

            if (scaled == null)
            {
                return;
            }

            IUserScalingEditDialog userScalingEditDialog = new UserScalingEditDialog(this.ToolBase, scaled);
            using (userScalingEditDialog)
            {
                userScalingEditDialog.ShowPopupDialog();
            }
        }

        /// <summary>
        /// Handles the Leave event of the position textbox.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        /// <remarks>
        /// needed to reinitialize the value of the text box of the current oscillogram
        /// </remarks>
        private void PositionTextBox8_Leave(object sender, EventArgs e)
        {
            // Shared Leave handler for all eight position boxes. A successful validation since the
            // last text change means the text matches the model, so nothing is done; otherwise the
            // text is reset from the model position and validated, dropping what was typed.
            if (this.isPositionValidated)
            {
                return;
            }

            var textbox = sender as TextBox;

            if (textbox == null)
            {
                return;
            }

            var oscillogram = textbox.Tag as IOscillogram;

            if (oscillogram == null)
            {
                return;
            }

            var mergedOscillogram = this._oscillogram as IMergedOscillogram;

            if (mergedOscillogram == null)
            {
                return;
            }

            // Model position shown in milliseconds, e.g. 2,000,000 is shown as 2.
            textbox.Text = (mergedOscillogram.GetPosition(oscillogram) / 1000000.0).ToString(CultureInfo.CurrentCulture);
            this.ValidatePositionTextBox(textbox);
        }

        /// <summary>
        /// Handles the TextChanged event of the PositionTextBox1 control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void PositionTextBox1_TextChanged(object sender, EventArgs e)
        {
            // check for reentry during view update
            if (this._updatingView)
            {
                return;
            }

            var textBox = sender as TextBox;

            if (textBox == null)
            {
                return;
            }

            // Any edit outside a refresh marks the row as not yet applied: italic text and a
            // cleared validated flag.
            this.isPositionValidated = false;
            textBox.Font = this._italicFont;
        }

        /// <summary>
        /// Handles the KeyDown event of the PositionTextBox1 control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="KeyEventArgs"/> instance containing the event data.
        /// </param>
        private void PositionTextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            var textbox = sender as TextBox;

            if (textbox == null)
            {
                return;
            }

            var oscillogram = textbox.Tag as IOscillogram;

            if (oscillogram == null)
            {
                return;
            }

            var mergedOscillogram = this._oscillogram as IMergedOscillogram;

            if (mergedOscillogram == null)
            {
                return;
            }

            // Escape restores the model position in milliseconds; Enter applies the typed text.
            if (e.KeyCode == Keys.Escape)
            {
                // reset the control.
                textbox.Text = (mergedOscillogram.GetPosition(oscillogram) / 1000000.0).ToString(CultureInfo.CurrentCulture);
                this.ValidatePositionTextBox(textbox);
                return;
            }

            if (e.KeyCode == Keys.Enter)
            {
                this.ValidatePositionTextBox(textbox);
            }
        }

        /// <summary>
        /// Handles the Validating event of the PositionTextBox1 control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="CancelEventArgs"/> instance containing the event data.
        /// </param>
        private void PositionTextBox1_Validating(object sender, CancelEventArgs e)
        {
            // Nested calls return at once. The same flag makes RefreshMergedOscillogramPanel skip
            // the rows while SetPosition notifies listeners.
            if (this._isUpdatingFromView)
            {
                return;
            }

            this._isUpdatingFromView = true;
            try
            {
                // check for reentry during view update
                if (this._updatingView)
                {
                    return;
                }

                // if there is no current oscillogram return
                if (this.Oscillogram == null)
                {
                    return;
                }

                var textbox = sender as TextBox;

                if (textbox == null)
                {
                    return;
                }

                var oscillogram = textbox.Tag as IOscillogram;

                if (oscillogram == null)
                {
                    return;
                }

                var mergedOscillogram = this._oscillogram as IMergedOscillogram;

                if (mergedOscillogram == null)
                {
                    return;
                }

                long value;
                // The text is taken as milliseconds by appending ms. Bad text turns red and stays
                // unapplied, but the event is not cancelled.
                if (!Converter.TryParseToNanoseconds(
                        this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture,
                        textbox.Text
                        + " ms",
                        out value))
                {
                    textbox.BackColor = Color.Red;
                    this.isPositionValidated = false;
                    return;
                }

                // Valid text is applied at once through SetPosition for the tagged source.
                this.isPositionValidated = true;
                mergedOscillogram.SetPosition(oscillogram, value);
                textbox.BackColor = SystemColors.Window;
                textbox.Font = this._regularFont;
            }
            finally
            {
                // Cleared on every exit, so later validations and panel refreshes are not blocked.
                this._isUpdatingFromView = false;
            }
        }

        /// <summary>
        /// Validates the position text box.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        private void ValidatePositionTextBox(TextBox textBox)
        {
            var cea = new CancelEventArgs();
            this.PositionTextBox1_Validating(textBox, cea);
            if (cea.Cancel)
            {
                textBox.Focus();
            }
        }

        /// <summary>
        /// Clean up this view.
        /// </summary>
        public void CleanUp()
        {
            // The presenter is cleaned up and detached, and ToolBase is cleared; the Oscillogram
            // stays attached until Dispose.
            this.Presenter?.Cleanup();
            this.Presenter = null;
            this.ToolBase = null;
        }

        /// <summary>
        /// Validates the trigger value.
        /// </summary>
        public void ValidateTriggerValue()
        {
            // Public entry to the same apply-and-refocus path that Enter uses in the trigger value
            // box.
            this.ValidateTriggerValueTextBox();
        }

        /// <summary>
        /// Updates he diagnostic label text and toggle its visibility according to the
        /// current oscillogram.
        /// </summary>
        private void UpdateDiagnosticLabelText()
        {
            // Only the two platforms flagged in the constructor, and only online oscillograms, get
            // the diagnostic label; in every other case the label keeps its text and visibility.
            if (this.isI900Device || this.isI750Device)
            {
                var onlineOsc = this.Oscillogram as IOnlineOscillogram;
                if (onlineOsc == null)
                {
                    return;
                }

                IChannelCollection channels = onlineOsc.Channels;
                if (channels == null)
                {
                    return;
                }

                var labelText = string.Empty;

                var has96PercChannel = false;
                var has4mACurrentChannel = false;

                // Two addresses that share their first argument, with second arguments 1 and 2,
                // mark the channels of interest; a channel matches when its signal source's
                // address IsEqual to one of them.
                var address96PercValue = this.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(10473, 1);
                var address4mACurrent = this.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(10473, 2);

                // Channels without a source or address are skipped, and the scan stops as soon as
                // both addresses are found.
                for (var i = 0; i < channels.Count(); i++)
                {
                    IChannel ch = channels[i];
                    if (ch?.SignalSource?.Address == null)
                    {
                        continue;
                    }

                    if (!has96PercChannel && ch.SignalSource.Address.IsEqual(address96PercValue))
                    {
                        has96PercChannel = true;
                    }

                    if (!has4mACurrentChannel && ch.SignalSource.Address.IsEqual(address4mACurrent))
                    {
                        has4mACurrentChannel = true;
                    }

                    if (has96PercChannel && has4mACurrentChannel)
                    {
                        break;
                    }
                }

                if (has96PercChannel)
                {
                    string name96Perc = string.Empty;
                    if (this.ToolBase.DeviceFacade.DeviceAdapter.HasParameter(address96PercValue))
                    {
                        name96Perc = this.ToolBase.DeviceFacade.DeviceAdapter.GetParameterDisplayName(address96PercValue, true);
                    }

                    var lanrovelValueNumber = string.Empty;
                    // The text for each block is read from a companion address that uses a
                    // different first argument and the same second argument.
                    var address96PercNr = this.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(10472, 1);

                    if (this.ToolBase.DeviceFacade.DeviceAdapter.HasParameter(address96PercNr))
                    {
                        lanrovelValueNumber = this.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValueText(address96PercNr);
                    }

                    // Each block is the parameter's display name, a line break, and the companion
                    // parameter's text; a parameter the device does not have leaves its part
                    // empty.
                    labelText = name96Perc + "\n" + lanrovelValueNumber;

                    if (has4mACurrentChannel)
                    {
                        // separator for both channels
                        labelText += "\n\n";
                    }
                }

                if (has4mACurrentChannel)
                {
                    string name4mACurrent = string.Empty;
                    if (this.ToolBase.DeviceFacade.DeviceAdapter.HasParameter(address4mACurrent))
                    {
                        name4mACurrent = this.ToolBase.DeviceFacade.DeviceAdapter.GetParameterDisplayName(address4mACurrent, true);
                    }

                    var lanrovelValueNumber = string.Empty;
                    var address4mACurrentNr = this.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(10472, 2);
                    if (this.ToolBase.DeviceFacade.DeviceAdapter.HasParameter(address4mACurrentNr))
                    {
                        lanrovelValueNumber = this.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValueText(address4mACurrentNr);
                    }

                    // When both addresses are found, the second block is appended after the blank
                    // line added above.
                    labelText = labelText + name4mACurrent + "\n" + lanrovelValueNumber;
                }

                this.label_daignosticValues.Text = labelText;
                // The label is shown when at least one address was found; with neither, its text
                // is empty and it is hidden.
                this.label_daignosticValues.Visible = has96PercChannel | has4mACurrentChannel;
            }
        }

        /// <summary>
        /// <c>Dispose(bool)</c> executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.If disposing equals false, the method has been called
        /// by the runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing">The disposing flag.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components and the italic font are released only on explicit disposal; the
            // regular font belongs to SampleRateTextBox.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            if (disposing && this._italicFont != null)
            {
                this._italicFont.Dispose();
            }

            // Assigning null detaches this view from the events of the oscillogram and its
            // channels, and setting Presenter to null runs the current presenter's Cleanup.
            this.Oscillogram = null;
            this.Presenter = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SettingsView));
            this.TriggerSelectionButton = new Button();
            this.TriggerValueTextBox = new TextBox();
            this.DelayTextBox = new TextBox();
            this.TimeBaseComboBox = new ComboBox();
            this.CommentsTextBox = new TextBox();
            this.TriggerEdgeComboBox = new ComboBox();
            this.MergedOscillogramPanel = new Panel();
            this.PositionTextBox8 = new TextBox();
            this.unitLabel8 = new Label();
            this.PositionTextBox7 = new TextBox();
            this.unitLabel7 = new Label();
            this.PositionTextBox6 = new TextBox();
            this.unitLabel6 = new Label();
            this.PositionTextBox5 = new TextBox();
            this.unitLabel5 = new Label();
            this.PositionTextBox4 = new TextBox();
            this.unitLabel4 = new Label();
            this.PositionTextBox3 = new TextBox();
            this.unitLabel3 = new Label();
            this.PositionTextBox2 = new TextBox();
            this.unitLabel2 = new Label();
            this.PositionTextBox1 = new TextBox();
            this.unitLabel1 = new Label();
            this.PositionScrollBar8 = new HScrollBar();
            this.PositionScrollBar7 = new HScrollBar();
            this.PositionScrollBar6 = new HScrollBar();
            this.PositionScrollBar5 = new HScrollBar();
            this.PositionScrollBar4 = new HScrollBar();
            this.PositionScrollBar3 = new HScrollBar();
            this.PositionScrollBar2 = new HScrollBar();
            this.label8 = new Label();
            this.PositionScrollBar1 = new HScrollBar();
            this.OriginNameLabel8 = new Label();
            this.OriginNameLabel7 = new Label();
            this.OriginNameLabel6 = new Label();
            this.OriginNameLabel5 = new Label();
            this.OriginNameLabel4 = new Label();
            this.OriginNameLabel3 = new Label();
            this.OriginNameLabel2 = new Label();
            this.OriginNameLabel1 = new Label();
            this.SettingsPanel = new Panel();
            this.panel2 = new Panel();
            this.panel1 = new Panel();
            this.label_daignosticValues = new Label();
            this.label13 = new Label();
            this.ToolBarPanel = new Panel();
            this.SettingsHistoryPanel = new Panel();
            this.SettingsTabControl = new TabControl();
            this.NextSettingsTabPage = new TabPage();
            this.NextSettingsPanel = new Panel();
            this.pictureBox_Info = new PictureBox();
            this.ScalingButton = new Button();
            this.SampleRateSelectionButton = new Button();
            this.SampleRateTextBox = new TextBox();
            this.ImportButton = new Button();
            this.label17 = new Label();
            this.label19 = new Label();
            this.TriggerLabel = new Label();
            this.label31 = new Label();
            this.label29 = new Label();
            this.label25 = new Label();
            this.label27 = new Label();
            this.TriggerValueLabel = new Label();
            this.label34 = new Label();
            this.ActualSettingsTabPage = new TabPage();
            this.UsedSetupPanel = new Panel();
            this.label16 = new Label();
            this.label15 = new Label();
            this.LastRecordingTimeLabel = new Label();
            this.label11 = new Label();
            this.LastTimebaseLabel = new Label();
            this.LastTriggerSignalSourceLabel = new Label();
            this.label20 = new Label();
            this.LastSampleRateLabel = new Label();
            this.label18 = new Label();
            this.LastTriggerDelayLabel = new Label();
            this.label14 = new Label();
            this.LastTriggerEdgeLabel = new Label();
            this.label12 = new Label();
            this.LastTriggerValueLabel = new Label();
            this.LastTriggerValueHeadlineLabel = new Label();
            this.label7 = new Label();
            this.toolTip = new ToolTip(this.components);
            this.toolTip_Info = new ToolTip(this.components);
            this.MergedOscillogramPanel.SuspendLayout();
            this.SettingsPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SettingsHistoryPanel.SuspendLayout();
            this.SettingsTabControl.SuspendLayout();
            this.NextSettingsTabPage.SuspendLayout();
            this.NextSettingsPanel.SuspendLayout();
            ((ISupportInitialize)this.pictureBox_Info).BeginInit();
            this.ActualSettingsTabPage.SuspendLayout();
            this.UsedSetupPanel.SuspendLayout();
            this.SuspendLayout();

            // TriggerSelectionButton
            resources.ApplyResources(this.TriggerSelectionButton, "TriggerSelectionButton");
            this.TriggerSelectionButton.Name = "TriggerSelectionButton";
            this.toolTip.SetToolTip(this.TriggerSelectionButton, resources.GetString("TriggerSelectionButton.ToolTip"));
            this.TriggerSelectionButton.UseVisualStyleBackColor = true;
            this.TriggerSelectionButton.Click += this.TriggerSelectionButton_Click;

            // TriggerValueTextBox
            resources.ApplyResources(this.TriggerValueTextBox, "TriggerValueTextBox");
            this.TriggerValueTextBox.Name = "TriggerValueTextBox";
            this.TriggerValueTextBox.TextChanged += this.TriggerValueTextBox_TextChanged;
            this.TriggerValueTextBox.KeyDown += this.TriggerValueTextBox_KeyDown;
            this.TriggerValueTextBox.Leave += this.TriggerValueTextBox_Leave;
            this.TriggerValueTextBox.Validating += this.TriggerValueTextBox_Validating;

            // DelayTextBox
            resources.ApplyResources(this.DelayTextBox, "DelayTextBox");
            this.DelayTextBox.Name = "DelayTextBox";
            this.DelayTextBox.TextChanged += this.DelayTextBox_TextChanged;
            this.DelayTextBox.KeyDown += this.DelayTextBox_KeyDown;
            this.DelayTextBox.Leave += this.DelayTextBox_Leave;
            this.DelayTextBox.Validating += this.DelayTextBox_Validating;

            // TimeBaseComboBox
            resources.ApplyResources(this.TimeBaseComboBox, "TimeBaseComboBox");
            this.TimeBaseComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.TimeBaseComboBox.Name = "TimeBaseComboBox";
            this.TimeBaseComboBox.SelectedIndexChanged += this.TimeBaseComboBox_SelectedIndexChanged;

            // CommentsTextBox
            this.CommentsTextBox.AcceptsReturn = true;
            resources.ApplyResources(this.CommentsTextBox, "CommentsTextBox");
            this.CommentsTextBox.Name = "CommentsTextBox";
            this.CommentsTextBox.TextChanged += this.CommentsTextBox_TextChanged;
            this.CommentsTextBox.KeyPress += this.CommentsTextBox_KeyPress;

            // TriggerEdgeComboBox
            this.TriggerEdgeComboBox.DropDownHeight = 280;
            this.TriggerEdgeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.TriggerEdgeComboBox.DropDownWidth = 96;
            this.TriggerEdgeComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.TriggerEdgeComboBox, "TriggerEdgeComboBox");
            this.TriggerEdgeComboBox.Items.AddRange(new object[]
                                                        {
                                                            resources.GetString("TriggerEdgeComboBox.Items"),
                                                            resources.GetString("TriggerEdgeComboBox.Items1")
                                                        });
            this.TriggerEdgeComboBox.Name = "TriggerEdgeComboBox";
            this.TriggerEdgeComboBox.SelectedIndexChanged += this.TriggerEdgeComboBox_SelectedIndexChanged;

            // MergedOscillogramPanel
            this.MergedOscillogramPanel.BackColor = SystemColors.ButtonFace;
            this.MergedOscillogramPanel.Controls.Add(this.PositionTextBox8);
            this.MergedOscillogramPanel.Controls.Add(this.unitLabel8);
            this.MergedOscillogramPanel.Controls.Add(this.PositionTextBox7);
            this.MergedOscillogramPanel.Controls.Add(this.unitLabel7);
            this.MergedOscillogramPanel.Controls.Add(this.PositionTextBox6);
            this.MergedOscillogramPanel.Controls.Add(this.unitLabel6);
            this.MergedOscillogramPanel.Controls.Add(this.PositionTextBox5);
            this.MergedOscillogramPanel.Controls.Add(this.unitLabel5);
            this.MergedOscillogramPanel.Controls.Add(this.PositionTextBox4);
            this.MergedOscillogramPanel.Controls.Add(this.unitLabel4);
            this.MergedOscillogramPanel.Controls.Add(this.PositionTextBox3);
            this.MergedOscillogramPanel.Controls.Add(this.unitLabel3);
            this.MergedOscillogramPanel.Controls.Add(this.PositionTextBox2);
            this.MergedOscillogramPanel.Controls.Add(this.unitLabel2);
            this.MergedOscillogramPanel.Controls.Add(this.PositionTextBox1);
            this.MergedOscillogramPanel.Controls.Add(this.unitLabel1);
            this.MergedOscillogramPanel.Controls.Add(this.PositionScrollBar8);
            this.MergedOscillogramPanel.Controls.Add(this.PositionScrollBar7);
            this.MergedOscillogramPanel.Controls.Add(this.PositionScrollBar6);
            this.MergedOscillogramPanel.Controls.Add(this.PositionScrollBar5);
            this.MergedOscillogramPanel.Controls.Add(this.PositionScrollBar4);
            this.MergedOscillogramPanel.Controls.Add(this.PositionScrollBar3);
            this.MergedOscillogramPanel.Controls.Add(this.PositionScrollBar2);
            this.MergedOscillogramPanel.Controls.Add(this.label8);
            this.MergedOscillogramPanel.Controls.Add(this.PositionScrollBar1);
            this.MergedOscillogramPanel.Controls.Add(this.OriginNameLabel8);
            this.MergedOscillogramPanel.Controls.Add(this.OriginNameLabel7);
            this.MergedOscillogramPanel.Controls.Add(this.OriginNameLabel6);
            this.MergedOscillogramPanel.Controls.Add(this.OriginNameLabel5);
            this.MergedOscillogramPanel.Controls.Add(this.OriginNameLabel4);
            this.MergedOscillogramPanel.Controls.Add(this.OriginNameLabel3);
            this.MergedOscillogramPanel.Controls.Add(this.OriginNameLabel2);
            this.MergedOscillogramPanel.Controls.Add(this.OriginNameLabel1);
            resources.ApplyResources(this.MergedOscillogramPanel, "MergedOscillogramPanel");
            this.MergedOscillogramPanel.Name = "MergedOscillogramPanel";

            // PositionTextBox8
            resources.ApplyResources(this.PositionTextBox8, "PositionTextBox8");
            this.PositionTextBox8.Name = "PositionTextBox8";
            this.PositionTextBox8.TextChanged += this.PositionTextBox1_TextChanged;
            this.PositionTextBox8.KeyDown += this.PositionTextBox1_KeyDown;
            this.PositionTextBox8.Leave += this.PositionTextBox8_Leave;
            this.PositionTextBox8.Validating += this.PositionTextBox1_Validating;

            // unitLabel8
            resources.ApplyResources(this.unitLabel8, "unitLabel8");
            this.unitLabel8.AutoEllipsis = true;
            this.unitLabel8.Name = "unitLabel8";

            // PositionTextBox7
            resources.ApplyResources(this.PositionTextBox7, "PositionTextBox7");
            this.PositionTextBox7.Name = "PositionTextBox7";
            this.PositionTextBox7.TextChanged += this.PositionTextBox1_TextChanged;
            this.PositionTextBox7.KeyDown += this.PositionTextBox1_KeyDown;
            this.PositionTextBox7.Leave += this.PositionTextBox8_Leave;
            this.PositionTextBox7.Validating += this.PositionTextBox1_Validating;

            // unitLabel7
            resources.ApplyResources(this.unitLabel7, "unitLabel7");
            this.unitLabel7.AutoEllipsis = true;
            this.unitLabel7.Name = "unitLabel7";

            // PositionTextBox6
            resources.ApplyResources(this.PositionTextBox6, "PositionTextBox6");
            this.PositionTextBox6.Name = "PositionTextBox6";
            this.PositionTextBox6.TextChanged += this.PositionTextBox1_TextChanged;
            this.PositionTextBox6.KeyDown += this.PositionTextBox1_KeyDown;
            this.PositionTextBox6.Leave += this.PositionTextBox8_Leave;
            this.PositionTextBox6.Validating += this.PositionTextBox1_Validating;

            // unitLabel6
            resources.ApplyResources(this.unitLabel6, "unitLabel6");
            this.unitLabel6.AutoEllipsis = true;
            this.unitLabel6.Name = "unitLabel6";

            // PositionTextBox5
            resources.ApplyResources(this.PositionTextBox5, "PositionTextBox5");
            this.PositionTextBox5.Name = "PositionTextBox5";
            this.PositionTextBox5.TextChanged += this.PositionTextBox1_TextChanged;
            this.PositionTextBox5.KeyDown += this.PositionTextBox1_KeyDown;
            this.PositionTextBox5.Leave += this.PositionTextBox8_Leave;
            this.PositionTextBox5.Validating += this.PositionTextBox1_Validating;

            // unitLabel5
            resources.ApplyResources(this.unitLabel5, "unitLabel5");
            this.unitLabel5.AutoEllipsis = true;
            this.unitLabel5.Name = "unitLabel5";

            // PositionTextBox4
            resources.ApplyResources(this.PositionTextBox4, "PositionTextBox4");
            this.PositionTextBox4.Name = "PositionTextBox4";
            this.PositionTextBox4.TextChanged += this.PositionTextBox1_TextChanged;
            this.PositionTextBox4.KeyDown += this.PositionTextBox1_KeyDown;
            this.PositionTextBox4.Leave += this.PositionTextBox8_Leave;
            this.PositionTextBox4.Validating += this.PositionTextBox1_Validating;

            // unitLabel4
            resources.ApplyResources(this.unitLabel4, "unitLabel4");
            this.unitLabel4.AutoEllipsis = true;
            this.unitLabel4.Name = "unitLabel4";

            // PositionTextBox3
            resources.ApplyResources(this.PositionTextBox3, "PositionTextBox3");
            this.PositionTextBox3.Name = "PositionTextBox3";
            this.PositionTextBox3.TextChanged += this.PositionTextBox1_TextChanged;
            this.PositionTextBox3.KeyDown += this.PositionTextBox1_KeyDown;
            this.PositionTextBox3.Leave += this.PositionTextBox8_Leave;
            this.PositionTextBox3.Validating += this.PositionTextBox1_Validating;

            // unitLabel3
            resources.ApplyResources(this.unitLabel3, "unitLabel3");
            this.unitLabel3.AutoEllipsis = true;
            this.unitLabel3.Name = "unitLabel3";

            // PositionTextBox2
            resources.ApplyResources(this.PositionTextBox2, "PositionTextBox2");
            this.PositionTextBox2.Name = "PositionTextBox2";
            this.PositionTextBox2.TextChanged += this.PositionTextBox1_TextChanged;
            this.PositionTextBox2.KeyDown += this.PositionTextBox1_KeyDown;
            this.PositionTextBox2.Leave += this.PositionTextBox8_Leave;
            this.PositionTextBox2.Validating += this.PositionTextBox1_Validating;

            // unitLabel2
            resources.ApplyResources(this.unitLabel2, "unitLabel2");
            this.unitLabel2.AutoEllipsis = true;
            this.unitLabel2.Name = "unitLabel2";

            // PositionTextBox1
            resources.ApplyResources(this.PositionTextBox1, "PositionTextBox1");
            this.PositionTextBox1.Name = "PositionTextBox1";
            this.PositionTextBox1.TextChanged += this.PositionTextBox1_TextChanged;
            this.PositionTextBox1.KeyDown += this.PositionTextBox1_KeyDown;
            this.PositionTextBox1.Leave += this.PositionTextBox8_Leave;
            this.PositionTextBox1.Validating += this.PositionTextBox1_Validating;

            // unitLabel1
            resources.ApplyResources(this.unitLabel1, "unitLabel1");
            this.unitLabel1.AutoEllipsis = true;
            this.unitLabel1.Name = "unitLabel1";

            // PositionScrollBar8
            resources.ApplyResources(this.PositionScrollBar8, "PositionScrollBar8");
            this.PositionScrollBar8.Name = "PositionScrollBar8";
            this.PositionScrollBar8.Value = 50;
            this.PositionScrollBar8.Scroll += this.PositionScrollBar1_Scroll;

            // PositionScrollBar7
            resources.ApplyResources(this.PositionScrollBar7, "PositionScrollBar7");
            this.PositionScrollBar7.Name = "PositionScrollBar7";
            this.PositionScrollBar7.Value = 50;
            this.PositionScrollBar7.Scroll += this.PositionScrollBar1_Scroll;

            // PositionScrollBar6
            resources.ApplyResources(this.PositionScrollBar6, "PositionScrollBar6");
            this.PositionScrollBar6.Name = "PositionScrollBar6";
            this.PositionScrollBar6.Value = 50;
            this.PositionScrollBar6.Scroll += this.PositionScrollBar1_Scroll;

            // PositionScrollBar5
            resources.ApplyResources(this.PositionScrollBar5, "PositionScrollBar5");
            this.PositionScrollBar5.Name = "PositionScrollBar5";
            this.PositionScrollBar5.Value = 50;
            this.PositionScrollBar5.Scroll += this.PositionScrollBar1_Scroll;

            // PositionScrollBar4
            resources.ApplyResources(this.PositionScrollBar4, "PositionScrollBar4");
            this.PositionScrollBar4.Name = "PositionScrollBar4";
            this.PositionScrollBar4.Value = 50;
            this.PositionScrollBar4.Scroll += this.PositionScrollBar1_Scroll;

            // PositionScrollBar3
            resources.ApplyResources(this.PositionScrollBar3, "PositionScrollBar3");
            this.PositionScrollBar3.Name = "PositionScrollBar3";
            this.PositionScrollBar3.Value = 50;
            this.PositionScrollBar3.Scroll += this.PositionScrollBar1_Scroll;

            // PositionScrollBar2
            resources.ApplyResources(this.PositionScrollBar2, "PositionScrollBar2");
            this.PositionScrollBar2.Name = "PositionScrollBar2";
            this.PositionScrollBar2.Value = 50;
            this.PositionScrollBar2.Scroll += this.PositionScrollBar1_Scroll;

            // label8
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";

            // PositionScrollBar1
            resources.ApplyResources(this.PositionScrollBar1, "PositionScrollBar1");
            this.PositionScrollBar1.Name = "PositionScrollBar1";
            this.PositionScrollBar1.Value = 50;
            this.PositionScrollBar1.Scroll += this.PositionScrollBar1_Scroll;

            // OriginNameLabel8
            this.OriginNameLabel8.AutoEllipsis = true;
            resources.ApplyResources(this.OriginNameLabel8, "OriginNameLabel8");
            this.OriginNameLabel8.Name = "OriginNameLabel8";

            // OriginNameLabel7
            this.OriginNameLabel7.AutoEllipsis = true;
            resources.ApplyResources(this.OriginNameLabel7, "OriginNameLabel7");
            this.OriginNameLabel7.Name = "OriginNameLabel7";

            // OriginNameLabel6
            this.OriginNameLabel6.AutoEllipsis = true;
            resources.ApplyResources(this.OriginNameLabel6, "OriginNameLabel6");
            this.OriginNameLabel6.Name = "OriginNameLabel6";

            // OriginNameLabel5
            this.OriginNameLabel5.AutoEllipsis = true;
            resources.ApplyResources(this.OriginNameLabel5, "OriginNameLabel5");
            this.OriginNameLabel5.Name = "OriginNameLabel5";

            // OriginNameLabel4
            this.OriginNameLabel4.AutoEllipsis = true;
            resources.ApplyResources(this.OriginNameLabel4, "OriginNameLabel4");
            this.OriginNameLabel4.Name = "OriginNameLabel4";

            // OriginNameLabel3
            this.OriginNameLabel3.AutoEllipsis = true;
            resources.ApplyResources(this.OriginNameLabel3, "OriginNameLabel3");
            this.OriginNameLabel3.Name = "OriginNameLabel3";

            // OriginNameLabel2
            this.OriginNameLabel2.AutoEllipsis = true;
            resources.ApplyResources(this.OriginNameLabel2, "OriginNameLabel2");
            this.OriginNameLabel2.Name = "OriginNameLabel2";

            // OriginNameLabel1
            this.OriginNameLabel1.AutoEllipsis = true;
            resources.ApplyResources(this.OriginNameLabel1, "OriginNameLabel1");
            this.OriginNameLabel1.Name = "OriginNameLabel1";

            // SettingsPanel
            resources.ApplyResources(this.SettingsPanel, "SettingsPanel");
            this.SettingsPanel.BackColor = SystemColors.ButtonFace;
            this.SettingsPanel.Controls.Add(this.CommentsTextBox);
            this.SettingsPanel.Controls.Add(this.panel2);
            this.SettingsPanel.Controls.Add(this.panel1);
            this.SettingsPanel.Controls.Add(this.label13);
            this.SettingsPanel.Controls.Add(this.ToolBarPanel);
            this.SettingsPanel.Controls.Add(this.SettingsHistoryPanel);
            this.SettingsPanel.Name = "SettingsPanel";

            // panel2
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";

            // panel1
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.label_daignosticValues);
            this.panel1.Name = "panel1";

            // label_daignosticValues
            resources.ApplyResources(this.label_daignosticValues, "label_daignosticValues");
            this.label_daignosticValues.Name = "label_daignosticValues";

            // label13
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";

            // ToolBarPanel
            resources.ApplyResources(this.ToolBarPanel, "ToolBarPanel");
            this.ToolBarPanel.Name = "ToolBarPanel";

            // SettingsHistoryPanel
            this.SettingsHistoryPanel.Controls.Add(this.SettingsTabControl);
            resources.ApplyResources(this.SettingsHistoryPanel, "SettingsHistoryPanel");
            this.SettingsHistoryPanel.Name = "SettingsHistoryPanel";

            // SettingsTabControl
            this.SettingsTabControl.Controls.Add(this.NextSettingsTabPage);
            this.SettingsTabControl.Controls.Add(this.ActualSettingsTabPage);
            resources.ApplyResources(this.SettingsTabControl, "SettingsTabControl");
            this.SettingsTabControl.Name = "SettingsTabControl";
            this.SettingsTabControl.SelectedIndex = 0;

            // NextSettingsTabPage
            this.NextSettingsTabPage.Controls.Add(this.NextSettingsPanel);
            resources.ApplyResources(this.NextSettingsTabPage, "NextSettingsTabPage");
            this.NextSettingsTabPage.Name = "NextSettingsTabPage";
            this.NextSettingsTabPage.UseVisualStyleBackColor = true;

            // NextSettingsPanel
            this.NextSettingsPanel.BackColor = SystemColors.Control;
            this.NextSettingsPanel.Controls.Add(this.pictureBox_Info);
            this.NextSettingsPanel.Controls.Add(this.ScalingButton);
            this.NextSettingsPanel.Controls.Add(this.SampleRateSelectionButton);
            this.NextSettingsPanel.Controls.Add(this.SampleRateTextBox);
            this.NextSettingsPanel.Controls.Add(this.ImportButton);
            this.NextSettingsPanel.Controls.Add(this.label17);
            this.NextSettingsPanel.Controls.Add(this.label19);
            this.NextSettingsPanel.Controls.Add(this.TriggerLabel);
            this.NextSettingsPanel.Controls.Add(this.TriggerSelectionButton);
            this.NextSettingsPanel.Controls.Add(this.TriggerValueTextBox);
            this.NextSettingsPanel.Controls.Add(this.TriggerEdgeComboBox);
            this.NextSettingsPanel.Controls.Add(this.DelayTextBox);
            this.NextSettingsPanel.Controls.Add(this.TimeBaseComboBox);
            this.NextSettingsPanel.Controls.Add(this.label31);
            this.NextSettingsPanel.Controls.Add(this.label29);
            this.NextSettingsPanel.Controls.Add(this.label25);
            this.NextSettingsPanel.Controls.Add(this.label27);
            this.NextSettingsPanel.Controls.Add(this.TriggerValueLabel);
            this.NextSettingsPanel.Controls.Add(this.label34);
            resources.ApplyResources(this.NextSettingsPanel, "NextSettingsPanel");
            this.NextSettingsPanel.Name = "NextSettingsPanel";

            // pictureBox_Info
            resources.ApplyResources(this.pictureBox_Info, "pictureBox_Info");
            this.pictureBox_Info.Image = ViewResources.ic_info_16x16;
            this.pictureBox_Info.Name = "pictureBox_Info";
            this.pictureBox_Info.TabStop = false;

            // ScalingButton
            resources.ApplyResources(this.ScalingButton, "ScalingButton");
            this.ScalingButton.Name = "ScalingButton";
            this.toolTip.SetToolTip(this.ScalingButton, resources.GetString("ScalingButton.ToolTip"));
            this.ScalingButton.UseVisualStyleBackColor = true;
            this.ScalingButton.Click += this.ScalingButton_Click;

            // SampleRateSelectionButton
            resources.ApplyResources(this.SampleRateSelectionButton, "SampleRateSelectionButton");
            this.SampleRateSelectionButton.Name = "SampleRateSelectionButton";
            this.toolTip.SetToolTip(this.SampleRateSelectionButton, resources.GetString("SampleRateSelectionButton.ToolTip"));
            this.SampleRateSelectionButton.UseVisualStyleBackColor = true;
            this.SampleRateSelectionButton.Click += this.SampleRateSelectionButton_Click;

            // SampleRateTextBox
            resources.ApplyResources(this.SampleRateTextBox, "SampleRateTextBox");
            this.SampleRateTextBox.Name = "SampleRateTextBox";
            this.SampleRateTextBox.KeyDown += this.SampleRateTextBox_KeyDown;
            this.SampleRateTextBox.Leave += this.SampleRateTextBox_Leave;
            this.SampleRateTextBox.Validating += this.SampleRateTextBox_Validating;

            // ImportButton
            this.ImportButton.Image = ViewResources.import_16x16;
            resources.ApplyResources(this.ImportButton, "ImportButton");
            this.ImportButton.Name = "ImportButton";
            this.toolTip.SetToolTip(this.ImportButton, resources.GetString("ImportButton.ToolTip"));
            this.ImportButton.UseVisualStyleBackColor = true;
            this.ImportButton.Click += this.ImportButton_Click;

            // label17
            resources.ApplyResources(this.label17, "label17");
            this.label17.ForeColor = SystemColors.ControlText;
            this.label17.Name = "label17";

            // label19
            resources.ApplyResources(this.label19, "label19");
            this.label19.ForeColor = SystemColors.ControlText;
            this.label19.Name = "label19";

            // TriggerLabel
            resources.ApplyResources(this.TriggerLabel, "TriggerLabel");
            this.TriggerLabel.AutoEllipsis = true;
            this.TriggerLabel.BackColor = SystemColors.Window;
            this.TriggerLabel.BorderStyle = BorderStyle.Fixed3D;
            this.TriggerLabel.Name = "TriggerLabel";
            this.TriggerLabel.EnabledChanged += this.TriggerLabel_EnabledChanged;
            this.TriggerLabel.TextChanged += this.TriggerLabel_TextChanged;

            // label31
            resources.ApplyResources(this.label31, "label31");
            this.label31.ForeColor = SystemColors.ControlText;
            this.label31.Name = "label31";

            // label29
            resources.ApplyResources(this.label29, "label29");
            this.label29.ForeColor = SystemColors.ControlText;
            this.label29.Name = "label29";

            // label25
            resources.ApplyResources(this.label25, "label25");
            this.label25.ForeColor = SystemColors.ControlText;
            this.label25.Name = "label25";

            // label27
            resources.ApplyResources(this.label27, "label27");
            this.label27.ForeColor = SystemColors.ControlText;
            this.label27.Name = "label27";

            // TriggerValueLabel
            resources.ApplyResources(this.TriggerValueLabel, "TriggerValueLabel");
            this.TriggerValueLabel.ForeColor = SystemColors.ControlText;
            this.TriggerValueLabel.Name = "TriggerValueLabel";

            // label34
            resources.ApplyResources(this.label34, "label34");
            this.label34.ForeColor = SystemColors.ControlText;
            this.label34.Name = "label34";

            // ActualSettingsTabPage
            this.ActualSettingsTabPage.Controls.Add(this.UsedSetupPanel);
            resources.ApplyResources(this.ActualSettingsTabPage, "ActualSettingsTabPage");
            this.ActualSettingsTabPage.Name = "ActualSettingsTabPage";
            this.ActualSettingsTabPage.UseVisualStyleBackColor = true;

            // UsedSetupPanel
            this.UsedSetupPanel.BackColor = SystemColors.Control;
            this.UsedSetupPanel.Controls.Add(this.label16);
            this.UsedSetupPanel.Controls.Add(this.label15);
            this.UsedSetupPanel.Controls.Add(this.LastRecordingTimeLabel);
            this.UsedSetupPanel.Controls.Add(this.label11);
            this.UsedSetupPanel.Controls.Add(this.LastTimebaseLabel);
            this.UsedSetupPanel.Controls.Add(this.LastTriggerSignalSourceLabel);
            this.UsedSetupPanel.Controls.Add(this.label20);
            this.UsedSetupPanel.Controls.Add(this.LastSampleRateLabel);
            this.UsedSetupPanel.Controls.Add(this.label18);
            this.UsedSetupPanel.Controls.Add(this.LastTriggerDelayLabel);
            this.UsedSetupPanel.Controls.Add(this.label14);
            this.UsedSetupPanel.Controls.Add(this.LastTriggerEdgeLabel);
            this.UsedSetupPanel.Controls.Add(this.label12);
            this.UsedSetupPanel.Controls.Add(this.LastTriggerValueLabel);
            this.UsedSetupPanel.Controls.Add(this.LastTriggerValueHeadlineLabel);
            this.UsedSetupPanel.Controls.Add(this.label7);
            resources.ApplyResources(this.UsedSetupPanel, "UsedSetupPanel");
            this.UsedSetupPanel.Name = "UsedSetupPanel";

            // label16
            resources.ApplyResources(this.label16, "label16");
            this.label16.ForeColor = SystemColors.ControlText;
            this.label16.Name = "label16";

            // label15
            resources.ApplyResources(this.label15, "label15");
            this.label15.ForeColor = SystemColors.ControlText;
            this.label15.Name = "label15";

            // LastRecordingTimeLabel
            resources.ApplyResources(this.LastRecordingTimeLabel, "LastRecordingTimeLabel");
            this.LastRecordingTimeLabel.Name = "LastRecordingTimeLabel";

            // label11
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = SystemColors.ControlText;
            this.label11.Name = "label11";

            // LastTimebaseLabel
            resources.ApplyResources(this.LastTimebaseLabel, "LastTimebaseLabel");
            this.LastTimebaseLabel.BorderStyle = BorderStyle.Fixed3D;
            this.LastTimebaseLabel.Name = "LastTimebaseLabel";

            // LastTriggerSignalSourceLabel
            resources.ApplyResources(this.LastTriggerSignalSourceLabel, "LastTriggerSignalSourceLabel");
            this.LastTriggerSignalSourceLabel.AutoEllipsis = true;
            this.LastTriggerSignalSourceLabel.BorderStyle = BorderStyle.Fixed3D;
            this.LastTriggerSignalSourceLabel.Name = "LastTriggerSignalSourceLabel";
            this.LastTriggerSignalSourceLabel.TextChanged += this.LastTriggerSignalSourceLabel_TextChanged;

            // label20
            resources.ApplyResources(this.label20, "label20");
            this.label20.ForeColor = SystemColors.ControlText;
            this.label20.Name = "label20";

            // LastSampleRateLabel
            this.LastSampleRateLabel.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this.LastSampleRateLabel, "LastSampleRateLabel");
            this.LastSampleRateLabel.Name = "LastSampleRateLabel";

            // label18
            resources.ApplyResources(this.label18, "label18");
            this.label18.ForeColor = SystemColors.ControlText;
            this.label18.Name = "label18";

            // LastTriggerDelayLabel
            resources.ApplyResources(this.LastTriggerDelayLabel, "LastTriggerDelayLabel");
            this.LastTriggerDelayLabel.BorderStyle = BorderStyle.Fixed3D;
            this.LastTriggerDelayLabel.Name = "LastTriggerDelayLabel";

            // label14
            resources.ApplyResources(this.label14, "label14");
            this.label14.ForeColor = SystemColors.ControlText;
            this.label14.Name = "label14";

            // LastTriggerEdgeLabel
            this.LastTriggerEdgeLabel.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this.LastTriggerEdgeLabel, "LastTriggerEdgeLabel");
            this.LastTriggerEdgeLabel.Name = "LastTriggerEdgeLabel";

            // label12
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = SystemColors.ControlText;
            this.label12.Name = "label12";

            // LastTriggerValueLabel
            resources.ApplyResources(this.LastTriggerValueLabel, "LastTriggerValueLabel");
            this.LastTriggerValueLabel.BorderStyle = BorderStyle.Fixed3D;
            this.LastTriggerValueLabel.Name = "LastTriggerValueLabel";

            // LastTriggerValueHeadlineLabel
            resources.ApplyResources(this.LastTriggerValueHeadlineLabel, "LastTriggerValueHeadlineLabel");
            this.LastTriggerValueHeadlineLabel.ForeColor = SystemColors.ControlText;
            this.LastTriggerValueHeadlineLabel.Name = "LastTriggerValueHeadlineLabel";

            // label7
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = SystemColors.ControlText;
            this.label7.Name = "label7";

            // SettingsView
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.SettingsPanel);
            this.Controls.Add(this.MergedOscillogramPanel);
            this.Name = "SettingsView";
            this.MergedOscillogramPanel.ResumeLayout(false);
            this.MergedOscillogramPanel.PerformLayout();
            this.SettingsPanel.ResumeLayout(false);
            this.SettingsPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.SettingsHistoryPanel.ResumeLayout(false);
            this.SettingsTabControl.ResumeLayout(false);
            this.NextSettingsTabPage.ResumeLayout(false);
            this.NextSettingsPanel.ResumeLayout(false);
            this.NextSettingsPanel.PerformLayout();
            ((ISupportInitialize)this.pictureBox_Info).EndInit();
            this.ActualSettingsTabPage.ResumeLayout(false);
            this.UsedSetupPanel.ResumeLayout(false);
            this.UsedSetupPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
