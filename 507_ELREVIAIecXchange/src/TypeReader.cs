using System;
using System.Linq;
using System.Xml.Linq;

using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Turns IEC exchange type declarations into type strings, such as "ARRAY[0..9, *] OF INT" or
    /// "REFERENCE TO MyType".
    /// </summary>
    internal static class TypeReader
    {
        /// <summary>
        /// Extract type information from a datatype, should report a correct type, if not, try to guess it
        /// </summary>
        /// <param name="type">The type name as string</param>
        /// <param name="value">The actual value is used to guess the type</param>
        /// <returns>Returns a string representing the type</returns>
        internal static string GetType(string type, string value = "")
        {
            // Only names in this list pass through unchanged; any other name, including
            // user-defined types, is replaced by a type guessed from the value.
            switch (type)
            {
                case "BOOL":
                case "SINT":
                case "INT":
                case "DINT":
                case "LINT":
                case "USINT":
                case "UINT":
                case "UDINT":
                case "ULINT":
                case "REAL":
                case "LREAL":
                case "TIME":
                case "LTIME":
                case "DATE":
                case "LDATE":
                case "TIME_OF_DAY":
                case "TOD":
                case "LTIME_OF_DAY":
                case "LTOD":
                case "DATE_AND_TIME":
                case "DT":
                case "LDATE_AND_TIME":
                case "LDT":
                case "STRING":
                case "WSTRING":
                case "CHAR":
                case "WCHAR":
                case "BYTE":
                case "WORD":
                case "DWORD":
                case "LWORD":
                case "ANY":
                case "ANY_DERIVED":
                case "ANY_ELEMENTARY":
                case "ANY_MAGNITUDE":
                case "ANY_NUM":
                case "ANY_REAL":
                case "ANY_INT":
                case "ANY_DURATION":
                case "ANY_BIT":
                case "ANY_CHARS":
                case "ANY_STRING":
                case "ANY_DATE":
                    return type;
                default:
                    return GuessType(value);
            }
        }

        /// <summary>
        /// Try to guess the actual datatype from a assigned value
        /// </summary>
        /// <param name="value">The value to guess the datatype from</param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(category: "Critical Code Smell",
                                                         checkId: "S3776:Cognitive Complexity of methods should not be too high",
                                                         Justification = "Similar to a switch. Splitting wouldn't make sense.")]
        private static string GuessType(string value)
        {
            // Order matters. Numeric parsers run before prefix checks, and a shorter prefix hides
            // a longer one: "TOD" matches before "LTOD" is tested, "DT" before "DATE_AND_TIME",
            // and "T#" before "TIME#". So "LDATE#..." returns LDATE, but "DATE_AND_TIME#..."
            // returns DATE because it starts with "DATE". Integers beyond int range fall through
            // to REAL. float.TryParse uses the current culture.
            if (string.IsNullOrEmpty(value))
                return "WSTRING";

            // BOOL
            if (bool.TryParse(value, out bool boolValue))
                return "BOOL";

            // INT
            if (int.TryParse(value, out int intValue))
                return "INT";

            // REAL
            if (float.TryParse(value, out float floatValue))
                return "REAL";

            // TIME
            if (value.StartsWith("T#"))
                return "TIME";

            // LTIME
            if (value.StartsWith("LTIME#"))
                return "LTIME";

            // DATE
            if (value.StartsWith("DATE#"))
                return "DATE";

            // LDATE
            if (value.StartsWith("LDATE#"))
                return "LDATE";

            // TIME_OF_DAY
            if (value.StartsWith("TOD") || value.StartsWith("TIME_OF_DAY"))
                return "TOD";

            // LTIME_OF_DAY
            if (value.StartsWith("LTOD") || value.StartsWith("LTIME_OF_DAY"))
                return "LTOD";

            // DATE_AND_TIME
            if (value.StartsWith("DT") || value.StartsWith("DATE_AND_TIME"))
                return "DT";

            // LDATE_AND_TIME
            if (value.StartsWith("LDT") || value.StartsWith("LDATE_AND_TIME"))
                return "LDT";

            // Bit-Stings will be considered as LWORD
            if (value.StartsWith("16#"))
                return "LWORD";

            // Anything not recognised above, such as a quoted literal, is typed as STRING.
            return "STRING";
        }

        /// <summary>
        /// Read value from a datatype declaration
        /// </summary>
        /// <param name="element">The datatype declaration XML element from IEC XChange XML</param>
        /// <param name="baseType">If type is an array or referenced type the base type gets read here</param>
        /// <returns></returns>
        internal static string ReadDataType(XElement element, IIecXchangeReporter reporter, out string baseType)
        {
            // Names are resolved against the document root's default namespace, not this
            // element's, so the root must declare the exchange namespace.
            XNamespace xmlNs = element.Document.Root.GetDefaultNamespace();
            baseType = string.Empty;

            XElement typeName = element.Element(xmlNs + "TypeName");
            XElement instantlyDefinedType = element.Element(xmlNs + "InstantlyDefinedType");

            // A TypeName child wins over an InstantlyDefinedType child; with neither, the
            // element's whole text is returned.
            if (typeName != null)  // should be now also fine for array types a.s.o.
            {
                return typeName.Value;
            }
            else if(instantlyDefinedType != null)
            {
                return ReadInstantlyDefinedType(instantlyDefinedType, reporter, out baseType);
            }
            // fallback
            return element.Value;
        }

        /// <summary>
        /// Read value from an instantly defined type declaration
        /// </summary>
        /// <param name="element">The instantly defined type declaration XML element from IEC XChange XML</param>
        /// <param name="reporter">A reporter object that is used for messages</param>
        /// <param name="baseType">If type is an array or referenced type the base type gets read here</param>
        /// <returns></returns>
        internal static string ReadInstantlyDefinedType(XElement element, IIecXchangeReporter reporter, out string baseType)
        {
            // Only ArrayTypeSpec and ReferenceTypeSpec are handled; a missing or other xsi:type
            // value gives a warning and an empty string.
            baseType = string.Empty;

            string typeSpec = element.Attribute(IecXchangeNamespaces.NS_XSI + "type")?.Value;

            if (string.IsNullOrEmpty(typeSpec))
            {
                reporter.ReportWarning(string.Format(Resources.ImportError_AttributeMissingInElement,
                                                   "type",
                                                   AbstractIecXchangeImportObject.GetElementPos(element)));

                return string.Empty;
            }

            if (typeSpec == "ArrayTypeSpec")
            {
                return ReadArrayTypeSpec(element, reporter, out baseType);
            }
            else if (typeSpec == "ReferenceTypeSpec")
            {
                return ReadReferenceTypeSpec(element, reporter, out baseType);
            }

            reporter.ReportWarning(string.Format(Resources.ImportError_Attribute_WrongFormat,
                                               "type",
                                               AbstractIecXchangeImportObject.GetElementPos(element)));

            return string.Empty;
        }

        /// <summary>
        /// Read value from an array type declaration
        /// </summary>
        /// <param name="element">The array type declaration XML element from IEC XChange XML</param>
        /// <param name="reporter">A reporter object that is used for messages</param>
        /// <param name="baseType">The base type of the array</param>
        /// <returns></returns>
        private static string ReadArrayTypeSpec(XElement element, IIecXchangeReporter reporter, out string baseType)
        {
            XNamespace xmlNs = element.Document.Root.GetDefaultNamespace();
            baseType = string.Empty;

            LStringBuilder arrayStrBuilder = new LStringBuilder();

            XElement baseTypeElement = element.Element(xmlNs + "BaseType");

            if (baseTypeElement == null)
            {
                reporter.ReportError(string.Format(Resources.ImportError_ElementMissingInElement,
                                                   "BaseType", AbstractIecXchangeImportObject.GetElementPos(element)));
                return string.Empty;
            }

            var dimensions = element.Elements(xmlNs + "DimensionSpec")?.ToList();

            if (dimensions == null || dimensions.Count == 0)
            {
                reporter.ReportError(string.Format(Resources.ImportError_ElementMissingInElement,
                                                   "DimensionSpec", AbstractIecXchangeImportObject.GetElementPos(element)));
                return string.Empty;
            }

            arrayStrBuilder.Append("ARRAY[");

            // A dimension that fails to read is dropped after its error is reported. Because the
            // separator is added only after a successful entry, a failing last dimension leaves a
            // trailing ", ", e.g. "ARRAY[0..9, ] OF INT".
            for (int i = 0; i < dimensions.Count; i++)
            {
                if (ReadArrayDimension(dimensions[i], reporter, out string dimension))
                {
                    arrayStrBuilder.Append(dimension);

                    if (i < dimensions.Count - 1)
                        arrayStrBuilder.Append(", ");
                }
            }


            // Read recursively, so a base type may itself be an array or a reference; its nested
            // base type is discarded.
            baseType = ReadDataType(baseTypeElement, reporter, out _);
            arrayStrBuilder.Append("] OF " + baseType);

            return arrayStrBuilder.ToString();
        }

        /// <summary>
        /// Read value from a array dimension declaration
        /// </summary>
        /// <param name="dimensionElement">The array dimension declaration XML element from IEC XChange XML</param>
        /// <param name="reporter">A reporter object that is used for messages</param>
        /// <returns></returns>
        private static bool ReadArrayDimension(XElement dimensionElement, IIecXchangeReporter reporter, out string dimension)
        {
            XNamespace xmlNs = dimensionElement.Document.Root.GetDefaultNamespace();
            dimension = string.Empty;

            LStringBuilder dimensionStrBuilder = new LStringBuilder();

            var indexRange = dimensionElement.Element(xmlNs + "IndexRange");
            var variableLength = dimensionElement.Element(xmlNs + "VariableLength");

            if (indexRange != null)
            {
                string lower = indexRange.Attribute("lower")?.Value;
                string upper = indexRange.Attribute("upper")?.Value;

                // Bounds are not compared, so lower=5, upper=2 gives "5..2".
                if (!int.TryParse(lower, out int lowerIndex))
                {
                    reporter.ReportError(string.Format(Resources.ImportError_Attribute_WrongFormat,
                                                       "lower", AbstractIecXchangeImportObject.GetElementPos(indexRange)));
                    return false;
                }

                if (!int.TryParse(upper, out int upperIndex))
                {
                    reporter.ReportError(string.Format(Resources.ImportError_Attribute_WrongFormat,
                                                       "upper", AbstractIecXchangeImportObject.GetElementPos(indexRange)));
                    return false;
                }
                
                dimensionStrBuilder.Append(lowerIndex + ".." + upperIndex);
            }
            else if (variableLength != null)
            {
               // VariableLength must parse as true; "false" or other text is rejected. Success
               // yields "*".
               if (!bool.TryParse(variableLength.Value, out bool value) || !value)
               {
                   reporter.ReportError(string.Format(Resources.ImportError_Attribute_WrongFormat,
                                                      "Value", AbstractIecXchangeImportObject.GetElementPos(variableLength)));
                    return false;
               }

                dimensionStrBuilder.Append("*");
            }
            else
            {
                reporter.ReportError(string.Format(Resources.ImportError_ElementMissingInElement,
                                                   "IndexRange or VariableLength",
                                                   AbstractIecXchangeImportObject.GetElementPos(dimensionElement)));
                return false;
            }

            dimension = dimensionStrBuilder.ToString();
            return true;
        }

        /// <summary>
        /// Read value from a referenced type declaration
        /// </summary>
        /// <param name="referenceTypeSpecElement">The array referenced declaration XML element from IEC XChange XML</param>
        /// <param name="reporter">A reporter object that is used for messages</param>
        /// <param name="baseType">The base type of the referenced type</param>
        /// <returns></returns>
        private static string ReadReferenceTypeSpec(XElement referenceTypeSpecElement, IIecXchangeReporter reporter, out string baseType)
        {
            XNamespace xmlNs = referenceTypeSpecElement.Document.Root.GetDefaultNamespace();
            baseType = string.Empty;

            var refToElement = referenceTypeSpecElement.Element(xmlNs + "ReferenceTo");
            if (refToElement == null)
            {
                reporter.ReportWarning(string.Format(Resources.ImportError_ElementMissingInElement,
                                                     "ReferenceTo", AbstractIecXchangeImportObject.GetElementPos(referenceTypeSpecElement)));
                return string.Empty;
            }

            // Returned as "REFERENCE TO " plus the referenced type string, e.g. "REFERENCE TO
            // INT".
            baseType = ReadDataType(refToElement, reporter, out _);

            return "REFERENCE TO " + baseType;
        }
    }
}
