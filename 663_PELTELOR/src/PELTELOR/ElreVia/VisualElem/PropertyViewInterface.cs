/*
 * Converts visual-element property values between a raw ArrayList form and typed objects that a
 * property view can edit: plain colors, named style colors, fonts with a color, gradients and
 * access-right lists. Setting ArrayListObject on a wrapper converts the list into its typed value,
 * and setting StandardObject converts the typed value back into a list, so the two stay paired.
 * Every wrapper also builds a diff tree for project comparison through GetTree.
 * GradientColourPropertyWrapper reuses the static named-color helpers of
 * NamedColorPropertyWrapper, so a named color in a gradient is resolved the same way as a single
 * named color.
 */
namespace PELTELOR.ElreVia.VisualElem
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.ActionObject;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.PropertyView;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;
    using PELTELOR.ElreVia.VisualObject;
    using PELTELOR.ElreVia.VisualStyles;

    /// <summary>
    /// Holds one of three value kinds: a plain Color, a named color kept as the object[] that
    /// NamedColorHelper builds, or an IConstantWithOptionalExpression. Its raw list has exactly one
    /// element, which is a uint ARGB value, a Color, a constant or an INamedStyleColor.
    /// </summary>
    public class NamedColorPropertyWrapper : IPropertyViewObjectWrapper2, IPropertyViewObjectWrapper, IPropertyViewObjectWrapperGenericDiffTree
    {
        /// <summary>
        /// The one-element raw list that was last assigned, or the list that ConvertToArrayObject
        /// rebuilt.
        /// </summary>
        private ArrayList _objectList;

        public NamedColorPropertyWrapper (ArrayList al, IVisualizationStyle style)
        {
            if (style == null)
            {
                throw new ArgumentNullException ("style");
            }
            // _style must be assigned before ArrayListObject, because that setter converts the
            // list at once and resolves named colors through _style.
            _style       = style;
            ArrayListObject = al;
        }

        #region IPropertyViewObjectWrapper Members

        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="value"/> is <c>null</c>.</exception>
        public ArrayList ArrayListObject
        {
            get { return _objectList; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException ("ArrayListObject");
                }
                _objectList = value;
                // For an empty list, ConvertToStandardObject throws ArgumentException here.
                AssignStandardObject (ConvertToStandardObject (value));
            }
        }

        public object StandardObject
        {
            get
            {
                // The constant takes precedence over both colors; AssignStandardObject clears it
                // when a color or named color is assigned later.
                if (_constantWithOptionalExpression != null)
                {
                    return _constantWithOptionalExpression;
                }
                if (_namedColor != null)
                {
                    return _namedColor;
                }
                return _color;
            }
            set
            {
                // The fields are updated first, and then the raw list is rebuilt from the same
                // value.
                AssignStandardObject (value);
                _objectList = ConvertToArrayObject (value);
            }
        }

        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="arrayObject"/> is <c>null</c>.</exception> 
        /// <exception cref="System.ArgumentException">Thrown if <c>arrayObject.Count &lt; 1"</c>.</exception> 
        public object ConvertToStandardObject (ArrayList arrayObject)
        {
            if (arrayObject == null)
            {
                throw new ArgumentNullException ("arrayObject");
            }
            if (arrayObject.Count < 1)
            {
                throw new ArgumentException (@"ArrayList with at least one entry expected", "arrayObject");
            }


            // A uint is reinterpreted bit for bit as an ARGB int. For example, 0xFF0000FF becomes
            // -16776961, which Color.FromArgb reads as opaque blue.
            if (arrayObject[0] is uint)
            {
                return Color.FromArgb ((int) (uint) arrayObject[0]);
            }

            // Plain colors and constants pass through unchanged.
            if (arrayObject[0] is Color || arrayObject[0] is IConstantWithOptionalExpression)
            {
                return arrayObject[0];
            }
            
            // Any other entry is treated as a named color and resolved against the style, so the
            // style's current value and localized name replace the stored original.
            Debug.Assert (arrayObject[0] is INamedStyleColor, "arrayObject[0] is INamedStyleColor");
            return GetNamedColor ((INamedStyleColor) arrayObject[0], _style);
        }


        

        /// <summary>
        /// Looks up the color's canonical name in the style. If the style has an entry of type
        /// Color, that entry's value, key and localized key form the named color. Otherwise the
        /// color's original value is used, with the canonical name as both key and display name.
        /// GradientColourPropertyWrapper also calls this method.
        /// </summary>
        public static object[] GetNamedColor (INamedStyleColor color, IVisualizationStyle style)
        {
            Debug.Assert (color != null, "color != null");
            Debug.Assert (style != null, "style != null");

            IVisualizationStyleEntry entry;
            if (style.TryGetEntry (color.CanonicalName, out entry) && 
                entry.Type == VisualizationStyleEntryType.Color)
            {
                return
                    NamedColorHelper.CreateNamedColor (
                        (Color) entry.Value,
                        entry.Key,
                        entry.LocalizedKey);
            }

            return
                NamedColorHelper.CreateNamedColor (
                    color.OriginalColor,
                    color.CanonicalName,
                    color.CanonicalName);
        }

        /// <summary>
        /// The reverse of ConvertToStandardObject, and it always returns a list with one element. A
        /// Color becomes its ARGB value as a uint, so Color.Red (ToArgb -65536) is stored as
        /// 4294901760. A uint or a constant is stored as it is. A named color object[] becomes a
        /// NamedStyleColor that carries its color and canonical name.
        /// </summary>
        public ArrayList ConvertToArrayObject (object standardObject)
        {
            if (standardObject == null)
            {
                throw new ArgumentNullException ("standardObject");
            }
            ArrayList arrayObject = new ArrayList ();
            
            if (standardObject is Color)
            {
                standardObject = (uint) ((Color) standardObject).ToArgb ();
            }
            else if (
                !(standardObject is uint) &&
                !(standardObject is IConstantWithOptionalExpression))
            {
                Debug.Assert (
                    NamedColorHelper.IsNamedColor (standardObject),
                    "NamedColorHelper.IsNamedColor(standardObject)");
                object[] namedColor = (object[]) standardObject;
                standardObject =
                    new NamedStyleColor (NamedColorHelper.GetColor (namedColor), NamedColorHelper.GetCanonicalName (namedColor));
            }
                        
            arrayObject.Add (standardObject);

            return arrayObject;
        }

        /// <summary>
        /// Each branch sets the fields that StandardObject reads in order of precedence. The
        /// constant branch leaves _color and _namedColor untouched. The getter still returns the
        /// constant because it checks the constant first, but ColorAsStored and GetTree go on
        /// showing the earlier color.
        /// </summary>
        private void AssignStandardObject (object obj)
        {
            if (obj is Color)
            {
                _color      = (Color) obj;
                _namedColor = null;
                _constantWithOptionalExpression = null;
                return;
            }

            if (obj is uint)
            {
                TypeSafeInteger colorValue = new TypeSafeInteger (obj);
                _color      = Color.FromArgb (colorValue.AsInt);
                _namedColor = null;
                _constantWithOptionalExpression = null;
                return;
            }

            IConstantWithOptionalExpression constantWithOptionalExpression =
                obj as IConstantWithOptionalExpression;
            if (constantWithOptionalExpression != null)
            {
                _constantWithOptionalExpression = constantWithOptionalExpression;
                return;
            }

            // Any remaining value is cast to object[]. A non-null value of another type throws
            // InvalidCastException.
            _namedColor = (object[]) obj;
            _color      = null;
            _constantWithOptionalExpression = null;
        }

        /// <summary>
        /// Accepts named colors, Color values and constants. A raw uint is not in this set.
        /// </summary>
        public bool IsAllowedValueObject (object value)
        {
            return
                (NamedColorHelper.IsNamedColor (value) ||
                 (value is Color) ||
                 (value is IConstantWithOptionalExpression));
        }

        #endregion

        #region Implementation

        private object[]                  _namedColor;
        private IConstantWithOptionalExpression _constantWithOptionalExpression;
        /// <summary>
        /// The Color is nullable so that "no plain color" can be stored once a named color is
        /// assigned.
        /// </summary>
        private Color?                    _color;
        private readonly IVisualizationStyle _style;

        /// <summary>
        /// Returns a copy of the current named color of this instance.
        /// </summary>
        /// <value>The current named color, or the plain color if no named color is assigned.</value>
        public object ColorAsStored
        {
            // The constant field is ignored here. Each call builds a new NamedStyleColor from the
            // stored array. The getter returns null when only a constant has ever been assigned.
            get
            {
                if (_namedColor != null)
                {
                    return GetNamedStyleColor (_namedColor);
                }
                return _color;
            }
        }

        /// <summary>
        /// Creates an <see cref="INamedStyleColor"/> from the given named color.
        /// </summary>
        /// <param name="namedColor">The named color.</param>
        /// <returns>An instance of a class implementing <see cref="INamedStyleColor"/>, or <c>null</c> if
        /// <paramref name="namedColor"/> is null.</returns>
        internal static INamedStyleColor GetNamedStyleColor (object[] namedColor)
        {
            if (namedColor != null)
            {
                return
                    new NamedStyleColor (
                        NamedColorHelper.GetColor (namedColor),
                        NamedColorHelper.GetCanonicalName (namedColor));
            }

            return null;
        }

        #endregion

        #region IPropertyViewObjectWrapperGenericDiffTree member   

        /// <summary>
        /// Builds a single editable color node. It shows the plain color, or black when there is
        /// none, together with the named color if one is set. Both entry kinds are passed as
        /// Undefined, and any constant does not appear in the node.
        /// </summary>
        public _3S.ElreVia.ProjectCompare.IDiffGenericNode GetTree (
            _3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider,
            _3S.ElreVia.ProjectCompare.IDiffGenericNode parent)
        {
            ConfigurationEntry entryType = ConfigurationEntry.Undefined;
            Color color = _color != null ? _color.Value : Color.Black;
            return new ColorEditableDiffNode (
                provider, color, entryType, GetNamedStyleColor (_namedColor), entryType, (IAssignmentDescription)null);
        }
        #endregion
    }
    
    /// <summary>
    /// Handles a plain color only, from a raw list with one element. Named colors are reduced to
    /// their fallback value, so their names are lost when the value is converted back.
    /// </summary>
    public class ColorPropertyWrapper : IPropertyViewObjectWrapper, IPropertyViewObjectWrapperGenericDiffTree
    {
        private ArrayList _objectList;

        public ColorPropertyWrapper (ArrayList objectList)
        {
            _objectList = objectList;
            // The value is converted straight away. A null list makes arrayObject[0] throw
            // NullReferenceException.
            _color = (Color) ConvertToStandardObject(_objectList);
        }

        #region IPropertyViewObjectWrapper Members

        /// <summary>
        /// A null entry gives 0, which is transparent black. An empty string gives opaque white. An
        /// INamedStyleColor gives its fallback value, which must be a boxed uint. Any other entry
        /// must be a boxed uint, or the unboxing throws InvalidCastException. An empty list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public object ConvertToStandardObject (ArrayList arrayObject)
        {
            object value = arrayObject[0];
            uint colorValue = 0;
            if (value != null)
            {
                if (value is string && string.IsNullOrEmpty ((string) value))
                {
                    // 0xFFFFFFFF reinterpreted as an int is -1, which Color.FromArgb reads as
                    // A=R=G=B=255, opaque white.
                    colorValue = 0xFFFFFFFF;
                }
                else if (value is INamedStyleColor)
                {
                    colorValue = (uint) ((INamedStyleObject) ((INamedStyleColor) value)).FallbackValue;
                }
                else
                {
                    colorValue = (uint) value;
                }
            }
            return Color.FromArgb((int) colorValue);
        }

        /// <summary>
        /// Reads _color rather than the parameter, so callers must assign _color first, as the
        /// StandardObject setter does.
        /// </summary>
        public ArrayList ConvertToArrayObject (object standardObject)
        {
            ArrayList arrayObject = new ArrayList ();
            int colorValue = _color.ToArgb ();
            arrayObject.Add ((uint) colorValue);
            return arrayObject;
        }

		public ArrayList ArrayListObject
		{
			get { return _objectList; }
			set
			{
				_objectList = value; 
				_color = (Color) ConvertToStandardObject(_objectList);
			}
		}

		public object StandardObject
		{
			get { return _color; }
			set
			{
				_color = (Color) value;
				_objectList = ConvertToArrayObject(_color);
			}
		}
        #endregion

        #region Implementation

        private Color _color;

        #endregion

        #region IPropertyViewObjectWrapperGenericDiffTree member   

        public _3S.ElreVia.ProjectCompare.IDiffGenericNode GetTree (
            _3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider,
            _3S.ElreVia.ProjectCompare.IDiffGenericNode parent)
        {
            ConfigurationEntry entryType = ConfigurationEntry.Undefined;
            // Produces one color node that has no named color.
            return new ColorEditableDiffNode (provider, _color, entryType, (INamedStyleColor) null, entryType, (IAssignmentDescription) null );
        }

        #endregion
    }

	/// <summary>
	/// Pairs a font with a color. The raw list has either five elements (name, size, style flags,
	/// GDI charset, color) or a single IFontDescription.
	/// </summary>
	public class ColorFontPropertyWrapper : IPropertyViewObjectWrapper, IPropertyViewObjectWrapperGenericDiffTree
	{
		private ArrayList _objectList;

		/// <summary>
		/// tag may be an IVisualTargetFonts, which is used to map font names. Any exception is
		/// swallowed by the Debug.Assert, and _colorFont then stays null.
		/// </summary>
		public ColorFontPropertyWrapper (ArrayList objectList, object tag)
		{
			try
			{
				Debug.Assert(objectList.Count == 5);
				//(string fontName, float fontSize, FontStyleFlags fontStyle, byte gdiCharSet, Color color)
				if (tag != null)
				{
					// A tag of any other type throws InvalidCastException, which the catch below
					// absorbs.
					_fonts  = (IVisualTargetFonts) tag;
				}
				_objectList = objectList;
				_colorFont = (ColorFontView) ConvertToStandardObject(_objectList);
			}
			catch (Exception exc)	//can not use ExceptionHandling.Exceptions.HandleException because of CheckPropertyInterfaceTool
			{
				Debug.Assert(false, exc.Message);
			}
		}

		#region IPropertyViewObjectWrapper Members

		public object ConvertToStandardObject (ArrayList arrayObject)
		{
            // The description path uses the original color of a named color and drops its name. It
            // builds the font in pixel units without mapping target fonts, and stores fd.Name as
            // both the font name and the Windows font name.
            if (arrayObject.Count == 1 && arrayObject[0] is IFontDescription)
            {
                IFontDescription fd = arrayObject[0] as IFontDescription;
                ColorFontView ret = new ColorFontView(fd.Color is Color ? (Color)fd.Color : ((INamedStyleColor)fd.Color).OriginalColor,
                                                   new Font(fd.Name, fd.Size, (FontStyle)fd.Style, GraphicsUnit.Pixel));
                ret.FontName = ret.WindowsFontName = fd.Name;
                return ret;
            }
			// A list with any count other than five, apart from the single-description case,
			// leaves every value null. The defaults below then apply: Arial, 11 px, style flags 0,
			// charset 0 and black.
			object fontNameValue  = null;
			object fontSizeValue  = null;
			object fontStyleValue = null;
			object charValue      = null;
			object colorValue     = null;
			if (arrayObject.Count == 5)
			{
				fontNameValue = arrayObject[0];
				fontSizeValue = arrayObject[1];
				fontStyleValue = arrayObject[2];
				charValue = arrayObject[3];
				colorValue = arrayObject[4];
			}

			string fontName = "Arial";
			if (fontNameValue != null)
			{
				fontName = (string) fontNameValue;
				// An empty name is treated the same as a missing one.
				if (fontName.Length == 0)	//maybe default from instance not assigned correctly
				{
					fontName = "Arial";
				}
			}
			float fontSize = 11.0f;
			if (fontSizeValue != null)
			{
				// The size may be a float or any integer type that TypeSafeInteger reads.
				if (fontSizeValue is float)
				{
					fontSize = (float) fontSizeValue;
				}
				else
				{
					TypeSafeInteger tsFontSize = new TypeSafeInteger(fontSizeValue);
					fontSize = tsFontSize.AsInt;
				}
				// Sizes at or below 0.5 are replaced, so 0 becomes 11 while 12.5 is kept.
				if (fontSize <= 0.5)	
				{
					fontSize = 11.0f;
				}
			}

			uint useFontStyle = 0;
			if (fontStyleValue != null)
			{
				// The style flags must be a boxed uint, or the cast throws InvalidCastException.
				useFontStyle = (uint)fontStyleValue;
			}

			FontStyle fontStyle = FontFlagUtilities.FontStyleFromFontStyleFlags(useFontStyle);

			byte gdiCharSet = 0;
			if (charValue != null)
			{
				TypeSafeInteger tsCharSet = new TypeSafeInteger(charValue);
				gdiCharSet = tsCharSet.AsByte;
			}
			Color color = Color.Black;
			if (colorValue != null)
			{
				TypeSafeInteger tsColor = new TypeSafeInteger(colorValue);
				color = Color.FromArgb(tsColor.AsInt);
			}

			//map to windows font name, for OnlineChange
			string windowsFontName = fontName;
			// The loop does not break, so the last target font whose name matches wins. The match
			// is case-sensitive. FontName keeps the project name, while the Font object uses the
			// Windows name.
			if (_fonts != null)
			{
				foreach (IVisualTargetFont targetFont in _fonts.TargetFonts)
				{
					if (targetFont.FontName.Equals(fontName))
					{
						windowsFontName = targetFont.WindowsMatchingFontName;
					}
				}
			}

			Font font = new Font(windowsFontName, fontSize, fontStyle, GraphicsUnit.Pixel, gdiCharSet);
			return new ColorFontView(color, font) {FontName = fontName, WindowsFontName = windowsFontName};
		}

		/// <summary>
		/// The reverse conversion writes FontName rather than the Windows name, so the mapping is
		/// never stored. Style bits are italic 1, bold 2, underline 4 and strikeout 8, so bold with
		/// underline gives 6. The size is written as a float, the charset as a byte and the color
		/// as a signed int from ToArgb.
		/// </summary>
		public ArrayList ConvertToArrayObject (object standardObject)
		{
			ColorFontView colorFont = (ColorFontView)standardObject;
			ArrayList arrayObject = new ArrayList ();

			Font font = colorFont.Font;
			arrayObject.Add(colorFont.FontName);
			arrayObject.Add(font.Size);
			ushort fontStyle = 0;
			if (font.Italic)
			{
				fontStyle |= 1;
			}
			if (font.Bold)
			{
				fontStyle |= 2;
			}
			if (font.Underline)
			{
				fontStyle |= 4;
			}
			if (font.Strikeout)
			{
				fontStyle |= 8;
			}
			arrayObject.Add((uint) fontStyle) ;
			arrayObject.Add(font.GdiCharSet);
			arrayObject.Add(colorFont.Color.ToArgb());
			return arrayObject;
		}

		public ArrayList ArrayListObject
		{
			get { return _objectList; }
			set
			{
				_objectList = value; 

				Debug.Assert(_objectList.Count == 5 || _objectList.Count == 6);

				_colorFont = (ColorFontView) ConvertToStandardObject(_objectList);
			}
		}

		public object StandardObject
		{
			get { return _colorFont; }
			set
			{
				_colorFont = (ColorFontView) value;
				_objectList = ConvertToArrayObject(_colorFont);
			}
		}
		#endregion

		#region Implementation

		private ColorFontView _colorFont = null;
		IVisualTargetFonts _fonts = null;
		#endregion
		#region IPropertyViewObjectWrapperGenericDiffTree member   

		public _3S.ElreVia.ProjectCompare.IDiffGenericNode GetTree (
			_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider,
			_3S.ElreVia.ProjectCompare.IDiffGenericNode parent)
		{
			TitledDiffNode root = new TitledDiffNode (provider, "Not implemented yet" , null);
			return root;
		}

		#endregion
	}

	/// <summary>
	/// Edits a gradient. The nine-element raw list holds: color 1, color 2, angle, center X, center
	/// Y, gradient type, use-two-colors flag, brightness and brightness color. Each color is either
	/// a uint ARGB value or a named style color.
	/// </summary>
	public class GradientColourPropertyWrapper : IPropertyViewObjectWrapper, IPropertyViewObjectWrapperGenericDiffTree
	{
		private ArrayList _objectList;

		/// <summary>
		/// Leaves every field null. ArrayListObject or StandardObject must be set before
		/// StandardObject is read or GetTree is called.
		/// </summary>
		internal GradientColourPropertyWrapper()
		{
		}

		public GradientColourPropertyWrapper (ArrayList objectList, object[][] namedColors, IVisualizationStyle style)
		{
			try 
			{
				Debug.Assert(objectList.Count == 9);

				_objectList = objectList;
				_namedColors = namedColors;
				// _namedColors and _style must be set before the conversion, because
				// ColorToStandardObject decides from them whether to read named colors.
				_style       = style;
				_gradient = (GradientView) ConvertToStandardObject(_objectList);
			}
			catch (Exception exc)	//can not use ExceptionHandling.Exceptions.HandleException because of CheckPropertyInterfaceTool
			{
				Debug.Assert(false, exc.Message);
			}
		}

		/// <summary>
		/// When neither a style nor named colors were supplied, only a uint is read, and anything
		/// else keeps the default. In both modes a uint of 0 keeps the default, so 0 with a default
		/// of White stays White. With a style or named colors, a non-uint entry is taken as an
		/// INamedStyleColor and resolved through GetNamedColor.
		/// </summary>
		private ColorOrNamedColor ColorToStandardObject(object colObject, ColorOrNamedColor DefColor)
		{
			ColorOrNamedColor ColorRet = DefColor;
			if ((_style == null) && (_namedColors == null))
			{
				uint colValue = 0;
				if ((colObject != null) && (colObject is uint))
					colValue = (uint) colObject;
				if (colValue != 0)
					ColorRet.Color = Color.FromArgb((int) colValue);
			}
			else
			{
				if (colObject != null)
				{
					uint colValue;
					if (colObject is uint)
					{
						colValue = (uint) colObject;
						if (colValue != 0)
							ColorRet.Color = Color.FromArgb((int) colValue);
					}
					else
						ColorRet.NamedColor = NamedColorPropertyWrapper.GetNamedColor((INamedStyleColor) colObject, _style);
				}
			}
			return ColorRet;
		}

		#region IPropertyViewObjectWrapper Members

		/// <summary>
		/// The list is read by position, and only a list of exactly nine elements is read. Any
		/// other count gives black, white, angle 0, center (0,0), type 0, one color, brightness 0
		/// and a black brightness color.
		/// </summary>
		public object ConvertToStandardObject (ArrayList arrayObject)
		{
			object colValue_1     = null;
			object colValue_2     = null;
			object angleValue     = null;
			object pointValue_X   = null;
			object pointValue_Y   = null;
			object typeValue      = null;
			object useTwoColValue = null;
			object brightValue    = null;
			object colValue_3     = null;

			if (arrayObject.Count == 9)
			{
				colValue_1     = arrayObject[0];
				colValue_2     = arrayObject[1];
				angleValue     = arrayObject[2];
				pointValue_X   = arrayObject[3];
				pointValue_Y   = arrayObject[4];
				typeValue      = arrayObject[5];
				useTwoColValue = arrayObject[6];
				brightValue    = arrayObject[7];
				colValue_3     = arrayObject[8];
			}

			ColorOrNamedColor retCol_1 = new ColorOrNamedColor(Color.Black);
			retCol_1 = ColorToStandardObject(colValue_1, retCol_1);
			
			ColorOrNamedColor retCol_2 = new ColorOrNamedColor(Color.White);
			retCol_2 = ColorToStandardObject(colValue_2, retCol_2);

			// Only Int16 and int values are accepted. Other boxed types, such as uint, leave the
			// default.
			int retAngle = 0;
			if (angleValue != null)
			{
				if (angleValue is Int16)
					retAngle = (Int16) angleValue;
				if (angleValue is int)
					retAngle = (int) angleValue;
			}

			Point retCenter = new Point();
			retCenter.X = 0; retCenter.Y = 0;
			// Y is read only when X is present.
			if (pointValue_X != null)
			{
				if (pointValue_X is Int16)
					retCenter.X = (Int16) pointValue_X;
				if (pointValue_X is int)
					retCenter.X = (int) pointValue_X;
				if ((pointValue_Y != null) && (pointValue_Y is Int16))
					retCenter.Y = (Int16) pointValue_Y;
				if (pointValue_Y is int)
					retCenter.Y = (int) pointValue_Y;
			}

			int retType = 0;
			if (typeValue != null)
			{
				if (typeValue is Int16)
					retType = (int) (Int16) typeValue;
				if (typeValue is int)
					retType = (int) typeValue;
				// Types outside 0 to 2 fall back to 0, so 5 becomes 0. The number is later cast to
				// GradientLookType.
				if (
					(retType != 0) &&
					(retType != 1) &&
					(retType != 2)
					)
				{
					retType = 0;
				}
			}

			int retUseTwoCol = 0;
			if (useTwoColValue != null)
			{
				if (useTwoColValue is Int16)
					retUseTwoCol = (Int16) useTwoColValue;
				if (useTwoColValue is int)
					retUseTwoCol = (int) useTwoColValue;
				// Only 0 and 1 are kept, so 2 becomes 0.
				if ((retUseTwoCol != 1) && (retUseTwoCol != 0))
					retUseTwoCol = 0;
			}

			// Brightness is not range-checked.
			int retBright = 0;
			if (brightValue != null)
			{
				if (brightValue is Int16)
					retBright = (Int16) brightValue;
				if (brightValue is int)
					retBright = (int) brightValue;
			}

			ColorOrNamedColor retCol_3 = new ColorOrNamedColor(Color.Black);
			retCol_3 = ColorToStandardObject(colValue_3, retCol_3);

			return new GradientView(retCol_1, retCol_2, retAngle, retCenter, (GradientLookType) retType, retUseTwoCol, retBright, retCol_3, _namedColors);
		}

		public ArrayList ConvertToArrayObject (object standardObject)
		{
			return ConvertToArrayObjectS(standardObject);
		}

		/// <summary>
		/// A static form of the reverse conversion that needs no instance. For each color slot, a
		/// named color wins over a plain color. A slot with neither is skipped, so the list is then
		/// shorter than nine elements and later entries move forward. Numeric fields are written as
		/// int, which the reader accepts.
		/// </summary>
		public static ArrayList ConvertToArrayObjectS(object standardObject)
		{
			if (standardObject == null)
			{
				throw new ArgumentNullException("standardObject");
			}

			GradientView ptColor = (GradientView)standardObject;
			ArrayList arrayObject = new ArrayList ();

			if (ptColor.Color_1.Color != null && ptColor.Color_1.NamedColor == null)
			{
				int col_1 = Utilities.GetColorOrNamedColor(ptColor.Color_1).ToArgb();
				arrayObject.Add((uint) col_1);
			}
			else
			{
				if (ptColor.Color_1.NamedColor != null)
				{
					Debug.Assert(
						NamedColorHelper.IsNamedColor(ptColor.Color_1.NamedColor),
						"NamedColorHelper.IsNamedColor(standardObject)");

					object[] namedColor = ptColor.Color_1.NamedColor;
					object standardObj = new Object();
					standardObj = new NamedStyleColor (NamedColorHelper.GetColor(namedColor), NamedColorHelper.GetCanonicalName(namedColor));
					arrayObject.Add(standardObj);
				}
			}

			if (ptColor.Color_2.Color != null && ptColor.Color_2.NamedColor == null)
			{
				int col_2 = Utilities.GetColorOrNamedColor(ptColor.Color_2).ToArgb();
				arrayObject.Add((uint) col_2);
			}
			else
			{
				if (ptColor.Color_2.NamedColor != null)
				{
					Debug.Assert(
						NamedColorHelper.IsNamedColor(ptColor.Color_2.NamedColor),
						"NamedColorHelper.IsNamedColor(standardObject)");

					object[] namedColor = ptColor.Color_2.NamedColor;
					object standardObj = new NamedStyleColor (NamedColorHelper.GetColor(namedColor), NamedColorHelper.GetCanonicalName(namedColor));
					arrayObject.Add(standardObj);
				}
			}

			int AngleVal = ptColor.Angle;
			arrayObject.Add((int) AngleVal);
			int pointValue_X = ptColor.Center.X;
			arrayObject.Add((int) pointValue_X);
			int pointValue_Y = ptColor.Center.Y;
			arrayObject.Add((int) pointValue_Y);
			int colType = (int) ptColor.GradientType;
			arrayObject.Add((int) colType);

			int useTwoCol = ptColor.UseTwoColors;
			arrayObject.Add((int) useTwoCol);
			int brightVal = ptColor.Brightness;
			arrayObject.Add((int) brightVal);

			// The brightness color is written as a plain uint, or as a NamedStyleColor when a
			// named color is set.
			if (ptColor.Color_Brightness.Color != null && ptColor.Color_Brightness.NamedColor == null)
			{
				int col_3 = Utilities.GetColorOrNamedColor(ptColor.Color_Brightness).ToArgb();
				arrayObject.Add((uint) col_3);
			}
			else if (ptColor.Color_Brightness.NamedColor != null)
			{
				object[] namedColor = ptColor.Color_Brightness.NamedColor;
				arrayObject.Add(new NamedStyleColor (NamedColorHelper.GetColor(namedColor), NamedColorHelper.GetCanonicalName(namedColor)));
			}
			return arrayObject;
		}

		/// <summary>
		/// Each assignment replaces the cached GradientView with a freshly converted one.
		/// </summary>
		public ArrayList ArrayListObject
		{
			get { return _objectList; }
			set
			{
				_objectList = value;

				Debug.Assert(_objectList.Count == 9);

				_gradient= (GradientView) ConvertToStandardObject(_objectList);
			}
		}

		public object StandardObject
		{
			get { return _gradient; }
			set
			{
				// A value that is not a GradientView, including null, is ignored, and both fields
				// are left as they were.
				if (value is GradientView)
				{
					_gradient = (GradientView)value;
					_objectList = ConvertToArrayObject(_gradient);
				}
			}
		}
		#endregion

		#region Implementation

		private GradientView _gradient = null;
		private readonly IVisualizationStyle _style;
		private readonly object[][] _namedColors;
		#endregion
		#region IPropertyViewObjectWrapperGenericDiffTree member   

		/// <summary>
		/// Builds a "Gradient" node with child nodes for type, both colors, angle, center, the
		/// two-color flag, brightness and brightness color. Missing plain colors are shown as
		/// black. Named colors are converted to INamedStyleColor, or to null when absent. It throws
		/// NullReferenceException if no gradient was ever converted.
		/// </summary>
		public _3S.ElreVia.ProjectCompare.IDiffGenericNode GetTree (
			_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider,
			_3S.ElreVia.ProjectCompare.IDiffGenericNode parent)
		{
			INamedStyleColor namedColor_1 = NamedColorPropertyWrapper.GetNamedStyleColor(_gradient.Color_1.NamedColor);
			INamedStyleColor namedColor_2 = NamedColorPropertyWrapper.GetNamedStyleColor(_gradient.Color_2.NamedColor);
			INamedStyleColor namedColor_3 = NamedColorPropertyWrapper.GetNamedStyleColor(_gradient.Color_Brightness.NamedColor);
			ConfigurationEntry entryType = ConfigurationEntry.Undefined;
			Color color_1 = _gradient.Color_1.Color != null ? _gradient.Color_1.Color.Value : Color.Black;
			Color color_2 = _gradient.Color_2.Color != null ? _gradient.Color_2.Color.Value : Color.Black;
			Color color_3 = _gradient.Color_Brightness.Color != null ? _gradient.Color_Brightness.Color.Value : Color.Black;

			TitledDiffNode root = new TitledDiffNode (provider, "Gradient" , null);
			root.AddChild(new TitledDiffNode (provider, string.Format("Type: {0}", _gradient.GradientType.ToString()) , null));
			TitledDiffNode color = new TitledDiffNode (provider, "Color1" , null);
			color.AddChild(new ColorEditableDiffNode (provider, color_1, entryType, namedColor_1, entryType, (IAssignmentDescription) null));
			root.AddChild(color);
			color = new TitledDiffNode (provider, "Color2" , null);
			color.AddChild(new ColorEditableDiffNode (provider, color_2, entryType, namedColor_2, entryType, (IAssignmentDescription) null));
			root.AddChild(color);
			root.AddChild(new TitledDiffNode (provider, string.Format("Angle: {0}", _gradient.Angle.ToString()) , null));
			root.AddChild(new TitledDiffNode (provider, string.Format("Center: {0}", _gradient.Center.ToString()) , null));
			// The flag is shown as true for any value above zero.
			root.AddChild(new TitledDiffNode (provider, string.Format("Use two colors: {0}", _gradient.UseTwoColors > 0) , null));
			root.AddChild(new TitledDiffNode (provider, string.Format("Brightness: {0}", _gradient.Brightness.ToString()) , null));
			color = new TitledDiffNode (provider, "Brightnesscolor" , null);
			color.AddChild(new ColorEditableDiffNode (provider, color_3, entryType, namedColor_3, entryType, (IAssignmentDescription) null));
			root.AddChild(color);
			return root;
		}

		#endregion
	}

	/// <summary>
	/// Wraps a list of access-right entries, and the typed value is itself an ArrayList.
	/// </summary>
	public class UserManagementPropertyWrapper : IPropertyViewObjectWrapper, IPropertyViewObjectWrapperGenericDiffTree
	{
		private ArrayList _objectList;
		private ArrayList _groupAndInfoList;

		public UserManagementPropertyWrapper (ArrayList objectList)
		{
			try 
			{
				_objectList = objectList;
				// Any exception is swallowed, and _groupAndInfoList then stays null.
				_groupAndInfoList = (ArrayList) ConvertToStandardObject(_objectList);
			}
			catch (Exception exc)
			{
				Debug.Assert(false, exc.Message);
			}
		}

		#region IPropertyViewObjectWrapper Members

		/// <summary>
		/// The output has one entry per input entry. An IVisuAccessRightInfo entry is cast to the
		/// concrete VisuAccessRightInfo, which throws InvalidCastException for other
		/// implementations. A null entry or an entry of any other type becomes a new, empty
		/// VisuAccessRightInfo. An empty input gives an empty list.
		/// </summary>
		public object ConvertToStandardObject (ArrayList arrayObject)
		{
			ArrayList retArray = new ArrayList();
			
			int iTotalCount = arrayObject.Count;
			object rawData  = null;
			
			if (iTotalCount > 0)
			{
				for (int iLoop = 0; iLoop < iTotalCount; iLoop++)
				{
					rawData = arrayObject[iLoop];
					VisuAccessRightInfo accInfo = new VisuAccessRightInfo();
					if ((rawData != null) && (rawData is IVisuAccessRightInfo))
						accInfo = (VisuAccessRightInfo) rawData;
					retArray.Add(accInfo);
				}
			}
			return retArray;
		}

		public ArrayList ConvertToArrayObject (object standardObject)
		{
			if (standardObject == null)
			{
				throw new ArgumentNullException("standardObject");
			}

			// The cast returns the same instance, so after StandardObject is set both fields refer
			// to one list.
			return (ArrayList) standardObject;
		}

		public ArrayList ArrayListObject
		{
			get { return _objectList; }
			set
			{
				_objectList = value;
				Debug.Assert(_objectList.Count == 9);
				_groupAndInfoList = (ArrayList) ConvertToStandardObject(_objectList);
			}
		}

		public object StandardObject
		{
			get { return _groupAndInfoList; }
			set
			{
				_groupAndInfoList = (ArrayList) value;
				_objectList = ConvertToArrayObject(_groupAndInfoList);
			}
		}
		#endregion

		#region IPropertyViewObjectWrapperGenericDiffTree member   

		/// <summary>
		/// When both lists are empty, a single node reports full rights. Otherwise there is one
		/// child node per entry, labelled with the entry's ToString.
		/// </summary>
		public _3S.ElreVia.ProjectCompare.IDiffGenericNode GetTree (
			_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider,
			_3S.ElreVia.ProjectCompare.IDiffGenericNode parent)
		{
			if (_groupAndInfoList.Count == 0 && _objectList.Count == 0)
			{
				return new TitledDiffNode (provider, "Not set. Full rights." , null);
			}

			TitledDiffNode root = new TitledDiffNode (provider, "Rights are set." , null);
			for (int iLoop = 0; iLoop < _groupAndInfoList.Count; iLoop++)
			{
				root.AddChild(new TitledDiffNode (provider, _groupAndInfoList[iLoop].ToString() , null));
			}
			return root;
		}

		#endregion
	}
}
