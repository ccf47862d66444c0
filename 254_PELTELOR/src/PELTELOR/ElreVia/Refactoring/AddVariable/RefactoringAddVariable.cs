/*
 * Builds a refactoring operation that adds one variable declaration to a signature and, for each
 * call site, works out the parameter assignment text to insert, the cross references to edit and
 * the index at which the new variable goes. The operation holds the declaration through a
 * VarDeclarationWrapper; a second operation given that same wrapper becomes dependent and reads
 * mode, default value and assignment text from the owning operation. The owner alone offers an
 * AddVariableOptionsPanel, whose SettingsChanged feeds HeaderPanelOnSettingsChanged, which raises
 * ConfigurationUpdated to refresh the panel and any dependents. RefactorAddVariableCommand runs
 * the same operation from a batch command that takes a signature guid, builds the operation
 * through a factory and passes it to the refactoring service.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LanguageModelUtilities;

using System.Collections.Generic;
using Iface = PELTELOR.ElreVia.Refactoring.IRefactoringAddVariableOperation;

namespace PELTELOR.ElreVia.Refactoring.AddVariable {
    /// <summary>
    /// Either owns its declaration wrapper or, when built from another operation's wrapper, is
    /// dependent on that operation and mirrors its settings.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ToolTip}")]
    internal sealed class AddVariableOperation : Iface, MultiRefactoringOp.IRefactoringOperationEvents {
        private string _objectPath;
        private string _reason;
        private string _defaultParameterValue;
        /// <summary>
        /// Undefined means no explicit choice, so CallParameterMode derives the mode from the
        /// default value.
        /// </summary>
        private AddCallParameterMode _parameterMode;
        private string _qualifiedSignatureName;

        private AddVariableOptionsPanel _headerPanel;

        private IVarDeclaration _originalVariableDeclaration;
        private readonly VarDeclarationWrapper _varDeclarationWrapper;
        /// <summary>
        /// Cached assignment text; null means stale, and each setter that changes its inputs resets
        /// it.
        /// </summary>
        private string _parameterAssignmentDeclaration;

        /// <summary>
        /// Signature is required. Passing another operation's VarDeclarationWrapper makes this
        /// operation dependent and relays that owner's ConfigurationUpdated; any other declaration,
        /// including null, gets a fresh wrapper owned by this operation.
        /// </summary>
        internal AddVariableOperation(ISignature signature, IVarDeclaration declaration, string stReason = null) {
            if (signature == null) throw new ArgumentNullException("signature");
            Signature = signature;
            
            var dependentWrapper = declaration as VarDeclarationWrapper;
            if (dependentWrapper != null) {
                _varDeclarationWrapper = dependentWrapper;
                _varDeclarationWrapper.AddVariableOperation.ConfigurationUpdated += OnDependantOperationConfigurationUpdated;
            }
            else {
                _varDeclarationWrapper = new VarDeclarationWrapper(this);
            }
            // Goes through the property setter so the cached position and assignment text start
            // out reset.
            OriginalVariableDeclaration = declaration;
           
                    
            _qualifiedSignatureName = APEnvironment.CrossReferenceService.GetQualifiedNameOfSignature(Signature);
            _objectPath = Common.GetObjectPath(Signature);

            _reason = stReason;
        }

        /// <summary>
        /// Forwards the owner's configuration changes so listeners on a dependent operation refresh
        /// too.
        /// </summary>
        private void OnDependantOperationConfigurationUpdated(object sender, EventArgs eventArgs) {
            if (ConfigurationUpdated != null) {
                ConfigurationUpdated(this, eventArgs);
            }
        }

        /// <summary>
        /// True when the shared wrapper belongs to another operation.
        /// </summary>
        private bool IsDependent {
            get { return _varDeclarationWrapper.AddVariableOperation != this; }
        }

        public ISignature Signature { get; private set; }

        public string Name {
            get { return OriginalVariableDeclaration == null ? "??" : (OriginalVariableDeclaration.Name ?? "??"); }
        }

        /// <summary>
        /// Setting a declaration invalidates both caches derived from it: the insertion position
        /// (-1) and the assignment text (null).
        /// </summary>
        private IVarDeclaration OriginalVariableDeclaration {
            get { return _originalVariableDeclaration; }
            set {
                _originalVariableDeclaration = value;
                _variablePosition = -1;
                _parameterAssignmentDeclaration = null;
            }
        }

        public IVarDeclaration VariableDeclaration {
            get { return _varDeclarationWrapper; }
        }

        /// <summary>
        /// Resolution order: the owner's mode when dependent, then an explicit choice, then Dense
        /// when the wrapper's InitValue (which is DefaultParameterValue) is non-empty, else Sparse.
        /// Example: a declaration with InitValue "5" and no choice made yields Dense.
        /// </summary>
        public AddCallParameterMode CallParameterMode {
            get {
                if (IsDependent) {
                    return _varDeclarationWrapper.AddVariableOperation.CallParameterMode;
                }
                if (_parameterMode != AddCallParameterMode.Undefined) {
                    return _parameterMode;
                }
                if (VariableDeclaration != null && !string.IsNullOrEmpty(VariableDeclaration.InitValue)) {
                    return AddCallParameterMode.Dense;
                }
                return AddCallParameterMode.Sparse;
            }
            // Clears the cached assignment because its text depends on the mode.
            private set {
                _parameterMode = value;
                _parameterAssignmentDeclaration = null;
            }
        }

        /// <summary>
        /// Resolution order: the owner's value when dependent, then an explicitly set value (an
        /// empty string counts, since only null falls through), then the declaration's InitValue,
        /// else an empty string.
        /// </summary>
        public string DefaultParameterValue {
            get {
                if (IsDependent) {
                    return _varDeclarationWrapper.AddVariableOperation.DefaultParameterValue;
                }
                if (_defaultParameterValue != null) {
                    return _defaultParameterValue;
                }
                if (OriginalVariableDeclaration != null) {
                    return OriginalVariableDeclaration.InitValue ?? "";
                }
                return string.Empty;
            }
            internal set {
                _defaultParameterValue = value;
                _parameterAssignmentDeclaration = null;
            }
        }

        /// <summary>
        /// Computed lazily and cached until the mode, the default value or the declaration changes.
        /// </summary>
        public string ParameterAssignmentDeclaration {
            get {
                if (IsDependent) {
                    return _varDeclarationWrapper.AddVariableOperation.ParameterAssignmentDeclaration;
                }
                if (_parameterAssignmentDeclaration == null) {
                    _parameterAssignmentDeclaration = CalculateParameterAssignmentDeclaration();
                }
                return _parameterAssignmentDeclaration;
            }
        }

        /// <summary>
        /// Sparse mode and a blank default both give "_REFACTOR_" as the value. Output scope uses
        /// "=&gt;" and other scopes use ":=". Example: VAR_OUTPUT x, Dense, default "3" gives "x
        /// =&gt; 3"; VAR_INPUT y in Sparse gives "y := _REFACTOR_".
        /// </summary>
        private string CalculateParameterAssignmentDeclaration() {
            string stDefaultValue;
            if (CallParameterMode == AddCallParameterMode.Sparse) {
                stDefaultValue = "_REFACTOR_";
            }
            else {
                stDefaultValue = DefaultParameterValue;
            }

            if (string.IsNullOrWhiteSpace(stDefaultValue)) {
                stDefaultValue = "_REFACTOR_";
            }
            if (VariableDeclaration != null) {
                if (VariableDeclaration.Scope == VarDeclarationScope.VAR_OUTPUT) {
                    return string.Format("{0} => {1}", VariableDeclaration.Name, stDefaultValue);
                }
                return string.Format("{0} := {1}", VariableDeclaration.Name, stDefaultValue);
            }
            return "_REFACTOR_";
        }

	    private string QualifiedName {
            get { return string.Format("{0}.{1}", _qualifiedSignatureName, Name); }
        }

        /// <summary>
        /// Falls back to Description when the constructor received no reason.
        /// </summary>
        public string Reason {
            get { return _reason ?? Description; }
        }

        public string Description {
            get { return string.Format(Properties.Resources.AddVariableExplanation, Name, _qualifiedSignatureName); }
        }

        /// <summary>
        /// Without a declaration the caller must first run ShowPreconfigurationDialog to obtain
        /// one.
        /// </summary>
        public bool IsPreconfigured {
            get { return OriginalVariableDeclaration != null; }
        }

        /// <summary>
        /// Runs an auto-declare dry run for the signature's object in the primary project. A null
        /// result returns Cancel and leaves the declaration unchanged; otherwise the declaration is
        /// stored, which resets both caches.
        /// </summary>
        public DialogResult ShowPreconfigurationDialog(IWin32Window parent) {
            var declaration = APEnvironment.AutoDeclareService.InvokeDryRun(APEnvironment.Engine.Projects.PrimaryProject.Handle, Signature.ObjectGuid, parent, Description);
            if (declaration == null) return DialogResult.Cancel;
            OriginalVariableDeclaration = declaration;
            return DialogResult.OK;
        }

        /// <summary>
        /// Dependent operations get no panel, since their settings come from the owner. The panel
        /// is created once; it is initialized before SettingsChanged is hooked, so the combo
        /// selection made during the first Initialize cannot call back into this operation.
        /// </summary>
        Control IRefactoringOperation.HeaderPanel {
            get {
                if (IsDependent) {
                    return null;
                }
                if (_headerPanel == null) {
                    _headerPanel = new AddVariableOptionsPanel();
                    ConfigurationUpdated += InitializePanel;
                    InitializePanel();
                    _headerPanel.SettingsChanged += HeaderPanelOnSettingsChanged;
                }
                return _headerPanel;
            }
        }

        /// <summary>
        /// Copies the panel's mode and, only in Dense mode, its default value, so text typed while
        /// Sparse is ignored. ConfigurationUpdated fires only on a real change; that event re-runs
        /// InitializePanel, whose own SelectedIndexChanged then finds equal values and stops the
        /// cycle.
        /// </summary>
        private void HeaderPanelOnSettingsChanged(object sender, EventArgs eventArgs) {
            bool refresh = false;
            if (CallParameterMode != _headerPanel.AddCallParameterMode) {
                CallParameterMode = _headerPanel.AddCallParameterMode;
                refresh = true;
            }
            if (CallParameterMode.HasFlag(AddCallParameterMode.Dense) && DefaultParameterValue != _headerPanel.DefaultValue) {
                DefaultParameterValue = _headerPanel.DefaultValue;
                refresh = true;
            }
            if (refresh && ConfigurationUpdated != null) {
                ConfigurationUpdated(this, eventArgs);
            }
        }

        /// <summary>
        /// Optional parameters let the same method serve as the ConfigurationUpdated handler and as
        /// a direct call.
        /// </summary>
        private void InitializePanel(Object sender = null, EventArgs args = null) {
            _headerPanel.Initialize(Description, ToolTip, CallParameterMode, DefaultParameterValue);
        }

        public bool IsReconfigurable {
            get { return false; }
        }

        public void ShowReconfigurationDialog(IWin32Window parent) {
            
        }

        public event EventHandler ConfigurationUpdated;

        public void Dispose() {
            
        }

        public void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs args) {
        }

        public void OnRefactoringPerformed(object sender, RefactoringExecutionEventArgs args) {
        }

        public void OnRefactoringCommitted(object sender, RefactoringCommittedEventArgs args) {
        }

        public void OnRefactoringAborted(object sender, RefactoringAbortedEventArgs args) {
        }

        /// <summary>
        /// Relations used by IsInternalCallToAction to find implementations, implementation
        /// references and invocations of a candidate signature.
        /// </summary>
        private const SignatureRelationFlags FIND_RELATED_ACTION_FLAGS = SignatureRelationFlags.HasImplementation | SignatureRelationFlags.ImplementationReference | SignatureRelationFlags.Invoke;
        /// <summary>
        /// Starts from every precompiled cross reference to this signature and keeps two kinds:
        /// global-scope revoke accesses, when searchForAccessException holds, and read accesses,
        /// when the new variable is an input, plain VAR or output. Signature must implement
        /// ISignature6, or the cast throws.
        /// </summary>
        public void FindCrossReferences(out ICrossRefCollection crossRefs)
        {
            var sig = (ISignature6) Signature;
            int stPrecompileId = sig.PrecompileId;
            var nodes = APEnvironment.PrecompileCrossReferenceService.GetSignatureCrossReferences(stPrecompileId);

            // Only these three scopes can be reached through read accesses at call sites.
            bool searchForDynamicReferences = VariableDeclaration.Scope == VarDeclarationScope.VAR_INPUT ||
                                               VariableDeclaration.Scope == VarDeclarationScope.VAR ||
                                               VariableDeclaration.Scope == VarDeclarationScope.VAR_OUTPUT;

            // For FB signatures only the owning operation searches for access exceptions, actions
            // never do, and all other POU types always do.
            bool searchForAccessException;
            if (Signature.POUType == Operator.FB)
                searchForAccessException = !IsDependent;
            else if (Signature.POUType == Operator.ACTION)
                searchForAccessException = false;
            else
                searchForAccessException = true;

            var results = new List<ICrossReferenceNode>(nodes.Count);
            foreach (var canditate in nodes) {
                AccessFlag candidateAccess = canditate.AccessInfo.Access;
                // Revoke accesses count only when the identifier's scope bits equal Global.
                if (searchForAccessException && candidateAccess.HasFlag(AccessFlag.Revoke) && (canditate.IdentifierInfo.Flags & AccessInfoFlags.ScopeMask) == AccessInfoFlags.Global) {
                    results.Add(canditate);
                }
                else if (searchForDynamicReferences && candidateAccess.HasFlag(AccessFlag.Read)) {
                    IPreCompileContext precompileContext;
                    // Resolves the read to its expression. For a variable or component access, the
                    // identifier is looked up in the candidate's object, and the reference is kept
                    // when it resolves to this signature or to a user-defined type whose signature
                    // id matches.
                    var exprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(canditate.AccessInfo.Position, WhatToFind.WantLowervalue, out precompileContext);
                    if (exprement is ICompoAccessExpression || exprement is IVariableExpression) {
                        var identifierInfos = precompileContext.GetIdentifierInfo(canditate.Signature.ObjectGuid, exprement.ToString());
                        if (identifierInfos != null && identifierInfos.Length > 0) {
                            foreach (var identifier in identifierInfos) {
                                var candidateSig = identifier.Signature as ISignature6;
                                if (candidateSig != null && candidateSig.PrecompileId == stPrecompileId) {
                                    // continue moves on to the candidate's next identifier, so
                                    // another identifier can still add this reference.
                                    if (VariableDeclaration.Scope == VarDeclarationScope.VAR && IsInternalCallToAction(candidateSig, canditate)) {
                                        continue;// don't show internal calls to your own actions as they will be displayed as external
                                    }
                                    results.Add(canditate);
                                    break;
                                }
                                var userDefType = identifier.Type as IUserdefType2;
                                if (userDefType != null && userDefType.SignatureId == stPrecompileId) {
                                    results.Add(canditate);
                                    break;
                                }
                            }
                        }
                    }
                    else {
                        // Read accesses at any other kind of expression are kept without further
                        // checks.
                        results.Add(canditate);
                    }
                }
            }
            // Wraps the kept references into a collection owned by this operation.
            crossRefs = Common.Helper.CreateCrossRefCollection(results, this);
        }

        /// <summary>
        /// True only when the target is an action and the candidate is that action, is the action's
        /// parent, shares the action's parent, or is related (or its parent is related) to the
        /// action's parent. Every match compares both ObjectGuid and LibraryPath.
        /// </summary>
        private bool IsInternalCallToAction(ISignature6 targetSig, ICrossReferenceNode candidateNode) {
            if (targetSig.POUType != Operator.ACTION) return false;

            var candidateSig = candidateNode.Signature;
            if (targetSig.ObjectGuid == candidateSig.ObjectGuid && targetSig.LibraryPath == candidateSig.LibraryPath) {
                return true;//target is action, and we assume an internal call to an action via the action's own Guid
            }

            // Looks up the action's parent signature in the precompile context that holds the
            // action.
            var targetActionParentSig = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(targetSig).GetSignature(targetSig.ParentObjectGuid);
            if (targetActionParentSig.ObjectGuid == candidateSig.ObjectGuid && targetActionParentSig.LibraryPath == candidateSig.LibraryPath) {
                return true;//target is action, and we assume an internal call to an action via the target action's parent's Guid
            }
            if (candidateSig.ParentObjectGuid != Guid.Empty) {
                var candidateParentSig = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(candidateSig).GetSignature(candidateSig.ParentObjectGuid);
                if (targetActionParentSig.ObjectGuid == candidateParentSig.ObjectGuid && targetActionParentSig.LibraryPath == candidateParentSig.LibraryPath) {
                    return true;//target is action, and we assume an internal call to an action via the target action's parent's Guid, but this time using the candidate's parent instead
                }
                // From here on the candidate's parent stands in for the candidate in the
                // related-signature search.
                candidateSig = candidateParentSig;
            }
            foreach (var relatedSignature in APEnvironment.CrossReferenceService.GetRelatedSignatures(candidateSig, FIND_RELATED_ACTION_FLAGS)) {
                if (targetActionParentSig.ObjectGuid == relatedSignature.Signature.ObjectGuid && targetActionParentSig.LibraryPath == relatedSignature.Signature.LibraryPath) {
                    return true;//related signatures to candidate empcass the target
                }
            }
            return false;
        }

        public string ToolTip {
            get { return string.Format(Properties.Resources.AddVariableToolTip, Name, QualifiedName, _objectPath); }
        }

        /// <summary>
        /// Multi-operations decide conflicts themselves. Otherwise it conflicts with a rename or
        /// removal on the same Signature instance whose original variable name equals this name,
        /// ignoring case.
        /// </summary>
        public bool Conflicts(IRefactoringOperation other) {
            if (other is IMultiRefactoringOperation) return other.Conflicts(this);
            var renVar = other as IRefactoringRenameVariableOperation;
            if (renVar != null && renVar.Signature == Signature && renVar.Variable.OrgName.Equals(Name, StringComparison.OrdinalIgnoreCase)) return true;
            var remVar = other as IRefactoringRemoveVariableOperation;
            if (remVar != null && remVar.Signature == Signature && remVar.Variable.OrgName.Equals(Name, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>
        /// -1 means not yet computed; setting a declaration resets it.
        /// </summary>
        private int _variablePosition = -1;
        /// <summary>
        /// Index just after the first run of variables sharing the new variable's scope type, or
        /// all.Length when that run reaches the end or no such variable exists. Example: scopes
        /// [INPUT, INPUT, OUTPUT, VAR] and a new INPUT give firstpos 1, then a break at index 2, so
        /// the result is 2; a scope type not present gives 4.
        /// </summary>
        public int VariablePosition {
            get {
                if (_variablePosition == -1) {
                    var scopeToFind = Common.GetScopeType(VariableDeclaration);
                    var all = Signature.All;
                    int firstpos = -1;
                    for(int i=0; i<all.Length; i++) {
                        var variable = all[i];
                        if (i == 0 && variable.Name == Signature.Name && variable.HasFlag(VarFlag.Type) && (Signature.POUType == Operator.FUNCTION || Signature.POUType == Operator.FUNCTIONBLOCK)) {
                            continue;// don't creat conflicts when beginning to define a new POU
                        }
                        if (Common.GetScopeType(variable).Equals(scopeToFind)) {
                            firstpos = i;
                        }
                        else if(firstpos >= 0) {
                            _variablePosition = i;
                            break;
                        }
                    }
                    // Reached without a break, so the variable is appended after all existing
                    // ones.
                    if (_variablePosition == -1) {
                        _variablePosition = all.Length;
                    }
                }
                return _variablePosition;
            }
        }

        /// <summary>
        /// Exposes the owner's original declaration, except that InitValue reports the owner's
        /// current DefaultParameterValue, so edits made in the panel reach everyone holding the
        /// wrapper. Members other than InitValue dereference the original declaration, so one must
        /// be set before they are read.
        /// </summary>
        internal class VarDeclarationWrapper : IVarDeclaration3 {
            internal readonly AddVariableOperation AddVariableOperation;

            public VarDeclarationWrapper(AddVariableOperation addVariableOperation) {
                AddVariableOperation = addVariableOperation;
            }

            private IVarDeclaration OriginalDeclaration {
                get { return AddVariableOperation.OriginalVariableDeclaration; }
            }

            public VarDeclarationScope Scope {
                get { return OriginalDeclaration.Scope; }
            }

            public string Name {
                get { return OriginalDeclaration.Name; }
            }

            public string Type {
                get { return OriginalDeclaration.Type; }
            }

            /// <summary>
            /// Reflects the configured default rather than the original declaration's init value.
            /// </summary>
            public string InitValue {
                get { return AddVariableOperation.DefaultParameterValue; }
            }

            public string Address {
                get { return OriginalDeclaration.Address; }
            }

            public string Comment {
                get { return OriginalDeclaration.Comment; }
            }

            public VarDeclarationFlags Flags {
                get { return OriginalDeclaration.Flags; }
            }

            /// <summary>
            /// False when the original declaration does not implement IVarDeclaration3;
            /// InstancePath follows the same rule.
            /// </summary>
            public bool Implicit {
                get {
                    IVarDeclaration3 decl = OriginalDeclaration as IVarDeclaration3;
                    return decl != null && decl.Implicit;
                }
            }

            public bool InstancePath {
                get {
                    IVarDeclaration3 decl = OriginalDeclaration as IVarDeclaration3;
                    return decl != null && decl.InstancePath;
                }
            }

            /// <summary>
            /// Null when the original declaration does not implement IVarDeclaration2.
            /// </summary>
            public string[] Pragmas {
                get {
                    var withPragmas = OriginalDeclaration as IVarDeclaration2;
                    return withPragmas != null ? withPragmas.Pragmas : null;
                }
            }

        }
    }

    /// <summary>
    /// Shows a description label, a mode combo (index 0 Dense, 1 Sparse) and a default-value box
    /// that is enabled only in Dense mode, and raises SettingsChanged when any of them is edited.
    /// </summary>
    internal class AddVariableOptionsPanel : UserControl{
        private IContainer components;
        private Label _descriptionLabel;
        private ToolTip _explanationTooltip;

        /// <summary>
        /// Widens the combo to at least its drop-down width plus its own height, so the longest
        /// item fits next to the arrow.
        /// </summary>
        internal AddVariableOptionsPanel() {
            InitializeComponent();
            PELTELOR.ElreVia.Controls.Common.ComboBoxHelper.AdjustComboBoxDropDownWidth(_addVariableModeComboBox, EventArgs.Empty);
            _addVariableModeComboBox.Width = Math.Max(_addVariableModeComboBox.Width, _addVariableModeComboBox.DropDownWidth + _addVariableModeComboBox.Height);
        }

        /// <summary>
        /// A blank long description clears the tooltips. Setting SelectedIndex fires
        /// SelectedIndexChanged only when the index actually changes, so UpdateControls is also
        /// called directly to keep the text box state in step.
        /// </summary>
        internal void Initialize(string stExplanation, string stLongDescription, AddCallParameterMode mode, string stDefaultValue){
            _descriptionLabel.Text = stExplanation;
            if (string.IsNullOrWhiteSpace(stLongDescription)) {
                _explanationTooltip.SetToolTip(_descriptionLabel, "");
                _explanationTooltip.SetToolTip(this, "");
            }else {
                _explanationTooltip.SetToolTip(_descriptionLabel, stLongDescription);
                _explanationTooltip.SetToolTip(this, stLongDescription);
            }
            _defaultValueTextBox.Text = stDefaultValue ?? "";

            if (mode.HasFlag(AddCallParameterMode.Dense)) {
                _addVariableModeComboBox.SelectedIndex = 0;
            }
            else {
                _addVariableModeComboBox.SelectedIndex = 1;
            }
            UpdateControls();
        }

        private void UpdateControls() {
            if (_addVariableModeComboBox.SelectedIndex == 0) { //dense calls
                _defaultValueTextBox.Enabled = true;
            }
            else {// sparse calls
                _defaultValueTextBox.Enabled = false;
            }
        }

        /// <summary>
        /// Maps combo index 0 to Dense and any other index to Sparse, matching the order of the
        /// items added in InitializeComponent.
        /// </summary>
        internal AddCallParameterMode AddCallParameterMode {
            get {
                if (_addVariableModeComboBox.SelectedIndex == 0) {
                    return AddCallParameterMode.Dense;
                }
                else {
                    return AddCallParameterMode.Sparse;
                }
            }
        }

        internal string DefaultValue {
            get { return _defaultValueTextBox.Text; }
        }

        internal event EventHandler<EventArgs> SettingsChanged;
        private void OnSettingsChanged(EventArgs args) {
            if (SettingsChanged != null) {
                SettingsChanged(this, args);
            }
        }

        private void AddVariableModeComboBoxSelectedIndexChanged(object sender, EventArgs e) {
            UpdateControls();
            OnSettingsChanged(e);
        }

        /// <summary>
        /// Wired to leave, validated and several mouse events, so it fires often; the subscriber
        /// compares values before acting, so repeated calls change nothing.
        /// </summary>
        private void DefaultValueTextBoxTriggerUpdate(object sender, EventArgs e) {
            OnSettingsChanged(e);
        }

        /// <summary>
        /// Return pushes the current settings and returns true to mark the key handled, so it is
        /// not passed on to the base dialog-key handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData) {
            if (keyData == Keys.Return || keyData == Keys.Return) {
                OnSettingsChanged(EventArgs.Empty);
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Control texts, tooltips and combo items come from the resource file; the two items are
        /// added in the order the index mapping expects.
        /// </summary>
        private void InitializeComponent() {
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(AddVariableOptionsPanel));
            this._descriptionLabel = new global::System.Windows.Forms.Label();
            this._explanationTooltip = new global::System.Windows.Forms.ToolTip(this.components);
            this._defaultValueTextBox = new global::System.Windows.Forms.TextBox();
            this._addVariableModeComboBox = new global::System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new global::System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _descriptionLabel
            // 
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.AutoEllipsis = true;
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // _defaultValueTextBox
            // 
            this._defaultValueTextBox.AcceptsReturn = true;
            resources.ApplyResources(this._defaultValueTextBox, "_defaultValueTextBox");
            this._defaultValueTextBox.Name = "_defaultValueTextBox";
            this._explanationTooltip.SetToolTip(this._defaultValueTextBox, resources.GetString("_defaultValueTextBox.ToolTip"));
            this._defaultValueTextBox.Leave += new global::System.EventHandler(this.DefaultValueTextBoxTriggerUpdate);
            this._defaultValueTextBox.MouseEnter += new global::System.EventHandler(this.DefaultValueTextBoxTriggerUpdate);
            this._defaultValueTextBox.MouseLeave += new global::System.EventHandler(this.DefaultValueTextBoxTriggerUpdate);
            this._defaultValueTextBox.MouseHover += new global::System.EventHandler(this.DefaultValueTextBoxTriggerUpdate);
            this._defaultValueTextBox.Validated += new global::System.EventHandler(this.DefaultValueTextBoxTriggerUpdate);
            // 
            // _addVariableModeComboBox
            // 
            resources.ApplyResources(this._addVariableModeComboBox, "_addVariableModeComboBox");
            this._addVariableModeComboBox.BackColor = global::System.Drawing.SystemColors.Window;
            this._addVariableModeComboBox.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._addVariableModeComboBox.FormattingEnabled = true;
            this._addVariableModeComboBox.Items.AddRange(new object[] {
            resources.GetString("_addVariableModeComboBox.Items"),
            resources.GetString("_addVariableModeComboBox.Items1")});
            this._addVariableModeComboBox.Name = "_addVariableModeComboBox";
            this._explanationTooltip.SetToolTip(this._addVariableModeComboBox, resources.GetString("_addVariableModeComboBox.ToolTip"));
            this._addVariableModeComboBox.SelectedIndexChanged += new global::System.EventHandler(this.AddVariableModeComboBoxSelectedIndexChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._descriptionLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._defaultValueTextBox, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._addVariableModeComboBox, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // AddVariableOptionsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "AddVariableOptionsPanel";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox _defaultValueTextBox;
        private System.Windows.Forms.ComboBox _addVariableModeComboBox;
    }

    /// <summary>
    /// Exposes the add-variable refactoring as an object-context command and as the batch command
    /// "refactor addvariable", taking one signature guid.
    /// </summary>
    [TypeGuid("{541c9eec-d74b-4cb7-b311-0093247ca835}")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_refactoring_add_variable.htm")]
    public class RefactorAddVariableCommand : AbstractRefactoringCommand {
        private static readonly string[] BATCH_COMMAND = new[] { "refactor", "addvariable" };

        /// <summary>
        /// Returns the context's signature guid as the only batch argument when the context is an
        /// object, else null.
        /// </summary>
        public override string[] CreateBatchArguments() {
            string _;
            Guid signatureGuid;
            var contextType = GetRefactoringContext(out signatureGuid, out _);
            if (contextType.HasFlag(RefactoringContextType.Object)) {
                return new[] {signatureGuid.ToString()};
            }
            return null;
        }

        /// <summary>
        /// Needs an object context with a non-empty guid.
        /// </summary>
        protected override bool ContextIsGoodForOperation(RefactoringContextType contextType, Guid objGuid, string stVariableName) {
            return contextType.HasFlag(RefactoringContextType.Object) && objGuid != Guid.Empty;
        }

        /// <summary>
        /// Inserts the current context's name into the resource format string.
        /// </summary>
        public override string Name {
            get {
                Guid objGuid;
                string name;
                GetRefactoringContext(out objGuid, out name);
                return string.Format(Properties.Resources.RefactorAddVariableCommandName, name);
            }
        }

        public override string Description {
            get { return Properties.Resources.RefactorAddVariableCommandDescription; }
        }

        public override Icon SmallIcon {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Refactoring.Resources.RefactorAddVariable.ico"); }
        }

        public override string[] BatchCommand {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Needs an open frame, because the run is interactive, and exactly one argument.
        /// Guid.Parse runs outside the try, so a malformed guid throws FormatException to the
        /// caller. Failures during the refactoring are reported through the message service rather
        /// than rethrown.
        /// </summary>
        public override void ExecuteBatch(string[] arguments) {
            if (arguments == null) {
                throw new ArgumentNullException("arguments");
            }

            if (APEnvironment.Engine.Frame == null) {
                throw new BatchInteractiveException(BatchCommand);
            }

            if (arguments.Length > 1) {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
            }

            if (arguments.Length < 1) {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            }

            var signatureGuid = Guid.Parse(arguments[0]);
            // Built with no declaration and no reason, so Reason falls back to Description.
            var operation = Common.Factories.CreateAddVariableOperation(signatureGuid, null, null);
            try {
                APEnvironment.RefactoringService.PerformRefactoring(operation, null);
            }
            catch (UnresolvableShadowingConflictException e) {
                // A shadowing conflict also tries to open the editor of the node that could not be
                // resolved.
                APEnvironment.MessageService.Error(e.Message, "UnresolvableShadowingConflict", new object[] { e });
                Common.TryToOpenNodeEditor(e.UnresolvableNode);
            }
            catch(Exception e) {
                APEnvironment.MessageService.Error(e.Message, "ErrorDuringAutoRefactoringAddVariable", new object[] {e, operation, arguments});
            }
        }
    }
}
