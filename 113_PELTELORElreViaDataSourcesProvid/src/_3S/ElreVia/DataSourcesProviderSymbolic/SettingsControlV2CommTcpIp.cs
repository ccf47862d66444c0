/*
 * Edits a PLC connection in a WinForms panel: driver type, address, port, a driver-dependent
 * additional value and a byte-order flag. Each change goes to the owner's Host as an undoable
 * action. Initialize must supply the owner and the provider that extracts SettingsArti before
 * Reload fills the controls. Writes made from Settings happen under the _reload flag so the change
 * handlers skip them. The nested ArtiDriverTypeItem supplies each type's combo text, label,
 * default and error message, and a driver-type switch is recorded as one compound action that may
 * also reset the additional value.
 */
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DataSourcesProviderSymbolic.UtilControls;

	public class SettingsControlV2CommTcpIp : UserControl
	{
		#region fields

		private SettingsControl _owner;

        private ISettingsArtiProvider _provider;

		private bool _reload;

		/// <summary>
		/// This and _lastAdditionalValue hold the text last seen in their boxes. Invalid entries
		/// never reach Settings, so these strings are what lets such entries be detected as changes
		/// and undone.
		/// </summary>
		private string _lastPortValue;

		private string _lastAdditionalValue;

		private IContainer components;
		private ErrorProvider _error;
		private ComboBoxUndoRedoByEditor _cbDriverType;
		private Label label4;
		private TextBoxUndoRedoByEditor _tbAdditional;
		private Label _lblAdditional;
		private CheckBox _chkPritatroByteOrder;
		private Label label2;
		private TextBoxUndoRedoByEditor _tbPort;
		private TextBoxUndoRedoByEditor _tbAddress;
		private Label label1;
		private GroupBox PLC;

		#endregion

		#region ctors

		public SettingsControlV2CommTcpIp()
		{
			InitializeComponent();
		}

		#endregion

		#region internal methodes

		internal void Initialize(SettingsControl owner, ISettingsArtiProvider provider)
		{
			_owner = owner;
			_provider = provider;
		}

		#endregion

		#region internal properties

		internal SettingsControl Owner
		{
			get { return _owner; }
		}

		internal void Reload()
		{
			try
			{
				_reload = true;
				AssureDriverTypeItemsAvailable();
				RefreshDriverType();
				RefreshAddress();
				RefreshPort();
				RefreshAdditionalValue();
				RefreshPritatroByteOrder();
			}
			finally
			{
				_reload = false;
			}
		}

	    internal SettingsArti GetCommSettings(Settings settings)
	    {
	        return _provider.Get(settings);
	    }

	    #endregion

        #region private properties

        /// <summary>
        /// Wraps one ArtiDriveType for the combo box, which shows its ToString text. TcpIp has no
        /// additional value, TcpIpLevel2 calls it Blocksize with default 128, and TcpIpRouteLevel2
        /// calls it TargetId with default 0.
        /// </summary>
        private class ArtiDriverTypeItem
		{
			private readonly ArtiDriveType _type;

			internal ArtiDriverTypeItem(ArtiDriveType type)
			{
				_type = type;
			}

			internal ArtiDriveType Type
			{
				get { return _type; }
			}

			internal bool UseAdditionalValue
			{
				get
				{
					return _type != ArtiDriveType.TcpIp;
				}
			}

			internal String AdditionalValueName
			{
				get
				{
					switch (_type)
					{
						case ArtiDriveType.TcpIpRouteLevel2:
							return "TargetId";
						case ArtiDriveType.TcpIpLevel2:
							return "Blocksize";
						default:
							return String.Empty;
					}
				}
			}

			internal uint ExpectedAdditionalDefault
			{
				get
				{
					switch (_type)
					{
						case ArtiDriveType.TcpIpRouteLevel2:
							return 0;
						case ArtiDriveType.TcpIpLevel2:
							return 128;
						default:
							return 0;
					}
				}
			}

			internal string InvalidValueError
			{
				get
				{
					switch (_type)
					{
						case ArtiDriveType.TcpIpRouteLevel2:
							return Strings.InvalidTargetId;
						case ArtiDriveType.TcpIpLevel2:
							return Strings.InvalidBlocksize;
						default:
							return String.Empty;
					}
				}
			}

			public override string ToString()
			{
				switch (_type)
				{
					case ArtiDriveType.TcpIp:
						return "Tcp/Ip";
					case ArtiDriveType.TcpIpLevel2:
						return "Tcp/Ip (Level 2)";
					case ArtiDriveType.TcpIpRouteLevel2:
						return "Tcp/Ip (Level 2 Route)";
					default:
						return "Unexpected driver type";
				}
			}
		}
		#endregion

		#region private methodes

		private void AssureDriverTypeItemsAvailable()
		{
			// Items are added once, in Enum.GetValues order. SelectedIndex and ArtiDriveType are
			// cast into each other directly, so each item's position must equal its enum value.
			if (_cbDriverType.Items.Count == 0)
				foreach (ArtiDriveType type in Enum.GetValues(typeof(ArtiDriveType)))
					_cbDriverType.Items.Add(new ArtiDriverTypeItem(type));
		}

		private SettingsArti Settings
		{
			get { return GetCommSettings(_owner.Settings); }
		}

		private SettingsArtiTcpIp SettingsTcpIp
		{
			get { return Settings.TcpIp; }
		}

		internal void RefreshDriverType()
		{
			// Setting SelectedIndex raises SelectedIndexChanged, which finds the type equal to
			// Settings and records nothing.
			_cbDriverType.SelectedIndex = (int)Settings.DriverType;
			ArtiDriverTypeItem item = new ArtiDriverTypeItem(Settings.DriverType);
			// The additional label and box are hidden for plain TcpIp and shown, with the type's
			// name, for the two level 2 types.
			_lblAdditional.Visible = _tbAdditional.Visible = item.UseAdditionalValue;
			if (item.UseAdditionalValue)
				_lblAdditional.Text = item.AdditionalValueName + ":";
		}

		internal void RefreshAddress()
		{
			_tbAddress.Text = SettingsTcpIp.Address;
		}

		internal void RefreshPritatroByteOrder()
		{
			_chkPritatroByteOrder.Checked = SettingsTcpIp.PritatroByteorder;
		}

		internal void RefreshAdditionalValue()
		{
			CallUnderReload(() =>
			{
				_tbAdditional.Text = SettingsTcpIp.AdditionalValue.ToString();
				_error.SetError(_tbAdditional, null);
			});
		}

		internal void RefreshPort()
		{
			CallUnderReload(() =>
			{
				_tbPort.Text = SettingsTcpIp.Port.ToString();
				_error.SetError(_tbPort, null);
			});
		}
		#endregion

		#region private eventhandling

		private void _cbDriverType_SelectedIndexChanged(object sender, EventArgs e)
		{
			ArtiDriveType newType = (ArtiDriveType)_cbDriverType.SelectedIndex;
			if (!_reload && newType != Settings.DriverType)
			{
				if (_owner.MakeModifiable())
				{
					try
					{
						ArtiDriverTypeItem newTypeItem = new ArtiDriverTypeItem(newType);
						ArtiDriverTypeItem oldTypeItem = new ArtiDriverTypeItem(Settings.DriverType);
						// The type assignment and any reset of the additional value form one
						// compound action, so one undo reverts both. It is closed in finally even
						// if an action throws.
						Owner.Host.BeginCompoundAction("");
						Owner.Host.PerformUndoAction(new AssignSettingsV2DriverTypeAction(this, newType, Settings.DriverType));
						// The additional value follows the type only while it still holds the old
						// type's default. Switching TcpIpLevel2 to TcpIpRouteLevel2 with value 128
						// also assigns 0, while a user value such as 256 is kept.
						if ((Settings.TcpIp.AdditionalValue == oldTypeItem.ExpectedAdditionalDefault)
							&& (oldTypeItem.ExpectedAdditionalDefault != newTypeItem.ExpectedAdditionalDefault))
						{
                            Owner.Host.PerformUndoAction(new AssignSettingsV2TcpIpAdditionalValueAction(this, newTypeItem.ExpectedAdditionalDefault,
							                                                             oldTypeItem.ExpectedAdditionalDefault));
						}
					}
					finally
					{
						Owner.Host.EndCompoundAction();
					}
				}
				else
					RefreshDriverType();
			}
		}

		private void _tbAddress_TextChanged(object sender, EventArgs e)
		{
			if (!_reload && _tbAddress.Text != SettingsTcpIp.Address)
			{
				if (_owner.MakeModifiable())
					_owner.Host.PerformUndoAction(new AssignSettingsV2TcpIpIPAddressAction(this, _tbAddress.Text, SettingsTcpIp.Address));
				else
					RefreshAddress();
			}
		}
		
		private void _tbPort_TextChanged(object sender, EventArgs e)
		{
			if (!_reload && _tbPort.Text != _lastPortValue)
			{
				if (_owner.MakeModifiable())
				{
					ushort newValue;
					// A numeric port is assigned only when both the previous and new texts pass
					// Utilities.IsValidPort. Any other edit is recorded with the raw strings, so
					// the invalid text can be shown and undone.
					if (Utilities.IsValidPort(_lastPortValue) && Utilities.IsValidPort(_tbPort.Text, out newValue))
						_owner.Host.PerformUndoAction(new AssignSettingsV2TcpIpPortAction(this, newValue, SettingsTcpIp.Port));
					else
						_owner.Host.PerformUndoAction(new AssignSettingsV2TcpIpInvalidPortAction(this, Utilities.IsValidPort, _tbPort.Text, _lastPortValue));
				}
				else
					RefreshPort();
			}
			_lastPortValue = _tbPort.Text;
		}

		private void _tbAdditional_TextChanged(object sender, EventArgs e)
		{
			if (!_reload && _tbAdditional.Text != _lastAdditionalValue)
			{
				if (_owner.MakeModifiable())
				{
					uint newValue;
					// Uses the same scheme as the port: a valid-to-valid edit assigns the parsed
					// number, and anything else stores the raw before and after texts.
					if (IsValidAdditionalValue(_lastAdditionalValue) && IsValidAdditionalValue(_tbAdditional.Text, out newValue))
						_owner.Host.PerformUndoAction(new AssignSettingsV2TcpIpAdditionalValueAction(this, newValue, SettingsTcpIp.AdditionalValue));
					else
						_owner.Host.PerformUndoAction(new AssignSettingsV2TcpIpL2RouteInvalidAdditionalValueAction(this, IsValidAdditionalValue, _tbAdditional.Text, _lastAdditionalValue));
				}
				else
					RefreshAdditionalValue();
			}
			_lastAdditionalValue = _tbAdditional.Text;
		}

		private bool IsValidAdditionalValue(string additionalValue)
		{
			uint dummy;
			return IsValidAdditionalValue(additionalValue, out dummy);
		}

		/// <summary>
		/// Validity depends on the current driver type, also when checking the previous text.
		/// TcpIpRouteLevel2 accepts any uint, so "70000" and "0" pass; other types need a ushort
		/// from 1 to 65535, so both fail. The out value is 0 on failure.
		/// </summary>
		private bool IsValidAdditionalValue(string additionalValue, out uint validatedAdditionalValue)
		{
			if (Settings.DriverType == ArtiDriveType.TcpIpRouteLevel2)
				return uint.TryParse(additionalValue, out validatedAdditionalValue);
			ushort newValue;
			if (ushort.TryParse(additionalValue, out newValue) && newValue > 0)
			{
				validatedAdditionalValue = newValue;
				return true;
			}
			validatedAdditionalValue = 0;
			return false;
		}

		private void _chkPritatroByteOrder_CheckedChanged(object sender, EventArgs e)
		{
			if (!_reload && _chkPritatroByteOrder.Checked != SettingsTcpIp.PritatroByteorder)
			{
				if (_owner.MakeModifiable())
					_owner.Host.PerformUndoAction(new AssignSettingsV2TcpIpPritatroByteorderAction(this, _chkPritatroByteOrder.Checked, SettingsTcpIp.PritatroByteorder));
				else
					RefreshPritatroByteOrder();
			}
		}

		private void CallUnderReload(Action action)
		{
			// Restoring the earlier flag rather than clearing it keeps Reload's suppression active
			// when refresh methods run nested inside it.
			bool oldReload = _reload;
			try
			{
				_reload = true;
				action();
			}
			finally
			{
				_reload = oldReload;
			}
		}

		internal void SetInvalidPortString(string value)
		{
			CallUnderReload(() =>
				{
					_tbPort.Text = value;
					_error.SetError(_tbPort, Strings.InvalidTCPPort);
				});
		}

		internal void SetInvalidAdditionalValue(string value)
		{
			CallUnderReload(() =>
				{
					_tbAdditional.Text = value;
					// The message is chosen by the current driver type: Strings.InvalidTargetId
					// for the route type, Strings.InvalidBlocksize for level 2.
					_error.SetError(_tbAdditional, new ArtiDriverTypeItem(Settings.DriverType).InvalidValueError);
				});
		}
		#endregion

		#region designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Handlers are attached here, so each later programmatic Text, Checked or SelectedIndex
		/// assignment raises them. The _reload flag and the comparisons with Settings keep those
		/// raises from becoming undo actions.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SettingsControlV2CommTcpIp));
			_error = new ErrorProvider(components);
			_tbAdditional = new TextBoxUndoRedoByEditor();
			_tbPort = new TextBoxUndoRedoByEditor();
			_lblAdditional = new Label();
			_chkPritatroByteOrder = new CheckBox();
			label2 = new Label();
			_tbAddress = new TextBoxUndoRedoByEditor();
			label1 = new Label();
			label4 = new Label();
			_cbDriverType = new ComboBoxUndoRedoByEditor();
			PLC = new GroupBox();
			((ISupportInitialize)_error).BeginInit();
			PLC.SuspendLayout();
			SuspendLayout();
			// _error
			_error.ContainerControl = this;
			// _tbAdditional
			resources.ApplyResources(_tbAdditional, "_tbAdditional");
			_error.SetIconAlignment(_tbAdditional, (ErrorIconAlignment)resources.GetObject("_tbAdditional.IconAlignment"));
			_tbAdditional.Name = "_tbAdditional";
			_tbAdditional.TextChanged += _tbAdditional_TextChanged;
			// _tbPort
			resources.ApplyResources(_tbPort, "_tbPort");
			_error.SetIconAlignment(_tbPort, (ErrorIconAlignment)resources.GetObject("_tbPort.IconAlignment"));
			_tbPort.Name = "_tbPort";
			_tbPort.TextChanged += _tbPort_TextChanged;
			// _lblAdditional
			resources.ApplyResources(_lblAdditional, "_lblAdditional");
			_lblAdditional.Name = "_lblAdditional";
			// _chkPritatroByteOrder
			resources.ApplyResources(_chkPritatroByteOrder, "_chkPritatroByteOrder");
			_chkPritatroByteOrder.Name = "_chkPritatroByteOrder";
			_chkPritatroByteOrder.UseVisualStyleBackColor = true;
			_chkPritatroByteOrder.CheckedChanged += _chkPritatroByteOrder_CheckedChanged;
			// label2
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// _tbAddress
			resources.ApplyResources(_tbAddress, "_tbAddress");
			_tbAddress.Name = "_tbAddress";
			_tbAddress.TextChanged += _tbAddress_TextChanged;
			// label1
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// label4
			resources.ApplyResources(label4, "label4");
			label4.Name = "label4";
			// _cbDriverType
			resources.ApplyResources(_cbDriverType, "_cbDriverType");
			_cbDriverType.DropDownStyle = ComboBoxStyle.DropDownList;
			_cbDriverType.FormattingEnabled = true;
			_cbDriverType.Name = "_cbDriverType";
			_cbDriverType.SelectedIndexChanged += _cbDriverType_SelectedIndexChanged;
			// PLC
			PLC.Controls.Add(_lblAdditional);
			PLC.Controls.Add(_cbDriverType);
			PLC.Controls.Add(label1);
			PLC.Controls.Add(label4);
			PLC.Controls.Add(_tbAddress);
			PLC.Controls.Add(_tbAdditional);
			PLC.Controls.Add(_tbPort);
			PLC.Controls.Add(label2);
			PLC.Controls.Add(_chkPritatroByteOrder);
			resources.ApplyResources(PLC, "PLC");
			PLC.Name = "PLC";
			PLC.TabStop = false;
			// SettingsControlV2CommTcpIp
			AutoScaleMode = AutoScaleMode.Inherit;
			Controls.Add(PLC);
			Name = "SettingsControlV2CommTcpIp";
			resources.ApplyResources(this, "$this");
			((ISupportInitialize)_error).EndInit();
			PLC.ResumeLayout(false);
			PLC.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}
}
