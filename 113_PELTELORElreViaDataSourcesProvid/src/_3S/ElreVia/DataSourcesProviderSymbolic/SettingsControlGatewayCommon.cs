/*
 * Edits a gateway's address and TCP port in a WinForms panel, and turns each user edit into an
 * undoable action sent to the owner's Host. Initialize must run first. It supplies the owner and
 * the provider that picks the SettingsGatewayCommon out of the owner's Settings, and Reload then
 * fills both boxes. The Refresh methods and SetInvalidPortString write text back while the _reload
 * flag is set, so the TextChanged handlers ignore those writes instead of recording them again.
 */
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DataSourcesProviderSymbolic.UtilControls;

	public class SettingsControlGatewayCommon : UserControl
	{
		#region fields

		private SettingsControl _owner;

		private bool _reload;

		/// <summary>
		/// Holds the text the port box had after its previous TextChanged, updated even for ignored
		/// changes. An invalid entry never reaches Settings.Port, so comparing against this string
		/// is what lets such an entry still count as a change and be undone.
		/// </summary>
		private string _lastPortValue = String.Empty;
        
        private ISettingsGatewayCommonProvider _provider;

		private IContainer components;
		private Label label2;
		private TextBoxUndoRedoByEditor _tbPort;
		private Label label1;
		private TextBoxUndoRedoByEditor _tbIpAddress;
		private ErrorProvider _error;
		private GroupBox groupBox1;
		#endregion
		
		#region ctors

		public SettingsControlGatewayCommon()
		{
			InitializeComponent();
		}
		
		#endregion

		#region internal methodes

		internal void Initialize(SettingsControl owner, ISettingsGatewayCommonProvider provider)
		{
			_owner = owner;
			_provider = provider;
		}

		internal void Reload()
		{
			try
			{
				_reload = true;
				RefreshIpAddress();
				RefreshPort();
			}
			finally
			{
				_reload = false;
			}
		}

		#endregion

		#region internal properties

		internal SettingsControl Owner
		{
			get { return _owner; }
		}

		#endregion

		#region private properties

	    internal SettingsGatewayCommon GetGatewaySettings(Settings settings)
	    {
	        return _provider.Get(settings);
	    }

	    private SettingsGatewayCommon Settings
		{
			get { return GetGatewaySettings(_owner.Settings); }
		}

		#endregion

		#region private eventhandling

		private void _tbIpAddress_TextChanged(object sender, EventArgs e)
		{
			if (!_reload && _tbIpAddress.Text != Settings.Address)
			{
				// When the owner refuses modification, the box is reset from Settings so the
				// rejected text does not stay visible.
				if (_owner.MakeModifiable())
					_owner.Host.PerformUndoAction(new AssignSettingsGatewayCommonIPAddressAction(this, _tbIpAddress.Text, Settings.Address));
				else
					RefreshIpAddress();
			}
		}
		
		private void _tbPort_TextChanged(object sender, EventArgs e)
		{
			if (!_reload && _tbPort.Text != _lastPortValue)
			{
				if (_owner.MakeModifiable())
				{
					ushort newValue;
					// A numeric port is assigned only when Utilities.IsValidPort accepts both
					// texts. Otherwise, as with "80" edited to "8o", the action carries the raw
					// strings "8o" and "80".
					if (Utilities.IsValidPort(_tbPort.Text, out newValue) && Utilities.IsValidPort(_lastPortValue))
						_owner.Host.PerformUndoAction(new AssignSettingsGatewayCommonPortAction(this, newValue, Settings.Port));
					else
						_owner.Host.PerformUndoAction(new AssignSettingsGatewayCommonInvalidPortAction(this, Utilities.IsValidPort, _tbPort.Text, _lastPortValue));
				}
				else
					RefreshPort();
			}
			_lastPortValue = _tbPort.Text;
		}

		internal void RefreshIpAddress()
		{
			_tbIpAddress.Text = Settings.Address;
		}

		internal void RefreshPort()
		{
			CallUnderReload(() =>
				{
					_tbPort.Text = Settings.Port.ToString();
					_error.SetError(_tbPort, null);
				});
		}

		internal void SetInvalidPortString(string value)
		{
			CallUnderReload(() =>
				{
					_tbPort.Text = value;
					_error.SetError(_tbPort, Strings.InvalidTCPPort);
				});
		}

		private void CallUnderReload(Action action)
		{
			// Saving and restoring the earlier flag keeps it set when this runs inside Reload,
			// instead of clearing it midway.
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
	    #endregion

		#region designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SettingsControlGatewayCommon));
			label2 = new Label();
			_tbPort = new TextBoxUndoRedoByEditor();
			label1 = new Label();
			_tbIpAddress = new TextBoxUndoRedoByEditor();
			_error = new ErrorProvider(components);
			groupBox1 = new GroupBox();
			((ISupportInitialize)_error).BeginInit();
			groupBox1.SuspendLayout();
			SuspendLayout();
			// label2
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// _tbPort
			resources.ApplyResources(_tbPort, "_tbPort");
			_error.SetIconAlignment(_tbPort, (ErrorIconAlignment)resources.GetObject("_tbPort.IconAlignment"));
			_tbPort.Name = "_tbPort";
			_tbPort.TextChanged += _tbPort_TextChanged;
			// label1
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// _tbIpAddress
			resources.ApplyResources(_tbIpAddress, "_tbIpAddress");
			_tbIpAddress.Name = "_tbIpAddress";
			_tbIpAddress.TextChanged += _tbIpAddress_TextChanged;
			// _error
			_error.ContainerControl = this;
			// groupBox1
			groupBox1.Controls.Add(label2);
			groupBox1.Controls.Add(_tbIpAddress);
			groupBox1.Controls.Add(_tbPort);
			groupBox1.Controls.Add(label1);
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// SettingsControlGatewayCommon
			AutoScaleMode = AutoScaleMode.Inherit;
			Controls.Add(groupBox1);
			Name = "SettingsControlGatewayCommon";
			resources.ApplyResources(this, "$this");
			((ISupportInitialize)_error).EndInit();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}
}
