/*
 * Opens the library parameter dialog, from a context menu or as a batch command. The command is
 * visible only in a context menu, when the front editor view is a LibManControl whose library tree
 * has focus and whose library manager is under a device. Batch execution instead looks up the
 * first docked LibManControl under a device, reads its object, and passes it on. Both paths end in
 * OpenParameterDialog. It builds the dialog, stops if collecting parameter lists was aborted, and
 * either shows the dialog with persisted position or reports that no parameter lists exist.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
    using PELTELOR.ElreVia.LibManObject;

    /// <summary>
    /// This command opens the library parameter dialog.
    /// </summary>
    [TypeGuid("{44444444-53d1-4baa-8ad2-b428e2ce831b}")] // OpenParameterDialogCommand
    [AssociatedOnlineHelpTopic("fenvavel_cmd_library_parameters.htm")]
    internal sealed class OpenParameterDialogCommand
        : IStandardCommand, ICommand
    {
        /// <summary>
        /// The batch form takes no arguments, so an empty array is returned.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            // The tooltip reuses the localized command name.
            get { return Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            LibManControl libManControlInFront = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            if (libManControlInFront == null)
            {
                return false;
            }

            // All three conditions must hold, so the command never appears outside a context menu.
            return bContextMenu
                && libManControlInFront.IsLibraryTreeFocused
                && libManControlInFront.LibManViewListener.IsLibManUnderDevice();
        }

        public System.Drawing.Icon LargeIcon
        {
            // The same icon serves both sizes.
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Strings.OpenParameterDialog_Description; }
        }

        public string Name
        {
            get { return Strings.OpenParameterDialog_Name; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The front view only gates execution; the control actually used comes from the
            // frame's list of docked views.
            if (APEnvironment.Engine.Frame.EditorViewInFront is LibManControl)
            {
                // If the frame does not implement IFrame9, the command does nothing.
                IFrame9 frame = APEnvironment.Engine.Frame as IFrame9;
                if (frame != null)
                {
                    LibManControl[] libManControls = frame.GetViews()
                        .OfType<LibManControl>()
                        .Where((libManControl) => (frame.GetVisibility(libManControl) == ViewVisibility.Docked)
                            && libManControl.LibManViewListener.IsLibManUnderDevice()).ToArray();
                    // No docked library manager under a device means nothing is opened and no
                    // message is shown.
                    if (!libManControls.Any())
                    {
                        return;
                    }

                    LibManControl libManControl = libManControls[0];
                    var dataObject =
                        APEnvironment.ObjectMgr.GetObjectToRead(libManControl.ProjectHandle,
                        libManControl.ObjectGuid);
                    // The cast yields null for an object of another type, and OpenParameterDialog
                    // returns early in that case.
                    OpenParameterDialog(dataObject.Object as ILibManObject9, libManControl.LibManViewListener);
                }
            }
        }

        public void AddedToUI()
        {
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return Icons.VarParameter; }
        }

        public void RemovedFromUI()
        {
        }

        public System.Guid Category
        {
            get { return LibraryManagerCommandCategory.TypeGuid; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        internal static void OpenParameterDialog(ILibManObject9 libManObject, ILibManViewListener listener)
        {
            // Either argument missing means no dialog and no message.
            if ((libManObject == null) || (listener == null))
            {
                return;
            }

            // Key under which the dialog's size and position are restored and stored.
            System.Guid paramDialogGuid = new System.Guid("{55555555-779e-4260-98df-a30a2d85c6d5}");
            // The constructor already collects the parameter lists behind a progress window, so
            // abort and existence checks are valid right after it.
            ParameterDialog parameterDialog = new ParameterDialog(listener, libManObject);
            if (parameterDialog.CollectionOfParameterListsAborted)
            {
                return;
            }

            if (parameterDialog.LibraryParametersExist)
            {
                // Restore before showing and store after the modal call returns, so the next
                // opening reuses the layout the user left.
                Controls.Common.DialogHelper.RestoreStateWithPosition(parameterDialog, paramDialogGuid);
                parameterDialog.ShowDialog(APEnvironment.FrameForm);
                Controls.Common.DialogHelper.StoreState(parameterDialog, paramDialogGuid);
            }
            else
            {
                APEnvironment.MessageService.Information(Strings.NoParameterListsInApplication,
                    "NoParameterListsInApplication");
            }
        }

        /// <summary>
        /// Tokens of the batch command returned by BatchCommand.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "libman", "openparameterdialog" };
    }
}
