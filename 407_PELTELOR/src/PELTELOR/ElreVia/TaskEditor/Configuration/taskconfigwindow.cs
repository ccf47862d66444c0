/*
 * Shows a task's configuration in a Windows Forms user control and sends each user edit to a
 * controller that the constructor creates. The controller pushes state back through the Show, Set
 * and Apply methods. User-input handlers notify the ITaskConfigViewListener only while
 * _bFromController is false. Each controller-driven update raises that flag inside try/finally, so
 * writing values into controls does not echo back as a user edit. ShowTaskType decides which
 * interval, event, external-event or parent-task panel is moved into the type properties panel,
 * and AdjustTypePanel then refits the enclosing panel's height. The POU call list is a tree table
 * whose rows map to PouNode models, and selection positions are exchanged as long values that are
 * either PositionInfo codes or POU ids.
 */
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Controls.Collections;
using System.Drawing;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace PELTELOR.ElreVia.TaskEditor.Configuration
{
    /// <summary>
    /// The class acts as the model listener the controller talks to and as an input assistant
    /// target, so both the controller and the input assistant drive this one control.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Class cannot be divided into subclasses, because the presentation layer does not have subsections, that can be represented by dedicated classes")]
	public class TaskConfigWindow : UserControl, ITaskConfigModelListener, IInputAssistantTarget
	{
        /// <summary>
        /// Receives every user edit and answers the command, drag-and-drop and input-assistant
        /// queries; it is created and initialized in the constructor.
        /// </summary>
        private ITaskConfigViewListener _taskConfigViewListener;
        /// <summary>
        /// Holds the interval, external-event and event panels registered in the constructor;
        /// ShowTaskType's fallback branch passes it an empty control array for task kinds without a
        /// dedicated panel.
        /// </summary>
        private ControlSwitch _typeControlsSwitch = new ControlSwitch();
        /// <summary>
        /// Reentrancy guard that is true while the controller writes values into the controls, so
        /// the change handlers skip notifying the listener. Every setter resets it in a finally
        /// block, so an exception during an update cannot leave later user input ignored.
        /// </summary>
        private bool _bFromController = false;

        /// <summary>
        /// InitializeComponent must run first, because the wiring below uses fields it creates. The
        /// controller is then built with this view and initialized with the editor before the type
        /// switch and the extra event handlers are set up.
        /// </summary>
        internal TaskConfigWindow(TaskEditor editor)
            : base()
		{
            //
            // Required for Windows Forms designer support
            //
            this.InitializeComponent();

            // The controller receives this view so that it can call the Show and Set methods back
            // on it.
            this._taskConfigViewListener = new TaskConfigController(this);
            this._taskConfigViewListener.Initialize(editor);

            // Only these three type panels go into the switch; the parent-task panel is handled
            // separately in ShowTaskType.
            this._typeControlsSwitch.HideDisabled = true;
            this._typeControlsSwitch.AddControl(_typeIntervalPanel);
            this._typeControlsSwitch.AddControl(_typeExternalEventPanel);
            this._typeControlsSwitch.AddControl(_typeEventPanel);

            // Both time inputs get the same editor instance that the controller was initialized
            // with.
            this._iecInterval.Editor = editor;
            this._iecWatchdogTime.Editor = editor;
            this._iecInterval.TimeChangedEvent += OnIECIntervalTimeChanged;
            // A selection change in the table becomes a POUSelectionChanged call carrying the row
            // index and name.
            this._treeTableView.SelectionChanged += OnPOUListSelectionChanged;
            this._treeTableView.SizeChanged += OnTreeTableViewSizeChanged;
            this._treeTableView.DragOver += OnTreeTableViewDragOver;
            this._treeTableView.DragDrop += OnTreeTableViewDragDrop;
            // Gives the POU toolbar the shared professional renderer instead of the default one.
            this._toolStrip1.Renderer = new PELTELOR.ElreVia.Controls.Common.ProfessionalToolStripRenderer();
        }
        
        /// <summary>
        /// Returns false while no controller exists; otherwise the controller decides whether the
        /// standard command with this GUID is available.
        /// </summary>
        internal bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (null == _taskConfigViewListener) return false;
            return _taskConfigViewListener.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Calls are silently dropped when there is no controller.
        /// </summary>
        internal void ExecuteStandardCommand(Guid commandGuid)
        {
            if (null != _taskConfigViewListener)
            {
                _taskConfigViewListener.ExecuteStandardCommand(commandGuid);
            }
        }

        /// <summary>
        /// Unsubscribes the table's resize and drag-and-drop handlers once the window handle is
        /// gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            this._treeTableView.SizeChanged -= OnTreeTableViewSizeChanged;
            this._treeTableView.DragOver -= OnTreeTableViewDragOver;
            this._treeTableView.DragDrop -= OnTreeTableViewDragDrop;
        }

        /// <summary>
        /// Focuses the combo box and highlights all of its text; for example, a text of "100" gives
        /// SelectionStart 0 and SelectionLength 3.
        /// </summary>
        private void SelectCombobox(ComboBox combo)
        {
            combo.Select();
            combo.SelectionStart = 0;
            combo.SelectionLength = combo.Text.Length;
        }

        /// <summary>
        /// Same as SelectCombobox but for a text box, so a later keystroke replaces the whole
        /// value.
        /// </summary>
        private void SelectTextbox(TextBox textBox)
        {
            textBox.Select();
            textBox.SelectionStart = 0;
            textBox.SelectionLength = textBox.Text.Length;
        }

        /// <summary>
        /// Collapses the highlight without moving focus.
        /// </summary>
        private void UnSelectTextbox(TextBox textBox)
        {
            textBox.SelectionStart = 0;
            textBox.SelectionLength = 0;
        }

        /// <summary>
        /// Walks the control tree depth first and collapses the highlight of every TextBox it
        /// finds. Controls that are not a TextBox are searched recursively, but a TextBox's own
        /// children are not visited.
        /// </summary>
        private void UnSelectTextboxes(Control parentControl)
        {
            foreach (Control child in parentControl.Controls)
            {
                TextBox textBox = child as TextBox;
                if (null == textBox)
                {
                    this.UnSelectTextboxes(child);
                }
                else
                {
                    this.UnSelectTextbox(textBox);
                }
            }
        }

        /// <summary>
        /// Navigates to a position. lPos is first read as a PositionInfo code, and any value not
        /// named in the switch is treated as a POU id and searched among the top-level rows. Text
        /// box highlights are cleared first, so only the target appears selected. Returns false
        /// when no row matches or when any exception is thrown.
        /// </summary>
        public bool Select(long lPos)
        {
            try
            {
                this.UnSelectTextboxes(this);
                // The value is narrowed to short before the enum cast, so only its low 16 bits
                // choose a case; the id search in the default branch still compares the full long
                // value.
                PositionInfo position = (PositionInfo)(short)lPos;
                switch (position)
                {
                    case PositionInfo.Event:
                        this.SelectTextbox(this._tbEvent);
                        return true;
                    case PositionInfo.Priority:
                        this.SelectTextbox(this._tbPriority);
                        return true;
                    case PositionInfo.KindOf:
                        this.SelectCombobox(this._cbType);
                        return true;
                    case PositionInfo.IntervalUnit:
                        this._iecInterval.Select();
                        return true;
                    case PositionInfo.Interval:
                        this.SelectTextbox(this._iecInterval.textBox);
                        return true;
                    case PositionInfo.WatchdogTime:
                        this.SelectTextbox(this._iecWatchdogTime.textBox);
                        return true;
                    case PositionInfo.WatchdogIntervalUnit:
                        this.SelectCombobox(this._iecWatchdogTime.comboBox);
                        return true;
                    case PositionInfo.WatchdogSensitivity:
                        this.SelectTextbox(this._tbWatchdogSensitivity);
                        return true;
                    case PositionInfo.ExternalEvent:
                        this.SelectCombobox(this._cbExternalEvent);
                        return true;
                    case PositionInfo.TaskGroup:
                        this.SelectCombobox(this._comboBoxTaskGroup);
                        return true;
                    case PositionInfo.ParentSynchronTask:
                        this.SelectCombobox(this._cbParentApplicationTask);
                        return true;
                    case PositionInfo.Watchdog:
                        this._chkEnableWatchdog.Select();
                        return true;
                    // None selects nothing but still reports success; SetFocus relies on this for
                    // positions it cannot map.
                    case PositionInfo.None:
                        return true;
                    default:
                        // Only top-level rows are searched; nested rows are not visited.
                        for (int i = 0; i < this._treeTableView.Nodes.Count; i++)
                        {
                            TreeTableViewNode node = this._treeTableView.Nodes[i];
                            // A row whose model is not a PouNode gives null here, and reading its
                            // Id then throws; the catch below turns that into false.
                            PouNode pouNode = this._treeTableView.GetModelNode(node) as PouNode;
                            if (pouNode.Id == lPos)
                            {
                                // ActiveControl is set so that GetSelection later recognizes the
                                // table as active. The row is then scrolled into view, selected
                                // and focused on column 0.
                                this.ActiveControl = this._treeTableView;
                                this._treeTableView.Focus();
                                node.EnsureVisible(0);
                                node.Selected = true;
                                node.Focus(0);
                                this._treeTableView.Nodes[i].Selected = true;
                                this._treeTableView.Nodes[i].Focus(0);
                                return true;
                            }
                        }
                        return false;
                }
            }
            catch
            {
                // Any failure during navigation is reported as "not selected" instead of being
                // passed to the caller.
                return false;
            }
        }

        /// <summary>
        /// Inverse of Select: reports the position code and text length of the active control. In
        /// the table it succeeds only when exactly one POU is selected, returning that POU's Id and
        /// name length; for example, a POU named "Main" gives length 4. Outputs start at -1 and 0,
        /// so every false return leaves them at those values. Controls not checked here, such as
        /// the task group or parent task combos or the watchdog checkbox, return false.
        /// </summary>
        public bool GetSelection(out long lPosition, out int nLength)
        {
            lPosition = -1L;
            nLength = 0;
            if (this.ActiveControl == this._treeTableView)
            {
                PouNode[] selectedPOUs = GetSelectedPOUNodes();
                if (selectedPOUs.Length != 1)
                {
                    return false;
                }
                lPosition = selectedPOUs[0].Id;
                nLength = selectedPOUs[0].POUName.Length;
                return true;
            }
            if (this.ActiveControl == this._tbPriority)
            {
                lPosition = (long)PositionInfo.Priority;
                nLength = this._tbPriority.Text.Length;
                return true;
            }
            if (this.ActiveControl == this._cbType)
            {
                lPosition = (long)PositionInfo.KindOf;
                nLength = this._cbType.Text.Length;
                return true;
            }
            // For the time inputs, the length comes from their Time string rather than from a text
            // box.
            if (this.ActiveControl == this._iecInterval)
            {
                lPosition = (long)PositionInfo.Interval;
                nLength = this._iecInterval.Time.Length;
                return true;
            }
            if (this.ActiveControl == this._iecWatchdogTime)
            {
                lPosition = (long)PositionInfo.WatchdogTime;
                nLength = this._iecWatchdogTime.Time.Length;
                return true;
            }
            if (this.ActiveControl == this._tbWatchdogSensitivity)
            {
                lPosition = (long)PositionInfo.WatchdogSensitivity;
                nLength = this._tbWatchdogSensitivity.Text.Length;
                return true;
            }
            if (this.ActiveControl == this._cbExternalEvent)
            {
                lPosition = (long)PositionInfo.ExternalEvent;
                nLength = this._cbExternalEvent.Text.Length;
                return true;
            }
            if (this.ActiveControl == this._tbEvent)
            {
                lPosition = (long)PositionInfo.Event;
                nLength = this._tbEvent.Text.Length;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits the table width minus 5 pixels between the two columns in a one-to-three ratio.
        /// For example, width 405 gives 100 for column 0 and 300 for column 1. Integer division
        /// drops the remainder, so up to 3 more pixels stay unused.
        /// </summary>
        private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
        {
            int columnWidth = (this._treeTableView.Width - 5) / 4;
            this._treeTableView.Columns[0].Width = columnWidth;
            this._treeTableView.Columns[1].Width = columnWidth * 3;
        }

        /// <summary>
        /// The controller decides from the dragged data which effect to show while the drag hovers
        /// over the table.
        /// </summary>
        private void OnTreeTableViewDragOver(object sender, DragEventArgs e)
        {
            e.Effect = this._taskConfigViewListener.GetDragDropEffects(e.Data);
        }

        /// <summary>
        /// The controller performs the drop; if it returns false, the effect is reset to None so
        /// the drop is not reported as a move or copy.
        /// </summary>
        private void OnTreeTableViewDragDrop(object sender, DragEventArgs e)
        {
            if (!this._taskConfigViewListener.DragDrop(e.Data))
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// The as-casts pass the newer interface versions to the controller, so an object that does
        /// not implement ITargetTaskInfo11 or ITaskConfigObject7 arrives as null. ShowTask then
        /// redisplays the task under the new constraints.
        /// </summary>
        public void SetEditorConfiguration(ITargetTaskInfo2 targetTaskInfo, ITaskConfigObject3 tco3)
        {
            this._taskConfigViewListener.ApplyTaskConfigurationConstraints(targetTaskInfo as ITargetTaskInfo11, tco3 as ITaskConfigObject7);
            this._taskConfigViewListener.ShowTask();
        }

        /// <summary>
        /// The components container owns the error providers and the tooltip, so disposing it
        /// releases them together.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && null != components)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Control.Visible reads false for the children of a hidden control, so AdjustTypePanel can
        /// measure correctly only once this control is shown; that is why the height is recomputed
        /// here.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
            {
                this.AdjustTypePanel();
            }
            base.OnVisibleChanged(e);
        }

		private System.Windows.Forms.Panel _panel4;
		/// <summary>
		/// Priority input. Its text is forwarded unparsed, and both the error provider and the info
		/// provider can attach icons to it.
		/// </summary>
		private TextBoxUndoRedoByEditor _tbPriority;
		private System.Windows.Forms.Label _lblPriorityRight;
		/// <summary>
		/// Shows the allowed range as "min..max", written by SetPriorityRange.
		/// </summary>
		private System.Windows.Forms.Label _lblPriorityRange;
		private System.Windows.Forms.Label _lblPriorityLeft;
		private System.Windows.Forms.Panel _panelName;
		private System.Windows.Forms.Panel _panelPriority;
		private System.Windows.Forms.Panel _panelType;
		private System.Windows.Forms.GroupBox _groupBox1;
		private System.Windows.Forms.Panel _panel5;
		private System.Windows.Forms.Label _lblIecInterval;
		/// <summary>
		/// Its items are IconComboBoxItem objects whose Tag is a CBTypeItem; the selection handler
		/// and ShowTaskType both read that Tag.
		/// </summary>
		private IconComboBox _cbType;
		private System.Windows.Forms.Panel _panel6;
		private System.Windows.Forms.GroupBox _groupBox2;
		private System.Windows.Forms.Label _label2;
		private System.Windows.Forms.Panel _panel7;
		private TextBoxUndoRedoByEditor _tbEvent;
		private System.Windows.Forms.Button _btnEventSelect;
		private System.Windows.Forms.Label _label3;
		/// <summary>
		/// A drop-down list filled by SetExternalEvents; its drop-down width grows to fit the
		/// longest name.
		/// </summary>
		private System.Windows.Forms.ComboBox _cbExternalEvent;
		/// <summary>
		/// Moved into _typePropPanel by ShowTaskType for cyclic tasks and for external-event tasks
		/// that have an interval.
		/// </summary>
		private System.Windows.Forms.Panel _typeIntervalPanel;
		private System.Windows.Forms.Panel _typeExternalEventPanel;
		private System.Windows.Forms.Panel _typeEventPanel;
		private System.Windows.Forms.Panel _panelWatchdog;
		private System.Windows.Forms.GroupBox _groupBox3;
		/// <summary>
		/// Enabled or disabled together with the watchdog checkbox through SetEnabled.
		/// </summary>
		private System.Windows.Forms.Panel _panelWatchdogConfig;
		private System.Windows.Forms.Panel _panel1;
		private System.Windows.Forms.CheckBox _chkEnableWatchdog;
		private System.Windows.Forms.Panel _panel2;
		private System.Windows.Forms.Label _label4;
		private System.Windows.Forms.Panel _panel3;
		private System.Windows.Forms.Label _label5;
		private System.Windows.Forms.Panel _panel8;
		private TextBoxUndoRedoByEditor _tbWatchdogSensitivity;
		/// <summary>
		/// Cycle time input whose bounds, step size and microsecond support are set by
		/// ApplyCycleTimeConstraints, SetSystemTickMicroseconds and ShowCyclicTaskInterval.
		/// </summary>
		private IECTimeInput _iecInterval;
		private IECTimeInput _iecWatchdogTime;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Shows validation errors next to the task group, event, priority and watchdog sensitivity
		/// controls.
		/// </summary>
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.TextBox _textBox1;
		private System.Windows.Forms.Panel _panelPOUs;
		private System.Windows.Forms.Panel _panel10;
		/// <summary>
		/// Container into which ShowTaskType moves the panel for the current task kind.
		/// </summary>
		private TaskTypePropertiesPanel _typePropPanel;
		/// <summary>
		/// A second provider used only for informational messages on the priority box, so an info
		/// icon and an error icon can coexist.
		/// </summary>
		private System.Windows.Forms.ErrorProvider _infoProvider;
		private System.Windows.Forms.Panel _panelPOUList;
		private System.Windows.Forms.ToolStrip _toolStrip1;
		/// <summary>
		/// Lists the POU calls of the task; its model is set through SetTableModel, and the rows
		/// map to PouNode objects.
		/// </summary>
		private TreeTableView _treeTableView;
		private System.Windows.Forms.ToolStripButton _addPOUCallButton;
		private System.Windows.Forms.ToolStripButton _removePOUCallButton;
		private System.Windows.Forms.ToolStripButton _changePOUCallButton;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton _moveUpPOUCallButton;
		private System.Windows.Forms.ToolStripButton _moveDownPOUCallButton;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton _openPOUButton;
		/// <summary>
		/// Holds plain group-name strings, so both the selection handler and ShowTaskGroup compare
		/// by ToString.
		/// </summary>
		private System.Windows.Forms.ComboBox _comboBoxTaskGroup;
		private System.Windows.Forms.Label _labelTaskGroup;
		private System.Windows.Forms.Panel _parentTaskPanel;
		private System.Windows.Forms.ComboBox _cbParentApplicationTask;
		private System.Windows.Forms.Label _labelParentTask;
		private System.Windows.Forms.ToolTip _toolTip;
		/// <summary>
		/// A third provider, used only for the informational note on the parent task combo shown
		/// for parent-synchronous tasks.
		/// </summary>
		private ErrorProvider _parentTaskInfo;
		#region Designer-generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskConfigWindow));
			this._panelName = new System.Windows.Forms.Panel();
			this._panelPriority = new System.Windows.Forms.Panel();
			this._comboBoxTaskGroup = new System.Windows.Forms.ComboBox();
			this._labelTaskGroup = new System.Windows.Forms.Label();
			this._tbPriority = new TextBoxUndoRedoByEditor();
			this._panel4 = new System.Windows.Forms.Panel();
			this._lblPriorityRight = new System.Windows.Forms.Label();
			this._lblPriorityRange = new System.Windows.Forms.Label();
			this._lblPriorityLeft = new System.Windows.Forms.Label();
			this._panelType = new System.Windows.Forms.Panel();
			this._groupBox1 = new System.Windows.Forms.GroupBox();
			this._parentTaskPanel = new System.Windows.Forms.Panel();
			this._cbParentApplicationTask = new System.Windows.Forms.ComboBox();
			this._labelParentTask = new System.Windows.Forms.Label();
			this._typeIntervalPanel = new System.Windows.Forms.Panel();
			this._iecInterval = new PELTELOR.ElreVia.TaskEditor.IECTimeInput();
			this._lblIecInterval = new System.Windows.Forms.Label();
			this._typeExternalEventPanel = new System.Windows.Forms.Panel();
			this._panel10 = new System.Windows.Forms.Panel();
			this._cbExternalEvent = new System.Windows.Forms.ComboBox();
			this._label3 = new System.Windows.Forms.Label();
			this._typeEventPanel = new System.Windows.Forms.Panel();
			this._tbEvent = new TextBoxUndoRedoByEditor();
			this._panel7 = new System.Windows.Forms.Panel();
			this._btnEventSelect = new System.Windows.Forms.Button();
			this._label2 = new System.Windows.Forms.Label();
			this._panel6 = new System.Windows.Forms.Panel();
			this._groupBox2 = new System.Windows.Forms.GroupBox();
			this._panel5 = new System.Windows.Forms.Panel();
			this._typePropPanel = new TaskTypePropertiesPanel();
			this._cbType = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
			this._panelWatchdog = new System.Windows.Forms.Panel();
			this._groupBox3 = new System.Windows.Forms.GroupBox();
			this._panelWatchdogConfig = new System.Windows.Forms.Panel();
			this._panel3 = new System.Windows.Forms.Panel();
			this._tbWatchdogSensitivity = new TextBoxUndoRedoByEditor();
			this._label5 = new System.Windows.Forms.Label();
			this._panel8 = new System.Windows.Forms.Panel();
			this._panel2 = new System.Windows.Forms.Panel();
			this._iecWatchdogTime = new PELTELOR.ElreVia.TaskEditor.IECTimeInput();
			this._label4 = new System.Windows.Forms.Label();
			this._panel1 = new System.Windows.Forms.Panel();
			this._chkEnableWatchdog = new System.Windows.Forms.CheckBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._textBox1 = new System.Windows.Forms.TextBox();
			this._panelPOUs = new System.Windows.Forms.Panel();
			this._panelPOUList = new System.Windows.Forms.Panel();
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._toolStrip1 = new System.Windows.Forms.ToolStrip();
			this._addPOUCallButton = new System.Windows.Forms.ToolStripButton();
			this._removePOUCallButton = new System.Windows.Forms.ToolStripButton();
			this._changePOUCallButton = new System.Windows.Forms.ToolStripButton();
			this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._moveUpPOUCallButton = new System.Windows.Forms.ToolStripButton();
			this._moveDownPOUCallButton = new System.Windows.Forms.ToolStripButton();
			this._toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._openPOUButton = new System.Windows.Forms.ToolStripButton();
			this._infoProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._parentTaskInfo = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._panelPriority.SuspendLayout();
			this._panel4.SuspendLayout();
			this._panelType.SuspendLayout();
			this._groupBox1.SuspendLayout();
			this._parentTaskPanel.SuspendLayout();
			this._typeIntervalPanel.SuspendLayout();
			this._typeExternalEventPanel.SuspendLayout();
			this._panel10.SuspendLayout();
			this._typeEventPanel.SuspendLayout();
			this._panel6.SuspendLayout();
			this._panel5.SuspendLayout();
			this._panelWatchdog.SuspendLayout();
			this._groupBox3.SuspendLayout();
			this._panelWatchdogConfig.SuspendLayout();
			this._panel3.SuspendLayout();
			this._panel2.SuspendLayout();
			this._panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this._panelPOUs.SuspendLayout();
			this._panelPOUList.SuspendLayout();
			this._toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._infoProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._parentTaskInfo)).BeginInit();
			this.SuspendLayout();
			// 
			// _panelName
			// 
			resources.ApplyResources(this._panelName, "_panelName");
			this._panelName.Name = "_panelName";
			// 
			// _panelPriority
			// 
			this._panelPriority.Controls.Add(this._comboBoxTaskGroup);
			this._panelPriority.Controls.Add(this._labelTaskGroup);
			this._panelPriority.Controls.Add(this._tbPriority);
			this._panelPriority.Controls.Add(this._panel4);
			resources.ApplyResources(this._panelPriority, "_panelPriority");
			this._panelPriority.Name = "_panelPriority";
			// 
			// _comboBoxTaskGroup
			// 
			this._comboBoxTaskGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxTaskGroup.FormattingEnabled = true;
			resources.ApplyResources(this._comboBoxTaskGroup, "_comboBoxTaskGroup");
			this._comboBoxTaskGroup.Name = "_comboBoxTaskGroup";
			this._comboBoxTaskGroup.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxTaskGroupSelectedIndexChanged);
			// 
			// _labelTaskGroup
			// 
			resources.ApplyResources(this._labelTaskGroup, "_labelTaskGroup");
			this._labelTaskGroup.Name = "_labelTaskGroup";
			// 
			// _tbPriority
			// 
			this._tbPriority.HideSelection = false;
			this._errorProvider.SetIconPadding(this._tbPriority, ((int)(resources.GetObject("_tbPriority.IconPadding"))));
			this._infoProvider.SetIconPadding(this._tbPriority, ((int)(resources.GetObject("_tbPriority.IconPadding1"))));
			resources.ApplyResources(this._tbPriority, "_tbPriority");
			this._tbPriority.Name = "_tbPriority";
			this._tbPriority.TextChanged += new System.EventHandler(this.OnTbPriorityTextChanged);
			// 
			// _panel4
			// 
			this._panel4.Controls.Add(this._lblPriorityRight);
			this._panel4.Controls.Add(this._lblPriorityRange);
			this._panel4.Controls.Add(this._lblPriorityLeft);
			resources.ApplyResources(this._panel4, "_panel4");
			this._panel4.Name = "_panel4";
			// 
			// _lblPriorityRight
			// 
			resources.ApplyResources(this._lblPriorityRight, "_lblPriorityRight");
			this._lblPriorityRight.Name = "_lblPriorityRight";
			// 
			// _lblPriorityRange
			// 
			resources.ApplyResources(this._lblPriorityRange, "_lblPriorityRange");
			this._lblPriorityRange.Name = "_lblPriorityRange";
			// 
			// _lblPriorityLeft
			// 
			resources.ApplyResources(this._lblPriorityLeft, "_lblPriorityLeft");
			this._lblPriorityLeft.Name = "_lblPriorityLeft";
			// 
			// _panelType
			// 
			this._panelType.Controls.Add(this._groupBox1);
			resources.ApplyResources(this._panelType, "_panelType");
			this._panelType.Name = "_panelType";
			// 
			// _groupBox1
			// 
			this._groupBox1.Controls.Add(this._parentTaskPanel);
			this._groupBox1.Controls.Add(this._typeIntervalPanel);
			this._groupBox1.Controls.Add(this._typeExternalEventPanel);
			this._groupBox1.Controls.Add(this._typeEventPanel);
			this._groupBox1.Controls.Add(this._panel6);
			this._groupBox1.Controls.Add(this._panel5);
			resources.ApplyResources(this._groupBox1, "_groupBox1");
			this._groupBox1.Name = "_groupBox1";
			this._groupBox1.TabStop = false;
			// 
			// _parentTaskPanel
			// 
			this._parentTaskPanel.Controls.Add(this._cbParentApplicationTask);
			this._parentTaskPanel.Controls.Add(this._labelParentTask);
			resources.ApplyResources(this._parentTaskPanel, "_parentTaskPanel");
			this._parentTaskPanel.Name = "_parentTaskPanel";
			// 
			// _cbParentApplicationTask
			// 
			resources.ApplyResources(this._cbParentApplicationTask, "_cbParentApplicationTask");
			this._cbParentApplicationTask.FormattingEnabled = true;
			this._infoProvider.SetIconAlignment(this._cbParentApplicationTask, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cbParentApplicationTask.IconAlignment"))));
			this._errorProvider.SetIconAlignment(this._cbParentApplicationTask, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cbParentApplicationTask.IconAlignment1"))));
			this._parentTaskInfo.SetIconAlignment(this._cbParentApplicationTask, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cbParentApplicationTask.IconAlignment2"))));
			this._cbParentApplicationTask.Name = "_cbParentApplicationTask";
			this._cbParentApplicationTask.SelectedIndexChanged += new System.EventHandler(this.OnCbParentApplicationTask_SelectedIndexChanged);
			// 
			// _labelParentTask
			// 
			resources.ApplyResources(this._labelParentTask, "_labelParentTask");
			this._labelParentTask.Name = "_labelParentTask";
			// 
			// _typeIntervalPanel
			// 
			this._typeIntervalPanel.Controls.Add(this._iecInterval);
			this._typeIntervalPanel.Controls.Add(this._lblIecInterval);
			resources.ApplyResources(this._typeIntervalPanel, "_typeIntervalPanel");
			this._typeIntervalPanel.ForeColor = System.Drawing.SystemColors.ControlText;
			this._typeIntervalPanel.Name = "_typeIntervalPanel";
			// 
			// _iecInterval
			// 
			resources.ApplyResources(this._iecInterval, "_iecInterval");
			this._iecInterval.Max = ((uint)(4294967295u));
			this._iecInterval.Min = ((uint)(0u));
			this._iecInterval.Modulo = ((uint)(0u));
			this._iecInterval.Name = "_iecInterval";
			this._iecInterval.SupportMicroseconds = false;
			this._iecInterval.SystemTickUs = ((uint)(0u));
			this._iecInterval.Time = "Time";
			this._iecInterval.Unit = "";
			this._iecInterval.WatchDog = false;
			this._iecInterval.TimeChangedEvent += new PELTELOR.ElreVia.TaskEditor.IECTimeInput.TimeChangedHandler(this.OnIECIntervalTimeChanged);
			// 
			// _lblIecInterval
			// 
			resources.ApplyResources(this._lblIecInterval, "_lblIecInterval");
			this._lblIecInterval.Name = "_lblIecInterval";
			// 
			// _typeExternalEventPanel
			// 
			this._typeExternalEventPanel.Controls.Add(this._panel10);
			this._typeExternalEventPanel.Controls.Add(this._label3);
			resources.ApplyResources(this._typeExternalEventPanel, "_typeExternalEventPanel");
			this._typeExternalEventPanel.Name = "_typeExternalEventPanel";
			// 
			// _panel10
			// 
			resources.ApplyResources(this._panel10, "_panel10");
			this._panel10.Controls.Add(this._cbExternalEvent);
			this._panel10.Name = "_panel10";
			// 
			// _cbExternalEvent
			// 
			resources.ApplyResources(this._cbExternalEvent, "_cbExternalEvent");
			this._cbExternalEvent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbExternalEvent.Name = "_cbExternalEvent";
			this._cbExternalEvent.SelectedIndexChanged += new System.EventHandler(this.OnCBExternalEvent_TextChanged);
			// 
			// _label3
			// 
			resources.ApplyResources(this._label3, "_label3");
			this._label3.Name = "_label3";
			// 
			// _typeEventPanel
			// 
			this._typeEventPanel.Controls.Add(this._tbEvent);
			this._typeEventPanel.Controls.Add(this._panel7);
			this._typeEventPanel.Controls.Add(this._btnEventSelect);
			this._typeEventPanel.Controls.Add(this._label2);
			resources.ApplyResources(this._typeEventPanel, "_typeEventPanel");
			this._typeEventPanel.Name = "_typeEventPanel";
			// 
			// _tbEvent
			// 
			resources.ApplyResources(this._tbEvent, "_tbEvent");
			this._tbEvent.HideSelection = false;
			this._errorProvider.SetIconPadding(this._tbEvent, ((int)(resources.GetObject("_tbEvent.IconPadding"))));
			this._tbEvent.Name = "_tbEvent";
			this._tbEvent.TextChanged += new System.EventHandler(this.OnTbEventTextChanged);
			// 
			// _panel7
			// 
			resources.ApplyResources(this._panel7, "_panel7");
			this._panel7.Name = "_panel7";
			// 
			// _btnEventSelect
			// 
			resources.ApplyResources(this._btnEventSelect, "_btnEventSelect");
			this._btnEventSelect.Name = "_btnEventSelect";
			this._btnEventSelect.Click += new System.EventHandler(this.OnBtnEventSelectClick);
			// 
			// _label2
			// 
			resources.ApplyResources(this._label2, "_label2");
			this._label2.Name = "_label2";
			// 
			// _panel6
			// 
			this._panel6.Controls.Add(this._groupBox2);
			resources.ApplyResources(this._panel6, "_panel6");
			this._panel6.Name = "_panel6";
			// 
			// _groupBox2
			// 
			resources.ApplyResources(this._groupBox2, "_groupBox2");
			this._groupBox2.Name = "_groupBox2";
			this._groupBox2.TabStop = false;
			// 
			// _panel5
			// 
			this._panel5.Controls.Add(this._typePropPanel);
			this._panel5.Controls.Add(this._cbType);
			resources.ApplyResources(this._panel5, "_panel5");
			this._panel5.Name = "_panel5";
			// 
			// _typePropPanel
			// 
			resources.ApplyResources(this._typePropPanel, "_typePropPanel");
			this._typePropPanel.Name = "_typePropPanel";
			// 
			// _cbType
			// 
			resources.ApplyResources(this._cbType, "_cbType");
			this._cbType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbType.Name = "_cbType";
			this._cbType.SelectedIndexChanged += new System.EventHandler(this.OnCbTypeSelectedIndexChanged);
			// 
			// _panelWatchdog
			// 
			this._panelWatchdog.Controls.Add(this._groupBox3);
			resources.ApplyResources(this._panelWatchdog, "_panelWatchdog");
			this._panelWatchdog.Name = "_panelWatchdog";
			// 
			// _groupBox3
			// 
			this._groupBox3.Controls.Add(this._panelWatchdogConfig);
			this._groupBox3.Controls.Add(this._panel1);
			resources.ApplyResources(this._groupBox3, "_groupBox3");
			this._groupBox3.Name = "_groupBox3";
			this._groupBox3.TabStop = false;
			// 
			// _panelWatchdogConfig
			// 
			this._panelWatchdogConfig.Controls.Add(this._panel3);
			this._panelWatchdogConfig.Controls.Add(this._panel2);
			resources.ApplyResources(this._panelWatchdogConfig, "_panelWatchdogConfig");
			this._panelWatchdogConfig.Name = "_panelWatchdogConfig";
			// 
			// _panel3
			// 
			this._panel3.Controls.Add(this._tbWatchdogSensitivity);
			this._panel3.Controls.Add(this._label5);
			this._panel3.Controls.Add(this._panel8);
			resources.ApplyResources(this._panel3, "_panel3");
			this._panel3.Name = "_panel3";
			// 
			// _tbWatchdogSensitivity
			// 
			resources.ApplyResources(this._tbWatchdogSensitivity, "_tbWatchdogSensitivity");
			this._errorProvider.SetError(this._tbWatchdogSensitivity, resources.GetString("_tbWatchdogSensitivity.Error"));
			this._tbWatchdogSensitivity.HideSelection = false;
			this._errorProvider.SetIconPadding(this._tbWatchdogSensitivity, ((int)(resources.GetObject("_tbWatchdogSensitivity.IconPadding"))));
			this._tbWatchdogSensitivity.Name = "_tbWatchdogSensitivity";
			this._tbWatchdogSensitivity.TextChanged += new System.EventHandler(this.OnTbWatchdogSensitivityTextChanged);
			// 
			// _label5
			// 
			resources.ApplyResources(this._label5, "_label5");
			this._label5.Name = "_label5";
			// 
			// _panel8
			// 
			resources.ApplyResources(this._panel8, "_panel8");
			this._panel8.Name = "_panel8";
			// 
			// _panel2
			// 
			this._panel2.Controls.Add(this._iecWatchdogTime);
			this._panel2.Controls.Add(this._label4);
			resources.ApplyResources(this._panel2, "_panel2");
			this._panel2.Name = "_panel2";
			// 
			// _iecWatchdogTime
			// 
			resources.ApplyResources(this._iecWatchdogTime, "_iecWatchdogTime");
			this._iecWatchdogTime.Max = ((uint)(4294967295u));
			this._iecWatchdogTime.Min = ((uint)(0u));
			this._iecWatchdogTime.Modulo = ((uint)(0u));
			this._iecWatchdogTime.Name = "_iecWatchdogTime";
			this._iecWatchdogTime.SupportMicroseconds = false;
			this._iecWatchdogTime.SystemTickUs = ((uint)(0u));
			this._iecWatchdogTime.Time = "Time";
			this._iecWatchdogTime.Unit = "";
			this._iecWatchdogTime.WatchDog = false;
			this._iecWatchdogTime.TimeChangedEvent += new PELTELOR.ElreVia.TaskEditor.IECTimeInput.TimeChangedHandler(this.OnWatchdogTime_TimeChanged);
			// 
			// _label4
			// 
			resources.ApplyResources(this._label4, "_label4");
			this._label4.Name = "_label4";
			// 
			// _panel1
			// 
			this._panel1.Controls.Add(this._chkEnableWatchdog);
			resources.ApplyResources(this._panel1, "_panel1");
			this._panel1.Name = "_panel1";
			// 
			// _chkEnableWatchdog
			// 
			resources.ApplyResources(this._chkEnableWatchdog, "_chkEnableWatchdog");
			this._chkEnableWatchdog.Name = "_chkEnableWatchdog";
			this._chkEnableWatchdog.CheckedChanged += new System.EventHandler(this.OnChkEnableWatchdogCheckedChanged);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _textBox1
			// 
			resources.ApplyResources(this._textBox1, "_textBox1");
			this._textBox1.Name = "_textBox1";
			// 
			// _panelPOUs
			// 
			this._panelPOUs.Controls.Add(this._panelPOUList);
			resources.ApplyResources(this._panelPOUs, "_panelPOUs");
			this._panelPOUs.Name = "_panelPOUs";
			// 
			// _panelPOUList
			// 
			this._panelPOUList.Controls.Add(this._treeTableView);
			this._panelPOUList.Controls.Add(this._toolStrip1);
			resources.ApplyResources(this._panelPOUList, "_panelPOUList");
			this._panelPOUList.Name = "_panelPOUList";
			// 
			// _treeTableView
			// 
			this._treeTableView.AllowColumnReorder = false;
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.DoNotShrinkColumnsAutomatically = true;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = true;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = true;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = false;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = false;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OnlyWhenFocused = false;
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			this._treeTableView.ToggleOnDblClk = false;
			// 
			// _toolStrip1
			// 
			this._toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._addPOUCallButton,
            this._removePOUCallButton,
            this._changePOUCallButton,
            this._toolStripSeparator1,
            this._moveUpPOUCallButton,
            this._moveDownPOUCallButton,
            this._toolStripSeparator2,
            this._openPOUButton});
			resources.ApplyResources(this._toolStrip1, "_toolStrip1");
			this._toolStrip1.Name = "_toolStrip1";
			// 
			// _addPOUCallButton
			// 
			resources.ApplyResources(this._addPOUCallButton, "_addPOUCallButton");
			this._addPOUCallButton.Name = "_addPOUCallButton";
			this._addPOUCallButton.Click += new System.EventHandler(this.OnAddPOUCallButtonClicked);
			// 
			// _removePOUCallButton
			// 
			resources.ApplyResources(this._removePOUCallButton, "_removePOUCallButton");
			this._removePOUCallButton.Name = "_removePOUCallButton";
			this._removePOUCallButton.Click += new System.EventHandler(this.OnRemovePOUCallButtonClicked);
			// 
			// _changePOUCallButton
			// 
			resources.ApplyResources(this._changePOUCallButton, "_changePOUCallButton");
			this._changePOUCallButton.Name = "_changePOUCallButton";
			this._changePOUCallButton.Click += new System.EventHandler(this.OnChangePOUCallButtonClicked);
			// 
			// _toolStripSeparator1
			// 
			this._toolStripSeparator1.Name = "_toolStripSeparator1";
			resources.ApplyResources(this._toolStripSeparator1, "_toolStripSeparator1");
			// 
			// _moveUpPOUCallButton
			// 
			resources.ApplyResources(this._moveUpPOUCallButton, "_moveUpPOUCallButton");
			this._moveUpPOUCallButton.Name = "_moveUpPOUCallButton";
			this._moveUpPOUCallButton.Click += new System.EventHandler(this.OnMoveUpPOUCallButtonClicked);
			// 
			// _moveDownPOUCallButton
			// 
			resources.ApplyResources(this._moveDownPOUCallButton, "_moveDownPOUCallButton");
			this._moveDownPOUCallButton.Name = "_moveDownPOUCallButton";
			this._moveDownPOUCallButton.Click += new System.EventHandler(this.OnMoveDownPOUCallButtonClicked);
			// 
			// _toolStripSeparator2
			// 
			this._toolStripSeparator2.Name = "_toolStripSeparator2";
			resources.ApplyResources(this._toolStripSeparator2, "_toolStripSeparator2");
			// 
			// _openPOUButton
			// 
			resources.ApplyResources(this._openPOUButton, "_openPOUButton");
			this._openPOUButton.Name = "_openPOUButton";
			this._openPOUButton.Click += new System.EventHandler(this.OnOpenPOUButtonClicked);
			// 
			// _infoProvider
			// 
			this._infoProvider.ContainerControl = this;
			resources.ApplyResources(this._infoProvider, "_infoProvider");
			// 
			// _parentTaskInfo
			// 
			this._parentTaskInfo.ContainerControl = this;
			resources.ApplyResources(this._parentTaskInfo, "_parentTaskInfo");
			// 
			// TaskConfigWindow
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._panelPOUs);
			this.Controls.Add(this._panelWatchdog);
			this.Controls.Add(this._panelType);
			this.Controls.Add(this._panelPriority);
			this.Controls.Add(this._panelName);
			this.Name = "TaskConfigWindow";
			this._panelPriority.ResumeLayout(false);
			this._panelPriority.PerformLayout();
			this._panel4.ResumeLayout(false);
			this._panel4.PerformLayout();
			this._panelType.ResumeLayout(false);
			this._groupBox1.ResumeLayout(false);
			this._parentTaskPanel.ResumeLayout(false);
			this._typeIntervalPanel.ResumeLayout(false);
			this._typeExternalEventPanel.ResumeLayout(false);
			this._panel10.ResumeLayout(false);
			this._typeEventPanel.ResumeLayout(false);
			this._typeEventPanel.PerformLayout();
			this._panel6.ResumeLayout(false);
			this._panel5.ResumeLayout(false);
			this._panelWatchdog.ResumeLayout(false);
			this._groupBox3.ResumeLayout(false);
			this._panelWatchdogConfig.ResumeLayout(false);
			this._panel3.ResumeLayout(false);
			this._panel3.PerformLayout();
			this._panel2.ResumeLayout(false);
			this._panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._panelPOUs.ResumeLayout(false);
			this._panelPOUList.ResumeLayout(false);
			this._panelPOUList.PerformLayout();
			this._toolStrip1.ResumeLayout(false);
			this._toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._infoProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._parentTaskInfo)).EndInit();
			this.ResumeLayout(false);

		}
        #endregion
        #region Event Handling
        /// <summary>
        /// Sent on every keystroke with the raw text, so checking the value is left to the
        /// listener.
        /// </summary>
        private void OnTbPriorityTextChanged(object sender, EventArgs e)
        {
            if (!this._bFromController)
            {
                this._taskConfigViewListener.PriorityChanged(this._tbPriority.Text);
            }
        }

        /// <summary>
        /// A cleared selection is not forwarded, because SelectedItem is null at index -1.
        /// </summary>
        private void OnComboBoxTaskGroupSelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!this._bFromController && null != this._comboBoxTaskGroup.SelectedItem)
            {
                this._taskConfigViewListener.TaskGroupChanged(this._comboBoxTaskGroup.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Unwraps the IconComboBoxItem's Tag to a CBTypeItem and reports its KindOfTask; items
        /// lacking either layer are ignored.
        /// </summary>
        private void OnCbTypeSelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!this._bFromController)
            {
                IconComboBoxItem item = this._cbType.SelectedItem as IconComboBoxItem;
                if (null != item)
                {
                    CBTypeItem typeItem = item.Tag as CBTypeItem;
                    if (null != typeItem)
                    {
                        this._taskConfigViewListener.TaskTypeChanged(typeItem.Type);
                    }
                }
            }
        }

        /// <summary>
        /// Lets the listener veto a new interval. If IntervalTimeChanged returns false, Cancel is
        /// set on the event args the time input passed in. Changes already cancelled, or made by
        /// the controller, skip the listener.
        /// </summary>
        private void OnIECIntervalTimeChanged(System.Windows.Forms.Control sender, IECTimeChangedEventArgs e)
        {
            if (!this._bFromController &&
                !e.Cancel &&
                !this._taskConfigViewListener.IntervalTimeChanged(this._iecInterval.Time, this._iecInterval.Unit))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Only user clicks reach the listener; Checked changes made in SetEnabled or
        /// ShowWatchdogEnabled are blocked by the guard.
        /// </summary>
        private void OnChkEnableWatchdogCheckedChanged(object sender, System.EventArgs e)
        {
            if (!this._bFromController)
            {
                this._taskConfigViewListener.EnableWatchdogChanged(this._chkEnableWatchdog.Checked);
            }
        }

        /// <summary>
        /// Same veto pattern as the interval handler, but passes the watchdog time and unit to
        /// WatchDogTimeChanged.
        /// </summary>
        private void OnWatchdogTime_TimeChanged(System.Windows.Forms.Control sender, IECTimeChangedEventArgs e)
        {
            if (!this._bFromController &&
                !e.Cancel &&
                !this._taskConfigViewListener.WatchDogTimeChanged(this._iecWatchdogTime.Time, this._iecWatchdogTime.Unit))
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Forwards the sensitivity text unparsed, like the priority handler.
        /// </summary>
        private void OnTbWatchdogSensitivityTextChanged(object sender, System.EventArgs e)
        {
            if (!this._bFromController)
            {
                this._taskConfigViewListener.WatchdogSensitivityChanged(this._tbWatchdogSensitivity.Text);
            }
        }

        /// <summary>
        /// Fires both for typing and for text set by the controller; only the former is forwarded.
        /// </summary>
        private void OnTbEventTextChanged(object sender, System.EventArgs e)
        {
            if (!this._bFromController)
            {
                this._taskConfigViewListener.EventChanged(this._tbEvent.Text);
            }
        }

        /// <summary>
        /// InitializeComponent wires this to SelectedIndexChanged; it forwards the combo's current
        /// text.
        /// </summary>
        private void OnCBExternalEvent_TextChanged(object sender, System.EventArgs e)
        {
            if (!this._bFromController)
            {
                this._taskConfigViewListener.ExternalEventChanged(this._cbExternalEvent.Text);
            }
        }

        /// <summary>
        /// Passes this view itself to AddPOUCall.
        /// </summary>
        private void OnAddPOUCallButtonClicked(object sender, System.EventArgs e)
        {
            this._taskConfigViewListener.AddPOUCall(this);
        }

        /// <summary>
        /// Sends the selected row index, which is -1 when no row or several rows are selected; the
        /// name output is not used here.
        /// </summary>
        private void OnRemovePOUCallButtonClicked(object sender, System.EventArgs e)
        {
            string stPOUName = null;
            int iSelected = this.GetIndexOfSelectedPOU(out stPOUName);
            this._taskConfigViewListener.RemovePOU(iSelected);
        }

        /// <summary>
        /// Same index as for removal, plus this view, so the listener can change the selected call.
        /// </summary>
        private void OnChangePOUCallButtonClicked(object sender, System.EventArgs e)
        {
            string stPOUName = null;
            int iSelected = this.GetIndexOfSelectedPOU(out stPOUName);
            this._taskConfigViewListener.ChangePOUCall(this, iSelected);
        }

        /// <summary>
        /// The index is computed at click time, so it reflects the current selection.
        /// </summary>
        private void OnMoveDownPOUCallButtonClicked(object sender, System.EventArgs e)
        {
            string stPOUName = null;
            int iSelected = this.GetIndexOfSelectedPOU(out stPOUName);
            this._taskConfigViewListener.MovePOUDown(iSelected);
        }

        /// <summary>
        /// Same as moving down, but in the other direction.
        /// </summary>
        private void OnMoveUpPOUCallButtonClicked(object sender, System.EventArgs e)
        {
            string stPOUName = null;
            int iSelected = this.GetIndexOfSelectedPOU(out stPOUName);
            this._taskConfigViewListener.MovePOUUp(iSelected);
        }

        /// <summary>
        /// Needs both the index and the POU name, which are -1 and null when the selection is not a
        /// single row.
        /// </summary>
        private void OnOpenPOUButtonClicked(object sender, System.EventArgs e)
        {
            string stPOUName = null;
            int iSelected = this.GetIndexOfSelectedPOU(out stPOUName);
            this._taskConfigViewListener.OpenPOU(iSelected, stPOUName);
        }

        /// <summary>
        /// Passes this view to the listener so it can select an event variable.
        /// </summary>
        private void OnBtnEventSelectClick(object sender, System.EventArgs e)
        {
            this._taskConfigViewListener.SelectEventVariable(this);
        }
        
        /// <summary>
        /// Reports every selection change, including a loss of selection as index -1 with a null
        /// name.
        /// </summary>
        private void OnPOUListSelectionChanged(object sender, System.EventArgs e)
        {
            string stPOUName = null;
            int iSelected = this.GetIndexOfSelectedPOU(out stPOUName);
            this._taskConfigViewListener.POUSelectionChanged(iSelected, stPOUName);
        }

        /// <summary>
        /// Like the task group handler, this ignores a null selection and sends the item's
        /// ToString.
        /// </summary>
        private void OnCbParentApplicationTask_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && null != this._cbParentApplicationTask.SelectedItem)
            {
                this._taskConfigViewListener.ParentApplicationTaskChanged(this._cbParentApplicationTask.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Maps each selected row to its PouNode model in selection order. The assertion flags a
        /// model of another type in debug builds; in release builds that slot holds null.
        /// </summary>
        private PouNode[] GetSelectedPOUNodes()
        {
            PouNode[] selectedPOUs = new PouNode[this._treeTableView.SelectedNodes.Count];
            for (int i = 0; i < this._treeTableView.SelectedNodes.Count; i++)
            {
                TreeTableViewNode node = this._treeTableView.SelectedNodes[i];
                PouNode model = this._treeTableView.GetModelNode(node) as PouNode;
                System.Diagnostics.Debug.Assert(null != model);
                selectedPOUs[i] = model;
            }
            return selectedPOUs;
        }

        /// <summary>
        /// Linear search over the top-level rows, comparing models by reference; returns -1 when
        /// the node is not a top-level row.
        /// </summary>
        private int GetPOUIndex(PouNode node)
        {
            for (int ii = 0; ii < this._treeTableView.Nodes.Count; ii++)
            {
                TreeTableViewNode et = this._treeTableView.Nodes[ii];
                PouNode m = this._treeTableView.GetModelNode(et) as PouNode;
                if (node == m)
                {
                    return ii;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Returns the row index and name only for a single selection; zero or several selected
        /// rows give -1 and null.
        /// </summary>
        private int GetIndexOfSelectedPOU(out string stPOUName)
        {
            int iIndex = -1;
            stPOUName = null;
            PouNode[] selectedPOUs = GetSelectedPOUNodes();
            if (null != selectedPOUs &&
                1 == selectedPOUs.Length)
            {
                iIndex = GetPOUIndex(selectedPOUs[0]);
                stPOUName = selectedPOUs[0].POUName;
            }
            return iIndex;
        }
        #endregion

        /// <summary>
        /// Picks an embedded icon resource by task kind, falling back to the empty icon for kinds
        /// not listed. The item's text is the CBTypeItem's ToString, and its Tag is the CBTypeItem
        /// itself, which the type handlers read back.
        /// </summary>
        private IconComboBoxItem CreateItem(CBTypeItem typeItem)
        {
            Icon icon = null;
            string iconKey = null;
            switch (typeItem.Type)
            {
                case KindOfTask.Cyclic:
                    iconKey = "PELTELOR.ElreVia.TaskEditor.Resources.TaskPeriodic.ico";
                    break;
                case KindOfTask.Status:
                    iconKey = "PELTELOR.ElreVia.TaskEditor.Resources.TaskEventStatus.ico";
                    break;
                case KindOfTask.Freewheeling:
                    iconKey = "PELTELOR.ElreVia.TaskEditor.Resources.TaskFree.ico";
                    break;
                case KindOfTask.Event:
                    iconKey = "PELTELOR.ElreVia.TaskEditor.Resources.TaskEventInternal.ico";
                    break;
                case KindOfTask.ExternalEvent:
                    iconKey = "PELTELOR.ElreVia.TaskEditor.Resources.TaskEventExternal.ico";
                    break;
                case KindOfTask.ParentSynchron:
                    iconKey = "PELTELOR.ElreVia.TaskEditor.Resources.TaskParentTask.ico";
                    break;
                default:
                    iconKey = "PELTELOR.ElreVia.TaskEditor.Resources.TaskEmpty.ico"; // Task with unknown type
                    break;
            }

            // The icon lookup is keyed by this control's type together with the resource name
            // chosen above.
            icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), iconKey);
            return new IconComboBoxItem(typeItem.ToString(), icon, typeItem);
        }

        /// <summary>
        /// The model is given the table view before it becomes the table's Model.
        /// </summary>
        public void SetTableModel(POUModel tableModel)
        {
            tableModel.SetTreeTableView(this._treeTableView);
            this._treeTableView.Model = tableModel;
        }

        /// <summary>
        /// Enables or disables the control behind an editor position; positions not listed are
        /// ignored. The guard matters for Watchdog, because setting Checked would otherwise call
        /// EnableWatchdogChanged.
        /// </summary>
        public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            this._bFromController = true;
            try
            {
                switch (eEditorPosition)
                {
                    case EEditorPosition.AddPOUCall:
                        this._addPOUCallButton.Enabled = bEnable;
                        break;
                    case EEditorPosition.RemovePOUCall:
                        this._removePOUCallButton.Enabled = bEnable;
                        break;
                    case EEditorPosition.ChangePOUCall:
                        this._changePOUCallButton.Enabled = bEnable;
                        break;
                    case EEditorPosition.OpenPOU:
                        this._openPOUButton.Enabled = bEnable;
                        break;
                    case EEditorPosition.MovePOUCallUp:
                        this._moveUpPOUCallButton.Enabled = bEnable;
                        break;
                    case EEditorPosition.MovePOUCallDown:
                        this._moveDownPOUCallButton.Enabled = bEnable;
                        break;
                    case EEditorPosition.Watchdog:
                        // Watchdog does more than enable: it also checks or unchecks the box and
                        // enables or disables both the sensitivity box and the configuration
                        // panel.
                        this._chkEnableWatchdog.Checked = bEnable;
                        this._tbWatchdogSensitivity.Enabled = bEnable;
                        this._panelWatchdogConfig.Enabled = bEnable;
                        break;
                    case EEditorPosition.TaskConfiguration:
                        // TaskConfiguration switches the whole user control, which disables every
                        // child control with it.
                        this.Enabled = bEnable;
                        break;
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Only TaskGroup has a visibility switch. When it is hidden, the priority box docks Fill
        /// to take the freed space; when it is shown, the box goes back to no docking.
        /// </summary>
        public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
        {
            if (eEditorPosition == EEditorPosition.TaskGroup)
            {
                this._labelTaskGroup.Visible = bVisible;
                this._comboBoxTaskGroup.Visible = bVisible;
                this._tbPriority.Dock = bVisible ? DockStyle.None : DockStyle.Fill;
            }
        }

        /// <summary>
        /// Routes error text to the matching control's error icon; an empty message clears that
        /// icon. Other positions are ignored.
        /// </summary>
        public void ShowErrorMessage(EEditorPosition eEditorPosition, string stErrorMessage)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.TaskGroup:
                    this._errorProvider.SetError(this._comboBoxTaskGroup, stErrorMessage);
                    break;
                case EEditorPosition.Event:
                    this._errorProvider.SetError(this._tbEvent, stErrorMessage);
                    break;
                case EEditorPosition.Priority:
                    this._errorProvider.SetError(this._tbPriority, stErrorMessage);
                    break;
                case EEditorPosition.WatchdogSensitivity:
                    this._errorProvider.SetError(this._tbWatchdogSensitivity, stErrorMessage);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Priority is the only position with an informational icon, drawn by a separate provider
        /// so it can appear alongside an error on the same box.
        /// </summary>
        public void ShowInfoMessage(EEditorPosition eEditorPosition, string stInfoMessage)
        {
            if (eEditorPosition == EEditorPosition.Priority)
            {
                this._infoProvider.SetError(this._tbPriority, stInfoMessage);
            }
        }

        public void SetCursor(Cursor cursor)
        {
            this.Cursor = cursor;
        }

        /// <summary>
        /// Converts an editor position into the PositionInfo code that Select understands. A
        /// position without a mapping stays None, so Select only clears text highlights. The result
        /// of Select is discarded.
        /// </summary>
        public void SetFocus(EEditorPosition position)
        {
            PositionInfo pi = PositionInfo.None;
            switch (position)
            {
                case EEditorPosition.Priority:
                    pi = PositionInfo.Priority;
                    break;
                case EEditorPosition.TaskGroup:
                    pi = PositionInfo.TaskGroup;
                    break;
                case EEditorPosition.TaskType:
                    pi = PositionInfo.KindOf;
                    break;
                case EEditorPosition.Interval:
                    pi = PositionInfo.Interval;
                    break;
                case EEditorPosition.IntervalUnit:
                    pi = PositionInfo.IntervalUnit;
                    break;
                case EEditorPosition.Event:
                    pi = PositionInfo.Event;
                    break;
                case EEditorPosition.ExternalEvent:
                    pi = PositionInfo.ExternalEvent;
                    break;
                case EEditorPosition.ParentSynchronTask:
                    pi = PositionInfo.ParentSynchronTask;
                    break;
                case EEditorPosition.Watchdog:
                    pi = PositionInfo.Watchdog;
                    break;
                case EEditorPosition.WatchdogTime:
                    pi = PositionInfo.WatchdogTime;
                    break;
                case EEditorPosition.WatchdogTimeUnit:
                    pi = PositionInfo.WatchdogIntervalUnit;
                    break;
                case EEditorPosition.WatchdogSensitivity:
                    pi = PositionInfo.WatchdogSensitivity;
                    break;
            }
            Select((int)pi);
        }

        /// <summary>
        /// For example, a minimum of 0 and a maximum of 31 produce the text "0..31".
        /// </summary>
        public void SetPriorityRange(int iMinTaskPriority, int iMaxTaskPriority)
        {
            this._lblPriorityRange.Text = iMinTaskPriority.ToString() + ".." + iMaxTaskPriority.ToString();
        }

        /// <summary>
        /// Rebuilds the type list under the guard, so clearing and adding items does not cause a
        /// TaskTypeChanged call. No item is selected here; ShowTaskType does that.
        /// </summary>
        public void SetTaskTypes(ICollection<CBTypeItem> colAvailableTaskTypes)
        {
            this._bFromController = true;
            try
            {
                this._cbType.Items.Clear();
                foreach (CBTypeItem typeItem in colAvailableTaskTypes)
                {
                    this._cbType.Items.Add(this.CreateItem(typeItem));
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Resetting SelectedIndex to -1 leaves no stale selection; ShowTaskGroup later selects the
        /// current group.
        /// </summary>
        public void SetTaskGroups(ITaskGroup[] taskGroups)
        {
            this._bFromController = true;
            try
            {
                this._comboBoxTaskGroup.Items.Clear();
                this._comboBoxTaskGroup.SelectedIndex = -1;

                foreach (ITaskGroup group in taskGroups)
                {
                    this._comboBoxTaskGroup.Items.Add(group.Groupname);
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }

        // This method provides the task group for display even though it is not 
        // part of the task group list in the target. One reason for this is that
        // the property editor sets the task group directly without first checking
        // whether it is valid. If for some reason the task group is set to a value
        // that is not part of the task group list, then we need to display it.
        public void ForceTaskGroupDisplayable(string stTaskGroup)
        {
            this._bFromController = true;
            try
            {
                // An unlisted group is inserted first, at index 0; a group already in the list is
                // not added twice. Contains compares by string equality.
                if (!this._comboBoxTaskGroup.Items.Contains(stTaskGroup))
                {
                    this._comboBoxTaskGroup.Items.Insert(0, stTaskGroup);
                }
             }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Replaces the parent task names; the current one is selected separately by
        /// ShowParentApplicationTask.
        /// </summary>
        public void SetParentTasks(ICollection<string> colParentTaskNames)
        {
            this._bFromController = true;
            try
            {
                this._cbParentApplicationTask.Items.Clear();
                foreach (string stText in colParentTaskNames)
                {
                    this._cbParentApplicationTask.Items.Add(stText);
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Widens the drop-down to the widest measured name, but not below the combo's own width.
        /// For example, width 120 with names measuring 90 and 150 pixels gives DropDownWidth 150.
        /// </summary>
        public void SetExternalEvents(ICollection<string> colExternalEventNames)
        {
            this._bFromController = true;
            try
            {
                this._cbExternalEvent.Items.Clear();
                int maxLen = this._cbExternalEvent.Width;
                foreach (string stText in colExternalEventNames)
                {
                    this._cbExternalEvent.Items.Add(stText);
                    Size size = TextRenderer.MeasureText(stText, this._cbExternalEvent.Font);
                    maxLen = Math.Max(maxLen, size.Width);
                }
                this._cbExternalEvent.DropDownWidth = maxLen;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// A modulo above 1 switches the interval input to fixed steps between the minimum and
        /// maximum and relabels it. A modulo of 0 or 1 assigns plain Min, Max and Modulo instead.
        /// </summary>
        public void ApplyCycleTimeConstraints(uint uiCycleTimeMin, uint uiCycleTimeMax, uint uiCycleTimeModulo, bool bSupportMicroseconds)
        {
            this._bFromController = true;
            try
            {
                this._iecInterval.SupportMicroseconds = bSupportMicroseconds;
                if (0x1 < uiCycleTimeModulo)
                {
                    this._iecInterval.ForceTimeIntervalSteps(true, uiCycleTimeMin, uiCycleTimeMax, uiCycleTimeModulo);
                    this._lblIecInterval.Text = Strings.Interval_Label;
                }
                else
                {// regular limits
                    this._iecInterval.Min = uiCycleTimeMin;
                    this._iecInterval.Max = uiCycleTimeMax;
                    this._iecInterval.Modulo = uiCycleTimeModulo;
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Shows the watchdog panel only when the extended watchdog is supported. The time input
        /// always gets watchdog mode, the bounds and the microsecond setting.
        /// </summary>
        public void ApplyWatchDogConstraints(uint iWatchDogTimeMin, uint iWatchDogTimeMax, bool bSupportExtendedWatchdog, bool bSupportMicroseconds)
        {
            this._bFromController = true;
            try
            {
                this._panelWatchdog.Visible = bSupportExtendedWatchdog;
                this._iecWatchdogTime.WatchDog = true;
                this._iecWatchdogTime.Min = iWatchDogTimeMin;
                this._iecWatchdogTime.Max = iWatchDogTimeMax;
                this._iecWatchdogTime.SupportMicroseconds = bSupportMicroseconds;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// The system tick is applied only to the interval input, not to the watchdog time input.
        /// </summary>
        public void SetSystemTickMicroseconds(uint uiSystemTickUs)
        {
            this._bFromController = true;
            try
            {
                this._iecInterval.SystemTickUs = uiSystemTickUs;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Writing Text raises TextChanged, which the guard keeps from reaching PriorityChanged.
        /// </summary>
        public void ShowPriority(string stPriority)
        {
            this._bFromController = true;
            try
            {
                this._tbPriority.Text = stPriority;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Selects the combo item for the kind and swaps in the matching property panel. During the
        /// scan it remembers the kind's own item and a disabled item of another kind, then removes
        /// that disabled item. If the kind is not offered, a placeholder item is created, appended
        /// and selected. All type panels are then reset before the kind's panel is attached.
        /// </summary>
        public void ShowTaskType(KindOfTask eKindOfTask, bool bExternalWithInterval)
        {
            this._bFromController = true;
            try
            {
                IconComboBoxItem foundItem = null;
                IconComboBoxItem itemToRemove = null;
                // Removal is deferred until after the loop, because changing Items while it is
                // being enumerated throws.
                foreach (IconComboBoxItem item in this._cbType.Items)
                {
                    CBTypeItem typeItem = item.Tag as CBTypeItem;
                    if (null != typeItem)
                    {
                        if (typeItem.Type == eKindOfTask)
                        {
                            foundItem = item;
                        }
                        else if (typeItem.Disabled)
                        {
                            itemToRemove = item;
                        }
                    }
                }
                if (null != itemToRemove)
                {
                    this._cbType.Items.Remove(itemToRemove);
                }

                if (null == foundItem)
                {
                    // The placeholder is built with its flag set to true, and Add returns the
                    // index that is then selected.
                    CBTypeItem typeItem = new CBTypeItem(eKindOfTask, true);
                    IconComboBoxItem item = this.CreateItem(typeItem);
                    int index = this._cbType.Items.Add(item);
                    this._cbType.SelectedIndex = index;
                }
                else
                {
                    this._cbType.SelectedItem = foundItem;
                }

                // Returns to a neutral state: every type panel hidden, the properties panel
                // emptied, the parent-task note cleared, and the watchdog and priority areas
                // re-enabled. This keeps anything from the previously shown kind out of the
                // display.
                this._typeIntervalPanel.Visible = false;
                this._typeExternalEventPanel.Visible = false;
                this._typeEventPanel.Visible = false;
                this._parentTaskPanel.Visible = false;
                this._typePropPanel.Controls.Clear();
                this._parentTaskInfo.SetError(this._cbParentApplicationTask, null);
                this._panelWatchdog.Enabled = true;
                this._panelPriority.Enabled = true;

                // The properties panel is told the kind before any panel is added to it.
                this._typePropPanel.KindOf = eKindOfTask;
                switch (eKindOfTask)
                {
                    case KindOfTask.Cyclic:
                        this._typePropPanel.Controls.Add(this._typeIntervalPanel);
                        this._typeIntervalPanel.Dock = DockStyle.Fill;
                        this._typeIntervalPanel.Visible = true;
                        break;
                    case KindOfTask.Event:
                    case KindOfTask.Status:
                        this._typePropPanel.Controls.Add(this._typeEventPanel);
                        this._typeEventPanel.Dock = DockStyle.Fill;
                        this._typeEventPanel.Visible = true;
                        break;
                    case KindOfTask.ExternalEvent:
                        // With an interval, the interval panel docks right and the external-event
                        // panel docks left inside the properties panel; otherwise the
                        // external-event panel fills it alone.
                        if (bExternalWithInterval)
                        {
                            this._typePropPanel.AddTypeIntervalEventPanel(this._typeIntervalPanel);
                            this._typeIntervalPanel.Dock = DockStyle.Right;
                            this._typeIntervalPanel.Visible = true;

                            this._typePropPanel.AddTypeExternalEventPanel(this._typeExternalEventPanel);
                            this._typeExternalEventPanel.Dock = DockStyle.Left;
                            this._typeExternalEventPanel.Visible = true;
                        }
                        else
                        {
                            this._typePropPanel.AddTypeExternalEventPanel(this._typeExternalEventPanel);
                            this._typeExternalEventPanel.Dock = DockStyle.Fill;
                            this._typeExternalEventPanel.Visible = true;
                        }
                        break;
                    case KindOfTask.ParentSynchron:
                        this._typePropPanel.Controls.Add(this._parentTaskPanel);
                        this._parentTaskPanel.Dock = DockStyle.Fill;
                        this._parentTaskPanel.Visible = true;
                        // Parent-synchronous tasks disable watchdog and priority editing and show
                        // an informational note to the left of the parent task combo.
                        this._panelWatchdog.Enabled = false;
                        this._panelPriority.Enabled = false;
                        this._parentTaskInfo.SetIconAlignment(this._cbParentApplicationTask, ErrorIconAlignment.MiddleLeft);
                        this._parentTaskInfo.SetError(this._cbParentApplicationTask, Strings.Info_ParentSynchronTask);
                        break;
                    default:
                        // Kinds not listed get no type panel, only an empty control set passed to
                        // the switch.
                        this._typeControlsSwitch.Enable(new Control[0]);
                        break;
                }

                // Refits the height now that panel visibility has changed.
                this.AdjustTypePanel();
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Sets _panelType to the lowest bottom edge among visible group box children, plus the
        /// panel's top and bottom dock padding plus 2 pixels. For example, a bottom edge of 120
        /// with padding 4 and 4 gives 130. Height is written only when it differs.
        /// </summary>
        protected void AdjustTypePanel()
        {
            Size size = new Size(0, 0);
            foreach (Control control in this._groupBox1.Controls)
            {
                if (control.Visible)
                {
                    if (control.Bounds.Bottom > size.Height)
                    {
                        size.Height = control.Bounds.Bottom;
                    }
                }
            }
            size.Height += this._panelType.DockPadding.Top + this._panelType.DockPadding.Bottom + 2;
            if (this._panelType.Height != size.Height)
            {
                this._panelType.Height = size.Height;
            }
        }

        /// <summary>
        /// This call can turn microsecond support on but never off; an input that already supports
        /// microseconds keeps it even when the flag is false.
        /// </summary>
        public void ShowCyclicTaskInterval(string stTime, string stUnit, bool bForceMicrosecondSupport)
        {
            this._bFromController = true;
            try
            {
                this._iecInterval.Time = stTime;
                this._iecInterval.Unit = stUnit;
                if (!this._iecInterval.SupportMicroseconds && bForceMicrosecondSupport)
                {
                    this._iecInterval.SupportMicroseconds = true;
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Sets the event text under the guard, so it is not reported back as a user edit.
        /// </summary>
        public void ShowEvent(string stEvent)
        {
            this._bFromController = true;
            try
            {
                this._tbEvent.Text = stEvent;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Looks for an exact string match and selects it by index. If there is no match, a
        /// non-empty name is handed to SelectedItem as is. A null or empty name falls back to the
        /// first item when the list has any.
        /// </summary>
        public void ShowExternalEvent(string stExternalEvent)
        {
            this._bFromController = true;
            try
            {
                bool bExternalEventFound = false;
                int nHit = -1;
                for (int i = 0; i < this._cbExternalEvent.Items.Count; i++)
                {
                    if ((string)this._cbExternalEvent.Items[i] == stExternalEvent)
                    {
                        nHit = i;
                        bExternalEventFound = true;
                        break;
                    }
                }
                if (bExternalEventFound == false)
                {
                    if (!string.IsNullOrEmpty(stExternalEvent))
                        this._cbExternalEvent.SelectedItem = stExternalEvent;
                    else
                    {
                        if ((null != this._cbExternalEvent.Items) && (this._cbExternalEvent.Items.Count > 0))
                            this._cbExternalEvent.SelectedItem = this._cbExternalEvent.Items[0].ToString();
                    }
                }
                else
                {
                    this._cbExternalEvent.SelectedIndex = nHit;
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Assigns the name directly to SelectedItem; the guard keeps this from calling
        /// ParentApplicationTaskChanged.
        /// </summary>
        public void ShowParentApplicationTask(string stParentApplicationTask)
        {
            this._bFromController = true;
            try
            {
                this._cbParentApplicationTask.SelectedItem = stParentApplicationTask;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Sets the watchdog time, unit and sensitivity in one guarded update; as with the
        /// interval, microsecond support is only ever turned on here.
        /// </summary>
        public void ShowWatchdogConfiguration(string stTime, string stTimeUnit, string stSensitivity, bool bForceMicrosecondSupport)
        {
            this._bFromController = true;
            try
            {
                this._iecWatchdogTime.Time = stTime;
                this._iecWatchdogTime.Unit = stTimeUnit;
                this._tbWatchdogSensitivity.Text = stSensitivity;
                if (!this._iecWatchdogTime.SupportMicroseconds && bForceMicrosecondSupport)
                {
                    this._iecWatchdogTime.SupportMicroseconds = true;
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Same guard pattern for the sensitivity text alone.
        /// </summary>
        public void ShowWatchdogSensitivity(string stSensitivity)
        {
            this._bFromController = true;
            try
            {
                this._tbWatchdogSensitivity.Text = stSensitivity;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Changes only the checkbox; unlike SetEnabled, it leaves the sensitivity box and the
        /// configuration panel as they are.
        /// </summary>
        public void ShowWatchdogEnabled(bool bEnabled)
        {
            this._bFromController = true;
            try
            {
                this._chkEnableWatchdog.Checked = bEnabled;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Selects the first item whose text equals the name. A name that is not found leaves any
        /// earlier selection in place. When the name is null or empty and nothing is selected, the
        /// first item is chosen so a non-empty list is not left blank.
        /// </summary>
        public void ShowTaskGroup(string stTaskGroup)
        {
            this._bFromController = true;
            try
            {
                for (int i = 0; i < this._comboBoxTaskGroup.Items.Count; i++)
                {
                    if (stTaskGroup == this._comboBoxTaskGroup.Items[i].ToString())
                    {
                        this._comboBoxTaskGroup.SelectedIndex = i;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(stTaskGroup) &&
                    -1 == this._comboBoxTaskGroup.SelectedIndex &&
                    0 < this._comboBoxTaskGroup.Items.Count)
                {
                    this._comboBoxTaskGroup.SelectedIndex = 0;
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Clamps the row into range: with 3 rows, row 7 becomes 2 and row -1 becomes 0. With no
        /// rows, the row becomes -1 and then 0, and the bounds check below skips focusing. The
        /// column is passed through without checks.
        /// </summary>
        public void FocusCell(int iRow, int iCol)
        {
            this._bFromController = true;
            try
            {
                if (iRow >= this._treeTableView.Nodes.Count)
                {
                    iRow = this._treeTableView.Nodes.Count -1;
                }
                if (iRow < 0)
                {
                    iRow = 0;
                }
                if (null != this._treeTableView.Nodes &&
                    iRow < this._treeTableView.Nodes.Count)
                {
                    TreeTableViewNode node = this._treeTableView.Nodes[iRow];
                    if (null != node)
                    {
                        node.Selected = true;
                        node.Focus(iCol);
                    }
                }
            }
            finally
            {
                this._bFromController = false;
            }
        }
        #region IInputAssistantTarget implementation
        /// <summary>
        /// This target gives the input assistant no argument formatters; every formatter property
        /// here returns null.
        /// </summary>
        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get { return null; }
        }

        /// <summary>
        /// The categories and the inserted text are both handled entirely by the controller.
        /// </summary>
        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return this._taskConfigViewListener.GetInputAssistantCategories();
        }

        public void InputAssistantCompleted(string stText)
        {
            this._taskConfigViewListener.InputAssistantCompleted(stText);
        }

        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get { return null; }
        }

        /// <summary>
        /// The assistant is offered only while focus is inside the POU table and exactly one row is
        /// selected.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (this._treeTableView.ContainsFocus)
                {
                    PouNode[] selectedPOUs = GetSelectedPOUNodes();
                    return (1 == selectedPOUs.Length);
                }
                return false;
            }
        }

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get { return null; }
        }
        #endregion

        /// <summary>
        /// A null tooltip text is replaced with an empty string before it is set.
        /// </summary>
        public void SetPriorityTextBoxToolTip(string stToolTip)
        {
            this._toolTip.SetToolTip(this._tbPriority, stToolTip != null ? stToolTip : string.Empty);
        }
    }
}
