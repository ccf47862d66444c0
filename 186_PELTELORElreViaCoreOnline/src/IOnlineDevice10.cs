/*
 * Declares the later steps of the versioned online-device contract, IOnlineDevice10 through
 * IOnlineDevice25, each extending the one before. An object implementing a later interface
 * therefore also satisfies every earlier one down to IOnlineDevice. No behavior lives here. Each
 * step only adds members, often overloads or companions of earlier ones, covering disconnection,
 * target identity, monitoring services, operating mode, login state and target description.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice10 : IOnlineDevice9
	{
		/// <summary>
		/// Guid of the device object.
		/// </summary>
		Guid DeviceObjectGuid { get; }
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice11 : IOnlineDevice10
	{
		void ForceDisconnect();

		/// <summary>
		/// Identity comes back as the return value plus three out strings. IOnlineDevice18 declares
		/// an overload that also yields the runtime version.
		/// </summary>
		IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice12 : IOnlineDevice11
	{
		/// <summary>
		/// Same shape as BeginExecuteService on IOnlineDevice, with an extra thread identifier as
		/// the last parameter.
		/// </summary>
		IAsyncResult BeginExecuteThreadedService(IServiceWriter service, AsyncCallback callback, object state, int nThreadID);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice13 : IOnlineDevice12
	{
		/// <summary>
		/// IOnlineDevice15 adds CreateReadMonitoringService2, which takes an IAddressInfo instead
		/// of an IVarRef and reports problems through an out message.
		/// </summary>
		byte[] CreateReadMonitoringService(IVarRef varRef, int id);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice14 : IOnlineDevice13
	{
		/// <summary>
		/// The byte size is returned separately from the list, through uiByteSize.
		/// </summary>
		IList<byte> CreateMonitoring2ReadByteCode(IVarRef varRef, out uint uiByteSize);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice15 : IOnlineDevice14
	{
		long MonitoringIntervalTicks { get; }

		byte[] CreateReadMonitoringService2(IAddressInfo ai, int id, out string stErrorMsg);

		IList<byte> CreateMonitoring2ReadByteCode2(IAddressInfo ai, out uint uiByteSize, out string stErrorMsg);

		bool AreStatusAndMonitoringUpdatesSuspended { get; set; }
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice16 : IOnlineDevice15
	{
		/// <summary>
		/// Unlike ExecuteService on IOnlineDevice, this method takes an explicit timeout.
		/// </summary>
		IServiceReader ExecuteServiceSyncronously(IServiceWriter serviceWriter, TimeSpan timeout);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice17 : IOnlineDevice16
	{
		DeviceOperatingMode OperatingMode { get; }

		/// <summary>
		/// Takes the same enum type that OperatingMode reports.
		/// </summary>
		void SwitchOperatingMode(DeviceOperatingMode mode);

		void Wink();

		bool SendFileDownloadNotificationService(string stApplicationName, FileDownloadNotificationMode mode);

		Version RuntimeSystemVersion { get; }
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice18 : IOnlineDevice17
	{
		event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables;

		/// <summary>
		/// Overload of the IOnlineDevice11 method with an additional out runtime version.
		/// </summary>
		IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName, out Version runtimeVersion);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice19 : IOnlineDevice18
	{
		void ResetLoggedOnUser();

		/// <summary>
		/// Its two arguments correspond by name to LoggedOnUsername and LoggedOnPassword on
		/// IOnlineDevice6, while ResetLoggedOnUser above takes no arguments.
		/// </summary>
		void SetLoggedOnUser(string stUser, string stPassword);

		/// <summary>
		/// Reports success as the return value. Elapsed time and payload size come back through out
		/// parameters.
		/// </summary>
		bool SendEchoService(bool bSendPayload, out TimeSpan duration, out int nPayloadSize);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice20 : IOnlineDevice19
	{
		/// <summary>
		/// Overload of the parameterless ResetOrigin on IOnlineDevice7 that takes a
		/// ResetOriginConfigurations value.
		/// </summary>
		void ResetOrigin(ResetOriginConfigurations configuration);
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice21 : IOnlineDevice20
	{
		/// <summary>
		/// The description is set only through this method, since TargetDescription below has no
		/// setter.
		/// </summary>
		void SetTargetDescription(ITargetDescription targetDescription);

		ITargetDescription TargetDescription { get; }
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice22 : IOnlineDevice21
	{
		/// <summary>
		/// Declared with EventHandler&lt;T&gt;, unlike the BeforeDeviceLogin and AfterDeviceLogin
		/// events on IOnlineDevice, which use their own delegate types.
		/// </summary>
		event EventHandler<DuringDeviceLoginEventArgs> DuringDeviceLogin;
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice23 : IOnlineDevice22
	{
		InitialDeviceUserCredentialsCallback InitialDeviceUserCredentialsCallback { get; set; }
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice24 : IOnlineDevice23
	{
		/// <summary>
		/// Separate from IsConnected on IOnlineDevice.
		/// </summary>
		bool IsLoggedIn { get; }
	}

	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice25 : IOnlineDevice24
	{
		TargetInformation ReadTargetInformation();
	}
}
