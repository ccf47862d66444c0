using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using APInterfaces = PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload
{
    // The interfaces by which the part's views, controllers and models call each other; declared by no part, written
    // from their implementers with the members their callers use.

    /// <summary>Implemented by LibraryDownloadDialog.</summary>
    public interface ILibraryDownloadModelListener
    {
        void EnsureVisible(ITreeTableNode node);
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
        void SetTableModel(LibraryDownloadTreeModel tableModel);
        void SetVisible(EEditorPosition eEditorPosition, bool bVisible);
        void TaskProgress( int iProgress );
    }

    /// <summary>Implemented by LibraryDownloadController.</summary>
    public interface ILibraryDownloadViewListener
    {
        void CancelDownload();
        void DownloadMissingLibrariesCompoundAction();
        void DownloadStateChanged(LibraryDownloadNode node);
        void Initialize(IEnumerable<ILibraryDownloadItem> unavailableLibraries, int iProjectHandle, Guid gdLibManObject);
        bool IsSelected(LibraryDownloadNode node);
        void PresentationLayerDestroyed();
        void SetSelected(IEnumerable<LibraryDownloadNode> nodes, bool bSelected);
        void Uninstall();
    }
}
