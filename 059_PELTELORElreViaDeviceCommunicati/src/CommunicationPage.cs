/*
 * Hosts the device communication settings page: a tree of gateways and the devices found behind
 * them, a details pane for the selected node, and commands that add gateways and devices, scan
 * networks and choose the active device. Reload builds a NetworkModel that feeds the tree view,
 * and each selection change runs UpdateControlStates, which refills the details text and enables
 * the buttons. Scans and address resolves start on a gateway node with a per-device callback and a
 * completion callback; these update the model, choose the active device through
 * EnsureSafeOperation and clear the shared resolver state. When the model's active device changes,
 * OnActivePathChanged writes gateway, address and name into the device object and resets the
 * sibling pages. The static s_bInUpdate flag is shared by all instances and stops handlers from
 * re-entering while the page changes controls or settings itself.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Globalization;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Online.GwClient;



namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Editor page for the communication settings of a device.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_communication_settings.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Communication_Settings.htm")]
	public class CommunicationPage :  System.Windows.Forms.UserControl, IEditorPage3, IEditorPage2, IEditorPage, IBaseDeviceEditor2, IEditorPageAppearance2, IEditorPageAppearance, IDeviceCommunicationEditor2, IDeviceCommunicationEditor
	{
		#region Fields

		/// <summary>
		/// Reentrancy guard shared by every instance because it is static. It is set around Reload
		/// and around the handlers that write settings, so that the checkbox, combo box and
		/// active-path events their own assignments trigger return early instead of writing back a
		/// second time. IsReloading exposes it to other classes.
		/// </summary>
		private static bool s_bInUpdate = false;

		// Identification used to match device
		private DeviceIdentification _deviceIdentToMatch;

		/// <summary>
		/// Extra information for the current block driver address the target is resolved with.
		/// We cannot simple extend NetworkModel.cs because the model is independent from page
		/// and editor.
		/// </summary>
		private NodeResolverInfo _nodeResolverInfo = null;

		/// <summary>
		/// Keeps reference to target's address in gateway callback, 
		/// so it can be used after completing network scan.
		/// </summary>
		IDeviceAddress _deviceAddressToUse;

		/// <summary>
		/// True only while the tree's right-click context menu is displayed. During that time
		/// CanExecuteStandardCommand refuses every command, and the MouseUp handler will not open a
		/// second menu.
		/// </summary>
		bool _bSuppressStandardCommands = false;

		/// <summary>
		/// Command id compared in CanExecuteStandardCommand and ExecuteStandardCommand; it is the
		/// only standard command this page accepts and is routed to DeleteSelectedDevice.
		/// </summary>
		static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

		/// <summary>
		/// Timeout use case recorded by the last scan or resolve started here and passed to
		/// FinishResolveOperation by the Escape handler. Network scans and name scans store
		/// EditGateway, TCP re-resolves store EditEntityInNetworkSettings, and address re-resolves
		/// store EditDeviceSendingUpdateRequests.
		/// </summary>
		AdjustTimeoutUseCase _adjustTimeoutUseCase;

		/// <summary>
		/// Type name that marks a device node as a placeholder; CheckForOrphanedDummies removes
		/// childless device nodes whose description carries it.
		/// </summary>
		internal const string STRING_GATEWAY_IDENTIFIER = "89A6DC71-DA43-43e6-BD3C-DAEC43D49856";

		/// <summary>
		/// Must agree with the six-byte array built by GetIPAddressAndPortBytes, which is passed
		/// together with this length to every TCP block-driver resolve.
		/// </summary>
		internal const byte TCP_ADDRESS_BIT_LENGTH = 48;	// for IP v4: 48 = 6 Bytes = 32bit + 16bit (4 Bytes for IP, 2 Bytes for Port).

		/// <summary>
		/// Indexes into _networkImageList; InitializeComponent names images 0 to 9 in this order.
		/// UpdateControlStates, EnsureSafeOperation and the double-click handler compare a device
		/// node's ImageIndex against these values, and only the CORRECT_TARGET values can let a
		/// device become active.
		/// </summary>
		internal const int IMAGE_DEVICE_CORRECT_TARGET = 0;	// Bitmap is 0-based
		internal const int IMAGE_DEVICE_WRONG_TARGET = 1 ;	// Bitmap is 0-based
		internal const int IMAGE_DEVICE_ROUTER = 2 ;		// Bitmap is 0-based
		internal const int IMAGE_GATEWAY_DONTKNOW = 3 ;		// Bitmap is 0-based
		internal const int IMAGE_GATEWAY_OFFLINE = 4 ;		// Bitmap is 0-based
		internal const int IMAGE_GATEWAY_ONLINE = 5 ;		// Bitmap is 0-based
		internal const int IMAGE_DEVICE_TCP_CORRECT_TARGET = 6; // Bitmap is 0-based
		internal const int IMAGE_DEVICE_TCP_WRONG_TARGET = 7;   // Bitmap is 0-based
		internal const int IMAGE_DEVICE_DNS_CORRECT_TARGET = 8; // Bitmap is 0-based
		internal const int IMAGE_DEVICE_DNS_WRONG_TARGET = 9;   // Bitmap is 0-based

		#endregion

		#region Dialog Generated Fields
		private System.Windows.Forms.Label label1;
		private PELTELOR.ElreVia.Controls.Controls.AutoCompleteComboBox _networkPathComboBox;
		private System.Windows.Forms.ImageList _networkImageList;
		private System.Windows.Forms.Timer _updateTimer;
		private System.Windows.Forms.Button _setActivePathButton;
		private System.Windows.Forms.Button _addGatewayButton;
		private System.Windows.Forms.Button _addDeviceButton;
		private System.Windows.Forms.Button _scanNetworkButton;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox _storeNetworkPathLocallyCheckBox;
		private System.Windows.Forms.CheckBox _secureOnlineModeCheckBox;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _networkPathTreeTableView;
		private System.Windows.Forms.RichTextBox _networkPathRichTextBox;
		private System.Windows.Forms.Label _lbFilter;
		private System.Windows.Forms.ComboBox _cbFilterType;
		private System.Windows.Forms.ComboBox _cbSortingOrder;
		private System.Windows.Forms.Label _lbSorting;

		#endregion Dialog Generated Fields

		#region Fields
		/// <summary>
		/// Online connection for this editor's device, fetched lazily by GetOnlineDevice. While it
		/// is connected, the user can't change the active path from this page: UpdateControlStates,
		/// EnsureSafeOperation and the double-click handler all check IsConnected.
		/// </summary>
		private PELTELOR.ElreVia.Core.Online.IOnlineDevice _onldev;

		/// <summary>
		/// Owning editor. It supplies the device object (GetDeviceObject(true) for a writable one,
		/// false for the current one), the editor frame, the sibling pages and the per-gateway
		/// counters of devices found during a scan.
		/// </summary>
		private DeviceCommunicationEditor _comEditor;
		/// <summary>
		/// Model behind the tree view. Reload replaces it, so the handlers subscribed to it have to
		/// be moved to the new instance.
		/// </summary>
		private NetworkModel _networkModel;
		#endregion

		#region Constructor

		/// <summary>
		/// _networkModel stays null until Reload runs, and OnHandleCreated depends on it, so Reload
		/// must run before the window handle is created.
		/// </summary>
		public CommunicationPage(DeviceCommunicationEditor communicationEditor)
		{
			InitializeComponent();
			_comEditor = communicationEditor;

			// The designer creates the timer enabled; it is stopped here and OnVisibleChanged runs
			// it only while the page is visible. The designer doesn't wire Tick, so the handler is
			// attached here.
			_updateTimer.Stop();
            _updateTimer.Tick += this._updateTimer_Tick;
        }


		#endregion

        private PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.LocalIPCheck _localIpCheck = new PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.LocalIPCheck();
        /// <summary>
        /// Gateway entries are removed from this list together with their gateway in
        /// DeleteSelectedDevice.
        /// </summary>
        private GatewayUpdateItemList _gatewayUpdateItemList = new GatewayUpdateItemList();

        #region Internal Properties

        /// <summary>
        /// Sent whenever the user wants the active device to be changed through
        /// device commands.
        /// </summary>
        private void OnDeviceAddressChanging(object sender, DeviceAddressChangingEventArgs e)
        {
            // Ignore if we are in update mode and doing properties update
            if (s_bInUpdate)
                return;

            // Ignore if we have not done any changes
            if (_networkModel != null && _networkModel.ActiveDeviceNode != null && _networkModel.ActiveDeviceNode.DeviceAddress != null && e.DeviceAddress != null)
                if (e.DeviceAddress.ToString() == _networkModel.ActiveDeviceNode.DeviceAddress.ToString())
                    return;

            // Notify only if we are really in the editor that was clicked
            if (this._comEditor.DeviceEditorFrame != null && e.ObjectGuid == this._comEditor.DeviceEditorFrame.Editor.ObjectGuid)
            {
                // Reached only when the new address differs from the active device's and the event
                // belongs to the object shown in this editor. Listeners are told about the change
                // before the model drops its active device.
                if (ActivePathChanged != null)
                    ActivePathChanged(this, new EventArgs());

                // Clears the model's active device, so the tree no longer marks the old path as
                // the active one.
                _networkModel.SetActiveDevice(null, false, true);
            }
        }

        #endregion
		
		#region IDisposable implementation

        /// <summary>
        /// The designer container owns the image list and the update timer, so disposing it
        /// releases both before the base control is disposed.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
		}

		#endregion 

		#region Dialog Generated Code

        /// <summary>
        /// Designer layout: texts and positions come from resources; buttons, combo boxes and tree
        /// events are wired here; the image list keys 0 to 9 line up with the IMAGE_ constants. The
        /// update timer gets its interval here, but its Tick handler is attached in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommunicationPage));
            this.label1 = new System.Windows.Forms.Label();
            this._networkPathComboBox = new PELTELOR.ElreVia.Controls.Controls.AutoCompleteComboBox();
            this._setActivePathButton = new System.Windows.Forms.Button();
            this._addGatewayButton = new System.Windows.Forms.Button();
            this._addDeviceButton = new System.Windows.Forms.Button();
            this._scanNetworkButton = new System.Windows.Forms.Button();
            this._networkImageList = new System.Windows.Forms.ImageList(this.components);
            this._updateTimer = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this._storeNetworkPathLocallyCheckBox = new System.Windows.Forms.CheckBox();
            this._secureOnlineModeCheckBox = new System.Windows.Forms.CheckBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._networkPathTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._networkPathRichTextBox = new System.Windows.Forms.RichTextBox();
            this._lbFilter = new System.Windows.Forms.Label();
            this._cbFilterType = new System.Windows.Forms.ComboBox();
            this._cbSortingOrder = new System.Windows.Forms.ComboBox();
            this._lbSorting = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _networkPathComboBox
            // 
            resources.ApplyResources(this._networkPathComboBox, "_networkPathComboBox");
            this._networkPathComboBox.Name = "_networkPathComboBox";
            this._networkPathComboBox.AcceptEdit += new System.EventHandler(this._networkPathComboBox_AcceptEdit);
            this._networkPathComboBox.CancelEdit += new System.EventHandler(this._networkPathComboBox_CancelEdit);
            this._networkPathComboBox.SelectionChangeCommitted += new System.EventHandler(this._networkPathComboBox_SelectionChangeCommitted);
            // 
            // _setActivePathButton
            // 
            resources.ApplyResources(this._setActivePathButton, "_setActivePathButton");
            this._setActivePathButton.Name = "_setActivePathButton";
            this._setActivePathButton.Click += new System.EventHandler(this._setActivePathButton_Click);
            // 
            // _addGatewayButton
            // 
            resources.ApplyResources(this._addGatewayButton, "_addGatewayButton");
            this._addGatewayButton.Name = "_addGatewayButton";
            this._addGatewayButton.Click += new System.EventHandler(this._addGatewayButton_Click);
            // 
            // _addDeviceButton
            // 
            resources.ApplyResources(this._addDeviceButton, "_addDeviceButton");
            this._addDeviceButton.Name = "_addDeviceButton";
            this._addDeviceButton.Click += new System.EventHandler(this._addDeviceButton_Click);
            // 
            // _scanNetworkButton
            // 
            resources.ApplyResources(this._scanNetworkButton, "_scanNetworkButton");
            this._scanNetworkButton.Name = "_scanNetworkButton";
            this._scanNetworkButton.Click += new System.EventHandler(this._scanNetworkButton_Click);
            // 
            // _networkImageList
            // 
            this._networkImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_networkImageList.ImageStream")));
            this._networkImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._networkImageList.Images.SetKeyName(0, "DeviceCorrectTarget.bmp");
            this._networkImageList.Images.SetKeyName(1, "DeviceWrongTarget.bmp");
            this._networkImageList.Images.SetKeyName(2, "Router.bmp");
            this._networkImageList.Images.SetKeyName(3, "");
            this._networkImageList.Images.SetKeyName(4, "");
            this._networkImageList.Images.SetKeyName(5, "");
            this._networkImageList.Images.SetKeyName(6, "DeviceTcpCorrectTarget.bmp");
            this._networkImageList.Images.SetKeyName(7, "DeviceTcpWrongTarget.bmp");
            this._networkImageList.Images.SetKeyName(8, "DeviceDnsCorrectTarget.bmp");
            this._networkImageList.Images.SetKeyName(9, "DeviceDnsWrongTarget.bmp");
            // 
            // _updateTimer
            // 
            this._updateTimer.Enabled = true;
            this._updateTimer.Interval = 200;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._storeNetworkPathLocallyCheckBox);
            this.panel1.Controls.Add(this._secureOnlineModeCheckBox);
            this.panel1.Name = "panel1";
            // 
            // _storeNetworkPathLocallyCheckBox
            // 
            resources.ApplyResources(this._storeNetworkPathLocallyCheckBox, "_storeNetworkPathLocallyCheckBox");
            this._storeNetworkPathLocallyCheckBox.Name = "_storeNetworkPathLocallyCheckBox";
            this._storeNetworkPathLocallyCheckBox.UseVisualStyleBackColor = true;
            this._storeNetworkPathLocallyCheckBox.CheckedChanged += new System.EventHandler(this._storeNetworkPathLocallyCheckBox_CheckedChanged);
            // 
            // _secureOnlineModeCheckBox
            // 
            resources.ApplyResources(this._secureOnlineModeCheckBox, "_secureOnlineModeCheckBox");
            this._secureOnlineModeCheckBox.Name = "_secureOnlineModeCheckBox";
            this._secureOnlineModeCheckBox.UseVisualStyleBackColor = true;
            this._secureOnlineModeCheckBox.CheckedChanged += new System.EventHandler(this._secureOnlineModeCheckBox_CheckedChanged);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._networkPathTreeTableView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._networkPathRichTextBox);
            this.splitContainer1.TabStop = false;
            // 
            // _networkPathTreeTableView
            // 
            this._networkPathTreeTableView.AllowColumnReorder = false;
            this._networkPathTreeTableView.AutoRestoreSelection = false;
            this._networkPathTreeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._networkPathTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._networkPathTreeTableView, "_networkPathTreeTableView");
            this._networkPathTreeTableView.DoNotShrinkColumnsAutomatically = false;
            this._networkPathTreeTableView.ForceFocusOnClick = false;
            this._networkPathTreeTableView.GridLines = false;
            this._networkPathTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._networkPathTreeTableView.HideSelection = false;
            this._networkPathTreeTableView.ImmediateEdit = false;
            this._networkPathTreeTableView.Indent = 20;
            this._networkPathTreeTableView.KeepColumnWidthsAdjusted = true;
            this._networkPathTreeTableView.Model = null;
            this._networkPathTreeTableView.MultiSelect = false;
            this._networkPathTreeTableView.Name = "_networkPathTreeTableView";
            this._networkPathTreeTableView.NoSearchStrings = false;
            this._networkPathTreeTableView.OnlyWhenFocused = false;
            this._networkPathTreeTableView.OpenEditOnDblClk = false;
            this._networkPathTreeTableView.ReadOnly = false;
            this._networkPathTreeTableView.Scrollable = true;
            this._networkPathTreeTableView.ShowLines = true;
            this._networkPathTreeTableView.ShowPlusMinus = true;
            this._networkPathTreeTableView.ShowRootLines = true;
            this._networkPathTreeTableView.ToggleOnDblClk = false;
            this._networkPathTreeTableView.SelectionChanged += new System.EventHandler(this._networkPathTreeTableView_SelectionChanged);
            this._networkPathTreeTableView.DoubleClick += new System.EventHandler(this._networkPathTreeTableView_DoubleClick);
            this._networkPathTreeTableView.MouseUp += new System.Windows.Forms.MouseEventHandler(this._networkPathTreeTableView_MouseUp);
            // 
            // _networkPathRichTextBox
            // 
            resources.ApplyResources(this._networkPathRichTextBox, "_networkPathRichTextBox");
            this._networkPathRichTextBox.Name = "_networkPathRichTextBox";
            this._networkPathRichTextBox.ReadOnly = true;
            this._networkPathRichTextBox.TabStop = false;
            // 
            // _lbFilter
            // 
            resources.ApplyResources(this._lbFilter, "_lbFilter");
            this._lbFilter.Name = "_lbFilter";
            // 
            // _cbFilterType
            // 
            resources.ApplyResources(this._cbFilterType, "_cbFilterType");
            this._cbFilterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbFilterType.FormattingEnabled = true;
            this._cbFilterType.Items.AddRange(new object[] {
            resources.GetString("_cbFilterType.Items"),
            resources.GetString("_cbFilterType.Items1")});
            this._cbFilterType.Name = "_cbFilterType";
            this._cbFilterType.SelectedIndexChanged += new System.EventHandler(this._cbFilterType_SelectedIndexChanged);
            // 
            // _cbSortingOrder
            // 
            resources.ApplyResources(this._cbSortingOrder, "_cbSortingOrder");
            this._cbSortingOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbSortingOrder.FormattingEnabled = true;
            this._cbSortingOrder.Items.AddRange(new object[] {
            resources.GetString("_cbSortingOrder.Items"),
            resources.GetString("_cbSortingOrder.Items1")});
            this._cbSortingOrder.Name = "_cbSortingOrder";
            this._cbSortingOrder.SelectedIndexChanged += new System.EventHandler(this._cbSortingOrder_SelectedIndexChanged);
            // 
            // _lbSorting
            // 
            resources.ApplyResources(this._lbSorting, "_lbSorting");
            this._lbSorting.Name = "_lbSorting";
            // 
            // CommunicationPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._cbSortingOrder);
            this.Controls.Add(this._cbFilterType);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this._scanNetworkButton);
            this.Controls.Add(this._addDeviceButton);
            this.Controls.Add(this._addGatewayButton);
            this.Controls.Add(this._setActivePathButton);
            this.Controls.Add(this._networkPathComboBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._lbSorting);
            this.Controls.Add(this._lbFilter);
            this.Name = "CommunicationPage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion

		#region Window Event Handlers

		/// <summary>
		/// Online state is polled only while the page is visible: the 200 ms timer runs while
		/// Visible is true and is stopped otherwise. The tick handler checks Visible a second time.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			System.Diagnostics.Debug.Assert(_updateTimer != null);
			if (Visible)
			{
				_updateTimer.Start();
			}
			else
			{
				_updateTimer.Stop();
			}

			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// Subscribes to the online device, the network model and the device manager once the
		/// window exists, then binds the model to the tree and expands it. OnHandleDestroyed
		/// removes the same subscriptions, so the pairs must stay in step when either side is
		/// changed.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			if( _onldev != null )
			{
				// A login disables Set Active Path; a logout enables it again when a device node
				// is selected.
				_onldev.AfterDeviceLogin += new AfterDeviceLoginEventHandler( AfterDeviceLogin );
				_onldev.AfterDeviceLogout += new AfterDeviceLogoutEventHandler( AfterDeviceLogout );
			}

			_networkModel.BeforeActivePathChanged += new BeforeActivePathChangedHandler(OnBeforeActivePathChanged);
			_networkModel.ActivePathChanged += new ActivePathChangedHandler(OnActivePathChanged);

			_networkPathTreeTableView.Model = _networkModel;
			_networkPathTreeTableView.KeyUp += new KeyEventHandler(_networkPathTreeTableView_KeyUp);

			UpdateControlStates();
			_networkPathTreeTableView.ExpandAll();

            // The secure online mode box is hidden entirely when the helper reports the mode as
            // disabled for this device. Reload sets its enabled and checked state separately.
            _secureOnlineModeCheckBox.Visible = !DeviceCommunicationHelper.IsSecureOnlineModeDisabled(_comEditor.GetDeviceObject(false));

            // Track selection change
            ((IDeviceManager6)APEnvironment.DeviceMgr).DeviceAddressChanging += new DeviceAddressChangingEventHandler(OnDeviceAddressChanging);
		}

		/// <summary>
		/// Handle the ESC key to finish the resolve operation of a scanning gateway.
		/// </summary>
		private void _networkPathTreeTableView_KeyUp(object sender, KeyEventArgs e)
		{
			// Escape ends a running resolve on the selected gateway. The scanning state is
			// refreshed first so that IsGatewayScanning reflects the current gateways. Only
			// IGateway3 gateways support FinishResolveOperation, which is called with 50 and the
			// use case stored by the last scan. Any other key is marked unhandled.
			if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				if (_networkPathTreeTableView.SelectedNodes != null && _networkPathTreeTableView.SelectedNodes.Count == 1)
				{
					TreeTableViewNode node = _networkPathTreeTableView.SelectedNodes[0];
					GatewayNetworkNode gwNode = _networkPathTreeTableView.GetModelNode(node) as GatewayNetworkNode;
					if (gwNode != null && gwNode.Gateway is IGateway3)
					{
						_comEditor.RefreshScanningGateways();
						if (_comEditor.IsGatewayScanning(gwNode.Gateway.GatewayGuid))
						{
							((IGateway3)gwNode.Gateway).FinishResolveOperation(50, _adjustTimeoutUseCase);
						}
					}
				}
			}
			else
				e.Handled = false;
		}

		private void AfterDeviceLogout( object sender, OnlineEventArgs e )
		{
			// After a logout, Set Active Path is enabled whenever the selection is a device node.
			_setActivePathButton.Enabled = SelectedNetworkNode != null && SelectedNetworkNode is DeviceNetworkNode;
		}

		private void AfterDeviceLogin( object sender, OnlineEventArgs e )
		{
			// While logged in, the active path can't be changed from this page.
			_setActivePathButton.Enabled = false;
		}

		/// <summary>
		/// Returns the cached online device, looking it up by the editor object's guid on first
		/// use. A failed lookup is only written to the debug trace and leaves the cache null, so
		/// the next call tries again.
		/// </summary>
		internal IOnlineDevice GetOnlineDevice()
		{
			// Might change when switching between editors.
			if( _onldev == null )
			{
				try
				{
					_onldev = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid);
				}
				catch (Exception ex)
				{
					Debug.WriteLine("CommPage: " + ex.Message);
				}
			}
			return _onldev;
		}

		/// <summary>
		/// Mirrors OnHandleCreated: stops and drops the timer, detaches from the model, the online
		/// device and the device manager, and unbinds the tree so the model no longer drives a view
		/// that is gone.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			_updateTimer.Stop();
			_updateTimer.Tick -= new EventHandler( _updateTimer_Tick );
			_updateTimer = null;

			_networkModel.BeforeActivePathChanged -= new BeforeActivePathChangedHandler(OnBeforeActivePathChanged);
			_networkModel.ActivePathChanged -= new ActivePathChangedHandler(OnActivePathChanged);
			
			_networkPathTreeTableView.Model = null;

			if( _onldev != null )
			{
				_onldev.AfterDeviceLogin -= new AfterDeviceLoginEventHandler( AfterDeviceLogin );
				_onldev.AfterDeviceLogout -= new AfterDeviceLogoutEventHandler( AfterDeviceLogout );
			}

            ((IDeviceManager6)APEnvironment.DeviceMgr).DeviceAddressChanging -= new DeviceAddressChangingEventHandler(OnDeviceAddressChanging);

			base.OnHandleDestroyed(e);
		}

		#endregion

		#region IEditorPage implementation

		public string PageName
		{
			// Localized page title read from the resource table of the Strings type.
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PageName"); }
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
		/// Rebuilds the page from the device object. It reads the device id and type, creates a
		/// fresh NetworkModel, restores the checkbox states, finds and marks the stored active
		/// device, then reapplies the stored filter and sorting. The rebuild runs with s_bInUpdate
		/// set and the tree inside BeginUpdate, so control events raised by these assignments don't
		/// write back to the device. UpdateControlStates runs once afterwards because it returns
		/// early while the flag is set.
		/// </summary>
		public void Reload()
		{
			// Store reference to in project available device object
			IDeviceObject device = _comEditor.GetDeviceObject(false);
			// Requires GetDeviceObject to return a device, because its settings are read here
			// without a null check.
			ICommunicationSettings comsettings = device.CommunicationSettings;
			GetOnlineDevice();
			// Both values stay -1 when the device id isn't a valid hex string, because the type is
			// read only after the conversion has succeeded. For example, an id "1A2B" gives 6699.
			long deviceID = -1;
			long deviceType = -1;

			try
			{
				deviceID = Convert.ToInt64(DeviceCommunicationHelper.GetDeviceID(device), 16);
				deviceType = device.DeviceIdentification.Type;

			}
			catch
			{	/*No error is ok here. An exception is thrown if device id cannot be converted into valid hex number*/	}


			// Rebuild network model
			_networkPathTreeTableView.BeginUpdate();
			s_bInUpdate = true;
			try
			{
				bool bConnected = false;
				// bConnected records whether an older model had handlers attached. They are
				// removed from it here and attached to the new model at the end. On the first
				// Reload there is no model yet, and OnHandleCreated attaches them later.
				if (_networkModel != null)
				{
					bConnected = true;
					_networkModel.BeforeActivePathChanged -= new BeforeActivePathChangedHandler(OnBeforeActivePathChanged);
					_networkModel.ActivePathChanged -= new ActivePathChangedHandler(OnActivePathChanged);
				}

				_networkPathComboBox.Text = "";
			
				_networkModel = new NetworkModel(this._networkImageList, deviceID, deviceType);
				ICommunicationSettingsWithStorageLocation commSettingsLocale = comsettings as ICommunicationSettingsWithStorageLocation;
				// Store-locally is offered only when the settings support a storage location;
				// otherwise the box is cleared and disabled.
				if (commSettingsLocale != null)					
				{
					_storeNetworkPathLocallyCheckBox.Enabled = true;
					_storeNetworkPathLocallyCheckBox.Checked = commSettingsLocale.SaveLocally;
				}
				else
				{
					_storeNetworkPathLocallyCheckBox.Enabled = false;
					_storeNetworkPathLocallyCheckBox.Checked = false;
				}

				_secureOnlineModeCheckBox.Enabled = DeviceCommunicationHelper.HasSecureOnlineMode(comsettings, device);
				_secureOnlineModeCheckBox.Checked = DeviceCommunicationHelper.GetSecureOnlineMode(comsettings, device);

				// The model is bound before Rebuild so that the view follows the rebuilt nodes.
				_networkPathTreeTableView.Model = _networkModel;
				_networkModel.Rebuild();

				DeviceNetworkNode devNode = null;
				// FindDevice looks up the stored gateway and address. Without an address, or when
				// nothing matches, devNode stays null and no device is active.
				if (comsettings != null && comsettings.Address != null)
				{
					devNode = _networkModel.FindDevice(comsettings.Gateway, comsettings.Address);
				}
				// Setting ActiveDeviceNode here can't write anything back: the page's handlers are
				// detached from the model at this point and s_bInUpdate is set.
				_networkModel.ActiveDeviceNode = devNode;
				SelectedNetworkNode = devNode;

				// Filtering comes before sorting because FilterNetworkModel rebuilds the model,
				// and the sort must run on the rebuilt nodes. FilterNetworkModel also selects the
				// first top-level node, which replaces the selection made above whenever the model
				// has any.
				CommSettingFilter = GetCommSettingFilter(comsettings);
				CommSettingSorting = GetCommSettingSorting(comsettings);
				FilterNetworkModel();
				SortNetworkModel();

				if (bConnected)
				{
					_networkModel.BeforeActivePathChanged += new BeforeActivePathChangedHandler(OnBeforeActivePathChanged);
					_networkModel.ActivePathChanged += new ActivePathChangedHandler(OnActivePathChanged);
				}

			}
			finally
			{
				// Cleared in finally so that an exception during the rebuild doesn't leave the
				// handlers of every instance muted.
				s_bInUpdate = false;
				_networkPathTreeTableView.EndUpdate();
			}

			UpdateControlStates();
		}

		/// <summary>
		/// Lets other classes skip work while any page instance is reloading or writing settings.
		/// </summary>
		internal static bool IsReloading
		{
			get { return s_bInUpdate; }
		}

		/// <summary>
		/// Does nothing: the change handlers write to the device object directly, and some of them
		/// call the editor's Save themselves.
		/// </summary>
		public void Save(bool bCommit)
		{
		}

		public IDeviceEditorFrame DeviceEditorFrame
		{
			get { return _comEditor.DeviceEditorFrame; }
		} 

		#endregion

		#region Internal/Protected Members

		/// <summary>
		/// Expects one of the IMAGE_ constants; an index outside 0 to 9 makes the ImageList indexer
		/// throw.
		/// </summary>
		internal System.Drawing.Image GetNetworkImage(int nImageIndex)
		{
			return _networkImageList.Images [ nImageIndex ];
		}

		/// <summary>
		/// The getter returns the model node behind the first selected view node, or null when
		/// nothing is selected; the tree is single-select. The setter selects and scrolls to a node
		/// only if the node is non-null and has a view node, so null or a node not shown in the
		/// tree leaves the selection unchanged.
		/// </summary>
		internal NetworkNode SelectedNetworkNode
		{
			get
			{
				if( _networkPathTreeTableView.SelectedNodes.Count > 0 )
					return (NetworkNode)_networkPathTreeTableView.GetModelNode(_networkPathTreeTableView.SelectedNodes[ 0 ]);

				return null;  
			}
			set
			{
				if((value!=null))
				{
					TreeTableViewNode viewNode = _networkPathTreeTableView.GetViewNode(value);
					if (viewNode != null)
                    {
						viewNode.EnsureVisible(0);
                        viewNode.Selected = true;
                    }
				}
			}
		}
		
		/// <summary>
		/// Recomputes the buttons, the filter and sort boxes, the path text and the details pane
		/// from the selected node, and is skipped while s_bInUpdate is set. Buttons start disabled
		/// and are enabled per node type: Add Device needs any node; Set Active Path needs a device
		/// with a CORRECT_TARGET or TCP_CORRECT_TARGET image while not connected; Scan and the
		/// combo boxes need a gateway that isn't scanning.
		/// </summary>
		private void UpdateControlStates()
		{
			if( s_bInUpdate ) return ;

			NetworkNode selectedNetworkNode = SelectedNetworkNode;

			_networkPathRichTextBox.Clear();

			_scanNetworkButton.Enabled = false;
			_addDeviceButton.Enabled = selectedNetworkNode != null;
			_setActivePathButton.Enabled = false;

			if (selectedNetworkNode is DeviceNetworkNode)
			{
				// active device must resolve to a device on the network which is not connected yet.
				if(  _onldev != null && _onldev.IsConnected )
				{
				}
				else
				{
					// Only a device whose target matched can become active. A DNS correct-target
					// image doesn't enable the button here, although the double-click handler
					// accepts it.
					if (((DeviceNetworkNode)selectedNetworkNode).ImageIndex == IMAGE_DEVICE_CORRECT_TARGET
						|| ((DeviceNetworkNode)selectedNetworkNode).ImageIndex == IMAGE_DEVICE_TCP_CORRECT_TARGET)
						_setActivePathButton.Enabled = true;
				}
			}

			if (selectedNetworkNode != null)
			{
				// The bold font is disposed once the pane is filled. Each entry is written as a
				// bold key line followed by its value and a blank line, by setting SelectionFont
				// before appending SelectedText.
				using (Font boldFont = new Font(this.Font, FontStyle.Bold))
				{
					string strGwIdFormatted = "N/A";
					// Kept sorted so the remaining properties appear in key order after the fixed
					// ones. Each fixed entry is removed once written, so the final loop doesn't
					// print it a second time.
					SortedDictionary<string, string> dict = new SortedDictionary<string, string>();
					selectedNetworkNode.FillPropertyTable(dict);

					if (dict.ContainsKey(Strings.PropertyNodeName))
					{
						_networkPathRichTextBox.SelectionFont = boldFont;
						_networkPathRichTextBox.SelectedText = Strings.PropertyNodeName + ":\n";
						_networkPathRichTextBox.SelectionFont = this.Font;
						dict.TryGetValue(Strings.PropertyNodeName, out strGwIdFormatted);
						_networkPathRichTextBox.SelectedText = strGwIdFormatted + "\n\n";
						dict.Remove(Strings.PropertyNodeName);
					}

					if (selectedNetworkNode is DeviceNetworkNode)
					{
						if (dict.ContainsKey(Strings.PropertyAddress))
						{
							strGwIdFormatted = "N/A";
							_networkPathRichTextBox.SelectionFont = boldFont;
							_networkPathRichTextBox.SelectedText = Strings.PropertyAddress + ":\n";
							_networkPathRichTextBox.SelectionFont = this.Font;
							dict.TryGetValue(Strings.PropertyAddress, out strGwIdFormatted);
							_networkPathRichTextBox.SelectedText = strGwIdFormatted + "\n\n";
							dict.Remove(Strings.PropertyAddress);
						}

						try
						{
							if (dict.ContainsKey(Strings.PropertyTargetId))
							{
								strGwIdFormatted = "N/A";
								if (dict.TryGetValue(Strings.PropertyTargetId, out strGwIdFormatted))
								{
									// Only an 11-character id starting with "16#" is reformatted:
									// "16#0000ABCD" becomes "0000ABCD" and then "0000 ABCD". Any
									// other form stays in dict and the final loop prints it
									// unchanged.
									if (strGwIdFormatted.Length == 11 && strGwIdFormatted.StartsWith("16#"))
									{
										strGwIdFormatted = strGwIdFormatted.Substring(3);
										strGwIdFormatted = strGwIdFormatted.Insert(4, " ");
										_networkPathRichTextBox.SelectionFont = boldFont;
										_networkPathRichTextBox.SelectedText = Strings.PropertyTargetId + ":\n";
										_networkPathRichTextBox.SelectionFont = this.Font;
										_networkPathRichTextBox.SelectedText = strGwIdFormatted + "\n\n";
										dict.Remove(Strings.PropertyTargetId);
									}
								}
							}
						}
						catch
						{
							// Missing %x-formatted id, file a bug report.
						}

						try
						{
							if (dict.ContainsKey(Strings.PropertyTargetType))
							{
								strGwIdFormatted = "N/A";
								if (dict.TryGetValue(Strings.PropertyTargetType, out strGwIdFormatted))
								{
									// A type such as "16#1006" loses its prefix and is parsed as
									// hex, which shows 4102 in decimal. If parsing fails, the
									// entry stays in dict and appears unchanged below.
									if (strGwIdFormatted.Length > 3 && strGwIdFormatted.StartsWith("16#"))
									{
										strGwIdFormatted = strGwIdFormatted.Substring(3);
										long tmp = 0;
										if (Int64.TryParse(strGwIdFormatted, System.Globalization.NumberStyles.HexNumber, null, out tmp))
										{
											_networkPathRichTextBox.SelectionFont = boldFont;
											_networkPathRichTextBox.SelectedText = Strings.PropertyTargetType + ":\n";
											_networkPathRichTextBox.SelectionFont = this.Font;
											_networkPathRichTextBox.SelectedText = tmp.ToString() + "\n\n";
											dict.Remove(Strings.PropertyTargetType);
										}
									}
								}
							}
						}
						catch
						{
							// Missing %x-formatted id, file a bug report.
						}
                    }

					// Display remaining properties
					foreach (KeyValuePair<string, string> pair in dict)
					{
						_networkPathRichTextBox.SelectionFont = boldFont;
						_networkPathRichTextBox.SelectedText = pair.Key + ":\n";
						_networkPathRichTextBox.SelectionFont = this.Font;
						_networkPathRichTextBox.SelectedText = pair.Value + "\n\n";
					}
				}

				// For a gateway, the filter and sort boxes and the add and scan buttons are
				// enabled only while it isn't scanning, and the path box shows its path. A node
				// under a gateway uses its gateway's scan state in the same way, and Add Gateway
				// keeps its earlier state.
				if (selectedNetworkNode is GatewayNetworkNode)
				{
					bool gatewayDisconnected = !(selectedNetworkNode as GatewayNetworkNode).NetworkScanInProgress;
                    _cbFilterType.Enabled = gatewayDisconnected;
                    _cbSortingOrder.Enabled = gatewayDisconnected;
					_addDeviceButton.Enabled = gatewayDisconnected;
					_addGatewayButton.Enabled = gatewayDisconnected;
					_scanNetworkButton.Enabled = gatewayDisconnected;
					_networkPathComboBox.Text = _networkModel.GetNetworkPath (selectedNetworkNode);
				}
				else if (selectedNetworkNode.Parent != null)
				{
					GatewayNetworkNode gw = NetworkModelHelper.GetGatewayNode(selectedNetworkNode);
					if (gw != null)
					{
						_cbFilterType.Enabled = !gw.NetworkScanInProgress;
						_cbSortingOrder.Enabled = _cbFilterType.Enabled;
						_addDeviceButton.Enabled = _cbFilterType.Enabled;
						_scanNetworkButton.Enabled = _cbFilterType.Enabled;
						_networkPathComboBox.Text = _networkModel.GetNetworkPath(selectedNetworkNode);
					}
				}
			}
		}

		#endregion

		#region BeforeActivePathChanged/ActivePathChanged events

		/// <summary>
		/// Asks this page's listeners. It returns false when a listener put an exception into the
		/// shared event args, and OnBeforeActivePathChanged turns that into a cancellation of the
		/// model's change.
		/// </summary>
		protected bool RaiseBeforeActivePathChanged()
		{
			CancelEventArgsEx e = new CancelEventArgsEx();
			if (BeforeActivePathChanged != null)
			{
				BeforeActivePathChanged(this,e);
				if (e.Exception != null)
				{
					return false;
				}
			}
			return true;
		}

        protected void RaiseActivePathChanged()
        {
            if (ActivePathChanged != null)
                ActivePathChanged(this, new EventArgs());
        }

		/// <summary>
		/// Veto on the model side. The change is cancelled when a listener of this page objects.
		/// Unless the page is reloading or the path is stored locally, it is also cancelled when no
		/// writable device object can be obtained, because OnActivePathChanged would have to write
		/// the path into it.
		/// </summary>
		private void OnBeforeActivePathChanged(object sender, CancelEventArgsEx e)
		{
			if (!RaiseBeforeActivePathChanged())
			{
				e.Cancel(new Exception(Strings.ActivePathCancelled));
			}

			if (s_bInUpdate)
				return;

			if (_storeNetworkPathLocallyCheckBox.Checked)
				return;

			// If we can not get a writeble DevObj, there is nothing else to do
			if (_comEditor.GetDeviceObject(true) == null)
			{
				e.Cancel(new Exception("Device object not writeable"));
			}
		}

		/// <summary>
		/// Stores the new active device in the device object: the current object when the path is
		/// stored locally, the writable one otherwise. With a node, it records the node as last
		/// active and writes its gateway guid, address, name and scan info. Without a node, it
		/// remembers the previous address and name and clears gateway and address. Sibling pages
		/// are reset, and then this page's listeners are told.
		/// </summary>
		private void OnActivePathChanged(object sender, EventArgs e)
		{
			if (!s_bInUpdate)
			{
				IDeviceObject device;
				if (_storeNetworkPathLocallyCheckBox.Checked)
				{
					device = _comEditor.GetDeviceObject(false);
				}
				else
				{
					device = _comEditor.GetDeviceObject(true);
				}
				
				if (device != null)
				{
					s_bInUpdate = true;
					try
					{

					DeviceNetworkNode node = _networkModel.ActiveDeviceNode;
					if (node != null)
					{
						// DeviceCallback compares these remembered values to activate the same
						// device again after a later scan.
						OptionsHelper.LastActiveDeviceAddress = node.DeviceAddress.ToString();
						OptionsHelper.LastActiveDeviceName = node.Name;
						GatewayNetworkNode parent = NetworkModelHelper.GetGatewayNode(node);
						// Gateway and address are written only when the node sits under a gateway
						// node.
						if (parent != null)
						{
							device.CommunicationSettings.Gateway = parent.Gateway.GatewayGuid;
							device.CommunicationSettings.Address = node.DeviceAddress;
						}

						// Set the updated device name to the device settings:
						this.SetDeviceNameToDeviceObject(device, node.Name);

                        // Update device communication settings
                        this.UpdateScanInformation(device, node);
					}
					else
					{
						// Remember the previously active device if active device is cleared.
						OptionsHelper.LastActiveDeviceAddress = device.CommunicationSettings.Address.ToString();
                        // The name comes from the project-side settings when a storage location is
                        // supported, otherwise from the settings themselves when they carry a
                        // name; in any other case it stays empty.
                        OptionsHelper.LastActiveDeviceName = string.Empty;
                        if (device.CommunicationSettings is ICommunicationSettingsWithStorageLocation)
                        {
                            ICommunicationSettings2 settings = ((ICommunicationSettingsWithStorageLocation)device.CommunicationSettings).ProjectCommunicationSettings as ICommunicationSettings2;
                            if (settings != null)
                            {
                                OptionsHelper.LastActiveDeviceName = settings.Name;
                            }
                        }
                        else if (device.CommunicationSettings is ICommunicationSettings2)
                        {
                            OptionsHelper.LastActiveDeviceName = (device.CommunicationSettings as ICommunicationSettings2).Name;
                        }

						device.CommunicationSettings.Gateway = Guid.Empty;
						// The existing address object is reset in place, together with the cleared
						// gateway.
						device.CommunicationSettings.Address.SetAddress("00");
					}

					// The applications and up/download pages depend on the active device, so they
					// are reset after it changes.
					if (_comEditor.ApplicationsPage != null)
						_comEditor.ApplicationsPage.Reset();

					if (_comEditor.UpDownloadPage != null)
						_comEditor.UpDownloadPage.Reset();

					}
					finally
					{
						s_bInUpdate = false;
					}
				}
			}

			// Listeners are told even when the write was skipped because s_bInUpdate was set or no
			// device object was available.
			RaiseActivePathChanged();
		}

        /// <summary>
        /// Copies scan details from the node's property table into a LocalScanInfo and hands it to
        /// the helper with tracking mode Name; this happens only for settings implementing
        /// ICommunicationSettings5. Target id and type are reformatted as in the details pane:
        /// "16#0000ABCD" becomes "0000 ABCD" and "16#1006" becomes "4102", while other forms are
        /// stored as read. An exception while reading the table returns without updating anything.
        /// </summary>
        private void UpdateScanInformation(IDeviceObject device, DeviceNetworkNode devNode)
        {
            if (device != null && devNode != null)
            {
                if (device.CommunicationSettings is ICommunicationSettings5)
                {
                    LocalScanInfo scanInfo = new LocalScanInfo();
                    SortedDictionary<string, string> dict = new SortedDictionary<string, string>();
                    devNode.FillPropertyTable(dict);
                    // Requires the ICommunicationSettings5 settings to implement
                    // ICommunicationSettings2 as well, because this cast sits outside the try
                    // block.
                    scanInfo.DeviceName = ((ICommunicationSettings2)((ICommunicationSettings5)device.CommunicationSettings)).Name;
                    string strID = string.Empty;
                    string strType = string.Empty;
                    try
                    {
                        if (dict.ContainsKey(Strings.PropertyTargetVendor))
                            scanInfo.TargetVendor = dict[Strings.PropertyTargetVendor];
                        if (dict.ContainsKey(Strings.PropertyTargetVersion))
                            scanInfo.TargetVersion = dict[Strings.PropertyTargetVersion];
                        if (dict.ContainsKey(Strings.PropertyIPAddress))
                            scanInfo.IPAddressAndPort = dict[Strings.PropertyIPAddress];
                        if (dict.ContainsKey(Strings.PropertyTargetName))
                            scanInfo.TargetName = dict[Strings.PropertyTargetName];
                        if (dict.ContainsKey(Strings.PropertyTargetId))
                        {
                            strID = dict[Strings.PropertyTargetId];
                            if (strID.Length == 11 && strID.StartsWith("16#"))
                            {
                                strID = strID.Substring(3);
                                strID = strID.Insert(4, " ");
                            }
                        }
                        if (dict.ContainsKey(Strings.PropertyTargetType))
                        {
                            strType = dict[Strings.PropertyTargetType];
                            if (strType.Length > 3 && strType.StartsWith("16#"))
                            {
                                strType = strType.Substring(3);
                                long tmp = 0;
                                if (Int64.TryParse(strType, System.Globalization.NumberStyles.HexNumber, null, out tmp))
                                {
                                    strType = tmp.ToString();
                                }
                            }
                        }
                        scanInfo.TargetID = strID;
                        scanInfo.TargetType = strType;
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                        return;
                    }
                    DeviceCommunicationHelper.UpdateScanInfoAndTrackingMode(scanInfo, device, DeviceTrackingMode.Name, false);
                }
            }
        }

		#endregion
        #region Event Handlers

        /// <summary>
        /// Writes the checkbox state into SaveLocally on the writable device. When the box is
        /// reverted because the settings can't store locally, or flipped back because no writable
        /// device is available, this handler is raised again, and s_bInUpdate makes that nested
        /// call return at once.
        /// </summary>
        private void _storeNetworkPathLocallyCheckBox_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (s_bInUpdate)
				return;

			IDeviceObject device = _comEditor.GetDeviceObject(true);

			s_bInUpdate = true;
			try
			{
				if (device != null)
				{
                    ICommunicationSettingsWithStorageLocation commSettingsLocale = device.CommunicationSettings as ICommunicationSettingsWithStorageLocation;
                    if (commSettingsLocale != null)
					{
						if (!_storeNetworkPathLocallyCheckBox.Checked)
						{
							commSettingsLocale.SaveLocally = false;
						}
						else
						{
							commSettingsLocale.SaveLocally = true;
						}
					}
					else
					{
						_storeNetworkPathLocallyCheckBox.Checked = false;
					}
				}
				else
				{
					_storeNetworkPathLocallyCheckBox.Checked = !_storeNetworkPathLocallyCheckBox.Checked;
				}
			}
			finally
			{
				s_bInUpdate = false;
			}
		}

		/// <summary>
		/// Runs every 200 ms while visible and refreshes the online state of the model's nodes.
		/// </summary>
		private void _updateTimer_Tick( object sender, EventArgs e )
		{
			if (Visible)
			{
				if (_networkModel != null)
				{
					_networkModel.UpdateOnlineState();
				}
			}
		}

		/// <summary>
		/// Enter in the path box selects the matching node, whose SelectionChanged event runs
		/// UpdateControlStates. When no node matches, UpdateControlStates is called directly and
		/// restores the box text from the current selection.
		/// </summary>
		private void _networkPathComboBox_AcceptEdit(object sender, System.EventArgs e)
		{
			if (!SelectNetworkPath(_networkPathComboBox.Text)) UpdateControlStates();
			_networkPathTreeTableView.Focus();
		}


		/// <summary>
		/// Discards the typed path by refreshing the controls from the current selection.
		/// </summary>
		private void _networkPathComboBox_CancelEdit(object sender, System.EventArgs e)
		{
			UpdateControlStates();
			_networkPathTreeTableView.Focus();
		}

		/// <summary>
		/// Picking a path from the list behaves like accepting a typed one.
		/// </summary>
		private void _networkPathComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (!SelectNetworkPath(_networkPathComboBox.Text)) UpdateControlStates();
			_networkPathTreeTableView.Focus();
		}

		#endregion

		#region Menu commands

		/// <summary>
		/// Returns the selected gateway, or the gateway above the selected device. It requires a
		/// selection (asserted) and returns null when the device has no gateway ancestor.
		/// </summary>
		private GatewayNetworkNode FindGatewayNetworkNode()
		{
			GatewayNetworkNode gw = null;
			Debug.Assert(SelectedNetworkNode != null);

			if (SelectedNetworkNode is GatewayNetworkNode)
				gw = (GatewayNetworkNode)SelectedNetworkNode;
			else
				gw = NetworkModelHelper.GetGatewayNode(SelectedNetworkNode);

			return gw;
		}

		#region Helpers for AddDevice

		
		/// <summary>
		/// Adds a device tracked by name under the selection's gateway, with an unresolved address
		/// and an empty routing address, selects it, and starts a name scan so
		/// DeviceCallbackResolveName can fill in the real address.
		/// </summary>
		private void AddDeviceByName(String stName)
		{
			GatewayNetworkNode gw = FindGatewayNetworkNode();
			if (gw != null)
			{
				IDeviceAddress account = gw.Gateway.Driver.CreateDeviceAddress(AddressMode.UNRESOLVED_ADDRESS);
				IDeviceAddress dummy = gw.Gateway.Driver.CreateDeviceAddress();
				ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(account, dummy, stName);

				SelectedNetworkNode = _networkModel.AddDevice(gw, devDesc);
                ScanForDeviceByName();
			}
		}

		/// <summary>
		/// Adds a device by a dotted system address. The address is validated, the device is
		/// connected briefly to read its node name, the device is added under the gateway, and an
		/// address resolve follows when no name was read. If the connect or anything after it
		/// throws, an error is shown and the device is added with the default name instead; finally
		/// disconnects when the device is still connected.
		/// </summary>
		private void AddDeviceBySystemAddress(String stSystemAddress)
		{
			GatewayNetworkNode gw = FindGatewayNetworkNode();
			if (gw != null)
			{
				// Create Address using the syntax "1.2.3.4"
				IDeviceAddress account = gw.Gateway.Driver.CreateDeviceAddress(stSystemAddress);

				// An invalid address is reported before any connection is attempted, and nothing
				// is added.
				if (!DeviceAddressHandler.CheckIfValidAddressForConnection(account))
				{
					APEnvironment.MessageService.Error(Strings.InvalidAddressSpecification, "Error_InvalidAddressSpecification");
					return;
				}

				// Try online connect for getting the devicename to the new one.
				IOnlineDevice5 onlineDevice = (IOnlineDevice5)APEnvironment.OnlineMgr.CreateOnlineDevice(gw.Name, account);
				try
				{
					// The wait cursor is reset right after Connect; when Connect throws, the catch
					// block resets it.
					this.Cursor = Cursors.WaitCursor;
					onlineDevice.Connect();
					this.Cursor = Cursors.Default;

					String stName = ConfigHelper.ReadConfigString(onlineDevice, @"SysTarget", "NodeName");

					// A missing or empty name falls back to the default new-device name, which
					// then triggers ScanForDeviceByAddress below.
					if (string.IsNullOrEmpty(stName))
						stName = Strings.NewDevice;

					IDeviceAddress dummy = gw.Gateway.Driver.CreateDeviceAddress();
					ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(account, dummy, stName);
						
					// Add device first and the disconnect. If this is done afterwards the model is broken!
					DeviceNetworkNode newDeviceNode = _networkModel.AddDevice(gw, devDesc);						
					// AddDevice returns null when the model already holds that device; the
					// existing node is then looked up by its system address.
					if (newDeviceNode == null)
					{
						// The device might have been resolved through broadcast, and thus does not exist due to standard address,
						// than we need to find it through broadcast address
						newDeviceNode = _networkModel.FindDevice(gw.Gateway.GatewayGuid, stSystemAddress);
					}
					SelectedNetworkNode = newDeviceNode;
					
					onlineDevice.Disconnect();

					// The comparison is against the default name, so a device that really carries
					// that name also triggers the resolve.
					if (stName == Strings.NewDevice)

					{
						// We got no name. Probably the device is in download mode. 
						// Try resolving the device address to get the identification and the name.
						ScanForDeviceByAddress();
					}
					// The finally block still runs after this return, but the device is already
					// disconnected at this point.
					return;   // success, else exit through catch/finally
				}
				catch
				{
					// Error message for a device that does not respond
					this.Cursor = Cursors.Default;
					APEnvironment.MessageService.Error(Strings.Info_NoDeviceResponding, "Info_NoDeviceResponding");

					try
					{
						// Add device with default name.
						IDeviceAddress dummy = gw.Gateway.Driver.CreateDeviceAddress();
						ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(account, dummy, Strings.NewDevice);
						SelectedNetworkNode = _networkModel.AddDevice(gw, devDesc);
					}
					catch (Exception ex)
					{
						APEnvironment.MessageService.Error(ex.Message, "Error_AddDeviceBySystemAddress");
					}
					return;	  // error, else exit through finally
				}
				finally
				{
					// Checking IsConnected keeps a device that already disconnected from being
					// disconnected a second time.
					if (onlineDevice != null && onlineDevice.IsConnected)
						onlineDevice.Disconnect();
				}
			}
		}

		/// <summary>
		/// Starts a TCP block-driver resolve only when none is pending. _nodeResolverInfo is
		/// non-null while a resolve runs and the callbacks clear it, so a request made in the
		/// meantime is silently dropped.
		/// </summary>
		private void AddDeviceByTcpIPAddress(IPAddress ipaddress, ushort usPort)
		{
			GatewayNetworkNode gw = FindGatewayNetworkNode();

			if (gw != null && _nodeResolverInfo == null)
			{
				try
				{
					CreateDeviceForTcpOrDns(gw, BlockDriverType.TCP, ipaddress, usPort);
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "Error_AddDeviceByTcpAddress");
				}
			}
		}

		/// <summary>
		/// Same as the TCP case, for an address obtained by a DNS lookup in AddDevice. Both pass
		/// BlockDriverType.TCP and differ only in the error message id.
		/// </summary>
		private void AddDeviceByDNS(IPAddress ipaddress, ushort usPort)
		{
			GatewayNetworkNode gw = FindGatewayNetworkNode();

			if (gw != null && _nodeResolverInfo == null)
			{
				try
				{
					CreateDeviceForTcpOrDns(gw, BlockDriverType.TCP, ipaddress, usPort);
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "Error_AddDeviceByDNSAddress");
				}
			}
		}

		/// <summary>
		/// Starts device counting on the gateway, records what is being resolved in
		/// _nodeResolverInfo for DeviceCallbackResolveBlkDrvAddr, and begins the asynchronous
		/// resolve with the six address bytes. The change event raised afterwards redraws the
		/// gateway node in its new state.
		/// </summary>
		private void CreateDeviceForTcpOrDns(GatewayNetworkNode gwNode, BlockDriverType blockDriverType, IPAddress ip, ushort usPort)
		{
			_comEditor.TrackGatewayStartScan(gwNode.Gateway.GatewayGuid, false);
			_nodeResolverInfo = new NodeResolverInfo(ip, usPort, blockDriverType, BlockDriverFlags.ResolveBlkDrvAddressForPlc, string.Empty, null, false);

            // Address mode passed to SetDeviceAddressEx is always 0 for BlockDriverTCP_IP due to block driver setup
            gwNode.BeginResolveBlkDrvAddr(BlockDriverType.TCP, 0, TCP_ADDRESS_BIT_LENGTH, GetIPAddressAndPortBytes(ip, usPort), this.DeviceCallbackResolveBlkDrvAddr, this.ResolveBlkDrvAddrComplete, gwNode);
			_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));

			UpdateControlStates();
		}

        internal static byte[] GetIPAddressAndPortBytes(IPAddress ipaddress, ushort usPort)
        {
            byte[] addressBytes = new byte[6];
            try
            {
                byte[] ipBytes = ipaddress.GetAddressBytes();
                addressBytes[0] = (byte)(usPort >> 8);
                addressBytes[1] = (byte)(usPort & 0xFF);
                for (int i = 2; i < 6; i++)
                {
                    addressBytes[i] = ipBytes[i - 2];
                }
            }
            catch { /* Cannot happen, but even if it happens, it is ok because then an empty address is returned.*/ }
            return addressBytes;
        }

		/// <summary>
		/// Rename the device currently selected in the device tree.
		/// </summary>
		/// <param name="bForceName">True - change without prompt; False - change with prompt.</param>
		/// <returns>true/false</returns>
		internal bool ConnectForChangingDeviceName(bool bForceName)
		{
			// Connects to the selected device and writes the new name, either directly or after
			// the user confirms when the device's current name differs. It then disconnects. On
			// error code 0, it replaces the tree node with one built from the new name, and for
			// the active device it activates the replacement and updates the stored settings.
			// Returns true only on that path.
			GatewayNetworkNode gw = null;
			ushort usError = 0;

			// Callers must have a device node selected: the direct cast throws for a gateway
			// selection.
			DeviceNetworkNode selectedDevice = (DeviceNetworkNode)SelectedNetworkNode;
			if (selectedDevice == null || selectedDevice.DeviceAddress == null)
				return false;
			
			// Captured before the node is removed and re-added, so the replacement can be made
			// active again.
			bool isActiveDevice = selectedDevice.Active;
			gw = NetworkModelHelper.GetGatewayNode(selectedDevice);
			if (gw == null)
			{
                APEnvironment.MessageService.Error(Strings.RenamingDeviceFailed, "Error_RenamingDeviceFailed");
				return false;
			}

			IOnlineDevice5 onldev = (IOnlineDevice5)APEnvironment.OnlineMgr.CreateOnlineDevice(gw.Name, selectedDevice.DeviceAddress);

			if (onldev != null)
			{
				// The address actually in use is validated before connecting, and an invalid one
				// is reported without a connection attempt.
				if (!DeviceAddressHandler.CheckIfValidAddressForConnection(onldev.GetDeviceAddressInUse()))
				{
					APEnvironment.MessageService.Error(Strings.InvalidAddressSpecification, "Error_InvalidAddressSpecification");
					return false;
				}


				try
				{
					this.Cursor = Cursors.WaitCursor;
					onldev.Connect();
					this.Cursor = Cursors.Default;
				}
				catch
				{
					APEnvironment.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RenamingDeviceFailed")
						+ " " + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrNoConnection"), "Error_RenamingDeviceFailed");
					this.Cursor = Cursors.Default;
					return false;
				}

				if (onldev.IsConnected)
				{
					// Change the name:
					IDeviceObject device = _comEditor.GetDeviceObject(false);

					if (bForceName)
					{
						// ChangeNodeName is tried first. When it returns false, the name is
						// written straight to the configuration entry, and that call's return code
						// replaces usError.
						if (CommPageHelper.ChangeNodeName(onldev, device, selectedDevice.NewName, out usError) == false)
                        {
                            // try old way to set device name:
                            usError = ConfigHelper.WriteConfigString(onldev, @"SysTarget", "NodeName", selectedDevice.NewName);
                        }
					}
					else
					{
						// Without force, the device's current name is read first. Only when it
						// differs from the new name is the user asked. A null read or a No answer
						// writes nothing and leaves usError at 0.
						String newName = ConfigHelper.ReadConfigString(onldev, @"SysTarget", "NodeName");
						if (newName != null)
						{
							if (!newName.Equals(selectedDevice.NewName))
							{
								PromptResult result = APEnvironment.MessageService.Prompt(Strings.DeviceNameIsDifferent, PromptChoice.YesNo, PromptResult.Yes, "Prompt_DeviceNameIsDifferent");
								if (result == PromptResult.Yes)
								{
                                    if (CommPageHelper.ChangeNodeName(onldev, device, selectedDevice.NewName, out usError) == false)
                                    {
                                        // try old way to set device name:
                                        usError = ConfigHelper.WriteConfigString(onldev, @"SysTarget", "NodeName", selectedDevice.NewName);
                                    }
								}
							}
						}
					}

					onldev.Disconnect();

					// Code 0 counts as success; 0xFF7F gets the not-supported message; any other
					// code gets the generic failure message.
					if (usError == 0)
					{
						GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(selectedDevice);
						if (gwNode != null)
						{
							try
							{
								// The node is rebuilt rather than renamed: a description carrying
								// NewName is created first, then the old node is removed and the
								// new one is added and selected.
								ITargetDescription2 newTargetDescription = this.CreateNewTargetDescription(gwNode, selectedDevice);
								_networkModel.RemoveDevice(selectedDevice);
								SelectedNetworkNode = _networkModel.AddDevice(gwNode, newTargetDescription);
								if (isActiveDevice)
								{
									_networkModel.SetActiveDevice((DeviceNetworkNode)SelectedNetworkNode, true, true);

									// The device object is updated only when the path is kept in
									// the project rather than locally and a writable object is
									// available.
									if (!_storeNetworkPathLocallyCheckBox.Checked)
									{
										IDeviceObject device2 = _comEditor.GetDeviceObject(true);
										if (device2 != null)
										{
											// Set the updated device name to the device settings:
											this.SetDeviceNameToDeviceObject(device2, selectedDevice.NewName);

                                            // Update device communication settings
                                            this.UpdateScanInformation(device2, selectedDevice);
                                        }
                                    }
								}

								return true;
							}
							catch
							{
								// Reached when rebuilding the tree node fails after the device has
								// already accepted the new name.
								APEnvironment.MessageService.Error(Strings.RenamingSuccessUpdateManually, "Error_RenamingSuccessUpdateManually");
							}
						}
					}
					else if (usError == 0xFF7F)
					{
						APEnvironment.MessageService.Error(Strings.RenamingDeviceNotSupported, "Error_RenamingDeviceNotSupported");
					}
					else
					{
						APEnvironment.MessageService.Error(Strings.RenamingDeviceFailed, "Error_RenamingDeviceFailed");
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Builds a description with the node's current address, an empty routing address and
		/// NewName. It keeps type, id, version, type name and vendor from the old description when
		/// that description has an identification; otherwise it falls back to a name-only
		/// description.
		/// </summary>
		private ITargetDescription2 CreateNewTargetDescription(GatewayNetworkNode gw, DeviceNetworkNode node)
		{
			ITargetDescription2 retVal = null;

			IDeviceAddress account = gw.Gateway.Driver.CreateDeviceAddress(node.GetNodeAddress());
			IDeviceAddress dummy = gw.Gateway.Driver.CreateDeviceAddress();
			ITargetDescription2 oldDesc = node.DeviceDescription;
			if (oldDesc.Ident != null)
			{
				retVal = APEnvironment.OnlineMgr.CreateTargetDescription2(account, dummy, (uint)oldDesc.Ident.Type, (uint)oldDesc.Ident.Id, (uint)oldDesc.Ident.Version, node.NewName, oldDesc.TypeName, oldDesc.VendorName);
			}

			if (retVal == null)
				retVal = (ITargetDescription2)APEnvironment.OnlineMgr.CreateTargetDescription(account, dummy, node.NewName);

			return retVal;
		}
        
		/// <summary>
		/// Sets the name through the settings' generic SetName function, passing the document
		/// &lt;Input&gt;&lt;value&gt;name&lt;/value&gt;&lt;/Input&gt;. Returns true also when the
		/// settings don't offer SetName, and false only for a null device or when the call throws.
		/// </summary>
		private bool SetDeviceNameToDeviceObject(IDeviceObject device, String stName)
		{
			if (device != null)
			{
				try
				{
					IGenericInterfaceExtensionProvider comsettings = device.CommunicationSettings as IGenericInterfaceExtensionProvider;
					if (comsettings != null)
					{
						if (comsettings.IsFunctionAvailable("SetName"))
						{
							XmlDocument docInput = new XmlDocument();

							docInput.AppendChild(docInput.CreateElement("Input"));
							docInput.DocumentElement.AppendChild(docInput.CreateElement("value"));
							docInput.DocumentElement["value"].InnerText = stName;

							comsettings.CallFunction("SetName", docInput);
						}
					}

					return true;
				}
				catch
				{
				}
			}

			return false;
		}

		#endregion

		#region Button events

		private void _addGatewayButton_Click(object sender, EventArgs e)
		{
			AddGateway();
		}

		private void _addDeviceButton_Click(object sender, EventArgs e)
		{
			AddDevice(); 
		}

		/// <summary>
		/// EnsureSafeOperation refuses while connected, for wrong-target images, or when a
		/// configured safety dialog isn't confirmed; in those cases the active device stays
		/// unchanged.
		/// </summary>
		private void _setActivePathButton_Click(object sender, EventArgs e)
		{
			DeviceNetworkNode node = SelectedNetworkNode as DeviceNetworkNode;
			if (node != null)
			{
				if (!EnsureSafeOperation(node, false)) 
					return ;
				
				_networkModel.ActiveDeviceNode = node;
			}
		}

		#endregion

		#endregion

		#region internal commands

		/// <summary>
		/// For a given node, reports the scan state of its gateway (the node itself or its
		/// ancestor), or false when there is none. For null, returns true when any top-level
		/// gateway is scanning; exceptions while reading a child are ignored.
		/// </summary>
		internal bool IsScanInProgress(NetworkNode node)
		{
			if (node != null)
			{
				if (node is GatewayNetworkNode)
				{
					return ((GatewayNetworkNode)node).NetworkScanInProgress;
				}
				else
				{
					node = NetworkModelHelper.GetGatewayNode(node);
					if (node != null)
					{
						return ((GatewayNetworkNode)node).NetworkScanInProgress;
					}
				}
			}
			else 
			{
				for ( int i = 0; i < _networkModel.Sentinel.ChildCount; i++ )
				{
					try
					{
						GatewayNetworkNode gw = _networkModel.Sentinel.GetChild(i) as GatewayNetworkNode;
						if (gw != null)
						{
							if (gw.NetworkScanInProgress)
								return true;
						}
					}
					catch
					{
						// Ignore
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A gateway is removed from both the update list and the model; a scanning gateway only
		/// after the user confirms, with No as the default answer. A device node is removed from
		/// the model directly.
		/// </summary>
		internal void DeleteSelectedDevice()
		{
			NetworkNode node = SelectedNetworkNode;
			if (node != null)
			{
				if (node is GatewayNetworkNode)
				{
					if (((GatewayNetworkNode)node).NetworkScanInProgress)
					{
						if (APEnvironment.MessageService.Prompt(Strings.ErrorScanInProgressDeleteAnyway, PromptChoice.YesNo, PromptResult.No, "Prompt_ErrorScanInProgressDeleteAnyway", null) == PromptResult.Yes)
						{
							_gatewayUpdateItemList.Remove((GatewayNetworkNode)node);
							_networkModel.RemoveGateway((GatewayNetworkNode)node);
						}
					}
					else
					{
						_gatewayUpdateItemList.Remove((GatewayNetworkNode)node);
						_networkModel.RemoveGateway ((GatewayNetworkNode)node);
					}
				}
				else if ( node is DeviceNetworkNode )
				{
					_networkModel.RemoveDevice ( (DeviceNetworkNode)node );
				}
			}
		}

		/// <summary>
		/// After the dialog is accepted, the node is selected again and a model change is raised
		/// explicitly so the tree repaints the edited gateway.
		/// </summary>
		internal void EditGateway()
		{
			NetworkNode node = SelectedNetworkNode;
			if (node is GatewayNetworkNode)
			{
				GatewayForm form = new GatewayForm();
				form.Initialize (_networkModel, (GatewayNetworkNode)node);
				if (form.ShowDialog (this) == DialogResult.OK)
				{
					SelectedNetworkNode = form.GatewayNetworkNode;

					// Above assignment will not update node if gateway is selected. In this case
					// notify the tree explicitly
					_networkModel.RaiseChanged( new TreeTableModelEventArgs(form.GatewayNetworkNode.Parent,
						form.GatewayNetworkNode.Parent.GetIndex(form.GatewayNetworkNode),
						form.GatewayNetworkNode));
				}
			}
		}

		/// <summary>
		/// The dialog adds the gateway itself; on OK only its node is selected here.
		/// </summary>
		internal void AddGateway()
		{
			GatewayForm form = new GatewayForm();
			form.Initialize (_networkModel, null);
			if (form.ShowDialog (this) == DialogResult.OK)
			{
				SelectedNetworkNode = form.GatewayNetworkNode;
			}
		}

		/// <summary>
		/// Shows the add dialog and dispatches on its tracking mode: name, system address, TCP
		/// address or DNS name. A DNS name is looked up first; when no online utility exists or the
		/// lookup fails, nothing is added and no message appears. Exceptions from any of these
		/// paths become one error message.
		/// </summary>
		internal void AddDevice()
		{
			AddDeviceForm form = new AddDeviceForm(this);
			form.Initialize(_networkModel, SelectedNetworkNode);
            IOnlineUtility2 onlineUtility2 = APEnvironment.TryCreateOnlineUtility2();
			if (form.ShowDialog( this ) == DialogResult.OK)
			{
				try
				{
					if (form.TrackingMode == DeviceTrackingMode.Name)
						AddDeviceByName(form.DeviceName);
					else if (form.TrackingMode == DeviceTrackingMode.SystemAddress)
						AddDeviceBySystemAddress(form.SystemAddress);
					else if (form.TrackingMode == DeviceTrackingMode.IPAddressTcp)
						AddDeviceByTcpIPAddress(form.IpAddress, form.PortNumber);
					else if (form.TrackingMode == DeviceTrackingMode.DNS)
					{
						IPAddress tcpIpAddress;
						ushort usPort = 11740;
						// TryGetIpFromDns supplies both the address and the port that the device
						// is added with.
						if (onlineUtility2 != null && onlineUtility2.TryGetIpFromDns(form.SystemAddress, out tcpIpAddress, out usPort))
						{
                            AddDeviceByDNS(tcpIpAddress, usPort);
						}
					}
					else if (form.TrackingMode == DeviceTrackingMode.IPAddressUdp)
					{
						IPAddress ipAddr = form.IpAddress;
						ushort port = form.PortNumber;
					}

					UpdateControlStates();
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "Error_AddDevice");
				}

			}
		}

        /// <summary>
        /// Resolves a block-driver address on the selected gateway and waits for the result on the
        /// UI thread. DoEvents keeps the window responsive while the loop sleeps 100 ms at a time,
        /// until the scan ends or GatewayCallbackResolveBlkDrvAddr stores an address. Returns that
        /// address, or null when nothing answered, the gateway was already scanning or the
        /// selection isn't a gateway.
        /// </summary>
        internal IDeviceAddress ScanForGatewayByIpAddressSyncronously(NodeResolverInfo gwScanInfo)
        {
            if (SelectedNetworkNode is GatewayNetworkNode)
            {
                GatewayNetworkNode node = SelectedNetworkNode as GatewayNetworkNode;
                node.ResolverInfo = gwScanInfo;

                try
                {
                    if (node != null && node.NetworkScanInProgress == false && node.ResolverInfo != null)
                    {
                        _comEditor.TrackGatewayStartScan(node.Gateway.GatewayGuid, false);

                        // Cleared first so that a value left over from an earlier scan can't end
                        // the wait early.
                        _deviceAddressToUse = null;
                        try
                        {
							// Uses the flags from the passed resolver info and the default block
							// driver type; the result arrives through
							// GatewayCallbackResolveBlkDrvAddr and completion through
							// ResolveBlkDrvAddrComplete.
							node.BeginResolveBlkDrvAddr(default(BlockDriverType), (byte)node.ResolverInfo.BlockDriverFlags, TCP_ADDRESS_BIT_LENGTH, GetIPAddressAndPortBytes(node.ResolverInfo.IP, node.ResolverInfo.Port), this.GatewayCallbackResolveBlkDrvAddr, this.ResolveBlkDrvAddrComplete, node);
                        }
                        catch (Exception e)
                        {
                            APEnvironment.MessageService.Error(e.Message, "Error_BeginResolveBlkAddrFailed");
                        }

                        UpdateControlStates();


                        // When the gateway stops scanning without a callback, the loop ends and
                        // null is returned.
                        while (node.NetworkScanInProgress == true)
                        {
                            //	Let the API wait for devices to respond
                            Application.DoEvents();
                            Thread.Sleep(100);

                            if (_deviceAddressToUse != null)
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    APEnvironment.MessageService.Error(e.ToString(), "Error_ScanForGatewaySyncFailed");
                }
            }

            return _deviceAddressToUse;
        }

        /// <summary>
        /// Ends the synchronous wait above by setting _deviceAddressToUse, counts the find on the
        /// gateway and clears the pending resolve. Ignored once the page is disposed.
        /// </summary>
        private void GatewayCallbackResolveBlkDrvAddr(ITargetDescription devDesc, GatewayNetworkNode gwNode)
        {
            if (IsDisposed)
                return;

            _deviceAddressToUse = devDesc.Address;
            _comEditor.TrackGatewayDeviceFound(gwNode.Gateway.GatewayGuid);
            _nodeResolverInfo = null;
        }

		/// <summary>
		/// Resolves a TCP device again, but only for a device with TCP resolver info under a
		/// gateway that isn't scanning. The node is marked ping-failed and its cell redrawn, the
		/// resolver info (name, old address and active flag) is stored for
		/// DeviceCallbackResolveBlkDrvAddr, and the resolve starts from the stored IP and port.
		/// </summary>
		internal void ScanForDeviceByIpAddress()
		{
			if( SelectedNetworkNode is DeviceNetworkNode )
			{
				DeviceNetworkNode node = (DeviceNetworkNode)SelectedNetworkNode;
				GatewayNetworkNode gw = NetworkModelHelper.GetGatewayNode(node);

				try
				{
					if( gw != null && gw.NetworkScanInProgress == false && node != null && node.ResolverInfo != null && node.ResolverInfo.BlockDriver == BlockDriverType.TCP)
					{
						_comEditor.TrackGatewayStartScan(gw.Gateway.GatewayGuid, false);

						// For some reasons, a ping is seen to respond to IP broadcast, lets ignore this because we are specific here
						node.PingFailed = true;
						// The old address string recorded here lets the callback remove the stale
						// node before adding the resolved one.
						_nodeResolverInfo = new NodeResolverInfo(node.ResolverInfo.IP, node.ResolverInfo.Port, node.ResolverInfo.BlockDriver,
							BlockDriverFlags.ResolveBlkDrvAddressForPlc, node.Name, node.DeviceAddress, node.Active);
						_adjustTimeoutUseCase = AdjustTimeoutUseCase.EditEntityInNetworkSettings;

						// Gray out device until it has been resolved again
						TreeTableViewNode ttvn = _networkPathTreeTableView.GetViewNode(node);
						// Refreshes the node's cell value so the tree shows the ping-failed state
						// at once.
						ttvn.CellValues[0] = node.GetNodeData();

						try
						{
							// Address mode passed to SetDeviceAddressEx is always 0 for BlockDriverTCP_IP due to block driver setup
							gw.BeginResolveBlkDrvAddr (BlockDriverType.TCP, 0, TCP_ADDRESS_BIT_LENGTH, GetIPAddressAndPortBytes(node.ResolverInfo.IP, node.ResolverInfo.Port), this.DeviceCallbackResolveBlkDrvAddr, this.ResolveBlkDrvAddrComplete, gw);
						}
						catch (Exception e)
						{
							APEnvironment.MessageService.Error(e.Message, "Error_BeginResolveBlkAddrFailed");
						}

						_networkModel.RaiseChanged( new TreeTableModelEventArgs(gw.Parent, gw.Parent.GetIndex(gw), gw));

						UpdateControlStates();					
					}
				}
				catch (Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(), "Error_ScanForDeviceByIpFailed");
				}
			}
		}

		/// <summary>
		/// Resolves a non-TCP device again by its routed address. The address string is split at
		/// the dots into hex segments, each stored as two bytes, high byte first: "0001.2A3F" gives
		/// 00 01 2A 3F and a count of 2. A segment that doesn't fit a 16-bit hex number throws and
		/// is reported as a failed address resolve.
		/// </summary>
		internal void ScanForDeviceByAddress()
		{
			if( SelectedNetworkNode is DeviceNetworkNode )
			{
				DeviceNetworkNode node = (DeviceNetworkNode)SelectedNetworkNode;
				GatewayNetworkNode gw = NetworkModelHelper.GetGatewayNode(node);

				try
				{
					if( gw != null && gw.NetworkScanInProgress == false && node.ResolverInfo != null && node.ResolverInfo.BlockDriver != BlockDriverType.TCP)
					{
                        _comEditor.TrackGatewayStartScan(gw.Gateway.GatewayGuid, false);
                        
						// For some reasons, a ping is seen to respond to IP broadcast, lets ignore this because we are specific here
						node.PingFailed = true;
						_nodeResolverInfo = new NodeResolverInfo(node.ResolverInfo.IP, node.ResolverInfo.Port, node.ResolverInfo.BlockDriver,
							BlockDriverFlags.ResolveBlkDrvAddressForPlc, node.Name, node.DeviceAddress, node.Active);
						_adjustTimeoutUseCase = AdjustTimeoutUseCase.EditDeviceSendingUpdateRequests;

						// Gray out device until it has been resolved again
						TreeTableViewNode ttvn = _networkPathTreeTableView.GetViewNode(node);
						ttvn.CellValues[0] = node.GetNodeData();

						try
						{
							// The buffer holds up to 16 segments of two bytes each; the loop below
							// fills at most 15 of them.
							byte[] addressBytes = new byte[32];
							String addrString = node.DeviceAddress.ToString();
							int cntChars = -1;
							int iByte = -1;
							byte iUsedArrayItems = 0;
							for (; iUsedArrayItems < 15; iUsedArrayItems++)
							{
								if(addrString.Contains(".") == true)
									cntChars = addrString.IndexOf(".");
								else
									cntChars = addrString.Length;

								// The segment runs up to the next dot, or to the end of the string
								// for the last one.
								iByte = Convert.ToUInt16(addrString.Substring(0, cntChars), 16);
								addressBytes[2 * iUsedArrayItems] = (byte)(iByte >> 8);		// high byte
								addressBytes[2 * iUsedArrayItems + 1] = (byte)(iByte);		// low byte

								if (cntChars >= addrString.Length)
									break;
								else
									addrString = addrString.Substring(cntChars + 1);
							}

							// The loop index is zero-based, so adding one turns the index of the
							// last segment into the segment count.
							iUsedArrayItems++;

							gw.BeginResolveAddress(iUsedArrayItems, addressBytes, this.DeviceCallbackResolveAddress, this.ResolveAddrComplete, gw);
						}
						catch (Exception e)
						{
							APEnvironment.MessageService.Error(e.Message, "Error_BeginResolveAddressFailed");
						}

						_networkModel.RaiseChanged( new TreeTableModelEventArgs(gw.Parent, gw.Parent.GetIndex(gw), gw));

						UpdateControlStates();					
					}
				}
				catch (Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(), "Error_ScanForDeviceByAddressFailed");
				}
			}
		}

        /// <summary>
        /// Creates an online device for the selected device and runs the echo service through the
        /// helper. It is skipped while the device's gateway scans, and errors are shown as
        /// messages.
        /// </summary>
        internal void SendEchoService()
        {
            if (SelectedNetworkNode is DeviceNetworkNode)
            {
                DeviceNetworkNode node = (DeviceNetworkNode)SelectedNetworkNode;
                GatewayNetworkNode gw = NetworkModelHelper.GetGatewayNode(node);

                try
                {
                    if (gw != null && gw.NetworkScanInProgress == false)
                    {
                        IOnlineDevice19 onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(gw.Name, node.DeviceAddress) as IOnlineDevice19;
                        DeviceCommunicationHelper.ExecuteSendEchoService(onlineDevice);
                    }
                }
                catch (Exception e)
                {
                    APEnvironment.MessageService.Error(e.ToString(), "Error_SendEchoServiceFailed");
                }
            }
        }

		/// <summary>
		/// Starts a full network scan on the device's gateway, in which DeviceCallbackResolveName
		/// looks for the node's name. With the device-id filter on, the device's type and id, with
		/// version 0, become the match target for CommSettingsFilterPassed; if the id can't be
		/// read, the target stays null.
		/// </summary>
		internal void ScanForDeviceByName()
		{
			if( SelectedNetworkNode is DeviceNetworkNode )
			{
				DeviceNetworkNode node = (DeviceNetworkNode)SelectedNetworkNode;
				GatewayNetworkNode gw = NetworkModelHelper.GetGatewayNode(node);

				try
				{
					if( gw != null && gw.NetworkScanInProgress == false)
					{
						_deviceIdentToMatch = null;
						_comEditor.TrackGatewayStartScan(gw.Gateway.GatewayGuid, false);
						IAsyncResult asyncResult;

						if (CommSettingFilter == CommSettingFilterEnum.MatchingDeviceId)
						{
							try
							{
								IDeviceObject device = _comEditor.GetDeviceObject(false);
								long deviceID = 0;
								if (device != null)
								{
									deviceID = Convert.ToInt64(DeviceCommunicationHelper.GetDeviceID(device), 16);
									_deviceIdentToMatch = new DeviceIdentification(device.DeviceIdentification.Type, deviceID, 0);
								}
							}
							catch
							{
								//	No error is ok here. An exception is thrown if device id cannot be converted into valid hex number.
							}
						}

						_nodeResolverInfo = new NodeResolverInfo(node.Name, node.DeviceAddress, node.Active);
						_adjustTimeoutUseCase = AdjustTimeoutUseCase.EditGateway;
						asyncResult = gw.BeginNetworkScan(this.DeviceCallbackResolveName, this.ScanComplete, gw);
						// A scan that finished synchronously is ended here. Otherwise the tree is
						// told that the gateway changed, so it redraws the node while ScanComplete
						// ends the scan later.
						if (asyncResult.CompletedSynchronously)
						{
							gw.EndNetworkScan(asyncResult);
						}
						else
						{
							_networkModel.RaiseChanged( new TreeTableModelEventArgs(gw.Parent, gw.Parent.GetIndex(gw), gw) );
						}

						UpdateControlStates();
					}
				}
				catch (Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(), "Error_ScanForDeviceByNameFailed");
				}
			}
		}

		/// <summary>
		/// Shows the rename dialog and returns the new name only when it differs from the current
		/// name and the node's address is resolved; in every other case it returns an empty string.
		/// </summary>
		internal string ChangeDeviceName()
		{
			string stRetVal = string.Empty;

			NetworkNode node = SelectedNetworkNode;
			if (node is DeviceNetworkNode)
			{
				ChangeDeviceNameForm form = new ChangeDeviceNameForm();
				form.Initialize((NetworkNode)(DeviceNetworkNode)node);
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						SelectedNetworkNode = form.NetworkNode;

						if (form.NetworkNode.NewName != node.Name && form.NetworkNode.GetNodeAddress() != AddressMode.UNRESOLVED_ADDRESS)
						{
							stRetVal = form.NetworkNode.NewName;
						}
					}
					catch
					{
						// Setting the selected node fails, if the node is no longer in the model.
						APEnvironment.MessageService.Information(Strings.RenamingNotPossible, "Info_RenamingNotPossible");
					}
				}
			}

			return stRetVal;
		}

		/// <summary>
		/// Opens the gateway configuration dialog for a selected gateway. The wait cursor set
		/// before the dialog is reset in finally, also when the dialog throws.
		/// </summary>
		internal void ConnectGateway()
		{
			NetworkNode node = SelectedNetworkNode;
			try
			{
				if (node is GatewayNetworkNode)
				{
					GatewayConfig.GatewayConfigForm form = new GatewayConfig.GatewayConfigForm();
					form.Initialize (_networkModel, (GatewayNetworkNode)node);
					this.Cursor = Cursors.WaitCursor;
					form.ShowDialog(this);
				}
			}
			catch (Exception e)
			{
				APEnvironment.MessageService.Error(string.Format (GatewayConfig.Res.ExceptionUnexpected, e.Message), "Error_ConnectGatewayFailed");
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Menu counterpart of the Set Active Path button, with the same EnsureSafeOperation check.
		/// </summary>
		internal void SetActivePath()
		{
			NetworkNode node = SelectedNetworkNode;
			if (node is DeviceNetworkNode)
			{
				if (EnsureSafeOperation((DeviceNetworkNode)node, false)) 
					_networkModel.ActiveDeviceNode = (DeviceNetworkNode)node;
			}
		}

		/// <summary>
		/// Scans the selected gateway, or the gateway above a selected device. ScanNetwork(gw)
		/// shows its own error messages, and anything that escapes it is ignored here.
		/// </summary>
		internal void ScanNetwork()
		{
			NetworkNode node = SelectedNetworkNode;
			
			if (node == null)
			{
				return;
			}

			GatewayNetworkNode gw = node as GatewayNetworkNode;

			try
			{
				if (gw == null)
				{
					gw = NetworkModelHelper.GetGatewayNode(node);
				}
				if (gw != null)
				{
					ScanNetwork(gw);
				}
			}
			catch
			{
				// Ignore
			}
		}

        /// <summary>
        /// Unresolved nodes always pass. Otherwise the device nodes directly under the gateway with
        /// the same name are counted, the node itself included, and the check fails at two. A node
        /// without a gateway passes.
        /// </summary>
        internal bool CheckUniqueName(DeviceNetworkNode nodeToCheck)
        {
            if (nodeToCheck != null)
            {
                if (nodeToCheck.GetNodeAddress() == AddressMode.UNRESOLVED_ADDRESS)
                    return true;
                else
                {
                    int cnt = 0;
                    GatewayNetworkNode parent = NetworkModelHelper.GetGatewayNode(nodeToCheck);
                    if (parent != null)
                    {
                        foreach (NetworkNode node in parent.Children)
                        {
                            if (node is DeviceNetworkNode && node.Name == nodeToCheck.Name)
                                ++cnt;
                            if (cnt > 1)
                                return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fails when any direct device child already carries the name; a null gateway or an empty
        /// name passes.
        /// </summary>
        internal bool CheckUniqueName(GatewayNetworkNode gatewayNode, string stNameToCheck)
        {
            if (gatewayNode != null && stNameToCheck != string.Empty)
            {
                foreach (NetworkNode node in gatewayNode.Children)
                {
                    if (node is DeviceNetworkNode && node.Name == stNameToCheck)
                        return false;
                }
            }
            return true;
        }
        #endregion

		#region private commands

		/// <summary>
		/// Full scan of one gateway that isn't scanning yet. It starts device counting, builds the
		/// device-id match target (type, id and version) from the device, clears the gateway's
		/// cache, selects and expands the gateway, and begins the scan with DeviceCallback and
		/// ScanComplete. The GWNumRequestsException catch shows that a scan is already running; any
		/// other gateway exception removes the gateway from the model.
		/// </summary>
		private void ScanNetwork( GatewayNetworkNode gwNode )
		{
			if(gwNode != null && gwNode.NetworkScanInProgress == false)
			{
				try
				{
					_comEditor.TrackGatewayStartScan(gwNode.Gateway.GatewayGuid, true);
					_adjustTimeoutUseCase = AdjustTimeoutUseCase.EditGateway;
					// prepare filter
					_deviceIdentToMatch = null;
					// Cleared so that ScanComplete can only activate an address found during this
					// scan.
					_deviceAddressToUse = null;

					try 
					{ 
						IDeviceObject device = _comEditor.GetDeviceObject(false);
						long deviceID = 0;
						if (device != null)
						{
							deviceID = Convert.ToInt64(DeviceCommunicationHelper.GetDeviceID(device), 16);
							_deviceIdentToMatch = new DeviceIdentification(device.DeviceIdentification.Type, deviceID, device.DeviceIdentification.Version);
						}
					}
					catch
					{ /* No error is ok here. The scan runs without a device identification to match. */
                    }

                    // Drops what an earlier scan cached for this gateway; DeviceCallback fills
                    // this cache with the devices the filter rejects.
                    _networkModel.ClearGatewayCache(gwNode);
                    
                    TreeTableViewNode viewNode = _networkPathTreeTableView.GetViewNode(gwNode);
					viewNode.Selected = true;
					viewNode.Expand();
					// DeviceCallback receives each device found; ScanComplete ends the scan when
					// it finishes asynchronously.
					IAsyncResult asyncResult = gwNode.BeginNetworkScan(this.DeviceCallback, this.ScanComplete, gwNode);
					if (asyncResult.CompletedSynchronously)
					{
						gwNode.EndNetworkScan(asyncResult);
					}
					else
					{
						// Force turning the icon to next state.
						_networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
					}

					UpdateControlStates();
				}
				catch (GWNumRequestsException)
				{
					// This error leaves the gateway in the model, unlike the general gateway error
					// below.
					APEnvironment.MessageService.Error(Strings.ErrorScanAlreadyInProgress, "Error_ScanAlreadyInProgress");
				}
				catch (GWException ex)
				{
					APEnvironment.MessageService.Error(ex.ToString(), "Error_GwScanNetworkFailed");
					// Any other gateway failure while starting the scan removes the gateway node
					// from the model.
					_networkModel.RemoveGateway(gwNode);
				}
				catch (Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(), "Error_ScanNetworkFailed");
				}
			}
		}
		

		/// <summary>
		/// Same behaviour as the menu command ScanNetwork().
		/// </summary>
		private void _scanNetworkButton_Click(object sender, EventArgs e)
		{
			NetworkNode node = SelectedNetworkNode;
			if (node == null)
			{
				return;
			}

			GatewayNetworkNode gw = node as GatewayNetworkNode;

			try
			{
				if (gw == null)
				{
					gw = NetworkModelHelper.GetGatewayNode(node);
				}
				if (gw != null)
				{
					ScanNetwork(gw);
				}
			}
			catch
			{
				// Ignore
			}
		}

		/// <summary>
		/// Returns true when the path text names a node in the model, which then gets selected;
		/// false leaves the selection unchanged.
		/// </summary>
		private bool SelectNetworkPath( String stPath )
		{
			NetworkNode node = _networkModel.FindNode ( stPath );
			if ( node != null )
			{
				SelectedNetworkNode = node;
				return true;
			}

			return false;
		}

		//	callback ScanNetwork()
		private void ScanComplete( IAsyncResult asyncRes )
		{
			// Completion callback of full scans and name scans. It clears the pending resolve,
			// ends the scan and tells the user when no device was counted. If exactly one device
			// was counted and nothing is active yet, it activates the device that DeviceCallback
			// remembered in _deviceAddressToUse, after EnsureSafeOperation. A failure while ending
			// the scan shows a hint to check the gateway settings.
			GatewayNetworkNode gw = null;
			_nodeResolverInfo = null;

			try
			{
				gw = asyncRes.AsyncState as GatewayNetworkNode;
				if (gw == null)
				{
					Debug.Fail("Unexpected call");
					return;
				}

				gw.EndNetworkScan(asyncRes);

				// The count comes from the TrackGatewayDeviceFound calls made in the per-device
				// callbacks of this scan.
				if (_comEditor.TrackGatewayGetDevicesFound(gw.Gateway.GatewayGuid) < 1)
				{
					APEnvironment.MessageService.Information(Strings.Info_NoDeviceResponding, "Info_NoDeviceRespondingScanComplete");
				}

				if (!this.IsDisposed)
				{
					try
					{
						// Automatic activation needs exactly one counted device, so two matching
						// devices leave the choice to the user.
						if (_comEditor.TrackGatewayGetDevicesFound(gw.Gateway.GatewayGuid) == 1)
						{
							if (_networkModel.ActiveDeviceNode == null && _deviceAddressToUse != null) // a previous device network node is having highest priority.
							{
								DeviceNetworkNode nodeToActivate = gw.FindDevice(_deviceAddressToUse);
								if (nodeToActivate != null && EnsureSafeOperation(nodeToActivate, false))
                                    _networkModel.SetActiveDevice(nodeToActivate, true, false);
							}
						}
					}							
					catch {} // is thrown in case of active device has already been deleted from the network model.

					_networkModel.RaiseChanged(new TreeTableModelEventArgs(gw.Parent, gw.Parent.GetIndex(gw), gw ));

					UpdateControlStates();
				}
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
				if (gw != null && !this.IsDisposed)
				{
					_networkModel.RaiseChanged(new TreeTableModelEventArgs(gw.Parent, gw.Parent.GetIndex(gw), gw ));
					UpdateControlStates();
				}
			}
            // Cleared after both a normal and a failed completion, so the next scan starts without
            // a remembered address.
            _deviceAddressToUse = null;
		}
		
		/// <summary>
		/// Completion of block-driver resolves. The no-response message is skipped only when the
		/// gateway's own resolver info uses the default driver type together with the
		/// direct-resolve flag. _nodeResolverInfo is cleared in finally on every exit, including
		/// the early return.
		/// </summary>
		private void ResolveBlkDrvAddrComplete( IAsyncResult asyncRes)
		{
			GatewayNetworkNode gw = null;

			try 
			{
				gw = asyncRes.AsyncState as GatewayNetworkNode;
				if (gw == null)
				{
					Debug.Fail("Unexpected call");
					return ;
				}
                
                // The check runs before EndResolveBlkDrvAddr, so the message appears even if
                // ending the resolve throws afterwards.
                if (_comEditor.TrackGatewayGetDevicesFound(gw.Gateway.GatewayGuid) < 1)
                {
					// Note: If the gateway resolves its block driver address directly,
					// no message is shown, because no device response is to be expected.
					if (gw.ResolverInfo != null)
					{
						if (gw.ResolverInfo.BlockDriver != default(BlockDriverType) ||
							gw.ResolverInfo.BlockDriverFlags != BlockDriverFlags.ResolveBlkDrvAddressDirectly)
						{
							APEnvironment.MessageService.Information(Strings.Info_NoDeviceResponding, "Info_NoDeviceResponding");
						}
					}
					else
					{
						APEnvironment.MessageService.Information(Strings.Info_NoDeviceResponding, "Info_NoDeviceResponding");
					}
				}

                // An exception from ending the resolve leads to the settings hint below, followed
                // by a tree refresh.
                gw.EndResolveBlkDrvAddr(asyncRes);
                if (!this.IsDisposed)
				{
					_networkModel.RaiseChanged(new TreeTableModelEventArgs(gw.Parent, gw.Parent.GetIndex(gw), gw ));				
					UpdateControlStates();
				}
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
				if (gw != null && !this.IsDisposed)
				{
					_networkModel.RaiseChanged(new TreeTableModelEventArgs(gw.Parent, gw.Parent.GetIndex(gw), gw ));											
					UpdateControlStates();
				}
			}
			finally
			{
				_nodeResolverInfo = null;
			}
		}

		/// <summary>
		/// Completion of address resolves started by ScanForDeviceByAddress. It clears the pending
		/// resolve, reports when no device answered, ends the resolve and refreshes the gateway
		/// node and the controls.
		/// </summary>
		private void ResolveAddrComplete(IAsyncResult asyncRes)
		{
			GatewayNetworkNode gw = null;
			_nodeResolverInfo = null;

			try
			{
				gw = asyncRes.AsyncState as GatewayNetworkNode;
				if (gw == null)
				{
					Debug.Fail("Unexpected call");
					return ;
				}
				
				if (_comEditor.TrackGatewayGetDevicesFound(gw.Gateway.GatewayGuid) < 1)
				{
					APEnvironment.MessageService.Information(Strings.Info_NoDeviceResponding, "Info_NoDeviceResponding");
				}

				gw.EndResolveAddr(asyncRes);
                if (!this.IsDisposed)
				{
					_networkModel.RaiseChanged(new TreeTableModelEventArgs(gw.Parent, gw.Parent.GetIndex(gw), gw ));				
					UpdateControlStates();
				}
			}
			catch
			{
				APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
				if (gw != null && !this.IsDisposed)
				{
					_networkModel.RaiseChanged(new TreeTableModelEventArgs(gw.Parent, gw.Parent.GetIndex(gw), gw ));											
					UpdateControlStates();
				}
			}
			finally
			{
				_nodeResolverInfo = null;
			}

		}

		#endregion

		#region Filtering and sorting of network

		/// <summary>
		/// The setter maps SortAscending to index 1 and every other value to index 0. The getter
		/// maps 1 to SortAscending, 2 to SortDescending and anything else to NoSorting, so writing
		/// SortDescending reads back as NoSorting.
		/// </summary>
		internal CommSettingSortingEnum CommSettingSorting
		{
			set
			{
				switch (value)
				{
					case CommSettingSortingEnum.SortAscending:
						_cbSortingOrder.SelectedIndex = 1;
						break;
					default:
						_cbSortingOrder.SelectedIndex = 0;
						break;
				}
			}

			get
			{
				switch (_cbSortingOrder.SelectedIndex)
				{
					case 1:
						return CommSettingSortingEnum.SortAscending;
					case 2:
						return CommSettingSortingEnum.SortDescending;
					default:
						return CommSettingSortingEnum.NoSorting;
				}
			}

		}

		/// <summary>
		/// The resolve in progress, or null when none is pending.
		/// </summary>
		internal NodeResolverInfo CurrentNodeResolver
		{
			get
			{
				return _nodeResolverInfo;
			}
		}

		/// <summary>
		/// Index 1 corresponds to MatchingDeviceId; every other index and every other value
		/// corresponds to NoFilter.
		/// </summary>
		internal CommSettingFilterEnum CommSettingFilter
		{
			set
			{
				switch (value)
				{
					case CommSettingFilterEnum.MatchingDeviceId:
						_cbFilterType.SelectedIndex = 1;
						break;
					default:
						_cbFilterType.SelectedIndex = 0;
						break;
				}
			}

			get
			{
				switch (_cbFilterType.SelectedIndex)
				{
					case 1:
						return CommSettingFilterEnum.MatchingDeviceId;
					default:
						return CommSettingFilterEnum.NoFilter;
				}
			}
		}

        /// <summary>
        /// Decides whether a scanned device is shown. With the device-id filter on, a custom
        /// identification filter is used when one exists, else a custom activator's match, else the
        /// types must be equal and the hex id with spaces removed must equal the description's id:
        /// "0000 1A2B" gives 6699. Any exception lets the device pass; in the built-in comparison a
        /// null match target throws and therefore passes too.
        /// </summary>
        internal bool CommSettingsFilterPassed(ITargetDescription devDesc)
        {
            if (devDesc == null)
            {
                //  This might be the case for ip nodes, where authentication is required.
                return true;
            }
            if (CommSettingFilter == CommSettingFilterEnum.MatchingDeviceId)
            {
                try
                {
                    if (APEnvironment.CustomDeviceIdentificationFilterOrNull != null)
                    {
                        DeviceIdentification ident = new DeviceIdentification(devDesc.Ident.Type, devDesc.Ident.Id, devDesc.Ident.Version);
                        string stError;
                        return APEnvironment.CustomDeviceIdentificationFilterOrNull.IsFilterPassed(_deviceIdentToMatch, ident, false, out stError);
                    }
                    else if (APEnvironment.CustomDeviceIdentificationActivatorOrNull != null)
                    {
                        DeviceIdentification activeDevId = new DeviceIdentification(devDesc.Ident.Type, devDesc.Ident.Id, devDesc.Ident.Version);
                        string stError = string.Empty;
                        return APEnvironment.CustomDeviceIdentificationActivatorOrNull.IsMatch(_deviceIdentToMatch, activeDevId, false, ref stError);
                    }
                    else
                    {
						// Only type and id are compared here; the version isn't checked.
						if (Convert.ToInt64(_deviceIdentToMatch.Id.Replace(" ", ""), 16) == devDesc.Ident.Id && _deviceIdentToMatch.Type == devDesc.Ident.Type)
							return true;
					}
					return false;
                }
                catch
                {
                    //  Better don't know the target than don't show the target at all.
                    return true;
                }
            }
            else
            {
                //  Default - put no restrictions!
                return true;
            }
        }

		//	callback BeginNetworkScan
		/// <summary>
		/// The callback method of the gateway used when using network scan.
		/// </summary>
		/// <param name="devDesc"></param>
		/// <param name="gwNode"></param>
		private void DeviceCallback( ITargetDescription devDesc, GatewayNetworkNode gwNode )
		{
			// Per-device callback of a full scan. It can arrive after the page or the gateway is
			// gone, which is why it checks for disposal here and compares the gateway identity
			// below.
			if ( IsDisposed ) return ;

			try
			{
				// Note: This function gets called asynchronously - the gateway might be gone already.
				if (_networkModel.FindGateway(gwNode.Gateway.GatewayGuid) == gwNode)
				{
                    // A device that passes is added, or looked up when the model already holds it;
                    // a rejected device only goes into the gateway cache.
                    if (CommSettingsFilterPassed(devDesc))
					{
						DeviceNetworkNode node = _networkModel.AddDevice ( gwNode, devDesc );
						if (node == null)
							node = _networkModel.FindDevice(gwNode.Gateway.GatewayGuid, devDesc.Address);
						if (node.Parent.ChildCount == 1) // Expand Scan Results once
						{	// Do expand the gateway node here, if the first device has been found.
							TreeTableViewNode ttNode = _networkPathTreeTableView.GetViewNode( node.Parent );
							if (ttNode != null)
							{
								ttNode.Expand();
							}
						}
						// Activation rules for the editor's device. When its stored gateway is
						// this one, the device with the stored address, type and id is activated:
						// directly when the name also matches, otherwise after
						// EnsureSafeOperation. When another gateway is stored and this one isn't
						// known to the online manager, or when no gateway is stored, a device
						// matching the last active address, name, type and id is activated, but
						// only while no safety popup is configured.
						if (_comEditor.DeviceEditorFrame != null) // Avoid exception when switching tabs.
						{
							IDeviceObject device = _comEditor.GetDeviceObject(false);
							if (device != null)
							{
								// Throws when the device id isn't hex. The outer catch then only
								// traces the error, which skips the counting, remembering and
								// sorting below for this device.
								long deviceID = Convert.ToInt64(DeviceCommunicationHelper.GetDeviceID(device), 16);
								if (device.CommunicationSettings.Gateway != Guid.Empty)
                                {
                                    if (device.CommunicationSettings.Gateway.Equals(gwNode.Gateway.GatewayGuid))
                                    {
                                        if (device.CommunicationSettings.Address.Equals(devDesc.Address)
                                            && device.DeviceIdentification.Type == devDesc.Ident.Type
                                            && deviceID == devDesc.Ident.Id)
                                        {
                                            if (device.CommunicationSettings is ICommunicationSettings2 &&
                                                ((ICommunicationSettings2)device.CommunicationSettings).Name == devDesc.Name)
                                                _networkModel.SetActiveDevice(node, true, true);
                                            else if (EnsureSafeOperation(node, true))
                                                _networkModel.SetActiveDevice(node, true, true);
                                        }
                                    }
                                    else if (APEnvironment.OnlineMgr.GetGateway(gwNode.Gateway.GatewayGuid) != null)
                                    {
                                        // Other gateway is logged in, do nothing
                                    }
                                    else if (node.DeviceAddress.ToString() == OptionsHelper.LastActiveDeviceAddress
                                              && node.Name == OptionsHelper.LastActiveDeviceName
                                              && device.DeviceIdentification.Type == devDesc.Ident.Type
                                              && deviceID == devDesc.Ident.Id
                                              && APEnvironment.Engine.OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") == null)
                                    {
                                        _networkModel.SetActiveDevice(node, true, true);
                                    }
                                }
                                else if (node.DeviceAddress.ToString() == OptionsHelper.LastActiveDeviceAddress
                                    && node.Name == OptionsHelper.LastActiveDeviceName
                                    && device.DeviceIdentification.Type == devDesc.Ident.Type
                                    && deviceID == devDesc.Ident.Id
                                    && node != null
                                    && APEnvironment.Engine.OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") == null)
                                {
                                    _networkModel.SetActiveDevice(node, false, true);
                                }
							}
						}

						// Remember a device with the correct target.
						if (node.ImageIndex == IMAGE_DEVICE_CORRECT_TARGET )
						{
							_comEditor.TrackGatewayDeviceFound(gwNode.Gateway.GatewayGuid);
							_deviceAddressToUse = node.DeviceAddress;
						}

						// Sorted after each added device, so the tree stays ordered while results
						// keep arriving.
						SortNetworkModel();
					}
					else
					{
						// Filtered devices are added to the gateway cache.
						_networkModel.AddDeviceToGatewayCache(gwNode, devDesc);
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex);
			}
		}

		/// <summary>
		/// The callback method of the gateway used when resolving a block driver address.
		/// </summary>
		/// <param name="devDesc"></param>
		/// <param name="gwNode"></param>
		private void DeviceCallbackResolveBlkDrvAddr(ITargetDescription devDesc, GatewayNetworkNode gwNode)
		{
			// Per-device callback of block-driver resolves. Only ITargetDescription3 results are
			// used; any other description is ignored. It depends on _nodeResolverInfo as set by
			// whoever started the resolve.
			if ( IsDisposed ) return ;

			Debug.Assert(gwNode != null && _nodeResolverInfo != null, "gwNode != null && _nodeResolverInfo != null");

			if (devDesc is ITargetDescription3)
			{
				try
				{
					// Note: This function gets called asynchronously - the gateway might be gone already.
					if (_networkModel.FindGateway(gwNode.Gateway.GatewayGuid) == gwNode)
					{
						if (!CommSettingsFilterPassed(devDesc))
						{
							// Show messagebox to ask the user to use this device or not.
							NodeResolverInfo nodeResolverInfo = _nodeResolverInfo;
							// A device rejected by the filter is kept only when the user confirms.
							// The resolver info is copied before the modal prompt and put back
							// after OK, so the code below still has it even if the field changed
							// while the prompt was open. Cancel returns, and finally clears the
							// field.
							if (APEnvironment.MessageService.Prompt(string.Format(Strings.InvalidTarget, _cbFilterType.Text), PromptChoice.OKCancel, PromptResult.OK, "Prompt_InvalidTargetResolveBlkDrvAddr", null) != PromptResult.Cancel)
							{
								_nodeResolverInfo = nodeResolverInfo;
							}
							else
							{
								return ;
							}
						}

						// When the starter knew the old address, the stale node at that address is
						// removed first, so the resolved device takes its place.
						if (_nodeResolverInfo.AddressString != string.Empty)
						{
							// Remove the device still being resolved from the model.
							DeviceNetworkNode disturbingNode = _networkModel.FindDevice(gwNode.Gateway.GatewayGuid, _nodeResolverInfo.AddressString);
							if (disturbingNode != null)
							{
								_networkModel.RemoveDevice(disturbingNode);
							}
						}
						
						DeviceNetworkNode node = _networkModel.AddDeviceWithBlockDriverAddress(gwNode, (ITargetDescription3)devDesc, _nodeResolverInfo);
						_comEditor.TrackGatewayDeviceFound(gwNode.Gateway.GatewayGuid);

						// Only a device that was active before the resolve is activated again, and
						// only when EnsureSafeOperation allows it.
						if (node != null && _nodeResolverInfo.IsActiveDevice && EnsureSafeOperation(node, true))
						{
							if (node.Name == _nodeResolverInfo.NodeName) // This is needed, becase if the IP address is entered by the user the resolve information has no Name.
								_networkModel.SetActiveDevice(node, false, true);
							else
								_networkModel.SetActiveDevice(node, true, true);
						}
						else if (node == null)
						{
							// AddDeviceWithBlockDriverAddress returns null for a device already in
							// the model; the existing node is looked up and selected instead.
							node = _networkModel.FindDevice(gwNode.Gateway.GatewayGuid, devDesc.Address);
						}

						SortNetworkModel();
						SelectedNetworkNode = node;  // For adding via IP: select the the new device.
					}
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "Error_DeviceCallbackResolveBlkAddr");
				}
				finally
				{
					// Cleared whether the device was added, rejected or failed, which also lets
					// AddDeviceByTcpIPAddress start the next resolve.
					_nodeResolverInfo = null;
				}
			}
		}

		/// <summary>
		/// The callback method of the gateway used when resolving an address.
		/// </summary>
		/// <param name="devDesc"></param>
		/// <param name="gwNode"></param>
		private void DeviceCallbackResolveAddress(ITargetDescription devDesc, GatewayNetworkNode gwNode)
		{
			// Per-device callback of ScanForDeviceByAddress. It finds the old node by the address
			// string recorded at the start and builds a new description routed through the old
			// node's parent device, if there is one. It then removes the old node and adds the new
			// one, attaching resolver info when a block driver type is set. The new node is
			// selected and activated when the old one was active.
			if ( IsDisposed || _nodeResolverInfo == null) return;
			
			try
			{
				// Note: This function gets called asynchronously - the gateway might be gone already.
				if (_networkModel.FindGateway(gwNode.Gateway.GatewayGuid) == gwNode)
				{
					_comEditor.TrackGatewayDeviceFound(gwNode.Gateway.GatewayGuid);

					// The lookup key is the address recorded when the resolve started, not the
					// address delivered in devDesc.
					IDeviceAddress address = gwNode.Gateway.Driver.CreateDeviceAddress();
					address.SetAddress(_nodeResolverInfo.AddressString);

					DeviceNetworkNode nodeToRemove = _networkModel.FindDevice(gwNode.Gateway.GatewayGuid, address);
					Debug.Assert(nodeToRemove != null, "DeviceNetworkNode for the current 'Resolve Address' is not in the model anymore!");
					if (nodeToRemove != null)
					{
						DeviceNetworkNode node = null;
						ITargetDescription newTargetDescription = null;

						// Address is at least partially resolved, add it as routed address to gateway
						try
						{
							String addressToGateway = string.Empty;
							// For ITargetDescription3 results, the routing address becomes the
							// parent device's node address and stays empty under a gateway. Any
							// failure here leaves newTargetDescription null, and devDesc is used
							// as delivered.
							if (devDesc is ITargetDescription3 && nodeToRemove.Parent != null)
							{
								// Skip routers. Set new addresse to gateway.
								IDeviceAddress address2 = gwNode.Gateway.Driver.CreateDeviceAddress();
								if (nodeToRemove.Parent is DeviceNetworkNode)
								{
									addressToGateway = ((DeviceNetworkNode)nodeToRemove.Parent).GetNodeAddress();
									address2.SetAddress(addressToGateway);
								}
								
								ITargetDescription3 tmp = devDesc as ITargetDescription3;

								newTargetDescription = APEnvironment.OnlineMgr.CreateTargetDescription2(address, address2,
									(uint)devDesc.Ident.Type ,
									(uint)devDesc.Ident.Id,
									(uint)devDesc.Ident.Version,
									tmp.Name,
									tmp.TypeName,
									tmp.VendorName);
							}
						}
						catch
						{
						}

						// Tracking mode must be different here, thus it must be manually
						// swapped
						_networkModel.RemoveDevice(nodeToRemove);
						
						// With the default block driver type, plain AddDevice is used; otherwise
						// the resolver info is attached to the node.
						if (_nodeResolverInfo.BlockDriver == default(BlockDriverType))
						{
							if (newTargetDescription != null)
							{
								node = _networkModel.AddDevice(gwNode, newTargetDescription);
							}
							else
							{
								node = _networkModel.AddDevice(gwNode, devDesc);
							}
						}
						else
						{
							//	Passes the resolver information directly to the node
							//	Due to this, blockdriver info gets stored in project
							//	and does not need to be retrieved later
							if (newTargetDescription != null)
							{
								node = _networkModel.AddDeviceWithBlockDriverAddress(gwNode, (ITargetDescription3)newTargetDescription, _nodeResolverInfo);
							}
							else
							{
								node = _networkModel.AddDeviceWithBlockDriverAddress(gwNode, (ITargetDescription3)devDesc, _nodeResolverInfo);
							}
						}

						// Clears the ping-failed mark set when the resolve started.
						node.PingFailed = false;
						SortNetworkModel();
						SelectedNetworkNode = node;

						// The first flag depends on whether the name changed during the resolve,
						// as in the block-driver callback.
						if (_nodeResolverInfo.IsActiveDevice && EnsureSafeOperation(node, true))
						{
							if (node.Name == nodeToRemove.Name)
								_networkModel.SetActiveDevice(node, false, true);
							else
								_networkModel.SetActiveDevice(node, true, true);
						}
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex);
			}
			finally
			{
				// Cleared on every exit, so later results of the same resolve return at the null
				// check above.
				_nodeResolverInfo = null;
			}
		}


		/// <summary>
		/// The callback method of the gateway used when resolving a device name.
		/// </summary>
		/// <param name="devDesc"></param>
		/// <param name="gwNode"></param>
		private void DeviceCallbackResolveName(ITargetDescription devDesc, GatewayNetworkNode gwNode)
		{
			// Per-device callback of the name scan started by ScanForDeviceByName. It handles only
			// devices whose name equals the node name being resolved, and for the first such
			// device it removes the placeholder nodes at the pending address. The device then has
			// to pass the filter or be confirmed before it is added and selected.
			// _nodeResolverInfo stays set until ScanComplete clears it.
			if ( IsDisposed || _nodeResolverInfo == null) return;

			try
			{
				// Note: This function gets called asynchronously - the gateway might be gone already.
				if (_networkModel.FindGateway(gwNode.Gateway.GatewayGuid) == gwNode)
				{
					List<DeviceNetworkNode> resolvedNodes = FindUnresolvedNodes(gwNode.Gateway.GatewayGuid, devDesc);
					// Devices with other names are ignored, although the scan reports every device
					// on the gateway.
					if (devDesc.Name.Equals(_nodeResolverInfo.NodeName))
					{
						// A count of 0 means this is the first match of the scan, so the
						// placeholder added by AddDeviceByName is removed only once.
						if (_comEditor.TrackGatewayGetDevicesFound(gwNode.Gateway.GatewayGuid) == 0)
						{
							// Clean-up unresolved devices from the tree
							foreach (DeviceNetworkNode resolvedNode in resolvedNodes)
							{
								_networkModel.RemoveDevice(resolvedNode);
							}
						}
						_comEditor.TrackGatewayDeviceFound(gwNode.Gateway.GatewayGuid);
						if (!CommSettingsFilterPassed(devDesc))
						{
							// Show messagebox to ask the user to use this device or not.
							NodeResolverInfo nodeResolverInfo = _nodeResolverInfo;
							if (APEnvironment.MessageService.Prompt(string.Format(Strings.InvalidTarget, _cbFilterType.Text), PromptChoice.OKCancel, PromptResult.OK, "Prompt_InvalidtargetDevCallbackResolveName", null) != PromptResult.Cancel)
							{
								_nodeResolverInfo = nodeResolverInfo;
							}
							else
							{
								return ;
							}
						}

						DeviceNetworkNode node = _networkModel.AddDevice(gwNode, devDesc);
						SortNetworkModel();
						SelectedNetworkNode = node;
						if (_nodeResolverInfo.IsActiveDevice && EnsureSafeOperation(node, true))
						{
							_networkModel.SetActiveDevice(SelectedNetworkNode as DeviceNetworkNode, true, true);
							// Reset so that a second device answering with the same name isn't
							// activated as well.
							_nodeResolverInfo.IsActiveDevice = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex);
			}
		}

		/// <summary>
		/// Collects device nodes at the pending address string, but only when devDesc carries the
		/// name being resolved. The loop stops when the lookup returns null or a node that is
		/// already collected.
		/// </summary>
		private List<DeviceNetworkNode> FindUnresolvedNodes(Guid guid, ITargetDescription devDesc)
		{
			List<DeviceNetworkNode> resolvedNodes = new List<DeviceNetworkNode>();

			if (_nodeResolverInfo != null)
			{
				if (devDesc.Name.Equals(_nodeResolverInfo.NodeName))
				{
					while (true)
					{
						DeviceNetworkNode node = _networkModel.FindDevice(guid, _nodeResolverInfo.AddressString);
						if (node != null && !resolvedNodes.Contains(node))
						{
							resolvedNodes.Add(node);
						}
						else
						{
							break;
						}
					}
				}
			}

			return resolvedNodes;
		}

		// for auto complete combobox
		private void _networkPathTreeTableView_SelectionChanged(object sender, EventArgs e)
		{
			// Every selection change refreshes the buttons, the path box and the details pane.
			UpdateControlStates();
		}

		/// <summary>
		/// Reads the name through the settings' generic GetName function with an empty
		/// &lt;Input/&gt; document and returns the text of the result's root element; returns an
		/// empty string when GetName isn't offered.
		/// </summary>
		string GetDeviceName(IDeviceObject device)
		{
			ICommunicationSettings comsettings = device.CommunicationSettings;
			if (comsettings is IGenericInterfaceExtensionProvider)
			{
				if (((IGenericInterfaceExtensionProvider)comsettings).IsFunctionAvailable("GetName"))
				{
					XmlDocument docInput = new XmlDocument();
					docInput.AppendChild(docInput.CreateElement("Input"));

					return ((IGenericInterfaceExtensionProvider)comsettings).CallFunction("GetName", docInput).DocumentElement.InnerText;


				}
			}

			return String.Empty;
		}
		
		/// <summary>
		/// Check before a device becomes active. Calls made by the user are refused while the
		/// online device is connected; calls made after a scan skip that check. Correct-target
		/// images (plain, TCP or DNS) pass, after the configured safety dialog returns OK when one
		/// exists; an exception from that dialog is swallowed and the node passes. Wrong-target
		/// images show an error and fail, any other image fails, and a null node passes.
		/// </summary>
		private bool EnsureSafeOperation(DeviceNetworkNode node, bool bIsCalledImplicitlyAfterNetworkScan)
		{
			// Abort call if scan and currently active has been called even without logout.
			if (!bIsCalledImplicitlyAfterNetworkScan && _onldev != null && _onldev.IsConnected)
				return false;

            // Customization value read for the safety dialog. It is used only when it is a Form,
            // so any other value counts as no dialog.
            Form oemPopup = APEnvironment.Engine.OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") as Form;

			if (node != null)
			{
				switch (node.ImageIndex)
				{
					case IMAGE_DEVICE_CORRECT_TARGET:
                    case IMAGE_DEVICE_TCP_CORRECT_TARGET:
                        if (oemPopup != null)
                        {
                            try
                            {
                                if (oemPopup.ShowDialog() != DialogResult.OK)
                                {
                                    return false;
                                }
                            }
                            catch { }
                        }
						return true;      
                    case IMAGE_DEVICE_DNS_CORRECT_TARGET:
                        if (oemPopup != null)
                        {
                            try
                            {
                                if (oemPopup.ShowDialog() != DialogResult.OK)
                                {
                                    return false;
                                }
                            }
                            catch { }
                        }
                        return true;      
                    case IMAGE_DEVICE_WRONG_TARGET:
					case IMAGE_DEVICE_TCP_WRONG_TARGET:
						APEnvironment.MessageService.Error(Strings.ErrorWrongTargetID, "Error_WrongTarget");
						return false;
                    case IMAGE_DEVICE_DNS_WRONG_TARGET:
                        APEnvironment.MessageService.Error(Strings.ErrorWrongTargetID, "Error_WrongTarget");
                        return false;
                    default:
						return false;
				}
			}
			else		// 	without a node there is nothing to check
			{
				return true;
			}
		}

		#endregion

		#region IEditorPage, IEditorPage2 - implementation
		/// <summary>
		/// Return an IEditorPage that can take the focus for the specified position.
		/// </summary>
		public IEditorPage Select(long lPosition, int nOffset, int nLength)
		{
			// Only the position the driver info returns for GetPositionId(2) is served, by the PLC
			// options page. Any other position, or a device without IDeviceObject2 or driver info,
			// returns null.
			IDeviceObject2 device = _comEditor.GetDeviceObject(false) as IDeviceObject2;
			IDriverInfo2 driver = null;
			if (device != null)
				driver = (IDriverInfo2)device.DriverInfo;

			if (driver == null)
			{
				return null;
			}

			if (lPosition == driver.GetPositionId(2))
			{
				return _comEditor.PlcOptionsPage;
			}

			return null;
		}

		/// <summary>
		/// Compare two positions.
		/// </summary>
		/// <param name="nPosition1"></param>
		/// <param name="nOffset1"></param>
		/// <param name="nPosition2"></param>
		/// <param name="nOffset2"></param>
		/// <returns></returns>
		public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
		{
			// Orders by position first and by offset second: (5, 3) comes before (5, 7), and (4,
			// 9) comes before (5, 0).
			if (nPosition1 == nPosition2)
			{
				return nOffset1.CompareTo(nOffset2);
			}

			return nPosition1.CompareTo(nPosition2);
		}

		#region IEditorPage2 - implementation


		/// <summary>
		/// Id for selection
		/// </summary>
		public string PageIdentifier
		{
			get
			{
				// Fixed identifier used to select this page.
				return "CommunicationPage";
			}
		}

		/// <summary>
		/// Has an online mode
		/// </summary>
		public bool HasOnlineMode
		{
			// The page reacts to online state: logins, polling and scans.
			get { return true; }
		}

		#endregion

		/// <summary>
		/// Writes the secure online flag to the writable device when the mode is supported.
		/// Otherwise the box is flipped back, and the nested change event returns because
		/// s_bInUpdate is set. Past the guard, the editor is saved whenever its frame is still
		/// open, even when the box was only flipped back.
		/// </summary>
		private void _secureOnlineModeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (s_bInUpdate)
				return;

			IDeviceObject device = _comEditor.GetDeviceObject(true);

			try
			{
				s_bInUpdate = true;

				if (device != null && DeviceCommunicationHelper.HasSecureOnlineMode(device.CommunicationSettings, device))
				{
					DeviceCommunicationHelper.SetSecureOnlineMode(device.CommunicationSettings, _secureOnlineModeCheckBox.Checked, device);
				}
				else
				{
					_secureOnlineModeCheckBox.Checked = !_secureOnlineModeCheckBox.Checked;
				}
			}
			finally
			{
				s_bInUpdate = false;

				// The frame can be null after the editor window has closed, so the save is skipped
				// then.
				if (_comEditor.DeviceEditorFrame != null	// It might be null, of the documentEditorFrame has been closed.
					&& _comEditor.DeviceEditorFrame.Editor != null)
				{
					_comEditor.DeviceEditorFrame.Editor.Save(true);
				}
			}
		}

		#endregion // IEditorPage, IEditorPage2 - implementation

        #region IDevcomm2

        /// <summary>
        /// Raised by RaiseBeforeActivePathChanged, RaiseActivePathChanged and
        /// OnDeviceAddressChanging. A BeforeActivePathChanged listener vetoes by putting an
        /// exception into the event args.
        /// </summary>
        public event BeforeActivePathChangedEventHandler BeforeActivePathChanged;
		public event ActivePathChangedEventHandler ActivePathChanged;

        #endregion

		/// <summary>
		/// Handles the tab key for the path combobox and the secure online mode checkbox.
		/// </summary>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Custom tab order: from the path box, Tab moves into the tree; from the secure-mode
			// box, it moves to Set Active Path when that button is enabled, otherwise to Add
			// Gateway. Those cases return true. Any other key is passed to the base handler, and
			// false is returned.
			if (keyData == Keys.Tab)
			{
				if (_networkPathComboBox.Focused)
				{
					_networkPathTreeTableView.Focus();
					return true;
				}
				else if (_secureOnlineModeCheckBox.Focused)
				{
					if (_setActivePathButton.Enabled)
						_setActivePathButton.Focus();
					else
						_addGatewayButton.Focus();
					return true;
				}
			}

			base.ProcessDialogKey(keyData);
			return false;
		}

		/// <summary>
		/// A double-click on a gateway scans it. On a device with a correct-target image (plain,
		/// TCP or DNS) it makes the device active after EnsureSafeOperation, but only while not
		/// connected. Any exception is ignored.
		/// </summary>
		private void _networkPathTreeTableView_DoubleClick(object sender, System.EventArgs e)
		{
			int focusedColumn = -1;
			try
			{
				TreeTableViewNode node = _networkPathTreeTableView.GetFocusedNode(out focusedColumn);
				if (node != null)
				{
					ITreeTableNode modelNode = _networkPathTreeTableView.GetModelNode(node);
					if (modelNode is GatewayNetworkNode)
					{
						// Automatically scan network after double-click on gateway
						GatewayNetworkNode gwNode = modelNode as GatewayNetworkNode;
						ScanNetwork(gwNode);
					}
					else
					{
						// Nothing will happen here if is connected
						if ((_onldev == null || _onldev.IsConnected == false))
						{
							if (((DeviceNetworkNode)modelNode).ImageIndex == IMAGE_DEVICE_CORRECT_TARGET
								|| ((DeviceNetworkNode)modelNode).ImageIndex == IMAGE_DEVICE_TCP_CORRECT_TARGET
                                || ((DeviceNetworkNode)modelNode).ImageIndex == IMAGE_DEVICE_DNS_CORRECT_TARGET)
                            {
								if (EnsureSafeOperation((DeviceNetworkNode)modelNode, false))
								{
									_networkModel.ActiveDeviceNode = (DeviceNetworkNode)modelNode;
								}
							}
						}
					}
				}
			}
			catch
			{
				//	Ignore
			}
		}

		/// <summary>
		/// A right click opens the framework's context menu 2 pixels right of and below the
		/// pointer.
		/// </summary>
		private void _networkPathTreeTableView_MouseUp(object sender, MouseEventArgs e)
		{
			if (!_bSuppressStandardCommands && e.Button == MouseButtons.Right)
			{
				_bSuppressStandardCommands = true;
				// While the menu is shown, _bSuppressStandardCommands disables this page's
				// standard commands and blocks a nested menu.
				APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _networkPathTreeTableView, new Point(e.X + 2, e.Y + 2));
				_bSuppressStandardCommands = false;
			}
		}

		#region Handle CommSettingSorting

		/// <summary>
		/// Reads the sorting from the project-side settings when a storage-location wrapper exists,
		/// otherwise from the settings directly. Returns NoSorting for null or for settings without
		/// ICommunicationSettings3.
		/// </summary>
		private CommSettingSortingEnum GetCommSettingSorting(ICommunicationSettings commSettings)
		{
			if (commSettings != null)
			{
				if (commSettings is ICommunicationSettingsWithStorageLocation)
				{
					ICommunicationSettings sett = ((ICommunicationSettingsWithStorageLocation)commSettings).ProjectCommunicationSettings;
					if (sett is ICommunicationSettings3)
					{
						return ((ICommunicationSettings3)sett).CommunicationSettingSorting;
					}
				}
				else if (commSettings is ICommunicationSettings3)
				{
					return ((ICommunicationSettings3)commSettings).CommunicationSettingSorting;
				}
			}

			return CommSettingSortingEnum.NoSorting ;
		}

		/// <summary>
		/// Only ICommunicationSettings3 carries the sorting; other settings are left unchanged.
		/// </summary>
		private void SetCommSettingSorting(ICommunicationSettings commSettings, CommSettingSortingEnum sorting)
		{
			if (commSettings != null)
			{
				if (commSettings is ICommunicationSettings3)
				{
					((ICommunicationSettings3)commSettings).CommunicationSettingSorting = sorting;
				}
			}
		}

		/// <summary>
		/// Index 1 sorts by system address and any other index by node name, so NoSorting still
		/// orders the tree by name. Each top-level subtree is sorted on its own.
		/// </summary>
		internal void SortNetworkModel()
		{
			IComparer newComparer = null;

			switch (_cbSortingOrder.SelectedIndex)
			{
                case 1:
					// Numerically
					newComparer = new SystemAddressComparer();
					break;
                default:
					// Alphabetically Sort
					newComparer = new NodeNameComparer();
                    break;
			}

			// Sort routes from devices one after the other.
			for(int i =0; i < _networkModel.Sentinel.ChildCount;i++)
			{
				ITreeTableNode node = _networkModel.Sentinel.GetChild(i);
				_networkModel.Sort(node, true, newComparer);
			}
		}

		/// <summary>
		/// Stores the chosen sorting in the project-side settings, or in the settings themselves,
		/// saves the editor and sorts again. It is skipped while s_bInUpdate is set, so Reload
		/// assigning CommSettingSorting doesn't write back. The editor is saved even when no
		/// writable device was available.
		/// </summary>
		private void _cbSortingOrder_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Find node and check for local settings or in project implementation.
			if (!s_bInUpdate)
			{
				IDeviceObject device = _comEditor.GetDeviceObject(true);

				try
				{
					s_bInUpdate = true;
					
					if (device != null)
					{
						if (device.CommunicationSettings is ICommunicationSettingsWithStorageLocation)
						{
							this.SetCommSettingSorting(((ICommunicationSettingsWithStorageLocation)device.CommunicationSettings).ProjectCommunicationSettings, this.CommSettingSorting);
						}
						else if (device.CommunicationSettings is ICommunicationSettings3)
						{
							this.SetCommSettingSorting(device.CommunicationSettings, this.CommSettingSorting);
						}
					}

				}
				finally
				{
					s_bInUpdate = false;
					if (_comEditor.DeviceEditorFrame != null	// It might be null, of the documentEditorFrame has been closed.
						&& _comEditor.DeviceEditorFrame.Editor != null)
					{
						_comEditor.DeviceEditorFrame.Editor.Save(true);
					}
				}

				SortNetworkModel();
			}
		}
		#endregion Handle CommSettingSorting

		#region Handle CommSettingFilter

		/// <summary>
		/// Same lookup as GetCommSettingSorting, for the filter; returns NoFilter when no
		/// ICommunicationSettings3 is found.
		/// </summary>
		private CommSettingFilterEnum GetCommSettingFilter(ICommunicationSettings commSettings)
		{
			if (commSettings != null)
			{
				if (commSettings is ICommunicationSettingsWithStorageLocation)
				{
					ICommunicationSettings sett = ((ICommunicationSettingsWithStorageLocation)commSettings).ProjectCommunicationSettings;
					if (sett is ICommunicationSettings3)
					{
						return ((ICommunicationSettings3)sett).CommunicationSettingFilter;
					}
				}
				else if (commSettings is ICommunicationSettings3)
				{
					return ((ICommunicationSettings3)commSettings).CommunicationSettingFilter;
				}
			}

			return CommSettingFilterEnum.NoFilter;
		}

		/// <summary>
		/// Use this function to change the currently set filter type.
		/// </summary>
		private void SetCommSettingFilter(ICommunicationSettings commSettings, CommSettingFilterEnum filter)
		{
			// Only ICommunicationSettings3 carries the filter; other settings are left unchanged.
			if (commSettings != null)
			{
				if (commSettings is ICommunicationSettings3)
				{
					((ICommunicationSettings3)commSettings).CommunicationSettingFilter = filter;
				}
			}
		}

		/// <summary>
		/// Rebuilds the netork model after changing the filter for matching device ids.
		/// </summary>
		private void FilterNetworkModel()
		{
            // Rebuilds the model with the device-id filter (index 1) using the device's
            // identification, or without a filter, keeping the current active node in both cases.
            // With the filter on but no device object, nothing is rebuilt. Then placeholder nodes
            // left without children are removed, and the first top-level node is selected.
            IDeviceObject device = null;
            DeviceNetworkNode activeNode = _networkModel.ActiveDeviceNode;

            switch (_cbFilterType.SelectedIndex)
            {
                case 1: // 1 = Device ID Filter
                    device = _comEditor.GetDeviceObject(false);
                    if (device != null)
                        _networkModel.RebuildWithFilter(CommSettingFilterEnum.MatchingDeviceId, activeNode, device.DeviceIdentification);
                    break;
                default: // 0 = No Filter
                    _networkModel.RebuildWithFilter(CommSettingFilterEnum.NoFilter, activeNode, null);
                    break;
            }

            // Top-level nodes are walked backwards so that removing one doesn't shift the indexes
            // still to be visited.
            if (_networkModel.Sentinel.ChildCount > 0)
            {
                for (int iChild = _networkModel.Sentinel.ChildCount - 1; iChild > -1; iChild--)
                {
                    this.CheckForOrphanedDummies(_networkModel.Sentinel.GetChild(iChild) as NetworkNode);
                }

                this.SelectedNetworkNode = _networkModel.Sentinel.GetChild(0) as NetworkNode;
            }
		}

        /// <summary>
        /// Depth-first and backwards over the children: a device node with children is descended
        /// into, and a childless one whose type name is STRING_GATEWAY_IDENTIFIER is removed.
        /// </summary>
        private void CheckForOrphanedDummies(NetworkNode parent)
        {
            for (int iChild = parent.ChildCount - 1; iChild > -1; iChild--)
            {
                DeviceNetworkNode devNode = parent.GetChild(iChild) as DeviceNetworkNode;
                if (devNode.ChildCount > 0)
                {
                    CheckForOrphanedDummies(devNode);
                }
                else
                {
                    //  Probably unexisting dummy added by scan complete - delete entry
                    if (devNode.ChildCount == 0 && devNode.DeviceDescription != null && devNode.DeviceDescription.TypeName == STRING_GATEWAY_IDENTIFIER)
                        _networkModel.RemoveDevice(devNode);
                }
            }
            // After its children are processed, the parent is removed too when it is such a
            // placeholder device and now has no children, so empty placeholder chains collapse
            // from the bottom up.
            if (parent is DeviceNetworkNode && parent.ChildCount == 0 && ((DeviceNetworkNode)parent).DeviceDescription != null && ((DeviceNetworkNode)parent).DeviceDescription.TypeName == STRING_GATEWAY_IDENTIFIER)
                _networkModel.RemoveDevice((DeviceNetworkNode)parent);
        }

		/// <summary>
		/// Stores the chosen filter the same way the sorting is stored, saves the editor, then
		/// rebuilds with the filter and sorts again, in that order. Skipped while s_bInUpdate is
		/// set.
		/// </summary>
		private void _cbFilterType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Find node and check for local settings or in project implementation.
			if (!s_bInUpdate)
			{
				NetworkNode nodeToSelect = this.SelectedNetworkNode;
                IDeviceObject device = _comEditor.GetDeviceObject(true);

				try
				{
					s_bInUpdate = true;
					
					if (device != null)
					{
						if (device.CommunicationSettings is ICommunicationSettingsWithStorageLocation)
						{
							this.SetCommSettingFilter(((ICommunicationSettingsWithStorageLocation)device.CommunicationSettings).ProjectCommunicationSettings, this.CommSettingFilter);
						}
						else if (device.CommunicationSettings is ICommunicationSettings3)
						{
							this.SetCommSettingFilter(device.CommunicationSettings, this.CommSettingFilter);
						}
					}

				}
				finally
				{
					s_bInUpdate = false;
					if (_comEditor.DeviceEditorFrame != null	// It might be null, of the documentEditorFrame has been closed.
						&& _comEditor.DeviceEditorFrame.Editor != null)
					{
						_comEditor.DeviceEditorFrame.Editor.Save(true);
					}
				}

				FilterNetworkModel();
				SortNetworkModel();
			}
		}
		#endregion Handle CommSettingFilter

		#region Active Path Wizard

		/// <summary>
		/// Determines the gateway driver: the one of a custom gateway selector if available,
		/// otherwise the TCP/IP driver.
		/// </summary>
		/// <param name="stGatewayName">The found gateway name.</param>
		/// <returns>The gateway driver to create a gateway.</returns>
		private IGatewayDriver GetGatewayDriverToUse(out string stGatewayName)
		{
			// A custom gateway selector takes precedence when it returns a driver, and its name
			// replaces "Gateway-1" unless it is null. Its exceptions fall through to the search
			// for the driver named "TCP/IP". Returns null when neither produces a driver.
			stGatewayName = "Gateway-1";
			IGatewayDriver[] gwDrivers = APEnvironment.OnlineMgr.GetGatewayDrivers();

			ICustomGatewaySelector gwSelector = APEnvironment.TryCreateFirstCustomGatewaySelector();
			if (gwSelector != null)
			{
				try
				{
					string gatewayName = string.Empty;
					IGatewayDriver gwDriver = gwSelector.GetCustomGatewayDriver(gwDrivers, ref gatewayName);
					if (gwDriver != null)
					{
						if (gatewayName != null)
						{
							stGatewayName = gatewayName;
						}

						return gwDriver;
					}
				}
				catch
				{}
			}

            foreach (IGatewayDriver gwDriver in gwDrivers)
            {
                if (gwDriver.Name == "TCP/IP")
                    return gwDriver;
            }

			return null;
		}

        /// <summary>
        /// Switches on the device-id filter while s_bInUpdate is set, so its change handler neither
        /// saves nor rebuilds, and the scan applies the filter through CommSettingsFilterPassed. It
        /// then makes sure a gateway exists, creating one with default parameters when the tree is
        /// empty, and scans the first top-level gateway. ScanComplete can then activate the single
        /// matching device.
        /// </summary>
        public void TriggerActivePathWizard()
        {
			s_bInUpdate = true;
			// The flag is set and cleared directly, without try/finally, around this single
			// assignment.
			this.CommSettingFilter = CommSettingFilterEnum.MatchingDeviceId;
			s_bInUpdate = false;

			try
			{
				if (_networkModel.Sentinel.ChildCount == 0)
				{
					string stGatewayName = "Gateway-1";
					IGatewayDriver gwDriver = GetGatewayDriverToUse(out stGatewayName);

					GatewayDriverItem gwDriverItem = new GatewayDriverItem(gwDriver);
					gwDriverItem.Params = gwDriver.CreateParams();

					_networkModel.AddGateway(stGatewayName, gwDriverItem.Driver.DriverGuid, gwDriverItem.Params);
				}

				if (_networkModel.Sentinel.ChildCount > 0)
				{
					GatewayNetworkNode gwNode = _networkModel.Sentinel.GetChild(0) as GatewayNetworkNode;
					if (gwNode != null && !gwNode.NetworkScanInProgress)
					{
						this.ScanNetwork(gwNode);
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error("Wizard " + Strings.Error + ": " + ex.Message, "Error_ActivePathWizardFailed");
			}
        }


		#endregion

		#region IBaseDeviceEditor implementation

		/// <summary>
		/// This page has no text positions, so marking and selection do nothing and GetSelection
		/// reports zeros.
		/// </summary>
		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public void UnmarkAll(object tag)
		{
		}

		public void Select(long nPosition, int nLength)
		{
		}

		/// <summary>
		/// Only delete is offered, and not while the context menu is showing.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (_bSuppressStandardCommands)
				return false;

			if (commandGuid == GUID_EDITDELETE)
				return true;

			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// Delete removes the selected gateway or device through DeleteSelectedDevice, with the
			// confirmation used for a scanning gateway.
			if (commandGuid == GUID_EDITDELETE)
			{
				DeleteSelectedDevice();
			}
		}

		/// <summary>
		/// Always reports position, offset and length as zero.
		/// </summary>
		public void GetSelection(out long lPosition, out short sOffset, out int nLength)
		{
			lPosition = 0;
			sOffset = 0;
			nLength = 0;
		}

		#endregion
	}
}
