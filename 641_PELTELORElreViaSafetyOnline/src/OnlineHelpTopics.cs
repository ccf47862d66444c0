// The online help topics of the safety online commands and pages, declared by no part: written from their callers, in
// the form of the safety implementation's topics (639's OnlineHelpTopics, which finds an original command's topic).
using System;

namespace PELTELOR.ElreVia.SafetyOnline
{
    internal static class OnlineHelpTopics
    {
        internal static readonly string CMD_LOGIN_APP_SIL3 = "ELREVIA_Safety.chm::/sil3_cmd_login.htm";
        internal static readonly string CMD_LOGOUT_APP_SIL3 = "ELREVIA_Safety.chm::/sil3_cmd_logout.htm";
        internal static readonly string CMD_FORCE_APP_SIL3 = "ELREVIA_Safety.chm::/sil3_cmd_force.htm";
        internal static readonly string CMD_RESET_COLD_ACTIVE_APP_SIL3 = "ELREVIA_Safety.chm::/sil3_cmd_reset_cold.htm";
        internal static readonly string CMD_CREATE_BOOT_APP_SIL3 = "ELREVIA_Safety.chm::/sil3_cmd_create_boot_app.htm";
        internal static readonly string CMD_CHANGE_DEV_NAME_SIL3 = "ELREVIA_Safety.chm::/sil3_cmd_change_device_name.htm";
        internal static readonly string CMD_DELETE_BOOT_APP = "ELREVIA_Safety.chm::/sil3_cmd_delete_boot_app.htm";
        internal static readonly string CMD_RESTART_BOOT_APP = "ELREVIA_Safety.chm::/sil3_cmd_restart_boot_app.htm";
        internal static readonly string CMD_CLEAR_TO_FW = "ELREVIA_Safety.chm::/sil3_cmd_clear_to_firmware.htm";
        internal static readonly string CMD_DOWNLOAD_FW = "ELREVIA_Safety.chm::/sil3_cmd_download_firmware.htm";
        internal static readonly string CMD_SET_PASSWORD = "ELREVIA_Safety.chm::/sil3_online_ba_setpw.htm";
        internal static readonly string CMD_SET_TELEACCESS = "ELREVIA_Safety.chm::/sil3_cmd_teleaccess.htm";
        internal static readonly string PAGE_SAFETY_INFORMATION = "ELREVIA_Safety.chm::/sil3_online_information.htm";

        /// <summary>The topic of the original command that a customized command replaces.</summary>
        internal static string GetOriginalCommandOnlineHelpUrl(Guid originalCmdGuid)
        {
            return PELTELOR.ElreVia.Safety.OnlineHelpTopics.GetOriginalCommandOnlineHelpUrl(originalCmdGuid);
        }
    }
}
