/*
 * Hosts a Windows Forms editor for an alarm class. It covers priority, archiving, acknowledgement
 * options, the re-alarm time, a table of notification actions with a detail pane per action type,
 * and a display-options table. Outside design mode the constructor creates an
 * AlarmClassObjectEditorController and hands it to the base class, to the detail views and to this
 * view as listener and editor. User edits travel from the change handlers to that listener. The
 * controller pushes values back through the public setters, which raise _bFromController so the
 * same handlers do not echo the values back. Encoded EditorPosition values are decoded into a
 * control, or a table cell, to focus, and subclasses supply only the small icon name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.DetailViews;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using VisuUtilities;
using PELTELOR.ElreVia.Controls.Collections;


namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    /// <summary>
    /// Abstract view that subclasses complete by naming their icon; it implements IEditorView for
    /// the host and IAlarmClassObjectEditorModelListener for the controller's updates.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_alarm_class.htm")]
    [AssociatedOnlineHelpTopic("ElreVia.chm::/alarm_classes_editor.htm")]
    public abstract class AbstractAlarmClassObjectEditorView : AlarmObjectEditorView, IEditorView, IAlarmClassObjectEditorModelListener
    {
        #region Fields

        /// <summary>
        /// Fallback splitter distances, used when no stored position is read or when applying the
        /// stored one throws InvalidOperationException.
        /// </summary>
        private const int LOWER_SPLITTE_POSITION = 300;
        private const int UPPER_SPLITTE_POSITION = 110;
        /// <summary>
        /// Text put into the re-alarm box when the re-alarm check box is ticked while the box is
        /// empty.
        /// </summary>
        private const string DEFAULT_REALARM_TIME = "t#30m";
        private IAlarmClassObjectEditorViewListener _alarmClassObjectEditorViewListener;
        private IEditor _alarmClassObjectEditor;
        /// <summary>
        /// Guard raised while the view writes values itself, from controller calls, layout or
        /// resizing; handlers that check it skip calling the listener so programmatic changes are
        /// not reported as user edits.
        /// </summary>
        private bool _bFromController = false;
        /// <summary>
        /// Resource file name per acknowledge method, shared by all instances; a method missing
        /// from this map gets no picture in SetAcknowledgeMethods.
        /// </summary>
        private static Dictionary<AcknowledgeMethod, string> s_mapAcknowledgeMethodBitmapNames;
        
        #endregion

        #region constructor/destructor

        /// <summary>
        /// Fills the per-method file names once per type; SetAcknowledgeMethods derives the "_a"
        /// variant names from these entries.
        /// </summary>
        static AbstractAlarmClassObjectEditorView()
        {
            s_mapAcknowledgeMethodBitmapNames = new Dictionary<AcknowledgeMethod, string>();
            s_mapAcknowledgeMethodBitmapNames = new Dictionary<AcknowledgeMethod, string>();
            s_mapAcknowledgeMethodBitmapNames.Add(AcknowledgeMethod.ACK, "ACK.png");
            s_mapAcknowledgeMethodBitmapNames.Add(AcknowledgeMethod.ACK_REP, "ACK_REP.png");
            s_mapAcknowledgeMethodBitmapNames.Add(AcknowledgeMethod.ACK_REP_ACK, "ACK_REP_ACK.png");
            s_mapAcknowledgeMethodBitmapNames.Add(AcknowledgeMethod.REP, "REP.png");
            s_mapAcknowledgeMethodBitmapNames.Add(AcknowledgeMethod.REP_ACK, "REP_ACK.png");
        }
        /// <summary>
        /// In design mode no controller is created, so every listener reference is set to null.
        /// </summary>
        public AbstractAlarmClassObjectEditorView()
        {
            AlarmClassObjectEditorController controller = null;
            // The controller is constructed before InitializeComponent, so it exists before any
            // designer-wired handler can fire.
            if (false == VisuUtilities.GUIUtils.IsInDesignMode(this))
            {
                controller = new AlarmClassObjectEditorController(this);
            }
            base.AlarmObjectEditorViewListener = controller;
            _alarmClassObjectEditorViewListener = controller;
            _alarmClassObjectEditor = controller;
            InitializeComponent();
            // All four detail panes start hidden; ActivateDetailView later shows at most one of
            // them.
            _messageDetailView.Visible = false;
            _variableDetailView.Visible = false;
            _executeDetailView.Visible = false;
            _callDetailView.Visible = false;
            _variableDetailView.AlarmClassObjectEditorViewListener = controller;
            _messageDetailView.AlarmClassObjectEditorViewListener = controller;
            _executeDetailView.AlarmClassObjectEditorViewListener = controller;
            _callDetailView.AlarmClassObjectEditorViewListener = controller;
            _callDetailView.TextBoxFBInstance.LaunchInputAssistantButton.Click += new System.EventHandler(_callNofiableFbInstanceLaunchInputAssistantButton_Click);

            _lbAcknowledgeMethodText.Text = Strings.AcknowledgeMethod_Text;

            this.EnabledChanged += new EventHandler(AlarmClassObjectEditorView_EnabledChanged);
            _cmbAcknownledgement.DropdownItemSelectedEventHandler += new EventHandler<ComboBoxListExtension.DropdownItemSelectedEventArgs>(_cmbAcknownledgement_DropdownItemSelected);

            ActivateTreeTableViewContextMenu(_tblNotificationActions);

            // The guard is raised so the SplitterMoved events caused by applying the stored
            // distances are not written back to LocalOptions.
            _bFromController = true;
            try
            {
                if (false == VisuUtilities.GUIUtils.IsInDesignMode(this))
                {
                    // LocalOptions returns the stored distance, or the given default when none is
                    // stored.
                    int lowerSplitterPosition = LocalOptions.Instance.GetAlarmClassLowerSplitterPosition(
                        LOWER_SPLITTE_POSITION);
                    _lowerSplitContainer.SplitterDistance = lowerSplitterPosition;
                    int upperSplitterPosition = LocalOptions.Instance.GetAlarmClassUpperSplitterPosition(
                        UPPER_SPLITTE_POSITION);
                    _upperSplitContainer.SplitterDistance = upperSplitterPosition;
                }
            }
            catch (InvalidOperationException)
            {
                // If reading or applying the stored distances throws InvalidOperationException,
                // both splitters fall back to the constants, 300 for the lower one and 110 for the
                // upper one.
                _lowerSplitContainer.SplitterDistance = LOWER_SPLITTE_POSITION;
                _upperSplitContainer.SplitterDistance = UPPER_SPLITTE_POSITION;
            }
            finally { _bFromController = false; }
        }

        /// <summary>
        /// Keeps the three editable tables visually in step with the view's Enabled state: white
        /// when enabled, the base class's disabled colour when not.
        /// </summary>
        private void AlarmClassObjectEditorView_EnabledChanged(object sender, EventArgs e)
        {
            if (this.Enabled)
            {
                _tblNotificationActions.BackColor = Color.White;
                _tblDisplayOptions.BackColor = Color.White;
                _callDetailView.TableAdditionalParameter.BackColor = Color.White;
            }
            else
            {
                _tblNotificationActions.BackColor = AlarmObjectEditorView.DISABLED_TABLE_BACKGROUND_COLOR;
                _tblDisplayOptions.BackColor = AlarmObjectEditorView.DISABLED_TABLE_BACKGROUND_COLOR;
                _callDetailView.TableAdditionalParameter.BackColor = AlarmObjectEditorView.DISABLED_TABLE_BACKGROUND_COLOR;
            }
        }
        #endregion

        #region IEditorView Members

        public IEditor Editor
        {
            get { return _alarmClassObjectEditor; }
        }

        /// <summary>
        /// Decodes nPosition into element type, row and column. A notification-action row is
        /// selected both in the table and in the controller before the caret is placed, and the low
        /// byte of lPositionId can name a further detail-view field to focus. Any other case
        /// focuses lPositionId directly.
        /// </summary>
        protected override void Select(long nPosition, int nLength, long lPositionId, short sPositionOffset)
        {
            EmbeddedSubelement type = EmbeddedSubelement.None;
            int iRow = (-1);
            byte byCol = 255;
            // DetermineEditorPosition is expected to leave iRow negative when nPosition is not an
            // embedded row; then only the final SetFocus on lPositionId runs.
            APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EditorPosition) nPosition, out type, out iRow, out byCol);
            if (0 <= iRow)
            {
                int[] selectedNotificationActions = null;
                selectedNotificationActions = new int[1];
                switch (type)
                {
                    case EmbeddedSubelement.NotificationAction:
                        // The row must be focused and reported to the controller first, so that
                        // the controller loads the detail pane for that action before a field
                        // inside it is focused.
                        SetFocus((EditorPosition)nPosition);
                        selectedNotificationActions[0] = iRow;
                        _alarmClassObjectEditorViewListener.SelectedNotificationActionsChanged(selectedNotificationActions);
                        SetFocus((EditorPosition) nPosition, sPositionOffset, nLength);
                        // Only the low eight bits of lPositionId are kept; for example 0x0312
                        // gives position 0x12, and a result equal to None skips the extra focus.
                        EditorPosition detailViewPosition = (EditorPosition)(lPositionId & 255L);
                        if (detailViewPosition != EditorPosition.None)
                        {
                            SetFocus(detailViewPosition, sPositionOffset, nLength);
                        }
                        return;
                    case EmbeddedSubelement.AdditionalParameterStructure:
                        // For an additional-parameter position the notification-action row is
                        // taken from the low byte of nPosition; for example 0x0105 selects row 5
                        // before the parameter cell is focused.
                        int x = (int)(nPosition & 255L);
                        this.FocusCell(_tblNotificationActions, x, 0, 0, 0, true);
                        selectedNotificationActions[0] = x;
                        _alarmClassObjectEditorViewListener.SelectedNotificationActionsChanged(selectedNotificationActions);
                        SetFocus((EditorPosition)nPosition, sPositionOffset, nLength);
                        return;
                }
            }
            SetFocus((EditorPosition)lPositionId, sPositionOffset, nLength);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // The second argument tells the controller whether the notification-action table lacks
            // keyboard focus; Enter and Leave on that table keep the flag current.
            return _alarmClassObjectEditorViewListener.CanExecuteStandardCommand(commandGuid, false == _bTableNotificationActionsHasFocus);
        }


        /// <summary>
        /// No separate large icon exists; the small icon is returned for both sizes.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return _alarmClassObjectEditorViewListener.Description; }
        }

        public string Caption
        {
            get { return _alarmClassObjectEditorViewListener.Caption; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _alarmClassObjectEditorViewListener.ExecuteStandardCommand(commandGuid);
        }

        public Icon SmallIcon
        {
            get
            {
                // Loaded through the resource manager relative to the runtime subclass type, using
                // the name that the subclass supplies.
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), SmallIconName);
            }
        }

        protected abstract string SmallIconName{get;}

        #endregion

        #region Overridden base class methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        #endregion

        #region Equals and GetHashCode

        /// <summary>
        /// Two views are equal when their controllers are equal, so equality and the hash code
        /// follow the controller rather than the control instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            AbstractAlarmClassObjectEditorView other = obj as AbstractAlarmClassObjectEditorView;
            bool bEqual = false;
            if (other != null)
            {
                bEqual = _alarmClassObjectEditorViewListener.Equals(other._alarmClassObjectEditorViewListener);
            }
            return bEqual;
        }

        public override int GetHashCode()
        {
            return _alarmClassObjectEditorViewListener.GetHashCode();
        }

        #endregion

        #region Auto generated code
        private System.Windows.Forms.Panel _panelAll;
        private System.Windows.Forms.Label _lbPriority;
        private System.Windows.Forms.CheckBox _cbArchiving;
        private System.Windows.Forms.GroupBox _gbAcknowledgement;
        private System.Windows.Forms.CheckBox _cbReAlarm;
        private ComboBoxListExtension _cmbAcknownledgement;
        private System.Windows.Forms.Label _lbAcknowledgement;
        private System.Windows.Forms.CheckBox _cbAcknownledgeSeparately;
        private System.Windows.Forms.GroupBox _gbNotificationActions;
        private System.Windows.Forms.GroupBox _gbDisplayOptions;
        private ColumnWidthPreservingTreeTable _tblDisplayOptions;
        private ColumnWidthPreservingTreeTable _tblNotificationActions;
        private System.Windows.Forms.GroupBox _gbDetails;
        private MessageDetailView _messageDetailView;
        private VariableDetailView _variableDetailView;
        private ExecuteDetailView _executeDetailView;
        private CallDetailView _callDetailView;
        private System.Windows.Forms.PictureBox _picBox_ack_method;
        /// <summary>
        /// Remembers the notifiable shown for each detail-pane kind, so that SetFocus can reopen a
        /// pane with its caption without the controller passing it again.
        /// </summary>
        private Dictionary<SubObject, IAlarmNotifiable> _mapSubObjectToIAlarmNotifiable = new Dictionary<SubObject, IAlarmNotifiable>();
        /// <summary>
        /// Per-instance pictures keyed by the method's ToString, plus an "_a" suffix for the
        /// acknowledge-instead-of-confirm variant; SetAcknowledgeMethods rebuilds it on each call.
        /// </summary>
        private Dictionary<string, Bitmap> _mapAcknowledgeMethodBitmaps = new Dictionary<string, Bitmap>();
        private System.Windows.Forms.Label _lbAcknowledgeMethodText;
        private System.Windows.Forms.NumericUpDown _nudPriority;
        private System.Windows.Forms.SplitContainer _lowerSplitContainer;
        private System.Windows.Forms.SplitContainer _upperSplitContainer;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// True while the notification-action table holds focus; maintained by its Enter and Leave
        /// handlers.
        /// </summary>
        private bool _bTableNotificationActionsHasFocus;
        private System.Windows.Forms.TextBox _tbReAlarmTime;
        private CheckBox _cbAutoResetDigitalAlarms;
        private CheckBox _cbAckInsteadOfConfirm;
        private ErrorProvider _errorProvider;

        /// <summary>
        /// Designer-built layout. The outer panel holds the priority box, the archiving box, the
        /// acknowledgement group and the lower splitter. The lower splitter puts the notification
        /// group above the display options. Inside the notification group, the upper splitter puts
        /// the action table above the details group that hosts all four detail views. The change
        /// handlers are wired here, and the priority maximum is set to 255 so the value fits in a
        /// byte.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AbstractAlarmClassObjectEditorView));
            this._panelAll = new System.Windows.Forms.Panel();
            this._lowerSplitContainer = new System.Windows.Forms.SplitContainer();
            this._gbNotificationActions = new System.Windows.Forms.GroupBox();
            this._upperSplitContainer = new System.Windows.Forms.SplitContainer();
            this._tblNotificationActions = new ColumnWidthPreservingTreeTable();
            this._gbDetails = new System.Windows.Forms.GroupBox();
            this._callDetailView = new CallDetailView();
            this._executeDetailView = new ExecuteDetailView();
            this._variableDetailView = new VariableDetailView();
            this._messageDetailView = new MessageDetailView();
            this._gbDisplayOptions = new System.Windows.Forms.GroupBox();
            this._tblDisplayOptions = new ColumnWidthPreservingTreeTable();
            this._nudPriority = new System.Windows.Forms.NumericUpDown();
            this._gbAcknowledgement = new System.Windows.Forms.GroupBox();
            this._cbReAlarm = new System.Windows.Forms.CheckBox();
            this._lbAcknowledgeMethodText = new System.Windows.Forms.Label();
            this._picBox_ack_method = new System.Windows.Forms.PictureBox();
            this._cbAckInsteadOfConfirm = new System.Windows.Forms.CheckBox();
            this._tbReAlarmTime = new System.Windows.Forms.TextBox();
            this._cbAutoResetDigitalAlarms = new System.Windows.Forms.CheckBox();
            this._cbAcknownledgeSeparately = new System.Windows.Forms.CheckBox();
            this._cmbAcknownledgement = new ComboBoxListExtension();
            this._lbAcknowledgement = new System.Windows.Forms.Label();
            this._cbArchiving = new System.Windows.Forms.CheckBox();
            this._lbPriority = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._panelAll.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._lowerSplitContainer)).BeginInit();
            this._lowerSplitContainer.Panel1.SuspendLayout();
            this._lowerSplitContainer.Panel2.SuspendLayout();
            this._lowerSplitContainer.SuspendLayout();
            this._gbNotificationActions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._upperSplitContainer)).BeginInit();
            this._upperSplitContainer.Panel1.SuspendLayout();
            this._upperSplitContainer.Panel2.SuspendLayout();
            this._upperSplitContainer.SuspendLayout();
            this._gbDetails.SuspendLayout();
            this._gbDisplayOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nudPriority)).BeginInit();
            this._gbAcknowledgement.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._picBox_ack_method)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _panelAll
            // 
            resources.ApplyResources(this._panelAll, "_panelAll");
            this._panelAll.Controls.Add(this._lowerSplitContainer);
            this._panelAll.Controls.Add(this._nudPriority);
            this._panelAll.Controls.Add(this._gbAcknowledgement);
            this._panelAll.Controls.Add(this._cbArchiving);
            this._panelAll.Controls.Add(this._lbPriority);
            this._panelAll.Name = "_panelAll";
            // 
            // _lowerSplitContainer
            // 
            resources.ApplyResources(this._lowerSplitContainer, "_lowerSplitContainer");
            this._lowerSplitContainer.Name = "_lowerSplitContainer";
            // 
            // _lowerSplitContainer.Panel1
            // 
            this._lowerSplitContainer.Panel1.Controls.Add(this._gbNotificationActions);
            // 
            // _lowerSplitContainer.Panel2
            // 
            this._lowerSplitContainer.Panel2.Controls.Add(this._gbDisplayOptions);
            this._lowerSplitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this._lowerSplitContainer_SplitterMoved);
            // 
            // _gbNotificationActions
            // 
            resources.ApplyResources(this._gbNotificationActions, "_gbNotificationActions");
            this._gbNotificationActions.Controls.Add(this._upperSplitContainer);
            this._gbNotificationActions.Name = "_gbNotificationActions";
            this._gbNotificationActions.TabStop = false;
            // 
            // _upperSplitContainer
            // 
            resources.ApplyResources(this._upperSplitContainer, "_upperSplitContainer");
            this._upperSplitContainer.Name = "_upperSplitContainer";
            // 
            // _upperSplitContainer.Panel1
            // 
            this._upperSplitContainer.Panel1.Controls.Add(this._tblNotificationActions);
            // 
            // _upperSplitContainer.Panel2
            // 
            this._upperSplitContainer.Panel2.Controls.Add(this._gbDetails);
            this._upperSplitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this._upperSplitContainer_SplitterMoved);
            // 
            // _tblNotificationActions
            // 
            this._tblNotificationActions.AllowColumnReorder = false;
            resources.ApplyResources(this._tblNotificationActions, "_tblNotificationActions");
            this._tblNotificationActions.AutoRestoreSelection = false;
            this._tblNotificationActions.BackColor = System.Drawing.SystemColors.Window;
            this._tblNotificationActions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._tblNotificationActions.DoNotShrinkColumnsAutomatically = false;
            this._tblNotificationActions.ForceFocusOnClick = false;
            this._tblNotificationActions.GridLines = true;
            this._tblNotificationActions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._tblNotificationActions.HideSelection = false;
            this._tblNotificationActions.ImmediateEdit = true;
            this._tblNotificationActions.Indent = 20;
            this._tblNotificationActions.KeepColumnWidthsAdjusted = true;
            this._tblNotificationActions.Model = null;
            this._tblNotificationActions.MultiSelect = true;
            this._tblNotificationActions.Name = "_tblNotificationActions";
            this._tblNotificationActions.NoSearchStrings = false;
            this._tblNotificationActions.OnlyWhenFocused = false;
            this._tblNotificationActions.OpenEditOnDblClk = true;
            this._tblNotificationActions.ReadOnly = false;
            this._tblNotificationActions.Scrollable = true;
            this._tblNotificationActions.ShowLines = false;
            this._tblNotificationActions.ShowPlusMinus = false;
            this._tblNotificationActions.ShowRootLines = false;
            this._tblNotificationActions.ToggleOnDblClk = false;
            this._tblNotificationActions.SelectionChanged += new System.EventHandler(this._tblNotificationActions_SelectionChanged);
            this._tblNotificationActions.Enter += new System.EventHandler(this._tblNotificationActions_Enter);
            this._tblNotificationActions.Leave += new System.EventHandler(this._tblNotificationActions_Leave);
            // 
            // _gbDetails
            // 
            resources.ApplyResources(this._gbDetails, "_gbDetails");
            this._gbDetails.Controls.Add(this._callDetailView);
            this._gbDetails.Controls.Add(this._executeDetailView);
            this._gbDetails.Controls.Add(this._variableDetailView);
            this._gbDetails.Controls.Add(this._messageDetailView);
            this._gbDetails.Name = "_gbDetails";
            this._gbDetails.TabStop = false;
            // 
            // _callDetailView
            // 
            resources.ApplyResources(this._callDetailView, "_callDetailView");
            this._callDetailView.Name = "_callDetailView";
            // 
            // _executeDetailView
            // 
            resources.ApplyResources(this._executeDetailView, "_executeDetailView");
            this._executeDetailView.Name = "_executeDetailView";
            // 
            // _variableDetailView
            // 
            resources.ApplyResources(this._variableDetailView, "_variableDetailView");
            this._variableDetailView.Name = "_variableDetailView";
            // 
            // _messageDetailView
            // 
            resources.ApplyResources(this._messageDetailView, "_messageDetailView");
            this._messageDetailView.Name = "_messageDetailView";
            // 
            // _gbDisplayOptions
            // 
            resources.ApplyResources(this._gbDisplayOptions, "_gbDisplayOptions");
            this._gbDisplayOptions.Controls.Add(this._tblDisplayOptions);
            this._gbDisplayOptions.Name = "_gbDisplayOptions";
            this._gbDisplayOptions.TabStop = false;
            // 
            // _tblDisplayOptions
            // 
            this._tblDisplayOptions.AllowColumnReorder = false;
            resources.ApplyResources(this._tblDisplayOptions, "_tblDisplayOptions");
            this._tblDisplayOptions.AutoRestoreSelection = false;
            this._tblDisplayOptions.BackColor = System.Drawing.SystemColors.Window;
            this._tblDisplayOptions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._tblDisplayOptions.DoNotShrinkColumnsAutomatically = false;
            this._tblDisplayOptions.ForceFocusOnClick = false;
            this._tblDisplayOptions.GridLines = true;
            this._tblDisplayOptions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._tblDisplayOptions.HideSelection = false;
            this._tblDisplayOptions.ImmediateEdit = true;
            this._tblDisplayOptions.Indent = 20;
            this._tblDisplayOptions.KeepColumnWidthsAdjusted = true;
            this._tblDisplayOptions.Model = null;
            this._tblDisplayOptions.MultiSelect = false;
            this._tblDisplayOptions.Name = "_tblDisplayOptions";
            this._tblDisplayOptions.NoSearchStrings = false;
            this._tblDisplayOptions.OnlyWhenFocused = false;
            this._tblDisplayOptions.OpenEditOnDblClk = true;
            this._tblDisplayOptions.ReadOnly = false;
            this._tblDisplayOptions.Scrollable = true;
            this._tblDisplayOptions.ShowLines = false;
            this._tblDisplayOptions.ShowPlusMinus = false;
            this._tblDisplayOptions.ShowRootLines = false;
            this._tblDisplayOptions.ToggleOnDblClk = false;
            // 
            // _nudPriority
            // 
            resources.ApplyResources(this._nudPriority, "_nudPriority");
            this._nudPriority.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._nudPriority.Name = "_nudPriority";
            this._nudPriority.ValueChanged += new System.EventHandler(this._nudPriority_ValueChanged);
            // 
            // _gbAcknowledgement
            // 
            resources.ApplyResources(this._gbAcknowledgement, "_gbAcknowledgement");
            this._gbAcknowledgement.Controls.Add(this._cbReAlarm);
            this._gbAcknowledgement.Controls.Add(this._lbAcknowledgeMethodText);
            this._gbAcknowledgement.Controls.Add(this._picBox_ack_method);
            this._gbAcknowledgement.Controls.Add(this._cbAckInsteadOfConfirm);
            this._gbAcknowledgement.Controls.Add(this._tbReAlarmTime);
            this._gbAcknowledgement.Controls.Add(this._cbAutoResetDigitalAlarms);
            this._gbAcknowledgement.Controls.Add(this._cbAcknownledgeSeparately);
            this._gbAcknowledgement.Controls.Add(this._cmbAcknownledgement);
            this._gbAcknowledgement.Controls.Add(this._lbAcknowledgement);
            this._gbAcknowledgement.Name = "_gbAcknowledgement";
            this._gbAcknowledgement.TabStop = false;
            // 
            // _cbReAlarm
            // 
            resources.ApplyResources(this._cbReAlarm, "_cbReAlarm");
            this._cbReAlarm.Name = "_cbReAlarm";
            this._cbReAlarm.UseVisualStyleBackColor = true;
            this._cbReAlarm.CheckedChanged += new System.EventHandler(this._cbReAlarm_CheckedChanged);
            // 
            // _lbAcknowledgeMethodText
            // 
            resources.ApplyResources(this._lbAcknowledgeMethodText, "_lbAcknowledgeMethodText");
            this._lbAcknowledgeMethodText.Name = "_lbAcknowledgeMethodText";
            // 
            // _picBox_ack_method
            // 
            resources.ApplyResources(this._picBox_ack_method, "_picBox_ack_method");
            this._picBox_ack_method.Name = "_picBox_ack_method";
            this._picBox_ack_method.TabStop = false;
            // 
            // _cbAckInsteadOfConfirm
            // 
            resources.ApplyResources(this._cbAckInsteadOfConfirm, "_cbAckInsteadOfConfirm");
            this._cbAckInsteadOfConfirm.Name = "_cbAckInsteadOfConfirm";
            this._cbAckInsteadOfConfirm.UseVisualStyleBackColor = true;
            this._cbAckInsteadOfConfirm.CheckedChanged += new System.EventHandler(this._cbAckInsteadOfConfirm_CheckedChanged);
            // 
            // _tbReAlarmTime
            // 
            resources.ApplyResources(this._tbReAlarmTime, "_tbReAlarmTime");
            this._tbReAlarmTime.Name = "_tbReAlarmTime";
            this._tbReAlarmTime.TextChanged += new System.EventHandler(this._tbReAlarmTime_TextChanged);
            // 
            // _cbAutoResetDigitalAlarms
            // 
            resources.ApplyResources(this._cbAutoResetDigitalAlarms, "_cbAutoResetDigitalAlarms");
            this._cbAutoResetDigitalAlarms.Name = "_cbAutoResetDigitalAlarms";
            this._cbAutoResetDigitalAlarms.UseVisualStyleBackColor = true;
            this._cbAutoResetDigitalAlarms.CheckedChanged += new System.EventHandler(this._cbAutoResetDigitalAlarms_CheckedChanged);
            // 
            // _cbAcknownledgeSeparately
            // 
            resources.ApplyResources(this._cbAcknownledgeSeparately, "_cbAcknownledgeSeparately");
            this._cbAcknownledgeSeparately.Name = "_cbAcknownledgeSeparately";
            this._cbAcknownledgeSeparately.UseVisualStyleBackColor = true;
            this._cbAcknownledgeSeparately.CheckedChanged += new System.EventHandler(this._cbAcknownledgeSeparately_CheckedChanged);
            // 
            // _cmbAcknownledgement
            // 
            this._cmbAcknownledgement.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbAcknownledgement.FormattingEnabled = true;
            resources.ApplyResources(this._cmbAcknownledgement, "_cmbAcknownledgement");
            this._cmbAcknownledgement.Name = "_cmbAcknownledgement";
            this._cmbAcknownledgement.SelectedIndexChanged += new System.EventHandler(this._cmbAcknownledgement_SelectedIndexChanged);
            // 
            // _lbAcknowledgement
            // 
            resources.ApplyResources(this._lbAcknowledgement, "_lbAcknowledgement");
            this._lbAcknowledgement.Name = "_lbAcknowledgement";
            // 
            // _cbArchiving
            // 
            resources.ApplyResources(this._cbArchiving, "_cbArchiving");
            this._cbArchiving.Name = "_cbArchiving";
            this._cbArchiving.UseVisualStyleBackColor = true;
            this._cbArchiving.CheckedChanged += new System.EventHandler(this._cbArchiving_CheckedChanged);
            // 
            // _lbPriority
            // 
            resources.ApplyResources(this._lbPriority, "_lbPriority");
            this._lbPriority.Name = "_lbPriority";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // AbstractAlarmClassObjectEditorView
            // 
            this.Controls.Add(this._panelAll);
            resources.ApplyResources(this, "$this");
            this.Name = "AbstractAlarmClassObjectEditorView";
            this._panelAll.ResumeLayout(false);
            this._panelAll.PerformLayout();
            this._lowerSplitContainer.Panel1.ResumeLayout(false);
            this._lowerSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._lowerSplitContainer)).EndInit();
            this._lowerSplitContainer.ResumeLayout(false);
            this._gbNotificationActions.ResumeLayout(false);
            this._upperSplitContainer.Panel1.ResumeLayout(false);
            this._upperSplitContainer.Panel1.PerformLayout();
            this._upperSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._upperSplitContainer)).EndInit();
            this._upperSplitContainer.ResumeLayout(false);
            this._gbDetails.ResumeLayout(false);
            this._gbDetails.PerformLayout();
            this._gbDisplayOptions.ResumeLayout(false);
            this._gbDisplayOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nudPriority)).EndInit();
            this._gbAcknowledgement.ResumeLayout(false);
            this._gbAcknowledgement.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._picBox_ack_method)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Event handling methods

        private void _nudPriority_ValueChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                // The cast to byte holds because the designer limits the control to a maximum of
                // 255.
                _alarmClassObjectEditorViewListener.PriorityChanged((byte)_nudPriority.Value);
            }
        }

        private void _cbArchiving_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                _alarmClassObjectEditorViewListener.ArchivingChanged(_cbArchiving.Checked);
            }
        }

        private void _cbAcknownledgeSeparately_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                _alarmClassObjectEditorViewListener.AcknowledgeSeparatelyChanged(_cbAcknownledgeSeparately.Checked);
            }
        }

        /// <summary>
        /// Passes false as the second argument, unlike AckInsteadOfConfirmChanged, which passes
        /// true, then refreshes the picture for the newly chosen method.
        /// </summary>
        private void _cmbAcknownledgement_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                AcknowledgeMethod acknowledgeMethod = (AcknowledgeMethod)_cmbAcknownledgement.SelectedItem;
                _alarmClassObjectEditorViewListener.AcknowledgeMethodChanged(acknowledgeMethod, false, _cbAckInsteadOfConfirm.Checked);
                SetAcknowledgeMethodPicture(acknowledgeMethod);
            }
        }

        public void _cbAckInsteadOfConfirm_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!_bFromController)
            {
                _alarmClassObjectEditorViewListener.AckInsteadOfConfirmChanged(_cbAckInsteadOfConfirm.Checked);
            }
        }

        /// <summary>
        /// Converts the table's selected view nodes into model indices through the model's sentinel
        /// and reports them as one array. With nothing selected an empty array is sent. The handler
        /// does not check _bFromController.
        /// </summary>
        private void _tblNotificationActions_SelectionChanged(object sender, EventArgs e)
        {
            AlarmNotificationTreeTableModel model = (AlarmNotificationTreeTableModel)_tblNotificationActions.Model;
            TreeTableViewNode[] selectedNodes = new TreeTableViewNode[_tblNotificationActions.SelectedNodes.Count];
            _tblNotificationActions.SelectedNodes.CopyTo(selectedNodes, 0);
            List<int> indecesSelectecNodes = new List<int>();
            foreach (TreeTableViewNode selectedNode in selectedNodes)
            {
                // View nodes are mapped back to model nodes because the controller works with
                // positions in the model, not with table rows.
                AlarmNotificationTreeTableNode selectedModelNode = (AlarmNotificationTreeTableNode)_tblNotificationActions.GetModelNode(selectedNode);
                indecesSelectecNodes.Add(model.Sentinel.GetIndex(selectedModelNode));
            }

            int[] selectedNotificationActions = indecesSelectecNodes.ToArray();
            _alarmClassObjectEditorViewListener.SelectedNotificationActionsChanged(selectedNotificationActions);
        }

        private void _lowerSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (!_bFromController)
            {
                // Stores e.Y from the event arguments as the new lower distance, to be read back
                // by the constructor next time.
                LocalOptions.Instance.SetAlarmClassLowerSplitterPosition(e.Y);
            }
        }

        private void _upperSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (!_bFromController)
            {
                // Same as the lower splitter, but stored under the upper-splitter setting.
                LocalOptions.Instance.SetAlarmClassUpperSplitterPosition(e.Y);
            }
        }

        private void _callNofiableFbInstanceLaunchInputAssistantButton_Click(object sender, EventArgs e)
        {
            _alarmClassObjectEditorViewListener.FunctionblockInstanceLaunchInputAssistant();
        }

        #endregion

        #region IEditorView implementation

        /// <summary>
        /// Raises the guard during resizing so that splitter movements caused by the layout are not
        /// saved as the user's choice.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            _bFromController = true;
            try
            {
                base.OnResize(e);
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void InitializeIntellisenseVariableNotifiable(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategoriesLValue, IInputAssistantCategory[] inputAssistantCategoriesRValue, IInputAssistantCategory[] intellisenseCategories)
        {
            // Hands the input-assistant categories for the left and right value boxes to the
            // variable pane, with this view as its host.
            _variableDetailView.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategoriesLValue, inputAssistantCategoriesRValue, intellisenseCategories, this);
        }

        public void InitializeIntellisenseCallNotifiable(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories)
        {
            _callDetailView.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, this);
        }

        /// <summary>
        /// Controller-to-view setters raise the guard so the control's change event does not report
        /// the value back; the finally block lowers it even if the assignment throws.
        /// </summary>
        public void PriorityChanged(byte byPriority)
        {
            _bFromController = true;
            try
            {
                _nudPriority.Value = byPriority;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ArchivingChanged(bool bArchiving)
        {
            _bFromController = true;
            try
            {
                _cbArchiving.Checked = bArchiving;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void SetFocus(EditorPosition position)
        {
            SetFocus(position, 0, 0);
        }

        /// <summary>
        /// First clears any pending edit-position offset in all three tables so an earlier request
        /// cannot move the caret, then focuses the control named by position. Positions inside a
        /// detail pane make that pane visible first. Any other value is decoded as a table cell.
        /// </summary>
        public void SetFocus(EditorPosition position, short sPositionOffset, int iLength)
        {
            _tblNotificationActions.SetEditPositionOffset(null, -1, -1, true);
            _tblDisplayOptions.SetEditPositionOffset(null, -1, -1, true);
            _callDetailView.TableAdditionalParameter.SetEditPositionOffset(null, -1, -1, true);
            switch (position)
            {
                case EditorPosition.Root_Priority:
                    _nudPriority.Focus();
                    break;
                case EditorPosition.Root_Archiving:
                    _cbArchiving.Focus();
                    break;
                case EditorPosition.Root_AcknowledgeMethods:
                    _cmbAcknownledgement.Focus();
                    break;
                case EditorPosition.Root_AcknowledgeSeparately:
                    _cbAcknownledgeSeparately.Focus();
                    break;
                case EditorPosition.VariableNotifiable_LValue:
                    ActivateDetailView(SubObject.VariableNotifiable);
                    // The variable pane's boxes go through the base class's SetFocus, which takes
                    // the offset and length, instead of TextBox.Select as the message and execute
                    // panes use.
                    SetFocus(_variableDetailView.TextBoxLValue, sPositionOffset, iLength);
                    break;
                case EditorPosition.VariableNotifiable_RValue:
                    ActivateDetailView(SubObject.VariableNotifiable);
                    SetFocus(_variableDetailView.TextBoxRValue, sPositionOffset, iLength);
                    break;
                case EditorPosition.MessageNotifiable_Message:
                    ActivateDetailView(SubObject.MessageNotifiable);
                    _messageDetailView.TextBoxMessage.Focus();
                    _messageDetailView.TextBoxMessage.Select(sPositionOffset, iLength);
                    break;
                case EditorPosition.ExecuteNotifiable_Executable:
                    ActivateDetailView(SubObject.ExecuteNotifiable);
                    _executeDetailView.TextBoxExecutable.Focus();
                    _executeDetailView.TextBoxExecutable.Select(sPositionOffset, iLength);
                    break;
                case EditorPosition.ExecuteNotifable_Argument:
                    ActivateDetailView(SubObject.ExecuteNotifiable);
                    _executeDetailView.TextBoxParameter.Focus();
                    _executeDetailView.TextBoxParameter.Select(sPositionOffset, iLength);
                    break;
                case EditorPosition.CallNotifiable_FunctionblockInstance:
                    ActivateDetailView(SubObject.CallNotifiable);
                    SetFocus(_callDetailView.TextBoxFBInstance, sPositionOffset, iLength);
                    break;
                case EditorPosition.Root_ReAlarmTime:
                    _tbReAlarmTime.Focus();
                    break;
                case EditorPosition.Root_InternalId:
                    _nPosition &= -15L;
                    // The controller is asked to refresh the internal id; no control receives
                    // focus for this position.
                    _alarmClassObjectEditorViewListener.UpdateInternalId();
                    break;
                default:
                    EmbeddedSubelement type = EmbeddedSubelement.None;
                    int iRow = (-1);
                    byte byCol = 255;
                    // Nothing is focused when the position cannot be decoded as an embedded
                    // element.
                    if (APEnvironment.EditorPositionCalculator.DetermineEditorPosition(position, out type, out iRow, out byCol))
                    {
                        TreeTableView tableView = null;
                        switch (type)
                        {
                            case EmbeddedSubelement.NotificationAction:
                                tableView = _tblNotificationActions;
                                break;
                            case EmbeddedSubelement.Option:
                                tableView = _tblDisplayOptions;
                                // For the display options the decoded row is an option identifier,
                                // not an index; FindRow turns it into a node index, or into -1
                                // when no node carries that identifier.
                                iRow = FindRow(iRow);
                                break;
                            case EmbeddedSubelement.AdditionalParameterStructure:
                                tableView = _callDetailView.TableAdditionalParameter;
                                break;
                        }
                        FocusCell(tableView, iRow, byCol, sPositionOffset, iLength, true);
                    }
                    break;
            } 
        }

        /// <summary>
        /// Focuses a notification-action cell without any caret offset or length; the final false
        /// is passed where Select passes true.
        /// </summary>
        public void FocusCell(int iRow, int iCol)
        {
            FocusCell(_tblNotificationActions, iRow, (byte)iCol, 0, 0, false);
        }

        /// <summary>
        /// Rebuilds the combo items and the picture map from the given methods. Each method with a
        /// known file name gets its base picture and, except REP, an "_a" picture; for example
        /// ACK_REP loads ACK_REP.png under key "ACK_REP" and ACK_REP_a.png under key "ACK_REP_a". A
        /// method listed twice would make the dictionary Add throw.
        /// </summary>
        public void SetAcknowledgeMethods(AcknowledgeMethod[] acknowledgeMethods)
        {
            _bFromController = true;
            try
            {
                // A new dictionary replaces the old one instead of clearing it, so pictures from
                // an earlier method list do not linger.
                _mapAcknowledgeMethodBitmaps = new Dictionary<string, Bitmap>();

                _cmbAcknownledgement.Items.Clear();
                foreach (AcknowledgeMethod acknowledgeMethod in acknowledgeMethods)
                {
                    _cmbAcknownledgement.Items.Add(acknowledgeMethod);

                    string stBitmap = null;
                    if (s_mapAcknowledgeMethodBitmapNames.TryGetValue(acknowledgeMethod, out stBitmap))
                    {
                        Bitmap bitmap = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources." + stBitmap);
                        // A resource that cannot be found leaves no entry, so
                        // SetAcknowledgeMethodPicture later shows no image for that key.
                        if (bitmap != null)
                        {
                            _mapAcknowledgeMethodBitmaps.Add(acknowledgeMethod.ToString(), bitmap);
                        }

                        if (acknowledgeMethod != AcknowledgeMethod.REP)
                        {
                            stBitmap = stBitmap.Replace(".png", "_a.png");
                            bitmap = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources." + stBitmap);
                            if (bitmap != null)
                            {
                                _mapAcknowledgeMethodBitmaps.Add(acknowledgeMethod.ToString() + "_a", bitmap);
                            }
                        }
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Selects the method under the guard, so SelectedIndexChanged does not send it back, and
        /// updates the picture to match.
        /// </summary>
        public void AcknowledgeMethodChanged(AcknowledgeMethod acknowledgeMethod)
        {
            _bFromController = true;
            try
            {
                _cmbAcknownledgement.SelectedItem = acknowledgeMethod;
                SetAcknowledgeMethodPicture(acknowledgeMethod);
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void AcknowledgeSeparatelyChanged(bool bAcknowledgeSeparately)
        {
            _bFromController = true;
            try
            {
                _cbAcknownledgeSeparately.Checked = bAcknowledgeSeparately;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Writes the text, then ticks the re-alarm box only when the text is non-empty. The box's
        /// own handler is detached meanwhile, because it would otherwise insert the default time or
        /// clear the text just set. The text box's handler does not check the guard, so the new
        /// text still reaches the listener.
        /// </summary>
        public void ReAlarmTimeChanged(string value)
        {
            try
            {
                _bFromController = true;
                _tbReAlarmTime.Text = value;
                _cbReAlarm.CheckedChanged -= new System.EventHandler(this._cbReAlarm_CheckedChanged);

                if (value == string.Empty)
                {
                    _cbReAlarm.Checked = false;
                }
                else
                {
                    _cbReAlarm.Checked = true;
                }
                _cbReAlarm.CheckedChanged += new System.EventHandler(this._cbReAlarm_CheckedChanged);
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void AutoResetDigitalAlarmsChanged(bool bAutoResetDigitalAlarms)
        {
            try
            {
                _bFromController = true;
                _cbAutoResetDigitalAlarms.Checked = bAutoResetDigitalAlarms;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Used when undo restores the flag: updates the check box and picture but, unlike
        /// AckInsteadOfConfirmChanged, does not report the acknowledge method to the controller.
        /// </summary>
        public void AckInsteadOfConfirmChangedFromUndoAction(bool bAckInsteadOfConfirm)
        {
            try
            {
                _bFromController = true;
                _cbAckInsteadOfConfirm.Checked = bAckInsteadOfConfirm;
                // The combo is read only when it has items, because the cast of SelectedItem needs
                // an entry to work with.
                if (!(_cmbAcknownledgement == null || _cmbAcknownledgement.Items.Count == 0))
                {
                    AcknowledgeMethod acknowledgeMethod = (AcknowledgeMethod)_cmbAcknownledgement.SelectedItem;
                    SetAcknowledgeMethodPicture(acknowledgeMethod);
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Besides updating the check box, re-reports the selected method with true as the second
        /// argument and the new flag, so the controller can re-evaluate the method; the picture
        /// then switches between the plain and "_a" variants.
        /// </summary>
        public void AckInsteadOfConfirmChanged(bool bAckInsteadOfConfirm)
        {
            try
            {
                _bFromController = true;
                _cbAckInsteadOfConfirm.Checked = bAckInsteadOfConfirm;
                if (!(_cmbAcknownledgement == null || _cmbAcknownledgement.Items.Count == 0))
                {
                    AcknowledgeMethod acknowledgeMethod = (AcknowledgeMethod)_cmbAcknownledgement.SelectedItem;
                    _alarmClassObjectEditorViewListener.AcknowledgeMethodChanged(acknowledgeMethod, true, bAckInsteadOfConfirm);
                    SetAcknowledgeMethodPicture(acknowledgeMethod);
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Exceptions thrown while the model is assigned are swallowed, so a failing model leaves
        /// the table without raising an error to the controller.
        /// </summary>
        public void SetTableModel(AlarmNotificationTreeTableModel tableModel)
        {
            _bFromController = true;
            try
            {
                _tblNotificationActions.Model = tableModel;
            }
            catch
            {
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Marks every top-level row of the notification-action table as selected while the guard
        /// is raised.
        /// </summary>
        public void SelectAll()
        {
            _bFromController = true;
            try
            {
                foreach (TreeTableViewNode node in _tblNotificationActions.Nodes)
                {
                    node.Selected = true;
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void SetTableModel(DisplayOptionsTreeTableModel tableModel)
        {
            _bFromController = true;
            try
            {
                _tblDisplayOptions.Model = tableModel;
            }
            catch
            {
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Brackets bulk model changes so the table defers repainting; the model argument is not
        /// used.
        /// </summary>
        public void BeginUpdate(AlarmNotificationTreeTableModel tableModel)
        {
            _tblNotificationActions.BeginUpdate();
        }

        public void EndUpdate(AlarmNotificationTreeTableModel tableModel)
        {
            _tblNotificationActions.EndUpdate();
        }

        /// <summary>
        /// Shows the detail pane that matches detailView and hides the other three; a value
        /// matching none hides all four. The group caption shows the notifiable's name, or the
        /// default label when it is null.
        /// </summary>
        public void ActivateDetailView(SubObject detailView, IAlarmNotifiable alarmNotifiable)
        {
            _messageDetailView.Visible = (SubObject.MessageNotifiable == detailView);
            _variableDetailView.Visible = (SubObject.VariableNotifiable == detailView);
            _executeDetailView.Visible = (SubObject.ExecuteNotifiable == detailView);
            _callDetailView.Visible = (SubObject.CallNotifiable == detailView);
            if (alarmNotifiable == null)
            {
                _gbDetails.Text = Strings.NotificationTableDetails_Label;
            }
            else
            {
                _gbDetails.Text = alarmNotifiable.Name;
            }

            // Only the first notifiable registered for each pane kind is stored; later calls for
            // the same kind keep the earlier entry.
            if (false == _mapSubObjectToIAlarmNotifiable.ContainsKey(detailView))
            {
                _mapSubObjectToIAlarmNotifiable.Add(detailView, alarmNotifiable);
            }
        }

        public void LValueChanged(string stLValue)
        {
            _variableDetailView.LValueChanged(stLValue);
        }

        public void RValueChanged(string stRValue)
        {
            _variableDetailView.RValueChanged(stRValue);
        }

        public void MessageChanged(string stMessage)
        {
            _messageDetailView.MessageChanged(stMessage);
        }

        public void ExecutableChanged(string stExecutable)
        {
            _executeDetailView.ExecutableChanged(stExecutable);
        }

        public void ParametersChanged(string stParameters)
        {
            _executeDetailView.ParametersChanged(stParameters);
        }

        public void FunctionblockInstanceChanged(string stFunctionblockInstance)
        {
            _callDetailView.FunctionblockInstanceChanged(stFunctionblockInstance);
        }

        /// <summary>
        /// A null or empty structure name shows the fixed empty text; any other name is inserted
        /// into the format text for the caption.
        /// </summary>
        public void AdditionalParameterStructureChanged(string stStructure)
        {
            string header = null;
            if (string.IsNullOrEmpty(stStructure))
            {
                header = Strings.AdditionalParameterStructureEmpty_Text;
            }
            else
            {
                header = string.Format(Strings.AdditionalParameterStructure_Text, stStructure);
            }
            _callDetailView.GroupBox.Text = header;
        }

        public void SetTableModel(AdditionalParameterStructureTreeTableModel tableModel)
        {
            _bFromController = true;
            try
            {
                // As with the other model setters, exceptions from the assignment are swallowed.
                _callDetailView.TableAdditionalParameter.Model = tableModel;
            }
            catch
            {
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void SetAdditionalParameterStructureError(string stErrorMsg)
        {
            _callDetailView.InvalidPOUType(stErrorMsg);
        }

        /// <summary>
        /// Only the re-alarm box can show an error; other positions are ignored, and an empty text
        /// removes the indicator.
        /// </summary>
        public void SetError(EditorPosition position, string errorTextOrNull)
        {
            if (position == EditorPosition.Root_ReAlarmTime)
                _errorProvider.SetError(_tbReAlarmTime, errorTextOrNull);
        }

        /// <summary>
        /// Only three positions are handled. For the re-alarm time, disabling unticks the box and
        /// enabling ticks it again when text is present. The box's handler is detached meanwhile so
        /// the text itself is left as it is.
        /// </summary>
        public void SetEnabledState(EditorPosition position, bool enabled)
        {
            switch (position)
            {
                case EditorPosition.Root_ReAlarmTime:
                    _tbReAlarmTime.Enabled = enabled;
                    _cbReAlarm.Enabled = enabled;
                    _cbReAlarm.CheckedChanged -= new System.EventHandler(this._cbReAlarm_CheckedChanged);
                    if (!enabled)
                    {
                        _cbReAlarm.Checked = false;
                    }
                    else if (_tbReAlarmTime.Text != string.Empty)
                    {
                        _cbReAlarm.Checked = true;
                    }
                    _cbReAlarm.CheckedChanged += new System.EventHandler(this._cbReAlarm_CheckedChanged);
                    break;
                case EditorPosition.Root_AutoResetDigitalAlarms:
                    _cbAutoResetDigitalAlarms.Enabled = enabled;
                    break;
                case EditorPosition.Root_AckInsteadOfConfirm:
                    _cbAckInsteadOfConfirm.Enabled = enabled;
                    break;
            }
        }

        /// <summary>
        /// Only the acknowledge-instead-of-confirm check box can be shown or hidden through this
        /// method.
        /// </summary>
        public void SetVisibilityState(EditorPosition position, bool visible)
        {
            switch (position)
            {
                case EditorPosition.Root_AckInsteadOfConfirm:
                    _cbAckInsteadOfConfirm.Visible = visible;
                    break;
            }
        }

        public void ShowWaitCursor(bool bWaitCursor)
        {
            if (bWaitCursor)
            {
                this.Cursor = Cursors.WaitCursor;
            }
            else
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Whichever control loses focus, the inherited selection is reset to offset 0 and length
        /// 0.
        /// </summary>
        public override void FocusLost(Control control, AbstractTreeTableModel treeTableModel)
        {
            SetSelection(0, 0);
        }

        /// <summary>
        /// A null model means a plain control has focus, and the controller gets its name and caret
        /// position. Otherwise the table owning the model reports element type, node index, row and
        /// caret. A model owned by neither table, such as the display options, reports nothing.
        /// </summary>
        public override void FocusGot(Control control, AbstractTreeTableModel treeTableModel, int iCaretPosition)
        {
            if (treeTableModel == null)
            {
                _alarmClassObjectEditorViewListener.FocusGot(control.Name, iCaretPosition);
            }
            else
            {
                int iRow = 0;
                TreeTableViewNode focusedNode = null;
                if (_tblNotificationActions.HasModel(treeTableModel))
                {
                    focusedNode = _tblNotificationActions.GetFocusedNode(out iRow);
                    _alarmClassObjectEditorViewListener.FocusGot(EmbeddedSubelement.NotificationAction, focusedNode.Index, iRow, iCaretPosition);
                }
                else if (_callDetailView.TableAdditionalParameter.HasModel(treeTableModel))
                {
                    focusedNode = _callDetailView.TableAdditionalParameter.GetFocusedNode(out iRow);
                    _alarmClassObjectEditorViewListener.FocusGot(EmbeddedSubelement.AdditionalParameterStructure, focusedNode.Index, iRow, iCaretPosition);
                }
            }
        }

        #endregion

        #region Private class methods

        /// <summary>
        /// Linear search for the first display-option node whose State, cast to int, equals the
        /// identifier. For example, states 3, 7 and 9 with identifier 7 return 1. A missing model,
        /// a null node array or no match gives -1.
        /// </summary>
        private int FindRow(int iRowIdentifier)
        {
            int iReturn = (-1);
            DisplayOptionsTreeTableModel model = _tblDisplayOptions.Model as DisplayOptionsTreeTableModel;
            if (model != null)
            {
                DisplayOptionsTreeTableNode[] nodes = model.Nodes;
                if (nodes != null)
                {
                    bool bFound = false;
                    int iRowIndex = 0;
                    while ((bFound == false) && (iRowIndex < nodes.Length))
                    {
                        bFound = (iRowIdentifier == (int) nodes[iRowIndex].State);
                        if (bFound == true)
                        {
                            iReturn = iRowIndex;
                        }     
                        else
                        {
                            ++iRowIndex;
                        }

                    }
                }
            }
            return iReturn;
        }

        /// <summary>
        /// Reopens a pane with the notifiable remembered for it; with none remembered, TryGetValue
        /// leaves null and the default caption is shown.
        /// </summary>
        private void ActivateDetailView(SubObject detailView)
        {
            IAlarmNotifiable alarmNotifiable = null;
            _mapSubObjectToIAlarmNotifiable.TryGetValue(detailView, out alarmNotifiable);
            ActivateDetailView(detailView, alarmNotifiable);
        }

        /// <summary>
        /// Picks the "_a" picture when acknowledge-instead-of-confirm is ticked and the method is
        /// not REP, which has no such variant. A key missing from the map yields null, which clears
        /// the picture box.
        /// </summary>
        private void SetAcknowledgeMethodPicture(AcknowledgeMethod acknowledgeMethod)
        {
            Bitmap bitmap = null;
            bool bAckInsteadOfConfirm = _cbAckInsteadOfConfirm.Checked;
            string stAdditionalName = "";
            if (bAckInsteadOfConfirm == true && acknowledgeMethod != AcknowledgeMethod.REP)
            {
                stAdditionalName = "_a";
            }
            _mapAcknowledgeMethodBitmaps.TryGetValue(acknowledgeMethod.ToString() + stAdditionalName, out bitmap);
            _picBox_ack_method.BackgroundImage = bitmap;
        }

        #endregion

        private void _tblNotificationActions_Enter(object sender, EventArgs e)
        {
            _bTableNotificationActionsHasFocus = true;
        }

        private void _tblNotificationActions_Leave(object sender, EventArgs e)
        {
            _bTableNotificationActionsHasFocus = false;
        }

        /// <summary>
        /// Unlike the other change handlers this one does not check _bFromController, so text set
        /// by ReAlarmTimeChanged or by the re-alarm check box is forwarded as well.
        /// </summary>
        private void _tbReAlarmTime_TextChanged(object sender, EventArgs e)
        {
            _alarmClassObjectEditorViewListener.ReAlarmTimeChanged(_tbReAlarmTime.Text);
        }

        /// <summary>
        /// Updates only the picture for the item reported by the drop-down event; the controller is
        /// told nothing until the selection actually changes.
        /// </summary>
        private void _cmbAcknownledgement_DropdownItemSelected(object sender, ComboBoxListExtension.DropdownItemSelectedEventArgs e)
        {
            if (!_bFromController)
            {
                AcknowledgeMethod acknowledgeMethod = (AcknowledgeMethod)e.selectedItem;
                SetAcknowledgeMethodPicture(acknowledgeMethod);
            }
        }

        private void _cbAutoResetDigitalAlarms_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                _alarmClassObjectEditorViewListener.AutoResetDigitalAlarmsChanged(_cbAutoResetDigitalAlarms.Checked);
            }
        }

        /// <summary>
        /// Ticking the box while the text is empty inserts "t#30m". In every other case a non-empty
        /// text is cleared, including ticking when text is already present. The text change still
        /// reaches the controller through the text box's handler.
        /// </summary>
        private void _cbReAlarm_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                _bFromController = true;
                if (_cbReAlarm.Checked && _tbReAlarmTime.Text == string.Empty)
                {
                    _tbReAlarmTime.Text = DEFAULT_REALARM_TIME;
                }
                else
                {
                    if (_tbReAlarmTime.Text != string.Empty)
                        _tbReAlarmTime.Text = string.Empty;
                }

            }
            finally
            {
                _bFromController = false;
            }
        }

    }
}
