using System;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using System.Linq;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands
{
    /// <summary>
    /// This command is used to open the EasyExportImport dialog
    /// </summary>
    [TypeGuid("{52342762-65F5-4D93-974A-2719F534F9D3}")]
    public class CommandEasyExport : IStandardCommand
    {
        #region Constants and Fields

        /// <summary>
        /// Batch scripts find this command by this command path. Renaming it breaks existing script
        /// calls.
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { "file", "EASY export" };

        static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933fd0d8-81ea-4955-b480-24146f7ddd40}");

        /// <summary>
        /// Script callers must pass this value as the first argument, because ExecuteBatch ignores
        /// any other non-empty argument list.
        /// </summary>
        public static readonly String IDENT_CALLED_BY_PYTHON_SCRIPT = "CalledByPythonScript";
        #endregion

        #region IStandardCommand Member

        /// <summary>
        /// Cerate BatchArguments for a command.
        /// </summary>
        /// <returns>An array of batch arguments.</returns>
        public string[] CreateBatchArguments()
        {
            return new String[0];
        }

        /// <summary>
        /// Event when the command-object has been added to a user-interface component.
        /// </summary>
        public void AddedToUI()
        {
            // nothing to do
        }

        /// <summary>
        /// Get the batch command sequence of the command to identify the command in batch file (e. g. "menu","file","new").
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// Finds out to which category a command belongs.
        /// </summary>
        /// <value>One of the Category enum values.</value>
        public Guid Category
        {
            get
            {
                return GUID_FILECOMMANDCATEGORY;
            }
        }

        /// <summary>
        /// Get the description of the command. "The base class returns the name of the command."
        /// </summary>
        /// <value>Command description.</value>
        public String Description
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Indicates whether the command is currently enabled (as a button, menu item, etc).
        /// </summary>
        public bool Enabled
        {
            get
            {
                // check if the Active Application is logged in
                try
                {
                    if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    {
                        var activeAppGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                        // A project with no active application cannot export, so the command is
                        // disabled.
                        if (activeAppGuid == Guid.Empty)
                            return false;
                        var onlineApplication = APEnvironment.OnlineMgr.GetApplication(activeAppGuid);
                        if (onlineApplication == null)
                            return false;
                        // Export is disabled while the active application is logged in.
                        if (onlineApplication.IsLoggedIn) return false;

                        // get selected stuff
                        var selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;

                        //check if command enabled via plugin
                        return APEnvironment.LanrovelLesAdapter.IsEasyExportPossible(
                            selectedNodes.Select(node => node.ObjectGuid).ToArray()
                        );
                    }
                }
                catch 
                {
                    // Any failure in the host or adapter lookups disables the command instead of
                    // letting the exception reach the menu code.
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Execute command with the specific batch arguments.
        /// </summary>
        /// <param name="arguments">Batch arguments.</param>
        public void ExecuteBatch(string[] arguments)
        {
            // No arguments means the command came from the menu, so the dialog opens for the
            // current selection.
            if (arguments.Length==0)
            {
                var selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
                var form = new EasyExportImport.LanrovelExportDlg();
                form.Init(APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes);
                form.ShowDialog();
                return;
            }
            // Script layout as indexed below: [0] ident, [1] device GUID, [2] export kind, [3]
            // target path, [4] result message written back to the caller. Fewer than five elements
            // will throw an index exception.
            if (arguments.Length != 0 && arguments[0] == IDENT_CALLED_BY_PYTHON_SCRIPT)
            {
                // Six export kinds. Column 0 holds the name, and column 1 is set to "true" by the
                // adapter when that kind is possible.
                string[,] possibleExports = new string[6,2];
                if (!CheckExportInputs(arguments, possibleExports))
                    return;
                // The adapter fills in column 1 of possibleExports for the device given in
                // arguments[1]. This has to happen before CheckPossibleExports reads that column.
                APEnvironment.LanrovelLesAdapter.InitEasyExportHelper(possibleExports, null, arguments[1]);
                if (!CheckPossibleExports(arguments, possibleExports))
                    return;
                // Run after the possibility checks. It narrows "lda" or "lfl" to the one the
                // device actually supports.
                ValidateLflOrLda(arguments);
                APEnvironment.LanrovelLesAdapter.StartEasyExport(arguments, null);
            }
        }

        /// <summary>
        /// Rewrites arguments[2] in place to "lda" or "lfl", depending on what the device supports.
        /// If arguments[1] is not a GUID, the error text goes to arguments[4] and the export still
        /// starts.
        /// </summary>
        private static void ValidateLflOrLda(string[] arguments)
        {
            try
            {
                if (arguments[2] == "lda" || arguments[2] == "lfl")
                {
                    Guid.Parse(arguments[1]);
                    if (APEnvironment.LanrovelLesAdapter.IsLdaExportPossible(
                            new[] { Guid.Parse(arguments[1]) }
                        )
                    )
                    {
                        arguments[2] = "lda";
                    }
                    else
                        arguments[2] = "lfl";
                }
            }
            catch (Exception)
            {
                arguments[4] = "Error in Export command";
            }
        }

        private static bool CheckPossibleExports(string[] arguments, string[,] possibleExports)
        {
            // Row order must match the names set in CheckExportInputs: 0 lda/lfl, 1 par, 2
            // devdesc, 3 etc, 4 ui, 5 can.
            if (possibleExports[0, 1] != "true")
            {
                if (arguments[2] == "lda" || arguments[2] == "lfl")
                {
                    arguments[4] = "No lda/lfl export possible";
                    return false;
                }
            }
            // "par" is checked with Contains, so any kind containing "par" is refused when
            // parameter export is not possible.
            if (possibleExports[1, 1] != "true" && arguments[2].Contains("par"))
            {
                arguments[4] = "No parameter export possible";
                return false;
            }
            if (possibleExports[2, 1] != "true" && arguments[2] == "devdesc")
            {
                arguments[4] = "No device description export possible";
                return false;
            }
            if (possibleExports[3, 1] != "true" && arguments[2] == "etc")
            {
                arguments[4] = "No etherCat export possible";
                return false;
            }
            if (possibleExports[4, 1] != "true" && arguments[2] == "ui")
            {
                arguments[4] = "No Easy UiDesigner export possible";
                return false;
            }
            if (possibleExports[5, 1] != "true" && arguments[2] == "can")
            {
                arguments[4] = "No CanOpen device description export possible";
                return false;
            }
            return true;
        }

        private static bool CheckExportInputs(string[] arguments, string[,] possibleExports)
        {
            possibleExports[0, 0] = "lda lfl";
            possibleExports[1, 0] = "par";
            possibleExports[2, 0] = "devdesc";
            possibleExports[3, 0] = "etc";
            possibleExports[4, 0] = "ui";
            possibleExports[5, 0] = "can";

            if(string.IsNullOrWhiteSpace(arguments[3]))
            {
                arguments[4] = "Please enter a valid path";
                return false; 
            }
            var exportIdIsOk = false;
            // Enumerating a 2D array visits every cell, including column 1, which is still null
            // here. The null check skips those cells.
            foreach (var export in possibleExports)
            {
                // The match goes both ways by substring, so "lda", "lfl" and "lda lfl" are
                // accepted. An empty arguments[2] is also accepted, because every string contains
                // the empty string.
                if (export != null
                    && (export.Contains(arguments[2]) || arguments[2].Contains(export)))
                {
                    exportIdIsOk = true;
                }
            }
            
            if (!exportIdIsOk)
            {
                arguments[4] = "No valid exportflag";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Indicates whether the command should be visible for a certain context.
        /// </summary>
        /// <param name="bContextMenu">True, if the command would like to appear in a context menu.</param>
        /// <returns>True, if this command would like to appear in the specified context.</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // The command appears only in menus and never in the context menu.
            return !bContextMenu;
        }

        /// <summary>
        /// Get the large picture of the command.
        /// </summary>
        /// <value>Large picture of the command.</value>
        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Finds out the name of the command.
        /// </summary>
        /// <value>Name of command.</value>
        public String Name
        {
            get
            {
                return Properties.Resources.CommandEasyExport;
            }
        }

        /// <summary>
        /// Event when the command-object is removed from a user-interface component.
        /// </summary>
        public void RemovedFromUI()
        {
            // nothing to do
        }

        /// <summary>
        /// Get the small picture of the command.
        /// </summary>
        /// <value>Small picture of the command.</value>
        public Icon SmallIcon
        {
            get
            {
                return LargeIcon;
            }
        }

        /// <summary>
        /// Get the tool tip text of the command.
        /// </summary>
        /// <value>Tool tip text of the command.</value>
        public String ToolTipText
        {
            get
            {
                return Description;
            }
        }

        #endregion
    }// CommandEasyExport


}
