/*
 * Edits the background-related settings of an XY chart element: how and when the chart updates,
 * the background fill (plain colour, gradient or image), the main and secondary cursor, the grid
 * and the zero line. The control only displays and collects values. A controller pushes state in
 * through the public Show methods and gets each user edit back through the
 * IBackgroundControlViewListener stored in Controller. While a Show method writes to a widget it
 * sets _fromController, so the change event that the write raises is not reported back. Fill the
 * option lists (the Show…Types methods, ShowLineStyles, ShowStyleColors) and create the variable
 * editors with InitializeISVariableSelection before showing values, because values are selected by
 * list index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualStyles;
using ColorSetting = PELTELOR.ElreVia.VisualElem.Trace.Variable.FIllColorSetting;


namespace PELTELOR.ElreVia.VisualElem.XYChart.Background
{
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;
    /// <summary>
    /// Combo-box selections map one to one onto enum values: a Show method selects index
    /// (int)value, and the matching handler casts SelectedIndex back to the enum. That holds only
    /// while each list is filled in enum order with no entry left out.
    /// </summary>
    public class BackgroundUserControl : UserControl, IBackgroundControlModelListener
    {
        /// <summary>
        /// True only while a Show method is writing to widgets. Change handlers test it so that
        /// values coming from the controller are not sent back to it as user edits, which would
        /// echo each update and could loop. Each Show method resets it in a finally block, so an
        /// exception does not leave change reporting switched off.
        /// </summary>
        private bool _fromController = false;
        /// <summary>
        /// Receives every user edit and input-assistant request. Handlers that check it do nothing
        /// while it is null.
        /// </summary>
        private IBackgroundControlViewListener _controlViewListener = null;
        /// <summary>
        /// The four variable editors start null and are created lazily by
        /// InitializeISVariableSelection, one per EBgControlPosition.
        /// </summary>
        private ISingleLineIECTextEditor10 _editorUpdateVariable = null;
        private ISingleLineIECTextEditor10 _editorElementVariable = null;
        private ISingleLineIECTextEditor10 _editorCursXPosVariable = null;
        private ISingleLineIECTextEditor10 _editorAutoUpdEnaVar = null;
        /// <summary>
        /// Each sub-panel is created once in the three-argument constructor. ShowBackgroundType and
        /// ShowUpdateType swap it in and out of a host panel, so it is not always parented to this
        /// control.
        /// </summary>
        private ColorSetting _backgColorSetting = null;
        private GradientSetting _backgGradientSetting = null;
        private ImageSetting _backgImageSetting = null;
        private UpdateVariable _updateVariable = null;
        /// <summary>
        /// Works on the image ID text box and offers image names from the project's image pool for
        /// that box.
        /// </summary>
        private InputAssistantImagePoolEditor _imagePoolEditor = null;
        /// <summary>
        /// Kept for the image pool editor, which is re-initialised with the handle and
        /// visualization GUID before each use.
        /// </summary>
        private int _projectHandle;
        private Guid _gdApplication;
        private Guid _gdVisualization;
        /// <summary>
        /// Last character seen by the image ID box's KeyPress handler. The following KeyUp handler
        /// reads it to decide whether to forward the keystroke to the image pool editor.
        /// </summary>
        private char _char;

        private IContainer components = null;
        private ErrorProvider _errorProvider;
        private GroupBox _groupBoxElement;
        private GroupBox _groupBoxBg;
        private GroupBox _groupBoxCursM;
        private Label label2;
        private Label _lbMainCursorColor;
        private StyleColorSelectionControl _styleColorMainCursor;
        private IconComboBox _cmbMainCursorType;
        private Label _lbMainCursorLineStyle;
        private IconComboBox _cmbMainCursorLineStyle;
        private Panel _panelExtension;
        private Panel _panelExtCursor;
        private ExpandableGroupBox _expandableCursor;
        private Label _lbSecondCursorLineStyle;
        private IconComboBox _cmbSecondCursorLineStyle;
        private Label _lbSecondCursorColor;
        private StyleColorSelectionControl _styleColorSecondCursor;
        private Panel _panelExtGrid;
        private ExpandableGroupBox _expandableGrid;
        private Label _lbGridLineStyle;
        private IconComboBox _cmbGridLineStyle;
        private Label label11;
        private Label _lbColorGrid;
        private StyleColorSelectionControl _styleColorGrid;
        private Panel _panelExtZeroL;
        private ExpandableGroupBox _expandableZeroL;
        private Label _lbZeroLineStyle;
        private IconComboBox _cmbZeroLineStyle;
        private Label label14;
        private Label _lbZeroColor;
        private StyleColorSelectionControl _styleColorZero;
        private Label _lbZeroWidth;
        private IconComboBox _cmbZeroWidth;
        private ComboBox _cmbZeroType;
        private Label label16;
        private ComboBox _cmbBackground;
        private Panel _panelColor;
        private Panel _panelExtVar;
        private Label label19;
        private Panel _panelElemVar;
        private Button _btLaunchIAElemVar;
        private IconComboBox _cbmGridType;
        private Panel _panelXPosVariable;
        private Label _lbXPosition;
        private Button _btLaunchIAXPosVar;
        private GroupBox _groupBoxUpdate;
        private ComboBox _cmbUpdate;
        private Label _lbUpdType;
        private Panel _panelUpdate;
        private ToolTip _tt;
        private Panel _panelAutoUpdEnaVar;
        private Button _btLaunchIAAutoUpdEnaVar;
        private Label _lbAutoUpdEnaVar;
        public ExpandableGroupBox expandableVar;
        private CheckBox _cbxGridBack;
         
    
        /// <summary>
        /// Builds only the widget tree. The colour, gradient, image and update-variable sub-panels
        /// stay null here and are created only by the three-argument constructor.
        /// </summary>
        public BackgroundUserControl()
        {
            InitializeComponent();
        }

            
        /// <summary>
        /// Creates the sub-panels that are not part of the widget tree and wires their events, then
        /// hooks Disposed so those panels get disposed. Because ShowBackgroundType and
        /// ShowUpdateType place these panels, those calls need this constructor.
        /// </summary>
        public BackgroundUserControl(int projectHandle, Guid gdApplication, Guid gdVisualization)
            : this()
        {
            _projectHandle = projectHandle;
            _gdApplication = gdApplication;
            _gdVisualization = gdVisualization;

            _backgColorSetting = new ColorSetting();
            // Each sub-panel is created in code rather than in InitializeComponent, so it is
            // DPI-scaled here on its own before use.
            APEnvironment.DpiAdapter.AdaptControl(_backgColorSetting);
            _backgColorSetting.styleColorSelectionControl.SelectedColorChanged += new EventHandler(BackGColorChanged);
            _backgColorSetting.colorAlphaControl.ValueChanged += new EventHandler<EventArgs>(BackGAlphaColorChanged);
            // The colour sub-panel is shared with another editor. This control never shows its
            // checkbox; only the colour picker and the alpha control are used.
            _backgColorSetting.cbxColor.Visible = false;

            _backgGradientSetting = new GradientSetting();
            APEnvironment.DpiAdapter.AdaptControl(_backgGradientSetting);
            _backgGradientSetting.RegisterBtnGradientEditEvent(new EventHandler(BackGOnClickGradientEdit));


            _backgImageSetting = new ImageSetting();
            APEnvironment.DpiAdapter.AdaptControl(_backgImageSetting);
            _backgImageSetting.btbImageId.Click += new EventHandler(OnClickLaunchIAImage);
            // KeyPress records the typed character and KeyUp acts on it. Together they feed the
            // image pool editor and report the typed ID.
            _backgImageSetting.textBoxImageID.KeyPress += new KeyPressEventHandler(TbImageIDkeyPress);
            _backgImageSetting.textBoxImageID.KeyUp += new KeyEventHandler(TbImageIDkeyUp);
            _backgImageSetting.cbxTransp.CheckedChanged += new EventHandler(CbxUseTranspChanged);
            _backgImageSetting.styleColorTransp.SelectedColorChanged += new EventHandler(SimpleColorPicker_SelectedColorChanged);
            _backgImageSetting.cmbBgImageStyle.SelectedIndexChanged += new EventHandler(CmbBgImageStyleChanged);

            // Bound to the image ID text box. When its suggestion list finishes,
            // TbImageIDIntelliSenseDone reports the final text.
            _imagePoolEditor = new InputAssistantImagePoolEditor(projectHandle, gdVisualization);
            _imagePoolEditor.TextBoxWorking = _backgImageSetting.textBoxImageID;
            _imagePoolEditor.RegisterIntelliSenseDoneEvent(new EventHandler(TbImageIDIntelliSenseDone));


            _updateVariable = new UpdateVariable();
            APEnvironment.DpiAdapter.AdaptControl(_updateVariable);
            _updateVariable.btLaunchIAUpdateVar.Click += new EventHandler(OnClickLaunchInpAss);

            // The colour pickers carry their own ToolTip property. Copying the text from each
            // owning ToolTip component replaces the fixed strings set in InitializeComponent with
            // the resource-loaded text.
            _backgColorSetting.styleColorSelectionControl.ToolTip = _backgColorSetting.tt.GetToolTip(_backgColorSetting.styleColorSelectionControl);
            _backgImageSetting.styleColorTransp.ToolTip = _backgImageSetting.tt.GetToolTip(_backgImageSetting.styleColorTransp);
            _styleColorMainCursor.ToolTip = _tt.GetToolTip(_styleColorMainCursor);
            _styleColorSecondCursor.ToolTip = _tt.GetToolTip(_styleColorSecondCursor);
            _styleColorZero.ToolTip = _tt.GetToolTip(_styleColorZero);
            _styleColorGrid.ToolTip = _tt.GetToolTip(_styleColorGrid);

            // Disposal of a control also disposes its children. A sub-panel that is currently
            // swapped out is not a child, so OnDisposed disposes all four explicitly.
            this.Disposed += new EventHandler(OnDisposed);
        }
        
        /// <summary>
        /// Set by the owner after construction. User edits made before it is set are dropped by the
        /// handlers that check for null.
        /// </summary>
        internal IBackgroundControlViewListener Controller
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

       
        #region InputAssistant

        /// <summary>
        /// Creates the IEC variable editor for one position inside its panel, on the first call
        /// only. Later calls for the same position do nothing, so their categories and callback are
        /// ignored. ImageID and CursorMainCol have no IEC editor and are accepted as no-ops. This
        /// must run for a position before ShowVariableName or ShowError is used on that position's
        /// editor.
        /// </summary>
        public void InitializeISVariableSelection(EBgControlPosition varType, IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
        {
            switch (varType)
            {
                case EBgControlPosition.Update:
                    if (_editorUpdateVariable == null)
                    {
                        // The editor reports text changes through UpdateVariableChanged. That
                        // handler forwards the trimmed text unless the change came from
                        // ShowVariableName.
                        _editorUpdateVariable = Common.CreateIECEditor(_updateVariable.panelUpdateVariable, new EventHandler( UpdateVariableChanged ), true, inputAssistantCategories, callback);
                        // All four editors share OnKeyDown, which maps F2 to opening the input
                        // assistant for whichever editor raised it.
                        _editorUpdateVariable.KeyDown += new KeyEventHandler(OnKeyDown);
                        _editorUpdateVariable.ToolTip = _updateVariable.tt.GetToolTip(_updateVariable.panelUpdateVariable);
                    }
                    break;

                case EBgControlPosition.CursorVariable:
                    if (_editorCursXPosVariable == null)
                    {
                        _editorCursXPosVariable = Common.CreateIECEditor(_panelXPosVariable, new EventHandler(UpdateCursXPosVariableChanged), true, inputAssistantCategories, callback);
                        _editorCursXPosVariable.KeyDown += new KeyEventHandler(OnKeyDown);
                        _editorCursXPosVariable.ToolTip = _tt.GetToolTip(_panelXPosVariable);
                    }
                    break;

                case EBgControlPosition.Element:
                    if (_editorElementVariable == null)
                    {
                        _editorElementVariable = Common.CreateIECEditor(_panelElemVar, new EventHandler(ElementVariableChanged), true, inputAssistantCategories, callback);
                        _editorElementVariable.KeyDown += new KeyEventHandler(OnKeyDown);
                        _editorElementVariable.ToolTip = _tt.GetToolTip(_panelElemVar);
                    }
                    break;

                case EBgControlPosition.AutoUpdEnaVar:
                    if (_editorAutoUpdEnaVar == null)
                    {
                        _editorAutoUpdEnaVar = Common.CreateIECEditor(_panelAutoUpdEnaVar, new EventHandler(AutoUpdEnaVariableChanged), true, inputAssistantCategories, callback);
                        _editorAutoUpdEnaVar.KeyDown += new KeyEventHandler(OnKeyDown);
                        _editorAutoUpdEnaVar.ToolTip = _tt.GetToolTip(_panelAutoUpdEnaVar);
                    }
                    break;

                // Handled elsewhere: ImageID uses the image pool editor, and colour positions use
                // style colour pickers.
                case EBgControlPosition.ImageID:
                    break;
            
                case EBgControlPosition.CursorMainCol:
                    break;
              
            }
        }

        #endregion

        /// <summary>
        /// Writes a variable name into the editor for the given position without reporting it back.
        /// For the IEC positions the editor must already exist. Positions not listed are ignored.
        /// </summary>
        public void ShowVariableName(string variableName, EBgControlPosition variable)
        {
            _fromController = true;
            try
            {
                switch (variable)
                {
                    case EBgControlPosition.Update:
                        _editorUpdateVariable.Text = variableName;
                        break;

                    case EBgControlPosition.Element:
                        _editorElementVariable.Text = variableName;
                        break;

                    case EBgControlPosition.AutoUpdEnaVar:
                        _editorAutoUpdEnaVar.Text = variableName;
                        break;

                    case EBgControlPosition.CursorVariable:
                        _editorCursXPosVariable.Text = variableName;
                        break;

                    // The image ID goes into the plain text box, and the transparency and
                    // image-style rows are shown only when an ID is set. Here variableName must
                    // not be null, because its Length is read.
                    case EBgControlPosition.ImageID:
                        _backgImageSetting.textBoxImageID.Text = variableName;
                        // For example, an empty string hides all five image options and "Logo"
                        // shows them.
                        bool status = (variableName.Length == 0 ? false : true);
                        _backgImageSetting.lbTransp.Visible = status;
                        _backgImageSetting.cbxTransp.Visible = status;
                        _backgImageSetting.styleColorTransp.Visible = status;
                        _backgImageSetting.lbImageStyle.Visible = status;
                        _backgImageSetting.cmbBgImageStyle.Visible = status;
                        break;
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Shows or clears an error icon beside the field for a position. An empty message clears
        /// it, as ErrorProvider does. Positions not listed are ignored.
        /// </summary>
        public void ShowError(EBgControlPosition editPosition, string stErrorMsg)
        {
            switch (editPosition)
            {
                case EBgControlPosition.Update:
                    _errorProvider.SetError(_updateVariable.panelUpdateVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_updateVariable.panelUpdateVariable, ErrorIconAlignment.MiddleLeft);
                    break;

                case EBgControlPosition.CursorVariable:
                    _errorProvider.SetError(_panelXPosVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelXPosVariable, ErrorIconAlignment.MiddleLeft);
                    break;

                // The element variable sits inside the collapsible variables group, so the error
                // is also set on that group's outer panel. The negative padding pulls the icon
                // inside the panel's left edge.
                case EBgControlPosition.Element:
                    _errorProvider.SetError(_panelElemVar, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelElemVar, ErrorIconAlignment.MiddleLeft);
                    _errorProvider.SetError(_panelExtVar, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelExtVar, ErrorIconAlignment.TopLeft);
                    _errorProvider.SetIconPadding(_panelExtVar, -20);
                    break;

                // As for Element, but the second icon goes on the expandable group itself.
                // Clearing one position's error does not clear the icon the other position set on
                // the shared group.
                case EBgControlPosition.AutoUpdEnaVar:
                    _errorProvider.SetError(_panelAutoUpdEnaVar, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelAutoUpdEnaVar, ErrorIconAlignment.MiddleLeft);
                    _errorProvider.SetError(expandableVar, stErrorMsg);
                    _errorProvider.SetIconAlignment(expandableVar, ErrorIconAlignment.TopLeft);
                    _errorProvider.SetIconPadding(expandableVar, -20);
                    break;

                case EBgControlPosition.ImageID:
                    _errorProvider.SetError(_backgImageSetting.textBoxImageID, stErrorMsg);
                    _errorProvider.SetIconAlignment(_backgImageSetting.textBoxImageID, ErrorIconAlignment.MiddleLeft);
                    break;
            }
        }

        /// <summary>
        /// Selects the update type and then rebuilds the dependent rows from whatever the combo
        /// actually shows. Step puts the update-variable panel into _panelUpdate. PlcTask shows the
        /// auto-update-enable variable row. Any other type hides both.
        /// </summary>
        public void ShowUpdateType(EXYUpdateType type)
        {
            _fromController = true;
            try
            {
                // Setting SelectedIndex raises CmbUpdateChanged straight away, and _fromController
                // keeps it from reporting. An index outside the list throws, yet the finally block
                // still runs.
                _cmbUpdate.SelectedIndex = (int)type;
            }
            finally
            {
                // The layout update runs in finally so the visible rows always match the combo's
                // current selection, even if the new index was rejected.
                bool status = false;

                this.SuspendLayout();
                try
                {
                    UserControl uc = null;
                    // The type is read back from the combo rather than trusted from the argument,
                    // so a rejected index leaves the rows matching the old selection.
                    type = (EXYUpdateType)_cmbUpdate.SelectedIndex;
                    switch (type)
                    {
                        case EXYUpdateType.Step:
                            uc = _updateVariable;
                            break;

                        case EXYUpdateType.PlcTask:
                            status = true;
                            break;
                    }

                    _lbAutoUpdEnaVar.Visible = status;
                    _panelAutoUpdEnaVar.Visible = status;
                    _btLaunchIAAutoUpdEnaVar.Visible = status;

                    // Clearing and then adding keeps at most one child in the host panel. Clear
                    // only detaches the sub-panel, which is why OnDisposed disposes it later.
                    if (uc != null)
                    {
                        _panelUpdate.Controls.Clear();
                        _panelUpdate.Controls.Add(uc);
                        _panelUpdate.Visible = true;
                    }
                    else
                    {
                        _panelUpdate.Visible = false;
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
        /// Selects the background type and shows the matching editor in _panelColor. DrawBackground
        /// shows the colour panel, Gradient the gradient panel and Image the image panel. Any other
        /// type hides _panelColor. As in ShowUpdateType, the panel is chosen from the combo's
        /// actual selection inside finally.
        /// </summary>
        public void ShowBackgroundType(EXYBackgroundTypeDisplay type)
        {
            _fromController = true;
            try
            {
                _cmbBackground.SelectedIndex = (int)type;
            }
            finally
            {
                this.SuspendLayout();
                try
                {
                    UserControl uc = null;
                    type = (EXYBackgroundTypeDisplay)_cmbBackground.SelectedIndex;
                    switch (type)
                    {
                        case EXYBackgroundTypeDisplay.DrawBackground:
                            uc = _backgColorSetting;
                            break;
                        case EXYBackgroundTypeDisplay.Gradient:
                            uc = _backgGradientSetting;
                            break;
                        case EXYBackgroundTypeDisplay.Image:
                            uc = _backgImageSetting;
                            break;
                    }

                    if (uc != null)
                    {
                        // Switching, for example, from Gradient to Image detaches the gradient
                        // panel, keeping its state, and attaches the image panel in its place.
                        _panelColor.Controls.Clear();
                        _panelColor.Controls.Add(uc);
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
        /// Selects a named style colour and its value in the background colour picker without
        /// raising a report back.
        /// </summary>
        public void ShowBackgroundColor(INamedStyleColor styleColor, int iColor)
        {
            _fromController = true;
            try
            {
                _backgColorSetting.SetSelectedNamedColor(styleColor, iColor);
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Gives the same style palette to all six colour pickers. Call this before any Show…Color
        /// method, so that a named colour can be matched in each picker's palette.
        /// </summary>
        public void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors)
        {
            _fromController = true;
            try
            {
                _backgColorSetting.styleColorSelectionControl.SetStyleColors(styleColors);
                _styleColorMainCursor.SetStyleColors(styleColors);
                _styleColorSecondCursor.SetStyleColors(styleColors);
                _backgImageSetting.styleColorTransp.SetStyleColors(styleColors);
                _styleColorGrid.SetStyleColors(styleColors);
                _styleColorZero.SetStyleColors(styleColors);
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Refills the main cursor list in the order given. A type is left out if it has no
        /// localised name or no icon, which would shift the indices later types map to.
        /// </summary>
        public void ShowCursorTypes(ICollection<ECursorTypes> cursorTypes)
        {
            _fromController = true;
            try
            {
                _cmbMainCursorType.Items.Clear();

                foreach (ECursorTypes cType in cursorTypes)
                {
                    string stCursorType = Common.GetLocalizedName(cType);

                    if (string.IsNullOrEmpty(stCursorType) == false)
                    {
                        Icon iCursor = Common.GetIcon(cType);
                        if (iCursor != null)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(stCursorType, iCursor, cType);
                            _cmbMainCursorType.Items.Add(item);
                        }
                    }
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        public void ShowGridTypes(ICollection<EGridTypes> gridTypes)
        {
            _fromController = true;
            try
            {
                _cbmGridType.Items.Clear();

                foreach (EGridTypes cType in gridTypes)
                {
                    string stGridType = Common.GetLocalizedName(cType);

                    if (string.IsNullOrEmpty(stGridType) == false)
                    {
                        Icon iGrid = Common.GetIcon(cType);
                        if (iGrid != null)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(stGridType, iGrid, cType);
                            _cbmGridType.Items.Add(item);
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
        /// Refills the zero-line width list with one icon item per width. A width with no icon from
        /// Utils.GetIcon is left out.
        /// </summary>
        public void ShowLineWidths(ICollection<byte> lineWidths)
        {
            _fromController = true;
            try
            {
                _cmbZeroWidth.Items.Clear();

                foreach (byte lWidth in lineWidths)
                {
                    string stltWidth = lWidth.ToString();

                    if (string.IsNullOrEmpty(stltWidth) == false)
                    {
                        Icon iLine = Utils.GetIcon(lWidth);

                        if (iLine != null)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(stltWidth, iLine, lWidth);
                            _cmbZeroWidth.Items.Add(item);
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
        /// Fills all four line-style combos from the same list, so a given index means the same pen
        /// style in each of them.
        /// </summary>
        public void ShowLineStyles(ICollection<EPenStyle> lineStyles)
        {
            _fromController = true;
            try
            {
                ShowLineStylesInComboBox(lineStyles, _cmbMainCursorLineStyle);
                ShowLineStylesInComboBox(lineStyles, _cmbSecondCursorLineStyle);
                ShowLineStylesInComboBox(lineStyles, _cmbGridLineStyle);
                ShowLineStylesInComboBox(lineStyles, _cmbZeroLineStyle);
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Clears and refills one combo. A style is added only if it has both a localised name and
        /// an icon, because the combo draws its items with icons.
        /// </summary>
        private void ShowLineStylesInComboBox(ICollection<EPenStyle> lineStyles, IconComboBox combo)
        {
            combo.Items.Clear();
            foreach (EPenStyle lStyle in lineStyles)
            {
                string stLineStyle = Utils.GetLocalizedName(lStyle);

                if (string.IsNullOrEmpty(stLineStyle) == false)
                {
                    Icon iLine = Utils.GetIcon(lStyle);

                    if (iLine != null)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(stLineStyle, iLine, lStyle);
                        combo.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Update types have no icons, so items are added with a null icon and only an empty
        /// localised name excludes one.
        /// </summary>
        public void ShowUpdateTypes(ICollection<EXYUpdateType> updateTypes)
        {
            _fromController = true;
            try
            {
                _cmbUpdate.Items.Clear();

                foreach (EXYUpdateType uType in updateTypes)
                {
                    string stTypeXYUpdate = Common.GetLocalizedName(uType);

                    if (string.IsNullOrEmpty(stTypeXYUpdate) == false)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(stTypeXYUpdate, null, uType);
                        _cmbUpdate.Items.Add(item);
                    }
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        public void ShowBackgroundTypes(ICollection<EXYBackgroundTypeDisplay> bgTypes)
        {
            _fromController = true;
            try
            {
                _cmbBackground.Items.Clear();
                foreach (EXYBackgroundTypeDisplay uType in bgTypes)
                {
                    string stType = Common.GetLocalizedName(uType);

                    if (string.IsNullOrEmpty(stType) == false)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(stType, null, uType);
                        _cmbBackground.Items.Add(item);
                    }
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        public void ShowImageStyles(ICollection<EXYBackgroundImageStyle> imgStyles)
        {
            _fromController = true;
            try
            {
                _backgImageSetting.cmbBgImageStyle.Items.Clear();
                foreach (EXYBackgroundImageStyle imgs in imgStyles)
                {
                    string stBGType = Common.GetLocalizedName(imgs);

                    if (string.IsNullOrEmpty(stBGType) == false)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(stBGType, null, imgs);
                        _backgImageSetting.cmbBgImageStyle.Items.Add(item);
                    }
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        public void ShowZeroLineStyles(ICollection<EZeroLineTypes> zlStyles)
        {
            _fromController = true;
            try
            {
                _cmbZeroType.Items.Clear();

                foreach (EZeroLineTypes zlT in zlStyles)
                {
                    string stZeroType = Common.GetLocalizedName(zlT);

                    if (string.IsNullOrEmpty(stZeroType) == false)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(stZeroType, null, zlT);
                        _cmbZeroType.Items.Add(item);
                    }
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Applies a new alpha to the current background colour. It keeps the red, green and blue
        /// of the selected named colour's original colour and replaces only the alpha. A named
        /// colour must already be selected, and iColor must be 0 to 255, or Color.FromArgb throws.
        /// </summary>
        public void ShowBackgroundAlphaColor(int iColor)
        {
            _fromController = true;
            try
            {
                // For example, iColor 128 with an original colour of (255, 0, 0) gives ARGB (128,
                // 255, 0, 0).
                Color clNextColor = Color.FromArgb(iColor, _backgColorSetting.styleColorSelectionControl.SelectedNamedColor.OriginalColor);
                _backgColorSetting.SetTranspColor(clNextColor);

            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Shows the gradient in the gradient panel's preview without reporting it back.
        /// </summary>
        public void ShowBackgroundGradient(GradientView gradient)
        {
            _fromController = true;
            try
            {
                _backgGradientSetting.SetGradient(gradient);

            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Selects by index, so the image-style list must be in EXYBackgroundImageStyle order.
        /// </summary>
        public void ShowBackgroundImageStyle(EXYBackgroundImageStyle imageStyle)
        {
            _fromController = true;
            try
            {
                _backgImageSetting.cmbBgImageStyle.SelectedIndex = (int)imageStyle;
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Sets the transparency checkbox and enables or disables the transparent-colour label and
        /// picker to match it, so a transparency colour can be picked only while transparency is
        /// on.
        /// </summary>
        public void ShowUseTransp(bool status)
        {
            _fromController = true;
            try
            {
                _backgImageSetting.cbxTransp.Checked = status;
                _backgImageSetting.lbTransp.Enabled = _backgImageSetting.cbxTransp.Checked;
                _backgImageSetting.styleColorTransp.Enabled = _backgImageSetting.cbxTransp.Checked;
           
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Selects the main cursor type and shows only the settings that type uses. The finally
        /// block reads the combo's actual selection. Index 0 hides every cursor setting and
        /// collapses and disables the secondary-cursor group. Index 3 hides the line styles and the
        /// X-position variable but keeps the colours. Any other index shows everything.
        /// </summary>
        public void ShowCursorType(ECursorTypes cursorType)
        {
            _fromController = true;
            try
            {
                _cmbMainCursorType.SelectedIndex = (int)cursorType;
            }
            finally
            {
                this.SuspendLayout();
                try
                {
                    bool cls = true;
                    bool rec = true;
                    bool cursor = true;

                    // Index 0: all three flags are cleared, hiding the line style, colour and X
                    // position and disabling the secondary-cursor group.
                    if(_cmbMainCursorType.SelectedIndex == 0)//no cursor
                    {
                        cls = false;
                        rec = false;
                        cursor = false;
                    }

                    // Index 3 clears only cls. The colour rows stay visible, while the line-style
                    // and X-position rows of both cursors are hidden.
                    if (_cmbMainCursorType.SelectedIndex == 3)
                    {
                        cls = false;
                    }

                    _cmbMainCursorLineStyle.Visible = cls;
                    _lbMainCursorLineStyle.Visible = cls;

                    _styleColorMainCursor.Visible = rec;
                    _lbMainCursorColor.Visible = rec;

                    _lbXPosition.Visible = cls;
                    _panelXPosVariable.Visible = cls;
                    _btLaunchIAXPosVar.Visible = cls;

                    // The header font shows at a glance whether a cursor is present: italic when
                    // the group is disabled and regular otherwise. A disabled group is also
                    // collapsed, but an enabled one is not expanded again.
                    Font ff;
                    if (cursor == false)
                    {
                        ff = new Font(_expandableCursor.HeaderFont, FontStyle.Italic);
                        _expandableCursor.Collapsed = true;

                    }
                    else
                    {
                        ff = new Font(_expandableCursor.HeaderFont, FontStyle.Regular);
                    }
                    _expandableCursor.HeaderFont = ff;
                    _expandableCursor.Enabled = cursor;

                    _cmbSecondCursorLineStyle.Visible = cls;
                    _lbSecondCursorLineStyle.Visible = cls;

                    _styleColorSecondCursor.Visible = rec;
                    _lbSecondCursorColor.Visible = rec;
                }
                finally
                {
                    this.ResumeLayout();
                }
                _fromController = false;
            }
        }

        /// <summary>
        /// Selects the line style in the combo for one of the four line-style positions. Any other
        /// position leaves combo null and nothing is changed.
        /// </summary>
        public void ShowLineStyle(EPenStyle lineStyle, EBgControlPosition control)
        {
            IconComboBox combo=null;

            _fromController = true;
            try
            {
               switch (control)
               {
                   case EBgControlPosition.CursorMainLS:
                        combo = _cmbMainCursorLineStyle;
                         break;

                   case EBgControlPosition.CursorSecondaryLS:
                         combo = _cmbSecondCursorLineStyle;
                         break;

                   case EBgControlPosition.GridLS:
                         combo = _cmbGridLineStyle;
                        break;

                   case EBgControlPosition.ZeroLS:
                        combo = _cmbZeroLineStyle;
                         break;
               }

                // The style's numeric value is used as the item index, matching
                // CmbLineStyleChanged, which casts the index back.
                if (combo != null)
                {
                    combo.SelectedIndex = (int)lineStyle;
                }
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Selects the grid type and shows only the grid settings it uses, based on the combo's
        /// actual selection. Index 0 hides the line style, colour and grid-back checkbox. Indices 3
        /// and 4 hide only the line style. Other indices show all of them.
        /// </summary>
        public void ShowGridType(EGridTypes cursorType)
        {
            _fromController = true;
            try
            {
                _cbmGridType.SelectedIndex = (int)cursorType;
            }
            finally
            {
                bool cls = true;
                bool col = true;

                // For example, index 4 gives cls true and col false, so the colour picker and
                // checkbox stay visible while the line-style row is hidden.
                if (_cbmGridType.SelectedIndex == 0)//no grid
                {
                    cls = false;
                    col = false;
                }
                else if(_cbmGridType.SelectedIndex == 3 || _cbmGridType.SelectedIndex == 4)//no line style
                {
                    col = false;
                }
                _lbGridLineStyle.Visible = col;
                _cmbGridLineStyle.Visible = col;

                _lbColorGrid.Visible = cls;
                _styleColorGrid.Visible = cls;
                _cbxGridBack.Visible = cls;

                _fromController = false;
            }
        }

        /// <summary>
        /// Sets the grid-back checkbox. Its CheckedChanged handler sees _fromController and does
        /// not report.
        /// </summary>
        public void ShowGridBack(bool status)
        {
            _fromController = true;
            try
            {
                _cbxGridBack.Checked = status;
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Selects the zero-line type. Index 0 hides the style, width and colour rows, and any
        /// other index shows all three.
        /// </summary>
        public void ShowZeroType(EZeroLineTypes zeroType)
        {
            _fromController = true;
            try
            {
                _cmbZeroType.SelectedIndex = (int)zeroType;
            }
            finally
            {
                bool cls = true;

                if (_cmbZeroType.SelectedIndex == 0)//no zero line
                {
                    cls = false;
                }

                _lbZeroLineStyle.Visible = cls;
                _cmbZeroLineStyle.Visible = cls;

                _lbZeroWidth.Visible = cls;
                _cmbZeroWidth.Visible = cls;

                _lbZeroColor.Visible = cls;
                _styleColorZero.Visible = cls;

                _fromController = false;
            }
        }

        /// <summary>
        /// The width value is used directly as the item index, not matched against item values.
        /// CmbZeroLineWidth reverses the same mapping.
        /// </summary>
        public void ShowZeroLineWidth(byte zeroWidth)
        {
            _fromController = true;
            try
            {
                _cmbZeroWidth.SelectedIndex = (int)zeroWidth;
            }
            finally
            {
                _fromController = false;
            }
        }

        /// <summary>
        /// Routes a named colour to the picker for one colour position. Positions without a picker
        /// are ignored.
        /// </summary>
        public void ShowSimpleColor(INamedStyleColor styleColor, int iColor, EBgControlPosition control)
        {
            _fromController = true;
            try
            {
                switch (control)
                {
                    case EBgControlPosition.CursorMainCol:
                        _styleColorMainCursor.SetSelectedNamedColor(styleColor, iColor);
                        break;

                    case EBgControlPosition.CursorSecondaryCol:
                        _styleColorSecondCursor.SetSelectedNamedColor(styleColor, iColor);
                        break;

                    case EBgControlPosition.ImageTrasparentCol:
                        _backgImageSetting.styleColorTransp.SetSelectedNamedColor(styleColor, iColor);
                        break;

                    case EBgControlPosition.GridCol:
                        _styleColorGrid.SetSelectedNamedColor(styleColor, iColor);
                        break;

                    case EBgControlPosition.ZeroCol:
                        _styleColorZero.SetSelectedNamedColor(styleColor, iColor);
                        break;

                }
            }
            finally
            {
                _fromController = false;
            }
        }

       # region Event handler

        /// <summary>
        /// F2 in any of the four IEC editors asks the controller to open the input assistant for
        /// that editor's position. Other keys and unknown senders do nothing. This handler does not
        /// check _fromController.
        /// </summary>
        void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.F2 == e.KeyCode && _controlViewListener != null)
            {
                EBgControlPosition? positionToLaunchIA = null;

                if (sender == _editorUpdateVariable)
                {
                    positionToLaunchIA = EBgControlPosition.Update;
                }
                else if (sender == _editorElementVariable)
                {
                    positionToLaunchIA = EBgControlPosition.Element;
                }
                else if (sender == _editorAutoUpdEnaVar)
                {
                    positionToLaunchIA = EBgControlPosition.AutoUpdEnaVar;
                }
                else if (sender == _editorCursXPosVariable)
                {
                    positionToLaunchIA = EBgControlPosition.CursorVariable;
                }

                if (positionToLaunchIA != null)
                {
                    _controlViewListener.LauchInputAssistant(this, positionToLaunchIA.Value);
                }
            }
        }

        /// <summary>
        /// Reports the edited update variable. The text is trimmed, so surrounding spaces never
        /// reach the controller. The three handlers that follow do the same for their own editors.
        /// </summary>
        void UpdateVariableChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.VariableChanged(_editorUpdateVariable.Text.Trim(), EBgControlPosition.Update);
            }
        }

        void ElementVariableChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.VariableChanged(_editorElementVariable.Text.Trim(), EBgControlPosition.Element);
            }
        }

        void AutoUpdEnaVariableChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.VariableChanged(_editorAutoUpdEnaVar.Text.Trim(), EBgControlPosition.AutoUpdEnaVar);
            }
        }

       
        void UpdateCursXPosVariableChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.VariableChanged(_editorCursXPosVariable.Text.Trim(), EBgControlPosition.CursorVariable);
            }
        }
        
        /// <summary>
        /// One handler serves four buttons and finds the position by comparing the sender's
        /// reference. The update button belongs to the update-variable sub-panel and is wired in
        /// the constructor; the other three are wired in InitializeComponent.
        /// </summary>
        void OnClickLaunchInpAss(object sender, EventArgs e)
        {
            if (sender == _updateVariable.btLaunchIAUpdateVar)
            {
                if (!_fromController && _controlViewListener != null)
                {
                    _controlViewListener.LauchInputAssistant(this, EBgControlPosition.Update);
                }
            }
            else if (sender == _btLaunchIAElemVar)
            {
                if (!_fromController && _controlViewListener != null)
                {
                    _controlViewListener.LauchInputAssistant(this, EBgControlPosition.Element);
                }
            }
            else if (sender == _btLaunchIAAutoUpdEnaVar)
            {
                if (!_fromController && _controlViewListener != null)
                {
                    _controlViewListener.LauchInputAssistant(this, EBgControlPosition.AutoUpdEnaVar);
                }
            }
            else if (sender == _btLaunchIAXPosVar)
            {
                if (!_fromController && _controlViewListener != null)
                {
                    _controlViewListener.LauchInputAssistant(this, EBgControlPosition.CursorVariable);
                }
            }
        }

        /// <summary>
        /// The selected index is reported as the enum value. Dependent rows are rebuilt only when
        /// the controller calls ShowUpdateType.
        /// </summary>
        void CmbUpdateChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.UpdateChanged((EXYUpdateType)_cmbUpdate.SelectedIndex);
            }
        }

        /// <summary>
        /// Like CmbUpdateChanged: the editor panel only changes once the controller calls
        /// ShowBackgroundType.
        /// </summary>
        void CmbBackgroundChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.BackgroundChanged((EXYBackgroundTypeDisplay)_cmbBackground.SelectedIndex);
            }
        }
       
        /// <summary>
        /// Reports the picker's selected named colour. Its alpha is reported separately by
        /// BackGAlphaColorChanged.
        /// </summary>
        void BackGColorChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                INamedStyleColor clr = _backgColorSetting.styleColorSelectionControl.SelectedNamedColor;
                _controlViewListener.BackgroundStyleColorChanged(clr);
            }
        }

        /// <summary>
        /// Reports the alpha control's current value, which the controller can send back through
        /// ShowBackgroundAlphaColor.
        /// </summary>
        void BackGAlphaColorChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.BackgroundAlphaColorChanged(_backgColorSetting.colorAlphaControl.Value);
            }
        }

        void CmbBgImageStyleChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.BgImageStyleChanged((EXYBackgroundImageStyle)_backgImageSetting.cmbBgImageStyle.SelectedIndex);
            }
        }
      
        void CbxUseTranspChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.UseTransp(_backgImageSetting.cbxTransp.Checked);
            }
        }


        /// <summary>
        /// The conditions are evaluated left to right, so the gradient dialog opens only when a
        /// controller is attached and no controller update is running. On OK the edited gradient is
        /// applied to the preview again and then reported. Cancel changes nothing.
        /// </summary>
        void BackGOnClickGradientEdit(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null && (_backgGradientSetting.GadientEdit() == DialogResult.OK))
            {
                _backgGradientSetting.SetGradient(_backgGradientSetting.Gradient);
                _controlViewListener.BackgroundGradientChanged(_backgGradientSetting.Gradient);
            }
        }
        
        void CmbMainCursorChanged(object sender, EventArgs e)
        {
             if (!_fromController && _controlViewListener != null)
            {
                 _controlViewListener.MainCursorChanged((ECursorTypes)_cmbMainCursorType.SelectedIndex);
            }
        }

        /// <summary>
        /// Shared by the four line-style combos. The sender picks the position reported with the
        /// style.
        /// </summary>
        void CmbLineStyleChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                if (sender == _cmbMainCursorLineStyle)
                {
                    // The index goes through short before the enum cast, giving the pen style
                    // whose value equals the item index.
                    _controlViewListener.LineStyleChanged((EPenStyle)(short)_cmbMainCursorLineStyle.SelectedIndex, EBgControlPosition.CursorMainLS);
                }
                else if (sender == _cmbSecondCursorLineStyle)
                {
                    _controlViewListener.LineStyleChanged((EPenStyle)(short)_cmbSecondCursorLineStyle.SelectedIndex, EBgControlPosition.CursorSecondaryLS);
                    
                }
                else if (sender == _cmbGridLineStyle)
                {
                    _controlViewListener.LineStyleChanged((EPenStyle)(short)_cmbGridLineStyle.SelectedIndex, EBgControlPosition.GridLS);
                }
                else if (sender == _cmbZeroLineStyle)
                {
                    _controlViewListener.LineStyleChanged((EPenStyle)(short)_cmbZeroLineStyle.SelectedIndex, EBgControlPosition.ZeroLS);
                    
                }
            }
        }


        /// <summary>
        /// Reports the grid type only. Visibility of the grid rows changes when the controller
        /// calls ShowGridType.
        /// </summary>
        void CmbGridChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.GridChanged((EGridTypes)_cbmGridType.SelectedIndex);
            }
        }

        void CbxGridBack(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.GridBackChanged(_cbxGridBack.Checked);
            }
        }

        /// <summary>
        /// Shared by the four colour pickers in this control and the image panel's transparency
        /// picker, which is wired in the constructor. The sender picks the colour position.
        /// </summary>
        void SimpleColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                if (sender == _styleColorMainCursor)
                {
                    _controlViewListener.SimpleStyleColorChanged(_styleColorMainCursor.SelectedNamedColor, EBgControlPosition.CursorMainCol);
                }
                else if (sender == _styleColorSecondCursor)
                {
                    _controlViewListener.SimpleStyleColorChanged(_styleColorSecondCursor.SelectedNamedColor, EBgControlPosition.CursorSecondaryCol);
                }
                else if (sender == _backgImageSetting.styleColorTransp)
                {
                    _controlViewListener.SimpleStyleColorChanged(_backgImageSetting.styleColorTransp.SelectedNamedColor, EBgControlPosition.ImageTrasparentCol);
                }
                else if (sender == _styleColorGrid)
                {
                    _controlViewListener.SimpleStyleColorChanged(_styleColorGrid.SelectedNamedColor, EBgControlPosition.GridCol);
                }

                else if (sender == _styleColorZero)
                {
                    _controlViewListener.SimpleStyleColorChanged(_styleColorZero.SelectedNamedColor, EBgControlPosition.ZeroCol);
                }
            }
        }
        
        /// <summary>
        /// Opens the image pool dialog with an empty title. A null result means nothing was chosen
        /// and nothing changes. Otherwise the ID is written into the text box and reported
        /// directly; the box's own key handlers play no part.
        /// </summary>
        void OnClickLaunchIAImage(object sender, EventArgs e)
        {
            if (_controlViewListener != null && _imagePoolEditor != null)
            {
                string dialogTitle = string.Empty;
                string imageId = string.Empty;

                // Re-initialised before each dialog so the dialog lists images for this project
                // and visualization.
                _imagePoolEditor.Initialize(_projectHandle, _gdVisualization);

               imageId = _imagePoolEditor.OpenImagePoolInputAssistantDialog(this, this, dialogTitle);
                if (imageId != null)
                {
                    _backgImageSetting.textBoxImageID.Text = imageId;
                    _controlViewListener.VariableChanged(_backgImageSetting.textBoxImageID.Text.Trim(), EBgControlPosition.ImageID);
                }
            }
        }

        /// <summary>
        /// KeyPress comes before KeyUp for a typed character, so _char holds the character that
        /// KeyUp should act on. Keys that raise no KeyPress, such as the arrow keys, leave the
        /// previous character in place.
        /// </summary>
        void TbImageIDkeyPress(object sender, KeyPressEventArgs e)
        {
            _char = e.KeyChar;
        }

        /// <summary>
        /// After each key release, the current text is reported as the image ID. Letters, digits,
        /// underscore and space are first passed to the image pool editor's character handler,
        /// which is initialised again before each use.
        /// </summary>
        void TbImageIDkeyUp(object sender, KeyEventArgs e)
        {
            if (char.IsLetterOrDigit(_char) || _char == '_' || _char == ' ')
            {

                if (_controlViewListener != null && _imagePoolEditor != null)
                {
                    _imagePoolEditor.Initialize(_projectHandle, _gdVisualization);
                    _imagePoolEditor.TextBoxCharacterHandler(_char);
                    _controlViewListener.VariableChanged(_backgImageSetting.textBoxImageID.Text.Trim(), EBgControlPosition.ImageID);
                }
            }
            else
            {
                // Other keys, such as Backspace, report the changed text without involving the
                // image pool editor.
                _controlViewListener.VariableChanged(_backgImageSetting.textBoxImageID.Text.Trim(), EBgControlPosition.ImageID);
            }

        }

        /// <summary>
        /// Raised when the image pool editor finishes completing the text box, so the completed ID
        /// is reported.
        /// </summary>
        void TbImageIDIntelliSenseDone(object sender, EventArgs e)
        {
            _controlViewListener.VariableChanged(_backgImageSetting.textBoxImageID.Text.Trim(), EBgControlPosition.ImageID);
        }

        void CmbZeroChanged(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.ZeroChanged((EZeroLineTypes)_cmbZeroType.SelectedIndex);
            }
        }

        /// <summary>
        /// The index is reported as the width value, mirroring ShowZeroLineWidth.
        /// </summary>
        void CmbZeroLineWidth(object sender, EventArgs e)
        {
            if (!_fromController && _controlViewListener != null)
            {
                _controlViewListener.ZeroLineWidthChanged((byte)_cmbZeroWidth.SelectedIndex);
            }
        }
 
        /// <summary>
        /// Disposes the sub-panels that ShowBackgroundType and ShowUpdateType may have detached,
        /// then nulls each field so a second call skips it.
        /// </summary>
        void OnDisposed(object sender, EventArgs e)
        {
            if (_backgColorSetting != null)
            {
                _backgColorSetting.Dispose();
                _backgColorSetting = null;
            }

            if (_backgGradientSetting != null)
            {
                _backgGradientSetting.Dispose();
                _backgGradientSetting = null;
            }

            if (_backgImageSetting != null)
            {
                _backgImageSetting.Dispose();
                _backgImageSetting = null;
            }

            if (_updateVariable != null)
            {
                _updateVariable.Dispose();
                _updateVariable = null;
            }
        }
        #endregion Event handler

        #region Component Designer generated code

        /// <summary>
        /// Disposes the component container, which holds the error provider and tooltip. Base
        /// disposal then disposes the child controls currently attached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed widget tree with layout suspended, applies localised resources and
        /// wires the change handlers of the combos, checkbox, buttons and colour pickers. The items
        /// loaded from resources into the update, zero-line, grid, cursor and background combos are
        /// replaced when the matching Show…Types method clears and refills them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BackgroundUserControl));
            this._errorProvider = new ErrorProvider(this.components);
            this._groupBoxElement = new GroupBox();
            this._groupBoxUpdate = new GroupBox();
            this._panelUpdate = new Panel();
            this._cmbUpdate = new ComboBox();
            this._lbUpdType = new Label();
            this._panelExtension = new Panel();
            this._panelExtZeroL = new Panel();
            this._expandableZeroL = new ExpandableGroupBox();
            this._cmbZeroType = new ComboBox();
            this._lbZeroWidth = new Label();
            this._cmbZeroWidth = new IconComboBox();
            this._lbZeroLineStyle = new Label();
            this._cmbZeroLineStyle = new IconComboBox();
            this.label14 = new Label();
            this._lbZeroColor = new Label();
            this._panelExtGrid = new Panel();
            this._expandableGrid = new ExpandableGroupBox();
            this._cbmGridType = new IconComboBox();
            this._lbGridLineStyle = new Label();
            this._cmbGridLineStyle = new IconComboBox();
            this.label11 = new Label();
            this._lbColorGrid = new Label();
            this._panelExtCursor = new Panel();
            this._expandableCursor = new ExpandableGroupBox();
            this._lbSecondCursorLineStyle = new Label();
            this._cmbSecondCursorLineStyle = new IconComboBox();
            this._lbSecondCursorColor = new Label();
            this._panelExtVar = new Panel();
            this.expandableVar = new ExpandableGroupBox();
            this._panelAutoUpdEnaVar = new Panel();
            this._btLaunchIAAutoUpdEnaVar = new Button();
            this._lbAutoUpdEnaVar = new Label();
            this._panelElemVar = new Panel();
            this._btLaunchIAElemVar = new Button();
            this.label19 = new Label();
            this._groupBoxCursM = new GroupBox();
            this._panelXPosVariable = new Panel();
            this._lbXPosition = new Label();
            this._btLaunchIAXPosVar = new Button();
            this._lbMainCursorLineStyle = new Label();
            this._cmbMainCursorType = new IconComboBox();
            this._cmbMainCursorLineStyle = new IconComboBox();
            this.label2 = new Label();
            this._lbMainCursorColor = new Label();
            this._groupBoxBg = new GroupBox();
            this._panelColor = new Panel();
            this._cmbBackground = new ComboBox();
            this.label16 = new Label();
            this._tt = new ToolTip(this.components);
            this._cbxGridBack = new CheckBox();
            this._styleColorZero = new StyleColorSelectionControl();
            this._styleColorGrid = new StyleColorSelectionControl();
            this._styleColorSecondCursor = new StyleColorSelectionControl();
            this._styleColorMainCursor = new StyleColorSelectionControl();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this._groupBoxElement.SuspendLayout();
            this._groupBoxUpdate.SuspendLayout();
            this._panelExtension.SuspendLayout();
            this._panelExtZeroL.SuspendLayout();
            this._expandableZeroL.SuspendLayout();
            this._panelExtGrid.SuspendLayout();
            this._expandableGrid.SuspendLayout();
            this._panelExtCursor.SuspendLayout();
            this._expandableCursor.SuspendLayout();
            this._panelExtVar.SuspendLayout();
            this.expandableVar.SuspendLayout();
            this._groupBoxCursM.SuspendLayout();
            this._groupBoxBg.SuspendLayout();
            this.SuspendLayout();
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _groupBoxElement
            // 
            resources.ApplyResources(this._groupBoxElement, "_groupBoxElement");
            this._groupBoxElement.Controls.Add(this._groupBoxUpdate);
            this._groupBoxElement.Controls.Add(this._panelExtension);
            this._groupBoxElement.Controls.Add(this._groupBoxCursM);
            this._groupBoxElement.Controls.Add(this._groupBoxBg);
            this._groupBoxElement.Name = "_groupBoxElement";
            this._groupBoxElement.TabStop = false;
            // 
            // _groupBoxUpdate
            // 
            this._groupBoxUpdate.Controls.Add(this._panelUpdate);
            this._groupBoxUpdate.Controls.Add(this._cmbUpdate);
            this._groupBoxUpdate.Controls.Add(this._lbUpdType);
            resources.ApplyResources(this._groupBoxUpdate, "_groupBoxUpdate");
            this._groupBoxUpdate.Name = "_groupBoxUpdate";
            this._groupBoxUpdate.TabStop = false;
            // 
            // _panelUpdate
            // 
            resources.ApplyResources(this._panelUpdate, "_panelUpdate");
            this._panelUpdate.Name = "_panelUpdate";
            // 
            // _cmbUpdate
            // 
            this._cmbUpdate.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbUpdate.FormattingEnabled = true;
            this._cmbUpdate.Items.AddRange(new object[] {
            resources.GetString("_cmbUpdate.Items"),
            resources.GetString("_cmbUpdate.Items1")});
            resources.ApplyResources(this._cmbUpdate, "_cmbUpdate");
            this._cmbUpdate.Name = "_cmbUpdate";
            this._tt.SetToolTip(this._cmbUpdate, resources.GetString("_cmbUpdate.ToolTip"));
            this._cmbUpdate.SelectedIndexChanged += new EventHandler(this.CmbUpdateChanged);
            // 
            // _lbUpdType
            // 
            resources.ApplyResources(this._lbUpdType, "_lbUpdType");
            this._lbUpdType.Name = "_lbUpdType";
            // 
            // _panelExtension
            // 
            resources.ApplyResources(this._panelExtension, "_panelExtension");
            this._panelExtension.BackColor = SystemColors.Control;
            this._panelExtension.Controls.Add(this._panelExtZeroL);
            this._panelExtension.Controls.Add(this._panelExtGrid);
            this._panelExtension.Controls.Add(this._panelExtCursor);
            this._panelExtension.Controls.Add(this._panelExtVar);
            this._panelExtension.Name = "_panelExtension";
            // 
            // _panelExtZeroL
            // 
            resources.ApplyResources(this._panelExtZeroL, "_panelExtZeroL");
            this._panelExtZeroL.Controls.Add(this._expandableZeroL);
            this._panelExtZeroL.Name = "_panelExtZeroL";
            // 
            // _expandableZeroL
            // 
            this._expandableZeroL.BackColor = Color.Transparent;
            this._expandableZeroL.Collapsed = true;
            this._expandableZeroL.Collapsible = true;
            this._expandableZeroL.Controls.Add(this._cmbZeroType);
            this._expandableZeroL.Controls.Add(this._lbZeroWidth);
            this._expandableZeroL.Controls.Add(this._cmbZeroWidth);
            this._expandableZeroL.Controls.Add(this._lbZeroLineStyle);
            this._expandableZeroL.Controls.Add(this._cmbZeroLineStyle);
            this._expandableZeroL.Controls.Add(this.label14);
            this._expandableZeroL.Controls.Add(this._lbZeroColor);
            this._expandableZeroL.Controls.Add(this._styleColorZero);
            this._expandableZeroL.ExpandedHeight = 130;
            resources.ApplyResources(this._expandableZeroL, "_expandableZeroL");
            this._expandableZeroL.HeaderTooltip = null;
            this._expandableZeroL.Name = "_expandableZeroL";
            // 
            // _cmbZeroType
            // 
            this._cmbZeroType.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbZeroType.FormattingEnabled = true;
            this._cmbZeroType.Items.AddRange(new object[] {
            resources.GetString("_cmbZeroType.Items"),
            resources.GetString("_cmbZeroType.Items1"),
            resources.GetString("_cmbZeroType.Items2"),
            resources.GetString("_cmbZeroType.Items3")});
            resources.ApplyResources(this._cmbZeroType, "_cmbZeroType");
            this._cmbZeroType.Name = "_cmbZeroType";
            this._tt.SetToolTip(this._cmbZeroType, resources.GetString("_cmbZeroType.ToolTip"));
            this._cmbZeroType.SelectedIndexChanged += new EventHandler(this.CmbZeroChanged);
            // 
            // _lbZeroWidth
            // 
            resources.ApplyResources(this._lbZeroWidth, "_lbZeroWidth");
            this._lbZeroWidth.Name = "_lbZeroWidth";
            // 
            // _cmbZeroWidth
            // 
            this._cmbZeroWidth.DrawMode = DrawMode.OwnerDrawFixed;
            this._cmbZeroWidth.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbZeroWidth, "_cmbZeroWidth");
            this._cmbZeroWidth.Name = "_cmbZeroWidth";
            this._tt.SetToolTip(this._cmbZeroWidth, resources.GetString("_cmbZeroWidth.ToolTip"));
            this._cmbZeroWidth.SelectedIndexChanged += new EventHandler(this.CmbZeroLineWidth);
            // 
            // _lbZeroLineStyle
            // 
            resources.ApplyResources(this._lbZeroLineStyle, "_lbZeroLineStyle");
            this._lbZeroLineStyle.Name = "_lbZeroLineStyle";
            // 
            // _cmbZeroLineStyle
            // 
            this._cmbZeroLineStyle.DrawMode = DrawMode.OwnerDrawFixed;
            this._cmbZeroLineStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbZeroLineStyle, "_cmbZeroLineStyle");
            this._cmbZeroLineStyle.Name = "_cmbZeroLineStyle";
            this._tt.SetToolTip(this._cmbZeroLineStyle, resources.GetString("_cmbZeroLineStyle.ToolTip"));
            this._cmbZeroLineStyle.SelectedIndexChanged += new EventHandler(this.CmbLineStyleChanged);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // _lbZeroColor
            // 
            resources.ApplyResources(this._lbZeroColor, "_lbZeroColor");
            this._lbZeroColor.Name = "_lbZeroColor";
            // 
            // _panelExtGrid
            // 
            resources.ApplyResources(this._panelExtGrid, "_panelExtGrid");
            this._panelExtGrid.Controls.Add(this._expandableGrid);
            this._panelExtGrid.Name = "_panelExtGrid";
            // 
            // _expandableGrid
            // 
            this._expandableGrid.BackColor = Color.Transparent;
            this._expandableGrid.Collapsed = true;
            this._expandableGrid.Collapsible = true;
            this._expandableGrid.Controls.Add(this._cbxGridBack);
            this._expandableGrid.Controls.Add(this._cbmGridType);
            this._expandableGrid.Controls.Add(this._lbGridLineStyle);
            this._expandableGrid.Controls.Add(this._cmbGridLineStyle);
            this._expandableGrid.Controls.Add(this.label11);
            this._expandableGrid.Controls.Add(this._lbColorGrid);
            this._expandableGrid.Controls.Add(this._styleColorGrid);
            this._expandableGrid.ExpandedHeight = 120;
            resources.ApplyResources(this._expandableGrid, "_expandableGrid");
            this._expandableGrid.HeaderTooltip = null;
            this._expandableGrid.Name = "_expandableGrid";
            // 
            // _cbmGridType
            // 
            this._cbmGridType.DrawMode = DrawMode.OwnerDrawFixed;
            this._cbmGridType.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbmGridType.Items.AddRange(new object[] {
            resources.GetString("_cbmGridType.Items"),
            resources.GetString("_cbmGridType.Items1"),
            resources.GetString("_cbmGridType.Items2"),
            resources.GetString("_cbmGridType.Items3")});
            resources.ApplyResources(this._cbmGridType, "_cbmGridType");
            this._cbmGridType.Name = "_cbmGridType";
            this._tt.SetToolTip(this._cbmGridType, resources.GetString("_cbmGridType.ToolTip"));
            this._cbmGridType.SelectedIndexChanged += new EventHandler(this.CmbGridChanged);
            // 
            // _lbGridLineStyle
            // 
            resources.ApplyResources(this._lbGridLineStyle, "_lbGridLineStyle");
            this._lbGridLineStyle.Name = "_lbGridLineStyle";
            // 
            // _cmbGridLineStyle
            // 
            this._cmbGridLineStyle.DrawMode = DrawMode.OwnerDrawFixed;
            this._cmbGridLineStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbGridLineStyle, "_cmbGridLineStyle");
            this._cmbGridLineStyle.Name = "_cmbGridLineStyle";
            this._tt.SetToolTip(this._cmbGridLineStyle, resources.GetString("_cmbGridLineStyle.ToolTip"));
            this._cmbGridLineStyle.SelectedIndexChanged += new EventHandler(this.CmbLineStyleChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // _lbColorGrid
            // 
            resources.ApplyResources(this._lbColorGrid, "_lbColorGrid");
            this._lbColorGrid.Name = "_lbColorGrid";
            // 
            // _panelExtCursor
            // 
            resources.ApplyResources(this._panelExtCursor, "_panelExtCursor");
            this._panelExtCursor.Controls.Add(this._expandableCursor);
            this._panelExtCursor.Name = "_panelExtCursor";
            // 
            // _expandableCursor
            // 
            this._expandableCursor.BackColor = Color.Transparent;
            this._expandableCursor.Collapsed = true;
            this._expandableCursor.Collapsible = true;
            this._expandableCursor.Controls.Add(this._lbSecondCursorLineStyle);
            this._expandableCursor.Controls.Add(this._cmbSecondCursorLineStyle);
            this._expandableCursor.Controls.Add(this._lbSecondCursorColor);
            this._expandableCursor.Controls.Add(this._styleColorSecondCursor);
            this._expandableCursor.ExpandedHeight = 76;
            resources.ApplyResources(this._expandableCursor, "_expandableCursor");
            this._expandableCursor.HeaderTooltip = null;
            this._expandableCursor.Name = "_expandableCursor";
            // 
            // _lbSecondCursorLineStyle
            // 
            resources.ApplyResources(this._lbSecondCursorLineStyle, "_lbSecondCursorLineStyle");
            this._lbSecondCursorLineStyle.Name = "_lbSecondCursorLineStyle";
            // 
            // _cmbSecondCursorLineStyle
            // 
            this._cmbSecondCursorLineStyle.DrawMode = DrawMode.OwnerDrawFixed;
            this._cmbSecondCursorLineStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbSecondCursorLineStyle, "_cmbSecondCursorLineStyle");
            this._cmbSecondCursorLineStyle.Name = "_cmbSecondCursorLineStyle";
            this._tt.SetToolTip(this._cmbSecondCursorLineStyle, resources.GetString("_cmbSecondCursorLineStyle.ToolTip"));
            this._cmbSecondCursorLineStyle.SelectedIndexChanged += new EventHandler(this.CmbLineStyleChanged);
            // 
            // _lbSecondCursorColor
            // 
            resources.ApplyResources(this._lbSecondCursorColor, "_lbSecondCursorColor");
            this._lbSecondCursorColor.Name = "_lbSecondCursorColor";
            // 
            // _panelExtVar
            // 
            resources.ApplyResources(this._panelExtVar, "_panelExtVar");
            this._panelExtVar.Controls.Add(this.expandableVar);
            this._panelExtVar.Name = "_panelExtVar";
            // 
            // expandableVar
            // 
            this.expandableVar.BackColor = Color.Transparent;
            this.expandableVar.Collapsed = true;
            this.expandableVar.Collapsible = true;
            this.expandableVar.Controls.Add(this._panelAutoUpdEnaVar);
            this.expandableVar.Controls.Add(this._btLaunchIAAutoUpdEnaVar);
            this.expandableVar.Controls.Add(this._lbAutoUpdEnaVar);
            this.expandableVar.Controls.Add(this._panelElemVar);
            this.expandableVar.Controls.Add(this._btLaunchIAElemVar);
            this.expandableVar.Controls.Add(this.label19);
            this.expandableVar.ExpandedHeight = 78;
            resources.ApplyResources(this.expandableVar, "expandableVar");
            this.expandableVar.HeaderTooltip = null;
            this.expandableVar.Name = "expandableVar";
            // 
            // _panelAutoUpdEnaVar
            // 
            this._panelAutoUpdEnaVar.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._panelAutoUpdEnaVar, "_panelAutoUpdEnaVar");
            this._panelAutoUpdEnaVar.Name = "_panelAutoUpdEnaVar";
            this._tt.SetToolTip(this._panelAutoUpdEnaVar, resources.GetString("_panelAutoUpdEnaVar.ToolTip"));
            // 
            // _btLaunchIAAutoUpdEnaVar
            // 
            resources.ApplyResources(this._btLaunchIAAutoUpdEnaVar, "_btLaunchIAAutoUpdEnaVar");
            this._btLaunchIAAutoUpdEnaVar.Name = "_btLaunchIAAutoUpdEnaVar";
            this._btLaunchIAAutoUpdEnaVar.Tag = "UpdateVar";
            this._tt.SetToolTip(this._btLaunchIAAutoUpdEnaVar, resources.GetString("_btLaunchIAAutoUpdEnaVar.ToolTip"));
            this._btLaunchIAAutoUpdEnaVar.Click += new EventHandler(this.OnClickLaunchInpAss);
            // 
            // _lbAutoUpdEnaVar
            // 
            resources.ApplyResources(this._lbAutoUpdEnaVar, "_lbAutoUpdEnaVar");
            this._lbAutoUpdEnaVar.Name = "_lbAutoUpdEnaVar";
            // 
            // _panelElemVar
            // 
            this._panelElemVar.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._panelElemVar, "_panelElemVar");
            this._panelElemVar.Name = "_panelElemVar";
            this._tt.SetToolTip(this._panelElemVar, resources.GetString("_panelElemVar.ToolTip"));
            // 
            // _btLaunchIAElemVar
            // 
            resources.ApplyResources(this._btLaunchIAElemVar, "_btLaunchIAElemVar");
            this._btLaunchIAElemVar.Name = "_btLaunchIAElemVar";
            this._btLaunchIAElemVar.Tag = "UpdateVar";
            this._tt.SetToolTip(this._btLaunchIAElemVar, resources.GetString("_btLaunchIAElemVar.ToolTip"));
            this._btLaunchIAElemVar.Click += new EventHandler(this.OnClickLaunchInpAss);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // _groupBoxCursM
            // 
            this._groupBoxCursM.Controls.Add(this._panelXPosVariable);
            this._groupBoxCursM.Controls.Add(this._lbXPosition);
            this._groupBoxCursM.Controls.Add(this._btLaunchIAXPosVar);
            this._groupBoxCursM.Controls.Add(this._lbMainCursorLineStyle);
            this._groupBoxCursM.Controls.Add(this._cmbMainCursorType);
            this._groupBoxCursM.Controls.Add(this._cmbMainCursorLineStyle);
            this._groupBoxCursM.Controls.Add(this.label2);
            this._groupBoxCursM.Controls.Add(this._lbMainCursorColor);
            this._groupBoxCursM.Controls.Add(this._styleColorMainCursor);
            resources.ApplyResources(this._groupBoxCursM, "_groupBoxCursM");
            this._groupBoxCursM.Name = "_groupBoxCursM";
            this._groupBoxCursM.TabStop = false;
            // 
            // _panelXPosVariable
            // 
            this._panelXPosVariable.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._panelXPosVariable, "_panelXPosVariable");
            this._panelXPosVariable.Name = "_panelXPosVariable";
            this._tt.SetToolTip(this._panelXPosVariable, resources.GetString("_panelXPosVariable.ToolTip"));
            // 
            // _lbXPosition
            // 
            resources.ApplyResources(this._lbXPosition, "_lbXPosition");
            this._lbXPosition.Name = "_lbXPosition";
            // 
            // _btLaunchIAXPosVar
            // 
            resources.ApplyResources(this._btLaunchIAXPosVar, "_btLaunchIAXPosVar");
            this._btLaunchIAXPosVar.Name = "_btLaunchIAXPosVar";
            this._btLaunchIAXPosVar.Tag = "UpdateVar";
            this._btLaunchIAXPosVar.Click += new EventHandler(this.OnClickLaunchInpAss);
            // 
            // _lbMainCursorLineStyle
            // 
            resources.ApplyResources(this._lbMainCursorLineStyle, "_lbMainCursorLineStyle");
            this._lbMainCursorLineStyle.Name = "_lbMainCursorLineStyle";
            // 
            // _cmbMainCursorType
            // 
            this._cmbMainCursorType.DrawMode = DrawMode.OwnerDrawFixed;
            this._cmbMainCursorType.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbMainCursorType.Items.AddRange(new object[] {
            resources.GetString("_cmbMainCursorType.Items"),
            resources.GetString("_cmbMainCursorType.Items1"),
            resources.GetString("_cmbMainCursorType.Items2"),
            resources.GetString("_cmbMainCursorType.Items3")});
            resources.ApplyResources(this._cmbMainCursorType, "_cmbMainCursorType");
            this._cmbMainCursorType.Name = "_cmbMainCursorType";
            this._tt.SetToolTip(this._cmbMainCursorType, resources.GetString("_cmbMainCursorType.ToolTip"));
            this._cmbMainCursorType.SelectedIndexChanged += new EventHandler(this.CmbMainCursorChanged);
            // 
            // _cmbMainCursorLineStyle
            // 
            this._cmbMainCursorLineStyle.DrawMode = DrawMode.OwnerDrawFixed;
            this._cmbMainCursorLineStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbMainCursorLineStyle, "_cmbMainCursorLineStyle");
            this._cmbMainCursorLineStyle.Name = "_cmbMainCursorLineStyle";
            this._tt.SetToolTip(this._cmbMainCursorLineStyle, resources.GetString("_cmbMainCursorLineStyle.ToolTip"));
            this._cmbMainCursorLineStyle.SelectedIndexChanged += new EventHandler(this.CmbLineStyleChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _lbMainCursorColor
            // 
            resources.ApplyResources(this._lbMainCursorColor, "_lbMainCursorColor");
            this._lbMainCursorColor.Name = "_lbMainCursorColor";
            // 
            // _groupBoxBg
            // 
            this._groupBoxBg.Controls.Add(this._panelColor);
            this._groupBoxBg.Controls.Add(this._cmbBackground);
            this._groupBoxBg.Controls.Add(this.label16);
            resources.ApplyResources(this._groupBoxBg, "_groupBoxBg");
            this._groupBoxBg.Name = "_groupBoxBg";
            this._groupBoxBg.TabStop = false;
            // 
            // _panelColor
            // 
            resources.ApplyResources(this._panelColor, "_panelColor");
            this._panelColor.Name = "_panelColor";
            // 
            // _cmbBackground
            // 
            this._cmbBackground.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbBackground.FormattingEnabled = true;
            this._cmbBackground.Items.AddRange(new object[] {
            resources.GetString("_cmbBackground.Items"),
            resources.GetString("_cmbBackground.Items1"),
            resources.GetString("_cmbBackground.Items2"),
            resources.GetString("_cmbBackground.Items3"),
            resources.GetString("_cmbBackground.Items4")});
            resources.ApplyResources(this._cmbBackground, "_cmbBackground");
            this._cmbBackground.Name = "_cmbBackground";
            this._tt.SetToolTip(this._cmbBackground, resources.GetString("_cmbBackground.ToolTip"));
            this._cmbBackground.SelectedIndexChanged += new EventHandler(this.CmbBackgroundChanged);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // _cbxGridBack
            // 
            resources.ApplyResources(this._cbxGridBack, "_cbxGridBack");
            this._cbxGridBack.Name = "_cbxGridBack";
            this._tt.SetToolTip(this._cbxGridBack, resources.GetString("_cbxGridBack.ToolTip"));
            this._cbxGridBack.UseVisualStyleBackColor = true;
            this._cbxGridBack.CheckedChanged += new EventHandler(this.CbxGridBack);
            // 
            // _styleColorZero
            // 
            resources.ApplyResources(this._styleColorZero, "_styleColorZero");
            this._styleColorZero.Name = "_styleColorZero";
            this._styleColorZero.ToolTip = "Color of the Zero line";
            this._tt.SetToolTip(this._styleColorZero, resources.GetString("_styleColorZero.ToolTip"));
            this._styleColorZero.SelectedColorChanged += new EventHandler(this.SimpleColorPicker_SelectedColorChanged);
            // 
            // _styleColorGrid
            // 
            resources.ApplyResources(this._styleColorGrid, "_styleColorGrid");
            this._styleColorGrid.Name = "_styleColorGrid";
            this._styleColorGrid.ToolTip = "Color of the grid";
            this._tt.SetToolTip(this._styleColorGrid, resources.GetString("_styleColorGrid.ToolTip"));
            this._styleColorGrid.SelectedColorChanged += new EventHandler(this.SimpleColorPicker_SelectedColorChanged);
            // 
            // _styleColorSecondCursor
            // 
            resources.ApplyResources(this._styleColorSecondCursor, "_styleColorSecondCursor");
            this._styleColorSecondCursor.Name = "_styleColorSecondCursor";
            this._styleColorSecondCursor.ToolTip = "Color of the secondary cursor";
            this._tt.SetToolTip(this._styleColorSecondCursor, resources.GetString("_styleColorSecondCursor.ToolTip"));
            this._styleColorSecondCursor.SelectedColorChanged += new EventHandler(this.SimpleColorPicker_SelectedColorChanged);
            // 
            // _styleColorMainCursor
            // 
            resources.ApplyResources(this._styleColorMainCursor, "_styleColorMainCursor");
            this._styleColorMainCursor.Name = "_styleColorMainCursor";
            this._styleColorMainCursor.ToolTip = "Color of the cursor";
            this._tt.SetToolTip(this._styleColorMainCursor, resources.GetString("_styleColorMainCursor.ToolTip"));
            this._styleColorMainCursor.SelectedColorChanged += new EventHandler(this.SimpleColorPicker_SelectedColorChanged);
            // 
            // BackgroundUserControl
            // 
            this.Controls.Add(this._groupBoxElement);
            resources.ApplyResources(this, "$this");
            this.Name = "BackgroundUserControl";
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this._groupBoxElement.ResumeLayout(false);
            this._groupBoxUpdate.ResumeLayout(false);
            this._groupBoxUpdate.PerformLayout();
            this._panelExtension.ResumeLayout(false);
            this._panelExtension.PerformLayout();
            this._panelExtZeroL.ResumeLayout(false);
            this._expandableZeroL.ResumeLayout(false);
            this._panelExtGrid.ResumeLayout(false);
            this._expandableGrid.ResumeLayout(false);
            this._panelExtCursor.ResumeLayout(false);
            this._expandableCursor.ResumeLayout(false);
            this._panelExtVar.ResumeLayout(false);
            this.expandableVar.ResumeLayout(false);
            this._groupBoxCursM.ResumeLayout(false);
            this._groupBoxCursM.PerformLayout();
            this._groupBoxBg.ResumeLayout(false);
            this._groupBoxBg.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
