/*
 * Adds a machine module instance under the machine module sources folder selected in the
 * navigator. CreateBatchArguments shows the insert dialog and packs three strings: the instance
 * name without its prefix, the chosen base name and the folder guid. ExecuteBatch reads those
 * strings back by position, checks the folder again and updates the application's global variable
 * lists with the instance and base names. Enabled, IsVisible and both batch methods all go through
 * IsValidPosition, so the command acts only on that folder.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using AlleTro.Properties;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Controller;
using PELTELOR.ElreVia.Core.Project;
using System.Collections.Generic;
using PELTELOR.ElreVia.PLCopenXML;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;


namespace AlleTro
{
    /// <summary>
    /// Creates a machine module instance for an existing machine module template object.
    /// </summary>
    [TypeGuid("{BDA8D38F-6EE6-427D-A309-B313624E6872}")]
    public class CreateMMInstance : AbstractMachineModuleTemplateCommand
    {
        #region Properties
        /// <summary>
        /// Returns the guid of the <see cref="CreateMMInstance"/>.
        /// </summary>
        public static Guid Guid
        {
            // Reads the guid from the TypeGuid attribute declared on this class through
            // reflection, so the value always matches that attribute.
            get { return ((TypeGuidAttribute[])typeof(CreateMMInstance).GetCustomAttributes(typeof(TypeGuidAttribute), false))[0].Guid; }
        }
        #endregion Properties
        #region AbstractMachineModuleTemplateCommand Members
        /// <summary>
        /// Creates the batch arguments used to execute the command later in batch mode.
        /// </summary>
        /// <returns>The batch arguments to execute the command in batch mode.</returns>
        public override string[] CreateBatchArguments()
        {
            IMetaObjectStub mos = AlleTroHelper.GetSelectedObject();
            // If the selection is not the sources folder, null is returned and no arguments are
            // produced.
            if (this.IsValidPosition(mos.ObjectGuid))
            {
                InsertMMInstanceDialogue mmiDialog = new InsertMMInstanceDialogue();
                // The dialog gets the selected folder stub before it loads the list of machine
                // modules.
                mmiDialog.SetMMSources(mos);
                mmiDialog.LoadMachineModules();

                if (mmiDialog.ShowDialog() == DialogResult.OK)
                {
                    string stObjectName = mmiDialog.GetInstanceName();
                    int removeLength = RefactoringConstants.MM_PREFIX.Length;
                    // Remove drops the first MM_PREFIX.Length characters without checking them, so
                    // with a three-character prefix "abcMotor" becomes "Motor"; a name shorter
                    // than the prefix makes Remove throw.
                    string uniqueName = stObjectName.Remove(0, removeLength);

                    // The order of this array is the contract with ExecuteBatch, which reads index
                    // 0 as the instance name, 1 as the destination name and 2 as the folder guid.
                    return new string[] { uniqueName, mmiDialog.MachineModuleInstanceBaseName, mos.ObjectGuid.ToString() };
                }
                // Cancelling the dialog also yields null.
                return null;             
            }
            return null;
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
                return Resources.FileNew;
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
            get { return Resources.CreateMMInstanceDescription; }
        }

        /// <summary>
        /// <see cref="ICommand.Enabled"/>.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                IMetaObjectStub mos = AlleTroHelper.GetSelectedObject();

                // Returns false before IsValidPosition is reached, so that method never receives a
                // null stub; the active view must also be the navigator.
                if (mos == null || !(APEnvironment.Engine.Frame.ActiveView is INavigatorControl))
                {
                    return false;
                }

                //Checks if the current selected node is the machine module sources folder
                return base.Enabled && IsValidPosition(mos.ObjectGuid);
            }
        }

        /// <summary>
        /// Resolves the node in the primary project and is true only for a folder whose name
        /// exactly equals A70_MACHINE_MODULE_SOURCES (ordinal, case-sensitive); Guid.Empty throws.
        /// </summary>
        private bool IsValidPosition(Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
            {
                throw new ArgumentNullException("objectGuid");
            }

            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            ISVNode svn =  AlleTroHelper.GetSVNode(objectGuid, iProjectHandle);

            return (svn.IsFolder && svn.Name.Equals(RefactoringConstants.A70_MACHINE_MODULE_SOURCES));
        }

        /// <summary>
        /// Executes the command in batch mode, e. g. in case of execution of scripts.
        /// </summary>
        /// <param name="arguments">The arguments to execute the command.</param>
        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments == null");
            }

            // Exactly three arguments are required, matching what CreateBatchArguments produces.
            if (arguments.Length != 3)
            {
                throw new ArgumentException("arguments.Length != 3");
            }

            Guid folderGuid;
            // An unparseable folder guid ends the command without any change or error.
            if (!Guid.TryParse(arguments[2], out folderGuid))
            {
                return;
            }


            // The position is checked again because batch arguments can be replayed after the
            // project tree has changed.
            if (this.IsValidPosition(folderGuid))
            {
                try
                {
                    string instanceName = arguments[0];
                    string destinationName = arguments[1];

                    int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    Guid guid = folderGuid;
                    // The application is found from the folder guid in the primary project.
                    IMetaObjectStub applicationObject = AlleTroHelper.GetApplication(iProjectHandle, guid);

                    // Passes the prefix-stripped instance name and the base name chosen in the
                    // dialog.
                    AlleTroHelper.UpdateGlobalVariableLists(applicationObject, instanceName, destinationName);


                }
                catch (InitializeTaskListException it)
                {
                    // Wraps the task list failure, joining the resource text and the inner message
                    // with a space.
                    throw new InitializeCreateTaskDialogueException(Resources.ErrorInitCreateTaskDialogue + " " + it.Message);
                }
                catch (Exception ex)
                {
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
            if (APEnvironment.Engine.Frame == null)
            {
                return false;
            }

            // Shown only in a context menu, and only when Enabled holds; with no frame it is
            // hidden.
            return bContextMenu && this.Enabled;
        }
        #endregion ICommand Members
        #region ICommand Members

        /// <summary>
        /// <see cref="ICommand.Name"/>.
        /// </summary>
        public override string Name
        {
            get { return Resources.CreateMMInstanceName; }
        }

        /// <summary>
        /// <see cref="ICommand.ToolTipText"/>.
        /// </summary>
        public override string ToolTipText
        {
            // The tooltip reuses the description text.
            get { return this.Description; }
        }
#endregion ICommand Members
    }
}
