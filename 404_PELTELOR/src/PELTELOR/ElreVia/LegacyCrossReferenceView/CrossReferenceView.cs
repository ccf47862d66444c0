/*
 * Hosts a dockable view that finds where a symbol is declared and used, and lists the hits either
 * in a tree table or in the message storage. Input comes from the name combo box, toolbar buttons,
 * drag and drop, or a 500 ms timer that reads the focused editor's selection. Every path checks
 * the text with AdaptInputString, CheckInput and ParseDirectAddress. FillCrossRefTable then
 * queries the cross reference service through CreateCrossReferenceNodes, FilterNodes drops
 * unwanted rows, and DisplayCrossReferences sorts them, shows them and rebuilds the scope combo
 * box. Selected rows drive editor navigation. A static flag blocks re-entrant fills, and one
 * static scanner and parser are shared by all instances.
 */
using PELTELOR.ElreVia.Core.Messages;
using System.Threading;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
    #region using

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.CrossReferenceView;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Controls.Collections;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Data;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using TD.SandBar;
    using PELTELOR.ElreVia.WatchList;
    using PELTELOR.ElreVia.Utilities;
    #endregion

    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_view_cross_reference_list.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.CrossReferenceView.View.chm::/Cross_Reference_View.htm")]
    public class CrossReferenceView : UserControl, IView, IKeyHandlingView, ILegacyCrossReferenceView
    {
        private static readonly Guid GUID_CROSSREFERENCEMESSAGECATEGORY = new Guid("{C9B9A0EA-E9B9-4f34-BBCF-950F91384E98}");

        /// <summary>
        /// The three CR_ constants are passed unchanged to every cross reference service query in
        /// both CreateCrossReferenceNodes overloads. Each query therefore asks for declarations and
        /// occurrences, matches names case-insensitively, and includes load, store and
        /// load-and-store accesses.
        /// </summary>
        private const CrossRefSearchType CR_TYPE = CrossRefSearchType.Declaration | CrossRefSearchType.Occurence;
        private const CrossReferenceMatchType CR_MATCH_TYPE = CrossReferenceMatchType.CaseInsensitive;
        private const CrossRefOccurence CR_OCCURENCE = CrossRefOccurence.Load | CrossRefOccurence.Store | CrossRefOccurence.LoadAndStore;

        private TD.SandBar.ToolBar _toolBar;
        private TreeTableView _treeTableView;
        private System.ComponentModel.Container components;
        private ComboBoxItem _cbName;
        private ButtonItem _btShow;
        private CrossRefModel _modelView;
        private ScopeComboBoxItem scbiAll;
        private ScopeComboBoxItem scbiProject;
        private ScopeComboBoxItem scbiActiveApplication;
        private System.Windows.Forms.Timer m_timer;
        /// <summary>
        /// The scanner and parser are static, so every view instance shares them. Each user
        /// (CheckInput, ParseDirectAddress, ParseInputString) calls Initialize with its own text
        /// first, so no token state carries over from one call to the next.
        /// </summary>
        private static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
        private static IParser s_parser = APEnvironment.LanguageModelMgr.CreateParser(s_scanner);
        private ButtonItem _btDumpToMessageView;
        private ButtonItem _btPrintCrossRef;

        /// <summary>
        /// A single static category holds all message output of this view. Clearing it in
        /// BrowseCrossReference removes the messages produced by any instance.
        /// </summary>
        private readonly static CrossRefMessageCategory _MessageCategory = new CrossRefMessageCategory();
        /// <summary>
        /// Static re-entry guard for FillCrossRefTable, shared across instances.
        /// DisplayCrossReferences sets the scope combo box's SelectedItem, which raises
        /// OnScopeComboBoxSelectedIndexChanged and calls FillCrossRefTable again; while this flag
        /// is set, that nested call returns at once.
        /// </summary>
        private static bool _bInFillCrossRefTable = false;

        private string _stCaption { get; set; }
        private string _stDescription { get; set; }
        /// <summary>
        /// ObjectGuid of the object used in the last automatic lookup. ShowCrossReferences compares
        /// against it so that a timer tick with the same text and the same object does not query
        /// the service again.
        /// </summary>
        private Guid _guidLastScope = Guid.Empty;
        private string _stLastEditorSelection = string.Empty;
        private ButtonItem _btShowPrevious;
        private ButtonItem _btShowCurrent;
        private ButtonItem _btShowNext;
        private ButtonItem _btGoToDefinition;
        private ComboBoxItem _cbScope;

        /// <summary>
        /// Multicast delegate of row filters. FilterNodes calls each delegate in its invocation
        /// list, and a row is dropped when any of them returns true.
        /// </summary>
        private Func<ITreeTableNode, bool> _isNodeToBeRemoved;

        /// <summary>
        /// When true, the next SelectedIndexChanged of the name combo box is ignored and the flag
        /// is cleared. Code that rewrites the combo text after changing its item list sets the flag
        /// first, so its own change does not start another lookup.
        /// </summary>
        bool _bInNameSelectedIndexChanged;

        /// <summary>
        /// Erstellt eine Instanz von CrossReferenceView.
        /// </summary>
        public CrossReferenceView()
        {
            this.InitializeComponent();

            // The model keeps a reference to both the tree and this view. Its ChildCount,
            // GetIndex, ActivateNode, SetRootNodes and Clear are what the navigation and display
            // code below rely on.
            _modelView = new CrossRefModel(_treeTableView, this);
            _treeTableView.Model = _modelView;
            _treeTableView.DoubleClick += new EventHandler(OnTreeTableViewDoubleClick);
            _treeTableView.KeyDown += new KeyEventHandler(OnTreeTableViewKeyDown);
            _treeTableView.ColumnClick += new ColumnClickEventHandler(OnColumnClick);

            _cbName.ComboBox.KeyDown += new KeyEventHandler(OnComboBoxNameKeyDown);

            _cbName.ComboBox.SelectedIndexChanged += new EventHandler(OnNameComboBoxSelectedIndexChanged);
            _cbScope.ComboBox.SelectedIndexChanged += new EventHandler(OnScopeComboBoxSelectedIndexChanged);

            // Subscriptions to the engine-wide PrimaryProjectSwitched and OptionChanged events
            // must be removed again in Dispose. Otherwise the engine keeps referencing this
            // control after it has been disposed.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);

            _treeTableView.DragEnter += new DragEventHandler(OnDragEnter);
            _treeTableView.DragDrop += new DragEventHandler(OnDragDrop);
            _treeTableView.DragOver += new DragEventHandler(OnDragOver);
            _treeTableView.SelectionChanged += new EventHandler(OnSelectionChanged);
            _treeTableView.SizeChanged += new EventHandler(OnSizeChanged);

            APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OnOptionsChanged);
            // The timer polls the front editor every 500 ms. It runs only while
            // SmartCodingOptionsHelper.EnableAutoCrossRef is true; OnOptionsChanged starts or
            // stops it when options change.
            m_timer = new System.Windows.Forms.Timer();
            m_timer.Interval = 500;
            m_timer.Tick += new EventHandler(AutoUpdateTimerElapsed);

            if (SmartCodingOptionsHelper.EnableAutoCrossRef)
            {
                m_timer.Start();
            }

            // The negative handles -1, -2 and -3 combined with Guid.Empty are sentinel values.
            // ScopeComboBoxItem maps them to the "all", "active application" and "project" scopes
            // instead of looking up an object.
            scbiAll = new ScopeComboBoxItem(-1, Guid.Empty);
            scbiActiveApplication = new ScopeComboBoxItem(-2, Guid.Empty);
            scbiProject = new ScopeComboBoxItem(-3, Guid.Empty);
            FillScopeComboBox();
            // The instance scbiProject is selected directly. Combo items compare by reference, so
            // only the same objects that FillScopeComboBox added can be selected.
            _cbScope.ComboBox.SelectedItem = scbiProject;
        }

        /// <summary>
        /// The setter adds the assigned delegate to the existing ones instead of replacing them.
        /// Invoking the getter's combined delegate directly would return only the result of the
        /// last filter, which is why FilterNodes walks the invocation list.
        /// </summary>
        public Func<ITreeTableNode, bool> IsNodeToBeRemoved
        {
            get { return _isNodeToBeRemoved; }
            set { _isNodeToBeRemoved += value; }
        }

        /// <summary>
        /// Resets the scope list to the three fixed entries, always in the order all, project,
        /// active application. DisplayCrossReferences calls this before appending per-POU scopes,
        /// so POU entries from an earlier search are discarded.
        /// </summary>
        private void FillScopeComboBox()
        {
            ComboBox.ObjectCollection lbi = _cbScope.ComboBox.Items;
            lbi.Clear();

            lbi.Add(scbiAll);
            lbi.Add(scbiProject);
            lbi.Add(scbiActiveApplication);
        }

        #region IView
        
        public Control[] Panes
        {
            get { return new Control[] {_treeTableView}; }
        }

        public Control Control
        {
            get { return this; }
        }

        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public Icon SmallIcon
        {
            // The icon is fetched from the resource manager on every access, and LargeIcon returns
            // this same small icon.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico"); }
        }
        
        /// <summary>
        /// Eine Beschreibung für die Untersicht.
        /// </summary>
        public string Description
        {
            get { return _stDescription; }
        }
        
        /// <summary>
        /// Der Titel der Sicht.
        /// </summary>
        public string Caption
        {
            get { return _stCaption; }
        }
        
        /// <summary>
        /// Die Position für Docking usw.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Bottom; }
        }

        /// <summary>
        /// Gibt an, ob der Befehl durchgefuehrt werden kann.
        /// </summary>
        /// <param name="commandGuid">Der Befehl der uebergeben werden soll.</param>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Always returns false, so the host never routes any standard command to this view;
            // ExecuteStandardCommand is accordingly empty.
            return false;
        }

        /// <summary>
        /// Die StandardCommands werden hier an die Untersicht weitergegeben.
        /// </summary>
        /// <param name="commandGuid">Der Befehl der uebergeben werden soll.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {            
        }        
        /// <summary>
        /// Gibt die möglichen Docking-Positionen zurück.
        /// </summary>
        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Top | DockingPosition.Bottom | DockingPosition.Floating; }
        }
        #endregion IView
    
        /// <summary> Clean up any resources being used. </summary>
        protected override void Dispose( bool disposing )
        {
            // Removing the handlers with new delegate instances works because delegates compare
            // equal when they have the same target and method. The timer is stopped and unhooked
            // before disposal so that no Tick can arrive on a disposed view.
            if( disposing )
            {
                APEnvironment.Engine.Projects.PrimaryProjectSwitched -= new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
                APEnvironment.OptionStorage.OptionChanged -= new OptionEventHandler(OnOptionsChanged);
                if (m_timer != null)
                {
                    m_timer.Stop();
                    m_timer.Tick -= new EventHandler(AutoUpdateTimerElapsed);
                    m_timer.Dispose();
                }
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        
        /// <summary>
        /// Designer layout. Three settings matter to the code below: the tree needs AllowDrop for
        /// the drag handlers, MultiSelect starts true because ShowNext switches it off only
        /// temporarily, and the three navigation buttons start disabled until
        /// EnableNavigationButtons sees results. The caption and description are read from the
        /// resources at the end, and InitializeCustomTexts can overwrite them later.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CrossReferenceView));
            this._toolBar = new TD.SandBar.ToolBar();
            this._cbName = new TD.SandBar.ComboBoxItem();
            this._btShow = new TD.SandBar.ButtonItem();
            this._btDumpToMessageView = new TD.SandBar.ButtonItem();
            this._btShowCurrent = new TD.SandBar.ButtonItem();
            this._btShowPrevious = new TD.SandBar.ButtonItem();
            this._btShowNext = new TD.SandBar.ButtonItem();
            this._btGoToDefinition = new TD.SandBar.ButtonItem();
            this._btPrintCrossRef = new TD.SandBar.ButtonItem();
            this._cbScope = new TD.SandBar.ComboBoxItem();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _toolBar
            // 
            resources.ApplyResources(this._toolBar, "_toolBar");
            this._toolBar.Guid = new System.Guid("266fd977-aa18-433a-baa6-51a0260f1d00");
            this._toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._cbName,
            this._btShow,
            this._btDumpToMessageView,
            this._btShowCurrent,
            this._btShowPrevious,
            this._btShowNext,
            this._btGoToDefinition,
            this._btPrintCrossRef,
            this._cbScope});
            this._toolBar.Name = "_toolBar";
            this._toolBar.Overflow = TD.SandBar.ToolBarOverflow.AllowHidingAlways;
            this._toolBar.Renderer = new WhidbeyRenderer();
            // 
            // _cbName
            // 
            this._cbName.ControlHeight = 21;
            this._cbName.MinimumControlWidth = 250;
            resources.ApplyResources(this._cbName, "_cbName");
            // 
            // _btShow
            // 
            this._btShow.Icon = ((System.Drawing.Icon)(resources.GetObject("_btShow.Icon")));
            resources.ApplyResources(this._btShow, "_btShow");
            this._btShow.Activate += new System.EventHandler(this.OnButtonShow_Click);
            // 
            // _btDumpToMessageView
            // 
            this._btDumpToMessageView.Icon = ((System.Drawing.Icon)(resources.GetObject("_btDumpToMessageView.Icon")));
            resources.ApplyResources(this._btDumpToMessageView, "_btDumpToMessageView");
            this._btDumpToMessageView.Activate += new System.EventHandler(this.OnButtonDumpToMessageView_Click);
            // 
            // _btShowCurrent
            // 
            this._btShowCurrent.BeginGroup = true;
            this._btShowCurrent.Enabled = false;
            this._btShowCurrent.Icon = ((System.Drawing.Icon)(resources.GetObject("_btShowCurrent.Icon")));
            resources.ApplyResources(this._btShowCurrent, "_btShowCurrent");
            this._btShowCurrent.Activate += new System.EventHandler(this._btShowCurrent_Activate);
            // 
            // _btShowPrevious
            // 
            this._btShowPrevious.BeginGroup = true;
            this._btShowPrevious.Enabled = false;
            this._btShowPrevious.Icon = ((System.Drawing.Icon)(resources.GetObject("_btShowPrevious.Icon")));
            resources.ApplyResources(this._btShowPrevious, "_btShowPrevious");
            this._btShowPrevious.Activate += new System.EventHandler(this._btShowPrevious_Activate);
            // 
            // _btShowNext
            // 
            this._btShowNext.Enabled = false;
            this._btShowNext.Icon = ((System.Drawing.Icon)(resources.GetObject("_btShowNext.Icon")));
            resources.ApplyResources(this._btShowNext, "_btShowNext");
            this._btShowNext.Activate += new System.EventHandler(this._btShowNext_Activate);
            // 
            // _btGoToDefinition
            // 
            this._btGoToDefinition.BeginGroup = true;
            this._btGoToDefinition.Icon = ((System.Drawing.Icon)(resources.GetObject("_btGoToDefinition.Icon")));
            resources.ApplyResources(this._btGoToDefinition, "_btGoToDefinition");
            this._btGoToDefinition.Activate += new System.EventHandler(this._btGoToDefinition_Activate);
            // 
            // _btPrintCrossRef
            // 
            this._btPrintCrossRef.Icon = ((System.Drawing.Icon)(resources.GetObject("_btPrintCrossRef.Icon")));
            resources.ApplyResources(this._btPrintCrossRef, "_btPrintCrossRef");
            this._btPrintCrossRef.Activate += new System.EventHandler(this.OnPrintCrossRef);
            // 
            // _cbScope
            // 
            this._cbScope.BeginGroup = true;
            this._cbScope.ControlHeight = 21;
            this._cbScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbScope.MinimumControlWidth = 200;
            resources.ApplyResources(this._cbScope, "_cbScope");
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowDrop = true;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            // 
            // CrossReferenceView
            // 
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this._toolBar);
            this.Name = "CrossReferenceView";
            resources.ApplyResources(this, "$this");			
			this.ResumeLayout(false);
            _stCaption = CrossReferenceView.I18N("CrossRefViewFactoryName");
		    _stDescription = CrossReferenceView.I18N("CrossRefViewFactoryDescription");

        }
        #endregion
        
        #region EventHandler
        /// <summary>
        /// Sends the current name to the message storage instead of the tree. AddToHistory changes
        /// the combo item list, which can change the edit text, so the text is written back with
        /// the ignore flag set to keep that write from starting a table lookup.
        /// </summary>
        private void OnButtonDumpToMessageView_Click(object sender, EventArgs e)
        {
            string stName = _cbName.ControlText;
            if (stName != string.Empty)
            {
                AddToHistory(_cbName.ControlText);
                _bInNameSelectedIndexChanged = true;
                _cbName.ControlText = stName;
            }
            // Passing Guid.Empty means no single object is searched; the scope is then taken only
            // from the selected scope item.
            BrowseCrossReference(stName, Guid.Empty);
        }
        /// <summary>
        /// Öffnet die MessageView mit den aufbereiteten CrossReferences.
        /// </summary>
        public void BrowseCrossReference(string stIdentifier, Guid guidObject)
        {
            // Im Folgenden werden die Texteingabe geparst
            // Der Teil vor dem Punkt gibt die Variable an
            // der Teil nach dem Punkt den Attribut-Namen

            APEnvironment.MessageStorage.ClearMessages(_MessageCategory);

            // Abfrage, ob Wildcards eingesetzt werden sollen
            bool bWithWildcards = stIdentifier.Contains("*") && !stIdentifier.Contains(".");

            // Eingabe formatieren
            stIdentifier = stIdentifier.Trim();
            // AdaptInputString can cut a trailing numeric part, so the text that is validated and
            // queried may be shorter than what was typed.
            stIdentifier = AdaptInputString(stIdentifier);

            if (stIdentifier == string.Empty)
            {
                APEnvironment.MessageStorage.AddMessage(_MessageCategory, new CountMessage(0, stIdentifier));
                return;
            }

            // überprüfen, ob nur in den bestehenden Tokens 
            // Punkte oder runde Klammern sind
            // da der Scanner sonst eine Ausnhame wirft
            if (!bWithWildcards && !CheckInput(stIdentifier) && ParseDirectAddress(stIdentifier) == null)
            {
                APEnvironment.MessageStorage.AddMessage(_MessageCategory, new CountMessage(0, stIdentifier));
                return;
            }

            try
            {
                this.Cursor = Cursors.WaitCursor;

                ScopeComboBoxItem lbiSelected = _cbScope.ComboBox.SelectedItem as ScopeComboBoxItem;
                Guid guidActiveApplication = Guid.Empty;

                // fuer das aktive Applikationsobjekt
                if ((lbiSelected != null) && (lbiSelected.ActiveApplication))
                {
                    // The GUID of the active application is used only when the "active
                    // application" scope item is selected. For the "all" item the source libraries
                    // flag is set instead; for any other item both stay empty and the whole
                    // project is searched.
                    guidActiveApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                }

                // fuer Projekt und ausgelagerte Bibliothekseinträge
                bool bIncludeSourceLibs = lbiSelected != null && lbiSelected.Global;

                LList<CrossRefNode> alNodes = null;

                if (bWithWildcards)
                {
                    // Inside this branch the flag is already true; it is set again before being
                    // handed to the comparer below.
                    bWithWildcards = true;

                    Regex regex;
                    try
                    {
                        // A pattern the regex engine rejects ends the lookup with a zero count
                        // instead of an exception.
                        regex = new Regex(stIdentifier.Replace('*', '.'), RegexOptions.IgnoreCase);
                    }
                    catch (ArgumentException)
                    {
                        APEnvironment.MessageStorage.AddMessage(_MessageCategory, new CountMessage(0, stIdentifier));
                        return;
                    }

                    alNodes =
                        CreateCrossReferenceNodes(regex,
                                                  guidObject,
                                                  guidActiveApplication,
                                                  bIncludeSourceLibs);
                }
                else
                {
                    alNodes =
                        CreateCrossReferenceNodes(stIdentifier,
                                                  guidObject,
                                                  guidActiveApplication,
                                                  bIncludeSourceLibs);
                }

                // s_bWithWildcards is a static field read by the shared comparer. It must be set
                // right before each Sort, since DisplayCrossReferences sets it to its own value.
                CrossRefComparer.s_bWithWildcards = bWithWildcards;
                alNodes.Sort(CrossRefComparer.sCompare);



                int nCount = 0;
                // Rows whose Visible is false are neither written nor counted. The final count
                // therefore reflects only what the user can see, not everything the service
                // returned.
                foreach (CrossRefNode node in alNodes)
                {
                    if (node.Visible == false)
                    {
                        // Eintrag gemäß Settings nicht anzeigen
                        continue;
                    }

                    APEnvironment.MessageStorage.AddMessage(_MessageCategory, node);
                    nCount++;
                }

                APEnvironment.MessageStorage.AddMessage(_MessageCategory, new CountMessage(nCount, stIdentifier));
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        public static string I18N(string st)
        {
            // Looks up localized strings in the resources bound to the LegacyStrings type; both
            // the caption and the scope item labels use this.
            return APEnvironment.Engine.ResourceManager.GetString(typeof(LegacyStrings), st);
        }

        /// <summary>
        /// liefert den ersten Knoten, der bereits einen Doppelklick hinter sich hat
        /// oder null
        /// </summary>
        /// <returns>bereits aktivierter Knoten</returns>
        private CrossRefNode GetActivatedNode()
        {
            for (int i = 0; i < _treeTableView.Nodes.Count; i++)
            {
                TreeTableViewNode node = _treeTableView.Nodes[i];
                CrossRefNode crNode = _treeTableView.GetModelNode(node) as CrossRefNode;
                if (crNode.Activated)
                    return crNode;
            }
            return null;
        }
        /// <summary>
        /// Returns the model node of the first selected row, or of the last one when
        /// bLastSelectedNode is true, and null when nothing is selected. With a single selection
        /// both choices give the same row.
        /// </summary>
        private CrossRefNode GetSelectedNode(bool bLastSelectedNode)
        {
            int nCount = _treeTableView.SelectedNodes.Count;
            if (nCount == 0)
                return null;

            int nIndex = 0;
            TreeTableViewNode node = _treeTableView.SelectedNodes[nIndex];

            if (bLastSelectedNode)
            {
                nIndex = nCount - 1;
                node = _treeTableView.SelectedNodes[nIndex];
            }

            return _treeTableView.GetModelNode(node) as CrossRefNode;
        }

        /// <summary>
        /// EventHandler für ColumnClick-Ereignis definieren
        /// </summary>
        /// <param name="sender">Objekt, das das Ereignis auslöst</param>
        /// <param name="e">ColumnClickArgs des TreeTables</param>
        #region Spaltensortierung
        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Sorting happens in the model, so indexes used later by ShowNext and GetIndex follow
            // the new column order.
            _modelView.SortByColumn(e.Column);
        }
        #endregion
        
        /// <summary>
        /// EventHandler für MouseDbClick-Ereignis definieren
        /// </summary>
        /// <param name="sender">Objekt, das das Ereignis auslöst</param>
        /// <param name="e">eventargs</param>
        #region Doppelklick
        private void OnTreeTableViewDoubleClick(object sender, System.EventArgs e)
        {
            ShowCrossRefPosition();
        }

        /// <summary>
        /// Return on the tree acts like a double click. Focus is put back on the tree because
        /// opening the editor moves it there.
        /// </summary>
        private void OnTreeTableViewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender == _treeTableView)
            {
                if (e.KeyData == Keys.Return)
                {
                    ShowCrossRefPosition();
                    // nach Return im TreeTable den Focus behalten (Eclipse-Verhalten)
                    _treeTableView.Focus();
                }
            }
        }
        /// <summary>
        /// Opens the default editor for the first selected row and selects the text of the access
        /// there. It returns silently when the row's project is not loaded, the object no longer
        /// exists, or no stub is found, for example after the project changed since the search.
        /// </summary>
        private void ShowCrossRefPosition()
        {
            CrossRefNode node = GetSelectedNode(false);
            if (node == null)
                return;

            IAccessInfo ai = node.AccessInfo;
            int nProjectHandle = node.ProjectHandle;

            // Zugriff im Projekt/Bibliothek/...?
            if (APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle) == null)
                return;

            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, node.PositionGuid) == false)
                return;

            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, node.PositionGuid);
            if (mos == null)
                return;

            Guid guidDefaultViewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mos.ObjectType, mos.EmbeddedObjectTypes);

            IEditorView sourceView = APEnvironment.Engine.Frame.OpenEditorView(mos, guidDefaultViewFactory);

            if (sourceView != null)
            {
                // The length is a long in the access info and is cast to int for Select.
                sourceView.Select(ai.Position.PositionCombination, (int)ai.Position.Length);

                // Zustandsknoten auf letzte Anzeige setzen
                try
                {
                    _treeTableView.BeginUpdate();
                    // Marking the row as activated is what GetActivatedNode later finds, so F4 and
                    // Shift+F4 continue from the row shown last. The redraw changes the row symbol
                    // to its greyed state.
                    _modelView.ActivateNode(node);
                    // Zustand des Symbols im TreeTable (graue Darst.) auffrischen
                    _treeTableView.Invalidate();
                }
                finally
                {
                    _treeTableView.EndUpdate();
                    _treeTableView.Focus();
                }
            }
        }
        #endregion

        /// <summary>
        /// EventHandler für Button Anzeigen
        /// </summary>
        private void OnButtonShow_Click(object sender, EventArgs e)
        {
            this.Focus();

            string stName = _cbName.ControlText;

            AddToHistory(_cbName.ControlText);

            try
            {
                this.Cursor = Cursors.WaitCursor;
                _cbScope.ComboBox.SelectedItem = scbiActiveApplication;
                FillCrossRefTable(stName, new Tuple<Guid, int>(Guid.Empty, -1), scbiActiveApplication, true, true);

                _bInNameSelectedIndexChanged = true;
                // The text is written back with the ignore flag set, because AddToHistory changed
                // the item list and the combo text with it.
                _cbName.ControlText = stName;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// EventHandler für KeyDown-Ereignis des Eingabefelds definieren
        /// </summary>
        /// <param name="sender">Objekt, das das Ereignis auslöst</param>
        /// <param name="e">Das Argument, das mit diesem Ereignis übergeben wird</param>
        private void OnComboBoxNameKeyDown(object sender, KeyEventArgs e)
        {
            // Eingabe/Neu-Eingabe bei return
            if (sender == _cbName.ComboBox && e.KeyData == Keys.Return)
            {
                this.AddToHistory(_cbName.ControlText);
                {
                    try
                    {
                        this.Cursor = Cursors.WaitCursor;

                        ScopeComboBoxItem lbiSelected = _cbScope.ComboBox.SelectedItem as ScopeComboBoxItem;

                        FillCrossRefTable(_cbName.ControlText, new Tuple<Guid, int>(lbiSelected.ObjectGuid, lbiSelected.ProjectHandle), lbiSelected, true, false);
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                    }
                }
            }
        }

        /// <summary>
        /// EventHandler für SelectedIndexChanged-Ereignis des Eingabefelds definieren
        /// </summary>
        /// <param name="sender">Objekt, das das Ereignis auslöst</param>
        /// <param name="e">Das Argument, das mit diesem Ereignis übergeben wird</param>
        private void OnNameComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // When a history entry is picked, the text is moved to the top of the history and
            // searched again in the current scope. The flag is set before AddToHistory changes the
            // item list, so the index change this causes is ignored rather than treated as a
            // second pick.
            if (sender == _cbName.ComboBox)
            {
                if (_bInNameSelectedIndexChanged)
                {
                    _bInNameSelectedIndexChanged = false;
                    return;
                }
                _bInNameSelectedIndexChanged = true;

                string selected = _cbName.ControlText;
                this.AddToHistory(selected);
                _cbName.ControlText = selected;
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    ScopeComboBoxItem lbiSelected = _cbScope.ComboBox.SelectedItem as ScopeComboBoxItem;
                    FillCrossRefTable(_cbName.ControlText, new Tuple<Guid, int>(lbiSelected.ObjectGuid, lbiSelected.ProjectHandle), lbiSelected, true, false);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        private void OnScopeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // The null check covers moments when the selection is cleared, such as while
            // FillScopeComboBox rebuilds the list. During a running fill, the static guard makes
            // the call below return immediately.
            ScopeComboBoxItem lbiSelected = _cbScope.ComboBox.SelectedItem as ScopeComboBoxItem;

            if (lbiSelected != null)
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    FillCrossRefTable(_cbName.ControlText, new Tuple<Guid, int>(lbiSelected.ObjectGuid, lbiSelected.ProjectHandle), lbiSelected, true, false);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Runs on any option change, not just the auto cross reference option, and simply starts
        /// or stops the timer to match the current setting.
        /// </summary>
        private void OnOptionsChanged(object sender, OptionEventArgs e)
        {
            if (SmartCodingOptionsHelper.EnableAutoCrossRef)
            {
                m_timer.Start();
            }
            else
            {
                m_timer.Stop(); 
            }
        }


        /// <summary>
        /// Called every 500 ms. It does nothing while this view has focus, so typing in the name
        /// box is not overwritten, and does nothing when the view cannot take focus. It also needs
        /// an editor in front that owns the focus, and it returns quietly if any step throws.
        /// </summary>
        private void AutoUpdateTimerElapsed(object sender, EventArgs e)
        {
            if (this.ContainsFocus
                || !this.CanFocus)
            {
                return;
            }

            IEditorView sourceView = APEnvironment.Engine.Frame.EditorViewInFront;
            if (sourceView == null
                || sourceView.Control == null
                || !sourceView.Control.ContainsFocus)
            {
                return;
            }
            string stName = string.Empty;
            IMetaObject mo = null;
            try
            {
                long nPosIdx = 0;
                int nLen = 0;
                sourceView.GetSelection(out nPosIdx, out nLen);
                mo = sourceView.Editor.GetObjectToRead();
                if (mo == null)
                {
                    return;
                }

                // When a watch list element has focus, its selected expression is used. Only the
                // part after the last '.' is kept, so "inst.sub.x" gives "x"; text without a dot
                // is used as is.
                IWatchListView4 ulv = UIHelper.GetFirstFocusedUiElement<IWatchListView4>();

                if (ulv != null)
                {
                    bool ignored = false;
                    string fullSelection = ulv.GetSelectedExpression(false, out ignored);

                    if (fullSelection.Contains("."))
                    {
                        string[] parts = fullSelection.Split('.');
                        if (parts.Length > 1)
                        {
                            stName = parts[parts.Length - 1];
                        }
                    }
                    else
                    {
                        stName = fullSelection;
                    }
                }
                else
                {
                    // Otherwise the word at the editor's selection is read from the object's
                    // content. nPosIdx and nLen are passed by ref.
                    stName = mo.Object.GetContentString(ref nPosIdx, ref nLen, true);
                }

                if (string.IsNullOrEmpty(stName))
                {
                    return;
                }

            }
            catch (Exception)
            {
            	return;
            }

            ShowCrossReferences(stName, mo);
        }

        /// <summary>
        /// Automatic lookup for a given object. Nothing happens for empty text, a null object, or
        /// text that fails both CheckInput and the direct address parse. A new query runs only when
        /// the text or the object differs from the previous one, so repeated timer ticks on an
        /// unchanged selection cost nothing.
        /// </summary>
        public void ShowCrossReferences(string st, IMetaObject mo)
        {

            // Abfragen, ob ein gültiges Objekt vorliegt
            // sowie Leerzeichen entfernen
            if (string.IsNullOrEmpty(st)
                || mo == null)
            {
                return;
            }

            st = st.Trim();
            if (st == string.Empty)
            {
                return;
            }

            st = AdaptInputString(st);

            // überprüfen, ob nur in den bestehenden Tokens 
            // Punkte, eckige Klammern oder runde Klammern sind
            // da der Scanner sonst eine Exception wirft
            if (!CheckInput(st) && ParseDirectAddress(st) == null)
            {
                return;
            }

            // und anzeigen
            if (_cbName.ControlText != st
                || _guidLastScope != mo.ObjectGuid)
            {
                _guidLastScope = mo.ObjectGuid;
                _cbName.ControlText = st;
                // A null scope item makes FillCrossRefTable use the active application. Because
                // the object GUID is not empty, CreateCrossReferenceNodes still chooses the
                // signature search limited to this object.
                FillCrossRefTable(st, new Tuple<Guid, int>(mo.ObjectGuid, mo.ProjectHandle), null, false, false);
            }
        }

        /// <summary>
        /// Applies the same normalisation and checks as manual input to dragged string data. It
        /// returns null for missing, empty or invalid text, which the drag handlers treat as "do
        /// not accept".
        /// </summary>
        private string GetDragData(DragEventArgs e)
        {
            if (e == null || e.Data == null)
            {
                return null;
            }

            if (!e.Data.GetDataPresent(DataFormats.StringFormat))
            {
                return null;
            }

            string stName = e.Data.GetData(DataFormats.StringFormat) as string;
            if (stName == null)
            {
                return null;
            }

            stName = stName.Trim();
            if (stName == string.Empty)
            {
                return null;
            }

            stName = AdaptInputString(stName);

            // überprüfen, ob nur in den bestehenden Tokens 
            // Punkte, eckige Klammern oder runde Klammern sind
            // da der Scanner sonst eine Exception wirft
            if (!CheckInput(stName) && ParseDirectAddress(stName) == null)
            {
                return null;
            }

            return stName;
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            if (GetDragData(e) == null)
            {
                return;
            }

            // Leaving Effect unset keeps the default of no drop, so the cursor shows that invalid
            // data cannot be dropped.
            e.Effect = DragDropEffects.Copy;
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (GetDragData(e) == null)
            {
                return;
            }

            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Eingabe des DragenDrop-Komponente bearbeiten.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            // The dropped name goes into the history and into the name combo box.
            string stName = GetDragData(e);

            if(stName == null || stName == string.Empty)
                return;

            e.Effect = DragDropEffects.Copy;
            AddToHistory(stName);

            // und in Combobox schreiben
            _cbName.ControlText = stName;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                Guid guidObject = Guid.Empty;
                int nProjectHandle = -1;

                IEditorView sourceView = APEnvironment.Engine.Frame.EditorViewInFront;
                if (sourceView != null)
                {
                    IMetaObject mo = sourceView.Editor.GetObjectToRead();
                    guidObject = mo.ObjectGuid;
                    nProjectHandle = mo.ProjectHandle;
                }                

            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Steps through the rows: 0 re-shows the last selected row (or row 0 if none), +1 moves
        /// forward and -1 moves back, wrapping at both ends. With 5 rows and row 4 activated, +1
        /// gives 5, which wraps to 0; with row 0 activated, -1 gives -1, which wraps to 4. If no
        /// row is activated, the last selected row is shown without stepping; with no selection
        /// either, forward starts at 0 and backward at 4.
        /// </summary>
        private void ShowNext(int nDirection)
        {
            int nChildCount = _modelView.ChildCount;

            // noch trockengelaufen
            if (nChildCount <= 0)
                return;

            int nSelectIndex = -1;

            if (nDirection == 0)
            {
                // Item mit Zeilenmarker oder an Position "0"
                CrossRefNode node = GetSelectedNode(true);
                if (node == null)
                    nSelectIndex = 0;
                else
                    nSelectIndex = _modelView.GetIndex(node);
            }
            else
            {
                bool bFirstDoubleClicked = false;
                CrossRefNode node = GetActivatedNode();
                if (node == null)
                {
                    bFirstDoubleClicked = true;
                    node = GetSelectedNode(true);
                }

                // ...suche zwischen activierten Eintrag
                if (node != null)
                    nSelectIndex = _modelView.GetIndex(node);

                // zwischen dem ersten Element (Anzeige der ersten Position)
                // und dem letzten Element unterscheiden
                if (nDirection < 0)
                {
                    // 'gerade aktiviert...', nächstes Element von hinten
                    // ansonsten nach Return erstes Element von hinten
                    if (!bFirstDoubleClicked)
                        nSelectIndex--;
                    // wenn keine Items mehr vorhanden
                    if (nSelectIndex < 0)
                        nSelectIndex = nChildCount - 1;
                }
                else
                {
                    // 'gerade aktiviert...', nächstes Element
                    // ansonsten nach Return erstes Element
                    if (!bFirstDoubleClicked)
                        nSelectIndex++;
                    // Index auf Liste zurücksetzen
                    if (nSelectIndex >= nChildCount)
                        nSelectIndex = 0;
                    // falls ersten Doppelklick machen...
                    if (nSelectIndex < 0)
                        nSelectIndex = 0;
                }
            }

            // MultiSelect is switched off while the row is selected and switched back on in
            // finally. ShowCrossRefPosition then opens the row that was just selected, since it
            // reads the first selected node.
            try
            {
                // nur eine Selektion zugelassen
                _treeTableView.MultiSelect = false;
                // aktuellen Node markieren -> sichtbar machen, wenn nicht bereits geschehen
                TreeTableViewNode node = _treeTableView.Nodes[nSelectIndex];
                node.Selected = true;
                node.EnsureVisible(0);
                // Position des Symbols im Code markieren, falls vorhanden
                ShowCrossRefPosition();
            }
            finally
            {
                _treeTableView.Focus();
                // Multiselection wieder einschalten
                _treeTableView.MultiSelect = true;
            }


        }
        #region IKeyHandlingView Members
        /// <summary>
        /// Returning true lets the host pass keys to HandleKeyDown and HandleKeyUp before normal
        /// processing.
        /// </summary>
        public bool InterceptKeys
        {
            get { return true; }
        }

        /// <summary>
        /// F4 steps forward, Shift+F4 steps back, and F2 jumps to the declaration. Returning true
        /// marks the key as consumed; every other key returns false and is processed normally.
        /// </summary>
        public bool HandleKeyDown(KeyEventArgs e)
        {
            // F4
            if (e.KeyCode == Keys.F4)
            {
                if (e.Shift)
                {
                    ShowNext(-1);
                }
                else
                {
                    ShowNext(1);
                }
                return true;
            }
            // F2
            if (e.KeyCode == Keys.F2)
            {
                this.GoToDeclaration();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Swallows the key-up of F4 and F2 as well, so the key-down and key-up of these shortcuts
        /// are handled together.
        /// </summary>
        public bool HandleKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F4 || e.KeyCode == Keys.F2)
            {
                return true;
            }
            return false;
        }

        #endregion

        private void _btShowCurrent_Activate(object sender, EventArgs e)
        {
            ShowNext(0);
        }

        private void _btShowPrevious_Activate(object sender, EventArgs e)
        {
            ShowNext(-1);
        }

        private void _btShowNext_Activate(object sender, EventArgs e)
        {
            ShowNext(1);
        }

        private void _btGoToDefinition_Activate(object sender, EventArgs e)
        {
            this.GoToDeclaration();
        }

        /// <summary>
        /// Uses the last selected row. Rows from libraries, from other-language libraries, or
        /// without access info do nothing. A row that is itself a declaration is simply shown
        /// through ShowNext(0). Other rows ask the node for the declaration's object and position
        /// and open that object with Guid.Empty as view factory; the text is selected only if a
        /// position came back.
        /// </summary>
        private void GoToDeclaration()
        {
            CrossRefNode node = GetSelectedNode(true /*für den Fall der Fälle*/);
            if (node == null)
                return;

            IAccessInfo ai = node.AccessInfo;
            if (ai == null || ai.Access == AccessFlag.Library || ai.Access == AccessFlag.OtherLanguagelib)
                return;

            if (ai.Access == AccessFlag.Declaration)
            {
                // Zugriff auf Deklaration -> zu diesem Zugriff (symbol am lebenden Objekt lesen)
                this.ShowNext(0);
                return;
            }
            
            IMetaObjectStub mo = null;
            ISourcePosition sp = node.GetDeclarationPosition(out mo);

            if (mo != null)
            {
                IEditorView sourceView = APEnvironment.Engine.Frame.OpenEditorView(mo, Guid.Empty);
                if (sourceView != null && sp != null)
                    sourceView.Select(sp.PositionCombination,(int)sp.Length);
            }
            _treeTableView.Focus();
        }

        private void OnPrintCrossRef(object sender, EventArgs e)
        {
            // Prints the model's rows with the trimmed search text passed along.
            _modelView.Print(_cbName.ControlText.Trim());
        }
        
        /// <summary>
        /// Die Breite der Spalten an die Breite der CrossReferenceView anpassen
        /// </summary>
        /// <param name="sender">Objekt, das das Ereignis auslöst</param>
        /// <param name="e">Das Argument, das mit diesem Ereignis übergeben wird</param>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            // wenn "verschwunden"
            int nSizeWidth = 500;
            if (_treeTableView.Width > 0)
                nSizeWidth = _treeTableView.Width;

            for (int i = 0; i < _treeTableView.Columns.Count; ++i)
            {
                switch (i)
                {
                    case 0:
                        _treeTableView.Columns[0].Width = (int)(nSizeWidth * 0.15);
                        break;
                    case 1:
                        _treeTableView.Columns[1].Width = (int)(nSizeWidth * 0.15);
                        break;
                    case 2:
                        _treeTableView.Columns[2].Width = (int)(nSizeWidth * 0.08);
                        break;
                    case 3:
                        _treeTableView.Columns[3].Width = (int)(nSizeWidth * 0.13);
                        break;
                    case 4:
                        _treeTableView.Columns[4].Width = (int)(nSizeWidth * 0.07);
                        break;
                    case 5:
                        _treeTableView.Columns[5].Width = (int)(nSizeWidth * 0.08);
                        break;
                    case 6:
                        _treeTableView.Columns[6].Width = (int)(nSizeWidth * 0.12);
                        break;
                    case 7:
                        _treeTableView.Columns[7].Width = (int)(nSizeWidth * 0.20);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// EventHandler für SelectionChanged definieren
        /// </summary>
        /// <param name="sender">Objekt, dass das Ereignis ausgelöst hat</param>
        /// <param name="e">EventArgs</param>

        #region SelectionChanged
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            CrossRefNode node = this.GetSelectedNode(false);
            if (node == null)
            {
                _btGoToDefinition.Enabled = false;
                return;
            }

            IAccessInfo ai = node.AccessInfo;
            if (ai == null || ai.Access == AccessFlag.Library || ai.Access == AccessFlag.OtherLanguagelib)
            {
                _btGoToDefinition.Enabled = false;
                return;
            }
            if (ai.Access == AccessFlag.Declaration)
            {
                _btGoToDefinition.Enabled = true;
                return;
            }
            
            IMetaObjectStub mo = null;
            if (node.GetDeclarationPosition(out mo) != null || mo != null)
            {
                _btGoToDefinition.Enabled = true;
                return;
            }
            _btGoToDefinition.Enabled = false;
        }
        #endregion
        #endregion

        #region Hilfsmethoden
        /// <summary>
        /// Fügt neuen String am Anfang der Liste der bisher eingegebenen Namen ein, Duplikate werden entfernt.
        /// </summary>
        private void AddToHistory(string stName)
        {
            // leere Strings nicht speichern
            if (stName.Trim() == string.Empty)
            {
                return;
            }

            ComboBox.ObjectCollection cbHistory = _cbName.ComboBox.Items;
		    
            // ggf. vorhandenen Eintrag löschen
            int nPos = cbHistory.IndexOf(stName);
            if (nPos >= 0)
            {
                cbHistory.RemoveAt(nPos);
            }
            // neuen Eintrag am Anfang einfügen
            cbHistory.Insert(0, stName);
            
            // letzten Eintrag löschen wenn Lust zu viele Einträge
            if (cbHistory.Count > 20)
            {
                cbHistory.RemoveAt(cbHistory.Count - 1);
            }
        }
        
        /// <summary>
        /// Schaltet Navigationsknöpfe auf Enabled oder Disabled
        /// </summary>
        private void EnableNavigationButtons()
        {
            int nCount = _modelView.ChildCount;
            if (nCount == 0)
            {
                _btShowCurrent.Enabled = false;
                _btShowPrevious.Enabled = false;
                _btShowNext.Enabled = false;
            }
            else if (nCount == 1)
            {
                _btShowCurrent.Enabled = true;
                _btShowPrevious.Enabled = false;
                _btShowNext.Enabled = false;
            }
            else
            {
                _btShowCurrent.Enabled = true;
                _btShowPrevious.Enabled = true;
                _btShowNext.Enabled = true;
            }
            _btGoToDefinition.Enabled = false;
        }

        /// <summary>
        /// Returns UnkownOperator for an empty GUID or when no signature is found.
        /// DisplayCrossReferences uses the result to keep programs out of the scope list.
        /// </summary>
        private Operator GetPOUType(Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
                return Operator.UnkownOperator;

            IPreCompileContext PreCompileContext = null;
            ISignature ecsig = APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out PreCompileContext);

            if (ecsig == null)
                return Operator.UnkownOperator;

            return ecsig.POUType;
        }

        /// <summary>
        /// Chooses the query by GUID: with both GUIDs empty the whole project is searched, with or
        /// without source libraries depending on the flag. A non-empty object GUID selects the
        /// signature search and takes precedence over the application GUID, which is used only when
        /// no object is given. The regex and name overloads follow the same order; the name
        /// overload also passes an empty string as second argument.
        /// </summary>
        private LList<CrossRefNode> CreateCrossReferenceNodes(Regex regex, Guid guidObject, Guid guidActiveApplication, bool bIncludeSourceLibs)
        {
            IList<ICrossReferenceNode> rawCrossReferenceNodes = null;

            if (guidObject == Guid.Empty && guidActiveApplication == Guid.Empty)
            {
                if (bIncludeSourceLibs)
                {
                    // fuer das gesamte Projekt inkl. der ausgelagerten Bibliothekseintraege

                    rawCrossReferenceNodes =
                        APEnvironment.CrossReferenceService
                            .GetCrossReferenceNodesWithinProjectAndSourceLibraries(regex,
                                                                                   guidObject,
                                                                                   CrossReferenceView.CR_TYPE,
                                                                                   CrossReferenceView.CR_OCCURENCE,
                                                                                   CrossReferenceView.CR_MATCH_TYPE);
                }
                else
                {
                    // fuer das gesamte Projekt aber ohne die ausgelagerten Bibliothekseintraege

                    rawCrossReferenceNodes =
                        APEnvironment.CrossReferenceService
                            .GetCrossReferenceNodesWithinProject(regex,
                                                                 guidObject,
                                                                 CrossReferenceView.CR_TYPE,
                                                                 CrossReferenceView.CR_OCCURENCE,
                                                                 CrossReferenceView.CR_MATCH_TYPE);
                }
            }
            else if (guidObject != Guid.Empty)
                rawCrossReferenceNodes =
                    APEnvironment.CrossReferenceService
                        .GetCrossReferenceNodesWithinSignature(regex,
                                                               guidObject,
                                                               CrossReferenceView.CR_TYPE,
                                                               CrossReferenceView.CR_OCCURENCE,
                                                               CrossReferenceView.CR_MATCH_TYPE,
                                                               guidObject);
            else if (guidActiveApplication != Guid.Empty)
                rawCrossReferenceNodes = 
                    APEnvironment.CrossReferenceService
                        .GetCrossReferenceNodesWithinApplication(regex,
                                                                 guidObject, 
                                                                 CrossReferenceView.CR_TYPE, 
                                                                 CrossReferenceView.CR_OCCURENCE, 
                                                                 CrossReferenceView.CR_MATCH_TYPE,
                                                                 guidActiveApplication);

            return ConvertCrossReferenceNodes(rawCrossReferenceNodes);
        }

        private LList<CrossRefNode> CreateCrossReferenceNodes(string stName, Guid guidObject, Guid guidActiveApplication, bool bIncludeSourceLibs)
        {
            IList<ICrossReferenceNode> rawCrossReferenceNodes = null;

            if (guidObject == Guid.Empty && guidActiveApplication == Guid.Empty)
            {
                if (bIncludeSourceLibs)
                {
                    // fuer das gesamte Projekt inkl. der ausgelagerten Bibliothekseintraege

                    rawCrossReferenceNodes =
                        APEnvironment.CrossReferenceService
                            .GetCrossReferenceNodesWithinProjectAndSourceLibraries(stName,
                                                                                   string.Empty,
                                                                                   guidObject,
                                                                                   CrossReferenceView.CR_TYPE,
                                                                                   CrossReferenceView.CR_OCCURENCE,
                                                                                   CrossReferenceView.CR_MATCH_TYPE);
                }
                else
                {
                    // fuer das gesamte Projekt aber ohne die ausgelagerten Bibliothekseintraege

                    rawCrossReferenceNodes =
                        APEnvironment.CrossReferenceService
                            .GetCrossReferenceNodesWithinProject(stName,
                                                                 string.Empty,
                                                                 guidObject,
                                                                 CrossReferenceView.CR_TYPE,
                                                                 CrossReferenceView.CR_OCCURENCE,
                                                                 CrossReferenceView.CR_MATCH_TYPE);
                }
            }
            else if (guidObject != Guid.Empty)
            {
                // fuer das Portable Object

                rawCrossReferenceNodes =
                    APEnvironment.CrossReferenceService
                        .GetCrossReferenceNodesWithinSignature(stName,
                                                               string.Empty,
                                                               guidObject,
                                                               CrossReferenceView.CR_TYPE,
                                                               CrossReferenceView.CR_OCCURENCE,
                                                               CrossReferenceView.CR_MATCH_TYPE,
                                                               guidObject);
            }
            else if (guidActiveApplication != Guid.Empty)
            {
                // fuer die gesamte aktive Applikation

                rawCrossReferenceNodes =
                    APEnvironment.CrossReferenceService
                        .GetCrossReferenceNodesWithinApplication(stName,
                                                                 string.Empty,
                                                                 guidObject,
                                                                 CrossReferenceView.CR_TYPE,
                                                                 CrossReferenceView.CR_OCCURENCE,
                                                                 CrossReferenceView.CR_MATCH_TYPE,
                                                                 guidActiveApplication);
            }

            return ConvertCrossReferenceNodes(rawCrossReferenceNodes);
        }

        /// <summary>
        /// Wraps each raw node together with its index in the service's result order. A null result
        /// becomes an empty list, so callers can sort and iterate without a null check.
        /// </summary>
        private LList<CrossRefNode> ConvertCrossReferenceNodes(IList<ICrossReferenceNode> rawNodes)
        {
            var crNodes = new LList<CrossRefNode>();

            if (rawNodes != null)
            {
                for (int i = 0; i < rawNodes.Count; i++)
                {
                    crNodes.Add(new CrossRefNode(rawNodes[i], i));
                }
            }

            return crNodes;
        }

        /// <summary>
        /// Dargestellte Daten zurücksetzen, Ausgabe aller Cross-References
        /// </summary>
        private void DisplayCrossReferences(LList<CrossRefNode> alNodes, Tuple<Guid, int> pouObject, ScopeComboBoxItem lbiSelected, bool bWithWildcards, bool bCreateScopesForPOUs)
        {
            try
            {
                _treeTableView.BeginUpdate();

                // alle alten Werte löschen
                _modelView.Clear();

                // Speicher für potentiellen Scope vorbereiten
                HashSet<Tuple<Guid, int>> hsPouCrNodeGuids = new HashSet<Tuple<Guid, int>>();


                CrossRefComparer.s_bWithWildcards = bWithWildcards;
                alNodes.Sort(CrossRefComparer.sCompare);

                LList<CrossRefNode> alVisibleNodes = new LList<CrossRefNode>();
                foreach (CrossRefNode node in alNodes)
                {
                    // Eintrag gemäß Settings nur bei Sichtbarkeit anzeigen
                    if (node.Visible)
                    {
                        alVisibleNodes.Add(node);
                    }

                    // Deklarationen als potentiellen Scope merken
                    if (node.AccessInfo != null && node.AccessInfo.Access == AccessFlag.Declaration && node.ObjectGuid != Guid.Empty)
                    {
                        AddCrNodeGuid(hsPouCrNodeGuids, node);
                    }

                    // direkte Adressen ebenfalls als Scope merken
                    string stNameText = node.GetNameText();
                    if (!string.IsNullOrEmpty(stNameText) && stNameText.StartsWith("%"))
                    {
                        AddCrNodeGuid(hsPouCrNodeGuids, node);
                    }
                }

                // alle Zeilen in neues Array laden
                CrossRefNode[] rows = new CrossRefNode[alVisibleNodes.Count];
                alVisibleNodes.CopyTo(rows, 0);
                // und in die View kopieren
                _modelView.SetRootNodes(rows);

                //  Scope unten an der View vorbelegen
                if (lbiSelected == null || lbiSelected.ObjectGuid == Guid.Empty)
                {
                    int nProjectHandle = pouObject.Item2;
                    Guid guidOnlyOne = pouObject.Item1;
                    FillScopeComboBox();
                    ComboBox.ObjectCollection lbi = _cbScope.ComboBox.Items;
                    foreach (Tuple<Guid, int> poudata in hsPouCrNodeGuids)
                    {
                        Guid guidPou = poudata.Item1;
                        int nHandle = poudata.Item2;
                        if (guidOnlyOne != guidPou && GetPOUType(guidPou) != Operator.Prg)
                            lbi.Add(new ScopeComboBoxItem(nHandle, guidPou));
                    }

                    if (guidOnlyOne != Guid.Empty)
                    {
                        ScopeComboBoxItem lbiPou = new ScopeComboBoxItem(nProjectHandle, guidOnlyOne);
                        lbi.Add(lbiPou );
                        _cbScope.ComboBox.SelectedItem = lbiPou;
                    }
                    else
                    {
                        _cbScope.ComboBox.SelectedItem = lbiSelected;
                    }
                }
            }
            finally
            {
                _treeTableView.EndUpdate();
                EnableNavigationButtons();
            }
        }

        /// <summary>
        /// The key is the PositionGuid when set, otherwise the ObjectGuid, so a method or action is
        /// recorded as its own scope rather than as its parent.
        /// </summary>
        private static void AddCrNodeGuid(HashSet<Tuple<Guid, int>> hsDeclarationGuids, CrossRefNode crNode)
        {
            // Methoden und Aktionen in den Scope einbauen
            Tuple<Guid, int> tDeclarationData = null;

            if (crNode.PositionGuid != Guid.Empty)
            {
                tDeclarationData = new Tuple<Guid, int>(crNode.PositionGuid, crNode.ProjectHandle);
            }
            else
            {
                tDeclarationData = new Tuple<Guid, int>(crNode.ObjectGuid, crNode.ProjectHandle);
            }

            if (!hsDeclarationGuids.Contains(tDeclarationData))
                hsDeclarationGuids.Add(tDeclarationData);
        }
        
        /// <summary>
        /// CrossReferenceTabelle mit Werten füllen
        /// </summary>
        /// 
        private void FillCrossRefTable(string stSymbol, Tuple<Guid, int> pouObject, ScopeComboBoxItem lbiSelected, bool bAllowWildcards, bool bCreateScopesForPOUs)
        {
            if (_bInFillCrossRefTable)
            {
                return;
            }

            Guid guidObject = pouObject.Item1;
            int nObjectProjectHandle = pouObject.Item2;

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            try
            {
                _bInFillCrossRefTable = true;

                if (bAllowWildcards)
                {
                    this.Cursor = Cursors.WaitCursor;
                }

                Guid guidActiveApplication = Guid.Empty;
                bool bIncludeSourceLibs = false;

                // fuer das aktive Applikationsobjekt
                if (lbiSelected == null || lbiSelected.ActiveApplication)
                {
                    guidActiveApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                }

                // fuer Projekt und ausgelagerte Bibliothekseinträge
                if ((lbiSelected != null && lbiSelected.Global) ||
                     nObjectProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
                {
                    bIncludeSourceLibs = true;
                }

                // Variablenstring von '.'-Zeichen am Anfang und Ende bereinigen
                stSymbol = stSymbol.Trim(new char[] { '.' });                
                
                LList<CrossRefNode> alNodes = null;

                bool bWithWildcards = false;

                try
                {
                    // Wildcards apply only when the caller allows them and the symbol contains '*'
                    // and no '.', the same rule BrowseCrossReference uses. A malformed pattern or
                    // any failing query ends in the catch below and yields an empty table rather
                    // than an error.
                    if (bAllowWildcards && stSymbol.Contains("*")
                        && !stSymbol.Contains("."))
                    {
                        bWithWildcards = true;
                        Regex regex = new Regex(stSymbol.Replace('*', '.'), RegexOptions.IgnoreCase);
                        
                        alNodes =
                            this.CreateCrossReferenceNodes(regex,
                                                           guidObject,
                                                           guidActiveApplication,
                                                           bIncludeSourceLibs);
                    }
                    else
                    {
                        alNodes =
                            this.CreateCrossReferenceNodes(stSymbol,
                                                           guidObject,
                                                           guidActiveApplication,
                                                           bIncludeSourceLibs);
                    }
                }
                catch
                {
                    alNodes = new LList<CrossRefNode>();
                }

                alNodes = FilterNodes(alNodes);

                DisplayCrossReferences(alNodes, pouObject, lbiSelected, bWithWildcards, bCreateScopesForPOUs);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                _bInFillCrossRefTable = false;
            }
        }

        /// <summary>
        /// Returns a new list and leaves the input unchanged. Because of the short-circuit OR,
        /// filters after the first one that returns true are not called for that node.
        /// </summary>
        private LList<CrossRefNode> FilterNodes(LList<CrossRefNode> nodes)
        {
            LList<CrossRefNode> filteredNodes = new LList<CrossRefNode>();
            bool hasFilter = _isNodeToBeRemoved != null;

            foreach (CrossRefNode node in nodes)
            {
                bool isToBeFiltered = false;

                if (hasFilter)
                {
                    foreach (Func<ITreeTableNode, bool> saveFilter in _isNodeToBeRemoved.GetInvocationList().OfType<Func<ITreeTableNode, bool>>())
                    {
                        isToBeFiltered = isToBeFiltered || saveFilter(node);
                    }
                }

                if (!isToBeFiltered)
                {
                    filteredNodes.Add(node);
                }
            }

            return filteredNodes;
        }

        /// <summary>
        /// Uses the application's precompile context when no object is given, and otherwise the
        /// context of the application that contains the object. An identifier info is returned only
        /// when exactly one match is found; zero or several matches give null.
        /// </summary>
        public static IIdentifierInfo GetIdentInfo(string stName, Guid guidObject, Guid guidApplication)
        {
            IProject prjPrimary = APEnvironment.Engine.Projects.PrimaryProject;
            if (prjPrimary == null)
                return null;

            IPreCompileContext ctx = null;
            if (guidObject == Guid.Empty)
                ctx = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication);
            else
            {
                ctx = GetPreCompileContext(guidObject, prjPrimary.Handle);
            }

            var idenyInfos = ctx.GetIdentifierInfo(guidObject, stName);
            if (idenyInfos != null && idenyInfos.Length == 1)
            {
                return idenyInfos[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Walks up the parent chain, starting at the object's parent, until it reaches an object
        /// whose type implements IApplicationObject. It returns Guid.Empty when the object is
        /// missing, a parent stub cannot be found, or the root is reached without finding an
        /// application.
        /// </summary>
        public static Guid GetApplicationGuid(Guid objectGuid, int nProjectHandle)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                return Guid.Empty;

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            if (mo == null)
                return Guid.Empty;

            Guid guidParentGuid = mo.ParentObjectGuid;
            while (guidParentGuid != Guid.Empty)
            {
                IMetaObjectStub moParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, guidParentGuid);
                if (moParent == null)
                    return Guid.Empty;

                if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(moParent.ObjectType))
                    return moParent.ObjectGuid;

                guidParentGuid = moParent.ParentObjectGuid;
            }

            return Guid.Empty;
        }

        public static IPreCompileContext GetPreCompileContext(Guid objectGuid, int nProjectHandle)
        {
            var guidApplicationGuid = GetApplicationGuid(objectGuid, nProjectHandle);
            return APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplicationGuid);
        }

        /// <summary>
        /// Parses the text as an operand and returns its direct address only if it is an address
        /// expression. This accepts inputs such as "%" addresses that CheckInput rejects because of
        /// their non-identifier tokens.
        /// </summary>
        private IDirectVariable ParseDirectAddress(string st)
        {
            s_scanner.Initialize(st);
            IExpression exp = s_parser.ParseOperand();
            if (exp != null && exp is IAddressExpression)
            {
                return (exp as IAddressExpression).DirectAddress;
            }

            return null;

        }

        /// <summary>
        /// Accepts only dotted identifier paths with optional parentheses and dereference
        /// operators. At bracket depth 0, only identifiers, '.' and the deref operator are allowed;
        /// anything inside parentheses is skipped. "a.b" and "f(1+2)" pass, while "a+b" and "3"
        /// fail. Scanning stops at the first token of type Unknown, and texts longer than 300
        /// characters are rejected before scanning.
        /// </summary>
        private bool CheckInput(string st)
        {
            // Test wegen Geschwindigkeitsbegrenzung für hierfür zuständige Assembly

            if (st.Length > 300)
            {
                return false;
            }
            else
            {
                // Punkte und runde Klammern erlaubt, Leerzeichen auch
                st = st.Trim();
                s_scanner.Initialize(st);
                IToken tk;
                int nBracketCount = 0;
                while (s_scanner.GetNext(out tk) != TokenType.Unknown)
                    if (tk.Type == TokenType.Operator)
                    {
                        Operator op = s_scanner.GetOperator(tk);
                        if (op == Operator.BeginParenthesis)
                            nBracketCount++;
                        else if (op == Operator.EndParenthesis)
                            nBracketCount--;
                        else if (nBracketCount == 0 && op != Operator.Dot
                                && op != Operator.Deref)
                            return false;
                    }
                    else if (nBracketCount == 0 && tk.Type != TokenType.Identifier)
                        return false;

                return true;
            }
        }

        private LList<string> ParseInputString(string st)
        {
            var components = new LList<string>();
            s_scanner.Initialize(st);
            IToken tk;
            int nBracketCount = 0;
            while (s_scanner.GetNext(out tk) != TokenType.Unknown)
            {
                if (tk.Type == TokenType.Operator)
                {
                    Operator op = s_scanner.GetOperator(tk);
                    if (op == Operator.BeginParenthesis)
                    {
                        nBracketCount++;
                        continue;
                    }
                    if (op == Operator.EndParenthesis)
                    {
                        nBracketCount--;
                        continue;
                    }
                }
                if (nBracketCount == 0 && tk.Type == TokenType.Identifier)
                    components.Add(s_scanner.GetIdentifier(tk));
            }
            return components;
        }

        /// <summary>
        /// Den letzten Punkt samt dahintersteheder ggf. Dateizeile abschneiden
        /// Gleichzeitig einige Extras rausfiltern
        /// </summary>
        private string AdaptInputString(string st)
        {
            int nBeginIndex = st.LastIndexOf('.');

            // falls z.B. eine direktadresse eingetragen wird
            // darf der Punkt nicht abgeschnitten werden, deswegen
            // wird die indexposition des Symbols eins weitergeschoben
            if (nBeginIndex > 0 && !st.StartsWith("%"))
            {
                uint num;
                if (uint.TryParse(st.Substring(nBeginIndex).TrimStart(new char[] { '.' }), out num))
                    st = st.Remove(nBeginIndex);
            }


            return st;
        }

        private bool IsFromUserDefType(IType type, string stType, int iDepth)
        {
            if (iDepth > 5 || type == null)
                return false;
            iDepth++;
            if (type.Class == TypeClass.Array)
            {
                var arrayType = type as IArrayType;
                return IsFromUserDefType(arrayType.Base, stType, iDepth);
            }
            else if (type.Class == TypeClass.Pointer)
            {
                var ptrType = type as IPointerType;
                return IsFromUserDefType(ptrType.Base, stType, iDepth);
            }
            else if (type.Class == TypeClass.Typedef || type.Class == TypeClass.Struct)
            {
                if (type.ToString().ToUpperInvariant() == stType.ToUpperInvariant())
                    return true;
                return false;
            }
            return false;
        }
        #endregion

        #region Objekte in anderem Projekt
        /// <summary>
        /// The rows refer to objects of the old project, so the model is cleared. The history and
        /// scope list are kept.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Browser löschen falls Projekt geändert wird
            _modelView.Clear();
        }
        #endregion

        #region ILegacyCrossReferenceView

        /// <summary>
        /// Sets the colour only on the direct children of this control, the toolbar and the tree,
        /// not on nested controls.
        /// </summary>
        public void ActivateCustomColor(Color customcolor)
        {
            Control element = this.Control;

            if (element != null)
            {
                foreach (Control childElement in element.Controls)
                {
                    childElement.BackColor = customcolor;
                }
            }
        }

        /// <summary>
        /// Replaces the caption and description that were loaded from the resources during
        /// construction.
        /// </summary>
        public void InitializeCustomTexts(string caption, string description)
        {
            this._stCaption = caption;
            this._stDescription = description;
        }
        #endregion

        /// <summary>
        /// Entry in the scope combo box. The sentinel handles -1, -2 and -3 with Guid.Empty set
        /// exactly one of the global, active application or project flags. Any other pair looks up
        /// an object stub; if that throws, the stub stays null. ComboBox shows ToString, which
        /// falls back to "???" when neither a stub nor a flag is set.
        /// </summary>
        private class ScopeComboBoxItem
        {
            private IMetaObjectStub _mos;
            public ScopeComboBoxItem(int nProjectHandle, Guid guidObject)
            {
                try
                {
                    if (nProjectHandle == -1 && guidObject == Guid.Empty)
                    {
                        _bGlobal = true;
                    }
                    else if (nProjectHandle == -2 && guidObject == Guid.Empty)
                    {
                        _bActiveApplication = true;
                    }
                    else if (nProjectHandle == -3 && guidObject == Guid.Empty)
                    {
                        _bProject = true;
                    }
                    else
                    {
                        _mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
                    }
                }
                catch (Exception)
                {
                    _mos = null;
                }
            }

            public Guid ObjectGuid
            {
                get
                {
                    if (_mos != null)
                        return _mos.ObjectGuid;
                    return Guid.Empty;
                }
            }

            internal int ProjectHandle
            {
                get
                {
                    if (_mos != null)
                        return _mos.ProjectHandle;
                    // Items without a stub, including the three sentinel items, report -1 here and
                    // Guid.Empty as ObjectGuid.
                    return -1;
                }
            }

            public override string ToString()
            {
                if (_mos != null)
                    return _mos.Name;
                else if (_bGlobal)
                    return CrossReferenceView.I18N("AllScopes");
                else if (_bActiveApplication)
                    return CrossReferenceView.I18N("ActiveApplicationScope");
                else if (_bProject)
                    return CrossReferenceView.I18N("ScopeProject");
                
                return "???";
            }

            private bool _bGlobal;
            private bool _bProject;
            private bool _bActiveApplication;

            public bool ActiveApplication
            {
                get { return _bActiveApplication; }
            }

            internal bool Global
            {
                get { return _bGlobal; }
            }
        }
    }
}
