/*
 * Holds gateway constants and translates native ERROR codes into the exception types used by the
 * online layer. ThrowResultException throws in every branch. Known codes map to dedicated
 * exceptions with localized messages, and TLS codes share one exception that names the code. Any
 * other code becomes a DeviceConnectionTerminatedException that names the code or gives its
 * number. The not-connected message can be overridden through environment customization.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Security;


namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Utility class for the Utils-Dll.
	/// </summary>
	internal class Utils
	{
		public static readonly Guid GUID_DRIVERTCPIP    = new Guid("1A7C30B1-CBEF-4374-910E-34758A8B914C");
		/// <summary>
		/// All 64 bits are set, so this is the largest ulong value.
		/// </summary>
		public static readonly ulong	INVALID_HANDLE                      = 0xffffffffffffffff;

        // the max. size of a crypt request without payload data, 24 byte for header
        public const int CRYPT_HEADER_SIZE = 0x18;
        // the max. size of a TLS record size
        public const int CMPOPENSSL_MAX_RECORD_SIZE = 0x4000;
        // the max. size of a record header
        public const int CMPOPENSSL_MAX_HEADER_SIZE = 0x158;
        // the max. size of payload data  
        public static int CMPOPENSSL_MAX_PAYLOAD_SIZE = 0x3ea8;

        /// <summary>
        /// This never returns normally. Even ERR_OK reaches the default branch and throws, so
        /// callers must check for success before calling it.
        /// </summary>
        internal static void ThrowResultException(ERROR errResult)
        {
            switch (errResult)
            {
                case ERROR.ERR_NOTCONNECTED:
                    throw new GWNotConnectedException(Strings.ErrGwConnectionClosed);

                case ERROR.ERR_CONNECTION_CLOSED_BY_PEER:
                case ERROR.ERR_DEVNOTCONNECTED:
                case ERROR.ERR_CONNECTION_CLOSED_BY_TARGET:
				case ERROR.ERR_GATEWAY_NOT_FOUND:
                case ERROR.ERR_NO_ROUTE_ON_GATEWAY:
                case ERROR.ERR_OTHER_GATEWAY_NOT_AVAILABLE:
                    // These peer, target and routing failures share one exception type whose text
                    // can be customized.
                    throw new DeviceNotConnectedException(GetCustomNotConnectedText());

                case ERROR.ERR_NO_FREE_SESSION:
                    throw new DeviceNoMoreChannelsException(Strings.ErrNumChannels);

                case ERROR.ERR_NET_FAILED:
                    throw new OnlineManagerException(Strings.ErrNetFailed);

                case ERROR.ERR_NET_MSG_TOOLARGE:
                    throw new OnlineManagerException(Strings.ErrNetMsgSize);

                case ERROR.ERR_NET_NO_ROUTE:
                    throw new OnlineManagerException(Strings.ErrNetNoRoute);

                case ERROR.ERR_NET_NOT_CONNECTED:
                    throw new GWNotConnectedException(Strings.ErrNetNotConnected);

                case ERROR.ERR_NET_INVALID_PKG:
                    throw new OnlineManagerException(Strings.ErrNetInvalidPkg);

                case ERROR.ERR_NET_TIMEOUT:
                    throw new OnlineManagerException(Strings.ErrNetTimeout);

                case ERROR.ERR_NET_INVALID_PROTOCOL_ID:
                    throw new OnlineManagerException(Strings.ErrNetProtocolID);
                    
                case ERROR.ERR_CHECKSUM_ERROR:
				case ERROR.ERR_COMM_CONNECTION_CLOSED_AFTER_SECURE_ERROR:
                    throw new DeviceConnectionTerminatedException(Strings.ErrConnectionClosedChecksum);

                case ERROR.ERR_INVALID_SESSION_ID:
                    throw new DeviceConnectionTerminatedException(Strings.ErrConnectionClosedInvalidSession);

                //TLS
                case ERROR.ERR_TLS_GENERAL_ERROR:  
                case ERROR.ERR_TLS_TR_SEND_RECORD_FAILED:  
                case ERROR.ERR_TLS_TR_ENCRYPT_FAILED:
                case ERROR.ERR_TLS_TR_DECRYPT_FAILED:
                case ERROR.ERR_TLS_TR_HANDSHAKE_FAILED:
                case ERROR.ERR_TLS_TR_INVALID_CRYPT_REP:
                case ERROR.ERR_TLS_TR_INVALID_CRYPT_REQ:
                case ERROR.ERR_TLS_TR_INVALID_RECV_RECORD_SIZE:
                    // Enum.GetName puts the symbolic name of the code into the message, for
                    // example ERR_TLS_TR_HANDSHAKE_FAILED.
                    throw new TlsCommunicationException(string.Format(Strings.ErrTls_GeneralError, Enum.GetName(typeof(ERROR), errResult)));

                case ERROR.ERR_CHS_ENCRYPTION_NOT_READY:
                    // These two cases pass the numeric code to the exception as well as the
                    // message.
                    throw new OnlineManager2Exception(Strings.Err_CHS_EncryptionNotReadyYet, (int)errResult);

                case ERROR.ERR_COMM_TLS_UNENCRYPTED_COMM_NOT_SUPPORTED:
                    throw new OnlineManager2Exception(Strings.Err_CHS_UnencryptedCommNotSupported, (int)errResult);

                default:
                    // Codes that have a declared enum name are formatted by name and all others by
                    // integer value, so a code outside the enum still produces a message.
                    if (Enum.IsDefined(typeof(ERROR), (int)errResult))
                    {
						throw new DeviceConnectionTerminatedException(string.Format(Strings.ErrCommunicationErrorByName, errResult));
                    }
                    else
                    {
                        throw new DeviceConnectionTerminatedException(string.Format(Strings.ErrCommunicationErrorByNumber, (int)errResult));
                    }           
            }
        }

		/// <summary>
		/// The built-in message is replaced only when the customization environment exists, returns
		/// an OnlineManager value for DeviceNotConnectedExceptionText, and that value is not blank.
		/// If the environment is missing, the null-conditional yields false.
		/// </summary>
		internal static string GetCustomNotConnectedText()
		{
			string text = Strings.ErrDeviceConnectionClosed;
			string str = null;
			if ((APEnvironment.EnvironmentForCustomization?.TryGetValue("OnlineManager", "DeviceNotConnectedExceptionText", out str) ?? false) && !string.IsNullOrWhiteSpace(str))
			{
				text = str;
			}
			return text;
		}
    }
}
