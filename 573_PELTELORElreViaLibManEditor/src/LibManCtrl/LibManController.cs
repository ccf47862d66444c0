/*
 * Acts as the controller behind the library manager editor view: the view reports selection
 * changes, standard edit commands, double clicks and dialog requests, and the controller answers
 * by enabling or hiding view positions and by changing the library manager object. The current
 * selection is kept in _selectedTopLevelNodes and _selectedNodes, which NodeSelectionChanged sets.
 * The Can* properties and most commands read that selection, so they need NodeSelectionChanged to
 * have run first. Edits are wrapped in undoable actions that go through ExecuteAndRecordAction,
 * which records them in the controller's own undo manager and saves the editor object. Adding and
 * pasting libraries end by resolving unbound placeholders. PresentationLayerCreated attaches the
 * event handlers and PresentationLayerDestroyed detaches them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManEditor.TestAutomation.LibManCtrl;
using PELTELOR.ElreVia.Utilities;
using APInterfaces = PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    /// <summary>
    /// Ties together the view listener, test automation support and placeholder dialog callbacks,
    /// so one instance serves as the back reference for the tree model, the undo performer and the
    /// placeholders dialog.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Further reduction of class coupling will lead to unreasonably splitting this class.")]
	public class LibManController :
        ILibManViewListener,
        TestAutomation.LibManCtrl.ILibManCtrlProcessingLogicTestAutomationSupport,
        IPlaceholderDialogConsumer
    {
        /// <summary>
        /// Created once in the constructor with this controller as its owner, then handed to the
        /// model listener and the undo performer, so all three work on the same tree model
        /// instance.
        /// </summary>
        private readonly LibraryTreeModel _libraryTreeModel;
        /// <summary>
        /// Undo history private to this editor, used by ExecuteAndRecordAction, Undo, Redo,
        /// ShowPropertiesDialog and Paste; Reload clears it. Add and PlaceholdersChanged use the
        /// project's undo manager instead.
        /// </summary>
        private readonly APInterfaces.IUndoManager2 _undoMgr;
        /// <summary>
        /// Set only while the presentation layer exists; the null check in PresentationLayerCreated
        /// keeps the Changed handler from being attached a second time, and
        /// PresentationLayerDestroyed resets it to null.
        /// </summary>
        private APInterfaces.IProjectStructure _projectStructure;
        /// <summary>
        /// Clipboard format name shared by Copy, CanPaste and Paste; data is only recognised as
        /// pasteable when it was stored under exactly this key.
        /// </summary>
        private const string LIBMAN_CLIPBOARD_FORMAT = "{2BC0D0C9-9E9A-478d-8E0C-D8BD5002E134}";

        #region Undo/Redo/Cut/Copy/Paste/Delete Implementation

        /// <summary>
        /// Identifiers of the standard edit commands, matched one by one in
        /// CanExecuteStandardCommand and ExecuteStandardCommand to route each command to its
        /// handler.
        /// </summary>
        private static readonly Guid GUID_EDITUNDO = new Guid(0x9ECCAF22, 0x3293, 0X4165, 0x94, 0x3E, 0x88, 0xC2, 0xC4, 0x0B, 0x4A, 0x58);
        private static readonly Guid GUID_EDITREDO = new Guid(0x871B29A1, 0x9E9F, 0x47f9, 0xA5, 0xCE, 0xD5, 0x6C, 0x40, 0x97, 0x67, 0x43);
        private static readonly Guid GUID_EDITCUT = new Guid(0x586FB001, 0x60CA, 0x4dd1, 0xA2, 0xF9, 0xF9, 0x31, 0x9E, 0xE1, 0x3C, 0x95);
        private static readonly Guid GUID_EDITCOPY = new Guid(0xE76B8E0B, 0x9247, 0x41e7, 0x93, 0xD5, 0x80, 0xFE, 0x36, 0xAF, 0x94, 0x49);
        private static readonly Guid GUID_EDITPASTE = new Guid(0x73A7678B, 0x2707, 0x44f6, 0x96, 0x3B, 0x8A, 0x4B, 0x3C, 0x05, 0xA3, 0x31);
        private static readonly Guid GUID_EDITDELETE = new Guid(0xC5AAECF0, 0xF55A, 0x4864, 0x87, 0x1E, 0x45, 0x84, 0xD1, 0xCC, 0xC9, 0xAF);

        #endregion Undo/Redo/Cut/Copy/Paste/Delete Implementation

        private readonly ILibManModelListener _modelListener;
        private readonly APInterfaces.IEditor _editor;
        /// <summary>
        /// Both selection fields stay null until the first NodeSelectionChanged call, and the Can*
        /// properties enumerate them without a null check. They are stored as given, so each Can*
        /// call enumerates them again.
        /// </summary>
        private IEnumerable<LibraryTreeNode> _selectedTopLevelNodes;
        private IEnumerable<LibraryTreeNode> _selectedNodes;
        /// <summary>
        /// Set by ExtensionPageChanged; while it is non-null, CanCopy returns false, and so CanCut
        /// does too.
        /// </summary>
        private ILibManEditorExtensionPage _activeExtensionPage;
        private readonly ILibManUndoRedoPerformer _undoRedoPerformer;

        /// <summary>
        /// The tree model has to exist before SetTableModel hands it to the view and before the
        /// undo performer is built around it, which is why the constructor runs these steps in this
        /// order.
        /// </summary>
        internal LibManController(ILibManModelListener modelListener, APInterfaces.IEditor editor)
        {
            this._modelListener = modelListener;
            this._editor = editor;
            this._libraryTreeModel = new LibraryTreeModel(this);
            this._modelListener.SetTableModel(this._libraryTreeModel);
            this._undoMgr = APEnvironment.CreateUndoMgr();
            this._undoRedoPerformer = new LibManUndoRedoPerformer(this, editor, this._libraryTreeModel);
        }

        /// <summary>
        /// Library infos are refreshed without an immediate tree refresh before the Repository
        /// position is shown. The handlers for global library install and uninstall are attached on
        /// every call, while the project structure handler is attached only once, guarded by the
        /// null check.
        /// </summary>
        public void PresentationLayerCreated()
        {
            this.UpdateLibraryInfos(false);
            this._modelListener.SetVisible(EEditorPosition.Repository, true);
            APEnvironment.ManagedLibraryMgr.Installed += OnLibraryInstalled;
            APEnvironment.ManagedLibraryMgr.Uninstalled += OnLibraryUninstalled;
            if (this._projectStructure == null)
            {
                this._projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(_editor.ProjectHandle);
                this._projectStructure.Changed += OnProjectStructureChanged;
            }
        }

        /// <summary>
        /// Refreshes library infos immediately when a device, an application or another library
        /// manager object is added or removed, as long as this editor's own object is not part of
        /// the same change. Because &amp;&amp; binds tighter than ||, the GUID comparison applies
        /// only to the library manager clause. Example: a change set with one device node and this
        /// editor's own object gives changedNonLibmanObject true and changedOurObject true, so
        /// nothing is refreshed here.
        /// </summary>
        private void OnProjectStructureChanged(object sender, APInterfaces.PSChangedEventArgs e)
        {
            // Add or remove device / plc logic / library / etc. 
            bool changedNonLibmanObject = e.Changes.Any(change =>
                typeof(DeviceObject.IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType) ||
                typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(change.AffectedNode.ObjectType) ||
                (typeof(LibManObject.ILibManObject).IsAssignableFrom(change.AffectedNode.ObjectType)) && 
                  (change.AffectedNode.ObjectGuid != _editor.ObjectGuid));

            // Add or remove LibraryManager:
            bool changedOurObject = e.Changes.Any(change =>
                change.AffectedNode.ObjectGuid.Equals(_editor.ObjectGuid));
            
            if (changedNonLibmanObject && !changedOurObject)
            {
                this.UpdateLibraryInfos(true);
            }
        }

        /// <summary>
        /// Any global uninstall reloads the whole editor, whichever library was affected.
        /// </summary>
        private void OnLibraryUninstalled(object sender, LibManObject.GlobalManagedLibraryEventArgs e)
        {
            _editor.Reload();
        }

        /// <summary>
        /// Any global install reloads the whole editor so that references which were missing before
        /// can show up as resolved.
        /// </summary>
        private void OnLibraryInstalled(object sender, LibManObject.GlobalManagedLibraryEventArgs e)
        {
            _editor.Reload();
        }

        #region Execute IUndoableAction

        /// <summary>
        /// Runs the action for the first time through its Redo and records it in the private undo
        /// manager, all inside the view's tree-modifying wrapper and one compound action. The
        /// long[] returned by Redo becomes the new selection and the return value, so an action
        /// whose Redo returns anything else yields null. The finally block ends the compound action
        /// and saves the editor even when Redo throws, and the exception then reaches the caller.
        /// </summary>
        public long[] ExecuteAndRecordAction(APInterfaces.IUndoableAction action)
        {
            long[] itemIdsToSelect = Array.Empty<long>();
            _modelListener.ExecuteLibraryTreeModifyingAction(() =>
            {
                try
                {
                    this._undoMgr.BeginCompoundAction(string.Empty);
                    Debug.Assert(action != null);
                    itemIdsToSelect = action.Redo() as long[];
                    this._undoMgr.AddAction(action);

                    _modelListener.SetSelectedNodes(itemIdsToSelect);
                }
                finally
                {
                    this._undoMgr.EndCompoundAction();
                    _editor.Save(true);
                }
            });
            return itemIdsToSelect;
        }

        #endregion Execute IUndoableAction

        #region Execute ipc methods

        /// <summary>
        /// Recomputes library infos, reloads the tree with the given certificate and then drops the
        /// whole undo history. The Parameters position is shown only when the library manager lies
        /// under a device.
        /// </summary>
        public void Reload(X509Certificate2 cert)
        {
            UpdateLibraryInfos(false);
            _libraryTreeModel.Reload(cert);
            this._undoMgr.Clear();
            _modelListener.SetVisible(EEditorPosition.Parameters, IsLibManUnderDevice());
        }

        #endregion Execute ipc methods

        #region Command Update

        /// <summary>
        /// A command GUID that matches none of the six edit commands reports false.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == GUID_EDITUNDO) return _undoMgr.CanUndo;
            if (commandGuid == GUID_EDITREDO) return _undoMgr.CanRedo;
            if (commandGuid == GUID_EDITCUT) return CanCut;
            if (commandGuid == GUID_EDITCOPY) return CanCopy;
            if (commandGuid == GUID_EDITPASTE) return CanPaste;
            if (commandGuid == GUID_EDITDELETE) return this.CanDelete;
            return false;
        }

        #endregion Command Update

        #region Command Execution

        /// <summary>
        /// Each matched command runs its handler and returns; an unknown GUID does nothing.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == GUID_EDITUNDO)
            {
                this.Undo();
                return;
            }
            if (commandGuid == GUID_EDITREDO)
            {
                this.Redo();
                return;
            }
            if (commandGuid == GUID_EDITCUT)
            {
                this.Cut();
                return;
            }
            if (commandGuid == GUID_EDITCOPY)
            {
                this.Copy();
                return;
            }
            if (commandGuid == GUID_EDITPASTE)
            {
                this.Paste();
                return;
            }
            if (commandGuid == GUID_EDITDELETE)
            {
                this.Delete();
            }
        }

        #endregion Command Execution

        /// <summary>
        /// The ids come from the action's first Redo; replaceByPlaceholdersIfPossible is passed on
        /// to the action unchanged.
        /// </summary>
        public long[] AddManagedLibraries(string[] libraries, string[] namespaces, bool replaceByPlaceholdersIfPossible)
        {
            var act = new AddManagedLibrariesAction(_undoRedoPerformer, libraries, namespaces, replaceByPlaceholdersIfPossible);
            return ExecuteAndRecordAction(act);
        }

        /// <summary>
        /// The three arrays go to the action unchanged; callers build them with matching lengths.
        /// </summary>
        public long[] AddPlaceholderLibraries(string[] placeholderNames, string[] defaultResolutions, string[] namespaces)
        {
            var act = new AddPlaceholderLibrariesAction(_undoRedoPerformer, placeholderNames, defaultResolutions, namespaces);
            return ExecuteAndRecordAction(act);
        }
        #region Properties

        /// <summary>
        /// True only when at least one top-level node is selected and every one of them supports
        /// properties; an empty selection gives false.
        /// </summary>
        private bool CanProperties => _selectedTopLevelNodes.Any() && !_selectedTopLevelNodes.Any(ltn => !ltn.SupportsProperties);

        /// <summary>
        /// Fills the dialog from the read-only object and a snapshot array of the selection, so a
        /// selection change while the dialog is open does not alter the loop. The object is fetched
        /// for modification only after OK with changes; if that yields null, nothing is applied.
        /// All item changes share one outer compound action, and each inner ExecuteAndRecordAction
        /// opens and saves its own nested one. The outer finally always returns focus to the
        /// library tree.
        /// </summary>
        public void ShowPropertiesDialog()
        {
            try
            {
                var lmo = GetLibManObject(false);
                Debug.Assert(lmo != null);
                var blacklisted = Common.GetBlacklistedLibrariesForLibManObject(lmo);

                var selectedNodesCopy = _selectedTopLevelNodes.ToArray();
                Debug.Assert(selectedNodesCopy != null);
                var dialog = new PropertiesDialog();
                dialog.Initialize(lmo, selectedNodesCopy, blacklisted);
                var result = _modelListener.ShowDialog(dialog);
                if (result != DialogResult.OK || !dialog.HasChanges)
                    return;

                lmo = GetLibManObject(true);
                if (lmo == null)
                    return;

                try
                {
                    this._undoMgr.BeginCompoundAction(string.Empty);
                    for (int i = 0; i < selectedNodesCopy.Length; i++)
                    {
                        var libItem = selectedNodesCopy[i].Item;
                        Debug.Assert(libItem != null);
                        ChangeLibraryProperties(dialog, libItem);
                    }
                }
                finally
                {
                    this._undoMgr.EndCompoundAction();
                    _editor.Save(true);
                }
            }
            finally
            {
                _modelListener.FocusLibraryTree();
            }
        }

        /// <summary>
        /// Each kind of change is recorded as its own action. A namespace, version or default
        /// library is applied only when the dialog value is non-empty and differs from the item.
        /// For the tri-state checkboxes, Indeterminate (a mixed multi-selection) keeps the item's
        /// current attribute, and Checked or Unchecked overwrite it. The extended attributes action
        /// is recorded on every call, even when no checkbox changed.
        /// </summary>
        private void ChangeLibraryProperties(PropertiesDialog dialog, LibManObject.ILibManItem lmi)
        {
            if (!string.IsNullOrEmpty(dialog.Namespace) && lmi.Namespace != dialog.Namespace)
            {
                var act = new ChangeNamespaceAction(_undoRedoPerformer, lmi.Id, dialog.Namespace);
                ExecuteAndRecordAction(act);
            }

            var attrs = ExtendedLibManItemAttributes.CreateFromItem(lmi);
            if (dialog.HideWhenReferencedAsDependency != CheckState.Indeterminate)
                attrs.HideWhenReferencedAsDependency = (dialog.HideWhenReferencedAsDependency == CheckState.Checked);
            if (dialog.PublishSymbolsInContainer != CheckState.Indeterminate)
                attrs.PublishSymbolsInContainer = (dialog.PublishSymbolsInContainer == CheckState.Checked);
            if (dialog.QualifiedAccessOnly != CheckState.Indeterminate)
                attrs.QualifiedOnly = (dialog.QualifiedAccessOnly == CheckState.Checked);
            if (dialog.Optional != CheckState.Indeterminate)
                attrs.Optional = (dialog.Optional == CheckState.Checked);
            var act2 = new ChangeExtendedAttributesAction(_undoRedoPerformer, lmi.Id, attrs);
            ExecuteAndRecordAction(act2);

            if (lmi is LibManObject.IManagedLibManItem)
            {
                // The display name is split into library, version and location and then rebuilt
                // with the new version. Example: library "L", location "R" and dialog version
                // "2.0" give "L, 2.0 (R)", which replaces the item.
                Common.ParseDisplayName(lmi.Name, out string library, out LibManObject.ILibraryVersion version, out string location);
                if (!string.IsNullOrEmpty(dialog.Version) && version.ToString() != dialog.Version)
                {
                    string item = $"{library}, {dialog.Version} ({location})";
                    var replaceAct = new ReplaceManagedLibraryAction(_undoRedoPerformer, lmi.Id, item);
                    ExecuteAndRecordAction(replaceAct);
                }
            }
            else if (lmi is LibManObject.IPlaceholderLibManItem plmi)
            {
                if (!string.IsNullOrEmpty(dialog.DefaultLibrary) && plmi.DefaultResolution != dialog.DefaultLibrary)
                {
                    var resolveAct = new ChangeDefaultResolutionAction(_undoRedoPerformer, lmi.Id, dialog.DefaultLibrary);
                    ExecuteAndRecordAction(resolveAct);
                }
            }
        }
        #endregion Properties

        #region Export

        /// <summary>
        /// Requires exactly one selected top-level node that supports export; zero or several
        /// selected nodes disable export.
        /// </summary>
        private bool CanExport => 1 == _selectedTopLevelNodes.Count() && !_selectedTopLevelNodes.Any(ltn => !ltn.SupportsExport);

        /// <summary>
        /// Takes its item from the first entry of _selectedNodes, not from the top-level selection.
        /// A managed item exports its own library and a placeholder exports its effective
        /// resolution; any other item, a null item or an unresolved placeholder leaves this method
        /// without exporting anything.
        /// </summary>
        public void Export()
        {
            // Atm. libs can be exported from the first/primary selection node.
            LibManObject.ILibManItem lmi = _selectedNodes.FirstOrDefault()?.Item;
            LibManObject.IManagedLibrary readyToExportLibrary = lmi switch
            {
                LibManObject.IManagedLibManItem mlmi => mlmi.ManagedLibrary,
                LibManObject.IPlaceholderLibManItem plmi => plmi.EffectiveResolution,
                _ => null,
            };
            if (readyToExportLibrary == null)
            {
                return;
            }

            LibraryUIServices.Singleton.ExportLibrary(_modelListener.Win32Window, readyToExportLibrary);
        }
        #endregion Export

        #region Try to reload

        /// <summary>
        /// True only for a single selected node that carries an item. An item without a file
        /// reference qualifies unless it is a placeholder flagged ResolutionNotRequired. An
        /// ApplicationException from FileReference gives false. Otherwise a precompile context is
        /// looked up by display name, and the reload option is offered only when no context is
        /// found.
        /// </summary>
        private bool CanTryToReloadLibrary
        {
            get
            {
                //Only one Node can be selected
                LibraryTreeNode[] nodes = _selectedNodes.ToArray();
                Debug.Assert(nodes != null);
                if (nodes.Length != 1)
                {
                    return false;
                }

                //And it should be a (possibly broken) library
                if (nodes[0].Item == null)
                {
                    return false;
                }

                //If it's not a not-installed library, check if the library is readable
                try
                {
                    if (nodes[0].Item.FileReference == null)
                    {
                        //For not-installed libraries, the TryToReload item is also visible
                        //even if the .library file can't be found
                        var plmi3 = nodes[0].Item as LibManObject.IPlaceholderLibManItem3;
                        return plmi3 == null || !plmi3.ResolutionNotRequired;
                    }
                }
                catch (ApplicationException)
                {
                    //The ManagedLibrary can't be found in the ILibManItem object
                    return false;
                }

                //If it's a managed library, and a managed library context is available,
                //it can already be reloaded
                IPreCompileContext libContext;
                if (nodes[0].Item is LibManObject.IManagedLibManItem mli &&
                    mli.ManagedLibrary != null)
                {
                    libContext = Common.GetLibraryContext(mli.ManagedLibrary.DisplayName);
                }
                //Same if it's a placeholder resolved by a managed library
                else if (nodes[0].Item is LibManObject.IPlaceholderLibManItem plmi &&
                    plmi.EffectiveResolution != null)
                {
                    libContext = Common.GetLibraryContext(plmi.EffectiveResolution.DisplayName);
                }
                //If it's a placeholder or missing managed library, guess the display name and
                //check if the context can be found
                else
                {
                    // Falls back to the raw item name as the lookup key when neither a managed
                    // library nor an effective resolution is available.
                    libContext = Common.GetLibraryContext(nodes[0].Item.Name);
                }

                return libContext == null;
            }
        }

        /// <summary>
        /// Returns null unless exactly one node is selected, that node has an item, and the
        /// referenced library implements IManagedLibrary6; the repository out value is discarded.
        /// </summary>
        private LibManObject.IManagedLibrary6 GetLibraryOfSelectedNode()
        {
            //Only one Node can be selected
            LibraryTreeNode[] nodes = _selectedNodes.ToArray();
            Debug.Assert(nodes != null);
            LibManObject.IManagedLibrary6 libOfSelectedNode = null;
            if (1 == nodes.Length && nodes[0].Item != null)
            {
                libOfSelectedNode = Common.GetReferencedLibrary(
                            nodes[0].Item, out LibManObject.IManagedLibraryRepository _) as LibManObject.IManagedLibrary6;
            }
            return libOfSelectedNode;
        }

        /// <summary>
        /// Hands out the certificate only when the library supports verification, is verified and
        /// actually carries a certificate; in every other case it returns null.
        /// </summary>
        private X509Certificate2 GetCertificateOfSelectedLibrary()
        {
            var lib = GetLibraryOfSelectedNode();
            X509Certificate2 cert = null;
            if (lib != null && lib.SupportsVerification && lib.IsVerified() && lib.Certificate != null)
            {
                cert = lib.Certificate;
            }
            return cert;
        }
        /// <summary>
        /// Checks the same four conditions as GetCertificateOfSelectedLibrary, so it is true
        /// exactly when that method returns a certificate.
        /// </summary>
        public bool HasLibraryCertificate
        {
            get
            {
                LibManObject.IManagedLibrary6 library = GetLibraryOfSelectedNode();
                return library != null && library.SupportsVerification && library.IsVerified() && library.Certificate != null;
            }
        }

        /// <summary>
        /// The certificate may be null here when the selection has no verified library, and it is
        /// passed to the security manager as it is.
        /// </summary>
        public bool HasLibraryUntrustedSelfSignedCertificate
        {
            get
            {
                var cert = this.GetCertificateOfSelectedLibrary();
                return APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(cert);
            }
        }

        /// <summary>
        /// The editor reloads only when the certificate was an untrusted self-signed one and the
        /// security manager reports that trusting it succeeded.
        /// </summary>
        public void TrustSelfSignedCertificate()
        {
            var cert = this.GetCertificateOfSelectedLibrary();
            if (APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(cert))
            {
                if (APEnvironment.SecurityMgr.TrustCertificate(cert))
                {
                    this._editor.Reload(); // also reloads the currently selected library
                }
            }
        }

        /// <summary>
        /// Acts only when exactly one node is selected. Items without a file reference are loaded
        /// directly, and otherwise the file reference is updated. Library infos, the tree item and
        /// the selection-dependent view state are then refreshed in that order. Any exception from
        /// these steps is shown as an error message and not rethrown, and the refresh steps are
        /// skipped.
        /// </summary>
        public void TryToReloadLibrary()
        {
            //Only one Node can be selected
            LibraryTreeNode[] nodes = _selectedNodes.ToArray();
            Debug.Assert(nodes != null);
            if (nodes.Length == 1)
            {
                try
                {
                    if (nodes[0].Item.FileReference == null)
                    {
                        //This is the case for the not installed or placeholder items,
                        //because GetLibFile() returns the Location directly
                        nodes[0].Item.Load();
                    }
                    else
                    {
                        nodes[0].Item.FileReference.Update();
                    }
                    UpdateLibraryInfos(false);
                    _libraryTreeModel.ModifyItem(nodes[0].ItemId);
                    _modelListener.LibraryTreeSelectionChanged();
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, string.Empty);
                }
            }
        }
        #endregion Try to reload

        #region Delete

        /// <summary>
        /// Like CanProperties: needs a non-empty top-level selection in which every node supports
        /// delete.
        /// </summary>
        private bool CanDelete => _selectedTopLevelNodes.Any() && !_selectedTopLevelNodes.Any(ltn => !ltn.SupportsDelete);

        /// <summary>
        /// Stops when the object cannot be obtained for modification. Otherwise all selected
        /// top-level items are removed by id in one recorded action, so a single undo restores them
        /// together.
        /// </summary>
        public void Delete()
        {
            if (GetLibManObject(true) == null)
                return;

            Debug.Assert(this._selectedTopLevelNodes != null);
            var itemIds = this._selectedTopLevelNodes.Select(ltn => ltn.ItemId).ToArray();
            var act = new RemoveLibrariesAction(_undoRedoPerformer, itemIds);
            ExecuteAndRecordAction(act);
        }

        #endregion Delete

        #region Placeholders

        /// <summary>
        /// Enabled only when the library manager object can be read and exposes a placeholder
        /// redirection.
        /// </summary>
        private bool CanPlaceholders
        {
            get
            {
                LibManObject.ILibManObject5 lib = GetLibManObject(false);
                return lib != null && lib.PlaceholderRedirection != null;
            }
        }

        /// <summary>
        /// The model listener is cast to IWin32Window to serve as the dialog owner, and this
        /// controller is passed as the consumer, so edits in the dialog arrive in
        /// PlaceholdersChanged.
        /// </summary>
        public void ShowPlaceholders()
        {
            APEnvironment.LibraryUIServices.DisplayPlaceholdersDialog((IWin32Window)this._modelListener, this);
            _modelListener.FocusLibraryTree();
        }

        /// <summary>
        /// Enabled only for exactly one top-level group with exactly one selected node that
        /// supports details, has an item and a readable file reference. A library display name must
        /// then come from a managed library or an effective resolution, and the library manager
        /// must find both the library and its repository under that name. Each failed check,
        /// including an ApplicationException from FileReference, returns false.
        /// </summary>
        private bool CanDetails
        {
            get
            {
                //Only one group of nodes can be selected
                if (this._selectedTopLevelNodes.Count() != 1)
                {
                    return false;
                }

                //Only one sub-node can be selected
                LibraryTreeNode[] nodes = _selectedNodes.ToArray();
                Debug.Assert(nodes != null);
                if (nodes.Length != 1)
                {
                    return false;
                }

                //The node must support the details
                if (!nodes[0].SupportsDetails)
                {
                    return false;
                }

                //The nodes should be a library that is not broken
                if (nodes[0].Item == null)
                {
                    return false;
                }

                //The ManagedLibrary must be found within the ILibManItem
                try
                {
                    if (nodes[0].Item.FileReference == null)
                    {
                        return false;
                    }
                }
                catch (ApplicationException)
                {
                    return false;
                }

                //Find the display name of the library, in which the item is found
                string libDisplayName = null;
                if (nodes[0].Item is LibManObject.IManagedLibManItem mlmi &&
                    mlmi.ManagedLibrary != null)
                {
                    libDisplayName = mlmi.ManagedLibrary.DisplayName;
                }
                else if (nodes[0].Item is LibManObject.IPlaceholderLibManItem plmi &&
                    plmi.EffectiveResolution != null)
                {
                    libDisplayName = plmi.EffectiveResolution.DisplayName;
                }
                if (string.IsNullOrEmpty(libDisplayName))
                {
                    return false;
                }

                var reference = APEnvironment.ManagedLibraryMgr.FindLibrary(libDisplayName, out LibManObject.IManagedLibraryRepository repository);
                if (reference == null || repository == null)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion Placeholders

        /// <summary>
        /// Uses the editor's object for modification or for reading, depending on bToModify, and
        /// returns null when the editor provides no meta object. A present object that is not an
        /// ILibManObject9 makes the cast throw InvalidCastException.
        /// </summary>
        public LibManObject.ILibManObject9 GetLibManObject(bool bToModify)
        {
            APInterfaces.IMetaObject metaObj;
            if (bToModify)
                metaObj = _editor.GetObjectToModify();
            else
                metaObj = _editor.GetObjectToRead();
            if (metaObj == null)
                return null;

            return (LibManObject.ILibManObject9)metaObj.Object;
        }

        /// <summary>
        /// Detaches the three handlers attached in PresentationLayerCreated and clears
        /// _projectStructure, so a later PresentationLayerCreated subscribes again.
        /// </summary>
        public void PresentationLayerDestroyed()
        {
            APEnvironment.ManagedLibraryMgr.Installed -= OnLibraryInstalled;
            APEnvironment.ManagedLibraryMgr.Uninstalled -= OnLibraryUninstalled;
            if (this._projectStructure != null)
            {
                this._projectStructure.Changed -= OnProjectStructureChanged;
                this._projectStructure = null;
            }
        }

        #region Undo/Redo
        /// <summary>
        /// Undo runs only when the object can be obtained for modification. The undo result, cast
        /// to long[], selects the affected nodes, and a result of any other type passes null as the
        /// selection.
        /// </summary>
        private void Undo()
        {
            var lmo = GetLibManObject(true);
            if (lmo == null)
                return;

            _modelListener.ExecuteLibraryTreeModifyingAction(() =>
            {
                long[] itemIdsToSelect = this._undoMgr.Undo() as long[];
                _modelListener.SetSelectedNodes(itemIdsToSelect);
            });
        }
        /// <summary>
        /// Mirrors Undo: the modifiable object is required, and the redo result sets the selection.
        /// </summary>
        private void Redo()
        {
            var lmo = GetLibManObject(true);
            if (lmo == null)
                return;

            _modelListener.ExecuteLibraryTreeModifyingAction(() =>
            {
                long[] itemIdsToSelect = this._undoMgr.Redo() as long[];
                _modelListener.SetSelectedNodes(itemIdsToSelect);
            });
        }

        #endregion Undo/Redo

        #region Cut-Copy-Paste

        /// <summary>
        /// Cut is possible only when both copy and delete are.
        /// </summary>
        private bool CanCut => CanCopy && CanDelete;

        /// <summary>
        /// Needs no active extension page, a non-empty selection and support for copying on every
        /// top-level node.
        /// </summary>
        private bool CanCopy => (null == this._activeExtensionPage) && _selectedNodes.Any() && 
                !_selectedTopLevelNodes.Any(ltn => !ltn.SupportsCopy);

        /// <summary>
        /// Reads the clipboard on each call and is true only when data in this editor's format is
        /// present.
        /// </summary>
        private bool CanPaste
        {
            get
            {
                var c = Clipboard.GetDataObject();
                return c != null && c.GetDataPresent(LIBMAN_CLIPBOARD_FORMAT);
            }
        }

        /// <summary>
        /// Runs as two separate steps: only the Delete part is recorded for undo, and the copied
        /// data stays on the clipboard.
        /// </summary>
        private void Cut()
        {
            this.Copy();
            this.Delete();
        }

        /// <summary>
        /// Serialises the items of all top-level nodes into one byte array and places it on the
        /// clipboard under the private format.
        /// </summary>
        private void Copy()
        {
            Debug.Assert(_selectedTopLevelNodes != null);
            var lmis = this._selectedTopLevelNodes.Select(ltn => ltn.Item).ToArray();
            var bytes = Common.LibManItemsToByteArray(lmis);

            Clipboard.SetDataObject(new DataObject(LIBMAN_CLIPBOARD_FORMAT, bytes));
        }

        /// <summary>
        /// Groups all additions into one compound action. Managed items are re-added by name with a
        /// single null namespace and without placeholder replacement, and placeholder items are
        /// re-added by name and default resolution. Ids of -1 are dropped. Any exception ends the
        /// loop and is discarded, the finally still saves, and placeholders are resolved for the
        /// ids gathered so far.
        /// </summary>
        private void Paste()
        {
            List<long> itemIdsOfPastedLibs = new List<long>();
            try
            {
                this._undoMgr.BeginCompoundAction(string.Empty);
                var dao = Clipboard.GetDataObject();
                byte[] data = dao?.GetData(LIBMAN_CLIPBOARD_FORMAT) as byte[];
                LibManObject.ILibManItem[] lmis = data != null ? Common.ByteArrayToLibManItems(data) : null;
                if (lmis != null)
                {
                    foreach (var lmi in lmis)
                    {
                        long[] lastItemIds = null;
                        if (lmi is LibManObject.IManagedLibManItem mlmi)
                        {
                            lastItemIds = AddManagedLibraries(new string[] { mlmi.Name }, new string[1], false);
                        }
                        else if (lmi is LibManObject.IPlaceholderLibManItem plmi)
                        {
                            lastItemIds = AddPlaceholderLibraries(
                                new string[] { plmi.PlaceholderName }, new string[] { plmi.DefaultResolution }, new string[1]);
                        }
                        if (lastItemIds != null)
                            itemIdsOfPastedLibs.AddRange(lastItemIds.Where(i => i != -1));
                    }
                }
            }
            catch
            {
            }
            finally
            {
                this._undoMgr.EndCompoundAction();
                _editor.Save(true);
            }

            ResolveUnboundPlaceholdersFor(itemIdsOfPastedLibs.ToArray());
        }
        #endregion Cut-Copy-Paste

        #region Details

        /// <summary>
        /// Opens the details dialog only for exactly one selected node whose referenced library and
        /// repository are both found. Errors are shown as messages, and focus goes back to the
        /// library tree in every case.
        /// </summary>
        public void ShowDetailsDialog()
        {
            LibManObject.IManagedLibrary library = null;
            LibManObject.IManagedLibraryRepository repository = null;
            LibraryTreeNode[] nodes = _selectedNodes.ToArray();
            Debug.Assert(nodes != null);
            if (nodes.Length == 1)
            {
                try
                {
                    library = Common.GetReferencedLibrary(nodes[0].Item, out repository);
                    if (library != null && repository != null)
                    {
                        TestAutomation.ModalDialogManager.Instance.CreateManagedManagedLibraryDetailsDialog(dialog =>
                        {
                            dialog.Initialize(library, repository, Guid.Empty);
                            this._modelListener.ShowDialog(dialog);
                        });
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, string.Empty);
                }
            }
            _modelListener.FocusLibraryTree();
        }
        #endregion Details

        #region Add
        /// <summary>
        /// Uses the project's undo manager, not the private one, and shows a wait cursor while the
        /// add dialog runs. The dialog's batch arguments are parsed into add infos, and
        /// AddNewLibraries receives null arguments, so it takes the new-format path. A denied
        /// permission is ignored. The finally reloads the editor before the compound action ends
        /// and then restores the cursor.
        /// </summary>
        public void Add()
        {
            var undoMgr = APEnvironment.ObjectMgr.GetUndoManager(_editor.ProjectHandle);
            try
            {
                undoMgr.BeginCompoundAction(string.Empty);

                _modelListener.SetFrameCursor(Cursors.WaitCursor);
                var batchArgList = AddManagedLibrary.AddManagedLibraryDialog2
                    .CreateAndShowDialog(APEnvironment.FrameForm, this._editor.ProjectHandle, this._editor.ObjectGuid);

                var addInfos = AddManagedLibrary.AbstractAddInfo
                    .ParseBatchArgumentsList(null, batchArgList);

                if (addInfos != null)
                {
                    AddNewLibraries(null, addInfos);
                }
            }
            catch (UserManagement.PermissionNotGrantedException) { }
            finally
            {
                _editor.Reload();
                undoMgr.EndCompoundAction();
                _modelListener.SetFrameCursor(Cursors.Default);
            }
        }

        #endregion Add

        #region Parameter Dialog
        /// <summary>
        /// The Parameters position stays disabled while the parameter dialog is open and is enabled
        /// again in the finally, even when opening the dialog throws.
        /// </summary>
        public void ShowParameterDialog()
        {
            try
            {
                //If not disabled, the editor library, the lib list, and the task deployment table
                //may be opened/edited when the parameter dialog is displayed (#47204)
                _modelListener.SetEnabled(EEditorPosition.Parameters, false);

                LibraryParameters.OpenParameterDialogCommand.OpenParameterDialog(GetLibManObject(false), this);
            }
            finally
            {
                _modelListener.SetEnabled(EEditorPosition.Parameters, true);
            }
        }
        #endregion Parameter Dialog

        /// <summary>
        /// Focus goes back to the library tree inside the callback, after the dialog has been
        /// shown.
        /// </summary>
        public void ShowRepositoryDialog()
        {
            TestAutomation.ModalDialogManager.Instance.CreateManagedLibraryRepositoryDialog(dialog =>
            {
                this._modelListener.ShowDialog(dialog);
                _modelListener.FocusLibraryTree();
            });
        }

        #region Download missing libraries

        /// <summary>
        /// The library manager is null when it does not support downloads and is passed on as it
        /// is. Dependent devices are never downloaded from here, and the editor is reloaded after
        /// the dialog so that references to libraries that have now been downloaded stop being
        /// shown as missing.
        /// </summary>
        public void DownloadMissingLibraries()
        {
            var libMan = GetLibManObject(false) as ILibManObjectSupportsLibraryDownload;
            var openDownloadDialogCommand = APEnvironment.Engine.CommandManager.GetCommand(
                LibraryDownload.OpenDownloadMissingLibrariesDialogCommand.Guid) as LibraryDownload.OpenDownloadMissingLibrariesDialogCommand;
            if (openDownloadDialogCommand != null)
            {
                //#54270 do not download dependent device if there are missing libs
                bool downloadDependentDevices = false;
                openDownloadDialogCommand.OpenDownloadMissingLibrariesDialog(libMan, downloadDependentDevices);
                //Reload so that the missing references are removed if the libraries were downloaded
                _editor.Reload();
            }
        }

        #endregion

        /// <summary>
        /// The fixed GUID is the key under which the dialog's size and position are kept: state is
        /// restored before the dialog is shown and stored after it closes.
        /// </summary>
        public void ShowIconExplanation()
        {
            var ld = new LibraryStateInfo.LibraryStateInfoDialog();
            ld.Fill();
            Guid guid = new Guid("{A22EAE2E-60AE-4B12-8463-397789ACDE8E}");
            Controls.Common.DialogHelper.RestoreStateWithPosition(ld, guid);
            this._modelListener.ShowDialog(ld);
            Controls.Common.DialogHelper.StoreState(ld, guid);
        }

        #region LibraryFinderDialog

        /// <summary>
        /// Passes a null hierarchy when the object cannot be read, and persists dialog state under
        /// its own key the same way ShowIconExplanation does.
        /// </summary>
        public void ShowSummary(LibraryFinder.ILibraryFinderConsumer consumer)
        {
            var ld = new LibraryFinder.LibraryFinderDialog(this.GetLibManObject(false)?.GetLibraryHierarchyCompact(), consumer);
            Guid guid = new Guid("{11B420D0-0D70-4E9C-917B-FB9314A85D3D}");
            Controls.Common.DialogHelper.RestoreStateWithPosition(ld, guid);
            this._modelListener.ShowDialog(ld);
            Controls.Common.DialogHelper.StoreState(ld, guid);
        }

        #endregion LibraryFinderDialog

        /// <summary>
        /// Does nothing when the editor's object no longer exists in the project. Otherwise the
        /// tree's library infos are updated, and the download option is both enabled and shown only
        /// when downloads are supported and at least one unavailable library is reported.
        /// </summary>
        public void UpdateLibraryInfos(bool refreshTreeImmediately)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(this._editor.ProjectHandle, this._editor.ObjectGuid))
            {
                this._libraryTreeModel.UpdateLibraryInfos(refreshTreeImmediately);

                bool enabled = GetLibManObject(false) is ILibManObjectSupportsLibraryDownload libMan &&
                    libMan.LibraryDownloadSupported && libMan.CollectUnavailableLibraries().Any();
                _modelListener.SetEnabled(EEditorPosition.DownloadMissingLibraries, enabled);
                _modelListener.SetVisible(EEditorPosition.DownloadMissingLibraries, enabled);
            }
        }

        #region ILibManCtrlDataServices

        /// <summary>
        /// A library manager counts as under a device when an owning device GUID other than
        /// Guid.Empty is found for it.
        /// </summary>
        public bool IsLibManUnderDevice(LibManObject.ILibManObject lmo)
        {
            Guid objectGuid = lmo.MetaObject.ObjectGuid;
            return Common.GetOwningDeviceObjectGuid(_editor.ProjectHandle, objectGuid) != Guid.Empty;
        }

        public bool IsLibManUnderDevice()
        {
            return Common.GetOwningDeviceObjectGuid(_editor.ProjectHandle, _editor.ObjectGuid) != Guid.Empty;
        }
        #endregion

        /// <summary>
        /// Must run before any Can* property or selection-based command is used, since it stores
        /// the selection they read. Repository and Placeholders are always made visible, and the
        /// remaining positions follow their Can* results. Export is not updated here; IsEnabled
        /// computes it on request.
        /// </summary>
        public void NodeSelectionChanged(IEnumerable<LibraryTreeNode> selectedTopLevelNodes, IEnumerable<LibraryTreeNode> selectedNodes)
        {
            this._selectedTopLevelNodes = selectedTopLevelNodes;
            this._selectedNodes = selectedNodes;
            this._modelListener.SetEnabled(EEditorPosition.Properties, this.CanProperties);
            this._modelListener.SetEnabled(EEditorPosition.Delete, this.CanDelete);
            this._modelListener.SetVisible(EEditorPosition.TryToReload, this.CanTryToReloadLibrary);
            this._modelListener.SetVisible(EEditorPosition.Repository, true);
            this._modelListener.SetVisible(EEditorPosition.Placeholders, true);
            this._modelListener.SetEnabled(EEditorPosition.Placeholders, this.CanPlaceholders);
            this._modelListener.SetEnabled(EEditorPosition.Details, this.CanDetails);
        }

        #region ILibManCtrlProcessingLogicTestAutomationSupport

        public APInterfaces.IEditor GetEditor()
        {
            return _editor;
        }

        /// <summary>
        /// Only four positions are answered; any other position triggers a debug assertion and
        /// reports false.
        /// </summary>
        public bool IsEnabled(LibManCtrl.EEditorPosition eEditorPosition)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.Properties: return CanProperties;
                case EEditorPosition.Placeholders : return CanPlaceholders;
                case EEditorPosition.Export: return CanExport;
                case EEditorPosition.TryToReload: return CanTryToReloadLibrary;
                default:
                {
                    //Should not happen 
                    Debug.Assert(false, $"Missing case <{eEditorPosition}> in method IsEnabled");
                    return false;
                }
            }
        }

        public ILibManUndoRedoPerformer UndoRedoPerformer => _undoRedoPerformer;

        /// <summary>
        /// True while the private undo manager has an open compound action.
        /// </summary>
        public bool InCompoundAction => this._undoMgr.InCompoundAction;

        #endregion

        /// <summary>
        /// Null means no extension page is active, which allows copying again.
        /// </summary>
        public void ExtensionPageChanged(ILibManEditorExtensionPage extPage)
        {
            _activeExtensionPage = extPage;
        }

        /// <summary>
        /// Saves first and then picks the placeholder items whose names are among the changed ones.
        /// The selection query is lazy and is enumerated only inside the project-level compound
        /// action, where each matching placeholder is resolved recursively. The wait cursor is
        /// reset in the finally.
        /// </summary>
        public void PlaceholdersChanged(IEnumerable<string> changedPlaceholders)
        {
            _modelListener.SetFrameCursor(Cursors.WaitCursor);
            _editor.Save(true);
            var placeholdersToResolve = GetLibManObject(false).GetAllLibraries(false).OfType<LibManObject.IPlaceholderLibManItem>().
                Where(plmi => changedPlaceholders.Contains(plmi.PlaceholderName));
            var undoMgr = APEnvironment.ObjectMgr.GetUndoManager(_editor.ProjectHandle);
            try
            {

                undoMgr.BeginCompoundAction(string.Empty);
                foreach (var plmi in placeholdersToResolve)
                {
                    APEnvironment.UnboundPlaceholderService.ResolveUnboundPlaceholdersRecursively(
                        _editor.ProjectHandle, _editor.ObjectGuid, plmi, null);
                }
            }
            finally
            {
                _editor.Reload();// load before ending the compound action so that the "redo info" is recorded to the undo action
                undoMgr.EndCompoundAction();
                _modelListener.SetFrameCursor(Cursors.Default);
            }
        }

        /// <summary>
        /// Only grouping nodes react to a double click; any other node type is ignored.
        /// </summary>
        public void DoubleClickPerformed(LibraryTreeNode selectedTopLevelNode)
        {
            if (selectedTopLevelNode is GroupingNode)
            {
                (selectedTopLevelNode as GroupingNode).DoubleClickAction();
            }
        }

        /// <summary>
        /// A null addInfo selects the old string-argument format, otherwise arguments is not used.
        /// In both cases the resulting ids go to placeholder resolution.
        /// </summary>
        public void AddNewLibraries(string[] arguments, IEnumerable<AddManagedLibrary.AbstractAddInfo> addInfo)
        {
            IEnumerable<long> itemIds;
            if (addInfo == null)
            {
                itemIds = ExecuteBatchOldParameterFormat(arguments);
            }
            else
            {
                itemIds = ExecuteBatchNewParameterFormat(addInfo);
            }
            ResolveUnboundPlaceholdersFor(itemIds.ToArray());
        }

        /// <summary>
        /// Tries to resolve the placeholders in the library itself and all required placeholders
        /// In the library itself, the redirection entries are also taken into account
        /// </summary>
        /// <param name="itemIds">Library itself and possibly the required placeholders</param>
        internal void ResolveUnboundPlaceholdersFor(long[] itemIds)
        {
            APEnvironment.UnboundPlaceholderService.ResolveUnboundPlaceholdersRecursively(
                _editor.ProjectHandle, _editor.ObjectGuid, itemIds, null);
        }

        /// <summary>
        /// Adds all managed libraries in one action and then all placeholders in a second one.
        /// Placeholder ids are matched to their inputs by position, so a redirection is stored only
        /// where the returned id is not -1. A repeated placeholder name keeps the last redirection.
        /// Unlike the old-format path, ids of -1 stay in the returned list.
        /// </summary>
        private long[] ExecuteBatchNewParameterFormat(IEnumerable<AddManagedLibrary.AbstractAddInfo> addInfos)
        {
            List<long> itemIds = new List<long>();
            var managedLibAddInfo = addInfos.OfType<AddManagedLibrary.AddLibraryInfo>().ToArray();
            if (managedLibAddInfo.Length > 0)
            {
                itemIds.AddRange(AddManagedLibraries(
                    managedLibAddInfo.Select(x => x.Library).ToArray(),
                    managedLibAddInfo.Select(x => x.Namespace).ToArray(),
                    false));
            }

            var placeholderAddInfo = addInfos.OfType<AddManagedLibrary.AddPlaceholderInfo>().ToArray();
            if (placeholderAddInfo.Length > 0)
            {
                var lastItemIds = AddPlaceholderLibraries(
                    placeholderAddInfo.Select(x => x.Placeholder).ToArray(),
                    placeholderAddInfo.Select(x => x.DefaultResolution).ToArray(),
                    placeholderAddInfo.Select(x => x.Namespace).ToArray());

                Dictionary<string, string> redirections = new Dictionary<string, string>();
                for (int i = 0; i < lastItemIds.Length; i++)
                {
                    if (lastItemIds[i] != -1 && placeholderAddInfo[i].Redirection != null)
                    {
                        redirections[placeholderAddInfo[i].Placeholder] = placeholderAddInfo[i].Redirection;
                    }
                }
                AddRedirections(redirections);

                itemIds.AddRange(lastItemIds);
            }
            return itemIds.ToArray();
        }

        /// <summary>
        /// An empty map returns early without saving. Otherwise each redirection is written to the
        /// modifiable object, and the editor is saved in the finally even when writing fails.
        /// </summary>
        private void AddRedirections(IReadOnlyDictionary<string, string> redirections)
        {
            if (redirections.Count == 0)
                return;

            try
            {
                var libMan = GetLibManObject(true);
                if (libMan != null)
                {
                    foreach (var kvp in redirections)
                    {
                        libMan.PlaceholderRedirection.SetRedirectedPlaceholderResolution(kvp.Key, kvp.Value);
                    }
                }
            }
            finally
            {
                _editor.Save(true);
            }
        }

        /// <summary>
        /// Arguments that start with "#" are parsed as placeholder specs into a name and a default
        /// resolution, and all others count as managed library names. Example: {"A", "#P", "B"}
        /// gives libs {"A", "B"} and one placeholder spec parsed from "#P". All managed libraries
        /// are added in one action with placeholder replacement allowed and null namespaces, and
        /// each placeholder is added in its own action with -1 ids filtered out.
        /// </summary>
        private IEnumerable<long> ExecuteBatchOldParameterFormat(string[] arguments)
        {
            LList<string> libs = new LList<string>();
            LList<string[]> placeholderSpecs = new LList<string[]>();
            foreach (string argument in arguments)
            {
                if (argument.StartsWith("#", StringComparison.Ordinal))
                {
                    string placeholder;
                    string defaultResolution;
                    Common.ParsePlaceholderSpec(argument, out placeholder, out defaultResolution);
                    placeholderSpecs.Add(new string[2] { placeholder, defaultResolution });
                }
                else
                {
                    libs.Add(argument);
                }
            }
            List<long> itemIds = new List<long>();
            var lastItemIds = AddManagedLibraries(libs.ToArray(), new string[libs.Count], true);
            if (lastItemIds != null)
                itemIds.AddRange(lastItemIds);
            foreach (string[] placeholderSpec in placeholderSpecs)
            {
                lastItemIds = AddPlaceholderLibraries(
                    new string[] { placeholderSpec[0] },
                    new string[] { placeholderSpec[1] },
                    new string[1]);
                if (lastItemIds != null)
                    itemIds.AddRange(lastItemIds.Where(i => i != -1));
            }
            return itemIds;
        }

        /// <summary>
        /// Compares the display name exactly against root nodes only. The first match becomes the
        /// selection and the view is told the selection changed. A null name throws
        /// ArgumentNullException, and no match throws LibManAutotestException.
        /// </summary>
        public void SelectLibrary(string stDisplayName)
        {
            if (stDisplayName == null)
                throw new ArgumentNullException(nameof(stDisplayName));
            IEnumerable<LibraryTreeNode> nodes = this._libraryTreeModel.GetRootNodes();
            foreach (LibraryTreeNode node in nodes)
            {
                if (stDisplayName == node.GetLibraryInfoSafe().DisplayName)
                {
                    _modelListener.SetSelectedNodes(new long[] { node.ItemId });
                    _modelListener.LibraryTreeSelectionChanged();
                    return;
                }
            }
            throw new LibManAutotestException("Library with display name '" + stDisplayName + "' not found");
        }

        /// <summary>
        /// Runs ShowDetailsDialog through the engine's primary-thread invoke, with no arguments.
        /// </summary>
        public void ShowDetails()
        {
            APEnvironment.Engine.InvokeInPrimaryThread(new Action(ShowDetailsDialog), new object[0], true);
        }
    }
}
