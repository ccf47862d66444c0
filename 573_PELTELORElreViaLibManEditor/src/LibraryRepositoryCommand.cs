/*
 * Command that opens the library repository dialog modally over the main window. It takes no batch
 * arguments, appears only outside context menus and is always enabled. ModalDialogManager creates
 * the dialog and passes it to a callback. The callback restores the stored size and position,
 * shows the dialog, and then stores its size and position again under one fixed key.
 */
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManEditor.TestAutomation;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{C748310A-0784-46c2-8475-0439C495869B}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_library_repository.htm")]
    [AssociatedOnlineHelpTopic("core.LibManObject.Installation.chm::/library_repository.htm")]
    public class LibraryRepositoryCommand : AbstractLibraryCategoryCommand, IStandardCommand, ICommand
    {
        private static readonly string[] BATCH_COMMAND = new string[]{ "installation", "libraryrepository" };

        public string[] CreateBatchArguments()
        {
            // no more arguments needed
            return new string[0]{};
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Never offered in a context menu; shown everywhere else.
            return !bContextMenu;
        }

        public Icon LargeIcon
        {
            get
            {
                // GetType() returns the runtime type, so a subclass would resolve this icon, like
                // SmallIcon, against its own type.
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorLarge.ico");
            }
        }

        public string Description
        {
            get
            {
                return Strings.LibraryRepositoryCommand_Description;
            }
        }

        public string Name
        {
            get
            {
                return Strings.LibraryRepositoryCommand_Name;
            }
        }

        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // Any argument at all is rejected, with the actual count and an expected count of
            // zero.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            if (null == APEnvironment.Engine.Frame)
            {
                // The dialog needs a frame window as its owner, so a run without a frame fails.
                throw new BatchInteractiveException(BatchCommand);
            }

            ModalDialogManager.Instance.CreateManagedLibraryRepositoryDialog(delegate (LibraryRepositoryDialog dialog)
            {
                // The same fixed guid keys both the restore and the store, so the dialog reopens
                // with the size and position it had when it was last closed.
                System.Guid guidState = new System.Guid("{3A03D852-8E71-4D6B-BC3C-05487C184679}");

                // set size and pos
                DialogHelper.RestoreStateWithPosition(dialog, guidState);

                // Blocks until the dialog closes, which is why the state is stored only after this
                // call returns.
                dialog.ShowDialog(APEnvironment.FrameForm);

                // remember size and pos
                DialogHelper.StoreState(dialog, guidState);
            });
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorSmall.ico");
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
    }
}
