/*
 * Maps a call's callee name to the result type of a standard (W)STRING function, so that
 * expressions using these functions can be typed. TypifyExpression passes the single shared
 * instance to IExpressionTypifier4.TypifyExpression, which asks GetType for each call. Names are
 * matched without regard to case. LEN and FIND, and their W forms, give INT; the other plain names
 * give STRING and the W names give WSTRING. Any name not in the table, such as DELETE, gets null.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls
{
    /// <summary>
    /// Implementation of the <see cref="T:IPredefinedCalleeTypeProvider"/> interface.
    /// This class is to provide a type for (W)STRING function calls
    /// </summary>
    internal sealed class StandardLibStringFunctionTypeProvider : IPredefinedCalleeTypeProvider
    {

        #region Private Members

        /// <summary>
        /// Stays null until Instance is first read; the table is then filled once and shared by
        /// every later caller.
        /// </summary>
        private static StandardLibStringFunctionTypeProvider s_Instance;

        #endregion

        /// <summary>
        /// Simple dictionary containing types for string function used in
        /// expressions
        /// </summary>
        private Dictionary<string, ICompiledType> _htPredefinedTypes;


        private StandardLibStringFunctionTypeProvider()
        {
            //
            // Add the result types of all string functions to our dictionary.
            //
            _htPredefinedTypes = new Dictionary<string, ICompiledType>(StringComparer.OrdinalIgnoreCase);
            // The length and position functions give INT, whether they act on STRING or on
            // WSTRING.
            _htPredefinedTypes.Add("LEN", TypeUtilities.IntType);
            _htPredefinedTypes.Add("FIND", TypeUtilities.IntType);

            _htPredefinedTypes.Add("CONCAT", TypeUtilities.StringType);
            _htPredefinedTypes.Add("INSERT", TypeUtilities.StringType);
            _htPredefinedTypes.Add("LEFT", TypeUtilities.StringType);
            _htPredefinedTypes.Add("MID", TypeUtilities.StringType);
            _htPredefinedTypes.Add("REPLACE", TypeUtilities.StringType);
            _htPredefinedTypes.Add("RIGHT", TypeUtilities.StringType);

            _htPredefinedTypes.Add("WLEN", TypeUtilities.IntType);
            _htPredefinedTypes.Add("WFIND", TypeUtilities.IntType);

            // The W-prefixed text functions give WSTRING, so a result such as WCONCAT keeps the
            // wide string type.
            _htPredefinedTypes.Add("WCONCAT", TypeUtilities.WStringType);
            _htPredefinedTypes.Add("WINSERT", TypeUtilities.WStringType);
            _htPredefinedTypes.Add("WLEFT", TypeUtilities.WStringType);
            _htPredefinedTypes.Add("WMID", TypeUtilities.WStringType);
            _htPredefinedTypes.Add("WREPLACE", TypeUtilities.WStringType);
            _htPredefinedTypes.Add("WRIGHT", TypeUtilities.WStringType);
        }

        /// <summary>
        /// Singleton instance of <see cref="T:PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLibStringFunctionTypeProvider"/>
        /// </summary>
        internal static StandardLibStringFunctionTypeProvider Instance
        {
            get
            {
                // The first reader creates the instance; later reads return the same object.
                if (s_Instance == null)
                {
                    s_Instance = new StandardLibStringFunctionTypeProvider();
                }
                return s_Instance;
            }
        }

        #region IPredefinedCalleeTypeProvider Implementation

        /// <summary>
        /// Reads the callee's ToString text and looks it up in the table. For example, callee text
        /// "wmid" finds "WMID" and returns WStringType. A null call, a null callee or an unknown
        /// name returns null.
        /// </summary>
        public PELTELOR.ElreVia.Core.LanguageModel.ICompiledType GetType(PELTELOR.ElreVia.Core.LanguageModel.ICallExpression callExpression)
        {
            ICompiledType compiledType = null;
            if (null != callExpression)
            {
                IExpression callee = callExpression.Callee;
                if (null != callee)
                {
                    string callExpressionAsString = callee.ToString();
                    // TryGetValue sets compiledType to null when the key is missing, so a failed
                    // lookup needs no separate branch.
                    _htPredefinedTypes.TryGetValue(callExpressionAsString, out compiledType);
                }
            }
            return compiledType;
        }

        #endregion

    }
}
