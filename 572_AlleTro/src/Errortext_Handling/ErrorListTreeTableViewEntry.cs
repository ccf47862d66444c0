/*
 * Adapts one IErrorEntry to a flat table row. The row has no parent or children, and every column
 * is editable. Reads and writes go straight to the entry, and each write then raises a change
 * event on the owning ErrorListModel.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;

namespace AlleTro.Errortext_Handling
{
    internal class ErrorListTreeTableViewEntry : ITreeTableNode
    {
        private ErrorListModel _model;
        private IErrorEntry _entry;

        public ErrorListTreeTableViewEntry(IErrorEntry entry, ErrorListModel model)
        {
            _entry = entry;
            _model = model;
        }
        public IErrorEntry ErrorEntry
        {
            get
            {
                return _entry;
            }
        }



        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            // No node is ever a child of a row, so the lookup always fails.
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            return _entry.GetValue(nColumnIndex);
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            _entry.SetValue(nColumnIndex, value);

            // Raised only after the entry has been updated, so listeners see the new value.
            _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // A row has no children to swap.
            throw new NotSupportedException();
        }
    }
}
