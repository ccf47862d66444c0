using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SymbolConfigEditor {

    /// <summary>
    /// This class manages
    /// -> the tree model that is displayed by the view
    /// -> everything related to handling the signatures of the symbol configuration
    /// </summary>
    internal abstract class SymbolConfigEditorBaseModel : ITreeTableModel, IDisposable {

        internal readonly SymbolConfigEditor SymbolConfigEditor;

        // Reference to the TreeTableView which displays this model. This is sometimes needed to
        // suppress or provoke an update of the displayed contents.
        private readonly TreeTableView _treeTableView;
        protected internal abstract IEnumerable<ISymbolConfigSignature> GetSignatures(SignatureType sigType, bool bForceCompile, out ICompileContext17 comCon);

        /// <summary>
        /// OPC UA target settings read from the symbol configuration.
        /// </summary>
        internal SymbolConfigOpcUaTargetSetting SymbolConfigOpcUaTargetSetting;

        /// <summary>
        /// OPC UA call target settings read from the symbol configuration.
        /// </summary>
        internal SymbolConfigOpcUaTargetSetting SymbolConfigOpcUaCallTargetSetting;

        /// <summary>
        /// Access to the symbol configuration. This property should be called whenever access is needed instead of calling
        /// the Object property on the Current property.
        /// </summary>
        internal IMetaObject MetaObject { get { return SymbolConfigEditor.GetObjectToRead(); } }
        /// <summary>
        /// Access to the symbol configuration. This property should be called whenever access is needed instead of calling
        /// the Object property on the Current property. This is a type save variant of MetaObject.OBject
        /// </summary>
        internal ISymbolConfigObject Symbols { get { return (ISymbolConfigObject)MetaObject.Object; } }

        #region *** Updating -> events and functions to handle if the model is outdated ***

        /// <summary>
        /// Starts as false, so the first assignment of true raises UpToDateChanged, while a first
        /// assignment of false stays silent.
        /// </summary>
        private bool? _upToDate = false;

        /// <summary>
        /// Determines whether an (invalid) cached compile context was successfully used (or at least it is not
        /// known that it is invalid). If this flag is set to false, the model is
        /// outdated in relation to the signatures of the language model, and may not
        /// show up to date signatures in the view. For example, a new signature
        /// or library might have been added, which the user should be made aware of.
        /// 
        /// The GUI client may listen to the respective change event and present the user with
        /// a journal message.
        /// </summary>
        internal event Action<bool> UpToDateChanged;

        /// <summary>
        /// Sets or gets the current value that indicates if the cached compile context is
        /// still considered to be up to date.
        /// </summary>
        public bool LanguageModelUpToDate {
            get {
                // A null state reads as outdated, so callers only ever see a plain bool.
                return _upToDate ?? false;
            }

            protected set {
                // Listeners are told only about real transitions, and repeated assignments of the
                // same value raise nothing.
                if (_upToDate != value) {

                    _upToDate = value;

                    // Inform any listeners
                    if (UpToDateChanged != null) {
                        UpToDateChanged(value);
                    }
                }
            }
        }

        internal event Action<string> CompileContextErrorMessageChanged;

        string _stCompileContextUpToDateErrorMessage = "";

        public string CompileContextUpToDateErrorMessage {
            get { return _stCompileContextUpToDateErrorMessage; }
            protected set {
                // Null is normalised to the empty string before comparing, so setting null on an
                // empty message raises no event.
                if (_stCompileContextUpToDateErrorMessage != (value ?? "")) {
                    _stCompileContextUpToDateErrorMessage = value ?? "";
                    RaiseCompileContextErrorMessageChanged();
                }
            }
        }

        string _stCompileContextParsingErrorMessage = "";
        public string CompileContextParsingErrorMessage { get { return _stCompileContextParsingErrorMessage; }
            set {
                if (_stCompileContextParsingErrorMessage != (value ?? "")) {
                    _stCompileContextParsingErrorMessage = value ?? "";
                    RaiseCompileContextErrorMessageChanged(); }
            }
        }

        string _stCompileContextCachedCombinedErrorMessage = "";

        /// <summary>
        /// The combined message is computed only when someone listens. When both parts are set, the
        /// up-to-date part comes first and the parts are separated by a newline, for example "A"
        /// and "B" give "A" + NewLine + "B".
        /// </summary>
        private void RaiseCompileContextErrorMessageChanged() {
            if( CompileContextErrorMessageChanged != null ) {
                string stNewCombinedErrorMessage;
                if( string.IsNullOrEmpty(_stCompileContextParsingErrorMessage) ) {
                    stNewCombinedErrorMessage = _stCompileContextUpToDateErrorMessage;
                } else if( string.IsNullOrEmpty(_stCompileContextUpToDateErrorMessage) ){
                    stNewCombinedErrorMessage = _stCompileContextParsingErrorMessage;
                } else {
                    stNewCombinedErrorMessage = _stCompileContextUpToDateErrorMessage + System.Environment.NewLine + _stCompileContextParsingErrorMessage;
                }

                // The last combined text is cached so that listeners are not notified when only
                // the split between the two parts changes, for example clearing one part while the
                // other already held the same text.
                if( stNewCombinedErrorMessage != _stCompileContextCachedCombinedErrorMessage ) {
                    _stCompileContextCachedCombinedErrorMessage = stNewCombinedErrorMessage;
                    // Inform any listeners
                    CompileContextErrorMessageChanged(stNewCombinedErrorMessage);
                }
            }
        }

        /// <summary>
        /// Set by the derived GetSignatures while it asks for compiler signatures.
        /// langmgr_AfterCompile checks it so that a compile triggered from inside TryReload does
        /// not start a nested reload.
        /// </summary>
        protected bool _bDuringForcedCompile;

        /// <summary>
        /// A HashSet containing those PouTreeTableNode which got a new signature but have unchanged library path.
        /// Need to clear them after updating. So the nodes can be rendered red.
        /// </summary>
        internal readonly HashSet<SymbolConfigPouTreeTableNode> NodesWithChangedLibraryPath = new HashSet<SymbolConfigPouTreeTableNode>( IdentityComparer<SymbolConfigPouTreeTableNode>.Instance);

        /// <summary>
        /// A HashSet containing those PouTreeTableNode whose signature no longer occurs in the list of signature of the current compile context
        /// Need to clear them after updating.
        /// </summary>
        internal readonly HashSet<SymbolConfigPouTreeTableNode> NodesNotPresentInCompileContext = new HashSet<SymbolConfigPouTreeTableNode>(IdentityComparer<SymbolConfigPouTreeTableNode>.Instance);

        NsHelperCacheManager.NsHelperCacheInstance _nsHelperCache;

        internal NsHelperCacheManager.NsHelperCacheInstance NsHelperCache {
            get {
                if( _nsHelperCache == null ) {
                    // Created on first use. Clear empties the shared cache instance through
                    // ClearInstance rather than dropping this reference.
                    _nsHelperCache = NsHelperCacheManager.GetInstance();
                }

                return _nsHelperCache;
            }
            set { _nsHelperCache = value; }
        }

        internal string[] GetNameSpace(ISymbolConfigSignature sign) {
            return NsHelperCache.GetNameSpace(this, sign.LibraryId);
        }

        /// <summary>
        /// Remembers whether a the current or any other LanguageModel has
        /// compiled, decided on some criterion that the global
        /// compile context might be outdated.
        /// 
        /// The recheck is done during the next idle event only, to avoid stalling
        /// the UI during a mass compile or assembly.
        /// </summary>
        bool _languageModelUpToDateCheckNeeded;

        internal readonly IUndoManager UndoManager;

        private readonly SymbolConfigRootTreeTableNode _root;

        #region *** Handling changes of signatures (the "real" symbol configuration -> including libs etc) ***

        /// <summary>
        /// The last cached compile context seen by this editor.
        /// This field may be used to access to readonly information of the compilecontext across cached compile contexts.
        /// However this property must not used to modifiy or change anything in the application.
        /// </summary>
        internal ICompileContext17 LastSeenCompileContext;

        protected SymbolConfigEditorBaseModel(SymbolConfigEditor symbolConfigEditor, TreeTableView treeTableView, IUndoManager undoManager) {
            this.SymbolConfigEditor = symbolConfigEditor;
            _treeTableView = treeTableView;
            _root = new SymbolConfigRootTreeTableNode(this);

            UndoManager = undoManager;
            // Every subscription here must be undone in Dispose. The manager and Application.Idle
            // would otherwise keep this model alive after its editor has gone.
            APEnvironment.LanguageModelMgr.SignatureChanged += OnSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureDeleted += OnSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureInserted += OnSignatureChanged;
            APEnvironment.LanguageModelMgr.LibraryContextDeleted += OnLibraryContextDeleted;
            APEnvironment.LanguageModelMgr.AfterCompile += langmgr_AfterCompile;

            // The up-to-date check is deferred to idle time because signature events can arrive in
            // bulk during a compile.
            Application.Idle += CheckLanguageModelUpToDateWhileIdle;
        }

        public void Dispose() {
            // UndoManager serves as the marker for whether the constructor ran fully. With a null
            // UndoManager, Dispose unsubscribes nothing.
            if( UndoManager == null ) {
                return;
            }

            APEnvironment.LanguageModelMgr.SignatureChanged -= OnSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureDeleted -= OnSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureInserted -= OnSignatureChanged;
            APEnvironment.LanguageModelMgr.LibraryContextDeleted -= OnLibraryContextDeleted;
            APEnvironment.LanguageModelMgr.AfterCompile -= langmgr_AfterCompile;
            Application.Idle -= CheckLanguageModelUpToDateWhileIdle;
        }

        private void langmgr_AfterCompile(object sender, CompileEventArgs e) {
            if( _bDuringForcedCompile ) {
                // We are already inside TryReload, doing a forced compile.
                // Don't wind up calling TryReload yet again.
                return;
            }

            // Compiles of other applications are ignored. Only the application owning this symbol
            // configuration triggers a reload.
            if (MetaObject == null || e.ApplicationGuid != MetaObject.ParentObjectGuid) {
                return;
            }

            using (TreeTableUpdate()) {
                TryReload(SignatureType.FromCompiler, false);
            }
        }

        private void TryReload(SignatureType sigType, bool bForceCompile = false) {

            // Both messages are reset before the reload so that messages from a previous run do
            // not linger.
            CompileContextUpToDateErrorMessage = "";
            CompileContextParsingErrorMessage = "";

            // These sets are rebuilt during RefreshSignaturesHierarchically, so stale nodes from
            // the last reload must be removed first.
            NodesNotPresentInCompileContext.Clear();
            NodesWithChangedLibraryPath.Clear();

            // Start drawing suppression after TreeTableViewUpdater created so don't need to worry about cascaded updates in initialization of nodes with libnames.
            using (TreeTableUpdate()) {
                try {
                    // Do this before early returning, so we at least get default values of the OpcUa settings
                    ((ISymbolConfigObject13)Symbols).GetOpcUaTargetSettings(out SymbolConfigOpcUaTargetSetting, out SymbolConfigOpcUaCallTargetSetting, null);

                    // This check comes after the OPC UA read, which already dereferenced
                    // MetaObject through Symbols. It only guards the steps that follow.
                    if (MetaObject == null) {
                        LanguageModelUpToDate = false;
                        return;
                    }

                    ICompileContext17 comCon;
                    IEnumerable<ISymbolConfigSignature> signs = GetSignatures(sigType, bForceCompile, out comCon);
                    // A null context keeps the previously seen one, so read-only lookups still
                    // work after a failed fetch.
                    LastSeenCompileContext = comCon ?? LastSeenCompileContext;

                    // if the collection is null the compile context is outdated
                    if (signs == null) {
                        // Only the compiler source makes the model outdated. A missing object list
                        // simply leaves the tree unchanged.
                        if (sigType == SignatureType.FromCompiler) {
                            LanguageModelUpToDate = false;
                        }
                        return;
                    }

                    var libtable = CreateLibResolutionTable(signs);

                    // The order matters: prepare, then refresh, then post-process the signatures,
                    // and visibility comes last, because it depends on the refreshed nodes.
                    _root.PrepareForUpdate(sigType);

                    _root.RefreshSignaturesHierarchically(sigType, signs, libtable);

                    _root.AfterUpdateSignature();

                    _root.UpdateVisibility();

                    if (sigType == SignatureType.FromCompiler) {
                        CheckLanguageModelUpToDate();
                    }


                } catch (Exception e) {
                    // Any failure marks the model outdated and is reported instead of being thrown
                    // to the UI.
                    LanguageModelUpToDate = false;
                    APEnvironment.MessageService.Error(e.Message, "SymbolConfigEditorExceptionDuringUpdate", new object[] { e });
                }
            }
        }

        protected virtual void CheckLanguageModelUpToDate() {
            // The compiled state is read afresh from the language model manager, not taken from
            // LastSeenCompileContext.
            ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(MetaObject.ParentObjectGuid);

            ICompileContext10 c10 = compileContext as ICompileContext10;

            CompileContextUpToDateErrorMessage = "";
            if (compileContext == null) {
                this.LanguageModelUpToDate = false;
                return;
            }

            // Without ICompileContext10, the model is always reported as outdated, and the message
            // names both the actual type and the required interface.
            if (c10 == null) {
                // So far, having a compile context to feed additional signatures is essential for the tree_view,
                // so our wishes must not get lost.
                this.LanguageModelUpToDate = false;
                CompileContextUpToDateErrorMessage = string.Format(Strings.CompileContextOutdatedMessage,
                      compileContext.GetType().AssemblyQualifiedName, typeof(ICompileContext10).FullName);
                return;
            }

            this.LanguageModelUpToDate = APEnvironment.LMServiceProvider.CompileService.IsUpToDate(compileContext.ApplicationGuid);
            if (!this.LanguageModelUpToDate) {
                ICompileContext12 c12 = c10 as ICompileContext12;
                if (c12 != null) {
                    // These two cases treat the model as current when the only changes come from
                    // the symbol configuration's own change-detection entry or its own AR534 data.
                    IList<string> objectsChanged = c12.FindChangedObjects();
                    if (objectsChanged != null && objectsChanged.Count == 1 && objectsChanged[0] != null
                        && objectsChanged[0].StartsWith("__SymbolConfigChangeDetection:", StringComparison.Ordinal)) {
                        this.LanguageModelUpToDate = true;
                    }

                    // only the AR534 data of this object was changed, so no recompile is needed
                    if (objectsChanged != null && objectsChanged.Count == 2 && objectsChanged[0] != null && objectsChanged[0].StartsWith(MetaObject.Name, StringComparison.Ordinal) 
                        && objectsChanged[0].Contains("__AR534GSDT") && objectsChanged[1] != null && objectsChanged[1].StartsWith(MetaObject.Name, StringComparison.Ordinal)) {
                        this.LanguageModelUpToDate = true;
                    }
                }
            }
        }

        /// <summary>
        /// Generates a keyword/library/ name space table.
        /// </summary>
        /// <param name="signs">the singatures</param>
        /// <returns>the library table</returns>
        private LDictionary<string, LibrarySymbolInfo> CreateLibResolutionTable(IEnumerable<ISymbolConfigSignature> signs) {
            // This flag is shared across the whole table build, so
            // EnsurePreCompileContextsArePresent runs at most once per reload, however many
            // libraries are unresolved.
            bool bContextWereLoaded = false;
            LDictionary<string, LibrarySymbolInfo> library_table = new LDictionary<string, LibrarySymbolInfo>();
            foreach (ISymbolConfigSignature sign in signs) {
                // Signatures without a library are skipped. Each library id is resolved only once,
                // and the first signature seen for it wins.
                if (sign.LibraryId == null || library_table.ContainsKey(sign.LibraryId)) {
                    continue;
                }
                string[] aNameSpace = GetNameSpace(sign);
                // Aso20500147
                if( aNameSpace == null ) {
                    // A missing namespace becomes an empty array, so LibrarySymbolInfo never
                    // receives null.
                    aNameSpace = new string[0];
                }

                var iProjHandle = GetProjectForLibrary(sign, ref bContextWereLoaded);

                var oLibSymbolInfo = new LibrarySymbolInfo(aNameSpace, iProjHandle);
                library_table.Add(sign.LibraryId, oLibSymbolInfo);
            }

            return library_table;
        }

        /// <summary>
        /// Returns the handle of the engine project whose id matches the library id, compared with
        /// CommonStringComparer, or -1 if none is found even after loading compile contexts.
        /// Recursion goes at most one level deep.
        /// </summary>
        private static int GetProjectForLibrary(ISymbolConfigSignature sign, ref bool bContextWereLoaded) {

            foreach( IProject proj in APEnvironment.Engine.Projects.Projects) {
                if( Common.CommonStringComparer.Compare(proj.Id, sign.LibraryId) == 0 ) {
                    return proj.Handle;
                }
            }

            // Not all compile contexts are loaded yet, some of them may just be known to the language model, but unknown to the engine

            if( bContextWereLoaded ) {

                // Loading the compile contexts was not enough to make the project
                // discoverable; avoid infinite recursion.
                return -1;
            }

            // How about we do one last attempt to make everything safe.
            Common.EnsurePreCompileContextsArePresent();
            bContextWereLoaded = true;
            return GetProjectForLibrary(sign, ref bContextWereLoaded);
        }
        #endregion

        private void OnLibraryContextDeleted(object sender, LibraryContextDeletedEventArgs e) {
            // A deleted library context only schedules a recheck, which then runs during the next
            // idle event.
            _languageModelUpToDateCheckNeeded = true;
        }

        private void OnSignatureChanged(object sender, SignatureChangedEventArgs e) {

            // Ignore if this model is already invalid with respect to the signatures in the LanguageModel,
            // e.g. just after an application was loaded, or shortly before it is recompiled.
            if (!LanguageModelUpToDate || _languageModelUpToDateCheckNeeded) {
                return;
            }

            try {
                if (e.NewSignature != null && !string.IsNullOrEmpty(e.NewSignature.LibraryPath)) {
                    _languageModelUpToDateCheckNeeded = true;
                    return;
                }

                // .. or perhaps replaced, so both of them can carry LibraryPath settings!
                if (e.OldSignature != null && !string.IsNullOrEmpty(e.OldSignature.LibraryPath)) {
                    _languageModelUpToDateCheckNeeded = true;
                    return;
                }

                // This clause covers all cases of recompilation of the whole langobjmgr.compilecontexts, one way or another
                if (e.ApplicationGuid == Guid.Empty) {
                    _languageModelUpToDateCheckNeeded = true;
                    return;
                }

                if (e.ApplicationGuid == MetaObject.ObjectGuid || e.ApplicationGuid == MetaObject.ParentObjectGuid) {
                    // Ignore signature changes generated by the symbol configuration itself.
                    if (e.NewSignature == null || (e.NewSignature.Name != "__SYMBOLS" && e.NewSignature.Name != "__SYMBOLS_INITCODE"
                        && e.NewSignature.Name != "__SymbolConfigChangeDetection"
                        && (e.NewSignature.MessageGuid != MetaObject.ObjectGuid))) {
                        _languageModelUpToDateCheckNeeded = true;
                        return;
                    }
                }

                // Signature changes in any ancestor application also affect this one. The walk
                // stops when GetParentApplicationGuid returns Guid.Empty.
                for (Guid parent = APEnvironment.LanguageModelMgr.GetParentApplicationGuid(MetaObject.ParentObjectGuid);
                    parent != Guid.Empty;
                    parent = APEnvironment.LanguageModelMgr.GetParentApplicationGuid(parent)) {

                    if (e.ApplicationGuid == parent) {
                        _languageModelUpToDateCheckNeeded = true;
                        return;
                    }
                }
            } catch {
                // If an event cannot be classified, a recheck is scheduled rather than the event
                // being ignored.
                _languageModelUpToDateCheckNeeded = true;
            }

        }

        private void CheckLanguageModelUpToDateWhileIdle(object sender, EventArgs e) {
            if (_languageModelUpToDateCheckNeeded) {

                // avoid checking twice -- note that the eh can still be called multiple times while LanguageModelUpToDate is true.
                if (!LanguageModelUpToDate) {
                    return;
                }
                try {
                    CheckLanguageModelUpToDate();
                } catch {
                }
                _languageModelUpToDateCheckNeeded = false;
            }
        }

        #endregion

        #region *** Show flags -> which nodes are visible ***

        internal bool ShowUnusedFromLibs {
            get;
            private set;
        }

        internal bool ShowUnusedFromProject {
            get;
            private set;
        }

        internal bool ShowAttributeExported {
            get;
            private set;
        }

        #endregion

        #region *** Creation/Update operations for producing derived data from signatures ***

        internal void SetShowFlags(bool bShowUnusedFromLibs, bool bShowUnused, bool bShowAttributeExported) {
            // Visibility is recomputed only if one of the three flags actually changed.
            if (bShowUnusedFromLibs != this.ShowUnusedFromLibs || bShowUnused != this.ShowUnusedFromProject || bShowAttributeExported != this.ShowAttributeExported) {
                this.ShowUnusedFromLibs = bShowUnusedFromLibs;
                this.ShowUnusedFromProject = bShowUnused;
                this.ShowAttributeExported = bShowAttributeExported;

                using (TreeTableUpdate()) {
                    _root.UpdateVisibility();
                }
            }
        }

        /// <summary>
        /// HEADINGS, EDITABLE, RENDERERS and EDITORS are indexed in parallel by column index. They
        /// must all keep the same length and order.
        /// </summary>
        private static readonly string[] HEADINGS = {
                                           Strings.Column_Symbol,
                                           Strings.Column_AccessRights,
                                           Strings.Column_MaxAccess,
                                           Strings.Column_ByAttribute,
                                           Strings.Column_Type,
                                           Strings.Column_Members,
                                           Strings.Column_Comment
                                       };
        private static readonly bool[] EDITABLE = {
                                          false, true, false, false, false, true, false
                                     };

        private static readonly ITreeTableViewRenderer[] RENDERERS = {
                                              ColoredSymbolConfigRenderer.Singleton,
                                              AccessRightTreeTableViewRenderer.Singleton,
                                              AccessRightTreeTableViewRenderer.Singleton,
                                              AccessRightTreeTableViewRenderer.Singleton,
                                              LabelTreeTableViewRenderer.NormalString,
                                              SymbolConfigTypeInfoButtonRenderer.Singleton,
                                              LabelTreeTableViewRenderer.NormalString
                                          };
        private static readonly ITreeTableViewEditor[] EDITORS = {
                                            IconTextBoxTreeTableViewEditor.TextBox,
                                            AccessRightTreeTableViewEditor.Singleton,
                                            AccessRightTreeTableViewEditor.Singleton,
                                            AccessRightTreeTableViewEditor.Singleton,
                                            TextBoxTreeTableViewEditor.TextBox,
                                            TextBoxTreeTableViewEditor.TextBox,
                                            TextBoxTreeTableViewEditor.TextBox,
                                        };

        /// <summary>
        /// The cached index of the column with the cell renderer  SymbolConfigTypeInfoButtonRenderer.Singleton.
        /// Should Update this index if there are new columns added.
        /// </summary>
        internal static readonly int TypeInfoColumnIndex = RENDERERS.ToList().IndexOf(SymbolConfigTypeInfoButtonRenderer.Singleton);


        /// <summary>
        /// Start a TreeTableModelUpdate, this will disable the Drawing of the TreeTableView until
        /// the update is done.
        /// 
        /// return a TreeTableModelUpate
        /// </summary>
        private IDisposable TreeTableUpdate() {
            // Callers must dispose the result, ideally with using, or the view stays in
            // BeginUpdate. Nested updaters each call BeginUpdate and EndUpdate.
            return new TreeTableViewUpdater(this._treeTableView);
        }
        /// <summary>
        /// Updates the content of this tree model with the signatures from the compiler and from the object.
        /// </summary>
        internal void Reload() {
            using (TreeTableUpdate()) {
                // Compiler signatures are loaded before the object's stored selection, so the
                // stored selections are applied to a tree built from the current compile.
                TryReload(SignatureType.FromCompiler);
                TryReload(SignatureType.FromObject);
            }
        }

        #endregion

        #region *** Persistence -> functions needed to save/load library-specific extensions ***

        ///  <summary>
        ///  Removes all deviceindependent datatypes and all mappings.
        ///  Therefore this functions is only used when switching targets
        ///  See Bug#5112 for a detailed description why we need that behaviour.
        ///  </summary>
        internal void Clear() {
            NsHelperCache.ClearInstance();
            _root.Clear();
            // The event has a null node and index -1, which signals the view to rebuild the whole
            // tree.
            this.RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
        }

        /// <summary>
        /// Writes the assignments held by the tree to the given list.
        /// </summary>
        /// <param name="destList">The list storing the attribute expressed in a textual format to be written</param>
        /// <param name="factory">The object containing the symbolconfig.</param>
        internal void WriteTo(IList<ISymbolConfigSignature> destList, ISymbolConfigObject factory) {
            _root.WriteTo(destList, factory);
        }
        #endregion

        #region ITreeTableModel Members

        ITreeTableNode ITreeTableModel.Sentinel {
            get { return _root; }
        }

        public int ColumnCount {
            get {
                return HEADINGS.Length;
            }
        }

        public string GetColumnName(int nColumnIndex) {
            return HEADINGS[nColumnIndex];
        }

        public HorizontalAlignment GetColumnAlignment(int nColumnIndex) {
            return HorizontalAlignment.Left;
        }

        public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex) {
            return RENDERERS[nColumnIndex];
        }

        public ITreeTableViewEditor GetColumnEditor(int nColumnIndex) {
            return EDITORS[nColumnIndex];
        }

        public bool IsColumnEditable(int nColumnIndex) {
            return EDITABLE[nColumnIndex];
        }

        public void Sort(ITreeTableNode rootNode, bool bRecursive, System.Collections.IComparer comparer) {
            throw new NotImplementedException();
        }

        private WeakMulticastDelegate _ehChanged;
        private WeakMulticastDelegate _ehInserted;
        private WeakMulticastDelegate _ehRemoved;
        private WeakMulticastDelegate _ehStructureChanged;
        private WeakMulticastDelegate _ehColumnsChanged;

        public virtual void RaiseChanged(TreeTableModelEventArgs e) {
            if (_ehChanged != null) {
                _ehChanged.Invoke(new object[] { this, e });
            }
        }

        public virtual void RaiseInserted(TreeTableModelEventArgs e) {
            if (_ehInserted != null) {
                _ehInserted.Invoke(new object[] { this, e });
            }
        }

        public virtual void RaiseRemoved(TreeTableModelEventArgs e) {
            if (_ehRemoved != null) {
                _ehRemoved.Invoke(new object[] { this, e });
            }
        }

        public virtual void RaiseStructureChanged(TreeTableModelEventArgs e) {
            if (_ehStructureChanged != null) {
                _ehStructureChanged.Invoke(new object[] { this, e });
            }
        }

        public virtual void RaiseColumnsChanged() {
            if (_ehColumnsChanged != null) {
                _ehColumnsChanged.Invoke(new object[] { this, EventArgs.Empty });
            }
        }

        public event TreeTableModelEventHandler Changed {
            add {
                // Handlers are held weakly and added only once, so the model does not keep views
                // alive, and a duplicate subscription is ignored.
                _ehChanged = WeakMulticastDelegate.CombineUnique(_ehChanged, value);
            }
            remove {
                _ehChanged = WeakMulticastDelegate.Remove(_ehChanged, value);
            }
        }

        public event TreeTableModelEventHandler Inserted {
            add {
                _ehInserted = WeakMulticastDelegate.CombineUnique(_ehInserted, value);
            }
            remove {
                _ehInserted = WeakMulticastDelegate.Remove(_ehInserted, value);
            }
        }

        public event TreeTableModelEventHandler Removed {
            add {
                _ehRemoved = WeakMulticastDelegate.CombineUnique(_ehRemoved, value);
            }
            remove {
                _ehRemoved = WeakMulticastDelegate.Remove(_ehRemoved, value);
            }
        }

        public event TreeTableModelEventHandler StructureChanged {
            add {
                _ehStructureChanged = WeakMulticastDelegate.CombineUnique(_ehStructureChanged, value);
            }
            remove {
                _ehStructureChanged = WeakMulticastDelegate.Remove(_ehStructureChanged, value);
            }
        }

        public event EventHandler ColumnsChanged {
            add {
                _ehColumnsChanged = WeakMulticastDelegate.CombineUnique(_ehColumnsChanged, value);
            }
            remove {
                _ehColumnsChanged = WeakMulticastDelegate.Remove(_ehColumnsChanged, value);
            }
        }

        // The tree view asks the model for these under their names in the host's version of the interface.
        public ITreeTableViewRenderer GetRenderer(int nColumnIndex) => GetColumnRenderer(nColumnIndex);
        public int GetRootCount() => _root.ChildCount;
        public ITreeTableNode GetRoot(int nIndex) => _root.GetChild(nIndex);
        public event TreeTableModelEventHandler NodesChanged { add => Changed += value; remove => Changed -= value; }

        #endregion

        #region *** Functions for read/write access to signatures -> helper functions, expected to be called by certain (outside) handlers only ***

        internal void SetCheckStateAction(LList<AbstractSymbolConfigTreeTableNode> nodesToChange, CheckState newCheckState) {
            PerformSetAccessStateOperation operation = new PerformSetAccessStateOperation(SymbolConfigEditor);
            operation.PerformAndRecord(newCheckState, nodesToChange);
            // Only operations that changed something go onto the undo stack, so a no-op selection
            // produces no empty undo step.
            if (operation.WasEffective) {
                this.UndoManager.AddAction(operation);
            }
        }

        #endregion

        #region *** Finding things -> functions to locate the respective node(s) for a given signature or symbol identifier ***

        internal SymbolConfigPouTreeTableNode GetPouNode(string stRawName, string stFullQualifiedName) {
            // The fully qualified name is tried first. The raw name is used only when no node
            // matches the qualified path.
            var pouNode = GetPouNodeInternal(stFullQualifiedName);
            if (pouNode == null) {
                pouNode = GetPouNodeInternal(stRawName);
            }
            return pouNode;
        }

        private SymbolConfigPouTreeTableNode GetPouNodeInternal(string stCandidate) {
            if (string.IsNullOrEmpty(stCandidate)) {
                return null;
            }
            // Warning: Must be substituted after resolving alias, can be [Lib, Lib.Typ, Lib.Typ.Funktion]
            string[] namespaces = stCandidate.Split(new char[] { '.' });
            // Every dotted segment except the last must be a namespace node, and the last segment
            // names the POU. For "Lib.Typ.F", the lookup walks Lib, then Typ, then finds POU F. A
            // name without dots is looked up directly under the root.
            int namesLen = namespaces.Length - 1;
            AbstractSymbolConfigPouContainerTreeTableNode node = _root;
            for (int i = 0; i < namesLen; i++) {
                SymbolConfigNamespaceTreeTableNode name;
                if (!node.NameSpaceChildren.TryGetValue(namespaces[i], out name)) {
                    return null;
                }
                node = name;
            }
            SymbolConfigPouTreeTableNode pou;
            if (!node.POUChildren.TryGetValue(namespaces[namesLen], out pou)) {
                return null;
            }
            return pou;
        }
        #endregion

        internal virtual ISymbolConfigSignature GetTypeSignature(SignatureType sigType, string stTypeId, string stFullQualifiedBaseType) {
            return this.SymbolConfigEditor.TypeModel.GetTypeSignature(sigType, stTypeId, stFullQualifiedBaseType);
        }
    }

    internal class TreeTableViewUpdater : IDisposable {

        private readonly TreeTableView _treeTableView;

        public TreeTableViewUpdater(TreeTableView _treeTableView) {
            this._treeTableView = _treeTableView;
            // A null view is allowed, and then the updater does nothing.
            if (_treeTableView != null) {
                _treeTableView.BeginUpdate();
            }
        }

        public void Dispose() {
            if (_treeTableView != null) {
                _treeTableView.EndUpdate();
            }
        }
    }
}
