using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	#region TypeInformationUtil

    /// <summary>
    /// Provides static functions for typeinformation. e.g. IBasicTypeNode.Type can be null if it hasn't been version-migrated (before V3.3).
    /// </summary>
    static class TypeInformationUtil
    {
        /// <summary>
        /// Provides a set of all possible simple numeric datatypes (e.g. INT,...) for TypeNodes. Case is NOT taken into account for comparison (StringComparer).
        /// </summary>
        private static HashSet<string> s_numericTypes;

        /// <summary>
        /// Scalar types that are not numeric, compared case-insensitively as well.
        /// </summary>
        private static HashSet<string> s_otherScalarTypes;
        /// <summary>
        /// Static initialization
        /// </summary>
        static TypeInformationUtil()
        {
            s_numericTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            s_otherScalarTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            s_numericTypes.Add("SINT");
            s_numericTypes.Add("USINT");
            s_numericTypes.Add("BYTE");
            s_numericTypes.Add("INT");
            s_numericTypes.Add("UINT");
            s_numericTypes.Add("WORD");
            s_numericTypes.Add("DINT");
            s_numericTypes.Add("UDINT");
            s_numericTypes.Add("DWORD");
            s_numericTypes.Add("LINT");
            s_numericTypes.Add("ULINT");
            s_numericTypes.Add("LWORD");
            s_numericTypes.Add("REAL");
            s_numericTypes.Add("LREAL"); 

            s_otherScalarTypes.Add("STRING");
            s_otherScalarTypes.Add("WSTRING");
            s_otherScalarTypes.Add("BOOL");
            s_otherScalarTypes.Add("TIME");
            s_otherScalarTypes.Add("DATE");
            s_otherScalarTypes.Add("DATE_AND_TIME");
            s_otherScalarTypes.Add("TIME_OF_DAY");
        }

        /// <summary>
        /// Checks if this node is of a numeric type (e.g. INT, REAL,...)
        /// </summary>
        /// <param name="node">a <see cref="IBasicTypeNode"/></param>
        /// <returns>true, if type of node is numeric type, otherwise false</returns>
        internal static bool IsNumericNodeType(IBasicTypeNode node)
        {
            // Type is null for nodes not migrated to 3.3, and such nodes count as non-numeric.
            return node.Type != null && s_numericTypes.Contains(node.Type.Name);
        }

        /// <summary>
        /// Returns true for any numeric or other listed scalar type name, in any letter case; null
        /// or empty gives false.
        /// </summary>
        internal static bool IsScalarDataType(string stType)
        {
            if (string.IsNullOrEmpty(stType))
                return false;

            return s_numericTypes.Contains(stType) || s_otherScalarTypes.Contains(stType);
        }
    }

	#endregion

}
