/*
 * Builds Structured Text for a breakpoint: the user's code followed by generated statements that
 * assemble a log message and send it to the device. Placeholders in braces within the format are
 * parsed and typified, and variable-like ones become conversion calls, while the text between them
 * becomes escaped string literals. Generated lines accumulate in one builder that is never reset,
 * so each call appends to what earlier calls on the same instance produced.
 */
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Helper class for creating the execution code of interpreted breakpoint code
    /// </summary>
    internal class InterpretedBreakpointCode
    {
        #region [Feilder]
        private readonly ILanguageModelBuilder4 _lmb;
        private readonly IExpressionTypifier6 _typifier;
        private readonly LStringBuilder _concatCode = new LStringBuilder();
        /// <summary>
        /// Matches the text between a '{' and the next '}' when it contains no braces itself,
        /// without the braces.
        /// </summary>
        private static readonly Regex s_VariableRegex = new Regex(@"(?<=\{)[^{}]*(?=\})", RegexOptions.Compiled);
        #endregion

        #region [Ctor]
        public InterpretedBreakpointCode(ICompileContext cc, IExpressionTypifier6 typifier, IScope scope)
        {
            _typifier = typifier;
            _lmb = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
        }
        #endregion
        #region [Methods]

        internal IStatement GetParseTree(string stCodeToExecute, string stLogMessageFormat)
        {
            string code = string.Empty;
            // An empty or null format yields no logging code, so only the user's code is parsed.
            string codeLogMessage = CreateCodeForLogMessage(stLogMessageFormat);
            code = stCodeToExecute + Environment.NewLine + codeLogMessage;
            return _lmb.ParseSTSnippet(code, true);
        }

        /// <summary>
        /// Creates the execution code for the log messages of a breakpoint.
        /// </summary>
        /// <param name="stLogMessageFormat">The log message format.</param>
        private string CreateCodeForLogMessage(string stLogMessageFormat)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(stLogMessageFormat))
            {
                // Clears the log string before any pieces are appended to it.
                _concatCode.AppendLine("BPLog.Variables.stLogString := '';");
                MatchCollection matchCollection = s_VariableRegex.Matches(stLogMessageFormat);
                if (matchCollection.Count > 0)
                {
                    int index = 0;
                    foreach (Match match in matchCollection)
                    {
                        // Takes the literal text from the end of the previous placeholder up to
                        // just before '{'. Example: for "x={a} y", the match "a" has index 3 and
                        // length 1, giving "x=" and moving index to 5, after '}'; the remaining "
                        // y" is appended after the loop.
                        string text = stLogMessageFormat.Substring(index, match.Index - index - 1);
                        index = match.Index + match.Length + 1;
                        AppendString(text);
                        string matchValue = match.Value;
                        IExpression parseTree = _lmb.ParseExpression(null, matchValue, false);
                        _typifier.TypifyExpression(parseTree);
                        // A placeholder that has no type or is not a variable, member, index or
                        // dereference access produces no output, so it simply disappears from the
                        // message.
                        if (parseTree.Type != null && IsVariableExpression(parseTree))
                        {
                            AppendVariableValue(parseTree);
                        }
                        _concatCode.AppendLine();
                    }

                    string value = stLogMessageFormat.Substring(index);
                    AppendString(value);
                    _concatCode.AppendLine();
                }
                else
                {
                    AppendString(stLogMessageFormat);
                }

                _concatCode.AppendLine("BPLog.LogToDevice(BPLog.Variables.pLogString);");
                result = _concatCode.ToString();
            }
            return result;
        }

        /// <summary>
        /// Determines whether the expression is a variable.
        /// </summary>
        /// <param name="exp">The expression.</param>
        /// <returns>
        ///   <c>true</c> if the specified expression is a variable; otherwise, <c>false</c>.
        /// </returns>
        private bool IsVariableExpression(IExpression exp)
        {
            if (exp is IVariableExpression || exp is ICompoAccessExpression || exp is IIndexAccessExpression || exp is IDeRefAccessExpression)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends the text.
        /// </summary>
        /// <param name="value">The value.</param>
        private void AppendString(string value)
        {
            // Dollar signs are doubled before quotes are escaped, because escaping a quote adds a
            // dollar sign that must not be doubled again. Example: "it's $5" becomes "it$'s $$5".
            value = value.Replace("$", "$$");
            value = value.Replace("'", "$'");
            _concatCode.AppendFormat("BPLog.AppendToString(BPLog.Variables.pLogString, '{0}');", value);
        }
        /// <summary>
        /// Appends the variable value.
        /// </summary>
        /// <param name="variable">The variable.</param>
        private void AppendVariableValue(IExpression variable)
        {
            string convertedValue;
            if (variable.Type.Class != TypeClass.STRING)
            {
                // The conversion name comes from the upper-cased type class, so an INT variable x
                // becomes INT_TO_STRING(x); strings are appended unconverted.
                convertedValue = string.Format("{0}_TO_STRING({1})", variable.Type.Class.ToString().ToUpper(), variable.ToString());
            }
            else
            {
                convertedValue = variable.ToString();
            }
            _concatCode.AppendFormat("BPLog.AppendToString(BPLog.Variables.pLogString, {0});", convertedValue);
        }

        #endregion

    }
}
