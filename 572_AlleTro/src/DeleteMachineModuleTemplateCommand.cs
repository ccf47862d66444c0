using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Factory;
using System.Drawing;
using AlleTro.Properties;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using _3S.ElreVia.NavigatorControl;

namespace AlleTro
{
    /// <summary>
    /// Delete a MachineModuleTemplate for an existing Programm.
    /// </summary>
    [TypeGuid("{D8834AD6-CA4F-4579-95DC-D246BF7C115A}")]
    public class DeleteMachineModuleTemplateCommand : AbstractMachineModuleTemplateCommand
    {
        #region Properties
        /// <summary>
        /// Returns the guid of the <see cref="DeleteMachineModuleTemplateCommand"/>.
        /// </summary>
        public static Guid Guid
        {
            // Indexing [0] throws if the TypeGuid attribute is removed from the class.
            get { return ((TypeGuidAttribute[])typeof(DeleteMachineModuleTemplateCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false))[0].Guid; }
        }
        #endregion Properties

        #region AbstractMachineModuleTemplateCommand Members
        /// <summary>
        /// Creates the batch arguments used to execute the command later in batch mode.
        /// </summary>
        /// <returns>The batch arguments to execute the command in batch mode.</returns>
        public override string[] CreateBatchArguments()
        {

            // Empty arguments make ExecuteBatch read the selection from the front GVL editor.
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
                return Resources.DelItemSmall1;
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
            get { return Resources.DeleteMachineModuleDescription; }
        }

        /// <summary>
        /// <see cref="ICommand.Enabled"/>.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled && this.IsValidRemoveMMTemplatePosition();
            }
        }
        /// <summary>
        /// Executes the command in batch mode, e. g. in case of execution of scripts.
        /// </summary>
        /// <param name="arguments">The arguments to execute the command.</param>
        public override void ExecuteBatch(string[] arguments)
        {
            // The selection in the front GVL editor takes priority; the guid argument is used only
            // when no valid selection exists.
            IMetaObjectStub objectToRead = null;
            // Check Position
            if (this.IsValidRemoveMMTemplatePosition())
            {
                // get Selection
                IEditor editor = APEnvironment.Engine.Frame.EditorViewInFront as IEditor;
                // IsValidRemoveMMTemplatePosition has already confirmed the front view is an
                // IEditor, so editor is not null here.
                objectToRead = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(editor.ProjectHandle, editor.ObjectGuid);
            }
            else
            {
                // A null argument array throws NullReferenceException here rather than
                // ArgumentException.
                if (arguments.Length != 1)
                {
                    throw new ArgumentException("arguments != 1");
                }

                // new Guid throws FormatException on a malformed string.
                Guid appGuid = new Guid(arguments[0]);
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                objectToRead = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(projectHandle, appGuid);
            }

            if (objectToRead == null)
            {
                throw new InvalidOperationException("mos == null");
            }

            string stSelection;
            // In the argument path stSelection and the type name are empty unless the front editor
            // shows a selection in this same GVL.
            string fbObjectName = this.GetSelectedFBObjectNameFromGVL(objectToRead, out stSelection);

            string machineModuleBaseName = AlleTroHelper.GetMachineModuleBaseName(objectToRead.Name, fbObjectName);

            // The GVL references are removed before the tree and task list entries, all under the
            // same base name and selection.
            AlleTroHelper.RemoveGVLReferences(machineModuleBaseName, stSelection, false);

            AlleTroHelper.RemoveFBFromMachineModuleTree(machineModuleBaseName, stSelection, false, objectToRead);
            AlleTroHelper.RemoveFBFromTaskList(machineModuleBaseName, stSelection, false, objectToRead);
        }

        /// <summary>
        /// Returns if the command is visible or not.
        /// </summary>
        /// <param name="bContextMenu"></param>
        /// <returns></returns>
        public override bool IsVisible(bool bContextMenu)
        {
            // Unlike Enabled this ignores base.Enabled, so the entry can show while disabled.
            return bContextMenu && this.IsValidRemoveMMTemplatePosition();
        }

        #endregion ICommand Members

        /// <summary>
        /// Checks if the current selection in the active gvl editor is a machine module instance with an existing template.
        /// </summary>
        /// <returns>true, if valid, else - false.</returns>
        private bool IsValidRemoveMMTemplatePosition()
        {
            // Check View
            if (APEnvironment.Engine.Frame.EditorViewInFront == null ||
                !(APEnvironment.Engine.Frame.EditorViewInFront is IEditor))
            {
                return false;
            }

            // Both the front editor view and the active view must be editors, so the check fails
            // when focus is on another pane such as the navigator.
            if (!(APEnvironment.Engine.Frame.ActiveView is IEditor))
            {
                return false;
            }
            // get Selection from current editor
            IEditor editor = APEnvironment.Engine.Frame.EditorViewInFront as IEditor;
            if (editor == null)
            {
                return false;
            }

            IMetaObjectStub mos = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(editor.ProjectHandle, editor.ObjectGuid);

            //Check if active object is gvl 
            if (!typeof(IGVLObject).IsAssignableFrom(mos.ObjectType))
            {
                return false;
            }

            //Save all editors
            APEnvironment.Engine.EditorManager.SaveAllEditors(true);

            string stSelection;
            string fbObjectName = GetSelectedFBObjectNameFromGVL(mos, out stSelection);

            if (string.IsNullOrEmpty(fbObjectName))
            {
                return false;
            }

            // The module base name combines the GVL name and the selected variable's type name.
            string machineModuleBaseName = AlleTroHelper.GetMachineModuleBaseName(mos.Name, fbObjectName);

            //Check if uniqueIdentifier has a MACHINE_MODULE_TEMPLATE_PREFIX+MM+UniqueIdentifier  form
            return AlleTroHelper.GetMachineModuleTemplateToRead(machineModuleBaseName) != null;
        }

        /// <summary>
        /// Gets the name of the selected object in a gvl with type name machine module.
        /// </summary>
        /// <param name="mos">the meta object stub</param>
        /// <param name="stSelection">the selected element in gvl</param>
        /// <returns>the name of the selected element</returns>
        private string GetSelectedFBObjectNameFromGVL(IMetaObjectStub mos, out string stSelection)
        {
            if (mos == null)
            {
                throw new ArgumentNullException("mos == null");
            }

            stSelection = string.Empty;

            if (typeof(IGVLObject).IsAssignableFrom(mos.ObjectType))
            {
                IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
                IEditor frontEditor = editorView as IEditor;

                if (frontEditor != null &&
                    frontEditor.ObjectGuid == mos.ObjectGuid && frontEditor.ProjectHandle == mos.ProjectHandle)
                {
                    long dwPos;
                    int nLen;
                    editorView.GetSelection(out dwPos, out nLen);

                    // A selection position of zero is treated as no selection.
                    if (dwPos != 0)
                    {
                        IMetaObject metaObject = AlleTroHelper.GetObjectManager2().GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                        // The selected text is trimmed and must match a variable's declared name
                        // exactly, including case.
                        stSelection = metaObject.Object.GetContentString(ref dwPos, ref nLen, true).Trim();

                        IPreCompileContext pcc;
                        IVarList vl = APEnvironment.LanguageModelMgr.FindSignature(mos.ObjectGuid, out pcc);

                        foreach (IVariable var in vl.All)
                        {
                            if (var.OrgName == stSelection)
                            {
                                // Returns the variable's type name, which names the machine module
                                // function block.
                                return var.Type.ToString();
                            }
                        }
                    }
                }
            }
            return string.Empty;
        }
        #region ICommand Members

        /// <summary>
        /// <see cref="ICommand.Name"/>.
        /// </summary>
        public override string Name
        {
            get { return Resources.DeleteMachineModuleName; }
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
