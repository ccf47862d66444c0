using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using APInterfaces = PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export
{
    // The interfaces by which the part's views, controllers and models call each other; declared by no part, written
    // from their implementers with the members their callers use.

    /// <summary>Implemented by ExportParameterDialog.</summary>
    public interface ILibraryParameterExportModelListener
    {
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
        void SetTableModel(LibraryParameterExportTreeTableModel tableModel);
    }

    /// <summary>Implemented by LibraryParameterExportController.</summary>
    internal interface ILibraryParameterExportViewListener
    {
        void Initialize(IEnumerable<AbstractTreeTableNode> rootNodes);
    }
}
