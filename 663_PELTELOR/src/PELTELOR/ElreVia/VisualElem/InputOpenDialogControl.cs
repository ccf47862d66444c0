/*
 * Edits the settings of an open-dialog input action. Picking a dialog name in the combo box
 * rebuilds the parameter table from that dialog's interface variables, and the result table is
 * shown only when the dialog has output parameters. When the user switches away from a dialog, its
 * parameter and result entries are saved in a dictionary and restored on return. A
 * centered/position radio pair enables the X and Y position inputs, which become IEC text editors
 * once InitializeIntellisense runs. Caret positions are packed into a long whose focus index
 * counts parameters first, then PositionId entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Control for the Action InputOpenDialog( )
    /// </summary>

    public class InputOpenDialogControl : UserControl, IInputActionControl
    {
        private Panel _pnConfiguration;
        private ComboBox _cbDialog;
        private Label _lblUpdate;
        private TreeTableView _parameterTable;
        private TreeTableView _resultTable;
        private Label _lbDialog;
        /// <summary>
        /// Calling object GUID and project handle, stored by InitializeIntellisense and passed to
        /// the dialog parameter lookup, the table models and the position editors; left at their
        /// defaults until that call.
        /// </summary>
        private Guid _gdCallingObject;
        private int _nProjectHandle;
        /// <summary>
        /// Column widths captured in _parameterTable_BeforeEdit and written back in
        /// _parameterTable_AfterEditAccepted, so an edit leaves the column layout as it was; null
        /// when nothing was captured.
        /// </summary>
        private int[] _iColWidths;
        /// <summary>
        /// Name of the dialog whose settings are currently shown; used as the dictionary key when
        /// those settings are saved on the next dialog switch.
        /// </summary>
        private string _stPrevDialog;
        private Label _lblUpdateInOut;
        private ImageList imageList1;
        private IContainer components;
        private Label _lblUpdateOutput;
        private Label _lblUpdate3;
        private Label _lblUpdate2;
        private RadioButton _rbPosition;
        private RadioButton _rbCentered;
        private CheckBox _cbModal;
        private GroupBox _gbPosition;
        private Label _lbPositionX;
        private TextBox _tbPositionX;
        /// <summary>
        /// Null until InitializeIntellisense creates it; until then PositionX and the resize
        /// handler use only the plain text box.
        /// </summary>
        private ISingleLineIECTextEditor7 _iecTextEdPositionX;
        private Button _btPositionX;
        private Label _lbPositionY;
        private TextBox _tbPositionY;
        private ISingleLineIECTextEditor7 _iecTextEdPositionY;
        private Button _btPositionY;
        /// <summary>
        /// Focus index: 0 to Parameters.Count - 1 addresses a parameter, and Parameters.Count plus
        /// a PositionId value addresses the name or position fields.
        /// </summary>
        private int _iFocus;
        private SplitContainerDpiAware _splitContainer;

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(InputOpenDialogControl));
            _splitContainer = new SplitContainerDpiAware();
            _parameterTable = new TreeTableView();
            _lblUpdate3 = new Label();
            _lblUpdateInOut = new Label();
            imageList1 = new ImageList(components);
            _lblUpdate = new Label();
            _lblUpdateOutput = new Label();
            _resultTable = new TreeTableView();
            _lblUpdate2 = new Label();
            _pnConfiguration = new Panel();
            _lbDialog = new Label();
            _cbDialog = new ComboBox();
            _gbPosition = new GroupBox();
            _btPositionY = new Button();
            _btPositionX = new Button();
            _tbPositionY = new TextBox();
            _lbPositionY = new Label();
            _tbPositionX = new TextBox();
            _lbPositionX = new Label();
            _rbPosition = new RadioButton();
            _rbCentered = new RadioButton();
            _cbModal = new CheckBox();
            ((ISupportInitialize)_splitContainer).BeginInit();
            _splitContainer.Panel1.SuspendLayout();
            _splitContainer.Panel2.SuspendLayout();
            _splitContainer.SuspendLayout();
            _pnConfiguration.SuspendLayout();
            _gbPosition.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainer
            // 
            resources.ApplyResources(_splitContainer, "splitContainer1");
            _splitContainer.BorderStyle = BorderStyle.FixedSingle;
            _splitContainer.Name = "splitContainer1";
            _splitContainer.Panel1.Controls.Add(_parameterTable);
            resources.ApplyResources(_splitContainer.Panel2, "splitContainer1.Panel2");
            _splitContainer.Panel2.Controls.Add(_resultTable);
            _splitContainer.Panel2.Controls.Add(_lblUpdate2);
            _splitContainer.Panel2.Controls.Add(_lblUpdate);
            _splitContainer.Panel2.Controls.Add(_lblUpdate3);
            _splitContainer.Panel2.Controls.Add(_lblUpdateInOut);
            _splitContainer.Panel2.Controls.Add(_lblUpdateOutput);
            // 
            // _parameterTable
            // 
            _parameterTable.AllowColumnReorder = false;
            resources.ApplyResources(_parameterTable, "_parameterTable");
            _parameterTable.AutoRestoreSelection = false;
            _parameterTable.BackColor = SystemColors.Window;
            _parameterTable.BorderStyle = BorderStyle.Fixed3D;
            _parameterTable.DoNotShrinkColumnsAutomatically = false;
            _parameterTable.ForceFocusOnClick = false;
            _parameterTable.GridLines = true;
            _parameterTable.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _parameterTable.HideSelection = false;
            _parameterTable.ImmediateEdit = false;
            _parameterTable.Indent = 20;
            _parameterTable.KeepColumnWidthsAdjusted = true;
            _parameterTable.Model = null;
            _parameterTable.MultiSelect = true;
            _parameterTable.Name = "_parameterTable";
            _parameterTable.NoSearchStrings = false;
            _parameterTable.OnlyWhenFocused = false;
            _parameterTable.OpenEditOnDblClk = true;
            _parameterTable.ReadOnly = false;
            _parameterTable.Scrollable = true;
            _parameterTable.ShowLines = false;
            _parameterTable.ShowPlusMinus = false;
            _parameterTable.ShowRootLines = false;
            _parameterTable.ToggleOnDblClk = false;
            _parameterTable.BeforeEdit += new TreeTableViewEditEventHandler(_parameterTable_BeforeEdit);
            _parameterTable.AfterEditAccepted += new TreeTableViewEditEventHandler(_parameterTable_AfterEditAccepted);
            // 
            // _lblUpdate3
            // 
            resources.ApplyResources(_lblUpdate3, "_lblUpdate3");
            _lblUpdate3.Name = "_lblUpdate3";
            // 
            // _lblUpdateInOut
            // 
            resources.ApplyResources(_lblUpdateInOut, "_lblUpdateInOut");
            _lblUpdateInOut.ImageList = imageList1;
            _lblUpdateInOut.Name = "_lblUpdateInOut";
            // 
            // imageList1
            // 
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.Tag = "0";
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "VarInOutDialog.ico");
            imageList1.Images.SetKeyName(1, "VarOutputSmall.ico");
            // 
            // _lblUpdate
            // 
            resources.ApplyResources(_lblUpdate, "_lblUpdate");
            _lblUpdate.Name = "_lblUpdate";
            // 
            // _lblUpdateOutput
            // 
            resources.ApplyResources(_lblUpdateOutput, "_lblUpdateOutput");
            _lblUpdateOutput.ImageList = imageList1;
            _lblUpdateOutput.Name = "_lblUpdateOutput";
            // 
            // _resultTable
            // 
            _resultTable.AllowColumnReorder = false;
            resources.ApplyResources(_resultTable, "_resultTable");
            _resultTable.AutoRestoreSelection = false;
            _resultTable.BackColor = SystemColors.Window;
            _resultTable.BorderStyle = BorderStyle.Fixed3D;
            _resultTable.DoNotShrinkColumnsAutomatically = false;
            _resultTable.ForceFocusOnClick = false;
            _resultTable.GridLines = true;
            _resultTable.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _resultTable.HideSelection = false;
            _resultTable.ImmediateEdit = false;
            _resultTable.Indent = 20;
            _resultTable.KeepColumnWidthsAdjusted = false;
            _resultTable.Model = null;
            _resultTable.MultiSelect = true;
            _resultTable.Name = "_resultTable";
            _resultTable.NoSearchStrings = false;
            _resultTable.OnlyWhenFocused = false;
            _resultTable.OpenEditOnDblClk = false;
            _resultTable.ReadOnly = false;
            _resultTable.Scrollable = true;
            _resultTable.ShowLines = false;
            _resultTable.ShowPlusMinus = false;
            _resultTable.ShowRootLines = false;
            _resultTable.ToggleOnDblClk = false;
            // 
            // _lblUpdate2
            // 
            resources.ApplyResources(_lblUpdate2, "_lblUpdate2");
            _lblUpdate2.Name = "_lblUpdate2";
            // 
            // _pnConfiguration
            // 
            resources.ApplyResources(_pnConfiguration, "_pnConfiguration");
            _pnConfiguration.Controls.Add(_splitContainer);
            _pnConfiguration.Controls.Add(_lbDialog);
            _pnConfiguration.Controls.Add(_cbDialog);
            _pnConfiguration.Name = "_pnConfiguration";
            // 
            // _lbDialog
            // 
            resources.ApplyResources(_lbDialog, "_lbDialog");
            _lbDialog.Name = "_lbDialog";
            // 
            // _cbDialog
            // 
            resources.ApplyResources(_cbDialog, "_cbDialog");
            _cbDialog.FormattingEnabled = true;
            _cbDialog.Name = "_cbDialog";
            _cbDialog.SelectedIndexChanged += new EventHandler(_cbDialog_SelectedIndexChanged);
            // 
            // _gbPosition
            // 
            resources.ApplyResources(_gbPosition, "_gbPosition");
            _gbPosition.Controls.Add(_btPositionY);
            _gbPosition.Controls.Add(_btPositionX);
            _gbPosition.Controls.Add(_tbPositionY);
            _gbPosition.Controls.Add(_lbPositionY);
            _gbPosition.Controls.Add(_tbPositionX);
            _gbPosition.Controls.Add(_lbPositionX);
            _gbPosition.Controls.Add(_rbPosition);
            _gbPosition.Controls.Add(_rbCentered);
            _gbPosition.Name = "_gbPosition";
            _gbPosition.TabStop = false;
            // 
            // _btPositionY
            // 
            resources.ApplyResources(_btPositionY, "_btPositionY");
            _btPositionY.Name = "_btPositionY";
            _btPositionY.UseVisualStyleBackColor = true;
            // 
            // _btPositionX
            // 
            resources.ApplyResources(_btPositionX, "_btPositionX");
            _btPositionX.Name = "_btPositionX";
            _btPositionX.UseVisualStyleBackColor = true;
            // 
            // _tbPositionY
            // 
            resources.ApplyResources(_tbPositionY, "_tbPositionY");
            _tbPositionY.Name = "_tbPositionY";
            // 
            // _lbPositionY
            // 
            resources.ApplyResources(_lbPositionY, "_lbPositionY");
            _lbPositionY.Name = "_lbPositionY";
            // 
            // _tbPositionX
            // 
            resources.ApplyResources(_tbPositionX, "_tbPositionX");
            _tbPositionX.Name = "_tbPositionX";
            // 
            // _lbPositionX
            // 
            resources.ApplyResources(_lbPositionX, "_lbPositionX");
            _lbPositionX.Name = "_lbPositionX";
            // 
            // _rbPosition
            // 
            resources.ApplyResources(_rbPosition, "_rbPosition");
            _rbPosition.Name = "_rbPosition";
            _rbPosition.TabStop = true;
            _rbPosition.UseVisualStyleBackColor = true;
            _rbPosition.CheckedChanged += new EventHandler(_rbPosition_CheckedChanged);
            // 
            // _rbCentered
            // 
            resources.ApplyResources(_rbCentered, "_rbCentered");
            _rbCentered.Name = "_rbCentered";
            _rbCentered.TabStop = true;
            _rbCentered.UseVisualStyleBackColor = true;
            _rbCentered.CheckedChanged += new EventHandler(_rbCentered_CheckedChanged);
            // 
            // _cbModal
            // 
            resources.ApplyResources(_cbModal, "_cbModal");
            _cbModal.Name = "_cbModal";
            _cbModal.UseVisualStyleBackColor = true;
            // 
            // InputOpenDialogControl
            // 
            this.Controls.Add(_cbModal);
            this.Controls.Add(_gbPosition);
            this.Controls.Add(_pnConfiguration);
            this.Name = "InputOpenDialogControl";
            resources.ApplyResources(this, "$this");
            this.SizeChanged += new EventHandler(InputOpenDialogControl_SizeChanged);
            _splitContainer.Panel1.ResumeLayout(false);
            _splitContainer.Panel2.ResumeLayout(false);
            _splitContainer.Panel2.PerformLayout();
            ((ISupportInitialize)_splitContainer).EndInit();
            _splitContainer.ResumeLayout(false);
            _pnConfiguration.ResumeLayout(false);
            _pnConfiguration.PerformLayout();
            _gbPosition.ResumeLayout(false);
            _gbPosition.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Saved Parameters and ResultValues of each dialog the user has left, keyed by dialog
        /// name.
        /// </summary>
        private Dictionary<string, DialogConfiguration> _configuration = new Dictionary<string, DialogConfiguration>();
        public InputOpenDialogControl()
        {
            InitializeComponent();
            // Set once here; ResultValues and the dialog switch handler rely on this model being a
            // ResultTreeTableModel.
            _resultTable.Model = new ResultTreeTableModel();
        }


        #region IInputActionControl Members

        public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
        {
            this.Location = new Point(20, 30);
            this.BorderStyle = BorderStyle.FixedSingle;
            // Width reaches the right edge of the node minus 40 and height is the view height
            // minus 60, e.g. node X 100, width 500 and view height 400 give 560 by 340.
            this.Size  = new Size(nodeBounds.X + nodeBounds.Width - 40, viewBounds.Height - 60);
        }

        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            Debug.Assert(    _iecTextEdPositionX != null,     "_iecTextEdPositionX != null");
            Debug.Assert(_iecTextEdPositionY != null,     "_iecTextEdPositionY != null");

            int i_outerOffset = 0;
            int i_innerOffset = 0;
            ControlPositionHelper.SplitPosition(lPositionOffset, out i_outerOffset, out i_innerOffset);
            
            int i_positionOffset = 0;
            // The upper 16 bits of the outer part carry the focus index and the lower 16 bits the
            // real outer offset, e.g. 0x00030005 gives focus index 3 and outer offset 5.
            i_positionOffset = (int)((i_outerOffset & 0xFFFF0000) >> 16);
            i_outerOffset = (int)(i_outerOffset & 0x0000FFFF);

            _iFocus = i_positionOffset;
            
            Focus();

            if (i_positionOffset < Parameters.Count)
            {
				// The SortedList copy orders parameter names so that an index maps to the same key
				// on every call.
				SortedList parameterList = new SortedList(Parameters); // To preserve the order of the list
                string stParameter = parameterList.GetKey(i_positionOffset) as string;
                // The parameter table is focused only when that parameter has a non-empty string
                // value; otherwise only the control itself keeps focus.
                if (!string.IsNullOrEmpty(stParameter) && Parameters.ContainsKey(stParameter) && !string.IsNullOrEmpty(Parameters[stParameter] as string))
                { 
                    _parameterTable.Focus();
                    return;
                }
            }
            else
            {
                // Indices past the parameters address the fixed fields, e.g. with 2 parameters an
                // index of 3 becomes PositionId value 1.
                i_positionOffset -= Parameters.Count;
                switch ((PositionId)i_positionOffset)
                {
                    case PositionId.DialogName:
                        _cbDialog.Focus();
                        break;
                    case PositionId.PositionX:
                        _iecTextEdPositionX.Select(i_outerOffset, i_innerOffset);
                        _iecTextEdPositionX.Control.Focus();
                        break;
                    case PositionId.PositionY:
                        _iecTextEdPositionY.Select(i_outerOffset, i_innerOffset);
                        _iecTextEdPositionY.Control.Focus();
                        break;
                }
            }
        }

        public long GetPositionOffset(Control control)
        {
            Debug.Assert(_iecTextEdPositionX != null, "_iecTextEdPositionX != null");
            Debug.Assert(_iecTextEdPositionY != null, "_iecTextEdPositionY != null");
            
            // calculate inner offset from selection in edit control
            int iInnerOffset = 0, iInnerOffsetLength = 0;
            // A position editor that currently holds focus overrides the stored focus index, so
            // clicks that never passed through SetPositionOffset are still reported.
            if (_iecTextEdPositionX.Control.ContainsFocus)
                _iFocus = (int)PositionId.PositionX + Parameters.Count;
            else if (_iecTextEdPositionY.Control.ContainsFocus)
                _iFocus = (int)PositionId.PositionY + Parameters.Count;
            
            switch ((PositionId)(_iFocus - Parameters.Count))
            {
                case PositionId.PositionX:
                    iInnerOffset = _iecTextEdPositionX.SelectionStart;
                    iInnerOffsetLength = _iecTextEdPositionX.SelectionLength;
                    break;
                case PositionId.PositionY:
                    iInnerOffset = _iecTextEdPositionY.SelectionStart;
                    iInnerOffsetLength = _iecTextEdPositionY.SelectionLength;
                    break;
                case PositionId.DialogName:
                    // Nothing to be done 
                    break;
    }

            // A SelectionStart of -1 is stored as 0, so it does not borrow from the focus bits
            // above it.
            if (iInnerOffset == -1) iInnerOffset = 0;
            // The focus index moves into the upper 16 bits and the caret goes into the lower bits,
            // e.g. index 4 with caret 7 gives 0x40007; the selection length goes in the second
            // part.
            return ControlPositionHelper.CombinePosition((_iFocus << 16) + iInnerOffset, iInnerOffsetLength);
        }

        #endregion

        /// <summary>
        /// Property for field ':NAME'
        /// </summary>
        public string Dialog
        {
            get 
            {
                // Returns an empty string when nothing is selected.
                if (_cbDialog.SelectedItem != null)
                    return _cbDialog.SelectedItem.ToString();
                else
                    return string.Empty;
            }
            set 
            {
                // Null is treated as an empty name.
                string stRequestedDialogName = (value == null) ? string.Empty : value.ToString();
                
                bool bMatchFoundInList = false;

                // The loop does not stop at the first match, so with duplicate names the last one
                // wins. A non-empty name that is not listed leaves the selection unchanged. Each
                // change of SelectedIndex raises _cbDialog_SelectedIndexChanged, which rebuilds
                // the tables.
                for (int i = 0; i < _cbDialog.Items.Count; i++)
                {
                    if (_cbDialog.Items[i].ToString().Equals(stRequestedDialogName))
                    {
                        _cbDialog.SelectedIndex = i;
                        bMatchFoundInList = true;
                    }
                }

                // If no match was found and the required dialog name is empty, select the first item in the list
                if (!bMatchFoundInList && string.IsNullOrEmpty(stRequestedDialogName) && 0 < _cbDialog.Items.Count)
                {
                    _cbDialog.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Property for 'inout' and 'input' dialog parameters
        /// </summary>
        internal Hashtable Parameters
        {
            get
            {
                // Before any dialog model exists, a new empty table is returned, so changes to it
                // are not kept; the setter likewise does nothing in that case.
                if (_parameterTable.Model is DialogParameterTreeTableModel)
                    return ((DialogParameterTreeTableModel) _parameterTable.Model).Parameters;

                return new Hashtable();
            }
            set
            {
                if (_parameterTable.Model is DialogParameterTreeTableModel)
                    ((DialogParameterTreeTableModel) _parameterTable.Model).Parameters = value;
            }
        }

        /// <summary>
        /// Poperty for 'output' variables.
        /// </summary>
        internal Hashtable ResultValues
        {
            get
            {
                // Reports nothing when the current dialog has no output parameters, so selections
                // left in the hidden result table are not returned.
                if (_resultTable.Model is ResultTreeTableModel && _parameterTable.Model is DialogParameterTreeTableModel)
                {   // Check state of Output variables in order to display it later correctly
                    if (((DialogParameterTreeTableModel)_parameterTable.Model).HasOutputParameters)
                        return ((ResultTreeTableModel) _resultTable.Model).Selected;
                    else
                        return new Hashtable();
                }

                return new Hashtable();
            }
            set
            {
                if (_resultTable.Model is ResultTreeTableModel)
                    ((ResultTreeTableModel) _resultTable.Model).Selected = value;
            }
        }

        internal bool OutputParametersConfigured
        {
            // False until a dialog has been selected and its parameter model built.
            get { return _parameterTable.Model is DialogParameterTreeTableModel && ((DialogParameterTreeTableModel) _parameterTable.Model).OutputParametersConfigured; }
        }

        private void _cbDialog_SelectedIndexChanged(object sender, EventArgs e)
        {
            object tmpDialog = _cbDialog.SelectedItem;

            if (tmpDialog == null) return;

            string stDialog = tmpDialog.ToString();
            if (string.IsNullOrEmpty(stDialog)) return;

            // Saves the outgoing dialog's settings before the model is replaced; removing first
            // keeps one entry per name, since Add would throw on an existing key.
            if (!string.IsNullOrEmpty(_stPrevDialog))
            {
                if (_configuration.ContainsKey(_stPrevDialog))
                    _configuration.Remove(_stPrevDialog);

                DialogConfiguration config = new DialogConfiguration();
                config.Parameters = Parameters;
                config.ResultValues = ResultValues;

                _configuration.Add(_stPrevDialog, config);
            }

            IVisualInterfaceVariable[] dialogParameters =
                Utilities.DetermineDialogParameters(stDialog, _nProjectHandle, _gdCallingObject, false);
            Debug.Assert(dialogParameters != null);

            DialogParameterTreeTableModel tableModel = new DialogParameterTreeTableModel(dialogParameters, _gdCallingObject,  _nProjectHandle);
            _parameterTable.Model = tableModel;
            // An empty parameter table is hidden.
            _parameterTable.Visible = (0 < tableModel.RowCount);

            // The result panel is collapsed and hidden when the dialog has no output parameters.
            _splitContainer.Panel2Collapsed = !tableModel.HasOutputParameters;

            if (tableModel.HasOutputParameters)
                _splitContainer.Panel2.Show();
            else
                _splitContainer.Panel2.Hide();

            // Clears the result selection so results from the previous dialog do not carry over to
            // this one.
            if (_resultTable.Model != null)
                ((ResultTreeTableModel)_resultTable.Model).Selected = new Hashtable();

            // Restores settings saved for this dialog earlier; this runs after the new model is
            // assigned, so the Parameters setter reaches it.
            if (_configuration.ContainsKey(stDialog))
            {
                DialogConfiguration config = _configuration[stDialog];
                Parameters = config.Parameters;
                ResultValues = config.ResultValues;
            }

            // Recorded last so that the next switch saves the settings under this name.
            _stPrevDialog = stDialog;
        }

        /// <summary>
        /// Initializes the IntelliSense support
        /// </summary>
        /// <param name="nProjectHandle">handle to project</param>
        /// <param name="gdObject">GUID of calling object</param>
        internal void InitializeIntellisense(int nProjectHandle, Guid gdObject)
        {
            // Stores the context without reloading the list of dialogs.
            InitializeIntellisense(nProjectHandle, gdObject, false);
        }

        /// <summary>
        /// Initializes the IntelliSense support
        /// </summary>
        internal void InitializeIntellisense(int nProjectHandle, Guid gdObject, bool bInit)
        {
            _nProjectHandle = nProjectHandle;
            _gdCallingObject = gdObject;

            if (bInit)
            {
                // The combo list is refilled only when bInit is set, and an empty search result
                // keeps the existing items.
                string[] dialogList = Utilities.GetAllDialogs(nProjectHandle, gdObject, DialogSearchType.AllWithoutNumpadsKeypads);
                if (0 < dialogList.Length)
                {
                    _cbDialog.Items.Clear();
                    _cbDialog.Items.AddRange(dialogList);
                }                
            }



            if (_parameterTable.Model != null
                && 2 <= _parameterTable.Model.ColumnCount)
            {
                // The editor of column index 2 gets the new project and object context when it is
                // a SingleLineIECCellEditor.
                ITreeTableViewEditor editor = _parameterTable.Model.GetColumnEditor(2);
                if (editor != null && editor is SingleLineIECCellEditor)
                {
                    (editor as SingleLineIECCellEditor).Initialize(this._gdCallingObject, this._nProjectHandle);
                }
            }

            // Each editor is created once; later calls only update the stored handle and GUID,
            // which EditorIntellisenseCallback reads on each use.
            if (_iecTextEdPositionX == null)
            {
                _iecTextEdPositionX = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbPositionX,
                    _btPositionX,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject),
                    EditorIntellisenseCallback, nProjectHandle, gdObject, string.Empty);

                // Applies the current centered/position state to the new editor.
                SetIecTextEditorEnabled(_iecTextEdPositionX);
            }

            if (_iecTextEdPositionY == null)
            {
                _iecTextEdPositionY = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbPositionY,
                    _btPositionY,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject),
                    EditorIntellisenseCallback, nProjectHandle, gdObject, string.Empty);

                SetIecTextEditorEnabled(_iecTextEdPositionY);
            }
        }

        /// <summary>
        /// Intellisense callback
        /// </summary>
        private void EditorIntellisenseCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // Uses the stored project handle and calling object, so suggestions follow the latest
            // InitializeIntellisense call.
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdCallingObject, false, null);
        }

        private void SetIecTextEditorEnabled(ISingleLineIECTextEditor7 iecTextEditor)
        {
            if (iecTextEditor != null)
            {
                // Centered mode makes the editor read-only, and the editor is enabled only in
                // position mode.
                iecTextEditor.ReadOnly = _rbCentered.Checked;
                iecTextEditor.Control.Enabled = _rbPosition.Checked;
            }
        }

        /// <summary>
        /// After edit accepted event handler 
        /// </summary>
        void _parameterTable_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            // Writes back the widths captured before the edit; Math.Min guards against the column
            // count having changed in between.
            if (_iColWidths != null
                && _parameterTable.Columns != null
                && 0 < _parameterTable.Columns.Count)
            {
                for (int i = 0, iColMin = Math.Min(_parameterTable.Columns.Count, _iColWidths.Length); i < iColMin; i++)
                    _parameterTable.Columns[i].Width = _iColWidths[i];
            }
        }

        /// <summary>
        ///  Before edit event handler
        /// </summary>
        void _parameterTable_BeforeEdit(object sender, TreeTableViewEditEventArgs e)
        {
            // Cleared first so that widths from an earlier edit are not restored if the table now
            // has no columns.
            _iColWidths = null;
            if (_parameterTable.Columns != null
                && 0 < _parameterTable.Columns.Count)
            {
                _iColWidths = new int[_parameterTable.Columns.Count];

                for(int i = 0; i < _parameterTable.Columns.Count; i++)
                    _iColWidths[i] = _parameterTable.Columns[i].Width;
            }
        }

        private void _rbCentered_CheckedChanged(object sender, EventArgs e)
        {
            // Switching one radio button raises both handlers; UpdateControlStates sets both to a
            // consistent state, and because Checked raises no event when it is assigned its
            // current value, the handlers do not keep calling each other.
            UpdateControlStates(_rbCentered.Checked);
        }

        private void _rbPosition_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates(!_rbPosition.Checked);
        }

        public bool OpenCentered
        {
            get { return _rbCentered.Checked; }
            // The setter goes through UpdateControlStates so that the radio buttons, text boxes,
            // buttons and editors stay in step.
            set { UpdateControlStates(value);}
        }

        private void UpdateControlStates(bool bCentered)
        {
            _rbCentered.Checked = bCentered;
            _rbPosition.Checked = !bCentered;

            // The plain text boxes and their buttons are enabled only in position mode.
            _tbPositionX.Enabled = _rbPosition.Checked;
            _btPositionX.Enabled = _rbPosition.Checked;

            _tbPositionY.Enabled = _rbPosition.Checked;
            _btPositionY.Enabled = _rbPosition.Checked;

            SetIecTextEditorEnabled(_iecTextEdPositionX);
            SetIecTextEditorEnabled(_iecTextEdPositionY);
        }

        public bool OpenModal
        {
            get { return _cbModal.Checked; }
            set { _cbModal.Checked = value;}
        }

        public string PositionX
        {
            get 
            {
                // Once the IEC editor exists its text is used; before that the plain text box is
                // read.
                if (_iecTextEdPositionX != null)
                    return _iecTextEdPositionX.Text; 
                return _tbPositionX.Text;
            }
            set
            {
                // Passes both the text box and the editor, which is still null before
                // InitializeIntellisense, to the helper.
                InputUtilities.SetDialogPositionValue(value, _tbPositionX, _iecTextEdPositionX);
            }
        }

        public string PositionY
        {
            get 
            {
                if (_iecTextEdPositionY != null)
                    return _iecTextEdPositionY.Text; 
                return _tbPositionY.Text;
            }
            set
            {
                InputUtilities.SetDialogPositionValue(value, _tbPositionY, _iecTextEdPositionY);
            }
        }

        private void InputOpenDialogControl_SizeChanged(object sender, EventArgs e)
        {
            // Stretches the editor from the text box's left edge to 5 pixels short of its button,
            // e.g. text box X 80 and button X 300 give width 215.
            if(_iecTextEdPositionX != null)
                _iecTextEdPositionX.Bounds = new Rectangle(_tbPositionX.Bounds.X, _tbPositionX.Bounds.Y, _btPositionX.Bounds.X - _tbPositionX.Bounds.X - 5, _tbPositionX.Bounds.Height);

            if (_iecTextEdPositionY != null)
                _iecTextEdPositionY.Bounds = new Rectangle(_tbPositionY.Bounds.X, _tbPositionY.Bounds.Y, _btPositionY.Bounds.X - _tbPositionY.Bounds.X - 5, _tbPositionY.Bounds.Height);
        }
    }
}
