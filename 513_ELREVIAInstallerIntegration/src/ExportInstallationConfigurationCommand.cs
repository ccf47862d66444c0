/*
 * Defines a command that writes the current installation configuration to a file, either from a
 * batch call with the target path or from a save dialog that produces that path.
 * CreateBatchArguments asks for the file, and ExecuteBatch takes its single result, checks that
 * the folder exists and writes the serialized configuration from the installation configuration
 * service. If no such service is present, nothing is written and no error is raised.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.InstallerIntegration.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELREVIA.InstallerIntegration
{
    [TypeGuid("9BC6ECEF-A7CA-49CF-9076-EA56F12344EE")]
    public class ExportInstallationConfigurationCommand : IStandardCommand
    {
        /// <summary>
        /// Groups this command under the installation commands category; the same value is returned
        /// by Category.
        /// </summary>
        private readonly Guid GUID_INSTALLATIONCOMMANDCATEGORY = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");

        public void AddedToUI() { }
        public void RemovedFromUI() { }
        public Guid Category => this.GUID_INSTALLATIONCOMMANDCATEGORY;
        public string Name => Strings.ExportInstallationConfigurationDots;
        public string Description => Strings.ExportInstallationConfigurationDescription;
        public string ToolTipText => null;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public bool Enabled => true;
        /// <summary>
        /// Shown in regular menus only, never in context menus.
        /// </summary>
        public bool IsVisible(bool bContextMenu) => !bContextMenu;

        /// <summary>
        /// The batch command is the localized installation category text followed by a fixed
        /// keyword.
        /// </summary>
        public string[] BatchCommand => new[] {
            APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InstallationCategoryText"),
            "installationconfigurationexport"
        };

        public void ExecuteBatch(string[] arguments)
        {
            // Exactly one argument is accepted: the full path of the file to write.
            if (arguments.Length < 1)
                throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 1);
            else if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);

            // Only the folder part of the path is checked here; the file itself is left to the
            // write call below.
            var directoryName = System.IO.Path.GetDirectoryName(arguments[0]);
            if (!System.IO.Directory.Exists(directoryName))
                throw new ArgumentException("Directory '" + directoryName + "' does not exist.");

            // With no service available the command returns quietly, so a batch run ends without a
            // file and without an error.
            var installationConfigurationService = APEnvironment.InstallationConfigurationServiceOrNull;
            if (installationConfigurationService == null)
            {
                return;
            }
            var cfg = installationConfigurationService.GetSerializedInstallationConfiguration();

            // Any failure while writing is passed on to the caller, so a file that was not
            // written is reported.
            AuthFile.WriteAllText(arguments[0], cfg);
        }

        public string[] CreateBatchArguments()
        {
            // The dialog adds the ".installation-config" extension when the user leaves it out.
            SaveFileDialog sfd = new SaveFileDialog()
            {
                AddExtension = true,
                DefaultExt = ".installation-config",
                Filter = "Installation-configuration (*.installation-config)|*.installation-config"
            };
            // A cancelled dialog returns null instead of arguments, so ExecuteBatch gets no path.
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                return new string[] { sfd.FileName };
            }
            else
                return null;
        }
    }
}
