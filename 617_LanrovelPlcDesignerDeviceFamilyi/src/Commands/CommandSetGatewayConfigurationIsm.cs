using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.CommunicationConfig;
using Lanrovel.PlcDesigner.Essential.Contracts;
using System;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.Commands
{
    /// <summary>
    /// Command that configures the USB com port communication of the local gateway.
    /// </summary>
    [TypeGuid("{CCA1CD86-1463-449A-8B0B-25CD6C49229E}")]
    class CommandSetGatewayConfigurationIsm : IStandardCommand
    {
        /// <summary>
        /// Category GUID that places the command among the host's online commands.
        /// </summary>
        private static readonly Guid GuidOnlinecommandcategory = new Guid("{8ddbe3c7-2966-4ba9-a27b-7db46265241d}");
        /// <summary>
        /// The batch name contains spaces; scripts must send this exact text in the second
        /// position.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "online", "Configure iSeries USB communication" };

        /// <summary>
        /// Creates the arguments for the bach command.
        /// </summary>
        /// <returns>An array of the arguments.</returns>
        public string[] CreateBatchArguments()
        {
            // The command takes no parameters, so ExecuteBatch ignores its arguments.
            return new string[0];
        }

        /// <summary>
        /// Nothing to do.
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Gets the batch command.
        /// </summary>
        /// <value>The batch command.</value>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>The category.</value>
        public Guid Category
        {
            get { return GuidOnlinecommandcategory; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return Name; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.Commands.CommandSetGatewayConfigurationIsm"/> is
        /// enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get
            {
                // A handle of -1 means no project is open, so the command is disabled.
                return
                    APEnvironment.Engine.Projects.PrimaryProject != null &&
                     APEnvironment.Engine.Projects.PrimaryProject.Handle != -1;
            }
        }

        /// <summary>
        /// Executes the batch command.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        public void ExecuteBatch(String[] arguments)
        {
            // Ends silently when the essential service does not offer the ILanrovelEssential2
            // interface, which provides the gateway config factory.
            ILanrovelEssential2 lanrovelEssential = APEnvironment.LanrovelEssential as ILanrovelEssential2;
            if (lanrovelEssential == null)
            {
                return;
            }

            var usbDeviceComPortConfig = new UsbDeviceComPortConfig(lanrovelEssential.CreateLocalGatewayConfigInstance());
            usbDeviceComPortConfig.SetComPortGatewayConfiguration();
        }

        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        /// <param name="bContextMenu">if set to <c>true</c> this instance is visible at context menu.</param>
        /// <returns><c>true</c> if this instance is visible; otherwise, <c>false</c>.</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // Appears only in menus and toolbars, never in context menus.
            return !bContextMenu;
        }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <value>The icon.</value>
        public System.Drawing.Icon LargeIcon
        {
            get
            {
                // No icon, so SmallIcon is null as well.
                return null;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return ResourceGateway.CommandName; }
        }

        /// <summary>
        /// Nothing to do.
        /// </summary>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <value>The icon.</value>
        public System.Drawing.Icon SmallIcon
        {
            get { return LargeIcon; }
        }

        /// <summary>
        /// The tool tip text.
        /// </summary>
        /// <value>The tool tip text.</value>
        public string ToolTipText
        {
            get { return Description; }
        }
    }
}
