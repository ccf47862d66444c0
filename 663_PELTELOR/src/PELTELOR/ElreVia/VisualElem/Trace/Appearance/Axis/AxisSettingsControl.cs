/*
 * Builds the WinForms panel that edits one trace axis: the scale mode (auto, fixed or fixed
 * length), minimum and maximum in IEC text editors, length, grid and grid color, a description
 * flag and text, tick-mark spacing and subdivisions, and the label font. It is the view half of a
 * view/controller pair. The controller pushes values and states in through the Show, SetVisible,
 * SetEnabled and ShowError methods, and user edits flow back as calls on the controller. Both
 * directions share the _bFromController flag, which mutes change events while the controller
 * writes. Call Initialize first, then InitializeVariableSelection, then read Controller; edits are
 * forwarded only after that.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.VisualStyles;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.IECTextEditor;
    using PELTELOR.ElreVia.VisualElem.Trace.Common;
    using PELTELOR.ElreVia.VisualElem.Trace.Objects;
    using PELTELOR.ElreVia.DataSourcesObject;

    /// <summary>
    /// Instanzen dieser Klasse konfigurieren einen X- oder einen Y-Achsentyp der Trace.
    /// </summary>
    internal sealed class AxisSettingsControl : UserControl, IAxisSettingsControlModelListener
    {
        /// <summary>
        /// Instanz des Controllers für <see cref="AxisSettingsControl">AxisSettingsControls</see>.
        /// Wird in <see cref="Controller"/> instanziiert.
        /// </summary>
        private IAxisSettingsControlViewListener _axisSettingsControlViewListener;

        /// <summary>
        /// Die Memento-Instanz.
        /// </summary>
        private ITraceMgrPacket _traceMgrPacketWorkingCopy;

        /// <summary>
        /// Die Zykluszeit der Task (in Mikrosekunden), die die Trace ausführt. Kann <c>null</c> (bei Fehlern) sein.
        /// </summary>
        private ulong? _ulTaskCycleTimeMicros;

        /// <summary>
        /// Projekthandle.
        /// </summary>
        private int _iProjectHandle;

        /// <summary>
        /// Visualisierungs-GUID.
        /// </summary>
        private Guid _gdVisualization;

        /// <summary>
        /// Aufrufer dieses Dialogs.
        /// </summary>
        private ETraceMgrPacketConsumer _eConsumer;

        /// <summary>
        /// Anwendungs-GUID.
        /// </summary>
        private Guid _gdApplication;

        /// <summary>
        /// DataSource object; null means the object isn't persistent (i.e. old-fashioned)
        /// </summary>
        private IDataSourceObject _dataSource;

        /// <summary>
        /// Zeigt ob wir von der Konrollerseite kommen.
        /// </summary>
        private bool _bFromController;

        private GroupBox m_gpTickMarks;
        private IntegerTextBox m_tbTickMarkSubdivisions;
        private TextBox m_tbTickMarkDistance;
        private Label m_lbTickMarkSubdivisions;
        private Label m_lbTickMarkDistance;
        private CheckBox m_cbFixedSpacing;
        private StyleColorSelectionControl m_GridColorSelectionControl;
        private StyleFontSelectionControl m_FontSelectionControl;
        private Label m_lbFont;
        /// <summary>
        /// Created on demand by InitializeVariableSelection inside _panelMinVal and _panelMaxVal
        /// and null until then. SetVisible, SetEnabled and ShowMinimumValue or ShowMaximumValue for
        /// these positions need that call to have run first.
        /// </summary>
        private ISingleLineIECTextEditor3 _editorMinVal;
        private ISingleLineIECTextEditor3 _editorMaxVal;
        /// <summary>
        /// Each panel only hosts one editor; visibility, enabling and error icons for the minimum
        /// and maximum are applied to the panel together with its editor.
        /// </summary>
        private Panel _panelMinVal;
        private Button _btLaunchInputAssistantMinVal;
        private Panel _panelMaxVal;
        private Button _btLaunchInputAssistantMaxVal;
        private IContainer components;
        private GroupBox m_gpMode;
        private RadioButton m_rbAuto;
        private RadioButton m_rbFixed;
        private RadioButton m_rbFixedLength;
        private PELTELOR.ElreVia.Controls.Controls.TextBoxCue m_tbDesc;
        private TextBox m_tbLength;
        private Label m_lbMax;
        private Label m_lbMin;
        private CheckBox m_cbGrid;
        private CheckBox m_cbDesc;
        private Label m_lbLength;
        /// <summary>
        /// Built on the components container, so Dispose releases it together with that container.
        /// </summary>
        private ErrorProvider m_errorProvider;
        private List<Control> m_errorCtrls;

        /// <summary>
        /// Releases the designer container, which owns the ErrorProvider; the base UserControl
        /// disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null when InitializeComponent never ran, as with the parameterless
            // constructor used without Initialize.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every child control, takes sizes, positions and texts from the resource file
        /// through ApplyResources, and wires each change or click event to the handlers below.
        /// Layout is suspended while controls are added and resumed at the end, so positions are
        /// computed once. The ErrorProvider is wrapped in BeginInit and EndInit for the same
        /// reason. Runs from Initialize, not from a constructor, so the panels and text boxes exist
        /// only after Initialize.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxisSettingsControl));
            this.m_gpMode = new System.Windows.Forms.GroupBox();
            this.m_rbAuto = new System.Windows.Forms.RadioButton();
            this.m_rbFixed = new System.Windows.Forms.RadioButton();
            this.m_rbFixedLength = new System.Windows.Forms.RadioButton();
            this.m_tbDesc = new PELTELOR.ElreVia.Controls.Controls.TextBoxCue();
            this.m_tbLength = new System.Windows.Forms.TextBox();
            this.m_lbMax = new System.Windows.Forms.Label();
            this.m_lbMin = new System.Windows.Forms.Label();
            this.m_cbGrid = new System.Windows.Forms.CheckBox();
            this.m_cbDesc = new System.Windows.Forms.CheckBox();
            this.m_lbLength = new System.Windows.Forms.Label();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_tbTickMarkDistance = new System.Windows.Forms.TextBox();
            this.m_gpTickMarks = new System.Windows.Forms.GroupBox();
            this.m_lbTickMarkSubdivisions = new System.Windows.Forms.Label();
            this.m_lbTickMarkDistance = new System.Windows.Forms.Label();
            this.m_cbFixedSpacing = new System.Windows.Forms.CheckBox();
            this.m_lbFont = new System.Windows.Forms.Label();
            this._panelMinVal = new System.Windows.Forms.Panel();
            this._btLaunchInputAssistantMinVal = new System.Windows.Forms.Button();
            this._panelMaxVal = new System.Windows.Forms.Panel();
            this._btLaunchInputAssistantMaxVal = new System.Windows.Forms.Button();
            this.m_FontSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleFontSelectionControl();
            this.m_GridColorSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
            this.m_tbTickMarkSubdivisions = new PELTELOR.ElreVia.VisualElem.Trace.Common.IntegerTextBox();
            this.m_gpMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.m_gpTickMarks.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_gpMode
            // 
            resources.ApplyResources(this.m_gpMode, "m_gpMode");
            this.m_gpMode.Controls.Add(this.m_rbAuto);
            this.m_gpMode.Controls.Add(this.m_rbFixed);
            this.m_gpMode.Controls.Add(this.m_rbFixedLength);
            this.m_gpMode.Name = "m_gpMode";
            this.m_gpMode.TabStop = false;
            // 
            // m_rbAuto
            // 
            resources.ApplyResources(this.m_rbAuto, "m_rbAuto");
            this.m_errorProvider.SetIconAlignment(this.m_rbAuto, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbAuto.IconAlignment"))));
            this.m_rbAuto.Name = "m_rbAuto";
            this.m_rbAuto.TabStop = true;
            this.m_rbAuto.UseVisualStyleBackColor = true;
            this.m_rbAuto.CheckedChanged += new System.EventHandler(this.m_rbAuto_CheckedChanged);
            // 
            // m_rbFixed
            // 
            resources.ApplyResources(this.m_rbFixed, "m_rbFixed");
            this.m_errorProvider.SetIconAlignment(this.m_rbFixed, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbFixed.IconAlignment"))));
            this.m_rbFixed.Name = "m_rbFixed";
            this.m_rbFixed.TabStop = true;
            this.m_rbFixed.UseVisualStyleBackColor = true;
            this.m_rbFixed.CheckedChanged += new System.EventHandler(this.m_rbFixed_CheckedChanged);
            // 
            // m_rbFixedLength
            // 
            resources.ApplyResources(this.m_rbFixedLength, "m_rbFixedLength");
            this.m_errorProvider.SetIconAlignment(this.m_rbFixedLength, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbFixedLength.IconAlignment"))));
            this.m_rbFixedLength.Name = "m_rbFixedLength";
            this.m_rbFixedLength.TabStop = true;
            this.m_rbFixedLength.UseVisualStyleBackColor = true;
            this.m_rbFixedLength.CheckedChanged += new System.EventHandler(this.m_rbFixedLength_CheckedChanged);
            // 
            // m_tbDesc
            // 
            resources.ApplyResources(this.m_tbDesc, "m_tbDesc");
            this.m_tbDesc.CueText = "";
            this.m_errorProvider.SetIconAlignment(this.m_tbDesc, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbDesc.IconAlignment"))));
            this.m_tbDesc.Name = "m_tbDesc";
            this.m_tbDesc.ShowEvenIfFocused = true;
            this.m_tbDesc.TextChanged += new System.EventHandler(this.m_tbDesc_TextChanged);
            // 
            // m_tbLength
            // 
            resources.ApplyResources(this.m_tbLength, "m_tbLength");
            this.m_errorProvider.SetIconAlignment(this.m_tbLength, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbLength.IconAlignment"))));
            this.m_tbLength.Name = "m_tbLength";
            this.m_tbLength.TextChanged += new System.EventHandler(this.m_tbLength_TextChanged);
            // 
            // m_lbMax
            // 
            resources.ApplyResources(this.m_lbMax, "m_lbMax");
            this.m_lbMax.Name = "m_lbMax";
            // 
            // m_lbMin
            // 
            resources.ApplyResources(this.m_lbMin, "m_lbMin");
            this.m_lbMin.Name = "m_lbMin";
            // 
            // m_cbGrid
            // 
            resources.ApplyResources(this.m_cbGrid, "m_cbGrid");
            this.m_cbGrid.Name = "m_cbGrid";
            this.m_cbGrid.CheckedChanged += new System.EventHandler(this.m_cbGrid_CheckedChanged);
            // 
            // m_cbDesc
            // 
            resources.ApplyResources(this.m_cbDesc, "m_cbDesc");
            this.m_cbDesc.Name = "m_cbDesc";
            this.m_cbDesc.CheckedChanged += new System.EventHandler(this.m_cbDesc_CheckedChanged);
            // 
            // m_lbLength
            // 
            resources.ApplyResources(this.m_lbLength, "m_lbLength");
            this.m_lbLength.Name = "m_lbLength";
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // m_tbTickMarkDistance
            // 
            resources.ApplyResources(this.m_tbTickMarkDistance, "m_tbTickMarkDistance");
            this.m_errorProvider.SetIconAlignment(this.m_tbTickMarkDistance, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbTickMarkDistance.IconAlignment"))));
            this.m_tbTickMarkDistance.Name = "m_tbTickMarkDistance";
            this.m_tbTickMarkDistance.TextChanged += new System.EventHandler(this.m_tbTickMarkDistance_TextChanged);
            // 
            // m_gpTickMarks
            // 
            resources.ApplyResources(this.m_gpTickMarks, "m_gpTickMarks");
            this.m_gpTickMarks.Controls.Add(this.m_tbTickMarkSubdivisions);
            this.m_gpTickMarks.Controls.Add(this.m_tbTickMarkDistance);
            this.m_gpTickMarks.Controls.Add(this.m_lbTickMarkSubdivisions);
            this.m_gpTickMarks.Controls.Add(this.m_lbTickMarkDistance);
            this.m_gpTickMarks.Controls.Add(this.m_cbFixedSpacing);
            this.m_gpTickMarks.Name = "m_gpTickMarks";
            this.m_gpTickMarks.TabStop = false;
            // 
            // m_lbTickMarkSubdivisions
            // 
            resources.ApplyResources(this.m_lbTickMarkSubdivisions, "m_lbTickMarkSubdivisions");
            this.m_lbTickMarkSubdivisions.Name = "m_lbTickMarkSubdivisions";
            // 
            // m_lbTickMarkDistance
            // 
            resources.ApplyResources(this.m_lbTickMarkDistance, "m_lbTickMarkDistance");
            this.m_lbTickMarkDistance.Name = "m_lbTickMarkDistance";
            // 
            // m_cbFixedSpacing
            // 
            resources.ApplyResources(this.m_cbFixedSpacing, "m_cbFixedSpacing");
            this.m_cbFixedSpacing.Name = "m_cbFixedSpacing";
            this.m_cbFixedSpacing.UseVisualStyleBackColor = true;
            this.m_cbFixedSpacing.CheckedChanged += new System.EventHandler(this.m_cbFixedSpacing_CheckedChanged);
            // 
            // m_lbFont
            // 
            resources.ApplyResources(this.m_lbFont, "m_lbFont");
            this.m_lbFont.Name = "m_lbFont";
            // 
            // _panelMinVal
            // 
            resources.ApplyResources(this._panelMinVal, "_panelMinVal");
            this._panelMinVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._panelMinVal.Name = "_panelMinVal";
            // 
            // _btLaunchInputAssistantMinVal
            // 
            resources.ApplyResources(this._btLaunchInputAssistantMinVal, "_btLaunchInputAssistantMinVal");
            this._btLaunchInputAssistantMinVal.Name = "_btLaunchInputAssistantMinVal";
            this._btLaunchInputAssistantMinVal.Click += new System.EventHandler(this._btLaunchInputAssistantMinVal_Click);
            // 
            // _panelMaxVal
            // 
            resources.ApplyResources(this._panelMaxVal, "_panelMaxVal");
            this._panelMaxVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._panelMaxVal.Name = "_panelMaxVal";
            // 
            // _btLaunchInputAssistantMaxVal
            // 
            resources.ApplyResources(this._btLaunchInputAssistantMaxVal, "_btLaunchInputAssistantMaxVal");
            this._btLaunchInputAssistantMaxVal.Name = "_btLaunchInputAssistantMaxVal";
            this._btLaunchInputAssistantMaxVal.Click += new System.EventHandler(this._btLaunchInputAssistantMaxVal_Click);
            // 
            // m_FontSelectionControl
            // 
            resources.ApplyResources(this.m_FontSelectionControl, "m_FontSelectionControl");
            this.m_FontSelectionControl.Name = "m_FontSelectionControl";
            this.m_FontSelectionControl.SelectedFontChanged += new System.EventHandler(this.m_FontSelectionControl_SelectedFontChanged);
            // 
            // m_GridColorSelectionControl
            // 
            resources.ApplyResources(this.m_GridColorSelectionControl, "m_GridColorSelectionControl");
            this.m_GridColorSelectionControl.Name = "m_GridColorSelectionControl";
            this.m_GridColorSelectionControl.ToolTip = "";
            this.m_GridColorSelectionControl.SelectedColorChanged += new System.EventHandler(this.m_colorPickerGrid_SelectedColorChanged);
            // 
            // m_tbTickMarkSubdivisions
            // 
            this.m_tbTickMarkSubdivisions.AllowNegativeValues = false;
            resources.ApplyResources(this.m_tbTickMarkSubdivisions, "m_tbTickMarkSubdivisions");
            this.m_errorProvider.SetIconAlignment(this.m_tbTickMarkSubdivisions, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbTickMarkSubdivisions.IconAlignment"))));
            this.m_tbTickMarkSubdivisions.Name = "m_tbTickMarkSubdivisions";
            this.m_tbTickMarkSubdivisions.TextChanged += new System.EventHandler(this.m_tbTickMarkSubdivisions_TextChanged);
            // 
            // AxisSettingsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._panelMaxVal);
            this.Controls.Add(this._btLaunchInputAssistantMaxVal);
            this.Controls.Add(this._panelMinVal);
            this.Controls.Add(this._btLaunchInputAssistantMinVal);
            this.Controls.Add(this.m_FontSelectionControl);
            this.Controls.Add(this.m_lbFont);
            this.Controls.Add(this.m_GridColorSelectionControl);
            this.Controls.Add(this.m_gpTickMarks);
            this.Controls.Add(this.m_gpMode);
            this.Controls.Add(this.m_tbDesc);
            this.Controls.Add(this.m_tbLength);
            this.Controls.Add(this.m_lbMax);
            this.Controls.Add(this.m_lbMin);
            this.Controls.Add(this.m_cbGrid);
            this.Controls.Add(this.m_cbDesc);
            this.Controls.Add(this.m_lbLength);
            resources.ApplyResources(this, "$this");
            this.Name = "AxisSettingsControl";
            this.m_gpMode.ResumeLayout(false);
            this.m_gpMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.m_gpTickMarks.ResumeLayout(false);
            this.m_gpTickMarks.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Offizieller Konstruktor (stellt für den Designer bereit).
        /// </summary>
        public AxisSettingsControl()
        {
        }

        /// <summary>
        /// Der Konstruktor.
        /// </summary>
        /// <param name="traceMgrPacketWorkingCopy">Die Trace-Memento-Instanz.</param>
        /// <param name="ulTaskCycleTimeMicros">Die Zykluszeit der Task, die die Trace ausführt (in Mikrosekunden). Kann <c>null</c> (bei Fehlern) sein.</param>
        /// <param name="iProjectHandle">Projekthandle.</param>
        /// <param name="gdVisualization">Visualisierungs-GUID.</param>
        /// <param name="eConsumer">Aufrufer dieses Dialogs.</param>
        /// <param name="gdApplication">Anwendungs-GUID.</param>
        internal AxisSettingsControl(ITraceMgrPacket traceMgrPacketWorkingCopy, ulong? ulTaskCycleTimeMicros, int iProjectHandle, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer, Guid gdApplication)
        {
            // Passes a null data source, which the field comment treats as the non-persistent
            // case.
            Initialize(traceMgrPacketWorkingCopy, ulTaskCycleTimeMicros, iProjectHandle, gdVisualization, eConsumer, gdApplication, null);
        }

        /// <summary>
        /// Stores the context that the controller is later built from, then creates the child
        /// controls. The parameterless constructor skips this, so such an instance has no controls
        /// until Initialize is called. The fields must be set before Controller is first read,
        /// because the controller captures them once.
        /// </summary>
        internal void Initialize(ITraceMgrPacket traceMgrPacketWorkingCopy, ulong? ulTaskCycleTimeMicros, int iProjectHandle, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer, Guid gdApplication, IDataSourceObject dataSource)
        {
            _traceMgrPacketWorkingCopy = traceMgrPacketWorkingCopy;
            _ulTaskCycleTimeMicros = ulTaskCycleTimeMicros;
            _iProjectHandle = iProjectHandle;
            _gdVisualization = gdVisualization;
            _eConsumer = eConsumer;
            _gdApplication = gdApplication;
            _dataSource = dataSource;
            m_errorCtrls = new List<Control>();
            // Must run before InitializeVariableSelection, which places the editors inside the two
            // panels created here.
            InitializeComponent();
        }

        /// <summary>
        /// Creates the minimum and maximum IEC editors inside their panels and routes their text
        /// changes to MinVariable_TextChanged and MaxVariable_TextChanged. An editor is created
        /// only while still null. A second call therefore keeps the first editors and ignores new
        /// categories or a new callback.
        /// </summary>
        public void InitializeVariableSelection(IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback, EAxis eAxis)
        {
            // For the time axis, the editors get no input-assistant categories, no IntelliSense
            // callback and no F2 handler; every other axis gets all three.
            bool bIsTimeAxis = eAxis == EAxis.TimeAxis;

            if (_editorMinVal == null)
            {
                _editorMinVal = Utils.CreateIECEditor(this._panelMinVal, new EventHandler(this.MinVariable_TextChanged), true, bIsTimeAxis ? null : inputAssistantCategories, bIsTimeAxis ? null : callback);
                if (!bIsTimeAxis)
                    _editorMinVal.KeyDown += OnKeyDown;
            }

            if (_editorMaxVal == null)
            {
                _editorMaxVal = Utils.CreateIECEditor(this._panelMaxVal, new EventHandler(this.MaxVariable_TextChanged), true, bIsTimeAxis ? null : inputAssistantCategories, bIsTimeAxis ? null : callback);
                if (!bIsTimeAxis)
                    _editorMaxVal.KeyDown += OnKeyDown;
            }
        }

        /// <summary>
        /// F2 in either editor asks the controller to open the input assistant for that editor, the
        /// same request the buttons beside the panels send. The sender is compared by reference to
        /// tell the minimum from the maximum, and other keys and senders are ignored.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.F2 == e.KeyCode)
            {
                if (sender == _editorMinVal)
                    _axisSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.Minimum);
                else if (sender == _editorMaxVal)
                    _axisSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.Maximum);
            }
        }

        /// <summary>
        /// Ruft den Controller ab. Wird er hier zum 1. Mal gebraucht, dann wird er erstellt.
        /// </summary>
        internal IAxisSettingsControlViewListener Controller
        {
            get
            {
                // The controller is created on the first read from this view and the stored
                // context, and later reads return the same instance. Until then the field stays
                // null, and every change handler below returns without forwarding, so edits made
                // before the first read are not reported.
                if (_axisSettingsControlViewListener == null)
                    _axisSettingsControlViewListener = new AxisSettingsControlController(this, _traceMgrPacketWorkingCopy, _ulTaskCycleTimeMicros, _iProjectHandle, _gdVisualization, _eConsumer, _gdApplication, _dataSource);

                return _axisSettingsControlViewListener;
            }
        }

        #region IAxisSettingsControlModelListener

        /// <summary>
        /// Setzt die Sichtbarkeit des ViewElements.
        /// </summary>
        /// <param name="editorPosition">ViewElement</param>
        /// <param name="bVisible">Sichtbar oder nicht</param>
        public void SetVisible(EditorPosition editorPosition, bool bVisible)
        {
            // Maps a logical editor position to the controls that show it; positions without a
            // case here, such as GridColor or FixedSpacing, leave the view unchanged.
            switch (editorPosition)
            {
                case EditorPosition.DisplayMode:
                    // Only hiding is handled; passing true for DisplayMode leaves the group and
                    // its buttons as they are.
                    if (!bVisible)
                    {
                        m_gpMode.Visible = false;
                        m_rbAuto.Visible = false;
                        m_rbFixed.Visible = false;
                        m_rbFixedLength.Visible = false;
                    }
                    break;
                case EditorPosition.FixedLength:
                    m_rbFixedLength.Visible = bVisible;
                    if (!bVisible)
                    {
                        // Moves the Fixed button into the place of the hidden FixedLength button
                        // so the group shows no gap. Showing FixedLength again does not move Fixed
                        // back.
                        m_rbFixed.Location = m_rbFixedLength.Location;
                    }
                    break;
                case EditorPosition.Minimum:
                    // Label, host panel, editor and assistant button are switched together; the
                    // editor must already exist.
                    m_lbMin.Visible = bVisible;
                    _panelMinVal.Visible = bVisible;
                    ((Control)_editorMinVal).Visible = bVisible;
                    _btLaunchInputAssistantMinVal.Visible = bVisible;
                    break;
                case EditorPosition.Maximum:
                    m_lbMax.Visible = bVisible;
                    _panelMaxVal.Visible = bVisible;
                    ((Control)_editorMaxVal).Visible = bVisible;
                    _btLaunchInputAssistantMaxVal.Visible = bVisible;
                    break;
                case EditorPosition.MinimumButton:
                    // Switches only the assistant button, so the editor can stay visible without
                    // it.
                    _btLaunchInputAssistantMinVal.Visible = bVisible;
                    break;
                case EditorPosition.MaximumButton:
                    _btLaunchInputAssistantMaxVal.Visible = bVisible;
                    break;
                case EditorPosition.Length:
                    m_lbLength.Visible = bVisible;
                    m_tbLength.Visible = bVisible;
                    break;
                case EditorPosition.DescriptionAvailable:
                    m_cbDesc.Visible = bVisible;
                    break;
                case EditorPosition.DescriptionText:
                    m_tbDesc.Visible = bVisible;
                    break;
                case EditorPosition.TickMarks:
                    m_gpTickMarks.Visible = bVisible;
                    break;
            }
        }


        /// <summary>
        /// Setzt die Editierbarkeit des ViewElements.
        /// </summary>
        /// <param name="editorPosition">ViewElement</param>
        /// <param name="bEnable">Editierbar oder nicht</param>
        public void SetEnabled(EditorPosition editorPosition, bool bEnable)
        {
            // The minimum and maximum editors are made read-only rather than disabled, while their
            // panels, buttons and labels are disabled. Positions without a case, such as
            // DisplayMode, change nothing.
            switch (editorPosition)
            {
                case EditorPosition.Minimum:
                    // ReadOnly also makes ShowMinimumValue skip writing into this editor.
                    _editorMinVal.ReadOnly = !bEnable;
                    _panelMinVal.Enabled = bEnable;
                    _btLaunchInputAssistantMinVal.Enabled = bEnable;
                    m_lbMin.Enabled = bEnable;
                    break;
                case EditorPosition.Maximum:
                    _editorMaxVal.ReadOnly = !bEnable;
                    _panelMaxVal.Enabled = bEnable;
                    _btLaunchInputAssistantMaxVal.Enabled = bEnable;
                    m_lbMax.Enabled = bEnable;
                    break;
                case EditorPosition.Length:
                    m_tbLength.Enabled = bEnable;
                    m_lbLength.Enabled = bEnable;
                    break;
                case EditorPosition.GridColor:
                    m_GridColorSelectionControl.Enabled = bEnable;
                    break;
                case EditorPosition.DescriptionText:
                    m_tbDesc.Enabled = bEnable;
                    break;
                case EditorPosition.TickMarks:
                    // A disabled group box shows every control inside it as disabled, whatever the
                    // fixed-spacing, distance and subdivision controls are set to.
                    m_gpTickMarks.Enabled = bEnable;
                    break;
                case EditorPosition.FixedSpacing:
                    m_cbFixedSpacing.Enabled = bEnable;
                    break;
                case EditorPosition.TickMarkDistance:
                    m_tbTickMarkDistance.Enabled = bEnable;
                    m_lbTickMarkDistance.Enabled = bEnable;
                    break;
                case EditorPosition.TickMarkSubdivisions:
                    m_tbTickMarkSubdivisions.Enabled = bEnable;
                    m_lbTickMarkSubdivisions.Enabled = bEnable;
                    break;
            }
        }
        /// <summary>
        /// Es ist ein Fehler aufgetreten. Die Oberfläche zeigt die Fehlermeldung an. 
        /// </summary>
        /// <param name="editorPosition">ViewElement</param>
        /// <param name="stErrorMsg">Fehlermeldung</param>
        public void ShowError(EditorPosition editorPosition, string stErrorMsg)
        {
            // Attaches the message to the control for the position and places the icon at its
            // middle left. For the minimum and maximum, the host panel carries the error rather
            // than the editor. An empty message clears the icon, as ErrorProvider does for empty
            // strings; positions without a case show nothing.
            switch (editorPosition)
            {
                case EditorPosition.Minimum:
                    m_errorProvider.SetError(_panelMinVal, stErrorMsg);
                    m_errorProvider.SetIconAlignment(this._panelMinVal, ErrorIconAlignment.MiddleLeft);
                    break;
                case EditorPosition.Maximum:
                    m_errorProvider.SetError(_panelMaxVal, stErrorMsg);
                    m_errorProvider.SetIconAlignment(this._panelMaxVal, ErrorIconAlignment.MiddleLeft);
                    break;
                case EditorPosition.Length:
                    m_errorProvider.SetError(this.m_tbLength, stErrorMsg);
                    m_errorProvider.SetIconAlignment(this.m_tbLength, ErrorIconAlignment.MiddleLeft);
                    break;
                case EditorPosition.TickMarkDistance:
                    m_errorProvider.SetError(this.m_tbTickMarkDistance, stErrorMsg);
                    m_errorProvider.SetIconAlignment(this.m_tbTickMarkDistance, ErrorIconAlignment.MiddleLeft);
                    break;
                case EditorPosition.TickMarkSubdivisions:
                    m_errorProvider.SetError(this.m_tbTickMarkSubdivisions, stErrorMsg);
                    m_errorProvider.SetIconAlignment(this.m_tbTickMarkSubdivisions, ErrorIconAlignment.MiddleLeft);
                    break;
            }
        }

        /// <summary>
        /// Anzeige des Anzeigemodus. 
        /// </summary>
        /// <param name="eAxisScaleMode">Anzeigemodus</param>
        public void ShowDisplayMode(EAxisScaleMode eAxisScaleMode)
        {
            // The flag mutes the CheckedChanged handlers, so setting the buttons does not send
            // DisplayModeChanged back to the controller; finally resets it even if a setter
            // throws. Every Show method below uses the same pattern.
            this._bFromController = true;
            try
            {
                // All three buttons are assigned, so for Fixed only m_rbFixed ends up checked. A
                // value matching none of the three leaves all of them unchecked.
                this.m_rbAuto.Checked = (EAxisScaleMode.Auto == eAxisScaleMode);
                this.m_rbFixed.Checked = (EAxisScaleMode.Fixed == eAxisScaleMode);
                this.m_rbFixedLength.Checked = (EAxisScaleMode.FixedLength == eAxisScaleMode);
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Anzeige des Änderungen des minimalen Wertes. 
        /// </summary>
        /// <param name="stValue">Neuer Wert</param>
        public void ShowMinimumValue(string stValue)
        {
            this._bFromController = true;
            try
            {
                // A read-only editor keeps its current text; the new value is dropped, not kept
                // for later.
                if (!_editorMinVal.ReadOnly)
                    this._editorMinVal.Text = stValue;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Anzeige des Änderungen des maximalen Wertes. 
        /// </summary>
        /// <param name="stValue">Neuer Wert.</param>
        public void ShowMaximumValue(string stValue)
        {
            this._bFromController = true;
            try
            {
                // Same rule as for the minimum: no write while SetEnabled has made this editor
                // read-only.
                if (!_editorMaxVal.ReadOnly)
                    this._editorMaxVal.Text = stValue;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Anzeige des Änderungen der Spanne. 
        /// </summary>
        /// <param name="stRange">Neuer Wert.</param>
        public void ShowRange(string stRange)
        {
            this._bFromController = true;
            try
            {
                // Without the flag, this write would fire m_tbLength_TextChanged and send
                // LengthChanged back with the same text.
                this.m_tbLength.Text = stRange;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Zeigt das Grid an.
        /// </summary>
        /// <param name="bGrid">True wenn das Grid angezeigt werden soll.</param>
        public void ShowGrid(bool bGrid)
        {
            this._bFromController = true;
            try
            {
                this.m_cbGrid.Checked = bGrid;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Zeigt die Gridfarbe an.
        /// </summary>
        /// <param name="styleColor">Farbe</param>
        public void ShowGridColor(INamedStyleColor styleColor, int iColor)
        {
            this._bFromController = true;
            try
            {
                // Both the named color and the index go to the selection control, and its
                // SelectedColorChanged is muted by the flag.
                this.m_GridColorSelectionControl.SetSelectedNamedColor(styleColor, iColor);
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Zeigt an, ob die Achsenbeschreibung angezeigt wird.
        /// </summary>
        /// <param name="bDescriptionAvailable">Ist sie da, wird das Achsenbeschreibungscheckbox ange- oder ausgechecked.</param>
        public void ShowDescription(bool bDescriptionAvailable)
        {
            this._bFromController = true;
            try
            {
                // This bool overload drives the checkbox, and the string overload below drives the
                // text box.
                this.m_cbDesc.Checked = bDescriptionAvailable;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Zeigt den Text der Achsenbeschreibung an.
        /// </summary>
        /// <param name="stDescriptionText">Text der Achsenbeschreibung.</param>
        public void ShowDescription(string stDescriptionText)
        {
            this._bFromController = true;
            try
            {
                // Muted here, so m_tbDesc_TextChanged does not report the text back as a user
                // edit.
                this.m_tbDesc.Text = stDescriptionText;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Zeigt die Achsenteilstriche an oder nicht an.
        /// </summary>
        /// <param name="bFixedSpacing">Achsenteilstriche an.</param>
        public void ShowFixedSpacing(bool bFixedSpacing)
        {
            this._bFromController = true;
            try
            {
                // Setting the box raises CheckedChanged, which the flag keeps from reaching
                // FixedSpacingChanged.
                this.m_cbFixedSpacing.Checked = bFixedSpacing;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Zeigt den Achsenteilstrichabstand an.
        /// </summary>
        /// <param name="stDistance">Abstand.</param>
        public void ShowTickMarkDistance(string stDistance)
        {
            this._bFromController = true;
            try
            {
                // The distance arrives as text and is shown unchanged.
                this.m_tbTickMarkDistance.Text = stDistance;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Zeigt die Achsenteilstrichunterteilung an.
        /// </summary>
        /// <param name="iCountSubdivisions">Anzahl Achsenteilstriche.</param>
        public void ShowTickMarkSubdivisions(int iCountSubdivisions)
        {
            this._bFromController = true;
            try
            {
                // The count is written as text, so 4 becomes "4". Without the flag, TextChanged
                // would report it back to TickMarkSubdivisionsChanged as that string.
                this.m_tbTickMarkSubdivisions.Text = iCountSubdivisions.ToString();
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Zeigt alle StyleColors der ComboBox an.
        /// </summary>
        /// <param name="styleColors">StyleColors.</param>
        public void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors)
        {
            this._bFromController = true;
            try
            {
                // Fills the colors the control offers; ShowGridColor chooses the selected one
                // separately.
                this.m_GridColorSelectionControl.SetStyleColors(styleColors);
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Zeigt alle StyleFonts der ComboBox an.
        /// </summary>
        /// <param name="styleFonts">StyleFonts.</param>
        public void ShowStyleFonts(ICollection<IVisualizationStyleEntry> styleFonts)
        {
            this._bFromController = true;
            try
            {
                // Fills the fonts the control offers; ShowFont chooses the selected one.
                m_FontSelectionControl.SetStyleFonts(styleFonts);
            }
            finally
            {
                this._bFromController = false;
            }
        }

        /// <summary>
        /// Zeigt die FontDescription an.
        /// </summary>
        /// <param name="font">FontDescription.</param>
        public void ShowFont(INamedFontDescription font)
        {
            this._bFromController = true;
            try
            {
                // When the selection control has no font picker, the font is not shown and the
                // call does nothing else.
                var fp = m_FontSelectionControl.FontPicker;
                if(fp != null)
                  fp.NamedFontSelection = font;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        #endregion // IAxisSettingsControlModelListener


        #region ViewTreiber

        /// <summary>
        /// Setter für den Text im Hint-Feld für das Achsenbeschreibung-Feld.
        /// </summary>
        /// <param name="stHint">Hinweis.</param>
        public void ShowAxisDescriptionHint(string stHint)
        {
            // Changes only the hint text of the description box; the box's Text is set through
            // ShowDescription(string).
            m_tbDesc.CueText = stHint;
        }

        #endregion ViewTreiber

        /// <summary>
        /// Like each change handler below, this forwards a user edit only when it did not come from
        /// a controller Show call and the controller already exists.
        /// </summary>
        private void m_FontSelectionControl_SelectedFontChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // With no font picker, the font change is not reported.
                var fp = m_FontSelectionControl.FontPicker;
                if(fp != null)
                    this._axisSettingsControlViewListener.FontChanged(fp.NamedFontSelection);
            }
        }

        private void m_colorPickerGrid_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // The selection control is read after the change, so the controller receives the
                // color now selected.
                INamedStyleColor colorStyle = this.m_GridColorSelectionControl.SelectedNamedColor;
                this._axisSettingsControlViewListener.GridColorChanged(colorStyle);
            }
        }

        private void m_cbGrid_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // The new checked state is sent, not a toggle, so repeated events carry the same
                // value.
                this._axisSettingsControlViewListener.GridChanged(this.m_cbGrid.Checked);
            }
        }

        private void m_cbDesc_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // Reports the checkbox state through the bool overload of DescriptionChanged.
                this._axisSettingsControlViewListener.DescriptionChanged(this.m_cbDesc.Checked);
            }
        }

        private void m_tbDesc_TextChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // Reports the full current text on every keystroke through the string overload of
                // DescriptionChanged.
                this._axisSettingsControlViewListener.DescriptionChanged(this.m_tbDesc.Text);
            }
        }

        private void m_rbAuto_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // CheckedChanged fires on both the button being cleared and the button being set.
                // This test lets only the newly selected button report, so one switch sends one
                // DisplayModeChanged.
                if (this.m_rbAuto.Checked)
                    this._axisSettingsControlViewListener.DisplayModeChanged(EAxisScaleMode.Auto);
            }
        }

        private void m_rbFixedLength_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // Same rule as the Auto button; only the button that became checked reports.
                if (this.m_rbFixedLength.Checked)
                    this._axisSettingsControlViewListener.DisplayModeChanged(EAxisScaleMode.FixedLength);
            }
        }

        private void m_rbFixed_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // Same rule as the Auto button; only the button that became checked reports.
                if (this.m_rbFixed.Checked)
                    this._axisSettingsControlViewListener.DisplayModeChanged(EAxisScaleMode.Fixed);
            }
        }

        private void MinVariable_TextChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // Both editor texts are sent, so the controller sees the minimum together with the
                // current maximum; MaxVariable_TextChanged sends the same pair.
                this._axisSettingsControlViewListener.MinimumValueChanged(this._editorMinVal.Text, this._editorMaxVal.Text);
            }
        }

        private void MaxVariable_TextChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // Sends the same pair as the minimum handler, only through MaximumValueChanged.
                this._axisSettingsControlViewListener.MaximumValueChanged(this._editorMinVal.Text, this._editorMaxVal.Text);
            }
        }

        private void m_tbLength_TextChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // The raw text is passed without parsing; checking it is left to the controller.
                this._axisSettingsControlViewListener.LengthChanged(this.m_tbLength.Text);
            }
        }


        private void m_cbFixedSpacing_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // Sends the new checked state of the fixed-spacing box.
                this._axisSettingsControlViewListener.FixedSpacingChanged(this.m_cbFixedSpacing.Checked);
            }
        }

        private void m_tbTickMarkDistance_TextChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // Passes the distance as raw text, unparsed, like the length.
                this._axisSettingsControlViewListener.TickMarkDistanceChanged(this.m_tbTickMarkDistance.Text);
            }
        }

        private void m_tbTickMarkSubdivisions_TextChanged(object sender, EventArgs e)
        {
            if (!this._bFromController && this._axisSettingsControlViewListener != null)
            {
                // Sends the text, not a number, even though the box accepts integers only and no
                // negative values.
                this._axisSettingsControlViewListener.TickMarkSubdivisionsChanged(this.m_tbTickMarkSubdivisions.Text);
            }
        }

        private void _btLaunchInputAssistantMinVal_Click(object sender, EventArgs e)
        {
            // Unlike the change handlers, the buttons do not check _bFromController, because no
            // Show method clicks a button.
            if (this._axisSettingsControlViewListener != null)
            {
                this._axisSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.Minimum);
            }
        }

        private void _btLaunchInputAssistantMaxVal_Click(object sender, EventArgs e)
        {
            // Same as the minimum button, with EditorPosition.Maximum.
            if (this._axisSettingsControlViewListener != null)
            {
                this._axisSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.Maximum);
            }
        }

    }
}
