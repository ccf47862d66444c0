using System.Windows.Forms;
using Lanrovel.Engineering.ProjectManager.Contracts;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Gui.DeviceInsertionControls;
using Lanrovel.Model.ProjectManager;
using Lanrovel.EASYStarter.Commands.Properties;
using Lanrovel.Gui.DeviceInsertionControls.DeviceInsertion;


// Provides the "Open" command. See project information for a descripton of the global frame commands.

namespace Lanrovel.EASYStarter.Commands
{
    /// <summary>
    /// This command opens an existing project.
    /// </summary>
    public class OpenCommand : OpenSaveCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenCommand" /> class.
        /// </summary>
        public OpenCommand()
        {
            // Adding or removing project elements can change whether Open is available, so the
            // command re-evaluates on these events; they are detached in Dispose.
            ProjectManager.ProjectElementAdded += OnProjectElementsAdded;
            ProjectManager.ProjectElementsRemoved += OnProjectElementsRemoved;
        }

        /// <summary>
        /// Text to be displayed.
        /// </summary>
        public override string Text
        {
            get { return Resources.Open; }
        }

        /// <summary>
        /// The tooltip for this menu item.
        /// </summary>
        public override string Tooltip
        {
            get { return Resources.OpenTooltip; }
        }

        /// <summary>
        /// Executes this command.
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            // Unsaved changes are resolved before the open dialog appears; Cancel or a failed save
            // aborts the open.
            if (!CloseOfflineFolder(Resources.SaveChangesText))
            {
                return;
            }

            // The form is disposed when the modal dialog closes, whatever the result.
            using (DevicesInsertionForm scanningDlg = new DevicesInsertionForm(new OpenLayout()))
            {
                scanningDlg.ShowDialog(MainForm);
            }
        }

        /// <summary>
        /// The shortcut that represents this command.
        /// </summary>
        public override Shortcut Shortcut
        {
            get { return Shortcut.CtrlO; }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Detaching prevents the project manager from keeping this command alive and
                // calling it after disposal.
                ProjectManager.ProjectElementAdded -= OnProjectElementsAdded;
                ProjectManager.ProjectElementsRemoved -= OnProjectElementsRemoved;
            }
        }

        /// <summary>
        /// Checks if modifications are before if the project and asks, if they should be saved.
        /// </summary>
        /// <returns>true, if work can continue, false if action should be cancelled.</returns>
        public bool CloseOfflineFolder(string message)
        {
            IOfflineFolder offlineFolder = OfflineFrameFacade.OfflineFolderRoot;

            // No project loaded means nothing to save, so work can continue.
            if (null == offlineFolder)
            {
                return true;
            }

            if (ProjectManager.IsModified(offlineFolder, true))
            {
                // The third button, Cancel, is the default, so an accidental Enter neither saves
                // nor discards.
                DialogResult dr = MessageBox.Show(MainForm, message, Resources.LorlaTixEasyStarter,
                                                  MessageBoxButtons.YesNoCancel,
                                                  MessageBoxIcon.Warning,
                                                  MessageBoxDefaultButton.Button3);
                if (dr == DialogResult.Cancel)
                {
                    return false;
                }

                if (dr == DialogResult.Yes)
                {
                    // A project with no source directory has never been saved, so it needs Save As
                    // to choose a location.
                    if (null == OfflineFrameFacade.GetSourceDirectory(offlineFolder))
                    {
                        if (!SaveAsAll())
                        {
                            return false;
                        }
                    }
                    else if (!Save(new IOfflineFolder[] { offlineFolder }, true))
                    {
                        return false;
                    }
                }
                else
                {
                    // No discards the changes by closing the offline data right away.
                    OfflineFrameFacade.CloseOfflineData();
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if modifications are before if the project and asks, if they should be saved.
        /// </summary>
        /// <returns>true, if work can continue, false if action should be cancelled.</returns>
        public bool CloseOfflineFolder(string message, out bool removeOfflineData)
        {
            // Cleared first so every return path leaves a defined value; it becomes true only when
            // the user chooses No.
            removeOfflineData = false;
            IOfflineFolder offlineFolder = OfflineFrameFacade.OfflineFolderRoot;

            if (null == offlineFolder)
            {
                return true;
            }

            if (ProjectManager.IsModified(offlineFolder, true))
            {
                DialogResult dr = MessageBox.Show(MainForm, message, Resources.LorlaTixEasyStarter,
                                                  MessageBoxButtons.YesNoCancel,
                                                  MessageBoxIcon.Warning,
                                                  MessageBoxDefaultButton.Button3);
                if (dr == DialogResult.Cancel)
                {
                    return false;
                }

                if (dr == DialogResult.Yes)
                {
                    if (null == OfflineFrameFacade.GetSourceDirectory(offlineFolder))
                    {
                        if (!SaveAsAll())
                        {
                            return false;
                        }
                    }
                    else if (!Save(new[] { offlineFolder }, true))
                    {
                        return false;
                    }
                }
                else
                {
                    // Unlike the other overload, this one leaves the offline data open and only
                    // reports that it should be removed, so the caller decides when to close it.
                    removeOfflineData = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Called when project elements are removed from the offline project.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="projectElementsEventArgs">The event arguments, containing information about the removed elements.</param>
        private void OnProjectElementsRemoved(object sender, ProjectElementsEventArgs projectElementsEventArgs)
        {
            UpdateCommand();
        }

        /// <summary>
        /// Called when project elements are added to the offline project.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="projectElementEventArgs">The event arguments, containing information about the added element.</param>
        private void OnProjectElementsAdded(object sender, ProjectElementEventArgs projectElementEventArgs)
        {
            UpdateCommand();
        }

        /// <summary>
        /// Updates this command.
        /// </summary>
        private void UpdateCommand()
        {
            // Raises both the event and the property change for Tooltip so bindings through either
            // mechanism refresh.
            OnCanExecuteChanged();
            OnTooltipChanged();
            OnPropertyChanged("Tooltip");
        }
    }
}
