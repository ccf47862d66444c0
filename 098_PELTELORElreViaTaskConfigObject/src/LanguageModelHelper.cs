using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// Helpers that scan or evaluate constant text through the language model scanner and
    /// precompile utilities.
    /// </summary>
    internal static class LanguageModelHelper
    {
        /// <summary>
        /// Each call builds a new scanner that reports whitespace as tokens, so surrounding or
        /// embedded blanks are not skipped by the callers below.
        /// </summary>
        internal static IScanner CreateScanner()
        {
            ILanguageModelManager lmgr = (ILanguageModelManager)APEnvironment.LanguageModelMgr;
            IScanner scanner = lmgr.CreateScanner("", false, false, false, false);
            scanner.IncludeWhitespaces = true;
            return scanner;
        }

        /// <summary>
        /// Check if the given string is a IEC-identifier.
        /// </summary>
        /// <param name="st">The string.</param>
        /// <returns>True, if it's possible</returns>
        internal static bool IsIdentifier(string st)
        {
            // scan the string st
            IScanner scan = CreateScanner();
            scan.Initialize(st);
            IToken token;
            // Accepts only the pattern identifier, then dot and identifier repeated, as in
            // "a.b.c". Any other token ends the loop with false.
            while (true) // scanner returns tIdentifier, tOther, tIdentifier ...
            {
                // Stops with false on an empty string and after a trailing dot, because an
                // identifier is expected there but the input has ended.
                if (scan.GetNext(out token) == TokenType.EndOfFile) break; // an identifier is missing
                if (token.Type != TokenType.Ident) break;
                // the next element has to be a dot or the end
                scan.GetNext(out token);
                if (token.Type == TokenType.EndOfFile) return true; // end of scanning, there was no contradiction
                if (token.Type != TokenType.Operator) break;
                if (scan.GetOperator(token) != Operator.Dot) break;
            }
            return false;
        }


        /// <summary>
        /// Check the given string if it is possible for a DINT-Constant. Return the value as output.
        /// </summary>
        /// <param name="st">The string.</param>
        internal static bool ScanDINT(string st, out int n)
        {
            n = 0;
            // perhaps it's a number with radix specifier, so 'DINT#' must be inserted in the string.
            // With this also other syntax possibilities of constants are prohibited.
            st = st.Insert(0, "DINT#");

            IScanner scan = CreateScanner();
            scan.Initialize(st);

            IToken token;
            if (scan.GetNext(out token) == TokenType.IntegerLiteral)
            {
                ulong nu;
                bool bhasBrackets, bhasSign;
                long nl;
                Operator op;
                scan.GetInteger(token, out nu, out bhasBrackets, out op, out bhasSign);
                // Inputs that the scanner reports as signed are refused; a negative value is taken
                // only through the bracket form.
                if (bhasSign) return false;
                nl = (long)nu;
                if (bhasBrackets) nl *= -1;
                // The range check runs after negation, so a magnitude of 2147483648 passes only
                // when negated, giving -2147483648.
                if (nl > Int32.MaxValue || nl < Int32.MinValue) return false;

                // there must be no other token
                IToken token2;
                // Trailing text after the literal, including whitespace, makes the whole string
                // invalid.
                if (scan.GetNext(out token2) != TokenType.EndOfFile) return false;

                n = (int)nl; // this cast works

                return true;
            }

            return false;
        }


        /// <summary>
        /// Check the given string if it is possible for a DWORD-Constant. Return the value as output.
        /// </summary>
        /// <param name="st">The string.</param>
        internal static bool ScanDWORD(string st, out uint ui)
        {
            ui = 0;

            // Unlike ScanDINT, no type prefix is inserted, so the text is scanned as written.
            IScanner scan = CreateScanner();
            scan.Initialize(st);

            IToken token;
            if (scan.GetNext(out token) == TokenType.IntegerLiteral)
            {
                ulong n;
                bool bhasBrackets, bhasSign;
                Operator op;
                scan.GetInteger(token, out n, out bhasBrackets, out op, out bhasSign);
                // A DWORD takes no negation, so both the bracket and the sign form are refused.
                if (bhasBrackets | bhasSign) return false;
                // Accepts 0 to 4294967295.
                if (n > UInt32.MaxValue || n < UInt32.MinValue) return false;

                // there must be no other token
                IToken token2;
                if (scan.GetNext(out token2) != TokenType.EndOfFile) return false;

                ui = (uint)n; // this cast works

                return true;
            }

            return false;
        }


        /// <summary>
        /// Returns false with the message only for LanguageModelUtilitiesException; any other
        /// exception reaches the caller.
        /// </summary>
        internal static bool DetermineConstantValue(IMetaObject mo, string stExpression, out PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue lv, out string stError)
        {
            // With no owning application found, the context is built from Guid.Empty.
            IEvaluationContext pEvaluationContext = PCU.CreateContext(GetAppGuid(mo), Guid.Empty);
            IConstantEvaluator pEvaluator = PCU.CreateConstantEvaluator(pEvaluationContext);

            try
            {
                lv = pEvaluator.Evaluate(stExpression);
                stError = "";
                return true;
            }
            catch (LanguageModelUtilitiesException e)
            {
                lv = null;
                stError = e.Message;
                return false;
            }
        }


        /// <summary>
        /// Succeeds only for non-negative signed or unsigned values; every other literal kind
        /// yields 0 and false.
        /// </summary>
        internal static bool LiteralValueToUnsinged(PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue lv, out ulong ul)
        {
            switch (lv.KindOf)
            {
                case KindOfLiteral.SignedLong:
                    long l = lv.SignedLong;
                    if (l >= 0)
                    {
                        ul = (ulong)l;
                        return true;
                    }
                    else
                    {
                        ul = 0;
                        return false;
                    }
                case KindOfLiteral.UnsignedLong:
                    ul = lv.UnsignedLong;
                    return true;
                default:
                    ul = 0;
                    return false;
            }
        }

        /// <summary>
        /// Returns Guid.Empty when no application object is found for the given object.
        /// </summary>
        private static Guid GetAppGuid(IMetaObject mo)
        {
            IApplicationObject ao = Common.FindApplicationObject(mo.ObjectGuid);
            if (ao == null)
                return Guid.Empty;
            else
                return ao.MetaObject.ObjectGuid;
        }

        private static IPreCompileUtilities5 PCU
        {
            get { return (IPreCompileUtilities5)APEnvironment.LanguageModelUtilities.PreCompileUtils; }
        }
    }
}
