using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
	/// <summary>
	/// Target settings for the SafetyOnline plugin
	/// </summary>
	[TypeGuid("{37EFBBB1-9217-4713-9E75-884223010CD1}")]
	class SafetyOnlineTargetSettings : ITargetSettingsUser
	{
	    /// <summary>
	    /// The manager and the registered settings are static, so all instances share them.
	    /// </summary>
	    private static ITargetSettingsManager3 s_tsm;

	    private static IRegisteredTargetSetting s_rtsConfirmConnectId;
        private static IRegisteredTargetSetting s_rtsFwRestart;
        private static IRegisteredTargetSetting s_rtsUseStandardLogger;
	    private static IRegisteredTargetSetting s_rtsFlowControlSupported;

        const string SECTION_SAFETY_SIL3 = "safety_sil3";
        const string SETTING_CONFIRM_CONNECT_ID = SECTION_SAFETY_SIL3 + @"\confirm_connection";
        const string SETTING_FW_RESTART = SECTION_SAFETY_SIL3 + @"\fwupdate_restartinfo";
        const string SETTING_USE_STANDARD_LOGGER = SECTION_SAFETY_SIL3 + @"\use_standardlogger";
        const string STRINGID_FW_RESTART = "fwupdaterestartinfotext";
        const string STRINGID_CONFIRM_CONNECT = @"confirmconnectiontext";
	    private const string TGT_SETTING_FLOWCONTROL_SUPPORTED = SECTION_SAFETY_SIL3 + @"\flowcontrol_supported";

	    /// <summary>
	    /// Every construction calls InitSettings. Whenever a manager is available, this registers
	    /// all settings again and replaces the static references.
	    /// </summary>
	    public SafetyOnlineTargetSettings()
		{
            InitSettings();
		}

		/// <summary>
		/// initialises static members
		/// </summary>
		static void InitSettings()
		{
          
		    // The manager is fetched only while none is cached. After that the cached one is
		    // reused.
		    if (s_tsm == null)
		    {
                s_tsm = APEnvironment.TargetSettingsMgr;
		    }

            // With no manager, every setting stays null. Each getter below then retries
            // InitSettings on every access and returns null until a manager becomes available.
            if (s_tsm == null)
            {
                // e.g. commandline, target settings not available
            }
            else
            {

                // The default is 0, meaning undefined. Devices set 1 to confirm by id or 2 to
                // confirm by action.
                s_rtsConfirmConnectId = s_tsm.CreateSetting(
                    SETTING_CONFIRM_CONNECT_ID, 0,
                    "Confirm Connection Id: 1=by Id, 2=by Action, 0=Undefined", "",
                    new System.Version(), new System.Version());

                s_rtsFwRestart = s_tsm.CreateSetting(
                    SETTING_FW_RESTART, false,
                    "Output RestartInfo", "",
                    new System.Version(), new System.Version());
                 s_rtsUseStandardLogger = s_tsm.CreateSetting(
                    SETTING_USE_STANDARD_LOGGER, false,
                    "Use Standard Logger", "",
                    new System.Version(), new System.Version());

                // Unlike the other flags, flow control defaults to true, so devices that do not
                // set it are treated as supporting it.
                s_rtsFlowControlSupported = s_tsm.CreateSetting(
                    TGT_SETTING_FLOWCONTROL_SUPPORTED, true,
                    "Flow Control Supported", "",
                    new System.Version(), new System.Version());
            }
		}

        /// <summary>
        /// ligistered target settings for confirmation-setting, which tells whether the safety protoccol is based on
        /// responseId, or Actions
        /// </summary>
        internal static IRegisteredTargetSetting SettingConfirmConnectId
        {
            get
            {
                if (s_rtsConfirmConnectId == null)
                {
                    InitSettings();
                }
                return s_rtsConfirmConnectId;
            }
        }

        /// <summary>
        /// ligistered target settings for fwupdate restartinfo
        /// </summary>
        static IRegisteredTargetSetting SettingFwRestart
        {
            get
            {
                if (s_rtsFwRestart == null)
                {
                    InitSettings();
                }
                return s_rtsFwRestart;
            }
        }
        /// <summary>
        /// ligistered target settings for use standard logger
        /// </summary>
        internal static IRegisteredTargetSetting SettingSafetyUseStandardLogger
        {
            get
            {
                if (s_rtsUseStandardLogger == null)
                {
                    InitSettings();
                }
                return s_rtsUseStandardLogger;
            }
        }

        internal static IRegisteredTargetSetting SettingFlowControlSupported
        {
            get
            {
                if (s_rtsFlowControlSupported == null)
                {
                    InitSettings();
                }
                return s_rtsFlowControlSupported;
            }
        }

        /// <summary>
        /// Resolves the id/alias for action: 
        /// writeparam restartinfo 
        /// </summary>
        /// <param name="devObj6">the device object</param>
        /// <returns><c>null</c> when no task restart info was enabled</returns>
        internal static string ResolveFwRestartStringOrNull(IDeviceObject6 devObj6)
        {
            // This remains null when the string table does not resolve the text.
            string stResolvedActionInfo = null;
            var did = devObj6?.DeviceIdentification;
            if (did == null) return null;
            // Settings are looked up by device identification. A device with no target settings
            // returns null here, which means no restart info.
            var tst = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(did);
            if (tst == null) return null;
            var taskRestart = SettingFwRestart.GetBoolValue(tst);
            // Restart info is only resolved when the device enables it, and the default is false.
            if (!taskRestart) return null;
            
                var strStable = devObj6.StringTable;
                // please note, that return of resolved string is _not_ checked
                // because it may fail non-deterministically. (when actually cached string table resides on slave device)
                strStable.ResolveString(SECTION_SAFETY_SIL3, STRINGID_FW_RESTART, null, out stResolvedActionInfo);

            return stResolvedActionInfo;

        }

        /// <summary>
        /// Resolves the id/alias for action either writeid confirm or confirmkeyad. Returns the Id in param iConnectType
        /// </summary>
        /// <param name="devObj6">the device object</param>
        /// <param name="iConnectType">returns the setting - either 0 - unset, 1 - writeId/ack  or 2: KeyReadWord/KeyReadAck</param>
        /// <returns>resolved string-value or <c>null</c> if not resolved/undefined</returns>
        /// <remarks>
        /// The active StringTable of the DeviceObject is used to try to resolve the respective Action-Name (WriteID/KeyReadWord for new generation devices or confirm/keyad)
        ///</remarks>
        internal static string ResolveConnectionTypeOrNull(IDeviceObject6 devObj6, out int iConnectType)
        {
            // -1 means no setting was read, because the device or its target settings were
            // missing. It is kept distinct from 0, which is "undefined" as read from the settings.
            iConnectType = -1;
            string stResolvedActionInfo = null;
            var did = devObj6?.DeviceIdentification;
            if (did == null) return null;
            var tst = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(did);
            if (tst == null) return null;
            // The connect type is set even when the action text below does not resolve. The caller
            // can get a valid type together with a null string.
            iConnectType = SettingConfirmConnectId.GetIntValue(tst);
            
                var strStable = devObj6.StringTable;
                // please note, that return of resolved string is _not_ checked
                // because it may fail non-deterministically. (when actually cached string table resides on slave device)
                strStable.ResolveString(SECTION_SAFETY_SIL3, STRINGID_CONFIRM_CONNECT, null, out stResolvedActionInfo);

            return stResolvedActionInfo;
        }



        ///device-specific property for using the standard-logger forBasImplementation
	    internal static bool ResolveUseStandardLogger(IDeviceObject device)
        {
            // Falls back to false, the registered default, when the device identification or its
            // target settings are missing.
            var bResolveUseStandardLogger = false;
            var did = device?.DeviceIdentification;
            if (did == null) return bResolveUseStandardLogger;
            var tst = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
            if (tst == null) return bResolveUseStandardLogger;
            bResolveUseStandardLogger = SettingSafetyUseStandardLogger.GetBoolValue(tst);
            return bResolveUseStandardLogger;
	    }




    }
}
