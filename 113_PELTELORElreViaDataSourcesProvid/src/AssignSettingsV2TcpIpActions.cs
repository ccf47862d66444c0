/*
 * Defines undo-able actions that each change one value in the TCP/IP communication settings or the
 * driver type, built on AssignSimpleValueAction. The base AssignSimpleValueAction calls Assign on
 * a cloned settings object, with the new value when applying and the old value when undoing. The
 * TcpIp base routes that call to the TcpIp section found through the control, and routes
 * RefreshControl to one matching refresh method of the same control. The two invalid-value actions
 * also accept text that fails validation: they keep it and show it in the control instead of
 * writing it to the settings.
 */
using System;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	/// <summary>
	/// Each subclass supplies only the TcpIp property to write and the control refresh that makes
	/// it visible.
	/// </summary>
	abstract class AssignSettingsV2TcpIpAction<T> : AssignSimpleValueAction<T>
	{
		#region fields

		/// <summary>
		/// Used by both Assign and RefreshControl; its Owner is what the base class uses as the
		/// settings control.
		/// </summary>
		private readonly SettingsControlV2CommTcpIp _control;

		#endregion

		#region methods

		protected abstract void Assign(SettingsArtiTcpIp settings, T value);
		protected abstract void RefreshControl(SettingsControlV2CommTcpIp control);

		#endregion

		#region constructors

		internal AssignSettingsV2TcpIpAction(SettingsControlV2CommTcpIp control, T newValue, T oldValue)
			: base(control.Owner, newValue, oldValue)
		{
			_control = control;
		}

		#endregion

		#region protected

		/// <summary>
		/// Seals the routing from the whole settings object to its TcpIp section, so subclasses
		/// never look the section up themselves.
		/// </summary>
		protected override void Assign(Settings settings, T value)
		{
			Assign(_control.GetCommSettings(settings).TcpIp, value);
		}

		protected override void RefreshControl()
		{
			RefreshControl(_control);
		}

		#endregion
	}

	class AssignSettingsV2TcpIpIPAddressAction : AssignSettingsV2TcpIpAction<string>
	{
		#region constructors

		internal AssignSettingsV2TcpIpIPAddressAction(SettingsControlV2CommTcpIp control, string newValue, string oldValue)
			:base(control, newValue, oldValue)
		{}

		#endregion

		#region protected

		protected override void Assign(SettingsArtiTcpIp settings, string value)
		{
			settings.Address = value;
		}

		protected override void RefreshControl(SettingsControlV2CommTcpIp control)
		{
			control.RefreshAddress();
		}

		#endregion
	}

	class AssignSettingsV2TcpIpPritatroByteorderAction : AssignSettingsV2TcpIpAction<bool>
	{
		#region constructors

		internal AssignSettingsV2TcpIpPritatroByteorderAction(SettingsControlV2CommTcpIp control, bool newValue, bool oldValue)
			: base(control, newValue, oldValue)
		{ }

		#endregion

		#region protected

		protected override void Assign(SettingsArtiTcpIp settings, bool value)
		{
			settings.PritatroByteorder = value;
		}

		protected override void RefreshControl(SettingsControlV2CommTcpIp control)
		{
			control.RefreshPritatroByteOrder();
		}

		#endregion
	}

	class AssignSettingsV2TcpIpPortAction : AssignSettingsV2TcpIpAction<UInt16>
	{
		#region constructors

		internal AssignSettingsV2TcpIpPortAction(SettingsControlV2CommTcpIp control, UInt16 newValue, UInt16 oldValue)
			: base(control, newValue, oldValue)
		{}

		#endregion

		#region protected

		protected override void Assign(SettingsArtiTcpIp settings, UInt16 value)
		{
			settings.Port = value;
		}

		protected override void RefreshControl(SettingsControlV2CommTcpIp control)
		{
			control.RefreshPort();
		}

		#endregion
	}

	class AssignSettingsV2TcpIpAdditionalValueAction : AssignSettingsV2TcpIpAction<uint>
	{
		#region constructors

		internal AssignSettingsV2TcpIpAdditionalValueAction(SettingsControlV2CommTcpIp control, uint newValue, uint oldValue)
			: base(control, newValue, oldValue)
		{ }

		#endregion

		#region protected

		protected override void Assign(SettingsArtiTcpIp settings, uint value)
		{
			settings.AdditionalValue = value;
		}

		protected override void RefreshControl(SettingsControlV2CommTcpIp control)
		{
			control.RefreshAdditionalValue();
		}

		#endregion
	}

	#region TcpIp invalid value actions

	/// <summary>
	/// Port action for raw text. Example: if the validator rejects "abc", Port keeps its cloned
	/// value and the control shows "abc". If it accepts "502", Port becomes 502.
	/// </summary>
	class AssignSettingsV2TcpIpInvalidPortAction : AssignSettingsV2TcpIpAction<string>
	{
		#region fields

		private readonly Func<string, bool> _validator;

		/// <summary>
		/// Written by Assign and read by RefreshControl, so Assign must run first. The base Undo
		/// keeps that order.
		/// </summary>
		private string _currentlyActiveValue;
		private bool _lastValid;

		#endregion

		#region constructors

		internal AssignSettingsV2TcpIpInvalidPortAction(SettingsControlV2CommTcpIp control, Func<string, bool> validator, string newValue, string oldValue)
			: base(control, newValue, oldValue)
		{
			_validator = validator;
		}

		#endregion

		#region protected

		protected override void Assign(SettingsArtiTcpIp settings, string value)
		{
			_lastValid = _validator(value);

			if (_lastValid)
			{
				// Throws unless the validator only accepts strings that UInt16.Parse can handle,
				// such as Utilities.IsValidPort.
				settings.Port = UInt16.Parse(value);
			} 
			else
			{
				// The settings are left unchanged, so the rejected text exists only here until
				// RefreshControl shows it.
				_currentlyActiveValue = value;
			}
		}

		protected override void RefreshControl(SettingsControlV2CommTcpIp control)
		{
			if(_lastValid)
			{
				control.RefreshPort();
			}
			else
			{
				control.SetInvalidPortString(_currentlyActiveValue);
			}
		}

		#endregion
	}

	/// <summary>
	/// Same pattern as the invalid port action, for AdditionalValue as a uint.
	/// </summary>
	class AssignSettingsV2TcpIpL2RouteInvalidAdditionalValueAction : AssignSettingsV2TcpIpAction<string>
	{
		#region fields

		private readonly Func<string, bool> _validator;

		private string _currentlyActiveValue;
		private bool _lastValid;

		#endregion

		#region constructors

		internal AssignSettingsV2TcpIpL2RouteInvalidAdditionalValueAction(SettingsControlV2CommTcpIp control, 
			Func<string, bool> validator, string newValue, string oldValue)
			: base(control, newValue, oldValue)
		{
			_validator = validator;
		}

		#endregion

		#region protected

		protected override void Assign(SettingsArtiTcpIp settings, string value)
		{
			_lastValid = _validator(value);

			if (_lastValid)
			{
				// Throws unless the validator only accepts text that uint.Parse can handle.
				settings.AdditionalValue = uint.Parse(value);
			}
			else
			{
				_currentlyActiveValue = value;
			}
		}

		protected override void RefreshControl(SettingsControlV2CommTcpIp control)
		{
			if (_lastValid)
			{
				control.RefreshAdditionalValue();
			}
			else
			{
				control.SetInvalidAdditionalValue(_currentlyActiveValue);
			}
		}

		#endregion
	}

	#endregion

	#region ArtiDriver actions

	/// <summary>
	/// Derives directly from AssignSimpleValueAction because DriverType sits on the communication
	/// settings, not on their TcpIp section.
	/// </summary>
	internal class AssignSettingsV2DriverTypeAction : AssignSimpleValueAction<ArtiDriveType>
	{
		private SettingsControlV2CommTcpIp _control;

		internal AssignSettingsV2DriverTypeAction(SettingsControlV2CommTcpIp control, ArtiDriveType newValue, ArtiDriveType oldValue) 
			: base(control.Owner, newValue, oldValue)
		{
			_control = control;
		}

		protected override void Assign(Settings settings, ArtiDriveType value)
		{
			_control.GetCommSettings(settings).DriverType = value;
		}

		protected override void RefreshControl()
		{
			_control.RefreshDriverType();
		}
	}

	#endregion
}
