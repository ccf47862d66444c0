/*
 * Shows full-text search results for managed libraries in a tree table and raises events when a
 * result is selected or double-clicked. Callers pass a search string and a library filter to
 * SetFulltextSearchString, which only stores them with a timestamp. The timer set up by the
 * designer later picks them up on the UI thread, once no new request has arrived for half a
 * second, and runs the search. The library browser that the search needs is created on the first
 * search and then cached. While it loads, a progress model is shown in the view, and Cancel can
 * abort that load.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    public partial class FulltextSearchControl : UserControl
    {
        private ILibraryBrowser _libraryBrowser;
        /// <summary>
        /// Set by the first search so that the 2:1 column split is computed only once; later
        /// searches keep whatever widths the columns have at that time.
        /// </summary>
        private bool _adjustedColumnWidths;

        public FulltextSearchControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call overwrites the pending request and restarts the idle period, so quick
        /// successive calls lead to a single search with the last values.
        /// </summary>
        internal void SetFulltextSearchString(string findWhat, string[] libraryFilter)
        {
            _delayedFindWhat = findWhat;
            _delayedLibraryFilter = libraryFilter;
            _delayTicks = DateTime.Now.Ticks;
        }

        private string _delayedFindWhat;
        private string[] _delayedLibraryFilter;
        private long _delayTicks;

        /// <summary>
        /// Replaces the result model with a new FindResultsTreeTableModel filled by the search,
        /// expands all nodes and raises SelectionChanged because the previous selection is gone.
        /// Column widths are captured first and reapplied in the finally block, so they carry over
        /// to the new model even if the search throws.
        /// </summary>
        private void DoSetFulltextSearchString(string findWhat, string[] libraryFilter)
        {
            // While GetLibraryBrowser has its progress model installed, the search is skipped; the
            // timer has already cleared the pending values, so that request is dropped.
            if ( _resultView.Model is ProgressTreeTableModel )
                return;

            int w1, w2;
            if (_adjustedColumnWidths)
            {
                w1 = _resultView.Columns[0].Width;
                w2 = _resultView.Columns[1].Width;
            }
            else
            {
                // split the usable width of the result view 2:1 between the two columns
                w1 = 2 * ( _resultView.Width - SystemInformation.VerticalScrollBarWidth - 1 ) / 3;
                // Example: a view 400 pixels wide with a 17-pixel scroll bar has 382 usable
                // pixels, giving w1 = 764 / 3 = 254 and w2 = 382 / 3 = 127.
                w2 = ( _resultView.Width - SystemInformation.VerticalScrollBarWidth - 1 ) / 3;
                _adjustedColumnWidths = true;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                ILibraryBrowser browser = GetLibraryBrowser();

                _resultView.BeginUpdate();
                FindResultsTreeTableModel model = new FindResultsTreeTableModel(browser);
                model.Find(findWhat, libraryFilter, 500);
                _resultView.Model = model;
                _resultView.ExpandAll();
                OnSelectionChanged(EventArgs.Empty);
            }
            finally
            {
                _resultView.Columns[0].Width = w1;
                _resultView.Columns[1].Width = w2;
                Cursor = Cursors.Default;
                _resultView.EndUpdate();
            }
        }

        internal string SelectedDisplayName
        {
            get
            {
                // Returns null when nothing is selected or when the selected node is not a
                // find-result node.
                TreeTableViewNode node = _resultView.SelectedNodes.Count > 0 ? _resultView.SelectedNodes[0] : null;
                AbstractFindResultsTreeTableNode findNode = _resultView.GetModelNode(node) as AbstractFindResultsTreeTableNode;
                if (findNode == null)
                    return null;

                return findNode.LibraryDisplayName;
            }
        }

        /// <summary>
        /// Has an effect only while the library browser is loading, because that is the only time
        /// the view holds a ProgressTreeTableModel.
        /// </summary>
        internal void Cancel()
        {
            ProgressTreeTableModel model = _resultView.Model as ProgressTreeTableModel;
            if (model != null)
                model.Aborting = true;
        }

        public event EventHandler SelectionChanged;

        public event EventHandler ListDoubleClick;

        /// <summary>
        /// Creates the browser once and caches it. If creation throws, the message is shown, the
        /// field stays null and the next search tries again. The progress model is removed in the
        /// finally block in every case.
        /// </summary>
        private ILibraryBrowser GetLibraryBrowser()
        {
            if (_libraryBrowser == null)
            {
                try
                {
                    ProgressTreeTableModel model = new ProgressTreeTableModel();
                    _resultView.Model = model;
                    // Widens the first column to the whole view so that progress output has the
                    // full width while loading.
                    _resultView.Columns[0].Width = _resultView.Width - 2 * SystemInformation.BorderSize.Width;
                    _libraryBrowser = APEnvironment.ManagedLibraryMgr.GetLibraryBrowser(model, true);
                }
                catch (Exception e)
                {
                    APEnvironment.Engine.MessageService.Error(e.Message);
                }
                finally
                {
                    _resultView.Model = null;
                }
            }

            return _libraryBrowser;
        }

        protected virtual void OnSelectionChanged(EventArgs e)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        protected virtual void OnListDoubleClick(EventArgs e)
        {
            if (ListDoubleClick != null)
            {
                ListDoubleClick(this, e);
            }
        }

        // active after a search result has been selected
        void OnResultViewSelectionChanged(object sender, EventArgs e)
        {
            OnSelectionChanged(EventArgs.Empty);
        }

        // active after a search result item has been double-clicked
        void OnResultViewDoubleClick(object sender, EventArgs e)
        {
            OnListDoubleClick(EventArgs.Empty);
        }

        // the search is run from a timer on the main thread
        void OnTimerTick(object sender, EventArgs e)
        {
            // a pending search is only started after a minimum idle time
            // since the last change of the search string
            if (_delayedFindWhat != null)
            {
                // DateTime ticks are 100 nanoseconds, so 5,000,000 ticks means half a second
                // without a new search request.
                if (DateTime.Now.Ticks - _delayTicks > 5000000L)
                {
                    string findWhat = _delayedFindWhat;
                    string[] libraryFilter = _delayedLibraryFilter;
                    // The pending fields are cleared before the search runs, so this request is
                    // handled only once, even if the search throws.
                    _delayedFindWhat = null;
                    _delayedLibraryFilter = null;
                    _delayTicks = 0;
                    DoSetFulltextSearchString(findWhat, libraryFilter);
                }
            }
        }
    }
}
