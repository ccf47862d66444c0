using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Allows to do sending PLCShell commands synchronously 
	/// or asynchronously to the PLC
	/// </summary>
	[ReleasedInterface]
	public interface IPLCShellServiceHandler
	{
		/// <summary>
		/// Allows to execute PLCShell command asynchronously.
		/// This method wraps the invocation of the BeginExecuteService
		/// method of IOnlineDevice2. By using this method there is
		/// no need to create the service manually.
		/// </summary>
		/// <param name="callback">
		/// An optional asynchronous callback, to be called
		/// when service execution is completed. Pass NULL if you do not need a callback.
		/// </param>
		/// <param name="state">
		/// A user-provided object that distinguishes this particular asynchronous read request from other
		/// requests or NULL.
		/// </param>
		/// <param name="stCommand">
		/// Command to be send to the PLC.
		/// </param>
		/// <returns>
		/// Returns status object for polling progress 
		/// </returns>
		IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, Object state, string stCommand);

		/// <summary>
		/// Terminates the service invocation.
		/// For PLC shell commands this will invoke an additional command rs 
		/// to reset the PLC. After this the communication might be lost
		/// and a new online connection has to be initiated.
		/// </summary>
		/// <param name="result">
		/// Result of the previous call to the BeginExecuteShellCommand method.
		/// </param>
		void CancelCommand(IAsyncResult result);

		/// <summary>
		/// Allows to process the response of the PLC after the service command has been finished
		/// </summary>
		/// <remarks>
		/// Version 2.3.9 of the runtime or higher is needed in order to support this feature.
		/// </remarks>
		/// <param name="result">
		/// Result of the previous call to the BeginExecuteShellCommand method, to get the PLC command result 
		/// </param>
		/// <returns>
		/// Returns string to display in the online result window 
		/// </returns>
		string EndExecuteShellCommand(IAsyncResult result);
	}
}
