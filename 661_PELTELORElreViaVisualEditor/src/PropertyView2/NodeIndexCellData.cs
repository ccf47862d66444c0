/*
 * Carries a property view node and a model column index together as one immutable object; both are
 * set once by the constructor and read back unchanged through the two properties.
 */
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
    // Moved unchanged from PropertyView2Extension.cs (out for now): the named font editor uses it.
    #region NodeIndexCellData

    internal class NodeIndexCellData
    {
        private readonly ITreeTableViewNode _node;
        private readonly int _nModelColumnIndex;

        public NodeIndexCellData(ITreeTableViewNode node, int nModelColumnIndex)
        {
            _node = node;
            _nModelColumnIndex = nModelColumnIndex;
        }

        public ITreeTableViewNode Node
        {
            get
            {
                return _node;
            }
        }

        /// <summary>
        /// Returns the model column index given to the constructor, under the shorter name
        /// ColumnIndex.
        /// </summary>
        public int ColumnIndex
        {
            get
            {
                return _nModelColumnIndex;
            }
        }
    }
    #endregion NodeIndexCellData
}
