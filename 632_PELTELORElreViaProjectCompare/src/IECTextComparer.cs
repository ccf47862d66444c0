/*
 * Compares two texts token by token with scanners from the language model, returning false at the
 * first pair of tokens that differ in type or in text. Both scanners are created with the same
 * settings, so whatever tokens the ignore flags suppress are dropped from both streams alike.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Implementation of IIECTextComparer.  Uses the lexical analyzer to compare texts.
    /// </summary>
    [TypeGuid("{0DE75C6C-57AC-4718-806D-B36009CA45DE}")]
    public class IECTextComparer : IIECTextComparer
    {
        #region IIECTextComparer Members

        public Boolean CheckEquality(String stLeftText, String stRightText, Boolean bIgnoreWhitespace, Boolean bIgnoreComments)
        {
            IScanner leftScanner = APEnvironment.LanguageModelMgr.CreateScanner(stLeftText, !bIgnoreComments, !bIgnoreWhitespace, true, !bIgnoreWhitespace);
            IScanner rightScanner = APEnvironment.LanguageModelMgr.CreateScanner(stRightText, !bIgnoreComments, !bIgnoreWhitespace, true, !bIgnoreWhitespace);
            IToken leftToken;
            IToken rightToken;

            do
            {
                leftScanner.GetNext(out leftToken);
                rightScanner.GetNext(out rightToken);
                if (leftToken.Type != rightToken.Type)
                {
                    return false;
                }
                if (leftScanner.GetTokenText(leftToken) != rightScanner.GetTokenText(rightToken))
                {
                    return false;
                }
            } while (leftToken.Type != TokenType.EOI);
            return true;
        }

        #endregion
    }
}
