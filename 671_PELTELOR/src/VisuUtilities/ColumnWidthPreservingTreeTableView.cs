/*
 * Keeps a tree table view's column widths in user options as an integer array stored under a
 * settable sub key. Widths are written when the user resizes a column with the left mouse button
 * held and when OnCloseObject runs. They are read back and applied on every size change through
 * LoadColumnWidths. The _onLoading flag stops widths applied during loading from being written
 * back. On the first load with nothing stored, the current widths are stored first so there is
 * something to apply.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Controls.Controls;

namespace VisuUtilities
{
    internal class ColumnWidthPreservingTreeTableView : TreeTableView
    {
        const string TTV_COLUMN_WIDTHS = "TTVColumnWidths";

        public ColumnWidthPreservingTreeTableView(string SUB_KEY, IOptionStorage optionStorage)
        {
            _SUB_KEY = SUB_KEY;
            _optionStorage = optionStorage;

            KeepColumnWidthsAdjusted = false;
            ColumnWidthChanged += OnTreeTableViewColumnWidthChanged;
            SizeChanged += OnTreeTableViewSizeChanged;
        }

        /// <summary>
        /// Because OptionKeyUser resolves the sub key on each access, later reads and writes go to
        /// the new key, and widths already stored under the old key are not moved.
        /// </summary>
        public void SetSubKey(string SUB_KEY)
        {
            _SUB_KEY = SUB_KEY;
        }

        void UnregisterEvent()
        {
            ColumnWidthChanged -= OnTreeTableViewColumnWidthChanged;
            SizeChanged -= OnTreeTableViewSizeChanged;
        }

        private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
        {
            LoadColumnWidths();
        }

        private void InitializeColumnWidth()
        {
            if (TTVColumnWidths.Length == 0)
            {
                int[] columnWidth = new int[Columns.Count];
                for (int i = 0; i < columnWidth.Length; i++)
                {
                    columnWidth[i] = Columns[i].Width;
                }
                TTVColumnWidths = columnWidth;
            }
        }

        private void OnTreeTableViewColumnWidthChanged(object sender, EventArgs e)
        {
            // Only width changes made while the left mouse button is down are saved, so widths set
            // from code, including those applied by LoadColumnWidths, do not overwrite the stored
            // array.
            if ((Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left || _onLoading)
            {
                return;
            }
            int[] columnWidth = new int[Columns.Count];
            for (int i = 0; i < columnWidth.Length; i++)
            {
                columnWidth[i] = Columns[i].Width;
            }
            TTVColumnWidths = columnWidth;
        }

        public void OnCloseObject()
        {
            int[] columnWidth = new int[Columns.Count];
            for (int i = 0; i < columnWidth.Length; i++)
            {
                columnWidth[i] = Columns[i].Width;
            }
            TTVColumnWidths = columnWidth;
            // Detaching the handlers after the final save keeps later size or width events from
            // reading or writing options.
            UnregisterEvent();
        }

        int[] TTVColumnWidths
        {
            get
            {
                if (OptionKeyUser.HasValue(TTV_COLUMN_WIDTHS, typeof(int[])))
                {
                    return (int[]) OptionKeyUser[TTV_COLUMN_WIDTHS];
                }
                // Returns an empty array when no int[] is stored, which callers treat as no saved
                // widths.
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

        public void LoadColumnWidths()
        {
            _onLoading = true;
            try
            {
                // Nothing is applied until the control has a handle and a model. Stored widths are
                // applied index by index and stop at the shorter list: three stored widths on five
                // columns set only the first three.
                if (IsHandleCreated && Model != null)
                {
                    if (!_initialized)
                    {
                        InitializeColumnWidth();
                        _initialized = true;
                    }

                    int[] columnWidth = TTVColumnWidths;
                    if (columnWidth.Length != 0)
                    {
                        for (int i = 0; i < Columns2.Count; i++)
                        {
                            if (columnWidth.Length <= i)
                            {
                                break;
                            }
                            Columns2[i].Width = columnWidth[i];
                        }
                    }
                }
            }
            finally
            {
                _onLoading = false;
            }
        }

        string _SUB_KEY;
        readonly IOptionStorage _optionStorage;
        bool _initialized;
        bool _onLoading;

        IOptionKey OptionKeyUser => _optionStorage.GetRootKey(OptionRoot.User).CreateSubKey(_SUB_KEY);
    }
}
