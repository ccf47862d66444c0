/*
 * Holds the help-topic keys used by the safety editors and their commands, and finds the help URL
 * for any registered command. The lookup tries three sources in order: the command's own URL, then
 * a topic attribute on its type, then an assembly-wide default topic; it falls back to an empty
 * string. The other helpers report whether the primary project's active application is a safety
 * application, answering false instead of throwing when the project or object is missing. The
 * project-handle helper returns -1 when no primary project exists.
 */
using System;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>
    /// This class contains the in the help file statically linked answered online help topics: 
    /// Especially facilitators to create dynamic urls to the online help used for context sensitive help.
    /// </summary>
    public static class OnlineHelpTopics
    {
        /// <summary>
        /// Control keys pair a help file name with a topic page after the "::/" separator; the two
        /// network-variable entries point into a second help file.
        /// </summary>
        internal static readonly string CTRL_TASK_EDITOR = "ELREVIA_Safety.chm::/sil3_task_editor.htm";
        internal static readonly string CTRL_POU_EDITOR = "ELREVIA_Safety.chm::/sil3_pou.htm";
        internal static readonly string CTRL_EXTERN_POU_EDITOR = "ELREVIA_Safety.chm::/sil3_pou_extern_editor.htm";
        internal static readonly string CTRL_GVL_EDITOR = "ELREVIA_Safety.chm::/sil3_gvl_editor.htm";
        internal static readonly string CTRL_NWL_EDITOR = "ELREVIA_Safety.chm::/sil3_fbd_editor.htm";
        internal static readonly string CTRL_DECL_EDITOR = "ELREVIA_Safety.chm::/sil3_vardecl_editor.htm";
        internal static readonly string CTRL_APP_EDITOR = "ELREVIA_Safety.chm::/sil3_app_editor.htm";
        internal static readonly string CTRL_OBJECTS_TAB = "ELREVIA_Safety.chm::/sil3_app_editor_objects.htm";
        internal static readonly string CTRL_DEVS_TAB = "ELREVIA_Safety.chm::/sil3_app_editor_devices.htm";
        internal static readonly string CTRL_APPCONFIG_TAB = "ELREVIA_Safety.chm::/sil3_app_editor_config.htm";
        internal static readonly string CTRL_LOGIO_EDITOR = "ELREVIA_Safety.chm::/sil3_logic_io_editor.htm";
        internal static readonly string CTRL_CONFIG_TAB = "ELREVIA_Safety.chm::/sil3_logic_io_editor_safeconfig.htm";
        internal static readonly string CTRL_MAP_TAB = "ELREVIA_Safety.chm::/sil3_logic_io_editor_iomapp.htm";
        internal static readonly string CTRL_PARAM_TAB = "ELREVIA_Safety.chm::/sil3_logic_io_editor_safeparam.htm";
        internal static readonly string CTRL_PROPERTIES = "ELREVIA_Safety.chm::/sil3_properties_safety.htm";
        internal static readonly string CTRL_SNVL_SND_EDITOR = "elrevia_safety_netvars.chm::/sil3_snvl_sender_editor.htm";
        internal static readonly string CTRL_SNVL_REC_EDITOR = "elrevia_safety_netvars.chm::/sil3_snvl_receiver_editor.htm";

		/// <summary>
		/// Command keys use the same file-and-page format as the control keys above.
		/// </summary>
		internal static readonly string CMD_MOVE_UP = "ELREVIA_Safety.chm::/sil3_task_editor_pouup.htm";
        internal static readonly string CMD_MOVE_DOWN = "ELREVIA_Safety.chm::/sil3_task_editor_poudown.htm";
        internal static readonly string CMD_ALL = "ELREVIA_Safety.chm::/sil3_task_editor_allcommentin.htm";
        internal static readonly string CMD_NONE = "ELREVIA_Safety.chm::/sil3_task_editor_allcommentout.htm";
        internal static readonly string CMD_INS_DECL = "ELREVIA_Safety.chm::/sil3_vardecl_editor_insertvardecl.htm";
        internal static readonly string CMD_TOGGLE_CMT = "ELREVIA_Safety.chm::/sil3_vardecl_editor_comment.htm";
        internal static readonly string CMD_DEL_PIN = "ELREVIA_Safety.chm::/sil3_app_editor_pindel.htm";
        internal static readonly string CMD_CREATE_PIN = "ELREVIA_Safety.chm::/sil3_app_editor_pincreate.htm";
        internal static readonly string CMD_RESET_MAPP = "ELREVIA_Safety.chm::/sil3_logic_io_editor_iomapp_reset.htm";
        internal static readonly string CMD_GOTO_SENDER = "elrevia_safety_netvars.chm::/sil3_snvl_cmd_goto_sender.htm";
        internal static readonly string CMD_REFRESH_SENDER_INFO = "elrevia_safety_netvars.chm::/sil3_snvl_cmd_refresh_sender_info.htm";
        internal static readonly string CMD_SHOW_RECEIVERS = "elrevia_safety_netvars.chm::/sil3_snvl_cmd_list_associate_receiver.htm";

        /// <summary>
        /// safely gets the help url, which should be set for a specific command
        /// </summary>
        /// <param name="originalCmdGuid"></param>
        /// <returns></returns>
        public static string GetOriginalCommandOnlineHelpUrl(Guid originalCmdGuid)
        {
            // An unknown Guid can yield null, which skips both branches below and ends in
            // string.Empty.
            PELTELOR.ElreVia.Core.Commands.ICommand compileCmd = APEnvironment.Engine.CommandManager.GetCommand(originalCmdGuid);
            if ((null != compileCmd) && (compileCmd is PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic))
            {
                // A command that implements the interface computes its own URL, and that URL takes
                // precedence over any attribute on its type.
                return ((PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic)compileCmd).GetOnlineHelpUrl();
            }
            else if (null != compileCmd)
            {
                // Passing true also collects attributes declared on the command's base classes.
                object[] attributes = compileCmd.GetType().GetCustomAttributes(
                                                                typeof(PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute),
                                                                true);
                // The list is already filtered to the topic attribute type, so in both branches
                // the first element is the one returned.
                if ((null != attributes) && (attributes.Length > 0))
                {
                    if (attributes.Length == 1)
                    {
                        return ((PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute)attributes[0]).Url;
                    }
                    else
                    {
                        foreach (Object attr in attributes)
                        {
                            if (attr is PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute)
                            {
                                return ((PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute)attr).Url;
                            }
                        }
                    }
                }

                // This line is reached when the command type has no topic attribute, and it reads
                // the assembly-level default instead. If there are several defaults, only the
                // first is used.
                attributes = compileCmd.GetType().Assembly.GetCustomAttributes(
                                            typeof(PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpDefaultTopicAttribute),
                                            true);
                if ((null != attributes) && (attributes.Length > 0))
                {
                    return ((PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpDefaultTopicAttribute)attributes[0]).Url;
                }
            }
            // Reached for an unknown command, or when neither the type nor its assembly names a
            // topic.
            return string.Empty;
        }

        /// <summary>
        /// check if the safety editor is the active editor
        /// </summary>
        /// <returns></returns>
        internal static bool CheckIfSafetyAppIsActive()
        {
            // This runs before PrimaryProject is touched, so a missing engine or project yields
            // false instead of a null dereference.
            if (!CheckIfPrimaryProjectIsExisting())
            {
                return false;
            }

            try
            {
                Guid objGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                // The existence check comes first so a stub is only requested for an object the
                // manager knows.
                if (APEnvironment.ObjectMgr.ExistsObject(GetPrimaryProjectHandle(), objGuid))
                {
                    IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(GetPrimaryProjectHandle(), objGuid);
                    // IsAssignableFrom accepts any type implementing the interface, not only an
                    // exact type match.
                    return typeof(ISafetyApplicationObject).IsAssignableFrom(objStub.ObjectType);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Any failure from the project or object manager is reported as "not a safety
                // application" rather than propagated.
                return false;
            }
        }
        internal static bool CheckIfPrimaryProjectIsExisting()
        {
            // The && chain short-circuits, so each member is read only after the one before it was
            // found non-null.
            return APEnvironment.Engine != null && APEnvironment.Engine.Projects != null && APEnvironment.Engine.Projects.PrimaryProject != null;
        }
        internal static int GetPrimaryProjectHandle()
        {
            // -1 marks "no primary project"; callers passing it on to the object manager should
            // check project existence first, as CheckIfSafetyAppIsActive does.
            return CheckIfPrimaryProjectIsExisting() ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
        }
    }
}
