/*
 * A TreeTableView that keeps its column widths in the user option storage under a sub key and
 * restores them. Widths are saved when a column width changes while the left mouse button is down.
 * OnCloseObject saves them again and detaches the handlers, and every size change reloads them
 * through LoadColumnWidths. _onLoading stops widths being applied from being saved back, and the
 * first successful load seeds the storage with the current widths when none are stored.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using System.Windows.Forms;


namespace VisuUtilities {
    class ColumnWidthPreservingTreeTableView : TreeTableView {

        #region Members

        private string _SUB_KEY;
        private const string TTV_COLUMN_WIDTHS = "TTVColumnWidths";

        private readonly IOptionStorage _optionStorage;
        private bool _initialized;
        private bool _onLoading;
        #endregion

        public ColumnWidthPreservingTreeTableView(string SUB_KEY, IOptionStorage optionStorage) {
            _SUB_KEY = SUB_KEY;
            _optionStorage = optionStorage;
            KeepColumnWidthsAdjusted = false;
            ColumnWidthChanged += OnTreeTableViewColumnWidthChanged;
            SizeChanged += OnTreeTableViewSizeChanged;
        }

        /// <summary>
        /// The option key is rebuilt on each access, so later reads and writes use the new sub key,
        /// while widths already applied stay as they are.
        /// </summary>
        public void SetSubKey(string SUB_KEY) {
            _SUB_KEY = SUB_KEY;
        }

        private void UnregisterEvent() {
            ColumnWidthChanged -= OnTreeTableViewColumnWidthChanged;
            SizeChanged -= OnTreeTableViewSizeChanged;
        }

        private void OnTreeTableViewSizeChanged(object sender, EventArgs e) {
            LoadColumnWidths();
        }

        private void InitializeColumnWidth() {
            if (TTVColumnWidths.Length == 0) {
                int[] intTTVColumnWidths = new int[Columns.Count];
                for (int i = 0; i < intTTVColumnWidths.Length; i++) {
                    intTTVColumnWidths[i] = Columns[i].Width;
                }

                TTVColumnWidths = intTTVColumnWidths;
            }
        }

        private void OnTreeTableViewColumnWidthChanged(object sender, EventArgs e) {
            // The mouse check limits saving to user drags, so width changes made by code or by
            // loading are not stored.
            if ((Control.MouseButtons & MouseButtons.Left) != 0 && !_onLoading) {
                int[] intTTVColumnWidths = new int[Columns.Count];
                for (int i = 0; i < intTTVColumnWidths.Length; i++) {
                    intTTVColumnWidths[i] = Columns[i].Width;
                }

                TTVColumnWidths = intTTVColumnWidths;
            }
        }

        public void OnCloseObject() {
            int[] intTTVColumnWidths = new int[Columns.Count];
            for (int i = 0; i < intTTVColumnWidths.Length; i++) {
                intTTVColumnWidths[i] = Columns[i].Width;
            }

            TTVColumnWidths = intTTVColumnWidths;
            UnregisterEvent();
        }

        private int[] TTVColumnWidths {
            get {
                // A missing value, or one not of type int[], reads as an empty array, which
                // LoadColumnWidths treats as nothing to apply.
                if (OptionKeyUser.HasValue(TTV_COLUMN_WIDTHS, typeof(int[]))) {
                    return (int[])OptionKeyUser[TTV_COLUMN_WIDTHS];
                }
                return new int[] { };
            }
            set {
                if (value != null) {
                    OptionKeyUser[TTV_COLUMN_WIDTHS] = value;
                }
            }
        }

        public void LoadColumnWidths() {
            _onLoading = true;
            try {
                // Without a created handle or a model nothing is applied and _initialized stays
                // false, so seeding is tried again on the next call.
                if (IsHandleCreated && Model != null) {
                    if (!_initialized) {
                        InitializeColumnWidth();

                        _initialized = true;
                    }

                    int[] intTTVColumnWidths = TTVColumnWidths;
                    if (intTTVColumnWidths.Length > 0) {
                        // Widths are applied index by index up to the shorter length: three stored
                        // widths for five columns set only the first three.
                        for (int i = 0; i < Columns2.Count; i++) {
                            if (intTTVColumnWidths.Length <= i) {
                                break;
                            }

                            Columns2[i].Width = intTTVColumnWidths[i];
                        }
                    }
                }
            } finally {
                _onLoading = false;
            }
        }


        private IOptionKey OptionKeyUser
        {
            get { return _optionStorage.GetRootKey(OptionRoot.User).CreateSubKey(_SUB_KEY); }
        }
    }
}
