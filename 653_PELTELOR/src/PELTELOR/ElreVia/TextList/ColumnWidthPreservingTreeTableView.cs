using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Tree table view of the text-list editor that stores its column widths per user under the
    /// given sub key and applies them again whenever the view is resized.
    /// </summary>
    internal class ColumnWidthPreservingTreeTableView : TreeTableView
    {
        private const string TTV_COLUMN_WIDTHS = "TTVColumnWidths";

        private string _SUB_KEY;
        private bool _initialized;
        private bool _onLoading;

        public ColumnWidthPreservingTreeTableView(string SUB_KEY)
        {
            _SUB_KEY = SUB_KEY;
            KeepColumnWidthsAdjusted = false;
            ColumnWidthChanged += OnTreeTableViewColumnWidthChanged;
            SizeChanged += OnTreeTableViewSizeChanged;
        }

        /// <summary>
        /// The next read or write of the widths uses the new sub key.
        /// </summary>
        public void SetSubKey(string SUB_KEY)
        {
            _SUB_KEY = SUB_KEY;
        }

        /// <summary>
        /// Stores the current widths and stops storing and restoring them.
        /// </summary>
        public void OnCloseObject()
        {
            TTVColumnWidths = CurrentColumnWidths();
            ColumnWidthChanged -= OnTreeTableViewColumnWidthChanged;
            SizeChanged -= OnTreeTableViewSizeChanged;
        }

        private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
        {
            UpdateColumnWidths();
        }

        /// <summary>
        /// Only widths the user drags with the left mouse button are stored, not those set while
        /// loading.
        /// </summary>
        private void OnTreeTableViewColumnWidthChanged(object sender, EventArgs e)
        {
            if ((Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left || _onLoading)
            {
                return;
            }
            TTVColumnWidths = CurrentColumnWidths();
        }

        private int[] CurrentColumnWidths()
        {
            int[] columnWidths = new int[Columns.Count];
            for (int i = 0; i < columnWidths.Length; i++)
            {
                columnWidths[i] = Columns[i].Width;
            }
            return columnWidths;
        }

        /// <summary>
        /// Applies the stored widths; the first load with a model stores the current widths if none
        /// are stored yet. Columns beyond the stored widths keep theirs.
        /// </summary>
        public void UpdateColumnWidths()
        {
            _onLoading = true;
            try
            {
                if (IsHandleCreated && Model != null)
                {
                    if (!_initialized)
                    {
                        if (TTVColumnWidths.Length == 0)
                        {
                            TTVColumnWidths = CurrentColumnWidths();
                        }
                        _initialized = true;
                    }

                    int[] columnWidths = TTVColumnWidths;
                    for (int i = 0; i < Columns2.Count && i < columnWidths.Length; i++)
                    {
                        Columns2[i].Width = columnWidths[i];
                    }
                }
            }
            finally
            {
                _onLoading = false;
            }
        }

        /// <summary>
        /// The stored widths; an empty array while nothing is stored; null is never stored.
        /// </summary>
        internal int[] TTVColumnWidths
        {
            get
            {
                if (OptionKeyUser.HasValue(TTV_COLUMN_WIDTHS, typeof(int[])))
                {
                    return (int[])OptionKeyUser[TTV_COLUMN_WIDTHS];
                }
                return new int[0];
            }
            set
            {
                if (value != null)
                {
                    OptionKeyUser[TTV_COLUMN_WIDTHS] = value;
                }
            }
        }

        private IOptionKey OptionKeyUser => APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(_SUB_KEY);
    }
}
