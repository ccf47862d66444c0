/*
 * Defines a command that installs the add-ons a project requires and then ends the application.
 * CreateBatchArguments shows the required add-ons reported by the event listener's worker and
 * turns the user's choice into "id;version;name" strings. ExecuteBatch parses those strings back,
 * saves all editors and the primary project, and hands the add-ons and the project path to the
 * installer service. After that it closes the project, shuts down the engine and exits the
 * process.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Objects.Features;
using ELREVIA.InstallerIntegration.Properties;
using ELREVIA.InstallerIntegration.RequiredAddOns;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ELREVIA.InstallerIntegration
{
    [TypeGuid("{4A7684A8-E0F8-4B99-92A5-0CDEA133BC87}")]
    public class InstallRequiredAddOnsCommand : IStandardCommand
    {
        public Guid Category => InstallerIntegrationCommandCategory.Guid;
        public string Name => Strings.InstallRequiredAddOnsCommand_Name;
        public string Description => Strings.InstallRequiredAddOnsCommand_Description;
        public string ToolTipText => this.Description;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        /// <summary>
        /// Enabled only while the worker reports at least one required add-on.
        /// </summary>
        public bool Enabled => APEnvironment.EventListener.RequiredAddOnsWorker.RequiredAddOns.Any();
        public string[] BatchCommand => new[] { Strings.InstallerIntegrationCommandCategory_Text, "Install Add-ons" };

        public void AddedToUI() { }

        /// <summary>
        /// Returns an empty array when nothing is required, null when the dialog is cancelled, and
        /// otherwise one argument per selected add-on.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            if (APEnvironment.EventListener.RequiredAddOnsWorker.RequiredAddOns.Length == 0)
            {
                return new string[0];
            }

            var addOnArguments = new List<string>();

            var dialog = new RequiredAddOnsDialog(APEnvironment.EventListener.RequiredAddOnsWorker.RequiredAddOns);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                foreach (var addOn in dialog.GetSelectedAddOns())
                {
                    // Each argument has the form "id;version;name". A name that contains ';'
                    // splits into more than three parts, so ExecuteBatch drops that entry.
                    string argument = string.Join(";", addOn.Id.ToString(), addOn.Version, addOn.Name);
                    addOnArguments.Add(argument);
                }

                return addOnArguments.ToArray();
            }

            return null;
        }

        public void ExecuteBatch(string[] arguments)
        {
            // An empty argument list does nothing, so the application keeps running.
            if (arguments.Any())
            {
                var project = APEnvironment.Engine.Projects.PrimaryProject;
                var addons = new List<IAddOnInformation>();
                foreach (var addonArgument in arguments)
                {
                    var properties = addonArgument.Split(';');
                    // Entries that do not have exactly three parts are skipped. A malformed GUID
                    // or version in a three-part entry throws from the constructors below.
                    if (properties.Length == 3)
                    {
                        var addon = new AddOnInformation()
                        {
                            Id = new Guid(properties[0]),
                            Version = new Version(properties[1]),
                            Name = properties[2]
                        };
                        addons.Add(addon);
                    }
                }

                // Editors and the project are saved before the installer starts, because Shutdown
                // below closes the project and ends the process.
                APEnvironment.Engine.EditorManager.SaveAllEditors(true);
                SaveProject(project);
                InstallerAPI.InstallerService.InstallAddOns(addons, project?.Path);
                // Does not return: Environment.Exit ends the process right after the engine shuts
                // down.
                Shutdown(project);
            }
        }

        private void SaveProject(IProject project)
        {
            if (project != null)
            {
                project.Save();
            }
            // Marks the project as explicitly saved when it supports IProject5; a null project
            // never matches this pattern.
            if (project is IProject5 customProject5SavingInfo)
            {
                customProject5SavingInfo.ExplicitlySaved = true;
            }
        }

        private void Shutdown(IProject project)
        {
            if (project != null)
            {
                project.Close();
            }
            APEnvironment.Engine.Shutdown();
            Environment.Exit(0);
        }

        public bool IsVisible(bool bContextMenu) => true;
        public void RemovedFromUI() { }
    }
}
