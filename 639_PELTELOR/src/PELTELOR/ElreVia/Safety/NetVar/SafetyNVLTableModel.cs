/*
 * Keeps a flat list of network-variable-list nodes in a two-column tree table and reorders them on
 * request. Refill replaces every root node and points each node's Model back at this model, while
 * Sort stores a column and direction and passes them to a SafetyNVLTableEntryComparer, which lets
 * the nodes compare themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.Safety.NetVar
{
	public class SafetyNVLTableModel : AbstractTreeTableModel
	{
        /// <summary>
        /// The last requested sort column and direction, kept so DoSort can build its comparer; the
        /// direction is None until Sort is called.
        /// </summary>
        NVLShowRecTableCol _sortColumn;
		SortOrder _sortOrder;



		public SafetyNVLTableModel()
		{
            _sortOrder = SortOrder.None;
            UnderlyingModel.AddColumn(StringsSafety.NVLListHeaderPath, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), false);
            UnderlyingModel.AddColumn(StringsSafety.NVLListHeaderVarList, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), false);
		} // SafetyNVLTableModel


        /// <summary>
        /// Clears all root nodes before adding the given ones, so the list is replaced rather than
        /// merged.
        /// </summary>
        public void Refill(SafetyNVLTableNode[] nvlList)
		{
            UnderlyingModel.ClearRootNodes();
            for (int i = 0; i < nvlList.Length; i++)
            {
                this.UnderlyingModel.AddRootNode(nvlList[i]);
                nvlList[i].Model = this;
            }
        }
		internal void Sort(NVLShowRecTableCol column, SortOrder order)
		{
            _sortColumn = column;
			_sortOrder = order;
            this.DoSort();
        }

        internal SortOrder SortOrder
        {
            get
            {
				return _sortOrder;
			}
		} // SortOrder



		private void DoSort ( )
		{
            UnderlyingModel.Sort(null, false, new SafetyNVLTableEntryComparer(_sortColumn, _sortOrder) );
        } // Dosort
    }

    internal class SafetyNVLTableEntryComparer : IComparer, IComparer<SafetyNVLTableNode>
    {
        private NVLShowRecTableCol _sortColumn;
        private SortOrder _sortOrder;
        internal SafetyNVLTableEntryComparer(NVLShowRecTableCol sortColumn, SortOrder sortOrder)
        {
            _sortColumn = sortColumn;
            _sortOrder = sortOrder;
        }

        public int Compare(Object x, Object y) 
        {
            return Compare((SafetyNVLTableNode)x, (SafetyNVLTableNode)y);
        }
        public int Compare(SafetyNVLTableNode x, SafetyNVLTableNode y) 
        {
            // Only Descending negates the node's result, so None and Ascending both sort
            // ascending; a result of 1 becomes -1 when descending.
            int val = x.CompareTo(y, this._sortColumn);

            // care for the defined order 
            if (this._sortOrder == SortOrder.Descending)
                val = -val;                 

            return val;
        }
    }
}
