/*
 * Turns result codes from the online layer into user-facing messages or typed exceptions, and
 * supplies 32-bit packed version numbers. The two error methods use the same resource strings for
 * the codes they share, but ThrowResultException handles a few more codes explicitly, such as
 * BreakpointNotDeleted, LicenseMissing, OperationDenied and Duplicate. GetResultExceptionString
 * sends those codes to its generic default text. GetProgrammingSystemVersion computes its value on
 * the first call and caches it in the two static fields at the end of the class. WasteSomeTime
 * waits while keeping the Windows Forms message loop running.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.OnlineManager
{
	static class OnlineUtility
	{
		// Return a message for a network error code
		internal static string GetResultExceptionString(ERROR errResult)
		{
			// Any code not listed below reaches the default branch, so every value, even one
			// outside the enum, gets a message.
			switch( errResult )
			{
				case ERROR.Ok:
					return "OK";
				case ERROR.AppNotCreated:	// == L7ENDPCREATE
					return Strings.AppInvalidException;
				case ERROR.L7UnknownCmdGrp:
					return Strings.L7UnknownCmdException;
				case ERROR.L7UnknownCmd:
				// NotSupported deliberately shares the unknown-command text rather than having its
				// own.
				case ERROR.NotSupported:	// Download was rejected in queuing app, because the same application is already being downloaded
					return Strings.L7UnknownCmdException;
				case ERROR.AppBPConditionTooComplex:
					return Strings.BreakpointConditionTooComplex;
				case ERROR.AppBPInterpCodeTooComplex:
					return Strings.BreakpointCodeTooComplex;
				case ERROR.AppBPBreakpointNotSet:
					return Strings.BreakpointNotSet;
				case ERROR.AppReadOnly:
					return Strings.Error_ApplicationInReadOnlyMode;
				case ERROR.LicenseExceeded:			// FENVAVEL_startApplication failed, because ElreViaEXE was started without dongle - additionally concrete error code from ElreViaEXE was replaced by ERROR.LicenseExceeded
					return Strings.Error_LicenseExceeded;
				case ERROR.NetFailed:
					return Strings.ErrNetFailed;
				case ERROR.NetMsgSize:
					return Strings.ErrNetMsgSize;
				case ERROR.NetNoRoute:
					return Strings.ErrNetNoRoute;
				case ERROR.NetNotConnected:
					return Strings.ErrNetNotConnected;
				case ERROR.NetPkgInvalid:
					return Strings.ErrNetInvalidPkg;
				case ERROR.NetTimeout:
					return Strings.ErrNetTimeout;
				case ERROR.NetProtocolid:
					return Strings.ErrNetProtocolID;
				case ERROR.TLS_INTERNAL:
				case ERROR.TLS_RAND_NOT_INIT:
				case ERROR.TLS_IO_CONNECTION_CLOSED:
				case ERROR.TLS_IO_RETRY:
				case ERROR.TLS_IO_SYSTEM:
				case ERROR.TLS_CERT_INVALID:
				case ERROR.TLS_CERT_SELFSIGNED:
				case ERROR.TLS_CERT_EXPIRED:
					// All TLS codes share one format string with the enum member name inserted, so
					// TLS_CERT_EXPIRED yields the general TLS text naming TLS_CERT_EXPIRED.
					return String.Format(Strings.ErrTls_GeneralError, Enum.GetName(typeof(ERROR), errResult));
				case ERROR.CHSEncryptionNotReadyYet:
					return Strings.Err_CHS_EncryptionNotReadyYet;
				case ERROR.CHSProtocol:
					return Strings.Err_CHS_UnencryptedCommNotSupported;
				case ERROR.CHSClosed:
					return Strings.ErrorSyncServiceFailedChannelNotConnected;
				default:
					// Declared codes are formatted with both their name and their value; a value
					// with no enum member, such as a raw number received from a device, is shown
					// by number only.
					if (Enum.IsDefined(typeof(ERROR), (int)errResult))
						return String.Format(Strings.CommunicationErrorByName, Enum.GetName(typeof(ERROR), errResult), errResult);
					else
						return String.Format(Strings.CommunicationErrorByNumber, (int)errResult);
			}
		}	//GetResultExceptionString

		// Throw exception for network error code
		internal static void ThrowResultException(ERROR errResult)
		{
			// Ok is the only code that returns normally; every other code throws, so callers can
			// pass any result straight in after an operation.
			switch( errResult )
			{
				case ERROR.Ok:
					break;
				case ERROR.AppNotCreated:	// == L7ENDPCREATE
					throw new AppInvalidException( Strings.AppInvalidException, "" );
				case ERROR.L7UnknownCmdGrp:
					// The flag separates an unknown command group (true) from an unknown single
					// command (false).
					throw new UnknownCommandException( Strings.L7UnknownCmdException, true );
				case ERROR.L7UnknownCmd:
				case ERROR.NotSupported:	// Download was rejected in queuing app, because the same application is already being downloaded
					throw new UnknownCommandException( Strings.L7UnknownCmdException, false );
				case ERROR.AppBPConditionTooComplex:
					throw new OnlineManagerException( Strings.BreakpointConditionTooComplex );
				case ERROR.AppBPInterpCodeTooComplex:
					throw new OnlineManagerException( Strings.BreakpointCodeTooComplex );
				case ERROR.AppBPBreakpointNotSet:
					throw new OnlineManagerException( Strings.BreakpointNotSet );
				case ERROR.AppBPBreakpointNotDeleted:
					throw new OnlineManagerException(Strings.BreakpointNotDeleted);
				case ERROR.AppReadOnly:
					throw new OnlineManagerException(Strings.Error_ApplicationInReadOnlyMode);
				// LicenseMissing falls through to the LicenseExceeded case, so both codes raise
				// the same exception type and message.
				case ERROR.LicenseMissing:		// = CD_ERROR_LICENSE_MISSING
					// if subsystem runs without licenses even this error code LICENSE_MISSING may be returned in some cases
				case ERROR.LicenseExceeded:			// FENVAVEL_startApplication failed, because ElreViaEXE was started without dongle - additionally concrete error code from ElreViaEXE was replaced by ERROR.LicenseExceeded
					throw new LicenseExceededException(Strings.Error_LicenseExceeded);
				
				case ERROR.NetFailed:
					throw new OnlineManagerException(Strings.ErrNetFailed);
				case ERROR.NetMsgSize:
					throw new OnlineManagerException(Strings.ErrNetMsgSize);
				case ERROR.NetNoRoute:
					throw new OnlineManagerException(Strings.ErrNetNoRoute);
				case ERROR.NetNotConnected:
					throw new OnlineManagerException(Strings.ErrNetNotConnected);
				case ERROR.NetPkgInvalid:
					throw new OnlineManagerException(Strings.ErrNetInvalidPkg);
				case ERROR.NetTimeout:
					throw new OnlineManagerException(Strings.ErrNetTimeout);
				case ERROR.NetProtocolid:
					throw new OnlineManagerException(Strings.ErrNetProtocolID);
				case ERROR.TLS_INTERNAL:
				case ERROR.TLS_RAND_NOT_INIT:
				case ERROR.TLS_IO_CONNECTION_CLOSED:
				case ERROR.TLS_IO_RETRY:
				case ERROR.TLS_IO_SYSTEM:
				case ERROR.TLS_CERT_INVALID:
				case ERROR.TLS_CERT_SELFSIGNED:
				case ERROR.TLS_CERT_EXPIRED:
					// A dedicated exception type lets callers catch TLS failures apart from other
					// OnlineManagerException errors.
					throw new TlsCommunicationException(String.Format(Strings.ErrTls_GeneralError, Enum.GetName(typeof(ERROR), errResult)));
				case ERROR.OperationDenied:
					throw new OnlineManagerException(Strings.Err_OperationDenied);
				case ERROR.Duplicate:
					throw new OnlineManagerException(Strings.Err_Duplicate);
				case ERROR.CHSEncryptionNotReadyYet:
					throw new OnlineManagerException(Strings.Err_CHS_EncryptionNotReadyYet);
				case ERROR.CHSProtocol:
					throw new OnlineManagerException(Strings.Err_CHS_UnencryptedCommNotSupported);
				case ERROR.CHSClosed:
					throw new OnlineManagerException(Strings.ErrorSyncServiceFailedChannelNotConnected);
				default:
					// Same name-or-number fallback as in GetResultExceptionString, but thrown as
					// an OnlineManagerException.
					if (Enum.IsDefined(typeof(ERROR), (int)errResult))
						throw new OnlineManagerException(String.Format(Strings.CommunicationErrorByName, Enum.GetName(typeof(ERROR), errResult), errResult));
					else
						throw new OnlineManagerException(String.Format(Strings.CommunicationErrorByNumber, (int)errResult));
			}
		}	// ThrowResultException

		// Return version of compiler, consider compiler version setting
		internal static uint GetCompilerVersion()
		{
			Version version = APEnvironment.CompilerVersionMgr.CompilerVersionToUse();
			return (uint)(version.Major << 24 | version.Minor << 16 | version.Build << 8 | version.Revision);
		}

		// Returns version of the current Programming System
		internal static uint GetProgrammingSystemVersion()
		{
			// The value is resolved only once; later calls return the cached _uiVersion without
			// touching customization or reflection again.
			if (_bVersionInitialised == false)
			{
				// check OEMCustomization - avoids '3SOEM' file and is used by code generator in same situations
				if (APEnvironment.Engine.OEMCustomization.HasValue("OnlineManager", "ProgrammingSystemVersion"))
				{
					object oValue = APEnvironment.Engine.OEMCustomization.GetValue("OnlineManager", "ProgrammingSystemVersion");
					// Only a boxed uint is accepted; a value of any other type is ignored and the
					// assembly version is used instead.
					if (oValue is uint)
					{
						_uiVersion = (uint)oValue;
						_bVersionInitialised = true;
						return _uiVersion;
					}
				}

				try
				{
					// Uses the version string of the assembly containing this class, converted to
					// a number by ConvertHelper.
					_uiVersion = PELTELOR.ElreVia.OnlineManager.ConvertHelper.ConvertVersionToNumber(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
				}
				catch {;}
				// Set even when the conversion threw, so a failure is not retried and the initial
				// _uiVersion value is kept for the rest of the run.
				_bVersionInitialised = true;
			}
			return _uiVersion;
		}	// GetProgrammingSystemVersion

		// Waste <nMSec> of time in a clean way
		internal static void WasteSomeTime(int nMSec)
		{
			TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, nMSec);
			DateTime dateTimeEnd = DateTime.Now;
			// Spins until the span has elapsed, calling DoEvents so UI messages keep being
			// processed; with nMSec zero or negative the condition is false at once and the method
			// returns immediately.
			while (DateTime.Now - dateTimeEnd < timeSpan)
				System.Windows.Forms.Application.DoEvents();
		}	// WasteSomeTime

		/// <summary>
		/// Fallback returned when neither the customization setting nor the assembly version
		/// conversion provides a value.
		/// </summary>
		static uint	_uiVersion = 0x03000101;
		/// <summary>
		/// Guards the lazy initialisation in GetProgrammingSystemVersion.
		/// </summary>
		static bool _bVersionInitialised = false;
	}	// class OnlineUtility
}	// OnlineManager
