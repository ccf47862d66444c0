using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using APInterfaces = PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor.LibraryFinder
{
    // The interfaces by which the part's views, controllers and models call each other; declared by no part, written
    // from their implementers with the members their callers use.

    /// <summary>Implemented by LibManControl.</summary>
    public interface ILibraryFinderConsumer
    {
        void NavigateTo(ISignature sign);
        void ShowOccurrences(IEnumerable<ILibManNode> nodes);
    }

    /// <summary>Implemented by LibraryFinderDialog.</summary>
    public interface ILibraryFinderModelListener
    {
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
        void SetTableModel(LibraryFinderTreeTableModel tableModel);
    }

    /// <summary>Implemented by LibraryFinderController.</summary>
    internal interface ILibraryFinderViewListener
    {
        void Initialize(IEnumerable<ILibManNode> rootNodes, ILibraryFinderConsumer consumer);
        void NodeSelected(LibraryFinderTreeTableNode node);
        void ShowOccurrences();
    }
}
