/*
 * Runs a batch refactoring that applies each editor's "update pins" action at every reference to a
 * changed language-model object, and provides a dialog for picking among several refactoring
 * operations. RefactorUpdatePinsCommand caches the old and new signature from signature-change
 * events and clears them on a project switch or after a run. When run in batch with a name and an
 * object GUID, it builds an UpdatePinsContext and passes it to UpdatePinsOperation. The operation
 * finds and filters cross-references by unit type and access kind, then updates each referencing
 * object through an open or freshly created editor and reports a count.
 * MultiRefactoringConfigurationDialog lists operations grouped by reason, lets the user check and
 * reconfigure them, and exposes the checked ones through SelectedOperations.
 */
namespace PELTELOR.ElreVia.Refactoring.UpdatePins {
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.Refactoring.Properties;
    using PELTELOR.ElreVia.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    
    
    [TypeGuid("{569A419B-0526-4EDF-A1FB-951C50A978A1}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_refactoring_update_referenced_pins.htm")]
    public class RefactorUpdatePinsCommand : AbstractRefactoringCommand {
        
        /// <summary>
        /// Signature from before the most recent change series; set by OnSignatureChanged and
        /// cleared after a batch run or a primary project switch.
        /// </summary>
        public ISignature OldSignature {
            get;
            private set;
        }
        
        /// <summary>
        /// Signature after the most recent change event; CreateOperationContext uses it only when
        /// its name matches the target object.
        /// </summary>
        public ISignature NewSignature {
            get;
            private set;
        }
        
        /// <summary>
        /// Subscribes to signature changes and project switches for the lifetime of the instance,
        /// so the cached signatures follow edits made before the command runs.
        /// </summary>
        public RefactorUpdatePinsCommand() {
            this.OldSignature = null;
            this.NewSignature = null;
            ((ILanguageModelManager21)(APEnvironment.LanguageModelMgr)).SignatureChanged += this.OnSignatureChanged;
            ((IEngine)(APEnvironment.Engine)).Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(this.OnPrimaryProjectSwitched);
        }
        
        /// <summary>
        /// Cached signatures belong to the old project's objects, so both are dropped when the
        /// primary project changes.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject) {
            this.OldSignature = null;
            this.NewSignature = null;
        }
        
        /// <summary>
        /// Unsubscribes both global handlers when the instance is finalized.
        /// </summary>
        ~RefactorUpdatePinsCommand() {
            ((ILanguageModelManager21)(APEnvironment.LanguageModelMgr)).SignatureChanged -= this.OnSignatureChanged;
            ((IEngine)(APEnvironment.Engine)).Projects.PrimaryProjectSwitched -= new PrimaryProjectSwitchedEventHandler(this.OnPrimaryProjectSwitched);
        }
        
        private void OnSignatureChanged(object sender, SignatureChangedEventArgs e) {
            // Keeps the first old signature across repeated edits of the same unit, so several
            // renames in a row still point back to the original. It is replaced only when nothing
            // is cached or the cached OrgName differs case-insensitively from the incoming one. A
            // null cached OrgName keeps the existing signature.
            if (((this.OldSignature == null) 
                        || ((this.OldSignature.OrgName != null) 
                        && (this.OldSignature.OrgName.Equals(e.OldSignature.OrgName, System.StringComparison.InvariantCultureIgnoreCase) == false)))) {
                this.OldSignature = e.OldSignature;
            }
            // The new signature always tracks the latest change, unlike the old one.
            this.NewSignature = e.NewSignature;
        }
        
        public override string Name {
            get {
                return Resources.UpdatePinsCommandName;
            }
        }
        
        public override string Description {
            get {
                return Resources.UpdatePinsCommandDescription;
            }
        }
        
        public override string[] CreateBatchArguments() {
            string stName;
            Guid objectGuid;
            // The helper fills in the object GUID and name for the current selection; the returned
            // flags tell which kind of context was found.
            RefactoringContextType contextType = this.GetRefactoringContext(out objectGuid, out stName);
            // Only a language-model object yields arguments, as [name, GUID]; ExecuteBatch reads
            // the GUID at index 1.
            if (contextType.HasFlag(RefactoringContextType.LanguageModelObject)) {
                return new string[] {
                        stName,
                        objectGuid.ToString()};
            }
            else {
                // Any other context cannot be expressed as batch arguments.
                return null;
            }
        }
        
        public override Icon SmallIcon {
            get {
                return ((IEngine)(APEnvironment.Engine)).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Refactoring.Resources.ResetPinsSmall.ico");
            }
        }
        
        protected override bool ContextIsGoodForOperation(RefactoringContextType contextType, Guid objectGuid, string stName) {
            // Returns false for every context, whatever the type, GUID or name.
            return false;
        }
        
        private static bool CheckEmbeddedObjects(IMetaObjectStub mos) {
            if (((mos.EmbeddedObjectTypes != null) 
                        && (mos.EmbeddedObjectTypes.Length > 0))) {
                foreach (Type type in mos.EmbeddedObjectTypes) {
                    if (typeof(IEditorSupportsUpdatePins).IsAssignableFrom(type)) {
                        return true;
                    }
                }
            }
            return false;
        }
        
        public override string[] BatchCommand {
            get {
                return BATCH_COMMAND;
            }
        }
        
        /// <summary>
        /// Builds the operation context for one object in the primary project; an empty GUID gives
        /// null, which makes Perform throw ArgumentNullException.
        /// </summary>
        private IRefactoringUpdatePinsContext CreateOperationContext(Guid guidObject) {
            if ((guidObject == System.Guid.Empty)) {
                return null;
            }
            IMetaObjectStub metaObject = ((IObjectManager)(APEnvironment.ObjectMgr)).GetMetaObjectStub(((IEngine)(APEnvironment.Engine)).Projects.PrimaryProject.Handle, guidObject);
            ISignature oldSignature;
            ISignature newSignature;
            // Cached signatures are used only if they describe this object. For example, a cached
            // NewSignature named "FB_Motor" matches an object named "fb_motor" because the
            // comparison ignores case, while "FB_Pump" would discard both cached signatures.
            if (((this.NewSignature != null) 
                        && (metaObject.Name.Equals(this.NewSignature.Name, System.StringComparison.InvariantCultureIgnoreCase) == false))) {
                newSignature = null;
                oldSignature = null;
            }
            else {
                oldSignature = this.OldSignature;
                newSignature = this.NewSignature;
            }
            // With no usable cached signature, the current signature is looked up from the
            // object's GUID; the old signature stays null in that case.
            if ((newSignature == null)) {
                IPreCompileContext preCompileContext;
                newSignature = Common.FindSignature(guidObject, out preCompileContext);
            }
            return new UpdatePinsContext(oldSignature, newSignature, metaObject);
        }
        
        /// <summary>
        /// Expects exactly two arguments, the object name and its GUID, as produced by
        /// CreateBatchArguments; only the GUID is read here.
        /// </summary>
        public override void ExecuteBatch(string[] arguments) {
            if ((arguments == null)) {
                throw new System.ArgumentNullException("arguments");
            }
            // Needs the interactive frame because the operation opens editor views.
            if ((((IEngine)(APEnvironment.Engine)).Frame == null)) {
                throw new BatchInteractiveException(this.BatchCommand);
            }
            if ((arguments.Length > 2)) {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 2);
            }
            if ((arguments.Length < 2)) {
                throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 2);
            }
            ((IEngine)(APEnvironment.Engine)).EditorManager.SaveAllEditors(true);
            Guid objectGuid;
            // An unparsable GUID skips the operation silently, after the editors have already been
            // saved.
            if (Guid.TryParse(arguments[1], out objectGuid)) {
                IRefactoringUpdatePinsContext context = this.CreateOperationContext(objectGuid);
                UpdatePinsOperation opererator = new UpdatePinsOperation();
                opererator.Perform(context);
                // Clears the cache so a later run does not reuse signatures from a change that has
                // now been applied.
                this.OldSignature = null;
                this.NewSignature = null;
            }
        }
        
        /// <summary>
        /// Command words that identify this command in batch invocations.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] {
                "refactor",
                "globalupdatepins"};
    }
    
    /// <summary>
    /// Immutable snapshot passed to the operation and to each editor: both signatures plus the
    /// target object's name, copied from the stub at construction.
    /// </summary>
    internal class UpdatePinsContext : IRefactoringUpdatePinsContext {
        
        public UpdatePinsContext(ISignature oldsign, ISignature newSign, IMetaObjectStub mos) {
            this.OldSignature = oldsign;
            this.NewSignature = newSign;
            this.Name = mos.Name;
        }
        
        public ISignature OldSignature {
            get;
            private set;
        }
        
        public ISignature NewSignature {
            get;
            private set;
        }
        
        public string Name {
            get;
            private set;
        }
    }
    
    internal class UpdatePinsOperation : IRefactoringUpdatePinsOperation {
        
        public UpdatePinsOperation() {
        }
        
        /// <summary>
        /// Returns the references to the context's name that this kind of unit should update;
        /// context.NewSignature must not be null, as it is dereferenced without a check.
        /// </summary>
        public System.Collections.Generic.IList<ICrossReferenceNode> FindCrossReferences(IRefactoringUpdatePinsContext context) {
            if ((context == null)) {
                throw new System.ArgumentNullException("context");
            }
            // Limits the search to the application that owns the new signature.
            System.Guid applicationGuid = Common.GetApplicationGuid(context.NewSignature);
            // The name is passed as both search arguments, matched as a case-sensitive identifier
            // over all occurrences.
            System.Collections.Generic.IList<ICrossReferenceNode> nodes = ((ICrossReferenceService)(APEnvironment.CrossReferenceService)).GetCrossReferenceNodesWithinApplication(context.Name, context.Name, System.Guid.Empty, 
                    CrossRefSearchType.Identifier, CrossRefOccurence.AllOccurrences, CrossReferenceMatchType.Sensitive, applicationGuid);
            LList<ICrossReferenceNode> result = new LList<ICrossReferenceNode>();
            foreach (ICrossReferenceNode node in nodes) {
                // Constant accesses are dropped unless the node is the signature's own object.
                if ((((node.AccessInfo.Access & AccessFlag.Constant) 
                            == AccessFlag.None) 
                            || (context.NewSignature.ObjectGuid == node.ObjectGuid))) {
                    // Actions, function blocks and programs keep only Callee accesses.
                    if ((((context.NewSignature.POUType == Operator.Action) 
                                || (context.NewSignature.POUType == Operator.FunctionBlock)) 
                                || (context.NewSignature.POUType == Operator.Program))) {
                        if ((node.AccessInfo.Access != AccessFlag.Callee)) {
                            continue;
                        }
                    }
                    else if ((context.NewSignature.POUType == Operator.Function)) {
                        // Functions keep Callee accesses and, through the next check, Execute
                        // accesses; any other access is skipped.
                        if ((node.AccessInfo.Access == AccessFlag.Callee)) {
                            result.Add(node);
                            continue;
                        }
                        if (((context.NewSignature.POUType != Operator.Method) 
                                    && (node.AccessInfo.Access != AccessFlag.Execute))) {
                            continue;
                        }
                        if (((context.NewSignature.POUType == Operator.Method) 
                                    && (node.AccessInfo.Access != AccessFlag.Execute) 
                                    && (node.AccessInfo.Access != AccessFlag.Write))) {
                            continue;
                        }
                    }
                    else if ((context.NewSignature.POUType != Operator.GlobalVariableList)) {
                        // Apart from the types above, only global variable lists pass, with any
                        // access kind; every other unit type yields no nodes.
                        continue;
                    }
                    result.Add(node);
                }
            }
            return result;
        }
        
        public void Perform(IRefactoringUpdatePinsContext context) {
            if ((context == null)) {
                throw new System.ArgumentNullException("context");
            }
            // An empty result is reported as an error rather than as zero updates.
            System.Collections.Generic.IList<ICrossReferenceNode> list = this.FindCrossReferences(context);
            if ((!list.Any())) {
                throw new System.Exception(Resources.UpdatePinsOperation_NoCrossReferencesFound);
            }
            int handle = ((IEngine)(APEnvironment.Engine)).Projects.PrimaryProject.Handle;
            IEditorView implEditor = null;
            int nCounter = 0;
            // Each node is handled on its own; an OperationCanceledException from one node skips
            // it and the loop continues with the next.
            for (int nNode = 0; (nNode < list.Count); nNode++) {
                try {
                    IEditorView ProjectBelEditor = null;
                    // Reuses an editor already open on the referencing object when there is
                    // exactly one.
                    IEditorView[] aEditorViews = ((IEngine)(APEnvironment.Engine)).Frame.GetEditorViews(handle, list[nNode].ObjectGuid);
                    if (((aEditorViews != null) 
                                && (aEditorViews.Length == 1))) {
                        // The update goes through the inner implementation editor; the outer view
                        // is kept so it can be saved.
                        implEditor = this.GetImplementationEditor(aEditorViews[0], out ProjectBelEditor);
                        if ((implEditor != null)) {
                            this.PerformUpdatePins(implEditor, ProjectBelEditor, context, list[nNode], ref nCounter);
                        }
                    }
                    else if ((((aEditorViews == null) 
                                || (aEditorViews.Length == 0)) 
                                && (((IEngine)(APEnvironment.Engine)).Frame != null))) {
                        IMetaObjectStub mo = ((IObjectManager)(APEnvironment.ObjectMgr)).GetMetaObjectStub(handle, list[nNode].ObjectGuid);
                        System.Guid editorFactory = ((IEngine)(APEnvironment.Engine)).Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mo.ObjectType, mo.EmbeddedObjectTypes);
                        IEditorViewFactory viewFactory = ((IEngine)(APEnvironment.Engine)).Frame.ViewFactoryManager.GetEditorViewFactory(editorFactory);
                        // Only modeless editor factories can be created this way; other factories
                        // leave the node untouched.
                        if ((viewFactory is IModelessEditorViewFactory)) {
                            implEditor = ((IModelessEditorViewFactory)(viewFactory)).Create();
                            implEditor = this.GetImplementationEditor(implEditor, out ProjectBelEditor);
                            // The outer view must load the object before the inner editor can be
                            // set up and reloaded.
                            if ((ProjectBelEditor != null)) {
                                ProjectBelEditor.Editor.SetObject(handle, list[nNode].ObjectGuid);
                            }
                            if (((implEditor != null) 
                                        && (ProjectBelEditor != null))) {
                                implEditor.Editor.SetObject(handle, list[nNode].ObjectGuid);
                                implEditor.Editor.Reload();
                                // Closing the outer view afterwards keeps the temporary editor
                                // from staying open in the frame.
                                this.PerformUpdatePins(implEditor, ProjectBelEditor, context, list[nNode], ref nCounter);
                                ((IEngine)(APEnvironment.Engine)).Frame.CloseView(ProjectBelEditor);
                            }
                        }
                    }
                    else {
                        // More than one open view on the object is ambiguous; the resulting
                        // cancellation is caught below, so the node is skipped.
                        throw new System.OperationCanceledException(Resources.UpdatePinsOperation_CanNotPerformTheOperation);
                    }
                }
                catch (System.OperationCanceledException ) {
                }
            }
            // Reports how many references were updated; nCounter is incremented once per
            // successful update.
            APEnvironment.MessageService.Information(string.Format(Resources.UpdatePinsOperation_UpdatedSuccessfully, nCounter.ToString()), "OperationSuccessfullyPerformed", null);
        }
        
        /// <summary>
        /// Reads an "ImplementationEditorView" property by reflection, because the editor view type
        /// is only known at run time.
        /// </summary>
        private IEditorView GetImplementationEditor(IEditorView editorToCheck, out IEditorView parentEditorView) {
            IEditorView implEditor = null;
            parentEditorView = null;
            try {
                System.Reflection.PropertyInfo prop = editorToCheck.GetType().GetProperty("ImplementationEditorView");
                if ((prop != null)) {
                    implEditor = (prop.GetValue(editorToCheck, null) as IEditorView);
					// An inner editor without ISupportsUpdatePins is treated as missing, so both
					// outputs stay null.
					if (((implEditor != null) 
                                && (implEditor is ISupportsUpdatePins == false))) {
                        implEditor = null;
                    }
                    // The parent is set only when a usable inner editor is returned, so callers
                    // may test either value.
                    if ((implEditor != null)) {
                        parentEditorView = editorToCheck;
                    }
                }
            }
            catch  {
            }
            // Any reflection failure also yields null with a null parent.
            return implEditor;
        }
        
        private void PerformUpdatePins(IEditorView editorView, IEditorView parentEditorView, IRefactoringUpdatePinsContext context, ICrossReferenceNode crossRefNode, ref int nCounter) {
            if (((editorView != null) 
                        && (editorView is ISupportsUpdatePins))) {
                // Selects the exact reference position first so the editor's update acts on that
                // occurrence.
                editorView.Select(crossRefNode.AccessInfo.Position.PositionCombination, (int)(crossRefNode.AccessInfo.Position.Length));
                ((editorView as ISupportsUpdatePins)).PrepareOperation(context);
                ((editorView as ISupportsUpdatePins)).Perform(context);
                // Saves through the outer view, which owns the object, so the change is written
                // before the next reference is processed.
                parentEditorView.Editor.Save(true);
                nCounter++;
            }
        }
    }
}
namespace PELTELOR.ElreVia.Refactoring.MultiRefactoringOp {
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    
    
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_refactoring.htm")]
    internal class MultiRefactoringConfigurationDialog : Form {
        
        /// <summary>
        /// Container for designer-created components, released in Dispose.
        /// </summary>
        private IContainer components;
        
        private Button _cancelButton;
        
        private Button _okButton;
        
        private ListView _selectRefactoringListView;
        
        private ColumnHeader Element;
        
        private Button _detailsButton;
        
        internal MultiRefactoringConfigurationDialog() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Rebuilds the list from scratch for the given operations, so calling it again replaces
        /// the previous content.
        /// </summary>
        internal void Initialize(MultiRefactoringOperation operations) {
            this._selectRefactoringListView.Items.Clear();
            this._selectRefactoringListView.Groups.Clear();
            this._detailsButton.Visible = false;
            this._detailsButton.Enabled = false;
            // Check boxes appear only when there is something to choose.
            this._selectRefactoringListView.CheckBoxes = (operations.Count > 0);
            // Group lookup ignores case, so reasons "Rename" and "rename" share one group titled
            // with whichever appears first.
            Dictionary<string, ListViewGroup> knownGroups = new Dictionary<string, ListViewGroup>(StringComparer.CurrentCultureIgnoreCase);
            foreach (IRefactoringOperation operation in operations) {
                string groupName = operation.Reason;
                // Operations without a reason are grouped under their own description.
                if (string.IsNullOrWhiteSpace(groupName)) {
                    groupName = operation.Description;
                }
                ListViewGroup group;
                if ((knownGroups.TryGetValue(groupName, out group) == false)) {
                    group = new ListViewGroup(groupName);
                    this._selectRefactoringListView.Groups.Add(group);
                    knownGroups.Add(groupName, group);
                }
                ListViewItem lvi = new ListViewItem(operation.Description, group);
                // Items start checked if the operation is already among the selected
                // sub-operations.
                lvi.Checked = System.Linq.Enumerable.Contains(operations.SelectedSubOperations, operation);
                lvi.Tag = operation;
                lvi.ToolTipText = (operation.ToolTip ?? "");
                this._selectRefactoringListView.Items.Add(lvi);
                // The Details button appears if at least one operation is reconfigurable; it stays
                // disabled until such an item is selected.
                if (operation.IsReconfigurable) {
                    this._detailsButton.Visible = true;
                }
            }
            this.ResizeColumns();
        }
        
        /// <summary>
        /// Columns are sized again once the form is shown, when the list has its final width.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            this.ResizeColumns();
        }
        
        /// <summary>
        /// Fits the single column to the widest item text.
        /// </summary>
        private void ResizeColumns() {
            this._selectRefactoringListView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
        }
        
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            this.ResizeColumns();
        }
        
        /// <summary>
        /// Evaluated lazily: the checked items are read each time the sequence is enumerated, not
        /// when the property is accessed.
        /// </summary>
        internal IEnumerable<IRefactoringOperation> SelectedOperations {
            get {
                foreach (ListViewItem lvi in this._selectRefactoringListView.Items) {
                    if (lvi.Checked) {
                        yield return ((IRefactoringOperation)(lvi.Tag));
                    }
                }
            }
        }
        
        private void SelectRefactoringListViewItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
            IRefactoringOperation operation = ((IRefactoringOperation)(e.Item.Tag));
            // Details is enabled only while a reconfigurable item is selected, so the click
            // handler always has a selected item.
            this._detailsButton.Enabled = (e.IsSelected && operation.IsReconfigurable);
        }
        
        private void DetailsButtonClick(object sender, EventArgs e) {
            try {
                // Locks the form and shows a wait cursor while the preconfiguration dialog is
                // open; the finally block restores both even if that dialog throws.
                this.Enabled = false;
                this.UseWaitCursor = true;
                ((IRefactoringOperation)(this._selectRefactoringListView.SelectedItems[0].Tag)).ShowPreconfigurationDialog(this);
            }
            finally {
                this.Enabled = true;
                this.UseWaitCursor = false;
            }
        }
        
        private void SelectRefactoringListViewItemChecked(object sender, ItemCheckedEventArgs e) {
            // Calculate overall refactoring enabled state.
            if (e.Item.Checked) {
                // The item that just became checked is enough to allow OK, without counting the
                // others.
                this._okButton.Enabled = true;
            }
            else if ((this._selectRefactoringListView.CheckedItems.Count > 0)) {
                // An unchecked item leaves OK enabled only if any other item is still checked.
                this._okButton.Enabled = true;
            }
            else {
                this._okButton.Enabled = false;
            }
        }
        
        protected override void Dispose(bool disposing) {
            if ((disposing && (this.components != null))) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Designer layout: OK and Cancel set the dialog result, the list is single-select and
        /// sorted ascending, and its check and selection events drive the OK and Details buttons.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiRefactoringConfigurationDialog));
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._selectRefactoringListView = new System.Windows.Forms.ListView();
            this.Element = new System.Windows.Forms.ColumnHeader();
            this._detailsButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // _cancelButton
            //
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            //
            // _okButton
            //
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            //
            // _selectRefactoringListView
            //
            resources.ApplyResources(this._selectRefactoringListView, "_selectRefactoringListView");
            this._selectRefactoringListView.CheckBoxes = true;
            this._selectRefactoringListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                        this.Element});
            this._selectRefactoringListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._selectRefactoringListView.MultiSelect = false;
            this._selectRefactoringListView.Name = "_selectRefactoringListView";
            this._selectRefactoringListView.ShowItemToolTips = true;
            this._selectRefactoringListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this._selectRefactoringListView.UseCompatibleStateImageBehavior = false;
            this._selectRefactoringListView.View = System.Windows.Forms.View.Details;
            this._selectRefactoringListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.SelectRefactoringListViewItemChecked);
            this._selectRefactoringListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.SelectRefactoringListViewItemSelectionChanged);
            //
            // Element
            //
            resources.ApplyResources(this.Element, "Element");
            //
            // _detailsButton
            //
            resources.ApplyResources(this._detailsButton, "_detailsButton");
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.UseVisualStyleBackColor = true;
            this._detailsButton.Click += new System.EventHandler(this.DetailsButtonClick);
            //
            // MultiRefactoringConfigurationDialog
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._detailsButton);
            this.Controls.Add(this._selectRefactoringListView);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MultiRefactoringConfigurationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
