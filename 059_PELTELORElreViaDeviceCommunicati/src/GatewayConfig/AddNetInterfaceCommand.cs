/*
 * Defines the context-menu command that adds a network interface to the gateway configuration
 * dialog. It works through the static Helper.GatewayConfigForm. The command is visible only in
 * context menus while that form exists, and it is enabled only when the form's router-limit check
 * passes. Running it simply calls the form's AddNetInterface. Description and tooltip fall back to
 * the localized Name, and LargeIcon reuses SmallIcon.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using System;
using System.Drawing;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    /// <summary>
    /// Command for creating the network interface in the gateway configuration
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{4CE6D9EE-FA9F-4674-885F-0B095C6AD30C}")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_connect_to_local_gateway.htm")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/gw_config_add_mainnet.htm")]
    public class AddNetInterfaceCommand : IStandardCommand
    {
        #region Fields
        /// <summary>
        /// Holds the same value as the TypeGuid attribute above, so both identify this command.
        /// </summary>
        internal static Guid GUID_ADD_NETINTERFACE = new Guid("{4CE6D9EE-FA9F-4674-885F-0B095C6AD30C}");
        #endregion


        #region IStandardCommand Members

        /// <summary>
        /// The batch form takes no arguments, so this returns an empty array, and ExecuteBatch
        /// ignores whatever it receives.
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
            get { return PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.Command_GW_AddNetInterface; } 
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
                // Loads the icon from an embedded resource, looked up relative to this type.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.NetworkAdapterSubnet.ico");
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
                // Both conditions are needed: a form must be open, and its CheckIfMaxRoutersOK
                // must succeed. If no form is open, the router check is never reached.
                if (Helper.GatewayConfigForm != null && Helper.GatewayConfigForm.CheckIfMaxRoutersOK())
                        return true;

                return false;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
              // Passing false for bContextMenu always hides the command, even while the form is
              // open.
              return bContextMenu && (Helper.GatewayConfigForm != null);
        }

        public string[] BatchCommand
        {
            // This is the two-part batch path by which this command is addressed.
            get { return new string[] { "gw_config_form", "add_main_net" }; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Delegates all the work to the open form.
            Helper.GatewayConfigForm.AddNetInterface();
        }

        #endregion
    }
}
