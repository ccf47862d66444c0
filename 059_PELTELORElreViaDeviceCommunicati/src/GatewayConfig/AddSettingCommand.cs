/*
 * Defines the context-menu command that adds a setting to the gateway configuration. Like the
 * network-interface command, it reads the static Helper.GatewayConfigForm and hands execution to
 * that form's AddSetting. Whether it is enabled depends on the form's current selection, the
 * node's type and read-only flag, and the online router's default-router setting from
 * Helper.GatewayController. The command is visible only in context menus while the form exists.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    /// <summary>
    /// Command for adding a setting to the gateway configuration.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{3DCFF463-8241-4096-9A2C-4447417832E9}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_connect_to_local_gateway.htm")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/gw_config_add_setting.htm")]
    public class AddSettingCommand : IStandardCommand
    {
        #region Fields
        /// <summary>
        /// Holds the same value as the TypeGuid attribute, so both identify this command.
        /// </summary>
        internal static readonly Guid GUID_ADD_SETTING = new Guid("{3DCFF463-8241-4096-9A2C-4447417832E9}");
        #endregion


        #region IStandardCommand Members

        /// <summary>
        /// No batch arguments are produced, and ExecuteBatch does not read any.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void AddedToUI()
        {
            // nothing to do
        }

        public void RemovedFromUI()
        {
            // nothing to do
        }

        public Guid Category
        {
            get { return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY; }
        }

        public string Name
        {
            get { return PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.Command_GW_AddSetting; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public string ToolTipText
        {
            get { return this.Description; }
        }

        public Icon SmallIcon
        {
            get
            {
                // Uses the generic empty small icon from the embedded resources.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.EmptySmall.ico");
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public bool Enabled
        {
            get
            {
                // Every enabling path needs an open form; without one, the result falls through to
                // false.
                if (Helper.GatewayConfigForm != null)
                {
                    // With nothing selected, the command is enabled only while the online router
                    // uses the default maximum router count.
                    if ((Helper.GatewayConfigForm.SelectedNode == null) && Helper.GatewayController.OnlineRouter.UseDefaultMaxRouters)
                        return true;
                    // With a node selected, all four conditions must hold: the node is writable,
                    // it still has an unused setting available, and it is of type MainNet. For
                    // example, a read-only MainNet node yields false.
                    if ((Helper.GatewayConfigForm.SelectedNode != null)
                        && (!Helper.GatewayConfigForm.SelectedNode.IsReadOnly)
                        && Helper.GatewayConfigForm.IsUnusedSettingAvailable(Helper.GatewayConfigForm.SelectedNode)
                        && Helper.GatewayConfigForm.SelectedNode.ConfigType == ConfigNodeType.MainNet)
                        return true;
                }
                return false;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Visible only in context menus, and only while a gateway configuration form exists.
            return bContextMenu && (Helper.GatewayConfigForm != null);
        }

        public string[] BatchCommand
        {
            get { return new string[] { "gw_config_form", "add_setting" }; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Delegates the work to the open form, which adds the setting to its current
            // selection.
            Helper.GatewayConfigForm.AddSetting();
        }

        #endregion
    }
}
