/*
 * Drives the oscilloscope toolbar: buttons, drop-down menu items and a time-base combo box whose
 * Tag strings act as command names. Clicks go to the toolbar presenter by name, and the presenter
 * or device state turns commands on and off through SetCommandEnabled and SetCommandChecked. A
 * command name not found here is forwarded to an optional separated toolbar view. The view follows
 * the oscillogram list and the currently selected oscillogram through their events, rebuilding the
 * time-base list when they change. CleanUp or Dispose must run so those event subscriptions are
 * released.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Common;



namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
	public sealed class ToolBarView : UserControl, IToolBarView
	{
		/// <summary>
		/// List whose add, remove and select events, and whose online oscillogram's
		/// PropertyChanged, this view subscribes to while it is assigned.
		/// </summary>
		private IOscillogramList _oscillograms;

		/// <summary>
		/// Set only through Presenter, which guarantees it is an IToolBarPresenter or null.
		/// </summary>
		private IToolBarPresenter _presenter;

		/// <summary>
		/// Oscillogram taken from the last selection event; its PropertyChanged and
		/// ChannelSignalSourceChanged handlers stay attached until it is replaced or detached.
		/// </summary>
		private IOscillogram _selectedOscillogram;

		/// <summary>
		/// Last state pushed in through OscilloscopeState; RefreshView uses it to decide whether
		/// the device is recording.
		/// </summary>
		private OscilloscopeStates _oscilloscopeState;

		/// <summary>
		/// Optional second toolbar that receives any command name GetItem or GetButton cannot
		/// resolve here; null until AssignSeparatedToolBarView.
		/// </summary>
		private ISeparatedToolBarView _separatedToolBarView;

		private IContainer components;
		private ToolStrip osciToolBar;
		private ToolStripButton tsLoad;
		private ToolStripButton tsSave;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripDropDownButton tsCopy;
		private ToolStripMenuItem tsmiCopyAsText;
		private ToolStripMenuItem tsmiCopyAsImage;
		private ToolStripMenuItem tsmiCopyAsCSV;
		private ToolStripButton tsZoom;
		private ToolStripButton tsShowCursor;
		private ToolStripButton tsLoadOscillogram;
		private ToolStripDropDownButton tsCenterCursor;
		private ToolStripMenuItem miCenterCursor1;
		private ToolStripMenuItem miCenterCursor2;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripButton tsToolSettings;
		private ToolStripSplitButton tsAutoscale;
		private ToolStripMenuItem setAllToZeroLevelToolStripMenuItem;
		private ToolStripMenuItem copyAsRawToolStripMenuItem;
		private ToolStripLabel TimeBaseLabel;
		private ToolStripComboBox TimeBaseComboBox;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripLabel toolStripLabel1;
		private ToolStripComboBox StageSelectorComboBox;
		private ToolStripButton tsPrint;
		private ToolStripSeparator safetyValidationToolStripSeparator;
		private ToolStripButton startValidationToolStripButton;
		/// <summary>
		/// Designer colours are replaced in the constructor with pure green and pure red.
		/// </summary>
		private ColouredToolStripButton safetyTestPassedToolStripButton;
		private ColouredToolStripButton safetyTestFailedToolStripButton;

		#region Constructor

		public ToolBarView(IToolBase toolBase)
		{
			ToolBase = toolBase ?? throw new ArgumentNullException(nameof(toolBase));

			InitializeComponent();
			safetyTestPassedToolStripButton.BackColorWhenEnabled = Color.FromArgb(255, 0, 255, 0);
			safetyTestFailedToolStripButton.BackColorWhenEnabled = Color.FromArgb(255, 255, 0, 0);

			Oscillograms = toolBase.Oscillograms;

			StageSelectorComboBox.Visible = toolStripSeparator2.Visible = false;

			// Order matters: designer 32x32 images are first replaced by any non-null resource
			// image, and then, when small icons are preferred, all ten are overwritten with 16x16
			// images, discarding the resource images.
			IFrameEnvironmentAdapter frameEnvironmentAdapter = ToolBase.FrameAdapterFactory
				.CreateFrameEnvironmentAdapter();

			IResourceProvider resources = frameEnvironmentAdapter.ResourceProvider;

			if (resources != null)
			{
				tsLoad.Image = resources.FileOpenImage ?? tsLoad.Image;
				tsLoadOscillogram.Image = resources.LoadOscilloscopeImage ?? tsLoadOscillogram.Image;
				tsSave.Image = resources.SaveImage ?? tsSave.Image;
				tsCopy.Image = resources.CopyImage ?? tsCopy.Image;
				tsPrint.Image = resources.PrintImage ?? tsPrint.Image;
				tsShowCursor.Image = resources.ShowCursorImage ?? tsShowCursor.Image;
				tsCenterCursor.Image = resources.CenterCursorImage ?? tsCenterCursor.Image;
				tsAutoscale.Image = resources.AutoScaleImage ?? tsAutoscale.Image;
				tsZoom.Image = resources.ZoomImage ?? tsZoom.Image;
				tsToolSettings.Image = resources.SettingsImage ?? tsToolSettings.Image;
			}

			if (!frameEnvironmentAdapter.IsLargeIconSetPreferred)
			{
				tsLoad.Image = ViewResources.open_16x16;
				tsLoadOscillogram.Image = ViewResources.upload_oscillogram_from_device_16x16;
				tsSave.Image = ViewResources.save_16x16;
				tsCopy.Image = ViewResources.copy_16x16;
				tsPrint.Image = ViewResources.print_16x16;
				tsShowCursor.Image = ViewResources.rulerImage;
				tsCenterCursor.Image = ViewResources.rulerCenteredImage;
				tsAutoscale.Image = ViewResources.auto_scaling_16x16;
				tsZoom.Image = ViewResources.zoom_16x16;
				tsToolSettings.Image = ViewResources.settings_16x16;
			}

			// The separator and all three safety validation buttons are shown or hidden together,
			// fixed once at construction.
			bool isSafetyValidationSupported = toolBase.DeviceFacade.IsSafetyValidationSupportedByDevice;
			safetyValidationToolStripSeparator.Visible = isSafetyValidationSupported;
			safetyTestPassedToolStripButton.Visible = isSafetyValidationSupported;
			safetyTestFailedToolStripButton.Visible = isSafetyValidationSupported;
			startValidationToolStripButton.Visible = isSafetyValidationSupported;

			// Only reaches a separated toolbar if one exists; none is assigned yet at this point,
			// so the setter stores nothing.
			IsUserHintReactive = true;
		}


		#endregion Constructor

		#region Public Members

		public IToolBase ToolBase { get; private set; }

		public IPresenter Presenter
		{
			get { return _presenter; }
			// The old presenter is cleaned up before the cast, so a wrong-typed or null value
			// still releases the previous one and then throws, leaving _presenter null.
			set
			{
				_presenter?.Cleanup();
				_presenter = value as IToolBarPresenter;
				if (_presenter == null)
					throw new InvalidCastException("Presenter instance is of wrong type.");
				_presenter.Initialize(this);
			}
		}

		public bool IsReadOnly
		{
			get { return !Enabled; }
			set { Enabled = !value; }
		}

		#region IToolBarView implementation

		/// <summary>
		/// Same object as _presenter, cast again; null until a presenter is assigned.
		/// </summary>
		private IToolBarPresenter ToolBarPresenter => Presenter as IToolBarPresenter;

		/// <summary>
		/// Read-only comes from either the device adapter or the frame's view-only mode. Recording
		/// commands are disabled when read-only, when there is no list, or when the selection is
		/// not an online oscillogram. LoadOscillogram is disabled only in the read-only case.
		/// </summary>
		public void RefreshView()
		{
			bool isReadOnly = ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly;
			isReadOnly |= ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;

			if (isReadOnly || Oscillograms == null)
			{
				SetCommandEnabled("StartRecording", false);
				SetCommandEnabled("StartConfiguredRecording", false);
				SetCommandEnabled("StartCharging", false);
				SetCommandEnabled("StopRecording", false);
				SetCommandEnabled("StartSafetyValidation", false);
				if (isReadOnly)
					SetCommandEnabled("LoadOscillogram", false);
			}
			else
			{
				IOnlineOscillogram online = Oscillograms.SelectedOscillogram as IOnlineOscillogram;
				if (online == null)
				{
					SetCommandEnabled("StartRecording", false);
					SetCommandEnabled("StartConfiguredRecording", false);
					SetCommandEnabled("StartCharging", false);
					SetCommandEnabled("StopRecording", false);
					SetCommandEnabled("StartSafetyValidation", false);
				}
				else
				{
					// Recording status is derived from the state set through OscilloscopeState, so
					// that setter calls this method after storing the value.
					bool isRecording = ToolBase.DeviceFacade.CheckIfDeviceIsRecording(OscilloscopeState);
					bool hasChannels = online.Channels.SignalSourcesCount > 0;
					// A null device adapter counts as not supported.
					bool isRecordingSupported =
						ToolBase.DeviceFacade.DeviceAdapter?.HasParameter(ToolBase.ModelFactory
							   .CreateAddress<IIndexAddress>(10529, 1)) ??
						false;
					bool isConnected =
						ToolBase.DeviceFacade.DeviceAdapter.ConnectionState ==
						ConnectionState.Connected;

					SetCommandEnabled("StartRecording", hasChannels && !isRecording);
					SetCommandEnabled("StartConfiguredRecording", hasChannels && !isRecording);
					SetCommandEnabled("StartCharging", hasChannels && !isRecording);
					SetCommandEnabled("StopRecording", isRecording);
					// StartSafetyValidation can only be enabled on this path; the other branches
					// disable it.
					SetCommandEnabled(
						"StartSafetyValidation",
						!ToolBase.IsSafetyCheckRecording && !isReadOnly && !isRecording && isConnected &&
						isRecordingSupported && online != null);

					// The time-base list is only rebuilt on this path; other paths leave its items
					// untouched.
					RefreshTimeBaseComboBox();
				}
			}
		}

		/// <summary>
		/// Builds the time-base choices as the union of every oscillogram's allowed values plus
		/// each one's current TimeBase, without duplicates, sorted ascending and formatted with the
		/// frame's regional culture. The label and combo are disabled when read-only, without a
		/// selection, or when the selected oscillogram has no signal sources.
		/// </summary>
		private void RefreshTimeBaseComboBox()
		{
			TimeBaseComboBox.Items.Clear();
			bool isReadOnly =
				ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly | ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;
			IOscillogram selectedOscillogram = Oscillograms.SelectedOscillogram;

			if (isReadOnly || Oscillograms == null || selectedOscillogram == null)
			{
				TimeBaseComboBox.Enabled = false;
				TimeBaseLabel.Enabled = false;
				return;
			}

			if (selectedOscillogram.Channels.SignalSourcesCount <= 0)
			{
				TimeBaseComboBox.Enabled = false;
				TimeBaseLabel.Enabled = false;
				return;
			}

			TimeBaseComboBox.Enabled = true;
			TimeBaseLabel.Enabled = true;

			// Items are only filled once a selection event has set _selectedOscillogram; before
			// that the combo is enabled but empty.
			if (_selectedOscillogram == null)
				return;


			ComboBoxImageItem<ulong> selectedItem = null;
			List<ulong> allowedTimes = new List<ulong>();
			foreach (IOscillogram osc in ToolBase.Oscillograms.Oscillograms)
			{
				foreach (ulong time in ToolBase.DeviceFacade.CalculateAllowedTimeBaseValues(osc))
				{
					if (!allowedTimes.Contains(time))
					{
						allowedTimes.Add(time);
					}
				}

				if (!allowedTimes.Contains(osc.TimeBase))
				{
					allowedTimes.Add(osc.TimeBase);
				}
			}

			allowedTimes.Sort();
			CultureInfo culture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
			foreach (var allowed in allowedTimes)
			{
				var item = new ComboBoxImageItem<ulong>(allowed, Converter.ToString(culture, allowed, 3));
				TimeBaseComboBox.Items.Add(item);
				if (item.Value == _selectedOscillogram.ViewTimeBase)
				{
					selectedItem = item;
				}
			}

			// Picks the smallest value not below ViewTimeBase. Example: items 1000, 2000, 5000
			// with ViewTimeBase 3000 selects 5000; with 2000 it selects 2000.
			foreach (object item in TimeBaseComboBox.Items)
			{
				if (item is ComboBoxImageItem<ulong> comboItem && comboItem.Value >= _selectedOscillogram.ViewTimeBase)
				{
					selectedItem = comboItem;
					break;
				}
			}

			// When ViewTimeBase exceeds every item, for example 6000 against a largest item of
			// 5000, the largest item is selected.
			if (selectedItem == null && TimeBaseComboBox.Items.Count > 0)
			{
				selectedItem = TimeBaseComboBox.Items[TimeBaseComboBox.Items.Count - 1] as ComboBoxImageItem<ulong>;
			}

			// Setting SelectedItem raises SelectedIndexChanged, which writes the chosen value back
			// to ViewTimeBase, so 3000 in the example becomes 5000.
			TimeBaseComboBox.SelectedItem = selectedItem;
		}

		public IOscillogramList Oscillograms
		{
			get { return _oscillograms; }
			set
			{
				// Handlers leave the old list before the new one is stored, so events from a
				// replaced list no longer reach this view.
				UnregisterEvents();

				_oscillograms = value;

				RegisterEvents();
			}
		}

		/// <summary>
		/// Matches Tag against name, first on top-level items, then one level into drop-down menus,
		/// including the split button's menu. A missing StartRecording falls back to
		/// StartChargingAndRecording; that retry cannot loop because the second name has no
		/// fallback. name must not be null, since Equals is called on it.
		/// </summary>
		private ToolStripItem GetItem(string name)
		{
			foreach (var obj in osciToolBar.Items)
			{
				var item = obj as ToolStripItem;
				if (item != null)
				{
					if (name.Equals(item.Tag))
						return item;
					var tsddb = obj as ToolStripDropDownButton;
					if (tsddb != null)
					{
						foreach (var obj2 in tsddb.DropDownItems)
						{
							var menuItem = obj2 as ToolStripMenuItem;
							if (menuItem != null && name.Equals(menuItem.Tag))
								return menuItem;
						}
					}
				}
			}

			if (name == "StartRecording")
				return GetItem("StartChargingAndRecording");

			return null;
		}

		/// <summary>
		/// Searches only top-level ToolStripButton items, so checked state is never read from menu
		/// entries.
		/// </summary>
		private ToolStripButton GetButton(string name)
		{
			foreach (var obj in osciToolBar.Items)
			{
				var item = obj as ToolStripButton;
				if (item != null && name.Equals(item.Tag))
					return item;
			}

			return null;
		}

		/// <summary>
		/// A name found neither here nor in a separated toolbar is ignored without error.
		/// </summary>
		public void SetCommandEnabled(string name, bool enabled)
		{
			ToolStripItem item = GetItem(name);
			if (item != null)
				item.Enabled = enabled;
			else
				_separatedToolBarView?.SetCommandEnabled(name, enabled);
		}

		/// <summary>
		/// Returns false when the name is unknown here and no separated toolbar is assigned.
		/// </summary>
		public bool GetCommandEnabled(string name)
		{
			ToolStripItem item = GetItem(name);
			if (item != null)
				return item.Enabled;
			return _separatedToolBarView != null && _separatedToolBarView.GetCommandEnabled(name);
		}

		public void SetCommandChecked(string name, bool isChecked)
		{
			ToolStripButton item = GetButton(name);
			if (item != null)
				item.Checked = isChecked;
			else
				_separatedToolBarView?.SetCommandChecked(name, isChecked);
		}

		public bool GetCommandChecked(string name)
		{
			ToolStripButton item = GetButton(name);
			if (item != null)
				return item.Checked;
			return _separatedToolBarView != null && _separatedToolBarView.GetCommandChecked(name);
		}

		public OscilloscopeStates OscilloscopeState
		{
			get { return _oscilloscopeState; }
			set
			{
				_oscilloscopeState = value;
				RefreshView();
			}
		}

		public bool IsUserHintReactive
		{
			get { return _separatedToolBarView != null && _separatedToolBarView.IsUserHintReactive; }
			set
			{
				if (_separatedToolBarView != null)
				{
					_separatedToolBarView.IsUserHintReactive = value;
				}
			}
		}

		/// <summary>
		/// OwnerView is set on the incoming view before it is stored; any previous separated view
		/// is simply replaced.
		/// </summary>
		public void AssignSeparatedToolBarView(ISeparatedToolBarView toolBarView)
		{
			toolBarView.OwnerView = this;
			_separatedToolBarView = toolBarView;
		}

		public void RemoveSeparatedToolBarView(ISeparatedToolBarView toolBarView)
		{
			toolBarView.CleanUp();
			_separatedToolBarView = null;
		}

		#endregion IToolBarView implementation


		#endregion Public Members

		#region Private Members

		private void UnregisterEvents()
		{
			if (_oscillograms == null)
				return;

			_oscillograms.OscillogramAdded -= Oscillograms_OscillogramAdded;
			_oscillograms.OscillogramRemoved -= Oscillograms_OscillogramRemoved;
			_oscillograms.OscillogramSelected -= Oscillograms_OscillogramSelected;

			// Only the online oscillogram found at registration time is followed, so one added
			// later does not trigger the settings hint until the list is reassigned.
			IOnlineOscillogram onlineOscillogram = _oscillograms.Find<IOnlineOscillogram>();
			if (onlineOscillogram != null)
			{
				onlineOscillogram.PropertyChanged -= onlineOscillogram_PropertyChanged;
			}
		}

		private void RegisterEvents()
		{
			if (_oscillograms == null)
				return;

			_oscillograms.OscillogramAdded += Oscillograms_OscillogramAdded;
			_oscillograms.OscillogramRemoved += Oscillograms_OscillogramRemoved;
			_oscillograms.OscillogramSelected += Oscillograms_OscillogramSelected;

			IOnlineOscillogram onlineOscillogram = _oscillograms.Find<IOnlineOscillogram>();
			if (onlineOscillogram != null)
			{
				onlineOscillogram.PropertyChanged += onlineOscillogram_PropertyChanged;
			}
		}

		/// <summary>
		/// Forwarded to the separated toolbar; false and a dropped set when none is assigned.
		/// </summary>
		public bool SettingsChangedHintActive
		{
			get
			{
				return _separatedToolBarView != null && _separatedToolBarView.SettingsChangedHintActive;
			}
			set
			{
				if (_separatedToolBarView != null)
				   _separatedToolBarView.SettingsChangedHintActive = value;
			}
		}

		/// <summary>
		/// Any property whose name starts with Trigger sets the hint, as do Channels, SampleRate,
		/// Delay and TimeBase; other names leave it unchanged, and nothing here clears it.
		/// </summary>
		private void onlineOscillogram_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.StartsWith("Trigger"))
			{
				SettingsChangedHintActive = true;
			}
			switch (e.PropertyName)
			{
				case "Channels":
				case "SampleRate":
				case "Delay":
				case "Trigger":
				case "TimeBase":
					SettingsChangedHintActive = true;
					break;
			}
		}

		/// <summary>
		/// Keeps the ShowCursor check state and the time-base selection in step with changes made
		/// outside the toolbar.
		/// </summary>
		private void SelectedOscillogram_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "IsCursorVisible":
					SetCommandChecked("ShowCursor", _selectedOscillogram.IsCursorVisible);
					break;
				case "ViewTimeBase":
					RefreshTimeBaseComboBox();
					break;
			}
		}

		private void Oscillograms_OscillogramRemoved(object sender, OscillogramEventArgs args)
		{
			RefreshTimeBaseComboBox();
		}

		private void Oscillograms_OscillogramAdded(object sender, OscillogramEventArgs args)
		{
			RefreshTimeBaseComboBox();
		}

		/// <summary>
		/// Ignored when the list reports no selection. Otherwise handlers move from the previous
		/// oscillogram to args.Oscillogram before the rebuild, so only one oscillogram ever feeds
		/// this view.
		/// </summary>
		private void Oscillograms_OscillogramSelected(object sender, OscillogramEventArgs args)
		{
			if (_oscillograms.SelectedOscillogram == null)
				return;

			StageSelectorComboBox.Visible = toolStripSeparator2.Visible = false;

			if (_selectedOscillogram != null)
			{
				_selectedOscillogram.PropertyChanged -= SelectedOscillogram_PropertyChanged;
				_selectedOscillogram.Channels.ChannelSignalSourceChanged -= Channels_ChannelSignalSourceChanged;
			}
			_selectedOscillogram = args.Oscillogram;
			if (_selectedOscillogram != null)
			{
				_selectedOscillogram.PropertyChanged += SelectedOscillogram_PropertyChanged;
				_selectedOscillogram.Channels.ChannelSignalSourceChanged += Channels_ChannelSignalSourceChanged;
			}

			RefreshTimeBaseComboBox();
		}

		private void Channels_ChannelSignalSourceChanged(object sender, ChannelEventArgs e)
		{
			RefreshTimeBaseComboBox();
		}

		/// <summary>
		/// Shared by CleanUp and Dispose so the selected oscillogram no longer holds a reference to
		/// this view.
		/// </summary>
		private void DetachSelectedOscillogram()
		{
			if (_selectedOscillogram != null)
			{
				_selectedOscillogram.PropertyChanged -= SelectedOscillogram_PropertyChanged;
				_selectedOscillogram.Channels.ChannelSignalSourceChanged -= Channels_ChannelSignalSourceChanged;
				_selectedOscillogram = null;
			}
		}

		/// <summary>
		/// Also fires when RefreshTimeBaseComboBox changes the selection, not only on user choice.
		/// </summary>
		private void TimeBaseComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			var comboBox = sender as ToolStripComboBox;
			if (comboBox == null)
				return;

			if (_selectedOscillogram == null || comboBox.SelectedItem == null)
				return;

			_selectedOscillogram.ViewTimeBase = ((ComboBoxImageItem<ulong>)comboBox.SelectedItem).Value;
		}

		/// <summary>
		/// Command name is the sender's string Tag; clicks without a presenter or without a tag are
		/// ignored. Focus moves to this control before the presenter runs. A false result from
		/// CommandClicked shows a warning box.
		/// </summary>
		private void ToolBarButton_Click(object sender, EventArgs e)
		{
			if (ToolBarPresenter == null)
				return;

			string name = (sender as ToolStripItem)?.Tag as string;
			if (string.IsNullOrEmpty(name))
				return;

			Focus();

			if (!ToolBarPresenter.CommandClicked(name))
			{
				MessageBox.Show(ViewResources.InvalidOscilogram, ViewResources.InvalidOsciloscopeHeader,
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		#endregion Private Members

		/// <summary>
		/// Releases the separated toolbar and presenter first, then detaches from the list and
		/// selected oscillogram, and finally drops ToolBase; nothing here may be used afterwards.
		/// </summary>
		public void CleanUp()
		{
			_separatedToolBarView?.CleanUp();
			_separatedToolBarView = null;

			Presenter?.Cleanup();
			_presenter = null;

			UnregisterEvents();
			DetachSelectedOscillogram();
			ToolBase = null;
		}

		#region Component Designer generated code

		/// <summary>
		/// Repeats the event detach from CleanUp, so detaching works whether or not CleanUp ran
		/// first.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			UnregisterEvents();
			DetachSelectedOscillogram();
			ToolBase = null;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Every command item's Tag set here is the name that GetItem, GetButton and
		/// ToolBarButton_Click look up. The split button uses ButtonClick, so only its main part
		/// issues Autoscale while its menu item sends SetAllToZeroLevel. ShowCursor and Zoom toggle
		/// their check state on click before the presenter sees the command.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ToolBarView));
			this.osciToolBar = new ToolStrip();
			this.tsLoad = new ToolStripButton();
			this.tsLoadOscillogram = new ToolStripButton();
			this.tsSave = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.tsCopy = new ToolStripDropDownButton();
			this.tsmiCopyAsText = new ToolStripMenuItem();
			this.tsmiCopyAsImage = new ToolStripMenuItem();
			this.tsmiCopyAsCSV = new ToolStripMenuItem();
			this.copyAsRawToolStripMenuItem = new ToolStripMenuItem();
			this.tsPrint = new ToolStripButton();
			this.toolStripSeparator5 = new ToolStripSeparator();
			this.tsShowCursor = new ToolStripButton();
			this.tsCenterCursor = new ToolStripDropDownButton();
			this.miCenterCursor1 = new ToolStripMenuItem();
			this.miCenterCursor2 = new ToolStripMenuItem();
			this.toolStripSeparator4 = new ToolStripSeparator();
			this.tsAutoscale = new ToolStripSplitButton();
			this.setAllToZeroLevelToolStripMenuItem = new ToolStripMenuItem();
			this.tsZoom = new ToolStripButton();
			this.tsToolSettings = new ToolStripButton();
			this.TimeBaseLabel = new ToolStripLabel();
			this.TimeBaseComboBox = new ToolStripComboBox();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.toolStripLabel1 = new ToolStripLabel();
			this.StageSelectorComboBox = new ToolStripComboBox();
			this.safetyValidationToolStripSeparator = new ToolStripSeparator();
			this.startValidationToolStripButton = new ToolStripButton();
			this.safetyTestPassedToolStripButton = new ColouredToolStripButton();
			this.safetyTestFailedToolStripButton = new ColouredToolStripButton();
			this.osciToolBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// osciToolBar
			// 
			resources.ApplyResources(this.osciToolBar, "osciToolBar");
			this.osciToolBar.CanOverflow = false;
			this.osciToolBar.GripStyle = ToolStripGripStyle.Hidden;
			this.osciToolBar.Items.AddRange(new ToolStripItem[] {
				this.tsLoad,
				this.tsLoadOscillogram,
				this.tsSave,
				this.toolStripSeparator1,
				this.tsCopy,
				this.tsPrint,
				this.toolStripSeparator5,
				this.tsShowCursor,
				this.tsCenterCursor,
				this.toolStripSeparator4,
				this.tsAutoscale,
				this.tsZoom,
				this.tsToolSettings,
				this.TimeBaseLabel,
				this.TimeBaseComboBox,
				this.toolStripSeparator2,
				this.toolStripLabel1,
				this.StageSelectorComboBox,
				this.safetyValidationToolStripSeparator,
				this.startValidationToolStripButton,
				this.safetyTestPassedToolStripButton,
				this.safetyTestFailedToolStripButton});
			this.osciToolBar.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.osciToolBar.Name = "osciToolBar";
			this.osciToolBar.RenderMode = ToolStripRenderMode.System;
			// 
			// tsLoad
			// 
			this.tsLoad.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsLoad.Image = ViewResources.open_32x32;
			resources.ApplyResources(this.tsLoad, "tsLoad");
			this.tsLoad.Name = "tsLoad";
			this.tsLoad.Tag = "Load";
			this.tsLoad.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// tsLoadOscillogram
			// 
			this.tsLoadOscillogram.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsLoadOscillogram.Image = ViewResources.upload_oscillogram_from_device_32x32;
			resources.ApplyResources(this.tsLoadOscillogram, "tsLoadOscillogram");
			this.tsLoadOscillogram.Name = "tsLoadOscillogram";
			this.tsLoadOscillogram.Tag = "LoadOscillogram";
			this.tsLoadOscillogram.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// tsSave
			// 
			this.tsSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsSave, "tsSave");
			this.tsSave.Image = ViewResources.save_32x32;
			this.tsSave.Name = "tsSave";
			this.tsSave.Tag = "Save";
			this.tsSave.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// tsCopy
			// 
			this.tsCopy.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsCopy.DropDownItems.AddRange(new ToolStripItem[] {
				this.tsmiCopyAsText,
				this.tsmiCopyAsImage,
				this.tsmiCopyAsCSV,
				this.copyAsRawToolStripMenuItem});
			this.tsCopy.Image = ViewResources.copy_32x32;
			resources.ApplyResources(this.tsCopy, "tsCopy");
			this.tsCopy.Name = "tsCopy";
			this.tsCopy.Tag = "Copy";
			// 
			// tsmiCopyAsText
			// 
			this.tsmiCopyAsText.Name = "tsmiCopyAsText";
			resources.ApplyResources(this.tsmiCopyAsText, "tsmiCopyAsText");
			this.tsmiCopyAsText.Tag = "CopyAsText";
			this.tsmiCopyAsText.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// tsmiCopyAsImage
			// 
			this.tsmiCopyAsImage.Name = "tsmiCopyAsImage";
			resources.ApplyResources(this.tsmiCopyAsImage, "tsmiCopyAsImage");
			this.tsmiCopyAsImage.Tag = "CopyAsImage";
			this.tsmiCopyAsImage.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// tsmiCopyAsCSV
			// 
			this.tsmiCopyAsCSV.Name = "tsmiCopyAsCSV";
			resources.ApplyResources(this.tsmiCopyAsCSV, "tsmiCopyAsCSV");
			this.tsmiCopyAsCSV.Tag = "CopyAsTable";
			this.tsmiCopyAsCSV.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// copyAsRawToolStripMenuItem
			// 
			this.copyAsRawToolStripMenuItem.Name = "copyAsRawToolStripMenuItem";
			resources.ApplyResources(this.copyAsRawToolStripMenuItem, "copyAsRawToolStripMenuItem");
			this.copyAsRawToolStripMenuItem.Tag = "CopyAsRawValues";
			this.copyAsRawToolStripMenuItem.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// tsPrint
			// 
			this.tsPrint.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsPrint.Image = ViewResources.print_32x32;
			resources.ApplyResources(this.tsPrint, "tsPrint");
			this.tsPrint.Name = "tsPrint";
			this.tsPrint.Tag = "Print";
			this.tsPrint.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// tsShowCursor
			// 
			this.tsShowCursor.CheckOnClick = true;
			this.tsShowCursor.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsShowCursor.Image = ViewResources.ruler_32x32;
			resources.ApplyResources(this.tsShowCursor, "tsShowCursor");
			this.tsShowCursor.Name = "tsShowCursor";
			this.tsShowCursor.Tag = "ShowCursor";
			this.tsShowCursor.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// tsCenterCursor
			// 
			this.tsCenterCursor.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsCenterCursor.DropDownItems.AddRange(new ToolStripItem[] {
				this.miCenterCursor1,
				this.miCenterCursor2});
			resources.ApplyResources(this.tsCenterCursor, "tsCenterCursor");
			this.tsCenterCursor.Image = ViewResources.move_cursor_visible_32x32;
			this.tsCenterCursor.Name = "tsCenterCursor";
			this.tsCenterCursor.Tag = "CenterCursor";
			// 
			// miCenterCursor1
			// 
			this.miCenterCursor1.Name = "miCenterCursor1";
			resources.ApplyResources(this.miCenterCursor1, "miCenterCursor1");
			this.miCenterCursor1.Tag = "CenterCursor1";
			this.miCenterCursor1.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// miCenterCursor2
			// 
			this.miCenterCursor2.Name = "miCenterCursor2";
			resources.ApplyResources(this.miCenterCursor2, "miCenterCursor2");
			this.miCenterCursor2.Tag = "CenterCursor2";
			this.miCenterCursor2.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// tsAutoscale
			// 
			this.tsAutoscale.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsAutoscale.DropDownItems.AddRange(new ToolStripItem[] {
				this.setAllToZeroLevelToolStripMenuItem});
			this.tsAutoscale.Image = ViewResources.auto_scaling_32x32;
			resources.ApplyResources(this.tsAutoscale, "tsAutoscale");
			this.tsAutoscale.Name = "tsAutoscale";
			this.tsAutoscale.Tag = "Autoscale";
			this.tsAutoscale.ButtonClick += new EventHandler(this.ToolBarButton_Click);
			// 
			// setAllToZeroLevelToolStripMenuItem
			// 
			this.setAllToZeroLevelToolStripMenuItem.Name = "setAllToZeroLevelToolStripMenuItem";
			resources.ApplyResources(this.setAllToZeroLevelToolStripMenuItem, "setAllToZeroLevelToolStripMenuItem");
			this.setAllToZeroLevelToolStripMenuItem.Tag = "SetAllToZeroLevel";
			this.setAllToZeroLevelToolStripMenuItem.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// tsZoom
			// 
			this.tsZoom.CheckOnClick = true;
			this.tsZoom.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsZoom, "tsZoom");
			this.tsZoom.Image = ViewResources.zoom_32x32;
			this.tsZoom.Name = "tsZoom";
			this.tsZoom.Tag = "Zoom";
			this.tsZoom.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// tsToolSettings
			// 
			this.tsToolSettings.Alignment = ToolStripItemAlignment.Right;
			this.tsToolSettings.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsToolSettings.Image = ViewResources.settings_32x32;
			resources.ApplyResources(this.tsToolSettings, "tsToolSettings");
			this.tsToolSettings.Name = "tsToolSettings";
			this.tsToolSettings.Tag = "ToolSettings";
			this.tsToolSettings.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// TimeBaseLabel
			// 
			this.TimeBaseLabel.Name = "TimeBaseLabel";
			resources.ApplyResources(this.TimeBaseLabel, "TimeBaseLabel");
			// 
			// TimeBaseComboBox
			// 
			this.TimeBaseComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.TimeBaseComboBox, "TimeBaseComboBox");
			this.TimeBaseComboBox.Name = "TimeBaseComboBox";
			this.TimeBaseComboBox.SelectedIndexChanged += new EventHandler(this.TimeBaseComboBox_SelectedIndexChanged);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.Name = "toolStripLabel1";
			resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
			// 
			// StageSelectorComboBox
			// 
			this.StageSelectorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.StageSelectorComboBox.Name = "StageSelectorComboBox";
			resources.ApplyResources(this.StageSelectorComboBox, "StageSelectorComboBox");
			// 
			// safetyValidationToolStripSeparator
			// 
			this.safetyValidationToolStripSeparator.Name = "safetyValidationToolStripSeparator";
			resources.ApplyResources(this.safetyValidationToolStripSeparator, "safetyValidationToolStripSeparator");
			// 
			// startValidationToolStripButton
			// 
			this.startValidationToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.startValidationToolStripButton.Image = ViewResources.ic_safety_validation_start_32x32;
			resources.ApplyResources(this.startValidationToolStripButton, "startValidationToolStripButton");
			this.startValidationToolStripButton.Name = "startValidationToolStripButton";
			this.startValidationToolStripButton.Tag = "StartSafetyValidation";
			this.startValidationToolStripButton.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// safetyTestPassedToolStripButton
			// 
			this.safetyTestPassedToolStripButton.BackColorWhenEnabled = Color.Green;
			this.safetyTestPassedToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.safetyTestPassedToolStripButton, "safetyTestPassedToolStripButton");
			this.safetyTestPassedToolStripButton.Image = ViewResources.ic_safety_validation_passed_32x32;
			this.safetyTestPassedToolStripButton.Name = "safetyTestPassedToolStripButton";
			this.safetyTestPassedToolStripButton.Tag = "SafetyTestPassed";
			this.safetyTestPassedToolStripButton.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// safetyTestFailedToolStripButton
			// 
			this.safetyTestFailedToolStripButton.BackColorWhenEnabled = Color.Red;
			this.safetyTestFailedToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.safetyTestFailedToolStripButton, "safetyTestFailedToolStripButton");
			this.safetyTestFailedToolStripButton.Image = ViewResources.ic_safety_validation_failed_32x32;
			this.safetyTestFailedToolStripButton.Name = "safetyTestFailedToolStripButton";
			this.safetyTestFailedToolStripButton.Tag = "SafetyTestFailed";
			this.safetyTestFailedToolStripButton.Click += new EventHandler(this.ToolBarButton_Click);
			// 
			// ToolBarView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.osciToolBar);
			this.Name = "ToolBarView";
			this.osciToolBar.ResumeLayout(false);
			this.osciToolBar.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code
	}
}
