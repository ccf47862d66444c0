/*
 * Presents an alarm group in a Windows Forms editor: a table of alarms, a text list selector, a
 * deactivation expression, optional user-defined type and instance fields, an optional table of
 * instance alarms and one detail view per observation kind. Each view builds its own controller
 * and reports user edits to it through the listener interface. The controller pushes model changes
 * back through the public setters, which raise _bFromController so that the resulting control
 * events are not sent back as fresh edits. Editor positions from the environment are translated
 * into the matching control and detail view by SetFocus. The splitter position and the
 * instance-alarm checkbox state are kept in LocalOptions across sessions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    /// <summary>
    /// Editor view for one alarm group object. It implements IEditorView for the frame, and it
    /// receives model callbacks as IAlarmGroupObjectEditorModelListener. The same controller
    /// instance serves as listener, editor and base-class listener.
    /// </summary>
    [TypeGuid("{9EE9D364-7C51-4153-ABD5-BD9A0C9B29ED}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_alarm_group.htm")]
    [AssociatedOnlineHelpTopic("ElreVia.chm::/alarm_groups_editor.htm")]
    /**
     * Summary description for a editor for alarm groups (holds a table of all alarms).
     */
    public class AlarmGroupObjectEditorView : AlarmObjectEditorView,
                                               IEditorView, IAlarmGroupObjectEditorModelListener
    {
        /// <summary>
        /// Typed reference to the controller, used for calls that the listener interface does not
        /// offer, such as IsAlarmGroupTemplate, ProjectHandle and GetIntellisenseScopeGuid.
        /// </summary>
        private readonly AlarmGroupObjectEditorController _controller;

        /// <summary>
        /// Every user action goes through this listener. It holds the same object as _controller,
        /// and the view also uses it for Equals and GetHashCode.
        /// </summary>
        private IAlarmGroupObjectEditorViewListener _alarmGroupObjectEditorViewListener;
        /// <summary>
        /// Returned by the Editor property; it is the controller seen as IEditor.
        /// </summary>
        private IEditor _alarmGroupObjectEditor;

        internal bool _bFromController    = false;// set to true while view's content is updated to prevent an infinite loop (i.e. if the editor content is changed because 
        // of a model change then the controller would notify the model of the modified content 
        // afterwards, however it's already updated and the notification is not necessary)

        private int _iFocussedTableColumnIndex;

        /// <summary>
        /// Mirrors whether the instance-alarm table is shown; set by the checkbox handler and
        /// forced to false for templates in OnLoad, read through InstanceAlarmTableIsVisible.
        /// </summary>
        private bool _bAlarmTableIsVisible;

        /// <summary>
        /// Guards for lazy IntelliSense setup: each flag becomes true after the first
        /// ActivateDetailView for its observation kind, so the detail view editors are initialized
        /// only once.
        /// </summary>
        private bool _bDigitalIntellisenseIntitialized;
        private bool _bNumericIntellisenseIntitialized;

        /// <summary>
        /// Remembers the observation type first passed to ActivateDetailView for each SubObject, so
        /// that the one-argument overload used by SetFocus can restore the group box title and
        /// type. A key is added only once, so later types for the same key are not stored.
        /// </summary>
        private Dictionary<SubObject, IObservationType> _mapSubObjectToIObservationType = new Dictionary<SubObject, IObservationType>();

        private System.Windows.Forms.SplitContainer _splitContainer;
        private SingleLineIECTextEditorControl _deactivationControl;
        private System.Windows.Forms.Label _lbDeactivation;
        private ColumnWidthPreservingTreeTable _tblAlarms;
        private System.Windows.Forms.Label _lbTextlist;
        private IconComboBox _cmbTextlist;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        internal SingleLineIECTextEditorControl _ecUserdefType;
        private System.Windows.Forms.Label _lbUserdefType;
        private System.Windows.Forms.TextBox _tbUserdefTypeInst;
        private System.Windows.Forms.Label _lbAssign;
        private ColumnWidthPreservingTreeTable _tblAlarmInstance;
        private System.Windows.Forms.CheckBox _cbInstanceAlarms;
        private System.Windows.Forms.Panel _panelAll;
        private System.Windows.Forms.GroupBox _gbDetails;
        private AreaDetailView _areaDetailView;
        private ChangeDetailView _changeDetailView;
        private DigitalDetailView _digitalDetailView;
        private HysteresisDetailView _hysteresisDetailView;
        private System.ComponentModel.IContainer components;

        //
        // *** INIT
        //

        public AlarmGroupObjectEditorView() : base()
        {
            AlarmGroupObjectEditorController controller = new AlarmGroupObjectEditorController(this);
            _controller = controller;
            AlarmObjectEditorViewListener = controller;
            _alarmGroupObjectEditorViewListener = controller;
            _alarmGroupObjectEditor = controller;
            InitializeComponent();
            // All four detail views start hidden; ActivateDetailView later shows at most one of
            // them.
            this._areaDetailView.Visible = false;
            this._changeDetailView.Visible = false;
            this._digitalDetailView.Visible = false;
            this._hysteresisDetailView.Visible = false;

            // pass along controller so that the detail views can use ObservationExpressionListeners 
            // to send modifications that are received from the contained IExpressionEditorControls
            _areaDetailView.AlarmGroupObjectEditorViewListener = controller;
            // Each detail view sends its expression edits straight to the controller instead of
            // going through this view.
            _changeDetailView.AlarmGroupObjectEditorViewListener = controller;
            _digitalDetailView.AlarmGroupObjectEditorViewListener = controller;
            _hysteresisDetailView.AlarmGroupObjectEditorViewListener = controller;

            // Keeps the alarm table background in step with the enabled state of the whole view.
            EnabledChanged += new EventHandler(AlarmGroupObjectEditorView_EnabledChanged);

            // Only the alarm table gets the context menu; the instance table is not passed here.
            ActivateTreeTableViewContextMenu(_tblAlarms);
            // The instance table starts hidden, but restoring a checked box from LocalOptions on
            // the next statement raises CheckedChanged, which shows the table again and asks the
            // controller to fill it.
            _tblAlarmInstance.Visible = false;
            _bAlarmTableIsVisible = false;
            _cbInstanceAlarms.Checked =
                LocalOptions.Instance.GetAlarmGroupShowInstanceAlarms(false);

            // The guard stops _splitContainer_SplitterMoved from writing the restored distance
            // straight back to LocalOptions; 200 is the value used when nothing is stored yet.
            _bFromController = true;
            try
            {
                int spDistance = LocalOptions.Instance.GetAlarmGroupSplitterPosition(200);
                _splitContainer.SplitterDistance = spDistance;
            }
            finally
            {
                _bFromController = false;
            }

        }

        // for testing 
        internal AlarmGroupObjectEditorController GetController()
        {
            // Returns null if the listener is not an AlarmGroupObjectEditorController.
            return _alarmGroupObjectEditorViewListener as AlarmGroupObjectEditorController;
        }

        /**
         * TestGui
         */
        internal int FocussedTableColumnIndex
        {
            get
            {
                return _iFocussedTableColumnIndex;
            }
        }

        /*
         * Enable table's background color depending on enabled state.
         */
        private void AlarmGroupObjectEditorView_EnabledChanged(object sender, System.EventArgs e)
        {
            // Enabled uses white, and disabled uses the shared disabled table color from the base
            // view.
            if (this.Enabled)
                _tblAlarms.BackColor = System.Drawing.Color.White;
            else
                _tblAlarms.BackColor = AlarmObjectEditorView.DISABLED_TABLE_BACKGROUND_COLOR;

        }



        #region IEditorView Members

        /// <summary>
        /// The frame reaches the editor through the controller; this view only displays it.
        /// </summary>
        public IEditor Editor
        {
            get
            {
                return _alarmGroupObjectEditor;
            }
        }

        #endregion

        /// <summary>
        /// Moves focus to an editor position, for example after navigating from a message.
        /// nPosition is decoded into a subelement, an identifier and a column. When it points to an
        /// existing alarm row, that row is selected first, and focus is then set both to nPosition
        /// and to the standard position carried in the low byte of lPositionId.
        /// </summary>
        protected override void Select(long nPosition, int nLength, long lPositionId, short sPositionOffset)
        {

            EmbeddedSubelement emb;
            int iIdentifier;
            byte bCol;
            // The Boolean result is ignored here. If decoding fails, emb is simply not
            // EMB_ALARM_NAME and control falls through to the final SetFocus.
            APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EditorPosition)nPosition, out emb, out iIdentifier, out bCol);

            if (EmbeddedSubelement.EMB_ALARM_NAME == emb)
            {
                // ...select (if exists) the correct alarm line (and focus top-most observation)...
                int iRow = FindRow(iIdentifier);
                if (iRow >= 0)
                {
                    // The controller is told about the selection first, so the matching detail
                    // view is updated before focus is placed in it.
                    this._alarmGroupObjectEditorViewListener.SelectedAlarmsChanged(new int[] { iRow });

                    // ...determine focus position (might not be the position that was passed to us; position might have been changed 
                    // because not all observation editors are present, e.g. Digital might show, rather than RateOfChange)...
                    SetFocus((EditorPosition)nPosition, sPositionOffset, nLength);

                    // Only the low 8 bits of lPositionId are used as the standard position; the
                    // higher bits are ignored on this path.
                    EditorPosition epStdFocus = (EditorPosition)(lPositionId & 0xffL);

                    if (epStdFocus != EditorPosition.UNKNOWN)
                        SetFocus(epStdFocus, sPositionOffset, nLength);// draw focus ON TOP of optional standard focus

                    return;

                }
            }

            // set new configuration position
            SetFocus((EditorPosition)lPositionId, sPositionOffset, nLength);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Delegated to the listener with false as the second argument; this view adds no
            // checks of its own.
            bool canExecute = _alarmGroupObjectEditorViewListener.CanExecuteStandardCommand(commandGuid, false);
            return canExecute;
        }

        public Icon LargeIcon
        {
            get
            {
                // The large and small icons are the same resource.
                return SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return this._alarmGroupObjectEditorViewListener.Description;
            }
        }

        public string Caption
        {
            get
            {
                return _alarmGroupObjectEditorViewListener.Caption;
            }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _alarmGroupObjectEditorViewListener.ExecuteStandardCommand(commandGuid);
        }

        public virtual Icon SmallIcon
        {
            get
            {
                return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupSmall"); 
            }
        }

        //
        // *** OVERRIDE
        //

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The layout differs between alarm group templates and ordinary alarm groups, so it is
            // adjusted here once the controller is available and not in the designer code.
            if (_controller.IsAlarmGroupTemplate())
            {
                // Move the Alarm-table down the form (for the AlarmInstance-table)
                Rectangle rect = _tblAlarms.Bounds;
                // The table keeps its lower edge: Y moves down 30 pixels and the height shrinks by
                // the same 30.
                _tblAlarms.SetBounds(rect.X, rect.Y + 30, rect.Width, rect.Height - 30);

                this._tbUserdefTypeInst.Enabled = false;

                this._tblAlarmInstance.Visible = false;
                // Templates never show the instance table, even if the checkbox restored from
                // LocalOptions was checked, so the flag is reset as well.
                _bAlarmTableIsVisible = false;
                this._cbInstanceAlarms.Visible = false;
            }
            else
            {
                // Ordinary alarm groups have no user-defined type assignment, so its editor, both
                // labels and the instance text box are hidden.
                this._ecUserdefType.Visible = false;
                this._lbUserdefType.Visible = false;
                this._tbUserdefTypeInst.Visible = false;
                this._lbAssign.Visible = false;
            }
        }


        /// <summary>
        /// Disposes the designer component container, which owns the ErrorProvider, before the base
        /// class disposes the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        //
        // *** EQUALS & HASHCODE
        //

        public override bool Equals(object obj)
        {
            // Two views are equal when their listeners are equal, so equality is left to the
            // listener's Equals.
            AlarmGroupObjectEditorView other = obj as AlarmGroupObjectEditorView;
            Boolean bEquals = false;

            if (other != null)
            {
                bEquals = _alarmGroupObjectEditorViewListener.Equals(other._alarmGroupObjectEditorViewListener);
            }

            return bEquals;
        }

        public override int GetHashCode()
        {
            // Uses the same listener as Equals, so equal views give equal hash codes.
            int iHashCode = _alarmGroupObjectEditorViewListener.GetHashCode();
            return iHashCode;
        }

        /// <summary>
        /// Builds the control tree: Panel1 of the split container holds the header controls and the
        /// alarm table, and Panel2 holds the instance table and the detail group box. Sizes and
        /// texts come from the resource file, and the event handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmGroupObjectEditorView));
            this._panelAll = new System.Windows.Forms.Panel();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._cbInstanceAlarms = new System.Windows.Forms.CheckBox();
            this._lbAssign = new System.Windows.Forms.Label();
            this._tbUserdefTypeInst = new System.Windows.Forms.TextBox();
            this._lbUserdefType = new System.Windows.Forms.Label();
            this._ecUserdefType = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.SingleLineIECTextEditorControl();
            this._cmbTextlist = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._deactivationControl = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.SingleLineIECTextEditorControl();
            this._lbDeactivation = new System.Windows.Forms.Label();
            this._tblAlarms = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.ColumnWidthPreservingTreeTable();
            this._lbTextlist = new System.Windows.Forms.Label();
            this._tblAlarmInstance = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.ColumnWidthPreservingTreeTable();
            this._gbDetails = new System.Windows.Forms.GroupBox();
            this._changeDetailView = new PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews.ChangeDetailView();
            this._hysteresisDetailView = new PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews.HysteresisDetailView();
            this._digitalDetailView = new PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews.DigitalDetailView();
            this._areaDetailView = new PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews.AreaDetailView();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._panelAll.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._gbDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _panelAll
            // 
            resources.ApplyResources(this._panelAll, "_panelAll");
            this._panelAll.Controls.Add(this._splitContainer);
            this._panelAll.Name = "_panelAll";
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Panel2MinSize = 200;
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this._cbInstanceAlarms);
            this._splitContainer.Panel1.Controls.Add(this._lbAssign);
            this._splitContainer.Panel1.Controls.Add(this._tbUserdefTypeInst);
            this._splitContainer.Panel1.Controls.Add(this._lbUserdefType);
            this._splitContainer.Panel1.Controls.Add(this._ecUserdefType);
            this._splitContainer.Panel1.Controls.Add(this._cmbTextlist);
            this._splitContainer.Panel1.Controls.Add(this._deactivationControl);
            this._splitContainer.Panel1.Controls.Add(this._lbDeactivation);
            this._splitContainer.Panel1.Controls.Add(this._tblAlarms);
            this._splitContainer.Panel1.Controls.Add(this._lbTextlist);
            this._splitContainer.Panel1.Resize += new System.EventHandler(this._splitContainer_Panel1_Resize);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._tblAlarmInstance);
            this._splitContainer.Panel2.Controls.Add(this._gbDetails);
            this._splitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this._splitContainer_SplitterMoved);
            // 
            // _cbInstanceAlarms
            // 
            resources.ApplyResources(this._cbInstanceAlarms, "_cbInstanceAlarms");
            this._cbInstanceAlarms.Name = "_cbInstanceAlarms";
            this._cbInstanceAlarms.UseVisualStyleBackColor = true;
            this._cbInstanceAlarms.CheckedChanged += new System.EventHandler(this._cbInstanceAlarms_CheckedChanged);
            // 
            // _lbAssign
            // 
            resources.ApplyResources(this._lbAssign, "_lbAssign");
            this._lbAssign.Name = "_lbAssign";
            // 
            // _tbUserdefTypeInst
            // 
            resources.ApplyResources(this._tbUserdefTypeInst, "_tbUserdefTypeInst");
            this._tbUserdefTypeInst.Name = "_tbUserdefTypeInst";
            this._tbUserdefTypeInst.TextChanged += new System.EventHandler(this._tbUserdefTypeInst_TextChanged);
            // 
            // _lbUserdefType
            // 
            resources.ApplyResources(this._lbUserdefType, "_lbUserdefType");
            this._lbUserdefType.Name = "_lbUserdefType";
            // 
            // _ecUserdefType
            // 
            resources.ApplyResources(this._ecUserdefType, "_ecUserdefType");
            this._ecUserdefType.Name = "_ecbUserdefType";
            // 
            // _cmbTextlist
            // 
            this._cmbTextlist.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbTextlist.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbTextlist.FormattingEnabled = true;
            this._errorProvider.SetIconPadding(this._cmbTextlist, ((int)(resources.GetObject("_cmbTextlist.IconPadding"))));
            resources.ApplyResources(this._cmbTextlist, "_cmbTextlist");
            this._cmbTextlist.Name = "_cmbTextlist";
            this._cmbTextlist.SelectedIndexChanged += new System.EventHandler(this._cmbTextlist_SelectedIndexChanged);
            // 
            // _deactivationControl
            // 
            resources.ApplyResources(this._deactivationControl, "_deactivationControl");
            this._deactivationControl.Name = "_deactivationControl";
            // 
            // _lbDeactivation
            // 
            resources.ApplyResources(this._lbDeactivation, "_lbDeactivation");
            this._lbDeactivation.Name = "_lbDeactivation";
            // 
            // _tblAlarms
            // 
            resources.ApplyResources(this._tblAlarms, "_tblAlarms");
            this._tblAlarms.BackColor = System.Drawing.SystemColors.Window;
            this._tblAlarms.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._tblAlarms.DoNotShrinkColumnsAutomatically = false;
            this._tblAlarms.ForceFocusOnClick = false;
            this._tblAlarms.GridLines = true;
            this._tblAlarms.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._tblAlarms.HideSelection = false;
            this._errorProvider.SetIconPadding(this._tblAlarms, ((int)(resources.GetObject("_tblAlarms.IconPadding"))));
            this._tblAlarms.ImmediateEdit = true;
            this._tblAlarms.Indent = 20;
            this._tblAlarms.KeepColumnWidthsAdjusted = true;
            this._tblAlarms.Model = null;
            this._tblAlarms.MultiSelect = true;
            this._tblAlarms.Name = "_tblAlarms";
            this._tblAlarms.OpenEditOnDblClk = true;
            this._tblAlarms.ReadOnly = false;
            this._tblAlarms.Scrollable = true;
            this._tblAlarms.ShowLines = false;
            this._tblAlarms.ShowPlusMinus = false;
            this._tblAlarms.ShowRootLines = false;
            this._tblAlarms.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClicked);
            this._tblAlarms.SelectionChanged += new System.EventHandler(this._tblAlarms_SelectionChanged);
            // 
            // _lbTextlist
            // 
            resources.ApplyResources(this._lbTextlist, "_lbTextlist");
            this._lbTextlist.Name = "_lbTextlist";
            // 
            // _tblAlarmInstance
            // 
            this._tblAlarmInstance.AllowColumnReorder = false;
            resources.ApplyResources(this._tblAlarmInstance, "_tblAlarmInstance");
            this._tblAlarmInstance.AutoRestoreSelection = false;
            this._tblAlarmInstance.BackColor = System.Drawing.SystemColors.Window;
            this._tblAlarmInstance.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._tblAlarmInstance.DoNotShrinkColumnsAutomatically = false;
            this._tblAlarmInstance.ForceFocusOnClick = false;
            this._tblAlarmInstance.GridLines = true;
            this._tblAlarmInstance.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._tblAlarmInstance.HideSelection = false;
            this._errorProvider.SetIconPadding(this._tblAlarmInstance, ((int)(resources.GetObject("_tblAlarmInstance.IconPadding"))));
            this._tblAlarmInstance.ImmediateEdit = true;
            this._tblAlarmInstance.Indent = 20;
            this._tblAlarmInstance.KeepColumnWidthsAdjusted = true;
            this._tblAlarmInstance.Model = null;
            this._tblAlarmInstance.MultiSelect = true;
            this._tblAlarmInstance.Name = "_tblAlarmInstance";
            this._tblAlarmInstance.NoSearchStrings = false;
            this._tblAlarmInstance.OnlyWhenFocused = false;
            this._tblAlarmInstance.OpenEditOnDblClk = true;
            this._tblAlarmInstance.ReadOnly = false;
            this._tblAlarmInstance.Scrollable = true;
            this._tblAlarmInstance.ShowLines = false;
            this._tblAlarmInstance.ShowPlusMinus = false;
            this._tblAlarmInstance.ShowRootLines = false;
            this._tblAlarmInstance.TabStop = false;
            this._tblAlarmInstance.ToggleOnDblClk = false;
            this._tblAlarmInstance.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this._tblAlarmInstance_OnColumnClick);
            this._tblAlarmInstance.DoubleClicked += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewMouseEventHandler(this._tblAlarmInstance_OnDoubleClicked);
            // 
            // _gbDetails
            // 
            resources.ApplyResources(this._gbDetails, "_gbDetails");
            this._gbDetails.Controls.Add(this._changeDetailView);
            this._gbDetails.Controls.Add(this._hysteresisDetailView);
            this._gbDetails.Controls.Add(this._digitalDetailView);
            this._gbDetails.Controls.Add(this._areaDetailView);
            this._gbDetails.Name = "_gbDetails";
            this._gbDetails.TabStop = false;
            // 
            // _changeDetailView
            // 
            resources.ApplyResources(this._changeDetailView, "_changeDetailView");
            this._changeDetailView.Name = "_changeDetailView";
            // 
            // _hysteresisDetailView
            // 
            resources.ApplyResources(this._hysteresisDetailView, "_hysteresisDetailView");
            this._hysteresisDetailView.Name = "_hysteresisDetailView";
            // 
            // _digitalDetailView
            // 
            resources.ApplyResources(this._digitalDetailView, "_digitalDetailView");
            this._digitalDetailView.Name = "_digitalDetailView";
            // 
            // _areaDetailView
            // 
            resources.ApplyResources(this._areaDetailView, "_areaDetailView");
            this._areaDetailView.Name = "_areaDetailView";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // AlarmGroupObjectEditorView
            // 
            this.Controls.Add(this._panelAll);
            resources.ApplyResources(this, "$this");
            this.Name = "AlarmGroupObjectEditorView";
            this._panelAll.ResumeLayout(false);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel1.PerformLayout();
            this._splitContainer.Panel2.ResumeLayout(false);
            this._splitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this._gbDetails.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        //
        // *** EVENTS
        //

        // Alarm Table
        private void OnColumnClicked(object sender, ColumnClickEventArgs e)
        {
            // Sorting is done by the controller, which can then install a reordered model through
            // SetTableModel.
            _alarmGroupObjectEditorViewListener.SortingChanged(e.Column);
        }

        //Alarm Instance Table
        private void _tblAlarmInstance_OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The instance table's sorting is handled on its own through the matching listener
            // method.
            _alarmGroupObjectEditorViewListener.SortingChangedInstanceAlarm(e.Column);
        }

        // Double click a row in table of alarm-instance-nodes (child-nodes of the selected alarm-node in alarm-table) -> open the object-editor of the AlarmTemplate, which corresponds to the selected alarm-instance.
        private void _tblAlarmInstance_OnDoubleClicked(object sender, TreeTableViewMouseEventArgs args)
        {
            // Each step uses a null-conditional operator, so a double click outside a node gives a
            // null node and nothing is opened.
            AlarmInstanceNode node = (AlarmInstanceNode)args?.Node?.View?.GetModelNode(args.Node);
            IMetaObjectStub selectedMOS = node?.GetAlarmGroupTemplateMOS();

            if (selectedMOS != null)
            {
                Type type = selectedMOS.ObjectType;
                Type[] embeddedObjectTypes = selectedMOS.EmbeddedObjectTypes;
                // The editor type is chosen by the frame from the object type and its embedded
                // object types, and the empty string is passed as the last OpenEditorView
                // argument.
                Guid guidEditor = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embeddedObjectTypes);
                APEnvironment.Engine.Frame.OpenEditorView(selectedMOS, guidEditor, "");
            }
        }


        /// <summary>
        /// Attached at run time by InitializeIntellisenseDeactivationAlarmGroup, not in the
        /// designer; while the controller is writing the text, the change is not reported back.
        /// </summary>
        private void _tbDeactivation_TextChanged(object sender, System.EventArgs e)
        {
            if (!_bFromController)
            {
                _alarmGroupObjectEditorViewListener.DeactivationChanged(_deactivationControl.Text);
            }
        }
        /// <summary>
        /// Attached by InitializeIntellisenseUserdefType; the same guard as for the deactivation
        /// text applies.
        /// </summary>
        private void _ecUserdefType_TextChanged(object sender, System.EventArgs e)
        {

            if (!_bFromController)
            {
                _alarmGroupObjectEditorViewListener.TypeForAlarmDefinitionChanged(_ecUserdefType.Text);
            }
        }
        /// <summary>
        /// Wired in InitializeComponent; text set by InstanceForAlarmDefinitionChanged is not
        /// echoed to the controller because the guard is raised.
        /// </summary>
        private void _tbUserdefTypeInst_TextChanged(object sender, System.EventArgs e)
        {
            if (!_bFromController)
            {
                _alarmGroupObjectEditorViewListener.InstanceForAlarmDefinitionChanged(_tbUserdefTypeInst.Text);
            }
        }

        //
        /** Checkbox:
         * 
         * Alarmdefinitions, that based on same Alarmtemplate (that is in the same Plusproject), are shown in a table below the alarm-table. 
         */
        private void _cbInstanceAlarms_CheckedChanged(object sender, System.EventArgs e)
        {
            // The choice is stored at once, so the constructor restores it for the next editor
            // that is opened.
            LocalOptions.Instance.SetAlarmGroupShowInstanceAlarms(_cbInstanceAlarms.Checked);

            // show alarm-instance-table
            _tblAlarmInstance.Visible = _cbInstanceAlarms.Checked;
            _bAlarmTableIsVisible = _cbInstanceAlarms.Checked;
            // The table is filled only when it is shown; unchecking just hides it and leaves its
            // model as it is.
            if (_cbInstanceAlarms.Checked)
            {
                // call listener-method -> fill alarm-instance-table
                _alarmGroupObjectEditorViewListener.UpdateAlarmInstanceTable();
            }

        }

        //
        private void _tblAlarms_SelectionChanged(object sender, System.EventArgs e)
        {
            // Selection changes made by the controller, by SelectAll or while a model is being
            // assigned are ignored here; SelectAll reports once, afterwards.
            if (_bFromController)
                return;

            // Throws if a different model type has been assigned; SetTableModel only accepts
            // AlarmTreeTableModel.
            AlarmTreeTableModel model = (AlarmTreeTableModel)_tblAlarms.Model;

            TreeTableViewNode[] selectedNodes = new TreeTableViewNode[_tblAlarms.SelectedNodes.Count];
            _tblAlarms.SelectedNodes.CopyTo(selectedNodes, 0);

            // determine currently focused column, if there is a selected node - otherwise we clear the focused node/column
            _iFocussedTableColumnIndex = -1;
            if (selectedNodes != null && selectedNodes.Length > 0)
            {
                // Writes the focused column directly into the field; with no selection the field
                // stays at -1.
                _tblAlarms.GetFocusedNode(out _iFocussedTableColumnIndex);
            }

            List<int> lstSelectedAlarmIRows = new List<int>();

            foreach (TreeTableViewNode treeTableViewNode in selectedNodes)
            {
                AlarmTreeTableNode selectedNode = (AlarmTreeTableNode)_tblAlarms.GetModelNode(treeTableViewNode);

                // Rows are identified by the model sentinel's index of the model node and not by
                // the position in the view, which can differ after sorting.
                int rowIdentifier = model.Sentinel.GetIndex(selectedNode);
                lstSelectedAlarmIRows.Add(rowIdentifier);
            }

            int[] rowIdentifiers = lstSelectedAlarmIRows.ToArray();

            // An empty array is sent when nothing is selected, which lets the controller clear the
            // details.
            _alarmGroupObjectEditorViewListener.SelectedAlarmsChanged(rowIdentifiers);

        }
        private void _cmbTextlist_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Rebuilding the item list or selecting the model's text list from the controller must
            // not be reported as a user choice.
            if (_bFromController) return;

            IconComboBoxItem iComboBoxItem = _cmbTextlist.SelectedItem as IconComboBoxItem;
            if (iComboBoxItem != null)
            {
                // The adapter is stored in the item's Tag by SetTextListNames; a Tag of another
                // type reaches the listener as null.
                ITextListAdapter textListAdapter = iComboBoxItem.Tag as ITextListAdapter;
                this._alarmGroupObjectEditorViewListener.TextListChanged(textListAdapter);
            }
        }

        private void _splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (!_bFromController)
            {
                // Only splitter moves made by the user are stored; those caused by the constructor
                // or by OnResize come in under the guard.
                LocalOptions.Instance.SetAlarmGroupSplitterPosition(e.Y);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Resizing can make the split container move its splitter; the guard stops such layout
            // moves from overwriting the stored user position.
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

        //
        // *** From IAlarmObjectEditorView
        //

        public void InitializeIntellisenseDeactivationAlarmGroup(int iProjectHandle,
            Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories,
            IInputAssistantCategory[] intellisenseCategories)
        {
            // The change handler is attached only after initialization, so text set while
            // IntelliSense is being set up is not reported to the controller.
            _deactivationControl.InitializeIntellisense(iProjectHandle, applObjectGuid,
                inputAssistantCategories, intellisenseCategories, this);
            _deactivationControl.AttachEventHandler(new System.EventHandler(_tbDeactivation_TextChanged));
        }

        public void InitializeIntellisenseUserdefType(int iProjectHandle,
            Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories,
            IInputAssistantCategory[] intellisenseCategories)
        {
            _ecUserdefType.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, this);
            _ecUserdefType.AttachEventHandler(new System.EventHandler(this._ecUserdefType_TextChanged));
        }

        public void InitializeIntellisenseDigitalObservation(int iProjectHandle,
            Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories,
            IInputAssistantCategory[] intellisenseCategories)
        {
            // Called lazily from ActivateDetailView, guarded by _bDigitalIntellisenseIntitialized.
            _digitalDetailView.InitializeIntellisenseDigitalObservation(iProjectHandle, applObjectGuid,
                inputAssistantCategories, intellisenseCategories, this);
        }

        public void InitializeIntellisenseNumericObservation(int iProjectHandle,
            Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories,
            IInputAssistantCategory[] intellisenseCategories)
        {
            // Upper/lower limit and area observations share one numeric setup, so both detail
            // views are initialized in one call.
            _hysteresisDetailView.InitializeIntellisenseNumericObservation(iProjectHandle, applObjectGuid,
                inputAssistantCategories, intellisenseCategories, this);
            _areaDetailView.InitializeIntellisenseNumericObservation(iProjectHandle, applObjectGuid,
                inputAssistantCategories, intellisenseCategories, this);
        }

        public void InitializeIntellisenseAnyTypeObservation(int iProjectHandle,
            Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories,
            IInputAssistantCategory[] intellisenseCategories)
        {
            // No call site in this view; the change detail view is never initialized lazily by
            // ActivateDetailView.
            _changeDetailView.InitializeIntellisenseAnyTypeObservation(iProjectHandle, applObjectGuid,
                inputAssistantCategories, intellisenseCategories, this);
        }

        /// <summary>
        /// Called by the controller when the model changes; the guard keeps
        /// _tbDeactivation_TextChanged from sending the same text back.
        /// </summary>
        public void DeactivationChanged(string stDeactivation)
        {
            _bFromController = true;
            try
            {
                _deactivationControl.Text = stDeactivation;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void InstanceForAlarmDefinitionChanged(string stInstanceForAlarmDefinition)
        {
            _bFromController = true;
            try
            {
                _tbUserdefTypeInst.Text = stInstanceForAlarmDefinition;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void TypeForAlarmDefinitionChanged(string stTypeForAlarmDefinition)
        {
            _bFromController = true;
            try
            {
                _ecUserdefType.Text = stTypeForAlarmDefinition;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Focuses a position without a caret offset or a selection length.
        /// </summary>
        public void SetFocus(EditorPosition position)
        {
            SetFocus(position, 0, 0);
        }

        /// <summary>
        /// Maps an editor position to a control, makes sure the right detail view is visible and
        /// focuses it. The table focus and the last focused IEC text editor are cleared first, so
        /// that only one focus mark is left.
        /// </summary>
        public void SetFocus(EditorPosition position, short sPositionOffset, int iLength)
        {
            // Remove the focus from the table
            _tblAlarms.SetEditPositionOffset(null, -1, -1, true);

            DeselectLastFocussedIECTextEditorControl();

            // Positions from POS_RISE onwards are consecutive. For example POS_RISE + 5 gives
            // offset 5, which shows the hysteresis detail view and focuses its operator combo box.
            var epOffset = ((int)position - (int)EditorPosition.POS_RISE);
            switch (epOffset)
            {
                // Offset 0 is the deactivation expression, which is always visible and needs no
                // detail view.
                case 0:
                    SetFocus(_deactivationControl, (short)sPositionOffset, (int)iLength);
                    break;

                case 1:
                    ActivateDetailView(SubObject.ObservationTypeDigital);
                    SetFocus(_digitalDetailView.TextBoxExpression, (short)sPositionOffset, (int)iLength);
                    break;
                case 2:
                    ActivateDetailView(SubObject.ObservationTypeDigital);
                    _digitalDetailView.ComboBoxOperator.Focus();
                    break;
                case 3:
                    ActivateDetailView(SubObject.ObservationTypeDigital);
                    SetFocus(_digitalDetailView.TextBoxExpressionToCompareWith, (short)sPositionOffset, (int)iLength);
                    break;

                case 4:
                // Offsets 4 to 7 and 8 to 11 lead to the same four hysteresis controls; both
                // ranges open the view stored under ObservationTypeUpperLimit.
                case 8:
                    ActivateDetailView(SubObject.ObservationTypeUpperLimit);
                    SetFocus(_hysteresisDetailView.TextBoxExpression, (short)sPositionOffset, (int)iLength);
                    break;
                case 5:
                case 9:
                    ActivateDetailView(SubObject.ObservationTypeUpperLimit);
                    _hysteresisDetailView.ComboBoxOperator.Focus();
                    break;
                case 6:
                case 10:
                    ActivateDetailView(SubObject.ObservationTypeUpperLimit);
                    SetFocus(_hysteresisDetailView.TextBoxExpressionToCompareWith, (short)sPositionOffset, (int)iLength);
                    break;
                case 7:
                case 11:
                    ActivateDetailView(SubObject.ObservationTypeUpperLimit);
                    SetFocus(_hysteresisDetailView.TextBoxHysteresis, (short)sPositionOffset, (int)iLength);
                    break;

                case 12:
                // Offsets 12 to 17 and 18 to 23 lead to the same six area controls under the
                // ObservationTypeOutOfArea key.
                case 18:
                    ActivateDetailView(SubObject.ObservationTypeOutOfArea);
                    SetFocus(_areaDetailView.TextBoxExpression, (short)sPositionOffset, (int)iLength);
                    break;
                case 13:
                case 19:
                    ActivateDetailView(SubObject.ObservationTypeOutOfArea);
                    _areaDetailView.ComboBoxLowerBoundOperator.Focus();
                    break;
                case 14:
                case 20:
                    ActivateDetailView(SubObject.ObservationTypeOutOfArea);
                    SetFocus(_areaDetailView.TextBoxLowerBoundExpression, (short)sPositionOffset, (int)iLength);
                    break;
                case 15:
                case 21:
                    ActivateDetailView(SubObject.ObservationTypeOutOfArea);
                    _areaDetailView.ComboBoxUpperBoundOperator.Focus();
                    break;
                case 16:
                case 22:
                    ActivateDetailView(SubObject.ObservationTypeOutOfArea);
                    SetFocus(_areaDetailView.TextBoxUpperBoundExpression, (short)sPositionOffset, (int)iLength);
                    break;
                case 17:
                case 23:
                    ActivateDetailView(SubObject.ObservationTypeOutOfArea);
                    SetFocus(_areaDetailView.TextBoxHysteresis, (short)sPositionOffset, (int)iLength);
                    break;

                case 24:
                    ActivateDetailView(SubObject.ObservationTypeChange);
                    SetFocus(_changeDetailView.TextBoxExpression, (short)sPositionOffset, (int)iLength);
                    break;
                // Offset 27 moves no focus; it only clears the inherited position bit and asks the
                // controller to refresh the internal ID.
                case 27:
                    _nPosition &= ~0x80; // always remove table-focus-flag
                    _alarmGroupObjectEditorViewListener.UpdateInternalId();
                    break;

                default:
                    // POS_ALARM_PRIORITY is checked by value because it is not in the POS_RISE
                    // range; it focuses the user-defined type editor and selects its whole text.
                    if (position == EditorPosition.POS_ALARM_PRIORITY)
                    {
                        _ecUserdefType.Focus();
                        _ecUserdefType.Select(0, iLength);
                        _ecUserdefType.SelectAll();
                    }
                    else
                    {
                        EmbeddedSubelement emb;
                        int iIdentifier = -1;
                        int iRow = -1;
                        byte bCol = (byte)0xFF;
                        // Any other position is decoded into an alarm identifier and a column; if
                        // decoding fails, no focus is set at all.
                        if (APEnvironment.EditorPositionCalculator.DetermineEditorPosition(
                            position, out emb, out iIdentifier, out bCol))
                        {
                            TreeTableView focusedControl = null;
                            if (EmbeddedSubelement.EMB_ALARM_NAME == emb)
                            {
                                iRow = FindRow(iIdentifier);
                                if (iRow >= 0)
                                    focusedControl = _tblAlarms;
                            }
                            // When the alarm is not found, focusedControl stays null and iRow is
                            // -1, and FocusCell is still called with these values.
                            FocusCell(focusedControl, iRow, bCol, sPositionOffset, iLength, true);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Focuses a cell of the alarm table with no caret offset and no length, passing false as
        /// the last argument, unlike the SetFocus path.
        /// </summary>
        public void FocusCell(int iRow, int iCol)
        {
            FocusCell(_tblAlarms, iRow, (byte)iCol, 0, 0, false);
        }

        /**
         */
        public void SetTableModel(AlarmTreeTableModel tableModel)
        {
            // Assigning a model can raise SelectionChanged on the table; the guard keeps it from
            // being sent as a user selection. The finally block resets the guard even if the
            // assignment throws.
            _bFromController = true;
            try
            {
                _tblAlarms.Model = tableModel;
            }
            catch
            {
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void SetInstanceAlarmsTableModel(AlarmInstanceTreeTableModel tableModel)
        {
            _bFromController = true;
            try
            {
                // An ObjectDisposedException, which can occur when the table has already been
                // disposed, is absorbed here; any other exception still propagates after the guard
                // is reset.
                _tblAlarmInstance.Model = tableModel;
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                _bFromController = false;
            }
        }

        /**
         * Return visibility of table of alarms contained in the plusproject which are instances of the shown alarm-definiton.
         */
        public bool InstanceAlarmTableIsVisible
        {
            // Reports the field and not _tblAlarmInstance.Visible, which also depends on parent
            // visibility.
            get { return _bAlarmTableIsVisible; }
        }

        /**
         * Change appearance of alarm-table (color of the selected nodes).
         */
        public void SelectAll()
        {
            // Each node change would raise SelectionChanged; the guard suppresses these so the
            // controller gets one notification with all rows instead of one per row.
            _bFromController = true;
            try
            {
                foreach (TreeTableViewNode tableViewNode in _tblAlarms.Nodes)
                {
                    tableViewNode.Selected = true;
                }
            }
            finally
            {
                _bFromController = false;
                // Called in finally with null arguments, which the handler does not use, so the
                // selection is reported once even if selecting a node threw.
                _tblAlarms_SelectionChanged(null, null);
            }
        }

        /**
         * Changes the visibility of the detail-views (observations below the alarm-table).
         * 
         * @param detailView ObservationTypeDigital, ObservationTypeUpperLimit, ObservationTypeLowerLimit,
         *          ObservationTypeOutOfArea, ObservationTypeForbiddenArea, ObservationTypeChange
         */
        public void ActivateDetailView(SubObject detailView, IObservationType observationType)
        {
            _digitalDetailView.Visible = SubObject.ObservationTypeDigital == detailView;
            // Upper and lower limit share the hysteresis view, and out-of-area and forbidden area
            // share the area view; the exact type is passed to them further down.
            _hysteresisDetailView.Visible = (SubObject.ObservationTypeUpperLimit == detailView
                || SubObject.ObservationTypeLowerLimit == detailView);
            _areaDetailView.Visible = (SubObject.ObservationTypeOutOfArea == detailView
                || SubObject.ObservationTypeForbiddenArea == detailView);
            _changeDetailView.Visible = SubObject.ObservationTypeChange == detailView;

            if (observationType == null)
            {
                _gbDetails.Text = Strings.AlarmTableDetails_Title;
            }
            else
            {
                // The scope GUID is fetched on each call, but it is used only when a lazy setup
                // actually runs.
                Guid intellisenseScopeGuid = _controller.GetIntellisenseScopeGuid();

                switch (observationType.Type)
                {
                    case ObservationType.DIGITAL:
                        if (!_bDigitalIntellisenseIntitialized)
                        {
                            this.InitializeIntellisenseDigitalObservation(_controller.ProjectHandle,
                                    intellisenseScopeGuid,
                                    InputAssistantHelper.DigitalObservationExpressionInputAssistant,
                                    InputAssistantHelper.DigitalObservationExpressionIntelliSense);
                            _bDigitalIntellisenseIntitialized = true;
                        }
                        break;
                    case ObservationType.UPPER_LIMIT:
                    case ObservationType.LOWER_LIMIT:
                    case ObservationType.OUT_OF_AREA:
                    case ObservationType.FORBIDDEN_AREA:
                        // All four numeric types share one flag because one setup call prepares
                        // both the hysteresis and the area view.
                        if (!_bNumericIntellisenseIntitialized)
                        {
                            this.InitializeIntellisenseNumericObservation(_controller.ProjectHandle,
                                    intellisenseScopeGuid,
                                    InputAssistantHelper.NumericLimitExpressionInputAssistant,
                                    InputAssistantHelper.NumericLimitExpressionIntelliSense);
                            _bNumericIntellisenseIntitialized = true;
                        }
                        break;
                    default:
                        break;
                }


                _gbDetails.Text = observationType.Name;
                // Both views receive the type even when hidden, so a shared view knows which of
                // its two variants to show.
                _hysteresisDetailView.ObservationType = observationType.Type;
                _areaDetailView.ObservationType = observationType.Type;
            }

            // A null observationType can be stored first and is then kept for that key, so later
            // one-argument calls fall back to the generic title.
            if (!_mapSubObjectToIObservationType.ContainsKey(detailView))
            {
                _mapSubObjectToIObservationType.Add(detailView, observationType);
            }
        }

        /**
         * Display all available textlists in Textlist-Combobox.
         * 
         */
        public void SetTextListNames(ITextListAdapter[] textListAdapter)
        {
            _bFromController = true;
            try
            {
                // Clearing and refilling run under the guard, so a selection change while
                // rebuilding is not reported as a user choice.
                _cmbTextlist.Items.Clear();
                if (textListAdapter != null)
                {
                    // One icon instance is shared by all items; each item shows the adapter's name
                    // and keeps the adapter in its Tag for the selection handler.
                    Icon icon = AlarmConfigurationEditors.Common.Utils.GetIcon("TextListSmall");
                    for (int i = 0; i < textListAdapter.Length; i++)
                    {
                        IconComboBoxItem iComboBoxItem = new IconComboBoxItem(
                            textListAdapter[i].Name, icon, textListAdapter[i]);
                        _cmbTextlist.Items.Add(iComboBoxItem);
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /**
         * Activates the textlist corresponding to parameter "textListAdapter" in Textlist-Combobox.
         * 
         * @param textListAdapter
         */
        public void SetTextListName(ITextListAdapter textListAdapter)
        {
            _bFromController = true;
            try
            {
                string stErrorMessage = null;
                if (textListAdapter.Available)
                {
                    bool bFound = false;
                    int iFound = 0;
                    // Linear search; items that are not IconComboBoxItem, or whose Tag is not an
                    // adapter, are skipped. For example, with three items where the second has the
                    // same GUID, the loop stops with iFound 1.
                    while (!bFound && iFound < _cmbTextlist.Items.Count)
                    {
                        IconComboBoxItem iComboBoxItem = _cmbTextlist.Items[iFound] as IconComboBoxItem;
                        if (iComboBoxItem == null)
                        {
                            iFound++;
                            continue;
                        }

                        ITextListAdapter itemTextListAdapter = iComboBoxItem.Tag as ITextListAdapter;
                        if (itemTextListAdapter == null)
                        {
                            iFound++;
                            continue;
                        }

                        if (itemTextListAdapter.TextListObject.MetaObject != null)
                        {
                            // The right-hand side is a nullable GUID; when the target has no meta
                            // object it is null and no item can match.
                            bFound = itemTextListAdapter.TextListObject.MetaObject.ObjectGuid.Equals(
                                textListAdapter?.TextListObject?.MetaObject?.ObjectGuid);

                        }

                        if (!bFound)
                        {
                            iFound++;
                            continue;
                        }

                    }

                    if (bFound)
                    {
                        // Runs under the guard, so SelectedIndexChanged does not send the same
                        // text list back to the controller.
                        _cmbTextlist.SelectedIndex = iFound;
                    }
                }
                else
                {
                    stErrorMessage = textListAdapter.Name;
                }

                // A null message clears any earlier error icon, so an available text list always
                // removes the mark; an unavailable one shows its name as the error.
                _errorProvider.SetError(_cmbTextlist, stErrorMessage);
            }
            finally
            {
                _bFromController = false;
            }
        }


        /// <summary>
        /// Must be paired with EndUpdate: it stops table redraws and opens a bulk modification on
        /// the controller, which EndUpdate closes.
        /// </summary>
        public void BeginUpdate(AlarmTreeTableModel tableModel)
        {
            this._tblAlarms.BeginUpdate();
            this._alarmGroupObjectEditorViewListener.BeginBulkModification();
        }


        public void EndUpdate(AlarmTreeTableModel tableModel)
        {
            this._tblAlarms.EndUpdate();
            this._alarmGroupObjectEditorViewListener.EndBulkModification();
        }

        //
        // *** IObservationExpressionModelListener
        //

        public void SetSupportedOperators(IExpressionObservation expressionObservation,
            OperatorAdapter[] operatorAdapter)
        {
            // Area observations are handled by the three-argument SetSupportedOperators overload,
            // so they are skipped here.
            switch (expressionObservation.Type)
            {
                case ObservationType.DIGITAL:
                    this._digitalDetailView.SetSupportedOperators(operatorAdapter);
                    break;
                case ObservationType.UPPER_LIMIT:
                case ObservationType.LOWER_LIMIT:
                    this._hysteresisDetailView.SetSupportedOperators(operatorAdapter);
                    break;
                case ObservationType.OUT_OF_AREA:
                case ObservationType.FORBIDDEN_AREA:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Routes the new expression to the detail view for the given type; CHANGE is included here
        /// because the change view only has an observed expression.
        /// </summary>
        public void ObservedExpressionChanged(ObservationType observationType, string stExpression)
        {
            switch (observationType)
            {
                case ObservationType.DIGITAL:
                    this._digitalDetailView.ObservedExpressionChanged(stExpression);
                    break;
                case ObservationType.UPPER_LIMIT:
                case ObservationType.LOWER_LIMIT:
                    this._hysteresisDetailView.ObservedExpressionChanged(stExpression);
                    break;
                case ObservationType.OUT_OF_AREA:
                case ObservationType.FORBIDDEN_AREA:
                    this._areaDetailView.ObservedExpressionChanged(stExpression);
                    break;
                case ObservationType.CHANGE:
                    this._changeDetailView.ObservedExpressionChanged(stExpression);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only digital and limit observations have a single compare operator; area operators come
        /// through LowerBoundOperatorChanged and UpperBoundOperatorChanged.
        /// </summary>
        public void CompareOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
        {
            switch (observationType)
            {
                case ObservationType.DIGITAL:
                    this._digitalDetailView.SetOperator(operatorAdapter);
                    break;
                case ObservationType.UPPER_LIMIT:
                case ObservationType.LOWER_LIMIT:
                    this._hysteresisDetailView.SetOperator(operatorAdapter);
                    break;
                case ObservationType.OUT_OF_AREA:
                case ObservationType.FORBIDDEN_AREA:
                    break;
                default:
                    break;
            }
        }

        public void CompareExpressionChanged(ObservationType observationType, string stExpression)
        {
            switch (observationType)
            {
                case ObservationType.DIGITAL:
                    this._digitalDetailView.CompareExpressionChanged(stExpression);
                    break;
                case ObservationType.UPPER_LIMIT:
                case ObservationType.LOWER_LIMIT:
                    this._hysteresisDetailView.CompareExpressionChanged(stExpression);
                    break;
                case ObservationType.OUT_OF_AREA:
                case ObservationType.FORBIDDEN_AREA:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Digital and change observations have no hysteresis, so only the limit and area views are
        /// updated.
        /// </summary>
        public void HysteresisExpressionChanged(ObservationType observationType, string stExpression)
        {
            switch (observationType)
            {
                case ObservationType.UPPER_LIMIT:
                case ObservationType.LOWER_LIMIT:
                    this._hysteresisDetailView.HysteresisExpressionChanged(stExpression);
                    break;
                case ObservationType.OUT_OF_AREA:
                case ObservationType.FORBIDDEN_AREA:
                    this._areaDetailView.HysteresisExpressionChanged(stExpression);
                    break;
                default:
                    break;
            }
        }

        //
        // *** IAreaObservationModelListener
        //

        public void SetSupportedOperators(IAreaObservation areaObservation,
            OperatorAdapter[] lowerBoundsOperators, OperatorAdapter[] upperBoundsOperators)
        {
            // Area observations have separate operator sets for the lower and the upper bound, so
            // they get their own overload.
            this._areaDetailView.SetSupportedOperators(areaObservation, lowerBoundsOperators, upperBoundsOperators);
        }

        public void LowerBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
        {
            this._areaDetailView.LowerBoundOperatorChanged(observationType, operatorAdapter);
        }

        public void LowerBoundExpressionChanged(ObservationType observationType, string stExpression)
        {
            this._areaDetailView.LowerBoundExpressionChanged(observationType, stExpression);
        }

        public void UpperBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
        {
            this._areaDetailView.UpperBoundOperatorChanged(observationType, operatorAdapter);
        }

        public void UpperBoundExpressionChanged(ObservationType observationType, string stExpression)
        {
            this._areaDetailView.UpperBoundExpressionChanged(observationType, stExpression);
        }

        public void ShowWaitCursor(bool bWaitCursor)
        {
            // Sets the cursor of this view only; each call with true needs a later call with false
            // to restore the default.
            if (bWaitCursor)
                this.Cursor = Cursors.WaitCursor;
            else
                this.Cursor = Cursors.Default;
        }

        public void SetUserInputCallback(UserInputCallback callback)
        {
            // Only the deactivation editor receives the callback; the detail view editors are not
            // given it here.
            this._deactivationControl.SetUserInputCallback(callback);
        }

        public override void FocusLost(Control control, AbstractTreeTableModel treeTableModel)
        {
            // Losing focus in any control resets the inherited selection to position 0 with length
            // 0.
            SetSelection(0, 0);
        }

        /// <summary>
        /// Reports a gained focus to the controller in one of two forms: by control name for plain
        /// controls, when no table model is given, or as an alarm row and column when the model
        /// belongs to the alarm table. Focus in the instance table reaches neither branch and is
        /// not reported.
        /// </summary>
        public override void FocusGot(Control control, AbstractTreeTableModel treeTableModel, int iCaretPosition)
        {
            if (treeTableModel == null)
            {
                if (control != null)
                {
                    this._alarmGroupObjectEditorViewListener.FocusGot(control.Name, iCaretPosition);
                }
            }
            else if (_tblAlarms.HasModel(treeTableModel))
            {
                int columnIndex = 0;
                TreeTableViewNode viewNode = this._tblAlarms.GetFocusedNode(out columnIndex);
                if (viewNode != null)
                {
                    // The view node's index is sent as the row; the column comes from the table's
                    // focused cell.
                    this._alarmGroupObjectEditorViewListener.FocusGot(EmbeddedSubelement.EMB_ALARM_NAME, viewNode.Index, columnIndex, iCaretPosition);
                }
            }
        }

        /// <summary>
        /// Used by SetFocus, which only knows the SubObject; the cached observation type is used,
        /// or null when none has been stored.
        /// </summary>
        private void ActivateDetailView(SubObject detailView)
        {

            IObservationType observationType = null;
            _mapSubObjectToIObservationType.TryGetValue(detailView, out observationType);

            this.ActivateDetailView(detailView, observationType);
        }

        /// <summary>
        /// Returns the index of the first top-level model node whose alarm ID hash code equals
        /// iRowIdentifier, or -1 when no model is set or nothing matches. For example, with nodes
        /// A, B and C and B's ID hash equal to the identifier, the result is 1.
        /// </summary>
        private int FindRow(int iRowIdentifier)
        {
            int iRow = -1;
            AlarmTreeTableModel alarmTreeTableModel = _tblAlarms.Model as AlarmTreeTableModel;
            if (alarmTreeTableModel != null)
            {
                AlarmTreeTableNode[] alarmTreeModelNodes = alarmTreeTableModel.Nodes;
                if (alarmTreeModelNodes != null)
                {
                    int iFound = 0;
                    bool bFound = false;
                    while (!bFound && iFound < alarmTreeModelNodes.Length)
                    {
                        // rootNode-children are parsed to find search-Node -> prevent exception for rootNode (_rootNode.alarm is null)
                        if ((object)alarmTreeModelNodes[iFound].Alarm != null && alarmTreeModelNodes[iFound].Alarm.ID != null)
                        {
                            // Compares hash codes, so when two alarm IDs have the same hash, the
                            // earlier node is returned.
                            bFound = (iRowIdentifier == alarmTreeModelNodes[iFound].Alarm.ID.GetHashCode());
                        }

                        if (bFound)
                        {
                            iRow = iFound;
                        }
                        else
                        {
                            iFound++;
                        }
                    }
                }
            }

            return iRow;
        }


        /// <summary>
        /// Lays out the header row of Panel1 by hand: text list label, text list combo box,
        /// deactivation label and deactivation editor, with the user-defined type controls on the
        /// row below. The two editors each get a third of the width that is left after labels and
        /// margins.
        /// </summary>
        private void _splitContainer_Panel1_Resize(object sender, EventArgs e)
        {
            int iCursorTextlistWidth = 0;
            int iDeactivationTextWidth = 0;
            int iSpacing = 15;
            int iTextlistToComboMargin = 10;

            int iMarginRight = 0;
            int iMarginLeft = 0;

            int iTotalWidth = ((Panel)sender).Width - iMarginLeft - iMarginRight;

            // iCursorTextlistWidth holds the width of the deactivation label text and
            // iDeactivationTextWidth the width of the text list label text; the names are crossed
            // but are used the same way throughout.
            iCursorTextlistWidth = System.Windows.Forms.TextRenderer.MeasureText(this._lbDeactivation.Text, this._lbDeactivation.Font).Width;
            iDeactivationTextWidth = System.Windows.Forms.TextRenderer.MeasureText(this._lbTextlist.Text, this._lbTextlist.Font).Width;
            // Example: panel width 900, deactivation label 80 and text list label 60 give (900 -
            // 140 - 30 - 30) / 3 = 233 pixels for each editor. Only two editors use it, so about
            // one third stays free on the right.
            int iCombosWidth = (iTotalWidth - (iCursorTextlistWidth + iDeactivationTextWidth) - 3 * (iTextlistToComboMargin) - 2 * iSpacing) / 3;

            int iXPos = iMarginLeft;

            // Textlist Header
            Rectangle rectangle = this._lbTextlist.Bounds;
            rectangle.Width = iDeactivationTextWidth;
            rectangle.X = iXPos;
            rectangle.Height = 25;
            this._lbTextlist.Bounds = rectangle;
            // With the example numbers the combo box starts at 70 and the deactivation label at 70
            // + 233 + 15 = 318.
            iXPos += iDeactivationTextWidth + iTextlistToComboMargin;

            // Textlist Combobox
            rectangle = this._cmbTextlist.Bounds;
            rectangle.Width = iCombosWidth;
            rectangle.X = iXPos;
            rectangle.Height = 25;
            this._cmbTextlist.Bounds = rectangle;
            iXPos += iCombosWidth + iSpacing;

            // Deactivation Header
            rectangle = this._lbDeactivation.Bounds;
            rectangle.Width = iCursorTextlistWidth;
            rectangle.X = iXPos;
            rectangle.Height = 25;
            this._lbDeactivation.Bounds = rectangle;
            iXPos += iCursorTextlistWidth + iTextlistToComboMargin;

            // Deactivation
            rectangle = this._deactivationControl.Bounds;
            rectangle.Width = iCombosWidth;
            rectangle.X = iXPos;
            rectangle.Height = 25;
            // SetBounds is used here, while the other controls get their Bounds property set; the
            // deactivation editor then lies at 408 in the example.
            this._deactivationControl.SetBounds(rectangle);

            // UsetUserdefType
            Rectangle rectUT = rectangle;
            // The type editor keeps the X position and width of the deactivation editor and sits
            // 30 pixels lower, which matches the 30 pixels the alarm table is moved down for
            // templates.
            rectUT.Y = rectangle.Y + 30;
            this._ecUserdefType.Bounds = rectUT;

            // Label Userdef-Type/-Instance
            Rectangle rectLU = this._lbUserdefType.Bounds;
            rectLU.X = this._lbTextlist.Bounds.X;
            this._lbUserdefType.Bounds = rectLU;

            // Label "Assign to"
            Rectangle rectAssign = this._lbAssign.Bounds;
            // The "assign to" label is placed 20 pixels left of the type editor; its width is left
            // unchanged.
            rectAssign.X = this._ecUserdefType.Bounds.X - 20;
            this._lbAssign.Bounds = rectAssign;

            //TextboxUserdef-Instance
            Rectangle rectUI = this._tbUserdefTypeInst.Bounds;
            // The instance text box starts one editor width to the left of the type editor and is
            // 30 pixels narrower. In the example it runs from 175 to 378, just before the label at
            // 388.
            rectUI.X = this._ecUserdefType.Bounds.X - _ecUserdefType.Bounds.Width;
            rectUI.Width = this._ecUserdefType.Bounds.Width - 30;
            rectUI.Height = this._ecUserdefType.Bounds.Height;
            this._tbUserdefTypeInst.Bounds = rectUI;

        }



        #region IAlarmGroupObjectEditorModelListener Members

        /// <summary>
        /// Storage object callbacks from the model need no display in this view, so all three are
        /// left empty.
        /// </summary>
        void IAlarmGroupObjectEditorModelListener.SetStorageObjects(IAlarmStorageObject[] storageObjects)
        {
        }

        void IAlarmGroupObjectEditorModelListener.StorageObjectChanged(IAlarmStorageObject storageObject)
        {
        }

        void IAlarmGroupObjectEditorModelListener.StorageObjectNotFound(string stErrMsg)
        {
        }

        #endregion




    }
}
