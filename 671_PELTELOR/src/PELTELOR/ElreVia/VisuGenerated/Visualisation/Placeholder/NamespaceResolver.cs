using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation.Placeholder
{
    internal sealed class NamespaceQualifier
    {
        static Dictionary<string, object> s_htPredefinedIdentifiers;

        static NamespaceQualifier()
        {
            // Case-insensitive, since identifiers in the expression language are compared without
            // case.
            s_htPredefinedIdentifiers = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // String function names must keep their name unqualified, so they are never prefixed.
            s_htPredefinedIdentifiers.Add("CONCAT", null);
            s_htPredefinedIdentifiers.Add("WCONCAT", null);
            s_htPredefinedIdentifiers.Add("LEN", null);
            s_htPredefinedIdentifiers.Add("WLEN", null);
            s_htPredefinedIdentifiers.Add("LEFT", null);
            s_htPredefinedIdentifiers.Add("WLEFT", null);
            s_htPredefinedIdentifiers.Add("RIGHT", null);
            s_htPredefinedIdentifiers.Add("WRIGHT", null);
            s_htPredefinedIdentifiers.Add("MID", null);
            s_htPredefinedIdentifiers.Add("WMID", null);
            s_htPredefinedIdentifiers.Add("INSERT", null);
            s_htPredefinedIdentifiers.Add("WINSERT", null);
            s_htPredefinedIdentifiers.Add("DELETE", null);
            s_htPredefinedIdentifiers.Add("WDELETE", null);
            s_htPredefinedIdentifiers.Add("REPLACE", null);
            s_htPredefinedIdentifiers.Add("WREPLACE", null);
            s_htPredefinedIdentifiers.Add("FIND", null);
            s_htPredefinedIdentifiers.Add("WFIND", null);
        }

        private NamespaceQualifier()
        {
        }

        /// <summary>
        /// Qualifies all lower level mentioned variables with name space.
        /// </summary>
        /// <param name="stExpression"></param>
        /// <param name="visualisationParameter"></param>
        /// <param name="stNamespacePrefix">Fully qualified namespace, which must end with a dot.</param>
        /// <returns></returns>
        internal static string Qualify(string stExpression, IVisualisationParameters2 visualisationParameter, 
            string stNamespacePrefix)
        {
            // Frame parameter names stay unqualified. A repeated parameter name throws in Add.
            Dictionary<string, object> htFrameParameter = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (visualisationParameter != null)
            {
                IFrameParameterAssignment[] assignments = visualisationParameter.Assignments;
                if (assignments != null)
                {
                    for (int i = 0; i < assignments.Length; i++)
                    {
                        htFrameParameter.Add(assignments[i].Parameter, null);  // dummy entry only
                    }
                }
            }


            // If no identifier is found, the input string is returned as it is.
            string stQualifiedExpression = stExpression;  // unchanged => Artikel 17190
            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stExpression, false, false, false, false);

            // Anlaysis of first token
            bool bFirstToken = true;
            string stLastIdent = null;  // last parsed ident, checked for frame parameters and predefined identifiers
            IToken token = null;
            bool bCouldBeVariable = true;   // if this is true, the next ident could be a variable

            List<ITokenProcessing> relevantTokens = new List<ITokenProcessing>();
            Operator theLastOperator = 0;

            TokenType tokenType = scanner.GetNext(out token);
            while (TokenType.None != tokenType)
            {
                bool bGetNextToken = true;  // for avoiding to call GetNext twice within on loop

                // Only the first identifier of a dotted chain is prefixed. Example: with prefix
                // "ns.", a.b becomes ns.a.b, because after the dot bCouldBeVariable is false.
                if (TokenType.Ident == tokenType)
                {
                    // is variable?

                    if (bCouldBeVariable)
                    {
                        stLastIdent = scanner.GetTokenText(token);

                        // here must be no following dot operator, because MIN.MIN is perfectly normal within visualizationen
                        // don't change!

                        // some checks before querying more in detail
                        bFirstToken = false;

                        int iTextPosition = token.PositionOffset;

                        // For a Frame elemet: ignorance of frame parameter and predefined names
                        if (!htFrameParameter.ContainsKey(stLastIdent) && !s_htPredefinedIdentifiers.ContainsKey(stLastIdent))
                        {
                            // Only the position is recorded here; the prefix is inserted after
                            // scanning so that the scanner offsets stay valid.
                            relevantTokens.Add(new NamespaceQualifying(iTextPosition, stNamespacePrefix));
                        }
                    }
                    // don't replace named types on right side of access operator: enum1.enumMissing
                }
                else
                    if (TokenType.Operator == tokenType)
                    {
                        theLastOperator = scanner.GetOperator(token);

                        // If the next token could be a variable, these following operators would be invalid, example:
                        //   aVariable.^;  <- $" not here!
                        //   aVariable.)
                        //   aVariable.,
                        bCouldBeVariable = !(Operator.Dot == theLastOperator);
                    }
                    else
                    {
                        // next token could be a another than operator or ident (item/keyword)
                        bCouldBeVariable = true;
                    }

                if (bGetNextToken)
                    tokenType = scanner.GetNext(out token);
            }

            if (relevantTokens.Count > 0)
            {
                ITokenProcessing[] allRelevantTokens = relevantTokens.ToArray();
                StringBuilder result = new StringBuilder(stExpression);
                // Working from the end keeps earlier offsets valid. Example: with prefix "ns." and
                // offsets 0 and 4 in "a + b", inserting at 4 first gives "a + ns.b", then "ns.a +
                // ns.b".
                for (int i = relevantTokens.Count - 1; i >= 0; i--)  // from end because of direct replacement, not relative to follows 
                {
                    ITokenProcessing tokenReplacement = allRelevantTokens[i];
                    tokenReplacement.Perform(result, out var bTmp);
                }

                stQualifiedExpression = result.ToString();
            }
            return stQualifiedExpression;
        }
    }

    internal sealed class NamespaceQualifying: ITokenProcessing
    {
        int _iPosition;
        string _stNamespacePrefix;

        internal NamespaceQualifying(int iPosition, string stNamespacePrefix)
        {
            _iPosition = iPosition;
            _stNamespacePrefix = stNamespacePrefix;
        }

        #region ITokenProcessing Members

        public void Perform(StringBuilder sb, out bool bFirstTokenReplaced)
        {
            bFirstTokenReplaced = false;
            // The prefix is inserted as given; the caller must supply the trailing dot.
            sb.Insert(_iPosition, _stNamespacePrefix);
        }

        #endregion
    }
}
