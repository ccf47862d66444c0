using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;
using Drawing = System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
	[StorageVersion("4.1.0.0")]
	[TypeGuid("{B37656A7-1EC8-4217-83DF-058C984DF6B7}")]
	class ExplicitFontDescription : GenericObject2, IFontDescription4
	{
		[DefaultDuplication(DuplicationMethod.Clone)]
		[DefaultSerialization("SerializeExplicitFontDisplayName")]
		[StorageVersion("4.2.0.0")]
		[StorageDefaultValue(null)]
		public string DisplayName
		{
			get;
			set;
		}

		[DefaultDuplication(DuplicationMethod.Clone)]
		[DefaultSerialization("SerializeExplicitFontName")]
		[StorageVersion("4.2.0.0")] // --> changed from "4.1.0.0"
		[StorageDefaultValue(null)]
		string _stFontName;

		[DefaultSerialization("FontName")]
    [StorageVersion("4.1.0.0-4.1.99.0")]
		[StorageDefaultValue(null)]
		string _compatFontName
		{
			get;
			set;
		}

		[DefaultDuplication(DuplicationMethod.Clone)]
		[DefaultSerialization("SerializeExplicitFontStyle")]
		[StorageVersion("4.2.0.0")] // --> changed from reflecting the FontStyle enum to int
		[StorageDefaultValue(0)]
		int _style;

		[DefaultSerialization("FontStyle")]
		[StorageVersion("4.1.0.0-4.1.99.0")]
		[StorageDefaultValue(0)]
		System.Drawing.FontStyle _compatStyle
		{
			get;
			set;
		}

		public override void SetSerializableValue(string stValueName, object value)
		{
			// A stored FontStyle value is passed on as the FontStyle enum type.
			if (stValueName == "FontStyle")
				base.SetSerializableValue(stValueName, (System.Drawing.FontStyle)value); // explicit auto-(un)boxing
			else
				base.SetSerializableValue(stValueName, value);
		}

		public override object GetSerializableValue(string stValueName)
		{
			if (stValueName == "FontStyle")
				return (int)(object)base.GetSerializableValue(stValueName); // explicit type conversion does not work in C# 2.0
			else
				return base.GetSerializableValue(stValueName);
		}

		[DefaultSerialization("SizeInPx")]
    [StorageVersion("4.1.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		int _sizeInPx;

		[DefaultSerialization("FontSizeInPx")]
		[StorageVersion("4.1.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		protected double _dFontSizeInPx;

    private object _color;

		[DefaultDuplication(DuplicationMethod.Clone)]
		[DefaultSerialization("SerializeExplicitFontColor")]
		[StorageVersion("4.2.0.0")] // --> changed from reflecting System.Drawing.Color to int (packed argb)
		[StorageDefaultValue(0)]
		int SerializeColor
		{
			// Throws if _color is unset, because a null unboxed to Color fails.
			get { return ((Drawing.Color)_color).ToArgb(); }
			// Packed ARGB in a single int, e.g. opaque black is unchecked((int)0xFF000000).
			set { _color = Drawing.Color.FromArgb(value); }
		}

		[DefaultDuplication(DuplicationMethod.Clone)]
		[DefaultSerialization("SerializeExplicitNamedStyleColor")]
		[StorageVersion("4.2.0.0")] // --> new, for reference of named colors
		[StorageDefaultValue(null)]
		protected INamedStyleColor _NamedColor;


		[DefaultSerialization("Color")]
		[StorageVersion("4.1.0.0-4.1.99.0")]
		[StorageDefaultValue(null)]
		object _compatColor
		{
			get;
			set;
		}

		[DefaultSerialization("AdditionalFontStyle")]
    [StorageVersion("4.1.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		ushort _additionalFontStyle;

		[DefaultSerialization("ScriptIdentification")]
    [StorageVersion("4.1.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		int _iScriptIdentification;

		/// <summary>
		/// empty constructor, needed for serialization
		/// </summary>
    public ExplicitFontDescription()
    {
    }

    /// <summary>
    /// initialized the object with the given Font
    /// </summary>
    public ExplicitFontDescription(Drawing.Font font, Drawing.Color color, FontStyleFlags additionalFontStyle,
      int iScriptIdentification)
    {
      if (font == null)
      {
        throw new ArgumentNullException("font");
      }

      // 1033 selects the US English family name, so a stored name does not depend on the UI
      // language.
      _stFontName = font.FontFamily.GetName(1033); // get the english name to avoid language problems
      if (string.IsNullOrEmpty(_stFontName))
      {
        _stFontName = font.Name; // ... and if we couldn't get it, use the regional name as default
      }
	  // Only this constructor sets DisplayName; the other one leaves it null.
	  DisplayName = font.Name;

      _style = (int)font.Style;
      // Size is truncated to whole pixels, and _dFontSizeInPx is not set here.
      _sizeInPx = (int)Utilities.FontSizePt2Px(font.SizeInPoints);
      _color = color;
      _additionalFontStyle = (ushort)additionalFontStyle;
      _iScriptIdentification = iScriptIdentification;
    }

    /// <summary>
    /// initializes the object with the passed values
    /// </summary>
    public ExplicitFontDescription(string stFontName, Drawing.FontStyle style, float fSizeInPoints, Drawing.Color color,
      FontStyleFlags additionalFontStyle, int iScriptIdentification)
    {
      _stFontName = stFontName;
      _style = (int)style;
      _sizeInPx = (int)Utilities.FontSizePt2Px(fSizeInPoints);
      _color = color;
      _additionalFontStyle = (ushort)additionalFontStyle;
      _iScriptIdentification = iScriptIdentification;
    }

	  #region IFontDescription Members

		public string Name
		{
			get { return _stFontName; }
		}

		public Drawing.FontStyle Style
		{
			get { return (Drawing.FontStyle)_style; }
		}

		public int Size
		{
			get { return _sizeInPx; }
		}

		public double DoubleFontSize
		{
			get { return this._dFontSizeInPx; }
			set { this._dFontSizeInPx = value; }
		}

		public object Color
		{
			// A named color takes precedence over the plain color.
			get 
			{
				//if the NamedStyleColor is set return the ref to it
				//else return the Color
				if (this._NamedColor != null)
					return this._NamedColor;
				else
					return this._color; 
			}
		}



		#endregion

	  #region IFontDescription2 Members

	  /// <summary>
	  /// sets the font's name, style and size (in pixels)
	  /// </summary>
	  public void SetFontProperties(string stFontName, Drawing.FontStyle fontstyle, int iFontSize)
	  {
		  _stFontName = stFontName;
		  _style = (int)fontstyle;
		  _sizeInPx = iFontSize;
	  }

	  /// <summary>
	  /// gets the flags to declare an additional font style
	  /// </summary>
	  public FontStyleFlags AdditionalFontStyle
	  {
		  get { return (FontStyleFlags) _additionalFontStyle; }
		  set { _additionalFontStyle = (ushort)value; }
	  }

	  #endregion

	  #region IFontDescription3 Members

	  /// <summary>
	  /// gets/ sets the script identification for items using different fonts
	  /// </summary>
	  public int ScriptIdentification
	  {
		get
		{
			return this._iScriptIdentification;
		}
		set
		{
			this._iScriptIdentification = value;
		}
	}

	  #endregion

		/// <summary>
		/// Sets the color
		/// </summary>
		/// <param name="objColor"></param>
		public void SetColor(object objColor)
		{
			if (objColor is System.Drawing.Color)
			{
				System.Drawing.Color clr = (System.Drawing.Color)objColor;
				_NamedColor = null;
				this._color = clr;
			}
			else if (objColor is INamedStyleColor)
			{
				_NamedColor = objColor as INamedStyleColor;
			}
			else
			{
				// Anything else, including null, resets to black.
				_NamedColor = null;
				this._color = System.Drawing.Color.Black;
			}
		}

    public override string ToString()
    {
      return String.Format("{0}, {1}, {2}, {3}", Name, Style, Size, Color);
    }
	}
}
