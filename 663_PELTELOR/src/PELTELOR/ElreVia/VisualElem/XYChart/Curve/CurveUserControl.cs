/*
 * Implements the view side of a curve settings editor for an XY chart and keeps it in step with a
 * controller. The controller sets itself through Controller and then calls the public Show* and
 * Initialize* methods to fill lists and select values. Each of those sets _fromController while it
 * writes to the widgets, so the change events they trigger are not sent back. When the user edits
 * something, the private handlers turn the widget that raised the event into an ECvControlPosition
 * or a typed value and report it to the controller. The line, area and bar option panels, and the
 * area fill colour and gradient panels, are built in code and swapped into host panels according
 * to the chart and fill type shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.PropertyView;
using ColorSetting = PELTELOR.ElreVia.VisualElem.Trace.Variable.FIllColorSetting;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Curve
{
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;
    public partial class CurveUserControl : UserControl, ICurveControlModelListener
    {
        /// <summary>
        /// True only while a Show* method is writing values into the widgets. Every change handler
        /// checks it first, so programmatic updates are not reported to the controller as user
        /// edits. Each setter clears it in a finally block, so an exception part way through does
        /// not leave events muted.
        /// </summary>
        private bool _fromController = false;
        /// <summary>
        /// Chooses the icon ShowError gives the error provider: the warning icon when true, the
        /// error icon when false. Changing it only affects calls made after the change; icons
        /// already set stay as they are.
        /// </summary>
        private bool _treatErrorsAsWarnings;
        /// <summary>
        /// Receives every user edit. Each handler checks it for null, so the control can be shown
        /// and edited without a controller attached, and edits are then dropped.
        /// </summary>
        private ICurveControlViewListener _controlViewListener = null;
        /// <summary>
        /// Identity values passed to the three-argument constructor and kept with the control.
        /// </summary>
        private int _projectHandle;
        private Guid _gdApplication;
        private Guid _gdVisualization;

        /// <summary>
        /// Option panels for the line, bar and area chart types. At most one of them is a child of
        /// _panelColor at a time, picked by ShowChartType; the others stay detached, which is why
        /// OnDisposed disposes them itself.
        /// </summary>
        private ChartLineParam _chartLineParam;
        private ChartBarParam _chartBarParam;
        private ChartAreaParam _chartAreaParam;
        /// <summary>
        /// Fill panels for the area chart, one for a plain colour with alpha and one for a
        /// gradient. ShowFillingType places at most one of them inside the area panel's panelColor.
        /// </summary>
        private ColorSetting _chartAreaFillColorSetting;
        private GradientSetting _chartAreaFillGradientSetting;

        /// <summary>
        /// Text editors for the X and Y data variables. Each is created lazily by
        /// InitializeISVariableSelection and stays null until then.
        /// </summary>
        private ISingleLineIECTextEditor10 _editorDataXVariable;
        private ISingleLineIECTextEditor10 _editorDataYVariable;

        /// <summary>
        /// Text editors for the lower and upper index variables, created lazily like the other
        /// editors.
        /// </summary>
        private ISingleLineIECTextEditor10 _editorIxMinVariable;
        private ISingleLineIECTextEditor10 _editorIxMaxVariable;

        /// <summary>
        /// Text editors for the cursor value variable and for the curve variable that sits in the
        /// collapsible group.
        /// </summary>
        private ISingleLineIECTextEditor10 _editorValueVariable;
        private ISingleLineIECTextEditor10 _editorCurveVariable;

        #region Constructors

        /// <summary>
        /// Builds only the designer layout. The chart option panels stay null, so any Show method
        /// that touches them needs an instance made with the three-argument constructor.
        /// </summary>
        public CurveUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the identity values, then builds the line, area and bar option panels and the two
        /// area fill panels, and wires their widget events to this control's handlers. The line and
        /// area panels send their colour, width, style, point and use-colour events to the same
        /// handlers; those handlers tell the senders apart but report one shared position for both.
        /// </summary>
        public CurveUserControl(int projectHandle, Guid gdApplication, Guid gdVisualization)
            : this()
        {
            _projectHandle = projectHandle;
            _gdApplication = gdApplication;
            _gdVisualization = gdVisualization;

            // line parameters
            _chartLineParam = new ChartLineParam();
            // Each panel is built outside InitializeComponent and is passed to the DPI adapter on
            // its own before its events are wired.
            APEnvironment.DpiAdapter.AdaptControl(_chartLineParam);
            _chartLineParam.styleColorLine.SelectedColorChanged += new EventHandler(CmbStyleColorChanged);
            _chartLineParam.cmbLineType.SelectedIndexChanged += new EventHandler(CmbChartLineTypeChanged);
            _chartLineParam.cmbLineWidth.SelectedIndexChanged += new EventHandler(CmbChartLineWidthChanged);
            _chartLineParam.cmbLineStyle.SelectedIndexChanged += new EventHandler(CmbChartLineStyleChanged);
            _chartLineParam.cmbPointType.SelectedIndexChanged += new EventHandler(CmbChartPointTypeChanged);
            _chartLineParam.cbxLineColor.CheckedChanged += new EventHandler(CbxUseColorChanged);

            // area parameters
            _chartAreaParam = new ChartAreaParam();
            APEnvironment.DpiAdapter.AdaptControl(_chartAreaParam);
            // The area panel's line colour reports as ChartLineColor, the same position as the
            // line panel's colour, so the line and area charts share one outline colour setting.
            _chartAreaParam.styleColorLine.SelectedColorChanged += new EventHandler(CmbStyleColorChanged);
            _chartAreaParam.cmbFillType.SelectedIndexChanged += new EventHandler(CmbChartAreaFillingChanged);
            _chartAreaParam.cmbLineWidth.SelectedIndexChanged += new EventHandler(CmbChartLineWidthChanged);
            _chartAreaParam.cmbLineStyle.SelectedIndexChanged += new EventHandler(CmbChartLineStyleChanged);
            _chartAreaParam.cmbPointType.SelectedIndexChanged += new EventHandler(CmbChartPointTypeChanged);
            _chartAreaParam.cbxLineColor.CheckedChanged += new EventHandler(CbxUseColorChanged);

            // bar parameter
            _chartBarParam = new ChartBarParam();
            APEnvironment.DpiAdapter.AdaptControl(_chartBarParam);
            // All three bar colour selectors go to CmbStyleColorChanged, which maps each sender to
            // its own bar colour position.
            _chartBarParam.styleColorMain.SelectedColorChanged += new EventHandler(CmbStyleColorChanged);
            _chartBarParam.styleColorAlternate.SelectedColorChanged += new EventHandler(CmbStyleColorChanged);
            _chartBarParam.styleColorBorder.SelectedColorChanged += new EventHandler(CmbStyleColorChanged);
            _chartBarParam.cmbType.SelectedIndexChanged += new EventHandler(CmbChartBarTypeChanged);

            // color setting for area: either color or gradient
            _chartAreaFillColorSetting = new ColorSetting();
            APEnvironment.DpiAdapter.AdaptControl(_chartAreaFillColorSetting);
            _chartAreaFillColorSetting.styleColorSelectionControl.SelectedColorChanged += new EventHandler(CmbStyleColorChanged);
            _chartAreaFillColorSetting.colorAlphaControl.ValueChanged += new EventHandler<EventArgs>(ChartAreaFillingAlphaColorChanged);
            // The colour panel's label is set to the fill colour caption because the panel is used
            // here for area filling.
            _chartAreaFillColorSetting.lbColor.Text = Resources.FillingColor;
            _chartAreaFillColorSetting.cbxColor.CheckedChanged += new EventHandler(CbxUseColorChanged);

            _chartAreaFillGradientSetting = new GradientSetting();
            APEnvironment.DpiAdapter.AdaptControl(_chartAreaFillGradientSetting);
            // The gradient panel exposes its edit button only through this registration;
            // OnClickGradientEdit opens the editor and reports the result.
            _chartAreaFillGradientSetting.RegisterBtnGradientEditEvent(new EventHandler(OnClickGradientEdit));

            // Copies each colour selector's tooltip text from its panel's ToolTip component into
            // the selector's own ToolTip property, so the selector has the same hint as its panel.
            _chartLineParam.styleColorLine.ToolTip = _chartLineParam.tt.GetToolTip(_chartLineParam.styleColorLine);
            _chartAreaParam.styleColorLine.ToolTip = _chartAreaParam.tt.GetToolTip(_chartAreaParam.styleColorLine);
            _chartAreaFillColorSetting.styleColorSelectionControl.ToolTip = _chartAreaFillColorSetting.tt.GetToolTip(_chartAreaFillColorSetting.styleColorSelectionControl);
            _chartBarParam.styleColorMain.ToolTip = _chartBarParam.tt.GetToolTip(_chartBarParam.styleColorMain);
            _chartBarParam.styleColorAlternate.ToolTip = _chartBarParam.tt.GetToolTip(_chartBarParam.styleColorAlternate);
            _chartBarParam.styleColorBorder.ToolTip = _chartBarParam.tt.GetToolTip(_chartBarParam.styleColorBorder);
            _styleColorRefCurve.ToolTip = _tt.GetToolTip(_styleColorRefCurve);

            // Disposes the option and fill panels when this control is disposed. Panels that are
            // not currently hosted are outside the control tree and would not be reached
            // otherwise.
            this.Disposed += new EventHandler(OnDisposed);
        }
        #endregion


        #region ICurveControlModelListener Members

        /// <summary>
        /// The listener that receives user edits. The controller sets it; null turns off all
        /// notifications.
        /// </summary>
        internal ICurveControlViewListener Controller
        {
            get
            {
                return _controlViewListener;
            }
            set
            {
                _controlViewListener = value;
            }
        }

        /// <summary>
        /// Creates the IEC text editor for one variable position the first time it is asked for,
        /// placing it in the matching panel with its change handler and input-assistant settings.
        /// Later calls for the same position do nothing, so categories or callbacks passed again
        /// are not applied. ShowVariableName writes straight to these editors, so this must run for
        /// a position before a variable name is shown there. Positions not listed in the switch are
        /// ignored.
        /// </summary>
        public void InitializeISVariableSelection(ECvControlPosition varType, IInputAssistantCategory[] inputAssistantCategories,
                                                                                IntelliSenseItemsCallback callback)
        {
            switch (varType)
            {
                case ECvControlPosition.DataXVariable:
                    if (_editorDataXVariable == null)
                    {
                        // Common.CreateIECEditor receives the host panel and the handler that
                        // reports text changes for this position.
                        _editorDataXVariable = Common.CreateIECEditor(_panelDataXVariable,
                                                                          DataXVariableChanged, true, inputAssistantCategories, callback);
                        // F2 in the editor opens the input assistant through OnKeyDown; the
                        // tooltip is copied from the host panel so the editor shows the same hint.
                        _editorDataXVariable.KeyDown += OnKeyDown;

                        _editorDataXVariable.ToolTip = _tt.GetToolTip(_panelDataXVariable);
                    }
                    break;

                case ECvControlPosition.DataYVariable:
                    if (_editorDataYVariable == null)
                    {
                        _editorDataYVariable = Common.CreateIECEditor(_panelDataYVariable,
                                                                          DataYVariableChanged, true, inputAssistantCategories, callback);
                        _editorDataYVariable.KeyDown += OnKeyDown;

                        _editorDataYVariable.ToolTip = _tt.GetToolTip(_panelDataYVariable);
                    }
                    break;

                case ECvControlPosition.DataIxMinValue:
                    if (_editorIxMinVariable == null)
                    {
                        _editorIxMinVariable = Common.CreateIECEditor(_panelMinIxVariable,
                                                                          IxMinVariableChanged, true, inputAssistantCategories, callback);
                        _editorIxMinVariable.KeyDown += OnKeyDown;
                        _editorIxMinVariable.ToolTip = _tt.GetToolTip(_panelMinIxVariable);
                    }
                    break;

                case ECvControlPosition.DataIxMaxValue:
                    if (_editorIxMaxVariable == null)
                    {
                        _editorIxMaxVariable = Common.CreateIECEditor(_panelMaxIxVariable,
                                                                          IxMaxVariableChanged, true, inputAssistantCategories, callback);
                        _editorIxMaxVariable.KeyDown += OnKeyDown;
                        _editorIxMaxVariable.ToolTip = _tt.GetToolTip(_panelMaxIxVariable);
                    }
                    break;

                case ECvControlPosition.CursorVariable:
                    if (_editorValueVariable == null)
                    {
                        _editorValueVariable = Common.CreateIECEditor(_panelValueVariable,
                                                                          ValueVariableChanged, true, inputAssistantCategories, callback);
                        _editorValueVariable.KeyDown += OnKeyDown;
                        _editorValueVariable.ToolTip = _tt.GetToolTip(_panelValueVariable);
                    }
                    break;

                case ECvControlPosition.CurveVariable:
                    if (_editorCurveVariable == null)
                    {
                        _editorCurveVariable = Common.CreateIECEditor(_panelCurveVar,
                                                                          CurveVariableChanged, true, inputAssistantCategories, callback);
                        _editorCurveVariable.KeyDown += OnKeyDown;
                        _editorCurveVariable.ToolTip = _tt.GetToolTip(_panelCurveVar);
                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the axis list. Index 0 is always the not-assigned entry and the axis names
        /// follow in collection order, so axis n of the collection sits at index n+1. A null
        /// collection leaves only the not-assigned entry. This method does not set _fromController,
        /// so clearing the items may raise the selection event; CmbAxisToUseChanged ignores index 0
        /// and below.
        /// </summary>
        public void ShowAvailAxes(ICollection<IAxisAvailable> availAxes)
        {
            _cmbAxisToUse.Items.Clear();
            _cmbAxisToUse.Items.Add(Resources.NotAssigned);
            if (availAxes != null)
            {
                foreach (IAxisAvailable availAxis in availAxes)
                {
                    _cmbAxisToUse.Items.Add(availAxis.AxisName);
                }
            }
        }

        /// <summary>
        /// Rebuilds the reference curve list with an empty entry at index 0 meaning no reference
        /// curve, followed by the curve names in collection order. ShowRefCurveToUse treats index 0
        /// as that empty choice.
        /// </summary>
        public void ShowAvailCurves(ICollection<ICurveAvailable> availCurves)
        {
            _cmbRefCurveToUse.Items.Clear();
            _cmbRefCurveToUse.Items.Add("");
            if (availCurves != null)
            {
                foreach (ICurveAvailable availCurve in availCurves)
                {
                    _cmbRefCurveToUse.Items.Add(availCurve.CurveName);
                }
            }
        }

        /// <summary>
        /// Gives the same style colour list to all seven colour selectors: line and area outline,
        /// area fill, the three bar colours and the reference curve colour.
        /// </summary>
        public void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors)
        {
            _fromController = true;
            try
            {
                // bind the combos to their lists of merged colors/brushes
                _chartLineParam.styleColorLine.SetStyleColors(styleColors);
                _chartAreaParam.styleColorLine.SetStyleColors(styleColors);
                _chartAreaFillColorSetting.styleColorSelectionControl.SetStyleColors(styleColors);
                _chartBarParam.styleColorMain.SetStyleColors(styleColors);
                _chartBarParam.styleColorAlternate.SetStyleColors(styleColors);
                _chartBarParam.styleColorBorder.SetStyleColors(styleColors);
                _styleColorRefCurve.SetStyleColors(styleColors);
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Fills the line type combo with one icon item per type, carrying the enum value. A type
        /// is skipped when it has no localized name or no icon. ShowLineType and
        /// CmbChartLineTypeChanged convert between combo index and enum value directly, so they
        /// rely on every passed type making it through this filter in enum order.
        /// </summary>
        public void ShowLineTypes(ICollection<EXYCurveLineType> lineTypes)
        {
            _fromController = true;
            try
            {
                _chartLineParam.cmbLineType.Items.Clear();
                foreach (EXYCurveLineType lineType in lineTypes)
                {
                    string sLocalizedName = Common.GetLocalizedName(lineType);
                    if (!string.IsNullOrEmpty(sLocalizedName))
                    {
                        Icon icon = Common.GetIcon(lineType);
                        if (icon != null)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(sLocalizedName, icon, lineType);
                            _chartLineParam.cmbLineType.Items.Add(item);
                        }
                    }
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Puts the same pen styles into both the line and area style combos so that they share
        /// index positions, matching the single ChartLineStyle position both report.
        /// </summary>
        public void ShowLineStyles(ICollection<EPenStyle> lineStyles)
        {
            _fromController = true;
            try
            {
                ShowLineStylesInComboBox(lineStyles, _chartLineParam.cmbLineStyle);
                ShowLineStylesInComboBox(lineStyles, _chartAreaParam.cmbLineStyle);
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Adds one icon item per pen style, skipping styles that lack a localized name or an icon.
        /// </summary>
        private void ShowLineStylesInComboBox(ICollection<EPenStyle> lineStyles, IconComboBox combo)
        {
            combo.Items.Clear();
            foreach (EPenStyle style in lineStyles)
            {
                string sLocalizedName = Utils.GetLocalizedName(style);
                if (!string.IsNullOrEmpty(sLocalizedName))
                {
                    Icon icon = Utils.GetIcon(style);
                    if (icon != null)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(sLocalizedName, icon, style);
                        combo.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the point type combos of the line and area panels from the same list, so one index
        /// means the same point type in both.
        /// </summary>
        public void ShowPointTypes(ICollection<EXYPointType> pointTypes)
        {
            _fromController = true;
            try
            {
                ShowPointTypesInComboBox(pointTypes, _chartLineParam.cmbPointType);
                ShowPointTypesInComboBox(pointTypes, _chartAreaParam.cmbPointType);
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Adds one icon item per point type, skipping types that lack a localized name or an icon.
        /// </summary>
        private void ShowPointTypesInComboBox(ICollection<EXYPointType> pointTypes, IconComboBox combo)
        {
            combo.Items.Clear();
            foreach (EXYPointType eStyle in pointTypes)
            {
                string sLocalizedName = Common.GetLocalizedName(eStyle);
                if (!string.IsNullOrEmpty(sLocalizedName))
                {
                    Icon icon = Common.GetIcon(eStyle);
                    if (icon != null)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(sLocalizedName, icon, eStyle);
                        combo.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the width combos of the line and area panels from the same list. ShowLineWidth and
        /// CmbChartLineWidthChanged treat the combo index as the width itself, so a list of widths
        /// 0, 1, 2 and so on maps width 2 to index 2.
        /// </summary>
        public void ShowLineWidths(ICollection<byte> lineWidths)
        {
            _fromController = true;
            try
            {
                ShowLineWidthsInComboBox(lineWidths, _chartLineParam.cmbLineWidth);
                ShowLineWidthsInComboBox(lineWidths, _chartAreaParam.cmbLineWidth);
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// The item text is the width number itself, so it is never empty; only a missing icon
        /// drops a width.
        /// </summary>
        private void ShowLineWidthsInComboBox(ICollection<byte> lineWidths, IconComboBox combo)
        {
            combo.Items.Clear();
            foreach (byte lineWidth in lineWidths)
            {
                string sLocalizedName = lineWidth.ToString();
                if (!string.IsNullOrEmpty(sLocalizedName))
                {
                    Icon icon = Utils.GetIcon(lineWidth);
                    if (icon != null)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(sLocalizedName, icon, lineWidth);
                        combo.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the chart type combo without icons; only types with a localized name are added.
        /// ShowChartType and CmbChartChanged assume the item at index i is the type whose enum
        /// value is i.
        /// </summary>
        public void ShowChartTypes(ICollection<EXYCurveChartType> chartTytes)
        {
            _fromController = true;
            try
            {
                _cmbChart.Items.Clear();
                foreach (EXYCurveChartType chartType in chartTytes)
                {
                    string sLocalizedName = Common.GetLocalizedName(chartType);
                    if (!string.IsNullOrEmpty(sLocalizedName))
                    {
                        IconComboBoxItem item = new IconComboBoxItem(sLocalizedName, null, chartType);
                        _cmbChart.Items.Add(item);
                    }
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Fills the area fill type combo without icons. ShowFillingType and
        /// CmbChartAreaFillingChanged convert index to enum value directly, so the list is expected
        /// in enum order.
        /// </summary>
        public void ShowFillingTypes(ICollection<EXYCurveFillingTypeDisplay> chartAreaFillTypes)
        {
            _fromController = true;
            try
            {
                _chartAreaParam.cmbFillType.Items.Clear();
                foreach (EXYCurveFillingTypeDisplay fillType in chartAreaFillTypes)
                {
                    string sLocalizedName = Common.GetLocalizedName(fillType);
                    if (!string.IsNullOrEmpty(sLocalizedName))
                    {
                        IconComboBoxItem item = new IconComboBoxItem(sLocalizedName, null, fillType);
                        _chartAreaParam.cmbFillType.Items.Add(item);
                    }
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Hands the gradient to the gradient panel while events are muted, so showing it does not
        /// count as a user edit.
        /// </summary>
        public void ShowChartAreaFillGradient(GradientView gradient)
        {
            _fromController = true;
            try
            {
                _chartAreaFillGradientSetting.SetGradient(gradient);
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Fills the bar type combo without icons; ShowChartBarType and CmbChartBarTypeChanged use
        /// the index as the enum value.
        /// </summary>
        public void ShowChartBarTypes(ICollection<EXYChartBarType> chartTytes)
        {
            _fromController = true;
            try
            {
                _chartBarParam.cmbType.Items.Clear();
                foreach (EXYChartBarType chartType in chartTytes)
                {
                    string sLocalizedName = Common.GetLocalizedName(chartType);
                    if (!string.IsNullOrEmpty(sLocalizedName))
                    {
                        IconComboBoxItem item = new IconComboBoxItem(sLocalizedName, null, chartType);
                        _chartBarParam.cmbType.Items.Add(item);
                    }
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Selects the axis whose name matches axisToUse, ignoring case and any spaces around the
        /// item text. When nothing matches, index 0, the not-assigned entry, is selected. Example:
        /// with items not-assigned, Axis1 and Axis2, passing axis2 selects index 2, and passing
        /// Axis9 selects index 0.
        /// </summary>
        public void ShowAxisToUse(string axisToUse)
        {
            _fromController = true;
            try
            {
                int iIndex = 0;
                int iCount = 0;
                foreach (object obj in _cmbAxisToUse.Items)
                {
                    // iCount counts every item including index 0, so iIndex is a direct combo
                    // index; the first match wins.
                    if (string.Compare(axisToUse, obj.ToString().Trim(), true) == 0)
                    {
                        iIndex = iCount;
                        break;
                    }
                    iCount++;
                }
                _cmbAxisToUse.SelectedIndex = iIndex;
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Shows a variable name in the editor for the given position. For the X and Y data
        /// positions it also shows the element list of that variable. A non-empty list makes the
        /// element label and combo visible and refills the combo with the string entries. An empty
        /// list hides them.
        /// </summary>
        public void ShowVariableName(string variableName, ArrayList elements, string elementSelected,
                                                          ECvControlPosition position)
        {
            _fromController = true;
            try
            {
                ComboBox cmbElement = null;
                Label lbElement = null;
                int iIndexToSelect = 0;
                switch (position)
                {
                    case ECvControlPosition.DataXVariable:
                        // The editor for this position must already exist, which
                        // InitializeISVariableSelection takes care of.
                        _editorDataXVariable.Text = variableName;
                        cmbElement = _cmbXElement;
                        lbElement = _lbXElement;
                        break;

                    case ECvControlPosition.DataYVariable:
                        _editorDataYVariable.Text = variableName;
                        cmbElement = _cmbYElement;
                        lbElement = _lbYElement;
                        break;

                    case ECvControlPosition.DataIxMinValue:
                        _editorIxMinVariable.Text = variableName;
                        break;

                    case ECvControlPosition.DataIxMaxValue:
                        _editorIxMaxVariable.Text = variableName;
                        break;

                    case ECvControlPosition.CursorVariable:
                        _editorValueVariable.Text = variableName;
                        break;

                    case ECvControlPosition.CurveVariable:
                        _editorCurveVariable.Text = variableName;
                        break;
                }
                // Only the X and Y positions set both the combo and the label, so every other
                // position stops after updating its editor.
                if (cmbElement != null && lbElement != null)
                {
                    if (elements.Count > 0)
                    {
                        lbElement.Visible = true;
                        cmbElement.Visible = true;
                        cmbElement.Items.Clear();
                        for (int iItem = 0; iItem < elements.Count; iItem++)
                        {
                            object item = elements[iItem];
                            if (item is string)
                            {
                                cmbElement.Items.Add(item);
                                // No break here, so when elementSelected appears more than once
                                // the last match is the one selected. Example: elements a, b with
                                // b selected gives index 1; with no match the index stays 0.
                                if (((string)item) == elementSelected)
                                {
                                    iIndexToSelect = iItem;
                                }
                            }
                        }
                    }
                    else
                    {
                        lbElement.Visible = false;
                        cmbElement.Visible = false;
                    }
                    // Selects the remembered element, or the first one when none matched. The
                    // check keeps an empty combo from being given an index.
                    if (cmbElement.Items.Count > 0)
                    {
                        cmbElement.SelectedIndex = iIndexToSelect;
                    }
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Selects the chart type and then shows the matching option panel in _panelColor. Line
        /// shows the line panel, Area the area panel and Bars the bar panel. Off, or any other
        /// value, hides _panelColor.
        /// </summary>
        public void ShowChartType(EXYCurveChartType chartType)
        {
            _fromController = true;
            try
            {
                // Index equals enum value, the order ShowChartTypes is expected to have produced.
                int iIndex = (int)chartType;
                _cmbChart.SelectedIndex = iIndex;
            }
            finally
            {
                // The panel swap runs in the finally block and reads the type back from the combo,
                // so the panel shown always follows what the combo actually selects.
                // _fromController is cleared only after the swap, so events raised while panels
                // are added stay muted.
                this.SuspendLayout();
                try
                {
                    UserControl control = null;
                    chartType = (EXYCurveChartType)_cmbChart.SelectedIndex;
                    switch (chartType)
                    {
                        case EXYCurveChartType.Off:
                            break;
                        case EXYCurveChartType.Line:
                            control = _chartLineParam;
                            break;
                        case EXYCurveChartType.Area:
                            control = _chartAreaParam;
                            break;
                        case EXYCurveChartType.Bars:
                            control = _chartBarParam;
                            break;
                    }

                    if (control != null)
                    {
                        // Scrolling back to the top before replacing the child makes the new panel
                        // start at the top rather than at the previous panel's scroll offset.
                        _panelColor.VerticalScroll.Value = 0;
                        _panelColor.Controls.Clear();
                        _panelColor.Controls.Add(control);
                        _panelColor.Visible = true;
                    }
                    else
                    {
                        _panelColor.Visible = false;
                    }
                }
                finally
                {
                    this.ResumeLayout();
                }
                _fromController = false;
            }
        }

        /// <summary>
        /// Attaches stErrorMsg to the widget for the given position, with its icon on the middle
        /// left. The icon is the warning or the error icon depending on TreatErrorsAsWarnings.
        /// Positions not listed get no error.
        /// </summary>
        public void ShowError(ECvControlPosition controlPosition, string stErrorMsg)
        {
            // The icon is set on the provider as a whole, so it changes for every error already
            // shown, not only the new one.
            _errorProvider.Icon = _treatErrorsAsWarnings ? Resources.CheckWarning : Resources.Error;
            switch (controlPosition)
            {
                case ECvControlPosition.AxisToUse:
                    _errorProvider.SetError(_cmbAxisToUse, stErrorMsg);
                    _errorProvider.SetIconAlignment(_cmbAxisToUse, ErrorIconAlignment.MiddleLeft);
                    break;

                case ECvControlPosition.DataXVariable:
                    _errorProvider.SetError(_panelDataXVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelDataXVariable, ErrorIconAlignment.MiddleLeft);
                    break;

                case ECvControlPosition.DataYVariable:
                    _errorProvider.SetError(_panelDataYVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelDataYVariable, ErrorIconAlignment.MiddleLeft);
                    break;

                case ECvControlPosition.DataIxMinValue:
                    _errorProvider.SetError(_panelMinIxVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelMinIxVariable, ErrorIconAlignment.MiddleLeft);
                    break;

                case ECvControlPosition.DataIxMaxValue:
                    _errorProvider.SetError(_panelMaxIxVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelMaxIxVariable, ErrorIconAlignment.MiddleLeft);
                    break;

                case ECvControlPosition.CursorVariable:
                    _errorProvider.SetError(_panelValueVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelValueVariable, ErrorIconAlignment.MiddleLeft);
                    break;

                case ECvControlPosition.CurveVariable:
                    _errorProvider.SetError(_panelCurveVar, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelCurveVar, ErrorIconAlignment.MiddleLeft);
                    // The curve variable error is also put on its expandable group at the top left
                    // with padding -20. The group starts collapsed, so this lets the error show
                    // even while the inner panel is hidden. The reference curve case below does
                    // the same for its group.
                    _errorProvider.SetError(expandableVar, stErrorMsg);
                    _errorProvider.SetIconAlignment(expandableVar, ErrorIconAlignment.TopLeft);
                    _errorProvider.SetIconPadding(expandableVar, -20);
                    break;

                case ECvControlPosition.RefCurveToUse:
                    _errorProvider.SetError(_cmbRefCurveToUse, stErrorMsg);
                    _errorProvider.SetIconAlignment(_cmbRefCurveToUse, ErrorIconAlignment.MiddleLeft);
                    _errorProvider.SetError(_expandableRefCv, stErrorMsg);
                    _errorProvider.SetIconAlignment(_expandableRefCv, ErrorIconAlignment.TopLeft);
                    _errorProvider.SetIconPadding(_expandableRefCv, -20);
                    break;
            }
        }

        /// <summary>
        /// Selects a named style colour and its index in the selector for the given colour
        /// position. Positions not listed are ignored.
        /// </summary>
        public void ShowSimpleColor(INamedStyleColor styleColor, int iColor, ECvControlPosition control)
        {
            _fromController = true;
            try
            {
                switch (control)
                {
                    case ECvControlPosition.ChartLineColor:
                        // ChartLineColor drives both the line panel and the area panel outline, so
                        // the two selectors always show the same colour.
                        _chartLineParam.styleColorLine.SetSelectedNamedColor(styleColor, iColor);
                        _chartAreaParam.styleColorLine.SetSelectedNamedColor(styleColor, iColor);
                        break;

                    case ECvControlPosition.ChartAreaFillColor:
                        _chartAreaFillColorSetting.SetSelectedNamedColor(styleColor, iColor);
                        break;

                    case ECvControlPosition.ChartBarColorMain:
                        _chartBarParam.styleColorMain.SetSelectedNamedColor(styleColor, iColor);
                        break;

                    case ECvControlPosition.ChartBarColorAlt:
                        _chartBarParam.styleColorAlternate.SetSelectedNamedColor(styleColor, iColor);
                        break;

                    case ECvControlPosition.ChartBarColorBorder:
                        _chartBarParam.styleColorBorder.SetSelectedNamedColor(styleColor, iColor);
                        break;

                    case ECvControlPosition.RefCurveColor:
                        _styleColorRefCurve.SetSelectedNamedColor(styleColor, iColor);
                        break;
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Sets a use-colour checkbox and enables or disables its label and selector to match.
        /// ChartLineColor updates the line and area panels together.
        /// </summary>
        public void ShowUseColor(bool status, ECvControlPosition control)
        {
            _fromController = true;
            try
            {
                switch (control)
                {
                    case ECvControlPosition.ChartLineColor:
                        _chartLineParam.cbxLineColor.Checked = status;
                        _chartLineParam.lbLineColor.Enabled = _chartLineParam.cbxLineColor.Checked;
                        _chartLineParam.styleColorLine.Enabled = _chartLineParam.cbxLineColor.Checked;

                        _chartAreaParam.cbxLineColor.Checked = status;
                        _chartAreaParam.lbLineColor.Enabled = _chartAreaParam.cbxLineColor.Checked;
                        _chartAreaParam.styleColorLine.Enabled = _chartAreaParam.cbxLineColor.Checked;
                        break;

                    case ECvControlPosition.ChartAreaFillColor:
                        _chartAreaFillColorSetting.cbxColor.Checked = status;
                        _chartAreaFillColorSetting.lbColor.Enabled = _chartAreaFillColorSetting.cbxColor.Checked;
                        _chartAreaFillColorSetting.styleColorSelectionControl.Enabled = _chartAreaFillColorSetting.cbxColor.Checked;
                        // Switching the fill checkbox changes which base colour the alpha preview
                        // uses, so the preview is recomputed with the current alpha.
                        ShowChartAreaFillAlphaColor(_chartAreaFillColorSetting.colorAlphaControl.Value);
                        break;
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Applies the line type to the line panel only, and only when control is ChartLineType;
        /// other positions return at once. The Point type hides the width and style widgets because
        /// they do not apply to points. Every other type shows them.
        /// </summary>
        public void ShowLineType(EXYCurveLineType lineType, ECvControlPosition control)
        {
            _fromController = true;
            try
            {
                if (control != ECvControlPosition.ChartLineType) return;

                bool bEnabled = true;
                _chartLineParam.cmbLineType.SelectedIndex = (int)lineType;

                if (lineType == EXYCurveLineType.Point)
                    bEnabled = false;

                _chartLineParam.lbLineWidth.Visible = bEnabled;
                _chartLineParam.cmbLineWidth.Visible = bEnabled;

                _chartLineParam.lbLineStyle.Visible = bEnabled;
                _chartLineParam.cmbLineStyle.Visible = bEnabled;
            }
            finally
            {
                _fromController = false;
            }
        }


        /// <summary>
        /// Only ChartLineWidth is acted on. The width is used as the index in both the line and
        /// area combos; for example, width 3 selects index 3 in each.
        /// </summary>
        public void ShowLineWidth(byte lineWidth, ECvControlPosition control)
        {
            _fromController = true;
            try
            {
                if (control != ECvControlPosition.ChartLineWidth) return;

                _chartLineParam.cmbLineWidth.SelectedIndex = (int)lineWidth;
                _chartAreaParam.cmbLineWidth.SelectedIndex = (int)lineWidth;
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Only ChartLineStyle is acted on; the enum value becomes the index in both the line and
        /// area style combos.
        /// </summary>
        public void ShowLineStyle(EPenStyle lineStyle, ECvControlPosition control)
        {
            _fromController = true;
            try
            {
                if (control != ECvControlPosition.ChartLineStyle) return;

                _chartLineParam.cmbLineStyle.SelectedIndex = (int)lineStyle;
                _chartAreaParam.cmbLineStyle.SelectedIndex = (int)lineStyle;
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Only ChartPointType is acted on; the enum value becomes the index in both the line and
        /// area point combos.
        /// </summary>
        public void ShowPointType(EXYPointType pointType, ECvControlPosition control)
        {
            _fromController = true;
            try
            {
                if (control != ECvControlPosition.ChartPointType) return;

                _chartLineParam.cmbPointType.SelectedIndex = (int)pointType;
                _chartAreaParam.cmbPointType.SelectedIndex = (int)pointType;
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// The bar type's enum value is used directly as the combo index.
        /// </summary>
        public void ShowChartBarType(EXYChartBarType barType)
        {
            _fromController = true;
            try
            {
                _chartBarParam.cmbType.SelectedIndex = (int)barType;
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Selects the fill type, then shows the matching fill panel inside the area panel.
        /// DrawBackground shows the colour panel and Gradient shows the gradient panel. Any other
        /// type hides the area panel's panelColor.
        /// </summary>
        public void ShowFillingType(EXYCurveFillingTypeDisplay fillType)
        {
            _fromController = true;
            try
            {
                _chartAreaParam.cmbFillType.SelectedIndex = (int)fillType;
            }
            finally
            {
                // As in ShowChartType, the swap follows the index the combo really holds and runs
                // even if selecting the index failed; events stay muted until it ends.
                this.SuspendLayout();
                try
                {
                    UserControl control = null;
                    fillType = (EXYCurveFillingTypeDisplay)_chartAreaParam.cmbFillType.SelectedIndex;
                    switch (fillType)
                    {
                        case EXYCurveFillingTypeDisplay.DrawBackground:
                            control = _chartAreaFillColorSetting;
                            break;
                        case EXYCurveFillingTypeDisplay.Gradient:
                            control = _chartAreaFillGradientSetting;
                            break;
                    }

                    if (control != null)
                    {
                        _chartAreaParam.panelColor.Controls.Clear();
                        _chartAreaParam.panelColor.Controls.Add(control);
                        _chartAreaParam.panelColor.Visible = true;
                    }
                    else
                    {
                        _chartAreaParam.panelColor.Visible = false;
                    }
                }
                finally
                {
                    this.ResumeLayout();
                }
                _fromController = false;
            }
        }

        /// <summary>
        /// Selects the reference curve whose name matches, ignoring case and surrounding spaces, or
        /// falls back to index 0, the empty entry. The colour label and selector are shown only
        /// when a real curve is selected. Example: passing an unknown name selects index 0 and
        /// hides both.
        /// </summary>
        public void ShowRefCurveToUse(string curveToUse)
        {
            _fromController = true;
            try
            {
                int iIndex = 0;
                int iCount = 0;
                foreach (object obj in _cmbRefCurveToUse.Items)
                {
                    if (string.Compare(curveToUse, obj.ToString().Trim(), true) == 0)
                    {
                        iIndex = iCount;
                        break;
                    }
                    iCount++;
                }
                _cmbRefCurveToUse.SelectedIndex = iIndex;

                bool bVisible = _cmbRefCurveToUse.SelectedIndex == 0 ? false : true;
                _lbColorRefCurve.Visible = bVisible;
                _styleColorRefCurve.Visible = bVisible;
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Updates the area fill colour preview with the given alpha, from 0 for fully transparent
        /// to 255 for opaque, as Color.FromArgb requires. When the fill colour checkbox is checked
        /// the base is the chosen fill colour; otherwise it is the area line colour. Example: value
        /// 128 with a red base gives a half transparent red.
        /// </summary>
        public void ShowChartAreaFillAlphaColor(int value)
        {
            _fromController = true;
            try
            {
                Color color;
                if (_chartAreaFillColorSetting.cbxColor.Checked)
                {
                    // apply alpha to user color
                    color = Color.FromArgb(value, _chartAreaFillColorSetting.styleColorSelectionControl.SelectedNamedColor.OriginalColor);
                }
                else
                {
                    // apply alpha to line color
                    color = Color.FromArgb(value, _chartAreaParam.styleColorLine.SelectedNamedColor.OriginalColor);
                }
                // Only the preview in the colour panel is changed; the stored setting belongs to
                // the controller.
                _chartAreaFillColorSetting.SetTranspColor(color);
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Stores the flag only; the new icon applies from the next ShowError call.
        /// </summary>
        public void TreatErrorsAsWarnings(bool enable)
        {
            _treatErrorsAsWarnings = enable;
        }
        #endregion


        #region OnEvents

        /// <summary>
        /// F2 in any variable editor opens the input assistant for that editor's position. The
        /// sender is compared with each editor field, and an unknown sender results in no call.
        /// Unlike the button handler, this one does not check _fromController.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if ((Keys.F2 == e.KeyCode) && (_controlViewListener != null))
            {
                ECvControlPosition? position = null;
                if (sender == _editorDataXVariable)
                {
                    position = ECvControlPosition.DataXVariable;
                }
                else if (sender == _editorDataYVariable)
                {
                    position = ECvControlPosition.DataYVariable;
                }
                else if (sender == _editorIxMinVariable)
                {
                    position = ECvControlPosition.DataIxMinValue;
                }
                else if (sender == _editorIxMaxVariable)
                {
                    position = ECvControlPosition.DataIxMaxValue;
                }
                else if (sender == _editorValueVariable)
                {
                    position = ECvControlPosition.CursorVariable;
                }
                else if (sender == _editorCurveVariable)
                {
                    position = ECvControlPosition.CurveVariable;
                }
                if (position.HasValue)
                {
                    _controlViewListener.LauchInputAssistant(this, position.Value);
                }
            }
        }

        /// <summary>
        /// Each variable editor handler reports its trimmed text with the editor's fixed position,
        /// unless the change came from the controller or no listener is attached.
        /// </summary>
        private void DataXVariableChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.VariableChanged(_editorDataXVariable.Text.Trim(), ECvControlPosition.DataXVariable);
        }

        private void DataYVariableChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.VariableChanged(_editorDataYVariable.Text.Trim(), ECvControlPosition.DataYVariable);
        }

        private void IxMinVariableChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.VariableChanged(_editorIxMinVariable.Text.Trim(), ECvControlPosition.DataIxMinValue);
        }

        private void IxMaxVariableChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.VariableChanged(_editorIxMaxVariable.Text.Trim(), ECvControlPosition.DataIxMaxValue);
        }

        private void ValueVariableChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.VariableChanged(_editorValueVariable.Text.Trim(), ECvControlPosition.CursorVariable);
        }
        private void CurveVariableChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.VariableChanged(_editorCurveVariable.Text.Trim(), ECvControlPosition.CurveVariable);
        }

        /// <summary>
        /// Maps each input-assistant button to the position whose editor it belongs to and asks the
        /// controller to open the assistant there. The buttons' Tag values are not read here.
        /// </summary>
        private void OnClickLaunchInpAss(object sender, EventArgs e)
        {
            if (sender == _btLaunchIADataXVar)
            {
                if (!_fromController && _controlViewListener != null)
                    _controlViewListener.LauchInputAssistant(this, ECvControlPosition.DataXVariable);
            }
            else if (sender == _btLaunchIADataYVar)
            {
                if (!_fromController && _controlViewListener != null)
                    _controlViewListener.LauchInputAssistant(this, ECvControlPosition.DataYVariable);
            }
            else if (sender == _btLaunchIAMinIxVar)
            {
                if (!_fromController && _controlViewListener != null)
                    _controlViewListener.LauchInputAssistant(this, ECvControlPosition.DataIxMinValue);
            }
            else if (sender == _btLaunchIAMaxIxVar)
            {
                if (!_fromController && _controlViewListener != null)
                    _controlViewListener.LauchInputAssistant(this, ECvControlPosition.DataIxMaxValue);
            }
            else if (sender == _btLaunchIAValueVar)
            {
                if (!_fromController && _controlViewListener != null)
                    _controlViewListener.LauchInputAssistant(this, ECvControlPosition.CursorVariable);
            }
            else if (sender == _btLaunchIACurveVar)
            {
                if (!_fromController && _controlViewListener != null)
                    _controlViewListener.LauchInputAssistant(this, ECvControlPosition.CurveVariable);
            }
        }

        /// <summary>
        /// Only indices above 0 are reported, so selecting the not-assigned entry, or the list
        /// being cleared, never sends an axis name.
        /// </summary>
        private void CmbAxisToUseChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null && _cmbAxisToUse.SelectedIndex > 0)
                _controlViewListener.AxisToUseChanged(_cmbAxisToUse.Items[_cmbAxisToUse.SelectedIndex].ToString().Trim());
        }

        /// <summary>
        /// Sends the trimmed text of the selected element; the Y handler below does the same for
        /// the Y combo.
        /// </summary>
        private void CmbXElementChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.XElementChanged(_cmbXElement.Items[_cmbXElement.SelectedIndex].ToString().Trim());
        }

        private void CmbYElementChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.YElementChanged(_cmbYElement.Items[_cmbYElement.SelectedIndex].ToString().Trim());
        }

        /// <summary>
        /// The selected index is sent as the chart type, which relies on the combo's items being in
        /// enum order.
        /// </summary>
        private void CmbChartChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.ChartChanged((EXYCurveChartType)_cmbChart.SelectedIndex);
        }

        /// <summary>
        /// Works out from the sender which colour selector changed and sends its named colour with
        /// the matching position. Line and area outline selectors both report ChartLineColor, so
        /// the controller sees one setting for the two. A sender that matches no selector sends
        /// nothing.
        /// </summary>
        private void CmbStyleColorChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                INamedStyleColor namedStyleColor = null;
                ECvControlPosition? position = null;
                if (sender == _chartLineParam.styleColorLine)
                {
                    namedStyleColor = _chartLineParam.styleColorLine.SelectedNamedColor;
                    position = ECvControlPosition.ChartLineColor;
                }
                else if (sender == _chartAreaParam.styleColorLine)
                {
                    namedStyleColor = _chartAreaParam.styleColorLine.SelectedNamedColor;
                    position = ECvControlPosition.ChartLineColor;
                }
                else if (sender == _chartAreaFillColorSetting.styleColorSelectionControl)
                {
                    namedStyleColor = _chartAreaFillColorSetting.styleColorSelectionControl.SelectedNamedColor;
                    position = ECvControlPosition.ChartAreaFillColor;
                }
                else if (sender == _chartBarParam.styleColorAlternate)
                {
                    namedStyleColor = _chartBarParam.styleColorAlternate.SelectedNamedColor;
                    position = ECvControlPosition.ChartBarColorAlt;
                }
                else if (sender == _chartBarParam.styleColorMain)
                {
                    namedStyleColor = _chartBarParam.styleColorMain.SelectedNamedColor;
                    position = ECvControlPosition.ChartBarColorMain;
                }
                else if (sender == _chartBarParam.styleColorBorder)
                {
                    namedStyleColor = _chartBarParam.styleColorBorder.SelectedNamedColor;
                    position = ECvControlPosition.ChartBarColorBorder;
                }
                else if (sender == _styleColorRefCurve)
                {
                    namedStyleColor = _styleColorRefCurve.SelectedNamedColor;
                    position = ECvControlPosition.RefCurveColor;
                }
                if (position.HasValue)
                {
                    _controlViewListener.StyleColorChanged(namedStyleColor, position.Value);
                }
            }
        }

        /// <summary>
        /// Reports a use-colour checkbox change. The line and area checkboxes both map to
        /// ChartLineColor and the fill checkbox maps to ChartAreaFillColor. The controller is
        /// expected to answer with ShowUseColor, which enables or disables the related widgets.
        /// </summary>
        private void CbxUseColorChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                bool status = false;
                ECvControlPosition? position = null;
                if (sender == _chartLineParam.cbxLineColor)
                {
                    status = _chartLineParam.cbxLineColor.Checked;
                    position = ECvControlPosition.ChartLineColor;
                }
                else if (sender == _chartAreaParam.cbxLineColor)
                {
                    status = _chartAreaParam.cbxLineColor.Checked;
                    position = ECvControlPosition.ChartLineColor;
                }
                else if (sender == _chartAreaFillColorSetting.cbxColor)
                {
                    status = _chartAreaFillColorSetting.cbxColor.Checked;
                    position = ECvControlPosition.ChartAreaFillColor;
                }
                if (position.HasValue)
                {
                    _controlViewListener.UseColor(status, position.Value);
                }
            }
        }

        /// <summary>
        /// Only the line panel has a line type combo; the index is sent as the enum value.
        /// </summary>
        private void CmbChartLineTypeChanged(object sender, EventArgs e)
        {
            if ((!_fromController) && (_controlViewListener != null))
            {
                _controlViewListener.LineTypeChanged((EXYCurveLineType)(_chartLineParam.cmbLineType.SelectedIndex), ECvControlPosition.ChartLineType);
            }
        }

        /// <summary>
        /// The line and area width combos both report ChartLineWidth, sending the index as the
        /// width in the way ShowLineWidth sets it.
        /// </summary>
        private void CmbChartLineWidthChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                if (sender == _chartLineParam.cmbLineWidth)
                {
                    _controlViewListener.LineWidthChanged((byte)_chartLineParam.cmbLineWidth.SelectedIndex, ECvControlPosition.ChartLineWidth);
                }
                else if (sender == _chartAreaParam.cmbLineWidth)
                {
                    _controlViewListener.LineWidthChanged((byte)_chartAreaParam.cmbLineWidth.SelectedIndex, ECvControlPosition.ChartLineWidth);
                }
            }
        }

        /// <summary>
        /// The index is cast to the pen style enum; both combos report ChartLineStyle.
        /// </summary>
        private void CmbChartLineStyleChanged(object sender, EventArgs e)
        {
            if ((!_fromController) && (_controlViewListener != null))
            {
                if (sender == _chartLineParam.cmbLineStyle)
                {
                    _controlViewListener.LineStyleChanged((EPenStyle)(short)_chartLineParam.cmbLineStyle.SelectedIndex, ECvControlPosition.ChartLineStyle);
                }
                else if (sender == _chartAreaParam.cmbLineStyle)
                {
                    _controlViewListener.LineStyleChanged((EPenStyle)(short)_chartAreaParam.cmbLineStyle.SelectedIndex, ECvControlPosition.ChartLineStyle);
                }
            }
        }

        /// <summary>
        /// Both point combos report ChartPointType with the index as the enum value.
        /// </summary>
        private void CmbChartPointTypeChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                if (sender == _chartLineParam.cmbPointType)
                {
                    _controlViewListener.PointTypeChanged((EXYPointType)_chartLineParam.cmbPointType.SelectedIndex, ECvControlPosition.ChartPointType);
                }
                else if (sender == _chartAreaParam.cmbPointType)
                {
                    _controlViewListener.PointTypeChanged((EXYPointType)_chartAreaParam.cmbPointType.SelectedIndex, ECvControlPosition.ChartPointType);
                }
            }
        }

        /// <summary>
        /// Reports the fill type from the index. The panel swap only happens when the controller
        /// calls ShowFillingType back.
        /// </summary>
        private void CmbChartAreaFillingChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.FillingTypeChanged((EXYCurveFillingTypeDisplay)_chartAreaParam.cmbFillType.SelectedIndex);
        }

        /// <summary>
        /// Sends the alpha control's current value. The preview is not redrawn here but in
        /// ShowChartAreaFillAlphaColor.
        /// </summary>
        private void ChartAreaFillingAlphaColorChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.ChartAreaFillAlphaColorChanged(_chartAreaFillColorSetting.colorAlphaControl.Value);
            }
        }

        /// <summary>
        /// Opens the gradient editor. Only on OK is the edited gradient applied to the panel again,
        /// which refreshes its display, and sent to the controller. Cancel leaves both unchanged.
        /// </summary>
        private void OnClickGradientEdit(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                if(_chartAreaFillGradientSetting.GadientEdit() == DialogResult.OK)
                {
                    _chartAreaFillGradientSetting.SetGradient(_chartAreaFillGradientSetting.Gradient);
                    _controlViewListener.ChartAreaFillGradientChanged(_chartAreaFillGradientSetting.Gradient);
                }
            }
        }

        private void CmbChartBarTypeChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.ChartBarTypeChanged((EXYChartBarType)_chartBarParam.cmbType.SelectedIndex);
        }

        /// <summary>
        /// Sends the selected reference curve name; choosing the empty entry at index 0 sends an
        /// empty string.
        /// </summary>
        private void CmbRefCurveChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
                _controlViewListener.RefCurveChanged(_cmbRefCurveToUse.Items[_cmbRefCurveToUse.SelectedIndex].ToString().Trim());
        }

        /// <summary>
        /// Disposes each option and fill panel once and sets its field to null, so a second
        /// Disposed call skips it. After this the Show methods that use those panels can no longer
        /// be called.
        /// </summary>
        void OnDisposed(object sender, EventArgs e)
        {
            if (_chartLineParam != null)
            {
                _chartLineParam.Dispose();
                _chartLineParam = null;
            }
            if (_chartBarParam != null)
            {
                _chartBarParam.Dispose();
                _chartBarParam = null;
            }
            if (_chartAreaParam != null)
            {
                _chartAreaParam.Dispose();
                _chartAreaParam = null;
            }
            if (_chartAreaFillColorSetting != null)
            {
                _chartAreaFillColorSetting.Dispose();
                _chartAreaFillColorSetting = null;
            }
            if (_chartAreaFillGradientSetting != null)
            {
                _chartAreaFillGradientSetting.Dispose();
                _chartAreaFillGradientSetting = null;
            }
        }
        #endregion

    }
}
