using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Provides methods to show the online user interface or to configure object dependencies.</summary>
	[ReleasedInterface]
	public interface IOnlineUIServices
	{
		/// <summary>
		/// In a project or offline this service must be called once before a call to SelectOnlineState
		/// to preselect the object configuration.</summary>
		/// <param name="onlineState"><see cref="OnlineState"/></param>
		void BeginPreselectOnlineState (OnlineState onlineState);
		/// <summary>
		/// Terminates the use of BeginPreselectOnlineState.</summary>
		void EndPreselectOnlineState();
		/// <summary>
		/// Online configuration: Select online state
		/// Method call opens dialog</summary>
		/// <param name="nProjectHandle">Handle of project of validity of <paramref name="objectGuid"/>, may be 0</param>
		/// <param name="objectGuid">e.g. guid of device with online configuration or predefined Service</param>
		/// <param name="onlineState"><see cref="OnlineState"/></param>
		/// <returns>True if successful, e.g. OnlineState is to be changed</returns>
		bool SelectOnlineState (int nProjectHandle, Guid objectGuid, out OnlineState onlineState);
		/// <summary>
		/// Online configuration: Select online state with <see cref="IInstanceFormatter"/>
		/// Method call opens dialog</summary>
		/// <param name="nProjectHandle">Handle of project of validity of <paramref name="objectGuid"/>, may be 0</param>
		/// <param name="objectGuid">e.g. guid of device with online configuration or predefined Service</param>
		/// <param name="formatter"><see cref="IInstanceFormatter"/>, may be null</param>
		/// <param name="onlineState"><see cref="OnlineState"/></param>
		/// <returns>True if successful, e.g. OnlineState is to be changed</returns>
		bool SelectOnlineStateFormatted (int nProjectHandle, Guid objectGuid, IInstanceFormatter formatter, out OnlineState onlineState);
	}
	
	/// <summary>
	/// This interface extends the services to report login or logout.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineUIServices2 : IOnlineUIServices
	{
		/// <summary>
		/// Invokes after a login to a device.</summary>
		event AfterLoginEventHandler AfterLogin;
		/// <summary>
		/// Invokes after a logout of a device.</summary>
		event AfterLogoutEventHandler AfterLogout;
	}	

	/// <summary>
	/// This interface extends the services to enable login from settings of other projects.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineUIServices3 : IOnlineUIServices2
	{
		/// <summary>
		/// Start login to device</summary>
		/// <param name="appGuid">Guid of application</param>
		void Login(Guid appGuid);
	}

	/// <summary>
	/// This interface extends the services by a function determining whether a device is used online.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineUIServices4 : IOnlineUIServices3
	{
		/// <summary>
		/// Test wether an object is used online</summary>
		/// <param name="mos">Object to test</param>
		bool IsUsedOnline(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos);
	}

	/// <summary>
	/// This interface extends the services for allowing online modification.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineUIServices5 : IOnlineUIServices4
	{
		/// <summary>
		/// Signals that an application is about to allow online modifications by the user.
		/// Queries the application being logged in whether it is safe for modifications</summary>
		void BeginAllowOnlineModification();

		/// <summary>
		/// Signals that the application has finished the online modification attempt
		/// Queries the application being logged in whether it is safe for modifications</summary>
		void EndAllowOnlineModification();
	}
}
