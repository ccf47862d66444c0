/*
 * Provides the Windows Forms panel for editing a trace recording's settings: trigger on/off,
 * trigger signal kind and variable, edge, post-trigger count, trigger level, task, record
 * condition, comment, resolution and autostart. A controller pushes values in through the Show*
 * overrides, most of which set _bFromController around the control update so the change handlers
 * do not send the value straight back; user edits flow the other way through the handlers to
 * ControlViewListener. SetEnabled, SetVisible and ShowError act on groups of controls chosen by
 * EditorPosition. The IEC editors for the trigger variable and record condition are created on
 * demand inside placeholder panels, so the Initialize*Selection calls must come before methods
 * that use them. A nested layout engine stacks rows from the top and fixed buttons from the
 * bottom, and the comment box fills the gap between them.
 */
using System;
using System.Windows.Forms; // Control, Label, ColumnHeader, etc.
using System.Windows.Forms.VisualStyles;
using System.ComponentModel; // IContainer
using System.Collections; // ArrayList
using System.Collections.Generic; // List
using System.Drawing;
using System.Globalization; // CultureInfo
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trend.Record;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;

namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    // The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;

    
    /// <summary>
    /// Derives from BaseClassRecordSettingsControl, which supplies ControlViewListener,
    /// _bFromController, _editorRecordCondition and the Helper* methods used below; this class adds
    /// the concrete controls, their event wiring and their placement.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Old code. To much effort, to fix this.")]
    public class RecordSettingsControl : BaseClassRecordSettingsControl
    {
        #region Constants
        /// <summary>
        /// Help topic reference for the trace configuration command; as a public const it can be
        /// read without creating the control.
        /// </summary>
        public const string HelpURL = "core_visualization.chm::/_visu_cmd_configure_trace.htm";
        #endregion

        #region Private fields

        /// <summary>
        /// Placeholder panel: InitializeTriggerVariableSelection creates the trigger variable IEC
        /// editor with it, and the layout engine gives the panel and the editor the same rectangle.
        /// </summary>
        private System.Windows.Forms.Panel _panelTriggerVariable;
        /// <summary>
        /// Post-trigger count input, configured with AllowNegativeValues = false; its text goes
        /// trimmed to PostTriggerChanged.
        /// </summary>
        private IntegerTextBox _tbPostTrigger;
        private System.Windows.Forms.Label _lbPostTrigger;
        private System.Windows.Forms.Label _labelTriggerLevel;
        /// <summary>
        /// Edge selector filled by ShowTriggerEdges; combo index i stands for TriggerEdge value i +
        /// 1 in both directions.
        /// </summary>
        private IconComboBox _cmbTriggerEdge;
        private System.Windows.Forms.Label _labelTriggerEdge;
        /// <summary>
        /// Task selector, filled and selected through the base class helpers HelperShowTasks and
        /// HelperShowTask; the change handler reads the task from each item's Tag.
        /// </summary>
        private IconComboBox _cmbTask;
        private System.Windows.Forms.Label _TaskLabel;
        private System.Windows.Forms.Button _btLaunchInputAssistantTrigger;
        /// <summary>
        /// Shares the bottom-left slot with _btTrendStorage: the layout engine places _btAppearance
        /// there while it is visible and _btTrendStorage otherwise.
        /// </summary>
        private System.Windows.Forms.Button _btAppearance;
        private System.Windows.Forms.Label _lbComment;
        private System.Windows.Forms.TextBox _tbComment;
        private System.Windows.Forms.GroupBox _groupBoxRecordSettings;
        /// <summary>
        /// Owns the error provider and tooltip created in InitializeComponent and is disposed with
        /// the control in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Private constants and variables
		
        /// <summary>
        /// Null until InitializeTriggerVariableSelection runs; SetEnabled, SetVisible and
        /// ShowTriggerVariable use it without a null check for the trigger variable position, so
        /// that call must come first.
        /// </summary>
        private ISingleLineIECTextEditor3 _editorTriggerVariable;
        /// <summary>
        /// Shows the messages given to ShowError beside the chosen field; an empty message clears
        /// the icon in the usual ErrorProvider way.
        /// </summary>
        private System.Windows.Forms.ErrorProvider _errorProvider;

        /// <summary>
        /// Placeholder passed to HelperInitializeRecordConditionSelection; the layout engine sizes
        /// it and _editorRecordCondition to the same rectangle.
        /// </summary>
        private System.Windows.Forms.Panel _panelRecordCondition;

        private System.Windows.Forms.Button _btLaunchInputAssistantRecordCondition;
        private System.Windows.Forms.Label _labelRecordCondition;
        private System.Windows.Forms.CheckBox _checkBoxAutostart;
        private System.Windows.Forms.ComboBox _comboBoxResolution;
        private System.Windows.Forms.Label _labelResolution;
        /// <summary>
        /// Two-item list whose indices map to ESignal values; ShowTriggerSignal selects 1 for
        /// ESignal.Parameter and 0 otherwise, and the change handler casts the index back to
        /// ESignal.
        /// </summary>
        private System.Windows.Forms.ComboBox _cbTriggerSignal;
        private System.Windows.Forms.Button _btAdvanced;
        /// <summary>
        /// Tooltip provider registered for the edge, task, resolution, autostart and post-trigger
        /// controls.
        /// </summary>
        private System.Windows.Forms.ToolTip m_tt;
        /// <summary>
        /// Duration text set by ShowBufferDuration and placed to the right of the post-trigger box.
        /// </summary>
        private System.Windows.Forms.Label m_lbPostTriggerDur;
        private System.Windows.Forms.Button _btCopyFromTrace;
        /// <summary>
        /// Plain text box; _tbTriggerLevel_KeyDown limits typed keys to digits, period, comma,
        /// minus and editing keys.
        /// </summary>
        private System.Windows.Forms.TextBox _tbTriggerLevel;

        private System.Windows.Forms.Label _lblEnableTrigger;
        private System.Windows.Forms.CheckBox _cbEnableTrigger;
        /// <summary>
        /// Shown or hidden only through SetVisible with EditorPosition.TrendStorage.
        /// </summary>
        private System.Windows.Forms.Button _btTrendStorage;
        private System.Windows.Forms.Label _lblAutostart;
        #endregion

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Builds the designer controls only; the IEC editors are added later by the
        /// Initialize*Selection calls, and placement happens in RecordSettingsControlLayoutEngine
        /// whenever layout runs.
        /// </summary>
        public RecordSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check covers a control whose InitializeComponent never assigned components;
            // disposing the container also releases the error provider and tooltip it owns.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region InitializeComponent

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordSettingsControl));
            this._panelTriggerVariable = new System.Windows.Forms.Panel();
            this._lbPostTrigger = new System.Windows.Forms.Label();
            this._labelTriggerLevel = new System.Windows.Forms.Label();
            this._cmbTriggerEdge = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._labelTriggerEdge = new System.Windows.Forms.Label();
            this._cmbTask = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._TaskLabel = new System.Windows.Forms.Label();
            this._btLaunchInputAssistantTrigger = new System.Windows.Forms.Button();
            this._btAppearance = new System.Windows.Forms.Button();
            this._lbComment = new System.Windows.Forms.Label();
            this._tbComment = new System.Windows.Forms.TextBox();
            this._groupBoxRecordSettings = new System.Windows.Forms.GroupBox();
            this._btTrendStorage = new System.Windows.Forms.Button();
            this._lblEnableTrigger = new System.Windows.Forms.Label();
            this._cbEnableTrigger = new System.Windows.Forms.CheckBox();
            this._btCopyFromTrace = new System.Windows.Forms.Button();
            this._tbTriggerLevel = new System.Windows.Forms.TextBox();
            this.m_lbPostTriggerDur = new System.Windows.Forms.Label();
            this._panelRecordCondition = new System.Windows.Forms.Panel();
            this._btAdvanced = new System.Windows.Forms.Button();
            this._cbTriggerSignal = new System.Windows.Forms.ComboBox();
            this._btLaunchInputAssistantRecordCondition = new System.Windows.Forms.Button();
            this._comboBoxResolution = new System.Windows.Forms.ComboBox();
            this._labelResolution = new System.Windows.Forms.Label();
            this._checkBoxAutostart = new System.Windows.Forms.CheckBox();
            this._tbPostTrigger = new PELTELOR.ElreVia.VisualElem.Trace.Common.IntegerTextBox();
            this._labelRecordCondition = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_tt = new System.Windows.Forms.ToolTip(this.components);
            this._lblAutostart = new System.Windows.Forms.Label();
            this._groupBoxRecordSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _panelTriggerVariable
            // 
            resources.ApplyResources(this._panelTriggerVariable, "_panelTriggerVariable");
            this._panelTriggerVariable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._panelTriggerVariable.Name = "_panelTriggerVariable";
            // 
            // _lbPostTrigger
            // 
            resources.ApplyResources(this._lbPostTrigger, "_lbPostTrigger");
            this._lbPostTrigger.Name = "_lbPostTrigger";
            // 
            // _labelTriggerLevel
            // 
            resources.ApplyResources(this._labelTriggerLevel, "_labelTriggerLevel");
            this._labelTriggerLevel.Name = "_labelTriggerLevel";
            // 
            // _cmbTriggerEdge
            // 
            this._cmbTriggerEdge.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbTriggerEdge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbTriggerEdge, "_cmbTriggerEdge");
            this._cmbTriggerEdge.Name = "_cmbTriggerEdge";
            this.m_tt.SetToolTip(this._cmbTriggerEdge, resources.GetString("_cmbTriggerEdge.ToolTip"));
            this._cmbTriggerEdge.SelectedIndexChanged += new System.EventHandler(this._cbTriggerEdge_SelectedIndexChanged);
            // 
            // _labelTriggerEdge
            // 
            resources.ApplyResources(this._labelTriggerEdge, "_labelTriggerEdge");
            this._labelTriggerEdge.Name = "_labelTriggerEdge";
            // 
            // _cmbTask
            // 
            resources.ApplyResources(this._cmbTask, "_cmbTask");
            this._cmbTask.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbTask.Name = "_cmbTask";
            this.m_tt.SetToolTip(this._cmbTask, resources.GetString("_cmbTask.ToolTip"));
            this._cmbTask.SelectedIndexChanged += new System.EventHandler(this._cmbTask_SelectedIndexChanged);
            // 
            // _TaskLabel
            // 
            resources.ApplyResources(this._TaskLabel, "_TaskLabel");
            this._TaskLabel.Name = "_TaskLabel";
            // 
            // _btLaunchInputAssistantTrigger
            // 
            resources.ApplyResources(this._btLaunchInputAssistantTrigger, "_btLaunchInputAssistantTrigger");
            this._btLaunchInputAssistantTrigger.Name = "_btLaunchInputAssistantTrigger";
            this._btLaunchInputAssistantTrigger.Click += new System.EventHandler(this._btLaunchInputAssistantTrigger_Click);
            // 
            // _btAppearance
            // 
            resources.ApplyResources(this._btAppearance, "_btAppearance");
            this._btAppearance.Name = "_btAppearance";
            this._btAppearance.Click += new System.EventHandler(this._btAppearance_Click);
            // 
            // _lbComment
            // 
            resources.ApplyResources(this._lbComment, "_lbComment");
            this._lbComment.Name = "_lbComment";
            // 
            // _tbComment
            // 
            resources.ApplyResources(this._tbComment, "_tbComment");
            this._tbComment.Name = "_tbComment";
            this._tbComment.TextChanged += new System.EventHandler(this._tbComment_TextChanged);
            // 
            // _groupBoxRecordSettings
            // 
            this._groupBoxRecordSettings.Controls.Add(this._lblAutostart);
            this._groupBoxRecordSettings.Controls.Add(this._btTrendStorage);
            this._groupBoxRecordSettings.Controls.Add(this._lblEnableTrigger);
            this._groupBoxRecordSettings.Controls.Add(this._cbEnableTrigger);
            this._groupBoxRecordSettings.Controls.Add(this._btCopyFromTrace);
            this._groupBoxRecordSettings.Controls.Add(this._tbTriggerLevel);
            this._groupBoxRecordSettings.Controls.Add(this.m_lbPostTriggerDur);
            this._groupBoxRecordSettings.Controls.Add(this._TaskLabel);
            this._groupBoxRecordSettings.Controls.Add(this._labelTriggerEdge);
            this._groupBoxRecordSettings.Controls.Add(this._panelTriggerVariable);
            this._groupBoxRecordSettings.Controls.Add(this._cmbTask);
            this._groupBoxRecordSettings.Controls.Add(this._panelRecordCondition);
            this._groupBoxRecordSettings.Controls.Add(this._cmbTriggerEdge);
            this._groupBoxRecordSettings.Controls.Add(this._tbComment);
            this._groupBoxRecordSettings.Controls.Add(this._btAdvanced);
            this._groupBoxRecordSettings.Controls.Add(this._cbTriggerSignal);
            this._groupBoxRecordSettings.Controls.Add(this._lbComment);
            this._groupBoxRecordSettings.Controls.Add(this._btLaunchInputAssistantRecordCondition);
            this._groupBoxRecordSettings.Controls.Add(this._comboBoxResolution);
            this._groupBoxRecordSettings.Controls.Add(this._labelResolution);
            this._groupBoxRecordSettings.Controls.Add(this._checkBoxAutostart);
            this._groupBoxRecordSettings.Controls.Add(this._tbPostTrigger);
            this._groupBoxRecordSettings.Controls.Add(this._lbPostTrigger);
            this._groupBoxRecordSettings.Controls.Add(this._btAppearance);
            this._groupBoxRecordSettings.Controls.Add(this._labelTriggerLevel);
            this._groupBoxRecordSettings.Controls.Add(this._labelRecordCondition);
            this._groupBoxRecordSettings.Controls.Add(this._btLaunchInputAssistantTrigger);
            resources.ApplyResources(this._groupBoxRecordSettings, "_groupBoxRecordSettings");
            this._groupBoxRecordSettings.Name = "_groupBoxRecordSettings";
            this._groupBoxRecordSettings.TabStop = false;
            // 
            // _btTrendStorage
            // 
            resources.ApplyResources(this._btTrendStorage, "_btTrendStorage");
            this._btTrendStorage.Name = "_btTrendStorage";
            this._btTrendStorage.Click += new System.EventHandler(this._btTrendStorage_Click);
            // 
            // _lblEnableTrigger
            // 
            resources.ApplyResources(this._lblEnableTrigger, "_lblEnableTrigger");
            this._lblEnableTrigger.Name = "_lblEnableTrigger";
            // 
            // _cbEnableTrigger
            // 
            resources.ApplyResources(this._cbEnableTrigger, "_cbEnableTrigger");
            this._cbEnableTrigger.Name = "_cbEnableTrigger";
            this._cbEnableTrigger.UseVisualStyleBackColor = true;
            this._cbEnableTrigger.CheckedChanged += new System.EventHandler(this._cbEnableTrigger_CheckedChanged);
            // 
            // _btCopyFromTrace
            // 
            resources.ApplyResources(this._btCopyFromTrace, "_btCopyFromTrace");
            this._btCopyFromTrace.Name = "_btCopyFromTrace";
            this._btCopyFromTrace.Click += new System.EventHandler(this._btCopyFromTrace_Click);
            // 
            // _tbTriggerLevel
            // 
            resources.ApplyResources(this._tbTriggerLevel, "_tbTriggerLevel");
            this._tbTriggerLevel.Name = "_tbTriggerLevel";
            this._tbTriggerLevel.KeyDown += new System.Windows.Forms.KeyEventHandler(this._tbTriggerLevel_KeyDown);
            this._tbTriggerLevel.TextChanged += new System.EventHandler(this._tbTriggerLevel_TextChanged);
            // 
            // m_lbPostTriggerDur
            // 
            resources.ApplyResources(this.m_lbPostTriggerDur, "m_lbPostTriggerDur");
            this.m_lbPostTriggerDur.Name = "m_lbPostTriggerDur";
            // 
            // _panelRecordCondition
            // 
            resources.ApplyResources(this._panelRecordCondition, "_panelRecordCondition");
            this._panelRecordCondition.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._panelRecordCondition.Name = "_panelRecordCondition";
            // 
            // _btAdvanced
            // 
            resources.ApplyResources(this._btAdvanced, "_btAdvanced");
            this._btAdvanced.Name = "_btAdvanced";
            this._btAdvanced.Click += new System.EventHandler(this._btAdvanced_Click);
            // 
            // _cbTriggerSignal
            // 
            this._cbTriggerSignal.BackColor = System.Drawing.SystemColors.Control;
            this._cbTriggerSignal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbTriggerSignal, "_cbTriggerSignal");
            this._cbTriggerSignal.FormattingEnabled = true;
            this._cbTriggerSignal.Items.AddRange(new object[] {
            resources.GetString("_cbTriggerSignal.Items"),
            resources.GetString("_cbTriggerSignal.Items1")});
            this._cbTriggerSignal.Name = "_cbTriggerSignal";
            this._cbTriggerSignal.SelectedIndexChanged += new System.EventHandler(this._cbTriggerSignal_SelectedIndexChanged);
            // 
            // _btLaunchInputAssistantRecordCondition
            // 
            resources.ApplyResources(this._btLaunchInputAssistantRecordCondition, "_btLaunchInputAssistantRecordCondition");
            this._btLaunchInputAssistantRecordCondition.Name = "_btLaunchInputAssistantRecordCondition";
            this._btLaunchInputAssistantRecordCondition.Click += new System.EventHandler(this._btLaunchInputAssistantRecordCondition_Click);
            // 
            // _comboBoxResolution
            // 
            resources.ApplyResources(this._comboBoxResolution, "_comboBoxResolution");
            this._comboBoxResolution.DisplayMember = "1";
            this._comboBoxResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxResolution.Items.AddRange(new object[] {
            resources.GetString("_comboBoxResolution.Items"),
            resources.GetString("_comboBoxResolution.Items1")});
            this._comboBoxResolution.Name = "_comboBoxResolution";
            this.m_tt.SetToolTip(this._comboBoxResolution, resources.GetString("_comboBoxResolution.ToolTip"));
            this._comboBoxResolution.ValueMember = "1";
            this._comboBoxResolution.SelectedIndexChanged += new System.EventHandler(this._comboBoxResolution_SelectedIndexChanged);
            // 
            // _labelResolution
            // 
            resources.ApplyResources(this._labelResolution, "_labelResolution");
            this._labelResolution.Name = "_labelResolution";
            // 
            // _checkBoxAutostart
            // 
            resources.ApplyResources(this._checkBoxAutostart, "_checkBoxAutostart");
            this._checkBoxAutostart.Name = "_checkBoxAutostart";
            this.m_tt.SetToolTip(this._checkBoxAutostart, resources.GetString("_checkBoxAutostart.ToolTip"));
            this._checkBoxAutostart.UseVisualStyleBackColor = true;
            this._checkBoxAutostart.CheckedChanged += new System.EventHandler(this._checkBoxAutostart_CheckedChanged);
            // 
            // _tbPostTrigger
            // 
            this._tbPostTrigger.AllowNegativeValues = false;
            resources.ApplyResources(this._tbPostTrigger, "_tbPostTrigger");
            this._tbPostTrigger.Name = "_tbPostTrigger";
            this.m_tt.SetToolTip(this._tbPostTrigger, resources.GetString("_tbPostTrigger.ToolTip"));
            this._tbPostTrigger.TextChanged += new System.EventHandler(this._tbPostTrigger_TextChanged);
            // 
            // _labelRecordCondition
            // 
            resources.ApplyResources(this._labelRecordCondition, "_labelRecordCondition");
            this._labelRecordCondition.Name = "_labelRecordCondition";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _lblAutostart
            // 
            resources.ApplyResources(this._lblAutostart, "_lblAutostart");
            this._lblAutostart.Name = "_lblAutostart";
            // 
            // RecordSettingsControl
            // 
            this.Controls.Add(this._groupBoxRecordSettings);
            resources.ApplyResources(this, "$this");
            this.Name = "RecordSettingsControl";
            this._groupBoxRecordSettings.ResumeLayout(false);
            this._groupBoxRecordSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion


        /// <summary>
        /// Layout engine
        /// </summary>
        private class RecordSettingsControlLayoutEngine : System.Windows.Forms.Layout.LayoutEngine
        {
            /// <summary>
            /// Copied once from ScalingMeasuringForm in the constructor, so later changes to the
            /// scaling factors are not seen by an existing engine.
            /// </summary>
            private float _fScaleFactorX;
            private float _fScaleFactorY;

            /// <summary>
            /// Constructor
            /// Retrieve the scale factors
            /// </summary>
            internal RecordSettingsControlLayoutEngine()
            {
                // SizeF carries the horizontal factor in Width and the vertical factor in Height.
                System.Drawing.SizeF oSizeF = ScalingMeasuringForm.ScalingFactors;
                _fScaleFactorX = oSizeF.Width;
                _fScaleFactorY = oSizeF.Height;
            }

            /// <summary>
            /// Scale the width
            /// </summary>
            /// <param name="iWidth">Unscaled width</param>
            /// <returns>Scaled width</returns>
            private int ScaleHorizontally(int iWidth)
            {
                // The cast truncates toward zero: with factor 1.25, 14 gives 17.5 and becomes 17.
                return (int)(iWidth * _fScaleFactorX);
            }

            /// <summary>
            /// Scale the height
            /// </summary>
            /// <param name="iHeight">Unscaled height</param>
            /// <returns>Scaled height</returns>
            private int ScaleVertically(int iHeight)
            {
                // Same truncation with the vertical factor: 21 at factor 1.5 gives 31.5 and
                // becomes 31.
                return (int)(iHeight * _fScaleFactorY);
            }

            /// <summary>
            /// Calculate max measured text size.
            /// </summary>
            /// <param name="control">control</param>
            /// <param name="currMaxSize">measured text size</param>
            /// <returns>max measured text size</returns>
            private static System.Drawing.Size GetMaxTextSize(Control control, System.Drawing.Size currMaxSize)
            {
                // TextRenderer measures the control's own text in its own font, so the result
                // already follows font size and DPI without applying the scale factors.
                System.Drawing.Size textSize = TextRenderer.MeasureText(control.Text, control.Font);
                // Width and height are maximized separately and may come from different controls;
                // folding Size.Empty through several controls yields the widest and the tallest
                // text among them.
                int maxWidth = Math.Max(currMaxSize.Width, textSize.Width);
                int maxHeight = Math.Max(currMaxSize.Height, textSize.Height);

                return new System.Drawing.Size(maxWidth, maxHeight);
            }

            /// <summary>
            /// This method performs the layout of all child controls.
            /// </summary>
            /// <param name="container">RecordSettingsControl</param>
            /// <param name="layoutEventArgs">additional Layout information</param>
            /// <returns>false</returns>
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                // The cast throws InvalidCastException if another container type uses this engine;
                // as a nested class it may read the parent's private fields directly.
                RecordSettingsControl parent = (RecordSettingsControl)container;

                // Get maximum dimensions for all texts
                System.Drawing.Size maxTextSize = System.Drawing.Size.Empty;
                // Only these four labels are measured; the edge, level, task, comment and
                // resolution labels get the same column width without being measured.
                maxTextSize = GetMaxTextSize(parent._lblEnableTrigger, maxTextSize);
                maxTextSize = GetMaxTextSize(parent._lbPostTrigger, maxTextSize);
                maxTextSize = GetMaxTextSize(parent._labelRecordCondition, maxTextSize);
                maxTextSize = GetMaxTextSize(parent._lblAutostart, maxTextSize);
                int scaledLabelWidth = maxTextSize.Width;
                int scaledLabelHeight = maxTextSize.Height;

                // Calculation of layout
                maxTextSize = System.Drawing.Size.Empty;
                // maxTextSize is reset so the three bottom buttons share one width taken from the
                // widest of their texts plus padding on both sides.
                maxTextSize = GetMaxTextSize(parent._btAppearance, maxTextSize);
                maxTextSize = GetMaxTextSize(parent._btAdvanced, maxTextSize);
                maxTextSize = GetMaxTextSize(parent._btCopyFromTrace, maxTextSize);
				
                // Scaled button width.
                int scaledButtonWidth = maxTextSize.Width + (2 * ScaleVertically(5));
                // Scaled button height.
                int scaledButtonHeight = ScaleVertically(24);

                // Scaled width and height of the check boxes.
                int scaledCheckBoxSize = scaledLabelHeight + ScaleVertically(2);

                // Scaled left border position.
                int scaledXLeftBorderPos = ScaleHorizontally(14);

                // Scaled y coordinate of the first line.
                int scaledYStartPos = ScaleVertically(21);

                // Scaled height of a combobox.
                int scaledComboBoxHeight = ScaleVertically(21);

                // Scaled height of a textbox.
                int scaledTextBoxHeight = ScaleVertically(21);

                // Scaled width of the short fields.
                int scaledFieldWidth = ScaleVertically(106);

                // Scaled distance between lines.
                int scaledSpaceToNextControl = ScaleVertically(5);

                // Scaled space between textboxes.
                int scaledSpaceTextBoxes = ScaleHorizontally(8);

                // Scaled size of the input assistant buttons.
                int scaledAssistantButtonHeight = ScaleVertically(21);
                // Example with factor 1.0 on both axes and a widest label of 100: the fields start
                // at 14 + 100 + 8 = 122, and each row advances by max(21, 21) + 5 = 26.
                int scaledAssistantButtonWidth = ScaleHorizontally(24);

                // x coordinate of the fields right of the labels
                int scaledLineStart = scaledXLeftBorderPos + scaledLabelWidth + scaledSpaceTextBoxes;

                // height of one line including the space to the next line
                int scaledLineSize1 = Math.Max(scaledTextBoxHeight, scaledComboBoxHeight) + scaledSpaceToNextControl;

                // The control's own width sizes both the group box and the wide fields.
                int iWidth = parent.Bounds.Width;
                // form height without the caption
                int iFormHeigth = parent.Bounds.Height - SystemInformation.CaptionHeight;

                //! setting startpoints
                int iYPos1 = scaledYStartPos;
                System.Drawing.Rectangle rectangleBounds;
                // The group box fills the control, shifted one scaled pixel right; every other
                // control is its child, so the positions below are relative to the group box.
                rectangleBounds = parent._groupBoxRecordSettings.Bounds;
                rectangleBounds.X = ScaleHorizontally(1);
                rectangleBounds.Y = 0;
                rectangleBounds.Width = iWidth;
                rectangleBounds.Height = parent.Bounds.Height;
                parent._groupBoxRecordSettings.Bounds = rectangleBounds;
                // First row at y = 21: the enable label, then a square check box whose side is the
                // label height plus 2.
                rectangleBounds = parent._lblEnableTrigger.Bounds;
                rectangleBounds.X = scaledXLeftBorderPos;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledLabelWidth;
                rectangleBounds.Height = scaledLabelHeight;
                parent._lblEnableTrigger.Bounds = rectangleBounds;
                rectangleBounds = parent._cbEnableTrigger.Bounds;
                rectangleBounds.X = scaledLineStart;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledCheckBoxSize;
                rectangleBounds.Height = scaledCheckBoxSize;
                parent._cbEnableTrigger.Bounds = rectangleBounds;

                // Each row adds the pitch; with the example numbers the rows start at 21, 47, 73,
                // 99, 125, 151 and 177.
                iYPos1 = iYPos1 + scaledLineSize1;

                // The trigger signal combo takes the label column, so the chosen signal kind
                // stands as the caption of the variable field to its right.
                rectangleBounds = parent._cbTriggerSignal.Bounds;
                rectangleBounds.X = scaledXLeftBorderPos;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledLabelWidth;
                rectangleBounds.Height = scaledComboBoxHeight;
                parent._cbTriggerSignal.Bounds = rectangleBounds;

                rectangleBounds = parent._panelTriggerVariable.Bounds;
                rectangleBounds.X = scaledLineStart;
                rectangleBounds.Y = iYPos1;
                // Wide fields leave room for one assistant button and three gaps: with width 400,
                // 400 - 122 - 24 - 24 = 230, so the button starts at 122 + 230 + 8 = 360 and ends
                // at 384.
                int scaledTextFieldWidth = iWidth - scaledLineStart - scaledAssistantButtonWidth - 3 * scaledSpaceTextBoxes;
                rectangleBounds.Width = scaledTextFieldWidth;
                rectangleBounds.Height = scaledTextBoxHeight;

                // Before InitializeTriggerVariableSelection the editor does not exist yet, so only
                // the panel is placed.
                if (null != parent._editorTriggerVariable)
                {
                    parent._editorTriggerVariable.Bounds = rectangleBounds;
                }
                parent._panelTriggerVariable.Bounds = rectangleBounds;

                rectangleBounds = parent._btLaunchInputAssistantTrigger.Bounds;
                rectangleBounds.X = scaledLineStart + scaledTextFieldWidth + scaledSpaceTextBoxes;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledAssistantButtonWidth;
                rectangleBounds.Height = scaledAssistantButtonHeight;
                parent._btLaunchInputAssistantTrigger.Bounds = rectangleBounds;


                iYPos1 = iYPos1 + scaledLineSize1;

                rectangleBounds = parent._labelTriggerEdge.Bounds;
                rectangleBounds.X = scaledXLeftBorderPos;
                // Labels are bottom-aligned with their field: a 21-high combo and a 15-high label
                // move the label down by 6, while Math.Max(0, ...) keeps a taller label from
                // moving up.
                rectangleBounds.Y = iYPos1 + Math.Max(0, scaledComboBoxHeight - scaledLabelHeight);
                rectangleBounds.Width = scaledLabelWidth;
                rectangleBounds.Height = scaledLabelHeight;
                parent._labelTriggerEdge.Bounds = rectangleBounds;

                rectangleBounds = parent._cmbTriggerEdge.Bounds;
                rectangleBounds.X = scaledLineStart;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledFieldWidth;
                rectangleBounds.Height = scaledComboBoxHeight;
                parent._cmbTriggerEdge.Bounds = rectangleBounds;

                iYPos1 = iYPos1 + scaledLineSize1;

                rectangleBounds = parent._lbPostTrigger.Bounds;
                rectangleBounds.X = scaledXLeftBorderPos;
                rectangleBounds.Y = iYPos1 + Math.Max(0, scaledTextBoxHeight - scaledLabelHeight);
                rectangleBounds.Width = scaledLabelWidth;
                rectangleBounds.Height = scaledLabelHeight;
                parent._lbPostTrigger.Bounds = rectangleBounds;

                rectangleBounds = parent._tbPostTrigger.Bounds;
                rectangleBounds.X = scaledLineStart;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledFieldWidth;
                rectangleBounds.Height = scaledTextBoxHeight;
                parent._tbPostTrigger.Bounds = rectangleBounds;

                rectangleBounds = parent.m_lbPostTriggerDur.Bounds;
                // The duration label follows the post-trigger box after one gap, at 122 + 106 + 8
                // = 236 in the example.
                rectangleBounds.X = scaledLineStart + scaledFieldWidth + scaledSpaceTextBoxes;
                rectangleBounds.Y = iYPos1 + Math.Max(0, scaledTextBoxHeight - scaledLabelHeight);                
                rectangleBounds.Width = scaledFieldWidth;
                rectangleBounds.Height = scaledLabelHeight;
                parent.m_lbPostTriggerDur.Bounds = rectangleBounds;

                iYPos1 = iYPos1 + scaledLineSize1;

                rectangleBounds = parent._labelTriggerLevel.Bounds;
                rectangleBounds.X = scaledXLeftBorderPos;
                rectangleBounds.Y = iYPos1 + Math.Max(0, scaledComboBoxHeight - scaledLabelHeight);
                rectangleBounds.Width = scaledLabelWidth;
                rectangleBounds.Height = scaledLabelHeight;
                parent._labelTriggerLevel.Bounds = rectangleBounds;

                rectangleBounds = parent._tbTriggerLevel.Bounds;
                rectangleBounds.X = scaledLineStart;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledFieldWidth;
                rectangleBounds.Height = scaledTextBoxHeight;
                parent._tbTriggerLevel.Bounds = rectangleBounds;

                iYPos1 = iYPos1 + scaledLineSize1;

                rectangleBounds = parent._TaskLabel.Bounds;
                rectangleBounds.X = scaledXLeftBorderPos;
                rectangleBounds.Y = iYPos1 + Math.Max(0, scaledComboBoxHeight - scaledLabelHeight);
                rectangleBounds.Width = scaledLabelWidth;
                rectangleBounds.Height = scaledLabelHeight;
                parent._TaskLabel.Bounds = rectangleBounds;

                // The task combo takes the wide field width, while the edge, post-trigger and
                // level fields keep the short width.
                rectangleBounds = parent._cmbTask.Bounds;
                rectangleBounds.X = scaledLineStart;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledTextFieldWidth;
                rectangleBounds.Height = scaledComboBoxHeight;
                parent._cmbTask.Bounds = rectangleBounds;

                iYPos1 = iYPos1 + scaledLineSize1;

                rectangleBounds = parent._labelRecordCondition.Bounds;
                rectangleBounds.X = scaledXLeftBorderPos;
                rectangleBounds.Y = iYPos1 + Math.Max(0, scaledComboBoxHeight - scaledLabelHeight);
                rectangleBounds.Width = scaledLabelWidth;
                rectangleBounds.Height = scaledLabelHeight;
                parent._labelRecordCondition.Bounds = rectangleBounds;

                // The record condition row repeats the trigger variable pattern: wide placeholder
                // plus an assistant button at its right.
                rectangleBounds = parent._panelRecordCondition.Bounds;
                rectangleBounds.X = scaledLineStart;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledTextFieldWidth;
                rectangleBounds.Height = scaledTextBoxHeight;
                // _editorRecordCondition comes from the base class and may still be null before
                // InitializeRecordConditionSelection.
                if (null != parent._editorRecordCondition)
                {
                    parent._editorRecordCondition.Bounds = rectangleBounds;
                }
                parent._panelRecordCondition.Bounds = rectangleBounds;

                rectangleBounds = parent._btLaunchInputAssistantRecordCondition.Bounds;
                rectangleBounds.X = scaledLineStart + scaledTextFieldWidth + scaledSpaceTextBoxes;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledAssistantButtonWidth;
                rectangleBounds.Height = scaledAssistantButtonHeight;
                parent._btLaunchInputAssistantRecordCondition.Bounds = rectangleBounds;

                iYPos1 = iYPos1 + scaledLineSize1;

                // The comment label sits in the row after the record condition, at 203 in the
                // example; its text box is sized only after the bottom rows are known.
                rectangleBounds = parent._lbComment.Bounds;
                rectangleBounds.X = scaledXLeftBorderPos;
                rectangleBounds.Y = iYPos1 + Math.Max(0, scaledComboBoxHeight - scaledLabelHeight);
                rectangleBounds.Width = scaledLabelWidth;
                rectangleBounds.Height = scaledLabelHeight;
                parent._lbComment.Bounds = rectangleBounds;

                // The comment text box starts in the line of its label.
                int iYPosComment = iYPos1;

                // The buttons are placed in the bottom line, the further lines are placed upward from there.
                iYPos1 = iFormHeigth - scaledYStartPos;

                // Bottom rows are laid out upward from the form height minus the caption height:
                // with height 400 and caption 23, the buttons go to 377 - 21 = 356.
                int iXPos2 = scaledXLeftBorderPos;

                // The trend storage button takes the place of the appearance button when the latter is hidden.
                Button realBtn = parent._btAppearance;
                // Only _btAppearance's visibility decides the slot; while it is visible,
                // _btTrendStorage keeps its previous bounds.
                if (false == realBtn.Visible)
                {
                    realBtn = parent._btTrendStorage;
                }

                // The three buttons share one size; with a widest text of 60 at factor 1.0 each is
                // 60 + 10 = 70 wide, starting at x = 14, 92 and 170.
                rectangleBounds = realBtn.Bounds;
                rectangleBounds.X = iXPos2;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledButtonWidth;
                rectangleBounds.Height = scaledButtonHeight;
                realBtn.Bounds = rectangleBounds;
                iXPos2 = iXPos2 + scaledButtonWidth + scaledSpaceTextBoxes;

                rectangleBounds = parent._btAdvanced.Bounds;
                rectangleBounds.X = iXPos2;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledButtonWidth;
                rectangleBounds.Height = scaledButtonHeight;
                parent._btAdvanced.Bounds = rectangleBounds;
                iXPos2 = iXPos2 + scaledButtonWidth + scaledSpaceTextBoxes;

                rectangleBounds = parent._btCopyFromTrace.Bounds;
                rectangleBounds.X = iXPos2;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledButtonWidth;
                rectangleBounds.Height = scaledButtonHeight;
                parent._btCopyFromTrace.Bounds = rectangleBounds;

                // Rows above the buttons step upward by the pitch: autostart at 356 - 26 = 330 and
                // resolution at 304 in the example.
                iYPos1 = iYPos1 - scaledLineSize1;

                rectangleBounds = parent._lblAutostart.Bounds;
                rectangleBounds.X = scaledXLeftBorderPos;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledLabelWidth;
                rectangleBounds.Height = scaledLabelHeight;
                parent._lblAutostart.Bounds = rectangleBounds;

                rectangleBounds = parent._checkBoxAutostart.Bounds;
                rectangleBounds.X = scaledLineStart;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledCheckBoxSize;
                rectangleBounds.Height = scaledCheckBoxSize;
                parent._checkBoxAutostart.Bounds = rectangleBounds;

                iYPos1 = iYPos1 - scaledLineSize1;

                rectangleBounds = parent._labelResolution.Bounds;
                rectangleBounds.X = scaledXLeftBorderPos;
                rectangleBounds.Y = iYPos1 + Math.Max(0, scaledComboBoxHeight - scaledLabelHeight);
                rectangleBounds.Width = scaledLabelWidth;
                rectangleBounds.Height = scaledLabelHeight;
                parent._labelResolution.Bounds = rectangleBounds;

                rectangleBounds = parent._comboBoxResolution.Bounds;
                rectangleBounds.X = scaledLineStart;
                rectangleBounds.Y = iYPos1;
                rectangleBounds.Width = scaledFieldWidth;
                rectangleBounds.Height = scaledComboBoxHeight;
                parent._comboBoxResolution.Bounds = rectangleBounds;

                // The comment box spans from its label's row down to the resolution row minus one
                // gap: 304 - 203 - 5 = 96 in the example; a shorter control leaves it less height.
                rectangleBounds = parent._tbComment.Bounds;
                rectangleBounds.X = scaledLineStart;
                rectangleBounds.Y = iYPosComment;
                rectangleBounds.Width = scaledTextFieldWidth;
                rectangleBounds.Height = iYPos1 - iYPosComment - scaledSpaceToNextControl;
                parent._tbComment.Bounds = rectangleBounds;

                // false tells the parent container that no further layout pass is needed.
                return false;
            }
        }

        #region IRecordSettingsControl Members

        /// <summary>
        /// Only Trigger, TriggerVariable, TriggerEdge, PostTrigger and TriggerLevel change
        /// anything; any other position leaves the controls as they are.
        /// </summary>
        public override void SetEnabled(EditorPosition editorPosition, bool bEnable)
        {
            switch (editorPosition)
            {
                case EditorPosition.Trigger:
                    _cbEnableTrigger.Enabled = bEnable;
                    _lblEnableTrigger.Enabled = bEnable;
                    break;
                case EditorPosition.TriggerVariable:
                    _cbTriggerSignal.Enabled = bEnable;
                    // Disabling also makes the editor read-only, which ShowTriggerVariable lifts
                    // briefly to set text; the assistant button's Enabled state also gates F2 in
                    // OnKeyDown.
                    _editorTriggerVariable.Control.Enabled = bEnable;
                    _editorTriggerVariable.ReadOnly = !bEnable;
                    _btLaunchInputAssistantTrigger.Enabled = bEnable;
                    break;
                case EditorPosition.TriggerEdge:
                    _cmbTriggerEdge.Enabled = bEnable;
                    _labelTriggerEdge.Enabled = bEnable;
                    break;
                case EditorPosition.PostTrigger:
                    _tbPostTrigger.Enabled = bEnable;
                    _lbPostTrigger.Enabled = bEnable;
                    m_lbPostTriggerDur.Enabled = bEnable;
                    break;
                case EditorPosition.TriggerLevel:
                    _tbTriggerLevel.Enabled = bEnable;
                    _labelTriggerLevel.Enabled = bEnable;
                    break;
            }
        }

        /// <summary>
        /// Hiding a row leaves its space empty, because the layout engine places rows at fixed
        /// pitches whatever their Visible state.
        /// </summary>
        public override void SetVisible(EditorPosition editorPosition, bool bVisible)
        {
            switch (editorPosition)
            {
                case EditorPosition.Trigger:
                    _cbEnableTrigger.Visible = bVisible;
                    _lblEnableTrigger.Visible = bVisible;
                    break;
                case EditorPosition.TriggerVariable:
                    _cbTriggerSignal.Visible = bVisible;
                    _panelTriggerVariable.Visible = bVisible;
                    _editorTriggerVariable.Control.Visible = bVisible;
                    _btLaunchInputAssistantTrigger.Visible = bVisible;
                    break;
                case EditorPosition.TriggerEdge:
                    _cmbTriggerEdge.Visible = bVisible;
                    _labelTriggerEdge.Visible = bVisible;
                    break;
                case EditorPosition.PostTrigger:
                    _tbPostTrigger.Visible = bVisible;
                    _lbPostTrigger.Visible = bVisible;
                    m_lbPostTriggerDur.Visible = bVisible;
                    break;
                case EditorPosition.TriggerLevel:
                    _tbTriggerLevel.Visible = bVisible;
                    _labelTriggerLevel.Visible = bVisible;
                    break;
                case EditorPosition.TrendStorage:
                    // Only the button is toggled; it lands in the layout's bottom-left slot only
                    // while _btAppearance is hidden.
                    _btTrendStorage.Visible = bVisible;
                    break;
            }
        }

        /// <summary>
        /// Attaches the message with the icon on the left for Task, TriggerVariable, TriggerLevel,
        /// PostTrigger or RecordCondition; any other position is ignored, and the two editor rows
        /// put the icon on their host panel.
        /// </summary>
        public override void ShowError(EditorPosition editorPosition, string stErrorMsg)
        {
            switch (editorPosition)
            {
                case EditorPosition.Task:
                    _errorProvider.SetError(_cmbTask, stErrorMsg);
                    _errorProvider.SetIconAlignment(_cmbTask, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.TriggerVariable:
                    _errorProvider.SetError(_panelTriggerVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelTriggerVariable, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.TriggerLevel:
                    _errorProvider.SetError(_tbTriggerLevel, stErrorMsg);
                    _errorProvider.SetIconAlignment(_tbTriggerLevel, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.PostTrigger:
                    _errorProvider.SetError(_tbPostTrigger, stErrorMsg);
                    _errorProvider.SetIconAlignment(_tbPostTrigger, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.RecordCondition:
                    _errorProvider.SetError(_panelRecordCondition, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelRecordCondition, ErrorIconAlignment.MiddleLeft);
                    break;
            }
        }

        public override void ShowSignal(ESignal eSignal)
        {
            // While the flag is set the selection change does not reach the listener; finally
            // clears it even when the setter throws for an index outside the two items.
            _bFromController = true;
            try
            {
                // Casts the enum straight to an index, so ESignal's values must match the item
                // order; ShowTriggerSignal instead maps Parameter to 1 and every other value to 0.
                _cbTriggerSignal.SelectedIndex = (byte)eSignal;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public override void InitializeTriggerVariableSelection(IInputAssistantCategory[] inputAssistantCategories, 
                                                                IntelliSenseItemsCallback callback)
        {
            // Created only once: later calls are ignored, including their categories and callback.
            if (null == _editorTriggerVariable)
            {
                _editorTriggerVariable = Utils.CreateIECEditor(_panelTriggerVariable, 
                                                               TriggerVariable_TextChanged, 
                                                               true,
                                                               inputAssistantCategories,
                                                               callback);
                // OnKeyDown recognizes this editor as sender to choose the trigger variable kind.
                _editorTriggerVariable.KeyDown += new KeyEventHandler(OnKeyDown);
            }
        }

        public override void InitializeRecordConditionSelection(IInputAssistantCategory[] inputAssistantCategories,
                                                                IntelliSenseItemsCallback callback)
        {
            // Creation of the record condition editor is left to the base class helper; the same
            // OnKeyDown handler is passed along.
            HelperInitializeRecordConditionSelection(_panelRecordCondition,
                                                     true,
                                                     inputAssistantCategories,
                                                     callback,
                                                     new KeyEventHandler(OnKeyDown));
        }

        public override void ShowTriggerEnabled(bool bEnabled)
        {
            _bFromController = true;
            try
            {
                _cbEnableTrigger.Checked = bEnabled;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public override void ShowTriggerSignal(ESignal eSignal)
        {
            _bFromController = true;
            try
            {
                if (ESignal.Parameter == eSignal)
                {
                    _cbTriggerSignal.SelectedIndex = 1;
                }
                else
                {
                    _cbTriggerSignal.SelectedIndex = 0;
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        public override void ShowTriggerVariable(string stVariable)
        {
            _bFromController = true;
            try
            {
                // ReadOnly is lifted only for the assignment and then restored, so the text can be
                // shown while SetEnabled keeps the editor read-only.
                bool bReadOnly = _editorTriggerVariable.ReadOnly;
                _editorTriggerVariable.ReadOnly = false;
                _editorTriggerVariable.Text = stVariable;
                _editorTriggerVariable.ReadOnly = bReadOnly;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public override void ShowTriggerLevel(string stValue)
        {
            _bFromController = true;
            try
            {
                _tbTriggerLevel.Text = stValue;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public override void ShowAutostartOption(bool bAutostart)
        {
            _bFromController = true;
            try
            {
                _checkBoxAutostart.Checked = bAutostart;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public override void ShowComment(string stComment)
        {
            _bFromController = true;
            try
            {
                _tbComment.Text = stComment;

            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Rebuilds the edge list; an edge without a localized name or without an icon is left out.
        /// </summary>
        public override void ShowTriggerEdges(System.Collections.Generic.ICollection<TriggerEdge> triggerEdges)
        {
            _bFromController = true;
            try
            {
                // Clearing under the flag keeps the resulting selection change from reaching the
                // listener.
                _cmbTriggerEdge.Items.Clear();
                foreach (TriggerEdge eTriggertEdge in triggerEdges)
                {
                    string stName = Utils.GetLocalizedName(eTriggertEdge);
                    if (false == string.IsNullOrEmpty(stName))
                    {
                        var icon = Utils.GetIcon(eTriggertEdge);
                        if (null != icon)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(stName,
                                                                         icon,
                                                                         eTriggertEdge);
                            // The index = value - 1 mapping used by ShowTriggerEdge and the change
                            // handler holds only while edges arrive in value order from 1 and none
                            // is skipped.
                            _cmbTriggerEdge.Items.Add(item);
                        }
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        public override void ShowTriggerEdge(TriggerEdge eTriggerEdge)
        {
            _bFromController = true;
            try
            {
                // Example: value 2 with three items selects index 1; value 0 or 4 clears the
                // selection with index -1.
                int iIndex = (int)eTriggerEdge;
                if (0 < iIndex && iIndex <= _cmbTriggerEdge.Items.Count)
                {
                    _cmbTriggerEdge.SelectedIndex = iIndex - 1;
                }
                else
                {
                    _cmbTriggerEdge.SelectedIndex = -1;
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        public override void ShowResolution(Resolution eResolution)
        {
            _bFromController = true;
            try
            {
                // Direct enum-to-index cast; the two designer items must stay in Resolution order.
                _comboBoxResolution.SelectedIndex = (byte)eResolution;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public override void ShowTasks(System.Collections.Generic.ICollection<ITaskWrapper> allTasks)
        {
            // The base class helper fills the given combo; this override only supplies _cmbTask.
            HelperShowTasks(allTasks, _cmbTask);
        }

        public override void ShowTask(ITaskWrapper task)
        {
            HelperShowTask(task, _cmbTask);
        }

        public override void ShowPostTrigger(uint uiValue)
        {
            _bFromController = true;
            try
            {
                // Formatted with uint.ToString() under the guard; user edits come back as trimmed
                // text through PostTriggerChanged.
                _tbPostTrigger.Text = uiValue.ToString();
            }
            finally
            {
                _bFromController = false;
            }
        }

        public override void ShowBufferDuration(string stDuration)
        {
            // No guard flag is needed, since the label has no change handler.
            m_lbPostTriggerDur.Text = stDuration;
        }
        #endregion

        #region Private event handler

        private void _checkBoxAutostart_CheckedChanged(object sender, System.EventArgs e)
        {
            // Value handlers forward only user changes: _bFromController filters the Show*
            // updates, and nothing is sent before a listener is attached.
            if (false == _bFromController && null != ControlViewListener)
            {
                ControlViewListener.AutostartOptionChanged(_checkBoxAutostart.Checked);
            }
        }

        private void _tbComment_TextChanged(object sender, System.EventArgs e)
        {
            if (false == _bFromController && null != ControlViewListener)
            {
                ControlViewListener.CommentChanged(_tbComment.Text);
            }
        }

        private void _cbTriggerEdge_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (false == _bFromController && null != ControlViewListener)
            {
                // Index 0 becomes TriggerEdge value 1; an empty selection (-1) becomes value 0.
                ControlViewListener.TriggerEdgeChanged((TriggerEdge)(_cmbTriggerEdge.SelectedIndex + 1));
            }
        }

        private void _comboBoxResolution_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (false == _bFromController && null != ControlViewListener)
            {
                Resolution eResolution = (Resolution)_comboBoxResolution.SelectedIndex;
                ControlViewListener.ResolutionChanged(eResolution);
            }
        }

        private void TriggerVariable_TextChanged(object sender, System.EventArgs e)
        {
            if (false == _bFromController && null != ControlViewListener)
            {
                // Trimmed so surrounding spaces do not reach the listener.
                ControlViewListener.TriggerVariableChanged(_editorTriggerVariable.Text.Trim());
            }
        }

        private void _cmbTask_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (false == _bFromController && null != ControlViewListener)
            {
                // A selected item that is not an IconComboBoxItem is ignored; a Tag that is not an
                // ITaskWrapper is passed on as null.
                IconComboBoxItem item = _cmbTask.SelectedItem as IconComboBoxItem;
                if (null != item)
                {
                    ITaskWrapper task = item.Tag as ITaskWrapper;
                    ControlViewListener.TaskChanged(task);
                }
            }
        }

        private void _btLaunchInputAssistantTrigger_Click(object sender, System.EventArgs e)
        {
            if (false == _bFromController && null != ControlViewListener)
            {
                // Asks the listener to open the input assistant for the trigger variable, with
                // this control as owner.
                ControlViewListener.LauchInputAssistant(this, EKindOfVariable.TriggerVariable);
            }
        }

        private void _btLaunchInputAssistantRecordCondition_Click(object sender, System.EventArgs e)
        {
            if (false == _bFromController && null != ControlViewListener)
            {
                ControlViewListener.LauchInputAssistant(this, EKindOfVariable.RecordCondition);
            }
        }

        /// <summary>
        /// Runs for every key pressed in either IEC editor. The kind comes from the sender, but
        /// only while the matching assistant button is enabled, so a disabled row yields Undefined.
        /// BeforeVariableSelection is called on every key, also with Undefined; F2 additionally
        /// opens the input assistant for a defined kind.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            EKindOfVariable eKindOfVariable = EKindOfVariable.Undefined;

            if (sender == _editorTriggerVariable && _btLaunchInputAssistantTrigger.Enabled)
            {
                eKindOfVariable = EKindOfVariable.TriggerVariable;
            }
            else if (sender == _editorRecordCondition && _btLaunchInputAssistantRecordCondition.Enabled)
            {
                eKindOfVariable = EKindOfVariable.RecordCondition;
            }
            if (null != ControlViewListener)
            {
                ControlViewListener.BeforeVariableSelection(eKindOfVariable);
            }

            if (Keys.F2 == e.KeyCode)
            {
                if (EKindOfVariable.Undefined != eKindOfVariable && null != ControlViewListener)
                {
                    ControlViewListener.LauchInputAssistant(this, eKindOfVariable);
                }
                // F2 is always marked handled, also for Undefined, so the editor does not process
                // it itself.
                e.Handled = true;
            }
        }

        private void _cbTriggerSignal_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (false == _bFromController && null != ControlViewListener)
            {
                // Index 0 or 1 cast straight to ESignal, the reverse of ShowSignal.
                ESignal eSignal = (ESignal)_cbTriggerSignal.SelectedIndex;
                ControlViewListener.TriggerSignalChanged(eSignal);
            }
        }

        private void _tbPostTrigger_TextChanged(object sender, System.EventArgs e)
        {
            if (false == _bFromController && null != ControlViewListener)
            {
                ControlViewListener.PostTriggerChanged(_tbPostTrigger.Text.Trim());
            }
        }

        private void _btAdvanced_Click(object sender, System.EventArgs e)
        {
            // Button handlers have no _bFromController check, since nothing in this class clicks
            // them programmatically.
            if (null != ControlViewListener)
            {
                ControlViewListener.OpenAdvancedSettingsDialog(this);
            }
        }

        private void _btAppearance_Click(object sender, System.EventArgs e)
        {
            if (null != ControlViewListener)
            {
                ControlViewListener.OpenAppearanceDialog(this);
            }
        }


        private void _btCopyFromTrace_Click(object sender, System.EventArgs e)
        {
            if (null != ControlViewListener)
            {
                ControlViewListener.CopyFromTrace(this);
            }
        }

        private void _tbTriggerLevel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Editing keys pass first; then top-row digit keys 48 to 57, numpad digits 96 to 105
            // and the period, comma and minus keys. Any other key, for example a letter with value
            // 65, is rejected.
            bool bValid = Keys.Back == e.KeyCode || Keys.Left == e.KeyCode || Keys.Right == e.KeyCode
                       || Keys.Home == e.KeyCode || Keys.End == e.KeyCode
                       || Keys.Delete == e.KeyCode;
            // keyCode 96 .. 105 --> Numpad 0 .. 9
            if (false == bValid) { bValid = 48 <= e.KeyValue && 57 >= e.KeyValue; }
            if (false == bValid) { bValid = 96 <= e.KeyValue && 105 >= e.KeyValue; }
            // Keys '.', ',', '-' -->
            if (false == bValid) { bValid = (190 == e.KeyValue) || (188 == e.KeyValue) || (189 == e.KeyValue); }
            if (false == bValid)
            {
                // SuppressKeyPress keeps the character from reaching the text box; Handled marks
                // the key as consumed.
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
        }

        private void _tbTriggerLevel_TextChanged(object sender, System.EventArgs e)
        {
            if (false == _bFromController && null != ControlViewListener)
            {
                ControlViewListener.TriggerLevelChanged(_tbTriggerLevel.Text.Trim());
            }
        }

        private void _cbEnableTrigger_CheckedChanged(object sender, System.EventArgs e)
        {
            // Unlike the other value handlers this one has no _bFromController check, so a change
            // made by ShowTriggerEnabled is also forwarded through TriggerEnabledChanged.
            if (null != ControlViewListener)
            {
                ControlViewListener.TriggerEnabledChanged(_cbEnableTrigger.Checked);
            }
        }

        private void _btTrendStorage_Click(object sender, System.EventArgs e)
        {
            if (null != ControlViewListener)
            {
                ControlViewListener.OpenTrendStorageDialog(this);
            }
        }

        #endregion
        #region Layout
        /// <summary>
        /// Overriding LayoutEngine makes WinForms use the custom engine for this control; it is
        /// created on first request and reused, keeping its scale factors for the control's
        /// lifetime.
        /// </summary>
        public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
        {
            get
            {
                if (_layoutEngine == null)
                {
                    _layoutEngine = new RecordSettingsControlLayoutEngine();
                }
                return _layoutEngine;
            }
        }

        /// <summary>
        /// Backing field of LayoutEngine, null until the first request.
        /// </summary>
        RecordSettingsControlLayoutEngine _layoutEngine;
        #endregion
        #region Static field
        /// <summary>
        /// Static initializers run once per type before first use, so all instances share this
        /// scanner and the parser built on it; a failure here surfaces as
        /// TypeInitializationException.
        /// </summary>
        private static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
        /// <summary>
        /// The as-cast yields null if the created parser does not implement IParser2.
        /// </summary>
        private static IParser2 s_parser = APEnvironment.LanguageModelMgr.CreateParser(s_scanner) as IParser2;
        #endregion
    }
}
