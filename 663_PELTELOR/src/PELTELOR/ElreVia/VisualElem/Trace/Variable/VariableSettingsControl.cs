/*
 * Provides the editor page for one trace variable's settings and acts as the view half of a
 * view/controller pair. The controller pushes values in through the Show*, SetEnabled, SetVisible
 * and ShowError methods, and user edits come back through change handlers that call the controller
 * set via Controller. While a Show* method runs, the shared _bFromController flag is set, so the
 * change events raised by its own assignments are not reported back as user edits. The curve line,
 * curve area, fill color and gradient sub-controls are built in the constructor and swapped into
 * host panels by ShowCurveType and ShowFillingType. InitializeVariableSelection must run before
 * the variable, visibility and record condition editors are used, because it creates them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    // The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;

    /// <summary>
    /// Implements the model-listener interface so the controller can drive every visible value, and
    /// forwards user changes to the view-listener it is given.
    /// </summary>
    public class VariableSettingsControl : UserControl, IVariableSettingsControlModelListener
    {
        /// <summary>
        /// Receives user edits. It stays null until Controller is assigned, and most change
        /// handlers check it before forwarding anything.
        /// </summary>
        private IVariableSettingsControlViewListener _variableSettingsControlViewListener;

        /// <summary>
        /// Re-entrancy guard for all Show* methods. For example, ShowLowerLimit("10") sets it,
        /// assigns the text, and the resulting TextChanged reaches
        /// _textBoxCriticalLowerLimit_TextChanged, which sees the flag and returns without calling
        /// LowerLimitChanged. Each Show* method clears it again in a finally block.
        /// </summary>
        private bool _bFromController = false;

        /// <summary>
        /// Write-only, so the controller can only be set from outside. Assign it before user
        /// interaction, or most edits are silently dropped.
        /// </summary>
        internal IVariableSettingsControlViewListener Controller
        {
            set { _variableSettingsControlViewListener = value; }
        }

        /// <summary>
        /// Help topic reference for this page, made of a help file name and a topic path inside it.
        /// </summary>
        public const string HelpURL = @"core_Visualization.chm::/visu_trace_configuration_variable_settings.htm";

        #region Fields

        /// <summary>
        /// Single-line IEC editors for the traced variable, the visibility variable and the record
        /// condition. They are null until InitializeVariableSelection creates them inside their
        /// host panels, so ShowVariable, ShowVisibilityVariable and ShowRecordCondition depend on
        /// that call having run first.
        /// </summary>
        private ISingleLineIECTextEditor3 _editorTraceVariable;
        private ISingleLineIECTextEditor3 _editorVisibilityVariable;
        private ISingleLineIECTextEditor3 _editorRecordCondition;

        private System.Windows.Forms.Panel _panelTraceVariable;
        private System.Windows.Forms.Button _btLauchInputAssistant;
        private System.Windows.Forms.GroupBox _groupBoxVariableSettings;
        private System.Windows.Forms.CheckBox _checkBoxActivateMinWarningArea;
        private System.Windows.Forms.Label _labelMinWarningColor;
        private System.Windows.Forms.TextBox _textBoxCriticalLowerLimit;
        private System.Windows.Forms.Label _labelCriticalLowerLimit;
        private System.Windows.Forms.Label _labelMaxWarningColor;
        private System.Windows.Forms.TextBox _textBoxCriticalUpperLimit;
        private System.Windows.Forms.Label _labelCriticalUpperLimit;
        private System.Windows.Forms.CheckBox _checkBoxActivateMaxWarningArea;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ComboBox _cbSignal;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip m_tt;
        /// <summary>
        /// Pickers for the colors of the upper and lower warning areas, each reported separately to
        /// the controller.
        /// </summary>
        private PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl _MaxWarningColorSelectionControl;
        private PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl _MinWarningColorSelectionControl;
        private System.Windows.Forms.Panel _panelVisibilityVariable;
        private System.Windows.Forms.Label _labelVisibility;
        private System.Windows.Forms.Button _btLauchInputAssistantVisibility;
        private System.Windows.Forms.GroupBox _gbDynamicAppearance;
        /// <summary>
        /// Description box with a cue hint text. Its edits are reported both while typing and on
        /// focus loss.
        /// </summary>
        private PELTELOR.ElreVia.Controls.Controls.TextBoxCue _textBoxDescription;
        private System.Windows.Forms.Label _labelDescription;
        private System.Windows.Forms.CheckBox _checkBoxDisplayVariableName;
        private System.Windows.Forms.Label _labelAttachedYAxis;
        private System.Windows.Forms.ComboBox _cmbAttachedYAxis;
        private System.Windows.Forms.ComboBox _cmbCurveType;
        private System.Windows.Forms.Label _labelCurveType;
        /// <summary>
        /// Host panel that contains either the curve line or the curve area parameter control,
        /// chosen by ShowCurveType, or is hidden when neither applies.
        /// </summary>
        private System.Windows.Forms.Panel _panelColor;
        /// <summary>
        /// These four sub-controls are created in code rather than by the designer. They move in
        /// and out of host panels, so the one not currently parented would escape the normal child
        /// disposal; OnDisposed releases them explicitly.
        /// </summary>
        private CurveLineParam _curveLineParam;
        private CurveAreaParam _curveAreaParam;
        private FIllColorSetting _curveAreaFillColorSetting;
        private GradientSetting _curveAreaFillGradientSetting;
        private System.Windows.Forms.Panel _panelRecordCondition;
        private System.Windows.Forms.Button _btLaunchInputAssistantRecordCondition;
        private System.Windows.Forms.Label _labelRecordCondition;
        /// <summary>
        /// Holds every setting below the record condition row. The constructor moves or shrinks it
        /// depending on whether that row is shown.
        /// </summary>
        private System.Windows.Forms.Panel _panelToMove;

        /// <summary>
        /// In trend mode ShowPointTypes and ShowCurveTypes offer fixed reduced lists instead of the
        /// lists passed in.
        /// </summary>
        private bool _isTrend;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// isTrend limits the offered curve and point types. isTrendRecording decides whether the
        /// record condition row is shown.
        /// </summary>
        public VariableSettingsControl(bool isTrend, bool isTrendRecording)
        {
            // Must run first, because every step below touches controls that InitializeComponent
            // creates.
            InitializeComponent();

            _isTrend = isTrend;
            // Without recording, the record condition label, panel and button are hidden, and the
            // settings panel moves up 20 pixels into the freed space. For example, a panel at
            // Y=100 ends at Y=80.
            if (!isTrendRecording)
            {
                _labelRecordCondition.Visible = false;
                _panelRecordCondition.Visible = false;
                _btLaunchInputAssistantRecordCondition.Visible = false;
                
                Rectangle rc = _panelToMove.Bounds;
                _panelToMove.SetBounds(rc.X, rc.Y - 20, rc.Width, rc.Height);
            }
            else
            {
                // With recording, the row stays and the panel keeps its position but loses 66
                // pixels of height.
                Rectangle rc = _panelToMove.Bounds;
                _panelToMove.SetBounds(rc.X, rc.Y, rc.Width, rc.Height - 66);
            }

            #region Curve Line Parameter
            // Built in code, so it is adapted to the current DPI here rather than by designer
            // resources.
            _curveLineParam = new CurveLineParam();

            APEnvironment.DpiAdapter.AdaptControl(_curveLineParam);

            // The graph color handler is shared with the area control and the fill color picker,
            // and the line width, style and point type handlers are shared with the area control;
            // each shared handler tells the sources apart by sender.
            _curveLineParam.graphColorSelectionControl.SelectedColorChanged += new EventHandler(GraphColorPicker_SelectedColorChanged);
            _curveLineParam.cmbLineType.SelectedIndexChanged += new EventHandler(_cbLineType_SelectedIndexChanged);
            _curveLineParam.cmbLineWidth.SelectedIndexChanged += new EventHandler(cbLineWidth_SelectedIndexChanged);
            _curveLineParam.cmbLineStyle.SelectedIndexChanged += new EventHandler(cbLineStyle_SelectedIndexChanged);
            _curveLineParam.cmbPointType.SelectedIndexChanged += new EventHandler(cbPointType_SelectedIndexChanged);
            #endregion Curve Line Parameter

            #region CurveAreaParam
            // The area control repeats the line width, style, point type and graph color settings
            // of the line control, so both are kept in step by the Show* methods. It adds a fill
            // type selector that switches between the fill color and gradient controls.
            _curveAreaParam = new CurveAreaParam();

            APEnvironment.DpiAdapter.AdaptControl(_curveAreaParam);

            _curveAreaParam.graphColorSelectionControl.SelectedColorChanged += new EventHandler(GraphColorPicker_SelectedColorChanged);
            _curveAreaParam.cmbFillType.SelectedIndexChanged += new EventHandler(cmbFillType_SelectedIndexChanged);
            _curveAreaParam.cmbLineWidth.SelectedIndexChanged += new EventHandler(cbLineWidth_SelectedIndexChanged);
            _curveAreaParam.cmbLineStyle.SelectedIndexChanged += new EventHandler(cbLineStyle_SelectedIndexChanged);
            _curveAreaParam.cmbPointType.SelectedIndexChanged += new EventHandler(cbPointType_SelectedIndexChanged);
            #endregion CurveAreaParam

            #region Fill Color Setting
            // Shown inside the area control when the fill type is Color. Its picker, alpha value
            // and use-color checkbox each report separately.
            _curveAreaFillColorSetting = new FIllColorSetting();

            APEnvironment.DpiAdapter.AdaptControl(_curveAreaFillColorSetting);

            _curveAreaFillColorSetting.styleColorSelectionControl.SelectedColorChanged += new EventHandler(GraphColorPicker_SelectedColorChanged);
            _curveAreaFillColorSetting.colorAlphaControl.ValueChanged += new EventHandler<EventArgs>(ColorAlphaControl_ValueChanged);
            _curveAreaFillColorSetting.cbxColor.CheckedChanged += new EventHandler(CbxUseColor_CheckedChanged);
            #endregion Fill Color Setting

            #region Gradient Setting
            // Shown inside the area control when the fill type is Gradient. Its edit button opens
            // the gradient editor through OnClickGradientEdit.
            _curveAreaFillGradientSetting = new GradientSetting();

            APEnvironment.DpiAdapter.AdaptControl(_curveAreaFillGradientSetting);

            _curveAreaFillGradientSetting.RegisterBtnGradientEditEvent(new EventHandler(OnClickGradientEdit));
            #endregion Gradient Setting

            // Ties disposal of the four code-built sub-controls to this control's own disposal.
            Disposed += new EventHandler(OnDisposed);
        }
      
        #endregion Constructor

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container, which owns the error provider and
            // tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VariableSettingsControl));
            this._panelTraceVariable = new System.Windows.Forms.Panel();
            this._btLauchInputAssistant = new System.Windows.Forms.Button();
            this._groupBoxVariableSettings = new System.Windows.Forms.GroupBox();
            this._panelRecordCondition = new System.Windows.Forms.Panel();
            this._btLaunchInputAssistantRecordCondition = new System.Windows.Forms.Button();
            this._labelRecordCondition = new System.Windows.Forms.Label();
            this._cbSignal = new System.Windows.Forms.ComboBox();
            this._panelToMove = new System.Windows.Forms.Panel();
            this._cmbAttachedYAxis = new System.Windows.Forms.ComboBox();
            this._labelCriticalLowerLimit = new System.Windows.Forms.Label();
            this._checkBoxActivateMinWarningArea = new System.Windows.Forms.CheckBox();
            this._panelColor = new System.Windows.Forms.Panel();
            this._textBoxCriticalLowerLimit = new System.Windows.Forms.TextBox();
            this._cmbCurveType = new System.Windows.Forms.ComboBox();
            this._labelMinWarningColor = new System.Windows.Forms.Label();
            this._labelCurveType = new System.Windows.Forms.Label();
            this._labelCriticalUpperLimit = new System.Windows.Forms.Label();
            this._checkBoxActivateMaxWarningArea = new System.Windows.Forms.CheckBox();
            this._labelAttachedYAxis = new System.Windows.Forms.Label();
            this._textBoxCriticalUpperLimit = new System.Windows.Forms.TextBox();
            this._textBoxDescription = new PELTELOR.ElreVia.Controls.Controls.TextBoxCue();
            this._labelMaxWarningColor = new System.Windows.Forms.Label();
            this._labelDescription = new System.Windows.Forms.Label();
            this._MinWarningColorSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
            this._checkBoxDisplayVariableName = new System.Windows.Forms.CheckBox();
            this._MaxWarningColorSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
            this._gbDynamicAppearance = new System.Windows.Forms.GroupBox();
            this._labelVisibility = new System.Windows.Forms.Label();
            this._panelVisibilityVariable = new System.Windows.Forms.Panel();
            this._btLauchInputAssistantVisibility = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_tt = new System.Windows.Forms.ToolTip(this.components);
            this._groupBoxVariableSettings.SuspendLayout();
            this._panelToMove.SuspendLayout();
            this._gbDynamicAppearance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _panelTraceVariable
            // 
            resources.ApplyResources(this._panelTraceVariable, "_panelTraceVariable");
            this._panelTraceVariable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._panelTraceVariable.Name = "_panelTraceVariable";
            // 
            // _btLauchInputAssistant
            // 
            resources.ApplyResources(this._btLauchInputAssistant, "_btLauchInputAssistant");
            this._btLauchInputAssistant.Name = "_btLauchInputAssistant";
            this._btLauchInputAssistant.Click += new System.EventHandler(this._btLauchInputAssistant_Click);
            // 
            // _groupBoxVariableSettings
            // 
            resources.ApplyResources(this._groupBoxVariableSettings, "_groupBoxVariableSettings");
            this._groupBoxVariableSettings.Controls.Add(this._panelRecordCondition);
            this._groupBoxVariableSettings.Controls.Add(this._btLaunchInputAssistantRecordCondition);
            this._groupBoxVariableSettings.Controls.Add(this._labelRecordCondition);
            this._groupBoxVariableSettings.Controls.Add(this._panelTraceVariable);
            this._groupBoxVariableSettings.Controls.Add(this._cbSignal);
            this._groupBoxVariableSettings.Controls.Add(this._btLauchInputAssistant);
            this._groupBoxVariableSettings.Controls.Add(this._panelToMove);
            this._groupBoxVariableSettings.Name = "_groupBoxVariableSettings";
            this._groupBoxVariableSettings.TabStop = false;
            // 
            // _panelRecordCondition
            // 
            resources.ApplyResources(this._panelRecordCondition, "_panelRecordCondition");
            this._panelRecordCondition.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._panelRecordCondition.Name = "_panelRecordCondition";
            // 
            // _btLaunchInputAssistantRecordCondition
            // 
            resources.ApplyResources(this._btLaunchInputAssistantRecordCondition, "_btLaunchInputAssistantRecordCondition");
            this._btLaunchInputAssistantRecordCondition.Name = "_btLaunchInputAssistantRecordCondition";
            this._btLaunchInputAssistantRecordCondition.Click += new System.EventHandler(this._btLaunchInputAssistantRecordCondition_Click);
            // 
            // _labelRecordCondition
            // 
            resources.ApplyResources(this._labelRecordCondition, "_labelRecordCondition");
            this._labelRecordCondition.Name = "_labelRecordCondition";
            // 
            // _cbSignal
            // 
            this._cbSignal.BackColor = System.Drawing.SystemColors.Control;
            this._cbSignal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbSignal, "_cbSignal");
            this._cbSignal.FormattingEnabled = true;
            this._cbSignal.Items.AddRange(new object[] {
            resources.GetString("_cbSignal.Items"),
            resources.GetString("_cbSignal.Items1")});
            this._cbSignal.Name = "_cbSignal";
            this._cbSignal.SelectedIndexChanged += new System.EventHandler(this._cbSignal_SelectedIndexChanged);
            // 
            // _panelToMove
            // 
            this._panelToMove.Controls.Add(this._cmbAttachedYAxis);
            this._panelToMove.Controls.Add(this._labelCriticalLowerLimit);
            this._panelToMove.Controls.Add(this._checkBoxActivateMinWarningArea);
            this._panelToMove.Controls.Add(this._panelColor);
            this._panelToMove.Controls.Add(this._textBoxCriticalLowerLimit);
            this._panelToMove.Controls.Add(this._cmbCurveType);
            this._panelToMove.Controls.Add(this._labelMinWarningColor);
            this._panelToMove.Controls.Add(this._labelCurveType);
            this._panelToMove.Controls.Add(this._labelCriticalUpperLimit);
            this._panelToMove.Controls.Add(this._checkBoxActivateMaxWarningArea);
            this._panelToMove.Controls.Add(this._labelAttachedYAxis);
            this._panelToMove.Controls.Add(this._textBoxCriticalUpperLimit);
            this._panelToMove.Controls.Add(this._textBoxDescription);
            this._panelToMove.Controls.Add(this._labelMaxWarningColor);
            this._panelToMove.Controls.Add(this._labelDescription);
            this._panelToMove.Controls.Add(this._MinWarningColorSelectionControl);
            this._panelToMove.Controls.Add(this._checkBoxDisplayVariableName);
            this._panelToMove.Controls.Add(this._MaxWarningColorSelectionControl);
            this._panelToMove.Controls.Add(this._gbDynamicAppearance);
            resources.ApplyResources(this._panelToMove, "_panelToMove");
            this._panelToMove.Name = "_panelToMove";
            // 
            // _cmbAttachedYAxis
            // 
            this._cmbAttachedYAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbAttachedYAxis, "_cmbAttachedYAxis");
            this._cmbAttachedYAxis.FormattingEnabled = true;
            this._cmbAttachedYAxis.Name = "_cmbAttachedYAxis";
            this._cmbAttachedYAxis.SelectedIndexChanged += new System.EventHandler(this._cmbAttachedYAxis_SelectedIndexChanged);
            // 
            // _labelCriticalLowerLimit
            // 
            resources.ApplyResources(this._labelCriticalLowerLimit, "_labelCriticalLowerLimit");
            this._labelCriticalLowerLimit.Name = "_labelCriticalLowerLimit";
            // 
            // _checkBoxActivateMinWarningArea
            // 
            resources.ApplyResources(this._checkBoxActivateMinWarningArea, "_checkBoxActivateMinWarningArea");
            this._checkBoxActivateMinWarningArea.Name = "_checkBoxActivateMinWarningArea";
            this._checkBoxActivateMinWarningArea.CheckedChanged += new System.EventHandler(this._checkBoxActivateMinWarningArea_CheckedChanged);
            // 
            // _panelColor
            // 
            resources.ApplyResources(this._panelColor, "_panelColor");
            this._panelColor.Name = "_panelColor";
            // 
            // _textBoxCriticalLowerLimit
            // 
            resources.ApplyResources(this._textBoxCriticalLowerLimit, "_textBoxCriticalLowerLimit");
            this._textBoxCriticalLowerLimit.Name = "_textBoxCriticalLowerLimit";
            this._textBoxCriticalLowerLimit.TextChanged += new System.EventHandler(this._textBoxCriticalLowerLimit_TextChanged);
            // 
            // _cmbCurveType
            // 
            this._cmbCurveType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbCurveType.FormattingEnabled = true;
            this._cmbCurveType.Items.AddRange(new object[] {
            resources.GetString("_cmbCurveType.Items"),
            resources.GetString("_cmbCurveType.Items1")});
            resources.ApplyResources(this._cmbCurveType, "_cmbCurveType");
            this._cmbCurveType.Name = "_cmbCurveType";
            this._cmbCurveType.SelectedIndexChanged += new System.EventHandler(this.cmbCurveType_SelectedIndexChanged);
            // 
            // _labelMinWarningColor
            // 
            resources.ApplyResources(this._labelMinWarningColor, "_labelMinWarningColor");
            this._labelMinWarningColor.Name = "_labelMinWarningColor";
            // 
            // _labelCurveType
            // 
            resources.ApplyResources(this._labelCurveType, "_labelCurveType");
            this._labelCurveType.Name = "_labelCurveType";
            // 
            // _labelCriticalUpperLimit
            // 
            resources.ApplyResources(this._labelCriticalUpperLimit, "_labelCriticalUpperLimit");
            this._labelCriticalUpperLimit.Name = "_labelCriticalUpperLimit";
            // 
            // _checkBoxActivateMaxWarningArea
            // 
            resources.ApplyResources(this._checkBoxActivateMaxWarningArea, "_checkBoxActivateMaxWarningArea");
            this._checkBoxActivateMaxWarningArea.Name = "_checkBoxActivateMaxWarningArea";
            this._checkBoxActivateMaxWarningArea.CheckedChanged += new System.EventHandler(this._checkBoxActivateMaxWarningArea_CheckedChanged);
            // 
            // _labelAttachedYAxis
            // 
            resources.ApplyResources(this._labelAttachedYAxis, "_labelAttachedYAxis");
            this._labelAttachedYAxis.Name = "_labelAttachedYAxis";
            // 
            // _textBoxCriticalUpperLimit
            // 
            resources.ApplyResources(this._textBoxCriticalUpperLimit, "_textBoxCriticalUpperLimit");
            this._textBoxCriticalUpperLimit.Name = "_textBoxCriticalUpperLimit";
            this._textBoxCriticalUpperLimit.TextChanged += new System.EventHandler(this._textBoxCriticalUpperLimit_TextChanged);
            // 
            // _textBoxDescription
            // 
            resources.ApplyResources(this._textBoxDescription, "_textBoxDescription");
            this._textBoxDescription.CueText = global::PELTELOR.ElreVia.VisualElem.Strings.TraceVariableDescriptionHint_Text;
            this._textBoxDescription.Name = "_textBoxDescription";
            this._textBoxDescription.ShowEvenIfFocused = true;
            this._textBoxDescription.TextChanged += new System.EventHandler(this._textBoxDescription_TextChanged);
            this._textBoxDescription.LostFocus += new System.EventHandler(this._textBoxDescription_LostFocus);
            // 
            // _labelMaxWarningColor
            // 
            resources.ApplyResources(this._labelMaxWarningColor, "_labelMaxWarningColor");
            this._labelMaxWarningColor.Name = "_labelMaxWarningColor";
            // 
            // _labelDescription
            // 
            resources.ApplyResources(this._labelDescription, "_labelDescription");
            this._labelDescription.Name = "_labelDescription";
            // 
            // _MinWarningColorSelectionControl
            // 
            resources.ApplyResources(this._MinWarningColorSelectionControl, "_MinWarningColorSelectionControl");
            this._MinWarningColorSelectionControl.Name = "_MinWarningColorSelectionControl";
            this._MinWarningColorSelectionControl.ToolTip = "";
            this._MinWarningColorSelectionControl.SelectedColorChanged += new System.EventHandler(this._colorPickerMinWarningColor_SelectedColorChanged);
            // 
            // _checkBoxDisplayVariableName
            // 
            resources.ApplyResources(this._checkBoxDisplayVariableName, "_checkBoxDisplayVariableName");
            this._checkBoxDisplayVariableName.Name = "_checkBoxDisplayVariableName";
            this._checkBoxDisplayVariableName.CheckedChanged += new System.EventHandler(this._checkBoxDisplayVariableName_CheckedChanged);
            // 
            // _MaxWarningColorSelectionControl
            // 
            resources.ApplyResources(this._MaxWarningColorSelectionControl, "_MaxWarningColorSelectionControl");
            this._MaxWarningColorSelectionControl.Name = "_MaxWarningColorSelectionControl";
            this._MaxWarningColorSelectionControl.ToolTip = "";
            this._MaxWarningColorSelectionControl.SelectedColorChanged += new System.EventHandler(this._colorPickerMaxWarningColor_SelectedColorChanged);
            // 
            // _gbDynamicAppearance
            // 
            resources.ApplyResources(this._gbDynamicAppearance, "_gbDynamicAppearance");
            this._gbDynamicAppearance.Controls.Add(this._labelVisibility);
            this._gbDynamicAppearance.Controls.Add(this._panelVisibilityVariable);
            this._gbDynamicAppearance.Controls.Add(this._btLauchInputAssistantVisibility);
            this._gbDynamicAppearance.Name = "_gbDynamicAppearance";
            this._gbDynamicAppearance.TabStop = false;
            // 
            // _labelVisibility
            // 
            resources.ApplyResources(this._labelVisibility, "_labelVisibility");
            this._labelVisibility.Name = "_labelVisibility";
            // 
            // _panelVisibilityVariable
            // 
            resources.ApplyResources(this._panelVisibilityVariable, "_panelVisibilityVariable");
            this._panelVisibilityVariable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._panelVisibilityVariable.Name = "_panelVisibilityVariable";
            // 
            // _btLauchInputAssistantVisibility
            // 
            resources.ApplyResources(this._btLauchInputAssistantVisibility, "_btLauchInputAssistantVisibility");
            this._btLauchInputAssistantVisibility.Name = "_btLauchInputAssistantVisibility";
            this._btLauchInputAssistantVisibility.Click += new System.EventHandler(this._btLauchInputAssistantVisibility_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // VariableSettingsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._groupBoxVariableSettings);
            resources.ApplyResources(this, "$this");
            this.Name = "VariableSettingsControl";
            this._groupBoxVariableSettings.ResumeLayout(false);
            this._panelToMove.ResumeLayout(false);
            this._panelToMove.PerformLayout();
            this._gbDynamicAppearance.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer generated code

      

        #region IVariableSettingsControlModelListener Members

        /// <summary>
        /// Enables or disables the controls for one setting. Line style and line width act on both
        /// the line and the area parameter controls so they match whichever is shown. Positions
        /// without an enable-able control here, including the input assistant positions and
        /// Description, change nothing.
        /// </summary>
        public void SetEnabled(EditorPosition editorPosition, bool bEnable)
        {
            switch (editorPosition)
            {
                case EditorPosition.MinWarningArea:
                    _labelCriticalLowerLimit.Enabled = bEnable;
                    _textBoxCriticalLowerLimit.Enabled = bEnable;
                    break;

                case EditorPosition.MinColor:
                    _labelMinWarningColor.Enabled = bEnable;
                    _MinWarningColorSelectionControl.Enabled = bEnable;
                    break;

                case EditorPosition.MaxWarningArea:
                    _labelCriticalUpperLimit.Enabled = bEnable;
                    _textBoxCriticalUpperLimit.Enabled = bEnable;
                    break;

                case EditorPosition.MaxColor:
                    _labelMaxWarningColor.Enabled = bEnable;
                    _MaxWarningColorSelectionControl.Enabled = bEnable;
                    break;

                case EditorPosition.DisplayVariableName:
                    _checkBoxDisplayVariableName.Enabled = bEnable;
                    break;

                case EditorPosition.LineStyle:
                    _curveLineParam.labelLineStyle.Enabled = bEnable;
                    _curveLineParam.cmbLineStyle.Enabled = bEnable;
                    _curveAreaParam.labelLineStyle.Enabled = bEnable;
                    _curveAreaParam.cmbLineStyle.Enabled = bEnable;
                    break;

                case EditorPosition.LineWidth:
                    _curveLineParam.labelLineWidth.Enabled = bEnable;
                    _curveLineParam.cmbLineWidth.Enabled = bEnable;
                    _curveAreaParam.labelLineWidth.Enabled = bEnable;
                    _curveAreaParam.cmbLineWidth.Enabled = bEnable;
                    break;
                
                case EditorPosition.LauchInputAssistantVariable:
                case EditorPosition.LauchInputAssistantVisibilityVariable:
                case EditorPosition.Description:
                default:
                    break;
            }
        }

        /// <summary>
        /// Only three positions are handled. VisibilityVariable hides the whole dynamic appearance
        /// group, including its label and input assistant button.
        /// </summary>
        public void SetVisible(EditorPosition editorPosition, bool bVisible)
        {
            switch (editorPosition)
            {
                case EditorPosition.VisibilityVariable:
                    _gbDynamicAppearance.Visible = bVisible;
                    break;

                case EditorPosition.DisplayVariableName:
                    _checkBoxDisplayVariableName.Visible = bVisible;
                    break;

                case EditorPosition.Description:
                    _textBoxDescription.Visible = bVisible;
                    break;
                
                default:
                    break;
            }
        }

        /// <summary>
        /// Attaches the message to the control for the given position, with the icon on the left
        /// side. With the standard ErrorProvider, an empty message removes the icon. Positions not
        /// listed show nothing.
        /// </summary>
        public void ShowError(EditorPosition editorPosition, string stErrorMsg)
        {
            switch (editorPosition)
            {
                case EditorPosition.Variable:
                    _errorProvider.SetError(_panelTraceVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelTraceVariable, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.VisibilityVariable:
                    _errorProvider.SetError(_panelVisibilityVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelVisibilityVariable, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.MinWarningArea:
                    _errorProvider.SetError(_textBoxCriticalLowerLimit, stErrorMsg);
                    _errorProvider.SetIconAlignment(_textBoxCriticalLowerLimit, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.MaxWarningArea:
                    _errorProvider.SetError(_textBoxCriticalUpperLimit, stErrorMsg);
                    _errorProvider.SetIconAlignment(_textBoxCriticalUpperLimit, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.Description:
                    _errorProvider.SetError(_textBoxDescription, stErrorMsg);
                    _errorProvider.SetIconAlignment(_textBoxDescription, ErrorIconAlignment.MiddleLeft);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Creates each editor only once. Later calls keep the existing editors and ignore the
        /// categories and callback passed in. Each editor's KeyDown is routed to OnKeyDown so F2
        /// can open the input assistant.
        /// </summary>
        public void InitializeVariableSelection(IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
        {
            if (null == _editorTraceVariable)
            {
                _editorTraceVariable = Utils.CreateIECEditor(_panelTraceVariable, new EventHandler(this.TraceVariable_TextChanged), true, inputAssistantCategories, callback);
                _editorTraceVariable.KeyDown += new KeyEventHandler(OnKeyDown);
            }

            if (null == _editorVisibilityVariable)
            {
                _editorVisibilityVariable = Utils.CreateIECEditor(_panelVisibilityVariable, new EventHandler(VisibilityVariable_TextChanged), true, inputAssistantCategories, callback);
                _editorVisibilityVariable.KeyDown += new KeyEventHandler(OnKeyDown);
            }

            if (null == _editorRecordCondition)
            {
                _editorRecordCondition = Utils.CreateIECEditor(_panelRecordCondition, new EventHandler(RecordCondition_TextChanged), true, inputAssistantCategories, callback);
                _editorRecordCondition.KeyDown += new KeyEventHandler(OnKeyDown);
            }
        }
        /// <summary>
        /// Highlights a range in the variable editor and clears the selection in the record
        /// condition editor, so only one of the two shows a selection.
        /// </summary>
        public void SelectVariable(short sOffset, int nLength)
        {
            if (null != _editorTraceVariable)
            {
                _editorTraceVariable.Select(sOffset, nLength);
                _editorRecordCondition.Select(0, 0);
            }
        }
        /// <summary>
        /// Reads the caret range of the variable editor. It yields 0 and 0 when the editor has not
        /// been created yet.
        /// </summary>
        public void GetPositionOffsetVariable(out int nOffset, out int nLength)
        {
            GetPositionOffset(_editorTraceVariable as Control, out nOffset, out nLength);
        }
        /// <summary>
        /// The mirror of SelectVariable: it highlights in the record condition editor and clears
        /// the variable editor's selection.
        /// </summary>
        public void SelectRecordCondition(short sOffset, int nLength)
        {
            if (null != _editorRecordCondition)
            {
                _editorRecordCondition.Select(sOffset, nLength);
                _editorTraceVariable.Select(0, 0);
            }
        }
        public void GetPositionOffsetRecordCondition(out int nOffset, out int nLength)
        {
            GetPositionOffset(_editorRecordCondition as Control, out nOffset, out nLength);
        }

        /// <summary>
        /// The control is checked against the editor interface, so a null or non-editor control
        /// leaves both outputs at 0 instead of failing.
        /// </summary>
        private void GetPositionOffset(Control control, out int nOffset, out int nLength)
        {
            ISingleLineIECTextEditor editorAlias = control as ISingleLineIECTextEditor;
            nOffset = 0;
            nLength = 0;
            if (null != editorAlias)
            {
                nOffset = editorAlias.SelectionStart;
                nLength = editorAlias.SelectionLength;
            }
        }
        /// <summary>
        /// The flag stops TraceVariable_TextChanged from echoing the assigned text back as a user
        /// change, and finally clears it even if the assignment throws.
        /// </summary>
        public void ShowVariable(string stVariable)
        {
            _bFromController = true;
            try
            {
                _editorTraceVariable.Text = stVariable;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowVisibilityVariable(string stVariable)
        {
            _bFromController = true;
            try
            {
                _editorVisibilityVariable.Text = stVariable;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowSignal(ESignal eSignal)
        {
            _bFromController = true;
            try
            {
                // The enum value is used directly as the list index, so the two resource items in
                // _cbSignal must be in ESignal's numeric order. _cbSignal_SelectedIndexChanged
                // applies the reverse cast.
                _cbSignal.SelectedIndex = (Byte)eSignal;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowGraphColor(INamedStyleColor styleColor, int iColor)
        {
            _bFromController = true;
            try
            {
                // The same color goes to both curve controls, so switching the curve type keeps
                // the color the user sees.
                _curveLineParam.graphColorSelectionControl.SetSelectedNamedColor(styleColor, iColor);
                _curveAreaParam.graphColorSelectionControl.SetSelectedNamedColor(styleColor, iColor);
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowFillColor(INamedStyleColor styleColor, int iColor)
        {
            _bFromController = true;
            try
            {
                // After the fill color changes, the transparency preview is rebuilt from the
                // current alpha value so it shows the new color.
                _curveAreaFillColorSetting.SetSelectedNamedColor(styleColor, iColor);
                ShowCurveAreaFillAlphaColor(_curveAreaFillColorSetting.colorAlphaControl.Value);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Only the line control has a line type list. Entries without a localized name or icon are
        /// skipped, and ShowLineType selects by enum value, so the selection matches only when the
        /// collection starts at value 0 and none are skipped.
        /// </summary>
        public void ShowLineTypes(ICollection<ELineType> lineTypes)
        {
            _bFromController = true;
            try
            {
                _curveLineParam.cmbLineType.Items.Clear();
                
                foreach (ELineType eLineType in lineTypes)
                {
                    string st = Utils.GetLocalizedName(eLineType);
                    if (!string.IsNullOrEmpty(st))
                    {
                        Icon icon = Utils.GetIcon(eLineType);
                        if (null != icon)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(st, icon, eLineType);
                            _curveLineParam.cmbLineType.Items.Add(item);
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
        /// Selects by numeric enum value. For example, a line type with value 2 selects the third
        /// list item.
        /// </summary>
        public void ShowLineType(ELineType eLineType)
        {
            _bFromController = true;
            try
            {
                _curveLineParam.cmbLineType.SelectedIndex = (Byte)eLineType;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Fills the width list of both curve controls from the same collection.
        /// </summary>
        public void ShowLineWidths(ICollection<Byte> lineWidths)
        {
            _bFromController = true;
            try
            {
                ShowLineWidthsInComboBox(lineWidths, _curveLineParam.cmbLineWidth);
                ShowLineWidthsInComboBox(lineWidths, _curveAreaParam.cmbLineWidth);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Clears the list before adding, so repeated calls replace the entries instead of
        /// appending. Widths without an icon are left out.
        /// </summary>
        private void ShowLineWidthsInComboBox(ICollection<Byte> lineWidths, IconComboBox combo)
        {
            combo.Items.Clear();
            foreach (Byte iLineWidth in lineWidths)
            {
                string st = iLineWidth.ToString();
                if (!string.IsNullOrEmpty(st))
                {
                    Icon icon = Utils.GetIcon(iLineWidth);
                    if (null != icon)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(st, icon, iLineWidth);
                        combo.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Width n sits at index n-1, so a width of 3 selects index 2.
        /// cbLineWidth_SelectedIndexChanged adds 1 back. This assumes the width list starts at 1
        /// and has no gaps.
        /// </summary>
        public void ShowLineWidth(Byte byLineWidth)
        {
            _bFromController = true;
            try
            {
                _curveLineParam.cmbLineWidth.SelectedIndex = byLineWidth - 1;
                _curveAreaParam.cmbLineWidth.SelectedIndex = byLineWidth - 1;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Fills the line style list of both curve controls from one collection, so they offer the
        /// same choices.
        /// </summary>
        public void ShowLineStyles(ICollection<EPenStyle> lineStyles)
        {
            _bFromController = true;
            try
            {
                ShowLineStylesInComboBox(lineStyles, _curveLineParam.cmbLineStyle);
                ShowLineStylesInComboBox(lineStyles, _curveAreaParam.cmbLineStyle);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Entries need both a localized name and an icon. Any entry left out shifts the positions
        /// that ShowLineStyle selects by enum value.
        /// </summary>
        private void ShowLineStylesInComboBox(ICollection<EPenStyle> lineStyles, IconComboBox combo)
        {
            combo.Items.Clear();
            foreach (EPenStyle ePenStyle in lineStyles)
            {
                string st = Utils.GetLocalizedName(ePenStyle);
                if (!string.IsNullOrEmpty(st))
                {
                    Icon icon = Utils.GetIcon(ePenStyle);
                    if (null != icon)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(st, icon, ePenStyle);
                        combo.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// The pen style's numeric value is used as the list index in both controls.
        /// </summary>
        public void ShowLineStyle(EPenStyle ePenStyle)
        {
            _bFromController = true;
            try
            {
                _curveLineParam.cmbLineStyle.SelectedIndex = (int)ePenStyle;
                _curveAreaParam.cmbLineStyle.SelectedIndex = (int)ePenStyle;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Outside trend mode the given point types are shown. In trend mode a fixed set of None,
        /// Dot and Cross is used, whatever collection is passed.
        /// </summary>
        public void ShowPointTypes(ICollection<EPointTypeDisplay> pointTypes)
        {
            _bFromController = true;
            try
            {
                if (!_isTrend)
                {
                    ShowPointTypesInComboBox(pointTypes, _curveLineParam.cmbPointType);
                    ShowPointTypesInComboBox(pointTypes, _curveAreaParam.cmbPointType);
                }
                else
                {
                    EPointTypeDisplay[] filtered = { EPointTypeDisplay.None, EPointTypeDisplay.Dot, EPointTypeDisplay.Cross };

                    ShowPointTypesInComboBox(filtered, _curveLineParam.cmbPointType);
                    ShowPointTypesInComboBox(filtered, _curveAreaParam.cmbPointType);
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Same filtering rule as the other icon lists: a point type needs both a name and an icon
        /// to be listed.
        /// </summary>
        private void ShowPointTypesInComboBox(ICollection<EPointTypeDisplay> pointTypes, IconComboBox combo)
        {
            combo.Items.Clear();
            foreach (EPointTypeDisplay pointType in pointTypes)
            {
                string st = Utils.GetLocalizedName(pointType);
                if (!string.IsNullOrEmpty(st))
                {
                    Icon icon = Utils.GetIcon(pointType);
                    if (null != icon)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(st, icon, pointType);
                        combo.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Selects by the point type's numeric value in both curve controls, so the listed order
        /// has to follow that numbering.
        /// </summary>
        public void ShowPointType(EPointTypeDisplay ePointType)
        {
            _bFromController = true;
            try
            {
                _curveLineParam.cmbPointType.SelectedIndex = (Byte)ePointType;
                _curveAreaParam.cmbPointType.SelectedIndex = (Byte)ePointType;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Setting Checked raises CheckedChanged, which the flag keeps from going back to the
        /// controller.
        /// </summary>
        public void ShowActivateMinWarningOption(bool bActiveWarning)
        {
            _bFromController = true;
            try
            {
                _checkBoxActivateMinWarningArea.Checked = bActiveWarning;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// The limit text is shown exactly as given. Trimming happens only on the way back in
        /// _textBoxCriticalLowerLimit_TextChanged.
        /// </summary>
        public void ShowLowerLimit(string stLimit)
        {
            _bFromController = true;
            try
            {
                _textBoxCriticalLowerLimit.Text = stLimit;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Selects the named style color in the lower warning area picker.
        /// </summary>
        public void ShowMinWarningColor(INamedStyleColor styleColor, int iColor)
        {
            _bFromController = true;
            try
            {
                _MinWarningColorSelectionControl.SetSelectedNamedColor(styleColor, iColor);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Same pattern as the lower warning option, for the upper warning area checkbox.
        /// </summary>
        public void ShowActivateMaxWarningOption(bool bActiveWarning)
        {
            _bFromController = true;
            try
            {
                _checkBoxActivateMaxWarningArea.Checked = bActiveWarning;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shown untrimmed, like the lower limit.
        /// </summary>
        public void ShowUpperLimit(string stLimit)
        {
            _bFromController = true;
            try
            {
                _textBoxCriticalUpperLimit.Text = stLimit;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Selects the named style color in the upper warning area picker.
        /// </summary>
        public void ShowMaxWarningColor(INamedStyleColor styleColor, int iColor)
        {
            _bFromController = true;
            try
            {
                _MaxWarningColorSelectionControl.SetSelectedNamedColor(styleColor, iColor);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// All five color pickers get the same style color set, and it has to be loaded before a
        /// named color can be selected in any of them.
        /// </summary>
        public void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors)
        {
            _bFromController = true;
            try
            {
                _curveLineParam.graphColorSelectionControl.SetStyleColors(styleColors);
                _curveAreaParam.graphColorSelectionControl.SetStyleColors(styleColors);
                _curveAreaFillColorSetting.styleColorSelectionControl.SetStyleColors(styleColors);

                _MinWarningColorSelectionControl.SetStyleColors(styleColors);
                _MaxWarningColorSelectionControl.SetStyleColors(styleColors);
            }
            finally
            {
                _bFromController = false;
            }

        }
        /// <summary>
        /// Sets the checkbox without reporting a change back.
        /// </summary>
        public void ShowDisplayVariableName(bool bDisplayVariableName)
        {
            _bFromController = true;
            try
            {
                _checkBoxDisplayVariableName.Checked = bDisplayVariableName;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shows the description without raising DescriptionChanged.
        /// </summary>
        public void ShowDescription(string stDescription)
        {
            _bFromController = true;
            try
            {
                _textBoxDescription.Text = stDescription;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Replaces the axis list. ShowAttacedYAxis treats the first entry as the choice for no
        /// attached axis, so the caller is expected to put that entry first.
        /// </summary>
        public void ShowYAxesDescriptions(ICollection<string> descriptions)
        {
            _bFromController = true;
            try
            {
                _cmbAttachedYAxis.Items.Clear();
                foreach (string description in descriptions)
                {
                    _cmbAttachedYAxis.Items.Add(description);
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// A null description selects index 0. Otherwise the search starts at index 1 and compares
        /// with Equals. For example, a text equal to item 2 selects index 2, and an unknown text
        /// falls back to index 0.
        /// </summary>
        public void ShowAttacedYAxis(string stYAxisDescription)
        {
            _bFromController = true;
            try
            {
                if (null == stYAxisDescription)
                {
                    _cmbAttachedYAxis.SelectedIndex = 0;
                }
                else
                {
                    int iIndex = 1;
                    bool found = false;
                    while (!found && iIndex < _cmbAttachedYAxis.Items.Count)
                    {
                        found = (_cmbAttachedYAxis.Items[iIndex].Equals(stYAxisDescription));
                        if (!found)
                        {
                            iIndex++;
                        }
                    }
                    if (!found)
                    {
                        // Not exist => select nothing
                        iIndex = 0;
                    }
                    _cmbAttachedYAxis.SelectedIndex = iIndex;
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Clears the list first. Curve types without a localized name are skipped, and these
        /// entries carry no icon.
        /// </summary>
        public void ShowCurveTypes(ICollection<ECurveType> curveTytes)
        {
            _bFromController = true;
            try
            {
                _cmbCurveType.Items.Clear();
                
                if (!_isTrend)
                {
                    foreach (ECurveType curveType in curveTytes)
                    {
                        string st = Utils.GetLocalizedName(curveType);
                        if (!string.IsNullOrEmpty(st))
                        {
                            IconComboBoxItem item = new IconComboBoxItem(st, null, curveType);
                            _cmbCurveType.Items.Add(item);
                        }
                    }
                }
                else
                {
                    // Trend mode offers only the Line curve type.
                    string st = Utils.GetLocalizedName(ECurveType.Line);
                    if (!string.IsNullOrEmpty(st))
                    {
                        IconComboBoxItem item = new IconComboBoxItem(st, null, ECurveType.Line);
                        _cmbCurveType.Items.Add(item);
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Selects the curve type, then mounts the matching parameter control in _panelColor.
        /// </summary>
        public void ShowCurveType(ECurveType curveType)
        {
            _bFromController = true;
            try
            {
                _cmbCurveType.SelectedIndex = (int)curveType;
            }
            finally
            {
                // Runs in finally so the mounted control matches the list even if setting the
                // index threw.
                this.SuspendLayout();

                try
                {
                    UserControl control = null;
                    // Reads the index back rather than trusting the parameter, so the mounted
                    // control follows what the list actually shows.
                    curveType = (ECurveType)_cmbCurveType.SelectedIndex;
                    switch (curveType)
                    {
                        case ECurveType.Line:                        
                            control = _curveLineParam;
                            break;
                        case ECurveType.Area:
                            control = _curveAreaParam;
                            break;
                    }

                    if (null != control)
                    {
                        // Resets the scroll position so the newly mounted control appears from its
                        // top. Clear only detaches the previous control, which is why OnDisposed
                        // disposes the detached ones.
                        _panelColor.VerticalScroll.Value = 0;
                        _panelColor.Controls.Clear();
                        _panelColor.Controls.Add(control);
                        _panelColor.Visible = true;
                    }
                    else
                    {
                        // Any other curve type hides the host panel.
                        _panelColor.Visible = false;                       
                    }
                }
                finally
                {
                    this.ResumeLayout();
                }
                
                // Cleared only after the layout swap, so events raised while swapping are not
                // reported to the controller.
                _bFromController = false;
            }
        }

        /// <summary>
        /// Same pattern as ShowCurveType, one level down: the fill type picks which fill control
        /// goes into the area control's own color panel.
        /// </summary>
        public void ShowFillingType(EFillingType fillType)
        {
            _bFromController = true;
            try
            {
                _curveAreaParam.cmbFillType.SelectedIndex = (int)fillType;
            }
            finally
            {
                this.SuspendLayout();

                try
                {
                    UserControl control = null;
                    // Read back from the list so the mounted fill control matches the visible
                    // choice.
                    fillType = (EFillingType)_curveAreaParam.cmbFillType.SelectedIndex;
                    switch (fillType)
                    {
                        case EFillingType.Color:
                            control = _curveAreaFillColorSetting;
                            break;
                        case EFillingType.Gradient:
                            control = _curveAreaFillGradientSetting;
                            break;
                    }

                    if (null != control)
                    {                   
                        _curveAreaParam.panelColor.Controls.Clear();                      
                        this._curveAreaParam.panelColor.Controls.Add(control);
                        _curveAreaParam.panelColor.Visible = true;
                    }
                    else
                    {
                        // A fill type other than Color or Gradient leaves the area control's color
                        // panel hidden.
                        _curveAreaParam.panelColor.Visible = false;
                    }
                }
                finally
                {
                    this.ResumeLayout();
                }

                _bFromController = false;
            }
        }

        /// <summary>
        /// The label and picker are enabled only while the use-color box is checked. The preview is
        /// then rebuilt, because the base color it uses depends on that box.
        /// </summary>
        public void ShowUseColor(bool status)
        {
            _bFromController = true;
            try
            {
                _curveAreaFillColorSetting.cbxColor.Checked = status;
                _curveAreaFillColorSetting.lbColor.Enabled = _curveAreaFillColorSetting.cbxColor.Checked;
                _curveAreaFillColorSetting.styleColorSelectionControl.Enabled = _curveAreaFillColorSetting.cbxColor.Checked;
                
                ShowCurveAreaFillAlphaColor(_curveAreaFillColorSetting.colorAlphaControl.Value);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Rebuilds the fill preview from an alpha value and a base color. The base color is the
        /// fill picker's color when use-color is checked, otherwise the area control's graph color.
        /// For example, an alpha of 128 with an unchecked box and a red graph color gives a
        /// half-transparent red. Color.FromArgb rejects alpha values outside 0 to 255.
        /// </summary>
        public void ShowCurveAreaFillAlphaColor(int value)
        {           
            _bFromController = true;
            try
            {
                Color filledcolor; 
                if (_curveAreaFillColorSetting.cbxColor.Checked)
                {
                    filledcolor = Color.FromArgb(value, _curveAreaFillColorSetting.styleColorSelectionControl.SelectedNamedColor.OriginalColor);
                }
                else
                {
                    filledcolor = Color.FromArgb(value, _curveAreaParam.graphColorSelectionControl.SelectedNamedColor.OriginalColor);
                }

                _curveAreaFillColorSetting.SetTranspColor(filledcolor);

            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shows the given gradient in the gradient control without reporting it back.
        /// </summary>
        public void ShowCurveAreaFillGradient(GradientView gradient)
        {
            _bFromController = true;
            try
            {
                _curveAreaFillGradientSetting.SetGradient(gradient);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Needs InitializeVariableSelection to have created the record condition editor.
        /// </summary>
        public void ShowRecordCondition(string stVariable)
        {
            _bFromController = true;
            try
            {
                _editorRecordCondition.Text = stVariable;
            }
            finally
            {
                _bFromController = false;
            }
        }

        #endregion IVariableSettingsControlModelListener Members

        #region Event Handlers

        /// <summary>
        /// Sends the trimmed text, so leading and trailing blanks never reach the controller.
        /// </summary>
        private void TraceVariable_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.VariableChanged(_editorTraceVariable.Text.Trim());
            }
        }
        /// <summary>
        /// Same as for the traced variable: the trimmed visibility variable text is forwarded.
        /// </summary>
        private void VisibilityVariable_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.VisibilityVariableChanged(_editorVisibilityVariable.Text.Trim());
            }
        }
        /// <summary>
        /// Trimmed record condition text, forwarded only for user edits.
        /// </summary>
        private void RecordCondition_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.RecordConditionChanged(_editorRecordCondition.Text.Trim());
            }
        }

        /// <summary>
        /// Forwards the user's toggle of the lower warning area.
        /// </summary>
        private void _checkBoxActivateMinWarningArea_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.ActivateMinWarningOptionChanged(_checkBoxActivateMinWarningArea.Checked);
            }
        }

        /// <summary>
        /// Forwards the user's toggle of the upper warning area.
        /// </summary>
        private void _checkBoxActivateMaxWarningArea_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.ActivateMaxWarningOptionChanged(_checkBoxActivateMaxWarningArea.Checked);
            }
        }

        /// <summary>
        /// One handler serves three pickers and dispatches by sender. The line and area graph
        /// pickers both report a graph color change, while the fill picker reports a fill color
        /// change.
        /// </summary>
        void GraphColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                if (sender == _curveLineParam.graphColorSelectionControl)
                {
                    _variableSettingsControlViewListener.GraphColorChanged(_curveLineParam.graphColorSelectionControl.SelectedNamedColor);
                }
                else if (sender == _curveAreaParam.graphColorSelectionControl)
                {
                    _variableSettingsControlViewListener.GraphColorChanged(_curveAreaParam.graphColorSelectionControl.SelectedNamedColor);
                }
                else if (_curveAreaFillColorSetting.styleColorSelectionControl == sender)
                {
                    _variableSettingsControlViewListener.FillColorChanged(_curveAreaFillColorSetting.styleColorSelectionControl.SelectedNamedColor);
                }
            }
        }

        /// <summary>
        /// Converts the list index back to a line type through a byte cast, the reverse of
        /// ShowLineType.
        /// </summary>
        private void _cbLineType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.LineTypeChanged((ELineType)(Byte)_curveLineParam.cmbLineType.SelectedIndex);
            }
        }

        /// <summary>
        /// Converts the index from whichever curve control raised the event back to a pen style,
        /// through Int16.
        /// </summary>
        private void cbLineStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                if (sender == _curveLineParam.cmbLineStyle)
                {
                    _variableSettingsControlViewListener.LineStyleChanged((EPenStyle)(Int16)_curveLineParam.cmbLineStyle.SelectedIndex);
                }
                else if (sender == _curveAreaParam.cmbLineStyle)
                {
                    _variableSettingsControlViewListener.LineStyleChanged((EPenStyle)(Int16)_curveAreaParam.cmbLineStyle.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Adds 1 to the index to get the width, so index 0 is reported as width 1, matching
        /// ShowLineWidth.
        /// </summary>
        private void cbLineWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                if(sender == _curveLineParam.cmbLineWidth)
                {
                    _variableSettingsControlViewListener.LineWidthChanged((byte)(_curveLineParam.cmbLineWidth.SelectedIndex + 1));
                }
                else if (sender == _curveAreaParam.cmbLineWidth)
                {
                    _variableSettingsControlViewListener.LineWidthChanged((byte)(_curveAreaParam.cmbLineWidth.SelectedIndex + 1));
                }
            }
        }

        /// <summary>
        /// Point type is recovered from the index of the list that raised the event.
        /// </summary>
        private void cbPointType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                if (sender == _curveLineParam.cmbPointType)
                {
                    _variableSettingsControlViewListener.PointTypeChanged((EPointTypeDisplay)(Byte)_curveLineParam.cmbPointType.SelectedIndex);
                }
                else if (sender == _curveAreaParam.cmbPointType)
                {
                    _variableSettingsControlViewListener.PointTypeChanged((EPointTypeDisplay)(Byte)_curveAreaParam.cmbPointType.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Reports the lower warning color as the named style color selected in the picker.
        /// </summary>
        private void _colorPickerMinWarningColor_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                INamedStyleColor styleColor = _MinWarningColorSelectionControl.SelectedNamedColor;
                _variableSettingsControlViewListener.MinWarningColorChanged(styleColor);
            }
        }

        /// <summary>
        /// Reports the upper warning color the same way.
        /// </summary>
        private void _colorPickerMaxWarningColor_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                INamedStyleColor styleColor = _MaxWarningColorSelectionControl.SelectedNamedColor;
                _variableSettingsControlViewListener.MaxWarningColorChanged(styleColor);
            }
        }

        /// <summary>
        /// Each keystroke sends the current trimmed lower limit text.
        /// </summary>
        private void _textBoxCriticalLowerLimit_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.LowerLimitChanged(_textBoxCriticalLowerLimit.Text.Trim());
            }
        }

        /// <summary>
        /// Each keystroke sends the current trimmed upper limit text.
        /// </summary>
        private void _textBoxCriticalUpperLimit_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.UpperLimitChanged(_textBoxCriticalUpperLimit.Text.Trim());
            }
        }

        /// <summary>
        /// Index-to-enum conversion through byte, the reverse of ShowSignal.
        /// </summary>
        private void _cbSignal_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                ESignal eSignal = (ESignal)(Byte)_cbSignal.SelectedIndex;
                _variableSettingsControlViewListener.SignalChanged(eSignal);
            }
        }

        /// <summary>
        /// Passes this control and the editor position, so the controller knows which editor the
        /// input assistant should fill.
        /// </summary>
        private void _btLauchInputAssistant_Click(object sender, EventArgs e)
        {
            _variableSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.LauchInputAssistantVariable);
        }

        /// <summary>
        /// Same request, for the visibility variable editor.
        /// </summary>
        private void _btLauchInputAssistantVisibility_Click(object sender, EventArgs e)
        {
            _variableSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.LauchInputAssistantVisibilityVariable);
        }

        /// <summary>
        /// Same request, for the record condition editor.
        /// </summary>
        private void _btLaunchInputAssistantRecordCondition_Click(object sender, EventArgs e)
        {
            _variableSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.LauchInputAssistantRecordCondition);
        }        

        /// <summary>
        /// F2 opens the input assistant for the editor that has focus. Only the variable and
        /// visibility editors have a branch here, so F2 in the record condition editor does
        /// nothing.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.F2 == e.KeyCode)
            {
                if(sender == _editorTraceVariable)
                {
                    _variableSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.LauchInputAssistantVariable);
                }
                else if(sender == _editorVisibilityVariable)
                {
                    _variableSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.LauchInputAssistantVisibilityVariable);
                }
            }
        }

        /// <summary>
        /// Forwards the checkbox state for showing the variable name.
        /// </summary>
        private void _checkBoxDisplayVariableName_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.DisplayVariableNameChanged(_checkBoxDisplayVariableName.Checked);
            }
        }

        /// <summary>
        /// Sends the untrimmed text on each change with false as the second argument; the
        /// focus-loss handler sends the same text with true.
        /// </summary>
        private void _textBoxDescription_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.DescriptionChanged(_textBoxDescription.Text, false);
            }
        }

        /// <summary>
        /// Focus loss sends the text again with true, giving the controller a separate signal that
        /// editing is done.
        /// </summary>
        private void _textBoxDescription_LostFocus(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.DescriptionChanged(_textBoxDescription.Text, true);
            }
        }

        /// <summary>
        /// Index 0, and -1 when nothing is selected, both report null, meaning no attached axis.
        /// Higher indexes report that entry's text.
        /// </summary>
        private void _cmbAttachedYAxis_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                string stYAxisDescription = null;
                if (0 < _cmbAttachedYAxis.SelectedIndex)
                {
                    stYAxisDescription = _cmbAttachedYAxis.Items[_cmbAttachedYAxis.SelectedIndex] as string;
                }
                _variableSettingsControlViewListener.AttacedYAxisChanged(stYAxisDescription);
            }
        }

        /// <summary>
        /// The list index is cast straight to a curve type, matching ShowCurveType's use of the
        /// enum value as the index.
        /// </summary>
        private void cmbCurveType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.CurveTypeChanged((ECurveType)_cmbCurveType.SelectedIndex);
            }
        }

        /// <summary>
        /// Same direct index cast, for the area fill type.
        /// </summary>
        private void cmbFillType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.FillingTypeChanged((EFillingType)_curveAreaParam.cmbFillType.SelectedIndex);
            }
        }

        /// <summary>
        /// Forwards the use-color checkbox state.
        /// </summary>
        void CbxUseColor_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.UseColorChanged(_curveAreaFillColorSetting.cbxColor.Checked);
            }
        }
        /// <summary>
        /// Forwards the new alpha value of the fill color control.
        /// </summary>
        void ColorAlphaControl_ValueChanged(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                _variableSettingsControlViewListener.CurveAreaFillAlphaColorChanged(_curveAreaFillColorSetting.colorAlphaControl.Value);
            }
        }
        /// <summary>
        /// Opens the gradient editor dialog. Only when it closes with OK is the edited gradient
        /// shown again and sent to the controller; other dialog results change nothing.
        /// </summary>
        private void OnClickGradientEdit(object sender, EventArgs e)
        {
            if (!_bFromController && (null != _variableSettingsControlViewListener))
            {
                if (DialogResult.OK == _curveAreaFillGradientSetting.GadientEdit())
                {
                    _curveAreaFillGradientSetting.SetGradient(_curveAreaFillGradientSetting.Gradient);
                    _variableSettingsControlViewListener.CurveAreaFillGradientChanged(_curveAreaFillGradientSetting.Gradient);
                }
            }
        }

        /// <summary>
        /// Disposes the four code-built sub-controls, which may not be in the control tree at this
        /// point. Setting each to null makes a second notification do nothing.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            if (_curveLineParam != null)
            {
                _curveLineParam.Dispose();

                _curveLineParam = null;
            }

            if (_curveAreaParam != null)
            {
                _curveAreaParam.Dispose();

                _curveAreaParam = null;
            }

            if (_curveAreaFillColorSetting != null)
            {
                _curveAreaFillColorSetting.Dispose();

                _curveAreaFillColorSetting = null;
            }

            if (_curveAreaFillGradientSetting != null)
            {
                _curveAreaFillGradientSetting.Dispose();

                _curveAreaFillGradientSetting = null;
            }
        }

        #endregion Event Handlers
    }
}
