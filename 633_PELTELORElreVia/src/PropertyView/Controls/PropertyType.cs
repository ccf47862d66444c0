namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    /// The different types a property can have.
    /// </summary>
    public enum PropertyType
    {
        /// <summary>
        /// The property displays an object (eg. a drawing element) and has no special 
        /// type like bool or others. If the underlying object has a custom TypeConverter,
        /// then the passed object is converted into a string using this converter, 
        /// otherwise object's toString() method is used to determine the strings displayed.
        /// If the object can be converted from a string, then the property provides editing facilities.
        /// </summary>
        OBJECT,

        /// <summary>
        /// The property displays a boolean value. The editor insures that only
        /// true/false values are entered.
        /// </summary>
        BOOL,

        /// <summary>
        /// The property displays a signed byte value. The editor insures that only
        /// allowed values are entered.
        /// </summary>
        SBYTE,

        /// <summary>
        /// The property displays a byte value. The editor insures that only
        /// allowed values are entered.
        /// </summary>
        BYTE,

        /// <summary>
        /// The property displays a short value. The editor insures that only
        /// allowed values are entered.
        /// </summary>
        SHORT,

        /// <summary>
        /// The property displays an unsigned short value. The editor insures that only
        /// allowed values are entered.
        /// </summary>
        USHORT,

        /// <summary>
        /// The property displays an integer value. The editor insures that only
        /// allowed values are entered.
        /// </summary>
        INT,

        /// <summary>
        /// The property displays an unsigned integer value. The editor insures that only
        /// allowed values are entered.
        /// </summary>
        UINT,

        /// <summary>
        /// The property displays a long value. The editor insures that only
        /// allowed values are entered.
        /// </summary>
        LONG,

        /// <summary>
        /// The property displays an unsigned long value. The editor insures that only
        /// allowed values are entered.
        /// </summary>
        ULONG,

        /// <summary>
        /// The property displays a float value. The editor insures that only
        /// allowed values are entered.
        /// </summary>
        FLOAT,

        /// <summary>
        /// The property displays a double value. The editor insures that only
        /// allowed values are entered.
        /// </summary>
        DOUBLE,

        /// <summary>
        /// The property displays a decimal value. The editor insures that only
        /// allowed values are entered.
        /// </summary>
        DECIMAL,

        /// <summary>
        /// The property displays a string value.
        /// </summary>
        STRING,

        /// <summary>
        /// The property displays a list of strings. Such a property has enumeration
        /// semantics. The cellValue is a string; displayed is another string.
        /// </summary>
        ENUM,

        /// <summary>
        /// The property displays a color value.
        /// </summary>
        COLOR,

        /// <summary>
        /// The property displays a font value.
        /// </summary>
        FONT,

        /// <summary>
        /// The property displays a file.
        /// </summary>
        FILE,

        /// <summary>
        /// The property displays a category value. The cellValue could be a string.
        /// For such a property a special legend can be defined.
        /// </summary>
        CATEGORY,

        /// <summary>
        /// The property displays an expression value. The property displays an
        /// expression like the "string expression" the "drawing mode expression".
        /// </summary>
        EXPRESSION,

        /// <summary>
        /// The property displays a list of items. Such property has enumeration
        /// semantics. The cellValue could be an object.
        /// </summary>
        TEXTLIST,

        /// <summary>
        /// The property displays a multiline string value.
        /// </summary>
        MULTILINESTRING,

        /// <summary>
        /// The property displays a gradient color value.
        /// </summary>
        GRADIENTCOLOR,

        /// <summary>
        /// The property displays a integer value.
        /// </summary>
        INTVALUERANGE,

        /// <summary>
        /// The property displays a list of items. Such property has enumeration
        /// semantics. The cellValue could be an object.
        /// </summary>
        IMAGEPOOLLIST,

        /// <summary>
        /// The property displays a selection of user management.
        /// </summary>
        USERMANAGEMENT,

        /// <summary>
        /// The property displays a style value or an own value.
        /// </summary>
        STYLEOROWNVALUE,

        /// <summary>
        /// The property displays an intelligent transparency switch.
        /// </summary>
        TRANSPARENCYVALUE,

        /// <summary>
        /// The property displays a construct with a radio button which
        /// can be set to either a constant value or an expression like any other property.
        /// </summary>
        CONSTANTWITHOPTIONALEXPRESSION
    }
}
