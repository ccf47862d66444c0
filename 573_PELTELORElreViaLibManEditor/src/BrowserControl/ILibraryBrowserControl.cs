using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
    /// <summary>
    /// Represents the user interface of the view of the library browser. Provides
    /// methods to maintain MVC in fact in presentation layer.
    /// </summary>
    /// <remarks>A listener must not call any method of the <see cref="ILibraryBrowserControl"/>
    /// except from <see cref="ILibraryBrowserModelListener"/>, because the listener could catch its
    /// own events by this approches. To avoid this, before the listener shows a new model
    /// through <see cref="ShowTableModel(LibraryBrowserModel)"/>, all events (including
    /// <see cref="ILibraryBrowserModelListener"/>):
    /// from the control are disabled. TIn addition, all methods of the control must
    /// test correct modification of the presentation layer.</remarks>
    internal interface ILibraryBrowserControl
    {
        /// <summary>
        /// Display names of the current selection.
        /// </summary>
        string[] SelectedDisplayNames { get; }

        /// <summary>
        /// Takes separate callbacks for filtering libraries and for blacklisting display names.
        /// </summary>
        void Initialize(bool bInsertMode, bool bEnableSimpleMode, System.Guid persistencyKey, LibraryBrowserFilterCallback filterCallback, LibraryBrowserBlacklistCallback blacklistCallback);
        void GetDisplayedLibraries(out IManagedLibrary[] libraries, out IManagedLibraryRepository[] repositories);
        /// <summary>
        /// Sets the search text and the library filter in a single call.
        /// </summary>
        void SetFulltextSearchString(string findWhat, string[] libraryFilter);
        void Cancel();

        #region Modification
        void ShowGroupByCategory(bool bGroupByCategory);

        void ShowExpertMode(bool bExpertMode);

        void ShowCompanies(IEnumerable<string> companies, int iIndexToSelect);

        /// <summary>
        /// Implementations must suppress their own change notifications while applying the model,
        /// so the listener does not receive its own update.
        /// </summary>
        void ShowTableModel(LibraryBrowserModel model);

        /// <summary>
        /// The action runs while the view defers redrawing. The wait cursor is optional.
        /// </summary>
        void UpdateLibrarySelection(GenericLibrarySelectionModifyingAction action, bool bShowWaitCursor = true);

        void SetVisible(EEditorPosition eEditorPosition, bool bVisible);
        #endregion
    }
}
