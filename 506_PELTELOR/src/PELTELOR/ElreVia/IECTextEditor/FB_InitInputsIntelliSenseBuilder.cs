/*
 * Supplies IntelliSense for the inputs of a function block's FB_init method while a declaration is
 * being typed. IsFunctionBlockWithFB_InitMethod first cuts the access path at its first
 * parenthesis and looks up the FB_init signature. It then walks the scanned declaration snippet
 * with one shared token index through three search helpers, in fixed order, to decide whether the
 * caret sits inside a still-open argument list after the function block name. GetIntelliSenseItems
 * turns that signature's variables into list entries. A single lazily created instance is shared
 * through Instance.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
    using global::System;
    using global::System.Collections.Generic;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.TextDocument;
    using PELTELOR.ElreVia.Utilities;

    internal sealed class FB_InitInputsIntelliSenseBuilder : AbstractFB_InitSupportingBuilder
    {
        #region singleton implementation

        /// <summary>
        /// Created on the first read of Instance and reused for every later call.
        /// </summary>
        private static FB_InitInputsIntelliSenseBuilder s_Instance;

        private FB_InitInputsIntelliSenseBuilder() { }

        internal static FB_InitInputsIntelliSenseBuilder Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new FB_InitInputsIntelliSenseBuilder();
                }
                return s_Instance;
            }
        }

        #endregion // singleton implementation

        #region IsFunctionBlockWithFB_InitMethod

        /// <summary>
        /// Rebuilds the path from the text of the scanner tokens that come before the first '('
        /// operator, so 'abs(1).' yields 'abs'. Scanning stops at that bracket, and with no '(' the
        /// text of every token up to EOF is joined.
        /// </summary>
        private string GetAccessPath(string stAccessPath)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stAccessPath, false, false, false, false);
            IToken token = null;
            LStringBuilder authorName = new LStringBuilder();
            TokenType tokenType = scanner.GetNext(out token);
            bool bFound = false;
            while (!bFound && TokenType.EOF != tokenType)
            {
                HumanReadableToken humanReadableToken = new HumanReadableToken(token, scanner.GetTokenText(token));
                bFound = TokenType.OPERATOR == humanReadableToken.Token.Type && "(" == humanReadableToken.TokenText;
                if (!bFound)
                {
                    authorName.Append(humanReadableToken.TokenText);
                }

                tokenType = scanner.GetNext(out token);
            }

            return authorName.ToString();
        }

        /// <summary>
        /// Returns true only when the snippet holds the name, then a '(', and that bracket is still
        /// open at the end of the snippet. For example, path 'FB_X' with snippet 'inst : FB_X(a :=
        /// 1, ' ends with one bracket open, so the result is true. With 'inst : FB_X(a := 1)' the
        /// bracket closes, the result is false and stAccessPath becomes the truncated path.
        /// </summary>
        internal bool IsFunctionBlockWithFB_InitMethod(IIECTextEditorFacade textEditorFacade, Guid gdObject, ref string stAccessPath, string stDeclarationSnippet)
        {
            bool isDeclarationTextEditor;
            // When the facade cannot answer, its out value becomes the result and no scanning
            // happens.
            if (!textEditorFacade.IsDeclarationIceTextEditor(out isDeclarationTextEditor))
            {
                return isDeclarationTextEditor;
            }

            string stTruncatedAccessPath = GetTruncatedAccessPath(stAccessPath);
            ISignature fb_initSign;
            IPreCompileContext preCompileContext;
            // Without an FB_init signature for the truncated path there is nothing to offer, so
            // the result is false.
            bool bOk = (fb_initSign = DetermineFBInitSignature(gdObject, stTruncatedAccessPath, out preCompileContext)) != null;
            if (!bOk)
            {
                return false;
            }

            bool accessPathIsSuccessor = false;
            // A dotted path is found by plain text search. On a hit the snippet is cut right after
            // it and accessPathIsSuccessor is already true, so SearchAccessPath leaves i at 0 and
            // the bracket search starts at the first token of the remainder.
            if (stTruncatedAccessPath.Contains("."))
            {
                int iPos = stDeclarationSnippet.IndexOf(stTruncatedAccessPath);
                if (0 <= iPos)
                {
                    accessPathIsSuccessor = true;
                    stDeclarationSnippet = stDeclarationSnippet.Substring(iPos + stTruncatedAccessPath.Length);
                }
            }

            List<HumanReadableToken> tokenList = ScanDeclarationSnippet(stDeclarationSnippet);

            bool bAccessPathHasChanged = false;
            bool bAccessPathIsCompleteToTruncate = false;
            int i = 0;
            // i is shared by the helpers, and each one resumes at the token where the previous one
            // stopped. For a path without a dot, this moves i to the identifier token whose text
            // equals the path.
            SearchAccessPath(stTruncatedAccessPath, ref accessPathIsSuccessor, tokenList, ref i);
            if (accessPathIsSuccessor)
            {
                accessPathIsSuccessor = false;
                // Moves i onto the first '(' after the name; if there is none, the result stays
                // false.
                Search1stOpeningBracket(ref accessPathIsSuccessor, tokenList, ref i);
                if (accessPathIsSuccessor)
                {
                    int iCountOpenBrackets = 0;
                    // Starting on that '(' the count is 1 after the first step, so this returns
                    // true only if a matching ')' brings it back to 0, leaving i on that ')'.
                    accessPathIsSuccessor = DetermineCountOpenBrackets(tokenList, ref i, ref iCountOpenBrackets);
                    if (accessPathIsSuccessor)
                    {
                        // i stops on the closing bracket, so this is true whenever the brackets
                        // balanced.
                        bAccessPathHasChanged = (i < tokenList.Count);
                    }
                    else
                    {
                        // Every token was consumed with brackets still open, which means the caret
                        // is inside the argument list.
                        bAccessPathIsCompleteToTruncate = ((i == tokenList.Count) && (0 < iCountOpenBrackets));
                    }
                }
            }

            bOk = (bAccessPathIsCompleteToTruncate && !bAccessPathHasChanged);

            // get absolute access path without terminating '(' ?
            if (bAccessPathHasChanged)
            {
                // Only the balanced case rewrites the caller's path; a path without '(' keeps its
                // value.
                stAccessPath = stTruncatedAccessPath;
            }

            return bOk;
        }

        /// <summary>
        /// Paths without '(' pass through untouched.
        /// </summary>
        private string GetTruncatedAccessPath(string stAccessPath)
        {
            string stTruncatedAccessPath = stAccessPath;
            if (stAccessPath.Contains("("))
            {
                // e.g: 'abs(1).' -> 'abs'
                stTruncatedAccessPath = GetAccessPath(stAccessPath);
            }
            return stTruncatedAccessPath;
        }

        private static List<HumanReadableToken> ScanDeclarationSnippet(string stDeclarationSnippet)
        {
            IScanner scanner2 = APEnvironment.LanguageModelMgr.CreateScanner(stDeclarationSnippet, false, false, false, false);
            List<HumanReadableToken> tokenList = new List<HumanReadableToken>();
            IToken token;
            TokenType tokenType = scanner2.GetNext(out token);
            while (TokenType.EOF != tokenType)
            {
                tokenList.Add( new HumanReadableToken(token, scanner2.GetTokenText(token)));
                tokenType= scanner2.GetNext(out token);
            }

            return tokenList;
        }

        /// <summary>
        /// Advances i token by token, adding one for each '(' operator and subtracting one for each
        /// ')'. It stops as soon as the count is 0, so when it is called on a '(' the count cannot
        /// go negative. It returns false, with i equal to tokenList.Count, if the end comes first.
        /// </summary>
        private static bool DetermineCountOpenBrackets(List<HumanReadableToken> tokenList, ref int i, ref int iCountOpenBrackets)
        {
            bool accessPathIsSuccessor = false;
            while (!accessPathIsSuccessor
                && (i < tokenList.Count))
            {
                HumanReadableToken humanReadableToken = tokenList[i];
                if (TokenType.OPERATOR == humanReadableToken.Token.Type)
                {
                    if ("(" == humanReadableToken.TokenText)
                    {
                        ++iCountOpenBrackets;
                    }
                    else if (")" == humanReadableToken.TokenText)
                    {
                        --iCountOpenBrackets;
                    }
                }

                accessPathIsSuccessor = (0 == iCountOpenBrackets);
                if (!accessPathIsSuccessor)
                {
                    ++i;
                }
            }
            return accessPathIsSuccessor;
        }

        /// <summary>
        /// Leaves i on the first identifier token whose text equals the path, or at
        /// tokenList.Count. It does nothing if bFound is already true on entry.
        /// </summary>
        private static void SearchAccessPath(string stTruncatedAccessPath, ref bool bFound, List<HumanReadableToken> tokenList, ref int i)
        {
            while (!bFound
                && (i < tokenList.Count))
            {
                HumanReadableToken humanReadableToken = tokenList[i];
                bFound = ((TokenType.IDENTIFIER == humanReadableToken.Token.Type)
                    && (humanReadableToken.TokenText == stTruncatedAccessPath));
                if (!bFound)
                {
                    ++i;
                }
            }
        }

        /// <summary>
        /// Same pattern as SearchAccessPath, but it matches the '(' operator.
        /// </summary>
        private static void Search1stOpeningBracket(ref bool bFound, List<HumanReadableToken> tokenList, ref int i)
        {
            while (!bFound
                && (i < tokenList.Count))
            {
                HumanReadableToken humanReadableToken = tokenList[i];
                bFound = ((TokenType.OPERATOR == humanReadableToken.Token.Type) 
                    && (humanReadableToken.TokenText == "("));
                if (!bFound)
                {
                    ++i;
                }
            }
        }

        #endregion // IsFunctionBlockWithFB_InitMethod


        #region GetIntelliSenseItems

        /// <summary>
        /// Returns null when no FB_init signature is found. Otherwise it returns one entry per
        /// signature variable, with its icon, original name and comment, skipping variables
        /// reported as default FB_init parameters or default outputs. The array may be empty.
        /// </summary>
        internal IntelliSenseItem[] GetIntelliSenseItems(Guid gdObject, string stAccessPath)
        {
            IPreCompileContext preCompileContext;
            ISignature fb_initSignature = DetermineFBInitSignature(gdObject, stAccessPath, out preCompileContext);
            if (null != fb_initSignature)
            {
                #region at this point preCompileContext is the preCompileContext of fbTypeRef

                List<IntelliSenseItem> intelliSenseItems = new List<IntelliSenseItem>();
                IIntellisenseIconProvidingService intellisenseIconProvidingService = APEnvironment.CreateIntellisenseIconProvidingService();
                foreach (IVariable fb_initInput in fb_initSignature.All)
                {
                    if (!IsDefaultFB_InitParameter(fb_initInput)
                        && !IsDefaultVarOutput(fb_initInput, fb_initSignature))
                    {
                        intelliSenseItems.Add(new IntelliSenseItem(intellisenseIconProvidingService.GetIcon(fb_initInput, false), fb_initInput.OrgName, fb_initInput.Comment));
                    }
                }
                return intelliSenseItems.ToArray();

                #endregion // at this point preCompileContext is the preCompileContext of fbTypeRef
            }

            return null;
        }

        #endregion //GetIntelliSenseItems
    }
}
