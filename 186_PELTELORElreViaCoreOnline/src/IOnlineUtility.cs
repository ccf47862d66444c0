using System;
using System.Net;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Provides utility methods for online operations.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineUtility
	{
		/// <summary>
		/// This method tries to resolve the online error code returned by deviceinstance class.
		/// Only registered components are become the event. If no special component
		/// could not given a text, so this method return false.
		/// </summary>
		/// <param name="errorCode">
		/// Error code from device which should be explained otherwise.
		/// </param>
		/// <param name="errorText">
		/// Clear error text for this error code.
		/// </param>
		/// <returns>
		/// Return trueif a special component found. Otherwhise false is returned.
		/// </returns>
		bool TryGetServiceErrorString(ushort errorCode, out string errorText);
	}

	/// <summary>
	/// This component extends the <c>IOnlineUtility</c> interface with additional methods for resolving an IP from a DNS lookup.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineUtility2: IOnlineUtility
	{
		/// <summary>
		///  Resolve a target DNS to an IP address.
		/// </summary>
		/// <param name="dns">Domain name of the target device to resolve</param>
		/// <param name="ip">Output IPAddress</param>
		bool TryGetIpFromDns(string dns, out IPAddress ip, out UInt16 port);

		/// <summary>
		/// Check if the given string is a valid DNS.
		/// </summary>
		/// <param name="dns">string to be check.</param>
		/// <returns>true if the given string is correct an valid DNS, else false</returns>
		bool IsValidDns(string dns);
	}
}
