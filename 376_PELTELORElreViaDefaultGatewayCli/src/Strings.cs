/*
 * Looks up the gateway client's error and message texts by name in the assembly's embedded
 * resources. It also holds the one TCP/IP driver parameter id that the client reads itself.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// The texts of the gateway client, from Strings.resx.
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// The base name must match the name of the resource embedded in this assembly. Otherwise
		/// lookups fail with MissingManifestResourceException.
		/// </summary>
		private static readonly ResourceManager s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DefaultGatewayClient.Strings", typeof(Strings).Assembly);

		/// <summary>
		/// Culture is null by default, and then GetString uses the current thread's UI culture. A
		/// value set here applies to every later read.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		private static string Get(string stName)
		{
			// GetString returns null when the name is missing from the resources. The lookup runs
			// again on every property read, so nothing is cached here.
			return s_resourceManager.GetString(stName, Culture);
		}

		/// <summary>
		/// Each property name equals its resource key. Renaming a key in the resources without
		/// changing it here makes the property return null.
		/// </summary>
		internal static string ErrCommunicationErrorByName => Get("ErrCommunicationErrorByName");
		internal static string ErrCommunicationErrorByNumber => Get("ErrCommunicationErrorByNumber");
		internal static string ErrConnectionClosedChecksum => Get("ErrConnectionClosedChecksum");
		internal static string ErrConnectionClosedInvalidSession => Get("ErrConnectionClosedInvalidSession");
		internal static string ErrDeviceConnectionClosed => Get("ErrDeviceConnectionClosed");
		internal static string ErrGwClientDllFeatureNotSupported => Get("ErrGwClientDllFeatureNotSupported");
		internal static string ErrGwConnectionClosed => Get("ErrGwConnectionClosed");
		internal static string ErrGwDriverInvalid => Get("ErrGwDriverInvalid");
		internal static string ErrNetFailed => Get("ErrNetFailed");
		internal static string ErrNetInvalidPkg => Get("ErrNetInvalidPkg");
		internal static string ErrNetMsgSize => Get("ErrNetMsgSize");
		internal static string ErrNetNoRoute => Get("ErrNetNoRoute");
		internal static string ErrNetNotConnected => Get("ErrNetNotConnected");
		internal static string ErrNetProtocolID => Get("ErrNetProtocolID");
		internal static string ErrNetTimeout => Get("ErrNetTimeout");
		internal static string ErrNumChannels => Get("ErrNumChannels");
		internal static string ErrParameterTypeUnknown => Get("ErrParameterTypeUnknown");
		internal static string ErrParameterValueMissing => Get("ErrParameterValueMissing");
		internal static string ErrTls_FailedToInit => Get("ErrTls_FailedToInit");
		internal static string ErrTls_GeneralError => Get("ErrTls_GeneralError");
		internal static string ErrTls_NotSupported => Get("ErrTls_NotSupported");
		internal static string Err_CHS_EncryptionNotReadyYet => Get("Err_CHS_EncryptionNotReadyYet");
		internal static string Err_CHS_UnencryptedCommNotSupported => Get("Err_CHS_UnencryptedCommNotSupported");
	}

	/// <summary>
	/// Parameter ids of the TCP/IP gateway driver that the client reads itself.
	/// </summary>
	internal static class PARAM
	{
		/// <summary>
		/// The host name or address of the gateway.
		/// </summary>
		internal const long HostName = 1;
	}
}
