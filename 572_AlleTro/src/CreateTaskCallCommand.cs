using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using AlleTro.Properties;
using System.Windows.Forms;
using _3S.ElreVia.NavigatorControl;

namespace AlleTro
{
    /// <summary>
    /// Creates task calls for machine modules.
    /// </summary>
    [TypeGuid("{364FBB0D-FC03-41BA-8A17-51916642FBDF}")]
    public class CreateTaskCallCommand : AbstractMachineModuleTemplateCommand
    {
        #region AbstractMachineModuleTemplateCommand Members
        /// <summary>
        /// Creates the batch arguments used to execute the command later in batch mode.
        /// </summary>
        /// <returns>The batch arguments to execute the command in batch mode.</returns>
        public override string[] CreateBatchArguments()
        {

            // Takes no arguments; ExecuteBatch works from the current navigator selection.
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
                return Resources.TaskObjectSmallIcon;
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
          get { return Resources.CreateTaskCallDescription; }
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

                // Enabled only on a folder whose name equals A11_MODULE_APP_CALLS.
                return base.Enabled && typeof(IFolderObject).IsAssignableFrom(mos.ObjectType) && mos.Name == RefactoringConstants.A11_MODULE_APP_CALLS;
            }
        }
        /// <summary>
        /// Executes the command in batch mode, e. g. in case of execution of scripts.
        /// </summary>
        /// <param name="arguments">The arguments to execute the command.</param>
        public override void ExecuteBatch(string[] arguments)
        {
            // No null check here, unlike Enabled; running without a selection throws.
            IMetaObjectStub mos = AlleTroHelper.GetSelectedObject();

            // Any other selection is ignored silently.
            if (typeof(IFolderObject).IsAssignableFrom(mos.ObjectType) && mos.Name == RefactoringConstants.A11_MODULE_APP_CALLS)
            {
                try
                {
                    MachineModuleAddTaskDialogue dialogue = new MachineModuleAddTaskDialogue();
                    if (dialogue.ShowDialog() == DialogResult.OK)
                    {
                        dialogue.UpdateTasks();
                    }
                }
                catch (InitializeTaskListException it)
                {
                    // Task list initialisation errors are wrapped so the caller sees a dialog
                    // initialisation failure.
                    throw new InitializeCreateTaskDialogueException(Resources.ErrorInitCreateTaskDialogue + " " + it.Message);
                }
                catch (Exception ex)
                {
                    // Rethrowing with throw ex resets the stack trace to this line.
                    throw ex;
                }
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

            // Shown only in the navigator's context menu, and independently of base.Enabled.
            return bContextMenu && typeof(IFolderObject).IsAssignableFrom(mos.ObjectType) && mos.Name == RefactoringConstants.A11_MODULE_APP_CALLS && APEnvironment.Engine.Frame.ActiveView is INavigatorControl;
        }
        #endregion ICommand Members
        #region ICommand Members

        /// <summary>
        /// <see cref="ICommand.Name"/>.
        /// </summary>
        public override string Name
        {
            get { return Resources.CreateTaskCallName; }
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
