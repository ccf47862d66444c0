using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Platform;
using Lanrovel.PlcDesigner.Essential.Plugin.PhytonScriptInterface;
namespace Lanrovel.PlcDesigner.Essential.Plugin.Commands
{
    /// <summary>
    /// This class overrides the CommandCreateBootProject.
    /// </summary>
    [TypeGuid("{8D9E32E8-45DE-49B0-9CB2-BB865D184BED}")]
    public class CommandCreateBootProjectOverride : ICustomizedStandardCommand
    {
        /// <summary>
        /// Creates the batch arguments by delegating to the original command.
        /// </summary>
        /// <param name="bInvokedByContextMenu">if set to <c>true</c> [b invoked by context menu].</param>
        /// <param name="originalCommand">The original command.</param>
        /// <returns></returns>
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            // Every member except the name and batch execution forwards to the replaced command
            // unchanged.
            return originalCommand.CreateBatchArguments();
        }
        /// <summary>
        /// Gets the original command GUID.
        /// </summary>
        /// <value>
        /// The original command GUID.
        /// </value>
        public Guid OriginalCommandGuid
        {
            // This guid binds the override to the boot project command it replaces.
            get { return GUID_CREATE_BOOT_PROJECT; }
        }

        private readonly Guid GUID_CREATE_BOOT_PROJECT = new Guid("{cf46872e-7cf6-484e-acee-f8b9da763449}");

        /// <summary>
        /// Called to ask if the command is added to UI.
        /// </summary>
        /// <param name="originalCommand">The original command.</param>
        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        /// <summary>
        /// Called if the command is removed in UI.
        /// </summary>
        /// <param name="originalCommand">The original command.</param>
        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        /// <summary>
        /// This command gets the category.
        /// </summary>
        /// <param name="originalCommand">The original command.</param>
        /// <returns>
        /// The GUID of the category.
        /// </returns>
        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        /// <summary>
        /// This command gets the name.
        /// </summary>
        /// <param name="originalCommand">The original command.</param>
        /// <returns>
        /// The name of the commmand.
        /// </returns>
        public String GetName(ICommand originalCommand)
        {
            // The only visible difference from the replaced command: the name comes from this
            // add-in's resources.
            return Plugin.Properties.Resources.CreateBootApplication;
        }

        /// <summary>
        /// This command gets the description.
        /// </summary>
        /// <param name="originalCommand">The original command.</param>
        /// <returns>The description.</returns>
        public String GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        /// <summary>
        /// This command gets the tool tip text.
        /// The tool tip text is used for the command with toolbar and command with menu configurations
        /// </summary>
        /// <param name="originalCommand"></param>
        /// <returns></returns>
        public String GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        /// <summary>
        /// This command gets the small icon. The smallIcon is used for the command with toolbar configuration.
        /// The returned icon has to represent the smallIcon as defined in the xml file.
        /// </summary>
        /// <param name="originalCommand">The original command.</param>
        /// <returns>The small icon.</returns>
        public Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        /// <summary>
        /// This command gets the large icon. The smallIcon is used for the command with toolbar configuration.
        /// The returned icon has to represent the LargeIcon as defined in the xml file.
        /// </summary>
        /// <param name="originalCommand">The original command.</param>
        /// <returns>The large icon.</returns>
        public Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        /// <summary>
        /// This command gets the enabled state.
        /// </summary>
        /// <param name="originalCommand">The original command.</param>
        /// <returns>The enabled state: true - enabled, false otherwise.</returns>
        public bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        /// <summary>
        /// This command determines the visibility of this command instance.
        /// The original visibility on the selected object is also checked.
        /// </summary>
        public bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        /// <summary>
        /// This command gets the batch command.
        /// </summary>
        /// <param name="originalCommand">The original command.</param>
        /// <returns>
        /// The batch command.
        /// </returns>
        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        /// <summary>
        /// Executes the command in batch mode.
        /// </summary>
        /// <param name="arguments">The arguments for this command. Arguments[0] following arguments are command specific</param>
        /// <param name="originalCommand">The original command.</param>
        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // Null or empty arguments go to the replaced command. Non-empty arguments never reach
            // it, and any that match neither form below are ignored.
            if (arguments != null && arguments.Length >= 1)
            {
                // Device form: [0] "forLDAFile" or "forLflFile" (ordinal, case-sensitive), [1]
                // target directory, [2] device guid.
                if (string.Compare(arguments[0], "forLDAFile", StringComparison.Ordinal) == 0 || string.Compare(arguments[0], "forLflFile", StringComparison.Ordinal) == 0)
                {
                    // With a marker but another length, execution falls through to the
                    // single-argument check. That check also fails because the length is not 1, so
                    // nothing happens.
                    if (arguments.Length == 3)
                    {
                        string path = arguments[1];
                        foreach (IApplicationObject bootApp in this.GetApplications(new Guid(arguments[2])))
                        {
                            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(bootApp.MetaObject.ObjectGuid);
                            // Applications that are logged in, or that the utility reports as
                            // online safety applications, are skipped.
                            if(onlApp == null || (!onlApp.IsLoggedIn && (APEnvironment.LanrovelUtilities == null || !APEnvironment.LanrovelUtilities.Online.IsSafetyOnlineApplication(onlApp))))
                            {
                                // One file per application, named after the object. For example,
                                // directory "out" and application "App" give "out\App.app".
                                string fullApplName = Path.Combine(path, bootApp.MetaObject.Name + ".app");
                                // Errors are shown on this path.
                                this.CreateOfflineBootApplicationWithPythonScript(fullApplName, bootApp.MetaObject.ObjectGuid, false);
                            }
                        }
                        return;
                    }
                }
                // Script form: one full file path for the active application. Errors are
                // suppressed on this path.
                if(arguments.Length == 1 && !string.IsNullOrWhiteSpace(arguments[0]))
                {
                    this.CreateOfflineBootApplicationWithPythonScript(arguments[0], APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication, true);
                }
            }
            else
            {
                originalCommand.ExecuteBatch(arguments);
            }
        }

        private void CreateOfflineBootApplicationWithPythonScript(String fullAppicationName, Guid applGuid, bool ignoreErrors)
        {
            // The path goes into a Python string literal, so backslashes would be read as escapes.
            // For example, "out\test.app" becomes "out/test.app".
            String fullApplNameUnix = fullAppicationName.Replace('\\', '/');

            String scriptOut = "";

            try
            {
                using (PELTELOR.ElreVia.ScriptEngine.IScriptExecutor4 scriptExecutor = (PELTELOR.ElreVia.ScriptEngine.IScriptExecutor4)APEnvironment.ScriptEngine.CreateScriptExecutor())
                {

                    // Single quotes are escaped because the path sits inside a single-quoted
                    // literal. The match depends on str(child.guid) giving the same text as
                    // Guid.ToString() here.
                    scriptOut = "from __future__ import print_function" + "\n" +
                               "from scriptengine import *" + "\n" +
                               "import sys" + "\n" +
                               string.Format("applGuid = '{0}'\n", applGuid) +
                               "fullApplName = '" + fullApplNameUnix.Replace("'", "\\'") + "'" + "\n" +
                               "for child in projects.primary.get_children(True):" + "\n" +
                               "  if child.is_application:" + "\n" +
                               "    if str(child.guid) == applGuid:" + "\n" +
                               "      child.create_boot_application(fullApplName, False, True)" + "\n";
                    scriptExecutor.LoadDrivers();
                    scriptExecutor.Execute(scriptOut);
                }
            }
            catch (System.Exception e)
            {
                if (!ignoreErrors)
                {
                    // The message includes the generated script text, to help trace the failing
                    // step.
                    MessageBox.Show("!!!!!!!Error running Python script: " + e.Message+
                                    "\n\nPath: " + fullApplNameUnix + "\n\n\n" + scriptOut);
                }
            }
        }
        
        /// <summary>
        /// Reads every object in the primary project, so the cost grows with project size. Only
        /// applications whose DeviceGuid matches directly are returned. The list may be empty, in
        /// which case no file is written.
        /// </summary>
        private List<IApplicationObject> GetApplications(Guid guidDevice)
        {
            List<IApplicationObject> applications = new List<IApplicationObject>();
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidObject);
                // Only the stub's type is checked, so full objects are loaded only for
                // applications.
                if (typeof(IApplicationObject).IsAssignableFrom(mo.ObjectType))
                {
                    IApplicationObject bootApp = (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject).Object;
                    if (bootApp.DeviceGuid == guidDevice)
                    {
                        applications.Add(bootApp);
                    }
                }                   
            }
            return applications;
        }

    }
}
