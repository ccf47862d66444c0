namespace PELTELOR.ElreVia.VisualElem.XYChart.AxisSettings.Axis
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.VisualElem.Trace.Common;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.IECTextEditor;
	using PELTELOR.ElreVia.PropertyView;
	using PELTELOR.ElreVia.VisualElem.XYChart.Axis;
	using ColorSetting = PELTELOR.ElreVia.VisualElem.Trace.Variable.FIllColorSetting;
	using Common = PELTELOR.ElreVia.VisualElem.XYChart.Common;
	
	/// <summary>
	/// User control to show the properties of an axis object
	/// </summary>
	public partial class AxisUserControl : UserControl, IAxisControlModelListener
	{
		#region private variables

		/// <summary>
		/// True only while a Show* method writes controller values into the controls. The change
		/// handlers check it, so those writes are not sent back to the controller as user edits.
		/// The Show* methods that write values set it inside try and clear it in finally, so an
		/// exception cannot leave the handlers muted.
		/// </summary>
		private bool _fromController;						//specifies whether event has been fired from controller or not
		private IAxisControlViewListener _controlViewListener;       //controller instance
		private ColorSetting _backgColorSetting;                //represents the color setting panel for simple background
		private GradientSetting _backgGradientSetting;          //represents gradient setting panel for gradient background
		private ImageSetting _backgImageSetting;				//represents image settings panel for image background
		#region variable ISEditors
		private ISingleLineIECTextEditor10 _editorAxisVariable;
		private ISingleLineIECTextEditor10 _editorMinValueVariable;
		private ISingleLineIECTextEditor10 _editorMaxValueVariable;
		private ISingleLineIECTextEditor10 _editorFormatStringVariable;
		#endregion
		/// represents the image pool editor
		private InputAssistantImagePoolEditor _imagePoolEditor;
		/// InputAssistant for Textlist
		private InputAssistantTextListEditor _textEditorLabel;
		private InputAssistantTextListEditor _textEditorLLv;
		private int _projectHandle;							//represents the opened project in application
		private Guid _gdApplication;							//represents the current active application id
		private Guid _gdVisualization;						//represents the current active visualization id

		/// status of key, which is pressed down; used to determine if character or other key was pressed in the textbox
		private char? _char = null;
		/// <summary>
		/// Plays the same role as _char for the two text list id boxes, which share this one field.
		/// </summary>
		private char? _char2 = null;
		#endregion private variables

		#region construction
		/// <summary>
		/// Default constructor
		/// </summary>
		public AxisUserControl()
		{
			// This constructor builds only the designer layout. Without the other constructor the
			// background panels and the input assistants stay null.
			this.InitializeComponent();

            // The two font pickers are wired here in code; InitializeComponent attaches no handler
            // to them.
            _styleFontLabel.SelectedFontChanged += this.SimpleFontPickerSelectedChanged;
            _styleFontLLv.SelectedFontChanged += this.SimpleFontPickerSelectedChanged;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AxisUserControl"/> class.
		/// </summary>
		/// <param name="projectHandle">represents the opened project in application</param>
		/// <param name="gdApplication">represents the current active application id</param>
		/// <param name="gdVisualization">represents the current active visualization id</param>
		public AxisUserControl(int projectHandle, Guid gdApplication, Guid gdVisualization): this()
		{
			_projectHandle = projectHandle;
			_gdApplication = gdApplication;
			_gdVisualization = gdVisualization; 

			// The background panels are built in code rather than in InitializeComponent, so each
			// one is adapted to the current DPI explicitly.
			_backgColorSetting = new ColorSetting(); 
			//Adapting the Control Color Setting into given Dpi
			APEnvironment.DpiAdapter.AdaptControl(_backgColorSetting); 
			_backgColorSetting.styleColorSelectionControl.SelectedColorChanged +=
				new EventHandler(this.BackGColorChanged);
			_backgColorSetting.colorAlphaControl.ValueChanged +=
				new EventHandler<EventArgs>(this.BackAlphaColorChanged);
            _backgColorSetting.cbxColor.Visible = false;

			_backgGradientSetting = new GradientSetting();
			//Adapting the Control Gradient Setting into given Dpi
			APEnvironment.DpiAdapter.AdaptControl(_backgGradientSetting); 
			_backgGradientSetting.RegisterBtnGradientEditEvent(
				new EventHandler(this.OnClickGradientEdit));


			_backgImageSetting = new ImageSetting();
			//Adapting the Control Image Setting into given Dpi
			APEnvironment.DpiAdapter.AdaptControl(_backgImageSetting); 
			_backgImageSetting.btbImageId.Click += new EventHandler(this.OnClickLaunchIAImage);
			_backgImageSetting.textBoxImageID.KeyPress += this.TbImageIDkeyPress;
			_backgImageSetting.textBoxImageID.KeyUp += this.TbImageIDkeyUp;
			_backgImageSetting.cbxTransp.CheckedChanged += this.CbxUseColorChanged;
			_backgImageSetting.styleColorTransp.SelectedColorChanged += this.SimpleColorPicker_SelectedColorChanged;
			_backgImageSetting.cmbBgImageStyle.SelectedIndexChanged += this.CmbBgImageStyleChanged;

			// The image pool assistant works on the image id text box of the image settings panel.
			_imagePoolEditor = new InputAssistantImagePoolEditor(projectHandle, gdVisualization);
			_imagePoolEditor.TextBoxWorking = _backgImageSetting.textBoxImageID;
			_imagePoolEditor.RegisterIntelliSenseDoneEvent(new EventHandler(this.TbImageIDIntelliSenseDone));

			// Each text list id box gets its own assistant. Both report completion to the same
			// handler, which tells them apart by sender.
			_textEditorLabel = new InputAssistantTextListEditor(_textBoxLabelID, projectHandle, gdVisualization);
			_textEditorLabel.RegisterIntelliSenseDoneEvent(new EventHandler(this.TbTextListsIDIntelliSenseDone));
			_textEditorLLv = new InputAssistantTextListEditor(_textBoxLLvLabelID, projectHandle, gdVisualization);
			_textEditorLLv.RegisterIntelliSenseDoneEvent(new EventHandler(this.TbTextListsIDIntelliSenseDone));

			// Copies the localized text held by the ToolTip component into each custom control's
			// own ToolTip property. This replaces the fixed text those controls get in
			// InitializeComponent.
			_styleColorAxis.ToolTip = _tt.GetToolTip(_styleColorAxis);
			_backgColorSetting.styleColorSelectionControl.ToolTip = _backgColorSetting.tt.GetToolTip(_backgColorSetting.styleColorSelectionControl);
			_backgImageSetting.styleColorTransp.ToolTip = _backgImageSetting.tt.GetToolTip(_backgImageSetting.styleColorTransp);
			_styleColorLabel.ToolTip = _tt.GetToolTip(_styleColorLabel);
			_styleColorLLv.ToolTip = _tt.GetToolTip(_styleColorLLv);
			_styleFontLabel.ToolTip = _tt.GetToolTip(_styleFontLabel);
			_styleFontLLv.ToolTip = _tt.GetToolTip(_styleFontLLv);

            this.Disposed += new EventHandler(this.OnDisposed);

		}
		#endregion construction

		/// <summary>
		/// Gets or sets the controller instance, which implements <see cref="IAxisControlViewListener"/>
		/// </summary>
		internal IAxisControlViewListener Controller
		{
			get
			{
				return _controlViewListener;
			}
			set
			{
				// Until a controller is set, the handlers that check for null drop every user
				// edit.
				_controlViewListener = value;
			}
		}

		#region IAxisControlModelListener Members
		/// <summary>
		/// Initializes IS variable selection.
		/// </summary>
		/// <param name="controlPosition">The control position.</param>
		/// <param name="inputAssistantCategories">The input assistant categories.</param>
		/// <param name="callback">The callback.</param>
		public void InitializeISVariableSelection(EAxControlPosition controlPosition, IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
		{
			switch (controlPosition)
			{
				case EAxControlPosition.AxisVariable:
					// Each editor is created once and hosted in its panel. Later calls for the
					// same position keep the existing editor and ignore the new categories and
					// callback.
					if (_editorAxisVariable == null)
					{
						_editorAxisVariable = Common.CreateIECEditor(_panelAxisVar, new EventHandler(this.AxisVariableTextChanged), true, inputAssistantCategories, callback);
                        _editorAxisVariable.KeyDown += new KeyEventHandler(this.OnKeyDown);
						_editorAxisVariable.ToolTip = _tt.GetToolTip(_panelAxisVar);
					}
					break;
				case EAxControlPosition.Min:
					if (_editorMinValueVariable == null)
					{
						_editorMinValueVariable = Common.CreateIECEditor(_panelMin, new EventHandler(this.MinValueVariableChanged), true, inputAssistantCategories, callback);
                        _editorMinValueVariable.KeyDown += new KeyEventHandler(this.OnKeyDown);
						_editorMinValueVariable.ToolTip = _tt.GetToolTip(_panelMin);
					}
					break;
				case EAxControlPosition.Max:
					if (_editorMaxValueVariable == null)
					{
						_editorMaxValueVariable = Common.CreateIECEditor(_panelMax, new EventHandler(this.MaxValueVariableChanged), true, inputAssistantCategories, callback);
                        _editorMaxValueVariable.KeyDown += new KeyEventHandler(this.OnKeyDown);
						_editorMaxValueVariable.ToolTip = _tt.GetToolTip(_panelMax);
					}
					break;
				case EAxControlPosition.FormatStr:
					if (_editorFormatStringVariable == null)
					{
						_editorFormatStringVariable = Common.CreateIECEditor(_panelFormatStr, new EventHandler(this.FormatStringVariableChanged), true, inputAssistantCategories, callback);
                        _editorFormatStringVariable.KeyDown += new KeyEventHandler(this.OnKeyDown);
					}
					break;
			}
		}
		
		/// <summary>
		/// Handles the FormatString variable control change event
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void FormatStringVariableChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				_controlViewListener.VariableChanged(_editorFormatStringVariable.Text.Trim(), EAxControlPosition.FormatStr);
			}
		}

		/// <summary>
		/// Shows the style colors.
		/// </summary>
		/// <param name="styleColors">The style colors.</param>
		public void ShowStyleColors(System.Collections.Generic.ICollection<VisualStyles.IVisualizationStyleEntry> styleColors)
		{
			this._fromController = true;
			try
			{
				_styleColorAxis.SetStyleColors(styleColors);
				// The style colors go to every color picker, including those of the background
				// color panel and the image transparency setting.
				_backgColorSetting.styleColorSelectionControl.SetStyleColors(styleColors);
				_backgImageSetting.styleColorTransp.SetStyleColors(styleColors);
				_styleColorLabel.SetStyleColors(styleColors);
				_styleColorLLv.SetStyleColors(styleColors);
			}
			finally
			{
				this._fromController = false;
			}
		}

		/// <summary>
		/// Shows the style fonts.
		/// </summary>
		/// <param name="styleFonts">The style fonts.</param>
		public void ShowStyleFonts(System.Collections.Generic.ICollection<VisualStyles.IVisualizationStyleEntry> styleFonts)
		{
			this._fromController = true;
			try
			{
				_styleFontLabel.SetStyleFonts(styleFonts);
				_styleFontLLv.SetStyleFonts(styleFonts);
			}
			finally
			{
				this._fromController = false;
			}
		}
		
        /// <summary>
        /// Shows the line styles.
        /// </summary>
        /// <param name="lineStyles">The line styles.</param>
		public void ShowLineStyles(System.Collections.Generic.ICollection<EPenStyle> lineStyles)
		{
			this._fromController = true;
			try
			{ 
                // Only the level line style combo takes line styles.
                ShowLineStylesInComboBox(lineStyles, _cmbZLLineStyle);
			}
			finally
			{
				this._fromController = false;
			}
		}

        private void ShowLineStylesInComboBox(System.Collections.Generic.ICollection<EPenStyle> lineStyles, IconComboBox combo)
        {
			// Styles without a localized name or without an icon are skipped. ShowLineStyle uses
			// the style value as the item index, so the indices only line up when every style has
			// both.
			combo.Items.Clear();

			foreach (EPenStyle penStyle in lineStyles)
			{
                string stName = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils.GetLocalizedName(penStyle);
                if (!String.IsNullOrEmpty(stName))
                {
                    Icon icon = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils.GetIcon(penStyle);
                    if (icon != null)
                    {
                        IconComboBoxItem item = new IconComboBoxItem(stName, icon, penStyle);
                        combo.Items.Add(item);
                    }
                }
			}
        }

        /// <summary>
        /// Shows the line widths.
        /// </summary>
        /// <param name="lineWidths">The line widths.</param>
        public void ShowLineWidths(System.Collections.Generic.ICollection<byte> lineWidths)
        {
            this._fromController = true;
            try
            {
                _cmbLLvWidth.Items.Clear();

                foreach (byte width in lineWidths)
                {
                    string stName = width.ToString();
                    if (!String.IsNullOrEmpty(stName))
                    {
                        // Widths without an icon are skipped.
                        Icon icon = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils.GetIcon(width);
                        if (icon != null)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(stName, icon, width);
                            _cmbLLvWidth.Items.Add(item);
                        }
                    }

                }
            }
            finally
            {
                this._fromController = false;
            }
        }

        /// <summary>
        /// Shows the axis positions.
        /// </summary>
        /// <param name="axisPos">The axis pos.</param>
		public void ShowAxisPositions(System.Collections.Generic.ICollection<EXYAxisPosition> axisPos)
		{
			this._fromController = true;
			try
			{
				// Clearing happens while the flag is set, so any selection change it causes is not
				// passed to the controller.
				_cmbPosition.Items.Clear();
                foreach (EXYAxisPosition axisPosition in axisPos)
                {
                    string stName = Common.GetLocalizedName(axisPosition);
                    if (!String.IsNullOrEmpty(stName))
                    {
                        IconComboBoxItem item = new IconComboBoxItem(stName, null, axisPosition);
                        _cmbPosition.Items.Add(item);
                    }
                }
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the type of the backgrounds.
        /// </summary>
        /// <param name="bgTypes">The bg types.</param>
		public void ShowBackgroundTypes(System.Collections.Generic.ICollection<EXYAxisBackgroundTypeDisplay> bgTypes)
		{
			this._fromController = true;
			try
			{
				_cmbBackground.Items.Clear();
                foreach (EXYAxisBackgroundTypeDisplay bgType in bgTypes)
                {
                    string stName = Common.GetLocalizedName(bgType);
                    if (!String.IsNullOrEmpty(stName))
                    {
                        IconComboBoxItem item = new IconComboBoxItem(stName, null, bgType);
                        _cmbBackground.Items.Add(item);
                    }
                }
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the label rotations.
        /// </summary>
        /// <param name="lbRot">The lb rot.</param>
		public void ShowLabelRotations(System.Collections.Generic.ICollection<EAxLabelRotation> lbRot)
		{
			this._fromController = true;
			try
			{
				_cmbLabelRotation.Items.Clear();
				// Both rotation combos are refilled together so they keep the same entries.
				_cmbLLvRotation.Items.Clear();
                foreach (EAxLabelRotation labelRot in lbRot)
                {
                    string stName = Common.GetLocalizedName(labelRot);
                    if (!String.IsNullOrEmpty(stName))
                    {
                        IconComboBoxItem item = new IconComboBoxItem(stName, null, labelRot);
                        _cmbLabelRotation.Items.Add(item);
                        // The same item object goes into both rotation combos, so both list the
                        // same entries in the same order. That order must match EAxLabelRotation,
                        // because the handlers cast SelectedIndex to it.
                        _cmbLLvRotation.Items.Add(item);
                    }
                }
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the lv l label positions.
        /// </summary>
        /// <param name="lbPos">The lb pos.</param>
		public void ShowLvLLabelPositions(System.Collections.Generic.ICollection<EXYLvLLabelPosition> lbPos)
		{
			this._fromController = true;
			try
			{
				_cmbLLvPosition.Items.Clear();
                foreach (EXYLvLLabelPosition labelPos in lbPos)
                {
                    string stName = Common.GetLocalizedName(labelPos);
                    if (!String.IsNullOrEmpty(stName))
                    {
                        IconComboBoxItem item = new IconComboBoxItem(stName, null, labelPos);
                        _cmbLLvPosition.Items.Add(item);
                    }
                }
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the error.
        /// </summary>
        /// <param name="controlPosition">The control position.</param>
        /// <param name="stErrorMsg">The st error MSG.</param>
		public void ShowError(EAxControlPosition controlPosition, string stErrorMsg)
		{
			switch (controlPosition)
			{
				case EAxControlPosition.Position:
					// An empty message clears the error icon, which is how ErrorProvider treats an
					// empty string.
					_errorProvider.SetError(_cmbPosition, stErrorMsg);
					_errorProvider.SetIconAlignment(_cmbPosition, ErrorIconAlignment.MiddleLeft);
					break;
				case EAxControlPosition.Min:
					_errorProvider.SetError(_panelMin, stErrorMsg);
					_errorProvider.SetIconAlignment(_panelMin, ErrorIconAlignment.MiddleLeft);
					break;
				case EAxControlPosition.Max:
					_errorProvider.SetError(_panelMax, stErrorMsg);
					_errorProvider.SetIconAlignment(_panelMax, ErrorIconAlignment.MiddleLeft);
					break;
				case EAxControlPosition.AxisVariable:
					_errorProvider.SetError(_panelAxisVar, stErrorMsg);
					_errorProvider.SetIconAlignment(_panelAxisVar, ErrorIconAlignment.MiddleLeft);
					// A field inside a collapsible group also marks the group itself, so the error
					// stays visible while the group is collapsed. TopLeft with a padding of -20
					// places the icon inside the group's bounds.
					_errorProvider.SetError(expandableVar, stErrorMsg);
					_errorProvider.SetIconAlignment(expandableVar, ErrorIconAlignment.TopLeft);
					_errorProvider.SetIconPadding(expandableVar, -20);
					break;
				case EAxControlPosition.ImageID:
					_errorProvider.SetError(_backgImageSetting.textBoxImageID, stErrorMsg);
					_errorProvider.SetIconAlignment(_backgImageSetting.textBoxImageID, ErrorIconAlignment.MiddleLeft);
					break;
				case EAxControlPosition.LabelID:
					_errorProvider.SetError(_textBoxLabelID, stErrorMsg);
					_errorProvider.SetIconAlignment(_textBoxLabelID, ErrorIconAlignment.MiddleLeft);
					_errorProvider.SetError(_expandableLabelParam, stErrorMsg);
					_errorProvider.SetIconAlignment(_expandableLabelParam, ErrorIconAlignment.TopLeft);
					_errorProvider.SetIconPadding(_expandableLabelParam, -20);
					break;
				case EAxControlPosition.LvLLabelID:
					_errorProvider.SetError(_textBoxLLvLabelID, stErrorMsg);
					_errorProvider.SetIconAlignment(_textBoxLLvLabelID, ErrorIconAlignment.MiddleLeft);
					_errorProvider.SetError(_expandableLLvParam, stErrorMsg);
					_errorProvider.SetIconAlignment(_expandableLLvParam, ErrorIconAlignment.TopLeft);
					_errorProvider.SetIconPadding(_expandableLLvParam, -20);
					break;
				case EAxControlPosition.LvLLineValue:
					_errorProvider.SetError(_tbLLvValue, stErrorMsg);
					_errorProvider.SetIconAlignment(_tbLLvValue, ErrorIconAlignment.MiddleLeft);
					_errorProvider.SetError(_expandableLLvParam, stErrorMsg);
					_errorProvider.SetIconAlignment(_expandableLLvParam, ErrorIconAlignment.TopLeft);
					_errorProvider.SetIconPadding(_expandableLLvParam, -20);
					break;
				case EAxControlPosition.RotAngle:
					_errorProvider.SetError(_tbRotAngle, stErrorMsg);
					_errorProvider.SetIconAlignment(_tbRotAngle, ErrorIconAlignment.MiddleLeft);
					_errorProvider.SetError(_expandableDispParam, stErrorMsg);
					_errorProvider.SetIconAlignment(_expandableDispParam, ErrorIconAlignment.TopLeft);
					_errorProvider.SetIconPadding(_expandableDispParam, -20);
					break;
				case EAxControlPosition.TLNumRep:
					_errorProvider.SetError(_cmbTLNumRep, stErrorMsg);
					_errorProvider.SetIconAlignment(_cmbTLNumRep, ErrorIconAlignment.MiddleLeft);
					_errorProvider.SetError(_expandableDispParam, stErrorMsg);
					_errorProvider.SetIconAlignment(_expandableDispParam, ErrorIconAlignment.TopLeft);
					_errorProvider.SetIconPadding(_expandableDispParam, -20);
					break;
				case EAxControlPosition.FormatStr:
					_errorProvider.SetError(_panelFormatStr, stErrorMsg);
					_errorProvider.SetIconAlignment(_panelFormatStr, ErrorIconAlignment.MiddleLeft);
					break;
			}
		}

        /// <summary>
        /// Shows the axis position.
        /// </summary>
        /// <param name="axisPosition">The axis position.</param>
		public void ShowAxisPosition(EXYAxisPosition axisPosition)
		{
			this._fromController = true;
			try
			{
				// The enum value is used directly as the item index. ShowAxisPositions must
				// therefore list every position in enum order, with none left out, or the entry
				// shown will not match the value.
				int idx = (int)axisPosition;
				_cmbPosition.SelectedIndex = idx; 
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the autoscale.
        /// </summary>
        /// <param name="status">if set to <c>true</c> [status].</param>
		public void ShowAutoscale(bool status)
		{
			this._fromController = true;
			try
			{
				_cbxAutoscale.Checked = status;
			}
			finally
			{
				// Visibility follows the checkbox rather than the parameter. It runs in finally,
				// so the min and max fields and their assistant buttons are hidden whenever
				// autoscale is checked, even if the assignment threw.
				bool showMinMax = (_cbxAutoscale.Checked) ? false : true;
				_lbMin.Visible = showMinMax;
				_lbMax.Visible = showMinMax;
				_panelMin.Visible = showMinMax;
				_btLaunchIAMin.Visible = showMinMax;
				_panelMax.Visible = showMinMax;
				_btLaunchIAMax.Visible = showMinMax;

				this._fromController = false;
			}
				
		}

        /// <summary>
        /// Shows the simple color.
        /// </summary>
        /// <param name="styleColor">Color of the style.</param>
        /// <param name="iColor">Color of the i.</param>
        /// <param name="control">The control.</param>
		public void ShowSimpleColor(INamedStyleColor styleColor, int iColor, EAxControlPosition control)
		{
			this._fromController = true;
			try
			{
				switch(control)
				{
					case EAxControlPosition.AxisCol:
						_styleColorAxis.SetSelectedNamedColor(styleColor, iColor);
						break;
					case EAxControlPosition.ImageTrasparentCol:
						_backgImageSetting.styleColorTransp.SetSelectedNamedColor(styleColor, iColor);
						break;
					case EAxControlPosition.LabelCol:
						_styleColorLabel.SetSelectedNamedColor(styleColor, iColor);
						break;
					case EAxControlPosition.LvLLineColor:
						_styleColorLLv.SetSelectedNamedColor(styleColor, iColor);
						break;
				}
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the simple font.
        /// </summary>
        /// <param name="fontStyle">The font style.</param>
        /// <param name="control">The control.</param>
		public void ShowSimpleFont(INamedFontDescription fontStyle, EAxControlPosition control)
		{
			this._fromController = true;
			try
			{
                IFontPicker fontPicker = null;
				switch (control)
				{
					case EAxControlPosition.LabelFont:
						fontPicker = _styleFontLabel.FontPicker;
						break;
                    case EAxControlPosition.LvLLabelFont:
                        fontPicker = _styleFontLLv.FontPicker; 
						break;
				}
                // Positions other than the two label fonts leave fontPicker null, so nothing is
                // set.
                if (fontPicker != null)
                {
                    fontPicker.NamedFontSelection = fontStyle;
				}
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the line style.
        /// </summary>
        /// <param name="lineStyle">The line style.</param>
        /// <param name="control">The control.</param>
		public void ShowLineStyle(EPenStyle lineStyle, EAxControlPosition control)
		{
			this._fromController = true;
			try
			{
				switch (control)
				{
					case EAxControlPosition.LvLLineStyle:
						// The line style value is used directly as the item index.
						_cmbZLLineStyle.SelectedIndex = (int)lineStyle;
						break;
				}
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the type of the background.
        /// </summary>
        /// <param name="type">The type.</param>
		public void ShowBackgroundType(EXYAxisBackgroundTypeDisplay type)
		{
			this._fromController = true;
			try
			{
				// Same index-equals-enum rule as the axis position combo.
				_cmbBackground.SelectedIndex = (int) type;
			}
			finally
			{
				// Layout is suspended so the clear and the add are laid out once, not twice.
				this.SuspendLayout();
				try
				{
					UserControl viewBackground = null;

					// Reads the index back from the combo instead of using the parameter. This way
					// the panel shown always matches the entry the combo displays.
					type = (EXYAxisBackgroundTypeDisplay)_cmbBackground.SelectedIndex;
					switch (type)
					{
						case EXYAxisBackgroundTypeDisplay.DrawBackground:
							viewBackground = _backgColorSetting;
							break;
						case EXYAxisBackgroundTypeDisplay.Gradient:
							viewBackground = _backgGradientSetting;
							break;
						case EXYAxisBackgroundTypeDisplay.Image:
							viewBackground = _backgImageSetting;
							break;
					}
					// Only one of the three background panels is hosted at a time. Clear detaches
					// the previous panel without disposing it, so it can be shown again when the
					// type switches back. Any type other than these three hides the area.
					if (viewBackground != null)
					{
						_panelColor.Controls.Clear();
						_panelColor.Controls.Add(viewBackground);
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

				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the background color.
        /// </summary>
        /// <param name="styleColor">Color of the style.</param>
        /// <param name="iColor">Color of the i.</param>
		public void ShowBackgroundColor(INamedStyleColor styleColor, int iColor)
		{
			this._fromController = true;
			try
			{
				_backgColorSetting.SetSelectedNamedColor(styleColor, iColor);
			}
			finally
			{
				this._fromController = false;
			}
		}
		
        /// <summary>
        /// Shows the background alpha color.
        /// </summary>
        /// <param name="iColor">Color of the i.</param>
		public void ShowBackgroundAlphaColor(int iColor)
		{
			this._fromController = true;
			try
			{
				// Keeps the RGB of the selected named color and replaces only the alpha. iColor
				// must be 0 to 255, or Color.FromArgb throws. Example: iColor 128 over (255, 0, 0)
				// gives ARGB (128, 255, 0, 0).
				Color color = Color.FromArgb(iColor, _backgColorSetting.styleColorSelectionControl.SelectedNamedColor.OriginalColor);
				_backgColorSetting.SetTranspColor(color);
			}
			finally
			{
				this._fromController = false;
			}

		}

        /// <summary>
        /// Shows the background gradient.
        /// </summary>
        /// <param name="gradient">The gradient.</param>
		public void ShowBackgroundGradient(GradientView gradient)
		{
			this._fromController = true;
			try
			{
				_backgGradientSetting.SetGradient(gradient);
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the name of the variable.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="variable">The variable.</param>
		public void ShowVariableName(string variableName, EAxControlPosition variable)
		{
			this._fromController = true;
			try
			{
				switch (variable)
				{
					case EAxControlPosition.Min:
						// The Min, Max, AxisVariable and FormatStr editors exist only after
						// InitializeISVariableSelection was called for that position. Before that,
						// these assignments throw NullReferenceException.
						_editorMinValueVariable.Text = variableName;
						break;
					case EAxControlPosition.Max:
                        _editorMaxValueVariable.Text = variableName;
						break;
					case EAxControlPosition.AxisVariable:
						_editorAxisVariable.Text = variableName;
						break;
					case EAxControlPosition.ImageID:
						_backgImageSetting.textBoxImageID.Text = variableName;
						// variableName must not be null here. The transparency and image style
						// controls are shown only while an image id is set; an empty id hides
						// them.
						bool status = (variableName.Length > 0);
						_backgImageSetting.lbTransp.Visible = status;
						_backgImageSetting.cbxTransp.Visible = status;
						_backgImageSetting.styleColorTransp.Visible = status;
						_backgImageSetting.lbImageStyle.Visible = status;
						_backgImageSetting.cmbBgImageStyle.Visible = status;
						break;
					case EAxControlPosition.LabelID:
						_textBoxLabelID.Text = variableName;
						// The color, rotation and font controls for the axis label are shown only
						// while a text list id is set.
						status = (variableName.Length > 0);
						_lbColor.Visible = status;
						_styleColorLabel.Visible = status;
						_lbRotation.Visible = status;
						_cmbLabelRotation.Visible = status;
						_lbFont.Visible = status;
						_styleFontLabel.Visible = status;
						_cbxLabelColor.Visible = status;
						break;
					case EAxControlPosition.LvLLabelID:
						_textBoxLLvLabelID.Text = variableName;
						// The level line label's position, rotation and font controls follow the
						// same rule: they are visible only with a non-empty id.
						status = (variableName.Length > 0);
						_lbLLvPosition.Visible = status;
						_cmbLLvPosition.Visible = status;
						_lbLLvRotation.Visible = status;
						_cmbLLvRotation.Visible = status;
						_lbLLvFont.Visible = status;
						_styleFontLLv.Visible = status;
						break;
					case EAxControlPosition.TLNumRep:
						// The combo is editable, so the text does not have to be one of its listed
						// items.
						_cmbTLNumRep.Text = variableName;
						break;
					case EAxControlPosition.FormatStr:
						_editorFormatStringVariable.Text = variableName;
						break;
				}
			}
			finally
			{
				this._fromController = false;
			}
		}
		
        /// <summary>
        /// Shows the option.
        /// </summary>
        /// <param name="status">if set to <c>true</c> [status].</param>
        /// <param name="control">The control.</param>
		public void ShowOption(bool status, EAxControlPosition control)
		{
			this._fromController = true;
			try
			{
				switch (control)
				{
					// For these options the checkbox shows the opposite of the stored flag; OverW,
					// NoExtraSpace and TwoLineLabels are shown as stored. Example: a stored true
					// for OptDispMin leaves _cbxDispMin unchecked. CbxOptionsCheckedChanged
					// applies the same inversion, so both places must be changed together.
					case EAxControlPosition.OptDispNum:
						_cbxDispNum.Checked = !status;
						break;
					case EAxControlPosition.OptDispMin:
						_cbxDispMin.Checked = !status;
						break;
					case EAxControlPosition.OptDispMax:
						_cbxDispMax.Checked = !status;
						break;
					case EAxControlPosition.OptDispMid:
						_cbxDispMiddle.Checked = !status;
						break;
					case EAxControlPosition.OptOverW:
						_cbxOverW.Checked = status;
						break;
					case EAxControlPosition.OptDispRuler:
						_cbxDispRuler.Checked = !status;
						break;
					case EAxControlPosition.OptNoExtraSpace:
						_cbxNoExtraSpace.Checked = status;
						break;
					case EAxControlPosition.OptNoAxesOverlapOnOrigin:
						_cbxNoAxesOverlapOnOrigin.Checked = !status;
						break;
					case EAxControlPosition.TwoLineLabels:
						_cbxTwoLineLabels.Checked = status;
						break;
				}
			}
			finally
			{
				this._fromController = false;
			}
		}

		/// <summary>
		/// Sets the visibility of the controls
		/// </summary>
		/// <param name="status">visibility status</param>
		/// <param name="control">which is targeted for visibility setting</param>
		public void SetOptionVisible(bool status, EAxControlPosition control)
		{
			switch (control)
			{
				case EAxControlPosition.OptDispNum:
					_cbxDispNum.Visible = status;
					break;
				case EAxControlPosition.OptDispMin:
					_cbxDispMin.Visible = status;
					break;
				case EAxControlPosition.OptDispMax:
					_cbxDispMax.Visible = status;
					break;
				case EAxControlPosition.OptDispMid:
					_cbxDispMiddle.Visible = status;
					break;
				case EAxControlPosition.OptOverW:
					_cbxOverW.Visible = status;
					break;
				case EAxControlPosition.OptDispRuler:
					_cbxDispRuler.Visible = status;
					break;
				case EAxControlPosition.OptNoExtraSpace:
					_cbxNoExtraSpace.Visible = status;
					break;
				case EAxControlPosition.OptNoAxesOverlapOnOrigin:
					_cbxNoAxesOverlapOnOrigin.Visible = status;
					break;
			}
		}

        /// <summary>
        /// Shows the background image style.
        /// </summary>
        /// <param name="imageStyle">The image style.</param>
		public void ShowBackgroundImageStyle(EXYBackgroundImageStyle imageStyle)
		{
			this._fromController = true;
			try
			{
				// Same index-equals-enum rule for the image style combo.
				_backgImageSetting.cmbBgImageStyle.SelectedIndex = (int)imageStyle;
			}
			finally
			{
				this._fromController = false;
			}
		}
		
        /// <summary>
        /// Shows the use color.
        /// </summary>
        /// <param name="status">if set to <c>true</c> [status].</param>
        /// <param name="control">The control.</param>
		public void ShowUseColor(bool status, EAxControlPosition control)
		{
			this._fromController = true;
			try
			{
				switch (control)
				{
					case EAxControlPosition.ImageTrasparentCol:
						_backgImageSetting.cbxTransp.Checked = status;
						// The label and picker are enabled only while the checkbox is checked; the
						// checkbox state is read back after it is set.
						_backgImageSetting.lbTransp.Enabled = _backgImageSetting.cbxTransp.Checked; 
						_backgImageSetting.styleColorTransp.Enabled = _backgImageSetting.cbxTransp.Checked;
						break;
					case EAxControlPosition.LabelCol:
						_cbxLabelColor.Checked = status;
						_lbColor.Enabled = _cbxLabelColor.Checked;
						_styleColorLabel.Enabled = _cbxLabelColor.Checked;
						break;
					case EAxControlPosition.LvLLineColor:
						_cbxLLvColor.Checked = status;
						_lbLLvColor.Enabled = _cbxLLvColor.Checked;
						_styleColorLLv.Enabled = _cbxLLvColor.Checked;
						break;
				}
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the label rotation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="control">The control.</param>
		public void ShowLabelRotation(int value, EAxControlPosition control)
		{
			this._fromController = true;
			try
			{
				EAxLabelRotation rotation = EAxLabelRotation.Rot_0;
				// Maps degrees to a combo entry. 90 and 270 have their own entries; every other
				// value, for example 180 or 45, is shown as Rot_0.
				if (value == 90)
				{
					rotation = EAxLabelRotation.Rot_90;
				}
				else if (value == 270)
				{
					rotation = EAxLabelRotation.Rot_270;
				}

				switch (control)
				{
				
					case EAxControlPosition.LabelRotation:
						_cmbLabelRotation.SelectedIndex = (int) rotation;
						break;
					case EAxControlPosition.LvLLabelRotation:
						_cmbLLvRotation.SelectedIndex = (int) rotation;
						break;
				}
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the level line number.
        /// </summary>
        /// <param name="value">The value.</param>
		public void ShowLevelLineNumber(int value)
		{
			this._fromController = true;
			try
			{
				// The designer limits _numUpDown to 1 through 10. A value outside that range makes
				// NumericUpDown throw ArgumentOutOfRangeException before the caption is updated;
				// finally still clears the flag.
				this._numUpDown.Value = value;
				string stText = string.Format(Resources.LineParam, value);
				// The caption is the formatted text with one space on each side.
				_groupZL.Text = string.Format(" {0} ", stText); 
			}
			finally
			{
				this._fromController = false;
			}
		}
		
        /// <summary>
        /// Shows the level line value.
        /// </summary>
        /// <param name="value">The value.</param>
		public void ShowLevelLineValue(string value)
		{
			this._fromController = true;
			try
			{
				this._tbLLvValue.Text = value;
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the level line width.
        /// </summary>
        /// <param name="width">The width.</param>
		public void ShowLevelLineWidth(byte width)
		{
			this._fromController = true;
			try
			{
				// The width itself is used as the item index, so item n must hold width n.
				this._cmbLLvWidth.SelectedIndex = width;
			}
			finally
			{
				this._fromController = false;
			}
		}

        /// <summary>
        /// Shows the two line labels.
        /// </summary>
        /// <param name="twoLineLabels">if set to <c>true</c> [two line labels].</param>
        public void ShowTwoLineLabels(bool twoLineLabels)
        {
            this._fromController = true;
            try
            {
                this._cbxTwoLineLabels.Checked = twoLineLabels;
            }
            finally
            {
                this._fromController = false;
            }
        }
        
        /// <summary>
        /// Shows the level label pos.
        /// </summary>
        /// <param name="position">The position.</param>
		public void ShowLevelLabelPos(EXYLvLLabelPosition position)
		{
			this._fromController = true;
			try
			{
				// Same index-equals-enum rule for the level label position combo.
				this._cmbLLvPosition.SelectedIndex = (int) position;
			}
			finally
			{
				this._fromController = false;
			}
		}
		
        /// <summary>
        /// Shows the num rotation angle.
        /// </summary>
        /// <param name="value">The value.</param>
		public void ShowNumRotAngle(string value)
		{
            this._fromController = true;
            try
			{
				this._tbRotAngle.Text = value;
			}
			finally
			{
				this._fromController = false;
			}
		}
		
        /// <summary>
        /// Shows the rot aligned.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
		public void ShowRotAligned(bool value)
		{
			this._fromController = true;
			try
			{
				this._cbxRotAligned.Checked = value;
			}
			finally
			{
				this._fromController = false;
			}
		}
		
        /// <summary>
        /// Shows the text list.
        /// </summary>
        /// <param name="list">The list.</param>
		public void ShowTextList(System.Collections.Generic.List<string> list)
		{
			this._fromController = true;
			try
			{
				// The items are replaced in list order, with duplicates kept; list must not be
				// null.
				this._cmbTLNumRep.Items.Clear();
				foreach (string el in list)
				{
					this._cmbTLNumRep.Items.Add(el);
				}
			}
			finally
			{
				this._fromController = false;
			}
		}
		
		/// <summary>
		/// Handles the Color change in simple color picker
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void SimpleColorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				// The sender picks the position. Each picker matches at most one branch, so
				// exactly one change is sent per event.
				if (sender == _styleColorAxis)
				{
					_controlViewListener.SimpleStyleColorChanged(_styleColorAxis.SelectedNamedColor, EAxControlPosition.AxisCol);
				}
				if (sender == _backgImageSetting.styleColorTransp)
				{
					_controlViewListener.SimpleStyleColorChanged(_backgImageSetting.styleColorTransp.SelectedNamedColor, EAxControlPosition.ImageTrasparentCol);
				}
				if (sender == _styleColorLabel)
				{
					_controlViewListener.SimpleStyleColorChanged(_styleColorLabel.SelectedNamedColor, EAxControlPosition.LabelCol);
				}
				if (sender == _styleColorLLv)
				{
					_controlViewListener.SimpleStyleColorChanged(_styleColorLLv.SelectedNamedColor, EAxControlPosition.LvLLineColor);
				}
			}
		}
		
		/// <summary>
		/// Handles the Selection Changed of the Simple Font Picker
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void SimpleFontPickerSelectedChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
                IFontPicker fontPicker = null;
				EAxControlPosition position = EAxControlPosition.None;
				if (sender == _styleFontLabel)
				{
					fontPicker = _styleFontLabel.FontPicker;
					position = EAxControlPosition.LabelFont;
				}
				else if (sender == _styleFontLLv)
				{
                    fontPicker = _styleFontLLv.FontPicker;
					position = EAxControlPosition.LvLLabelFont;
				}

                // Only the two style font controls map to a position. Any other sender, or a
                // missing picker, sends nothing.
                if (position != EAxControlPosition.None && fontPicker != null)
				{
                    _controlViewListener.SimpleStyleFontChanged(fontPicker.NamedFontSelection, position);
				}
			}
		}
		
		/// <summary>
		/// Handles the Selection Changed of the Simple Line Styles
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void CmbLineStyleChanged(object sender, EventArgs e)
		{
			if (!_fromController && 
				_controlViewListener != null)
			{
				if (sender == _cmbZLLineStyle)
				{
					// The item index is cast through short to EPenStyle, so combo order must match
					// enum order.
					_controlViewListener.LineStyleChanged((EPenStyle)(short)_cmbZLLineStyle.SelectedIndex, 
															EAxControlPosition.LvLLineStyle);
				}
			}
		}
		
		/// <summary>
		/// Handles the Position of the Axis Changed
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void CmbAxisPositionChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				// Reverse of ShowAxisPosition: the item index becomes the enum value, so it relies
				// on the same ordering rule.
				_controlViewListener.AxisPositionChanged((EXYAxisPosition)_cmbPosition.SelectedIndex);
			}
		}
		
		/// <summary>
		/// Autoscale changed
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void CbxAutoscaleCheckedChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				_controlViewListener.AutoscaleChanged(_cbxAutoscale.Checked);
			}
		}

		/// <summary>
		/// background type changed
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void CmbBackgroundChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				// The index is cast to the background type, so combo order must match enum order,
				// as in ShowBackgroundType.
				_controlViewListener.BackgroundChanged((EXYAxisBackgroundTypeDisplay)_cmbBackground.SelectedIndex);
			}
		}

		/// <summary>
		/// color changed
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void BackGColorChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				INamedStyleColor styleColor = _backgColorSetting.styleColorSelectionControl.SelectedNamedColor;
				_controlViewListener.BackgroundStyleColorChanged(styleColor);
			}
		}


		/// <summary>
		/// alpha color changed
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void BackAlphaColorChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				_controlViewListener.BackgroundAlphaColorChanged(_backgColorSetting.colorAlphaControl.Value);
			}
		}


		/// <summary>
		/// User clicked on edit gradient
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void OnClickGradientEdit(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				// Only an OK result changes anything. SetGradient is called with the edited
				// gradient so the panel shows it before the controller is told.
				if (_backgGradientSetting.GadientEdit() == DialogResult.OK)
				{
					_backgGradientSetting.SetGradient(_backgGradientSetting.Gradient);
					_controlViewListener.BackgroundGradientChanged(_backgGradientSetting.Gradient);
				}
			}
		}

		/// <summary>
		/// call adecvate model method
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void AxisVariableTextChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				// Leading and trailing spaces are trimmed before the name reaches the controller.
				_controlViewListener.VariableChanged(_editorAxisVariable.Text.Trim(), EAxControlPosition.AxisVariable);
			}
		}
		
		/// <summary>
		/// call adecvate model method
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void MinValueVariableChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				_controlViewListener.VariableChanged(_editorMinValueVariable.Text.Trim(), EAxControlPosition.Min);
			}
		}

		/// <summary>
		/// call adecvate model method
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void MaxValueVariableChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				_controlViewListener.VariableChanged(_editorMaxValueVariable.Text.Trim(), EAxControlPosition.Max);
			}
		}
		
		/// <summary>
		/// Handles the show option changed events
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void CbxOptionsCheckedChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				bool status = false;
				EAxControlPosition option = EAxControlPosition.None;
				// The inversions here mirror ShowOption. A checkbox inverted there must be
				// inverted here too, or the model would flip the option on every round trip.
				if (sender == _cbxDispNum)
				{
					status = !_cbxDispNum.Checked;
					option = EAxControlPosition.OptDispNum;
				}
				else if (sender == _cbxDispMin)
				{
					status = !_cbxDispMin.Checked;
					option = EAxControlPosition.OptDispMin;
				}
				else if (sender == _cbxDispMax)
				{
					status = !_cbxDispMax.Checked;
					option = EAxControlPosition.OptDispMax;
				}
				else if (sender == _cbxDispMiddle)
				{
					status = !_cbxDispMiddle.Checked;
					option = EAxControlPosition.OptDispMid;
				}
				else if (sender == _cbxOverW)
				{
					status = _cbxOverW.Checked;
					option = EAxControlPosition.OptOverW;
				}
				else if (sender == _cbxDispRuler)
				{
					status = !_cbxDispRuler.Checked;
					option = EAxControlPosition.OptDispRuler;
				}
				else if (sender == _cbxNoExtraSpace)
				{
					status = _cbxNoExtraSpace.Checked;
					option = EAxControlPosition.OptNoExtraSpace;
				}
				else if (sender == _cbxNoAxesOverlapOnOrigin)
				{
					status = !_cbxNoAxesOverlapOnOrigin.Checked;
					option = EAxControlPosition.OptNoAxesOverlapOnOrigin;
				}
				_controlViewListener.OptionChanged(status, option);
			}
		}

		/// <summary>
		/// Handles the launch InputAssistant for images
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void OnClickLaunchIAImage(object sender, EventArgs e)
		{
			if (_controlViewListener != null
				&& _imagePoolEditor != null)
			{
				string stDefault = string.Empty;
				string stROResult = string.Empty;

				_imagePoolEditor.Initialize(_projectHandle, _gdVisualization);
				stROResult = _imagePoolEditor.OpenImagePoolInputAssistantDialog(this, this, stDefault);
				// A null result leaves both the text box and the model unchanged. The new id is
				// passed to the controller explicitly after the text is written.
				if (stROResult != null)
				{
					_backgImageSetting.textBoxImageID.Text = stROResult;
					_controlViewListener.VariableChanged(_backgImageSetting.textBoxImageID.Text.Trim(), EAxControlPosition.ImageID);
				}
			}
		}

		/// <summary>
		/// Handles the KeyPress on _textBoxImageID textbox
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void TbImageIDkeyPress(object sender, KeyPressEventArgs e)
		{
			// Set only by keys that produce a character. Keys such as arrows or Shift raise KeyUp
			// without KeyPress, so TbImageIDkeyUp then does nothing.
			_char = e.KeyChar;
		}

		/// <summary>
		/// Handles the KeyUp on _textBoxImageID textbox
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void TbImageIDkeyUp(object sender, KeyEventArgs e)
		{
			if (_char.HasValue && _controlViewListener != null && _imagePoolEditor != null)
			{
				// The image pool assistant is reinitialized with the current project and
				// visualization before each use.
				_imagePoolEditor.Initialize(_projectHandle, _gdVisualization);
				_imagePoolEditor.TextBoxCharacterHandler(_char.Value);
				_controlViewListener.VariableChanged(_backgImageSetting.textBoxImageID.Text.Trim(), EAxControlPosition.ImageID);
			}
			// Cleared after every KeyUp, so a following non-character key is not handled as a
			// repeat of the last character.
			_char = null;
		}

		/// <summary>
		/// Handles the IntelliSense_Done on _textBoxImageID textbox
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void TbImageIDIntelliSenseDone(object sender, EventArgs e)
		{
			_controlViewListener.VariableChanged(_backgImageSetting.textBoxImageID.Text.Trim(), EAxControlPosition.ImageID);
		}

        /// <summary>
        /// Handles the launch InputAssistant for variables
        /// </summary>
        /// <param name="sender">callback object</param>
        /// <param name="e">event parameters</param>
		private void OnClickLaunchInpAss(object sender, EventArgs e)
		{
            if (sender == _btLaunchIAAxisVar)
			{
				if (!_fromController && _controlViewListener != null)
				{
					_controlViewListener.LauchInputAssistant(this, EAxControlPosition.AxisVariable);
				}
			}
            else if (sender == _btLaunchIAMin)
            {
                if (!_fromController && _controlViewListener != null)
                {
                    _controlViewListener.LauchInputAssistant(this, EAxControlPosition.Min);
                }
            }
            else if (sender == _btLaunchIAMax)
            {
                if (!_fromController && _controlViewListener != null)
                {
                    _controlViewListener.LauchInputAssistant(this, EAxControlPosition.Max);
                }
            }
		}

        /// <summary>
        /// Handles the key down event of the variable editors; F2 opens the input assistant
        /// </summary>
        /// <param name="sender">callback object</param>
        /// <param name="e">event parameters</param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            EAxControlPosition? position = null;

            // F2 opens the input assistant for the axis variable, min and max editors.
            if (e.KeyCode == Keys.F2)
            {
                if (sender == _editorAxisVariable)
                {
                    position = EAxControlPosition.AxisVariable;
                }
                else if (sender == _editorMinValueVariable)
                {
                    position = EAxControlPosition.Min;
                }
                else if (sender == _editorMaxValueVariable)
                {
                    position = EAxControlPosition.Max;
                }
                
                if (position != null && this._controlViewListener != null)
                {
                    this._controlViewListener.LauchInputAssistant(this, position.Value);
                }
            }
        }
		
		/// <summary>
		/// Handles the Option changed of backgroundstyle
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void CmbBgImageStyleChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				// The index is cast back to the image style, so combo order must match enum order.
				_controlViewListener.BgImageStyleChanged((EXYBackgroundImageStyle)_backgImageSetting.cmbBgImageStyle.SelectedIndex);
			}
		}
		
		/// <summary>
		/// Handles the simple checkboxes state changes
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void CbxUseColorChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				bool status = false;
				EAxControlPosition control = EAxControlPosition.None;
				// Only these three checkboxes lead to the controller. Any other sender leaves
				// control at None, and nothing is sent.
				if (sender == _backgImageSetting.cbxTransp)
				{
					status = _backgImageSetting.cbxTransp.Checked;
					control = EAxControlPosition.ImageTrasparentCol;
				}
				else if (sender == _cbxLabelColor)
				{
					status = _cbxLabelColor.Checked;
					control = EAxControlPosition.LabelCol;
				}
				else if (sender == _cbxLLvColor)
				{
					status = _cbxLLvColor.Checked;
					control = EAxControlPosition.LvLLineColor;
				}
				if (control != EAxControlPosition.None)
				{
					_controlViewListener.UseColor(status, control);
				}
			}
		}

		/// <summary>
		/// Handles the launch inputAssistant for textListIds
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void OnClickLaunchInpAssTextLists(object sender, EventArgs e)
		{
			if (_controlViewListener != null)
			{
				string stDefault = string.Empty;
				string stROResult = string.Empty;
				if (sender == _btbLabelId)
				{
					if (_textEditorLabel != null)
					{
						// Both label id boxes open the assistant with the same text list filter. A
						// null result changes neither the box nor the model.
						stROResult = _textEditorLabel.OpenInputAssistantDialog(this,
							new TextListSearchFilter(false, true, false, false));
						if (stROResult != null)
						{
							_textBoxLabelID.Text = stROResult;
							_controlViewListener.VariableChanged(_textBoxLabelID.Text.Trim(), EAxControlPosition.LabelID);
						}
					}
				}
				else if (sender == _btnLLvLabelId)
				{
					if (_textEditorLLv != null)
					{
						stROResult = _textEditorLLv.OpenInputAssistantDialog(this,
							new TextListSearchFilter(false, true, false, false));
						if (stROResult != null)
						{
							_textBoxLLvLabelID.Text = stROResult;
							_controlViewListener.VariableChanged(_textBoxLLvLabelID.Text.Trim(), EAxControlPosition.LvLLabelID);
						}
					}
				}
			}
		}

		/// <summary>
		/// Handles the KeyPress on the text list id textboxes
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void TbTextListsIDkeyPress(object sender, KeyPressEventArgs e)
		{
			_char2 = e.KeyChar;
		}

		/// <summary>
		/// Handles the KeyUp on the text list id textboxes
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void TbTextListsIDkeyUp(object sender, KeyEventArgs e)
		{
			// Acts only if a character key was pressed since the last KeyUp; the handler is chosen
			// by the box that raised the event.
			if (_char2.HasValue && _controlViewListener != null)
			{
				if (sender == _textBoxLabelID)
				{
					_textEditorLabel.TextBoxCharacterHandler(_char2.Value, new TextListSearchFilter(false, true, false, false));
					_controlViewListener.VariableChanged(_textBoxLabelID.Text.Trim(), EAxControlPosition.LabelID);
				}
				else if (sender == _textBoxLLvLabelID)
				{
					_textEditorLLv.TextBoxCharacterHandler(_char2.Value, new TextListSearchFilter(false, true, false, false));
					_controlViewListener.VariableChanged(_textBoxLLvLabelID.Text.Trim(), EAxControlPosition.LvLLabelID);
				}
			}
			// Cleared on every KeyUp for the same reason as _char.
			_char2 = null;
		}

		/// <summary>
		/// Handles the TextChanged of the label id textboxes and the numeric representation combo box
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void LabelIDTextChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				if (sender == _textBoxLabelID)
				{
					_controlViewListener.VariableChanged(_textBoxLabelID.Text.Trim(), EAxControlPosition.LabelID);
				}
				else if (sender == _textBoxLLvLabelID)
				{
					_controlViewListener.VariableChanged(_textBoxLLvLabelID.Text.Trim(), EAxControlPosition.LvLLabelID);
				}
				else if (sender == _cmbTLNumRep)
				{
					_controlViewListener.VariableChanged(_cmbTLNumRep.Text.Trim(), EAxControlPosition.TLNumRep);
				}
			}
		}

		/// <summary>
		/// Handles the IntelliSense_Done of the text list editors
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void TbTextListsIDIntelliSenseDone(object sender, EventArgs e)
		{
			if (sender == _textEditorLabel)
			{
				_controlViewListener.VariableChanged(_textBoxLabelID.Text.Trim(), EAxControlPosition.LabelID);
			}
			else if (sender == _textEditorLLv)
			{
				_controlViewListener.VariableChanged(_textBoxLLvLabelID.Text.Trim(), EAxControlPosition.LvLLabelID);
			}
		}

		/// <summary>
		/// Handles the Label rotation changed event
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void CmbLabelRotationChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				// Stays 0 unless one of the two rotation combos raised the event.
				int rot = 0;
				EAxLabelRotation rotation = EAxLabelRotation.Rot_0;
				EAxControlPosition control = EAxControlPosition.None;
				if (sender == _cmbLabelRotation)
				{
					rotation = (EAxLabelRotation)_cmbLabelRotation.SelectedIndex;
					control = EAxControlPosition.LabelRotation;
				}
				else if (sender == _cmbLLvRotation)
				{
					rotation = (EAxLabelRotation)_cmbLLvRotation.SelectedIndex;
					control = EAxControlPosition.LvLLabelRotation;
				}
			
				// Maps the entry back to degrees: Rot_90 gives 90, Rot_270 gives 270 and Rot_0
				// gives 0. Only these three angles can come from the combos.
				switch (rotation)
				{			
					case EAxLabelRotation.Rot_90:
						rot = 90;
						break;
					case EAxLabelRotation.Rot_270:
						rot = 270;
						break;
					case EAxLabelRotation.Rot_0:
						rot = 0;
						break;
				}
				
				if (control != EAxControlPosition.None)
				{
					_controlViewListener.LabelRotationChanged(rot, control);
				}
			} 
		}

		/// <summary>
		/// Handles the number changed
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void UpDownLvLineChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				_controlViewListener.LvLineChanged((int)_numUpDown.Value);
			}
		}
		
		/// <summary>
		/// Handles the Value changed
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void TbLvLineValueChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				_controlViewListener.LvLineValueChanged(_tbLLvValue.Text.ToString());
			}
		}
		
		/// <summary>
		/// Handles the Line Width Changed
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void CmbLevelLineWidth(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				// The selected index is sent as the width, following the same rule as
				// ShowLevelLineWidth.
				_controlViewListener.LvLineWidthChanged((byte)_cmbLLvWidth.SelectedIndex);
			}
		}
		
		/// <summary>
		/// Handles the Level label position changed
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void CmbLevelLabelPosChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				// The index is cast back to the label position, so combo order must match enum
				// order.
				_controlViewListener.LvLineLabelPosChanged((EXYLvLLabelPosition)_cmbLLvPosition.SelectedIndex);
			}
		}
		
		/// <summary>
		/// Numeric number rotation angle Changed
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void TbNumRotAngleChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				_controlViewListener.NumRotAngle(_tbRotAngle.Text);
			}
		}
		
		/// <summary>
		/// Rotation aligned changed
		/// </summary>
		/// <param name="sender">callback object</param>
		/// <param name="e">event parameters</param>
		private void CbxRotAligned(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				_controlViewListener.RotAlignedChanged(_cbxRotAligned.Checked);
			}
		}

        /// <summary>
        /// Handles the disposed event of the usercontrol
        /// </summary>
        /// <param name="sender">callback object</param>
        /// <param name="e">event parameters</param>
        private void OnDisposed(object sender, EventArgs e)
        {
            // The three background panels are owned by this control and disposed here. At most one
            // of them is a child of _panelColor, so the others are never reached through the
            // control tree.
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
        }
        #endregion
		#region Formatstring

		/// <summary>
		/// Handles the Click event of the _btLaunchIFormatStrVar control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void _btLaunchIFormatStrVar_Click(object sender, System.EventArgs e)
		{
			if (sender == _btLaunchIFormatStrVar)
			{
				if (!_fromController && _controlViewListener != null)
				{
					_controlViewListener.LauchInputAssistant(this, EAxControlPosition.FormatStr);
				}
			}
		}

		#endregion Formatstring

		#region Two Line Labels

		/// <summary>
		/// Handles the CheckedChanged event of the cbx_twolinelabels control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cbx_twolinelabels_CheckedChanged(object sender, EventArgs e)
		{
			if (!_fromController && _controlViewListener != null)
			{
				_controlViewListener.TwoLineLabelsChanged(_cbxTwoLineLabels.Checked);
			}
		}

		#endregion Two Line Labels
	}
}
