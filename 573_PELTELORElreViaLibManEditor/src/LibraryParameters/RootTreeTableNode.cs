/*
 * Serves a top row of the library parameter tree, labelled with an optional icon and a name, whose
 * children are library rows. The tree-wide queries start here: collecting edited lists, finding a
 * list by library and list name, picking the first list, and building exports. Export calls Fill,
 * which flattens the single export of each list across all libraries, and keeps only the lists
 * that have something selected.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export;

    // Declared by no part; written from the parameter dialog's controller, model and export dialog, which call it.

    /// <summary>
    /// A top row of the parameter dialog: the application or the pool, holding LibraryTreeTableNodes.
    /// </summary>
    internal class RootTreeTableNode : AbstractTreeTableNode
    {
        private readonly Image _image;
        private readonly string _stName;

        internal RootTreeTableNode(Icon icon, string stName, AbstractTreeTableModel model)
            : base(model)
        {
            // A null icon gives a null image for the name cell.
            _image = icon?.ToBitmap();
            _stName = stName;
            _eExport = EThreeCheckedStates.Checked;
        }

        private IEnumerable<LibraryTreeTableNode> Libraries => _lstChildren.OfType<LibraryTreeTableNode>();

        public override object GetValue(int nColumnIndex)
        {
            if (COLIDX_NAME == nColumnIndex)
                return new IconLabelTreeTableViewCellData(_image, _stName);
            if (COLIDX_TYPE_OR_EXPORT == nColumnIndex && ENodeUsecases.LibraryParameterExportTreeTableModel == _eNodeUsecase)
                return GetExportStateConsideringChildren();
            // Every other column, and the export column outside the export model, shows an empty
            // string.
            return string.Empty;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            if (COLIDX_TYPE_OR_EXPORT == nColumnIndex && value is EThreeCheckedStates eExport)
                PropagateNewStateToMeAndChildren(eExport);
        }

        public override bool IsEditable(int nColumnIndex)
        {
            return COLIDX_TYPE_OR_EXPORT == nColumnIndex && ENodeUsecases.LibraryParameterExportTreeTableModel == _eNodeUsecase;
        }

        internal override IEnumerable<LibraryParameterExport> Fill(LibraryParameterExport export)
        {
            // The export argument is not read by the library rows, which each create one per list.
            return Libraries.SelectMany(lib => lib.Fill(export)).ToList();
        }

        /// <summary>The parameter lists selected for export, one file each.</summary>
        internal IEnumerable<LibraryParameterExport> Export()
        {
            // Example: two libraries with two lists and one list, where one list is fully
            // unchecked, give three exports from Fill, of which two are kept.
            return Fill(null).Where(exp => exp.SelectedForExport).ToList();
        }

        internal IEnumerable<LibraryWithParameterList> GetEditedParameterLists()
        {
            // Each call overwrites EditedParameterLists on every library object before returning
            // them.
            return Libraries.Select(lib => lib.GetEditedParameterList()).ToList();
        }

        internal ParameterListTreeTableNode FindParameterList(string stVersionFreeDisplayName, string stParameterList)
        {
            // Library names match exactly and case-sensitively, list names case-insensitively. The
            // first library that holds the list wins; null when none does.
            return Libraries.Where(lib => lib.VersionFreeDisplayName == stVersionFreeDisplayName)
                .Select(lib => lib.FindParameterList(stParameterList)).FirstOrDefault(pl => pl is not null);
        }

        internal ParameterListTreeTableNode FindFirstParameterList()
        {
            // The first list of the first library that has any list; null when no library has one.
            return Libraries.Select(lib => lib.ParameterLists.FirstOrDefault()).FirstOrDefault(pl => pl is not null);
        }

        internal IEnumerable<LibraryTreeTableNode> GetAllLibraryTreeTableNodes()
        {
            // A copied list, so later changes to the children do not alter it.
            return Libraries.ToList();
        }
    }
}
