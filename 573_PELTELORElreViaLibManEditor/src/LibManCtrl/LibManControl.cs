/*
 * Hosts the library manager editor as a WinForms user control, with a library tree and toolbar on
 * top and a contents control below. Toolbar clicks, tree selection and standard commands are
 * forwarded to a LibManController, which is created as the view listener. The library manager
 * object is cached lazily in _metaObject, fetched either for reading or for modification, and its
 * ItemContentChanged subscription moves with it whenever the cached instance is replaced. Changes
 * that arrive inside undo compound actions are deferred and replayed as one Reload when the
 * outermost action ends. Positions exchanged with the editor framework are translated between
 * static and unique library ids, and a back/forward history records navigation into libraries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManEditor.InputsOutputsView;
using PELTELOR.ElreVia.LibManEditor.LibraryFinder;
using PELTELOR.ElreVia.LibManEditor.TestAutomation.LibManCtrl;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    /// <summary>
    /// A user control for editing the library manager of an application in a ElreVia project
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_library_manager.htm")]
    [AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/editor_window.htm")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Class cannot be divided into subclasses because of released interfaces")]
    public class LibManControl : UserControl,
                                 ILibManEditor4,
                                 InputsOutputsView.INavigator,
                                 LibraryFinder.ILibraryFinderConsumer,
                                 ILibManModelListener,
                                 ILibManCtrlPresentationLayerTestAutomationSupport
    {
        /// <summary>
        /// Cached library manager meta object; null means it has not been fetched yet. It is
        /// assigned only by GetObjectToRead and GetObjectToModify, and it is cleared on SetObject,
        /// Save and Reload.
        /// </summary>
        private IMetaObject _metaObject;
        /// <summary>
        /// Tree model behind _libraryTree, set through SetTableModel. The finder and occurrence
        /// methods walk it starting from its Sentinel root.
        /// </summary>
        private LibraryTreeModel _libraryTreeModel;
        /// <summary>
        /// Handles editor extension pages. It is consulted before the library tree for
        /// GetSelection, Select and Save.
        /// </summary>
        private readonly ExtensionHandler _extensionHandler;
        /// <summary>
        /// Translates between the unique ids used in the tree and the static ids exchanged through
        /// GetSelection and Select. Reload rebuilds it only when the reloaded object implements
        /// ILibManObject9; otherwise the previous mapping stays.
        /// </summary>
        private LibraryIdMapping _libraryIdMapping;
        /// <summary>
        /// Object that the contents control preselects when it refills its navigator on the next
        /// selection change. Both NavigateTo overloads set it just before they change the tree
        /// selection.
        /// </summary>
        private Guid _objectToSelectForRefillNavigator = Guid.Empty;

        #region controls

        /// <summary>
        /// Multi-select tree of libraries. Its SelectionChanged and MouseUp handlers are attached
        /// in OnLoad and removed in OnHandleDestroyed.
        /// </summary>
        private TreeTableView _libraryTree;
        private System.Windows.Forms.Panel _topPanel;
        private System.Windows.Forms.Splitter _horzSplitter;
        private ToolStrip _toolStrip;
        private ToolStripButton _addButton;
        private ToolStripButton _deleteButton;
        private ToolStripButton _propertiesButton;
        private ToolStripButton _detailsButton;
        private ToolStripButton _tryToReloadButton;
        private ToolStripButton _placeholdersButton;
        private ToolStripButton _parametersButton;
        private ToolStripButton _repositoryButton;
        private ToolStripButton _InfoButton;
        private ToolStripSeparator _propertiesSeparator;
        private ToolStripSeparator _placeholdersSeparator;
        private ToolStripSeparator _repositorySeparator;
        private ToolStripButton _downloadMissingLibrariesButton;
        private ToolStripSeparator _downloadSeparator;
        /// <summary>
        /// Right-aligned history buttons. EnableNavigationButtons recalculates their Enabled state
        /// after every history change.
        /// </summary>
        private ToolStripButton _NavigateForwardButton;
        private ToolStripButton _NavigateBackButton;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region construction/destruction etc.

        /// <summary>
        /// Working constructor: it chains to the parameterless one, so the designer controls exist
        /// before they are wired here. _viewListener, _extensionHandler and _navigationHistory are
        /// assigned only in this constructor.
        /// </summary>
        internal LibManControl(int iCurrNavigationPosition)
            : this()
        {
            _contentsControl.Navigator = this;
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();

            // The contents control receives LibManItemProvider as a delegate, so it can ask on
            // demand for the item shared by the current tree selection.
            _contentsControl.Initialize(true, LibManItemProvider, this);
            // The controller receives this control for both of its constructor arguments. Every
            // toolbar handler and every standard command not taken by the contents control ends up
            // there.
            _viewListener = new LibManController(this, this);
            _navigationHistory = new LList<NavigationHistoryItem>();
            // The starting position comes from the caller, while the history list starts empty.
            // EnableNavigationButtons compares the two, and both buttons stay disabled until
            // AddToNavigationHistory first runs.
            _iCurrNavigationPosition = iCurrNavigationPosition;
            _NavigateBackButton.Enabled = false;
            _NavigateForwardButton.Enabled = false;
            _extensionHandler = new ExtensionHandler(this);
        }

        /// <summary>
        /// Default ctor
        /// </summary>
        public LibManControl()
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // The parameters button gets no image in the designer, so it is built here from the
            // shared icon's handle.
            _parametersButton.Image = Bitmap.FromHicon(Icons.VarParameter.Handle);
            // Subscribed for the lifetime of the control, unlike the tree handlers that OnLoad
            // attaches.
            _libraryTree.DoubleClick += OnLibraryTree_DoubleClick;

        }
        internal ILibManViewListener LibManViewListener
        {
            // Exposes the controller to other code in the assembly.
            get { return _viewListener; }
        }


        /// <summary>
        /// <see cref="object.Equals(object)"/>
        /// </summary>
        public override bool Equals(Object obj)
        {
            // Two controls are equal when they edit the same object in the same project, whatever
            // their other state.
            LibManControl ctrl = obj as LibManControl;
            return ctrl != null &&
                   this.ProjectHandle == ctrl.ProjectHandle &&
                   this.ObjectGuid == ctrl.ObjectGuid;
        }
        /// <summary>
        /// <see cref="object.GetHashCode()"/>
        /// </summary>
        public override int GetHashCode()
        {
            // XOR of the hashes of the two values that Equals compares, so equal controls hash
            // alike.
            return this.ProjectHandle.GetHashCode() ^ this.ObjectGuid.GetHashCode();
        }
        /// <summary>
        /// <see cref="ILibManEditor4.IsLibraryTreeFocused"/>
        /// </summary>
        public Boolean IsLibraryTreeFocused
        {
            // True when the tree or any of its child controls holds keyboard focus.
            get { return _libraryTree.ContainsFocus; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            // Only the designer container is disposed here; event subscriptions are removed in
            // OnHandleDestroyed.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// <see cref="UserControl.OnLoad"/>
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The controller is told that the view exists before any external event can reach this
            // control.
            _viewListener.PresentationLayerCreated();
            // Each subscription made from here on has a matching removal in OnHandleDestroyed, so
            // keep the two lists in step.
            APEnvironment.SecurityMgr.X509CertificateTrusted += OnX509CertificateTrusted;
            // Compound action tracking needs an IUndoManager2. With any other undo manager,
            // InCompoundAction stays false and changes are applied at once.
            if (APEnvironment.ObjectMgr.GetUndoManager(ProjectHandle) is IUndoManager2 undoMgr)
            {
                undoMgr.BeforeBeginCompoundAction += UndoMgrOnBeforeBeginCompoundAction;
                undoMgr.AfterEndCompoundAction += UndoMgrOnAfterEndCompoundAction;
            }
            _libraryTree.SelectionChanged += OnLibraryTreeSelectionChanged;
            _libraryTree.MouseUp += OnLibraryTreeMouseUp;
            APEnvironment.ObjectMgr.ObjectRenamed += OnObjectMgr_ObjectRenamed;
        }

        private void OnObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            // Only renames of application objects matter, because the hint names the application
            // that owns this library manager.
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (!typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                return;
            }
            // The hint is refreshed only when the renamed application is the direct parent of this
            // library manager.
            if (_metaObject.ParentObjectGuid == e.ObjectGuid)
            {
                string stName = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(metaObjectStub);
                _hintPanel.HintText = string.Format(Strings.HintWhichLibManApp, stName);
            } 
        }

        private void OnX509CertificateTrusted(object sender, X509CertificateTrustEventArgs e)
        {
            // Reloads with the newly trusted certificate, which is passed on to the controller's
            // reload.
            Reload(e.TrustedCertificate);
        }



        /// <summary>
        /// Default Designer method
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibManControl));
            this._propertiesSeparator = new System.Windows.Forms.ToolStripSeparator();
            this._placeholdersSeparator = new System.Windows.Forms.ToolStripSeparator();
            this._repositorySeparator = new System.Windows.Forms.ToolStripSeparator();
            this._libraryTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._topPanel = new System.Windows.Forms.Panel();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._addButton = new System.Windows.Forms.ToolStripButton();
            this._deleteButton = new System.Windows.Forms.ToolStripButton();
            this._propertiesButton = new System.Windows.Forms.ToolStripButton();
            this._detailsButton = new System.Windows.Forms.ToolStripButton();
            this._tryToReloadButton = new System.Windows.Forms.ToolStripButton();
            this._downloadSeparator = new System.Windows.Forms.ToolStripSeparator();
            this._downloadMissingLibrariesButton = new System.Windows.Forms.ToolStripButton();
            this._placeholdersButton = new System.Windows.Forms.ToolStripButton();
            this._parametersButton = new System.Windows.Forms.ToolStripButton();
            this._repositoryButton = new System.Windows.Forms.ToolStripButton();
            this._InfoButton = new System.Windows.Forms.ToolStripButton();
            this._NavigateForwardButton = new System.Windows.Forms.ToolStripButton();
            this._NavigateBackButton = new System.Windows.Forms.ToolStripButton();
            this._summaryButton = new System.Windows.Forms.ToolStripButton();
            this._horzSplitter = new System.Windows.Forms.Splitter();
            this._contentsControl = new PELTELOR.ElreVia.LibManEditor.LibraryContentsControl(true);
            this._hintPanel = new PELTELOR.ElreVia.LibManEditor.CaptionStyleHintPanel();
            this._topPanel.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _propertiesSeparator
            // 
            this._propertiesSeparator.Name = "_propertiesSeparator";
            resources.ApplyResources(this._propertiesSeparator, "_propertiesSeparator");
            // 
            // _placeholdersSeparator
            // 
            this._placeholdersSeparator.Name = "_placeholdersSeparator";
            resources.ApplyResources(this._placeholdersSeparator, "_placeholdersSeparator");
            // 
            // _repositorySeparator
            // 
            this._repositorySeparator.Name = "_repositorySeparator";
            resources.ApplyResources(this._repositorySeparator, "_repositorySeparator");
            // 
            // _libraryTree
            // 
            this._libraryTree.AllowColumnReorder = false;
            resources.ApplyResources(this._libraryTree, "_libraryTree");
            this._libraryTree.AutoRestoreSelection = false;
            this._libraryTree.BackColor = System.Drawing.SystemColors.Window;
            this._libraryTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._libraryTree.DoNotShrinkColumnsAutomatically = false;
            this._libraryTree.ForceFocusOnClick = false;
            this._libraryTree.GridLines = false;
            this._libraryTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._libraryTree.HideSelection = false;
            this._libraryTree.ImmediateEdit = false;
            this._libraryTree.Indent = 20;
            this._libraryTree.KeepColumnWidthsAdjusted = true;
            this._libraryTree.Model = null;
            this._libraryTree.MultiSelect = true;
            this._libraryTree.Name = "_libraryTree";
            this._libraryTree.NoSearchStrings = false;
            this._libraryTree.OnlyWhenFocused = false;
            this._libraryTree.OpenEditOnDblClk = false;
            this._libraryTree.ReadOnly = false;
            this._libraryTree.Scrollable = true;
            this._libraryTree.ShowLines = true;
            this._libraryTree.ShowPlusMinus = true;
            this._libraryTree.ShowRootLines = true;
            this._libraryTree.ToggleOnDblClk = false;
            // 
            // _topPanel
            // 
            this._topPanel.Controls.Add(this._hintPanel);
            this._topPanel.Controls.Add(this._libraryTree);
            this._topPanel.Controls.Add(this._toolStrip);
            resources.ApplyResources(this._topPanel, "_topPanel");
            this._topPanel.Name = "_topPanel";
            // 
            // _toolStrip
            // 
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._addButton,
            this._deleteButton,
            this._propertiesSeparator,
            this._propertiesButton,
            this._detailsButton,
            this._tryToReloadButton,
            this._downloadSeparator,
            this._downloadMissingLibrariesButton,
            this._placeholdersSeparator,
            this._placeholdersButton,
            this._parametersButton,
            this._repositorySeparator,
            this._repositoryButton,
            this._InfoButton,
            this._NavigateForwardButton,
            this._NavigateBackButton,
            this._summaryButton});
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            // 
            // _addButton
            // 
            this._addButton.Image = Strings.AddLibrary;
            resources.ApplyResources(this._addButton, "_addButton");
            this._addButton.Name = "_addButton";
            this._addButton.Click += new System.EventHandler(this.OnAddButtonClick);
            // 
            // _deleteButton
            // 
            this._deleteButton.Image = Strings.Delete;
            resources.ApplyResources(this._deleteButton, "_deleteButton");
            this._deleteButton.Name = "_deleteButton";
            this._deleteButton.Click += new System.EventHandler(this.OnDeleteButtonClick);
            // 
            // _propertiesButton
            // 
            this._propertiesButton.Image = Strings.Properties;
            resources.ApplyResources(this._propertiesButton, "_propertiesButton");
            this._propertiesButton.Name = "_propertiesButton";
            this._propertiesButton.Click += new System.EventHandler(this.OnPropertiesButtonClick);
            // 
            // _detailsButton
            // 
            this._detailsButton.Image = Strings.Details;
            resources.ApplyResources(this._detailsButton, "_detailsButton");
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.Click += new System.EventHandler(this.OnDetailsButtonClick);
            // 
            // _tryToReloadButton
            // 
            resources.ApplyResources(this._tryToReloadButton, "_tryToReloadButton");
            this._tryToReloadButton.Name = "_tryToReloadButton";
            this._tryToReloadButton.Click += new System.EventHandler(this.OnTryToReloadButtonClick);
            // 
            // _downloadSeparator
            // 
            this._downloadSeparator.Name = "_downloadSeparator";
            resources.ApplyResources(this._downloadSeparator, "_downloadSeparator");
            // 
            // _downloadMissingLibrariesButton
            // 
            this._downloadMissingLibrariesButton.Image = Strings.Download;
            resources.ApplyResources(this._downloadMissingLibrariesButton, "_downloadMissingLibrariesButton");
            this._downloadMissingLibrariesButton.Name = "_downloadMissingLibrariesButton";
            this._downloadMissingLibrariesButton.Click += new System.EventHandler(this.OnDownloadMissingLibrariesButtonClick);
            // 
            // _placeholdersButton
            // 
            this._placeholdersButton.Image = Strings.Placeholders;
            resources.ApplyResources(this._placeholdersButton, "_placeholdersButton");
            this._placeholdersButton.Name = "_placeholdersButton";
            this._placeholdersButton.Click += new System.EventHandler(this.OnPlaceholdersButtonClick);
            // 
            // _parametersButton
            // 
            resources.ApplyResources(this._parametersButton, "_parametersButton");
            this._parametersButton.Name = "_parametersButton";
            this._parametersButton.Click += new System.EventHandler(this.OnParametersButtonClick);
            // 
            // _repositoryButton
            // 
            this._repositoryButton.Image = Strings.LibManEditorSmall;
            resources.ApplyResources(this._repositoryButton, "_repositoryButton");
            this._repositoryButton.Name = "_repositoryButton";
            this._repositoryButton.Click += new System.EventHandler(this.OnRepositoryButtonClick);
            // 
            // _InfoButton
            // 
            resources.ApplyResources(this._InfoButton, "_InfoButton");
            this._InfoButton.Name = "_InfoButton";
            this._InfoButton.Click += new System.EventHandler(this.OnInfoButtonClick);
            // 
            // _NavigateForwardButton
            // 
            this._NavigateForwardButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._NavigateForwardButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._NavigateForwardButton, "_NavigateForwardButton");
            this._NavigateForwardButton.Name = "_NavigateForwardButton";
            this._NavigateForwardButton.Click += new System.EventHandler(this.OnNavigateForwardButton_Click);
            // 
            // _NavigateBackButton
            // 
            this._NavigateBackButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._NavigateBackButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._NavigateBackButton, "_NavigateBackButton");
            this._NavigateBackButton.Name = "_NavigateBackButton";
            this._NavigateBackButton.Click += new System.EventHandler(this.OnNavigateBackButton_Click);
            // 
            // _summaryButton
            // 
            resources.ApplyResources(this._summaryButton, "_findButton");
            this._summaryButton.Name = "_findButton";
            this._summaryButton.Click += new System.EventHandler(this.OnSummaryButtonClick);
            // 
            // _horzSplitter
            // 
            resources.ApplyResources(this._horzSplitter, "_horzSplitter");
            this._horzSplitter.Name = "_horzSplitter";
            this._horzSplitter.TabStop = false;
            // 
            // _contentsControl
            // 
            resources.ApplyResources(this._contentsControl, "_contentsControl");
            this._contentsControl.Name = "_contentsControl";
            // 
            // _hintPanel
            // 
            resources.ApplyResources(this._hintPanel, "_hintPanel");
            this._hintPanel.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this._hintPanel.Name = "_hintPanel";
            // 
            // LibManControl
            // 
            this.Controls.Add(this._contentsControl);
            this.Controls.Add(this._horzSplitter);
            this.Controls.Add(this._topPanel);
            resources.ApplyResources(this, "$this");
            this.Name = "LibManControl";
            this._topPanel.ResumeLayout(false);
            this._topPanel.PerformLayout();
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region ICompilable Members

        /// <summary>
        /// Gets the library manager object for reading
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            // Fetches the object only on first use. If a modifiable copy is already cached, that
            // copy is returned as it is.
            if (_metaObject == null)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
                Debug.Assert(_metaObject != null);
                // Every instance stored in _metaObject gets the ItemContentChanged handler, and
                // every instance that leaves it is detached first.
                AttachEventHandlers((ILibManObject)_metaObject.Object);
            }
            return _metaObject; 
        }

        #endregion

        #region IEditor3 Members

        /// <summary>
        /// The object Guid
        /// </summary>
        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Reload from model
        /// </summary>
        public void Reload()
        {
            // A plain reload carries no certificate.
            Reload(null);
        }

        private void Reload(X509Certificate2 cert)
        {
            // Inside an undo compound action the reload is only flagged.
            // UndoMgrOnAfterEndCompoundAction runs it once the outermost action has ended.
            if (InCompoundAction)
            {
                bReloadAfterCompoundAction = true;
                return;
            }

            // BeginUpdate and EndUpdate bracket the rebuild. _bInReload makes OnItemContentChanged
            // ignore events raised while the controller reloads.
            _libraryTree.BeginUpdate();
            _bInReload = true;
            if (_metaObject?.Object is ILibManObject lmo)
            {
                DetachEventHandlers(lmo);
            }
            // Dropping the cache makes the next GetObjectToRead or GetObjectToModify, whether
            // during the controller or the extension reload, fetch a fresh instance and attach to
            // it.
            _metaObject = null;
            _viewListener.Reload(cert);
            _extensionHandler.Reload();
            // The id mapping is rebuilt only if something during the reload fetched the object
            // again and it implements ILibManObject9.
            if(_metaObject?.Object is ILibManObject9 lmo9)
            {
                _libraryIdMapping = new LibraryIdMapping(lmo9);
            }
            // The controller and the navigator are notified again of the current selection, now
            // against the rebuilt tree.
            OnLibraryTreeSelectionChanged(this, EventArgs.Empty);
            ShowHintWhichLibMan();
            _bInReload = false;
            _libraryTree.EndUpdate();

        }

        private void ShowHintWhichLibMan()
        {
            // An empty parent guid marks a library manager that no application owns; it gets the
            // pool hint.
            Guid parentObjectGuid = _metaObject.ParentObjectGuid;
            if (parentObjectGuid == Guid.Empty)
            {
                _hintPanel.HintText = Strings.HintWhichLibManPool;
                return;
            }
            IMetaObjectStub appLibManParentMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, parentObjectGuid);
            // If the parent stub cannot be found, the current hint text is kept.
            if (appLibManParentMetaObject != null)
            {
                string stName = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(appLibManParentMetaObject);
                _hintPanel.HintText = string.Format(Strings.HintWhichLibManApp, stName);
            }
        }

        /// <summary>
        /// Set the object guid and project handle of the library manager object to handle
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Detaches from the previous object before the identity changes, so that object's
            // events stop reaching this control.
            if (_metaObject != null)
            {
                DetachEventHandlers((ILibManObject)_metaObject.Object);
            }
            this.ProjectHandle = nProjectHandle;
            this.ObjectGuid = objectGuid;
            // The new object is not fetched here; it is loaded lazily on the next read or modify
            // request.
            _metaObject = null;
            _extensionHandler.CreateExtensions();
        }

        /// <summary>
        /// The project handle
        /// </summary>
        public int ProjectHandle { get; private set; }

        /// <summary>
        /// Extensions save first, whether or not the library manager itself is written.
        /// </summary>
        public void Save(Boolean bCommit)
        {
            _extensionHandler.Save(bCommit);

            // Writes only a copy held for modification, and not while the controller is in a
            // compound action. A copy held only for reading has nothing to write.
            if (_metaObject != null && _metaObject.IsToModify
                 && !_viewListener.InCompoundAction)
            {
                // After writing, the modifiable copy is discarded and the object is read again.
                // Later reads then see the stored state, and the content handler moves to the new
                // instance.
                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
                DetachEventHandlers((ILibManObject)_metaObject.Object);
                
                _metaObject = null;
                GetObjectToRead();
            }
        }

        public IMetaObject GetObjectToModify()
        {
            // Any exception while fetching the modifiable object yields null, so callers such as
            // GetLibManObject(true) must handle a null result.
            try
            {
                // Replaces a missing or read-only cache with a modifiable copy; an existing
                // modifiable copy is reused.
                if (_metaObject == null || !_metaObject.IsToModify)
                {
                    if (_metaObject != null)
                    {
                        DetachEventHandlers((ILibManObject)_metaObject.Object);
                    }
                    _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
                    Debug.Assert(_metaObject != null);
                    AttachEventHandlers((ILibManObject)_metaObject.Object);
                }
                return _metaObject; 
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region IEditor2 Members
        /// <summary>
        /// <see cref="IEditor2.ComparePositions"/>
        /// </summary>
        public int ComparePositions(Int64 nPosition1, Int64 nPosition2)
        {
            // Positions have no order in this editor, so every pair is reported as equal.
            return 0;
        }
        /// <summary>
        /// <see cref="IEditor2.GetSelection"/>
        /// </summary>
        public void GetSelection(out Int64 nPosition, out Int32 nLength)
        {
            // An active extension page answers the selection request first.
            if (_extensionHandler.GetSelection(out nPosition, out nLength))
            {
                return;
            }

            // Otherwise the first selected tree node supplies the position, which is its item id,
            // and a length of 1. With nothing selected, the values set by the extension handler
            // stay.
            SelectedTreeTableViewNodeCollection selCol = _libraryTree.SelectedNodes;
            if (selCol.Count > 0)
            {
                TreeTableViewNode vn = selCol[0];
                LibraryTreeNode n = _libraryTree.GetModelNode(vn) as LibraryTreeNode;
                Debug.Assert(n != null);
                nPosition = (Int64)n.ItemId;
                nLength = 1;
            }
            // The unique item id is converted to the static id that callers exchange, the same
            // kind of id that Select converts back.
            if(_libraryIdMapping != null)
            {
                nPosition = _libraryIdMapping.GetStaticIdByUniqueId(nPosition);
            }
        }

        //Search for a libManNode in the libmanObject, this node is representing a Library (by Id), located at any hierarchy level
        private ILibManNode FindLibManNode(Int64 nLibraryId)
        {
            // Both finders search the library manager object itself, which must implement
            // ILibManObject9, not the UI tree.
            ILibManObject9 libManObj9 = GetObjectToRead().Object as ILibManObject9;
            Debug.Assert(libManObj9 != null);

            LibraryTreeNodeFinder treeNodeFinder = new LibraryTreeNodeFinder();
            return treeNodeFinder.FindLibManNode(nLibraryId, libManObj9);
        }

        //Search for a libManNode in the libmanObject, this node is representing a Library (by displayname), located at any hierarchy level
        private ILibManNode FindLibManNode(String displayName)
        {
            ILibManObject9 libManObj9 = GetObjectToRead().Object as ILibManObject9;
            Debug.Assert(libManObj9 != null);

            LibraryTreeNodeFinder treeNodeFinder = new LibraryTreeNodeFinder();
            return treeNodeFinder.FindLibManNode(displayName, libManObj9);
        }

        private LibraryTreeNode GetChildWithId(Int64 nItemId, LibraryTreeNode parent)
        {
            // A null parent means the root sentinel of the tree model.
            ITreeTableNode parentNode = (ITreeTableNode)parent ?? _libraryTreeModel.Sentinel;

            // Only direct children are compared, and the first child with a matching ItemId wins.
            for (int i = 0; i < parentNode.ChildCount; i++)
            {
                if (parentNode.GetChild(i) is LibraryTreeNode node && node.ItemId == nItemId)
                {
                    return node;
                }
            }

            return null;
        }

        [Obsolete("warning: slow performance, do not use for search in whole libman")]
        private LibraryTreeNode FindLibraryTreeNode(LibraryTreeNode parent, String displayName)
        {
            // A null parent starts the search at the model's root.
            ITreeTableNode parentNode = (ITreeTableNode)parent ?? _libraryTreeModel.Sentinel;

            // The first pass compares the library display names of the direct children, ignoring
            // case. A managed item uses its library, a placeholder its effective resolution, and
            // any other item is skipped.
            for (int i = 0; i < parentNode.ChildCount; i++)
            {
                LibraryTreeNode node = parentNode.GetChild(i) as LibraryTreeNode;
                ILibManItem item = node?.Item;

                IManagedLibrary library = item switch
                {
                    IManagedLibManItem managedItem => managedItem.ManagedLibrary,
                    IPlaceholderLibManItem placeholderItem => placeholderItem.EffectiveResolution,
                    _ => null
                };

                if (library != null && string.Equals(library.DisplayName, displayName, StringComparison.OrdinalIgnoreCase))
                {
                    return node;
                }
            }

            // Only when no direct child matches does the search descend, subtree by subtree in
            // child order. A match deep under the first child therefore wins over a grandchild of
            // the second child.
            for (int i = 0; i < parentNode.ChildCount; i++)
            {
                LibraryTreeNode node = parentNode.GetChild(i) as LibraryTreeNode;
                LibraryTreeNode targetNode = FindLibraryTreeNode(node, displayName);
                if (targetNode != null)
                {
                    return targetNode;
                }                
            }
            return null;
        }

        private LibraryTreeNode FindLibraryTreeNode(ILibManNode libManNode)
        {
            // Collects the ids on the path from the given node up to its top-level ancestor,
            // pushing the leaf first.
            LStack<long> treePathElements = new LStack<long>();
            treePathElements.Push(libManNode.Id);
            ILibManNode parent = libManNode;
            while (parent.ParentNode != null)
            {
                parent = parent.ParentNode;
                treePathElements.Push(parent.Id);
            }

            // Walks the UI model down from the root one child per id, so it consumes the ids
            // top-level first. For example, node 7 under 3 under 1 is reached via 1, then 3, then
            // 7. A missing step returns null.
            LibraryTreeNode target = null;
            foreach (Int64 nItemId in treePathElements.ToArray())
            {
                LibraryTreeNode child = GetChildWithId(nItemId, target);
                if (child == null)
                {
                    return null;
                }
                target = child;
            }
            return target;
        }

        //Search for a LibraryTreeNode in the TreeView (in LibraryTreeModel), the model refers to a Library (by Id), located at any hierarchy level
        private LibraryTreeNode FindLibraryTreeNode(Int64 nLibraryId)
        {
            // Locates the node in the library manager object first, then maps its path onto the UI
            // tree.
            ILibManNode libManNode = FindLibManNode(nLibraryId);
            if (libManNode == null)
            {
                return null;
            }
            return FindLibraryTreeNode(libManNode);
        }

        //Search for a LibraryTreeNode in the TreeView (in LibraryTreeModel), the model refers to a Library (by displayName), located at any hierarchy level
        private LibraryTreeNode FindLibraryTreeNode(String displayName)
        {
            ILibManNode libManNode = FindLibManNode(displayName);
            if (libManNode == null)
            {
                return null;
            }
            return FindLibraryTreeNode(libManNode);
        }

        /// <summary>
        /// <see cref="IEditor.Select"/>
        /// </summary>
        public void Select(Int64 nPosition, Int32 nLength)
        {
            // Callers pass static ids, which are converted to the unique ids used in the tree
            // before anything else happens.
            long nUniquePosition = nPosition;
            if(_libraryIdMapping != null)
            {
                nUniquePosition = _libraryIdMapping.GetUniqueIdByStaticId(nUniquePosition);
            }

            // An extension page that accepts the position ends the call.
            if (_extensionHandler.Select(nLength, nUniquePosition))
            {
                return;
            }

            // _selecting blocks re-entry from selection events raised while this method changes
            // the tree selection.
            if (_selecting)
            {
                return;
            }

            // A zero length or the position -1 selects nothing.
            if (nLength == 0 || nUniquePosition == (long)-1)
                return;

            IMetaObject mo = GetObjectToRead();
            // The object must implement both ILibManObject6 and ILibManObject to be searched.
            if (!(mo.Object is ILibManObject6))
                return;

            if (!(mo.Object is ILibManObject))
                return;

            _selecting = true;
            try
            {
                LibraryTreeNode treeNode = FindLibraryTreeNode(nUniquePosition);
                if (treeNode != null)
                {
                    TreeTableViewNode viewNode = _libraryTree.GetViewNode(treeNode);
                    if (viewNode != null)
                    {
                        viewNode.EnsureVisible(0);
                        // An already selected node is left alone, so a multi-selection that
                        // contains it survives. Otherwise the selection is replaced by this node
                        // alone.
                        if (!viewNode.Selected)
                        {
                            _libraryTree.DeselectAll();
                            viewNode.Selected = true;
                            viewNode.Focus(0);
                        }
                    }
                }
            }
            finally
            {
                _selecting = false;
            }
        }
        #endregion

        #region IEditor Members

        /// <summary>
        /// <see cref="IEditor.UnmarkAll"/>
        /// </summary>
        public void UnmarkAll(Object tag)
        {
        }
        #endregion

        #region IEditorView Members

        /// <summary>
        /// <see cref="IEditorView.Editor"/>
        /// </summary>
        public IEditor Editor
        {
            get { return this; }
        }
        /// <summary>
        /// <see cref="IEditor.Mark"/>
        /// </summary>
        public void Mark(Int64 nPosition, Int32 nLength, Object tag)
        {
            // currently, no more highlights are possible
        }

        public Boolean CanExecuteStandardCommand(Guid commandGuid)
        {
            // The contents control gets the first chance at every standard command; the controller
            // handles the rest.
            if (_contentsControl.CanExecuteStandardCommand(commandGuid))
                return true;
            return _viewListener.CanExecuteStandardCommand(commandGuid);
        }

        public Control[] Panes
        {
            get
            {
                // The tree is always the first pane, followed by the panes of the contents
                // control.
                LList<Control> coll = new LList<Control> { _libraryTree };
                coll.AddRange(_contentsControl.Panes);
                return coll.ToArray();
            }
        }

        public Control Control
        {
            get { return this; }
        }

        public Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorLarge.ico"); }
        }

        public String Description
        {
            get { return APEnvironment.ObjectMgr.GetFullName(this.ProjectHandle, this.ObjectGuid); }
        }

        public String Caption
        {
            get 
            {
                // Prefers the name from the project structure. Objects without a structure node
                // fall back to the meta object stub name.
                IPSNode node = APEnvironment.ObjectMgr.GetProjectStructure(ProjectHandle).FindNode(ObjectGuid, true);
                
                if(node != null)
                {
                    return node.GetName(true);
                }

                //no node for device object (refered run-time system) use technical name (meta object)
                return APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).Name;
            }
        }

        public DockingPosition DefaultDockingPosition
        {
            // The editor floats and offers no other docking position.
            get { return DockingPosition.Float; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (_contentsControl.ExecuteStandardCommand(commandGuid))
                return;

            _viewListener.ExecuteStandardCommand(commandGuid);
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorSmall.ico"); }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Float; }
        }

        #endregion

        #region ILibManControl members

        public void SetFrameCursor(Cursor cursor)
        {
            // Sets the cursor on the main frame only when the frame is a WinForms Form.
            Form frmFrame = APEnvironment.Engine.Frame as Form;
            if(frmFrame != null)
                frmFrame.Cursor = cursor;
        }

        public DialogResult ShowDialog(Form dialog)
        {
            // Shows the dialog modally, with this control as its owner.
            return dialog.ShowDialog(this);
        }

        public void FocusLibraryTree()
        {
            _libraryTree.Focus();
            _libraryTree.Select();
        }

        /// <summary>
        /// <see cref="ILibManEditor2.GetLibManObject(bool)"/>
        /// </summary>
        public ILibManObject GetLibManObject(Boolean bToModify)
        {
            // Returns null when the modifiable fetch fails, because GetObjectToModify catches the
            // exception and returns null.
            IMetaObject meta = bToModify ? GetObjectToModify() : GetObjectToRead();
            return meta?.Object as ILibManObject;
        }

        /// <summary>
        /// <see cref="ILibManEditor4.GetLibManObject{T}"/>
        /// </summary>
        public T GetLibManObject<T>(bool bToModify) where T : class, ILibManObject
        {
            // Also null when the object does not implement T.
            return GetLibManObject(bToModify) as T;
        }


        /// <summary>
        /// <see cref="ILibManEditor4.SelectedExtensionPageIdentifier"/>
        /// </summary>
        public string SelectedExtensionPageIdentifier
        {
            get
            {
                // Non-null while an extension page is shown in place of the tree selection; the
                // selection getters then report no nodes.
                return _extensionHandler.SelectedExtensionPageIdentifier;
            }
            set
            {
                _extensionHandler.SelectedExtensionPageIdentifier = value;
            }
        }
        private LibraryTreeNode[] GetSelectedNodes()
        {
            // If an extension page is selected no library tree node can be selected
            if (SelectedExtensionPageIdentifier != null)
                return Array.Empty<LibraryTreeNode>();

            // Returns the model nodes in the tree's selection order.
            LibraryTreeNode[] ret = new LibraryTreeNode[_libraryTree.SelectedNodes.Count];
            for (Int32 i = 0; i < _libraryTree.SelectedNodes.Count; ++i)
            {
                TreeTableViewNode vn = _libraryTree.SelectedNodes[i];
                LibraryTreeNode n = _libraryTree.GetModelNode(vn) as LibraryTreeNode;
                Debug.Assert(n != null);
                ret[i] = n;
            }
            return ret;
        }

        internal IList<LibraryTreeNode> GetSelectedTopLevelNodes()
        {
            LList<LibraryTreeNode> nodes = new LList<LibraryTreeNode>();

            // If an extension page is selected no library tree node can be selected
            if (SelectedExtensionPageIdentifier == null)
            {
                foreach (TreeTableViewNode vn in _libraryTree.SelectedNodes)
                {
                    LibraryTreeNode n = _libraryTree.GetModelNode(vn) as LibraryTreeNode;
                    Debug.Assert(n != null);
                    // Top-level means a node with no parent in the model.
                    if (n.Parent == null)
                        nodes.Add(n);
                }
            }

            return nodes;
        }

        /// <summary>
        /// <see cref="ILibManEditor4.SetSelectedNodes"/>
        /// </summary>
        public void SetSelectedNodes(Int64[] itemIds)
        {
            try
            {
                // Clearing the extension page selection first lets GetSelectedNodes report the
                // tree selection again.
                SelectedExtensionPageIdentifier = null;
                _libraryTree.BeginUpdate();
                Debug.Assert(GetLibManObject(false) != null);
                _libraryTree.DeselectAll();
                // A null array only clears the selection. Ids not found in the model are skipped,
                // and the last node found ends up focused.
                if (itemIds != null)
                {
                    foreach (Int64 nItemId in itemIds)
                    {
                        ITreeTableNode treeNode = _libraryTreeModel.FindNode(nItemId);
                        TreeTableViewNode viewNode = treeNode != null ? _libraryTree.GetViewNode(treeNode) : null;
                        if (viewNode != null)
                        {
                            viewNode.Selected = true;
                            viewNode.Focus(0);
                            viewNode.EnsureVisible(0);
                        }
                    }
                }
            }
            finally
            {
                _libraryTree.EndUpdate();
            }
        }

        /// <summary>
        /// Re-entrance guard for Select.
        /// </summary>
        private Boolean _selecting;

        #endregion

        #region other methods

        /// <summary>
        /// <see cref="UserControl.OnHandleDestroyed(EventArgs)"/>
        /// </summary>
        protected override void OnHandleDestroyed(System.EventArgs e)
        {
            // Mirrors OnLoad by detaching every handler attached there, and also detaches the
            // content handler of the cached object.
            if (_metaObject?.Object is ILibManObject lmo)
            {
                DetachEventHandlers(lmo);
            }
            _viewListener.PresentationLayerDestroyed();
            APEnvironment.SecurityMgr.X509CertificateTrusted -= OnX509CertificateTrusted;

            // The undo manager is queried only while the project still exists, so the detach is
            // skipped for a project that has gone.
            if (APEnvironment.ObjectMgr.ExistsProject(ProjectHandle) && APEnvironment.ObjectMgr.GetUndoManager(ProjectHandle) is IUndoManager2 undoMgr)
            {
                undoMgr.BeforeBeginCompoundAction -= UndoMgrOnBeforeBeginCompoundAction;
                undoMgr.AfterEndCompoundAction -= UndoMgrOnAfterEndCompoundAction;
            }
            _libraryTree.SelectionChanged -= OnLibraryTreeSelectionChanged;
            _libraryTree.MouseUp -= OnLibraryTreeMouseUp;
            APEnvironment.ObjectMgr.ObjectRenamed -= OnObjectMgr_ObjectRenamed;

            base.OnHandleDestroyed(e);
        }


        private Boolean InCompoundAction
        {
            get
            {
                // True while the nesting depth counted by the two handlers below is above 0.
                return _InCompoundActionCnt > 0;
            }
        }

        private void UndoMgrOnAfterEndCompoundAction(object sender, EventArgs e)
        {
            // Decrements the depth and clamps it at 0 if an end arrives without a begin. With two
            // nested actions and a change flagged inside, the depth goes from 2 to 1 with no
            // reload, then from 1 to 0 with a single Reload.
            _InCompoundActionCnt--;
            if (_InCompoundActionCnt < 0) _InCompoundActionCnt = 0;
            if((!InCompoundAction) && bReloadAfterCompoundAction)
            {
                // Reload runs while the flag is still set, but at depth 0 it does not defer again;
                // the flag is cleared afterwards.
                Reload();
                bReloadAfterCompoundAction = false;
            }
        }

        private void UndoMgrOnBeforeBeginCompoundAction(object sender, EventArgs e)
        {
            // A new outermost action starts with no pending reload.
            if (_InCompoundActionCnt == 0) bReloadAfterCompoundAction = false;
            _InCompoundActionCnt++;
        }

        /// <summary>
        /// Nesting depth of undo compound actions; 0 means none is running.
        /// </summary>
        private Int32 _InCompoundActionCnt;
        /// <summary>
        /// Set when a reload or a content change was deferred during a compound action.
        /// </summary>
        private bool bReloadAfterCompoundAction;

        private void AttachEventHandlers(ILibManObject lmo)
        {
            Debug.Assert(lmo != null);
            // Only ItemContentChanged is observed. Attach and Detach must stay paired so that a
            // cached instance never carries two subscriptions.
            lmo.ItemContentChanged += OnItemContentChanged;
        }

        private void DetachEventHandlers(ILibManObject lmo)
        {
            Debug.Assert(lmo != null);
            lmo.ItemContentChanged -= OnItemContentChanged;
        }

        /// <summary>
        /// Nesting depth of OnItemContentChanged, so BeginUpdate and EndUpdate run only once around
        /// nested changes.
        /// </summary>
        private Int32 _reentranceCount;

        private void OnItemContentChanged(Object sender, LibManItemEventArgs e)
        {
            // Changes raised by the controller's own reload are ignored.
            if (_bInReload)
                return;

            // Inside a compound action a full reload is scheduled instead of patching single
            // items.
            if (InCompoundAction)
            {
                bReloadAfterCompoundAction = true;
                return;
            }

            if (_reentranceCount == 0)
                _libraryTree.BeginUpdate();
            _reentranceCount++;
            // Library information is refreshed first, then only the changed item is updated in the
            // tree model, and the selection-dependent state is recomputed.
            _viewListener.UpdateLibraryInfos(false);

            _libraryTreeModel.ModifyItem(e.Item.Id);
            OnLibraryTreeSelectionChanged(this, EventArgs.Empty);

            _reentranceCount--;
            if (_reentranceCount == 0)
                _libraryTree.EndUpdate();
        }

        private void OnLibraryTreeSelectionChanged(object sender, EventArgs e)
        {
            // Tells the controller about both the top-level nodes and all selected nodes, then
            // refills the navigator with any object queued by a navigation.
            _viewListener.NodeSelectionChanged(GetSelectedTopLevelNodes(), GetSelectedNodes());
            _contentsControl.RefillNavigator(_objectToSelectForRefillNavigator);
            Form frm = Form.ActiveForm;
            Control ctrlSender = sender as Control;
            // Focus goes back to the sender only while the main frame is the active form. Internal
            // callers pass this control as the sender.
            if (ctrlSender != null && frm != null && APEnvironment.FrameForm.Handle == frm.Handle)
                ctrlSender.Focus();
        }

        private void OnLibraryTree_DoubleClick(object sender, EventArgs e)
        {
            // A double-click acts only when exactly one top-level library is selected.
            IList<LibraryTreeNode> topLevelLibraries = GetSelectedTopLevelNodes();
            if (topLevelLibraries.Count  == 1)
                _viewListener.DoubleClickPerformed((topLevelLibraries)[0]);
        }

        public void LibraryTreeSelectionChanged()
        {
            // Lets other code run the selection handler again on the current selection.
            OnLibraryTreeSelectionChanged(this, EventArgs.Empty);
        }

        #endregion

        #region PopupMenu

        private void OnLibraryTreeMouseUp(Object sender, MouseEventArgs e)
        {
            // A right-click opens the frame's context menu at the click position relative to the
            // tree.
            if (e.Button == MouseButtons.Right)
            {
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _libraryTree, new System.Drawing.Point(e.X, e.Y));
            }
        }
        #endregion

        #region IPrintable members

        public IPrintPainter CreatePrintPainter(Int64 nPosition, Int32 nLength)
        {
            // Prints the object as read, not a modifiable copy.
            return new LibManPrintPainter(GetLibManObject(false));
        }
        #endregion

        #region ILibManModelListener members

        /// <summary>
        /// <see cref="ILibManModelListener.RefreshViews"/>
        /// </summary>
        public void RefreshViews()
        {
            // Refreshes the contents views without a variable to select.
            _contentsControl.RefreshViews(null);
        }

        /// <summary>
        /// Delegate for the item provider
        /// </summary>
        private ILibManItem LibManItemProvider()
        {
            // Returns the item shared by the whole selection. Each node is resolved by id, and the
            // answer is null as soon as two items have different names. Two nodes whose items
            // share a name give the first item; adding one with another name gives null. No
            // selection also gives null.
            LibraryTreeNode[] nodes = GetSelectedNodes();
            if (nodes == null || nodes.Length == 0)
                return null;
            ILibManObject lmo = GetLibManObject(false);
            ILibManItem lmiRet = null;
            foreach (LibraryTreeNode node in nodes)
            {
                ILibManItem lmiTmp = lmo.Find((Int64)node.ItemId);
                if (lmiRet == null)
                    lmiRet = lmiTmp;
                else if (lmiRet.Name != lmiTmp.Name)
                    return null;
            }

            return lmiRet;
        }

        ///<inheritdoc/>
        public void SelectObject(int projectHandle, Guid objectGuid)
        {
            // Unknown project handles are ignored.
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            if (project == null)
            {
                return;
            }

            // The project's Id is used as the library id to find its node in the tree.
            LibraryTreeNode libraryTreeNode = FindLibraryTreeNode(project.Id);
            if (libraryTreeNode == null)
            {
                return;
            }

            // When the node is shown, it becomes the only selection and the tree gets focus.
            TreeTableViewNode treeTableViewNode = _libraryTree.GetViewNode(libraryTreeNode);
            if (treeTableViewNode != null)
            {
                treeTableViewNode.EnsureVisible(0);
                _libraryTree.DeselectAll();
                treeTableViewNode.Selected = true;
                treeTableViewNode.Focus(0);
                _libraryTree.Focus();
                _libraryTree.Select();
            }

            // Focus moves on to the contents control only if that control could select the object.
            if (_contentsControl.SetSelectedObject(projectHandle, objectGuid))
            {
                _contentsControl.Focus();
                _contentsControl.Select();
            }

        }

        ///<inheritdoc/>
        public void SelectObject(int projectHandle, Guid objectGuid, string variable)
        {
            SelectObject(projectHandle, objectGuid);
            // The refresh runs after the selection so the named variable is located in the view of
            // the newly selected object.
            _contentsControl.RefreshViews(variable);
        }

        #endregion

        #region Authoring.Pool control support members

        private void OnAddButtonClick(object sender, EventArgs e)
        {
            // Each toolbar handler only forwards to the controller, which decides what the action
            // does.
            _viewListener.Add();
        }

        private void OnDeleteButtonClick(object sender, EventArgs e)
        {
            _viewListener.Delete();
        }

        private void OnPropertiesButtonClick(object sender, EventArgs e)
        {
            _viewListener.ShowPropertiesDialog();
        }

        private void OnDetailsButtonClick(object sender, EventArgs e)
        {
            _viewListener.ShowDetailsDialog();
        }

        private void OnTryToReloadButtonClick(object sender, EventArgs e)
        {
            _viewListener.TryToReloadLibrary();
        }

        private void OnPlaceholdersButtonClick(object sender, EventArgs e)
        {
            _viewListener.ShowPlaceholders();
        }

        private void OnParametersButtonClick(object sender, EventArgs e)
        {
            _viewListener.ShowParameterDialog();
        }

        private void OnRepositoryButtonClick(object sender, EventArgs e)
        {
            _viewListener.ShowRepositoryDialog();
        }

        private void OnDownloadMissingLibrariesButtonClick(object sender, EventArgs e)
        {
            _viewListener.DownloadMissingLibraries();
        }

        private void OnInfoButtonClick(object sender, EventArgs e)
        {
            _viewListener.ShowIconExplanation();
        }

        private void OnSummaryButtonClick(object sender, EventArgs e)
        {
            _viewListener.ShowSummary(this);
        }
        #endregion
        
        #region IInputsOutputsPage members
        /// <summary>
        /// Property returning the navigator control. Method of interface IInputsOutputsPage.
        /// </summary>
        public INavigatorControl NavigatorControl
        {
            get
            {
                return _contentsControl.NavigatorControl;
            }
        }
        /// <summary>
        /// Property returning the header control showing the library Id. Method of interface IInputsOutputsPage.
        /// </summary>
        public Control LibraryTreeControl
        {
            get
            {
                return _libraryTree;
            }
        }
        #endregion

        #region navigation history + arrow buttons 

        /// <summary>
        /// ILibraryFinderConsumer.NavigateTo
        /// </summary>
        public void NavigateTo(ISignature sign)
        {
            //get uiLibrary
            LibraryInfo targetLib = null;
            // Finds the library whose display name equals the signature's library path, ignoring
            // case; with no match the call ends.
            foreach (LibraryInfo library in _libraryTreeModel.LibInfoTable.AllLibraryInfos)
            {
                if (string.Compare(sign.LibraryPath, library.DisplayName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    targetLib = library;
                    break;
                }
            }

            if(targetLib  == null)
            {
                return;
            }

            SelectedTreeTableViewNodeCollection selected = _libraryTree.SelectedNodes;
            // Navigation starts from exactly one selected tree node; with none or several, nothing
            // happens.
            if (selected == null || 1 != selected.Count)            
                return;

            LibraryTreeNode parentSelectedNode = _libraryTree.GetModelNode(selected[0]) as LibraryTreeNode;
            if (parentSelectedNode != null)
            {
                // Looks for the library by display name among the selected node's descendants,
                // checking each level before descending.
                LibraryTreeNode nodeSelect = FindLibraryTreeNode(parentSelectedNode, targetLib.DisplayName);
                //if there is no library node with given name, while it has been searched for child nodes (then given node is also child)-> select this child.
                if (nodeSelect == null)
                {
                    nodeSelect = parentSelectedNode;

                }
                TreeTableViewNode nodeSelectView = _libraryTree.GetViewNode(nodeSelect);

                if (nodeSelectView != null)
                {
                    // History is recorded only for fresh navigation, not for steps replayed by the
                    // back and forward buttons.
                    if (!_bDuringBackOrForward)
                        AddToNavigationHistory(sign.ObjectGuid, targetLib.DisplayName, sign.OrgName);

                    // The object guid must be set before the selection changes, because the
                    // selection handler reads it when it refills the navigator.
                    _objectToSelectForRefillNavigator = sign.ObjectGuid;
                    selected[0].Selected = false;
                    nodeSelectView.Selected = true;
                }
            }          
        }

        /// <summary>
        /// Select the internal libraries and the appropriate object
        /// </summary>
        private void NavigateTo(NavigationHistoryItem navigationHistoryItem)
        {
            // Replays a history entry. The library is looked up by display name anywhere in the
            // tree, every current selection is cleared, the library node is selected and the
            // stored object is queued for the navigator. An entry whose library is no longer found
            // changes nothing.
            LibraryTreeNode nodeSelect = FindLibraryTreeNode(navigationHistoryItem.DisplayName);
            if (nodeSelect != null)
            {
                TreeTableViewNode nodeSelectView = _libraryTree.GetViewNode(nodeSelect);

                if (nodeSelectView != null)
                {
                    SelectedTreeTableViewNodeCollection selCol = _libraryTree.SelectedNodes;

                    if (selCol != null)
                    {
                        foreach (TreeTableViewNode node in selCol)
                        {
                            node.Selected = false;
                        }
                    }
                    _objectToSelectForRefillNavigator = navigationHistoryItem.ObjectGuid;
                    nodeSelectView.Selected = true;
                }
            }    
        }

        void EnableNavigationButtons()
        {
            // Back needs an entry before the current position and forward needs one after it. With
            // 3 entries at position 1 both buttons are enabled; at position 2 only back is
            // enabled.
            _NavigateBackButton.Enabled = 0 < _iCurrNavigationPosition;
            _NavigateForwardButton.Enabled = _iCurrNavigationPosition < (_navigationHistory.Count - 1);
        }

        /// <summary>
        /// Adds given parameter to the navigation history, given parameter appears behind _iCurrNavigationPosition.
        /// </summary>
        internal void AddToNavigationHistory(Guid gdObject, String stDisplayName, String stName)
        {
            // A pending back or forward step swallows exactly one add and clears the flag, so
            // replaying history does not record it again.
            if (_bDuringBackOrForward)
            {
                _bDuringBackOrForward = false;
                return;
            }
            NavigationHistoryItem navigationItem =
                new NavigationHistoryItem(gdObject, stDisplayName, stName);

            Boolean bAppend = true;
            Int32 nCount = _navigationHistory.Count;
            if (0 < nCount)
            {
                // An entry equal to the last one is not appended a second time.
                bAppend = !(navigationItem.Equals(_navigationHistory[nCount - 1]));
            }
            if (bAppend)
            {
                _navigationHistory.Add(navigationItem);
            }
            // New entries always go at the end, and the position jumps to the last index whatever
            // it was before.
            _iCurrNavigationPosition = _navigationHistory.Count - 1;

            EnableNavigationButtons();
        }

        private void OnNavigateForwardButton_Click(object sender, EventArgs e)
        {
            // The flag is set before navigating, so the history add that follows is suppressed.
            _bDuringBackOrForward = true;

            // The button is enabled only when a later entry exists, which keeps the index in
            // range.
            _iCurrNavigationPosition += 1;
            NavigateTo(_navigationHistory[_iCurrNavigationPosition]);

            EnableNavigationButtons();
        }

        private void OnNavigateBackButton_Click(object sender, EventArgs e)
        {
            _bDuringBackOrForward = true;

            // The button is enabled only when an earlier entry exists, which keeps the index at 0
            // or above.
            _iCurrNavigationPosition -= 1;
            NavigateTo(_navigationHistory[_iCurrNavigationPosition]);

            EnableNavigationButtons();
        }
        #endregion

        #region find tree nodes

        /// <summary>
        /// see <see cref="ILibManEditor5.ShowOccurrences"/>
        /// </summary>
        public void ShowOccurrences(IEnumerable<ILibManNode> nodes)
        {
            List<LibraryTreeNode> uiActions = new List<LibraryTreeNode>();
            // Target ids go into a set that shrinks as each one is found, so the search can stop
            // once all of them are matched.
            HashSet<long> hsLibManIds = new HashSet<long>(nodes.Select(nd => nd.Id));
            // The resolution context is null when the object is not an ILibManObject7. It is
            // passed down to resolve child nodes.
            ILibraryResolutionContext libManCtx = GetLibManObject<ILibManObject7>(false)?.CreateResolutionContext();
            // Names of libraries already descended into. A library that appears in several places
            // has its subtree searched only once.
            HashSet<string> doneNames = new HashSet<string>();
            foreach(LibraryTreeNode libraryNode in _libraryTreeModel.GetRootNodes())
            {
                // Grouping nodes are searched only when they declare that their children count for
                // the library finder.
                if (!(libraryNode is GroupingNode gnode) || gnode.ConsiderChildNodesInLibraryFinderConsumer)
                {
                    ShowOccurrences(hsLibManIds, libraryNode, libManCtx, doneNames, uiActions);
                }
            }
            SelectAndMakeVisible(uiActions);
        }

        private void SelectAndMakeVisible(IEnumerable<LibraryTreeNode> uiNodes)
        {
            try
            {
                _libraryTree.BeginUpdate();
                // Everything is collapsed first, so only the paths to the found nodes end up
                // expanded.
                _libraryTree.CollapseAll();
                TreeTableViewNode[] nodesToShow = uiNodes.Select(_libraryTree.GetViewNode).ToArray();
                foreach (TreeTableViewNode node in nodesToShow)
                {
                    ExpandParentNodes(node);
                }
                // The old selection is cleared before the found nodes are selected, and then the
                // first found node is scrolled into view.
                foreach (TreeTableViewNode selected in _libraryTree.SelectedNodes)
                {
                    selected.Selected = false;
                }
                foreach (TreeTableViewNode node in nodesToShow)
                {
                    node.Selected = true; 
                }

                if (nodesToShow.Length > 0)
                {
                    nodesToShow[0].EnsureVisible(0);
                }
            }
            finally
            {
                _libraryTree.EndUpdate();
            }
        }

        private void ShowOccurrences(HashSet<long> hsLibManIds, LibraryTreeNode node, ILibraryResolutionContext ctx, HashSet<string> doneNames, List<LibraryTreeNode> uiActions)
        {
            ILibManItem item = node.Item;
            if (item == null)
            {
                return;
            }
            // Each id is matched at most once. Once it is removed from the set, a second node with
            // the same id is not selected.
            if (hsLibManIds.Remove(item.Id))
            {
                uiActions.Add(node);
            }
            // Stops descending once every id has been found.
            if (hsLibManIds.Count == 0)
            {
                return;
            }
            // Named items already visited are not descended into again, though the node itself was
            // still checked above. Unnamed items are always descended into.
            if(!string.IsNullOrEmpty(item.Name) && !doneNames.Add(item.Name))
            {
                return;
            }
            // Recurses depth-first through the children resolved with the shared context.
            foreach (LibraryTreeNode child in node.GetChildNodes(ctx))
            {               
                ShowOccurrences(hsLibManIds, child, ctx, doneNames, uiActions);
            }   
        }

        private void ExpandParentNodes(TreeTableViewNode node)
        {
            if (node == null)
            {
                return;
            }
            // Expands from the root downwards, ancestors before the node, and then expands the
            // node itself too.
            ExpandParentNodes(node.Parent);
            node.Expand();
        }
        #endregion

        #region ILibManCtrlPresentationLayer members

        /// <summary>
        /// <see cref="ILibManCtrlPresentationLayerTestAutomationSupport.SetVisible"/>
        /// </summary>
        public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
        {
            // The repository and download positions toggle their separators along with the
            // buttons. Any position not listed trips the debug assert and changes nothing.
            switch (eEditorPosition)
            {
                case EEditorPosition.Repository:
                    _repositoryButton.Visible = bVisible;
                    _repositorySeparator.Visible = bVisible;
                    break;

                case EEditorPosition.Placeholders:
                    _placeholdersButton.Visible = bVisible;
                    break;

                case EEditorPosition.DownloadMissingLibraries:
                    _downloadMissingLibrariesButton.Visible = bVisible;
                    _downloadSeparator.Visible = bVisible;
                    break;

                case EEditorPosition.TryToReload:
                    _tryToReloadButton.Visible = bVisible;
                    break;

                case EEditorPosition.Parameters:
                    _parametersButton.Visible = bVisible;
                    break;

                default:
                    Debug.Assert(false, string.Format("Missing case <{0}> in method SetVisible", eEditorPosition));
                    break;
            }
        }

        /// <summary>
        /// <see cref="ILibManCtrlPresentationLayerTestAutomationSupport.SetEnabled"/>
        /// </summary>
        public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            // Enabled state can be set for six positions. Any other position hits the debug assert
            // and is ignored.
            switch (eEditorPosition)
            {
                case EEditorPosition.Parameters:
                    _parametersButton.Enabled = bEnable;
                    break;

                case EEditorPosition.Placeholders:
                    _placeholdersButton.Enabled = bEnable;
                    break;

                case EEditorPosition.Details:
                    _detailsButton.Enabled = bEnable;
                    break;

                case EEditorPosition.Delete:
                    _deleteButton.Enabled = bEnable;
                    break;

                case EEditorPosition.Properties:
                    _propertiesButton.Enabled = bEnable;
                    break;

                case EEditorPosition.DownloadMissingLibraries:
                    _downloadMissingLibrariesButton.Enabled = bEnable;
                    break;

                default:
                    Debug.Assert(false, string.Format("Missing case <{0}> in method SetEnabled", eEditorPosition));
                    break;
            }
        }
        #endregion ILibManCtrlPresentationLayer members

        #region ILibManCtrlApplicationLayer members

        /// <summary>
        /// <see cref="ILibManCtrlApplicationLayerTestAutomationSupport.SetTableModel"/>
        /// </summary>
        public void SetTableModel(LibraryTreeModel tableModel)
        {
            // The view and the field must get the same model, because lookups use the field while
            // selection works on the view.
            _libraryTree.Model = tableModel;
            _libraryTreeModel = tableModel;
        }


        #endregion ILibManCtrlApplicationLayer members

        #region IConfigurationEditor3 members

        /// <summary>
        /// <see cref="IConfigurationEditor3.ExecuteLibraryTreeModifyingAction"/>
        /// </summary>
        public void ExecuteLibraryTreeModifyingAction(Action action)
        {
            try
            {
                // EndUpdate runs in finally, so the tree is unfrozen even if the action throws.
                _libraryTree.BeginUpdate();
                action();
            }
            finally
            {
                _libraryTree.EndUpdate();
            }
        }

        public IWin32Window Win32Window
        {
            get
            {
                return this;
            }
        }

        #endregion

        public bool IsEnabled(EEditorPosition eEditorPosition)
        {
            // Reports the state of eight positions. Any other position hits the debug assert and
            // returns false.
            switch (eEditorPosition)
            {
                case EEditorPosition.Parameters:
                    return _parametersButton.Enabled;

                case EEditorPosition.Placeholders:
                    return _placeholdersButton.Enabled;

                case EEditorPosition.Repository:
                    return _repositoryButton.Enabled;

                case EEditorPosition.DownloadMissingLibraries:
                    return _downloadMissingLibrariesButton.Enabled;

                case EEditorPosition.Properties:
                    return _propertiesButton.Enabled;

                case EEditorPosition.Details:
                    return _detailsButton.Enabled;

                case EEditorPosition.Delete:
                    return _deleteButton.Enabled;

                case EEditorPosition.TryToReload:
                    return _tryToReloadButton.Enabled;

                default:
                    Debug.Assert(false, string.Format("Missing case <{0}> in method IsEnabled", eEditorPosition));
                    return false;
            }
        }
        #region fields
        /// <summary>
        /// True only during Reload, so that content events raised by it are ignored.
        /// </summary>
        private Boolean _bInReload = false;
        /// <summary>
        /// Controller that carries out the editor actions; assigned in the working constructor.
        /// </summary>
        private readonly ILibManViewListener _viewListener;
        private LibraryContentsControl _contentsControl;

        /// <summary>
        /// Back/forward history. _iCurrNavigationPosition indexes the current entry.
        /// </summary>
        private readonly LList<NavigationHistoryItem> _navigationHistory;
        private Int32 _iCurrNavigationPosition;

        private ToolStripButton _summaryButton;
        /// <summary>
        /// Set by the back and forward buttons and cleared by the next AddToNavigationHistory call.
        /// </summary>
        private Boolean _bDuringBackOrForward;
        /// <summary>
        /// Caption strip above the tree that names the application or the pool this library manager
        /// belongs to.
        /// </summary>
        private CaptionStyleHintPanel _hintPanel;
        #endregion
    }
}
