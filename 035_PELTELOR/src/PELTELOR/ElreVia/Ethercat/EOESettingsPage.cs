/*
 * Edits the Ethernet-over-EtherCAT settings of one slave connector: an enabled flag, a virtual
 * MAC, IP-port versus switch-port mode, IPv4 address, subnet mask, gateway, DNS server and DNS
 * name. Reload copies the connector's host parameters into the controls while _bReloadActive is
 * set, so that the change events those assignments raise are not counted as edits. User edits
 * reach SetProjectChange, which sets _bChanged. Save(bCommit) writes the controls back only when
 * committing after a change, and adds any missing parameter to an "EoE" section first.
 * OnOffControls derives the enable states and fills a default MAC built from _iSlaveAddress;
 * Reload and every checkbox or radio-button change call it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Each attribute names one help topic for this page.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_eoe_settings.htm")]
	[AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/Ethernet_over_EtherCAT.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/core_deviceeditorethercat_editor_home.htm")]
	[AssociatedOnlineHelpTopic("core.DeviceEditorEtherCat.Editor.chm::/Ethernet_over_EtherCAT.htm")]
	public class EOESettingsPage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance
	{
		#region Public Member

		/// <summary>
		/// Controls start at the designer defaults: switch port selected and all four addresses at
		/// 0.0.0.0. Reload replaces these with stored values.
		/// </summary>
		public EOESettingsPage()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Together with ConnectorId this locates the connector that Reload, Save and
		/// SetProjectChange work on, so both must be set before any of them runs.
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get;
			set;
		}
		public int ConnectorId
		{
			get;
			set;
		}

		/// <summary>
		/// Optional. When it is null, OnOffControls treats the device as not requiring an EoE IP
		/// address.
		/// </summary>
		internal EthercatSlaveConnectorEditor Editor
		{
			get;
			set;
		}
		/// <summary>
		/// Loads the connector's EoE parameters into the controls. A missing parameter or an empty
		/// value leaves the current control content unchanged.
		/// </summary>
		public void Reload()
		{
			try
			{
				// Assigning control values below raises change events. This flag makes
				// SetProjectChange ignore them, and the finally block clears it even after an
				// exception.
				_bReloadActive = true;


				// The false flag is used here for reading, whereas Save and SetProjectChange pass
				// true.
				IConnector _connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);

				IMetaObject mo = ((IObject)ConnectorEditorFrame.GetAssociatedDeviceObject(false)).MetaObject;

				IParameter prm;

				// A value that fails to parse yields 0. If the parameter is absent, the address
				// from an earlier Reload is kept.
				if (_connector.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
				{
					string strAddr = ((IDataElement) _connector.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR)).Value;

					if (!string.IsNullOrEmpty(strAddr))
					{
						Int32.TryParse(strAddr, out _iSlaveAddress);
					}
				}
				// Zero falls back to an address computed from the object's guid and project
				// handle. OnOffControls builds the default MAC from this address.
				if ((_iSlaveAddress == 0) && (mo != null))
				{
					int iSlaveId;
					ETCHelper.CalculateAutoAddress(mo.ObjectGuid, mo.ProjectHandle, out iSlaveId);
					_iSlaveAddress = iSlaveId;
				}

				prm = null;

				// Setting Checked raises CheckedChanged, which runs DoControls. SetProjectChange
				// returns early during reload.
				if (_connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_ENABLED))
				{
					prm = _connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_ENABLED);
					if (!String.IsNullOrEmpty(prm.Value))
					{
						Boolean bTmp;
						Boolean.TryParse(prm.Value, out bTmp);
						_ckbVirtualPort.Checked = bTmp;
					}
				}

				// The MAC and IP fields are only read when EoE is enabled. Otherwise OnOffControls
				// shows an all-zero MAC.
				if (_ckbVirtualPort.Checked)
				{
					MacAddress oMacId = new MacAddress();

					if (_connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_VIRTUALMACID))
					{
						prm = _connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_VIRTUALMACID);
						if (!String.IsNullOrEmpty(prm.Value))
						{
							// The stored value is converted to exactly six bytes for the MAC.
							Byte[] Temp = PrmDataUtil.ConvertStringToArray(prm.Value, 6);
							oMacId.SetMacAddress(Temp);
						}
					}
                    // When nothing is stored, this shows a default-constructed MAC. OnOffControls
                    // may then replace it with the address-based default.
                    _tbVirtualMACId.Text = oMacId.GetDashedMacAddress();

					// Checking _rbIPPort unchecks _rbSwitchPort, because WinForms radio buttons in
					// the same container exclude each other.
					if (_connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_IPPORTENABLED))
					{
						prm = _connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_IPPORTENABLED);

						if (!String.IsNullOrEmpty(prm.Value))
						{
							Boolean bChecked;
							Boolean.TryParse(prm.Value, out bChecked);
							_rbIPPort.Checked = bChecked;
						}
					}

					// Each of the four addresses is converted to four bytes before it is handed to
					// its IPAddressControl.
					if (_connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_IPADDRESS))
					{
						prm = _connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_IPADDRESS);
						Byte[] iIpAddr;

						if (!String.IsNullOrEmpty(prm.Value))
						{
							iIpAddr = PrmDataUtil.ConvertStringToArray(prm.Value, 4);
							_IpAddress.SetAddressBytes(iIpAddr);
						}
					}

					if (_connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_SUBNETMASK))
					{
						prm = _connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_SUBNETMASK);
						Byte[] iTempValue;

						if (!String.IsNullOrEmpty(prm.Value))
						{
							iTempValue = PrmDataUtil.ConvertStringToArray(prm.Value, 4);
							_SubnetMask.SetAddressBytes(iTempValue);
						}
					}

					if (_connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_DEFAULTGATEWAY))
					{
						prm = _connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_DEFAULTGATEWAY);
						Byte[] iGW;

						if (!String.IsNullOrEmpty(prm.Value))
						{
							iGW = PrmDataUtil.ConvertStringToArray(prm.Value, 4);
							_DefaultGateway.SetAddressBytes(iGW);
						}
					}

					if (_connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_DNSSERVER))
					{
						prm = _connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_DNSSERVER);
						Byte[] iDNSAddr;

						if (!String.IsNullOrEmpty(prm.Value))
						{
							iDNSAddr = PrmDataUtil.ConvertStringToArray(prm.Value, 4);
							_DNSServer.SetAddressBytes(iDNSAddr);
						}
					}
				}

				// The DNS name is read whether or not EoE is enabled. Quotes are stripped because
				// Save stores the text wrapped in single quotes, so 'Drive1' is shown as Drive1.
				if (_connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_DNSNAME))
				{
					prm = _connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_DNSNAME);
					if (!String.IsNullOrEmpty(prm.Value))
					{
						_tbDNSName.Text = prm.Value.Replace("'", "");
					}
				}

				// When no name is stored, the object name is used, cut to 31 characters to match
				// the STRING(31) type that Save declares. A 40-character name keeps its first 31
				// characters.
				if (string.IsNullOrEmpty(_tbDNSName.Text) && mo != null)
				{
					string strName = mo.Name;
					if (strName.Length > 31)
						strName = strName.Substring(0, 31);
					_tbDNSName.Text = strName;
				}

				// This runs last so that enable states and the default MAC reflect the loaded
				// values.
				OnOffControls();
			}
			catch (Exception exc)
			{
				// Failures are only traced, so the controls may be left partly filled.
				Trace.TraceError(exc.Message);
			}
			finally
			{
				_bReloadActive = false;
			}
		}
		/// <summary>
		/// Writes the controls into the connector's host parameter set.
		/// </summary>
		public void Save(bool bCommit)
		{
			IConnector _connector = null;

			// Nothing is written unless a commit is requested and an edit occurred. _bChanged is
			// cleared in both cases, so a call without commit discards the pending change flag.
			if (bCommit && _bChanged)
			{
				_connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
			}
			_bChanged = false;

			if (_connector == null)
				return;


			IParameter prm;
			IParameterSet2 ParameterSet = null;
			IStringTable StringTab = null;

			try
			{
				// If the cast fails, the error is traced, ParameterSet stays null and the check
				// below ends the method.
				ParameterSet = (IParameterSet2)_connector.HostParameterSet;
				StringTab = ParameterSet.StringTable;
			}
			catch (Exception err)
			{
				Trace.TraceError(err.Message);
			}

			// New parameters created below are placed in this section.
			IParameterSection2 TemporarySection =  SectionHelper.GetOrCreateSection(ParameterSet, null, "EoE");

			if (ParameterSet == null)
				return;

			// Each parameter follows the same pattern: fetch it, add it with readWrite access and
			// the given type if it is missing, then set its value. The bool is stored as
			// Boolean.ToString text, which Reload reads back with Boolean.TryParse.
			prm = ParameterSet.GetParameter(ETCConstants.ETC_EOE_ENABLED);
			if (prm == null)
			{
				IStringRef strInfo = StringTab.CreateStringRef("", "", "EOE is enabled ");
				IStringRef strIdent = StringTab.CreateStringRef("", "", "EoEEnabled");
				prm = ParameterSet.AddParameter(
																		ETCConstants.ETC_EOE_ENABLED,
																		strIdent,
																		strInfo,
																		AccessRight.readWrite,
																		AccessRight.readWrite,
																		ChannelType.Standard,
																		"std:BOOL",
																		TemporarySection);
			}
			((IDataElement) prm).Value = _ckbVirtualPort.Checked.ToString();

			// The MAC is stored as a six-byte array.
			prm = ParameterSet.GetParameter(ETCConstants.ETC_EOE_VIRTUALMACID);
			if (prm == null)
			{
				IStringRef strInfo = StringTab.CreateStringRef("", "", "EOE virtual Mac ID ");
				IStringRef strIdent = StringTab.CreateStringRef("", "", "EoEVirtualMACID");
				prm = ParameterSet.AddParameter(
																		ETCConstants.ETC_EOE_VIRTUALMACID,
																		strIdent,
																		strInfo,
																		AccessRight.readWrite,
																		AccessRight.readWrite,
																		ChannelType.Standard,
																		"std:ARRAY[0..5] OF BYTE",
																		TemporarySection);
			}
			// An invalid MAC text leaves the stored value as it was.
			MacAddress vMacId = new MacAddress(_tbVirtualMACId.Text);
			if (vMacId.IsValid)
			{
				(prm as IDataElement).Value = PrmDataUtil.ConvertArrayToString(vMacId.GetMacAddressArray);
			}

			// Only the IP-port flag is stored. A false value means switch port.
			prm = ParameterSet.GetParameter(ETCConstants.ETC_EOE_IPPORTENABLED);
			if (prm == null)
			{
				IStringRef strInfo = StringTab.CreateStringRef("", "", "EOE IP Port is enabled ");
				IStringRef strIdent = StringTab.CreateStringRef("", "", "EoEIPPortEnabled");
				prm = ParameterSet.AddParameter(
																		ETCConstants.ETC_EOE_IPPORTENABLED,
																		strIdent,
																		strInfo,
																		AccessRight.readWrite,
																		AccessRight.readWrite,
																		ChannelType.Standard,
																		"std:BOOL",
																		TemporarySection);
			}
			((IDataElement) prm).Value = _rbIPPort.Checked.ToString();

			// The addresses are written whether or not the IP group is enabled. They use the same
			// PrmDataUtil helpers that Reload uses to read them back.
			prm = ParameterSet.GetParameter(ETCConstants.ETC_EOE_IPADDRESS);
			if (prm == null)
			{
				IStringRef strInfo = StringTab.CreateStringRef("", "", "EOE IP address ");
				IStringRef strIdent = StringTab.CreateStringRef("", "", "EoEIPAddress");
				prm = ParameterSet.AddParameter(
																		ETCConstants.ETC_EOE_IPADDRESS,
																		strIdent,
																		strInfo,
																		AccessRight.readWrite,
																		AccessRight.readWrite,
																		ChannelType.Standard,
																		"std:ARRAY[0..3] OF BYTE",
																		TemporarySection);
			}
			(prm as IDataElement).Value = PrmDataUtil.ConvertArrayToString(_IpAddress.GetAddressBytes());

			prm = ParameterSet.GetParameter(ETCConstants.ETC_EOE_SUBNETMASK);
			if (prm == null)
			{
				IStringRef strInfo = StringTab.CreateStringRef("", "", "EOE Subnet mask ");
				IStringRef strIdent = StringTab.CreateStringRef("", "", "EoESubnetMask");
				prm = ParameterSet.AddParameter(
																		ETCConstants.ETC_EOE_SUBNETMASK,
																		strIdent,
																		strInfo,
																		AccessRight.readWrite,
																		AccessRight.readWrite,
																		ChannelType.Standard,
																		"std:ARRAY[0..3] OF BYTE",
																		TemporarySection);
			}
			(prm as IDataElement).Value = PrmDataUtil.ConvertArrayToString(_SubnetMask.GetAddressBytes());

			prm = ParameterSet.GetParameter(ETCConstants.ETC_EOE_DEFAULTGATEWAY);
			if (prm == null)
			{
				IStringRef strInfo = StringTab.CreateStringRef("", "", "EOE default gateway ");
				IStringRef strIdent = StringTab.CreateStringRef("", "", "EoEDefaultGateway");
				prm = ParameterSet.AddParameter(
																		ETCConstants.ETC_EOE_DEFAULTGATEWAY,
																		strIdent,
																		strInfo,
																		AccessRight.readWrite,
																		AccessRight.readWrite,
																		ChannelType.Standard,
																		"std:ARRAY[0..3] OF BYTE",
																		TemporarySection);
			}
			(prm as IDataElement).Value = PrmDataUtil.ConvertArrayToString(_DefaultGateway.GetAddressBytes());

			prm = ParameterSet.GetParameter(ETCConstants.ETC_EOE_DNSSERVER);
			if (prm == null)
			{
				IStringRef strInfo = StringTab.CreateStringRef("", "", "EOE DNS server ");
				IStringRef strIdent = StringTab.CreateStringRef("", "", "EoEDNSServer");
				prm = ParameterSet.AddParameter(
																		ETCConstants.ETC_EOE_DNSSERVER,
																		strIdent,
																		strInfo,
																		AccessRight.readWrite,
																		AccessRight.readWrite,
																		ChannelType.Standard,
																		"std:ARRAY[0..3] OF BYTE",
																		TemporarySection);
			}
			(prm as IDataElement).Value = PrmDataUtil.ConvertArrayToString(_DNSServer.GetAddressBytes());

			// The quotes added here are the ones Reload strips off.
			prm = ParameterSet.GetParameter(ETCConstants.ETC_EOE_DNSNAME);
			if (prm == null)
			{
				IStringRef strInfo = StringTab.CreateStringRef("", "", "EOE DNS name ");
				IStringRef strIdent = StringTab.CreateStringRef("", "", "EoEDNSName");
				prm = ParameterSet.AddParameter(
																		ETCConstants.ETC_EOE_DNSNAME,
																		strIdent,
																		strInfo,
																		AccessRight.readWrite,
																		AccessRight.readWrite,
																		ChannelType.Standard,
																		"std:STRING(31)",
																		TemporarySection);
			}
			(prm as IDataElement).Value = "'" + _tbDNSName.Text + "'";
		}

		#region IEditorPage Member

		/// <summary>
		/// The page hosts itself as the editor control.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}
		public Icon Icon
		{
			get { return null; }
		}
		public string PageName
		{
			get { return Strings.EtherCATEoEPageName; }
		}
		/// <summary>
		/// A fixed identifier for this page, independent of the localized PageName.
		/// </summary>
		public string PageIdentifier
		{
			get{ return "EthercatEoEEditorPage"; }
		}
		#endregion

		#endregion
		#region Private Member

		/// <summary>
		/// Shared CheckedChanged handler for the EoE checkbox and both radio buttons. Switching
		/// between the radio buttons raises it on both, so it runs twice.
		/// </summary>
		private void DoControls(object sender, System.EventArgs e)
		{
			OnOffControls();
			SetProjectChange();
		}
		/// <summary>
		/// An invalid MAC shows an error and is not counted as a change. A valid one is rewritten
		/// in dashed form, and reassigning Text can re-enter this handler.
		/// </summary>
		private void _tbVirtualMACId_TextChanged(object sender, EventArgs e)
		{
			MacAddress oMacId = new MacAddress(_tbVirtualMACId.Text);
			if (!oMacId.IsValid)
			{
				errorProvider1.SetError(_tbVirtualMACId, Strings.Wrong_MACAddress );
			}
			else
			{
				errorProvider1.SetError(_tbVirtualMACId, null);
				//set in display format
				_tbVirtualMACId.Text = oMacId.GetDashedMacAddress();

				// Project Change nur, wenn sich etwas geändert hat								
				SetProjectChange();				
			}
		}
		/// <summary>
		/// Each address control's field change only marks the page as changed.
		/// </summary>
		private void _IpAddress_FieldChangedEvent(object sender, FieldChangedEventArgs e)
		{
			// Project Change nur, wenn sich etwas geändert hat								
			SetProjectChange();			
		}
		private void _SubnetMask_FieldChangedEvent(object sender, FieldChangedEventArgs e)
		{
			// Project Change nur, wenn sich etwas geändert hat								
			SetProjectChange();
		}
		private void _DefaultGateway_FieldChangedEvent(object sender, FieldChangedEventArgs e)
		{
			// Project Change nur, wenn sich etwas geändert hat								
			SetProjectChange();
		}
		private void _DNSServer_FieldChangedEvent(object sender, FieldChangedEventArgs e)
		{
			// Project Change nur, wenn sich etwas geändert hat								
			SetProjectChange();
		}
		/// <summary>
		/// Any edit of the DNS name, including the programmatic ones done by Reload, ends up here.
		/// </summary>
		private void _tbDNSName_TextChanged(object sender, EventArgs e)
		{
			// Project Change nur, wenn sich etwas geändert hat								
			SetProjectChange();
		}

		/// <summary>
		/// Marks a user edit. It is ignored while Reload runs; otherwise it fetches the connector
		/// with the same true flag Save uses before writing.
		/// </summary>
		private void SetProjectChange()
		{
			if (true == _bReloadActive)
				return;

			ConnectorEditorFrame.GetConnector(ConnectorId, true);
			_bChanged = true;
		}
		/// <summary>
		/// Derives the enable states from the EoE checkbox and the device's needs, and normalizes
		/// the MAC text.
		/// </summary>
		private void OnOffControls()
		{
			_tbVirtualMACId.Enabled = _ckbVirtualPort.Checked;

			MacAddress oMacId = new MacAddress(_tbVirtualMACId.Text);
			if (_tbVirtualMACId.Enabled)
			{
				// When FirstDWord and SecondDWord are both zero, a default MAC is built: the fixed
				// first four bytes followed by the slave address's low 16 bits, high byte first.
				// Address 1001 (0x03E9) gives 0x03 and 0xE9 as the last two bytes.
				if ((oMacId.FirstDWord == 0) && (oMacId.SecondDWord == 0))
				{
					byte[] macbytes = {0x02,0x01,0x05,0x10,0x00,0x00};
					
					macbytes[4] = (byte) (_iSlaveAddress >> 8);
					macbytes[5] = (byte) (_iSlaveAddress & 0xff); 
					oMacId.SetMacAddress(macbytes);
				}
			}
			else
			{
				// With EoE disabled, the MAC is reset to six zero bytes.
				oMacId.SetMacAddress(new Byte[6]);
			}
			//set in display format
			_tbVirtualMACId.Text = oMacId.GetDashedMacAddress();

			bool bEoEIpNeeded = false;
			// When the device data requires an EoE IP address, IP-port mode is forced and neither
			// radio button can be changed.
			if (Editor != null && Editor.XmlHelper.NeedsEoEIPAddress())
			{
				bEoEIpNeeded = true;
			}

			// nur wenn das EoE Device das Port Mapping  nicht benutzt, kann man 
			_rbIPPort.Enabled = (_ckbVirtualPort.Checked && !bEoEIpNeeded);
			_rbSwitchPort.Enabled = (_ckbVirtualPort.Checked && !bEoEIpNeeded);
			if (bEoEIpNeeded)
			{
				// This can raise CheckedChanged, which re-enters OnOffControls through DoControls.
				_rbIPPort.Checked = true;
			}

			// The IP settings group is usable only when EoE is enabled and IP port is selected.
			if (_ckbVirtualPort.Checked && _rbIPPort.Checked)
			{
				_grpIPSettings.Enabled = true;
			}
			else
			{
				_grpIPSettings.Enabled = false;
			}
		}

		#region Designer

		/// <summary>
		/// True only while Reload runs.
		/// </summary>
		private bool _bReloadActive;
		/// <summary>
		/// Set by SetProjectChange. Save reads it and then clears it.
		/// </summary>
		private bool _bChanged;
		/// <summary>
		/// Taken from the stored physical address or the computed auto address. It supplies the
		/// last two bytes of the default MAC.
		/// </summary>
		int _iSlaveAddress;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EOESettingsPage));
			this._grpSettings = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this._grpIPSettings = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this._lblDNSName = new System.Windows.Forms.Label();
			this._lblDNSServer = new System.Windows.Forms.Label();
			this._lblDefaultGateway = new System.Windows.Forms.Label();
			this._lblSubnetMask = new System.Windows.Forms.Label();
			this._lblIPAddress = new System.Windows.Forms.Label();
			this._tbDNSName = new System.Windows.Forms.TextBox();
			this._DNSServer = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
			this._DefaultGateway = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
			this._SubnetMask = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
			this._IpAddress = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
			this._rbIPPort = new System.Windows.Forms.RadioButton();
			this._rbSwitchPort = new System.Windows.Forms.RadioButton();
			this._tbVirtualMACId = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this._ckbVirtualPort = new System.Windows.Forms.CheckBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this._grpSettings.SuspendLayout();
			this._grpIPSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// _grpSettings
			// 
			this._grpSettings.BackColor = System.Drawing.Color.Transparent;
			this._grpSettings.Controls.Add(this._grpIPSettings);
			this._grpSettings.Controls.Add(this._rbIPPort);
			this._grpSettings.Controls.Add(this._rbSwitchPort);
			this._grpSettings.Controls.Add(this._tbVirtualMACId);
			this._grpSettings.Controls.Add(this.label1);
			this._grpSettings.Controls.Add(this._ckbVirtualPort);
			this._grpSettings.ExpandedHeight = 276;
			resources.ApplyResources(this._grpSettings, "_grpSettings");
			this._grpSettings.HeaderTooltip = null;
			this._grpSettings.Name = "_grpSettings";
			// 
			// _grpIPSettings
			// 
			this._grpIPSettings.BackColor = System.Drawing.Color.Transparent;
			this._grpIPSettings.Controls.Add(this._lblDNSName);
			this._grpIPSettings.Controls.Add(this._lblDNSServer);
			this._grpIPSettings.Controls.Add(this._lblDefaultGateway);
			this._grpIPSettings.Controls.Add(this._lblSubnetMask);
			this._grpIPSettings.Controls.Add(this._lblIPAddress);
			this._grpIPSettings.Controls.Add(this._tbDNSName);
			this._grpIPSettings.Controls.Add(this._DNSServer);
			this._grpIPSettings.Controls.Add(this._DefaultGateway);
			this._grpIPSettings.Controls.Add(this._SubnetMask);
			this._grpIPSettings.Controls.Add(this._IpAddress);
			this._grpIPSettings.ExpandedHeight = 158;
			resources.ApplyResources(this._grpIPSettings, "_grpIPSettings");
			this._grpIPSettings.HeaderTooltip = null;
			this._grpIPSettings.Name = "_grpIPSettings";
			// 
			// _lblDNSName
			// 
			resources.ApplyResources(this._lblDNSName, "_lblDNSName");
			this._lblDNSName.Name = "_lblDNSName";
			// 
			// _lblDNSServer
			// 
			resources.ApplyResources(this._lblDNSServer, "_lblDNSServer");
			this._lblDNSServer.Name = "_lblDNSServer";
			// 
			// _lblDefaultGateway
			// 
			resources.ApplyResources(this._lblDefaultGateway, "_lblDefaultGateway");
			this._lblDefaultGateway.Name = "_lblDefaultGateway";
			// 
			// _lblSubnetMask
			// 
			resources.ApplyResources(this._lblSubnetMask, "_lblSubnetMask");
			this._lblSubnetMask.Name = "_lblSubnetMask";
			// 
			// _lblIPAddress
			// 
			resources.ApplyResources(this._lblIPAddress, "_lblIPAddress");
			this._lblIPAddress.Name = "_lblIPAddress";
			// 
			// _tbDNSName
			// 
			resources.ApplyResources(this._tbDNSName, "_tbDNSName");
			this._tbDNSName.Name = "_tbDNSName";
			this._tbDNSName.TextChanged += new System.EventHandler(this._tbDNSName_TextChanged);
			// 
			// _DNSServer
			// 
			this._DNSServer.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
			this._DNSServer.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this._DNSServer, "_DNSServer");
			this._DNSServer.Name = "_DNSServer";
			this._DNSServer.ReadOnly = false;
			this._DNSServer.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._DNSServer_FieldChangedEvent);
			// 
			// _DefaultGateway
			// 
			this._DefaultGateway.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
			this._DefaultGateway.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this._DefaultGateway, "_DefaultGateway");
			this._DefaultGateway.Name = "_DefaultGateway";
			this._DefaultGateway.ReadOnly = false;
			this._DefaultGateway.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._DefaultGateway_FieldChangedEvent);
			// 
			// _SubnetMask
			// 
			this._SubnetMask.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
			this._SubnetMask.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this._SubnetMask, "_SubnetMask");
			this._SubnetMask.Name = "_SubnetMask";
			this._SubnetMask.ReadOnly = false;
			this._SubnetMask.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._SubnetMask_FieldChangedEvent);
			// 
			// _IpAddress
			// 
			this._IpAddress.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
			this._IpAddress.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this._IpAddress, "_IpAddress");
			this._IpAddress.Name = "_IpAddress";
			this._IpAddress.ReadOnly = false;
			this._IpAddress.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._IpAddress_FieldChangedEvent);
			// 
			// _rbIPPort
			// 
			resources.ApplyResources(this._rbIPPort, "_rbIPPort");
			this._rbIPPort.Name = "_rbIPPort";
			this._rbIPPort.UseVisualStyleBackColor = true;
			this._rbIPPort.CheckedChanged += new System.EventHandler(this.DoControls);
			// 
			// _rbSwitchPort
			// 
			resources.ApplyResources(this._rbSwitchPort, "_rbSwitchPort");
			this._rbSwitchPort.Checked = true;
			this._rbSwitchPort.Name = "_rbSwitchPort";
			this._rbSwitchPort.TabStop = true;
			this._rbSwitchPort.UseVisualStyleBackColor = true;
			this._rbSwitchPort.CheckedChanged += new System.EventHandler(this.DoControls);
			// 
			// _tbVirtualMACId
			// 
			resources.ApplyResources(this._tbVirtualMACId, "_tbVirtualMACId");
			this._tbVirtualMACId.Name = "_tbVirtualMACId";
			this._tbVirtualMACId.TextChanged += new System.EventHandler(this._tbVirtualMACId_TextChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _ckbVirtualPort
			// 
			resources.ApplyResources(this._ckbVirtualPort, "_ckbVirtualPort");
			this._ckbVirtualPort.Name = "_ckbVirtualPort";
			this._ckbVirtualPort.UseVisualStyleBackColor = true;
			this._ckbVirtualPort.CheckedChanged += new System.EventHandler(this.DoControls);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// EOESettingsPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._grpSettings);
			this.Name = "EOESettingsPage";
			this._grpSettings.ResumeLayout(false);
			this._grpSettings.PerformLayout();
			this._grpIPSettings.ResumeLayout(false);
			this._grpIPSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private ExpandableGroupBox _grpSettings;
		private Label label1;
		/// <summary>
		/// Its state is saved as the EoE enabled flag and gates the MAC box, the port choice and
		/// the IP group.
		/// </summary>
		private CheckBox _ckbVirtualPort;
		private TextBox _tbVirtualMACId;
		/// <summary>
		/// Only this button's state is persisted. _rbSwitchPort follows from it through
		/// radio-button exclusion.
		/// </summary>
		private RadioButton _rbIPPort;
		private RadioButton _rbSwitchPort;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _SubnetMask;
		private IPAddressControl _IpAddress;
		private Label _lblDNSName;
		private Label _lblDNSServer;
		private Label _lblDefaultGateway;
		private Label _lblSubnetMask;
		private Label _lblIPAddress;
		private TextBox _tbDNSName;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _DNSServer;
		private IPAddressControl _DefaultGateway;
		private ExpandableGroupBox _grpIPSettings;
		private ErrorProvider errorProvider1;
		#endregion
		#endregion
	}
}
