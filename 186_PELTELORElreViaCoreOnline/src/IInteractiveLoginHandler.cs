using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>Handles interactive logins to a device.</summary>
	[ReleasedInterface()]
	public interface IInteractiveLoginHandler
	{
		/// <summary>
		/// Start an interactive login process. If defined, PELTELOR.ElreVia.OnlineWeb will create 
		/// a web control to login to the device.
		/// </summary>
		/// <param name="mode"><see cref="InteractiveLoginMode"/> describing target login mode</param>
		/// <param name="nTimeoutSeconds">Remaining time for login to succede in seconds. 0 for indefinitely</param>
		/// <param name="stDescription">Description of the login process. Might be used in GUI</param>
		/// <param name="objectGuid">Object Guid of the login object, e.g.: OnlineApplication of loggin in Application object</param>
		void BeginInteractiveLogin(InteractiveLoginMode mode, int nTimeoutSeconds, string stDescription, Guid objectGuid, out string stID);
		
		/// <summary>
		/// Terminate an interactive login process. PELTELOR.ElreVia.OnlineWeb may close its interactive login controls.
		/// </summary>
		void EndInteractiveLogin(bool bSuccess, Exception ex);
		
		/// <summary>
		/// Called by core implementations to know if everything is in place for an 
		/// interactive login. PELTELOR.ElreVia.OnlineWeb might check if the currently
		/// selected proxied gateway is responsible for this gateway guid etc.
		/// </summary>
		bool SkipInteractiveLogin(Guid deviceObjectGuid);
		
		/// <summary>
		/// Return whether user has cancelled the action himself. PELTELOR.ElreVia.OnlineWeb might still 
		/// return true, although the user hasn't actually cancelled anythin himself.
		/// </summary>
		bool CancelledByUser{get;}		
	}
}
