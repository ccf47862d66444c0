/*
 * Adds the interactive project-compare command and its batch counterpart. CreateBatchArguments
 * shows the compare dialog and encodes the user's choice as a string array whose first entry is
 * "FILE", "SEL" or ABORT. ExecuteBatch reads that same layout, checks its count and value types,
 * and works out two project handles; for "FILE" it opens the project on disk as read-only. It then
 * closes any open object diff views and previews, opens either an object diff view or a project
 * diff view, and resets DiffViewManager around the new view. The two methods must keep the same
 * array layout, because ExecuteBatch reads entries by position.
 */
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProjectCompare.Properties;

namespace PELTELOR.ElreVia.ProjectCompare
{

    /// <summary>
    /// Command to start the project compare.
    /// </summary>
    [TypeGuid("{2ACA1CFD-C5B0-420f-904E-96EE3754D8F4}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
    [AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/project_compare.htm")]
    public class ProjectCompareCommand
        : IStandardCommand
    {
        #region ICommand

        /// <summary>
        /// First-entry marker for a cancelled dialog. ExecuteBatch returns as soon as it sees it.
        /// </summary>
        private const string ABORT = "ABORT";

        /// <summary>
        /// Gets the batch arguments.
        /// </summary>
        /// <value>
        /// The batch arguments.
        /// </value>
        public string[] CreateBatchArguments()
        {
            var dlg = new ProjectCompareDialog();
            // Fixed key used both to restore the dialog's size, position and settings before
            // showing it and to store them after OK. Both calls must use the same value.
            var registryPath = new Guid("{5055CFF0-F1E5-4159-A65F-FE7C702C540C}");
            DialogHelper.RestoreStateWithPosition(dlg, registryPath);
            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                // State is stored only when the dialog is confirmed, so cancelling keeps the
                // previously saved settings.
                DialogHelper.StoreState(dlg, registryPath);

                if (dlg.ProjectOnDisk)
                {
                    // Five entries: the marker, the file path, and the three flags as
                    // bool.ToString text, e.g. {"FILE", path, "True", "False", "False"}.
                    // ExecuteBatch's "FILE" branch requires exactly this count.
                    return new string[]
                    {
                        "FILE",
                        dlg.FileLocation,
                        dlg.IgnoreWhitespace.ToString(),
                        dlg.IgnoreComments.ToString(),
                        dlg.IgnoreProperties.ToString()
                    };
                }

                // Six entries: the marker, the two object Guids in default string form, and the
                // three flags. ExecuteBatch's "SEL" branch parses them back with Guid.TryParse and
                // bool.TryParse.
                return new[]
                {
                    "SEL",
                    dlg.GuidObjectA.ToString(),
                    dlg.GuidObjectB.ToString(),
                    dlg.IgnoreWhitespace.ToString(),
                    dlg.IgnoreComments.ToString(),
                    dlg.IgnoreProperties.ToString()
                };
            }
            return new[] {ABORT};
        }

        /// <summary>
        /// If the Command was added to the UI.
        /// </summary>
        public void AddedToUI()
        { }


        /// <summary>
        /// If the Command was removed from the UI.
        /// </summary>
        public void RemovedFromUI()
        { }
        #endregion

        #region IStandardCommand

        /// <summary>
        /// Category of the standard command.
        /// </summary>
        public Guid Category { get { return Common.GUID_FILECOMMANDCATEGORY; } }

        /// <summary>
        /// Name of the Command.
        /// </summary>
        public string Name { get { return Resources.ProjectCompareCommandName; } }

        /// <summary>
        /// Description of the Command.
        /// </summary>
        public string Description { get { return Resources.ProjectCompareCommandDescription; } }

        /// <summary>
        /// Tooltip of the Command.
        /// </summary>
        public string ToolTipText { get { return Name; } }

        /// <summary>
        /// Small Icon.
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ProjectCompare.Resources.DiffViewSmallIcon.ico");
            }
        }

        /// <summary>
        /// Large Icon
        /// </summary>
        public Icon LargeIcon { get { return SmallIcon; } }

        /// <summary>
        /// If the Command is enabled.
        /// </summary>
        public bool Enabled { get { return (APEnvironment.Engine.Projects.PrimaryProject != null); } }

        /// <summary>
        /// If the Command is visible.
        /// </summary>
        /// <param name="bContextMenu">If Command is in Contextmenu</param>
        /// <returns>If the Command is visible</returns>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }
        #endregion

        /// <summary>
        /// Command path under which the batch system finds this command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = { "project", "compare" };

        /// <summary>
        /// Get the batch command.
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Execute the command in batch mode.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            // This runs before the ABORT check, so even {ABORT} must have at least one entry,
            // which it does.
            if (arguments.Length < 1)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            // The compare opens views in the main frame, so batch runs without a frame are
            // refused. This check also comes before ABORT, so an aborted call still needs a frame.
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);

            // These are filled per branch below. Project A's label fields keep their defaults in
            // the "SEL" branch, which does not use them.
            int handleA, handleB;
            var projectNameA = "";
            var projectLocationA = "";
            var projectAIsPrimary = false;
            var projectAShowDevicesFolder = false;
            var projectBShowDevicesFolder = false;
            var projectAOpenedPrivately = false;
            Guid guidObjectA = Guid.Empty;
            Guid guidObjectB = Guid.Empty;
            bool ignoreWhitespace;
            bool ignoreComments;
            bool ignoreProperties;
            // evaluate arguments
            if (arguments[0] == ABORT)
            {
                return;
            }
            if (arguments[0] == "FILE")
            {
                // Exactly five entries are accepted, matching what CreateBatchArguments builds for
                // a file on disk.
                if (arguments.Length < 5)
                    throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 5);
                if (arguments.Length > 5)
                    throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 5);

                var projectLocationB = arguments[1];
                if (!bool.TryParse(arguments[2], out ignoreWhitespace))
                    throw new BatchWrongArgumentTypeException(BatchCommand, 2, "bool");
                if (!bool.TryParse(arguments[3], out ignoreComments))
                    throw new BatchWrongArgumentTypeException(BatchCommand, 3, "bool");
                if (!bool.TryParse(arguments[4], out ignoreProperties))
                    throw new BatchWrongArgumentTypeException(BatchCommand, 4, "bool");

                // In "FILE" mode, side A is always the primary project and side B is the project
                // opened from the path.
                handleA = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                projectNameA = Resources.CurrentProject;
                projectAShowDevicesFolder = false;
                projectBShowDevicesFolder = false;
                // The file is opened with the read-only attribute. Its handle serves as side B for
                // the diff view and for FinishLoadProject below.
                handleB = APEnvironment.Engine.Projects.OpenProject(projectLocationB, new Guid[] { ProjectAttributes.ReadOnly }).Handle;
                // Builds a label from the opened file's path. For example, a path ending in
                // "\plans\b.project" gives "b.project (...\plans)". This label is later passed as
                // the name of the second compare project.
                projectLocationA = string.Format("{0} ({1})", Path.GetFileName(projectLocationB),
                    Path.GetDirectoryName(projectLocationB));
                // This flag is later passed as the third argument when the second compare project
                // is created, together with the file label.
                projectAOpenedPrivately = true;
                projectAIsPrimary = false;
            }
            else if (arguments[0] == "SEL")
            {
                if (arguments.Length < 6)
                    throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 6);
                if (arguments.Length > 6)
                    throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 6);

                // Exactly six entries are accepted, holding the two object Guids and then the
                // three flags in the same order CreateBatchArguments writes them.
                if (!Guid.TryParse(arguments[1], out guidObjectA))
                    throw new BatchWrongArgumentTypeException(BatchCommand, 2, "guid");
                if (!Guid.TryParse(arguments[2], out guidObjectB))
                    throw new BatchWrongArgumentTypeException(BatchCommand, 3, "guid");
                if (!bool.TryParse(arguments[3], out ignoreWhitespace))
                    throw new BatchWrongArgumentTypeException(BatchCommand, 4, "bool");
                if (!bool.TryParse(arguments[4], out ignoreComments))
                    throw new BatchWrongArgumentTypeException(BatchCommand, 5, "bool");
                if (!bool.TryParse(arguments[5], out ignoreProperties))
                    throw new BatchWrongArgumentTypeException(BatchCommand, 6, "bool");

                // Both selected objects come from the primary project, so the two handles are
                // equal. The project is finished loading twice, and both object stubs are looked
                // up in it.
                handleA = handleB = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                throw new BatchWrongArgumentTypeException(BatchCommand, 0, "FILE/SEL");
            }

            // finish loading projects to see all objects in tree
            APEnvironment.ObjectMgr.FinishLoadProject(handleA);
            // Loading is finished before any view opens, so the compare tree can show every object
            // of both projects.
            APEnvironment.ObjectMgr.FinishLoadProject(handleB);

            // close all existing diff views and editors with previews
            foreach (var dv in DiffViewManager.Instance.GetObjectDiffViews())
                APEnvironment.Engine.Frame.CloseView(dv);
            // Previews are closed as well as diff views, and object-compare mode is reset, so
            // nothing from an earlier compare stays attached to the new one.
            foreach (var preview in DiffViewManager.Instance.GetObjectPreviews())
                APEnvironment.Engine.Frame.CloseView(preview);
            DiffView.ObjectCompareMode = false;

            // open object diff view if objects are selected, otherwise "project" diff view
            if (arguments[0] == "SEL")
            {
                // The instance data string tells the diff view factory which two objects to show.
                // Clear and RegisterAlreadyOpenEditors run after the view exists, and
                // AttachToViewOpening runs last.
                var dv = APEnvironment.Engine.Frame.OpenView(Common.GUID_DIFFVIEWFACTORY, Common.GetInstanceDataString(handleA, guidObjectA, handleB, guidObjectB)) as IDiffView3;
                DiffViewManager.Instance.Clear();
                DiffViewManager.Instance.RegisterAlreadyOpenEditors();
                // The names of the two compared objects' stubs label the two sides of the object
                // diff.
                var projectNameADiffView = APEnvironment.ObjectMgr.GetMetaObjectStub(handleA, guidObjectA).Name;
                var projectNameBDiffView = APEnvironment.ObjectMgr.GetMetaObjectStub(handleB, guidObjectB).Name;
                dv.DisplayTwoObjectsNonExclusive(handleA, guidObjectA, handleB, guidObjectB, ignoreWhitespace, ignoreComments, ignoreProperties, true, projectNameADiffView, projectNameBDiffView);
                dv.Control.Focus();
                DiffViewManager.Instance.AttachToViewOpening();
            }
            else
            {
                // Opened with no instance data. The two projects are then handed over through
                // CreateCompareProject and DisplayTwoProjects.
                var dv = (APEnvironment.Engine.Frame.OpenView(Common.GUID_DIFFVIEWFACTORY, null)) as IDiffView;
                if (dv != null)
                {
                    DiffViewManager.Instance.Clear();
                    DiffViewManager.Instance.RegisterAlreadyOpenEditors();
                    // Side A is built from the primary project's handle with the resource label,
                    // and the two flags set in the "FILE" branch.
                    var projectA = dv.CreateCompareProject(handleA, projectNameA, projectAIsPrimary, projectAShowDevicesFolder);
                    // Side B is built from the opened file's handle, with the path label and the
                    // privately-opened flag set in the "FILE" branch.
                    var projectB = dv.CreateCompareProject(handleB, projectLocationA, projectAOpenedPrivately, projectBShowDevicesFolder);
                    dv.DisplayTwoProjects(projectA, projectB, ignoreWhitespace, ignoreComments, ignoreProperties);
                    dv.Control.Focus();
                    DiffViewManager.Instance.AttachToViewOpening();
                }
            }
        }
    }
}
