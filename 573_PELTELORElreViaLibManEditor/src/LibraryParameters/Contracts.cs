using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using APInterfaces = PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    // The interfaces by which the part's views, controllers and models call each other; declared by no part, written
    // from their implementers with the members their callers use.

    /// <summary>Implemented by ParameterDialog.</summary>
    public interface ILibraryParameterModelListener
    {
        bool DisplayExportSelectionDialog(Form dialog);
        bool DisplayFolderBrowserDialog(out string stSelectedFolder);
        void DisplayImportSummaryDialog(Form dialog);
        void SelectNode(ITreeTableNode node);
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
        void SetFrameCursor(Cursor cursor);
        void SetTableModel(LibraryParameterTreeTableModel tableModel, bool bCollapsed);
        void ShowDocumentation(SignatureOrPropertyInfo signatureInfo, bool bVerifiedLib, Guid gdApplication);
    }

    /// <summary>Implemented by LibraryParameterController.</summary>
    internal interface ILibraryParameterViewListener
    {
        bool ApplyChanges();
        bool CanCloseDialog();
        void Export();
        void Import(IEnumerable<string> filenames);
        void Initialize(Core.IProgressCallback progressCallback, ILibManViewListener listener, ILibManObject9 libManObject);
        bool LibraryParametersExist { get; }
        void NodeSelected(AbstractTreeTableNode node);
        void Reset(AbstractTreeTableNode node);
        void Reset();
    }
}
