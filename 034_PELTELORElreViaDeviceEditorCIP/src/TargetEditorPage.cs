/*
 * Shows and edits the target settings of one connector: the keying flags and the identity values
 * vendor code, device type, product code and major and minor revision, all kept in the connector's
 * host parameter set, plus an address group and a BOOTP group that are created at runtime
 * depending on the module type. Reload reads the connector found through ConnectorEditorFrame and
 * ConnectorId into the controls, and it sets _bReloadActive so that the events raised while
 * filling the controls do not count as edits. User edits go through SetProjectChange, which sets
 * _bChanged, and Save(true) writes back only when that flag is set. ParameterChanged from the
 * frame only marks a pending reload, which runs when IsHidden turns false. ConnectorEditorFrame,
 * ConnectorId and Editor must be set before Reload, Save or any handler runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	// Fuer jeden Host unterschiedliche Pages in der Hilfe.

    [AssociatedOnlineHelpTopic("core_EthernetIP_Configuration_Editor.chm::/_enic_edt_target_settings.htm")]
	[AssociatedOnlineHelpTopic("core_EthernetIP_Configuration_Editor.chm::/EtherNet/IP_target.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/ethernetip_target.htm")]
	[AssociatedOnlineHelpTopic("core.DeviceEditorEthernetIP.Editor.chm::/ethernetip_target.htm")]
	public class TargetEditorPage : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance
	{
		/// <summary>
		/// Module type values compared with connector.ModuleType to decide which address and BOOTP
		/// groups Reload creates.
		/// </summary>
		const short ModuleTypeEtherNetIPScanner = 101;
		const short ModuleTypeDeviceNetScanner = 49;
		/// <summary>
		/// Host parameter IDs read by Reload and written by Save; ParamKeyingFlags carries named
		/// sub-elements (CheckVendorCode, CompatibilityBit and so on) instead of a single value.
		/// </summary>
		const long ParamVendorCode = 512;
		const long ParamDeviceType = 513;
		const long ParamProductCode = 514;
		const long ParamMajorRevision = 515;
		const long ParamMinorRevision = 516;
		const long ParamKeyingFlags = 517;
		/// <summary>
		/// The only position for which TrySelect reports success.
		/// </summary>
		const long PositionNetworkAddress = 922746881;

		/// <summary>
		/// Frame that supplies the connector; the ConnectorEditorFrame setter subscribes to its
		/// ParameterChanged event.
		/// </summary>
		IConnectorEditorFrame _ParentFrame;
		/// <summary>
		/// Null until the first Reload with a connector of a matching module type; after that it is
		/// created only once.
		/// </summary>
		Ctrl.IControlGroup _addressctrl;	// die Adressinformationen
		Ctrl.IControlGroup _bootpctrl;		// für BOOTP Geräte
		/// <summary>
		/// Set by _ehParameterChanged and consumed by the IsHidden setter, which reloads the page
		/// when it is shown again.
		/// </summary>
		bool _bReload;
		/// <summary>
		/// True only while Reload runs; SetProjectChange, _tb_TextChanged and
		/// _chkCompatibilityMode_CheckedChanged check it so that filling the controls is not taken
		/// for a user edit.
		/// </summary>
		bool _bReloadActive;
		/// <summary>
		/// Set by SetProjectChange; Save clears it and writes only while it is set, so edits made
		/// without it are not written back.
		/// </summary>
		bool _bChanged;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.FlowLayoutPanel _pnTarget;
		private ExpandableGroupBox _grpKeying;
		private System.Windows.Forms.Panel _panKeying;
		private System.Windows.Forms.CheckBox _ckbMinorRev;
		private System.Windows.Forms.CheckBox _ckbMajorRev;
		private System.Windows.Forms.CheckBox _ckbProductCode;
		private System.Windows.Forms.CheckBox _ckbVendorCode;
		private System.Windows.Forms.CheckBox _ckbDeviceType;
		private System.Windows.Forms.TextBox _tbVendorCode;
		private System.Windows.Forms.TextBox _tbDeviceType;
		private System.Windows.Forms.TextBox _tbProductCode;
		private System.Windows.Forms.TextBox _tbMinorRevision;
		private System.Windows.Forms.TextBox _tbMajorRevision;
		private System.Windows.Forms.Button _btnLoadDefaultIdValues;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.CheckBox _chkCompatibilityMode;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;

		public TargetEditorPage()
		{
			InitializeComponent();
		}

		void _adressctrl_OnSettingsChanged(object sender, EventArgs e)
		{
			SetProjectChange();
		}
		
		void _bootpctrl_OnSettingsChanged(object sender, EventArgs e)
		{
			SetProjectChange();
		}

		#region IEditorPage Members

		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		// Der Name der Page, muss mit der ID korrespondieren, für die der Editor registriert ist.
		public string PageName
		{
			get { return Strings.TargetPageName; }
		}

		/// <summary>
		/// Editor.Device.IsGenericDevice decides whether the identity text boxes can be edited and
		/// whether the default-values button is shown.
		/// </summary>
		public CIPTargetEditorBase Editor { get; set; }

		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _ParentFrame; }
			// Assigning null detaches _ehParameterChanged and returns early; a non-null frame is
			// stored and gets the handler attached.
			set
			{
				if (value == null && _ParentFrame != null)
				{
					_ParentFrame.ParameterChanged -= _ehParameterChanged;
					return;
				}
				_ParentFrame = value;
				if (_ParentFrame != null)
					_ParentFrame.ParameterChanged += _ehParameterChanged;
			}
		}

		public int ConnectorId { get; set; }

		/// <summary>
		/// Outside a reload this calls GetConnector with true, the same argument Save uses, and
		/// ignores the result; then it marks the page as changed so the next Save(true) writes.
		/// </summary>
		void SetProjectChange()
		{
			if (_bReloadActive == false)
			{
				ConnectorEditorFrame.GetConnector(ConnectorId, true);
				_bChanged = true;
			}
		}

		/// <summary>
		/// Order matters: the control groups are created first, then each group and the keying and
		/// identity controls are loaded from the same connector, with _bReloadActive wrapping the
		/// whole sequence.
		/// </summary>
		public void Reload()
		{
			_bReloadActive = true;
			IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);

			// Adress- und BOOTPTrafficCtrl erzeugen und einhängen, z.B. EtherNet/IP Scanner=101, DeviceNet Scanner=49
			if (_bootpctrl == null && connector != null)
			{
				Ctrl.ControlGroupBase bootp = null;
				IDeviceObject o = connector.GetDeviceObject();
                // The BOOTP control is added only for module type 101 when IsELREVIAScanner
                // returns false for the scanner device.
                if (connector.ModuleType == ModuleTypeEtherNetIPScanner &&
                    !EtherNetIP.EtherNetIPHelper.IsELREVIAScanner(EtherNetIP.EtherNetIPHelper.GetScannerDevice(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid))
                )
				{
					// EtherNet/IP
					bootp = new EthernetIP.EthernetIPTargetBootPCtrl();
				}
				// Inserted at child index 0 so it comes before the keying group in the flow panel,
				// with its tab order set ahead of _panKeying.
				if (bootp != null)
				{
					_pnTarget.SetFlowBreak(_grpKeying, true);
					_pnTarget.Controls.Add(bootp);
					_pnTarget.Controls.SetChildIndex(bootp, 0);
					bootp.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					bootp.TabIndex = 1;
					_panKeying.TabIndex = 2;
					bootp.OnSettingsChanged += _bootpctrl_OnSettingsChanged;
					_bootpctrl = bootp as Ctrl.IControlGroup;
				}
			}

			if (_addressctrl == null && connector != null)
			{
				Ctrl.ControlGroupBase addressctrl = null;
				if (connector.ModuleType == ModuleTypeEtherNetIPScanner)
				{
					// EtherNet/IP
					addressctrl = new EthernetIP.EthernetIPTargetAddressCtrl();
				}
				else if (connector.ModuleType == ModuleTypeDeviceNetScanner)
				{
					// DeviceNet
					addressctrl = new DeviceNet.DeviceNetTargetAddressCtrl();
				}
				if (addressctrl != null)
				{
					// Also inserted at index 0, which pushes an existing BOOTP group back; for a
					// type 101 connector that gets both groups the order is address, BOOTP, keying
					// group.
					_pnTarget.SetFlowBreak(_grpKeying, true);
					_pnTarget.Controls.Add(addressctrl);
					_pnTarget.Controls.SetChildIndex(addressctrl, 0);
					addressctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					addressctrl.TabIndex = 0;
					_panKeying.TabIndex = 1;
					addressctrl.OnSettingsChanged += _adressctrl_OnSettingsChanged;
					_addressctrl = addressctrl as Ctrl.IControlGroup;
				}
			}

			// With no connector, none of the controls are touched and only the reload flag is
			// reset.
			if (connector != null)
			{
				if (_addressctrl != null)
					_addressctrl.LoadParameter(connector);
				if (_bootpctrl != null)
					_bootpctrl.LoadParameter(connector);
				// Each flag is true when its string equals "true" ignoring case; a missing
				// sub-element leaves its check box as it was. Setting Checked fires the check box
				// handlers, which enable the matching text boxes for generic devices.
				if (connector.HostParameterSet.Contains(ParamKeyingFlags))
				{
					IParameter kf = connector.HostParameterSet.GetParameter(ParamKeyingFlags);
					if (kf.SubElements.Contains("CheckDeviceType"))
						_ckbDeviceType.Checked = kf["CheckDeviceType"].Value.ToLowerInvariant().Equals("true");
					if (kf.SubElements.Contains("CheckVendorCode"))
						_ckbVendorCode.Checked = kf["CheckVendorCode"].Value.ToLowerInvariant().Equals("true");
					if (kf.SubElements.Contains("CheckProductCode"))
						_ckbProductCode.Checked = kf["CheckProductCode"].Value.ToLowerInvariant().Equals("true");
					if (kf.SubElements.Contains("CheckMajorRevision"))
						_ckbMajorRev.Checked = kf["CheckMajorRevision"].Value.ToLowerInvariant().Equals("true");
					if (kf.SubElements.Contains("CheckMinorRevision"))
						_ckbMinorRev.Checked = kf["CheckMinorRevision"].Value.ToLowerInvariant().Equals("true");
					// The compatibility box is enabled only for module type 101 with a
					// CompatibilityBit sub-element; otherwise it is disabled but its checked state
					// is left unchanged.
					if (kf.SubElements.Contains("CompatibilityBit")
						&& connector.ModuleType == ModuleTypeEtherNetIPScanner)
					{
						_chkCompatibilityMode.Enabled = true;
						_chkCompatibilityMode.Checked = kf["CompatibilityBit"].Value.ToLowerInvariant().Equals("true");
					}
					else
						_chkCompatibilityMode.Enabled = false;
					// Called directly because CheckedChanged does not fire when the stored value
					// equals the current one, so the visibility would otherwise not be refreshed.
					UpdateKeyingControls();
				}

                // The default-values button is both enabled and visible only for generic devices.
                _btnLoadDefaultIdValues.Enabled = Editor.Device.IsGenericDevice;
                _btnLoadDefaultIdValues.Visible = Editor.Device.IsGenericDevice;

                // For a generic device the text box turns read-only when GetAccessRight(false)
                // returns Read, but only if the check box is checked; otherwise ReadOnly is left
                // as it is. For other devices it is enabled but always read-only. A null or empty
                // value keeps the old text, and a missing parameter clears and disables both
                // controls.
                if (connector.HostParameterSet.Contains(ParamVendorCode))
				{
					IParameter ppar = connector.HostParameterSet.GetParameter(ParamVendorCode);
					_ckbVendorCode.Enabled = true;

					if (Editor.Device.IsGenericDevice)
					{
						if (_ckbVendorCode.Checked)
							_tbVendorCode.ReadOnly = (ppar.GetAccessRight(false) == AccessRight.Read);
					}
					else
					{
						_tbVendorCode.Enabled = true;
						_tbVendorCode.ReadOnly = true;
					}

					// Setting Text raises _tbKeying_TextChanged, but validation and change marking
					// are skipped while _bReloadActive is set.
					string s = ppar.Value;
					if (s != null && s != string.Empty)
						_tbVendorCode.Text = s;
				}
				else
				{
					_ckbVendorCode.Checked = false;
					_ckbVendorCode.Enabled = false;
					_tbVendorCode.Text = "";
					_tbVendorCode.Enabled = false;
				}

				// Same handling as the vendor code, for the product code.
				if (connector.HostParameterSet.Contains(ParamProductCode))
				{
					IParameter ppar = connector.HostParameterSet.GetParameter(ParamProductCode);
					_ckbProductCode.Enabled = true;

					if (Editor.Device.IsGenericDevice)
					{
						if (_ckbProductCode.Checked)
							_tbProductCode.ReadOnly = (ppar.GetAccessRight(false) == AccessRight.Read);
					}
					else
					{
						_tbProductCode.Enabled = true;
						_tbProductCode.ReadOnly = true;
					}

					string s = ppar.Value;
					if (s != null && s != string.Empty)
						_tbProductCode.Text = s;
				}
				else
				{
					_ckbProductCode.Checked = false;
					_ckbProductCode.Enabled = false;
					_tbProductCode.Text = "";
					_tbProductCode.Enabled = false;
				}

				// Same handling as the vendor code, for the device type.
				if (connector.HostParameterSet.Contains(ParamDeviceType))
				{
					IParameter ppar = connector.HostParameterSet.GetParameter(ParamDeviceType);
					_ckbDeviceType.Enabled = true;

					if (Editor.Device.IsGenericDevice)
					{
						if (_ckbDeviceType.Checked)
							_tbDeviceType.ReadOnly = (ppar.GetAccessRight(false) == AccessRight.Read);
					}
					else
					{
						_tbDeviceType.Enabled = true;
						_tbDeviceType.ReadOnly = true;
					}

					string s = ppar.Value;
					if (s != null && s != string.Empty)
						_tbDeviceType.Text = s;
				}
				else
				{
					_ckbDeviceType.Checked = false;
					_ckbDeviceType.Enabled = false;
					_tbDeviceType.Text = "";
					_tbDeviceType.Enabled = false;
				}

				// Same handling as the vendor code, for the major revision.
				if (connector.HostParameterSet.Contains(ParamMajorRevision))
				{
					IParameter ppar = connector.HostParameterSet.GetParameter(ParamMajorRevision);
					_ckbMajorRev.Enabled = true;

					if (Editor.Device.IsGenericDevice)
					{
						if (_ckbMajorRev.Checked)
							_tbMajorRevision.ReadOnly = (ppar.GetAccessRight(false) == AccessRight.Read);
					}
					else
					{
						_tbMajorRevision.Enabled = true;
						_tbMajorRevision.ReadOnly = true;
					}

					string s = ppar.Value;
					if (s != null && s != string.Empty)
						_tbMajorRevision.Text = s;
				}
				else
				{
					_ckbMajorRev.Checked = false;
					_ckbMajorRev.Enabled = false;
					_tbMajorRevision.Text = "";
					_tbMajorRevision.Enabled = false;
				}

				// Same handling as the vendor code, for the minor revision.
				if (connector.HostParameterSet.Contains(ParamMinorRevision))
				{
					IParameter ppar = connector.HostParameterSet.GetParameter(ParamMinorRevision);
					_ckbMinorRev.Enabled = true;

					if (Editor.Device.IsGenericDevice)
					{
						if (_ckbMinorRev.Checked)
							_tbMinorRevision.ReadOnly = (ppar.GetAccessRight(false) == AccessRight.Read);
					}
					else
					{
						_tbMinorRevision.Enabled = true;
						_tbMinorRevision.ReadOnly = true;
					}

					string s = ppar.Value;
					if (s != null && s != string.Empty)
						_tbMinorRevision.Text = s;
				}
				else
				{
					_ckbMinorRev.Checked = false;
					_ckbMinorRev.Enabled = false;
					_tbMinorRevision.Text = "";
					_tbMinorRevision.Enabled = false;
				}
			}

			// Cleared only after every control is filled, so events raised during loading never
			// mark the page as changed.
			_bReloadActive = false;
		}

		public void Save(bool bCommit)
		{
			// A Save(false) or a save with no edits writes nothing; the flag is cleared before
			// writing.
			if (bCommit == true && _bChanged == true)
			{
				_bChanged = false;
				IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
				if (connector == null)
					return;

				if (_addressctrl != null)
					_addressctrl.SaveParameter(connector);
				if (_bootpctrl != null)
					_bootpctrl.SaveParameter(connector);

				// Flags are written as "TRUE" or "FALSE", which Reload reads back through its
				// case-insensitive compare. CompatibilityBit is written whenever the sub-element
				// exists, whatever the module type.
				if (connector.HostParameterSet.Contains(ParamKeyingFlags))
				{
					IParameter kf = connector.HostParameterSet.GetParameter(ParamKeyingFlags);
					if (kf.SubElements.Contains("CheckDeviceType"))
						kf["CheckDeviceType"].Value = _ckbDeviceType.Checked ? "TRUE" : "FALSE";
					if (kf.SubElements.Contains("CheckVendorCode"))
						kf["CheckVendorCode"].Value = _ckbVendorCode.Checked ? "TRUE" : "FALSE";
					if (kf.SubElements.Contains("CheckProductCode"))
						kf["CheckProductCode"].Value = _ckbProductCode.Checked ? "TRUE" : "FALSE";
					if (kf.SubElements.Contains("CheckMajorRevision"))
						kf["CheckMajorRevision"].Value = _ckbMajorRev.Checked ? "TRUE" : "FALSE";
					if (kf.SubElements.Contains("CheckMinorRevision"))
						kf["CheckMinorRevision"].Value = _ckbMinorRev.Checked ? "TRUE" : "FALSE";
					if (kf.SubElements.Contains("CompatibilityBit"))
						kf["CompatibilityBit"].Value = _chkCompatibilityMode.Checked ? "TRUE" : "FALSE";
				}

				// The identity values are stored as the raw text box text; the error marks from
				// _tb_TextChanged do not stop them from being written.
				if (connector.HostParameterSet.Contains(ParamVendorCode))
					connector.HostParameterSet.GetParameter(ParamVendorCode).Value = _tbVendorCode.Text;
				if (connector.HostParameterSet.Contains(ParamVendorCode))
					connector.HostParameterSet.GetParameter(ParamVendorCode).Value = _tbVendorCode.Text;
				if (connector.HostParameterSet.Contains(ParamProductCode))
					connector.HostParameterSet.GetParameter(ParamProductCode).Value = _tbProductCode.Text;
				if (connector.HostParameterSet.Contains(ParamDeviceType))
					connector.HostParameterSet.GetParameter(ParamDeviceType).Value = _tbDeviceType.Text;
				if (connector.HostParameterSet.Contains(ParamMajorRevision))
					connector.HostParameterSet.GetParameter(ParamMajorRevision).Value = _tbMajorRevision.Text;
				if (connector.HostParameterSet.Contains(ParamMinorRevision))
					connector.HostParameterSet.GetParameter(ParamMinorRevision).Value = _tbMinorRevision.Text;
			}
		}

		/// <summary>
		/// Returns true only for PositionNetworkAddress and selects nothing on the page itself.
		/// </summary>
		public bool TrySelect(long nPosition)
		{
			bool bSelected = false;
			if (nPosition == PositionNetworkAddress)
				bSelected = true;
			return bSelected;
		}

		/// <summary>
		/// Only marks a reload; the work happens in the IsHidden setter once the page is visible.
		/// </summary>
		void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			_bReload = true;
		}

		/// <summary>
		/// The text must parse as a uint and be non-zero. For example "12" clears the error, while
		/// "0", "" and "4294967296" (past uint.MaxValue) all set ValueOutsideLimits. The edit is
		/// marked as a change even when the value is invalid.
		/// </summary>
		private void _tb_TextChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				if (sender is TextBox)
				{
					TextBox tb = sender as TextBox;
					uint test;
					if (!uint.TryParse(tb.Text, out test))
						errorProvider1.SetError(tb, Strings.ValueOutsideLimits);
					else if (test == 0)
						errorProvider1.SetError(tb, Strings.ValueOutsideLimits);
					else
						errorProvider1.SetError(tb, null);
				}
				SetProjectChange();
			}
		}

		private void _tbVendorName_TextChanged(object sender, EventArgs e)
		{
			SetProjectChange();
		}

		/// <summary>
		/// Each assignment raises TextChanged, so for a generic device the default values are
		/// checked by _tb_TextChanged; SetProjectChange then makes sure the change is marked even
		/// when no text actually changed.
		/// </summary>
		private void _btnLoadDefaultIdValues_Click(object sender, EventArgs e)
		{
			IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
			if (connector == null)
				return;

			if (connector.HostParameterSet.Contains(ParamVendorCode))
				_tbVendorCode.Text = connector.HostParameterSet.GetParameter(ParamVendorCode).DefaultValue;
			if (connector.HostParameterSet.Contains(ParamProductCode))
				_tbProductCode.Text = connector.HostParameterSet.GetParameter(ParamProductCode).DefaultValue;
			if (connector.HostParameterSet.Contains(ParamDeviceType))
				_tbDeviceType.Text = connector.HostParameterSet.GetParameter(ParamDeviceType).DefaultValue;
			if (connector.HostParameterSet.Contains(ParamMajorRevision))
				_tbMajorRevision.Text = connector.HostParameterSet.GetParameter(ParamMajorRevision).DefaultValue;
			if (connector.HostParameterSet.Contains(ParamMinorRevision))
				_tbMinorRevision.Text = connector.HostParameterSet.GetParameter(ParamMinorRevision).DefaultValue;

			SetProjectChange();
		}

		/// <summary>
		/// For generic devices the text box is enabled only while its check box is checked; for
		/// other devices it keeps the enabled, read-only state that Reload set.
		/// </summary>
		private void _ckbDeviceType_CheckedChanged(object sender, EventArgs e)
		{
			if (Editor.Device.IsGenericDevice)
				_tbDeviceType.Enabled = _ckbDeviceType.Checked;
			SetProjectChange();
		}

		private void _ckbVendorCode_CheckedChanged(object sender, EventArgs e)
		{
			if (Editor.Device.IsGenericDevice)
				_tbVendorCode.Enabled = _ckbVendorCode.Checked;
			SetProjectChange();
		}

		private void _ckbProductCode_CheckedChanged(object sender, EventArgs e)
		{
			if (Editor.Device.IsGenericDevice)
				_tbProductCode.Enabled = _ckbProductCode.Checked;
			SetProjectChange();
		}

		private void _ckbMajorRev_CheckedChanged(object sender, EventArgs e)
		{
			if (Editor.Device.IsGenericDevice)
				_tbMajorRevision.Enabled = _ckbMajorRev.Checked;
			SetProjectChange();
		}

		private void _ckbMinorRev_CheckedChanged(object sender, EventArgs e)
		{
			if (Editor.Device.IsGenericDevice)
				_tbMinorRevision.Enabled = _ckbMinorRev.Checked;
			SetProjectChange();
		}

		/// <summary>
		/// Edits count only for generic devices; for other devices the text boxes are read-only and
		/// text changes are neither checked nor marked.
		/// </summary>
		private void _tbKeying_TextChanged(object sender, EventArgs e)
		{
			if (Editor.Device.IsGenericDevice)
			{
				_tb_TextChanged(sender, e);
				SetProjectChange();
			}
		}

		/// <summary>
		/// Blocks every typed key except digits and control keys such as backspace; pasted text
		/// gets past this, and _tb_TextChanged catches it.
		/// </summary>
		private void _Decimal_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (!(Char.IsDigit(e.KeyChar) || Char.IsControl(e.KeyChar)))
				e.Handled = true;
		}

		/// <summary>
		/// Compatibility mode hides all five keying check boxes but leaves their text boxes as they
		/// are.
		/// </summary>
		private void UpdateKeyingControls()
		{
			_ckbVendorCode.Visible = !_chkCompatibilityMode.Checked;
			_ckbDeviceType.Visible = !_chkCompatibilityMode.Checked;
			_ckbProductCode.Visible = !_chkCompatibilityMode.Checked;
			_ckbMajorRev.Visible = !_chkCompatibilityMode.Checked;
			_ckbMinorRev.Visible = !_chkCompatibilityMode.Checked;
		}

		/// <summary>
		/// A user toggle checks vendor, device type, product and major revision and sets minor
		/// revision to match the mode. For example, turning the mode on checks all five and hides
		/// them, and turning it off unchecks only minor revision. During a reload only the
		/// visibility is updated.
		/// </summary>
		private void _chkCompatibilityMode_CheckedChanged(object sender, EventArgs e)
		{
			UpdateKeyingControls();
			if (!_bReloadActive)
			{
				_ckbVendorCode.Checked = true;
				_ckbDeviceType.Checked = true;
				_ckbProductCode.Checked = true;
				_ckbMajorRev.Checked = true;
				_ckbMinorRev.Checked = _chkCompatibilityMode.Checked;
				SetProjectChange();
			}
		}

		#endregion

		#region IVisibleEditor Members

		/// <summary>
		/// Starts hidden; a reload marked while the page was hidden runs once when the page is
		/// shown, and hiding it has no other effect.
		/// </summary>
		private bool hidden = true;
		public bool IsHidden
		{
			get { return hidden; }
			set
			{
				hidden = value;
				if (hidden == false)
				{
					if (_bReload == true)
					{
						Reload();
						_bReload = false;
					}
				}
			}
		}

		#endregion

		#region IEditorPageAppearance2 Members

		public IList<Control> OnlineModeExcludeList
		{
			// A new empty list on each get, so no control is excluded in online mode.
			get { return new List<Control>(); }
		}

		#endregion

		#region IEditorPageAppearance Members

		public bool IsOnline { get; set; }

		public bool HasOnlineMode
		{
			get { return false; }
		}

		#endregion
		#region IEditorPageAppearance3 Member

		public string PageIdentifier
		{
			// Yields "TargetEditorPage".
			get { return typeof(TargetEditorPage).Name; }
		}

		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The five identity text boxes share _tbKeying_TextChanged and _Decimal_KeyPress, each
		/// check box has its own CheckedChanged handler, and layout and text come from the resource
		/// file.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetEditorPage));
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this._pnTarget = new System.Windows.Forms.FlowLayoutPanel();
			this._grpKeying = new ExpandableGroupBox();
			this._panKeying = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._ckbMajorRev = new System.Windows.Forms.CheckBox();
			this._ckbMinorRev = new System.Windows.Forms.CheckBox();
			this._chkCompatibilityMode = new System.Windows.Forms.CheckBox();
			this._ckbProductCode = new System.Windows.Forms.CheckBox();
			this._tbVendorCode = new System.Windows.Forms.TextBox();
			this._tbDeviceType = new System.Windows.Forms.TextBox();
			this._ckbDeviceType = new System.Windows.Forms.CheckBox();
			this._ckbVendorCode = new System.Windows.Forms.CheckBox();
			this._tbProductCode = new System.Windows.Forms.TextBox();
			this._tbMinorRevision = new System.Windows.Forms.TextBox();
			this._tbMajorRevision = new System.Windows.Forms.TextBox();
			this._btnLoadDefaultIdValues = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this._pnTarget.SuspendLayout();
			this._grpKeying.SuspendLayout();
			this._panKeying.SuspendLayout();
			this.SuspendLayout();
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// _pnTarget
			// 
			resources.ApplyResources(this._pnTarget, "_pnTarget");
			this._pnTarget.Controls.Add(this._grpKeying);
			this._pnTarget.Name = "_pnTarget";
			// 
			// _grpKeying
			// 
			resources.ApplyResources(this._grpKeying, "_grpKeying");
			this._grpKeying.BackColor = System.Drawing.Color.Transparent;
			this._grpKeying.Controls.Add(this._panKeying);
			this._grpKeying.Controls.Add(this._btnLoadDefaultIdValues);
			this._grpKeying.ExpandedHeight = 241;
			this._grpKeying.HeaderTooltip = null;
			this._grpKeying.Name = "_grpKeying";
			// 
			// _panKeying
			// 
			this._panKeying.Controls.Add(this.label5);
			this._panKeying.Controls.Add(this.label4);
			this._panKeying.Controls.Add(this.label3);
			this._panKeying.Controls.Add(this.label2);
			this._panKeying.Controls.Add(this.label1);
			this._panKeying.Controls.Add(this._ckbMajorRev);
			this._panKeying.Controls.Add(this._ckbMinorRev);
			this._panKeying.Controls.Add(this._chkCompatibilityMode);
			this._panKeying.Controls.Add(this._ckbProductCode);
			this._panKeying.Controls.Add(this._tbVendorCode);
			this._panKeying.Controls.Add(this._tbDeviceType);
			this._panKeying.Controls.Add(this._ckbDeviceType);
			this._panKeying.Controls.Add(this._ckbVendorCode);
			this._panKeying.Controls.Add(this._tbProductCode);
			this._panKeying.Controls.Add(this._tbMinorRevision);
			this._panKeying.Controls.Add(this._tbMajorRevision);
			resources.ApplyResources(this._panKeying, "_panKeying");
			this._panKeying.Name = "_panKeying";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _ckbMajorRev
			// 
			resources.ApplyResources(this._ckbMajorRev, "_ckbMajorRev");
			this._ckbMajorRev.Name = "_ckbMajorRev";
			this._ckbMajorRev.UseVisualStyleBackColor = true;
			this._ckbMajorRev.CheckedChanged += new System.EventHandler(this._ckbMajorRev_CheckedChanged);
			// 
			// _ckbMinorRev
			// 
			resources.ApplyResources(this._ckbMinorRev, "_ckbMinorRev");
			this._ckbMinorRev.Name = "_ckbMinorRev";
			this._ckbMinorRev.UseVisualStyleBackColor = true;
			this._ckbMinorRev.CheckedChanged += new System.EventHandler(this._ckbMinorRev_CheckedChanged);
			// 
			// _chkCompatibilityMode
			// 
			resources.ApplyResources(this._chkCompatibilityMode, "_chkCompatibilityMode");
			this._chkCompatibilityMode.Name = "_chkCompatibilityMode";
			this.toolTip1.SetToolTip(this._chkCompatibilityMode, resources.GetString("_chkCompatibilityMode.ToolTip"));
			this._chkCompatibilityMode.UseVisualStyleBackColor = true;
			this._chkCompatibilityMode.CheckedChanged += new System.EventHandler(this._chkCompatibilityMode_CheckedChanged);
			// 
			// _ckbProductCode
			// 
			resources.ApplyResources(this._ckbProductCode, "_ckbProductCode");
			this._ckbProductCode.Name = "_ckbProductCode";
			this._ckbProductCode.UseVisualStyleBackColor = true;
			this._ckbProductCode.CheckedChanged += new System.EventHandler(this._ckbProductCode_CheckedChanged);
			// 
			// _tbVendorCode
			// 
			resources.ApplyResources(this._tbVendorCode, "_tbVendorCode");
			this._tbVendorCode.Name = "_tbVendorCode";
			this._tbVendorCode.TextChanged += new System.EventHandler(this._tbKeying_TextChanged);
			this._tbVendorCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
			// 
			// _tbDeviceType
			// 
			resources.ApplyResources(this._tbDeviceType, "_tbDeviceType");
			this._tbDeviceType.Name = "_tbDeviceType";
			this._tbDeviceType.TextChanged += new System.EventHandler(this._tbKeying_TextChanged);
			this._tbDeviceType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
			// 
			// _ckbDeviceType
			// 
			resources.ApplyResources(this._ckbDeviceType, "_ckbDeviceType");
			this._ckbDeviceType.Name = "_ckbDeviceType";
			this._ckbDeviceType.UseVisualStyleBackColor = true;
			this._ckbDeviceType.CheckedChanged += new System.EventHandler(this._ckbDeviceType_CheckedChanged);
			// 
			// _ckbVendorCode
			// 
			resources.ApplyResources(this._ckbVendorCode, "_ckbVendorCode");
			this._ckbVendorCode.Name = "_ckbVendorCode";
			this._ckbVendorCode.UseVisualStyleBackColor = true;
			this._ckbVendorCode.CheckedChanged += new System.EventHandler(this._ckbVendorCode_CheckedChanged);
			// 
			// _tbProductCode
			// 
			resources.ApplyResources(this._tbProductCode, "_tbProductCode");
			this._tbProductCode.Name = "_tbProductCode";
			this._tbProductCode.TextChanged += new System.EventHandler(this._tbKeying_TextChanged);
			this._tbProductCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
			// 
			// _tbMinorRevision
			// 
			resources.ApplyResources(this._tbMinorRevision, "_tbMinorRevision");
			this._tbMinorRevision.Name = "_tbMinorRevision";
			this._tbMinorRevision.TextChanged += new System.EventHandler(this._tbKeying_TextChanged);
			this._tbMinorRevision.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
			// 
			// _tbMajorRevision
			// 
			resources.ApplyResources(this._tbMajorRevision, "_tbMajorRevision");
			this._tbMajorRevision.Name = "_tbMajorRevision";
			this._tbMajorRevision.TextChanged += new System.EventHandler(this._tbKeying_TextChanged);
			this._tbMajorRevision.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
			// 
			// _btnLoadDefaultIdValues
			// 
			resources.ApplyResources(this._btnLoadDefaultIdValues, "_btnLoadDefaultIdValues");
			this._btnLoadDefaultIdValues.Name = "_btnLoadDefaultIdValues";
			this._btnLoadDefaultIdValues.UseVisualStyleBackColor = true;
			this._btnLoadDefaultIdValues.Click += new System.EventHandler(this._btnLoadDefaultIdValues_Click);
			// 
			// TargetEditorPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._pnTarget);
			this.Name = "TargetEditorPage";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this._pnTarget.ResumeLayout(false);
			this._pnTarget.PerformLayout();
			this._grpKeying.ResumeLayout(false);
			this._panKeying.ResumeLayout(false);
			this._panKeying.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
    }
}
