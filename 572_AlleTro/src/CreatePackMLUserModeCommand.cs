/*
 * Edits the PackML user modes of an application from a folder whose name equals
 * A12_PACKML_CONFIGURATION. ExecuteBatch ignores its arguments and works from the current
 * selection. It resolves the owning application, creates the cached UserModeHandler if needed and
 * shows UserModesDialogue. On OK, existing modes are deleted and the edited ones are added.
 * Enabled, IsVisible and ExecuteBatch each test the same folder type and name, and the outcome is
 * posted to the message storage.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;
using AlleTro.Properties;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.NavigatorControl;
using System.Windows.Forms;
using AlleTro.UserModes;

namespace AlleTro
{
    /// <summary>
    /// Creates the PackML user modes of an application.
    /// </summary>
    [TypeGuid("{14DE61D9-2977-4006-B39E-A8D0F556E579}")]
    public class CreatePackMLUserModeCommand : AbstractMachineModuleTemplateCommand
    {
        /// <summary>
        /// Set on the first ExecuteBatch and reused afterwards, so it stays bound to the
        /// application it was first created for.
        /// </summary>
        private UserModeHandler _userModeHandler;
        private UserModeHandler UserModeHandler
        {
            get { return _userModeHandler; }
        }

        private UserModeHandler CreateUserModeHandler(IMetaObjectStub applicationObject)
        {
            // A non-null handler is returned unchanged and the new applicationObject is ignored.
            if (_userModeHandler == null)
            {
                _userModeHandler = new UserModeHandler(applicationObject);
            }

            return _userModeHandler;
        }
        #region AbstractMachineModuleTemplateCommand Members
        /// <summary>
        /// Creates the batch arguments used to execute the command later in batch mode.
        /// </summary>
        /// <returns>The batch arguments to execute the command in batch mode.</returns>
        public override string[] CreateBatchArguments()
        {
            // No arguments are passed on; ExecuteBatch takes everything from the selection.
            return new string[0];
        }
        #endregion AbstractMachineModuleTemplateCommand Members

        #region ICommand Members
        /// <summary>
        /// <see cref="ICommand.LargeIcon"/>.
        /// </summary>
        public override Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// <see cref="ICommand.SmallIcon"/>.
        /// </summary>
        public override Icon SmallIcon
        {
            get { return this.LargeIcon; }
        }
        /// <summary>
        /// <see cref="ICommand.Description"/>.
        /// </summary>
        public override string Description
        {
            // A fixed literal rather than a resource string.
            get { return "Create PackML Command"; }
        }

        /// <summary>
        /// <see cref="ICommand.Enabled"/>.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                IMetaObjectStub mos = AlleTroHelper.GetSelectedObject();

                if (mos == null)
                {
                    return false;
                }

                // Requires a folder object whose name exactly equals A12_PACKML_CONFIGURATION.
                return base.Enabled && typeof(IFolderObject).IsAssignableFrom(mos.ObjectType) && mos.Name == RefactoringConstants.A12_PACKML_CONFIGURATION;
            }
        }
        /// <summary>
        /// Executes the command in batch mode, e. g. in case of execution of scripts.
        /// </summary>
        /// <param name="arguments">The arguments to execute the command.</param>
        public override void ExecuteBatch(string[] arguments)
        {
            IMetaObjectStub mos = AlleTroHelper.GetSelectedObject();

            // The folder test is repeated here because ExecuteBatch can run without Enabled being
            // checked first.
            if (typeof(IFolderObject).IsAssignableFrom(mos.ObjectType) && mos.Name == RefactoringConstants.A12_PACKML_CONFIGURATION)
            {
                try
                {
                    IMetaObjectStub applicationObject = AlleTroHelper.GetApplication(mos);
                    // Called only for its side effect of filling _userModeHandler, which the
                    // UserModeHandler property then returns.
                    CreateUserModeHandler(applicationObject);

                    UserModesDialogue dialogue = new UserModesDialogue(applicationObject);

                    if (dialogue.ShowDialog() == DialogResult.OK)
                    {
                        // Deleting first means the dialog's edited list replaces the current user
                        // modes instead of being added to them.
                        UserModeHandler.DeleteUserModes();
                        UserModeHandler.AddUserModes(dialogue.UserModesEdited);
                    }
                }
                catch (InitializeTaskListException it)
                {
                    // A failure message is posted before the exception is wrapped and rethrown.
                    APEnvironment.MessageStorage.AddMessage(new RefactoringCategory(), new CommandDoneMessage(PELTELOR.ElreVia.Core.Messages.Severity.Information, "User mode creation failed!"));
                    throw new InitializeCreateTaskDialogueException(Resources.ErrorInitCreateTaskDialogue + " " + it.Message);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageStorage.AddMessage(new RefactoringCategory(), new CommandDoneMessage(PELTELOR.ElreVia.Core.Messages.Severity.Information, "User mode creation failed!")); 
                    throw ex;
                }
                // Posted after any run that does not throw, including when the dialog was
                // cancelled.
                APEnvironment.MessageStorage.AddMessage(new RefactoringCategory(), new CommandDoneMessage(PELTELOR.ElreVia.Core.Messages.Severity.Information, "User modes created!"));
            }
        }

        /// <summary>
        /// Returns if the command is visible or not.
        /// </summary>
        /// <param name="bContextMenu"></param>
        /// <returns></returns>
        public override bool IsVisible(bool bContextMenu)
        {
            IMetaObjectStub mos = AlleTroHelper.GetSelectedObject();
            if (APEnvironment.Engine.Frame == null || mos == null)
            {
                return false;
            }

            // Visible only in a context menu on that folder and while the navigator is the active
            // view.
            return bContextMenu && typeof(IFolderObject).IsAssignableFrom(mos.ObjectType) && mos.Name == RefactoringConstants.A12_PACKML_CONFIGURATION && APEnvironment.Engine.Frame.ActiveView is INavigatorControl;
        }
        #endregion ICommand Members
        #region ICommand Members

        /// <summary>
        /// <see cref="ICommand.Name"/>.
        /// </summary>
        public override string Name
        {
            get { return Resources.CreatePackMLUserMode; }
        }

        /// <summary>
        /// <see cref="ICommand.ToolTipText"/>.
        /// </summary>
        public override string ToolTipText
        {
            get { return this.Description; }
        }


        #endregion ICommand Members
    }
}
