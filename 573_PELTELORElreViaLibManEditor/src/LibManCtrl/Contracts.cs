/*
 * Declares the calls that pass between the library manager control, its controller and its
 * undo/redo performer. The control takes model-side calls through ILibManModelListener, and the
 * controller takes the view's requests through ILibManViewListener. The performer edits library
 * items, naming each item by a long id. The controller and the performer reach each other through
 * UndoRedoPerformer and ViewListener.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using APInterfaces = PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    // The interfaces by which the part's views, controllers and models call each other; declared by no part, written
    // from their implementers with the members their callers use.

    /// <summary>Implemented by LibManControl.</summary>
    public interface ILibManModelListener
    {
        /// <summary>
        /// Takes the tree change as a delegate, so the control, not the caller, is the one that
        /// invokes it.
        /// </summary>
        void ExecuteLibraryTreeModifyingAction(Action action);
        void FocusLibraryTree();
        void LibraryTreeSelectionChanged();
        void RefreshViews();
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
        void SetFrameCursor(Cursor cursor);
        /// <summary>
        /// Selection is given as item ids, the same long keys that the undo/redo performer's
        /// methods take.
        /// </summary>
        void SetSelectedNodes(Int64[] itemIds);
        void SetTableModel(LibraryTreeModel tableModel);
        void SetVisible(EEditorPosition eEditorPosition, bool bVisible);
        /// <summary>
        /// Returns the dialog's result to the caller; Win32Window gives the control's window for
        /// other calls that need an owner.
        /// </summary>
        DialogResult ShowDialog(Form dialog);
        IWin32Window Win32Window { get; }
    }

    /// <summary>Implemented by LibManController.</summary>
    public interface ILibManViewListener
    {
        void Add();
        void AddNewLibraries(string[] arguments, IEnumerable<AddManagedLibrary.AbstractAddInfo> addInfo);
        bool CanExecuteStandardCommand(Guid commandGuid);
        void Delete();
        void DoubleClickPerformed(LibraryTreeNode selectedTopLevelNode);
        void DownloadMissingLibraries();
        /// <summary>
        /// Takes an undoable action from the shared object interfaces and gives back an array of
        /// longs.
        /// </summary>
        long[] ExecuteAndRecordAction(APInterfaces.IUndoableAction action);
        void ExecuteStandardCommand(Guid commandGuid);
        void Export();
        void ExtensionPageChanged(ILibManEditorExtensionPage extPage);
        APInterfaces.IEditor GetEditor();
        LibManObject.ILibManObject9 GetLibManObject(bool bToModify);
        bool HasLibraryCertificate { get; }
        bool HasLibraryUntrustedSelfSignedCertificate { get; }
        bool InCompoundAction { get; }
        bool IsEnabled(EEditorPosition eEditorPosition);
        /// <summary>
        /// This overload asks about the library manager object passed in; the one below takes no
        /// argument.
        /// </summary>
        bool IsLibManUnderDevice(LibManObject.ILibManObject lmo);
        bool IsLibManUnderDevice();
        void NodeSelectionChanged(IEnumerable<LibraryTreeNode> selectedTopLevelNodes, IEnumerable<LibraryTreeNode> selectedNodes);
        void PresentationLayerCreated();
        void PresentationLayerDestroyed();
        void Reload(X509Certificate2 cert);
        void ShowDetails();
        void ShowDetailsDialog();
        void ShowIconExplanation();
        void ShowParameterDialog();
        void ShowPlaceholders();
        void ShowPropertiesDialog();
        void ShowRepositoryDialog();
        void ShowSummary(LibraryFinder.ILibraryFinderConsumer consumer);
        void TrustSelfSignedCertificate();
        void TryToReloadLibrary();
        ILibManUndoRedoPerformer UndoRedoPerformer { get; }
        void UpdateLibraryInfos(bool refreshTreeImmediately);
    }

    /// <summary>Implemented by LibManUndoRedoPerformer.</summary>
    public interface ILibManUndoRedoPerformer
    {
        /// <summary>
        /// Every Do method names its item by nItemId; the two add methods also return a long.
        /// </summary>
        long DoAddManagedLibrary(long nItemId, string stName, string stNamespace, ExtendedLibManItemAttributes attributes, IDictionary<string, IExpression> parameterValues, bool replaceByPlaceholderIfPossible);
        long DoAddPlaceholderLibrary(long nItemId, string stPlaceholderName, string stDefaultResolution, Guid resolverGuid, string stNamespace, ExtendedLibManItemAttributes attributes);
        string DoChangeDefaultResolution(long nItemId, string stDefaultResolution);
        /// <summary>
        /// The attributes the item had before the change come back through oldAttributes.
        /// </summary>
        void DoChangeExtendedAttributes(long nItemId, ExtendedLibManItemAttributes attributes, out ExtendedLibManItemAttributes oldAttributes);
        string DoChangeNamespace(long nItemId, string stNamespace);
        /// <summary>
        /// Returns an ILibManItem for the deleted id.
        /// </summary>
        ILibManItem DoDelete(long nItemId);
        /// <summary>
        /// Leads back to the view listener, the reverse of ILibManViewListener.UndoRedoPerformer.
        /// </summary>
        ILibManViewListener ViewListener { get; }
    }
}
