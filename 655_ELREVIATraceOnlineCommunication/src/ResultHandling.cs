/*
 * Turns an online ERROR code into an exception with a localized message. ERROR.Ok returns
 * normally, so the method can be called on any reply code and throws only for failures.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;

namespace ELREVIA.TraceOnlineCommunication
{
	internal static class ResultHandling
	{
		internal static void ThrowResultException(ERROR errResult)
		{
			switch (errResult)
			{
				case ERROR.Ok:
					break;
				case ERROR.AppNotCreated:
					throw new AppInvalidException(Resources.Strings.AppInvalidException, "");
				// An unknown command group is flagged true; an unknown command or NotSupported
				// share the same message with the flag false.
				case ERROR.L7UnknownCmdGrp:
					throw new UnknownCommandException(Resources.Strings.L7UnknownCmdException, true);
				case ERROR.L7UnknownCmd:
				case ERROR.NotSupported:
					throw new UnknownCommandException(Resources.Strings.L7UnknownCmdException, false);

				// Breakpoint, read-only application and license errors each get their own
				// OnlineManagerException text; LicenseMissing and LicenseExceeded share one
				// message.
				case ERROR.AppBPConditionTooComplex:
					throw new OnlineManagerException(Resources.Strings.BreakpointConditionTooComplex);
				case ERROR.AppBPInterpCodeTooComplex:
					throw new OnlineManagerException(Resources.Strings.BreakpointCodeTooComplex);
				case ERROR.AppBPBreakpointNotSet:
					throw new OnlineManagerException(Resources.Strings.BreakpointNotSet);
				case ERROR.AppBPBreakpointNotDeleted:
					throw new OnlineManagerException(Resources.Strings.BreakpointNotDeleted);
				case ERROR.AppReadOnly:
					throw new OnlineManagerException(Resources.Strings.Error_ApplicationInReadOnlyMode);
				case ERROR.LicenseMissing:
				case ERROR.LicenseExceeded:
					throw new OnlineManagerException(Resources.Strings.Error_LicenseExceeded);

				// Network errors map one to one onto their own messages.
				case ERROR.NetFailed:
					throw new OnlineManagerException(Resources.Strings.ErrNetFailed);
				case ERROR.NetMsgSize:
					throw new OnlineManagerException(Resources.Strings.ErrNetMsgSize);
				case ERROR.NetNoRoute:
					throw new OnlineManagerException(Resources.Strings.ErrNetNoRoute);
				case ERROR.NetNotConnected:
					throw new OnlineManagerException(Resources.Strings.ErrNetNotConnected);
				case ERROR.NetPkgInvalid:
					throw new OnlineManagerException(Resources.Strings.ErrNetInvalidPkg);
				case ERROR.NetTimeout:
					throw new OnlineManagerException(Resources.Strings.ErrNetTimeout);
				case ERROR.NetProtocolid:
					throw new OnlineManagerException(Resources.Strings.ErrNetProtocolID);
				// All TLS codes share one TlsCommunicationException whose message carries the enum
				// name, e.g. TLS_CERT_EXPIRED.
				case ERROR.TLS_INTERNAL:
				case ERROR.TLS_RAND_NOT_INIT:
				case ERROR.TLS_IO_CONNECTION_CLOSED:
				case ERROR.TLS_IO_RETRY:
				case ERROR.TLS_IO_SYSTEM:
				case ERROR.TLS_CERT_INVALID:
				case ERROR.TLS_CERT_SELFSIGNED:
				case ERROR.TLS_CERT_EXPIRED:
					throw new TlsCommunicationException(string.Format(Resources.Strings.ErrTls_GeneralError, Enum.GetName(typeof(ERROR), errResult)));
				case ERROR.OperationDenied:
					throw new OnlineManagerException(Resources.Strings.Err_OperationDenied);
				case ERROR.Duplicate:
					throw new OnlineManagerException(Resources.Strings.Err_Duplicate);
				// The CHSClosed code reuses the channel-not-connected message of the sync service.
				case ERROR.CHSEncryptionNotReadyYet:
					throw new OnlineManagerException(Resources.Strings.Err_CHS_EncryptionNotReadyYet);
				case ERROR.CHSProtocol:
					throw new OnlineManagerException(Resources.Strings.Err_CHS_UnencryptedCommNotSupported);
				case ERROR.CHSClosed:
					throw new OnlineManagerException(Resources.Strings.ErrorSyncServiceFailedChannelNotConnected);
				case ERROR.NoAccessRights:
					throw new OnlineManagerException(Resources.Strings.Err_NoAccessToOperation);
				default:
					// For other codes, a value that names an ERROR member gets a message with both
					// name and value. A raw number outside the enum gets a message with only the
					// number.
					if (Enum.IsDefined(typeof(ERROR), (int)errResult))
						throw new OnlineManagerException(string.Format(Resources.Strings.CommunicationErrorByName, Enum.GetName(typeof(ERROR), errResult), errResult));
					else
						throw new OnlineManagerException(string.Format(Resources.Strings.CommunicationErrorByNumber, (int)errResult));
			}
		}
	}
}
