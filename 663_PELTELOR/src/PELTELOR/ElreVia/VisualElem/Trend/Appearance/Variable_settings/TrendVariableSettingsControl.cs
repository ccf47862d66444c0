/*
 * A Windows Forms control for editing a trend's variables and their visibility expressions in a
 * two-column tree table. The control creates its manager lazily on first access to Manager; the
 * manager builds the table model, and the model's nodes send each edit back to the manager. The
 * manager mirrors every change into the VariableSettings list of the diagram settings working
 * copy, using the variable name as the key. Initialize on the control must run before Manager is
 * read, and the manager's Initialize(IDiagramSettings) must run before any edit. The table keeps
 * an empty placeholder row at its end, and cells are edited in a panel that holds a single-line
 * IEC editor and a "..." button for the input assistant.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.InputAssistant;
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using System.Collections.Generic;
using PELTELOR.ElreVia.IECTextEditor;


namespace PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings
{
    /// <summary>
    /// Hosts a label and the variables table; pressing Delete removes the selected rows through the
    /// model.
    /// </summary>
    internal class TrendVariableSettingsControl : UserControl, ITrendVariableSettingsControl
    {
        public TrendVariableSettingsControl()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Stays null until Manager is first read.
        /// </summary>
        private ITrendVariableSettingsManager _manager;
        private ITraceMgrPacket _traceMgrPacket;
        private Int32 _iProjectHandle;
        private Guid _gdVisu;
        private ETraceMgrPacketConsumer _eConsumer;
        private IDataSourceObject _datasource;
        private String _stApplication;
        private System.ComponentModel.IContainer components;
        private TreeTableView _ttvVariables;
        private Label _label;

        /// <summary>
        /// Stores the context the manager needs and binds the table to the manager's model.
        /// </summary>
        internal void Initialize(ITraceMgrPacket traceMgrPacket, int iProjectHandle, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer, IDataSourceObject datasoure, String stApplication)
        {
            this._traceMgrPacket = traceMgrPacket;
            this._iProjectHandle = iProjectHandle;
            this._gdVisu = gdVisualization;
            this._eConsumer = eConsumer;
            this._datasource = datasoure;
            this._stApplication = stApplication;

            // Reading Manager here creates the manager, which copies the fields set above; if
            // Manager is read before this call, it is built with default values.
            this._ttvVariables.Model = this.Manager.TableModel;
        }

        internal ITrendVariableSettingsManager Manager
        {
            get
            {
                // A later Initialize call does not rebuild the manager, so it keeps the context it
                // was built with.
                if (_manager == null)
                {
                    _manager = new TrendVariableSettingsManager(this, _traceMgrPacket, _eConsumer, _iProjectHandle, _gdVisu,_datasource,_stApplication);
                }
                return this._manager;
            }
        }

        private void _ttvVariables_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                TrendVariableTableNode[] rgNodes;

                // The array has one slot per selected row. Slots for placeholder rows stay null,
                // and RemoveNodes skips null entries; for example, selecting two entries and the
                // placeholder gives a three-slot array with one null.
                rgNodes = new TrendVariableTableNode[_ttvVariables.SelectedNodes.Count];
                for (Int32 i = 0; i < rgNodes.Length; i++)
                {
                    // The cast expects every row in the view to be a TrendVariableTableNode, which
                    // holds as long as the model only adds such nodes.
                    TrendVariableTableNode node = (TrendVariableTableNode)_ttvVariables.GetModelNode(_ttvVariables.SelectedNodes[i]);

                    /// don't allow deletion of the placeholder node
                    if (!node.IsEmpty)
                    {
                        rgNodes[i] = node;
                    }
                }

                ((TrendVariableTableModel)this._ttvVariables.Model).RemoveNodes(rgNodes);
            }
        }

        /// <summary>
        /// Disposes the designer container only when called from Dispose(), not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts come from the form's resources through ApplyResources; MultiSelect lets
        /// Delete act on several rows at once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendVariableSettingsControl));
            this._ttvVariables = new TreeTableView();
            this._label = new Label();
            this.SuspendLayout();
            // 
            // _ttvVariables
            // 
            this._ttvVariables.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvVariables, "_ttvVariables");
            this._ttvVariables.AutoRestoreSelection = false;
            this._ttvVariables.BackColor = SystemColors.Window;
            this._ttvVariables.BorderStyle = BorderStyle.Fixed3D;
            this._ttvVariables.DoNotShrinkColumnsAutomatically = true;
            this._ttvVariables.ForceFocusOnClick = false;
            this._ttvVariables.GridLines = true;
            this._ttvVariables.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttvVariables.ImmediateEdit = true;
            this._ttvVariables.Indent = 20;
            this._ttvVariables.KeepColumnWidthsAdjusted = true;
            this._ttvVariables.Model = null;
            this._ttvVariables.MultiSelect = true;
            this._ttvVariables.Name = "_ttvVariables";
            this._ttvVariables.NoSearchStrings = false;
            this._ttvVariables.OnlyWhenFocused = false;
            this._ttvVariables.OpenEditOnDblClk = true;
            this._ttvVariables.ReadOnly = false;
            this._ttvVariables.Scrollable = true;
            this._ttvVariables.ShowLines = false;
            this._ttvVariables.ShowPlusMinus = false;
            this._ttvVariables.ShowRootLines = false;
            this._ttvVariables.ToggleOnDblClk = false;
            this._ttvVariables.KeyDown += new KeyEventHandler(this._ttvVariables_KeyDown);
            // 
            // _label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            // 
            // TrendVariableSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._label);
            this.Controls.Add(this._ttvVariables);
            this.Name = "TrendVariableSettingsControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Keeps the working copy's VariableSettings list in step with the table. Each lookup finds the
    /// first entry whose variable name matches exactly.
    /// </summary>
    internal class TrendVariableSettingsManager : ITrendVariableSettingsManager
    {
        private ITrendVariableSettingsControl _control;
        private TrendVariableTableModel _model;
        private ETraceMgrPacketConsumer _eConsumer;
        private Int32 _iProjectHandle;
        private Guid _gdVisu;
        private ITraceMgrPacket _traceMgrPacket;
        private IDataSourceObject _datasource;
        private String _stApplication;
        /// <summary>
        /// Set by Initialize(IDiagramSettings). The entry methods dereference it without a check,
        /// so that call must come before any edit.
        /// </summary>
        private IDiagramSettings5 _DiagramSettingsWorkingCopy;

        internal TrendVariableSettingsManager(ITrendVariableSettingsControl Control,ITraceMgrPacket traceMgrPacket, ETraceMgrPacketConsumer eConsumer, Int32 iProjectHandle, Guid gdVisualization, IDataSourceObject datasource, String stApplication)
        {
            _control = Control;
            _traceMgrPacket = traceMgrPacket;
            _eConsumer = eConsumer;
            _iProjectHandle = iProjectHandle;
            _gdVisu = gdVisualization;
            _datasource = datasource;
            _stApplication = stApplication;
            // Builds the model at once, so TableModel is usable right after construction.
            Initialize();
        }

        internal void Initialize()
        {
            string[] arVariables;

            // The flag is true whenever a data source and an application name are given, even if
            // no matching recording is found; in that case arVariables stays null.
            bool bUseRemoteTrendRecording = this.NeedIntellisenseForHMI(out arVariables);
            _model = new TrendVariableTableModel(this, _iProjectHandle, _gdVisu, _traceMgrPacket, bUseRemoteTrendRecording, arVariables);
        }

        public TrendVariableTableModel TableModel
        {
            get { return this._model; }
        }

        public Boolean DialogTabIsVisible
        {
            get
            {
                // The tab is shown only when the compiler version check passes and the consumer is
                // trend recording.
                if (CompilerVersions.GE_V35_12 && _eConsumer == ETraceMgrPacketConsumer.TrendRecording)
                {
                    return true;
                }
                return false; 
            }
        }
    
        public void Initialize(IDiagramSettings DiagramSettingsWorkingCopy)
        {
            // The cast throws InvalidCastException if the settings object does not implement
            // IDiagramSettings5.
            _DiagramSettingsWorkingCopy = (IDiagramSettings5)DiagramSettingsWorkingCopy;
            // Adds one row for each existing entry and then the placeholder row.
            _model.Initialize(_DiagramSettingsWorkingCopy.VariableSettings);
        }

        // This method determines if it is necessary to use the Intellisense depending on an existing remote trend recording
        // In positive case the array of existing variable names will be filled.
        private bool NeedIntellisenseForHMI(out string[] arVariables)
        {
            arVariables = null;
            // Both values are needed to match a recording; without either, the local
            // input-assistant category is used.
            if (_datasource != null && _stApplication != null)
            {
                if (_datasource.LastAdditionalBrowseInfoResult != null)
                {
                    // Looks for a trend recording manager whose Application equals the given
                    // application name.
                    foreach (IAdditionalBrowseInfo AddInfo in _datasource.LastAdditionalBrowseInfoResult)
                    {
                        if (AddInfo is ITrendRecordingManagerInfo)
                        {
                            ITrendRecordingManagerInfo TrendRecordingManagerInfo = (ITrendRecordingManagerInfo)AddInfo;
                            if (TrendRecordingManagerInfo.Application == _stApplication)
                            {
                                ITrendRecordingInfo[] TrendRecordings = TrendRecordingManagerInfo.GetTrendRecordings();
                                if (TrendRecordings != null)
                                {
                                    foreach (ITrendRecordingInfo TrendRecordingInfo in TrendRecordings)
                                    {
                                        // If several recordings share the packet name, the last
                                        // match wins, because arVariables is overwritten on each
                                        // one.
                                        if (TrendRecordingInfo.Name == _traceMgrPacket.PacketName && TrendRecordingInfo is ITrendRecordingInfo2)
                                        {
                                            ITrendRecordingInfo2 TrendRecordingInfo2 = (ITrendRecordingInfo2)TrendRecordingInfo;
                                            arVariables = TrendRecordingInfo2.GetVariables();
                                        }
                                    }
                                }
                            }
                        }                       
                    }
                }
                // Returns true once the data source and application are set, whether or not any
                // variables were found.
                return true;
            }
            return false;
        }

        internal void RemoveEntry(string stVariable)
        {
            if (_DiagramSettingsWorkingCopy.VariableSettings == null)
                return;

            // Returning right after Remove removes only the first match, and the loop does not go
            // on over the changed collection.
            foreach (ITrendVariableDisplayInfo DisplayInfo in _DiagramSettingsWorkingCopy.VariableSettings)
            {
                if (DisplayInfo.VariableName == stVariable)
                {
                    _DiagramSettingsWorkingCopy.VariableSettings.Remove(DisplayInfo);
                    return;
                }            
            }
        }

        internal void AddEntry(String stVariable, String stVisibility)
        {
            // Creates an empty list when there is none yet; the next line reads VariableSettings
            // again to get it. Duplicates are not checked here, because
            // TrendVariableTableNode.ValidVariable rejects them first.
            if (_DiagramSettingsWorkingCopy.VariableSettings == null)
                _DiagramSettingsWorkingCopy.RefreshVariableSettings(new List<ITrendVariableDisplayInfo>());

            _DiagramSettingsWorkingCopy.VariableSettings.Add(new TrendVariableDisplayInfo(stVariable, stVisibility));
        }

        /// <summary>
        /// Updates the first entry with that name. Nothing happens if there is no list or no match.
        /// </summary>
        internal void ChangeVisibilityValue(string stKeyVariableName, string stNewValueForVisibility)
        {
            if (_DiagramSettingsWorkingCopy.VariableSettings == null)
                return;

            foreach (ITrendVariableDisplayInfo DisplayInfo in _DiagramSettingsWorkingCopy.VariableSettings)
            {
                if (DisplayInfo.VariableName == stKeyVariableName)
                {
                    DisplayInfo.VisibilityValue = stNewValueForVisibility;
                    return;
                }            
            }
        }

        /// <summary>
        /// Renames the first entry with the old name. Nothing happens if there is no list or no
        /// match.
        /// </summary>
        internal void ChangeVariableName(string stKeyVariableName, string stNewVariableName)
        {
            if (_DiagramSettingsWorkingCopy.VariableSettings == null)
                return;

            foreach (ITrendVariableDisplayInfo DisplayInfo in _DiagramSettingsWorkingCopy.VariableSettings)
            {
                if (DisplayInfo.VariableName == stKeyVariableName)
                {
                    DisplayInfo.VariableName = stNewVariableName;
                    return;
                }            
            }
        }

        /// <summary>
        /// Returns true when there is no list or no entry has that name. String == is ordinal and
        /// case-sensitive, so "Var" and "var" count as different names.
        /// </summary>
        internal bool NodeVariableIsNotYetUsed(string stVariable)
        {
            if (_DiagramSettingsWorkingCopy.VariableSettings == null)
                return true;

            foreach (ITrendVariableDisplayInfo DisplayInfo in _DiagramSettingsWorkingCopy.VariableSettings)
            {
                if (DisplayInfo.VariableName == stVariable)
                    return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Two flat columns: the variable (index 0) and the visibility value (index 1). The order of
    /// AddColumn calls must match the COLIDX constants in TrendVariableTableNode.
    /// </summary>
    internal class TrendVariableTableModel : DefaultTreeTableModel
    {
        private TrendVariableSettingsManager _manager;

        internal TrendVariableTableModel(TrendVariableSettingsManager manager, int iProjectHandle, Guid gdVisualization, ITraceMgrPacket traceMgrPacket, bool bUseRemoteTrendRecording, string[] arVariables)
        {
            _manager = manager;

            TextBoxTreeTableViewEditorWithIntellisense Editor;
            // For a remote recording, the category gets the recording's variable list, which may
            // be null; otherwise it gets only the packet name.
            if (bUseRemoteTrendRecording)
            {
                AvailableTrendVariableInputAssistantCategory remoteCategory = new AvailableTrendVariableInputAssistantCategory(traceMgrPacket.PacketName,arVariables);
                IInputAssistantCategory[] Category1 = new IInputAssistantCategory[1] { remoteCategory };
                Editor = new TextBoxTreeTableViewEditorWithIntellisense(iProjectHandle, gdVisualization, Category1);
            }
            else
            {
                AvailableTrendVariableInputAssistantCategory localCategory = new AvailableTrendVariableInputAssistantCategory(traceMgrPacket.PacketName);
                IInputAssistantCategory[] Category2 = new IInputAssistantCategory[1] { localCategory };
                Editor = new TextBoxTreeTableViewEditorWithIntellisense(iProjectHandle, gdVisualization, Category2);
            }

            this.AddColumn(Strings.Variable, HorizontalAlignment.Left, new LabelTreeTableViewRendererColumnWidth(), Editor, true);

            // The visibility column offers expression categories for this project and
            // visualization.
            Editor = new TextBoxTreeTableViewEditorWithIntellisense(iProjectHandle, gdVisualization, CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(iProjectHandle, gdVisualization));
            this.AddColumn(Strings.VisibilityValue, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, Editor, true);
        }

        /// <summary>
        /// Rows are filled first so the placeholder ends up as the last row.
        /// </summary>
        internal void Initialize(IEnumerable<ITrendVariableDisplayInfo> VariableSettings)
        {
            FillTableWithValues(VariableSettings);
            AddNewEditRow();
        }

        internal void FillTableWithValues(IEnumerable<ITrendVariableDisplayInfo> VariableSettings)
        {
            foreach (ITrendVariableDisplayInfo DisplayInfo in VariableSettings)
            {
                TrendVariableTableNode node = new TrendVariableTableNode(this, DisplayInfo.VariableName , DisplayInfo.VisibilityValue);
                this.AddRootNode(node);
            }
        }

        internal void AddNewEditRow()
        {
            /// add empty editing node
            TrendVariableTableNode editNode = new TrendVariableTableNode(this);
            this.AddRootNode(editNode);
        }

        /// <summary>
        /// Throws on a null array and skips null entries. Each node's settings entry is removed by
        /// name before its row is removed.
        /// </summary>
        internal void RemoveNodes(TrendVariableTableNode[] nodes)
        {
            if (nodes == null)
            {
                throw new ArgumentNullException("nodes");
            }

            foreach (TrendVariableTableNode node in nodes)
            {
                if (node != null)
                {
                    _manager.RemoveEntry((string)node.GetValue(0));
                    this.RemoveRootNode(node);
                }
            }
        }

        internal bool NodeVariableIsUnique(string stVariable)
        {
            return _manager.NodeVariableIsNotYetUsed(stVariable);
        }

        /// <summary>
        /// Used when a row's variable is cleared; it removes the settings entry and then the row.
        /// </summary>
        internal void RemoveNode(TrendVariableTableNode node)
        {
            _manager.RemoveEntry((string)node.GetValue(0));
            this.RemoveRootNode(node);
        }

        /// <summary>
        /// Only visibility changes are handled here, because variable-name edits go through
        /// ChangeVariableNode. The current variable name is used as the key to find the entry.
        /// </summary>
        internal void ChangeNode(TrendVariableTableNode node, int iColumn)
        {
            if (iColumn == TrendVariableTableNode.COLIDX_VISIBILITYVALUE)
            {
                _manager.ChangeVisibilityValue((string)node.GetValue(TrendVariableTableNode.COLIDX_VARIABLE), (string)node.GetValue(TrendVariableTableNode.COLIDX_VISIBILITYVALUE));
                // The event carries the row's index under the sentinel, so the view redraws that
                // row.
                RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
            }
         }

        /// <summary>
        /// When bAddEntry is true, the placeholder has just received its first name, and a new
        /// entry is added with the row's current values. Otherwise the entry with the old name is
        /// renamed.
        /// </summary>
        internal void ChangeVariableNode(TrendVariableTableNode node, string stOldValue, string stNewValue , bool bAddEntry)
        {
            if (bAddEntry)
                _manager.AddEntry((string)node.GetValue(TrendVariableTableNode.COLIDX_VARIABLE), (string)node.GetValue(TrendVariableTableNode.COLIDX_VISIBILITYVALUE));
            else
                _manager.ChangeVariableName(stOldValue, stNewValue);

            RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
        }
   }

    /// <summary>
    /// A cell editor that returns a panel with a single-line IEC editor beside a "..." button; the
    /// button opens the input assistant for the same categories.
    /// </summary>
    internal class TextBoxTreeTableViewEditorWithIntellisense : TextBoxTreeTableViewEditor
    {
        private Guid _gdObject;
        private Int32 _nProjectHandle;
        private IInputAssistantCategory[] _category;
        // Used for Intelliesense Dot Operation
        private Int32 _iCaretPos;

        public TextBoxTreeTableViewEditorWithIntellisense(Int32 nProjectHandle, Guid objectGuid, IInputAssistantCategory[] category)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
            _category = category;
        }

        /// <summary>
        /// Builds the editor panel over the cell. The panel and the button both keep the editor in
        /// Tag, so AcceptEdit and OnButtonClick can find it.
        /// </summary>
        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            /// get view from node
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
            /// get value
            object value = node.CellValues[nColumnIndex];

            #region Create editor and set initial value

            // Ths panel that contains the textbox and the button is actually returned as the editor.

            // Panel
            Panel panel = new Panel();
            panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
            panel.GotFocus += new EventHandler(OnPanelGotFocus);


            //Button
            Button button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = "...";
            button.Size = new Size(24, panel.Bounds.Height);
            // The button is 24 pixels wide and sits at the right edge. For example, in a 200-pixel
            // cell it starts at x=176, and the editor gets the remaining 176 pixels.
            button.Location = new Point(panel.Bounds.Width - button.Size.Width, 0);
            button.Font = view.Font;
            button.Click += new EventHandler(OnButtonClick);

            // Single line editor
            ISingleLineIECTextEditor9 editor = APEnvironment.CreateSingleLineIECTextEditor();

            editor.InputAssistantCategories = this._category;
            editor.BackColor = view.BackColor;
            editor.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width, panel.Bounds.Height);
            editor.Font = view.Font;
            editor.ForeColor = view.ForeColor;

            // set initial content of editor
            editor.Text = (cImmediate == '\0') ? ((value != null) ? value.ToString() : string.Empty) : cImmediate.ToString();


            /// register intellisense items callback
            editor.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback));

            /// register key press handler
            editor.KeyPress += new KeyPressEventHandler(Editor_KeyPress);
            /// register caret updated handler
            editor.CaretUpdated += Editor_CaretUpdated;


            #endregion

            #region Init focus

            // select complete value if we enter edit mode normally
            if (cImmediate == '\0')
            {
                editor.SelectAll();
            }
            else
            {
                /// otherwise put cursor at first position after the initial character
                editor.Select(1, 0);
            }


            #endregion


            panel.Tag = editor;
            button.Tag = editor;

            // Add Editor and the button to the panel
            panel.Controls.Add(editor.Control);
            // The button is added after the editor, so the editor control stays at index 0, which
            // is where OnPanelGotFocus looks.
            panel.Controls.Add(button);

            return panel;
        }

        private void Editor_CaretUpdated(object sender, int iCaretPosition)
        {
            // Keeps the last reported caret position for Editor_KeyPress.
            _iCaretPos = iCaretPosition;
        }
        
        // Intellisense Dot Operation
        private void Editor_KeyPress(object sender, KeyPressEventArgs e)
        {
            // position of the caret    
            // SelectionStart does not work as excepted with IEC code exspecially with IEC code in IL 
            // therefore needs to be used the caret position

            if (e.KeyChar == '.')
            {
                (sender as ISingleLineIECTextEditor).Text = (sender as ISingleLineIECTextEditor).Text.Insert(_iCaretPos, ".");
                (sender as ISingleLineIECTextEditor).Select(_iCaretPos + 1, 0);

                // The dot is inserted at the stored caret position. Marking the key handled and
                // clearing KeyChar stops the editor from inserting a second dot. For example, "ab"
                // with the caret at 2 becomes "ab." with the caret at 3.
                e.Handled = true;
                e.KeyChar = '\0';
            }
        }

        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The control is the panel returned by BeginEdit; its Tag holds the editor.
            ISingleLineIECTextEditor editor = control.Tag as ISingleLineIECTextEditor;

            if (editor != null)
            {
                // return new value from editor
                return editor.Text;
            }
            else
            {
                // A control without an editor in its Tag gives null as the new value.
                return null;
            }
        }

        private void OnPanelGotFocus(object sender, EventArgs e)
        {
            /// on got focus move the focus to the editor contained in the panel (only occurs if user hits tab key and panel is active)
            ISingleLineIECTextEditor textEditControl = ((Control)sender).Controls[0] as ISingleLineIECTextEditor;
            if (textEditControl != null)
            {
                textEditControl.Control.Focus();
            }
        }

        // Opens the input assistant dialog and takes over the selected value
        private void OnButtonClick(object sender, EventArgs e)
        {
            // The sender is the "..." button, whose Tag holds the editor.
            ISingleLineIECTextEditor textEditControl = ((Control)sender).Tag as ISingleLineIECTextEditor;
            if (textEditControl == null)
            {
                return;
            }

            IInputAssistantService inputAssistantSvc = APEnvironment.CreateInputAssistantService();

            Debug.Assert(inputAssistantSvc != null);

            // Decision between the local or remote behaviour of inputassistant happens in its creator
            string result = inputAssistantSvc.Invoke(_category, (IInputAssistantArgumentsFormatter)null, (IInputAssistantArgumentsFormatter)null, (IInputAssistantArgumentsFormatter)null, (IInputAssistantArgumentsFormatter)null, (IInputAssistantArgumentsFormatter)null, _nProjectHandle, _gdObject, (Control)sender);
            // A null result leaves the editor text unchanged.
            if (result != null)
            {
                textEditControl.Text = result;
            }

            // Focus goes back to the editor in either case, so editing can go on.
            textEditControl.Control.Focus();
        }

        /// <summary>
        /// Passes IntelliSense lookup to the shared helper, limited to this editor's categories.
        /// </summary>
        private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelperForSpecificCategory(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, _category); 
        }
    }

    /// <summary>
    /// Label renderer that never reports a preferred width below 150 pixels.
    /// </summary>
    internal class LabelTreeTableViewRendererColumnWidth : LabelTreeTableViewRenderer
    {
        public LabelTreeTableViewRendererColumnWidth() : base(false)
        {
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            int iWidthStandardRenderer = base.GetPreferredWidth(node, nColumnIndex, g);
            // For example, a standard width of 90 becomes 150, while 220 stays 220.
            if (iWidthStandardRenderer < 150)
                return 150; // min Column width
            else
               return iWidthStandardRenderer;
        }
    }

    /// <summary>
    /// One flat table row. A row whose variable is null or empty is the placeholder for new
    /// entries.
    /// </summary>
    internal class TrendVariableTableNode : ITreeTableNode
    {
        public const int COLIDX_VARIABLE = 0;
        public const int COLIDX_VISIBILITYVALUE = 1;

        private TrendVariableTableModel _model;
        private string _variable = string.Empty;
        private string _visibilityValue = string.Empty;

        internal TrendVariableTableNode(TrendVariableTableModel model)
        {
            this._model = model;
        }

        internal TrendVariableTableNode(TrendVariableTableModel model, string stVariable, string stVisibility)
        {
            this._model = model;
            _variable = stVariable;
            _visibilityValue = stVisibility;
        }


        #region ITreeTableNode Member

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Every row is a root row directly under the model's sentinel.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return this._model.Sentinel; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return this._model.Sentinel.GetIndex(node);
        }

        /// <summary>
        /// Only the two column indices exist; any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_VARIABLE:
                    return this._variable;
                case COLIDX_VISIBILITYVALUE:
                    return this._visibilityValue;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        /// <summary>
        /// Writes a cell and sends the change to the model, which updates the working copy.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case COLIDX_VARIABLE:
                    {
                        if (value == null)
                        {
                            throw new ArgumentNullException("value");
                        }

                        string stVariable = (string)value;

                        // A name already in use is dropped without any message. Re-entering a
                        // row's own name also counts as used, so the row stays unchanged.
                        if(this.ValidVariable(stVariable))
                        {
                            if (String.IsNullOrEmpty(stVariable))
                            {
                                /// remove node if no value has been entered, do this only if its not the empty placeholder
                                if (!this.IsEmpty)
                                {
                                    // Clearing the name of a real row removes both the row and its
                                    // settings entry.
                                    _model.RemoveNode(this);
                                }
                            }
                            else
                            {
                                /// append new default node if this node is the placeholder node for new nodes ...
                                bool bAddEntry = false;
                                // Filling the placeholder appends a new placeholder first, so the
                                // table keeps an empty last row.
                                if (this.IsEmpty)
                                {
                                    bAddEntry = true;
                                    _model.AddNewEditRow();
                                }

                                // The old name is needed to find the entry to rename.
                                string stOldValue = _variable;
                                _variable = stVariable;

                                _model.ChangeVariableNode(this, stOldValue, stVariable, bAddEntry);
                            }
                        }
                    }
                    break;
                case COLIDX_VISIBILITYVALUE:
                    {
                        if (value == null)
                        {
                            throw new ArgumentNullException("value");
                        }

                        // A value that is not a string throws InvalidCastException here.
                        this._visibilityValue = (string)value;
                        _model.ChangeNode(this, nColumnIndex);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion

        public bool IsEmpty
        {
            get { return String.IsNullOrEmpty(_variable); }
        }

        /// <summary>
        /// Valid means the name is not yet used by any entry in the working copy.
        /// </summary>
        internal bool ValidVariable(string stVariable)
        {
            return _model.NodeVariableIsUnique(stVariable);
        }
    }
}
