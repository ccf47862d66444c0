/*
 * A WinForms toolbar control offers start and stop recording commands for an oscilloscope tool and
 * passes clicks to a toolbar presenter, using each item's Tag string as the command name. The
 * constructor keeps either the plain start button or the charge-and-start split button, depending
 * on whether the device facade is chargeable. It also picks the icon size from the frame
 * environment. RefreshView enables or disables commands from the read-only flags, the selected
 * oscillogram and the device recording state, and setting OscilloscopeState runs it. The control
 * listens to property changes of the list's online oscillogram and then marks the split button
 * with a settings-changed image and tooltip.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;


namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
	/// <summary>
	/// Commands are found by Tag, so the Tag strings set in InitializeComponent are the names that
	/// RefreshView and the presenter must use.
	/// </summary>
	public sealed class SeparatedToolBarView : UserControl, ISeparatedToolBarView
	{
		#region Fields

		private IOscillogramList _oscillograms;
		private IToolBarPresenter _presenter;
		private OscilloscopeStates _oscilloscopeState;
		/// <summary>
		/// Backing field of SettingsChangedHintActive; it can only be true while IsUserHintReactive
		/// is true.
		/// </summary>
		private bool _settingsChangedHintActive;

		private IContainer components;
		private ToolStrip osciToolBar;
		private ToolStripButton tsStartRecording;
		private ToolStripButton tsStopRecording;
		private ToolStripSplitButton tsChargeAndStartRecording;
		private ToolStripMenuItem writeSettingsToDeviceToolStripMenuItem;
		private ToolStripMenuItem activateTriggerToolStripMenuItem1;

		#endregion

		#region ctor
		public SeparatedToolBarView(IToolBase toolBase)
		{
			if (toolBase == null)
			{
				throw new ArgumentNullException(nameof(toolBase));
			}

			// Creates the toolbar items, which the steps below remove or give images.
			InitializeComponent();

			ToolBase = toolBase;
			Oscillograms = toolBase.Oscillograms;

			// Only one start button stays on the toolbar. The removed item keeps its field, so the
			// image assignments below still reach it.
			if(toolBase.DeviceFacade is IChargeableDeviceFacade)
			{
				osciToolBar.Items.Remove(tsStartRecording);
			}
			else
			{
				osciToolBar.Items.Remove(tsChargeAndStartRecording);
			}

			// With large icons preferred but no resource provider, the 32x32 designer images stay
			// in place.
			if (ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsLargeIconSetPreferred)
			{
				IResourceProvider resourceProvider = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ResourceProvider;
				if (resourceProvider != null)
				{
					tsChargeAndStartRecording.Image = resourceProvider.StartImage32X32;
					tsStartRecording.Image = resourceProvider.StartImage32X32;
					tsStopRecording.Image = resourceProvider.StopImage;
				}
			}
			else
			{
				tsChargeAndStartRecording.Image = ViewResources.start_16x16;
				tsStartRecording.Image = ViewResources.start_16x16;
				tsStopRecording.Image = ViewResources.stop_16x16;
			}
		}
		#endregion

		#region IView Implementation
		/// <summary>
		/// Property for the associated tool
		/// </summary>
		public IToolBase ToolBase { get; private set; }

		/// <summary>
		/// Property for the associated Presenter
		/// </summary>
		public IPresenter Presenter
		{
			get { return _presenter; }
			// A value that is not an IToolBarPresenter, null included, throws. By then the
			// previous presenter has already been cleaned up and replaced by null.
			set
			{
				_presenter?.Cleanup();

				_presenter = value as IToolBarPresenter;

				if (_presenter == null)
				{
					throw new InvalidCastException("Presenter instance is of wrong type.");
				}

				_presenter.Initialize(this);
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return !Enabled;
			}
			set
			{
				Enabled = !value;
			}
		}

		/// <summary>
		/// Clicks are dispatched through the owner view's presenter, not through _presenter.
		/// Without an OwnerView, clicks are ignored.
		/// </summary>
		private IToolBarPresenter ToolBarPresenter
		{
			get
			{
				return OwnerView?.Presenter as IToolBarPresenter;
			}
		}

		/// <summary>
		/// Refresh the enabled/disabled state of the commands and update the toolbar
		/// </summary>
		public void RefreshView()
		{
			// don't allow commands in read-only mode
			bool readOnly = ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly;
			// Either the device adapter being read-only or view-only mode in the frame disables
			// the commands.
			readOnly |= ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;
			// don't allow commands without an oscillogram
			if (readOnly || (Oscillograms == null))
			{
				SetCommandEnabled("StartRecording", false);
				SetCommandEnabled("StartConfiguredRecording", false);
				SetCommandEnabled("StartCharging", false);
				SetCommandEnabled("StopRecording", false);

				// Only read-only mode also disables LoadOscillogram. A missing oscillogram list
				// alone leaves it unchanged.
				if (readOnly)
				{
					SetCommandEnabled("LoadOscillogram", false);
				}
				return;
			}

			// enable/disable buttons alternately
			IOnlineOscillogram onlineOscillogram = Oscillograms.SelectedOscillogram as IOnlineOscillogram;
			// A selected oscillogram that is not an online one has no recording commands.
			if (onlineOscillogram == null)
			{
				SetCommandEnabled("StartRecording", false);
				SetCommandEnabled("StartConfiguredRecording", false);
				SetCommandEnabled("StartCharging", false);
				SetCommandEnabled("StopRecording", false);
				return;
			}

			// depends on device state
			bool isRecording = ToolBase.DeviceFacade.CheckIfDeviceIsRecording(OscilloscopeState);

			// Start commands need at least one signal source and an idle device; Stop needs
			// recording. Example: 2 sources and not recording gives start enabled and stop
			// disabled.
			bool active = onlineOscillogram.Channels.SignalSourcesCount > 0;
			SetCommandEnabled("StartRecording", active && !isRecording);
			SetCommandEnabled("StartConfiguredRecording", active && !isRecording);
			SetCommandEnabled("StartCharging", active && !isRecording);
			SetCommandEnabled("StopRecording", isRecording);
		}

		public IOscillogramList Oscillograms
		{
			get
			{
				return _oscillograms;
			}
			set
			{
				// The handler is removed from the old list's online oscillogram before the list is
				// swapped, so it is not left attached there.
				UnregisterEvents();

				_oscillograms = value;

				RegisterEvents();
			}
		}

		/// <summary>
		/// Checks top-level items by Tag, then the children of drop-down and split buttons. A split
		/// button is not a ToolStripDropDownButton, so it has its own branch. When "StartRecording"
		/// is not found, the loop runs once more with "StartChargingAndRecording" and then stops,
		/// because the name no longer matches. Returns null when nothing matches.
		/// </summary>
		private ToolStripItem GetItem(string name)
		{
			while (true)
			{
				foreach (object item in osciToolBar.Items)
				{
					ToolStripItem toolButton = item as ToolStripItem;

					if (toolButton != null)
					{
						// Equals compares against the Tag object, so a Tag that is not a string
						// never matches.
						if (name.Equals(toolButton.Tag))
							return toolButton;

						// Dropdown-item
						ToolStripDropDownButton dropDown = item as ToolStripDropDownButton;
						if (dropDown != null)
						{
							foreach (object subItem in dropDown.DropDownItems)
							{
								ToolStripMenuItem menuItem = subItem as ToolStripMenuItem;
								if (menuItem != null && name.Equals(menuItem.Tag))
									return menuItem;
							}
						}

						// split button
						ToolStripSplitButton splitButton = item as ToolStripSplitButton;
						if (splitButton != null)
						{
							foreach (object subItem in splitButton.DropDownItems)
							{
								ToolStripMenuItem menuItem = subItem as ToolStripMenuItem;
								if (menuItem != null && name.Equals(menuItem.Tag))
									return menuItem;
							}
						}
					}
				}
				// StartRecording -> StartChargingAndRecording
				if (name == "StartRecording")
				{
					name = "StartChargingAndRecording";
					continue;
				}
				break;
			}

			// not found
			return null;
		}

		/// <summary>
		/// Searches only top-level ToolStripButtons and has no fallback name.
		/// </summary>
		private ToolStripButton GetButton(string name)
		{
			foreach (object item in osciToolBar.Items)
			{
				ToolStripButton button = item as ToolStripButton;
				if (button != null && name.Equals(button.Tag))
					return button;
			}

			// not found
			return null;
		}

		public void SetCommandEnabled(string name, bool enabled)
		{
			ToolStripItem item = GetItem(name);
			if (item != null)
				item.Enabled = enabled;
		}

		/// <summary>
		/// A command with no item reads as disabled.
		/// </summary>
		public bool GetCommandEnabled(string name)
		{
			ToolStripItem item = GetItem(name);
			return item != null && item.Enabled;
		}

		/// <summary>
		/// Only buttons and menu items carry a check state; a split button or a missing item is
		/// ignored.
		/// </summary>
		public void SetCommandChecked(string name, bool isChecked)
		{
			ToolStripItem item = GetItem(name);
			
			ToolStripButton button = item as ToolStripButton;
			if (button != null)
				button.Checked = isChecked;

			ToolStripMenuItem menuItem = item as ToolStripMenuItem;
			if (menuItem != null)
				menuItem.Checked = isChecked;
		}

		/// <summary>
		/// Returns false when the item is missing or cannot be checked.
		/// </summary>
		public bool GetCommandChecked(string name)
		{
			ToolStripItem item = GetItem(name);

			ToolStripButton button = item as ToolStripButton;
			if (button != null)
				return button.Checked;

			ToolStripMenuItem menuItem = item as ToolStripMenuItem;

			return menuItem != null && menuItem.Checked;
		}

		public OscilloscopeStates OscilloscopeState
		{
			get
			{
				return _oscilloscopeState;
			}
			set
			{
				// Every assignment refreshes the commands, even when the value is unchanged.
				_oscilloscopeState = value;
				RefreshView();
			}
		}

		#region MVP-Infrastructure

		private void UnregisterEvents()
		{
			if (_oscillograms == null)
			{
				return;
			}

			// online curve
			IOnlineOscillogram onlineOscillogram = _oscillograms.Find<IOnlineOscillogram>();

			if (onlineOscillogram != null)
			{
				onlineOscillogram.PropertyChanged -= onlineOscillogram_PropertyChanged;
			}
		}

		private void RegisterEvents()
		{
			if (_oscillograms == null)
			{
				return;
			}

			// online curve
			IOnlineOscillogram onlineOscillogram = _oscillograms.Find<IOnlineOscillogram>();

			if (onlineOscillogram != null)
			{
				onlineOscillogram.PropertyChanged += onlineOscillogram_PropertyChanged;
			}
		}

		private void onlineOscillogram_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any name starting with "Trigger" sets the hint, for example "TriggerLevel", while a
			// name such as "Name" does not. This handler never clears the hint.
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

		public bool SettingsChangedHintActive
		{
			get
			{
				return _settingsChangedHintActive;
			}
			set
			{
				// Setting true while IsUserHintReactive is false stores false, so the image and
				// tooltip are redrawn unmarked.
				_settingsChangedHintActive = value && IsUserHintReactive;

				// Without a resource provider, ViewResources images of the preferred size are
				// used.
				IResourceProvider resourceProvider = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ResourceProvider;
				if (_settingsChangedHintActive)
				{
					if (resourceProvider != null)
					{
						tsChargeAndStartRecording.Image = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsLargeIconSetPreferred ? resourceProvider.StartMarkedImage32X32 : resourceProvider.StartMarkedImage16X16;
					}
					else
					{
						tsChargeAndStartRecording.Image = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsLargeIconSetPreferred ? ViewResources.start_marked_32x32 : ViewResources.start_marked_16x16;
					}
					// The tooltip adds a settings-changed line under the button text; the else
					// branch restores the plain text.
					tsChargeAndStartRecording.ToolTipText = tsChargeAndStartRecording.Text + Environment.NewLine + ViewResources.SettingsChanged;
				}
				else
				{
					if (resourceProvider != null)
					{
						tsChargeAndStartRecording.Image = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsLargeIconSetPreferred ? resourceProvider.StartImage32X32 : resourceProvider.StartImage16X16;
					}
					else
					{
						tsChargeAndStartRecording.Image = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsLargeIconSetPreferred ? ViewResources.start_32x32 : ViewResources.start_16x16;
					}
					tsChargeAndStartRecording.ToolTipText = tsChargeAndStartRecording.Text;
				}
			}
		}

		public bool IsUserHintReactive { get; set; }

		private void ToolBarButton_Click(object sender, EventArgs e)
		{
			if (ToolBarPresenter == null)
			{
				return;
			}

			// The Tag string is the command name; items without one do nothing.
			string command = (sender as ToolStripItem)?.Tag as string;

			if (String.IsNullOrEmpty(command))
			{
				return;
			}

			Focus();

			ToolBarPresenter.CommandClicked(command);
		}

		/// <summary>
		/// Has no effect in this view.
		/// </summary>
		public void AssignSeparatedToolBarView(ISeparatedToolBarView toolBarView)
		{
		}

		public void RemoveSeparatedToolBarView(ISeparatedToolBarView toolBarView)
		{
		}

		public IToolBarView OwnerView { get; set; }

		/// <summary>
		/// Once ToolBase is null, members that read it, such as RefreshView and
		/// SettingsChangedHintActive, can no longer be used.
		/// </summary>
		public void CleanUp()
		{
			OwnerView = null;
			UnregisterEvents();
			ToolBase = null;

			if (_presenter == null)
			{
				return;
			}

			_presenter.Cleanup();
			_presenter = null;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			// Detaches the handler so the online oscillogram no longer refers to this control.
			UnregisterEvents();

			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Adds all three buttons and sets the Tags that serve as command names; both split-button
		/// options start checked.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SeparatedToolBarView));
			osciToolBar = new ToolStrip();
			tsStartRecording = new ToolStripButton();
			tsChargeAndStartRecording = new ToolStripSplitButton();
			writeSettingsToDeviceToolStripMenuItem = new ToolStripMenuItem();
			activateTriggerToolStripMenuItem1 = new ToolStripMenuItem();
			tsStopRecording = new ToolStripButton();
			osciToolBar.SuspendLayout();
			SuspendLayout();
			// 
			// osciToolBar
			// 
			resources.ApplyResources(osciToolBar, "osciToolBar");
			osciToolBar.CanOverflow = false;
			osciToolBar.GripStyle = ToolStripGripStyle.Hidden;
			osciToolBar.Items.AddRange(new ToolStripItem[] {
				tsStartRecording,
				tsChargeAndStartRecording,
				tsStopRecording});
			osciToolBar.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			osciToolBar.Name = "osciToolBar";
			osciToolBar.RenderMode = ToolStripRenderMode.System;
			// 
			// tsStartRecording
			// 
			tsStartRecording.DisplayStyle = ToolStripItemDisplayStyle.Image;
			tsStartRecording.Image = ViewResources.start_32x32;
			resources.ApplyResources(tsStartRecording, "tsStartRecording");
			tsStartRecording.Name = "tsStartRecording";
			tsStartRecording.Tag = "StartRecording";
			tsStartRecording.Click += ToolBarButton_Click;
			// 
			// tsChargeAndStartRecording
			// 
			tsChargeAndStartRecording.DisplayStyle = ToolStripItemDisplayStyle.Image;
			tsChargeAndStartRecording.DropDownItems.AddRange(new ToolStripItem[] {
				writeSettingsToDeviceToolStripMenuItem,
				activateTriggerToolStripMenuItem1});
			tsChargeAndStartRecording.Image = ViewResources.start_32x32;
			resources.ApplyResources(tsChargeAndStartRecording, "tsChargeAndStartRecording");
			tsChargeAndStartRecording.Name = "tsChargeAndStartRecording";
			tsChargeAndStartRecording.Tag = "StartConfiguredRecording";
			tsChargeAndStartRecording.ButtonClick += ToolBarButton_Click;
			// 
			// writeSettingsToDeviceToolStripMenuItem
			// 
			writeSettingsToDeviceToolStripMenuItem.Checked = true;
			writeSettingsToDeviceToolStripMenuItem.CheckState = CheckState.Checked;
			writeSettingsToDeviceToolStripMenuItem.Name = "writeSettingsToDeviceToolStripMenuItem";
			resources.ApplyResources(writeSettingsToDeviceToolStripMenuItem, "writeSettingsToDeviceToolStripMenuItem");
			writeSettingsToDeviceToolStripMenuItem.Tag = "WriteSettingsToDeviceOption";
			writeSettingsToDeviceToolStripMenuItem.Click += ToolBarButton_Click;
			// 
			// activateTriggerToolStripMenuItem1
			// 
			activateTriggerToolStripMenuItem1.Checked = true;
			activateTriggerToolStripMenuItem1.CheckState = CheckState.Checked;
			activateTriggerToolStripMenuItem1.Name = "activateTriggerToolStripMenuItem1";
			resources.ApplyResources(activateTriggerToolStripMenuItem1, "activateTriggerToolStripMenuItem1");
			activateTriggerToolStripMenuItem1.Tag = "ActivateTriggerOption";
			activateTriggerToolStripMenuItem1.Click += ToolBarButton_Click;
			// 
			// tsStopRecording
			// 
			tsStopRecording.DisplayStyle = ToolStripItemDisplayStyle.Image;
			tsStopRecording.Image = ViewResources.stop_32x32;
			resources.ApplyResources(tsStopRecording, "tsStopRecording");
			tsStopRecording.Name = "tsStopRecording";
			tsStopRecording.Tag = "StopRecording";
			tsStopRecording.Click += ToolBarButton_Click;
			// 
			// SeparatedToolBarView
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(osciToolBar);
			Name = "SeparatedToolBarView";
			osciToolBar.ResumeLayout(false);
			osciToolBar.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}
}
