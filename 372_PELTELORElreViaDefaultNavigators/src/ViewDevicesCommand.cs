using System;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DefaultNavigators;


namespace PELTELOR.ElreVia.DefaultNavigators
{
    /// <summary>
    /// Command to show the Devices navigator...
    /// </summary>
    /// <remarks>
    /// The command that is registered under the GUID 'GUID_CATEGORY_VIEWCOMMANDCATEGORY'
    /// and is shown in the menu under 'View'-'Devices'.
    /// </remarks>
    [TypeGuid("{954125EC-3A22-4054-84FB-10609B9F1F5C}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_devices.htm")]
    [AssociatedOnlineHelpTopic("core.defaultNavigators.View.chm::/Devices_View.htm")]
    public class ViewDevicesCommand : AbstractViewCommand
    {
        #region [protected] Properties
        /// <summary>
        /// Icon to show in 'large icon mode'
        /// </summary>
        /// <exception cref="ResourceException">
        /// A resource read error occurs.
        /// </exception>
        public override System.Drawing.Icon LargeIcon
        {
            get
            {
                // The resource name must match the full embedded resource name. It is resolved
                // from the assembly of the runtime type.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesLarge.ico");
            }
        }

        /// <summary>
        /// Localized descriptive text of the command.
        /// </summary>
        /// <exception cref="ResourceException">
        /// A resource read error occurs.
        /// </exception>
        public override string Description
        {
            get
            {
                // The text is read from the Strings resources on every access, so it follows the
                // current resource lookup.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Device_Description");
            }
        }

        /// <summary>
        /// Localized name of the command
        /// </summary>
        /// <exception cref="ResourceException">
        /// A resource read error occurs.
        /// </exception>
        public override string Name
        {
            get
            {
                // Name also serves as the tooltip text, through AbstractViewCommand.ToolTipText.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Device_Name");
            }
        }

        /// <summary>
        /// Icon to show in 'small icon mode'
        /// </summary>
        /// <exception cref="ResourceException">
        /// A resource read error occurs.
        /// </exception>
        public override System.Drawing.Icon SmallIcon
        {
            get
            {
                // The resource name must match the embedded icon's full name exactly, including
                // its namespace and folder path.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesSmall.ico");
            }
        }
        #endregion

        /// <summary>Batch command.</summary>
        private static readonly string[] BATCH_COMMAND = { "view", "devices"};

        /// <summary>Batch command.</summary>
        public override string[] BatchCommand
        {
            // The words "view devices" identify this command in batch mode; it takes no further
            // arguments.
            get {return BATCH_COMMAND;}
        }

        /// <summary>The Guid of the interactive command DevicesPlusCommand.</summary><remarks>Needed to implement the abstract method AbstractViewCommand.FactoryGuid.</remarks>
        private static readonly Guid GUID_DEVICENAVIGATORFACTORY = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

        /// <summary>The Guid of the interactive command DevicesPlusCommand.</summary><remarks>Needed to implement the abstract method AbstractViewCommand.FactoryGuid.</remarks>
        protected override Guid FactoryGuid
        {
            get
            {
                // ExecuteBatch passes this GUID to Frame.OpenView, so it must equal the GUID under
                // which the device navigator factory is registered.
                return GUID_DEVICENAVIGATORFACTORY;
            }
        }
    }
}
