using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    #region ExplicitFontDescription

    /// <summary>
    /// Simple font desription class allowing to create a font explicitly
    /// </summary>
    /// <remarks>
    /// We need this class because the IFontDesc interface is not accessible from the current code domain (visualization). Thus, we can't get a font directly out from a visualization.
    /// We therefore combine those fonts with the styles as soon as we are in the right code domain (property view). When this has been done, the visualization will then also understand
    /// the explicit fonts.
    /// </remarks>
    [TypeGuid("{030F06E9-A3FA-4119-B346-5D9B3463A4C7}")]
    [StorageVersion("3.5.8.0")]
    public sealed class ExplicitFontDescription : GenericObject2, INamedFontDescription
	{
        //----------------------------------- Variables ---------------------------------
        //
        [DefaultDuplication(DuplicationMethod.Shallow), DefaultSerialization("FontName"), StorageVersion("3.5.8.0")]
        string _stFontName;

        [DefaultDuplication(DuplicationMethod.Direct), DefaultSerialization("FontStyle"), StorageVersion("3.5.8.0")]
        FontStyle _style;

        [DefaultDuplication(DuplicationMethod.Direct), DefaultSerialization("SizeInPt"), StorageVersion("3.5.8.0")]
        float _fSizeInPt;

        [DefaultDuplication(DuplicationMethod.Direct), DefaultSerialization("SizeInPx"), StorageVersion("3.5.8.0")]
        int _iSizeInPx;

        [DefaultDuplication(DuplicationMethod.Shallow), DefaultSerialization("Identfier"), StorageVersion("3.5.8.0")]
        string _stIdentfier;

        #region GenericObject2 overrides

        /// <summary>
        /// Restores the font style from its serialized value.
        /// </summary>
        public override void SetSerializableValue(string stValueName, object value)
        {
            // Archives may hold the style as a boxed int. Unboxing into FontStyle is allowed
            // because the enum's underlying type is int, so the field receives a FontStyle either
            // way.
            if (stValueName == "FontStyle")
                base.SetSerializableValue(stValueName, (FontStyle)value);
            else
                base.SetSerializableValue(stValueName, value);
        }

        /// <summary>
        /// The font style is serialized as int.
        /// </summary>
        public override object GetSerializableValue(string stValueName)
        {
            // Without archive information the style is always handed out as int, e.g. Bold |
            // Italic becomes 3.
            if (stValueName == "FontStyle")
                return (int)base.GetSerializableValue(stValueName);
            else
                return base.GetSerializableValue(stValueName);
        }

        /// <summary>
        /// The font style is serialized as int for target versions from 3.5.13.0 on.
        /// </summary>
        public override object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            if (stValueName == "FontStyle")
            {
                // A missing info or target version counts as an older target.
                Version v = (info != null) ? info.GetTargetVersion(this) : null;
                if (v != null && v >= new Version(3, 5, 13, 0))
                    return (int)base.GetSerializableValue(stValueName);
            }

            return base.GetSerializableValue(stValueName);
        }

        #endregion

        #region Construction

        /// <summary>
        /// Empty ctor for serialization.
        /// </summary>
        public ExplicitFontDescription()
        {
        }

        /// <summary>
        /// fontDesc must not be null. fontDesc2 is optional, and without it the style stays
        /// Regular.
        /// </summary>
        internal ExplicitFontDescription(IFontDesc fontDesc, IFontDesc2 fontDesc2)
        {
            _stFontName = fontDesc.Name;
            _style = FontStyle.Regular;
            if(fontDesc2 != null)
                _style = Utils.GetFontStyle(fontDesc2.Flags);
            _fSizeInPt = fontDesc.Size;
            // Points to pixels at 96 dpi: px = pt * 4 / 3, truncated. 12 pt gives 16 px, and 10 pt
            // gives 13 px (13.33 cut off).
            _iSizeInPx = (int)((_fSizeInPt * 4) / 3);
            // Must run after name, size and style are set, since the identifier is built from
            // them.
            CreateIdentifier();
        }

        internal ExplicitFontDescription(Font font)
        {
            _stFontName = font.Name;
            _style = font.Style;
            _fSizeInPt = font.SizeInPoints;
            // Same truncated conversion as the other constructor, so Size can be a little smaller
            // than the font's true pixel height.
            _iSizeInPx = (int)((_fSizeInPt * 4) / 3);
            CreateIdentifier();
        }

        /// <summary>
        /// Builds e.g. "Arial; 12pt;" for regular text and "Arial; 12pt; style=Bold, Italic" for a
        /// combined style. The size uses the current culture, so 10.5 may print as "10,5".
        /// </summary>
        void CreateIdentifier()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("{0}; {1}pt;", _stFontName, _fSizeInPt);
            if (_style != FontStyle.Regular)
                sb.AppendFormat(" style={0}", _style);

            _stIdentfier = sb.ToString();
        }

        #endregion

        #region INamedFontDescription Members

        /// <inheritdoc />
        public string Name
        {
            get { return _stFontName; }
        }

        /// <inheritdoc />
        public FontStyle Style
        {
            get { return _style; }
        }

        /// <inheritdoc />
        public int Size
        {
            // Pixels, not points. The font dialog in StyleFontSelectionControl relies on this by
            // building its font with GraphicsUnit.Pixel.
            get { return _iSizeInPx; }
        }

        /// <inheritdoc />
        public object Color
        {
            // Color is not part of this description, so it is always reported as black.
            get { return System.Drawing.Color.Black; }
        }

        /// <inheritdoc />
        public string Identifier
        {
            get { return _stIdentfier; }
        }

        /// <inheritdoc />
        public string LocalizedName
        {
            // There is no separate display text, so the identifier is shown instead.
            get { return _stIdentfier; }
        }

        #endregion
    }

    #endregion

    #region StyleFontSelectionControl

    /// <summary>
    /// A control which is populated with a 'font picker' provided by the environment. The picker usually consists
    /// out of a combobox containing all the styles which are applicable in the current context.
    /// As an extra, the user can select fonts which are not part of the pool of style fonts.
    /// </summary>
    public class StyleFontSelectionControl : UserControl
    {
        System.Windows.Forms.IWin32Window _owningWindow;
        IFontPicker2 _fontPicker;
        WeakMulticastDelegate _ehSelectedFontChanged;
        System.ComponentModel.IContainer components;
        System.Windows.Forms.Button _btSelectFont;
        System.Windows.Forms.ComboBox _fontPickerPlaceholder;
        String _toolTip = String.Empty;

        /// <summary>
        /// Create a new StyleFontSelectionControl.
        /// </summary>
        public StyleFontSelectionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window which created an instance of this control, i.e. it is our owner.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public System.Windows.Forms.IWin32Window OwningWindow
        {
            set { _owningWindow = value; }
        }

        /// <summary>
        /// Specify the style fonts which are valid in the current context. If <paramref name="styleFonts"/> equals
        /// <c>null</c> we will fall back to explicit font selection by the user.
        /// </summary>
        /// <param name="styleFonts">The styles which are valid in the current context.</param>
        /// <remarks>
        /// Usually, this method should be called directly after the control is created.
        /// </remarks>
        public void SetStyleFonts(System.Collections.Generic.ICollection<IVisualizationStyleEntry> styleFonts)
        {
            // The picker is created on the first call only. Later calls reuse it and just
            // reinitialize the font list.
            if (_fontPicker == null)
            {
                _fontPicker = APEnvironment.CreateFontPicker();
                // Only a picker that is a UserControl takes the placeholder's slot. Otherwise the
                // placeholder combo box stays in the layout.
                UserControl fpu = _fontPicker as UserControl;
                if (fpu != null)
                {
                    SuspendLayout();
                    // The placeholder is removed and hidden. Its anchor, location, size and tab
                    // index are copied so the picker appears where the designer placed the combo
                    // box.
                    Controls.Remove(_fontPickerPlaceholder);
                    _fontPickerPlaceholder.Visible = false;
                    fpu.Anchor = _fontPickerPlaceholder.Anchor;
                    fpu.Location = _fontPickerPlaceholder.Location;
                    Size s = _fontPickerPlaceholder.Size;
                    s.Height++;
                    fpu.Size = s;
                    fpu.TabIndex = _fontPickerPlaceholder.TabIndex;
                    fpu.Visible = true;
                    // A tooltip set before the picker existed was only stored in _toolTip, so it
                    // is applied here.
                    _fontPicker.ToolTip = _toolTip;
                    Controls.Add(fpu);
                    ResumeLayout(false);
                }
            }

            if (_fontPicker != null)
            {
                // With null styleFonts the picker gets no list, and the user relies on the
                // explicit font button.
                if (styleFonts != null)
                {
                    System.Collections.Generic.List<INamedFontDescription> list = new System.Collections.Generic.List<INamedFontDescription>();
                    foreach (IVisualizationStyleEntry e in styleFonts)
                    {
                        // Each style entry is wrapped so the picker sees it as a named font.
                        list.Add(new NamedStyleFont(e));
                    }
                    _fontPicker.Initialize(list);
                }

                _fontPicker.SelectedFontChanged += OnSelectedFontChanged;
            }
        }

        /// <summary>
        /// Access to the font picker control.
        /// </summary>
        internal IFontPicker FontPicker
        {
            get { return _fontPicker; }
        }

        /// <summary>
        /// The tooltip for the font picker
        /// </summary>
        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                _toolTip = value;
                if (_fontPicker != null)
                    _fontPicker.ToolTip = _toolTip;
            }
        }

        /// <summary>
        /// Selected font changed.
        /// </summary>
        internal event EventHandler SelectedFontChanged
        {
            add { _ehSelectedFontChanged = WeakMulticastDelegate.CombineUnique(_ehSelectedFontChanged, value); }
            remove { _ehSelectedFontChanged = WeakMulticastDelegate.Remove(_ehSelectedFontChanged, value); }
        }

        void OnSelectedFontChanged(object sender, EventArgs e)
        {
            // Listeners get this control as sender, not the picker.
            if (_ehSelectedFontChanged != null)
                _ehSelectedFontChanged.Invoke(new object[] { this, EventArgs.Empty });
        }

        void _btSelectFont_Click(object sender, EventArgs e)
        {
            FontDialog fd = new FontDialog();

            fd.ShowEffects = true;
            if(_fontPicker != null)
            {
                INamedFontDescription namedFont = _fontPicker.NamedFontSelection;
                // The picker's size is in pixels, so the dialog's font is built with
                // GraphicsUnit.Pixel to keep the shown size.
                fd.Font = new Font(namedFont.Name, namedFont.Size, namedFont.Style, GraphicsUnit.Pixel);
            }
            if (DialogResult.OK == fd.ShowDialog(_owningWindow))
            {
                // The chosen font becomes an explicit description in points. Without a picker the
                // choice is not kept anywhere.
                ExplicitFontDescription efd = new ExplicitFontDescription(fd.Font);
                if (_fontPicker != null)
                    _fontPicker.NamedFontSelection = efd;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleFontSelectionControl));
            _btSelectFont = new System.Windows.Forms.Button();
            _fontPickerPlaceholder = new System.Windows.Forms.ComboBox();
            SuspendLayout();
            //
            // _btSelectFont
            //
            resources.ApplyResources(_btSelectFont, "_btSelectFont");
            _btSelectFont.Name = "_btSelectFont";
            _btSelectFont.UseVisualStyleBackColor = true;
            _btSelectFont.Click += _btSelectFont_Click;
            //
            // _fontPickerPlaceholder
            //
            resources.ApplyResources(_fontPickerPlaceholder, "_fontPickerPlaceholder");
            _fontPickerPlaceholder.Name = "_fontPickerPlaceholder";
            //
            // StyleFontSelectionControl
            //
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(_fontPickerPlaceholder);
            Controls.Add(_btSelectFont);
            Name = "StyleFontSelectionControl";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
        }
    }

    #endregion

    #region StyleColorSelectionControl

    /// <summary>
    /// A control which is populated with a 'color picker' provided by the environment. The picker usually consists
    /// out of a combobox containing all the colors which are applicable in the current context.
    /// </summary>
    [TypeGuid("{AB22BCDF-AA68-40EC-8D06-54632EADEF56}")]
    public class StyleColorSelectionControl : UserControl, IStyleColorSelectionControl2
    {
        /// <summary>
        /// Options key under which the color dialog's custom colors are stored. All instances of
        /// this control share it, so custom colors carry over between them.
        /// </summary>
        internal static readonly Guid PROPERTYVIEW_OPTION_GUID = new Guid("{51F0B2B4-504E-4790-AFD5-A15C12763EF7}");

        System.Windows.Forms.IWin32Window _owningWindow;
        WeakMulticastDelegate _ehSelectedColorChanged;
        System.Collections.Generic.ICollection<IVisualizationStyleEntry> _styleColors;
        System.ComponentModel.IContainer components;
        System.Windows.Forms.Button _btSelectColor;
        ElreVia.Controls.Controls.ColorPicker _colorPicker;
        String _toolTip = String.Empty;
        ToolTip _tt = new ToolTip();

        /// <summary>
        /// Create a new StyleColorSelectionControl.
        /// </summary>
        public StyleColorSelectionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window which created an instance of this control, i.e. it is our owner.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public System.Windows.Forms.IWin32Window OwningWindow
        {
            set { _owningWindow = value; }
        }

        /// <summary>
        /// Specify the style colors which are valid in the current context. If <paramref name="styleColors"/> equals
        /// <c>null</c> we will fall back to explicit color selection by the user.
        /// </summary>
        /// <param name="styleColors">The styles which are valid in the current context.</param>
        /// <remarks>
        /// Usually, this method should be called directly after the control is created.
        /// </remarks>
        public void SetStyleColors(System.Collections.Generic.ICollection<IVisualizationStyleEntry> styleColors)
        {
            // Stored even when null or empty, since SetSelectedNamedColor derives colors from it
            // later.
            _styleColors = styleColors;
            // A null or empty collection leaves the picker's named colors as they were.
            if (styleColors != null && 0 < styleColors.Count)
            {
                // get style colors and localized names and set them as colorpicker's color choices 
                int i = 0;
                // Each entry is {Color, key, localized key}. _btSelectColor_Click checks for and
                // builds the same three-element layout.
                object[][] namedColors = new object[styleColors.Count][];
                foreach (IVisualizationStyleEntry entry in styleColors)
                {
                    // unbox Color value to get the wrappee out of the box or IntegratedDevelopmentEnvironment.Instance.HexConverter.Hex will crash later on
                    System.Drawing.Color color = (System.Drawing.Color)entry.Value;
                    namedColors[i] = new object[3];
                    namedColors[i][0] = color;
                    namedColors[i][1] = entry.Key;
                    namedColors[i][2] = entry.LocalizedKey;
                    ++i;
                }

                _colorPicker.NamedColors = namedColors;
            }
        }

        #region Implementation of IStyleColorSelectionControl2

        /// <inheritdoc />
        public INamedStyleColor SelectedNamedColor
        {
            get { return Utils.DeriveNamedStyleColorFromNamedColorArray(_colorPicker.SelectedNamedColor); }
        }

        /// <inheritdoc />
        public void SetSelectedNamedColor(INamedStyleColor color, int iColor)
        {
            // The stored style colors may be null here if SetStyleColors was never called or was
            // given null.
            INamedStyleColor derivedColor = Utils.DeriveNamedStyleColor(_styleColors, color, iColor);
            _colorPicker.SelectedNamedColor = Utils.DeriveNamedColorArrayFromNamedStyleColor(derivedColor);
        }

        #endregion

        #region Implementation of IStyleColorSelectionControl

        /// <summary>
        /// Selected color has changed. Forward this event to our listeners.
        /// </summary>
        public event EventHandler SelectedColorChanged
        {
            add { _ehSelectedColorChanged = WeakMulticastDelegate.CombineUnique(_ehSelectedColorChanged, value); }
            remove { _ehSelectedColorChanged = WeakMulticastDelegate.Remove(_ehSelectedColorChanged, value); }
        }

        #endregion

        #region Implementation of IColorControlToolTipProvider

        /// <summary>
        /// Gets or sets the tooltip to display.
        /// </summary>
        public string ToolTip
        {
            get { return _colorPicker.ToolTip; }
            set { _colorPicker.ToolTip = value; }
        }

        #endregion

        /// <summary>
        /// Forwarded with this control as sender.
        /// </summary>
        void _colorPickerSelectedColorChanged(object sender, EventArgs e)
        {
            if (_ehSelectedColorChanged != null)
                _ehSelectedColorChanged.Invoke(new object[] { this, EventArgs.Empty });
        }

        void _btSelectColor_Click(object sender, EventArgs e)
        {
            ColorDialog diag = new ColorDialog();
            object[] selectedColor = _colorPicker.SelectedNamedColor;

            // init custom colors
            int[] customColors = OptionHelper.GetColorEditorCustomColors(PROPERTYVIEW_OPTION_GUID);
            // Custom colors come from the options and are written back only when the dialog ends
            // with OK.
            diag.CustomColors = customColors;

            // init current color
            if (selectedColor != null && 3 == selectedColor.Length && selectedColor[0] is System.Drawing.Color)
                diag.Color = (System.Drawing.Color)selectedColor[0];
            else
                diag.Color = _colorPicker.Color;

            if (DialogResult.OK == diag.ShowDialog(_owningWindow))
            {
                // Same layout as the style entries. For a color without a name, Color.Name is the
                // ARGB hex text, e.g. "ff123456".
                selectedColor = new object[3];
                selectedColor[0] = diag.Color;
                selectedColor[1] = diag.Color.Name;

                /* Display the color's name if it is a known color,
                 * otherwise a user defined color name.
                 * The custom colors of the dialog are stored in the options.
                */
                var knownColor = KnownColorFinder.Instance.FindKnownColor(diag.Color.ToArgb());
                if (System.Drawing.Color.Empty == knownColor)
                {
                    selectedColor[2] = ElreVia.VisualElem.Trace.Common.Utils.GetUserDefinedColorName(diag.Color);
                }
                else
                {
                    selectedColor[2] = diag.Color.Name;
                }

                _colorPicker.SelectedNamedColor = selectedColor;
                // Saved after the selection so edits to the custom color slots persist. A
                // cancelled dialog discards them.
                OptionHelper.SetColorEditorCustomColors(PROPERTYVIEW_OPTION_GUID, diag.CustomColors);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleColorSelectionControl));
            _btSelectColor = new System.Windows.Forms.Button();
            _colorPicker = new ElreVia.Controls.Controls.ColorPicker();
            SuspendLayout();
            //
            // _btSelectColor
            //
            resources.ApplyResources(_btSelectColor, "_btSelectColor");
            _btSelectColor.Name = "_btSelectColor";
            _btSelectColor.UseVisualStyleBackColor = true;
            _btSelectColor.Click += _btSelectColor_Click;
            //
            // _colorPicker
            //
            resources.ApplyResources(_colorPicker, "_colorPicker");
            _colorPicker.Color = System.Drawing.Color.Black;
            ((System.Windows.Forms.Control)_colorPicker).Name = "_colorPicker";
            _colorPicker.SelectedNamedColor = null;
            _colorPicker.SelectedColorChanged += _colorPickerSelectedColorChanged;
            //
            // StyleColorSelectionControl
            //
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(_colorPicker);
            Controls.Add(_btSelectColor);
            Name = "StyleColorSelectionControl";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
        }
    }

    #endregion
}
