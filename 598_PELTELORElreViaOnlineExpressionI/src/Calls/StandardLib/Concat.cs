/*
 * Builds the constant text of a concatenation call: the call's first two string parameters are
 * joined and the result is passed through GetQuotedString.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLib
{
    internal sealed class Concat : StringFunction
    {
        internal override string ConstantExpression
        {
            get
            {
                string operand0 = GetStringParameter(0);
                string operand1 = GetStringParameter(1);

                // The "{0}{1}" format appends operand1 directly after operand0, and a null operand
                // formats as empty text.
                return this.GetQuotedString(String.Format("{0}{1}", operand0, operand1));
            }
        }
    }
}
