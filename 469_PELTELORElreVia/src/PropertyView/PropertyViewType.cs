namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Types of property view nodes.
	/// </summary>
	public enum PropertyViewType
	{
		/// <summary>
		/// The persisted or compared number of a member depends on its position, because no values
		/// are given explicitly. Append new members at the end.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type Object.
        /// </summary>
		OBJECT, 

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type bool.
        /// </summary>
		BOOL,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type sbyte.
        /// </summary>
		SBYTE,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type byte.
        /// </summary>
		BYTE,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type short.
        /// </summary>
		SHORT,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type ushort.
        /// </summary>
		USHORT,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type int.
        /// </summary>
		INT,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type uint.
        /// </summary>
		UINT,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type long.
        /// </summary>
		LONG,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type ulong.
        /// </summary>
		ULONG,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type float.
        /// </summary>
		FLOAT,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type double.
        /// </summary>
		DOUBLE,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type decimal.
        /// </summary>
		DECIMAL,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type string or char.
        /// </summary>
		STRING, 

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type Enum.
        /// </summary>
		ENUM,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type Color.
        /// </summary>
		COLOR,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type Font.
        /// </summary>
		FONT,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type File.
        /// </summary>
		FILE, 

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type Item. Is Parent node.
        /// </summary>
		CATEGORY,

		/// <summary>
		/// Marked as experimental.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Resevered, not tested.
        /// </summary>
		EXPRESSION, // experimental

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type TextList.
        /// </summary>
		TEXTLIST, 

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type MultilineString .
        /// </summary>
		MULTILINESTRING, 

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type Gradient color.
        /// </summary>
		GRADIENTCOLOR,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type integer value range.
        /// </summary>
		INTVALUERANGE,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type ImagePoolList.
        /// </summary>
		IMAGEPOOLLIST,

		/// <summary>
		/// Members from here on come after the existing ones, so their positions do not change.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        /// <summary>
        /// Property view node of type UserManagement.
        /// </summary>
        USERMANAGEMENT,

        /// <summary>
        /// 'Style or int value' type. minor difference to OBJECT for category list and textlist in category Data.
        /// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
		STYLEOROWNVALUE,

        /// <summary>
        /// Visualisation transparency value.
        /// </summary>
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        TRANSPARENCYVALUE,

        /// <summary>
        /// Constant value with optional expression.
        /// </summary>
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        CONSTANTWITHOPTIONALEXPRESSION,

        // The types the property view's own renderers and editors (633) choose by, after the members above.
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        FLAG,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        COLORARRAY,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        PROPERTYOBJECT,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        PRESETVALUE,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        POINT,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        PERCENT,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        COORDINATE,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        PASSWORD,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        IMAGEANDTEXTEDIT,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        VARIABLENAME,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        MULTISELECT,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        OCTETSTRING,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        MULTILINELABEL,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        DROPDOWNEDITABLE,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        ENABLEDSTATE,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        READONLY,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        EXPRESSIONLIST,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        VALUEASSISTANCE,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        VALUERANGEASSISTANCE,
        // The names the visual element model (663) of another version gives the types: aliases where the
        // type is one of the above, the others after them.
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        Bool = BOOL,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        Boolean = BOOL,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        String = STRING,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        SimpleString = STRING,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        Enum = ENUM,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        Expression = EXPRESSION,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        Category = CATEGORY,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        MultiLineString = MULTILINESTRING,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        GradientColor = GRADIENTCOLOR,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        IntValueRange = INTVALUERANGE,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        ImageList = IMAGEPOOLLIST,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        StyleOrCustomColor = STYLEOROWNVALUE,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        Alpha = TRANSPARENCYVALUE,
        // The names the element model's IEC type converter (663) gives the plain value types (aliases).
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        ObjectType = OBJECT,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        BooleanType = BOOL,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        ByteType = BYTE,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        Int16Type = SHORT,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        UInt16Type = USHORT,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        UInt32Type = UINT,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        FloatType = FLOAT,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        DoubleType = DOUBLE,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        ConstStringType = STRING,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        Action = VALUERANGEASSISTANCE + 1,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        CategoryContextMenu,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        ComboBoxIECObjectWrapper,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        ComboBoxPlusDialog,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        ComplexPropertyParent,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        Custom,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        NamedColor,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        NamedFont,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        PlcEnumWrapper,
        [PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
        StringList,
        // The frame element type cell of the visual editor's property view extension (661).
        FrameElementType,
	}
}
