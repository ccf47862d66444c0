namespace PELTELOR.ElreVia.VisualElem
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.PropertyView;
    using PELTELOR.ElreVia.VisualPaintCommands;
    using PELTELOR.ElreVia.VisualStyles;

    // The property view wrappers of an element's font with the style's named fonts and colours, and of an
    // enumeration's values. No part held them: written from their callers (the property tree generator, which
    // creates them, and the element's property change, which reads them back).

    /// <summary>
    /// The font row of an element whose style has named fonts: its list holds one font description (the
    /// element's value), which is also the standard object the named font editor shows. The font colour row
    /// beside it (FontDescriptionNamedColorPropertyWrapper) edits the colour of the same font: each tells the
    /// other of its change, so both rows keep one font.
    /// </summary>
    public class NamedFontPropertyWrapper : IPropertyViewObjectWrapper
    {
        private ArrayList _objectList;
        private IFontDescription _font;
        private readonly IVisualizationStyle _style;

        public NamedFontPropertyWrapper(ArrayList al, IVisualizationStyle style)
        {
            if (style == null)
            {
                throw new ArgumentNullException("style");
            }
            _style = style;
            ArrayListObject = al;
        }

        public ArrayList ArrayListObject
        {
            get { return _objectList; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ArrayListObject");
                }
                _objectList = value;
                _font = (IFontDescription)ConvertToStandardObject(value);
            }
        }

        public object StandardObject
        {
            get { return _font; }
            set
            {
                _font = (IFontDescription)value;
                _objectList = ConvertToArrayObject(value);
            }
        }

        public object ConvertToStandardObject(ArrayList arrayObject)
        {
            if (arrayObject == null)
            {
                throw new ArgumentNullException("arrayObject");
            }
            if (arrayObject.Count == 1 && arrayObject[0] is IFontDescription)
            {
                return arrayObject[0];
            }
            // An explicit font stored in its five or six values.
            if (FontArrayListHelper.IsArrayListFontConfiguration(arrayObject))
            {
                return FontArrayListHelper.CreateFontDescription(arrayObject);
            }
            return FontDescription.DefaultFont;
        }

        public ArrayList ConvertToArrayObject(object standardObject)
        {
            if (!(standardObject is IFontDescription))
            {
                throw new ArgumentException("A font description expected", "standardObject");
            }
            return new ArrayList { standardObject };
        }

        /// <summary>The font colour row changed the colour: the font takes it.</summary>
        public void NotifyFontColorChanged(FontDescriptionNamedColorPropertyWrapper fontColorWrapper)
        {
            IFontDescription2 font = CopyOf(_font);
            if (font != null)
            {
                font.SetColor(fontColorWrapper.ColorAsStored);
                StandardObject = font;
            }
        }

        /// <summary>The style the named fonts and colours come from.</summary>
        internal IVisualizationStyle Style
        {
            get { return _style; }
        }

        /// <summary>A font description of its own with the values of the given one (the row's value is not changed in place).</summary>
        internal static IFontDescription2 CopyOf(IFontDescription font)
        {
            if (font == null)
            {
                return null;
            }
            IFontDescription3 font3 = font as IFontDescription3;
            FontDescription copy = new FontDescription(font.Name, font.Size, font.Style, font.Color, FontStyleFlags.None, 0);
            if (font3 != null)
            {
                copy.DoubleFontSize = font3.DoubleFontSize;
            }
            return copy;
        }
    }

    /// <summary>
    /// The font colour row beside a named font row: the same list (one font description); its standard object
    /// is the font's colour as the named colour editor shows it (a named colour of the style, or a plain colour).
    /// </summary>
    public class FontDescriptionNamedColorPropertyWrapper : IPropertyViewObjectWrapper
    {
        private ArrayList _objectList;
        private object _color;
        private readonly IVisualizationStyle _style;

        public FontDescriptionNamedColorPropertyWrapper(ArrayList al, IVisualizationStyle style)
        {
            if (style == null)
            {
                throw new ArgumentNullException("style");
            }
            _style = style;
            ArrayListObject = al;
        }

        public ArrayList ArrayListObject
        {
            get { return _objectList; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ArrayListObject");
                }
                _objectList = value;
                _color = ConvertToStandardObject(value);
            }
        }

        public object StandardObject
        {
            get { return _color; }
            set
            {
                _objectList = ConvertToArrayObject(value);
                _color = ConvertToStandardObject(_objectList);
            }
        }

        /// <summary>The colour of the list's font: a named colour (resolved in the style) or a plain colour.</summary>
        public object ConvertToStandardObject(ArrayList arrayObject)
        {
            if (arrayObject == null)
            {
                throw new ArgumentNullException("arrayObject");
            }
            IFontDescription font = arrayObject.Count == 1 ? arrayObject[0] as IFontDescription : null;
            object color = font != null ? font.Color : null;
            INamedStyleColor namedColor = color as INamedStyleColor;
            if (namedColor != null)
            {
                return NamedColorPropertyWrapper.GetNamedColor(namedColor, _style);
            }
            if (color is uint)
            {
                return Color.FromArgb((int)(uint)color);
            }
            return color is Color ? color : Color.Black;
        }

        /// <summary>A font of the list's values with the given colour (a named colour is stored as the style's colour name).</summary>
        public ArrayList ConvertToArrayObject(object standardObject)
        {
            IFontDescription font = _objectList != null && _objectList.Count == 1 ? _objectList[0] as IFontDescription : null;
            IFontDescription2 copy = NamedFontPropertyWrapper.CopyOf(font ?? FontDescription.DefaultFont);
            copy.SetColor(ToStoredColor(standardObject));
            return new ArrayList { copy };
        }

        /// <summary>The colour as the font stores it: a named style colour or a Color.</summary>
        public object ColorAsStored
        {
            get { return ToStoredColor(_color); }
        }

        /// <summary>The font row changed the font: this row shows the new font's colour.</summary>
        public void NotifyFontChanged(NamedFontPropertyWrapper fontWrapper)
        {
            ArrayListObject = fontWrapper.ArrayListObject;
        }

        private static object ToStoredColor(object color)
        {
            if (color is uint)
            {
                return Color.FromArgb((int)(uint)color);
            }
            object[] namedColor = color as object[];
            if (namedColor != null && NamedColorHelper.IsNamedColor(namedColor))
            {
                return NamedColorPropertyWrapper.GetNamedStyleColor(namedColor);
            }
            return color;
        }
    }

    /// <summary>
    /// An enumeration row: the list holds the values as they are stored (the value names), the standard object
    /// is the index of the shown value, or a constant with an optional expression when the row holds one (its
    /// constant then gives the index). The localized names are what the row shows.
    /// </summary>
    public class EnumPropertyWrapper : IPropertyViewObjectWrapper
    {
        private readonly ArrayList _values;
        private readonly string[] _localizedValues;
        private int _nIndex;

        public EnumPropertyWrapper(string[] values)
            : this(values, values)
        {
        }

        public EnumPropertyWrapper(string[] values, string[] localizedValues)
        {
            _values = new ArrayList(values);
            _localizedValues = localizedValues;
        }

        /// <summary>
        /// The values of an enumeration of a library: those whose visibility attribute the enumeration's member
        /// visibility checker lets through (all, without a checker), shown by their display names.
        /// </summary>
        public EnumPropertyWrapper(int nProjectHandle, Guid gdOwningObject, IEnumValueInformation enumInfo, bool bTargetVisuLight,
            IVisualElem visualElem, ITypeNodeTree descriptionTree)
        {
            IDynamicEnumMemberVisibilityChecker checker = null;
            IEnumValueInformation2 enumInfo2 = enumInfo as IEnumValueInformation2;
            if (enumInfo2 != null && !String.IsNullOrEmpty(enumInfo2.DynamicEnumMemberVisibilityCheckerTypeGuid))
            {
                checker = APEnvironment.TryCreateDynamicEnumMemberVisibilityChecker(new Guid(enumInfo2.DynamicEnumMemberVisibilityCheckerTypeGuid));
                if (checker != null)
                {
                    checker.Initialize(nProjectHandle, gdOwningObject, visualElem, descriptionTree);
                }
            }
            List<string> localized = new List<string>();
            _values = new ArrayList();
            foreach (IEnumValue value in enumInfo.EnumValues)
            {
                IEnumValue2 value2 = value as IEnumValue2;
                if (checker != null && value2 != null && !String.IsNullOrEmpty(value2.VisibilityAttributeValue)
                    && !checker.IsVisible(value2.VisibilityAttributeValue))
                {
                    continue;
                }
                IEnumValue3 value3 = value as IEnumValue3;
                _values.Add(value.ValueName);
                localized.Add(value3 != null && !String.IsNullOrEmpty(value3.DisplayName) ? value3.DisplayName : value.ValueName);
            }
            _localizedValues = localized.ToArray();
        }

        /// <summary>The names the row shows, in the order of the values.</summary>
        public string[] LocalizedValues
        {
            get { return _localizedValues; }
        }

        /// <summary>The constant with an optional expression the row holds, or null.</summary>
        public IConstantWithOptionalExpression ConstantWithOptionalExpression { get; private set; }

        public ArrayList ArrayListObject
        {
            get { return _values; }
            set { throw new NotSupportedException("The values of an enumeration are fixed."); }
        }

        public object StandardObject
        {
            get
            {
                if (ConstantWithOptionalExpression != null)
                {
                    return ConstantWithOptionalExpression;
                }
                return _nIndex;
            }
            set
            {
                IConstantWithOptionalExpression constant = value as IConstantWithOptionalExpression;
                if (constant != null)
                {
                    ConstantWithOptionalExpression = constant;
                    if (constant.Constant != null && !(constant.Constant is string))
                    {
                        _nIndex = new TypeSafeInteger(constant.Constant).AsInt;
                    }
                    else
                    {
                        _nIndex = Math.Max(0, IndexOf(constant.Constant as string));
                    }
                    return;
                }
                ConstantWithOptionalExpression = null;
                _nIndex = value is string ? Math.Max(0, IndexOf((string)value)) : new TypeSafeInteger(value).AsInt;
            }
        }

        public object ConvertToStandardObject(ArrayList arrayObject)
        {
            return arrayObject != null && arrayObject.Count > 0 ? Math.Max(0, IndexOf(Convert.ToString(arrayObject[0]))) : 0;
        }

        public ArrayList ConvertToArrayObject(object standardObject)
        {
            return new ArrayList { _values[new TypeSafeInteger(standardObject).AsInt] };
        }

        private int IndexOf(string stValue)
        {
            for (int i = 0; i < _values.Count; i++)
            {
                if (String.Equals(Convert.ToString(_values[i]), stValue, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
