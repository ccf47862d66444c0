/*
 * Static helpers around the language model. They look up an enum signature in a precompile scope
 * and turn variable and project names into identifier-safe strings. They also classify literal
 * expressions, compare type names for numeric compatibility, and resolve the type class and byte
 * size of variables and array elements. GetVariableType and GetArrayType both go through
 * GetExpressionInfo, which returns information only when it carries an expression.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Application;
using System.Text;

namespace VisuUtilities
{
    internal static class LanguageModelUtils
    {
        internal static ISignature GetEnumSignatureFromPrecompileContext(IPreCompileContext pcc, string qualifiedName)
        {
            // Returns null when the context is null, the scope is not an IPrecompileScope5, the
            // lookup list is null or no identifier's signature carries the FlEnumDGVar flag;
            // otherwise it returns the first flagged signature.
            var pcs = pcc?.CreatePrecompileScope(Guid.Empty) as IPrecompileScope5;
            if (pcs != null)
            {
                var list = pcs.GetIdentifierInfo(qualifiedName);
                if (list == null)
                {
                    return null;
                }
                var values = list.Where(ident => ident?.Signature?.GetFlag(SignatureFlag.FlEnumDGVar) == true);
                if (values.Any())
                {
                    return values.First()?.Signature;
                }
            }
            return null;
        }

        internal static string MakeIdentifierString(string stVariableName)
        {
            string stMakedIdentifier = stVariableName.Replace(" ", "");
            stMakedIdentifier = stMakedIdentifier.Replace("[", "_");
            stMakedIdentifier = stMakedIdentifier.Replace("]", "_");
            stMakedIdentifier = stMakedIdentifier.Replace("(", "_");
            stMakedIdentifier = stMakedIdentifier.Replace(")", "_");
            // ".." is replaced before "." so a range collapses to one underscore. Trace for "ARRAY
            // [0..9] OF INT": removing spaces gives "ARRAY[0..9]OFINT", brackets give
            // "ARRAY_0..9_OFINT", the range gives "ARRAY_0_9_OFINT" and dropping OF gives
            // "ARRAY_0_9_INT".
            stMakedIdentifier = stMakedIdentifier.Replace("..", "_");
            stMakedIdentifier = stMakedIdentifier.Replace("OF", "");
            stMakedIdentifier = stMakedIdentifier.Replace(",", "_");
            stMakedIdentifier = stMakedIdentifier.Replace("-", "_");
            stMakedIdentifier = stMakedIdentifier.Replace(".", "_");

            // Unterstriche am Ende entfernen:
            while (stMakedIdentifier.EndsWith("_"))
            {
                // Trailing underscores left by a closing bracket or parenthesis are trimmed, so
                // "a[1]" ends as "a_1".
                stMakedIdentifier = stMakedIdentifier.Substring(0, stMakedIdentifier.Length - 1);
            }
            return stMakedIdentifier;
        }

        internal static string EscapeProjectId(string stProId)
        {
            var stbEscapedProjectId = new StringBuilder();
            // Each character that is not a letter or digit becomes one underscore, so "My-Proj 1"
            // becomes "My_Proj_1" with the length unchanged.
            foreach (char currentChar in stProId)
            {
                if (char.IsLetterOrDigit(currentChar))
                {
                    stbEscapedProjectId.Append(currentChar);
                }
                else
                {
                    stbEscapedProjectId.Append('_');
                }
            }
            return stbEscapedProjectId.ToString();
        }

        internal static string GetLiteralExpressionType(ILanguageModelManager lgm, string strExpression)
        {
            try
            {
                // multiple texts that cannot be parsed are meant to be STRING
                if (strExpression.Contains(","))
                {
                    return "STRING";
                }

                // The expression is uppercased before scanning, and the literal's constant type
                // name is uppercased as well. Non-literals give an empty string, and any exception
                // raised while scanning, parsing or reading the result is caught and also gives an
                // empty string.
                string strExpUpper = strExpression.ToUpper();
                var scan = lgm.CreateScanner(strExpUpper, false, false, false, false);
                var parser = lgm.CreateParser(scan) as IParser2;
                var exp = parser?.ParseExpression();

                if (exp.IsLiteral)
                {
                    var c_exp = exp as ILiteralExpression;
                    return c_exp.ConstantType.ToString().ToUpper();
                }

                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }


        internal static bool IsTypeNumericOrEq(string typeA, string typeB)
        {
            if (typeA == typeB)
            {
                return true;
            }

            // The generic names in typeB are matched as given, while typeA is uppercased first.
            // ("WORD", "ANYINT") is true because WORD counts as numeric, and ("anynum", "REAL") is
            // true through the uppercased typeA. Two different concrete types such as "INT" and
            // "REAL" give false.
            if (typeB == "ANYINT" || typeB == "ANYREAL" || typeB == "ANYNUM")
            {
                return IsAnyNumeric(typeA);
            }

            string typeAString = typeA.ToUpper();
            if (typeAString == "ANYINT" || typeAString == "ANYREAL" || typeAString == "ANYNUM")
            {
                return IsAnyNumeric(typeB);
            }

            return false;
        }

        /// <summary>
        /// Matching is by substring, so any name containing REAL, INT, NUM or WORD counts, e.g.
        /// LREAL or UDINT.
        /// </summary>
        private static bool IsAnyNumeric(string type)
        {
            // allow anyNum, anyInt, anyReal and WORDs for INTs
            return type.Contains("REAL") || type.Contains("INT") || type.Contains("NUM") || type.Contains("WORD");
        }

        private static IExpressionInfo GetExpressionInfo(ILanguageModelManager lgm, Guid guidApplication, string variableName)
        {
            var mIPreCompileContext = lgm.GetPrecompileContext(guidApplication);
            if (mIPreCompileContext != null)
            {
                var expressionInfo = mIPreCompileContext.GetExpressionInfo(guidApplication, variableName);
                // Info without an expression counts as missing, which lets both callers read
                // Expression.IsLiteral without a null check.
                if ((expressionInfo != null) && (expressionInfo.Expression != null))
                {
                    return expressionInfo;
                }
            }

            return null;
        }

        internal static TypeClass GetVariableType(ILanguageModelManager lgm, string variableName, Guid guidApplication)
        {
            var expressionInfo = GetExpressionInfo(lgm, guidApplication, variableName);
            // Literals and expressions without a resolved type give UNKNOWN_ rather than a type
            // class.
            if (expressionInfo != null && !expressionInfo.Expression.IsLiteral && expressionInfo.Type != null)
            {
                return expressionInfo.Type.Class;
            }

            return TypeClass.UNKNOWN_;
        }

        internal static TypeClass GetArrayType(ILanguageModelManager lgm, string arrayName, Guid guidApplication)
        {

            var expressionInfo = GetExpressionInfo(lgm, guidApplication, arrayName);
            if (expressionInfo != null && !expressionInfo.Expression.IsLiteral && expressionInfo.Type != null)
            {
                if (expressionInfo.Type.Class == TypeClass.ARRAY)
                {
                    //Derefenced type has to be ARRAY, otherwise variable is no array
                    if (expressionInfo.Type is IArrayType arrayType)
                    {
                        // Returns the class of the array's element type, so an array of INT gives
                        // INT_; a type that reports ARRAY but is not an IArrayType gives UNKNOWN_.
                        return arrayType.Base.Class;
                    }
                }
            }

            return TypeClass.UNKNOWN_;
        }

        internal static int GetTypeLength(TypeClass tc)
        {
            // Sizes are in bytes: BOOL_ counts as 1, TIME and DATE_AND_TIME as 4, UNKNOWN_ as 0,
            // and every class not listed as 8.
            switch (tc)
            {
                case TypeClass.BOOL_:
                case TypeClass.BYTE:
                case TypeClass.SINT:
                case TypeClass.USINT:
                    return 1;
                case TypeClass.INT_:
                case TypeClass.UINT:
                case TypeClass.WORD:
                    return 2;
                case TypeClass.DINT:
                case TypeClass.TIME:
                case TypeClass.DWORD:
                case TypeClass.UDINT:
                case TypeClass.DATE:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.REAL:
                case TypeClass.DATE_AND_TIME:
                    return 4;
                case TypeClass.UNKNOWN_:
                    return 0;
                default:
                    return 8;
            }
        }
    }
}
