/*
 * Implements the device communication page. The page draws a laptop, gateway and device picture
 * chain and offers two combo boxes, one for a favorite gateway and one for a device, plus
 * toolstrip menus for scanning, favorites, renaming, wink, echo, encryption and security policies.
 * Reload fills both combos from the device object's communication settings and the favorites in
 * the options XML. While the page is visible, _updateTimer polls the selected gateway and repaints
 * the status overlays from _onlineStateGateway and _onlineStatePlc. Pressing Enter, scanning or
 * changing the selection all lead to TriggerActivePathCommand, then to SetActivePath and
 * TriggerActivePath, which calls the editor's SetActivePath with retries and rebuilds the device
 * combo. _bIgnoreEventsComboPlcs mutes the combo handlers while code refills the combo, _bInUpdate
 * guards checkbox handlers against reentry, and _ownerUI lets one caller hold the controls
 * disabled.
 */
#region #USING Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Linq;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Controls.Common;

#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Editor page for a device's communication settings. The selection and marking members of the
	/// page interfaces are empty or return zeros because the page has no text positions. Only the
	/// edit-delete standard command is handled.
	/// </summary>
	public class SimpleComPage : UserControl, IEditorPage3, IEditorPage2, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IDeviceCommunicationEditor2, IDeviceCommunicationEditor, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Standard command id answered by CanExecuteStandardCommand; ExecuteStandardCommand uses
		/// it to delete text in the device combo.
		/// </summary>
		private static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		/// <summary>
		/// Cleared when setting Cue throws in the constructor. From then on, empty combos show the
		/// no-active-device or no-active-gateway text as real Text instead of a cue.
		/// </summary>
		private bool _bCueSupported = true;
		/// <summary>
		/// Command id whose existence gates _btnSecuritySettings' visibility;
		/// OnButtonSecuritySettingsClicked executes it with the device guid.
		/// </summary>
		private static readonly Guid GUID_CSA_DEVICESECURITYSETTINGSCOMMAND = new Guid("{7DE26209-6771-4ABC-9AC9-F21121E79F07}");
		/// <summary>
		/// Command id run by HandleCommunicationPolicyUpdateException when a policy change fails
		/// because user management is not active.
		/// </summary>
		private static readonly Guid GUID_ADDONLINEUSERCOMMAND = new Guid("{0DE2BE1F-B649-4B00-A3E9-AA1AC6209806}");

		/// <summary>
		/// Token of the caller that currently holds the controls disabled; null means no holder.
		/// See UpdateControlStates for the claiming and release rules.
		/// </summary>
		private object _ownerUI = null;

		/// <summary>
		/// Set by SetProjectChanged. Save(true) and OnHandleDestroyed write the favorites list only
		/// when this is set.
		/// </summary>
		private bool _bChanged;
		/// <summary>
		/// Set by Reload for a device in simulation mode. It makes the IsOnline setter stop after
		/// enabling, and makes OnlineModeExcludeList return null.
		/// </summary>
		private bool _bSimulationMode;
		/// <summary>
		/// True while code refills or sets _comboPlcs. The SelectedIndexChanged and TextChanged
		/// handlers then return at once, so a programmatic fill does not trigger an active path.
		/// </summary>
		private bool _bIgnoreEventsComboPlcs;
		/// <summary>
		/// Raised around the scan button handler so that timer ticks skip polling while the scan
		/// dialog runs.
		/// </summary>
		private bool _bPauseStatusUpdates;
		/// <summary>
		/// Set by Reload when the device has an overridden identification. The device overlay click
		/// and hover handlers then return at once.
		/// </summary>
		private bool _bDisableOverlays;
		/// <summary>
		/// Copy of _btnWink.Enabled taken at the end of Reload. The device dropdown handler clears
		/// Enabled on each open and restores it from this copy.
		/// </summary>
		private bool _bWinkSupported;
		/// <summary>
		/// Reentry guard: checkbox click handlers return while it is set, so programmatic Checked
		/// changes made inside them are not handled a second time.
		/// </summary>
		private bool _bInUpdate;
		/// <summary>
		/// Set in OnHandleCreated at 120 dpi; UpdateEncryptionControlStates then picks the 120-dpi
		/// background images.
		/// </summary>
		private bool _bIsDpi120;
		private DeviceCommunicationEditor _comEditor;
		/// <summary>
		/// Set in the constructor to a space followed by the localized active word in parentheses.
		/// UpdatePlcComboBox appends it to the active device's identifier, and every consumer of
		/// combo text strips it with Replace before using the identifier.
		/// </summary>
		private string ACTIVE_POSTFIX = String.Empty;
		/// <summary>
		/// In-memory device favorites. Reload replaces the list from the options XML, and the
		/// manage dialog and Add to favorites edit it.
		/// </summary>
		private List<FavoriteData> _favorites = new List<FavoriteData>();
		// IMPORTANT!!! NEVER USE THIS OUTSIDE OF SCANNING!
		// This is a cached variable that is used when scanning for a volatile network node to store
		// this address when the user presses Return to set the active path and the device isn't yet 
		// available for communication, this is common for volatile addresses where the device takes
		// some time to boot-up!
		private string _stVolatileNodeName = String.Empty;
		/// <summary>
		/// Partner of _stVolatileNodeName, set together by MaybeSetScanResult and cleared in the
		/// scan button's finally block. While it is non-null, SetActivePath does not start a
		/// gateway tracking scan.
		/// </summary>
		private IDeviceAddress3 _volatileAddress;
		/// <summary>
		/// Mode of the last TriggerActivePath call. When Escape is pressed, ScanFinishedByUser
		/// passes it to FinishResolveOperation.
		/// </summary>
		private DeviceTrackingMode _trackingMode = DeviceTrackingMode.SystemAddress;
		/// <summary>
		/// Reset at the start of each retry loop. ProcessDialogKey sets it on Escape, and the loop
		/// checks it before and during every one-second wait.
		/// </summary>
		private bool _abortRetryScan = false;
		/// <summary>
		/// End time of the last gateway probe, compared in BeginUpdateOnlineState. The value
		/// DateTime(0) makes the elapsed time huge, so the next tick may probe at once.
		/// </summary>
		private DateTime _dtLastGatewayConnect = new DateTime(0);
		/// <summary>
		/// Null when no online help provider exists; the constructor then hides the learn-more
		/// link.
		/// </summary>
		private IOnlineHelpService2 _srvHelp;
		private System.Windows.Forms.LinkLabel _lbLearnMore;
		/// <summary>
		/// Visible only when the security settings command exists and the runtime version meets the
		/// required version.
		/// </summary>
		private ToolStripMenuItem _btnSecuritySettings;

		public SimpleComPage(DeviceCommunicationEditor comEditor)
		{
			// InitializeComponent must run first: every following line writes properties of
			// controls it creates.
			InitializeComponent();
			ACTIVE_POSTFIX = " (" + Strings.Active + ")";
			_btnManagePlcs.Text = Strings.ManageFavoriteDevices + "...";
			_btnManageGateways.Text = Strings.ManageGateways + "...";
			_lbGateway.Text = Strings.GenericGateway;
			_lbScanning.Text = String.Empty;

			// Some combo implementations reject Cue. The catch records this so that empty states
			// are later shown as plain Text.
			try
			{
				_comboPlcs.Cue = Strings.NoActiveDevice;
				_comboGateway.Cue = Strings.NoActiveGateway;
			}
			catch
			{
				_bCueSupported = false;
			}
			_comEditor = comEditor;
			// The designer creates the timer enabled. Stopping it here means polling starts only
			// when OnVisibleChanged sees the page become visible.
			_updateTimer.Stop();
			_updateTimer.Tick += _updateTimer_Tick;
            if (APEnvironment.OnlineHelpServiceProviderOrNull != null)
            {
                _srvHelp = APEnvironment.OnlineHelpServiceProviderOrNull.Create() as IOnlineHelpService2;
            }
            if (_srvHelp != null)
			{
				_lbLearnMore.Visible = true;
			}
			else
			{
				_lbLearnMore.Visible = false;
			}

			// Both checks read the device object through _comEditor, so they must follow the
			// assignment above. Without a device frame, both buttons end up hidden.
			UpdatePasswordPolicyButton();
			UpdateSecuritySettingsButton();
		}

		/// <summary>
		/// Shows the password policy item only when the device's runtime version is at least the
		/// required password-policy version.
		/// </summary>
		private void UpdatePasswordPolicyButton()
		{
			_btnChangePasswordPolicy.Visible = UpdatePasswordPolicyButton_CheckRTSVersion();
		}

		/// <summary>
		/// Resolves the device's target settings, reads the runtime version string and parses it
		/// with Version.TryParse. A missing device or target, an unparsable string or any exception
		/// yields false. A two-part string such as "3.5" parses with an undefined build number and
		/// compares below "3.5.0", so it fails any requirement of the form 3.5.x.
		/// </summary>
		private bool UpdatePasswordPolicyButton_CheckRTSVersion()
		{
			try
			{
				var devObj = this._comEditor?.DeviceEditorFrame?.GetDeviceObject(false);
				if (devObj == null)
				{
					return false;
				}

				var target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
				if (target == null)
				{
					return false;
				}

				var versionString = LocalTargetSettings.RuntimeVersion.GetStringValue(target);
				if (System.Version.TryParse(versionString, out System.Version version))
				{
					return version >= DeviceCommunicationHelper.REQUIRED_VERSION_DEVICE_PASSWORD_POLICY;
				}
			}
			catch
			{
				//nop
			}
			return false;
		}

		/// <summary>
		/// Both conditions must hold: the command manager knows the command, and the runtime
		/// version passes the check below.
		/// </summary>
		private void UpdateSecuritySettingsButton()
		{
			var devSecSetCommand = APEnvironment.Engine.CommandManager.GetCommand(GUID_CSA_DEVICESECURITYSETTINGSCOMMAND);
		   
			if (devSecSetCommand != null && UpdateSecuritySettingsButton_CheckRTSVersion())
			{
				this._btnSecuritySettings.Visible = true;
			}
			else
			{
				this._btnSecuritySettings.Visible = false;
			}
		}

		/// <summary>
		/// Same lookup and parse as UpdatePasswordPolicyButton_CheckRTSVersion, compared against
		/// the security-settings version. Every failure path returns false.
		/// </summary>
		private bool UpdateSecuritySettingsButton_CheckRTSVersion()
		{
			try
			{
				var devObj = this._comEditor?.DeviceEditorFrame?.GetDeviceObject(false);
				if (devObj == null)
				{
					return false;
				}

				var target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
				if (target == null)
				{
					return false;
				}

				var versionString = LocalTargetSettings.RuntimeVersion.GetStringValue(target);
				if (System.Version.TryParse(versionString, out System.Version version))
				{
					return version >= DeviceCommunicationHelper.REQUIRED_VERSION_DEVICE_SECURITY_SETTINGS;
				}
			}
			catch
			{
				//nop
			}
			return false;
		}

		/// <summary>
		/// The poll timer runs only while the page is visible. Each time it is shown, the
		/// encryption items are read again from the device object.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			if (this.Visible)
			{
				this._updateTimer.Start();
				if (this._comEditor != null && this._comEditor.DeviceEditorFrame != null)
				{
					// set/update control states of encryption button:
					this.UpdateEncryptionControlStates(true);
				}
			}
			else
			{
				this._updateTimer.Stop();
			}

			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// Runs once the window handle exists, because CreateGraphics needs it to read the real
		/// DPI.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
		   
			this._toolStrip.Renderer = new ProfessionalToolStripRenderer();

			//if scaled to 120dpi show bigger images
			using (Graphics g = this.CreateGraphics())
			{
				// Exactly 120 dpi swaps in the larger background at a fixed size and stretches the
				// three pictures; any other DPI keeps the designer images.
				if ((int) g.DpiX == 120)
				{
					this._bIsDpi120 = true;
					this._imageConnection.Size = new Size(873, 167);
					this._imageConnection.Image = Properties.Resources.ImageBackground120;
					this._pbGateway.SizeMode = PictureBoxSizeMode.StretchImage;
					this._pbLaptop.SizeMode = PictureBoxSizeMode.StretchImage;
					this._pbPlc.SizeMode = PictureBoxSizeMode.StretchImage;
				}
			}
		}

		/// <summary>
		/// Favorites edited but not yet committed are written here too. The tick handler is
		/// unhooked so the timer cannot call into a page without a handle.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			if(this._bChanged)
				DeviceCommunicationHelper.WriteFavoritesToOptionXml(this._favorites);
			this._updateTimer.Tick -= this._updateTimer_Tick;
			base.OnHandleDestroyed (e);
		}

		#region IEditorPage3 Members

		public string PageName 
		{
			get { return Strings.PageName; }
		}

		public Icon Icon
		{
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Reports an empty selection; Mark, UnmarkAll and Select below are empty for the same
		/// reason.
		/// </summary>
		public void GetSelection(out long lPosition, out short sOffset, out int nLength)
		{
			lPosition = 0;
			sOffset = 0;
			nLength = 0;
		}

		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public void UnmarkAll(object tag)
		{
		}

		public void Select(long nPosition, int nLength)
		{
            // Do not select text
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == GUID_EDITDELETE)
                return true;
            return false;
        }

        /// <summary>
        /// Runs only when the device combo is the active control, compared by Name. It removes the
        /// selected text or, with no selection, the one character after the caret. Example: text
        /// "PLC01", caret 2, no selection: length becomes 1, the result is "PL" + "01" = "PL01",
        /// and the caret stays at 2.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == GUID_EDITDELETE)
            {
                if (this.ActiveControl.Name == this._comboPlcs.Name)
                {
                    int nSelectionStart = this._comboPlcs.SelectionStart;
                    int nSelectionLength = this._comboPlcs.SelectionLength;
                    if (nSelectionLength == 0 && this._comboPlcs.Text.Length > 0)
                    {
                        nSelectionLength = 1;
                    }
                    string stNewText = this._comboPlcs.Text.Substring(0, nSelectionStart);
                    if (nSelectionStart + nSelectionLength < this._comboPlcs.Text.Length)
                    {
                        stNewText += this._comboPlcs.Text.Substring(nSelectionStart + nSelectionLength);
                    }
                    this._comboPlcs.Text = stNewText;
                    this._comboPlcs.SelectionStart = nSelectionStart;
                }
            }
        }
		#endregion

		/// <summary>
		/// Rebuilds the whole page from the device object. It returns early if either combo is
		/// already disposed, because filling a disposed combo would throw.
		/// </summary>
		internal void Reload()
		{
			if (_comboPlcs.IsDisposed || _comboGateway.IsDisposed)
			{
				return;
			}

			InitializeImages();
            
			IDeviceObject device = _comEditor.GetDeviceObject(false);
			_lbGwInfo.Text = String.Empty;
			_lbPlcInfo.Text = String.Empty;

			// Reads SimulationMode through an IDeviceObject12 cast.
			if (device is IDeviceObject12 && (device as IDeviceObject12).SimulationMode)
			{
				// Simulation mode shows fixed texts in both combos. The controls are disabled with
				// a fresh owner token that nothing else holds, so later UpdateControlStates calls
				// with null or another token leave them disabled.
				_bSimulationMode = true;
				_comboGateway.Text = Strings.SimulationMode;
				_comboPlcs.Text = Strings.SimulationMode;
				UpdateControlStates(false, new object());
			}
			else
			{
				_btnFilterNetworkScans.Checked = OptionsHelper.FilterByTargetID;
				
				// The favorites list is re-read from the options XML on every Reload, replacing
				// the in-memory list.
				_favorites = DeviceCommunicationHelper.ReadFavoritesFromOptionXml();
				
				// Also selects the gateway item and may raise _comboGateway_SelectedIndexChanged.
				// It returns the IGateway only when the online manager knows the device's
				// configured gateway.
				IGateway onlGw = UpdateGatewayComboBox();

				if (device != null)
				{
					_btnConfirmedOnlineMode.Enabled = DeviceCommunicationHelper.HasSecureOnlineMode(device.CommunicationSettings, device);
					_btnConfirmedOnlineMode.Checked = DeviceCommunicationHelper.GetSecureOnlineMode(device.CommunicationSettings, device);

					// save storage location information: 
					ICommunicationSettingsWithStorageLocation settingsWithStorageLocation = device.CommunicationSettings as ICommunicationSettingsWithStorageLocation;
					if (settingsWithStorageLocation != null)
					{
						_btnStoreCommunicationSettingInProject.Enabled = true;
						// store in project rather than in local settings, means, saving locally is false (and vice versa):
						_btnStoreCommunicationSettingInProject.Checked = !settingsWithStorageLocation.SaveLocally;
					}
					else
					{
						_btnStoreCommunicationSettingInProject.Enabled = false;
						_btnStoreCommunicationSettingInProject.Checked = false;
					}

					// With an overridden identification, clicking the device overlays is disabled;
					// see _bDisableOverlays.
					if (DeviceCommunicationHelper.GetOverridenDeviceIdentification(device) != null)
					{
						_bDisableOverlays = true;
					}
					
					ITargetSettings target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
					// Wink is offered only when the target settings enable interactive-login wink
					// for this device.
					_btnWink.Enabled = LocalTargetSettings.InteractiveLoginWink.GetBoolValue(target);
				}
				else
				{
					_btnConfirmedOnlineMode.Enabled = false;
					_btnConfirmedOnlineMode.Checked = false;

					_btnStoreCommunicationSettingInProject.Enabled = false;
					_btnStoreCommunicationSettingInProject.Checked = false;
				}
				
                // Null unless the device has type-2 settings with a non-empty gateway.
                FavoriteData activeDeviceData = GetActiveDeviceData();
                
                // The device names a gateway the online manager does not know, but still has an
                // address. The address text A is then shown as a system-address entry "[A]" so the
                // user still sees where the device points.
                if (onlGw == null && activeDeviceData != null && device != null && device.CommunicationSettings.Address != null)
				{
					string stElreviaAddress = device.CommunicationSettings.Address.ToString();
					activeDeviceData =
						DeviceCommunicationHelper.CreateBasicPlc(
							"[" + stElreviaAddress + "]",
							DeviceTrackingMode.SystemAddress,
							stElreviaAddress);
				}

				// Suppress the combo handlers so that refilling the combo and selecting index 0 do
				// not trigger an active path.
				_bIgnoreEventsComboPlcs = true;
				UpdatePlcDescription(activeDeviceData);
				UpdatePlcComboBox(activeDeviceData, _favorites);
				_bIgnoreEventsComboPlcs = false;

				var onlineDevice = GetOnlineDevice();
				// The echo item needs the online device to implement IOnlineDevice19.
				_btnEchoService.Enabled = onlineDevice is IOnlineDevice19;

				this._bWinkSupported = this._btnWink.Enabled;

				// set/update control states of encryption button:
				this.UpdateEncryptionControlStates(true);
			}
		}

		/// <summary>
		/// Called by the editor on save. Favorites reach the options XML only on a commit after an
		/// edit.
		/// </summary>
		internal void Save(bool bCommit)
		{
			if (bCommit && _bChanged)
			{
				DeviceCommunicationHelper.WriteFavoritesToOptionXml(_favorites);
			}
		}

		/// <summary>
		/// Builds a favorite entry from the device's current settings, or returns null when the
		/// device has no type-2 settings or no gateway. The store-in-project check state is passed
		/// through to the helper.
		/// </summary>
		internal FavoriteData GetActiveDeviceData()
		{
			FavoriteData result = null;
			IDeviceObject device = _comEditor.GetDeviceObject(false);
			if (device != null && device.CommunicationSettings is ICommunicationSettings2 && device.CommunicationSettings.Gateway != Guid.Empty)
			{
				result = DeviceCommunicationHelper.CreateFavoritePlcFromDevice(device, _btnStoreCommunicationSettingInProject.Checked);
			}
			return result;
		}

		/// <summary>
		/// Any exception from the frame lookup or the online manager is swallowed, so callers get
		/// null and must handle that case.
		/// </summary>
		internal IOnlineDevice GetOnlineDevice()
		{
			IOnlineDevice result = null;
			try
			{
				result = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid);
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Picks the default images, replaces each one with a custom image from the provider when
		/// the provider returns an Image for this device identification, and stretches only the
		/// replaced ones. It then reparents the pictures so that their transparent backgrounds show
		/// the connection image behind them.
		/// </summary>
		private void InitializeImages()
		{
			Image imageLaptop = Strings.ImageLaptop;
			Image imagePlc = Strings.ImagePlc;
			Image imageGateway = Strings.ImageGatewayKoscher;
			
			ICustomImageProvider customImageService = APEnvironment.TryCreateFirstCustomImageProvider();
			var devObject = _comEditor.GetDeviceObject(false);
			if (customImageService != null && devObject != null)
			{ 
				// get cutom device images:
				var customImagePlc = customImageService.GetCustomImageOrIcon(CustomImageType.SimpleComPagePlcImage, devObject.DeviceIdentification);
                if (customImagePlc is Image)
				{
					imagePlc = (Image) customImagePlc;
					_pbPlc.SizeMode = PictureBoxSizeMode.StretchImage;
				}

				var customImageLaptop = customImageService.GetCustomImageOrIcon(CustomImageType.SimpleComPageLaptopImage, devObject.DeviceIdentification);
                if (customImageLaptop is Image)
                {
					imageLaptop = (Image)customImageLaptop;
					_pbLaptop.SizeMode = PictureBoxSizeMode.StretchImage;
				}

				var customImageGateway = customImageService.GetCustomImageOrIcon(CustomImageType.SimpleComPageGatewayImage, devObject.DeviceIdentification);
                if (customImageGateway is Image)
                {
					imageGateway = (Image) customImageGateway;
					_pbGateway.SizeMode = PictureBoxSizeMode.StretchImage;
				}
			}

			// SetImages
			_pbPlc.Image = imagePlc;
			_pbLaptop.Image = imageLaptop;
			_pbGateway.Image = imageGateway;

			// Reparenting keeps the on-screen position by converting the location from this
			// control's client space to screen space and then to the new parent's client space.
			// The same two steps repeat for each picture below.
			Point p = this.PointToScreen(_pbLaptop.Location);
			p = _imageConnection.PointToClient(p);
			_pbLaptop.Parent = _imageConnection;
			_pbLaptop.Location = p;
			_pbLaptop.BackColor = Color.Transparent;

			p = this.PointToScreen(_pbGateway.Location);
			p = _imageConnection.PointToClient(p);
			_pbGateway.Parent = _imageConnection;
			_pbGateway.Location = p;
			_pbGateway.BackColor = Color.Transparent;

			p = this.PointToScreen(_pbPlc.Location);
			p = _imageConnection.PointToClient(p);
			_pbPlc.Parent = _imageConnection;
			_pbPlc.Location = p;
			_pbPlc.BackColor = Color.Transparent;

			p = this.PointToScreen(_imageUnderlayGateway.Location);
			p = _imageConnection.PointToClient(p);
			_imageUnderlayGateway.Parent = _imageConnection;
			_imageUnderlayGateway.Location = p;
			_imageUnderlayGateway.BackColor = Color.Transparent;

			p = this.PointToScreen(_imageUnderlayPlc.Location);
			p = _imageConnection.PointToClient(p);
			_imageUnderlayPlc.Parent = _imageConnection;
			_imageUnderlayPlc.Location = p;
			_imageUnderlayPlc.BackColor = Color.Transparent;

			// The overlays sit on the device and gateway pictures rather than on the background,
			// so their positions are converted into those pictures' client spaces.
			p = this.PointToScreen(_imageOverlayPlc.Location);
			p = _pbPlc.PointToClient(p);
			_imageOverlayPlc.Parent = _pbPlc;
			_imageOverlayPlc.Location = p;
			_imageOverlayPlc.BackColor = Color.Transparent;

			p = this.PointToScreen(_imageOverlayGateway.Location);
			p = _pbGateway.PointToClient(p);
			_imageOverlayGateway.Parent = _pbGateway;
			_imageOverlayGateway.Location = p;
			_imageOverlayGateway.BackColor = Color.Transparent;
		}

		/// <summary>
		/// Disabling claims ownership for the token passed in, and only the same token can
		/// re-enable, which clears the claim. Example: TriggerActivePath disables with token T; a
		/// call UpdateControlStates(true, null) made meanwhile returns because _ownerUI is T; the
		/// finally block's call with T enables and releases. A null token acts only while no token
		/// is held.
		/// </summary>
		private void UpdateControlStates(bool bEnabled, object ownerUI)
		{
			if (_comboPlcs.IsDisposed || _comboGateway.IsDisposed)
			{
				return;
			}

			if (_ownerUI == null)
			{
				_ownerUI = ownerUI;
			}

			if (_ownerUI != ownerUI)
			{
				// Not the owner or no owner!
				return;
			}

			if (bEnabled)
			{
				_ownerUI = null;
			}

			_toolStrip.Enabled = bEnabled;
			_comboGateway.Enabled = bEnabled;
			_comboPlcs.Enabled = bEnabled;
		}

		/// <summary>
		/// Clears and refills the device combo: the active device first, then each favorite whose
		/// identifier differs from the active one. The passed activeDevice is modified, because
		/// ACTIVE_POSTFIX is appended to its Identifier. Example: active "A" with favorites "A" and
		/// "B" gives the items "A" + postfix and "B". Selecting index 0 raises SelectedIndexChanged
		/// unless the caller set _bIgnoreEventsComboPlcs.
		/// </summary>
		private void UpdatePlcComboBox(FavoriteData activeDevice, List<FavoriteData> favorites)
		{
			if (_comboPlcs.IsDisposed)
			{
				return;
			}

			_comboPlcs.Items.Clear();
			_comboPlcs.Text = String.Empty;

			string stActiveIdentifier = String.Empty;
			if (activeDevice != null)
			{
				stActiveIdentifier = activeDevice.Identifier;
				activeDevice.Identifier = activeDevice.Identifier + ACTIVE_POSTFIX;
				_comboPlcs.Items.Add(activeDevice);
			}

			foreach (FavoriteData favorite in favorites)
			{
				if (favorite.Identifier != stActiveIdentifier)
				{
					_comboPlcs.Items.Add(favorite);
				}
			}

			if (_comboPlcs.Items.Count > 0)
			{
				_comboPlcs.SelectedIndex = 0;
				// A favorite is preselected but no active path exists yet, so the user is told to
				// press Enter.
				if (activeDevice == null)
				{
					_lbPlcInfo.Text = Strings.PressEnterToSetActivePath;
				}
			}
			else
			{
				if (_bCueSupported)
				{
					this._comboPlcs.Text = String.Empty;
				}
				else
				{
					this._comboPlcs.Text = Strings.NoActiveDevice;

				}
			}
		}

		/// <summary>
		/// Refills the gateway combo from the favorite gateways and selects the device's configured
		/// one. If the device has no gateway, it selects the first item. If the configured gateway
		/// is not among the favorites, or there are no favorites, it shows the empty state and
		/// resets both status lights. The returned IGateway may be null even when an item is
		/// selected, namely when the online manager does not know that guid.
		/// </summary>
		private IGateway UpdateGatewayComboBox()
		{
			if (_comboGateway.IsDisposed)
			{
				return null;
			}

			_comboGateway.Items.Clear();
			_comboGateway.Text = String.Empty;
			_lbGwInfo.Text = String.Empty;

			IGateway result = null;

			IDeviceObject device = _comEditor.GetDeviceObject(false);
			Guid guidActive = Guid.Empty;
			
			if (device != null && device.CommunicationSettings != null)
			{
				guidActive = device.CommunicationSettings.Gateway;
				IGateway gw = APEnvironment.OnlineMgr.GetGateway(guidActive);
				if (gw != null)
				{
					guidActive = gw.GatewayGuid;

					result = gw;
				}
			}

			// Stays -1 when no favorite matches. With duplicate guids, the last match wins.
			int index = -1;

			IList<FavoriteData> gateways = DeviceCommunicationHelper.GetFavoriteGateways();
			for (int i = 0; i < gateways.Count; i++)
			{
				_comboGateway.Items.Add(gateways[i]);
				if (gateways[i].Gateway == guidActive)
				{
					index = i;
				}
			}

			if (index < _comboGateway.Items.Count && index >= 0 && guidActive != Guid.Empty)
			{
				// jump to stored index:
				this._comboGateway.SelectedIndex = index;

				return result;
			}
			else if (guidActive == Guid.Empty && _comboGateway.Items.Count > 0)
			{
				//fall back to first gateway & jump to first index:
				this._comboGateway.SelectedIndex = 0;
				return result;
			}
			else
			{
				// nothing there so pretend this is the mode:
				if (_bCueSupported)
				{
					this._comboGateway.Text = String.Empty;
				}
				else
				{
					this._comboGateway.Text = Strings.NoActiveGateway;
				}
				this._onlineStateGateway = OnlineState.DontKnow;
				this._onlineStatePlc = OnlineState.DontKnow;
			}
			this._lbGwInfo.Text = string.Empty;
			return result;
		}

		#region IOnlinePage Members

		public string PageIdentifier
		{
			get { return "CommunicationPage"; }
		}

		public bool HasOnlineMode
		{
			get { return true; }
		}

		/// <summary>
		/// The page is disabled while the online device is connected. On going online outside
		/// simulation, both combos are rebuilt, errors while filling the device combo are
		/// swallowed, and the device light is set to Online.
		/// </summary>
		public bool IsOnline
		{
			set
			{
				IOnlineDevice onlineDevice = GetOnlineDevice();
				if (onlineDevice != null)
				{
					Enabled = !onlineDevice.IsConnected;
				}

				if (_bSimulationMode)
				{
					return;
				}
				
				if (value)
				{
					UpdateGatewayComboBox();

					_bIgnoreEventsComboPlcs = true;
					try
					{
						UpdatePlcComboBox(GetActiveDeviceData(), _favorites);
					}
					catch
					{
					}
					_bIgnoreEventsComboPlcs = false;
					// unselect text:
					if (_comboPlcs != null)
					{
						_comboPlcs.SelectionLength = 0;
					}
					if (_comboGateway != null)
					{
						_comboGateway.SelectionLength = 0;
					}
					_onlineStatePlc = OnlineState.Online;
				}
			}
		}

		/// <summary>
		/// The two info labels stay usable in online mode so that their text can still be selected
		/// and read.
		/// </summary>
		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				if (_bSimulationMode) 
				{
					return null;
				}
				
				return new List<Control>(new Control[] {_lbPlcInfo, _lbGwInfo});
			}
		}

		#endregion

		/// <summary>
		/// Marks the favorites for writing and requests the writable device object, the same call
		/// made elsewhere before settings are changed.
		/// </summary>
		private void SetProjectChanged()
		{
			_bChanged = true;
			_comEditor.GetDeviceObject(true);
		}

		/// <summary>
		/// On OK, the dialog's list replaces _favorites and the previous selection is found again
		/// by identifier and tracking mode; otherwise the first item is chosen. Handlers are not
		/// suppressed here, so each selection change runs _comboPlcs_SelectedIndexChanged and may
		/// trigger an active path.
		/// </summary>
		private void _btnManagePlcs_Click(object sender, EventArgs e)
		{
			SimpleComFavoritesDialog dlg = new SimpleComFavoritesDialog(_favorites, false);
			if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				SetProjectChanged();
				_favorites.Clear();
				_favorites.AddRange(dlg.GetFavorites());
				
				FavoriteData selected = _comboPlcs.SelectedItem as FavoriteData;
				UpdatePlcComboBox(GetActiveDeviceData(), _favorites);
				
				if (selected != null && selected.AddDeviceMode != DeviceTrackingMode.Dummy)
				{
					for (int i = 0; i < _comboPlcs.Items.Count; i++)
					{
						if (((FavoriteData)_comboPlcs.Items[i]).Identifier == selected.Identifier &&
							((FavoriteData)_comboPlcs.Items[i]).AddDeviceMode == selected.AddDeviceMode)
						{
							_comboPlcs.SelectedIndex = i;
							break;
						}
					}
				}
				else
				{
					if (_comboPlcs.Items.Count > 0)
					{
						_comboPlcs.SelectedIndex = 0;
					}
				}
			}
		}

		/// <summary>
		/// Saves the gateways only on OK. If the dialog added a gateway, the device is switched to
		/// it. The combo is then rebuilt from the device settings; if that leaves no selection, the
		/// previously selected guid is restored, and failing that the first item is chosen.
		/// </summary>
		private void _btnManageGateways_Click(object sender, EventArgs e)
		{
			SimpleComFavoritesDialog dlg = new SimpleComFavoritesDialog(DeviceCommunicationHelper.GetFavoriteGateways(), true);
			FavoriteData selected = _comboGateway.SelectedItem as FavoriteData;
			// save gateways, also when the command to add a gateway was used:
			if(DialogResult.OK == dlg.ShowDialog(APEnvironment.FrameForm))
			{
					DeviceCommunicationHelper.SaveFavoriteGateways(dlg.GetFavorites());
                IDeviceObject device = _comEditor.GetDeviceObject(false);
				if (device != null && dlg.LastAddedFavorite != null)
				{
					device.CommunicationSettings.Gateway = dlg.LastAddedFavorite.Data.Gateway;
					this._comboGateway.SelectedItem = dlg.LastAddedFavorite;
				}
			}

			// else merge changes:
				UpdateGatewayComboBox();
			bool bFound = false;
			if (_comboGateway.SelectedItem != null)
			{
				return;
			}
			if (selected != null)
			{
				for (int i = 0; i < _comboGateway.Items.Count; i++)
				{
					if (((FavoriteData) _comboGateway.Items[i]).Gateway == selected.Gateway)
					{
						_comboGateway.SelectedIndex = i;
						bFound = true;
						break;
					}
				}
			}
			if (!bFound && _comboGateway.Items.Count > 0)
			{
				_comboGateway.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// The selection is either a bare entry (not a dummy, with no descriptions and no gateway),
		/// which triggers an active path at once, or any other entry, which triggers only when its
		/// gateway differs from the selected gateway. The trigger runs after the text selection is
		/// cleared.
		/// </summary>
		private void _comboPlcs_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_bIgnoreEventsComboPlcs)
			{
				return;
			}

			if (_comboPlcs.IsDisposed)
			{
				return;
			}

			bool triggerActivePath = false;

			_lbPlcInfo.Text = String.Empty;
			// check if gateway is different:
			if (_comboPlcs.SelectedItem != null)
			{
				FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;
				if (data != null)
				{
					UpdatePlcDescription(data);
					// The negated test picks out bare favorites, such as ones typed in with Add to
					// favorites. UpdatePlcDescription above leaves _lbPlcInfo empty for them.
					if (!(data.AddDeviceMode != DeviceTrackingMode.Dummy
						&& data.Descriptions.Count == 0 && data.Gateway == Guid.Empty 
						&& _lbPlcInfo.Text.Length == 0))
					{
						triggerActivePath = CheckForTriggerPath(data);
					}
					else if (_lbPlcInfo.Text.Length == 0) // description could not be read & no gateway so show text to trigger scan
					{
						_lbPlcInfo.Text = Strings.PressEnterToSetActivePath;
						_onlineStatePlc = OnlineState.DontKnow;
						triggerActivePath = true;
					}
				}
			}

			// unselect text:
			if (_comboPlcs != null)
			{
				_comboPlcs.SelectionLength = 0;
			}

			// Set active path for download, because we have selected another PLC
			if (triggerActivePath)
			{
				TriggerActivePathCommand();
			}
		}

		/// <summary>
		/// Returns true and shows the Enter hint only when a gateway is selected and its guid
		/// differs from the entry's gateway. A device entry with an empty gateway therefore counts
		/// as different. With no gateway selected, the result is false.
		/// </summary>
		private bool CheckForTriggerPath(FavoriteData plcData)
		{
			FavoriteData gwData = _comboGateway.SelectedItem as FavoriteData;
			//check if gateway is different if so we need to notify the user that he has to press enter to start trigger path:
			if (gwData != null && gwData.Gateway != plcData.Gateway)
			{
				_lbPlcInfo.Text = Strings.PressEnterToSetActivePath;
				_onlineStatePlc = OnlineState.DontKnow;
				return true;
			}
			return false;
		}


		/// <summary>
		/// Add's key-value pair to description, if data is null or not supports description than description is cleared.
		/// </summary>
		/// <param name="data">data to include</param>
		private void UpdatePlcDescription(FavoriteData data)
		{
			// Each description pair becomes the key followed by a colon, a newline, the value and
			// a blank line. Example: ("Name", "PLC1") gives "Name:", then "PLC1", then an empty
			// line. Dummy entries and null clear the label only.
			_lbPlcInfo.Text = string.Empty;
			if (data != null && data.AddDeviceMode != DeviceTrackingMode.Dummy)
			{
				foreach (Tuple<string, string> entry in data.Descriptions)
				{
					_lbPlcInfo.Text += entry.Item1 + ":" + Environment.NewLine;
					_lbPlcInfo.Text += entry.Item2 + Environment.NewLine + Environment.NewLine;
				}
			}
		}

		/// <summary>
		/// Resets both lights and lets ResetActivePathToDevice drop an address that belongs to
		/// another gateway. It then syncs the device combo text: the full active text if the
		/// entry's gateway matches, otherwise the identifier without ACTIVE_POSTFIX plus the Enter
		/// hint.
		/// </summary>
		private void _comboGateway_SelectedIndexChanged(object sender, EventArgs e)
		{
			this._lbGwInfo.Text = string.Empty;
			Guid gatewayGuid = Guid.Empty;
			if (_comboGateway.SelectedItem != null && _comboGateway.SelectedItem is FavoriteData)
			{
                UpdateGwDescription((FavoriteData)_comboGateway.SelectedItem);
                gatewayGuid = ((FavoriteData) _comboGateway.SelectedItem).Gateway;
			}

			// unselect text:
			if (_comboGateway != null)
			{
				_comboGateway.SelectionLength = 0;
			}
			this._onlineStateGateway = OnlineState.DontKnow;
			this._onlineStatePlc = OnlineState.DontKnow;

			//if we switch to a different gateway make sure to reset the active path:
			ResetActivePathToDevice(gatewayGuid);
			if (_comboPlcs != null && _comboPlcs.SelectedItem != null)
			{
				//which gateway are we supposed to be at:
				FavoriteData favoritePlc = _comboPlcs.SelectedItem as FavoriteData;

				if (favoritePlc != null && favoritePlc.Gateway != Guid.Empty)
				{
					//if our active gateway is now the same for the active path, restore it...
					if (favoritePlc.Gateway == gatewayGuid)
					{
						//gateways are active, restore it:
						_comboPlcs.Text = favoritePlc.Identifier;
						UpdatePlcDescription(favoritePlc);
					}
					else
					{
						//we are not at where we are trying to go, show stripped identifier and wait for enter trigger path:
						string stPlcIdentifier = favoritePlc.Identifier;
						if (stPlcIdentifier.EndsWith(ACTIVE_POSTFIX))
						{
							// remove " (active)":
							stPlcIdentifier = stPlcIdentifier.Replace(ACTIVE_POSTFIX, "");
						}
						_comboPlcs.Text = stPlcIdentifier;
						_lbPlcInfo.Text = Strings.PressEnterToSetActivePath;
					}
				}
			}
			// Clearing the probe time and the in-progress flag lets the next timer tick probe the
			// newly selected gateway at once, even if an older probe has not finished.
			_dtLastGatewayConnect =  new DateTime(0);	
			this._bUpdatingGatewayOnlineState = false;
		}


		/// <summary>
		/// //if we switch to a different gateway make sure to reset the active path:
		/// </summary> 
		/// <param name="guidGateway">the current gateway address</param>
		private void ResetActivePathToDevice(Guid guidGateway)
		{

			// Clears the device address only when the device has a gateway, that gateway differs
			// from the new one, and an address is set. For example, a device on gateway G1 with an
			// address, after the user picks G2, loses the address and the combo text. An empty
			// guid counts as different. Whenever a device exists, the editor is saved: Save(true)
			// after a change, Save(false) otherwise.
			IDeviceObject device = _comEditor.GetDeviceObject(false);

			if (device != null)
			{
				bool bDirty = false;
				try
				{
					this._bInUpdate = true;

					if (device.CommunicationSettings != null && device.CommunicationSettings.Gateway != Guid.Empty
						&& device.CommunicationSettings.Gateway != guidGateway && device.CommunicationSettings.Address != null)
					{
						//gateways are different so throw away the device name:
						this._comboPlcs.Text = string.Empty;
						this._comboPlcs.SelectedItem = null;
						device = _comEditor.GetDeviceObject(true);
						bDirty = true;
						device.CommunicationSettings.Address = null;
					}
				}
				finally
				{
					this._bInUpdate = false;
					if (device != null)
					{
						//Can be heavy, but is saver than leaving the device dirty!
						if (bDirty)
						{
							_comEditor.DeviceEditorFrame.Editor.Save(true);
						}
						else
						{
							_comEditor.DeviceEditorFrame.Editor.Save(false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Add's key-value pair to description, if data is null or not supports description than description is cleared.
		/// </summary>
		/// <param name="data">data to include</param>
		private void UpdateGwDescription(FavoriteData data)
		{
			// The scanning label is only set here, never cleared; UpdateGwOnlineState clears it on
			// the next tick.
			_lbGwInfo.Text = string.Empty;
			if (data != null)
			{
				if (_comEditor.IsGatewayScanning(data.Gateway))
				{
					_lbScanning.Text = Strings.GWScanningLabel;
				}

				foreach (Tuple<string, string> entry in data.Descriptions)
				{
					_lbGwInfo.Text += entry.Item1 + ":" + Environment.NewLine;
					_lbGwInfo.Text += entry.Item2 + Environment.NewLine + Environment.NewLine;
				}
			}
		}

		/// <summary>
		/// Return starts the active path. Letters, digits, Backspace and Ctrl combinations mean the
		/// text is being edited, so the Enter hint is shown.
		/// </summary>
		private void _comboPlcs_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
			{
				TriggerActivePathCommand();
			}
			else if ((e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z) || (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) ||
				e.KeyCode == Keys.Back || e.Control)
			{
				_lbPlcInfo.Text = Strings.PressEnterToSetActivePath;
			}
		}

		/// <summary>
		/// This button will scan the currently selected gateway or if the currently selected device is simple 
		/// communication device it will try to find the next matching serial or TCP/IP gateway.
		/// </summary>
		private void _btnScanNetwork_Click(object sender, EventArgs e)
		{
			// Timer polling is paused for the whole scan. With no selection but at least one
			// gateway, the first gateway is probed, and _updateGatewayAfterCheck makes
			// EndUpdateOnlineState run ScanNetwork when the probe ends. If no probe starts, the
			// flag stays set until some later probe ends.
			this._bPauseStatusUpdates = true;
			try
			{
				FavoriteData gateway = null;
				if (_comboGateway.SelectedItem != null)
				{
					gateway = _comboGateway.SelectedItem as FavoriteData;
					ScanNetwork(gateway.Gateway);
				}
				else if (_comboGateway.Items.Count > 0)
				{
					//trigger selection of first gateway and go to online state:
					gateway = _comboGateway.Items[0] as FavoriteData;
					this._updateGatewayAfterCheck = true;
					this.UpdateGwOnlineState(gateway.Gateway);
				}
			}
			finally
			{
				// ScanNetwork may use the volatile name and address through
				// TriggerActivePathCommand before this runs. Clearing them here keeps them from
				// leaking into later active-path calls.
				_stVolatileNodeName = String.Empty;
				_volatileAddress = null;
				_bPauseStatusUpdates = false;
			}
		}

		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Too risky")]
		private void ScanNetwork(Guid gatewayGuid)
		{
			// The scan needs a known gateway whose light is Online; otherwise the user is sent to
			// check the gateway settings.
			if (Guid.Empty == gatewayGuid)
			{
				APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
				return;
			}

			IGateway gateway = APEnvironment.OnlineMgr.GetGateway(gatewayGuid);

		   
			if (this._onlineStateGateway != OnlineState.Online || gateway == null)
			{
				APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
				return;
			}

			IDeviceObject device = _comEditor.GetDeviceObject(false);
			if (device != null && device.DeviceIdentification != null)
			{
				// Disabled with a null token, so this works only while no other caller holds the
				// controls.
				UpdateControlStates(false, null);
				
				// An overridden identification, when present, filters the scan in place of the
				// device's own identification.
				IDeviceIdentification ident = DeviceCommunicationHelper.GetOverridenDeviceIdentification(device);
				if (ident == null)
				{
					ident = device.DeviceIdentification;
				}
				
				DialogResult result = DialogResult.None;
				
				Guid guidGateway = Guid.Empty;
				IDeviceAddress address = null;
				
				// Look for custom service first! 2 dialogs are not stackable (first should close)
				ISelectDeviceService customSelector = DeviceCommunicationHelper.GetCustomSelectDeviceProvider();
				
				// Stays false on the custom-selector path, so results from a custom selector
				// always take the plain-address branch below.
				bool bNoNameDuplicates = false;
				
				if (customSelector == null)
				{
					SelectOnlineDeviceDialog dialog = new SelectOnlineDeviceDialog(ident, gateway, true);

					result = dialog.ShowDialog(APEnvironment.FrameForm);

					UpdateControlStates(true, null);

					guidGateway = dialog.GetSelectedGatewayGuid;
					address = dialog.GetSelectedDeviceAddress;
					bNoNameDuplicates = !dialog.HasNameDuplicates;
				}
				else
				{
					// jump in custom select device service:
					try
					{
						string stGateway = null;
						IDeviceIdentification overrideIdent = null;
											
						// The custom service may return a gateway name and a replacement
						// identification. A gateway name replaces the current gateway only when
						// the online manager resolves it.
						customSelector.Invoke(APEnvironment.FrameForm, out stGateway, out address, out overrideIdent);
					   
						// Update gateway from service using: 
						if (!String.IsNullOrEmpty(stGateway))
						{
							gateway = APEnvironment.OnlineMgr.GetGateway(stGateway);
							Debug.Assert(gateway != null, "Custom Select Device Service must return a valid gateway name!");
						}
						
						if (gateway != null)
						{
							guidGateway = gateway.GatewayGuid;
						}
						
						if (overrideIdent != null)
						{
							ident = overrideIdent;
						}
						
						result = DialogResult.OK;
					}
					catch (Exception ex)
					{
						// A silent cancel is not reported. result stays None, so nothing below is
						// applied.
						if (!(ex is SilentOperationCancelledException))
						{
							APEnvironment.MessageService.Error(ex.Message, "Error_CustomDeviceService_ScanFailed");
						}
					}
					finally
					{
						// restore UI:
						UpdateControlStates(true, null);
					}
				}


				// A result is applied only with OK, a gateway and an address. The address text X
				// is shown as "[X]", the bracketed form that _btnAddToFavorites_Click strips with
				// Substring(1, Length - 2).
				if (result == DialogResult.OK && Guid.Empty != guidGateway && null != address)
				{
					this._onlineStateGateway = OnlineState.Online;

					// since new address is OK use this for determining the new combobox text:
					string stValidAddress = "[" + address + "]";

					if (_comboPlcs.IsDisposed)
					{
						return;
					}

					IOnlineDevice onlDevice = GetOnlineDevice();
					SetGateway(device, guidGateway);

					IDeviceAddress2 addr2 = address as IDeviceAddress2;
					// Name tracking is used only when the scanned address carries a node name, the
					// dialog saw no duplicate names, the online device handles name-tracking
					// warnings and the settings are type 7.
					if (addr2 != null &&
						addr2.VolatileNodeName != null
						&& bNoNameDuplicates
						&& onlDevice is ICanHandleAddressChangeWarningForNameTracking
						&& device?.CommunicationSettings is ICommunicationSettings7)
					{
						MaybeSetScanResult(device, address, stValidAddress, addr2.VolatileNodeName);
					}
					else
					{
						_comboPlcs.Text = stValidAddress;
						// A plain address is used, so name tracking from the scan is switched off.
						SetDefaultAdressTrackingFlag(device, false);
					}

					TriggerActivePathCommand();
				   
					// update control states of encryption button: 
					this.UpdateEncryptionControlStates(true);
				}
			}
		}

		/// <summary>
		/// Does not write the device settings. It only selects the matching gateway in the combo
		/// when the device's gateway differs and nothing is selected, which raises the gateway
		/// selection handler.
		/// </summary>
		private void SetGateway(IDeviceObject device, Guid gatewayGuid)
		{
			//set gateway in disposable object:
			if (device.CommunicationSettings.Gateway != gatewayGuid)
			{
				if (this._comboGateway.SelectedIndex < 0)
				{
					// gateway in combobox is not selected, so search for item;
					FavoriteData selected = this._comboGateway.Items.Cast<FavoriteData>().FirstOrDefault(x => x.Gateway == gatewayGuid);
					if (selected != null)
					{
						int itemIndex = this._comboGateway.Items.IndexOf(selected);
						if (itemIndex >= 0)
						{
							this._comboGateway.SelectedIndex = itemIndex;
						}
					}
				}
			}
		}

		/// <summary>
		/// Switches name tracking on first. The node name goes into the combo and the volatile
		/// cache only if that succeeded and the helper does not accept the name as an IP address;
		/// otherwise the bracketed address is shown. In the IP case, the tracking flag stays
		/// switched on.
		/// </summary>
		private void MaybeSetScanResult(IDeviceObject device, IDeviceAddress address, string stValidAddress, string volatileNodeName)
		{
			IPAddress ip;
			ushort port;
			if(SetDefaultAdressTrackingFlag(device, true) && 
				!DeviceCommunicationHelper.IsValidIPAddress(volatileNodeName, out ip, out port)) 
				// name tracking has been activated. Invalid IP address given (note: "device.Scan" does no name resolution) 
			{
			    // set combobox to volatileNodeName
				this._stVolatileNodeName = (address as IDeviceAddress2).VolatileNodeName;
				this._volatileAddress = address as IDeviceAddress3;
				this._comboPlcs.Text = this._stVolatileNodeName;
				//We have a volatile node name, so store that for setactivepath command
				//Volatile node will be removed in SetActivePath. The only reason to save it, is handling this
				//in the combobox scan handler of this class.
			}
			else
			{
				// set normally
				this._comboPlcs.Text = stValidAddress;
			}
		}

		/// <summary>
		/// Sets the adress tracking flag in the communication settings of the device().
		/// </summary>
		/// <param name="device">The Device with the communication settings</param>
		/// <param name="setActive">If true, Name tracking is set active</param>
		/// <returns>False, if flag can't be set</returns>
		private bool SetDefaultAdressTrackingFlag(IDeviceObject device, bool setActive)
		{
			// Returns true without writing when the flag already has the wanted value. Otherwise
			// it writes through the writable object and saves with the outcome in the finally
			// block. It returns false for a null device or settings that are not type 7.
			if (device != null && device.CommunicationSettings is ICommunicationSettings7)
			{
				IDeviceObject writeableObject = null;
				var settings = device.CommunicationSettings as ICommunicationSettings7;
				var isOK = true;
				if (settings.IsNameTrackingFromScanActive == setActive)
				{
					// no action if flag is already OK.
					return true;
				}
				try
				{
					writeableObject = _comEditor.GetDeviceObject(true);
					(writeableObject.CommunicationSettings as ICommunicationSettings7).IsNameTrackingFromScanActive = setActive;
				}
				catch
				{
					isOK = false;
				}
				finally
				{
					if (writeableObject != null)
					{
						_comEditor.DeviceEditorFrame.Editor.Save(isOK);
					}

				}
				return isOK;
			}
			return false;
		}

		private void TriggerActivePathCommand()
		{
			// With ICommandManager3, the device editor frame is made the active view so that the
			// set-active-path command acts on this device. Otherwise SetActivePath runs directly.
			if (APEnvironment.Engine.CommandManager is ICommandManager3)
			{
				APEnvironment.Engine.Frame.ActiveView = _comEditor.DeviceEditorFrame;
				(APEnvironment.Engine.CommandManager as ICommandManager2).ExecuteCommand(DeviceCommunicationHelper.CMD_SET_ACTIVE_PATH, new string[0]); // Thats the right command (other environment also use that)
			}
			else
			{
				SetActivePath();
			}
		}

		/// <summary>
		/// Sets device to selected plc and gateway.
		/// Trigered by the set active path command or ui.
		/// </summary>
		internal void SetActivePath()
		{
			// Needs device text other than the bare postfix and a selected gateway favorite. If
			// the gateway is not Online yet, it pumps messages for up to 500 ms, which lets timer
			// ticks run UpdateGwOnlineState and possibly flip the state. If the selected gateway
			// is already scanning, nothing happens.
			if (_comboPlcs.IsDisposed || _comboGateway.IsDisposed)
			{
				return;
			}

			if (!String.IsNullOrEmpty(_comboPlcs.Text) && _comboPlcs.Text != ACTIVE_POSTFIX 
				&& _comboGateway.SelectedItem != null && _comboGateway.SelectedItem is FavoriteData)
			{
				if (this._onlineStateGateway != OnlineState.Online)
				{
					DateTime waitedOn = DateTime.UtcNow;
					var waited = new TimeSpan(0, 0, 0, 0, 500); // 500 ms
					while (DateTime.UtcNow - waitedOn < waited)
					{
						Application.DoEvents();
						// This gives device a chance to get connected and maybe changes the state to Online 
						// (important if we trigger after adding new device)
						if (this._onlineStateGateway == OnlineState.Online)
				            break;
		            }
		            if (this._onlineStateGateway != OnlineState.Online)
		            {
		                // still not connected => ask to Scan Network or Check GW settings
		                APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
		                return;
		            }
		        }

				// Replace removes every occurrence of the postfix. Example: "PLC1" +
				// ACTIVE_POSTFIX becomes "PLC1".
				string stArg1 = _comboPlcs.Text;
				if (stArg1.EndsWith(ACTIVE_POSTFIX)) 
				{
					// remove " (active)":
					stArg1 = stArg1.Replace(ACTIVE_POSTFIX, "");
				}
				var trackingMode = DeviceCommunicationHelper.DetermineAddDeviceMode(stArg1);

				var gState = ((FavoriteData)_comboGateway.SelectedItem).Gateway;
                
				if (!_comEditor.IsGatewayScanning(gState))
				{
					//Only exhange gateway if intended to resolve
					if (trackingMode != DeviceTrackingMode.SystemAddress && _volatileAddress == null)
						_comEditor.TrackGatewayStartScan(gState, false);
					TriggerActivePath(gState, stArg1, trackingMode);
				}
			}
		}

		void TriggerActivePath(Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode)
		{
			// Handlers of BeforeActivePathChanged veto by setting Exception on these arguments.
			var args = new CancelEventArgsEx();
			var onlDev = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid);
			if (!this.TriggerActivePathSubCheckPreconditions(args, onlDev, stIdentifier))
			{
				return;
			}

			// Token local to this call: only the finally block below can re-enable the controls,
			// whatever else runs meanwhile.
			var ownerUI = new object();

			UpdateControlStates(false, ownerUI);
			this._onlineStatePlc = OnlineState.DontKnow;

			_lbPlcInfo.Text = Strings.ScanningForDevice;

			this._trackingMode = trackingMode;

			try
			{
				// Despite the name, this carries the store-in-project check state into
				// SetActivePath and into the favorite entry.
				bool bSetActivePath = this._btnStoreCommunicationSettingInProject.Checked;
				
				this._lbPlcInfo.Text = Strings.PressEscToCancelScan;				
				// Focus keeps keystrokes on this control, so Escape reaches ProcessDialogKey and
				// can stop the retry loop.
				this.Focus();

				Exception exception;
				if (this.TriggerActivePathSubSetActivePathWithRetry(guidGateway, stIdentifier, trackingMode, bSetActivePath, out exception))
				{
					IDeviceObject device = _comEditor.GetDeviceObject(false);

					FavoriteData newEntry = null;
					if (device != null)
					{
						newEntry = DeviceCommunicationHelper.CreateFavoritePlcFromDevice(device, bSetActivePath);
						this._onlineStatePlc = OnlineState.Online;
						
						// triggered by set active path command a search for children is required:
						if (trackingMode == DeviceTrackingMode.IPAddressTcp || trackingMode == DeviceTrackingMode.SystemAddress)
						{
							DeviceCommunicationHelper.SetActivePathForChildPlc(device, _comEditor.DeviceEditorFrame.Editor);
						}
					}

					UpdatePlcComboBox(newEntry, _favorites);

					// This path fills the combo with handlers muted, as the wizard does, so
					// SelectedIndexChanged did not write the description and it is written here.
					if (_bIgnoreEventsComboPlcs)
					{
						UpdatePlcDescription(newEntry);
					}

					if (ActivePathChanged != null)
					{
						ActivePathChanged(this, new EventArgs());
					}
				}
				else
				{
					this._onlineStatePlc = OnlineState.DontKnow;
					this.TriggerActivePathSubMaybeReportExceptions(exception);
					// On failure, the hint and select-all run here, and the finally block then
					// also focuses the combo.
					this.TriggerActivePathSubUpdateUI(true);
				}
			}
			finally
			{
				UpdateControlStates(true, ownerUI);
				this.TriggerActivePathSubUpdateUI(false);
			}
		}

		/// <summary>
		/// Checked in order: the identifier must be valid Unicode, the device must not be
		/// connected, and no BeforeActivePathChanged handler may veto. The first failure shows its
		/// message and stops.
		/// </summary>
		private bool TriggerActivePathSubCheckPreconditions(CancelEventArgsEx args, IOnlineDevice online, string identifier)
		{
			string stIdentifierMessage;
			if (!DeviceCommunicationHelper.IsValidUnicodeIdentifier(identifier, out stIdentifierMessage))
			{
				APEnvironment.MessageService.Error(Strings.ErrorInvalidDeviceInformation, "Error_ActivePathCannotBeChanged_InvalidUtf16");
				return false;
			}

			if ((online != null) && online.IsConnected)
			{
				APEnvironment.MessageService.Error(Strings.ErrActivePathCannotBeChangedWhileOnline, "Error_ActivePathCannotBeChangedWhileOnline");
				return false;
			}

			if (this.BeforeActivePathChanged != null)
			{
				this.BeforeActivePathChanged(this, args);
				if (args.Exception != null)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Calls SetActivePath once, then retries only while the failure is a
		/// DeviceNotReadyYetException. The wait is one second per try, up to 60 tries, so the user
		/// sees the wait text for about a minute at most. The wait pumps messages, so Escape can
		/// stop it through _abortRetryScan, which ProcessDialogKey sets.
		/// </summary>
		private bool TriggerActivePathSubSetActivePathWithRetry(Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode, bool bStoreCommunicationSettingInProject, out Exception exception)
		{
			// Example: the device is not ready twice, then ready. The first call fails; i=0 shows
			// ".", waits 1 s and calls again, which fails; i=1 shows "..", waits and succeeds; i=2
			// breaks and true is returned after about 2 s. With no success, 61 calls are made in
			// total.
			var result = this._comEditor.SetActivePath(
					guidGateway,
					stIdentifier,
					trackingMode,
					bStoreCommunicationSettingInProject,
					_stVolatileNodeName,
					_volatileAddress,
					out exception);

			int retryCount = 60; // how often should the "please wait" device connect screens be tried before offering up?
			_abortRetryScan = false;
			var waitForDevice = Strings.PressEscToCancelScan + Environment.NewLine + Environment.NewLine + Strings.WaitForDevice;
			string progressDots = "";
			for (int i = 0; i < retryCount; i++)
			{
				if (_abortRetryScan)
				{
					break; // canceled by user
				}

                // If exception was 0x80410714 => wait for device and retry - as the device may have taken some time to reboot
                if (result || !(exception is DeviceNotReadyYetException))
				{
                    break; // success
                }

                progressDots += ".";
                this._lbPlcInfo.Text = waitForDevice + Environment.NewLine + progressDots;
                // The wait sleeps in 10 ms slices between message pumps, so Escape is seen within
                // about 10 ms.
                DateTime waitStart = DateTime.UtcNow;
                while (DateTime.UtcNow - waitStart < TimeSpan.FromSeconds(1) && !_abortRetryScan)
                {
                    Application.DoEvents(); // wait a second, keep UI responsive
                    Thread.Sleep(10);
                }
                if (_abortRetryScan)
                {
                    break; // canceled by user
                }
                result = this._comEditor.SetActivePath(guidGateway, stIdentifier, trackingMode, bStoreCommunicationSettingInProject, _stVolatileNodeName, _volatileAddress, out exception);

				//Retry until timeout or cancel by user
			}

			return result;
		}

		/// <summary>
		/// Maps the failure to one message, checking types in a fixed order. A null exception falls
		/// through to the no-device-responding default.
		/// </summary>
		private void TriggerActivePathSubMaybeReportExceptions(Exception exception)
		{
			// IMPORTANT NOTE: Exception strings should not be localised! The strings appear in support guides online and get translated there.

			if (exception is CancelledByUserException)
			{
				return; // errors (user-cancelled) that should be ignored here as well
			}

			var ex1 = exception as InteractiveLoginFailedException;
			if (ex1 != null)
			{
				if (ex1.ShouldBeHandledSilently)
				{
					return; // handled previously by calling function, ignore here
				}
				APEnvironment.MessageService.Error(exception.Message, "Error_InteractiveLoginException");
				return;
			}

			if (exception is SilentOperationCancelledException)
			{
				return;
			}

			TargetMismatchException2 ex2 = exception as TargetMismatchException2;
			if (ex2 != null)
			{
				// An OEM customization may register a handler for target mismatches. Only when it
				// is missing or returns false is the formatted message shown. Either way the
				// device light turns Offline.
				Func<TargetMismatchException2, bool> handler;
				bool bHandledByOem = false;
				if (APEnvironment.Engine.OEMCustomization.HasValue("OnlineManager", "TargetMismatchHandler"))
				{
					handler = APEnvironment.Engine.OEMCustomization.GetValue("OnlineManager", "TargetMismatchHandler") as Func<TargetMismatchException2, bool>;
					bHandledByOem = handler?.Invoke(ex2) == true;
				}

				// Otherwise handle it
				if (!bHandledByOem)
				{
					var formattedMsg = DeviceCommunicationHelper.GetFormattedExceptionString(exception);
					APEnvironment.MessageService.Error(formattedMsg, "Error_ActivePathFailedWrongTarget");
				}
				this._onlineStatePlc = OnlineState.Offline;
				return;
			}

			if (exception is GWNumRequestsException)
			{
				APEnvironment.MessageService.Error(DeviceCommunicationHelper.GetFormattedExceptionString(exception), "Error_ActivePathFailedGatewayBusy");
				return;
			}

			if (exception is TlsCommunicationException)
			{
				APEnvironment.MessageService.Error(exception.Message, "Error_ActivePathFailed_TlsException");
				return;
			}

			if (exception is DeviceNotReadyYetException) // error 0x80410714 = device not ready for internal reasons, try again later
			{
				APEnvironment.MessageService.Error(exception.Message, "Error_ActivePathFailed_DeviceNotReadyException");
				return;
			}

			if (exception is AuthenticationFailedException)
			{
				APEnvironment.MessageService.Error(exception.Message, "Error_InvalidUserAuthentication");
				return;
			}

			var ex3 = exception as OnlineManager2Exception;
			if ((ex3 != null) && (ex3.ErrorCode == 70)) // error = user mgmt not activated
			{
				APEnvironment.MessageService.Error(exception.Message, "Error_ActivateUserManagement");
				return;
			}

			// default errors:
			APEnvironment.MessageService.Error(Strings.Info_NoDeviceResponding, "Error_NoDeviceResponding");
		}

		/// <summary>
		/// true shows the Enter hint and selects the combo text for retyping; false only focuses
		/// the combo.
		/// </summary>
		private void TriggerActivePathSubUpdateUI(bool shouldSelectAll)
		{
			if (shouldSelectAll)
			{
				this._lbPlcInfo.Text = Strings.PressEnterToSetActivePath;
				if (!this._comboPlcs.IsDisposed && this._comboPlcs.Items.Count > 0)
				{
					this._comboPlcs.SelectAll();
				}
			}
			else if (!this._comboPlcs.IsDisposed)
			{
				this._comboPlcs.Focus();
			}
		}

		/// <summary>
		/// This button triggers the wizard to add a new gateway, also it kills the gateway config dialog and recreates it.
		/// </summary>
		private void _btnAddGateway_Click(object sender, EventArgs e)
		{
			// Rebuilds the gateway combo only when the helper returns a new gateway.
			if (null != DeviceCommunicationHelper.AddGatewayWithDialogue())
			{
				this.UpdateGatewayComboBox();
			}
		}

		/// <summary>
		/// Adds the combo text, without ACTIVE_POSTFIX, as a favorite unless that identifier
		/// already exists. The type is chosen in order: a system address first (its inner text is
		/// stored as the address, so "[X]" stores "X"), then an IP address, then a name. Anything
		/// else is rejected with an error.
		/// </summary>
		private void _btnAddToFavorites_Click(object sender, EventArgs e)
		{
			if (_comboPlcs.Text != String.Empty)
			{
				string stIdentifier = _comboPlcs.Text;
				if (stIdentifier.EndsWith(ACTIVE_POSTFIX)) 
				{
					// remove " (active)":
					stIdentifier = stIdentifier.Replace(ACTIVE_POSTFIX, "");
				}
				// check if favorite is already known (active also stored as favorite!)
				foreach (FavoriteData data in _favorites)
				{
					if (data.Identifier == stIdentifier)
					{
						// no need to add or disable button for mode etc:
						return;
					}
				}
				
				DeviceTrackingMode trackingMode;
				string add = String.Empty;
				IPAddress ipAddress;
				ushort port;
			
				if (DeviceCommunicationHelper.IsValidSystemAddress(stIdentifier))
				{
					add = stIdentifier.Substring(1, stIdentifier.Length - 2);
					trackingMode = DeviceTrackingMode.SystemAddress;
				}
				else if (DeviceCommunicationHelper.IsValidIPAddress(stIdentifier, out ipAddress, out port))
				{
					trackingMode = DeviceTrackingMode.IPAddressTcp;
				}
				else if (DeviceCommunicationHelper.IsValidName(stIdentifier))
				{
					trackingMode = DeviceTrackingMode.Name;
				}
				else
				{
					APEnvironment.MessageService.Error(Strings.InvalidDeviceName, "Error_InvalidDeviceName");
					return;
				}

				FavoriteData newFavorite = new FavoriteData(stIdentifier, trackingMode, add);
				_favorites.Add(newFavorite);
				SetProjectChanged();
			}
		}

		private void _btnFilterNetworkScans_Click(object sender, EventArgs e)
		{
			// Written straight to the options, unlike favorites, which wait for _bChanged.
			OptionsHelper.FilterByTargetID = _btnFilterNetworkScans.Checked;
		}

		private void _btnConfirmedOnlineMode_Click(object sender, EventArgs e)
		{
			// CheckOnClick has already toggled Checked, so it holds the new value here. An
			// unsupported device gets the toggle undone. Whenever a device exists, the editor is
			// saved.
			if (_bInUpdate)
				return;
			IDeviceObject device = _comEditor.GetDeviceObject(true);
			try
			{
				this._bInUpdate = true;
				if (device != null && DeviceCommunicationHelper.HasSecureOnlineMode(device.CommunicationSettings, device))
				{
					DeviceCommunicationHelper.SetSecureOnlineMode(device.CommunicationSettings, _btnConfirmedOnlineMode.Checked, device);
				}
				else
				{
					// restore state of checkbox:
					_btnConfirmedOnlineMode.Checked = !_btnConfirmedOnlineMode.Checked;
				}
			}
			finally
			{
				this._bInUpdate = false;
				if (device != null)
				{
					//Can be heavy, but is saver than leaving the device dirty!
					_comEditor.DeviceEditorFrame.Editor.Save(true);
				}
			}
		}

		internal string ChangeDeviceName()
		{
			// Returns the name entered in the rename dialog. It returns an empty string when the
			// selection is not a real active device, the device has no gateway or address, or the
			// dialog is cancelled.
			string stNewName = String.Empty;
			if (_comboPlcs.SelectedItem != null)
			{
				FavoriteData selected = _comboPlcs.SelectedItem as FavoriteData;
				if (selected != null && selected.Gateway != Guid.Empty && selected.AddDeviceMode != DeviceTrackingMode.Dummy)
				{
					selected = GetActiveDeviceData();
				   
					if (selected != null)
					{
						IDeviceObject device = _comEditor.GetDeviceObject(false);
						if (device != null && device.CommunicationSettings is ICommunicationSettings2 && 
							device.CommunicationSettings.Gateway != Guid.Empty && device.CommunicationSettings.Address != null)
						{
							string stOldName = (device.CommunicationSettings as ICommunicationSettings2).Name;
							ChangeDeviceNameForm dlgRename = new ChangeDeviceNameForm();
							dlgRename.Initialize(stOldName);
							if (dlgRename.ShowDialog(this) == DialogResult.OK)
							{
								stNewName = dlgRename.NewName;
							}
						}
					}
				}
			}
			return stNewName;
		}

		/// <summary>
		/// Tries to connect to device and renames it.
		/// </summary>
		/// <param name="stNewName">the new device name</param>
		internal void ConnectForChangingDeviceName(string stNewName)
		{
			// Connects, writes the node name, and disconnects again. A return code of 0 is
			// success; two other codes mean renaming is not supported; anything else fails.
			// Connection errors become DeviceNotConnectedException, except login failures handled
			// silently, which return quietly.
			IDeviceObject device = _comEditor.GetDeviceObject(false); // not writeable, to avoid 100% CPU load
			
			if (APEnvironment.OnlineMgr.GetGateway(device.CommunicationSettings.Gateway) != null)
			{
				var onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(((IObject)device).MetaObject.ObjectGuid) as IOnlineDevice5;
				if (onlineDevice != null)
				{
					if (!DeviceAddressHandler.CheckIfValidAddressForConnection(onlineDevice.GetDeviceAddressInUse()))
					{
						APEnvironment.MessageService.Error(Strings.InvalidAddressSpecification, "Error_InvalidAddressSpecification");
						return;
					}

					try
					{
						Cursor = Cursors.WaitCursor;
						onlineDevice.Connect();
						Cursor = Cursors.Default;
					}
					catch (Exception ex)
					{
						Cursor = Cursors.Default;
						var stError = Strings.RenamingDeviceFailed + " " + Strings.PlcShellErr_NotConnected;

						var ex1 = ex as InteractiveLoginFailedException;
						if (ex1 != null)
						{
							if (ex1.ShouldBeHandledSilently)
							{
								return; // handled by calling function already, ignore here
							}

							stError = ex1.Message;
						}
						else
						{
							var ex2 = ex as TargetMismatchException;
							if (ex2 != null)
							{
								stError = Strings.RenamingDeviceFailed + " " +
									DeviceCommunicationHelper.GetFormattedExceptionString(ex);
							}
						}

						throw new DeviceNotConnectedException(stError);
					}

					if (onlineDevice.IsConnected)
					{
						ushort us = 1;

						// The node-name helper is tried first. If it returns false, the name is
						// written as a config string instead.
						if (!CommPageHelper.ChangeNodeName(onlineDevice, device, stNewName, out us))
						{
							us = ConfigHelper.WriteConfigString(onlineDevice, "SysTarget", "NodeName", stNewName);
						}
						
						onlineDevice.Disconnect();
						
						if (us == 0)
						{
							// The project copy of the name is updated only when the settings are
							// stored in the project.
							if (_btnStoreCommunicationSettingInProject.Checked)
							{
								device = _comEditor.GetDeviceObject(true);

								if (device.CommunicationSettings is IGenericInterfaceExtensionProvider && (device.CommunicationSettings as IGenericInterfaceExtensionProvider).IsFunctionAvailable("SetName"))
								{
									// The SetName function receives an Input element with a single
									// value child holding the new name.
									XmlDocument doc = new XmlDocument();
									doc.AppendChild(doc.CreateElement("Input"));
									doc.DocumentElement.AppendChild(doc.CreateElement("value"));
									doc.DocumentElement["value"].InnerText = stNewName;
									(device.CommunicationSettings as IGenericInterfaceExtensionProvider).CallFunction("SetName", doc);
								}
								
								if (device.CommunicationSettings is ICommunicationSettings5 
									&& (device.CommunicationSettings as ICommunicationSettings5).ScanInformation != null)
								{
									(device.CommunicationSettings as ICommunicationSettings5).ScanInformation.DeviceName = stNewName;
								}
							}

							FavoriteData newEntry = GetActiveDeviceData();

							UpdatePlcComboBox(newEntry, _favorites);
						}
						else if (us == 0xff7f || us == 0x0000000C)
						{
							throw new InvalidOperationException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RenamingDeviceNotSupported"));
						}
						else
						{
							throw new InvalidOperationException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RenamingDeviceFailed"));
						}
					}
				}
			}
			else
			{
				throw new DeviceNotConnectedException(Strings.ErrNotConnected);
			}
		}

		private void _btnRenameCurrentDevice_Click(object sender, EventArgs e)
		{
			try
			{
				// Disabled and re-enabled with null tokens, so this has no effect while another
				// caller holds the controls.
				UpdateControlStates(false, null);

				string[] arguments = (APEnvironment.Engine.CommandManager as ICommandManager3).CreateStandardCommandBatchArguments(DeviceCommunicationHelper.CMD_RENAME_DEVICE, false);
				(APEnvironment.Engine.CommandManager as ICommandManager2).ExecuteCommand(DeviceCommunicationHelper.CMD_RENAME_DEVICE, arguments);

				UpdatePlcDescription(GetActiveDeviceData());
			}
			finally
			{
				UpdateControlStates(true, null);
			}
		}

		private void _btnStoreCommunicationSettingInProject_Click(object sender, EventArgs e)
		{
			if (_bInUpdate)
				return;
			// CheckOnClick has already toggled Checked. Store-in-project is the inverse of
			// SaveLocally. Settings without a storage location force the item back to checked, and
			// without a device the toggle is undone.
			IDeviceObject device = _comEditor.GetDeviceObject(true);
			_bInUpdate = true;
			try
			{
				// handle storage location setting:
				if (device != null)
				{
					ICommunicationSettingsWithStorageLocation settingsWithStorageLocation = device.CommunicationSettings as ICommunicationSettingsWithStorageLocation;
					if (settingsWithStorageLocation != null)
					{
						// store in project rather than in local settings, means, saving locally is false (and vice versa):
						settingsWithStorageLocation.SaveLocally = !_btnStoreCommunicationSettingInProject.Checked;
					}
					else
					{
						// storage location is fix and not editable:
						_btnStoreCommunicationSettingInProject.Checked = true;
					}
				}
				else
				{
					_btnStoreCommunicationSettingInProject.Checked = !_btnStoreCommunicationSettingInProject.Checked;
				}
			}
			finally
			{
				_bInUpdate = false;
			}
		}

		private void _btnConnectToLocalGateway_Click(object sender, EventArgs e)
		{
			// connect to gateway
			if (_comboGateway.SelectedItem != null)
			{
				IPAddress ipAddress;
				ushort port;
				IGateway gateway;

				FavoriteData gwData = _comboGateway.SelectedItem as FavoriteData;
				// The configuration dialog opens non-modally, and only when the helper classifies
				// the selected gateway as local and supplies its address and port.
				if (gwData != null && DeviceCommunicationHelper.CheckLocalGateway(gwData, out ipAddress, out port, out gateway))
				{
					GatewayConfig.GatewayConfigFormEx dialog = new GatewayConfig.GatewayConfigFormEx();
					dialog.Initialize(gateway, ipAddress, port);
					dialog.ShowDialogAsyncronously(APEnvironment.FrameForm);
				}
			}


		}

		private void _comboGws_KeyDown(object sender, KeyEventArgs e)
		{
			// Swallows every key, so the gateway can be changed only through the dropdown and
			// never by typing.
			_comboGateway.SelectionLength = 0;
			e.SuppressKeyPress = true; 
			e.Handled = true;
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Return starts the active path and refreshes the encryption items. Escape stops a
			// running retry loop and ends an ongoing resolve scan.
			if (keyData == Keys.Return || keyData == Keys.Return)
			{
				TriggerActivePathCommand();
				// update control states of encryption button:
				this.UpdateEncryptionControlStates(true);
				return true;
			}
			else if (keyData == Keys.Escape)
			{
				this._abortRetryScan = true;
				this.ScanFinishedByUser();
				return true;
			}
			else
			{
				base.ProcessDialogKey(keyData);
			}
			return false;
		}


		/// <summary>
		/// Refreshed each time the menu opens. Connect is offered only for a local gateway, and
		/// Manage is blocked while the selected gateway is scanning.
		/// </summary>
		private void _toolstripDropDownGw_Click(object sender, EventArgs e)
		{
			// update menu depending on status:
			this._btnConnectToLocalGateway.Enabled = false;
			this._btnManageGateways.Enabled = true;
			if (_comboGateway.SelectedItem != null)
			{
				// sets it automatically for the selected gateway not the configured one
				FavoriteData gwData = _comboGateway.SelectedItem as FavoriteData;
				if (gwData != null)
				{
					IPAddress ipAddress;
					ushort port;
					IGateway gateway;
					if (DeviceCommunicationHelper.CheckLocalGateway(gwData, out ipAddress, out port, out gateway))
					{
						_btnConnectToLocalGateway.Enabled = true;
					}
					if (_comEditor.IsGatewayScanning(gwData.Gateway))
					{
						_btnManageGateways.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Each opening starts from defaults and enables items again. Add to favorites turns off
		/// when the typed identifier already exists. Rename and wink need the selection to resolve
		/// to the active device, rename also needs ICommandManager3, and wink needs the copy in
		/// _bWinkSupported.
		/// </summary>
		private void _toolstripDropDownPlc_Click(object sender, EventArgs e)
		{
			// update menu depending on status:
			this._btnAddToFavorites.Enabled = true;
			this._btnRenameCurrentDevice.Enabled = false;
			this._btnWink.Enabled = false;

			if (_comboPlcs.IsDisposed)
			{
				return;
			}

			if (_comboPlcs.Text != String.Empty)
			{
				string identifier = _comboPlcs.Text;
				if (identifier.EndsWith(ACTIVE_POSTFIX))
				{
					// remove " (active)":
					identifier = identifier.Replace(ACTIVE_POSTFIX, "");
				}
				// Add to favorites is only set to false if it exists and is valid
				UpdateAddToFavoritesButton(identifier);
			}
			if (_comboPlcs.SelectedItem != null)
			{
				FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;
				if (data != null && data.Gateway != Guid.Empty && data.AddDeviceMode != DeviceTrackingMode.Dummy)
				{
					data = GetActiveDeviceData();
					if (data != null)
					{
						// always update scan network button
						this._btnRenameCurrentDevice.Enabled = APEnvironment.Engine.CommandManager is ICommandManager3;
						this._btnWink.Enabled = this._bWinkSupported;
					}
				}
			}
			this._btnFilterNetworkScans.Checked = OptionsHelper.FilterByTargetID;

			// update control states of encryption button: 
			this.UpdateEncryptionControlStates(true);

			this.UpdatePasswordPolicyButton();
			this.UpdateSecuritySettingsButton();
		}

		/// <summary>
		/// Only ever disables the item; the caller enables it beforehand.
		/// </summary>
		private void UpdateAddToFavoritesButton(string stIdentifier)
		{
			// check if favorite is already known:
			foreach (FavoriteData data in _favorites)
			{
				if (data.Identifier == stIdentifier)
				{
					// no need to add or disable button for mode etc:
					this._btnAddToFavorites.Enabled = false;
					return;
				}
			}
		}

		private void _updateTimer_Tick(object sender, EventArgs e)
		{
			// A tick can still arrive while the control is being disposed, and touching its
			// controls then would throw.
			if (Disposing || IsDisposed) // Timer my fire during disposing must cancel in this case!
				return;

			// Runs every 200 ms, the designer interval. Only the gateway light is polled; the
			// device light changes only through active-path, overlay-click and selection code.
			if (Visible && !_bPauseStatusUpdates)
			{
				_comEditor.RefreshScanningGateways();

				// new online state for lights? - My assumptions:
				// With Online State we mean "can be connected to" so we do not check if wie are already connected.
				// Online State should only be changed by polling.
				this.UpdateGwOnlineState();

				this.UpdateOverlays();
			}
		}

		/// <summary>
		/// Online shows the ok image, Offline the bad image, and any other state the unknown image.
		/// Overlay and underlay always get the same image.
		/// </summary>
		private void UpdateOverlays()
		{
			switch (this._onlineStateGateway)
			{
			case OnlineState.Online:
				this._imageOverlayGateway.Image = Strings.ImageOverlayOk;
				this._imageUnderlayGateway.Image = Strings.ImageOverlayOk;
				break;
			case OnlineState.Offline:
				this._imageOverlayGateway.Image = Strings.ImageOverlayBad;
				this._imageUnderlayGateway.Image = Strings.ImageOverlayBad;
				break;
			default:
				this._imageOverlayGateway.Image = Strings.ImageOverlayUnknown;
				this._imageUnderlayGateway.Image = Strings.ImageOverlayUnknown;
				break;
			}

			switch (this._onlineStatePlc)
			{
			case OnlineState.Online:
				this._imageOverlayPlc.Image = Strings.ImageOverlayOk;
				this._imageUnderlayPlc.Image = Strings.ImageOverlayOk;
				break;
			case OnlineState.Offline:
				this._imageOverlayPlc.Image = Strings.ImageOverlayBad;
				this._imageUnderlayPlc.Image = Strings.ImageOverlayBad;
				break;
			default:
				this._imageOverlayPlc.Image = Strings.ImageOverlayUnknown;
				this._imageUnderlayPlc.Image = Strings.ImageOverlayUnknown;
				break;
			}
		}

		/// <summary>
		/// Gateway state written by polling, probes and scans; DontKnow until the first result.
		/// </summary>
		private OnlineState _onlineStateGateway = OnlineState.DontKnow;
		/// <summary>
		/// Device state written by active-path, overlay-click and selection code; DontKnow whenever
		/// a path is pending.
		/// </summary>
		private OnlineState _onlineStatePlc = OnlineState.DontKnow;

		/// <summary>
		/// Gets current gateway from combobox and updates online state.
		/// </summary>
		private void UpdateGwOnlineState()
		{
			// Clears the scanning label on every poll; the overload below sets it again while a
			// scan runs.
			this._lbScanning.Text = String.Empty;
			if (!this._comboGateway.IsDisposed && this._comboGateway.SelectedItem != null)
			{
				FavoriteData gateway = this._comboGateway.SelectedItem as FavoriteData;
				this.UpdateGwOnlineState(gateway.Gateway);
			}
		}

		private void UpdateGwOnlineState(Guid gatewayGuid)
		{
			this._lbScanning.Text = String.Empty;
			// An empty guid leaves the state and the label unchanged.
			if (gatewayGuid == Guid.Empty)
			{
				// this is a bad fallback!
				return;
			}
				//Get CM Gateway:
			IGateway gw = APEnvironment.OnlineMgr.GetGateway(gatewayGuid);
			
			// An unknown gateway leaves the light as it was. A connected gateway is Online at
			// once. A valid but unconnected gateway gets an asynchronous probe, and an invalid one
			// turns Offline.
			if (gw != null)
			{
				if (this._comEditor.IsGatewayScanning(gatewayGuid))
				{
					this._lbScanning.Text = Strings.GWScanningLabel;
				}

				// check online state:
				if (gw.IsConnected)
				{
					this._onlineStateGateway = OnlineState.Online;
				}
				else
				{
					if (DeviceCommunicationHelper.IsValidGateway(gw))
					{
						// A result that reports synchronous completion is ended here on the UI
						// thread. A null result means no probe started, and the state stays
						// unchanged.
						IAsyncResult result = this.BeginUpdateOnlineState(this.EndUpdateOnlineState, gw);
						if (result != null && result.CompletedSynchronously)
						{
							this.EndUpdateOnlineState(result);
						}
					}
					else
					{
						this._onlineStateGateway = OnlineState.Offline;
					}
				}
			}
		}

		// For async connect
		private bool _bUpdatingGatewayOnlineState;
		/// <summary>
		/// True while a device overlay click resolves the address; it blocks nested clicks.
		/// </summary>
		private bool _bUpdatingPlcOnlineState;
		/// <summary>
		/// Consumed in EndUpdateOnlineState's finally block, which then runs ScanNetwork with the
		/// probed gateway's guid.
		/// </summary>
		private bool _updateGatewayAfterCheck;

		/// <summary>
		/// Searched for as a substring of exception messages to detect that user management is not
		/// active on the device.
		/// </summary>
		private const string ERR_CODE_ACTIVATE_USER_MGMT = "#0x00000046";

		/// <summary>
		/// Starts a probe only when none is running, the driver's MinPingInterval is above zero and
		/// that many seconds have passed since the last probe ended. Example: interval 5 s, last
		/// probe 3 s ago: null; after 5 s a connect starts. An interval of zero or less never
		/// starts a probe here. A thrown error yields ConnectFailedAsyncRes, which
		/// EndUpdateOnlineState turns into Offline.
		/// </summary>
		private IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state)
		{
			try
			{
				IGateway gw = state as IGateway;
				if (gw != null && !this._bUpdatingGatewayOnlineState)
				{
					// use local variable to avoid any threading issues
					int minpingintervall = gw.Driver.MinPingInterval;
					// Don't do that too often:
					if (minpingintervall > 0)
					{
						TimeSpan gwtimeSpan = DateTime.Now.Subtract(_dtLastGatewayConnect);
						if (gwtimeSpan.TotalSeconds >= minpingintervall)
						{
							//The callback should blame this gateway connect
							// onlineState.Online has to be set manually
							this._bUpdatingGatewayOnlineState = true;
							return gw.BeginConnect(callback, state);
						}
					}
				}
				return null;
			}
			catch
			{
				this._bUpdatingGatewayOnlineState = false;
				return new ConnectFailedAsyncRes(state);
			}
		}

		/// <summary>
		/// A successful connect is closed again at once, because the probe only checks
		/// reachability. Any exception means Offline. The finally block always releases the
		/// in-progress flag and stamps the time, so the next probe waits a full interval.
		/// </summary>
		private void EndUpdateOnlineState(IAsyncResult asyncResult)
		{
			if (asyncResult == null)
			{
				throw new ArgumentNullException("asyncResult");
			}

			Guid oldState = Guid.Empty;
			try
			{
				if (asyncResult is ConnectFailedAsyncRes)
				{
					this._onlineStateGateway = OnlineState.Offline;
				}
				else
				{
					// Get connected gateway:
					IGateway gw = asyncResult.AsyncState as IGateway;
					if (gw != null)
					{
						// Try to connectto gateway, may result in public invalid state for now...
						// (if disconnected by app before connected event for disconect came in)
						gw.EndConnect(asyncResult);
						gw.Disconnect();

						this._onlineStateGateway = OnlineState.Online;
						oldState = gw.GatewayGuid;
					}
				}
			}
			catch (Exception)
			{
				// may throw all soert of exceptions this is not a problem because the app is not supposed to trigger device add so cover all:
				this._onlineStateGateway = OnlineState.Offline;
			}
			finally
			{
				this._bUpdatingGatewayOnlineState = false;
				_dtLastGatewayConnect = DateTime.Now;
				if(_updateGatewayAfterCheck)
				{
					_updateGatewayAfterCheck = false;
					// oldState is still empty when the probe failed, so the queued scan shows the
					// gateway-settings error.
					ScanNetwork(oldState);
				}
			}
		}

		/// <summary>
		/// Clicking either device light re-resolves the device on demand, unless overlays are
		/// disabled or a resolve is already running.
		/// </summary>
		private void _imageOverlayPlc_Click(object sender, EventArgs e)
		{
			if (this._bDisableOverlays)
				return;
			if (!this._bUpdatingPlcOnlineState)
			{
				this.UpdatePlcOnlineState();
			}
		}

		private void _imageUnderlayPlc_Click(object sender, EventArgs e)
		{
			if (this._bDisableOverlays)
				return;
			if (!this._bUpdatingPlcOnlineState)
			{
				this.UpdatePlcOnlineState();
			}
		}

		/// <summary>
		/// Needs a selected device entry with a gateway, an Online gateway light and a gateway that
		/// is not scanning. It resolves the address through GetDeviceAddress and sets the device
		/// light from the outcome. Every return inside the try still runs the finally block, which
		/// re-enables the controls and restores the cursor.
		/// </summary>
		private void UpdatePlcOnlineState()
		{
			if (_bUpdatingPlcOnlineState || this._bDisableOverlays)
			{
				return;
			}

			if (_comboPlcs.IsDisposed || _comboPlcs.SelectedItem == null || this._onlineStateGateway != OnlineState.Online)
			{
				return; // don't click on overlay without having any active path or the gateway not having a valid connection
			}

			//check if gateway is different:
			FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;

			if (data == null || data.Gateway == Guid.Empty)
			{
				return; // don't click on overlay without having any active path. Either (no active path) or (not connected gateway)
			}

			if (_comEditor.IsGatewayScanning(data.Gateway))
			{
				return;
			}

			UpdateControlStates(false, null);
			this._onlineStatePlc = OnlineState.DontKnow;
            this._bUpdatingPlcOnlineState = true;
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			try
			{
				if (data.AddDeviceMode != DeviceTrackingMode.Dummy && data.Gateway != Guid.Empty)
				{
					IGateway gwBackup = APEnvironment.OnlineMgr.GetGateway(data.Gateway);

					if (gwBackup != null)
					{
						LocalScanInfo scanInfo = null;
						string volatileNodename = String.Empty;
						IDeviceAddress address = null;
						
						IDeviceIdentification ident = null;
						IDeviceIdentification newIdent = null;
						Exception exception = null;
						
						IDeviceObject device = _comEditor.GetDeviceObject(false);
						
						if (device != null)
						{
							ident = device.DeviceIdentification;
						}

						// Other tracking modes resolve through a gateway scan, which is started
						// before the lookup.
						if (data.AddDeviceMode != DeviceTrackingMode.SystemAddress)
						{
							// gateway may have changed due to device selection
							_comEditor.TrackGatewayStartScan(data.Gateway, false);
						}

						string stIdentifier = data.Identifier;
						if (stIdentifier.EndsWith(ACTIVE_POSTFIX))
						{
							// remove " (active)":
							stIdentifier = stIdentifier.Replace(ACTIVE_POSTFIX, "");
						}

						string formattedName;
						string newAddress;
						address = _comEditor.GetDeviceAddress(gwBackup, stIdentifier, data.AddDeviceMode, false, 
										ident, string.Empty, null, out scanInfo, out volatileNodename, out newIdent, out exception, out formattedName, out newAddress); 

						// Errors map to specific messages. Login failures and unmapped errors turn
						// the light Offline; a busy, disconnected or TLS-failing gateway leaves it
						// DontKnow. A user cancel turns it Offline with no message.
						if (exception != null)
						{
							if (!(exception is CancelledByUserException))
							{
								InteractiveLoginFailedException ex2 = exception as InteractiveLoginFailedException;
								if (ex2 != null)
								{
									if (!ex2.ShouldBeHandledSilently)
									{
										APEnvironment.MessageService.Error(exception.Message, "Error_InteractiveLoginException");
									}
									this._onlineStatePlc = OnlineState.Offline;
									return;
								}

								if (exception is GWNumRequestsException)
								{
									APEnvironment.MessageService.Error(DeviceCommunicationHelper.GetFormattedExceptionString(exception), "Error_GettingPlcStateFailedGwBusy");
									this._onlineStatePlc = OnlineState.DontKnow;
									return;
								}

								if (exception is GWNotConnectedException)
								{
									APEnvironment.MessageService.Error(DeviceCommunicationHelper.GetFormattedExceptionString(exception), "Error_GettingPlcStateFailedGwNotConnected");
									this._onlineStatePlc = OnlineState.DontKnow;
									return;
								}

								if (exception is TlsCommunicationException)
								{
									APEnvironment.MessageService.Error(exception.Message, "Error_GettingPlcStateFailed_TlsFailed");
									this._onlineStatePlc = OnlineState.DontKnow;
									return;
								}

								APEnvironment.MessageService.Error(DeviceCommunicationHelper.GetFormattedExceptionString(exception), "Error_GettingPlcStateFailed");
							}
							this._onlineStatePlc = OnlineState.Offline;
							return;
						}

						if (address != null)
						{
							string stValidTargetExceptionStr = string.Empty;
	
							// A device that answers with a different identification is rejected,
							// using the helper's text when it gives one.
							if (ident != null
								&& newIdent != null
								&& !DeviceCommunicationHelper.CheckDeviceIdent(ident, newIdent, true, out stValidTargetExceptionStr))
							{
								if (!string.IsNullOrEmpty(stValidTargetExceptionStr))
								{
									APEnvironment.MessageService.Error(stValidTargetExceptionStr, "PromptWrongTargetID");
								}
								else
								{
									APEnvironment.MessageService.Error(Strings.ErrorWrongTargetID, "PromptWrongTargetID");
								}
								this._onlineStatePlc = OnlineState.Offline;
								return;
							}

							// For name and TCP tracking, a changed address updates the entry and
							// the address row of its description. For system address, the
							// node-name row gets the resolved name. The entry is then reselected
							// so the combo shows it.
							if (data.AddDeviceMode == DeviceTrackingMode.Name || data.AddDeviceMode == DeviceTrackingMode.IPAddressTcp)
							{
								if (address.ToString() != data.ElreviaAddress)
								{
									data.ElreviaAddress = address.ToString();
									// update description if it shows addess and its changed
									if (data.Descriptions[1].Item1 == Strings.PropertyAddress)
									{
										data.Descriptions[1] = new Tuple<string, string>(Strings.PropertyAddress, data.ElreviaAddress);
									}
									_comboPlcs.SelectedItem = data;
								}
							}
							else if (data.AddDeviceMode == DeviceTrackingMode.SystemAddress)
							{
								if (data.Descriptions[0].Item1 == Strings.PropertyNodeName)
								{
									data.Descriptions[0] = new Tuple<string, string>(Strings.PropertyNodeName, volatileNodename);
								}
								_comboPlcs.SelectedItem = data;
							}
							
							this._onlineStatePlc = OnlineState.Online;
							UpdatePlcDescription(data);
						}
						else
						{
							// No exception but no address also counts as Offline.
							this._onlineStatePlc = OnlineState.Offline;
						}
					}
					else
					{
						this._onlineStatePlc = OnlineState.Offline;
					}
				}
			}
			catch
			{
				this._onlineStatePlc = OnlineState.Offline;
			}
			finally
			{
				UpdateControlStates(true, null);
				this._bUpdatingPlcOnlineState = false;
                System.Windows.Forms.Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Prefers the favorite gateway whose first description key starts with "IP" and whose
		/// value is "localhost", and selects it in the combo. Otherwise it falls back to the first
		/// favorite gateway without changing the selection. It then sets the active path to the
		/// first favorite device, with the combo handlers muted.
		/// </summary>
		public void TriggerActivePathWizard()
		{
			IList<FavoriteData> gateways = DeviceCommunicationHelper.GetFavoriteGateways();
			IGateway gateway = null;
			int jumpIndex = 0;
			foreach (FavoriteData gw in gateways)
			{
				if (gw != null && gw.Descriptions.Count > 0 && gw.Descriptions[0].Item1 != null 
					&& gw.Descriptions[0].Item1.StartsWith("IP") && gw.Descriptions[0].Item2 == "localhost")
				{
					if (jumpIndex < gateways.Count)
					{
						this._comboGateway.SelectedIndex = jumpIndex;
					}
					gateway = APEnvironment.OnlineMgr.GetGateway(gw.Gateway);
					break;
				}
				jumpIndex++;
			}

			if (null == gateway &&  gateways != null && gateways.Count > 0 && gateways[0].Gateway != Guid.Empty)
			{
				gateway = APEnvironment.OnlineMgr.GetGateway(gateways[0].Gateway);
			}
			
			if (null == gateway) 
			{
				APEnvironment.MessageService.Error(Strings.ErrorGwNotExisting, "Error_GwNotExisting");
				return;
			}
			
			if (this._favorites != null && this._favorites.Count > 0)
			{
				this._bIgnoreEventsComboPlcs = true;
				_comboPlcs.Text = _favorites[0].Identifier;
				this.TriggerActivePath(gateway.GatewayGuid, _favorites[0].Identifier, _favorites[0].AddDeviceMode);
				this._bIgnoreEventsComboPlcs = false;
			}
			else
			{
				// message if no favorite is available
				APEnvironment.MessageService.Error(Strings.ErrNoFavoritePlcsConfigured, "Error_NoFavoritePlcsConfigured");
			}
			
		}

		#region IDeviceCommunicationEditor Members

		/// <summary>
		/// Raised before a change; a handler vetoes by setting Exception on the arguments.
		/// </summary>
		public event BeforeActivePathChangedEventHandler BeforeActivePathChanged;
		/// <summary>
		/// Raised after a successful active path, once the combo has been rebuilt.
		/// </summary>
		public event ActivePathChangedEventHandler ActivePathChanged;

		#endregion

		/// <summary>
		/// The hand cursor appears only under the same conditions that UpdatePlcOnlineState
		/// accepts, so it signals a working click. A cursor other than default or arrow, such as
		/// the wait cursor, is left alone.
		/// </summary>
		private void _imageOverlayPlc_MouseHover(object sender, EventArgs e)
		{
			if (this._bDisableOverlays)
				return;
			if (this._comboPlcs.IsDisposed)
			{
				return;
			}

			if (this.Cursor == Cursors.Default || this.Cursor == Cursors.Arrow)
			{
				//check if selected item can be used:
				if (_comboPlcs.SelectedItem != null && this._onlineStateGateway == OnlineState.Online)
				{
					FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;
					if (data != null && data.Gateway != Guid.Empty)
					{
						if (!_comEditor.IsGatewayScanning(data.Gateway))
						{
							this.Cursor = Cursors.Hand;
						}
					}
				}
			}
		}

		private void _imageUnderlayPlc_MouseHover(object sender, EventArgs e)
		{
			if (this._bDisableOverlays)
				return;
			if (this._comboPlcs.IsDisposed)
			{
				return;
			}

			if (this.Cursor == Cursors.Default || this.Cursor == Cursors.Arrow)
			{
				//check if selected item can be used:
				if (_comboPlcs.SelectedItem != null && this._onlineStateGateway == OnlineState.Online)
				{
					FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;
					if (data != null && data.Gateway != Guid.Empty)
					{
						if (!_comEditor.IsGatewayScanning(data.Gateway))
						{
							this.Cursor = Cursors.Hand;
						}
					}
				}
			}
		}

		/// <summary>
		/// Restores the cursor only when it is the hand cursor, so a wait cursor set elsewhere
		/// survives.
		/// </summary>
		private void _imageOverlayPlc_MouseLeave(object sender, EventArgs e)
		{
			if (this._bDisableOverlays)
				return;
			//restore cursor:
			if (this.Cursor == Cursors.Hand)
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void _imageUnderlayPlc_MouseLeave(object sender, EventArgs e)
		{
			if (this._bDisableOverlays)
				return;
			//restore cursor:
			if (this.Cursor == Cursors.Hand)
			{
				this.Cursor = Cursors.Default;
			}
		}

        #region Implementation of IHasAssociatedOnlineHelpTopic

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// The help topic depends on whether the Add gateway item is selected.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            if (_btnAddGateway.Selected)
            {
                return @"elrevia.chm::/_fenvavel_cmd_add_gateway.htm";
            }
            return @"elrevia.chm::/_fenvavel_edt_device_communication_settings.htm";
        }
        #endregion

		/// <summary>
		/// Uses a shared connection keyed by a fresh token, and releases it in the finally block
		/// only if still connected. Silent login failures are not reported.
		/// </summary>
		private void _btnWink_Click(object sender, EventArgs e)
		{
			var dev = this.GetOnlineDevice() as IOnlineDevice17;
			object connUser = new object();
			if (dev != null)
			{
				try
				{
					dev.SharedConnect(connUser);
					dev.Wink();
				}
				catch (Exception ex)
				{
					if (!(ex is InteractiveLoginFailedException && (ex as InteractiveLoginFailedException).ShouldBeHandledSilently))
					{
						APEnvironment.MessageService.Error(ex.Message, "WinkFailed");
					}
				}
				finally
				{
					if (dev.IsConnected)
					{
						dev.SharedDisconnect(connUser);
					}
				}
			}

		}

		private void _btnEchoService_Click(object sender, EventArgs e)
		{
			try
			{
				// The cast gives null for devices without echo support; errors from the helper are
				// shown after the echo-failed text.
				var dev = this.GetOnlineDevice() as IOnlineDevice19;

				DeviceCommunicationHelper.ExecuteSendEchoService(dev);
			}
			catch (Exception ex)
			{
				var stExceptionMessage = Environment.NewLine + Environment.NewLine + ex.Message; 
				APEnvironment.MessageService.Error(string.Format("{0}{1}", Strings.EchoTimeFailed, stExceptionMessage), "Error_BtnClickSendEchoServiceFailed");
			}
		}

		/// <summary>
		/// This item has no CheckOnClick, so Checked still holds the old value: the inverse is
		/// written, the editor saved, and the item flipped. Any exception is swallowed and leaves
		/// the item as it was. Passing false below keeps the new check state instead of reading the
		/// device object again.
		/// </summary>
		private void _btnEncryptedCommunication_Click(object sender, EventArgs e)
		{
			try
			{
				if (_comEditor.DeviceEditorFrame != null)
				{
					IDeviceObject device = _comEditor.DeviceEditorFrame.GetDeviceObject(true);
					if (device != null && device.CommunicationSettings is ICommunicationSettings6)
					{
						(device.CommunicationSettings as ICommunicationSettings6).IsCommunicationEncrypted = !this._btnEncryptedCommunication.Checked;
						_comEditor.DeviceEditorFrame.Editor.Save(true);

						this._btnEncryptedCommunication.Checked = !this._btnEncryptedCommunication.Checked;
					}
				}
			}
			catch
			{
			}
			// update control states of encryption button:
			this.UpdateEncryptionControlStates(false);
		}

		/// <summary>
		/// Updates the 'encrypted communication' checkbox control state (checked & enabled/disabled) 
		/// and the other encryption-related controls.
		/// 
		/// Note: Searches for and takes into account the device's RTS version.
		/// </summary>
		/// <param name="bReadEncryptionSettingFromDeviceObject">if true, checks and disables control if device object 
		/// already enforces it; reads encryption setting from device object, and sets the checkbox control accordingly, 
		/// if this setting is active. If false, any actively recorded user checkbox input is left unchanged (used when 
		/// the checkbox is changed directly).</param>
		private void UpdateEncryptionControlStates(bool bReadEncryptionSettingFromDeviceObject)
		{
			System.Version version = null;

			// disable checkbox by default and in case of failure
			this._btnEncryptedCommunication.Enabled = false;
			if (bReadEncryptionSettingFromDeviceObject)
			{
				this._btnEncryptedCommunication.Checked = false;
			}

			// must be checked and set for call to work properly
			if (this._comEditor == null || this._comEditor.DeviceEditorFrame == null)
			{
				return; // ERROR
			}

			IDeviceObject device = this._comEditor.DeviceEditorFrame.GetDeviceObject(false);
			if (device == null)
			{
				return;
			}
			ITargetSettings target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);

			// Encryption button can only work with a specific RTS version
			if (target == null)
			{
				return; // No target settings? How did the app get this far??
			}

			System.Version.TryParse(LocalTargetSettings.RuntimeVersion.GetStringValue(target), out version);

			if (version == null || version < DeviceCommunicationHelper.REQUIRED_VERSION_ENCRYPTED_COMMUNICATION)
			{
				return; // RTS is too old, control is disabled by default
			}

			// Enforcement through target settings overrides everything else: checked and disabled.
			if (APEnvironment.SecurityMgr.GetTlsCommunicationValidator(string.Empty, device.DeviceIdentification, this._comEditor.DeviceEditorFrame.Editor.ObjectGuid)
				.IsTlsCommunicationEnforced(string.Empty, device.DeviceIdentification, this._comEditor.DeviceEditorFrame.Editor.ObjectGuid))
			{
				// encryption is enforced by target settings: Disable and check the button
				this._btnEncryptedCommunication.Enabled = false;
				this._btnEncryptedCommunication.Checked = true;
			}
			else if (bReadEncryptionSettingFromDeviceObject == true)
			{
				if (device != null && device.CommunicationSettings is ICommunicationSettings6)
				{
					this._btnEncryptedCommunication.Enabled = true;
					this._btnEncryptedCommunication.Checked = (device.CommunicationSettings as ICommunicationSettings6).IsCommunicationEncrypted;
				}
				else
				{
					this._btnEncryptedCommunication.Enabled = false; // error: encryption setting not supported by the device
					this._btnEncryptedCommunication.Checked = false;
				}
			}
			else
			{
				this._btnEncryptedCommunication.Enabled = true;
			}

			// UserMgmt not available in firmwares <3.5.21.40:
			if (version == null || version < DeviceCommunicationHelper.REQUIRED_VERSION_COMMUNICATION_POLICY) // Policies are starting with 40. so thats the minimum
			{
				this._btnChangeEnforcement.Enabled = false;
			}
			else
			{
				IOnlineDeviceSecurity onlDevSec = this.GetOnlineDevice() as IOnlineDeviceSecurity;
				if (onlDevSec != null)
				{
					if (onlDevSec.EnforceEncryptionTargetSetting)
					{
						this._btnChangeEnforcement.Enabled = false;
						this._btnEncryptedCommunication.Enabled = false;
						this._btnEncryptedCommunication.Checked = true;
					}
					else
					{
						this._btnChangeEnforcement.Enabled = true;
					}
				}
				else
				{
					this._btnChangeEnforcement.Enabled = false;
				}
			}

			// OK = encryption available and not enforced (can manually be enabled/disabled), or enforced (and button disabled and checked)

			// Update background image to reflect encrypted state:
			if (this._bIsDpi120)
			{
				// The background shows the secure picture whenever the encryption item ends up
				// checked, at the same DPI choice as OnHandleCreated.
				this._imageConnection.Image = this._btnEncryptedCommunication.Checked ? 
					Properties.Resources.ImageBackgroundSecure120 : Properties.Resources.ImageBackground120;
			}
			else
			{
				this._imageConnection.Image = this._btnEncryptedCommunication.Checked ? 
					Properties.Resources.ImageBackgroundSecure : Properties.Resources.ImageBackground;
			}
		}

		/// <summary>
		/// Must be called when the scan operation was cancelled
		/// </summary>
		private void ScanFinishedByUser()
		{
			// Ends the resolve operation only if the selected gateway is still scanning, using the
			// tracking mode of the last active path. Errors are ignored because this runs from an
			// Escape key press.
			try
			{
				FavoriteData gateway = this._comboGateway.SelectedItem as FavoriteData;
				if (gateway == null || gateway.Gateway == Guid.Empty)
					return;

				if (this._comEditor.IsGatewayScanning(gateway.Gateway))
				{
					this._comEditor.FinishResolveOperation(gateway.Gateway, this._trackingMode);
				}
			}
			catch
			{
			}
		}

		private void OnBtnChangeEnforcement_Click(object sender, EventArgs e)
		{
			// Needs security support on the online device. It connects, reads the current policies
			// and shows the dialog. Cancel, or an unchanged set of all three policies, returns
			// with no send; the finally block still disconnects.
			var onlDev = this.GetOnlineDevice() as IOnlineDevice3;
			var connId = new object();
			if (!(onlDev is IOnlineDeviceSecurity))
				return;

			try
			{
				onlDev.SharedConnect(connId);

				ConfiguredPolicies oldPolicy = this.ReadCommunicationPolicyFromDevice(onlDev as IOnlineDeviceSecurity);
				var communicationPolicyDialog = new CommunicationPolicyDialog(oldPolicy.CommunicationPolicy, oldPolicy.UserMgmtPolicy, oldPolicy.CodeProtectionPolicy, onlDev as IOnlineDevice17);

				if (DialogResult.OK != communicationPolicyDialog.ShowDialog(APEnvironment.FrameForm)	
					|| (communicationPolicyDialog.NewPolicy == oldPolicy.CommunicationPolicy 
					&& communicationPolicyDialog.NewUserMgmtPolicy == oldPolicy.UserMgmtPolicy
					&& communicationPolicyDialog.NewCodeProtectionPolicy == oldPolicy.CodeProtectionPolicy))
				{
					return; // user cancelled
				}

				var newPolicies = new ConfiguredPolicies();
				newPolicies.CommunicationPolicy = communicationPolicyDialog.NewPolicy;
				newPolicies.UserMgmtPolicy = communicationPolicyDialog.NewUserMgmtPolicy;
				newPolicies.CodeProtectionPolicy = communicationPolicyDialog.NewCodeProtectionPolicy;

				try
				{
					this.SendCommunicationPolicyToDevice(onlDev as IOnlineDeviceSecurity, newPolicies);
				}
				catch (OnlineManagerException ex)
				{
					// Errors from the online manager go through the handler, which either runs the
					// add-user command or rethrows into the outer catch for a message.
					this.HandleCommunicationPolicyUpdateException(ex, communicationPolicyDialog.NewUserMgmtPolicy, onlDev);
				}
			}
			catch (Exception ex) // no InvalidUserLogin etc.
			{
			var ex1 = ex as InteractiveLoginFailedException;
				if (ex1 == null || !ex1.ShouldBeHandledSilently)
				{
					APEnvironment.MessageService.Error(ex.Message, "ChangeCommunicationPolicy_Error");
				}
			}
			finally
			{
				if (onlDev.IsConnected)
				{
					try
					{
						onlDev.SharedDisconnect(connId);
					}
					catch
					{
						// can't do anything here
					}
				}
			}
		}

		/// <summary>
		/// When the device reports that user management is inactive, the new policy enforces it and
		/// the device is IOnlineDevice10, the add-user command runs with an enforce-activation
		/// argument and the device guid. Any other case rethrows.
		/// </summary>
		private void HandleCommunicationPolicyUpdateException(OnlineManagerException ex, OnlineUserManagementPolicy newUserMgmtPolicy, IOnlineDevice onlineDevice)
		{
			if (ex.Message.Contains(ERR_CODE_ACTIVATE_USER_MGMT))
			{
				var onlDev2 = onlineDevice as IOnlineDevice10;
				if (onlDev2 != null
					&& (newUserMgmtPolicy == OnlineUserManagementPolicy.EnforcedProtection
					|| newUserMgmtPolicy == OnlineUserManagementPolicy.EnforcedProtectionAllowAnonymousLogin))
				{
					APEnvironment.Engine.CommandManager.GetCommand(GUID_ADDONLINEUSERCOMMAND).ExecuteBatch(new string[] { "EnforceActivateUserMgmt", onlDev2.DeviceObjectGuid.ToString() });
					return;
				}
			}

			// Handle exception outside of this function, due to possible OEMCustomizations
			throw ex;
		}

		/// <summary>
		/// Newer devices return all three policies at once. Older ones give the communication and
		/// user management policies, and code protection is set to Optional.
		/// </summary>
		private ConfiguredPolicies ReadCommunicationPolicyFromDevice(IOnlineDeviceSecurity onlDevSec)
		{
			Debug.Assert(onlDevSec != null);

			ConfiguredPolicies result;

			IOnlineDeviceSecurity3 ods3 = onlDevSec as IOnlineDeviceSecurity3;
			if (ods3 != null)
			{
				result = ods3.ReadRuntimeSecurityPolicies();
			}
			else
			{
				result = new ConfiguredPolicies();

				OnlineUserManagementPolicy userMgmtPolicy;
				result.CommunicationPolicy = onlDevSec.ReadCommunicationPolicy(out userMgmtPolicy);
				result.UserMgmtPolicy = userMgmtPolicy;
				result.CodeProtectionPolicy = CodeProtectionPolicy.Optional;
			}

			return result;
		}

		/// <summary>
		/// Older devices receive only the communication and user management policies; code
		/// protection is not sent.
		/// </summary>
		private void SendCommunicationPolicyToDevice(IOnlineDeviceSecurity onlDevSec, ConfiguredPolicies newPolicies)
		{
			Debug.Assert(onlDevSec != null);

			IOnlineDeviceSecurity3 ods3 = onlDevSec as IOnlineDeviceSecurity3;
			if (ods3 != null)
			{
				ods3.SendRuntimeSecurityPolicies(newPolicies);
			}
			else
			{
				onlDevSec.SendCommunicationPolicy(newPolicies.CommunicationPolicy, newPolicies.UserMgmtPolicy);
			}
		}

		private void _lbLearnMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Help errors are ignored; the link is hidden when no help service exists.
				if (_srvHelp != null)
				{
					_srvHelp.ShowTopic("security.chm::/_sec_secure_plc.htm");
				}
			}
			catch
			{
			}
		}

		private void OnButtonSecuritySettingsClicked(object sender, EventArgs e)
		{
			try
			{
				ICommandManager3 cmdMgr = APEnvironment.Engine.CommandManager as ICommandManager3;
				// Runs only when the command manager reports the command enabled. The device guid
				// is the single argument.
				if (cmdMgr != null && cmdMgr.GetCommandEnabled(GUID_CSA_DEVICESECURITYSETTINGSCOMMAND))
				{
					string stDeviceGuid = _comEditor.DeviceEditorFrame.GetDeviceObject(false).MetaObject.ObjectGuid.ToString();

					// generate the arguments array, passes in the current selected device
					string[] arguments = { stDeviceGuid };

					// ask for commands execution
					cmdMgr.ExecuteCommand(GUID_CSA_DEVICESECURITYSETTINGSCOMMAND, arguments);
				}
			}
			catch (Exception exc)
			{
				APEnvironment.MessageService.Error(exc.Message, "DeviceSecuritySettings_Error");
			}
		}

		private void OnComboPlcs_TextChanged(object sender, EventArgs e)
		{
			if (_comboPlcs.IsDisposed)
			{
				return;
			}

			if (_bIgnoreEventsComboPlcs)
			{
				return;
			}

			// Emptying the text by hand also clears the device description.
			if (_comboPlcs.Text == String.Empty)
			{
				_lbPlcInfo.Text = String.Empty;
			}
		}

		private void OnChangePasswordPolicyClicked(object sender, EventArgs e)
		{
			// Needs security support. It connects with a shared token, reads the runtime password
			// policy, and writes the dialog's settings back on OK. An inactive user management
			// error is ignored silently, and the finally block disconnects.
			var onlDev = this.GetOnlineDevice() as IOnlineDevice6;
			var connId = new object();
			IOnlineDeviceSecurity onlDevSec = onlDev as IOnlineDeviceSecurity;
			if (onlDevSec == null)
				return;

			try
			{
				onlDev.SharedConnect(connId);

				var pwdPolicyService = new PasswordPolicy.RuntimePasswordPolicyService(onlDevSec);
				var oldPolicy = pwdPolicyService.ReadPasswordPolicySettings() as PasswordPolicy.RuntimePasswordPolicy;

				var pwPolicyDialog = new PasswordPolicy.PasswordPolicyDialog(oldPolicy);
				if (DialogResult.OK == pwPolicyDialog.ShowDialog(APEnvironment.FrameForm))
				{
					var newPolicy = pwPolicyDialog.GetPasswordPolicySettings();
					pwdPolicyService.WritePasswordPolicySettings(newPolicy);
				}
			}
			catch (Exception ex) // no InvalidUserLogin etc.
			{
				if (ex is OnlineManagerException && ex.Message.Contains(ERR_CODE_ACTIVATE_USER_MGMT)) // error = user mgmt not activated
				{
					return;
				}

				var ex1 = ex as InteractiveLoginFailedException;
				if (ex1 == null || !ex1.ShouldBeHandledSilently)
				{
					APEnvironment.MessageService.Error(ex.Message, "ChangeCommunicationPolicy_Error");
				}
			}
			finally
			{
				if (onlDev.IsConnected)
				{
					try
					{
						onlDev.SharedDisconnect(connId);
					}
					catch
					{
						// can't do anything here
					}
				}
			}
		}

		#region Designer

		/// <summary>
		/// Owns _updateTimer, so Dispose releases it with the container.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label _lbGateway;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripDropDownButton _toolstripDropDownGw;
		private System.Windows.Forms.ToolStripMenuItem _btnAddGateway;
		private System.Windows.Forms.ToolStripMenuItem _btnManageGateways;
		private System.Windows.Forms.ToolStripButton _btnScanNetwork;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripDropDownButton _toolstripDropDownPlc;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem _btnConnectToLocalGateway;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.PictureBox _imageConnection;
		private System.Windows.Forms.ToolStripMenuItem _btnRenameCurrentDevice;
		private System.Windows.Forms.PictureBox _pbPlc;
		private System.Windows.Forms.PictureBox _pbGateway;
		private System.Windows.Forms.PictureBox _pbLaptop;
		private System.Windows.Forms.PictureBox _imageOverlayPlc;
		private System.Windows.Forms.PictureBox _imageOverlayGateway;
		private System.Windows.Forms.PictureBox _imageUnderlayPlc;
		private System.Windows.Forms.PictureBox _imageUnderlayGateway;
		/// <summary>
		/// Created enabled with a 200 ms interval; the constructor stops it and OnVisibleChanged
		/// controls it afterwards.
		/// </summary>
		private System.Windows.Forms.Timer _updateTimer;
		private System.Windows.Forms.Label _lbPlcInfo;
		private System.Windows.Forms.Label _lbGwInfo;
		private System.Windows.Forms.Label _lbScanning;
		/// <summary>
		/// CueComboBox lets the combo show a hint while empty. The constructor falls back to plain
		/// Text when setting it fails.
		/// </summary>
		private CueComboBox _comboPlcs;
		private CueComboBox _comboGateway;
		private System.Windows.Forms.ToolStripMenuItem _btnWink;
		private System.Windows.Forms.ToolStripMenuItem _btnEchoService;
		private System.Windows.Forms.ToolStripMenuItem _btnEncryptedCommunication;
		private System.Windows.Forms.ToolStripMenuItem _btnChangeEnforcement;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem _btnAddToFavorites;
		private System.Windows.Forms.ToolStripMenuItem _btnManagePlcs;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripMenuItem _btnFilterNetworkScans;
		private System.Windows.Forms.ToolStripMenuItem _btnConfirmedOnlineMode;
		private System.Windows.Forms.ToolStripMenuItem _btnStoreCommunicationSettingInProject;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem _btnChangePasswordPolicy;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the toolstrip with the scan button, the gateway dropdown and the device dropdown,
		/// which holds a nested favorites submenu. It wires all handlers and adds the pictures in
		/// z-order, with the overlays in front and the background last. Resource texts are applied
		/// before event wiring.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleComPage));
			this._lbGateway = new System.Windows.Forms.Label();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btnScanNetwork = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._toolstripDropDownGw = new System.Windows.Forms.ToolStripDropDownButton();
			this._btnAddGateway = new System.Windows.Forms.ToolStripMenuItem();
			this._btnManageGateways = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this._btnConnectToLocalGateway = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._toolstripDropDownPlc = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this._btnAddToFavorites = new System.Windows.Forms.ToolStripMenuItem();
			this._btnManagePlcs = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this._btnFilterNetworkScans = new System.Windows.Forms.ToolStripMenuItem();
			this._btnConfirmedOnlineMode = new System.Windows.Forms.ToolStripMenuItem();
			this._btnStoreCommunicationSettingInProject = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this._btnRenameCurrentDevice = new System.Windows.Forms.ToolStripMenuItem();
			this._btnWink = new System.Windows.Forms.ToolStripMenuItem();
			this._btnEchoService = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this._btnEncryptedCommunication = new System.Windows.Forms.ToolStripMenuItem();
			this._btnChangeEnforcement = new System.Windows.Forms.ToolStripMenuItem();
			this._btnChangePasswordPolicy = new System.Windows.Forms.ToolStripMenuItem();
			this._btnSecuritySettings = new System.Windows.Forms.ToolStripMenuItem();
			this._updateTimer = new System.Windows.Forms.Timer(this.components);
			this._lbPlcInfo = new System.Windows.Forms.Label();
			this._lbGwInfo = new System.Windows.Forms.Label();
			this._lbScanning = new System.Windows.Forms.Label();
			this._imageOverlayGateway = new System.Windows.Forms.PictureBox();
			this._imageOverlayPlc = new System.Windows.Forms.PictureBox();
			this._pbLaptop = new System.Windows.Forms.PictureBox();
			this._pbGateway = new System.Windows.Forms.PictureBox();
			this._pbPlc = new System.Windows.Forms.PictureBox();
			this._imageUnderlayPlc = new System.Windows.Forms.PictureBox();
			this._imageUnderlayGateway = new System.Windows.Forms.PictureBox();
			this._imageConnection = new System.Windows.Forms.PictureBox();
			this._comboGateway = new CueComboBox();
			this._comboPlcs = new CueComboBox();
			this._lbLearnMore = new System.Windows.Forms.LinkLabel();
			this._toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayGateway)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pbLaptop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pbGateway)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pbPlc)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGateway)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._imageConnection)).BeginInit();
			this.SuspendLayout();
			// 
			// _lbGateway
			// 
			resources.ApplyResources(this._lbGateway, "_lbGateway");
			this._lbGateway.BackColor = System.Drawing.Color.White;
			this._lbGateway.Name = "_lbGateway";
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._btnScanNetwork,
				this.toolStripSeparator2,
				this._toolstripDropDownGw,
				this.toolStripSeparator1,
				this._toolstripDropDownPlc});
			this._toolStrip.Name = "_toolStrip";
			// 
			// _btnScanNetwork
			// 
			this._btnScanNetwork.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this._btnScanNetwork, "_btnScanNetwork");
			this._btnScanNetwork.Name = "_btnScanNetwork";
			this._btnScanNetwork.Click += new System.EventHandler(this._btnScanNetwork_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// _toolstripDropDownGw
			// 
			this._toolstripDropDownGw.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this._toolstripDropDownGw.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._btnAddGateway,
				this._btnManageGateways,
				this.toolStripSeparator3,
				this._btnConnectToLocalGateway});
			resources.ApplyResources(this._toolstripDropDownGw, "_toolstripDropDownGw");
			this._toolstripDropDownGw.Name = "_toolstripDropDownGw";
			this._toolstripDropDownGw.Click += new System.EventHandler(this._toolstripDropDownGw_Click);
			// 
			// _btnAddGateway
			// 
			this._btnAddGateway.Name = "_btnAddGateway";
			resources.ApplyResources(this._btnAddGateway, "_btnAddGateway");
			this._btnAddGateway.Click += new System.EventHandler(this._btnAddGateway_Click);
			// 
			// _btnManageGateways
			// 
			this._btnManageGateways.Name = "_btnManageGateways";
			resources.ApplyResources(this._btnManageGateways, "_btnManageGateways");
			this._btnManageGateways.Click += new System.EventHandler(this._btnManageGateways_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// _btnConnectToLocalGateway
			// 
			this._btnConnectToLocalGateway.Name = "_btnConnectToLocalGateway";
			resources.ApplyResources(this._btnConnectToLocalGateway, "_btnConnectToLocalGateway");
			this._btnConnectToLocalGateway.Click += new System.EventHandler(this._btnConnectToLocalGateway_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _toolstripDropDownPlc
			// 
			this._toolstripDropDownPlc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this._toolstripDropDownPlc.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripMenuItem1,
				this.toolStripSeparator5,
				this._btnRenameCurrentDevice,
				this._btnWink,
				this._btnEchoService,
				this.toolStripSeparator4,
				this._btnEncryptedCommunication,
				this._btnChangeEnforcement,
				this._btnChangePasswordPolicy,
				this._btnSecuritySettings});
			resources.ApplyResources(this._toolstripDropDownPlc, "_toolstripDropDownPlc");
			this._toolstripDropDownPlc.Name = "_toolstripDropDownPlc";
			this._toolstripDropDownPlc.Click += new System.EventHandler(this._toolstripDropDownPlc_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._btnAddToFavorites,
				this._btnManagePlcs,
				this.toolStripSeparator7,
				this._btnFilterNetworkScans,
				this._btnConfirmedOnlineMode,
				this._btnStoreCommunicationSettingInProject});
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// _btnAddToFavorites
			// 
			this._btnAddToFavorites.Name = "_btnAddToFavorites";
			resources.ApplyResources(this._btnAddToFavorites, "_btnAddToFavorites");
			this._btnAddToFavorites.Click += new System.EventHandler(this._btnAddToFavorites_Click);
			// 
			// _btnManagePlcs
			// 
			this._btnManagePlcs.Name = "_btnManagePlcs";
			resources.ApplyResources(this._btnManagePlcs, "_btnManagePlcs");
			this._btnManagePlcs.Click += new System.EventHandler(this._btnManagePlcs_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			// 
			// _btnFilterNetworkScans
			// 
			this._btnFilterNetworkScans.Checked = true;
			this._btnFilterNetworkScans.CheckOnClick = true;
			this._btnFilterNetworkScans.CheckState = System.Windows.Forms.CheckState.Checked;
			this._btnFilterNetworkScans.Name = "_btnFilterNetworkScans";
			resources.ApplyResources(this._btnFilterNetworkScans, "_btnFilterNetworkScans");
			this._btnFilterNetworkScans.Click += new System.EventHandler(this._btnFilterNetworkScans_Click);
			// 
			// _btnConfirmedOnlineMode
			// 
			this._btnConfirmedOnlineMode.CheckOnClick = true;
			resources.ApplyResources(this._btnConfirmedOnlineMode, "_btnConfirmedOnlineMode");
			this._btnConfirmedOnlineMode.Name = "_btnConfirmedOnlineMode";
			this._btnConfirmedOnlineMode.Click += new System.EventHandler(this._btnConfirmedOnlineMode_Click);
			// 
			// _btnStoreCommunicationSettingInProject
			// 
			this._btnStoreCommunicationSettingInProject.CheckOnClick = true;
			this._btnStoreCommunicationSettingInProject.Name = "_btnStoreCommunicationSettingInProject";
			resources.ApplyResources(this._btnStoreCommunicationSettingInProject, "_btnStoreCommunicationSettingInProject");
			this._btnStoreCommunicationSettingInProject.Click += new System.EventHandler(this._btnStoreCommunicationSettingInProject_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// _btnRenameCurrentDevice
			// 
			this._btnRenameCurrentDevice.Name = "_btnRenameCurrentDevice";
			resources.ApplyResources(this._btnRenameCurrentDevice, "_btnRenameCurrentDevice");
			this._btnRenameCurrentDevice.Click += new System.EventHandler(this._btnRenameCurrentDevice_Click);
			// 
			// _btnWink
			// 
			this._btnWink.Name = "_btnWink";
			resources.ApplyResources(this._btnWink, "_btnWink");
			this._btnWink.Click += new System.EventHandler(this._btnWink_Click);
			// 
			// _btnEchoService
			// 
			this._btnEchoService.Name = "_btnEchoService";
			resources.ApplyResources(this._btnEchoService, "_btnEchoService");
			this._btnEchoService.Click += new System.EventHandler(this._btnEchoService_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// _btnEncryptedCommunication
			// 
			this._btnEncryptedCommunication.Name = "_btnEncryptedCommunication";
			resources.ApplyResources(this._btnEncryptedCommunication, "_btnEncryptedCommunication");
			this._btnEncryptedCommunication.Click += new System.EventHandler(this._btnEncryptedCommunication_Click);
			// 
			// _btnChangeEnforcement
			// 
			this._btnChangeEnforcement.Name = "_btnChangeEnforcement";
			resources.ApplyResources(this._btnChangeEnforcement, "_btnChangeEnforcement");
			this._btnChangeEnforcement.Click += new System.EventHandler(this.OnBtnChangeEnforcement_Click);
			// 
			// _btnChangePasswordPolicy
			// 
			this._btnChangePasswordPolicy.Name = "_btnChangePasswordPolicy";
			resources.ApplyResources(this._btnChangePasswordPolicy, "_btnChangePasswordPolicy");
			this._btnChangePasswordPolicy.Click += new System.EventHandler(this.OnChangePasswordPolicyClicked);
			// 
			// _btnSecuritySettings
			// 
			this._btnSecuritySettings.Name = "_btnSecuritySettings";
			resources.ApplyResources(this._btnSecuritySettings, "_btnSecuritySettings");
			this._btnSecuritySettings.Click += new System.EventHandler(this.OnButtonSecuritySettingsClicked);
			// 
			// _updateTimer
			// 
			this._updateTimer.Enabled = true;
			this._updateTimer.Interval = 200;
			// 
			// _lbPlcInfo
			// 
			resources.ApplyResources(this._lbPlcInfo, "_lbPlcInfo");
			this._lbPlcInfo.Name = "_lbPlcInfo";
			// 
			// _lbGwInfo
			// 
			resources.ApplyResources(this._lbGwInfo, "_lbGwInfo");
			this._lbGwInfo.Name = "_lbGwInfo";
			// 
			// _lbScanning
			// 
			resources.ApplyResources(this._lbScanning, "_lbScanning");
			this._lbScanning.BackColor = System.Drawing.Color.White;
			this._lbScanning.Name = "_lbScanning";
			// 
			// _imageOverlayGateway
			// 
			this._imageOverlayGateway.BackColor = System.Drawing.Color.Transparent;
			this._imageOverlayGateway.Image = Properties.Resources.ImageOverlayUnknown;
			resources.ApplyResources(this._imageOverlayGateway, "_imageOverlayGateway");
			this._imageOverlayGateway.InitialImage = Properties.Resources.ImageOverlayUnknown;
			this._imageOverlayGateway.Name = "_imageOverlayGateway";
			this._imageOverlayGateway.TabStop = false;
			// 
			// _imageOverlayPlc
			// 
			this._imageOverlayPlc.BackColor = System.Drawing.Color.Transparent;
			this._imageOverlayPlc.Image = Properties.Resources.ImageOverlayUnknown;
			resources.ApplyResources(this._imageOverlayPlc, "_imageOverlayPlc");
			this._imageOverlayPlc.InitialImage = Properties.Resources.ImageOverlayUnknown;
			this._imageOverlayPlc.Name = "_imageOverlayPlc";
			this._imageOverlayPlc.TabStop = false;
			this._imageOverlayPlc.Click += new System.EventHandler(this._imageOverlayPlc_Click);
			this._imageOverlayPlc.MouseLeave += new System.EventHandler(this._imageOverlayPlc_MouseLeave);
			this._imageOverlayPlc.MouseHover += new System.EventHandler(this._imageOverlayPlc_MouseHover);
			// 
			// _pbLaptop
			// 
			this._pbLaptop.BackColor = System.Drawing.Color.Transparent;
			this._pbLaptop.Image = Strings.ImageLaptop;
			resources.ApplyResources(this._pbLaptop, "_pbLaptop");
			this._pbLaptop.Name = "_pbLaptop";
			this._pbLaptop.TabStop = false;
			// 
			// _pbGateway
			// 
			this._pbGateway.BackColor = System.Drawing.Color.Transparent;
			this._pbGateway.Image = Strings.ImageGatewayKoscher;
			resources.ApplyResources(this._pbGateway, "_pbGateway");
			this._pbGateway.Name = "_pbGateway";
			this._pbGateway.TabStop = false;
			// 
			// _pbPlc
			// 
			this._pbPlc.BackColor = System.Drawing.Color.Transparent;
			this._pbPlc.Image = Strings.ImagePlc;
			resources.ApplyResources(this._pbPlc, "_pbPlc");
			this._pbPlc.Name = "_pbPlc";
			this._pbPlc.TabStop = false;
			// 
			// _imageUnderlayPlc
			// 
			this._imageUnderlayPlc.BackColor = System.Drawing.Color.Transparent;
			this._imageUnderlayPlc.Image = Properties.Resources.ImageOverlayUnknown;
			resources.ApplyResources(this._imageUnderlayPlc, "_imageUnderlayPlc");
			this._imageUnderlayPlc.InitialImage = Properties.Resources.ImageOverlayUnknown;
			this._imageUnderlayPlc.Name = "_imageUnderlayPlc";
			this._imageUnderlayPlc.TabStop = false;
			this._imageUnderlayPlc.Click += new System.EventHandler(this._imageUnderlayPlc_Click);
			this._imageUnderlayPlc.MouseLeave += new System.EventHandler(this._imageUnderlayPlc_MouseLeave);
			this._imageUnderlayPlc.MouseHover += new System.EventHandler(this._imageUnderlayPlc_MouseHover);
			// 
			// _imageUnderlayGateway
			// 
			this._imageUnderlayGateway.BackColor = System.Drawing.Color.Transparent;
			this._imageUnderlayGateway.Image = Properties.Resources.ImageOverlayUnknown;
			resources.ApplyResources(this._imageUnderlayGateway, "_imageUnderlayGateway");
			this._imageUnderlayGateway.InitialImage = Properties.Resources.ImageOverlayUnknown;
			this._imageUnderlayGateway.Name = "_imageUnderlayGateway";
			this._imageUnderlayGateway.TabStop = false;
			// 
			// _imageConnection
			// 
			resources.ApplyResources(this._imageConnection, "_imageConnection");
			this._imageConnection.Image = Properties.Resources.ImageBackground;
			this._imageConnection.InitialImage = Properties.Resources.ImageBackground;
			this._imageConnection.Name = "_imageConnection";
			this._imageConnection.TabStop = false;
			// 
			// _comboGateway
			// 
			this._comboGateway.Cue = null;
			this._comboGateway.FormattingEnabled = true;
			resources.ApplyResources(this._comboGateway, "_comboGateway");
			this._comboGateway.Name = "_comboGateway";
			this._comboGateway.SelectedIndexChanged += new System.EventHandler(this._comboGateway_SelectedIndexChanged);
			this._comboGateway.KeyDown += new System.Windows.Forms.KeyEventHandler(this._comboGws_KeyDown);
			// 
			// _comboPlcs
			// 
			this._comboPlcs.Cue = null;
			resources.ApplyResources(this._comboPlcs, "_comboPlcs");
			this._comboPlcs.FormattingEnabled = true;
			this._comboPlcs.Name = "_comboPlcs";
			this._comboPlcs.SelectedIndexChanged += new System.EventHandler(this._comboPlcs_SelectedIndexChanged);
			this._comboPlcs.TextChanged += new System.EventHandler(this.OnComboPlcs_TextChanged);
			this._comboPlcs.KeyDown += new System.Windows.Forms.KeyEventHandler(this._comboPlcs_KeyDown);
			// 
			// _lbLearnMore
			// 
			resources.ApplyResources(this._lbLearnMore, "_lbLearnMore");
			this._lbLearnMore.Name = "_lbLearnMore";
			this._lbLearnMore.TabStop = true;
			this._lbLearnMore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lbLearnMore_LinkClicked);
			// 
			// SimpleComPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this._lbLearnMore);
			this.Controls.Add(this._comboGateway);
			this.Controls.Add(this._comboPlcs);
			this.Controls.Add(this._lbScanning);
			this.Controls.Add(this._lbGwInfo);
			this.Controls.Add(this._lbPlcInfo);
			this.Controls.Add(this._imageOverlayGateway);
			this.Controls.Add(this._imageOverlayPlc);
			this.Controls.Add(this._pbLaptop);
			this.Controls.Add(this._pbGateway);
			this.Controls.Add(this._pbPlc);
			this.Controls.Add(this._toolStrip);
			this.Controls.Add(this._lbGateway);
			this.Controls.Add(this._imageUnderlayPlc);
			this.Controls.Add(this._imageUnderlayGateway);
			this.Controls.Add(this._imageConnection);
			this.Name = "SimpleComPage";
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayGateway)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pbLaptop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pbGateway)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pbPlc)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGateway)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._imageConnection)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
