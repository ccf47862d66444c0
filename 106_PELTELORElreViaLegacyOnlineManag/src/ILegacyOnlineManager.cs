/*
 * Declares three layered interfaces for legacy online access: creating watches on variables,
 * resolving expressions and IEC addresses, logging in and out, and raising login and logout
 * events. Each later version inherits the earlier one and only adds members.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.LegacyOnlineManager
{
	[Core.Components.ReleasedInterface]
	public interface ILegacyOnlineManager
	{
		IOnlineVarRef CreateWatch(IVarRef varRef, Guid onlineDeviceGuid);
		bool IsOnline(Guid deviceObjectGuid);
		IVarRef GetVarReference(Guid deviceGuid, string stExpression);
		bool IsLogedIn { get; }
		void Login();
		void Logout();
		ICustomizedAdressInformation GetAdressInformation(string stIecAdress);
		event AfterLoginEventHandler AfterDeviceLogin;
		event AfterLogoutEventHandler AfterDeviceLogout;
	}
	
	[Core.Components.ReleasedInterface]
	public interface ILegacyOnlineManager2 : ILegacyOnlineManager
	{
		event BeforeLoginEventHandler BeforeDeviceLogin;
		event BeforeLogoutEventHandler BeforeDeviceLogout;
	}
	
	[Core.Components.ReleasedInterface]
	public interface ILegacyOnlineManager3 : ILegacyOnlineManager2
	{
		event AfterLoginEventHandler AfterDeviceLogin2;
		
		/// <summary>
		/// Unlike the parameterless Login, these overloads take one device GUID and return a bool.
		/// </summary>
		bool Login(Guid deviceGuid);
		bool Logout(Guid deviceGuid);
		void WriteVariables(Guid deviceGuid, IOnlineVarRef[] variables);
		long GetMonitoringIntervalTicks(Guid deviceGuid);
	}
}
