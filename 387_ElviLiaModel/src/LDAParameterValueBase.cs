/*
 * Base for value elements: it holds their value type, data type and null flag as attributes and
 * turns the value-type text into an enum. Only the texts "Engineering" and "Device" map to their
 * enum members, and every other text reads as Undefined. The public static strings name the
 * attribute keys and the data-type texts that are stored in DataType.
 */
using System;
using System.Globalization;

namespace ElviLia.Model
{
    public abstract class LDAParameterValueBase : LDAElement
    {
        /// <summary>
        /// Parsing the attribute here never produces Binary or ImportDataMode; GetValueType returns
        /// only Engineering, Device or Undefined.
        /// </summary>
        public enum ParameterValueType
        {
            Engineering,
            Device,
            Undefined,
            /// <summary>Values written from their binary form; read back with the list's default type.</summary>
            Binary,
            /// <summary>Default type when values of an imported archive are read: the entries' own types decide.</summary>
            ImportDataMode
        }

        protected LDAParameterValueBase(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
        }

        protected LDAParameterValueBase(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        /// <summary>
        /// Gets the parameter value type.
        /// </summary>
        /// <returns>Undefined if valueType is not set or not valid.</returns>
        public ParameterValueType GetValueType()
        {
            string type = ValueType;
            if (string.IsNullOrEmpty(type))
            {
                return ParameterValueType.Undefined;
            }

            // The comparison is ordinal and case-sensitive, so "engineering" gives Undefined.
            if (type.Equals(ParameterValueType.Engineering.ToString()))
            {
                return ParameterValueType.Engineering;
            }
            else if (type.Equals(ParameterValueType.Device.ToString()))
            {
                return ParameterValueType.Device;
            }
            else
            {
                return ParameterValueType.Undefined;
            }
        }

        /// <summary>
        /// These are static fields rather than constants, so they cannot serve as case labels in a
        /// switch.
        /// </summary>
        public static string ValueTypeAttributeName = "ValueType";
        public static string DataTypeAttributeName = "DataType";
        public static string IsNullAttributeName = "IsNull";

        public string ValueType
        {
            get { return GetAttributeValue(ValueTypeAttributeName); }
            set { SetAttribute(ValueTypeAttributeName, value); }
        }

        public string DataType
        {
            get { return GetAttributeValue(DataTypeAttributeName); }
            set { SetAttribute(DataTypeAttributeName, value); }
        }

        public bool IsNull
        {
            get 
            {
                // An absent attribute counts as not null. A present one must read "True" or
                // "False" in any letter case, or bool.Parse throws. The setter writes "True" or
                // "False".
                if (!HasAttribute(IsNullAttributeName))
                {
                    return false;
                }
                return bool.Parse(GetAttributeValue(IsNullAttributeName));
            }
            set { SetAttribute(IsNullAttributeName, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// These are the texts stored in the DataType attribute; they equal the .NET type names,
        /// for example Int32 for int.
        /// </summary>
        public static string DataTypeBoolean = "Boolean";
        public static string DataTypeByte = "Byte";
        public static string DataTypeSByte = "SByte";
        public static string DataTypeUInt16 = "UInt16";
        public static string DataTypeInt16 = "Int16";
        public static string DataTypeUInt32 = "UInt32";
        public static string DataTypeInt32 = "Int32";
        public static string DataTypeUInt64 = "UInt64";
        public static string DataTypeInt64 = "Int64";
        public static string DataTypeSingle = "Single";
        public static string DataTypeDouble = "Double";
        public static string DataTypeString = "String";
        public static string DataTypeArray = "Array";
        public static string DataTypeDateTime = "DateTime";
    }
}
