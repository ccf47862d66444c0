using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Provides access to a device in online mode.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice
	{
		/// <summary>
		/// Connects to the device.
		/// </summary>
		void Connect();

		/// <summary>
		/// Starts connecting to the device asynchronously.
		/// </summary>
		IAsyncResult BeginConnect(AsyncCallback callback, object state);

		/// <summary>
		/// Completes an asynchronous connect.
		/// </summary>
		void EndConnect(IAsyncResult asyncResult);

		/// <summary>
		/// Whether the device is connected.
		/// </summary>
		bool IsConnected { get; }

		/// <summary>
		/// Disconnects from the device.
		/// </summary>
		void Disconnect();

		/// <summary>
		/// Starts disconnecting from the device asynchronously.
		/// </summary>
		IAsyncResult BeginDisconnect(AsyncCallback callback, object state);

		/// <summary>
		/// Completes an asynchronous disconnect.
		/// </summary>
		void EndDisconnect(IAsyncResult asyncResult);

		/// <summary>
		/// Creates a service for the given command group and command.
		/// </summary>
		ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand);

		/// <summary>
		/// Creates a service for the given command group, command and protocol.
		/// </summary>
		ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, int nProtocolId);

		/// <summary>
		/// Creates a custom service for the given command group, command and protocol.
		/// </summary>
		ICustomServiceWriter CreateCustomService(long lCommandGroup, int nCommand, int nProtocolId);

		/// <summary>
		/// Executes a service synchronously.
		/// </summary>
		IServiceReader ExecuteService(IServiceWriter service);

		/// <summary>
		/// Starts executing a service asynchronously.
		/// </summary>
		IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state);

		/// <summary>
		/// Completes an asynchronous service execution.
		/// </summary>
		IServiceReader EndExecuteService(IAsyncResult asyncResult);

		/// <summary>
		/// Id of the current session.
		/// </summary>
		int SessionId { get; }

		/// <summary>
		/// Reads a part of the list of applications loaded on the device.
		/// </summary>
		string[] ReadApplicationList(int nStartIndex, int nMaxCount);

		/// <summary>
		/// Reads the list of applications loaded on the device.
		/// </summary>
		string[] ReadApplicationList();

		/// <summary>
		/// Deletes an application from the device.
		/// </summary>
		void DeleteApplication(string stApplication);

		/// <summary>
		/// Raised before a login to the device starts.
		/// </summary>
		event BeforeDeviceLoginEventHandler BeforeDeviceLogin;

		/// <summary>
		/// Raised after a login to the device has completed.
		/// </summary>
		event AfterDeviceLoginEventHandler AfterDeviceLogin;

		/// <summary>
		/// Raised before a logout from the device starts.
		/// </summary>
		event BeforeDeviceLogoutEventHandler BeforeDeviceLogout;

		/// <summary>
		/// Raised after a logout from the device has completed.
		/// </summary>
		event AfterDeviceLogoutEventHandler AfterDeviceLogout;
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice2 : IOnlineDevice
	{
		/// <summary>
		/// Variables with prepared values.
		/// </summary>
		IOnlineVarRef[] PreparedVarRefs { get; }

		/// <summary>
		/// Writes the prepared values of the given variables.
		/// </summary>
		void WriteVariables(IOnlineVarRef[] variables);

		/// <summary>
		/// Reads the progress of an asynchronous service.
		/// </summary>
		void GetServiceStatus(IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems);

		/// <summary>
		/// Creates a download of a file to the device.
		/// </summary>
		IFileDownload CreateFileDownload(Stream file, string stTargetFileName);

		/// <summary>
		/// Creates an upload of a file from the device.
		/// </summary>
		IFileUpload CreateFileUpload(Stream file, string stRuntimeFileName);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice3 : IOnlineDevice2
	{
		/// <summary>
		/// Creates a service object for directory operations on the device.
		/// </summary>
		IDirectoryFunctionService CreateDirFunctionService();

		/// <summary>
		/// Creates a handler for the device logger service.
		/// </summary>
		ILoggerServiceHandler CreateLoggerServiceHandler();

		/// <summary>
		/// Shared variants take an owner, so several owners can hold the same connection; each
		/// begin call must be paired with EndSharedConnect.
		/// </summary>
		IAsyncResult BeginSharedConnect(object owner, AsyncCallback callback, object state);

		/// <summary>
		/// Completes a call to BeginSharedConnect and takes its result.
		/// </summary>
		void EndSharedConnect(IAsyncResult asyncResult);

		/// <summary>
		/// Synchronous form of BeginSharedConnect for the given owner.
		/// </summary>
		void SharedConnect(object owner);

		/// <summary>
		/// Releases the shared connection held by the given owner; it must be paired with
		/// EndSharedDisconnect.
		/// </summary>
		IAsyncResult BeginSharedDisconnect(object owner, AsyncCallback callback, object state);

		/// <summary>
		/// Completes a call to BeginSharedDisconnect and takes its result.
		/// </summary>
		void EndSharedDisconnect(IAsyncResult asyncResult);

		/// <summary>
		/// Synchronous form of BeginSharedDisconnect for the given owner.
		/// </summary>
		void SharedDisconnect(object owner);

		/// <summary>
		/// Sets the identification of the device this online device addresses.
		/// </summary>
		void SetDeviceIdentification(IDeviceIdentification deviceId);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice4 : IOnlineDevice3
	{
		/// <summary>
		/// Returns the identifier of the gateway used for the current connection.
		/// </summary>
		Guid GetGatewayInUse();

		/// <summary>
		/// Returns the address used for the current connection.
		/// </summary>
		IDeviceAddress GetDeviceAddressInUse();
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice5 : IOnlineDevice4
	{
		/// <summary>
		/// Adds and removes expressions that are included in monitoring.
		/// </summary>
		void AddMonitoringExpression(IMonitoringExpression monexp);

		void RemoveMonitoringExpression(IMonitoringExpression monexp);

		/// <summary>
		/// Each call creates a new management object for the device.
		/// </summary>
		IDeviceUserManagement CreateUserManagement();

		IDeviceRightsManagement CreateRightsManagement();

		/// <summary>
		/// Returns whether the target reports the given property.
		/// </summary>
		bool HasProperty(TargetProperties tarp);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice6 : IOnlineDevice5
	{
		/// <summary>
		/// User name and password of the current login to the device.
		/// </summary>
		string LoggedOnUsername { get; }

		string LoggedOnPassword { get; }

		/// <summary>
		/// Returns names and states as two arrays that run in parallel.
		/// </summary>
		void ReadApplicationList(out string[] names, out ApplicationState[] states);

		IDeviceTraceManager CreateTraceManager(ITraceObjectFactory factory);

		/// <summary>
		/// Loads the named boot application on the device.
		/// </summary>
		void LoadBootApplication(string stAppName);

		/// <summary>
		/// Registers the named application as a boot application.
		/// </summary>
		void RegisterBootApplication(string stAppName);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice7 : IOnlineDevice6
	{
		/// <summary>
		/// Resets the device to its origin state.
		/// </summary>
		void ResetOrigin();
	}
}
