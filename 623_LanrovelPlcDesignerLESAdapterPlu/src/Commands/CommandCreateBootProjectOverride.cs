using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands
{
    /// <summary>
    /// This command is used to create boot application
    /// </summary>
    [TypeGuid("{8D9E32E8-45DE-49B0-9CB2-BB865D184BED}")]
    public class CommandCreateBootProjectOverride : ICustomizedStandardCommand
    {
        #region Constants and Fields

        /// <summary>
        /// The built-in command with this GUID is the one this class replaces, so the host routes
        /// boot-application creation here.
        /// </summary>
        readonly Guid GUID_CREATE_BOOT_PROJECT = new Guid("{cf46872e-7cf6-484e-acee-f8b9da763449}");        

        #endregion

        #region ICustomizedCommand Member

        /// <summary>
        /// Cerate BatchArguments for a command.
        /// </summary>
        /// <param name="bInvokedByContextMenu">Shows if the command was invoked by context menu</par>
        /// <param name="originalCommand">Original ICommand interface</param>
        /// <returns>An array of batch arguments.</returns>
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            // Batch arguments come from the original command, so a recorded batch call still
            // carries the original argument layout that ExecuteBatch parses below.
            return originalCommand.CreateBatchArguments();
        }

        /// <summary>
        /// GUID of command, this method is substituted.
        /// </summary>
        /// <value>GUID of command.</value>
        public Guid OriginalCommandGuid
        {
            get
            {
                return GUID_CREATE_BOOT_PROJECT;
            }
        }

        /// <summary>
        /// Event when the command-object has been added to a user-interface component.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        /// <summary>
        /// Event when the command-object is removed from a user-interface component.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        /// <summary>
        /// Finds out to which category a command belongs.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>One of the Category enum values.</returns>
        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        /// <summary>
        /// Finds out the name of the command.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Name of command.</returns>
        public string GetName(ICommand originalCommand)
        {
            // Only the name is replaced; every other display property is passed through from the
            // original command.
            string acRes = Properties.Resources.CreateBootApplication;

            return acRes;
        }

        /// <summary>
        /// Get the description of the command. "The base class returns the name of the command."
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Description of the command.</returns>
        public string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        /// <summary>
        /// Get the tool tip text of the command.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Tool tip text of the command.</returns>
        public string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        /// <summary>
        /// Get the small picture of the command.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Small picture of the command.</returns>
        public Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        /// <summary>
        /// Get the large picture of the command.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Large picture of the command.</returns>
        public Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        /// <summary>
        /// Indicates whether the command is currently enabled (as a button, menu item, etc).
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>True, if the command is currently enabled.</returns>
        public bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        /// <summary>
        /// Indicates whether the command should be visible for a certain context.
        /// </summary>
        /// <param name="bContextMenu">True, if the command would like to appear in a context menu.</param>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>True, if this command would like to appear in the specified context.</returns>
        public bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        /// <summary>
        /// Get the batch command sequence of the command to identify the command in batch file (e. g. "menu","file","new").
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Batch command sequence of the command.</returns>
        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        /// <summary>
        /// Execute command with the specific batch arguments.
        /// </summary>
        /// <param name="arguments">Batch arguments.</param>
        /// <param name="originalCommand">Original ICommand interface.</param>
        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // A null or empty argument list goes to the original command, so the standard
            // boot-application behaviour is kept when no arguments are given.
            if (arguments != null && arguments.Length >= 1)
            {
                // Both keys are matched ordinally and case-sensitively, so "forldafile" is not
                // recognised and falls through to the one-argument check.
                if((string.Compare(arguments[0], "forLDAFile", StringComparison.Ordinal) == 0) ||
                   (string.Compare(arguments[0], "forLflFile", StringComparison.Ordinal) == 0))
                {
                    // Expected layout: key, target folder, device GUID. Any other count with one
                    // of these keys drops through, and since the count is not 1 either, nothing
                    // happens at all.
                    if(arguments.Length == 3)      // from lda or lfl export
                    {
                        string filePathName = arguments[1];
                        // Throws FormatException if the third argument is not a GUID; nothing here
                        // catches it.
                        Guid devGuid = new Guid(arguments[2]);
                        List<IApplicationObject> listApplObj = GetApplications(devGuid);
                        foreach(IApplicationObject applObj in listApplObj)
                        {
                            // Applications that are logged in, or that are safety online
                            // applications, are skipped without any message, so a device can
                            // export fewer .app files than it has applications.
                            IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(applObj.MetaObject.ObjectGuid);
                            // Create boot project only if application is logged out
                            if((onlineApp == null) || (!onlineApp.IsLoggedIn && !APEnvironment.LanrovelUtilities.Online.IsSafetyOnlineApplication(onlineApp)))   
                            {
                                // Example: folder C:\out and application "App" give
                                // C:\out\App.app.
                                string fullAppName = Path.Combine(filePathName,
                                  applObj.MetaObject.Name + ".app");
                                // Errors are shown to the user here, because this path runs per
                                // device from an export.
                                CreateOfflineBootApplicationWithPythonScript(fullAppName,applObj.ApplicationGuid,false);
                            }
                        }
                        return;
                    }
                }
                // A single non-blank argument is taken as the full target file of the active
                // application, and errors are suppressed for that caller. A single blank argument
                // does nothing.
                if(arguments.Length == 1              // means we created boot project from secure itf or c-Way
                    && !string.IsNullOrWhiteSpace(arguments[0]))       
                {
                    CreateOfflineBootApplicationWithPythonScript(arguments[0],APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication,true);
                    return;
                }
            }
            else
            {
                originalCommand.ExecuteBatch(arguments);
            }
        }

        #endregion

        /// <summary>
        /// Builds and runs a Python script that looks for the application with the given GUID in
        /// the primary project and writes its boot application to the given file. If no child
        /// matches, the script ends without output and without an error.
        /// </summary>
        private void CreateOfflineBootApplicationWithPythonScript(string fullAppicationName,
            Guid applGuid,bool ignoreErrors)
        {
            // Forward slashes keep Windows backslashes from being read as escape sequences inside
            // the Python string literal.
            string fullApplNameForScript = fullAppicationName.Replace('\\', '/');
            string script = "";
            try
            {
                using(var executor = (IScriptExecutor4)APEnvironment.ScriptEngine.CreateScriptExecutor())
                {
                    // Single quotes in the path are escaped because the path is placed inside a
                    // single-quoted Python literal. Python compares the GUID through
                    // str(child.guid), so both sides must use the same lowercase hyphenated form
                    // that Guid.ToString() produces.
                    script = "from __future__ import print_function\n" +
                            "from scriptengine import *\n" +
                            "import sys\n" +
                            string.Format("applGuid = '{0}'\n",applGuid) +
                            "fullApplName = '" + fullApplNameForScript.Replace("'", "\\'") + "'\n" +
                             "for child in projects.primary.get_children(True):\n" +
                             "  if child.is_application:\n" +
                             "    if str(child.guid) == applGuid:\n" +
                             "      child.create_boot_application(fullApplName, False, True)\n";
                    // Drivers are loaded before Execute so that the scriptengine import and the
                    // projects object are available to the script.
                    executor.LoadDrivers();
                    executor.Execute(script);
                }

            }
            catch(Exception e)
            {
                // With ignoreErrors set, a failing script leaves no trace at all: no message and
                // no exception to the caller.
                if(!ignoreErrors)
                {
                    MessageBox.Show("!!!!!!!Error running Python script: " + e.Message +
                                    "\n\nPath: " + fullApplNameForScript + "\n\n\n" + script);
                }
            }
        }

        /// <summary>
        /// Returns every application object in the primary project whose DeviceGuid equals the
        /// given device. The list is empty when none match. Each object is fetched for reading
        /// only.
        /// </summary>
        private List<IApplicationObject> GetApplications(Guid guidDevice)
        {
            List<IApplicationObject> listApplObj = new List<IApplicationObject>();
            int iPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] allObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(iPrimaryProject);
            foreach(Guid objectGuid in allObjectGuids)
            {
                IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iPrimaryProject, objectGuid);
                // The type test on the meta stub comes first, so only applications are loaded in
                // full.
                if(typeof(IApplicationObject).IsAssignableFrom(metaStub.ObjectType))     // application found
                {
                    Guid appGuid = objectGuid;
                    IApplicationObject appObject =
                       (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(iPrimaryProject, appGuid).Object;
                    if(((IOnlineApplicationObject)appObject).DeviceGuid == guidDevice)
                    {
                        listApplObj.Add(appObject);
                    }
                }
            }
            return listApplObj;
        }
    }
}
