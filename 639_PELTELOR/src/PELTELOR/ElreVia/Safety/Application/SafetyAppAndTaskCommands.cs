/*
 * Implements the batch-executable commands of the safety application and task editors: creating
 * and clearing an application's pin, and refreshing, checking, unchecking and moving entries of a
 * task's POU list. Each ExecuteBatch first runs the base checks, which reject any argument and a
 * missing frame. The commands then mostly work on the editor in front and the object it has opened
 * for modification. Pin commands change the pin, rebuild and compare the object list, refill the
 * editor and save. Task commands clone the object before editing, so DoCommitObjectChange receives
 * both the new and the old state.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.Application
{
    #region CreatePinCommand
    /// <summary>
    /// A command that creates a SAFETY_PIN.
    /// </summary>
    [TypeGuid("{70DC38F8-906D-41F2-A0C1-ADB707C03B3E}")]
    [StorageVersionAttribute("3.4.4.70")]
    public class CreatePinCommand : AbstractSafetyAppCommand, IHasAssociatedOnlineHelpTopic
    {
        /// <inheritdoc/>
        public override String Name { get { return StringsSafety.CreatePinCommandName; } }
        /// <inheritdoc/>
        public override String Description { get { return StringsSafety.CreatePinCommandDescription; } }
        
        /// <inheritdoc/>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override String[] BatchCommand { get { return BATCH_COMMAND; } }

        /// <inheritdoc/>
        public override void ExecuteBatch(String[] arguments)
        {
            // Throws on null arguments, on any argument at all, or when there is no frame, so this
            // command only runs interactively and without arguments.
            base.ExecuteBatch(arguments);

            SafetyApplicationEditor appEditor = this.CheckAppEditorInFront();
            // When the editor has no object to modify, the command returns at once, and the save
            // and tree update at the end are skipped too.
            IMetaObject metaObj = appEditor.GetObjectToModify();

            if (metaObj == null)
                return;

            SafetyApplicationObject appObj = (SafetyApplicationObject)metaObj.Object;
            // The stub is built from the object's project handle and GUID and is used at the end
            // to update the project tree, even if the dialog is cancelled.
            IMetaObjectStub safetyAppMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(appObj.MetaObject.ProjectHandle, appObj.MetaObject.ObjectGuid);

            UInt32 pinRevision = appObj.GetPinRevision();
            // The dialog proposes the next revision: a current pin revision of 3 is shown as 4.
            SafetyPinDialog pinForm = new SafetyPinDialog(appObj.ObjectName, appObj.PinName, pinRevision + 1);
            // Only a confirmed dialog changes the pin; on cancel, the code after this block still
            // saves the editor and updates the tree.
            if (DialogResult.OK == pinForm.ShowDialog(APEnvironment.FrameForm))
            {
                // The data is checked before anything is pinned, and corrupted data aborts with
                // the object name in the message.
                if (!appObj.CheckPresentationBaseConsistency())
                    throw new SafetyException(String.Format(StringsSafety.ObjectDataCorruptedNoDisplay, appObj.ObjectName));

                // This runs on the stub before the modify state is rechecked below, so it happens
                // even when the object must be fetched again.
                SafetyApplicationObject.ForceLibLMResolution(safetyAppMetaStub);
                // Der AppEditor kann in dieser Zeit diesen meta-object gespeert haben.
                // In diesem Fall gibt das GetObjectToModify nicht mehr den geöffneten ModifyObject sonder den gesavete
                // meta-object. In diesem Fall IsToModify=false und wir müssen im Zuzüglichen GetObjectToModify aufrufen
                if (!metaObj.IsToModify)
                {
                    // The object is fetched only once more; if it is still not modifiable, the
                    // command throws, and otherwise appObj is replaced so every later step acts on
                    // the modifiable copy.
                    metaObj = appEditor.GetObjectToModify();
                    if (!metaObj.IsToModify)
                        throw new SafetyException(String.Format("{0}: {1}", StringsSafety.CreatePinCommandName, StringsSafety.InternalErrorOccured));
                    appObj = (SafetyApplicationObject)metaObj.Object;
                }

                // Pin erstellen:
                appObj.PinCurrentList(pinForm.PinName);
                // The steps must run in order: the pin is set, the change is committed, and then
                // the object list is rebuilt and compared.
                appObj.CommitPinChange();

                // Objektlist des SafetyAPP-Objekts aktualisieren.
                appObj.UpdateObjectList();
                // Compare fills ComparedEntries, which RefillObjectTable reads next; without it
                // the table would show stale entries.
                appObj.Compare();

                // Falls der Editor sichtbar ist, muss er in jedem Fall debenfalls upgedated werden:
                appEditor.RefillObjectTable(appObj.ComparedEntries);
                // Reloads the pin details shown in the editor after the table refill.
                appEditor.RefreshPinInfo(false);
            }
            // Editor updaten, da beim Laden von alten Projekt dieser nicht beim Objekt-Änderung benachrichtigt wird:
            appEditor.Save(true);
            // Runs whether or not the dialog was confirmed, so the project tree is brought in line
            // with the saved application.
            SafetyApplicationObject.Subtree.UpdateApplicationSubObjectsInProjectTree(safetyAppMetaStub);
        }
        /// <inheritdoc/>
        public String GetOnlineHelpKeyword() { return null; }
        /// <inheritdoc/>
        public String GetOnlineHelpUrl() { return OnlineHelpTopics.CMD_CREATE_PIN; }

        /// <summary>
        /// The two words of the batch command that invokes pin creation.
        /// </summary>
        private static readonly String[] BATCH_COMMAND = new String[] { "app", "createpin" };
    }
    #endregion
    #region ClearPinCommand
    /// <summary>
    /// A command that reset the SAFETY_PIN.
    /// </summary>
    [TypeGuid("{AAE23399-228C-4413-895D-577EEF10D8B3}")]
    [StorageVersionAttribute("3.4.4.70")]
    public class ClearPinCommand : AbstractSafetyAppCommand, IHasAssociatedOnlineHelpTopic
    {
        /// <inheritdoc/>
        public override String Name { get { return StringsSafety.ClearPinCommandName; } }
        /// <inheritdoc/>
        public override String Description { get { return StringsSafety.ClearPinCommandDescription; } }
        /// <inheritdoc/>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override String[] BatchCommand { get { return BATCH_COMMAND; } }

        /// <summary>
        /// Returns the stub of the primary project's active application, but only when its object
        /// type implements ISafetyApplicationObject. It returns null when there is no primary
        /// project, no stub, or the active application is of another type.
        /// </summary>
        private IMetaObjectStub GetActiveApplicationMetaObjectStub()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                Guid applicationGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                IMetaObjectStub applicationMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, applicationGuid);
                if (applicationMetaStub != null && typeof(ISafetyApplicationObject).IsAssignableFrom(applicationMetaStub.ObjectType))
                    return applicationMetaStub;
            }
            return null;
        }

        /// <inheritdoc/>
        public override Boolean Enabled
        {
            get
            {
                // The command is enabled either with an application editor in front, or with a
                // safety application as the active application and no editor needed.
                return base.Enabled || (GetActiveApplicationMetaObjectStub() != null);
            }
        }

        /// <inheritdoc/>
        public override Boolean IsVisible(Boolean bContextMenu)
        {
            // The base returns false for a context menu, so the command never shows there; in
            // other menus it also shows when a safety application is active.
            if (bContextMenu)
                return base.IsVisible(bContextMenu);
            return base.IsVisible(bContextMenu) || (GetActiveApplicationMetaObjectStub() != null);
        }

        /// <inheritdoc/>
        public override void ExecuteBatch(String[] arguments)
        {
            base.ExecuteBatch(arguments);

            // base.Enabled tests only whether an application editor is in front, bypassing this
            // class's wider override; this picks between the editor path and the direct object
            // path.
            if (base.Enabled)
            {
                SafetyApplicationEditor appEditor = this.CheckAppEditorInFront();
                IMetaObject metaObj = appEditor.GetObjectToModify();

                if (metaObj == null)
                    return;

                SafetyApplicationObject appObj = (SafetyApplicationObject)metaObj.Object;
                IMetaObjectStub safetyAppMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(appObj.MetaObject.ProjectHandle, appObj.MetaObject.ObjectGuid);

                // The same consistency check as in pin creation, done before the pin is cleared.
                if (!appObj.CheckPresentationBaseConsistency())
                    throw new SafetyException(String.Format(StringsSafety.ObjectDataCorruptedNoDisplay, appObj.ObjectName));

                appObj.ClearPin();
                // The pin is cleared and committed before the object list is rebuilt.
                appObj.CommitPinChange();

                appObj.UpdateObjectList();
                // Compare must precede the refill, because RefillObjectTable consumes
                // ComparedEntries.
                appObj.Compare();

                appEditor.RefillObjectTable(appObj.ComparedEntries);
                appEditor.RefreshPinInfo(false);

                // Editor updaten, da beim Laden von alten Projekt dieser nicht beim Objekt-Änderung benachrichtigt wird:
                appEditor.Save(true);
                // The tree is updated after saving, mirroring the end of pin creation.
                SafetyApplicationObject.Subtree.UpdateApplicationSubObjectsInProjectTree(safetyAppMetaStub);
            }
            else
            {
                // If any open editor is a safety application editor or an application properties
                // view, the command returns without changing anything. The object is changed
                // directly only when no such view is open.
                foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
                {
                    if (editor is SafetyApplicationEditor || editor is SafetyAppPropertiesEditorView)
                        return;
                }

                IMetaObjectStub safetyAppMetaStub = GetActiveApplicationMetaObjectStub();
                if (safetyAppMetaStub != null)
                {
                    // The modifiable object is taken straight from the object manager; the as-cast
                    // yields null for any other object type, and that case is skipped.
                    SafetyApplicationObject appObj = APEnvironment.ObjectMgr.GetObjectToModify(safetyAppMetaStub.ProjectHandle, safetyAppMetaStub.ObjectGuid).Object as SafetyApplicationObject;
                    if (appObj != null)
                    {
                        appObj.ClearPin();
                        appObj.CommitPinChange();

                        appObj.UpdateObjectList();
                        // Writes the changed object back through the object manager. Here there is
                        // no Compare step and no editor refresh, because no application editor is
                        // involved.
                        APEnvironment.ObjectMgr.SetObject(appObj.MetaObject, true, null);       
                    }
                }
            }
        }

        
        /// <inheritdoc/>
        public String GetOnlineHelpKeyword() { return null; }
        /// <inheritdoc/>  
        public String GetOnlineHelpUrl() { return OnlineHelpTopics.CMD_DEL_PIN; }

        /// <summary>
        /// The two words of the batch command that clears the pin.
        /// </summary>
        private static readonly String[] BATCH_COMMAND = new String[] { "app", "clearpin" };
    }
    #endregion 

    #region RefreshTaskListCommand
    /// <summary>
    /// This command gets its help topic from an attribute rather than from
    /// IHasAssociatedOnlineHelpTopic.
    /// </summary>
    [TypeGuid("{789B87C9-6FDC-4869-802E-C7DF8295D641}")]
    [StorageVersionAttribute("3.4.4.70")]
    [AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_Task_editor_actual.htm")]
    public class RefreshTaskListCommand : AbstractSafetyTaskCommand
    {
        /// <inheritdoc/>
        public override String Name { get { return StringsSafety.RefreshTaskListCommandName; } }
        /// <inheritdoc/>
        public override String Description { get { return StringsSafety.RefreshTaskListCommandDescription; } }
        /// <inheritdoc/>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override String[] BatchCommand { get { return BATCH_COMMAND; } }

        /// <inheritdoc/>
        public override void ExecuteBatch(String[] arguments)
        {
            base.ExecuteBatch(arguments);

            SafetyTaskEditor editor = this.CheckTaskEditorInFront();
            SafetyTaskObject taskObj = (SafetyTaskObject)editor.GetObjectToModify().Object;

            // Without a meta object, or when it is not open for modification, the command returns
            // without change.
            if ((taskObj.MetaObject == null) || (!taskObj.MetaObject.IsToModify))
                return;

            // The clone keeps the state before the update, so the commit can compare old against
            // new.
            SafetyTaskObject oldObj = (SafetyTaskObject)taskObj.Clone();
            taskObj.UpdateTaskListEntries();
            // Commits the change, passing both the updated object and its earlier clone.
            SafetyTaskEditor.DoCommitObjectChange(taskObj, oldObj);
        }

        /// <summary>
        /// The two words of the batch command that refreshes the task list.
        /// </summary>
        private static readonly String[] BATCH_COMMAND = new String[] { "task", "refreshlist" };
    }
    #endregion

    #region UncommentAllPOUsCommand
    [TypeGuid("{681245DE-3747-44ef-A3BF-D59C43A5C13A}")]
    [StorageVersionAttribute("3.4.4.70")]
    public class UncommentAllPOUsCommand : AbstractSafetyTaskCommand, IHasAssociatedOnlineHelpTopic
    {
        /// <inheritdoc/>
        public override String Name { get { return StringsSafety.UncommentAllPOUsCommandName;} }
        /// <inheritdoc/>
        public override String Description { get { return StringsSafety.UncommentAllPOUsCommandDescription; } }
        /// <inheritdoc/>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override String[] BatchCommand { get { return BATCH_COMMAND; } }

        /// <inheritdoc/>
        public override void ExecuteBatch(String[] arguments)
        {
            base.ExecuteBatch(arguments);

            SafetyTaskEditor editor = this.CheckTaskEditorInFront();
            SafetyTaskObject taskObj = (SafetyTaskObject)editor.GetObjectToModify().Object;
            
            if ((taskObj.MetaObject == null) || (!taskObj.MetaObject.IsToModify))
                return;

            SafetyTaskObject oldObj = (SafetyTaskObject)taskObj.Clone();
            // Sets the check state of every task entry to true. WriteTableData then copies the
            // table into the object before the commit.
            editor.SetAllTaskEntriesCheckState(true);
            editor.WriteTableData();
            // The commit receives the object as changed by WriteTableData, along with the clone
            // taken before.
            SafetyTaskEditor.DoCommitObjectChange(taskObj, oldObj);
        }
        /// <inheritdoc/>
        public String GetOnlineHelpKeyword() { return null; }
        /// <inheritdoc/>  
        public String GetOnlineHelpUrl() { return OnlineHelpTopics.CMD_ALL; }

        /// <summary>
        /// The two words of the batch command that checks all entries.
        /// </summary>
        private static readonly String[] BATCH_COMMAND = new String[] { "task", "uncommentall" };
    }
    #endregion UncommentAllPOUsCommandName

    #region CommentAllPOUsCommand
    [TypeGuid("{0394A728-439D-4E00-A9D8-B86609BE4A37}")]
    [StorageVersionAttribute("3.4.4.70")]
    public class CommentAllPOUsCommand : AbstractSafetyTaskCommand, IHasAssociatedOnlineHelpTopic
    {
        /// <inheritdoc/>
        public override String Name { get { return StringsSafety.CommentAllPOUsCommandName; } }
        /// <inheritdoc/>
        public override String Description { get { return StringsSafety.CommentAllPOUsCommandDescription; } }
        /// <inheritdoc/>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override String[] BatchCommand { get { return BATCH_COMMAND; } }

        /// <inheritdoc/>
        public override void ExecuteBatch(String[] arguments)
        {
            base.ExecuteBatch(arguments);

            SafetyTaskEditor editor = this.CheckTaskEditorInFront();
            SafetyTaskObject taskObj = (SafetyTaskObject)editor.GetObjectToModify().Object;

            if ((taskObj.MetaObject == null) || (!taskObj.MetaObject.IsToModify))
                return;

            SafetyTaskObject oldObj = (SafetyTaskObject)taskObj.Clone();
            // Same flow as the command above, but it sets every entry's check state to false.
            editor.SetAllTaskEntriesCheckState(false);
            editor.WriteTableData();
            SafetyTaskEditor.DoCommitObjectChange(taskObj, oldObj);
        }
        /// <inheritdoc/>
        public String GetOnlineHelpKeyword() { return null; }
        /// <inheritdoc/>  
        public String GetOnlineHelpUrl() { return OnlineHelpTopics.CMD_NONE; }

        /// <summary>
        /// The two words of the batch command that unchecks all entries.
        /// </summary>
        private static readonly String[] BATCH_COMMAND = new String[] { "task", "commentall" };
    }
    #endregion CommentAllPOUsCommandName

    #region MovePOUUpCommand
    [TypeGuid("{B684F58E-3B4F-4fef-B2BD-24A20BACD08E}")]
    [StorageVersionAttribute("3.4.4.70")]
    public class MovePOUUpCommand : AbstractSafetyTaskCommand, IHasAssociatedOnlineHelpTopic
    {
        /// <inheritdoc/>
        public override String Name { get { return StringsSafety.MovePOUUpCommandName; } }
        /// <inheritdoc/>
        public override String Description { get { return StringsSafety.MovePOUUpCommandDescription; } }
        /// <inheritdoc/>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override String[] BatchCommand { get { return BATCH_COMMAND; } }

        /// <inheritdoc/>
        public override void ExecuteBatch(String[] arguments)
        {
            base.ExecuteBatch(arguments);

            SafetyTaskEditor editor = this.CheckTaskEditorInFront();
            SafetyTaskObject taskObj = (SafetyTaskObject)editor.GetObjectToModify().Object;

            if ((taskObj.MetaObject == null) || (!taskObj.MetaObject.IsToModify))
                return;

            SafetyTaskObject oldObj = (SafetyTaskObject)taskObj.Clone();
            // The clone is taken before the selection test. Without exactly one selected node, the
            // command returns and nothing is committed.
            SelectedTreeTableViewNodeCollection nodes = editor.TaskTableView.SelectedNodes;
            if ((nodes == null) || (nodes.Count != 1))
                return;

            // The model node of the single selected row supplies the program to be moved.
            SafetyTaskTableNode taskNode = (SafetyTaskTableNode)editor.TaskTableView.GetModelNode(editor.TaskTableView.SelectedNodes[0]);
            // The second argument, true, moves the entry up; the returned index is used afterwards
            // to select a node.
            Int32 selectNode = editor.MoveTaskListEntry(taskNode.Program, true);
            editor.WriteTableData();
            SafetyTaskEditor.DoCommitObjectChange(taskObj, oldObj);

            // Selects the node at the index returned by MoveTaskListEntry, once the table has been
            // written and committed.
            editor.TaskTableView.Nodes[selectNode].Selected = true;
        }
        /// <inheritdoc/>
        public String GetOnlineHelpKeyword() { return null; }
        /// <inheritdoc/>  
        public String GetOnlineHelpUrl() { return OnlineHelpTopics.CMD_MOVE_UP; }

        /// <summary>
        /// The two words of the batch command that moves an entry up.
        /// </summary>
        private static readonly String[] BATCH_COMMAND = new String[] { "task", "movepouup" };
    }
    #endregion MovePOUUpCommand

    #region MovePOUDownCommand
    [TypeGuid("{9B4EE1D0-7AA2-422A-BA42-FA0AF80F52F6}")]
    [StorageVersionAttribute("3.4.4.70")]
    public class MovePOUDownCommand : AbstractSafetyTaskCommand, IHasAssociatedOnlineHelpTopic
    {
        /// <inheritdoc/>
        public override String Name { get { return StringsSafety.MovePOUDownCommandName; } }
        /// <inheritdoc/>
        public override String Description { get { return StringsSafety.MovePOUDownCommandDescription; } }
        /// <inheritdoc/>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override String[] BatchCommand { get { return BATCH_COMMAND; } }

        /// <inheritdoc/>
        public override void ExecuteBatch(String[] arguments)
        {
            base.ExecuteBatch(arguments);

            SafetyTaskEditor editor = this.CheckTaskEditorInFront();
            SafetyTaskObject taskObj = (SafetyTaskObject)editor.GetObjectToModify().Object;

            if ((taskObj.MetaObject == null) || (!taskObj.MetaObject.IsToModify))
                return;

            SafetyTaskObject oldObj = (SafetyTaskObject)taskObj.Clone();
            SelectedTreeTableViewNodeCollection nodes = editor.TaskTableView.SelectedNodes;
            // As in moving up, zero or several selected nodes end the command without change.
            if ((nodes == null) || (nodes.Count != 1))
                return;

            SafetyTaskTableNode taskNode = (SafetyTaskTableNode)editor.TaskTableView.GetModelNode(editor.TaskTableView.SelectedNodes[0]);
            // The second argument, false, moves the entry down; the rest matches the move-up
            // command.
            Int32 selectNode = editor.MoveTaskListEntry(taskNode.Program, false);
            editor.WriteTableData();
            SafetyTaskEditor.DoCommitObjectChange(taskObj, oldObj);

            // Selects the node at the index returned by MoveTaskListEntry after the commit.
            editor.TaskTableView.Nodes[selectNode].Selected = true;
        }
        /// <inheritdoc/>
        public String GetOnlineHelpKeyword() { return null; }
        /// <inheritdoc/>  
        public String GetOnlineHelpUrl() { return OnlineHelpTopics.CMD_MOVE_DOWN; }

        /// <summary>
        /// The two words of the batch command that moves an entry down.
        /// </summary>
        private static readonly String[] BATCH_COMMAND = new String[] { "task", "movepoudown" };
    }
    #endregion MovePOUDownCommand
}
