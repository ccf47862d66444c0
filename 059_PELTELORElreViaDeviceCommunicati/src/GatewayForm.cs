/*
 * Dialog for adding a new gateway or editing an existing one. Initialize supplies the network
 * model and, for editing, the existing node. On load the form lists every installed gateway
 * driver, then either proposes a free name Gateway-n with the TCP/IP driver or loads the node's
 * name and a clone of its driver parameters. Changing the driver swaps in that driver's settings
 * editor, or a DefaultConfigEditor when none is registered, bound to the selected item's parameter
 * object. UpdateControlStates checks the name and the driver after each change and enables OK; OK
 * adds or changes the gateway in the network model and closes with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Gui;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_add_gateway.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/add_gateway.htm")]
	public class GatewayForm : Form
	{
		// PTS: 1139643
		internal static readonly Guid GUID_DRIVER_TCP = new Guid("{1a8061b1-cbef-4374-910e-34758a8b914c}");

		// members are needed if used with NetworkModel, but may be null, if not used with NetworkModel
		private NetworkModel _networkModel;
		/// <summary>
		/// Null when adding a gateway; after OK it refers to the node that was added or changed,
		/// which the GatewayNetworkNode property exposes.
		/// </summary>
		private GatewayNetworkNode _gatewayNetworkNode;

		public GatewayForm()
		{
			InitializeComponent();

			_errorProvider.SetIconAlignment(_nameTextBox, ErrorIconAlignment.MiddleLeft);
			_errorProvider.SetIconAlignment(_driverComboBox, ErrorIconAlignment.MiddleLeft);
		}

		/// <summary>
		/// Call this before the form loads, because OnLoad uses both fields to choose the name and
		/// driver, and a non-null node selects edit mode.
		/// </summary>
		public void Initialize(NetworkModel networkModel, GatewayNetworkNode gatewayNetworkNode = null)
		{
			if (networkModel == null)
				throw new System.ArgumentNullException("networkModel");
			_networkModel = networkModel;
			_gatewayNetworkNode = gatewayNetworkNode;
		}

		/// <summary>
		/// Gets the managed node for the created gateway
		/// </summary>
		public GatewayNetworkNode GatewayNetworkNode
		{
			get
			{
				return _gatewayNetworkNode;
			}
		}

		internal string GatewayName
		{
			get { return _nameTextBox.Text.Trim(); }
		}

		internal GatewayDriverItem GatewayDriverItem
		{
			get { return _driverComboBox.SelectedItem as GatewayDriverItem; }
		}


		// private members, e.g. some Controls...............................................................
		private Label _nameLabel;
		private TextBox _nameTextBox;
		private Label _driverLabel;
		private ComboBox _driverComboBox;
		private Panel _settingsPanel;
		private Button _okButton;
		private Button _cancelButton;
		private ErrorProvider _errorProvider;
		private System.Windows.Forms.Label _noteLabel;
		private IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			try
			{
				this.Cursor = Cursors.WaitCursor;

				Size size = OptionsHelper.GatewaySize;
				// Size.Empty means no size was saved, so the designer size is kept; otherwise the
				// saved size is restored and the form is re-centered.
				if (size != Size.Empty)
				{
					this.Size = size;
					this.CenterToParent();
				}

				this.RefillDriverComboBox();
				this.SelectNameAndDriver();
			}
			catch (Exception exc)
			{
				APEnvironment.MessageService.Error(exc.Message, "Error_LoadingConfigFailed");
			}
			finally
			{
				// This runs even after a load error, so the OK button and the error icons match
				// whatever state was reached.
				this.UpdateControlStates();
				this.Cursor = Cursors.Default;
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			OptionsHelper.GatewaySize = Size;
			base.OnClosing(e);
		}

		private void RefillDriverComboBox()
		{
			try
			{
				_driverComboBox.BeginUpdate();
				_driverComboBox.Items.Clear();

				foreach (IGatewayDriver gwDriver in APEnvironment.OnlineMgr.GetGatewayDrivers())
				{

					// Each driver gets one item, which keeps that driver's parameter object for as
					// long as the list is not refilled.
					GatewayDriverItem driverItem = new GatewayDriverItem(gwDriver);
					_driverComboBox.Items.Add(driverItem);
				}
			}
			finally
			{
				_driverComboBox.EndUpdate();
			}
		}

		private void SelectNameAndDriver()
		{
			if (_gatewayNetworkNode == null)
			{
				// generate a unique default name
				int i = 0;
				string stName = String.Empty;
				bool bDuplicateName = true;
				IGateway[] gateways = APEnvironment.OnlineMgr.GetGateways();

				// Counts up from 1 until a name is free both in the network model, if there is
				// one, and in the global gateway list; with Gateway-1 and Gateway-2 taken, the
				// result is Gateway-3.
				while (bDuplicateName)
				{
					i++;
					stName = String.Format("Gateway-{0}", i);
					// is duplicate name?
					if (_networkModel == null || (_networkModel.FindGatewayByName(stName) == null))
					{
						bDuplicateName = false;
						// check global list of managed gateways
						foreach (IGateway gateway in gateways)
						{
							if (gateway.Name == stName)
							{
								bDuplicateName = true;
								break;
							}
						}
					}
				}
				_nameTextBox.Text = stName;

				string stDefaultDriverName = "TCP/IP";
				// If no driver is named TCP/IP, nothing is selected and UpdateControlStates
				// reports the missing driver.
				foreach (GatewayDriverItem driverItem in _driverComboBox.Items)
				{
					if (driverItem.Driver.Name == stDefaultDriverName)
					{
						_driverComboBox.SelectedItem = driverItem;
						break;
					}
				}
			}
			else
			{
				_nameTextBox.Text = _gatewayNetworkNode.Name;

				foreach (GatewayDriverItem driverItem in _driverComboBox.Items)
				{
					if (driverItem.Driver.DriverGuid == _gatewayNetworkNode.Gateway.DriverGuid)
					{
						// Editing works on a clone, so the existing gateway keeps its parameters
						// until OK. Params is set before SelectedItem because that assignment
						// fires the driver-change handler, which binds the editor to item.Params.
						driverItem.Params = (IGatewayParams)((ICloneable)this._gatewayNetworkNode.Gateway.DriverParameters).Clone();
						_driverComboBox.SelectedItem = driverItem;
						break;
					}
				}
			}
		}

		private void UpdateControlStates()
		{
			bool bEnableOk = true;

			// Both error icons are cleared first, so only problems found in this pass remain; a
			// later failing name check overwrites an earlier message.
			this._errorProvider.SetError(_nameTextBox, String.Empty);
			this._errorProvider.SetError(_driverComboBox, String.Empty);

			// check the name
			string stName = this._nameTextBox.Text.Trim();
			if (stName.Length == 0)
			{
				this._errorProvider.SetError(_nameTextBox, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EmptyGatewayName"));
				bEnableOk = false;
			}

			// no dots or colons allowed
			if (stName.IndexOf('.') >= 0 || stName.IndexOf(':') >= 0)
			{
				this._errorProvider.SetError(_nameTextBox, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GatewayNameMustNotContainDotsAndColons"));
				bEnableOk = false;
			}

			if (_networkModel != null)
			{
				NetworkNode n = this._networkModel.FindGatewayByName(stName);
				// The node being edited may keep its own name; any other node with that name
				// blocks OK.
				if (n != null && n != this._gatewayNetworkNode)
				{
					this._errorProvider.SetError(_nameTextBox, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GatewayAlreadyExists"));
					bEnableOk = false;
				}
			}
			else
			{
				// check global list of managed gateways..
				IGateway[] gateways = APEnvironment.OnlineMgr.GetGateways();
				foreach (IGateway gateway in gateways)
				{
					if (gateway.Name == stName)
					{
						this._errorProvider.SetError(_nameTextBox, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GatewayAlreadyExists"));
						bEnableOk = false;
						break;
					}
				}
			}

			GatewayDriverItem driver = this._driverComboBox.SelectedItem as GatewayDriverItem;
			// OK also needs a parameter object on the selected item; the driver-change handler
			// creates one the first time the item is selected.
			if (driver == null || driver.Driver == null || driver.Params == null)
			{
				this._errorProvider.SetError(_driverComboBox, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoSelectedGatewayDriver"));
				bEnableOk = false;
			}

			this._okButton.Enabled = bEnableOk;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GatewayForm));
			this._nameLabel = new System.Windows.Forms.Label();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._driverLabel = new System.Windows.Forms.Label();
			this._driverComboBox = new System.Windows.Forms.ComboBox();
			this._settingsPanel = new System.Windows.Forms.Panel();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._noteLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			this._nameTextBox.TextChanged += new System.EventHandler(this._nameTextBox_TextChanged);
			// 
			// _driverLabel
			// 
			resources.ApplyResources(this._driverLabel, "_driverLabel");
			this._driverLabel.Name = "_driverLabel";
			// 
			// _driverComboBox
			// 
			resources.ApplyResources(this._driverComboBox, "_driverComboBox");
			this._driverComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._driverComboBox.Name = "_driverComboBox";
			this._driverComboBox.SelectedIndexChanged += new System.EventHandler(this._driverComboBox_SelectedIndexChanged);
			// 
			// _settingsPanel
			// 
			resources.ApplyResources(this._settingsPanel, "_settingsPanel");
			this._settingsPanel.Name = "_settingsPanel";
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			resources.ApplyResources(this._errorProvider, "_errorProvider");
			// 
			// _noteLabel
			// 
			resources.ApplyResources(this._noteLabel, "_noteLabel");
			this._noteLabel.BackColor = System.Drawing.SystemColors.Info;
			this._noteLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._noteLabel.ForeColor = System.Drawing.Color.Blue;
			this._noteLabel.Name = "_noteLabel";
			// 
			// GatewayForm
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._noteLabel);
			this.Controls.Add(this._settingsPanel);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._driverComboBox);
			this.Controls.Add(this._driverLabel);
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GatewayForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void _nameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _driverComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			GatewayDriverItem driver = this._driverComboBox.SelectedItem as GatewayDriverItem;
			this._settingsPanel.Controls.Clear();
			// The panel and the note are reset on every switch. The IP-address note depends on the
			// edited gateway's own DriverGuid, not on the driver just chosen.
			this._noteLabel.Text = Strings.Info_GWDriver_NoInfo;

			// PTS: 1139643
			if (_gatewayNetworkNode != null)
			{
				if (_gatewayNetworkNode.Gateway != null)
				{
					if (_gatewayNetworkNode.Gateway.DriverGuid == GUID_DRIVER_TCP)
					{
						this._noteLabel.Text = string.Format(Strings.Info_GWDriver_TCP_IpAddress, "IP-Address", "localhost");
					}
				}
			}

			if (driver != null)
			{
				IGatewayDriver gwDriver = driver.Driver;
				Debug.Assert(gwDriver != null);

				IGatewayParams gwParams = driver.Params;
				// Parameters are created only once per item and reused on later selections, so
				// earlier edits survive a switch to another driver and back.
				if (gwParams == null)
				{
					gwParams = gwDriver.CreateParams();
					driver.Params = gwParams;
				}

				IGatewayConfigEditorFactory factory =
					APEnvironment.OnlineMgr.GetGatewayConfigEditorFactory(gwDriver.DriverGuid);
				IGatewayConfigEditor editor = null;
				if (factory != null)
					editor = factory.CreateEditor();
				// A missing factory and a factory that returns null both fall back to
				// DefaultConfigEditor, which must be initialized before Params is assigned.
				if (editor == null)
				{
					// PTS: 1140556
					DefaultConfigEditor defConfigEditor = new DefaultConfigEditor();
					defConfigEditor.Initialize(gwDriver, this._noteLabel);
					editor = defConfigEditor;
				}

				editor.Params = gwParams;

				this._settingsPanel.Controls.Add(editor.Control);
				editor.Control.Dock = DockStyle.Fill;
			}

			this.UpdateControlStates();
		}

		private void _okButton_Click(object sender, System.EventArgs e)
		{
			GatewayDriverItem gwDriver = _driverComboBox.SelectedItem as GatewayDriverItem;
			Debug.Assert(gwDriver != null);
			Debug.Assert(gwDriver.Driver != null);

			// Without a network model nothing is stored here and the dialog simply closes with OK.
			if (this._networkModel != null)
			{
				if (this._gatewayNetworkNode == null)
				{
					try
					{
						this._gatewayNetworkNode = this._networkModel.AddGateway(this._nameTextBox.Text.Trim(),
							gwDriver.Driver.DriverGuid, gwDriver.Params);
					}
					catch (System.ArgumentException exc)
					{
						// If AddGateway throws ArgumentException, the message is shown, the node
						// stays null, and the dialog still closes with OK.
						APEnvironment.MessageService.Error(exc.Message, "Error_AddingGatewayButtonClick");
					}
				}
				else
				{
					this._gatewayNetworkNode = this._networkModel.ChangeGateway(this._gatewayNetworkNode,
						this._nameTextBox.Text.Trim(), gwDriver.Driver.DriverGuid, gwDriver.Params);
				}
			}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
