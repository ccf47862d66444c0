/*
 * Provides a dockable panel that finds cross references for a symbol and lists them in a tree
 * table backed by a CrossReferenceModel. A search can start from the symbol editor, the input
 * assistant dialog, the public PerformSearchForSymbol call or a drag and drop. Text and symbol
 * requests pass through ExecuteWhenUpToDate, which waits for precompile information before it
 * calls the model. Drops call the model directly, because GetData already refuses data while that
 * information is stale. The model reports back through SearchDone and ProgressUpdated, which
 * refresh the symbol text, the button states and the progress controls. The column filter is
 * written to the stored option, the model and the filter box cue text together by
 * FilterMenuCommand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ControlsContrib.Menus;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>Defines the cross reference view.</summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_view_cross_reference_list.htm")]
    public class CrossReferenceView : System.Windows.Forms.UserControl, IView, IKeyHandlingView, ICrossReferenceView
    {
        /// <summary>
        /// Shared by the inline symbol editor and the input assistant dialog opened from
        /// _btnSelectSymbol_Click, so both offer the same categories; being static, it is built
        /// once for all instances.
        /// </summary>
        static readonly IInputAssistantCategory[] InputAssistantCategories = new IInputAssistantCategory[]
        {
            APEnvironment.CreateWatchVariablesInputAssistantCategory(),
            APEnvironment.CreatePOUsInputAssistantCategory(),
            APEnvironment.CreateStructuredTypesInputAssistantCategory(),
            APEnvironment.CreateInstanceCallsInputAssistantCategory(),
        };
    

        CrossReferenceModel _model = null;
        System.Windows.Forms.Timer _autoUpdateTimer = null;
        /// <summary>
        /// Tick interval in milliseconds for the auto-update timer; declared internal, so code
        /// elsewhere in the assembly can read it.
        /// </summary>
        internal const int AUTO_UPDATE_TIMER_MS = 500;
        /// <summary>
        /// Must equal the length of both per-flag arrays built in _btnFilter_Click, because the
        /// loop there indexes them up to this count.
        /// </summary>
        const int COUNT_FILTER_COMMANDS = 10;
        PreventNextMessageHack _preventNextMessageHack = null;
        /// <summary>
        /// Holds the keys whose key-down HandleKeyDown consumed, so that HandleKeyUp consumes the
        /// matching key-up as well.
        /// </summary>
        readonly HashSet<Keys> _keys = new HashSet<Keys>();
        /// <summary>
        /// Inline symbol editor that takes the place of _textboxPlaceholder; its text is the search
        /// input for the find button.
        /// </summary>
        ISingleLineIECTextEditor _smartInput = null;

        /// <summary>Create an instance of the cross reference view.</summary>
        public CrossReferenceView()
        {
            InitializeComponent();

            // Needs the tree view created by InitializeComponent, so it must come after that call.
            _model = new CrossReferenceModel(_treeTableView, this);

            // The placeholder serves only as a template for position, colours, font and tab order;
            // the disabled box stays underneath the editor added below.
            _textboxPlaceholder.Enabled = false;

            _smartInput = APEnvironment.CreateSingleLineIECTextEditor();
            _smartInput.InputAssistantCategories = InputAssistantCategories;
            _smartInput.SetIntelliSenseItemsCallback(IntellisenseHelper.Instance.SmartInputIntelliSenseItemsCallback);

            // Shrinks the placeholder rectangle by 2 pixels on every side: bounds of (10, 5, 200,
            // 20) become (12, 7, 196, 16), so the editor sits inside the placeholder's border.
            var rc = _textboxPlaceholder.Bounds;
            rc.Inflate(-2, -2);
            _smartInput.Bounds = rc;
            _smartInput.BackColor = _textboxPlaceholder.BackColor;
            _smartInput.ForeColor = _textboxPlaceholder.ForeColor;
            _smartInput.Font = _textboxPlaceholder.Font;
            _smartInput.Text = "";
            _smartInput.Control.TabIndex = _textboxPlaceholder.TabIndex;
            Controls.Add(_smartInput.Control);
            // Without this the placeholder, added earlier by InitializeComponent, could draw over
            // the editor.
            _smartInput.Control.BringToFront();

            _treeTableView.Model = _model;

            _treeTableView.DoubleClick += this.OnTreeTableViewDoubleClick;
            _treeTableView.ColumnClick += this.OnColumnClick;
            _treeTableView.ColumnWidthChanged += OnTreeTableViewColumnWidthChanged;

            //don't propagate 'pressing return' as key event
            _smartInput.Control.KeyDown += (sender, e) => { e.SuppressKeyPress = (e.KeyCode == Keys.Return); };

            _autoUpdateTimer = new System.Windows.Forms.Timer();
            _autoUpdateTimer.Interval = AUTO_UPDATE_TIMER_MS;
            _autoUpdateTimer.Tick += this.OnAutoUpdate;

            // The timer runs only while the option is on; OnOptionsChanged keeps it in step with
            // later changes.
            if (SmartCodingOptionsHelper.EnableAutoCrossRef)
            {
                _autoUpdateTimer.Start();
            }   

            APEnvironment.OptionStorage.OptionChanged += this.OnOptionsChanged;
            
            //Register events for Drag&Drop
            _treeTableView.DragEnter += OnDragEnter;
            _treeTableView.DragDrop += OnDragDrop;
            _treeTableView.DragOver += OnDragOver;
            // Drop handling is wired to both the results table and the symbol editor, so dropping
            // on either starts a search.
            _smartInput.Control.DragEnter += OnDragEnter;
            _smartInput.Control.DragDrop += OnDragDrop;
            _smartInput.Control.DragOver += OnDragOver;

            _preventNextMessageHack = new PreventNextMessageHack(this);

            // Brings the table, symbol text and buttons into line with the model's current state
            // before any search result event can arrive.
            UpdateAfterSearch();
            UpdateControls();

            // register for new search results to be available
            _model.SearchDone += OnSearchDone;
            _model.ProgressUpdated += OnProgressUpdate;

            // Only sets the filter box cue text from the stored option; the setter below does not
            // change the model's filter.
            FilterColumns = OptionsHelper.GetFilterColumns(ECrossRefTextualFilter.All);
        }

        /// <summary>
        /// Keeps the width of the code snippet provider matched to the fifth column's width in
        /// characters, and rebuilds cached row text when that width changes. The divisor turns
        /// pixels into characters: a 245 pixel column gives 245 / 6.125 = 40. Nothing is done when
        /// the table has fewer than five columns or the character count is unchanged.
        /// </summary>
        void OnTreeTableViewColumnWidthChanged(object sender, EventArgs e)
        {
            int iColIndex = 4;

            if ((iColIndex + 1) <= _treeTableView.Columns.Count)
            {
                int iMaxCharsPerRow = (int)(_treeTableView.Columns[iColIndex].Width / 6.125);

                if (TextualCodeSnippetProvider.Instance.MaxWidth != iMaxCharsPerRow)
                {
                    // MaxWidth belongs to the shared singleton instance, so every user of the
                    // provider sees the new value.
                    TextualCodeSnippetProvider.Instance.MaxWidth = iMaxCharsPerRow;

                    CrossReferenceModel model = _treeTableView.Model as CrossReferenceModel;

                    if ((model != null) && model.ItemsFound())
                    {
                        // Cached values were formatted with the old width, so each node recomputes
                        // them; nodes that exist when the model has no items are skipped.
                        foreach (CrossRefNode node in model.GetNodes(false))
                        {                                
                            node.CacheColumnValuesAndFormattedContext();            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Write-only property that turns a column filter mask into the cue text shown in the empty
        /// filter box. The active filter itself lives in the model.
        /// </summary>
        internal ECrossRefTextualFilter FilterColumns
        { 
            set
            {
                string strFilterText = null;

                // If the value shares no bits with this fixed mask, the cue shows the disabled
                // message and no column names are listed.
                if (0 == ((int)value & 503))
                {
                    //All columns filtered out
                    strFilterText = Strings.FilterDisabled;
                }
                else
                {
                    //at least one column is not filtered out
                    LStringBuilder sbFilter = new LStringBuilder();
                    sbFilter.Append(Strings.FilterTextBoxHint);

                    Dictionary<ECrossRefTextualFilter, string> dicFilterText = new Dictionary<ECrossRefTextualFilter, string>();
                    dicFilterText.Add(ECrossRefTextualFilter.Symbol, Strings.FilterSymbol);
                    dicFilterText.Add(ECrossRefTextualFilter.POU, Strings.FilterPOU);
                    dicFilterText.Add(ECrossRefTextualFilter.Variable, Strings.FilterVariable);
                    dicFilterText.Add(ECrossRefTextualFilter.Access, Strings.FilterAccess);
                    dicFilterText.Add(ECrossRefTextualFilter.Context, Strings.FilterContext);
                    dicFilterText.Add(ECrossRefTextualFilter.Type, Strings.FilterType);
                    dicFilterText.Add(ECrossRefTextualFilter.Address, Strings.FilterAddress);
                    dicFilterText.Add(ECrossRefTextualFilter.Object, Strings.FilterObject);

                    bool fFilterTextAppended = false;

                    // Walks the column indexes from NAME up to 9 inclusive and maps each one to
                    // its filter flag. Each column whose flag is set in value and has an entry in
                    // the dictionary adds its name, separated by ", ". With Symbol and POU set,
                    // the cue is the hint text followed by FilterSymbol, ", " and FilterPOU.
                    for (Common.COLUMN_INDEXES iCol = Common.COLUMN_INDEXES.NAME; (int)iCol <= 9; ++iCol)
                    {
                        ECrossRefTextualFilter eFilterForColumn = CrossRefNode.GetCrossRefTextualFilter(iCol);

                        if ((ECrossRefTextualFilter.None != eFilterForColumn) && (0 != (value & eFilterForColumn)))
                        {
                            //columns not filtered out

                            string strFilter = null;

                            if(dicFilterText.TryGetValue(eFilterForColumn, out strFilter))
                            {
                                if (fFilterTextAppended)
                                {
                                    sbFilter.Append(", ");
                                }

                                sbFilter.Append(strFilter);
                                fFilterTextAppended = true;
                            }
                        }
                    }

                    strFilterText = sbFilter.ToString();
                }

                _textBoxFilter.CueText = strFilterText;
            }
        }

        /// <summary>
        /// Raised by the model when a search finishes. The node array is not used; the view reads
        /// the new state back from the model.
        /// </summary>
        void OnSearchDone(CrossRefNode[] nodes)
        {
            UpdateAfterSearch();
            UpdateControls();
        }

        /// <summary>
        /// Shows the progress bar and cancel button while a search runs, and hides the filter box
        /// and filter button in their place. Progress value and tooltip are refreshed only while
        /// running.
        /// </summary>
        void OnProgressUpdate()
        {
            bool fRunning = _model.Progress.Running;
            
            _progressBar.Visible = fRunning;
            _btnCancel.Visible = fRunning;

            _textBoxFilter.Visible = !fRunning;
            _btnFilter.Visible = !fRunning;
    
            if (fRunning)
            {
                _progressBar.Value = _model.Progress.Percent;
                _toolTip.SetToolTip(_progressBar, _model.Progress.ToString());
            }
        }

        #region Option changed
        /// <summary>
        /// Called for every option change, not only the auto cross reference setting. It restarts
        /// or stops the timer to match the current setting.
        /// </summary>
        void OnOptionsChanged(object sender, OptionEventArgs e)
        {	
            if (SmartCodingOptionsHelper.EnableAutoCrossRef)
            {
                _autoUpdateTimer.Start();
            }
            else
            {
                _autoUpdateTimer.Stop();
            }
        }

        // Automatically Update Cross List
        void OnAutoUpdate(object sender, EventArgs e)
        {	
            // Skips the tick while this view holds focus, cannot take focus, or any key is held
            // down. The user's own work in the view or an editor is then not disturbed by a
            // selection update.
            if (ContainsFocus || !CanFocus || Common.AnyKeyDown())
            {
                return;
            }

            // Passes this view's factory type guid. Any exception is swallowed, so a failed update
            // does not stop later ticks.
            try
            {
                Common.UpdateContextInformationForCurrentSelection(CrossReferenceViewFactory.TypeGuid, true);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region UI events

        void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Sorts by the clicked column, then redraws the table with false as its argument,
            // unlike the true passed in UpdateAfterSearch.
            _model.SortByColumn(e.Column, true);
            _model.UpdateTableView(false);
        }
        void OnTreeTableViewDoubleClick(object sender, EventArgs e)
        {
            _model.ShowSourceCodePosition();
        }

        #endregion

        #region Controls

        /// <summary>
        /// Navigation, go-to-source and print buttons are usable only when the model has found
        /// items. Limiting results needs more than one node, since limiting to the single row shown
        /// would change nothing.
        /// </summary>
        void UpdateControls()
        {
            bool btnEnabled = _model.ItemsFound();

            _btnNext.Enabled = btnEnabled;
            _btnPrevious.Enabled = btnEnabled;
            _btnGotoSourcePosition.Enabled = btnEnabled;
            _btnPrint.Enabled = btnEnabled;

            bool fEnableLimitResults = _treeTableView.GetNodeCount(false) > 1;
            _btnLimitResults.Enabled = fEnableLimitResults;
        }

        #endregion

        /// <summary>
        /// Redraws the table and copies the model's searched symbol back into the editor; a null or
        /// empty symbol clears the editor.
        /// </summary>
        internal void UpdateAfterSearch()
        {	
            // maybe filtered rows were dropped
            _model.UpdateTableView(true);

            if (string.IsNullOrEmpty(_model.Symbol))
            {
                _smartInput.Text = string.Empty;
            }
            else
            {
                _smartInput.Text = _model.Symbol;
            }
        }

        #region IView Members

        /// <summary>Get the main child control of IView.</summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>Get the list of child controls.</summary>
        public Control[] Panes
        {
            // No extra panes; a new empty array is returned on each call.
            get { return new Control[] {  }; }
        }

        /// <summary>Get the caption of this IView.</summary>
        public string Caption
        {
            get { return Strings.CrossRefViewFactoryName; }
        }

        /// <summary>Get the description of this IView.</summary>
        public string Description
        {
            get { return Strings.CrossRefViewFactoryDescription; }
        }

        /// <summary>Get the small icon of this IView.</summary>
        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico"); }
        }
        /// <summary>Get the large icon of this IView.</summary>
        public Icon LargeIcon
        {
            // The same icon resource serves both sizes.
            get { return SmallIcon; }
        }

        /// <summary>Query if view hosts a given command.</summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command is hosted, so ExecuteStandardCommand is left empty.
            return false;
        }

        /// <summary>Execute a specific Command.</summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <summary>Defined the default docking position.</summary>
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Bottom; }
        }

        /// <summary>Defines the possible docking positions.</summary>
        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Left | DockingPosition.Right | DockingPosition.Bottom | DockingPosition.Center; }
        }

        #endregion

        #region IKeyHandlingView Members
        /// <summary>Gets the flag if this view is interested in KeyDown/KeyUp events.</summary>
        public bool InterceptKeys
        {
            get { return true; }
        }

        /// <summary>Handle a 'Key-Down' event.</summary>
        public bool HandleKeyDown(KeyEventArgs key)
        {
            bool fIsCommand = true;

            switch (key.KeyCode)
            {
                case Keys.Return:
                    {
                        Button defbtn;

                        if (ActiveControl is Button)
                            defbtn = ActiveControl as Button;

                        else if (ActiveControl == _treeTableView)
                            defbtn = _btnGotoSourcePosition;

                        else
                            defbtn = _btnFindForText;

                        defbtn.PerformClick();
                    }
                    break;
                case Keys.F4:
                    _model.ShowNext((key.Shift));
                    break;
                default:
                    fIsCommand = false;
                    break;
            }

            if (fIsCommand)
            {
                _keys.Add(key.KeyCode);
                Select();
            }

            return fIsCommand;
        }

        /// <summary>Handle a 'Key-Up' event.</summary>
        public bool HandleKeyUp(KeyEventArgs key)
        {
            bool fHandled = _keys.Contains(key.KeyData);

            if (fHandled)
            {
                _keys.Remove(key.KeyData);
            }

            return fHandled;
        }
        #endregion

        private void UpdateCrossReferences(string symbol)
        {
            _model.UpdateCrossReferences(symbol);
        }

        private void UpdateCrossReferences(IEnumerable<SearchEntry> symbols)
        {   
            _model.UpdateCrossReferencesForSymbols(symbols);
        }

        /// <summary>
        /// Does nothing when no primary project is open. If the test already passes, the action
        /// runs at once. Otherwise the info panel is shown and a 100 ms timer polls the test; on
        /// the first pass it hides the panel, stops the timer and runs the action once. There is no
        /// timeout, and each call starts its own timer, so two quick calls each run their action
        /// when ready.
        /// </summary>
        private void ExecuteWhenUpToDate(IUptoDateTest test, Action action)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            ILanguageModelManager copy = APEnvironment.LanguageModelMgr;
            if (!test.IsUpToDate())
            {
                _panelInfo.Show();
                Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 100;
                timer.Tick += (sndr, evt) =>
                {
                    if (test.IsUpToDate())
                    {
                        _panelInfo.Hide();
                        timer.Stop();
                        timer = null;
                        action.Invoke();
                    }
                };
                timer.Start();
            }
            else
            { 
                action.Invoke();
            }
        }

        /// <summary> use given symbol to search for cross_references and show them in the cross_reference_box.</summary>
        internal void ShowCrossReferences(string symbol)
        {
            // The test is built from the symbol text so that the lookup waits until that text can
            // be resolved.
            IUptoDateTest test = UpToDateTester.CreateUpToDateTestForStrings(symbol);
            ExecuteWhenUpToDate(
                test,
                () => {
                    UpdateCrossReferences(symbol);
                });
        }

        /// <summary> use given symbols to search for cross_references and show them in the cross_reference_box.</summary>
        internal void ShowCrossReferences(IEnumerable<SearchEntry> symbols)
        {
            IUptoDateTest test = UpToDateTester.CreateUpToDateTestForSymbols(symbols);
            ExecuteWhenUpToDate(
                test,
                () => {
                    UpdateCrossReferences(symbols);
                });
        }

        private void _btnFindCrossRefs_Click(object sender, EventArgs e)
        {
            // Searches for whatever text the editor holds; an empty text goes through the same
            // path.
            ShowCrossReferences(_smartInput.Text);
        }

        private void _btnPrevious_Click(object sender, EventArgs e)
        {
            // true selects the previous result and false the next, matching the Shift handling of
            // F4.
            _model.ShowNext((true));
        }

        private void _btnNext_Click(object sender, EventArgs e)
        {
            _model.ShowNext((false));
        }

        private void _btnGotoSourcePosition_Click(object sender, EventArgs e)
        {
            _model.ShowSourceCodePosition();
        }

        /// <summary>
        /// Print the content of the cross_reference_control.
        /// CAUTION: Make sure the content is up-to-date before!
        /// </summary>
        private void _btnPrint_Click(object sender, EventArgs e)
        {
            IPrintEngine pe = APEnvironment.CreatePrintEngine();
            pe.Print(_model);
        }

        /// <summary>
        /// Opens the input assistant and resolves the chosen name in the precompile context of the
        /// signature picked there. Each identifier info whose signature is an ISignature6 becomes a
        /// search entry; its variable may be null when the info holds no IVariable4. If nothing
        /// resolves, the search falls back to the plain text. A blank choice, such as a cancelled
        /// dialog, ends the handler.
        /// </summary>
        private void _btnSelectSymbol_Click(object sender, EventArgs e)
        {
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null)
                return;

            Guid selectedSignature = Guid.Empty;
            string symbol = APEnvironment.CreateInputAssistantService().Invoke(
              InputAssistantCategories, null, null, null, null, null, 
              proj.Handle, Guid.Empty, null, this, out selectedSignature);
            if (string.IsNullOrWhiteSpace(symbol))
            {
                return;
            }

            LList<SearchEntry> symbols = new LList<SearchEntry>();
            IPreCompileContext ctxt = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(selectedSignature);
            if (ctxt != null)
            {
                if (ctxt.CreatePrecompileScope(Guid.Empty) is IPrecompileScope5 scope)
                {
                    var infos = scope.GetIdentifierInfo(symbol);
                    if (infos != null && infos.Length > 0)
                    {
                        foreach (var info in infos)
                        {
                            if (info.Signature is ISignature6 signature)
                            {
                                var variable = info.Variable as IVariable4;
                                var entry = new SearchEntry(signature, variable);
                                symbols.Add(entry);
                            }
                        }
                    }
                }
            }

            if (symbols.Any())
            {
                ShowCrossReferences(symbols);
            }
            else
            {
                ShowCrossReferences(symbol);
            }
        }

        /// <summary>
        /// Builds a new context menu on each right-click. Show source position needs at least one
        /// visible node; filtering to the current symbol follows the same more-than-one-node rule
        /// as the limit results button.
        /// </summary>
        private void _treeTableView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                PopupMenu popUpMenu = new PopupMenu();

                MenuCommand cmdExpandAll = new MenuCommand(Strings.MenuCommandExpandAll, (sdr, args) =>
                {
                    _treeTableView.ExpandAll();
                });

                MenuCommand cmdCollapseAll = new MenuCommand(Strings.MenuCommandCollapseAll, (sdr, args) =>
                {
                    _treeTableView.CollapseAll();
                });

                MenuCommand cmdShowSourcePosition = new MenuCommand(Strings.MenuCommadShowSourcePosition, (sdr, args) =>
                {
                    _model.ShowSourceCodePosition();
                });

                bool fSourceCodeMenu = (_treeTableView.GetNodeCount(true) > 0);//visible nodes
                cmdShowSourcePosition.Enabled = fSourceCodeMenu;

                MenuCommand cmdFilterCurrentSymbol = new MenuCommand(Strings.MenuCommandFilterCurrentSymbol, (sdr, args) =>
                {
                    _model.FilterCurrentSelection();
                });

                bool fEnableLimitResults = _treeTableView.GetNodeCount(false) > 1;
                cmdFilterCurrentSymbol.Enabled = fEnableLimitResults;

                popUpMenu.MenuCommands.Add(cmdExpandAll);
                popUpMenu.MenuCommands.Add(cmdCollapseAll);
                popUpMenu.MenuCommands.Add(cmdShowSourcePosition);
                popUpMenu.MenuCommands.Add(cmdFilterCurrentSymbol);

                Point menuPosition = new Point(e.X, e.Y);
                popUpMenu.TrackPopup(_treeTableView.PointToScreen(menuPosition));
            }
        }

        /// <summary>
        /// Runs the full extraction that a drop would run, discarding its outputs, so drag feedback
        /// matches what a drop would accept.
        /// </summary>
        bool HasData(DragEventArgs args)
        {
            string expression;
            IEnumerable<Tuple<ISignature6, IVariable4>> symbols;

            return GetData(args, out expression, out symbols);
        }

        /// <summary>
        /// Converts the extracted pairs into SearchEntry objects. symbols stays null when
        /// extraction fails or finds no pairs, and the callers fall back to the expression.
        /// </summary>
        bool GetSearchData(DragEventArgs e, out string expression, out IEnumerable<SearchEntry> symbols)
        {
            symbols = null;
            IEnumerable<Tuple<ISignature6, IVariable4>> collectedSymbols;
            bool result = GetData(e, out expression, out collectedSymbols);
            if (result && collectedSymbols.Count() > 0)
            {
                var actSymbols = new SearchEntry[collectedSymbols.Count()];
                int i = 0;
                foreach (Tuple<ISignature6, IVariable4> entry in collectedSymbols)
                {
                    actSymbols[i] = new SearchEntry(entry.Item1, entry.Item2);
                    i++;
                }
                symbols = actSymbols;
            } 

            return result;
        }

        /// <summary>
        /// Tries three data formats in a fixed order: editor selection, navigator drag data, then
        /// plain text. The first usable one wins. Nothing is accepted while precompile information
        /// is stale.
        /// </summary>
        bool GetData(DragEventArgs e, out string expression, out IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
        {
            expression = string.Empty;
            symbols = null;

            if (!(APEnvironment.LanguageModelMgr.PrecompileInformationUpToDate))
            {
                return false;
            }

            if (e.Data.GetDataPresent("AP_EditorSelectionData"))
            {
                //Copy or Paste (copy-paste was disabled in editor by action UndoRedoAction)
                e.Data.GetData("AP_EditorSelectionData");
                var selectionData = e.Data.GetData("AP_EditorSelectionData") as string;

                Guid signatureGuid;
                IPreCompileContext context;
                Common.GetSelectionFromString(selectionData, out expression, out signatureGuid, out context);

                // A non-blank expression is accepted even when no context was found and symbols
                // stays null; the caller then searches by text.
                if (!string.IsNullOrWhiteSpace(expression))
                {
                    // search entries are not available as they are deeply linked with editors
                    if (context != null)
                    {
                        symbols = Common.GetSymbolsForString(
                            context,
                            signatureGuid,
                            expression);
                    }
                    return true;
                }
            }

            if (e.Data.GetDataPresent("NavigatorDragData"))
            {
                //Drag from Object Organizer
                byte[] format = e.Data.GetData("NavigatorDragData") as byte[];
                // The navigator payload is a binary archive. Each object guid is resolved to a
                // signature, and guids that do not resolve are skipped.
                if (format != null && format.Length > 0)
                {
                    using (ChunkedMemoryStream memoryStream = new ChunkedMemoryStream(format))
                    {
                        IArchiveReader binaryReader = APEnvironment.CreateBinaryArchiveReader();
                        binaryReader.Initialize(memoryStream);

                        object data = binaryReader.Load();
                        if (data is INavigatorDragData)
                        {
                            INavigatorDragData navigatorDragData = data as INavigatorDragData;
                            LList<Tuple<ISignature6, IVariable4>> collectedSymbols = new LList<Tuple<ISignature6, IVariable4>>();
                            foreach (Guid guid in navigatorDragData.ObjectGuids)
                            {
                                IPreCompileContext context;
                                ISignature6 signature = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).FindSignature(guid, out context) as ISignature6;
                                if (signature != null)
                                {
                                    collectedSymbols.Add(new Tuple<ISignature6, IVariable4>(signature, null));
                                }
                            }

                            // When no guid resolved, control falls through to the plain string
                            // check instead of failing the drop.
                            if (collectedSymbols.Count > 0)
                            {
                                symbols = collectedSymbols;
                                return true;
                            }
                        }
                    }
                }
            }

            if (e.Data.GetDataPresent("System.String"))
            {
                //Copy or Paste
                expression = e.Data.GetData("System.String") as string;
                // Blank or whitespace-only text, or data that is not a string, is rejected.
                return !(string.IsNullOrWhiteSpace(expression));
            }

            return false;
        }

        void OnDragEnter(object sender, DragEventArgs e)
        {
            // Without a Copy effect, the drop event is not raised for this data.
            if (HasData(e))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        void OnDragOver(object sender, DragEventArgs e)
        {
            if (HasData(e))
            {
                e.Effect = DragDropEffects.Copy;
            }        
        }

        /// <summary>
        /// Prefers resolved symbols over the text expression. Unlike the button paths, it calls the
        /// model directly, since GetData already required up-to-date precompile information.
        /// </summary>
        void OnDragDrop(object sender, DragEventArgs e)
        {
            string expression;
            IEnumerable<SearchEntry> symbols;
            if (GetSearchData(e, out expression, out symbols))
            {
                if (symbols != null && symbols.Count() > 0)
                {
                    UpdateCrossReferences(symbols);
                }
                else
                {
                    UpdateCrossReferences(expression);
                }
                Cursor = Cursors.Default;
            }      
        }

        #region designer

        private System.ComponentModel.IContainer components;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
        private System.Windows.Forms.Button _btnFindForText;
        private System.Windows.Forms.Button _btnPrevious;
        private System.Windows.Forms.Button _btnNext;
        private System.Windows.Forms.Button _btnGotoSourcePosition;
        private System.Windows.Forms.Button _btnPrint;
        private ToolTip _toolTip;
        private Button _btnSelectSymbol;
        /// <summary>
        /// Shown by ExecuteWhenUpToDate while a search waits for precompile information.
        /// </summary>
        private Panel _panelInfo;
        private Label _lbBackgroundLoadingInfo;
        private ProgressBar _progressBar;
        private Button _btnCancel;
        private Button _btnLimitResults;
        /// <summary>
        /// Layout template for _smartInput; disabled in the constructor and covered by the editor.
        /// </summary>
        private TextBox _textboxPlaceholder;
        /// <summary>
        /// Its text is passed to the model's filter on every change, and its cue text is set by the
        /// FilterColumns setter.
        /// </summary>
        private TextBoxCue _textBoxFilter;
        private Button _btnFilter;

        /// <summary> 
        /// Releases all used resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CrossReferenceView));
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._btnLimitResults = new System.Windows.Forms.Button();
            this._btnGotoSourcePosition = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnSelectSymbol = new System.Windows.Forms.Button();
            this._btnPrint = new System.Windows.Forms.Button();
            this._btnNext = new System.Windows.Forms.Button();
            this._btnPrevious = new System.Windows.Forms.Button();
            this._btnFindForText = new System.Windows.Forms.Button();
            this._btnFilter = new System.Windows.Forms.Button();
            this._panelInfo = new System.Windows.Forms.Panel();
            this._lbBackgroundLoadingInfo = new System.Windows.Forms.Label();
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._textboxPlaceholder = new System.Windows.Forms.TextBox();
            this._textBoxFilter = new PELTELOR.ElreVia.Controls.Controls.TextBoxCue();
            this._panelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.MouseUp += new System.Windows.Forms.MouseEventHandler(this._treeTableView_MouseUp);
            // 
            // _btnLimitResults
            // 
            resources.ApplyResources(this._btnLimitResults, "_btnLimitResults");
            this._btnLimitResults.Name = "_btnLimitResults";
            this._toolTip.SetToolTip(this._btnLimitResults, resources.GetString("_btnLimitResults.ToolTip"));
            this._btnLimitResults.UseVisualStyleBackColor = true;
            this._btnLimitResults.Click += new System.EventHandler(this._btnLimitResults_Click);
            // 
            // _btnGotoSourcePosition
            // 
            resources.ApplyResources(this._btnGotoSourcePosition, "_btnGotoSourcePosition");
            this._btnGotoSourcePosition.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.GotoSourcePosition;
            this._btnGotoSourcePosition.Name = "_btnGotoSourcePosition";
            this._toolTip.SetToolTip(this._btnGotoSourcePosition, resources.GetString("_btnGotoSourcePosition.ToolTip"));
            this._btnGotoSourcePosition.UseVisualStyleBackColor = true;
            this._btnGotoSourcePosition.Click += new System.EventHandler(this._btnGotoSourcePosition_Click);
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Cancel;
            this._btnCancel.Name = "_btnCancel";
            this._toolTip.SetToolTip(this._btnCancel, resources.GetString("_btnCancel.ToolTip"));
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _btnSelectSymbol
            // 
            this._btnSelectSymbol.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Search;
            resources.ApplyResources(this._btnSelectSymbol, "_btnSelectSymbol");
            this._btnSelectSymbol.Name = "_btnSelectSymbol";
            this._toolTip.SetToolTip(this._btnSelectSymbol, resources.GetString("_btnSelectSymbol.ToolTip"));
            this._btnSelectSymbol.UseVisualStyleBackColor = true;
            this._btnSelectSymbol.Click += new System.EventHandler(this._btnSelectSymbol_Click);
            // 
            // _btnPrint
            // 
            resources.ApplyResources(this._btnPrint, "_btnPrint");
            this._btnPrint.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.PrintSmall;
            this._btnPrint.Name = "_btnPrint";
            this._toolTip.SetToolTip(this._btnPrint, resources.GetString("_btnPrint.ToolTip"));
            this._btnPrint.UseVisualStyleBackColor = true;
            this._btnPrint.Click += new System.EventHandler(this._btnPrint_Click);
            // 
            // _btnNext
            // 
            resources.ApplyResources(this._btnNext, "_btnNext");
            this._btnNext.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Next;
            this._btnNext.Name = "_btnNext";
            this._toolTip.SetToolTip(this._btnNext, resources.GetString("_btnNext.ToolTip"));
            this._btnNext.UseVisualStyleBackColor = true;
            this._btnNext.Click += new System.EventHandler(this._btnNext_Click);
            // 
            // _btnPrevious
            // 
            resources.ApplyResources(this._btnPrevious, "_btnPrevious");
            this._btnPrevious.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Previous;
            this._btnPrevious.Name = "_btnPrevious";
            this._toolTip.SetToolTip(this._btnPrevious, resources.GetString("_btnPrevious.ToolTip"));
            this._btnPrevious.UseVisualStyleBackColor = true;
            this._btnPrevious.Click += new System.EventHandler(this._btnPrevious_Click);
            // 
            // _btnFindForText
            // 
            this._btnFindForText.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Go;
            resources.ApplyResources(this._btnFindForText, "_btnFindForText");
            this._btnFindForText.Name = "_btnFindForText";
            this._toolTip.SetToolTip(this._btnFindForText, resources.GetString("_btnFindForText.ToolTip"));
            this._btnFindForText.UseVisualStyleBackColor = true;
            this._btnFindForText.Click += new System.EventHandler(this._btnFindCrossRefs_Click);
            // 
            // _btnFilter
            // 
            resources.ApplyResources(this._btnFilter, "_btnFilter");
            this._btnFilter.Name = "_btnFilter";
            this._toolTip.SetToolTip(this._btnFilter, resources.GetString("_btnFilter.ToolTip"));
            this._btnFilter.UseVisualStyleBackColor = true;
            this._btnFilter.Click += new System.EventHandler(this._btnFilter_Click);
            // 
            // _panelInfo
            // 
            resources.ApplyResources(this._panelInfo, "_panelInfo");
            this._panelInfo.BackColor = System.Drawing.SystemColors.Info;
            this._panelInfo.Controls.Add(this._lbBackgroundLoadingInfo);
            this._panelInfo.Name = "_panelInfo";
            // 
            // _lbBackgroundLoadingInfo
            // 
            resources.ApplyResources(this._lbBackgroundLoadingInfo, "_lbBackgroundLoadingInfo");
            this._lbBackgroundLoadingInfo.Name = "_lbBackgroundLoadingInfo";
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            this._progressBar.Step = 1;
            // 
            // _textboxPlaceholder
            // 
            resources.ApplyResources(this._textboxPlaceholder, "_textboxPlaceholder");
            this._textboxPlaceholder.Name = "_textboxPlaceholder";
            // 
            // _textBoxFilter
            // 
            resources.ApplyResources(this._textBoxFilter, "_textBoxFilter");
            this._textBoxFilter.CueText = "";
            this._textBoxFilter.Name = "_textBoxFilter";
            this._textBoxFilter.ShowEvenIfFocused = true;
            this._textBoxFilter.TextChanged += new System.EventHandler(this._textBoxFilter_TextChanged);
            // 
            // CrossReferenceView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnFilter);
            this.Controls.Add(this._textBoxFilter);
            this.Controls.Add(this._textboxPlaceholder);
            this.Controls.Add(this._btnLimitResults);
            this.Controls.Add(this._btnGotoSourcePosition);
            this.Controls.Add(this._panelInfo);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._progressBar);
            this.Controls.Add(this._btnSelectSymbol);
            this.Controls.Add(this._btnPrint);
            this.Controls.Add(this._btnNext);
            this.Controls.Add(this._btnPrevious);
            this.Controls.Add(this._btnFindForText);
            this.Controls.Add(this._treeTableView);
            this.Name = "CrossReferenceView";
            this._panelInfo.ResumeLayout(false);
            this._panelInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void _btnCancel_Click(object sender, EventArgs e)
        {  
            // Stops the running search; the model's progress events then restore the filter
            // controls.
            _model.Cancel();        
        }

        /// <summary>
        /// Public entry point: shows the symbol in the editor, then searches once precompile
        /// information is ready.
        /// </summary>
        public void PerformSearchForSymbol(string symbol)
        {   
            _smartInput.Text = symbol;
            ShowCrossReferences(symbol);
        }

        private void _btnLimitResults_Click(object sender, EventArgs e)
        {
            _model.FilterCurrentSelection();
        }

        /// <summary>
        /// Filters again on each keystroke, with no delay.
        /// </summary>
        private void _textBoxFilter_TextChanged(object sender, EventArgs e)
        {
            _model.ApplyFilter(_textBoxFilter.Text);
        }

        private void _btnFilter_Click(object sender, EventArgs e)
        {
            PopupMenu popUpMenu = new PopupMenu();

            string[] strMenuCommandTextPerFlag = new string[]
            {
                Strings.MenuCommandNone,
                Strings.MenuCommandSymbol,
                Strings.MenuCommandPOU,
                Strings.MenuCommandVariable,
                Strings.MenuCommandAccess,
                Strings.MenuCommandContext,
                Strings.MenuCommandType,
                Strings.MenuCommandAddress,
                Strings.MenuCommandObject,
                Strings.MenuCommandAll
            };

            // Kept parallel to the text array above; an index picks a label and its flag together.
            ECrossRefTextualFilter[] eFilterPerFlag = new ECrossRefTextualFilter[]
            {
                ECrossRefTextualFilter.None,
                ECrossRefTextualFilter.Symbol,
                ECrossRefTextualFilter.POU,
                ECrossRefTextualFilter.Variable,
                ECrossRefTextualFilter.Access,
                ECrossRefTextualFilter.Context,
                ECrossRefTextualFilter.Type,
                ECrossRefTextualFilter.Address,
                ECrossRefTextualFilter.Object,
                ECrossRefTextualFilter.All
            };

            CrossReferenceModel model = _treeTableView.Model as CrossReferenceModel;

            // Each menu item computes its own checked or enabled state from the model when it is
            // created, so the menu shows the current filter.
            for (int iFilterFlagNdx = 0; iFilterFlagNdx < COUNT_FILTER_COMMANDS; ++iFilterFlagNdx)
            {
                popUpMenu.MenuCommands.Add(new FilterMenuCommand(strMenuCommandTextPerFlag[iFilterFlagNdx],
                    eFilterPerFlag[iFilterFlagNdx], 
                    model, 
                    this));
            }


            Point menuPosition = new Point(_btnFilter.Left, _btnFilter.Bottom + 1);
            popUpMenu.TrackPopup(PointToScreen(menuPosition));
        }

        /// <summary>
        /// Menu item for one column filter flag, or for the None and All presets. Clicking it
        /// updates every holder of the filter at once.
        /// </summary>
        internal class FilterMenuCommand : PELTELOR.ElreVia.ControlsContrib.Menus.MenuCommand
        {
            ECrossRefTextualFilter _eFilter;
            CrossReferenceModel _model;
            CrossReferenceView _view;

            internal FilterMenuCommand(string stText, ECrossRefTextualFilter eFilter, CrossReferenceModel model, CrossReferenceView view)
                : base(stText)
            {
                _eFilter = eFilter;
                _model = model;
                _view = view;

                Click += ClickHandler;

                ApplyCheckedAndEnabledState();
            }

            /// <summary>
            /// None and All are only enabled or disabled: each is disabled when the model's filter
            /// already equals it. Column items are only checked or unchecked, checked when their
            /// flag is set in the model's filter. Nothing is changed when there is no model.
            /// </summary>
            void ApplyCheckedAndEnabledState()
            {
                if (_model != null)
                {
                    bool fApplyCheckedState = false;
                    bool fApplyEnabledState = false;

                    switch (_eFilter)
                    {
                        case ECrossRefTextualFilter.None:
                        case ECrossRefTextualFilter.All:
                            fApplyEnabledState = true;
                            break;
                        case ECrossRefTextualFilter.Symbol:
                        case ECrossRefTextualFilter.POU:
                        case ECrossRefTextualFilter.Variable:
                        case ECrossRefTextualFilter.Access:
                        case ECrossRefTextualFilter.Type:
                        case ECrossRefTextualFilter.Address:
                        case ECrossRefTextualFilter.Object:
                        case ECrossRefTextualFilter.Context:
                            fApplyCheckedState = true;
                            break;
                        default:
                            break;
                    }

                    if (fApplyCheckedState)
                    {
                        ECrossRefTextualFilter eFilter = _model.FilterColumns;
                        Checked = ((eFilter & _eFilter) != 0);
                    }

                    if (fApplyEnabledState)
                    {
                        if (ECrossRefTextualFilter.All == _eFilter)
                        {
                            Enabled = !(ECrossRefTextualFilter.All == _model.FilterColumns);
                        }
                        else if (ECrossRefTextualFilter.None == _eFilter)
                        {
                            Enabled = !(ECrossRefTextualFilter.None == _model.FilterColumns);
                        }
                    }
                }
            }

            /// <summary>
            /// None and All replace the whole mask. A column flag is toggled with XOR: a filter of
            /// Symbol and POU becomes Symbol alone after a click on POU.
            /// </summary>
            void ClickHandler(object sender, EventArgs e)
            {
                ECrossRefTextualFilter eFilter = ECrossRefTextualFilter.None;

                switch (_eFilter)
                {
                    case ECrossRefTextualFilter.None:
                        eFilter = ECrossRefTextualFilter.None;
                        break;
                    case ECrossRefTextualFilter.All:
                        eFilter = ECrossRefTextualFilter.All;
                        break;
                    default:
                        eFilter = _model.FilterColumns ^ _eFilter;
                        break;
                }

                // Saves the filter in the options, updates the model and refreshes the view's cue
                // text. The model must hold the new mask before the filter is applied again.
                OptionsHelper.FilterColumns = eFilter;
                _model.FilterColumns = eFilter;
                _view.FilterColumns = eFilter;
                _model.ApplyFilter(true);
                // Refreshes this item's state afterwards, to match the new mask.
                ApplyCheckedAndEnabledState();
            }
        }
    }
}
