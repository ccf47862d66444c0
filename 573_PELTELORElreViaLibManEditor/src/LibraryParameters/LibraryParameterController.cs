/*
 * Builds and drives the library parameter dialog for one non-pool library manager object.
 * Initialize collects the libraries that have parameter lists and groups them under an application
 * root and an optional pool root in a LibraryParameterTreeTableModel, which it hands to the view
 * listener. After every model change, TableModelChanged receives the pending-changes flag and
 * enables or disables OK; CanCloseDialog reads the same flag. ApplyChanges first makes sure the
 * storage profile is recent enough, then runs the edits as a recorded action. Initialize has to
 * run before any other member, because it sets every field those members use.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
    using PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export;
    using PELTELOR.ElreVia.LibManEditor.LibraryParameters.Import;
    using PELTELOR.ElreVia.Core.LanguageModel;

    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
        Justification = "Further reduction of class coupling will lead to unreasonably splitting this class")]
    internal class LibraryParameterController: ILibraryParameterViewListener
    {
        /// <summary>
        /// A storage profile pinned by an exact version constraint below this version triggers the
        /// upgrade prompt in UpdateStorageVersionIfNecessary.
        /// </summary>
        private static readonly Version REQUIRED_VERSION = new Version("3.5.19.0");
        /// <summary>
        /// Key used to look up the version constraint in the project profile.
        /// </summary>
        internal static readonly Guid PLUGIN_LIBMAN_OBJECT = new Guid("{66f42804-6b4f-4457-9bc3-dce709c2fb72}");

        /// <summary>
        /// View-side receiver of the table model, the node selection, the documentation, dialogs
        /// and button enabled states.
        /// </summary>
        readonly ILibraryParameterModelListener _modelListener;

        ILibManViewListener _libManViewListener;
        ILibManObject11 _libManObject;
        ILibManObject9 _libManObjectPool;
        LibraryParameterTreeTableModel _parameterTreeTableModel;
        /// <summary>
        /// False while the owning application is logged in online. It disables both Reset
        /// overloads, the Import and Reset buttons and the value column.
        /// </summary>
        bool _bEditable;

        /// <summary>
        /// Mirrors the model's latest answer; it decides whether OK is enabled and whether closing
        /// the dialog asks first.
        /// </summary>
        bool _bHaveChangesToApply;
        /// <summary>
        /// Project handle and object GUID are cached so that NodeSelected can find the application
        /// without going through the object.
        /// </summary>
        int _iProjectHandle;
        Guid _gdLibManObject;

        internal LibraryParameterController(ILibraryParameterModelListener modelListener)
        {
            _modelListener = modelListener;
        }

        public bool LibraryParametersExist { get; private set; }

        private static Guid GetApplicationOfLibMan(ILibManObject libManObject)
        {
            int iProjectHandle = libManObject.MetaObject.ProjectHandle;
            Guid gdLibManObject = libManObject.MetaObject.ObjectGuid;

            return GetApplicationOfLibMan(iProjectHandle, gdLibManObject);
        }

        /// <summary>
        /// Falls back to the primary project's active application when no owning application object
        /// is found.
        /// </summary>
        private static Guid GetApplicationOfLibMan(int iProjectHandle, Guid gdLibManObject)
        {
            var objApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, gdLibManObject,
                typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject));
            if (objApplication == null)
                return APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

            return objApplication.ObjectGuid;
        }

        /// <summary>
        /// The pool LibMan is the one whose parent GUID is empty; the result is null when the
        /// project contains none.
        /// </summary>
        private ILibManObject9 GetPoolLibMan()
        {
            return (ILibManObject9)APEnvironment.ObjectMgrUtilities.GetAllObjects(
                 _libManObject.MetaObject.ProjectHandle, typeof(ILibManObject)).
                 OfType<ILibManObject9>().FirstOrDefault(obj => obj.MetaObject.ParentObjectGuid == Guid.Empty);
        }

        /// <summary>
        /// Returns false when the project no longer exists, and true only when an online
        /// application exists and is logged in.
        /// </summary>
        private bool IsOnline(int iProjectHandel, Guid gdApp)
        {
            if (APEnvironment.ObjectMgr.ExistsProject(iProjectHandel))
            {
                Core.Online.IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(gdApp);
                return app is not null && app.IsLoggedIn;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns false when the profile cannot be read or the user cancels the prompt. Only exact
        /// version constraints are checked; any other constraint type passes without an upgrade.
        /// </summary>
        private bool UpdateStorageVersionIfNecessary()
        {
            Profile profile;
            string stErrorText;
            if (!APEnvironment.ObjectMgr.GetProfile(_iProjectHandle, out profile, out stErrorText))
                return false;

            var exactVersionConstraint = profile.GetVersionConstraint(PLUGIN_LIBMAN_OBJECT) as ExactVersionConstraint;
            if (exactVersionConstraint is not null && exactVersionConstraint.Version < REQUIRED_VERSION)
            {
                var res = APEnvironment.MessageService.Prompt(Strings.UpdateStorageVersionForSavingLibraryParameters,
                    PromptChoice.OKCancel, PromptResult.OK, "UpdateStorageVersionForSavingLibraryParameters");
                if (res == PromptResult.Cancel)
                    return false;

                APEnvironment.ObjectMgr.ForceUpgradeStorageProfile(_iProjectHandle);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the whole dialog state from the current library manager contents.
        /// </summary>
        public void Initialize(Core.IProgressCallback progressCallback, ILibManViewListener listener, ILibManObject9 libManObject)
        {
            _libManViewListener = listener;
            // The explicit cast throws if the object does not also implement ILibManObject11.
            _libManObject = (ILibManObject11)libManObject;
            // Must come after _libManObject is assigned, because the pool lookup uses its project
            // handle.
            _libManObjectPool = GetPoolLibMan();
            _iProjectHandle = _libManObject.MetaObject.ProjectHandle;
            _gdLibManObject = _libManObject.MetaObject.ObjectGuid;

            LibraryParameterCollectorService service = new LibraryParameterCollectorService(progressCallback, _libManObject, _libManObjectPool);
            IEnumerable<LibraryWithParameterList> libraryWithParameterLists = service.CollectLibrariesWithParameterLists();

            Guid gdApp = GetApplicationOfLibMan(libManObject);
            Debug.Assert(Guid.Empty != libManObject.MetaObject.ParentObjectGuid,
                "The ParameterDialog cannot be used for pool LibManObjects");

            // The value column and the reset actions are editable only while the application is
            // offline.
            _bEditable = !IsOnline(libManObject.MetaObject.ProjectHandle, gdApp);
            _parameterTreeTableModel = new LibraryParameterTreeTableModel(this, _bEditable);

            var objApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, gdApp);
            string applicationFullName = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(objApplication);

            // The application root is always added. The pool root is added only if at least one
            // collected library comes from the pool LibMan.
            var applicationLibNode = new RootTreeTableNode(Icons.ApplicationSmall, applicationFullName, _parameterTreeTableModel);
            var poolLibNode = new RootTreeTableNode(Icons.PoolSmall, "[Pool]", _parameterTreeTableModel);

            bool bAddPoolNodeToModel = false;
            _parameterTreeTableModel.AddNode(applicationLibNode);
            foreach (LibraryWithParameterList library in libraryWithParameterLists)
            {
                var libNode = new LibraryTreeTableNode(library, _parameterTreeTableModel);
                // The parameter-list children are built before the library node is attached to a
                // root.
                libNode.AddChildNodes(_parameterTreeTableModel, gdApp, library, _libManObject);

                if (library.IsFromPoolLibMan)
                {
                    poolLibNode.AddChild(libNode, poolLibNode);
                    bAddPoolNodeToModel = true;
                }
                else
                    applicationLibNode.AddChild(libNode, applicationLibNode);
            }
            if (bAddPoolNodeToModel)
                _parameterTreeTableModel.AddNode(poolLibNode);

            // True as soon as the collector returned any library at all.
            LibraryParametersExist = libraryWithParameterLists.Any();
            bool bParameterListsCollapsed = OptionsHelper.ParameterListsCollapsed;
            _modelListener.SetTableModel(_parameterTreeTableModel, bParameterListsCollapsed);
            // When the lists start expanded, the first parameter list is preselected; the finder
            // returns null if no list exists.
            if (bParameterListsCollapsed == false)
                _modelListener.SelectNode(_parameterTreeTableModel.FindFirstParameterList());

            _modelListener.SetEnabled(EEditorPosition.Import, _bEditable);
            _modelListener.SetEnabled(EEditorPosition.Reset, _bEditable);

            // A freshly built tree has nothing to apply, so OK starts disabled until
            // TableModelChanged reports edits.
            _bHaveChangesToApply = false;
            _modelListener.SetEnabled(EEditorPosition.Ok, _bHaveChangesToApply);
        }

        /// <summary>
        /// A parameter list under a library shows that list's documentation. A parameter node
        /// defers to its parent list. Any other node clears the documentation panel. For example,
        /// selecting a parameter shows its list's documentation, whereas a list whose parent is not
        /// a library clears the panel.
        /// </summary>
        public void NodeSelected(AbstractTreeTableNode node)
        {
            ParameterListTreeTableNode parameterListNode = node as ParameterListTreeTableNode;
            if (parameterListNode is not null)
            {
                LibraryTreeTableNode libNode = parameterListNode.Parent as LibraryTreeTableNode;
                if (libNode is not null)
                {
                    var rpi = Common.GetSignatureOrPropertyInfo(libNode.LibraryWithParameterList.LibManItem, parameterListNode.ParameterListSignature.ObjectGuid, Guid.Empty);
                    Guid gdApp = GetApplicationOfLibMan(_iProjectHandle, _gdLibManObject);
                    bool bIsLibraryVerified = libNode.LibraryWithParameterList.ManagedLibrary.IsVerified();
                    _modelListener.ShowDocumentation(rpi, bIsLibraryVerified, gdApp);
                    return;
                }
            }

            ParameterTreeTableNode parameterNode = node as ParameterTreeTableNode;
            if (parameterNode is not null)
            {
                NodeSelected(parameterNode.Parent as AbstractTreeTableNode);
                return;
            }

            _modelListener.ShowDocumentation(null, false, Guid.Empty);
        }

        /// <summary>
        /// Both Reset overloads do nothing in read-only mode; otherwise they recurse through the
        /// node's subtree.
        /// </summary>
        public void Reset(AbstractTreeTableNode node)
        {
            if (_bEditable == false)
                return;

            node.Reset();
        }

        public void Reset()
        {
            if (_bEditable == false)
                return;

            foreach (AbstractTreeTableNode rootChild in _parameterTreeTableModel.GetRootNodes())
                rootChild.Reset();
        }

        /// <summary>
        /// Export stays available even when the dialog is read-only.
        /// </summary>
        public void Export()
        {
            LibraryParameterExporter exporter = new LibraryParameterExporter(_modelListener, _parameterTreeTableModel);
            exporter.Export();
        }

        /// <summary>
        /// A clean import gives an information message. An Exception result shows nothing further
        /// here. Every other issue opens a summary dialog with the collected issues and the
        /// severest severity.
        /// </summary>
        public void Import(IEnumerable<string> filenames)
        {
            LibraryParameterImporter importer = new LibraryParameterImporter(_modelListener, _parameterTreeTableModel);
            EImportIssue eIssue = importer.Import(filenames);
            switch (eIssue)
            {
                case EImportIssue.None:
                    APEnvironment.MessageService.Information(Strings.ImportCompletedSuccessfully, "ImportCompletedSuccessfully");
                    break;

                case EImportIssue.Exception:
                    break;

                default:
                    ImportSummaryDialog importSummaryDialog = new ImportSummaryDialog(importer.ImportIssues, importer.GetSeverestSeverity());
                    _modelListener.DisplayImportSummaryDialog(importSummaryDialog);
                    break;
            }
        }

        /// <summary>
        /// Returns false only when the storage-version step fails or is cancelled.
        /// </summary>
        public bool ApplyChanges()
        {
            if (UpdateStorageVersionIfNecessary() == false)
                return false;

            IEnumerable<LibraryWithParameterList> editedLibraries = _parameterTreeTableModel.GetEditedParameterLists();
            // Snapshot of the values currently stored, per library, as a key-to-value dictionary;
            // ToDictionary throws on duplicate keys. The snapshot goes into the action together
            // with the edited lists.
            var curClosedLibrariesWithValues = _libManObject.GetAllLibrariesWithParameterValues().ToDictionary(lib => lib,
                lib => _libManObject.GetParameterValues(lib).ToDictionary(x => x.Key, x => x.Value));

            ChangeLibraryParameterAction action = new ChangeLibraryParameterAction(
                _libManViewListener.UndoRedoPerformer, editedLibraries, curClosedLibrariesWithValues);
            _libManViewListener.ExecuteAndRecordAction(action);
            return true;
        }

        /// <summary>
        /// Without pending changes the dialog closes at once; otherwise a Yes/No prompt, defaulting
        /// to No, decides.
        /// </summary>
        public bool CanCloseDialog()
        {
            if (_bHaveChangesToApply == false)
                return true;

            var result = APEnvironment.MessageService.Prompt(Strings.CloseParameterDialogPrompt,
                PromptChoice.YesNo, PromptResult.No, "CloseParameterDialogPrompt");
            return (result == PromptResult.Yes);
        }

        /// <summary>
        /// Called by the model after each change event with a fresh full-tree result.
        /// </summary>
        internal void TableModelChanged(bool bHaveChangesToApply)
        {
            _bHaveChangesToApply = bHaveChangesToApply;
            _modelListener.SetEnabled(EEditorPosition.Ok, _bHaveChangesToApply);
        }
    }
}
