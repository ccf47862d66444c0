using System.Collections.Generic;
using System;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Operations that the presentation layer expects from the business logic.
    /// </summary>
    internal interface ILibraryDownloadViewListener
    {
        /// <summary>
        /// Called when the presentation layer is initialized.
        /// </summary>
        /// <param name="unavailableLibraries">Collection of unavailable placeholders.</param>
        /// <param name="iProjectHandle">Project handle that identifies the project in which the caller was opened.</param>
        /// <param name="gdLibManObject">GUID of the library manger object that requests the download.</param>
        void Initialize(IEnumerable<ILibraryDownloadItem> unavailableLibraries, int iProjectHandle, Guid gdLibManObject);

        /// <summary>
        /// Asks for the selection state of the given node.
        /// </summary>
        /// <param name="node">Node requesting selected or not.</param>
        /// <returns>True, if node is selected, otherwise false.</returns>
        bool IsSelected(LibraryDownloadNode node);

        /// <summary>
        /// Sets the selection state of the given node list.
        /// </summary>
        /// <param name="nodes">List of affected nodes.</param>
        /// <param name="bSelected">True to set as selected, otherwise false.</param>
        void SetSelected(IEnumerable<LibraryDownloadNode> nodes, bool bSelected);

        /// <summary>
        /// Sends a list of selected libraries that are missing in project and whitch were selected, to the downloading library management.
        /// </summary>
        void DownloadMissingLibrariesCompoundAction();

        /// <summary>
        /// Called when the download state of the given node changed. When the state is successfully updated the node can be selected again.
        /// </summary>
        /// <param name="node">Node whitch state has changed.</param>
        void DownloadStateChanged(LibraryDownloadNode node);

        /// <summary>
        /// Cancels the download process.
        /// </summary>
        void CancelDownload();

        /// <summary>
        /// Uninstalls all designated libraries.
        /// </summary>
        void Uninstall();

        /// <summary>
        /// Informs the Business Logic, that the presentation layer is destroyed.
        /// </summary>
        void PresentationLayerDestroyed();
    }

}
