/*
 * Gathers shared helpers for the safety online code: environment and user lookup, call-stack
 * inspection, CRC chaining over monitoring variable paths and raw data, mapping of compiled IEC
 * types to monitoring sizes and codes, and guarded debug output. SafetyOptionHelper persists two
 * option lists through the static option keys held by Helper: boot application records per device
 * and connection identities per object guid. Each of its option accesses reads or rewrites the
 * whole ArrayList under a fixed value name, and all but SetDeviceConnectIdent call
 * CommHelper.InitializeOptions first. SrtsLogEntry and ConditionalActivateMessagesAttribute are
 * plain data holders.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Editors;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.UserManagement;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

using System.Runtime.InteropServices;
using PELTELOR.ElreVia.SafetyOnline.SK1;


namespace PELTELOR.ElreVia.SafetyOnline
{
	/// <summary>
	/// Can be applied to any target, several times, and is not inherited; the parameterless form
	/// leaves Condition null.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.All, Inherited = false, AllowMultiple = true)]
	public class ConditionalActivateMessagesAttribute : System.Attribute
	{
		string _condition;

		public ConditionalActivateMessagesAttribute()
		{
		}

		public ConditionalActivateMessagesAttribute(string condition)
		{
			this._condition = condition;
		}

		public string Condition
		{
			get
			{
				return _condition;
			}
		}
	}

	/// <summary>
	/// Holds one log record: time reference, level, component and description ids, an info type, a
	/// 20-byte info payload and an end-of-log flag, filled through setters and CopyInfo.
	/// </summary>
	internal class SrtsLogEntry
	{
		#region internal members
		uint _uiTimeRef;
		ushort _uiLevel; 
		ushort _uiCmpId;
		ushort _uiDescId;
		byte _byInfoType;
		/// <summary>
		/// Fixed at 20 bytes; CopyInfo writes into this array rather than replacing it, so its
		/// length never changes.
		/// </summary>
		byte[] _byInfo = new byte[20];
		byte _byEndOfLog;

		internal SrtsLogEntry()
		{
		}

		/// <summary>
		/// Getter for member TimeRef
		/// </summary>
		internal uint TimeRef
		{
			get		{ return _uiTimeRef; }
			set		{ _uiTimeRef = value; }
		}

		/// <summary>
		/// Getter for member Level
		/// </summary>
		internal ushort Level
		{
			get		{ return _uiLevel; }
			set		{ _uiLevel = value; }
		}

		/// <summary>
		/// Getter for member CmpId
		/// </summary>
		internal ushort CmpId
		{
			get		{ return _uiCmpId; }
			set		{ _uiCmpId = value; }
		}

		/// <summary>
		/// Getter for member DescId
		/// </summary>
		internal ushort DescId
		{
			get		{ return _uiDescId; }
			set		{ _uiDescId = value; }
		}

		/// <summary>
		/// Getter for member InfoType
		/// </summary>
		public byte InfoType
		{
			get		{ return _byInfoType; }
			set		{ _byInfoType = value; }
		}

		/// <summary>
		/// Getter for member Info
		/// </summary>
		internal byte[] GetInfo()
		{
			// Returns the internal array itself, so writes by the caller change this entry.
			return _byInfo;
		}

		/// <summary>
		/// Copies the info part into this SrtsLogEntry
		/// </summary>
		internal void CopyInfo(byte[] info, int nStartIndex)
		{
			// Array.CopyTo throws if info, starting at nStartIndex, does not fit in the 20 bytes.
			// For example, a 20-byte info needs nStartIndex 0, while a 4-byte info allows up to
			// 16.
			info.CopyTo(_byInfo, nStartIndex);
		}

		/// <summary>
		/// Getter of the EndOfLog Flag
		/// </summary>
		internal byte EndOfLog
		{
			get { return _byEndOfLog; }
			set { _byEndOfLog = value; }
		}
		#endregion
	}
    internal static class Helper
    {
        /// <summary>
        /// SafetyOptionHelper dereferences these static option keys without null checks, so they
        /// must be assigned before any of its option methods run.
        /// </summary>
        private static IOptionKey s_okPinUtil;
        private static IOptionKey s_okConnecIdents;

        internal static IOptionKey ConnectIdentOptionKey
        {
            get { return s_okConnecIdents; }
            set { s_okConnecIdents = value; }
        }

        internal static IOptionKey PinUtilOptionKey
        {
            get { return s_okPinUtil; }
            set { s_okPinUtil = value; }
        }

        internal static string GetUniqueHostID()
        {
            return SystemInformation.ComputerName;
        }

        internal static string GetWindowsUserName()
        {
            return Environment.UserName;
        }

        /// <summary>
        /// retrieves the username of the standard project user  
        /// </summary>
        /// <returns>the username or a default-message if the username is not available</returns>
        internal static string GetElreviaUserName()
        {
            // Prefers the user logged into the primary project's user management session. It falls
            // back to the Windows user name, and to a resource text when that name is null or
            // empty.
            IUserManagement userMn = APEnvironment.UserManagementOrNull;
            if (userMn != null)
            {
                int nPrimaryProject = CommHelper.GetPrimaryProjectHandle();
                IUserList users = userMn.GetUsers(nPrimaryProject);
                ISession2 session = userMn.GetSession(nPrimaryProject) as ISession2;

                if (session != null && users != null)
                {
                    Guid guidCurUser = session.LoggedOnUserId;

                    IUser loggedOnUser = users[guidCurUser];
                    if (loggedOnUser != null
                        && loggedOnUser.Name != string.Empty
                        && loggedOnUser.Name != "")
                    {
                        return loggedOnUser.Name;
                    }
                }
            }

            // The Windows name here keeps its case, unlike the upper-cased name stored in boot
            // application records.
            string stUserName = GetWindowsUserName();
            if ((stUserName == null) || (stUserName == string.Empty) || (stUserName == ""))
            {
                stUserName = PELTELOR.ElreVia.SafetyOnline.SK1.ResourcesSK1.ErrorNoInfoAvailable;
            }

            return stUserName;
        }

        internal static bool CheckIfCallingPluginIsTestManager()
        {
            // Walks every frame of the current call stack, including this method's own. Returns
            // true if any frame's declaring type lives in an assembly named TestManager.plugin,
            // ignoring case. Frames without a method, type or assembly are skipped.
            StackTrace st = new StackTrace(false);
            StackFrame[] stackFrame = st.GetFrames();

            // A stack of fewer than two frames cannot hold a caller, so it counts as not called
            // from the test manager.
            if (stackFrame == null || (stackFrame.Length < 2))
                return false;

            for (int i = 0; i < stackFrame.Length; i++)
            {
                if (stackFrame[i] != null)
                {
                    MethodBase mb = stackFrame[i].GetMethod();
                    if (mb == null || mb.DeclaringType == null || mb.DeclaringType.Assembly == null)
                        continue;
                    if (String.Equals(mb.DeclaringType.Assembly.GetName().Name, "TestManager.plugin", StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Chains one CRC across all variables. It starts at 0 and feeds every path element in list
        /// order, so the result depends on both the elements and their order; an empty list returns
        /// 0.
        /// </summary>
        internal static uint ListCRC(List<OnlineApplication.MonSVar> listMonSVars)
        {
            uint uiReturn = 0;
            for (int i = 0; i < listMonSVars.Count; i++)
            {
                for (int a = 0; a < listMonSVars[i].GetVariablePath().Length; a++)
                {
                    uiReturn = SosHelper.CrcCalculator.CalculateEther32Crc(uiReturn, listMonSVars[i].GetVariablePath()[a]);
                }
            }
            return uiReturn;
        }

        internal static uint CalcCrcFromStream(uint uiStartVal, Stream sData)
        {
            // Rewinds first, so the CRC covers the whole stream regardless of its current
            // position.
            sData.Position = 0;
            byte[] buffer = new byte[sData.Length];
            sData.Read(buffer, 0, (int)sData.Length);
            return SosHelper.CrcCalculator.CalculateEther32Crc(uiStartVal, buffer);
        }

        internal static uint CalcCrcFromUInt(uint uiStartValue, uint uiFileCRC32)
        {
            // Feeds the value to the CRC least significant byte first; for example, 0x11223344
            // becomes the bytes 44 33 22 11.
            byte[] buffer = new byte[4];

            buffer[3] = (byte)((uiFileCRC32 & 0xFF000000) >> 24);
            buffer[2] = (byte)((uiFileCRC32 & 0xFF0000) >> 16);
            buffer[1] = (byte)((uiFileCRC32 & 0xFF00) >> 8);
            buffer[0] = (byte)(uiFileCRC32 & 0xFF);

            return SosHelper.CrcCalculator.CalculateEther32Crc(uiStartValue, buffer);
        }

        /// <summary>
        /// Produces two parallel lists in which index i describes listMonSVars[i]: its variable
        /// path and its monitoring type code from GetMonitoringType.
        /// </summary>
        internal static void GetVarPathsAndDataTypes(List<OnlineApplication.MonSVar> listMonSVars, out List<int[]> listVarPaths, out List<uint> listDataTypes)
        {
            listVarPaths = new List<int[]>();
            listDataTypes = new List<uint>();

            for (int i = 0; i < listMonSVars.Count; i++)
            {
                listVarPaths.Add(listMonSVars[i].GetVariablePath());
                listDataTypes.Add(GetMonitoringType(listMonSVars[i].MonitoringExpression.VarRef.WatchExpression.Type));
            }
        }

        /// <summary>
        /// Accepts only printable ASCII, 0x20 through 0x7E, and an empty string passes.
        /// Encoding.ASCII turns non-ASCII characters into '?', so a 0x3F byte where the text has no
        /// '?' marks such a character; for "Ä1" the first byte is 0x3F while the character is not
        /// '?', giving false. Any exception, such as for null text, also yields false.
        /// </summary>
        internal static bool CheckTextForValidCharacters(string stText)
        {
            try
            {
                byte[] pchName = Encoding.ASCII.GetBytes(stText);

                for (int nLength = 0; nLength < stText.Length; nLength++)
                {
                    if (pchName[nLength] == 0x3F && stText[nLength] != '?')
                    {
                        return false;
                    }
                    if ((pchName[nLength] > 0x7E) || (pchName[nLength] < 0x20))
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        internal static int GetMonitoringBitSize(ICompiledType iecType)
        {
            // Dispatches on the runtime class name, so safe and standard variants of a type map
            // alike, and any type not listed gives 0.
            Type tp = iecType.GetType();
            int nBitSize = 0;
            switch (tp.Name)
            {
                case "SafeBoolType":
                case "BoolType":
                    {
                        nBitSize = 1;
                        break;
                    }
                case "SafeByteType":
                case "ByteType":
                    {
                        nBitSize = 8;
                        break;
                    }
                case "SafeWordType":
                case "WordType":
                case "SafeIntType":
                case "IntType":
                    {
                        nBitSize = 16;
                        break;
                    }
                case "SafeDWordType":
                case "DWordType":
                case "SafeDIntType":
                case "DIntType":
                case "SafeTimeType":
                case "TimeType":
                    {
                        nBitSize = 32;
                        break;
                    }
            }

            return nBitSize;
        }

        /// <summary>
        /// Gives byte sizes for the same types. BOOL takes a whole byte here although
        /// GetMonitoringBitSize gives it 1 bit; unlisted types give 0.
        /// </summary>
        internal static uint GetMonitoringTypeSize(ICompiledType iecType)
        {
            Type tp = iecType.GetType();
            uint uiReturn = 0;
            switch (tp.Name)
            {
                case "SafeBoolType":
                case "BoolType":
                case "SafeByteType":
                case "ByteType":
                    {
                        uiReturn = 1;
                        break;
                    }
                case "SafeWordType":
                case "WordType":
                case "SafeIntType":
                case "IntType":
                    {
                        uiReturn = 2;
                        break;
                    }
                case "SafeDWordType":
                case "DWordType":
                case "SafeDIntType":
                case "DIntType":
                case "SafeTimeType":
                case "TimeType":
                    {
                        uiReturn = 4;
                        break;
                    }
            }

            return uiReturn;
        }

        /// <summary>
        /// Maps each type to a monitoring type code: BOOL 0, INT 1, DINT 2, WORD 3, BYTE 4, DWORD
        /// 5, TIME 6. An unlisted type also returns 0, the same code as BOOL.
        /// </summary>
        internal static uint GetMonitoringType(ICompiledType iecType)
        {
            Type tp = iecType.GetType();

            uint uiReturn = 0;
            switch (tp.Name)
            {
                case "SafeIntType":
                case "IntType":
                    {
                        uiReturn = 1;
                        break;

                    }
                case "SafeDIntType":
                case "DIntType":
                    {
                        uiReturn = 2;
                        break;
                    }
                case "SafeBoolType":
                case "BoolType":
                    {
                        uiReturn = 0;
                        break;
                    }
                case "SafeTimeType":
                case "TimeType":
                    {
                        uiReturn = 6;
                        break;
                    }
                case "SafeWordType":
                case "WordType":
                    {
                        uiReturn = 3;
                        break;
                    }
                case "SafeDWordType":
                case "DWordType":
                    {
                        uiReturn = 5;
                        break;
                    }
                case "SafeByteType":
                case "ByteType":
                    {
                        uiReturn = 4;
                        break;
                    }
            }

            return uiReturn;
        }
    }
    /// <summary>
    /// Forwards debug text to CommHelper only when it is neither null nor empty, so callers can
    /// pass optional messages unchecked.
    /// </summary>
    internal static class OnlineDebugHelper
    {
        internal static void WriteOnlineDebugError(string stMessage)
        {
            if (!string.IsNullOrEmpty(stMessage))
            {
                CommHelper.WriteOnlineDebugError(stMessage);
            }
        }

        internal static void WriteOnlineDebugInfo(string stMessage)
        {
            if (!string.IsNullOrEmpty(stMessage))
            {
                CommHelper.WriteOnlineDebugInfo(stMessage);
            }
        }

        internal static void WriteOnlineDebugText(string stMessage)
        {
            if (!string.IsNullOrEmpty(stMessage))
            {
                CommHelper.WriteOnlineDebugText(stMessage);
            }
        }

    }
	internal static class SafetyOptionHelper
	{
		/// <summary>
		/// Option value names for the two stored lists: boot application records under
		/// PinUtilOptionKey, connection identities under ConnectIdentOptionKey.
		/// </summary>
		static readonly string LAST_CREATED_BOOT_APPLICATION = "StoredBootApplicationValues";
		static readonly string DEVICE_CONNECTID = "DeviceConnectionId";

		/// <summary>
		/// Selects which ConnectIdent field GetConnectIdentValue returns.
		/// </summary>
		private enum ConnectIdentSetting : byte
		{
			USER = 0,
			ID = 1,
			NODE_NAME = 2,
			HOST_ID = 3,
			PROJECT_NAME = 4,
		}

		/// <summary>
		/// Fills the defaults with the same host and upper-cased Windows user that the
		/// BootApplicationInfo constructor stamps, so a record stored from this machine and account
		/// can match in SetSosBootApplicationInfo.
		/// </summary>
		private static void InitializeBootApplicationInfo(SosBootApplicationInfo sosInfo, Guid guidDevice, string stProject, Guid guidApplication)
		{
			sosInfo.DeviceObjectGuid = guidDevice;
			sosInfo.ProjectName = stProject;
			sosInfo.HostName = Helper.GetUniqueHostID();
			sosInfo.UserName = Helper.GetWindowsUserName().ToUpperInvariant();
			sosInfo.PinInfo.ApplicationObjectGuid = guidApplication;
		}

		/// <summary>
		/// Returns the first stored record for the device, or null. The found record's application
		/// guid is overwritten with guidApplication on the object obtained from the option key, so
		/// the returned record reports the requested application.
		/// </summary>
		private static BootApplicationInfo GetBootApplicationInfoByDevice(Guid guidDeviceObject, Guid guidApplication)
		{
			CommHelper.InitializeOptions();
			BootApplicationInfo BSI = null;

			ArrayList ListBSI = new ArrayList();
			if (Helper.PinUtilOptionKey.HasValue(LAST_CREATED_BOOT_APPLICATION, typeof(ArrayList)))
			{
				ListBSI = (ArrayList)Helper.PinUtilOptionKey[LAST_CREATED_BOOT_APPLICATION];
				for (int i = 0; i < ListBSI.Count; ++i)
				{
					if (((ListBSI[i] != null) && (((BootApplicationInfo)ListBSI[i]).DeviceObjectGuid == guidDeviceObject)))
					{
						BSI = (BootApplicationInfo)ListBSI[i];
						BSI.PinInfo.ApplicationObjectGuid = guidApplication;
						break;
					}
				}
			}

			return BSI;
		}


		/// <summary>
		/// Looks up a record by application guid instead, skipping null records and records without
		/// PinInfo; returns the first match or null.
		/// </summary>
		private static BootApplicationInfo GetBootApplicationInfoByApplication(Guid guidApplication)
		{
			CommHelper.InitializeOptions();

			BootApplicationInfo BSI = null;
			ArrayList ListBSI = new ArrayList();
			if (Helper.PinUtilOptionKey.HasValue(LAST_CREATED_BOOT_APPLICATION, typeof(ArrayList)))
			{
				ListBSI = (ArrayList)Helper.PinUtilOptionKey[LAST_CREATED_BOOT_APPLICATION];
				for (int i = 0; i < ListBSI.Count; ++i)
				{
					if (((ListBSI[i] != null) && (((BootApplicationInfo)ListBSI[i]).PinInfo != null) && ((((BootApplicationInfo)ListBSI[i]).PinInfo.ApplicationObjectGuid == guidApplication))))
					{
						BSI = (BootApplicationInfo)ListBSI[i];
						break;
					}
				}
			}

			return BSI;
		}

		/// <summary>
		/// Always returns a fresh SosBootApplicationInfo built from the current environment. A
		/// stored record only contributes its pin information, and only when
		/// SetSosBootApplicationInfo finds device, host, user and project all equal.
		/// </summary>
		internal static SosBootApplicationInfo GetBootApplicationInfoFromOptions(Guid guidDeviceObject, string stProject, Guid guidApplication)
		{
			CommHelper.InitializeOptions();
			BootApplicationInfo BSIOptions = null;

			SosBootApplicationInfo BSIDefaults = new SosBootApplicationInfo();
			InitializeBootApplicationInfo(BSIDefaults, guidDeviceObject, stProject, guidApplication);

			// The device lookup comes first; the application lookup is tried only when no record
			// has this device guid.
			BSIOptions = GetBootApplicationInfoByDevice(guidDeviceObject, guidApplication);
			if (BSIOptions == null)
			{
				BSIOptions = GetBootApplicationInfoByApplication(guidApplication);
			}

			if (BSIOptions != null)
			{
				BootApplicationInfo.SetSosBootApplicationInfo(BSIDefaults, BSIOptions);
			}

			return BSIDefaults;
		}

		/// <summary>
		/// Keeps one record per device guid: it replaces the first record with the same device
		/// guid, else appends, then writes the whole list back. Returns false if any step throws,
		/// and true once the list has been written back.
		/// </summary>
		internal static bool SetBootApplicationInfo(Guid guidDeviceObjectGuid, Guid guidApplication, SosBootApplicationInfo sosInfo)
		{
			CommHelper.InitializeOptions();
			bool bRet = false;
			// The application guid must match the pin info's; this is checked in debug builds
			// only.
			Debug.Assert(guidApplication == sosInfo.PinInfo.ApplicationObjectGuid);
			try
			{
				bool bAppInfoReplaced = false;

				ArrayList ListStoredBootInfo = new ArrayList();
				BootApplicationInfo Bai = new BootApplicationInfo(guidDeviceObjectGuid, guidApplication, sosInfo);
				if (Helper.PinUtilOptionKey.HasValue(LAST_CREATED_BOOT_APPLICATION, typeof(ArrayList)))
				{
					ListStoredBootInfo = (ArrayList)Helper.PinUtilOptionKey[LAST_CREATED_BOOT_APPLICATION];
					for (int i = 0; i < ListStoredBootInfo.Count; i++)
					{
						if (((BootApplicationInfo)ListStoredBootInfo[i]).DeviceObjectGuid == guidDeviceObjectGuid)
						{
							ListStoredBootInfo[i] = Bai;
							bAppInfoReplaced = true;
							break;
						}
					}
				}

				if (!bAppInfoReplaced)
				{
					ListStoredBootInfo.Add(Bai);
				}

				// Assigns the list back even after an in-place replacement, so the option key
				// receives the update.
				Helper.PinUtilOptionKey[LAST_CREATED_BOOT_APPLICATION] = ListStoredBootInfo;
				bRet = true;
            }
            catch { }

			return bRet;
		}

		/// <summary>
		/// Each field is fetched by its own lookup, and a value of the wrong type leaves that
		/// field's default. With no entry for the guid every setting returns string.Empty, so ID
		/// fails the uint test and stays 0.
		/// </summary>
		internal static SosConnectionIdent GetConnectIdentFromOptions(Guid guidObject)
		{
			string stConnectionName = string.Empty;
			string stHostID = string.Empty;
			string stProject = string.Empty;
			string stUserName = string.Empty;
			uint uiID = 0;

			Object oRet = SafetyOptionHelper.GetConnectIdentValue(guidObject, SafetyOptionHelper.ConnectIdentSetting.NODE_NAME);
			if (typeof(string).IsAssignableFrom(oRet.GetType()))
			{
				stConnectionName = (string)oRet;
			}

			oRet = SafetyOptionHelper.GetConnectIdentValue(guidObject, SafetyOptionHelper.ConnectIdentSetting.HOST_ID);
			if (typeof(string).IsAssignableFrom(oRet.GetType()))
			{
				stHostID = (string)oRet;
			}

			oRet = SafetyOptionHelper.GetConnectIdentValue(guidObject, SafetyOptionHelper.ConnectIdentSetting.PROJECT_NAME);
			if (typeof(string).IsAssignableFrom(oRet.GetType()))
			{
				stProject = (string)oRet;
			}

			oRet = SafetyOptionHelper.GetConnectIdentValue(guidObject, SafetyOptionHelper.ConnectIdentSetting.USER);
			if (typeof(string).IsAssignableFrom(oRet.GetType()))
			{
				stUserName = (string)oRet;
			}

			oRet = SafetyOptionHelper.GetConnectIdentValue(guidObject, SafetyOptionHelper.ConnectIdentSetting.ID);
			if (typeof(uint).IsAssignableFrom(oRet.GetType()))
			{
				uiID = (uint)oRet;
			}

			return new SosConnectionIdent(uiID, stProject, guidObject, stHostID, stUserName, stConnectionName);
		}

		/// <summary>
		/// Returns the requested field of the first ConnectIdent with the given object guid. When
		/// there is none, or the list is absent, it returns string.Empty, whatever type the setting
		/// has.
		/// </summary>
		private static object GetConnectIdentValue(Guid guidObject, ConnectIdentSetting connectIdentSetting)
		{
			CommHelper.InitializeOptions();

			ArrayList ListConnIdents = new ArrayList();
			if (Helper.ConnectIdentOptionKey.HasValue(DEVICE_CONNECTID, typeof(ArrayList)))
			{
				ListConnIdents = Helper.ConnectIdentOptionKey[DEVICE_CONNECTID] as ArrayList;
				if (ListConnIdents != null)
				{
					for (int i = 0; i < ListConnIdents.Count; ++i)
					{
						ConnectIdent ci = ListConnIdents[i] as ConnectIdent;
						if ((ci != null) && (ci.ObjGuid == guidObject))
						{
							switch (connectIdentSetting)
							{
								case ConnectIdentSetting.USER:
									return ci.User;
								case ConnectIdentSetting.PROJECT_NAME:
									return ci.ProjectName;
								case ConnectIdentSetting.NODE_NAME:
									return ci.NodeName;
								case ConnectIdentSetting.HOST_ID:
									return ci.HostID;
								case ConnectIdentSetting.ID:
                                    // ConnID is returned boxed as a uint, which is the type
                                    // GetConnectIdentFromOptions tests for.
                                    return ci.ConnID;
							}
						}
					}
				}
			}

		    return string.Empty;
		}

		/// <summary>
		/// Stores the identity so each object guid ends up with one entry; a null argument does
		/// nothing. Unlike the other option methods, it does not call CommHelper.InitializeOptions
		/// first.
		/// </summary>
		public static void SetDeviceConnectIdent(SosConnectionIdent sciSosConnIdent)
		{
			if (sciSosConnIdent != null)
			{
				ConnectIdent SerConnIdent = ConnectIdent.CreateSerialisableConnectIdent(sciSosConnIdent);

				bool bConnIdentReplaced = false;

				ArrayList ListConnIdents = new ArrayList();
				if (Helper.ConnectIdentOptionKey.HasValue(DEVICE_CONNECTID, typeof(ArrayList)))
				{
					ListConnIdents = (ArrayList)Helper.ConnectIdentOptionKey[DEVICE_CONNECTID];
					int nCount = ListConnIdents.Count;
					// Walks backward so RemoveAt does not shift entries still to be visited. The
					// highest-index match is replaced and earlier duplicates are removed: for guid
					// g1, [A(g1), B(g2), C(g1)] becomes [B, new].
					for (int i = nCount - 1; i >= 0; i--)
					{
						ConnectIdent ci = ListConnIdents[i] as ConnectIdent;
						if ((ci != null) && (ci.ObjGuid == SerConnIdent.ObjGuid))
						{
							if (!bConnIdentReplaced)
							{
								ListConnIdents[i] = SerConnIdent;
								bConnIdentReplaced = true;
							}
							else
							{
								ListConnIdents.RemoveAt(i);
							}
						}
					}
				}

				if (!bConnIdentReplaced)
				{
					ListConnIdents.Add(SerConnIdent);
				}

				Helper.ConnectIdentOptionKey[DEVICE_CONNECTID] = ListConnIdents;
			}
		}
	}
}
