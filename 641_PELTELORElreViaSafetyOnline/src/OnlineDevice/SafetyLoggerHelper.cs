/*
 * Resolves safety logger names and software component names from the string table of the device
 * object behind a SafetyOnlineDevice. Each lookup fetches that device object anew through
 * CommHelper. Exceptions from ResolveString are swallowed, and when no table is found the result
 * is an empty string for logger names and null for component names. Logger IDs are fixed: 0 for
 * the device logger and 1 for the application logger.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
	internal static class SafetyLoggerHelper
	{
		private enum LoggerIDs
		{
			DEVICE = 0,
			APPLICATION = 1
		}

		internal static int DevLoggerId
		{
			get { return (int)LoggerIDs.DEVICE; }
		}

		internal static int AppLoggerId
		{
			get { return (int)LoggerIDs.APPLICATION; }
		}

		private const string SRTS_NAMESPACE = "safety_sil3";
		private const string LOG_DEVICE_ID = "devicelogger";
		private const string LOG_APP_ID = "applicationlogger";

		internal static string GetDevLoggerName(SafetyOnlineDevice sonldev)
		{
			string sDevLoggerName = string.Empty;
			IStringTable2 loggerTable = GetDeviceDescriptionStringTable(sonldev);

			if (loggerTable != null)
			{
				try
				{
					loggerTable.ResolveString(SRTS_NAMESPACE, LOG_DEVICE_ID, string.Empty, out sDevLoggerName);
				}
				catch { }
			}
			return sDevLoggerName;
		}

		internal static string GetAppLoggerName(SafetyOnlineDevice sonldev)
		{
			string sAppLoggerName = string.Empty;
			IStringTable2 loggerTable = GetDeviceDescriptionStringTable(sonldev);

			if (loggerTable != null)
			{
				try
				{
					loggerTable.ResolveString(SRTS_NAMESPACE, LOG_APP_ID, string.Empty, out sAppLoggerName);
				}
				catch { }
			}
			return sAppLoggerName;
		}

		internal static int GetLoggerIdByName(SafetyOnlineDevice sonldev, string loggername)
		{
			// The device ID wins when both names resolve to the same string, because it is tested
			// first. When neither matches, the result is -1.
			if (loggername == GetDevLoggerName(sonldev))
			{
				return DevLoggerId;
			}
			else if (loggername == GetAppLoggerName(sonldev))
			{
				return AppLoggerId;
			}
			return -1;
		}

		internal static string GetSWComponent(SafetyOnlineDevice sonldev, uint nCmpId)
		{
			string sCmpName = null;
			string nameSpace = "safety_sil3_srts_componentids";
			string srtsnameSpace = "safety_sil3_sal_componentids";

			IStringTable2 loggerTable = GetDeviceDescriptionStringTable(sonldev);
			if (loggerTable != null)
			{
				try
				{
					// The second namespace is queried only when the first lookup returns false, so
					// a key present in both resolves from the first.
					if (!loggerTable.ResolveString(nameSpace, nCmpId.ToString(), string.Empty, out sCmpName))
					{
						loggerTable.ResolveString(srtsnameSpace, nCmpId.ToString(), string.Empty, out sCmpName);
					}
				}
				catch { }
			}

			return sCmpName;
		}

		/// <summary>
		/// Returns null when no device object exists for the GUID. Every caller then skips its
		/// lookup and keeps its default.
		/// </summary>
		private static IStringTable3 GetDeviceDescriptionStringTable(SafetyOnlineDevice sonldev)
		{
			IDeviceObject7 deviceObject = CommHelper.GetDeviceObject(sonldev.DeviceObjectGuid);

			IStringTable3 stringTable = null;

			if (deviceObject != null)
				stringTable = deviceObject.StringTable3;

			return stringTable;
		}
	}
}
