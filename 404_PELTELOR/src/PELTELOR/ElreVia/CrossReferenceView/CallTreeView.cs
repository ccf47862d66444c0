/*
 * Hosts the call tree tool window. A CallTreeModel bound to the tree-table control does the
 * searching and tree building, while this control turns user input into model calls. Searches from
 * the name combo and the input assistant wait in ExecuteWhenUpToDate until precompile information
 * is current. Drops of editor selections, navigator objects or plain text are accepted only when
 * that information is already current. The model reports back through ConstructionDone and
 * Cancelled, which refresh the table. Return and F4 are intercepted as view keys.
 */
namespace PELTELOR.ElreVia.CrossReferenceView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Compiler;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Printing;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.NavigatorControl;
    using PELTELOR.ElreVia.ControlsContrib.Menus;

    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_view_call_tree.htm")]
    public partial class CallTreeView : UserControl, IView, IKeyHandlingView
    {
    #region Fields
        /// <summary>
        /// Created in the constructor from the table and this view, then set as the table's Model.
        /// Every search, navigation, print and expand call goes through it.
        /// </summary>
        private CallTreeModel _model;
        /// <summary>
        /// Set when a search starts; while it is true, UpdateModel reloads the combo's list from
        /// the recent POUs. It goes back to false only after a search for an empty name.
        /// </summary>
        private bool _updateDataSourceAfterSearch;

        /// <summary>
        /// Key codes consumed by HandleKeyDown; HandleKeyUp removes an entry when it finds one.
        /// </summary>
        HashSet<Keys> _keys = new HashSet<Keys>();

        PreventNextMessageHack _preventNextMessageHack;
    #endregion

    #region Constructors
        public CallTreeView()
        {
            this.InitializeComponent();

            // The model gets both the table and this view; assigning it as Model afterwards binds
            // the table to it.
            _model = new CallTreeModel(_treeTableView, this);
            _treeTableView.Model = _model;

            (_treeTableView as Control).DoubleClick += new EventHandler(this.OnTreeTableViewDoubleClick);
            _treeTableView.BeforeExpand += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewCancelEventHandler(this.OnBeforeExpandNode);

            this._comboName.KeyDown += (sender, e) =>
                {
                    // Return is suppressed in the combo itself, so HandleKeyDown can act on it
                    // instead by clicking the find button.
                    e.SuppressKeyPress = e.KeyCode == Keys.Return;
                };

            (_treeTableView as Control).DragEnter += this.OnDragEnter;
            (_treeTableView as Control).DragDrop += this.OnDragDrop;
            (_treeTableView as Control).DragOver += this.OnDragOver;

            // The combo accepts the same drops as the table, so a symbol can be dropped on either.
            this._comboName.DragEnter += this.OnDragEnter;
            this._comboName.DragDrop += this.OnDragDrop;
            this._comboName.DragOver += this.OnDragOver;

            _preventNextMessageHack = new PreventNextMessageHack(this);

            // At this point _updateDataSourceAfterSearch is still false, so only the table is
            // refreshed and the combo list is not loaded.
            this.UpdateModel();

            this.UpdateButtonStates();

            // Subscribed after the first refresh, which is therefore done directly rather than
            // through these events.
            _model.ConstructionDone += this.OnConstructionDone;
            _model.Cancelled += this.OnCancel;
        }
    #endregion
    
    #region Event handling
        private void OnBeforeExpandNode(object sender, EventArgs e)
        {
            PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node = (e as PELTELOR.ElreVia.Controls.Controls.TreeTableViewCancelEventArgs).Node;
            // Children are loaded one level at a time, only when a collapsed node is about to
            // open. Column widths are adjusted on every expand attempt, including for nodes that
            // are already expanded.
            if (node != null && !node.Expanded)
            {
                this._model.ExpandNextChildLevel(node);
            }
            this._model.AdjustColumnWidths();
        }

        private void OnCancel()
        {
            // A cancelled build only refreshes the table, and the buttons keep their previous
            // enabled state, unlike OnConstructionDone.
            this.UpdateModel();
        }

        private void OnConstructionDone()
        {
            this.UpdateModel();
            this.UpdateButtonStates();
        }

        private void OnTreeTableViewDoubleClick(object sender, EventArgs e)
        {
            _model.ShowSourceCodePosition();
        }

        private void UpdateButtonStates()
        {
            // All four result-dependent buttons share one flag: with no items found, next,
            // previous, go-to-source and print are disabled together.
            var itemsFound = _model.ItemsFound();                     
            _btnNext.Enabled = itemsFound;
            _btnPrevious.Enabled = itemsFound;
            _btnGotoSourcePosition.Enabled = itemsFound;
            _btnPrint.Enabled = itemsFound;
        }

        internal void UpdateModel()
        {
            // The combo's data source is replaced with the recent POU list only after a search has
            // set the flag; the table is refreshed in every case.
            if (_updateDataSourceAfterSearch)
            {
                this._comboName.DataSource = CallTreeModel.GetRecentPOUs();
            }
            _model.UpdateTableView();
        }
    #endregion

    #region IView Members
        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            get { return new Control[] { }; }
        }

        public string Caption
        {
            get { return Strings.CallTreeViewFactoryName; }
        }

        public string Description
        {
            get { return Strings.CallTreeViewFactoryDescription; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CallTreeSmall.ico"); }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // The view handles no standard commands, which is why ExecuteStandardCommand does
            // nothing.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Right; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Float | DockingPosition.Bottom | DockingPosition.Right; }
        }
    #endregion

    #region IKeyHandlingView

        public bool InterceptKeys => true;

        public bool HandleKeyDown(KeyEventArgs key)
        {
            var result = true;
            switch (key.KeyCode)
            {
                // Return picks a button by focus. A focused button clicks itself, the table
                // triggers go-to-source, and anything else, such as the name combo, triggers the
                // find.
                case Keys.Return:        
                    Button def;
                    if (this.ActiveControl is Button)
                    {
                        def = this.ActiveControl as Button;
                    }
                    else if (this.ActiveControl == _treeTableView)
                    {
                        def = _btnGotoSourcePosition;
                    }
                    else
                    {
                        def = _btnFindPOU;
                    }

                    def.PerformClick();
                    break;

                case Keys.F4:
                    // Shift+F4 passes true and goes back like the Previous button; plain F4 goes
                    // forward like Next.
                    _model.ShowNext(key.Shift);
                    break;
                default:
                    result = false;
                    break;
            }

            // Handled keys are recorded and focus moves to the view itself.
            if (result)
            {
                _keys.Add(key.KeyCode);
                this.Select();
            }

            return result;
        }

        public bool HandleKeyUp(KeyEventArgs key)
        {
            // A key-up is consumed only if its KeyData is in the recorded set, and the entry is
            // removed so the next key-up passes through.
            var result = _keys.Contains(key.KeyData);
            if (result)
            {
                _keys.Remove(key.KeyData);
            }
            return result;
        }
    #endregion

    #region Others
        private void UpdateCallTree(string symbol)
        {
            // The wait cursor is shown only for the duration of the model call.
            Cursor = Cursors.WaitCursor;
            _updateDataSourceAfterSearch = true;
            _model.UpdateCallTree(symbol);
            // An empty name clears the combo text and resets the flag, so the next UpdateModel
            // leaves the recent list unchanged.
            if (symbol == string.Empty)
            {
                _comboName.Text = string.Empty;
                _updateDataSourceAfterSearch = false;
            }
            Cursor = Cursors.Default;
        }

        private void UpdateCallTree(IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
        {
            Cursor = Cursors.WaitCursor;
            // There is no empty case here, so the flag stays set after a symbol search.
            _updateDataSourceAfterSearch = true;
            _model.UpdateCallTreeForSymbols(symbols);
            Cursor = Cursors.Default;
        }

        void ExecuteWhenUpToDate(Action action)
        {
            // Without a primary project the action is dropped, not deferred.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            var lmm = APEnvironment.LanguageModelMgr;
            // If precompile data is stale, the info panel is shown and a timer polls every 100 ms.
            // The first tick that finds the data current hides the panel, stops the timer and runs
            // the action once. Each call while the data is stale gets its own timer, so every
            // deferred action runs.
            if (! lmm.PrecompileInformationUpToDate)
            {
                _panelInfo.Show();
            

                var timer = new System.Windows.Forms.Timer();
                timer.Interval = 100;
                timer.Tick += (sndr, evt) =>
                    {
                        if (lmm.PrecompileInformationUpToDate)
                        {
                            _panelInfo.Hide();
                            timer.Stop();
                            timer = null;
                            action();
                        }
                    };
                timer.Start();
                return;
            }

            // When the data is already current, the action runs immediately and the panel stays
            // hidden.
            action();   
        }

        internal void ShowCallTree(string symbol)
        {
            ExecuteWhenUpToDate(() => UpdateCallTree(symbol));         
        }

        internal void ShowCallTree(IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
        {
            ExecuteWhenUpToDate(() => UpdateCallTree(symbols));

        }

        #region Toolbar Buttons

        private void _btnFindPOU_Click(object sender, EventArgs e)
        {
            // The combo text is searched as is; an empty string clears the combo through
            // UpdateCallTree.
            ShowCallTree(_comboName.Text);
        }

        private void _btnPrevious_Click(object sender, EventArgs e)
        {
            this._model.ShowNext(true);
        }

        private void _btnNext_Click(object sender, EventArgs e)
        {
            this._model.ShowNext(false);
        }

        private void _btnGotoSourcePosition_Click(object sender, EventArgs e)
        {
            this._model.ShowSourceCodePosition();
        }

        private void _btnPrint_Click(object sender, EventArgs e)
        {
            var printEngine = APEnvironment.CreatePrintEngine();
            // The model itself is handed to the print engine as the content to print.
            printEngine.Print(this._model);
        }

        private void _btnSelectSymbol_Click(object sender, EventArgs e)
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            // There is nothing to pick from without a primary project.
            if (project == null) return;

            var iaService = APEnvironment.CreateInputAssistantService();
            IInputAssistantCategory[] categories =
                {
                    APEnvironment.CreatePOUsInputAssistantCategory(),
                    APEnvironment.CreateInstanceCallsInputAssistantCategory()
                };
            
            // The assistant offers POUs and instance calls for the project's active application. A
            // blank or whitespace result means nothing was chosen, and no search starts.
            var id = iaService.Invoke(categories, null, null, null, null, null, project.Handle,
                                                                          project.ActiveApplication, this);
            if (!string.IsNullOrWhiteSpace(id))
            {
                ShowCallTree(id);
            }
        }


        #endregion


        private void _treeTableView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var ctxMenu = new PopupMenu();
                var cmdCollapseSubNodes = new MenuCommand(Strings.MenuCommandCollapseAll,
                                                          (sdr, args) => this._treeTableView.CollapseAll());
                var cmdShowSourcePosition = new MenuCommand(Strings.MenuCommadShowSourcePosition,
                                                            (sdr, args) => _model.ShowSourceCodePosition());
                // Show source position is enabled when GetNodeCount(true) is above zero. Set as
                // new root needs GetNodeCount(false) to be above one.
                var enableCmdShowSourcePosition = this._treeTableView.GetNodeCount(true) > 0;
                cmdShowSourcePosition.Enabled = enableCmdShowSourcePosition;

                var cmdSetAsNewRoot = new MenuCommand(Strings.MenuCommandSetAsNewRoot,
                                                      (sdr, args) => _model.SetAsNewRoot());
                var enableCmdSetAsNewRoot = this._treeTableView.GetNodeCount(false) > 1;
                cmdSetAsNewRoot.Enabled = enableCmdSetAsNewRoot;

                ctxMenu.MenuCommands.Add(cmdCollapseSubNodes);
                ctxMenu.MenuCommands.Add(cmdShowSourcePosition);
                ctxMenu.MenuCommands.Add(cmdSetAsNewRoot);

                var mousePos = new Point(e.X, e.Y);
                // Mouse coordinates are relative to the table and are converted to screen
                // coordinates for the popup.
                ctxMenu.TrackPopup((this._treeTableView as Control).PointToScreen(mousePos));
            }
        }

        private bool HasData(DragEventArgs args)
        {
            // Runs the full GetData parse, including archive loading and signature lookups, only
            // to get its result; it is called on every drag-over event.
            string text;
            IEnumerable<Tuple<ISignature6, IVariable4>> symbols;
            return GetData(args, out text, out symbols);
        }

        private bool GetData(DragEventArgs e, out string expression, out IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
        {
            expression = string.Empty;
            symbols = null;

            // While precompile data is stale every format is rejected, so drops need none of the
            // deferral used by ShowCallTree.
            if (!APEnvironment.LanguageModelMgr.PrecompileInformationUpToDate)
            {
                return false;
            }
            // Editor selection is checked first. Any non-blank expression accepts the drop, and
            // symbols are resolved only when a precompile context comes back. A blank expression
            // falls through to the other formats.
            if (e.Data.GetDataPresent("AP_EditorSelectionData"))
            {    
                var data = e.Data.GetData("AP_EditorSelectionData");
                
                Guid co;
                IPreCompileContext context;
                Common.GetSelectionFromString(e.Data.GetData("AP_EditorSelectionData") as string, out expression, out co, out context);
                if (!string.IsNullOrWhiteSpace(expression))
                {
                    if (context != null)
                    {
                        symbols = Common.GetSymbolsForString(context, co, expression);
                    }

                    return true;
                }
            }

            // Navigator data is a serialized archive. Each object GUID that resolves to a
            // signature becomes a pair with a null variable. The drop is accepted only if at least
            // one GUID resolves; otherwise the check falls through to plain text.
            if (e.Data.GetDataPresent("NavigatorDragData"))
            {
                var bytes = e.Data.GetData("NavigatorDragData") as byte[];
                if (bytes != null && bytes.Length != 0)
                {
                    using (var stream = new ELREVIA.AuthZipArchive.ChunkedMemoryStream(bytes))
                    {
                        var reader = APEnvironment.CreateBinaryArchiveReader();
                        reader.Initialize(stream);
                        var data = reader.Load();
                        if (data is INavigatorDragData)
                        {
                            var navData = data as INavigatorDragData;

                            var tuples = new Utilities.LList<Tuple<ISignature6, IVariable4>>();
                            foreach (var id in navData.ObjectGuids)
                            {
                                IPreCompileContext context;
                                var signature = APEnvironment.LanguageModelMgr.FindSignature(id, out context) as ISignature6;
                                if (signature != null)
                                {
                                    tuples.Add(new Tuple<ISignature6, IVariable4>(signature, null));
                                }
                            }

                            if (tuples.Count > 0)
                            {
                                symbols = tuples;
                                return true;
                            }
                        }
                    }
                }
            }

            // Plain text is the last format tried, and whitespace-only text is rejected.
            if (e.Data.GetDataPresent(typeof(string)))
            {
                expression = e.Data.GetData(typeof(string)) as string;
                return !string.IsNullOrWhiteSpace(expression);
            }

            return false;
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            if (HasData(e))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (HasData(e))
            {
                e.Effect = DragDropEffects.Copy;   
            }
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            string text;
            IEnumerable<Tuple<ISignature6, IVariable4>> symbols;
            if (! GetData(e, out text, out symbols)) return;

            // Resolved symbols take precedence over the text. For example, an editor selection
            // whose symbol list came back empty is searched by its expression instead.
            if (symbols != null && symbols.Count() > 0)
            {
                UpdateCallTree(symbols);
            }
            else
            {
                UpdateCallTree(text);
            }

            Cursor = Cursors.Default;
        }
    #endregion
    }
}
