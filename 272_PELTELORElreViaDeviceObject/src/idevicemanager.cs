using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	[ReleasedInterface]
	public interface IDeviceManager
	{
		/// <summary>
		/// <para>Creates an instance of IDeviceManagerBuffer which allows to track all objects implementing IDeviceObject interface projectwide</para>
		/// <para>Dispose the buffer when it is no longer used</para>
		/// </summary>
		/// <param name="match">filter method: return true if the object shall be tracked, else false</param>
		IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match);

		/// <summary>
		/// <para>Gets a list with all child devices of an explicit connector (eg. subslots)</para>
		/// </summary>
		/// <param name="parentCon">parent connector object</param>
		/// <returns>list if child devices</returns>
		IEnumerable<IDeviceManagerInfo> GetChildDevices(IConnector parentCon);
		
		/// <summary>
		/// <para>Gets the device that is responsible for an explicit connector</para>
		/// <para>Searches upwards through the device tree</para>
		/// </summary>
		/// <param name="iConnector"></param>
		/// <returns>responsible device</returns>
		IDeviceManagerInfo GetParent(IConnector iConnector);

		/// <summary>
		/// <para>Create a device info info object for specified meta object</para>
		/// </summary>
		/// <param name="iObject"></param>
		/// <returns>IDeviceManagerInfo</returns>
		/// <exception cref="ArgumentNullException">iObject is null</exception>
		IDeviceManagerInfo CreateInfo(IObject iObject);

		/// <summary>
		/// <para>Create a device info info object for specified meta object</para>
		/// </summary>
		/// <param name="projectHandle">handle of project</param>
		/// <param name="guid">guid of object</param>
		/// <returns>IDeviceManagerInfo</returns>
		IDeviceManagerInfo CreateInfo(int projectHandle, Guid guid);
		
		/// <summary>
		/// Event raised at the beginning of an update operation. 
		/// Update is cancelable
		/// Makes a STRUCTURAL change
		/// </summary>
		event DeviceCancelEventHandler DeviceUpdating;

		/// <summary>
		/// Event raised after successful update operation (old to new)
		/// Makes a STRUCTURAL change
		/// </summary>
		event DeviceEventHandler DeviceUpdated;

		/// <summary>
		/// Event raised at the beginning of a plug operation. 
		/// Plugging is cancelable
		/// Makes a STRUCTURAL change
		/// </summary>
		event DeviceCancelEventHandler DevicePlugging;

		/// <summary>
		/// Event raised after successful plug operation (old to new)
		/// Makes a STRUCTURAL change
		/// </summary>
		event DeviceEventHandler DevicePlugged;
	}

	/// <summary>
	/// <para>Extended device manager interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManager2 : IDeviceManager
	{
		#region CreateDeviceDialog

		/// <summary>
		/// <para>Creates an instance of a ICreateDeviceDialog implementation specific to the passed target object</para>
		/// <para>Returns null, if no ICreateDeviceDialog implementation could be found</para>
		/// </summary>
		/// <param name="target">target of add device operation</param>
		/// <param name="customFilter">custom filter or null</param>
		/// <returns>instance of ICreateDeviceDialog or null</returns>
		ICreateDeviceDialog GetCreateDeviceDialog(IMetaObject target, IDeviceCatalogueFilter customFilter);

		#endregion
	}

	/// <summary>
	/// <para>Extended device manager interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManager3 : IDeviceManager2
	{
		#region ChangeActiveChildConnector

		/// <summary>
		/// <para>Changes the active connector of a connector group</para>
		/// <para>Exceptions will be thrown in case of errors.</para>
		/// </summary>
		/// <param name="projectHandle">project handle</param>
		/// <param name="deviceGuid">GUID of device</param>
		/// <param name="connectorID">connector id</param>
		void ChangeActiveChildConnector(int projectHandle, Guid deviceGuid, int connectorID);

		#endregion ChangeActiveChildConnector
	}

	/// <summary>
	/// <para>Extended device manager interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManager4 : IDeviceManager3
	{
		#region CheckIOChannelIsUpdated

		/// <summary>
		/// <para>Checks if the io channel is up to date</para>
		/// <para>False if the current used datatype for the 
		/// channel-mapping is different than the current
		/// selected value in the io configuration</para>
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="appGuid"></param>
		/// <param name="stChannelVariable"></param>
		/// <returns>true if the channel is up to date</returns>
		bool CheckIOChannelIsUpdated(int nProjectHandle, Guid appGuid, string stChannelVariable);

		#endregion
	}

	/// <summary>
	/// <para>Extended device manager interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManager5 : IDeviceManager4
	{
		#region DeviceShowException

		/// <summary>
		/// <para>Raised when ShowExceptionMessage, ECs message or ExceptionMessageBox was called.</para>
		/// <para>Occurs in io-mapping, CompileContext, external device converters and 
		/// if an exception occured by calling this methods by the compiler coptions that
		/// are initialized by parameters.</para>
		/// </summary>
		event DeviceShowExeptionHandler DeviceShowException;

		#endregion

		#region IsPLCOpenXMLImport

		/// <summary>
		/// <para>Returns, weather an xml io-mapping import is in progress or not.</para>
		/// </summary>
		bool IsPLCOpenXMLImport { get; }

		#endregion
	}	

	/// <summary>
	/// <para>Extended device manager interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManager6 : IDeviceManager5
	{
		#region DeviceAddressChanging

		/// <summary>
		/// <para>Raised before the io-addresses of the device EC will be updated</para>
		/// </summary>
		event DeviceAddressChangingEventHandler DeviceAddressChanging;

		#endregion
	}	

	/// <summary>
	/// <para>Extended device manager interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManager7 : IDeviceManager6
	{
		#region logical ids

		/// <param name="nProjectHandle">handle of the project</param>
		/// <param name="guidToIgnore">ignore a guid</param>
		/// <returns>a collection of all used logical ids</returns>
		ICollection<uint> GetLogicalIdentifications(int nProjectHandle, Guid guidToIgnore);

		#endregion
	}

	/// <summary>
	/// <para>Extended device manager interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManager8 : IDeviceManager7
	{
		#region UpdateDevice Event

		/// <summary>
		/// Event raised at the beginning of an update operation. 
		/// Update is cancelable
		/// Makes a STRUCTURAL change
		/// event for applications that listen to all projects need to setup when IsPrimaryProject is set
		/// no longer always raised.
		/// 
		/// The passed IDeviceCancelEventArgs should not be cached since it's object is returned on a pool that frequently gets filled/emptied.
		/// 
		/// </summary>
		event EventHandler<DeviceCancelEventArgs> UpdateDeviceRemoving;

		#endregion


		#region Project Specific Event Propagation 

		/// <summary>
		/// For performance reasons some applications might be interested to subscribe some device related events only for the primary project
		/// This property can be set for a project. Afterwards, all events related to device objects will only be fired
		/// for the primary (active) project. Events applying to non primary projects are not fired anymore 
		/// (including for application
		/// contained within the device)
		/// </summary>
		bool SkipObjectEventsForNonPrimaryProjects { get; set; }

		#endregion Project Specific Event Propagation
	}
	
	/// <summary>
	/// <para>Extended device manager interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManager9 : IDeviceManager8
	{
		#region gateway

		/// <summary>
		/// <para>Event raised when the ObjectManager is starting to rename a logical device.</para>
		/// <para>Sender: The setting device of the logical device.</para>
		/// <para>EventArgs: LogicalDeviceCancelEventArgs. You can cancel or suppress the name change.</para>
		/// </summary>
		event EventHandler<LogicalDeviceCancelEventArgs> LogicalDeviceRenaming;

		#endregion
	}
	
	/// <summary>
	/// <para>Extended device manager interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManager10 : IDeviceManager9
	{
		/// <summary>Gets the configured plc device of a concrete project</summary>
		/// <param name="nProjectHandle">project handle</param>
		/// <param name="ObjectGuid">object guid</param>
		/// <returns>PlcDevice object (proxy) or null</returns>		
		IMetaObjectStub GetPlcDevice(int nProjectHandle, Guid ObjectGuid);
	}
	
	/// <summary>
	/// <para>Extended device manager interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManager11 : IDeviceManager10
	{
		/// <summary>Get the active child connector of a device</summary>
		/// <param name="device">the device</param>
		/// <returns>the connection object</returns>		
		IConnector ActiveChildConnector(IDeviceObject device);
	}
}
