using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	/// <summary>
	/// The settings page of a symbolic data source: the kind of link to the controller, the V2 TCP/IP
	/// driver, the gateway and the V3 address. It shows the settings the host gives to read; every
	/// change is an undoable action that the host performs.
	/// </summary>
	public class SettingsControl : UserControl, IProviderSettingsControl
	{
		private IProviderSettingsControlHost _host;
		private bool _reload;
		private readonly ComboBox _cbConnectionType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(3, 3), Width = 300 };
		private readonly SettingsControlGatewayCommon _gateway = new SettingsControlGatewayCommon { Location = new Point(3, 30) };
		private readonly SettingsControlV2CommTcpIp _v2 = new SettingsControlV2CommTcpIp { Location = new Point(3, 120) };
		private readonly Label _lblV3Address = new Label { Text = "Address:", Location = new Point(3, 123), AutoSize = true };
		private readonly TextBox _tbV3Address = new TextBox { Location = new Point(120, 120), Width = 260 };

		public SettingsControl()
		{
			foreach (PlcHandlerItfType type in Enum.GetValues(typeof(PlcHandlerItfType)))
				_cbConnectionType.Items.Add(new PlcHandlerItfInfo(type));
			_cbConnectionType.SelectedIndexChanged += OnConnectionTypeChanged;
			_tbV3Address.TextChanged += OnV3AddressChanged;
			Controls.AddRange(new Control[] { _cbConnectionType, _gateway, _v2, _lblV3Address, _tbV3Address });
			_gateway.Initialize(this, new GatewayOfSettings());
			_v2.Initialize(this, new V2LinkOfSettings());
		}

		#region IProviderSettingsControl

		public void Initialize(IProviderSettingsControlHost host)
		{
			_host = host;
		}

		public void Reload()
		{
			RefreshControls();
		}

		public Control Control
		{
			get { return this; }
		}

		#endregion

		internal IProviderSettingsControlHost Host
		{
			get { return _host; }
		}

		/// <summary>The settings as the data source holds them now.</summary>
		internal Settings CurrentSettings
		{
			get { return _host == null ? null : _host.GetSettingsToRead() as Settings; }
		}

		internal Settings Settings
		{
			get { return CurrentSettings; }
		}

		/// <summary>Whether the settings may be changed (the host hands them out to modify).</summary>
		internal bool MakeModifiable()
		{
			return _host != null && _host.GetSettingsToModify() != null;
		}

		/// <summary>Shows the parts of the link the settings choose, with their values.</summary>
		internal void RefreshControls()
		{
			Settings settings = CurrentSettings;
			if (settings == null)
				return;
			bool oldReload = _reload;
			try
			{
				_reload = true;
				PlcHandlerItfType type = settings.PlcHandlerConnectionType;
				_cbConnectionType.SelectedIndex = (int)type;
				bool bGateway = type == PlcHandlerItfType.V2_Gateway || type == PlcHandlerItfType.V3_Gateway;
				_gateway.Visible = bGateway;
				_v2.Visible = !settings.IsV3Connection;
				_lblV3Address.Visible = _tbV3Address.Visible = settings.IsV3Connection;
				if (bGateway)
					_gateway.Reload();
				if (settings.IsV3Connection)
					_tbV3Address.Text = V3Link(settings).Address;
				else
					_v2.Reload();
			}
			finally
			{
				_reload = oldReload;
			}
		}

		private static SettingsArti3 V3Link(Settings settings)
		{
			return settings.PlcHandlerConnectionType == PlcHandlerItfType.V3_Gateway ? settings.Gateway3Settings.CommSettings : settings.Arti3Settings;
		}

		private void OnConnectionTypeChanged(object sender, EventArgs e)
		{
			Settings settings = CurrentSettings;
			PlcHandlerItfType type = (PlcHandlerItfType)_cbConnectionType.SelectedIndex;
			if (_reload || settings == null || type == settings.PlcHandlerConnectionType)
				return;
			if (MakeModifiable())
				Host.PerformUndoAction(new AssignSimpleValueAction<PlcHandlerItfType>(this, type, settings.PlcHandlerConnectionType,
					(s, value) => (Settings)s.Clone(), (s, value) => s.PlcHandlerConnectionType = value));
			else
				RefreshControls();
		}

		private void OnV3AddressChanged(object sender, EventArgs e)
		{
			Settings settings = CurrentSettings;
			if (_reload || settings == null || _tbV3Address.Text == V3Link(settings).Address)
				return;
			if (MakeModifiable())
				Host.PerformUndoAction(new AssignSimpleValueAction<string>(this, _tbV3Address.Text, V3Link(settings).Address,
					(s, value) => (Settings)s.Clone(), (s, value) => V3Link(s).Address = value));
			else
				RefreshControls();
		}

		/// <summary>The gateway of the link the settings choose.</summary>
		private class GatewayOfSettings : ISettingsGatewayCommonProvider
		{
			public SettingsGatewayCommon Get(Settings settings)
			{
				return settings.PlcHandlerConnectionType == PlcHandlerItfType.V3_Gateway ? settings.Gateway3Settings.Gateway : settings.GatewaySettings.Gateway;
			}
		}

		/// <summary>The V2 controller of the link: direct or behind the gateway.</summary>
		private class V2LinkOfSettings : ISettingsArtiProvider
		{
			public SettingsArti Get(Settings settings)
			{
				return settings.PlcHandlerConnectionType == PlcHandlerItfType.V2_Gateway ? settings.GatewaySettings.CommSettings : settings.ArtiSettings;
			}
		}
	}

	/// <summary>
	/// An undoable change of the settings a settings control shows: it makes settings with the change
	/// (CloneModel), which become those of the data source.
	/// </summary>
	abstract class SettingsControlAction : IUndoableAction
	{
		protected SettingsControlAction(SettingsControl owner)
		{
			Owner = owner;
		}

		protected SettingsControl Owner { get; }

		public string Description
		{
			get { return string.Empty; }
		}

		/// <summary>Settings that hold the change.</summary>
		protected abstract Settings CloneModel();

		/// <summary>Takes the change back; the actions to perform next, or null.</summary>
		protected abstract List<SettingsControlAction> Undo();

		/// <summary>
		/// The settings become the data source's: their stored values are copied into the settings
		/// that the host hands out to modify.
		/// </summary>
		protected void AssignModelObject(Settings settings)
		{
			Settings target = (Settings)Owner.Host.GetSettingsToModify();
			if (ReferenceEquals(target, settings))
				return;
			foreach (string stName in settings.SerializableValueNames)
				target.SetSerializableValue(stName, settings.GetSerializableValue(stName));
		}

		object IUndoableAction.Redo()
		{
			AssignModelObject(CloneModel());
			Owner.RefreshControls();
			return null;
		}

		object IUndoableAction.Undo()
		{
			return Undo();
		}

		bool IUndoableAction.Merge(IUndoableAction action)
		{
			return false;
		}
	}

	/// <summary>Sets a value of the gateway the gateway control shows.</summary>
	abstract class AssignSettingsGatewayCommonAction<T> : AssignSimpleValueAction<T>
	{
		private readonly SettingsControlGatewayCommon _control;

		internal AssignSettingsGatewayCommonAction(SettingsControlGatewayCommon control, T newValue, T oldValue)
			: base(control.Owner, newValue, oldValue)
		{
			_control = control;
		}

		protected abstract void Assign(SettingsGatewayCommon settings, T value);

		protected abstract void RefreshControl(SettingsControlGatewayCommon control);

		protected override void Assign(Settings settings, T value)
		{
			Assign(_control.GetGatewaySettings(settings), value);
		}

		protected override void RefreshControl()
		{
			RefreshControl(_control);
		}
	}

	class AssignSettingsGatewayCommonIPAddressAction : AssignSettingsGatewayCommonAction<string>
	{
		internal AssignSettingsGatewayCommonIPAddressAction(SettingsControlGatewayCommon control, string newValue, string oldValue)
			: base(control, newValue, oldValue)
		{ }

		protected override void Assign(SettingsGatewayCommon settings, string value)
		{
			settings.Address = value;
		}

		protected override void RefreshControl(SettingsControlGatewayCommon control)
		{
			control.RefreshIpAddress();
		}
	}

	class AssignSettingsGatewayCommonPortAction : AssignSettingsGatewayCommonAction<ushort>
	{
		internal AssignSettingsGatewayCommonPortAction(SettingsControlGatewayCommon control, ushort newValue, ushort oldValue)
			: base(control, newValue, oldValue)
		{ }

		protected override void Assign(SettingsGatewayCommon settings, ushort value)
		{
			settings.Port = value;
		}

		protected override void RefreshControl(SettingsControlGatewayCommon control)
		{
			control.RefreshPort();
		}
	}

	/// <summary>A port typed as text that may be no valid port; only a valid one reaches the settings, an invalid one is shown again.</summary>
	class AssignSettingsGatewayCommonInvalidPortAction : AssignSettingsGatewayCommonAction<string>
	{
		private readonly Func<string, bool> _validator;
		private string _currentlyActiveValue;
		private bool _lastValid;

		internal AssignSettingsGatewayCommonInvalidPortAction(SettingsControlGatewayCommon control, Func<string, bool> validator, string newValue, string oldValue)
			: base(control, newValue, oldValue)
		{
			_validator = validator;
		}

		protected override void Assign(SettingsGatewayCommon settings, string value)
		{
			_lastValid = _validator(value);
			if (_lastValid)
				settings.Port = ushort.Parse(value);
			else
				_currentlyActiveValue = value;
		}

		protected override void RefreshControl(SettingsControlGatewayCommon control)
		{
			if (_lastValid)
				control.RefreshPort();
			else
				control.SetInvalidPortString(_currentlyActiveValue);
		}
	}
}
