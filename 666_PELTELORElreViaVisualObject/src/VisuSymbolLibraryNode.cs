/*
 * Stands for one symbol library as a childless node of a tree table. The view reads column values
 * through GetValue, and edits come back through SetValue, which only the Active column accepts;
 * each edit updates Selected and then reports the node to the owning model through UpdateNode.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// A root node of the <see cref="VisuSymbolLibraryModel"/>: one available symbol library, shown with its
    /// identifier in the first column and whether it is selected in the second (Active) column.
    /// </summary>
    public class VisuSymbolLibraryNode : ITreeTableNode, ISymbolLibraryInfo
    {
        private const int COLUMN_LIBRARY = 0;
        private const int COLUMN_ACTIVE = 1;

        private readonly VisuSymbolLibraryModel _model;

        public VisuSymbolLibraryNode(IManagedLibrary symbolLibrary, bool bSelected, VisuSymbolLibraryModel model)
        {
            SymbolLibrary = symbolLibrary;
            Selected = bSelected;
            _model = model;
        }

        public IManagedLibrary SymbolLibrary { get; private set; }

        public bool Selected { get; set; }

        public int ChildCount { get { return 0; } }

        public bool HasChildren { get { return false; } }

        public ITreeTableNode Parent { get { return null; } }

        /// <summary>
        /// With no children, every index is out of range.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex) { throw new ArgumentOutOfRangeException(nameof(nIndex)); }

        /// <summary>
        /// Always -1, because no node can be a child of this one.
        /// </summary>
        public int GetIndex(ITreeTableNode node) { return -1; }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == COLUMN_LIBRARY)
                return new IconLabelTreeTableViewCellData(null, AvailableSymbolLibrariesControl.SymbolLibraryIdentifier(SymbolLibrary));
            if (nColumnIndex == COLUMN_ACTIVE)
                return Selected;
            // Any column other than these two yields null instead of throwing.
            return null;
        }

        public bool IsEditable(int nColumnIndex) { return nColumnIndex == COLUMN_ACTIVE; }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex != COLUMN_ACTIVE)
                throw new InvalidOperationException();
            // The cast throws for anything that is not a bool, null included.
            Selected = (bool)value;
            // A node built without a model still changes its flag but notifies nobody.
            if (_model != null)
                _model.UpdateNode(this);
        }

        public void SwapChildren(int nIndex1, int nIndex2) { throw new InvalidOperationException(); }
    }
}
