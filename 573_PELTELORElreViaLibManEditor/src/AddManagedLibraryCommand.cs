/*
 * Command that adds managed libraries. Run interactively, it opens AddManagedLibraryDialog2 for
 * the project of the library manager in front, and the array that dialog returns becomes the batch
 * arguments. The base class executes these under the words libman add. The command is always
 * available, so only the presence of a library manager affects its visibility.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{4F2952DF-747F-4c91-9F8D-46F87680FAA2}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_add_library.htm")]
    [AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/Add_Library.htm")]
    public class AddManagedLibraryCommand : AbstractAddLibraryCommand, IStandardCommand, ICommand
    {
        private static readonly string[] BATCH_COMMAND = new[] { "libman", "add" };

        public string[] CreateBatchArguments()
        {
            // Defaults used when no library manager is in front: project handle -1 and an empty
            // project guid; otherwise both come from the editor in front.
            int nProjectHandle = -1;
            System.Guid projectGuid = System.Guid.Empty;
            LibManControl libManView = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            if (null != libManView)
            {
                nProjectHandle = libManView.Editor.ProjectHandle;
                projectGuid = libManView.Editor.ObjectGuid;
            }

            // prompt for cmd line args
            return AddManagedLibraryDialog2.CreateAndShowDialog(APEnvironment.FrameForm, nProjectHandle, projectGuid);
        }

        public string ToolTipText
        {
            get
            {
                // The tooltip repeats the command name.
                return Name;
            }
        }

        public string Description
        {
            get
            {
                return Strings.AddManagedLibrary_Description; 
            }
        }

        public string Name
        {
            get
            {
                return Strings.AddManagedLibrary_Name;
            }
        }
        
        public override string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        protected override bool IsCommandAvailable
        {
            get
            {
                // Always true, so IsVisible depends only on a library manager being in front, plus
                // tree focus in a context menu.
                return true;
            }
        }
    }
}
