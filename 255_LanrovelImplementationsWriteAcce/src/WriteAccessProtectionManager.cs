using System;
using System.Collections.Generic;
using System.Globalization;
using Unity;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Security.Contracts.Model;
using Lanrovel.Engineering.Security.Contracts.Services;

namespace Lanrovel.Implementations.WriteAccessProtection
{
	/// <summary>
	/// Write Access Protection Manager implementation.
	/// </summary>
	[Component]
	public class WriteAccessProtectionManager : IComponent, IWriteAccessProtectionManager
	{
		#region IComponent implementation

		/// <summary>
		/// Tracing for this <see cref="WriteAccessProtectionManager"/>.
		/// </summary>
		private ITracing tracing;

		/// <summary>
		/// Gets or sets communication component.
		/// </summary>
		/// <value>The communication component.</value>
		[Dependency]
		public ICommunication Communication { get; set; }

		/// <summary>
		/// Gets or sets connection manager component.
		/// </summary>
		/// <value>The connection manager component.</value>
		[Dependency]
		public IConnectionManager ConnectionManager { get; set; }

		/// <summary>
		/// Gets or sets parameter manager component.
		/// </summary>
		/// <value>The parameter manager component.</value>
		[Dependency]
		public IIndexParameterManager ParameterManager { get; set; }

		/// <summary>
		/// Gets or sets device manager component.
		/// </summary>
		/// <value>The device manager component.</value>
		[Dependency]
		public IDeviceManager DeviceManager { get; set; }

		/// <summary>
		/// Executed when initializing a system manager. Put initialization code for your component,
		/// that only needs injected services and tracing into this method.
		/// </summary>
		public void StartUp()
		{
			// Tracing is fetched first because every service method below calls EnterService and
			// LeaveService on it; calling them before StartUp would hit a null field.
			this.tracing = SystemManager.GetTracing(this);

			// inject services
			SystemManager.InjectServices(this);
		}

		#endregion

		#region IWriteAccessProtectionManager implementation

		/// <summary>
		/// Determinates whether the write access protection states are available on the device or not.
		/// Those are indices 8253 and 8254 in most cases.
		/// </summary>
		/// <param name="device">Device for that to determinate the availability of the write access protection states.</param>
		/// <returns>true if available; otherwise false.</returns>
		public bool HasWriteAccessProtectionState(IDevice device)
		{
			this.tracing.EnterService(device);

			// Both indices must resolve; a device exposing only one of 8253 or 8254 is reported as
			// unsupported, since setting or removing protection writes both.
			bool result = (this.ParameterManager.GetIndexParameter(device, 8253, 0) != null) && (this.ParameterManager.GetIndexParameter(device, 8254, 0) != null);

			this.tracing.LeaveService(result);

			return result;
		}

		/// <summary>
		/// Gets the current write access state for the specified device.
		/// </summary>
		/// <param name="device">Device for that to get the current write access state.</param>
		/// <returns><see cref="WriteProtectionState"/> value.</returns>
		public WriteProtectionState GetWriteAccessProtectionState(IDevice device)
		{
			this.tracing.EnterService(device);

			// The stored state is read first and then possibly overridden, so the value returned
			// can differ from the stored one.
			WriteProtectionState result = WriteProtectionStateData.GetInstance(device).ProtectionState;

			ISecurityService securityService = SystemManager.GetService<ISecurityService>();
			// Without an active ObtainAccess right the device is treated as protected by someone
			// else. The state check keeps the notification from firing again once that state is
			// already stored; with no security service the stored state is returned unchanged.
			if ((securityService != null) && !securityService.IsUserRightActive(device, UserRight.ObtainAccess) && (result != WriteProtectionState.WriteProtectedNotOwning))
			{
				// Notifying before changing the result also stores the new state, so later
				// IsWriteProtected calls agree with what is returned here.
				this.NotifyWriteProtectionStateChanged(device, WriteProtectionState.WriteProtectedNotOwning);
				result = WriteProtectionState.WriteProtectedNotOwning;
			}

			this.tracing.LeaveService(result);

			return result;
		}

		/// <summary>
		/// Raised when the write access protection state of any device was changed.
		/// </summary>
		/// <remarks>
		/// Register to this event to get notified when the write access protection state of any 
		/// device was changed.
		/// </remarks>
		public event EventHandler<DeviceEventArgs> WriteAccessProtectionStateChanged;

		/// <summary>
		/// Determinates whether the device is write-protected or not.
		/// </summary>
		/// <param name="device">Device for that to determine whether is it write-protected or not.</param>
		/// <returns>true if device is write-protected; otherwise false.</returns>
		public bool IsWriteProtected(IDevice device)
		{
			this.tracing.EnterService(device);

			WriteProtectionState protectionState = WriteProtectionStateData.GetInstance(device).ProtectionState;

			// Both protected states count, whether or not this user owns the protection; every
			// other state reads as not protected.
			bool result = protectionState == WriteProtectionState.WriteProtectedNotOwning || protectionState == WriteProtectionState.WriteProtectedOwning;

			this.tracing.LeaveService(result);

			return result;
		}

		/// <summary>
		/// Sets the write access protection the specified device.
		/// </summary>
		/// <param name="device">Device for that to set the write access protection</param>
		/// <param name="pin1">The first value of the increased security pin.</param>
		/// <param name="pin2">The second value of the increased security pin.</param>
		public void SetWriteAccessProtection(IDevice device, short pin1, short pin2)
		{
			this.tracing.EnterService(device, pin1, pin2);

			//  Build list with the target index parameters
			List<IParameterValue> pv = new List<IParameterValue>(5);

			// write protection_pin_1 after that the write protection_pin_2 is written
			IIndexParameter ip = this.ParameterManager.GetIndexParameter(device, 8253, 0);
			// Both PIN values go into one list and a single Write call, so the order 8253 then
			// 8254 is the order handed to the parameter manager.
			pv.Add(this.ParameterManager.CreateParameterValue(ip, null, pin1));
			ip = this.ParameterManager.GetIndexParameter(device, 8254, 0);
			pv.Add(this.ParameterManager.CreateParameterValue(ip, null, pin2));
			this.ParameterManager.Write(pv);

			this.tracing.LeaveService();
		}

		/// <summary>
		/// Logs on to the device with the write protection pin.
		/// </summary>
		/// <param name="device">Device for that to log on.</param>
		/// <param name="pin">The appropriate pin.</param>
		public void LogOn(IDevice device, short pin)
		{
			this.tracing.EnterService(device, pin);

			// When either service is not injected, log-on silently does nothing and raises no
			// error.
			if (this.ConnectionManager != null && this.Communication != null)
			{
				// Log-on needs a live connection; without one nothing is written and the call
				// still returns normally.
				IConnection connection = this.ConnectionManager.GetConnection(device);
				if (connection != null)
				{
					// defines the ItemDefinition
					var itemDef = this.Communication.CreateItemDefinitionByIndex(connection, 8255, 0, ItemDataType.UInt16, 0);
					// write the write access protection pin
					this.Communication.Write(connection.Channel, itemDef.ResultObject, pin);
				}
			}

			this.tracing.LeaveService();
		}

		/// <summary>
		/// Logs off to the device with the write protection pin only with 0 in index 8255.
		/// </summary>
		/// <param name="device">Device for that to log off.</param>
		public void LogOff(IDevice device)
		{
			this.tracing.EnterService(device);

			// Log-off writes 0 to index 8255, the same index log-on writes the PIN to.
			IIndexParameter ip = this.ParameterManager.GetIndexParameter(device, 8255, 0);
			IParameterValue pv = this.ParameterManager.CreateParameterValue(ip, null, (short)0);
			this.ParameterManager.Write(pv);

			this.tracing.LeaveService();
		}

		/// <summary>
		/// Removes the protection for the specified device.
		/// </summary>
		/// <param name="device">Device for that to removes the protection.</param>
		public void RemoveProtection(IDevice device)
		{
			List<IParameterValue> pv = new List<IParameterValue>();
			IIndexParameter ip = this.ParameterManager.GetIndexParameter(device, 8253, 0);
			// Zero is converted to the parameter's own data type, so it matches whatever type the
			// device declares for 8253, unlike LogOff, which always passes a short.
			IParameterValue ipv = this.ParameterManager.CreateParameterValue(ip, null, Convert.ChangeType(0, ip.ValueDataType, CultureInfo.InvariantCulture));
			pv.Add(ipv);

			ip = this.ParameterManager.GetIndexParameter(device, 8254, 0);
			ipv = this.ParameterManager.CreateParameterValue(ip, null, Convert.ChangeType(0, ip.ValueDataType, CultureInfo.InvariantCulture));
			pv.Add(ipv);
			this.ParameterManager.Write(pv);
		}

		/// <summary>
		/// Notify the state of write protection state of a device.
		/// </summary>
		/// <param name="device">device for which the new write protection state should be notify.</param>
		/// <param name="newProtectionState">new write protection state.</param>
		public void NotifyWriteProtectionStateChanged(IDevice device, WriteProtectionState newProtectionState)
		{
			this.tracing.EnterService(device, newProtectionState);

			WriteProtectionStateData protectionData = WriteProtectionStateData.GetInstance(device);
			// Writing the same state again is ignored, so listeners only hear about real changes.
			if (protectionData.ProtectionState != newProtectionState)
			{
				// The state is stored before listeners run, so a handler that queries the device
				// sees the new value.
				protectionData.ProtectionState = newProtectionState;
				if (this.WriteAccessProtectionStateChanged != null)
				{
					// The event carries only the device; handlers must read the new state back
					// through GetWriteAccessProtectionState or IsWriteProtected.
					this.WriteAccessProtectionStateChanged(this, new DeviceEventArgs(device));
				}
			}

			this.tracing.LeaveService();
		}

		#endregion
	}
}
