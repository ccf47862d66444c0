/*
 * Command that adds libraries without placeholders. Run interactively, it opens a dialog, and the
 * string array that dialog returns becomes the batch arguments. The base class executes these
 * under the words libman addwithoutplaceholder. The command is visible only while the options
 * helper enables it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{2271EA68-3562-4F41-BD93-557FD37592D8}")]
    [AssociatedOnlineHelpTopic("ZUTUN")]
    public class AddLibraryWithoutPlaceholdersCommand : AbstractAddLibraryCommand, IStandardCommand, ICommand
    {
        private static readonly string[] BATCH_COMMAND = new[] { "libman", "addwithoutplaceholder" };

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
            return AddLibraryWithoutPlaceholderDialog.CreateAndShowDialog(APEnvironment.FrameForm, null, true, nProjectHandle, projectGuid);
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
                return Strings.AddManagedLibraryWithoutPlaceholder_Description;
            }
        }

        public string Name
        {
            get
            {
                return Strings.AddManagedLibraryWithoutPlaceholder_Name;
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
                // The option is read on each access, so a change to it affects visibility the next
                // time IsVisible is evaluated.
                return OptionsHelper.ShowAddLibrariesWithoutPlaceholdersCommand;
            }
        }
    }
}
