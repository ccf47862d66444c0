using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Collections;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using System.Text;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal class TokenMarker : AbstractTokenMarker
    {
        #region properties and member variables...
        /// <summary><see cref="AbstractIECTextEditorBase" /> instance which uses this instance</summary>
        private readonly AbstractIECTextEditorBase _textEditor;

        /// <summary>Fold handler used for auto indention</summary>
        private static readonly IFoldHandler s_indentFoldHandler = new IndentFoldHandler();

        /// <summary>List of keyword for IntelliSense</summary>
        private static readonly IntelliSenseItem[] s_insiKeywords = null;

        /// <summary>HashSet of pragma keywords</summary>
        private static readonly HashSet<string> s_pragmaKeywords = null;

        /// <summary>
        /// Optional hook set through SetUserInputCallback; BeforeUserInput asks it first and stops
        /// its own processing when it returns true.
        /// </summary>
        private UserInputCallback _userInputCallback = null;

        /// <summary>
        /// Matches an identifier at the very end of the text because of the '$' anchor;
        /// FindIntellisenseItems removes that partial word, so 'x : IN' becomes 'x : ' before the
        /// snippet is judged.
        /// </summary>
        private const string identifierRegex = "[_a-zA-Z][_a-zA-Z0-9]*$";
        #endregion

        #region ctors & co....
        //-----------------------------------------------------------------------------
        // constructor and destructor
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="TokenMarker" /> class.
        /// </summary>
        /// <param name="textEditor">Advanced protocoll text editor using this instance</param>
        public TokenMarker(AbstractIECTextEditorBase textEditor)
        {
            // Rejecting null here lets every later method dereference _textEditor without checks.
            if (textEditor == null)
            {
                throw new ArgumentNullException(nameof(textEditor));
            }

            _textEditor = textEditor;
        }

        /// <summary>
        /// Created per instance at construction; when the factory can't be created it stays null
        /// and FindIntellisenseItems skips declaration-part prediction, using only the
        /// instance-path route.
        /// </summary>
        private readonly IInputAssistantItemPredictorFactory _declPartPredictorFactory = APEnvironment.TryCreateDeclarationPartItemPredictorFactory();

        /// <summary>
        /// Class constructor
        /// We need a class constructor because we can't use arrays inside a class initializer
        /// </summary>
        static TokenMarker()
        {
            // The scanner is created on an empty source only to query its keyword, operator and
            // data type tables; no text is scanned.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
            Operator[] keywordOperators = scanner.GetKeywords(IECLanguage.ST);
            Operator[] stOperators = scanner.GetKeywords(IECLanguage.IL);
            Operator[] il_operators = scanner.GetOperators(IECLanguage.IL);

            Operator[] dataTypes = scanner.GetDataTypes();
            // Conversion functions come from the smart coding service when it implements
            // ILMPreCompileSmartCodingService2 and returns a list; a missing interface or a null
            // result falls back to the scanner's own list.
            IEnumerable<string> conversionOperators = (APEnvironment.LMServiceProvider.PreCompileSmartCodingService as ILMPreCompileSmartCodingService2)?.GetOverloadedConversionOperators()
                ?? scanner.GetConversionOperators();
            // Reuses the sequence when it already is an array, otherwise materializes it once so
            // Length and indexing below don't enumerate it repeatedly.
            string[] functionNames = conversionOperators as string[] ?? conversionOperators.ToArray();
            // Capacity is the sum of all source lengths plus two for TRUE and FALSE; the
            // letter-only filter on IL operators can leave fewer items, which ArrayList tolerates.
            ArrayList al = new ArrayList(keywordOperators.Length + stOperators.Length + il_operators.Length
                                            + dataTypes.Length + functionNames.Length + (2 /* BOOLOperators are not contained in the above results */));
            // One icon instance is shared by every keyword item.
            Icon iconKeyword = APEnvironment.Engine.ResourceManager.GetIcon(typeof(TokenMarker), "PELTELOR.ElreVia.IECTextEditor.Resources.KeywordSmall.ico");
            for (int i = 0; i < keywordOperators.Length; i++)
            {
                al.Add(new IntelliSenseItem(iconKeyword, scanner.GetOperatorText(keywordOperators[i]), ""));
            }
            for (int i = 0; i < stOperators.Length; i++)
            {
                al.Add(new IntelliSenseItem(iconKeyword, scanner.GetOperatorText(stOperators[i]), ""));
            }
            for (int i = 0; i < dataTypes.Length; i++)
            {
                al.Add(new IntelliSenseItem(iconKeyword, scanner.GetOperatorText(dataTypes[i]), ""));
            }
            for (int i = 0; i < functionNames.Length; i++)
            {
                al.Add(new IntelliSenseItem(iconKeyword, functionNames[i], ""));
            }

            // Add text operators must not contains any special chars
            for (int i = 0; i < il_operators.Length; i++)
            {
                // An IL operator is offered only if every character of its text is a letter, so a
                // text such as 'X1' or one holding a symbol is dropped at the first non-letter
                // character; an empty text passes the check and is added.
                bool isOnlyText = true;
                string st = scanner.GetOperatorText(il_operators[i]);
                for (int n = 0; n < st.Length; n++)
                {
                    if (!Char.IsLetter(st[n]))
                    {
                        isOnlyText = false;
                        break;
                    }
                }
                if (isOnlyText)
                {
                    al.Add(new IntelliSenseItem(iconKeyword, st, ""));
                }
            }

            // BOOL-Operators com as TRUE und FALSE
            // hinzufügen //im Scanner nicht vorhanden
            al.Add(new IntelliSenseItem(iconKeyword, "TRUE", ""));
            // TRUE and FALSE become the last two entries of the list.
            al.Add(new IntelliSenseItem(iconKeyword, "FALSE", ""));

            // Copying into a typed array sized to the real count fixes the order: ST keywords, IL
            // keywords, data types, conversion functions, letter-only IL operators, TRUE, FALSE.
            s_insiKeywords = new IntelliSenseItem[al.Count];
            al.CopyTo(s_insiKeywords);

            // OrdinalIgnoreCase makes every lookup case-insensitive, so the upper-case entries
            // such as 'OR' match 'or' as well.
            s_pragmaKeywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            s_pragmaKeywords.Add("flow");
            s_pragmaKeywords.Add("noflow");
            s_pragmaKeywords.Add("bp");
            s_pragmaKeywords.Add("nobp");
            s_pragmaKeywords.Add("bp2");
            s_pragmaKeywords.Add("nobp2");
            s_pragmaKeywords.Add("p");
            s_pragmaKeywords.Add("bpdef");
            s_pragmaKeywords.Add("succ");
            s_pragmaKeywords.Add("error");
            s_pragmaKeywords.Add("fatalerror");
            s_pragmaKeywords.Add("warning");
            s_pragmaKeywords.Add("info");
            s_pragmaKeywords.Add("text");
            s_pragmaKeywords.Add("attribute");
            s_pragmaKeywords.Add("define");
            s_pragmaKeywords.Add("undefine");
            s_pragmaKeywords.Add("include");
            s_pragmaKeywords.Add("defined");
            s_pragmaKeywords.Add("variable");
            s_pragmaKeywords.Add("type");
            s_pragmaKeywords.Add("task");
            s_pragmaKeywords.Add("xref");
            s_pragmaKeywords.Add("resource");
            s_pragmaKeywords.Add("implicit");
            s_pragmaKeywords.Add("allowpaths");
            s_pragmaKeywords.Add("messageguid");
            s_pragmaKeywords.Add("on");
            s_pragmaKeywords.Add("off");
            s_pragmaKeywords.Add("from");
            s_pragmaKeywords.Add("pou");
            s_pragmaKeywords.Add("hastype");
            s_pragmaKeywords.Add("hasattribute");
            s_pragmaKeywords.Add("assert");
            s_pragmaKeywords.Add("hasvalue");
            s_pragmaKeywords.Add("hasconstantvalue");
            s_pragmaKeywords.Add("OR");
            s_pragmaKeywords.Add("AND");
            s_pragmaKeywords.Add("NOT");
            s_pragmaKeywords.Add("show_compile");
            s_pragmaKeywords.Add("show_precompile");
            s_pragmaKeywords.Add("isenumtype");
            s_pragmaKeywords.Add("disable");
            s_pragmaKeywords.Add("restore");

        }
        #endregion

        #region TokenMarker IMemberInfos implementation...
        //-----------------------------------------------------------------------------
        // TokenMarker IMemberInfos implementation
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Gets the indention for given line of not open SynEd
        /// </summary>
        /// <param name="control"><see cref="SynEdControl" /> instance server as base of calculation</param>
        /// <param name="nLine">Number of line</param>
        /// <returns>Number of characters</returns>
        public override int GetIndentForLine(SynEdControl control, int nLine)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            int nIndent;

            // None gives 0, Block copies the fold level of the previous line, and any other mode
            // uses that fold level and adds IndentSize when the previous line ends with an
            // unclosed opener.
            switch (_textEditor.AutoIndent)
            {
                case PELTELOR.ElreVia.IECTextEditor.AutoIndent.None:
                    nIndent = 0;
                    break;

                case PELTELOR.ElreVia.IECTextEditor.AutoIndent.Block:
                    nIndent = nLine > 0 ? s_indentFoldHandler.GetFoldLevel(control.Buffer, nLine - 1) : 0;
                    break;

                default:
                    nIndent = 0;
                    if (nLine > 0)
                    {
                        int nIndentLine = nLine - 1;
                        // Starts at the last character of the previous line (offset 0 for an empty
                        // line) so the scan below moves backward from the line end.
                        int nOffset = Math.Max(0, control.Buffer.GetLineLength(nIndentLine) - 1);
                        Token token = control.GetToken(nIndentLine, nOffset);

                        // look for open brackets
                        int nOpenBrackets = 0;
                        // Backward scan: block nodes with forward nodes count as openers and
                        // increment, other block nodes with backward nodes count as closers and
                        // decrement, and the first opener that lifts the count above zero stops
                        // the scan. Reading 'opener ... closer' backward gives -1 then 0, so no
                        // extra indent; a trailing opener gives 1 at once.
                        while (token != null)
                        {
                            // Each token's text is read from the buffer at line start plus token
                            // offset, and BracketNode.Get classifies it by id and text;
                            // non-bracket tokens give null and are ignored.
                            int nOffsetInBuffer = control.Buffer.GetLineStartOffset(nIndentLine) + token.Offset;
                            string stToken = control.Buffer.GetText(nOffsetInBuffer, token.Length);
                            BracketNode node = BracketNode.Get(token.Id, stToken);
                            if (node != null && node.IsBlock)
                            {
                                if (node.ForwardNodes != null && node.ForwardNodes.Length > 0)
                                {
                                    nOpenBrackets++;
                                    if (nOpenBrackets > 0)
                                    {
                                        break;
                                    }
                                }
                                else if (node.BackwardNodes != null && node.BackwardNodes.Length > 0)
                                {
                                    nOpenBrackets--;
                                }
                            }
                            token = GetNextToken(control, token, ref nIndentLine, false);
                            // GetNextToken moves to an earlier line when this one runs out of
                            // tokens; leaving line nLine - 1 ends the scan, so only that line is
                            // examined.
                            if (nIndentLine != nLine - 1)
                            {
                                break;
                            }
                        }
                        // calculate indent for previous line
                        nIndent = s_indentFoldHandler.GetFoldLevel(control.Buffer, (nLine - 1));
                        // The base is the previous line's fold level; e.g. fold level 4 with
                        // IndentSize 4 and an open opener yields 8.
                        if (nOpenBrackets > 0)
                        {
                            // increase indention for line it next open bracket
                            nIndent += _textEditor.IndentSize;
                        }
                    }
                    break;
            }
            return nIndent;
        }

        /// <summary>
        /// Gets the bracket matching to bracket in given position
        /// </summary>
        /// <param name="control"><see cref="SynEdControl" /> instance server as base of calculation</param>
        /// <param name="nLine">Number of line</param>
        /// <param name="nLineOffset">Offset in line</param>
        /// <param name="bCancelIfTooSlow">True if search should be cancelled if operation takes too long</param>
        /// <param name="nBracketOffset">(out) Offset of bracket in line</param>
        /// <param name="nBracketLength">(out)Length of bracket</param>
        public override void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength)
        {
            // Searches forward from openers and backward from closers, tracking nesting in nLevel,
            // and reports the buffer offset (not the line offset) and the length of the matching
            // token.
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            nBracketOffset = -1;
            nBracketLength = -1;

            Token token = control.GetToken(nLine, nLineOffset);
            if (token == null)
            {
                return;
            }

            int nOffset = control.Buffer.GetLineStartOffset(nLine) + token.Offset;
            string stToken = control.Buffer.GetText(nOffset, token.Length);
            BracketNode bracketNode = BracketNode.Get(token.Id, stToken);
            if (bracketNode == null)
            {
                return;
            }

            long previousTicks;
            // Forward search needs a block node with forward nodes; otherwise any node with
            // backward nodes searches backward, so a block node having both kinds searches
            // forward.
            if (bracketNode.ForwardNodes != null && bracketNode.ForwardNodes.Length > 0 && bracketNode.IsBlock)
            {
                // search forwards
                int nLevel = 0;
                // The clock starts before the first step; with bCancelIfTooSlow the search gives
                // up after TicksPerSecond / 4 = 2,500,000 ticks and leaves both outputs at -1.
                previousTicks = DateTime.Now.Ticks;

                // The first step moves off the caret token so it can't match itself.
                token = GetNextToken(control, token, ref nLine, true);
                for (; token != null; token = GetNextToken(control, token, ref nLine, true))
                {
                    if (bCancelIfTooSlow)
                    {
                        // cancel if operation takes to long
                        if (DateTime.Now.Ticks - previousTicks > (TimeSpan.TicksPerSecond / 4))
                        {
                            // 250 ms
                            return;
                        }
                    }
                    nOffset = control.Buffer.GetLineStartOffset(nLine) + token.Offset;
                    stToken = control.Buffer.GetText(nOffset, token.Length);
                    BracketNode testBracketNode = BracketNode.Get(token.Id, stToken);
                    if (testBracketNode != null)
                    {
                        // Nesting trace: opener A, inner opener B drops nLevel to -1, B's closer
                        // is not tested at -1 and raises nLevel to 0, then A's closer matches at
                        // 0. Any forward node of A met at level 0 matches, even one with forward
                        // nodes of its own.
                        if (nLevel == 0 && Array.IndexOf(bracketNode.ForwardNodes, testBracketNode) >= 0)
                        {
                            nBracketOffset = nOffset;
                            nBracketLength = token.Length;
                            return;
                        }
                        else
                        {
                            if (testBracketNode.IsBlock && (testBracketNode.ForwardNodes == null || testBracketNode.ForwardNodes.Length == 0))
                            {
                                nLevel++;
                                continue;
                            }

                            if (testBracketNode.IsBlock && (testBracketNode.BackwardNodes == null || testBracketNode.BackwardNodes.Length == 0))
                            {
                                nLevel--;
                            }
                        }
                    }
                }
            }
            // search backwards
            else if (bracketNode.BackwardNodes != null && bracketNode.BackwardNodes.Length > 0)
            {
                int nLevel = 0;
                previousTicks = DateTime.Now.Ticks;

                token = GetNextToken(control, token, ref nLine, false);
                for (; token != null; token = GetNextToken(control, token, ref nLine, false))
                {
                    if (bCancelIfTooSlow)
                    {
                        // cancel if operation takes to long
                        if (DateTime.Now.Ticks - previousTicks > (TimeSpan.TicksPerSecond / 4))
                        {
                            // 250 ms
                            return;
                        }
                    }
                    nOffset = control.Buffer.GetLineStartOffset(nLine) + token.Offset;
                    stToken = control.Buffer.GetText(nOffset, token.Length);
                    BracketNode testBracketNode = BracketNode.Get(token.Id, stToken);
                    if (testBracketNode != null)
                    {
                        // Backward, only a node without backward nodes that is listed in the caret
                        // node's backward nodes ends the search, so intermediate nodes are passed
                        // over; nesting counts only when both nodes are blocks, closers raising
                        // and openers lowering nLevel, e.g. inner closer 1, inner opener 0, outer
                        // opener matched.
                        if (nLevel == 0 && Array.IndexOf(bracketNode.BackwardNodes, testBracketNode) >= 0)
                        {
                            if (testBracketNode.BackwardNodes == null || testBracketNode.BackwardNodes.Length == 0)
                            {
                                nBracketOffset = nOffset;
                                nBracketLength = token.Length;
                                return;
                            }
                        }

                        if (testBracketNode.IsBlock && bracketNode.IsBlock && (testBracketNode.ForwardNodes == null || testBracketNode.ForwardNodes.Length == 0))
                        {
                            nLevel++;
                            continue;
                        }

                        if (testBracketNode.IsBlock && bracketNode.IsBlock && (testBracketNode.BackwardNodes == null || testBracketNode.BackwardNodes.Length == 0))
                        {
                            nLevel--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the indention for text to be written to a new line
        /// </summary>
        /// <param name="control"><see cref="SynEdControl" /> instance server as base of calculation</param>
        /// <param name="nLine">Number of line where new text should be written.</param>
        /// <returns>Text which should be written to a new line</returns>
        /// <remarks>Is based on C# indentoing algorithm</remarks>
        public override string AutoIndent(SynEdControl control, int nLine)
        {
            // Returns null when auto-indent is off or nLine is negative, string.Empty when nothing
            // should be inserted, and otherwise the indentation followed by the closing keyword
            // for the line's last unclosed opener.
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            if (_textEditor.AutoIndent == PELTELOR.ElreVia.IECTextEditor.AutoIndent.None)
            {
                return null;
            }

            if (nLine < 0)
            {
                return null;
            }

            //------------ determine the last open bracket node in this line ------------
            BracketNode openBracketNode = AutoIndentDetermineOpenBracketNode(control, nLine);

            //------------ evaluate open bracket node information ----------------
            if (openBracketNode == null || openBracketNode.IsParenthesis)
            {
                // Parentheses and lines without an unclosed opener get no insertion.
                return string.Empty;
            }

            // The ELSE, ELSIF and TYPE handlers each return null when they don't apply; a non-null
            // result, even an empty one, is final and skips the general path.
            string insertion = AutoIndentHandleElse(control, openBracketNode, nLine);
            if (insertion != null)
            {
                return insertion;
            }

            insertion = AutoIndentHandleElseIf(control, openBracketNode, nLine);
            if (insertion != null)
            {
                return insertion;
            }

            insertion = AutoIndentHandleType(control, openBracketNode, nLine);
            if (insertion != null)
            {
                return insertion;
            }

            //------------ determine the matching close bracket node for the open bracket node ----------------
            BracketNode closeBracketNode = AutoIndentDetermineCloseBracketNode(openBracketNode);
            // An opener whose forward nodes all have forward nodes themselves has no terminal
            // closer, so nothing is inserted.
            if (closeBracketNode == null)
            {
                return string.Empty;
            }

            // Only this path can insert text, and only in SmartWithCodeCompletion mode.
            return AutoIndentProcessIndention(control, openBracketNode, closeBracketNode, nLine);
        }

        private BracketNode AutoIndentDetermineOpenBracketNode(SynEdControl control, int nLine)
        {
            // Scans line nLine backward from its last token with the same weighting as
            // GetIndentForLine and returns the first opener not cancelled by a closer after it, or
            // null.
            int nCurrentLine = nLine;
            int nOffset = Math.Max(0, control.Buffer.GetLineLength(nCurrentLine) - 1);
            Token token = control.GetToken(nCurrentLine, nOffset);
            int nWeight = 0;
            BracketNode openBracketNode = null;
            while (token != null)
            {
                int nOffsetInBuffer = control.Buffer.GetLineStartOffset(nCurrentLine) + token.Offset;
                string stToken = control.Buffer.GetText(nOffsetInBuffer, token.Length);
                BracketNode bracketNode = BracketNode.Get(token.Id, stToken);
                if (bracketNode != null && bracketNode.IsBlock)
                {
                    if (bracketNode.ForwardNodes?.Length > 0)
                    {
                        nWeight++;
                        if (nWeight > 0)
                        {
                            openBracketNode = bracketNode;
                            break;
                        }
                    }
                    else if (bracketNode.BackwardNodes?.Length > 0)
                    {
                        nWeight--;
                    }
                }
                else if (token.Id == Token.STRING)
                {
                    // Reaching a string token ends the scan, and the node Get produced for it
                    // becomes the result; when that is null, AutoIndent inserts nothing.
                    openBracketNode = bracketNode;
                    break;
                }
                token = GetNextToken(control, token, ref nCurrentLine, false);
                // The backward walk leaving line nLine ends the search, limiting it to the line
                // just completed.
                if (nCurrentLine != nLine)
                {
                    break;
                }
            }
            return openBracketNode;
        }

        private string AutoIndentHandleElse(SynEdControl control, BracketNode openBracketNode, int nLine)
        {
            // For ELSE, all earlier tokens are scanned backward: END_CASE raises caseCounter, CASE
            // lowers it, and a CASE met at 0 encloses this ELSE and returns string.Empty. Trace
            // 'CASE a OF ... END_CASE IF c THEN ... ELSE': END_CASE sets 1, CASE returns it to 0,
            // the buffer start is reached and null lets the general path run.
            if (string.Equals(openBracketNode.Text, "ELSE", StringComparison.OrdinalIgnoreCase))
            {
                int nCurrentLine = nLine;
                int nOffset = Math.Max(0, control.Buffer.GetLineLength(nCurrentLine) - 1);
                Token token = control.GetToken(nCurrentLine, nOffset);
                // Steps one token back from the line's last token before counting starts.
                token = GetNextToken(control, token, ref nCurrentLine, false);

                int caseCounter = 0;

                // Proceed to previous keywords in control flow
                while (token != null)
                {
                    int nOffsetInBuffer = control.Buffer.GetLineStartOffset(nCurrentLine) + token.Offset;
                    string stToken = control.Buffer.GetText(nOffsetInBuffer, token.Length);

                    if (string.Equals(stToken, "CASE", StringComparison.OrdinalIgnoreCase))
                    {
                        if (caseCounter == 0) { return string.Empty; }
                        caseCounter--;
                    }
                    else if (string.Equals(stToken, "END_CASE", StringComparison.OrdinalIgnoreCase))
                    {
                        caseCounter++;
                    }

                    token = GetNextToken(control, token, ref nCurrentLine, false);
                }
            }
            return null;
        }

        private string AutoIndentHandleElseIf(SynEdControl control, BracketNode openBracketNode, int nLine)
        {
            // Same scheme for ELSIF: END_IF raises ifCounter, an IF met at 0 returns string.Empty,
            // and if the buffer start is reached first the method returns null.
            if (string.Equals(openBracketNode.Text, "ELSIF", StringComparison.OrdinalIgnoreCase))
            {
                int nCurrentLine = nLine;
                int nOffset = Math.Max(0, control.Buffer.GetLineLength(nCurrentLine) - 1);
                Token token = control.GetToken(nCurrentLine, nOffset);
                token = GetNextToken(control, token, ref nCurrentLine, false);

                int ifCounter = 0;

                // Proceed to previous keywords in control flow
                while (token != null)
                {
                    int nOffsetInBuffer = control.Buffer.GetLineStartOffset(nCurrentLine) + token.Offset;
                    string stToken = control.Buffer.GetText(nOffsetInBuffer, token.Length);

                    if (string.Equals(stToken, "IF", StringComparison.OrdinalIgnoreCase))
                    {
                        if (ifCounter == 0) { return string.Empty; }
                        ifCounter--;
                    }
                    else if (string.Equals(stToken, "END_IF", StringComparison.OrdinalIgnoreCase))
                    {
                        ifCounter++;
                    }

                    token = GetNextToken(control, token, ref nCurrentLine, false);
                }
            }
            return null;
        }

        private string AutoIndentHandleType(SynEdControl control, BracketNode openBracketNode, int nLine)
        {
            // For TYPE, any later STRUCT, '(' or UNION token returns string.Empty; the forward
            // search is not bounded by END_TYPE and may run to the buffer end.
            if (string.Equals(openBracketNode.Text, "TYPE", StringComparison.OrdinalIgnoreCase))
            {
                int nCurrentLine = nLine;
                int nOffset = Math.Max(0, control.Buffer.GetLineLength(nCurrentLine) - 1);
                Token token = control.GetToken(nCurrentLine, nOffset);
                token = GetNextToken(control, token, ref nCurrentLine, true);

                // Proceed to next keyword in TYPE...END_TYPE
                while (token != null)
                {
                    int nOffsetInBuffer = control.Buffer.GetLineStartOffset(nCurrentLine) + token.Offset;
                    string stToken = control.Buffer.GetText(nOffsetInBuffer, token.Length);

                    if (string.Equals(stToken, "STRUCT", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(stToken, "(", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(stToken, "UNION", StringComparison.OrdinalIgnoreCase))
                    {
                        return string.Empty;
                    }

                    token = GetNextToken(control, token, ref nCurrentLine, true);
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the first forward node that has no forward nodes itself; for forward nodes [X, Y]
        /// where X has forward nodes and Y has none, Y is chosen. Null when no such node exists or
        /// ForwardNodes is null.
        /// </summary>
        private BracketNode AutoIndentDetermineCloseBracketNode(BracketNode openBracketNode)
        {
            // calculate the indention of line which bracked matches the bracket of given line
            // determine matching bracketnode
            BracketNode closeBracketNode = null;
            if (openBracketNode.ForwardNodes != null)
            {
                foreach (BracketNode node in openBracketNode.ForwardNodes)
                {
                    if ((node.ForwardNodes == null) || (node.ForwardNodes.Length == 0))
                    {
                        closeBracketNode = node;
                        break;
                    }
                }
            }

            return closeBracketNode;
        }

        private string AutoIndentProcessIndention(SynEdControl control, BracketNode openBracketNode, BracketNode closeBracketNode, int nLine)
        {
            // get the first token of the next line
            Token token = null;
            // nLine now names the following line, so the just-completed line is nLine - 1 below;
            // at the buffer end token stays null and the loop is skipped.
            nLine++;
            if (nLine < control.Buffer.LineCount)
            {
                token = control.GetToken(nLine, 0);
            }

            // calculate indent of current line
            int nLineIndent = s_indentFoldHandler.GetFoldLevel(control.Buffer, nLine - 1);
            // A negative fold level returns string.Empty before any scanning.
            if (nLineIndent < 0)
            {
                return string.Empty;
            }

            // calculate indent of the following line by token
            while (token != null)
            {
                // Walking forward: a line with a lower fold level means the block ends without a
                // closer at this level, deeper lines are nested content and skipped, and at equal
                // level a forward node of the opener means a closer already exists (string.Empty)
                // while another opener stops the search.
                int nTestLineIndent = s_indentFoldHandler.GetFoldLevel(control.Buffer, nLine);
                if (nTestLineIndent < nLineIndent)
                {
                    // found closing bracked
                    break;
                }
                else if (nTestLineIndent > nLineIndent)
                {
                    token = GetNextToken(control, token, ref nLine, true);
                    continue;
                }
                int nOffset = control.Buffer.GetLineStartOffset(nLine) + token.Offset;
                string stToken = control.Buffer.GetText(nOffset, token.Length);
                BracketNode bracketNode = BracketNode.Get(token.Id, stToken);
                // ForwardNodes is non-null here because closeBracketNode was found in it; a null
                // bracketNode is simply not found by IndexOf.
                if (Array.IndexOf(openBracketNode.ForwardNodes, bracketNode) >= 0)
                {
                    return string.Empty;
                }
                else if (bracketNode != null && bracketNode.ForwardNodes != null && bracketNode.ForwardNodes.Length > 0)
                {
                    break;
                }

                token = GetNextToken(control, token, ref nLine, true);
            }

            // if there is no matching close bracket it is because it should be written in the same indention as the
            // current line
            if (_textEditor.AutoIndent == PELTELOR.ElreVia.IECTextEditor.AutoIndent.SmartWithCodeCompletion)
            {
                // The indent is nLineIndent spaces with the close node's text appended; unless
                // NoTabs is set, TextUtilities.SpacesToTabs converts the spaces using IndentSize.
                string stIndent = new string(' ', nLineIndent);
                if (!_textEditor.NoTabs)
                {
                    stIndent = TextUtilities.SpacesToTabs(stIndent, _textEditor.IndentSize);
                }

                string stInsertion = closeBracketNode.Text;
                return stIndent + stInsertion;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the next token of given token depending on current position <paramref name="nLine"/>. Position
        /// information is also updated.
        /// </summary>
        /// <param name="control"><see cref="SynEdControl" /> instance where token is from</param>
        /// <param name="nLine">In/Out number of line identifying current token</param>
        /// <param name="token">Current instance of token</param>
        /// <param name="bForward">True to search forwards, false to search backward</param>
        /// <returns>Next token or null if there is no successing token</returns>
        internal Token GetNextToken(SynEdControl control, Token token, ref int nLine, bool bForward)
        {
            // Both walkers may change nLine and return null at the buffer edge; the asserts fire
            // only in debug builds, so callers must not pass null tokens.
            Debug.Assert(control != null);
            Debug.Assert(token != null);

            return bForward ? GetSuccessingToken(control, token, ref nLine) : GetPredecessingToken(control, token, ref nLine);
        }

        /// <summary>
        /// Gets the predecessing token
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="nLine">Line number</param>
        /// <returns>Preceding token</returns>
        private static Token GetPredecessingToken(SynEdControl control, Token token, ref int nLine)
        {
            // Prefers the previous token on the same line; otherwise walks up through earlier
            // lines, skipping those with no token at their last character, and returns that token.
            // When none is found nLine ends at -1.
            if (token.Prev != null)
            {
                return token.Prev;
            }
            // search for tokens of previous lines
            Token tokenPrev;
            while (--nLine >= 0)
            {
                int nOffset = Math.Max(0, control.Buffer.GetLineLength(nLine) - 1);
                tokenPrev = control.GetToken(nLine, nOffset);
                if (tokenPrev != null)
                {
                    return tokenPrev;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the successing token
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="nLine">Line number</param>
        /// <returns>Successing token</returns>
        private static Token GetSuccessingToken(SynEdControl control, Token token, ref int nLine)
        {
            // Mirror of the backward walk: next token on the line, else the first token of the
            // next line that has one; with none left nLine ends at LineCount.
            if (token.Next != null)
            {
                return token.Next;
            }
            // search tokens of next lines
            Token tokenNext;
            while (++nLine < control.Buffer.LineCount)
            {
                tokenNext = control.GetToken(nLine, 0);
                if (tokenNext != null)
                {
                    return tokenNext;
                }
            }
            return null;
        }

        //----------------------------------------------------------------------
        // AbstractTokenMarker implementation
        //----------------------------------------------------------------------
        /// <summary>
        /// Handles given token using given token handler.
        /// </summary>
        /// <param name="tokenHandler">Token handler where token is written to</param>
        /// <param name="nId">Token id</param>
        /// <param name="nLine">Number of line in buffer.</param>
        /// <param name="stLine">Line in buffer.</param>
        /// <param name="nLineOffset">Offset of token in line.</param>
        /// <param name="nLength">Length of token in buffer.</param>
        /// <param name="graphics">current instance of <see cref="Graphics" /></param>
        protected override void HandleToken(ITokenHandler tokenHandler, byte nId, int nLine, string stLine, int nLineOffset, int nLength, Graphics graphics)
        {
            if (_textEditor is IECTextEditor ted && ted.CodeUsageTracker.UnusedCode != null)
            {
                foreach (UnusedLinesRegion unusedLinesRegion in ted.CodeUsageTracker.UnusedCode)
                {
                    //If the current line is in a currently unusedLinesRegion we replace the token with default text (no color highlighting)
                    if ((nLine >= unusedLinesRegion.FirstLine && nLine <= unusedLinesRegion.LastLine) &&
                        !(nLine == unusedLinesRegion.FirstLine && nLineOffset < unusedLinesRegion.FirstLineStartOffset) &&
                        !(nLine == unusedLinesRegion.LastLine && nLineOffset >= unusedLinesRegion.LastLineEndOffset))
                    {
                        nId = Token.DEFAULT;
                        break;
                    }
                }
            }

            // A token containing a space or tab is split into one-character tokens so whitespace
            // can be drawn as WHITESPACE or TAB; this path never attaches a watch box.
            if ((stLine.IndexOf(' ', nLineOffset, nLength) >= 0) || (stLine.IndexOf('\t', nLineOffset, nLength) >= 0))
            {
                for (int n = nLineOffset; n < nLineOffset + nLength; n++)
                {
                    switch (stLine[n])
                    {
                        case ' ':
                            tokenHandler.HandleToken(Token.WHITESPACE, n, 1, graphics, null);
                            break;

                        case '\t':
                            tokenHandler.HandleToken(Token.TAB, n, 1, graphics, null);
                            break;

                        default:
                            tokenHandler.HandleToken(nId, n, 1, graphics, null);
                            break;
                    }
                }
            }
            else
            {
                // A zero-length token produces no output.
                if (nLength > 0)
                {
                    // Watch boxes are looked up only when the editor is not an IEditor or its
                    // object still exists in the project, and only if inline monitoring and a text
                    // document are available; otherwise the token is drawn without one.
                    bool fWatchable = true;
                    if (_textEditor is IEditor editor)
                    {
                        fWatchable = APEnvironment.ObjectMgr.ExistsObject(editor.ProjectHandle, editor.ObjectGuid);
                    }
                    if (fWatchable)
                    {
                        var inlineMonitoring = _textEditor.InlineMonitoring;
                        var textDocument = _textEditor.GetTextDocument(false);
                        WatchBox watchBox = null;
                        if (inlineMonitoring != null && textDocument != null)
                        {
                            watchBox = inlineMonitoring.GetWatchBox(textDocument, nLine, nLineOffset, nLength);
                        }

                        tokenHandler.HandleToken(nId, nLineOffset, nLength, graphics, watchBox);
                    }
                    else
                    {
                        tokenHandler.HandleToken(nId, nLineOffset, nLength, graphics, null);
                    }
                }
            }
        }

        #region Intellisense...

        /// <summary>
        /// Checks for key and start intellisense
        /// </summary>
        /// <param name="syned">SynEdControl where intellisense is requested</param>
        /// <param name="ch">Current key</param>
        /// <returns>True if this markes ends key processing</returns>
        public override bool BeforeUserInput(SynEdControl syned, char ch)
        {
            // The callback gets the first chance at every character; its true ends processing with
            // true, otherwise this method returns false in every path.
            if (_userInputCallback != null)
            {
                if (_userInputCallback(ch))
                {
                    return true;
                }
            }

            switch (ch)
            {
                // Typing '#' force-closes any open list.
                case '#':
                    // force closing especially brakets in ST-editor lead to problems
                    syned.CloseIntelliSense(true);
                    break;

                default:
                    // if intellisense is open check if intellisense should keep open or closed
                    if (syned.IntelliSense != null && syned.IntelliSensePosition >= 0)
                    {
                        // The text from the list's start position to the caret plus the typed
                        // character must still form an identifier, otherwise the list closes
                        // without force; 'ab' plus 'c' keeps it open, 'ab' plus '.' closes it.
                        Selection sel = new RangeSelection(syned.IntelliSensePosition, syned.CaretPosition);
                        if (!IsPartOfIdentifier(syned.GetSelectedText(sel) + ch))
                        {
                            // ElreVia-Bug 21878 (Intellisense bleibt offen)
                            syned.CloseIntelliSense(false);
                        }
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Sets current <see cref="UserInputCallback" /> to get notification when user inputs a special character
        /// </summary>
        /// <param name="callback">Callback instance</param>
        public void SetUserInputCallback(UserInputCallback callback)
        {
            // Replaces any earlier callback; null disables the hook.
            _userInputCallback = callback;
        }

        /// <summary>
        /// Opens intellisense when user input occurs
        /// </summary>
        /// <param name="syned">SynEdControl where intellisense is requested</param>
        public override bool OpenIntellisenseOnUserInput(SynEdControl syned)
        {
            // do not open intellisense in online mode
            if (_textEditor is IHasOnlineMode && (_textEditor as IHasOnlineMode).OnlineState.InstancePath != null)
            {
                return false;
            }

            // An already open list is never replaced.
            if (syned.IntelliSense != null)
            {
                // already open
                return false;
            }

            string stPreSelection;
            int nIntellisensePosition;
            IntelliSenseItem[] intellisenseItems;
            // Any exception while finding the prefix or the items means no list.
            try
            {
                // The prefix token's text becomes the initial filter and its start offset becomes
                // the list's anchor position.
                stPreSelection = FindPreSelection(syned, syned.CaretPosition, out nIntellisensePosition);

                intellisenseItems = FindIntellisenseItems(syned, syned.CaretPosition);
                if ((intellisenseItems == null) || (intellisenseItems.Length == 0))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            // Counting stops at 2, so nCount only tells whether none, one or several items start
            // with the prefix.
            int nCount = GetMatchesCount(intellisenseItems, stPreSelection);

            syned.OpenIntelliSense(nIntellisensePosition, intellisenseItems, _textEditor.GetThemeForIntellisense());
            if (syned.IntelliSense != null)
            {
                if (stPreSelection != string.Empty)
                {
                    syned.IntelliSense.SetSelection(stPreSelection, false);
                }
            }
            // With exactly one match the list is opened and at once closed again through
            // CloseIntelliSense(false); true is still returned unless closing throws.
            if (nCount == 1)
            {
                try
                {
                    syned.CloseIntelliSense(false);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks for key and start intellisense
        /// </summary>
        /// <param name="syned">SynEdControl where intellisense is requested</param>
        /// <param name="ch">Current key</param>
        /// <returns>True if this markes ends key processing</returns>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-89830")]
        public override bool AfterUserInput(SynEdControl syned, char ch)
        {
            // With IntelliSense disabled nothing happens; the branches below treat CaretPosition -
            // 1 as the position of the typed character.
            if (!_textEditor.EnableIntelliSense)
            {
                return false;
            }

            // '(' and ',' show the quick tip for the enclosing call and return true even when no
            // tip is found.
            if (ch == '(' || ch == ',')
            {
                if (GetQuickTipForPosition(syned, syned.CaretPosition, out var tipData, out var position))
                {
                    syned.DisplayQuickTip(tipData, position);
                }

                return true;
            }

            if (ch == '.')
            {
                // get preselection in order to preselect the first item beginning with this word
                string stPreSelection = FindPreSelection(syned, syned.CaretPosition);
                string stRecentSelection;
                // After '.', items come from the instance path ending before the dot and the list
                // opens at the caret; a prefix selection wins, otherwise the component last chosen
                // for this path is preselected.
                IntelliSenseItem[] intellisenseItems = FindIntellisenseItems(syned, syned.CaretPosition, out stRecentSelection);
                if (intellisenseItems == null)
                {
                    return false;
                }

                syned.OpenIntelliSense(syned.CaretPosition, intellisenseItems, _textEditor.GetThemeForIntellisense());
                if (syned.IntelliSense != null)
                {
                    if (!string.IsNullOrEmpty(stPreSelection))
                    {
                        syned.IntelliSense.SetSelection(stPreSelection, false);
                    }
                    else if (stRecentSelection != string.Empty)
                    {
                        syned.IntelliSense.SetPreSelection(stRecentSelection, false);
                    }
                }
            }
            else
            {
                // if intellisense is open check if intellisense should keep open or closed
                if (syned.IntelliSense != null && syned.IntelliSensePosition >= 0)
                {
                    // Min and Max keep the range valid even if the caret moved before the list's
                    // start position.
                    int nIntellisensePosition = Math.Min(syned.IntelliSensePosition, syned.CaretPosition);
                    int nCurrentPosition = Math.Max(syned.IntelliSensePosition, syned.CaretPosition);
                    Selection sel = new RangeSelection(nIntellisensePosition, nCurrentPosition);
                    // Once the typed range stops being an identifier the list is force-closed.
                    if (!IsPartOfIdentifier(syned.GetSelectedText(sel)))
                    {
                        // ElreVia-Bug 21878 (Intellisense bleibt offen)
                        syned.CloseIntelliSense(true);
                        return false;
                    }

                    // Otherwise the filter is refreshed from the token at the list's start
                    // position.
                    if (syned.GetToken(syned.IntelliSensePosition) != null)
                    {
                        string stPreSelection = FindPreSelection(syned, syned.IntelliSensePosition);
                        syned.IntelliSense.SetSelection(stPreSelection, false);
                    }
                }
                else
                {
                    string stPreSelection = FindPreSelection(syned, syned.CaretPosition - 1);
                    Token tokenAtOldPosition = syned.GetToken(syned.CaretPosition - 1);

                    if (tokenAtOldPosition != null)
                    {
                        if (tokenAtOldPosition.Id == Token.STRING)
                        {
                            return false;
                        }

                        if (Token.PRAGMA == tokenAtOldPosition.Id ||
                            Token.COMMENT == tokenAtOldPosition.Id)
                        {
                            return false;
                        }
                    }

                    if (syned.IntelliSense == null)
                    {
                        // A list opens on a letter or underscore, or on a digit only when
                        // FindPreSelection found a prefix word; EnableCoolIntelliSense must also
                        // be on, and the list is anchored at the typed character.
                        if (Char.IsLetter(ch) || ch == '_' ||
                            ((Char.IsDigit(ch) && !string.IsNullOrEmpty(stPreSelection))))
                        {
                            if (_textEditor.EnableCoolIntelliSense)
                            {
                                IntelliSenseItem[] intellisenseItems = FindIntellisenseItems(syned, syned.CaretPosition - 1);
                                if ((intellisenseItems == null) || (intellisenseItems.Length == 0))
                                {
                                    return false;
                                }

                                syned.OpenIntelliSense(syned.CaretPosition - 1, intellisenseItems, _textEditor.GetThemeForIntellisense());
                                if (((syned.IntelliSense != null) && (stPreSelection != string.Empty)))
                                {
                                    syned.IntelliSense.SetSelection(stPreSelection, false);
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the text of a token at given position in buffer
        /// </summary>
        /// <param name="syned">Instance of <see cref="SynEdControl" /> where text is from</param>
        /// <param name="nLine">Line where token is on</param>
        /// <param name="token">Instance of <see cref="Token" /></param>
        /// <returns>Text of token</returns>
        internal static string GetTokenText(SynEdControl syned, int nLine, Token token)
        {
            // The buffer offset is line start plus the token's in-line offset; e.g. line start 120
            // and token offset 5 read from offset 125.
            int nTokenOffset = syned.Buffer.GetLineStartOffset(nLine) + token.Offset;
            return syned.Buffer.GetText(nTokenOffset, token.Length);
        }

        /// <summary>
        /// Determines token before given position
        /// </summary>
        /// <param name="syned">Control instance</param>
        /// <param name="nPosition">Position of interest</param>
        /// <param name="nLineToken">Number of line where token as found</param>
        /// <returns>Instance of <see cref="Token" /></returns>
        public override Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken)
        {
            return FindPreSelectionToken(syned, nPosition, false, out nLineToken);
        }

        private bool IsIntellisenseToken(SynEdControl syned, Token token, int nLine)
        {
            // Operators and keywords always qualify; brackets qualify only for the '__SYSTEM'
            // text; names qualify only when every character is a letter or underscore, so 'my_var'
            // does and 'var1' does not; every other kind does not.
            if (token.Id == Token.OPERATOR)
            {
                return true;
            }
            if (token.Id == Token.KEYWORD)
            {
                return true;
            }
            if (token.Id == Token.BRACKET)
            {
                string tokenText = GetTokenText(syned, nLine, token);
                if (tokenText == "..")
                {
                    return false;
                }
                // It may be a hex-number __SYSTEM.16#FF
                if (string.Equals(tokenText, "__SYSTEM", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }

                return false;
            }
            if (token.Id == Token.NAME)
            {
                string tokenText = GetTokenText(syned, nLine, token);
                for (int i = 0; i < tokenText.Length; i++)
                {
                    if (!Char.IsLetter(tokenText[i]) && tokenText[i] != '_')
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines token before given position
        /// </summary>
        /// <param name="syned">Control instance</param>
        /// <param name="nPosition">Position of interest</param>
        /// <param name="bAnytoken">True if method shouldn't check <see cref="IsIntellisenseToken" /></param>
        /// <param name="nLineToken">(Out) Number of line where token as found</param>
        /// <returns>Instance of <see cref="Token" /></returns>
        private Token FindPreSelectionToken(SynEdControl syned, int nPosition, bool bAnytoken, out int nLineToken)
        {
            // Prefers the token ending just before nPosition; the token at nPosition is used
            // instead when there is no previous token, or when it qualifies and the previous one
            // doesn't, e.g. the caret at the start of a word after a space.
            Token tokenCurrent = syned.GetToken(nPosition);
            Token tokenPrev = (nPosition == 0) ? null : syned.GetToken(nPosition - 1);

            // The line comes from nPosition and is used for both candidate tokens.
            nLineToken = syned.Buffer.FindLineByOffset(nPosition);

            if (tokenPrev == null
                || (tokenCurrent != null
                && IsIntellisenseToken(syned, tokenCurrent, nLineToken)
                && !IsIntellisenseToken(syned, tokenPrev, nLineToken)))
            {
                tokenPrev = tokenCurrent;
            }

            if (tokenPrev != null)
            {
                // With bAnytoken the chosen token is returned whatever its kind; otherwise only a
                // qualifying one.
                if (bAnytoken || IsIntellisenseToken(syned, tokenPrev, nLineToken))
                {
                    return tokenPrev;
                }
            }

            return null;
        }

        private string FindPreSelection(SynEdControl syned, int nPosition, out int nIntellisensePosition)
        {
            Token token2 = FindPreSelectionToken(syned, nPosition, out int nLineToken);
            // The anchor starts at the start of the screen line from FindScreenLineByOffset, while
            // nLineToken is a buffer line from FindLineByOffset; the token's offset is added only
            // when nLineToken is at least that screen line index.
            int nLineIntellisense = syned.FindScreenLineByOffset(nPosition);
            nIntellisensePosition = nPosition;
            if (token2 != null && IsIntellisenseToken(syned, token2, nLineToken))
            {
                nIntellisensePosition = syned.GetScreenLineStartOffset(nLineIntellisense);
                if (nLineToken >= nLineIntellisense)
                {
                    nIntellisensePosition = nIntellisensePosition + token2.Offset;
                }
                return GetTokenText(syned, nLineToken, token2);
            }

            // Without a qualifying token the prefix is empty and the anchor stays at nPosition.
            return string.Empty;
        }

        /// <summary>
        /// Finds the preselection token before a given position
        /// </summary>
        /// <param name="syned">Control instance</param>
        /// <param name="nPosition">Position of interest</param>
        /// <returns>String of pre selection token</returns>
        public string FindPreSelection(SynEdControl syned, int nPosition)
        {
            return FindPreSelection(syned, nPosition, out int _);
        }

        /// <summary>
        /// Gets instance path at the given position. Caret is assumed to be behind the position according to
        /// its semantic: Initial caret position is left of character when cmd_leftsel is used to select
        /// preceding character.
        /// </summary>
        /// <param name="syned">Control instance</param>
        /// <param name="nPosition">Position of interest</param>
        /// <param name="instancePath">(Out) instance path</param>
        /// <returns>String of pre selection token</returns>
        /// <param name="parameter">(Out) True if position if after call statement brackets</param>
        /// <param name="tokenInstancePath">(Out) First token of instance path or param assignment operator</param>
        public bool GetInstancePath(SynEdControl syned, int nPosition, out string instancePath, out bool parameter, out Token tokenInstancePath)
        {
            Token tokenCurrent = FindPreSelectionToken(syned, nPosition, true, out int nLineCurrent);
            tokenInstancePath = tokenCurrent;

            string localInstancePath;
            bool localParameter;

            if (GetInstancePathSubHandleSpecialTokens(tokenCurrent, out localInstancePath, out localParameter, out var retval))
            {
                instancePath = localInstancePath;
                parameter = localParameter;
                return retval;
            }

            if (GetInstancePathSubHandleComments(syned, tokenCurrent, nLineCurrent, out localInstancePath, out localParameter, out retval))
            {
                instancePath = localInstancePath;
                parameter = localParameter;
                return retval;
            }

            if (GetInstancePathSubHandleHexNumbers(syned, tokenCurrent, nLineCurrent, out localInstancePath, out localParameter, out retval))
            {
                instancePath = localInstancePath;
                parameter = localParameter;
                return retval;
            }

            // From here parameter turns true only when the caret sits in a call's argument list.
            parameter = false;

            if (tokenCurrent == null)
            {
                instancePath = string.Empty;
            }
            else
            {
                // When the token at the caret itself qualifies, e.g. a keyword being typed, the
                // walk steps back past whitespace and tabs so the token before it decides the
                // path.
                if (IsIntellisenseToken(syned, tokenCurrent, nLineCurrent))
                {
                    do
                    {
                        tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                    }
                    while (tokenCurrent != null && (tokenCurrent.Id == Token.WHITESPACE || tokenCurrent.Id == Token.TAB));
                }

                // The helper's result is returned when it settles the case; otherwise the possibly
                // moved tokenCurrent becomes tokenInstancePath and true is returned.
                if (GetInstancePathSubHandleToken(syned, ref tokenCurrent, nLineCurrent, out instancePath, ref parameter,
                    ref tokenInstancePath, out var local))
                {
                    return local;
                }
            }
            tokenInstancePath = tokenCurrent;
            return true;
        }

        private bool GetInstancePathSubHandleSpecialTokens(Token tokenTest, out string localInstancePath,
            out bool localParameter, out bool retval)
        {
            localInstancePath = null;
            localParameter = false;
            retval = false;
            if (tokenTest != null
                && (tokenTest.Id == Token.COMMENT
                    || tokenTest.Id == Token.COMMENT2
                    || tokenTest.Id == Token.LITERAL1
                    || tokenTest.Id == Token.LITERAL2
                    || tokenTest.Id == Token.NULL
                    || tokenTest.Id == Token.NAME
                    || tokenTest.Id == Token.PRAGMA
                    || tokenTest.Id == Token.LABEL))
            {
                return true;
            }
            return false;
        }

        private bool GetInstancePathSubHandleComments(SynEdControl syned, Token tokenTest, int nLineCurrent, out string localInstancePath,
            out bool localParameter, out bool retval)
        {
            localInstancePath = null;
            localParameter = false;
            retval = false;
            // Whitespace after a COMMENT token whose text doesn't end with '*)' is treated as
            // lying inside an unclosed block comment.
            if (tokenTest != null && tokenTest.Id == Token.WHITESPACE && tokenTest.Prev != null && tokenTest.Prev.Id == Token.COMMENT)
            {
                if (!GetTokenText(syned, nLineCurrent, tokenTest.Prev).EndsWith("*)"))
                {
                    return true;
                }
            }
            return false;
        }

        private bool GetInstancePathSubHandleHexNumbers(SynEdControl syned, Token tokenTest,
            int nLineCurrent, out string localInstancePath, out bool localParameter, out bool retval)
        {
            localInstancePath = null;
            localParameter = false;
            retval = false;
            if (tokenTest == null)
            {
                return false;
            }

            // A '.' right after a number containing '#', or such a number itself, as in '16#FF.'
            // or '16#FF', ends the search with no list.
            if (tokenTest.Id == Token.BRACKET && tokenTest.Prev != null && tokenTest.Prev.Id == Token.NUMBER)
            {
                int nLineStartOffset = syned.Buffer.GetLineStartOffset(nLineCurrent);
                string stTokenPrev = syned.Buffer.GetText(nLineStartOffset + tokenTest.Prev.Offset, tokenTest.Prev.Length);
                string stTokenCurrent = syned.Buffer.GetText(nLineStartOffset + tokenTest.Offset, tokenTest.Length);

                if (stTokenPrev?.Contains("#") == true && stTokenCurrent == ".")
                {
                    return true;
                }
            }
            else if (tokenTest.Id == Token.NUMBER)
            {
                int nLineStartOffset = syned.Buffer.GetLineStartOffset(nLineCurrent);
                string stToken = syned.Buffer.GetText(nLineStartOffset + tokenTest.Offset, tokenTest.Length);

                if (stToken?.Contains("#") == true)
                {
                    return true;
                }
            }

            return false;
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Splitting into smaller methods on Bug issue would kill the Patch-ability.")]
        private bool GetInstancePathSubHandleToken(SynEdControl syned, ref Token tokenTest, int nLineCurrent, out string instancePath,
            ref bool parameter, ref Token tokenInstancePath, out bool retval)
        {
            retval = false;
            // The call-argument case is tried first: a non-empty callee path sets parameter to
            // true and names the called block.
            tokenInstancePath = tokenTest;
            instancePath = GetCalleeInstancePath(syned, tokenTest, nLineCurrent);

            if (tokenTest != null && !string.IsNullOrEmpty(instancePath))
            {
                // If we are able to get the path of the calling function block
                // we are in a call statement and have to adapt the parameter flag
                parameter = true;
            }
            else if (tokenTest != null && GetTokenText(syned, nLineCurrent, tokenTest) == "..")
            {
                // If start of intellisense is double dot
                // check if cursor is after it immediately
                // if yes we start at previous token
                if (syned.CaretPosition == syned.Buffer.GetLineStartOffset(nLineCurrent) + tokenTest.Offset + 1)
                {
                    // With the caret one character past the start of a '..' token, the path is
                    // parsed from the token before it and the helper returns false so
                    // GetInstancePath continues; every other '..' case yields a null path and
                    // makes GetInstancePath return true, which FindIntellisenseItems turns into no
                    // list.
                    instancePath = string.Empty;
                    tokenTest = GetNextToken(syned, tokenTest, ref nLineCurrent, false);

                    if (tokenTest != null)
                    {
                        int nOffset = syned.Buffer.GetLineStartOffset(nLineCurrent) + tokenTest.Offset;
                        instancePath = GetInstancePathAtPosition(syned, nOffset);
                        return false;
                    }
                }

                instancePath = null;
                parameter = false;
                retval = true;
                return true;

            }
            else if (tokenTest == null || tokenTest.Id != Token.BRACKET || GetTokenText(syned, nLineCurrent, tokenTest) != "." && GetTokenText(syned, nLineCurrent, tokenTest) != "(")
            {
                // Any token other than a '.' or '(' bracket, or none at all, gives an empty path,
                // which later allows keywords in the list.
                instancePath = string.Empty;
            }
            else
            {
                // For '.' or '(' the path is parsed ending at the token before it, and a preceding
                // '..' gives null; if the parse yields empty after a '.', the path becomes '.', a
                // value GetQuickTipForPosition skips.
                bool bText0 = GetTokenText(syned, nLineCurrent, tokenTest) == ".";
                instancePath = string.Empty;
                tokenTest = GetNextToken(syned, tokenTest, ref nLineCurrent, false);

                if (tokenTest != null)
                {
                    // If we are after a double dot we are inside 1..| and have to abort with null
                    // as the expression is invalid
                    if (GetTokenText(syned, nLineCurrent, tokenTest) == "..")
                    {
                        instancePath = null;
                        parameter = false;
                        retval = true;
                        return true;
                    }

                    int nOffset = syned.Buffer.GetLineStartOffset(nLineCurrent) + tokenTest.Offset;
                    // GetInstancePathAtPosition returns null when no token lies at the offset, in
                    // which case the '.' substitution below does not apply.
                    instancePath = GetInstancePathAtPosition(syned, nOffset);
                }
                if (instancePath == string.Empty)
                {
                    if (bText0)
                    {
                        instancePath = ".";
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Retrieves the intellisenseItems from the collected IInputAssistantItems
        /// </summary>
        /// <param name="nPosition">Position of interest</param>
        /// <param name="syned">SynEdControl where intellisense is requested</param>
        /// <param name="providers">Instances of <see cref="IInputAssistantItem"/></param>
        /// <returns>Instance of <see cref="IntelliSenseItem[]"/></returns>
        private IntelliSenseItem[] CollectProviderItems(int nPosition, SynEdControl syned, IEnumerable<IInputAssistantItemProvider> providers)
        {
            // Provider items need an IECTextEditor for the project handle and object id; without
            // one null is returned.
            IECTextEditor txtEditor = _textEditor as IECTextEditor;
            if (txtEditor == null)
            {
                return null;
            }

            // Items from all providers are merged and de-duplicated by QualifiedName, keeping the
            // first item seen for each name.
            var allItems = (from provider in providers from item in provider.GetItems(txtEditor.ProjectHandle, txtEditor.ObjectGuid) select item)
                .GroupBy(i => i.QualifiedName).Select(g => g.First());

            // Returns null when GetInstancePath reports that no list belongs at this position.
            if (!GetInstancePath(syned, nPosition, out string instancePath, out bool parameter, out var tokenDummy))
            {
                return null;
            }

            return txtEditor.BuildIntellisenseItems(allItems.ToArray());
        }

        internal IntelliSenseItem[] FindIntellisenseItems(SynEdControl syned, int nPosition)
        {
            return FindIntellisenseItems(syned, nPosition, out string _);
        }

        private IntelliSenseItem[] FindIntellisenseItems(SynEdControl syned, int nPosition, out string stRecentSelection)
        {
            // Any exception anywhere in the lookup yields null, meaning no list.
            stRecentSelection = string.Empty;
            try
            {
                IECTextEditor textEditor = _textEditor as IECTextEditor;
                // Declaration editors with a predictor first judge the text from buffer start to
                // nPosition; the snippet length is clamped to the buffer length.
                if ((textEditor != null) && (_declPartPredictorFactory != null) && textEditor.IsDeclarationEditor())
                {
                    int startPos = 0;
                    int endPos = nPosition;
                    int snippetLen = Math.Min(Math.Max(0, endPos - startPos), syned.Buffer.Length - startPos);
                    string snippet = syned.Buffer.GetText(startPos, snippetLen);

                    // Removing the partial trailing word exposes what precedes it: a single
                    // trailing '.' is member selection and a trailing '(' or ',' a call argument,
                    // and both bypass the predictor.
                    snippet = Regex.Replace(snippet, identifierRegex, String.Empty);
                    var isMemberSelection = snippet.EndsWith(".") && !snippet.EndsWith("..");
                    var isNextFuncParam = snippet.TrimEnd().EndsWith("(") || snippet.TrimEnd().EndsWith(",");

                    if (!isMemberSelection && !isNextFuncParam)
                    {
                        // Unless the predictor requests item scanning, its providers alone supply
                        // the list; otherwise control falls through to the instance-path route.
                        var providers = _declPartPredictorFactory.Predictor.GetExpectedItemProviders(snippet, out bool forceItemScanning);

                        if (!forceItemScanning)
                        {
                            return CollectProviderItems(nPosition, syned, providers);
                        }
                    }
                }

                if (!GetInstancePath(syned, nPosition, out string stInstancePath, out bool fAfterFunction, out var tokenDummy))
                {
                    return null;
                }

                // A null path marks positions where no list belongs, such as after '..'.
                if (stInstancePath == null)
                {
                    return null;
                }

                // ElreVia-Bug 9473
                if (stInstancePath.StartsWith("("))
                {
                    // strings in brackets indicates that we already know that this is an IEC expression only waiting for an IP
                    stInstancePath = stInstancePath.Trim('(');
                }

#pragma warning disable S927 // Parameter names should match base declaration and other partial definitions - interface name is different
                // The text from the nearest declaration line up to nPosition is passed to the
                // editor along with the path.
                string declarationSnippet = GetDeclarationSnippet(syned, nPosition);
                IntelliSenseItem[] classItems = _textEditor.GetIntelliSenseItems(stInstancePath, fAfterFunction, out bool keywordsOk, declarationSnippet);
#pragma warning restore S927 // Parameter names should match base declaration and other partial definitions

                int providerItemsCount = 0;
                // With a non-empty path an empty item set means no list, whereas at global scope
                // keywords may still fill it.
                if (stInstancePath != string.Empty)
                {
                    if ((classItems == null) || (classItems.Length == 0))
                    {
                        return null;
                    }
                }

                if (classItems == null)
                {
                    providerItemsCount = 0;
                }
                else
                {
                    providerItemsCount = classItems.Length;
                }

                int allIntellisenseItemsCount = providerItemsCount;
                if ((stInstancePath == string.Empty) && keywordsOk)
                {
                    allIntellisenseItemsCount += s_insiKeywords.Length;
                }

                // Layout: editor items occupy indexes 0 to providerItemsCount - 1 and keywords
                // follow; e.g. 3 editor items and 50 keywords give an array of 53 with keywords
                // from index 3. Keywords are added only at global scope when the editor reports
                // keywordsOk.
                IntelliSenseItem[] allIntellisenseItems = new IntelliSenseItem[allIntellisenseItemsCount];
                for (int i = 0; i < providerItemsCount; i++)
                {
                    classItems.CopyTo(allIntellisenseItems, 0);
                }

                if ((stInstancePath == string.Empty) && keywordsOk)
                {
                    s_insiKeywords.CopyTo(allIntellisenseItems, providerItemsCount);
                }

                // For member paths the editor picks the last chosen component for preselection;
                // otherwise it stays empty.
                if ((stInstancePath != string.Empty) && (allIntellisenseItemsCount > 0))
                {
                    stRecentSelection = _textEditor.LastSelectedComponent(stInstancePath, allIntellisenseItems);
                }

                return allIntellisenseItems;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the declaration snippet used for intellisense history
        /// </summary>
        /// <param name="syned">SynEdControl where intellisense is requested</param>
        /// <param name="nPosition">Position of interest</param>
        /// <returns>String of declaration snippet</returns>
        private string GetDeclarationSnippet(SynEdControl syned, int nPosition)
        {
            // Starts with the current line up to nPosition; if the intellisense helper finds no
            // declaration there, whole earlier lines are prepended one by one until one contains a
            // declaration or the buffer start is reached, that line included.
            int currentLineNumber = syned.Buffer.FindLineByOffset(nPosition);
            int currentLineStart = syned.Buffer.GetLineStartOffset(currentLineNumber);
            string declarationSnippet = syned.Buffer.GetText(currentLineStart, nPosition - currentLineStart);
            var ih = APEnvironment.CreateIntellisenseHelper();

            if (!ih.ContainsDeclaration(declarationSnippet))
            {
                StringBuilder bob = new StringBuilder();
                bob.Append(declarationSnippet);
                bool declFound = false;
                currentLineNumber--;
                while (!declFound && 0 <= currentLineNumber)
                {
                    string currentLine = syned.Buffer.GetLineText(currentLineNumber);
                    declFound = ih.ContainsDeclaration(currentLine);
                    bob.Insert(0, currentLine);
                    if (!declFound) { currentLineNumber--; }
                }
                declarationSnippet = bob.ToString();
            }
            return declarationSnippet;
        }

        /// <summary>
        /// Gets the callee instance path
        /// </summary>
        /// <param name="syned">SynEdControl where intellisense is requested</param>
        /// <param name="tokenCurrent">Current token</param>
        /// <param name="nLineCurrent">Line of current token</param>
        /// <returns>String of callee instance path</returns>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-89830")]
        private string GetCalleeInstancePath(SynEdControl syned, Token tokenCurrent, int nLineCurrent)
        {
            // Skips whitespace and tabs backward to the first real token.
            for (; tokenCurrent != null && (tokenCurrent.Id == Token.WHITESPACE || tokenCurrent.Id == Token.TAB); tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false))
            {
            }

            if (tokenCurrent != null && (tokenCurrent.Id == Token.BRACKET))
            {
                string tokenText = GetTokenText(syned, nLineCurrent, tokenCurrent);
                // Only a '(' or ',' starts an argument context. After a ',' the walk goes back
                // balancing parentheses, ')' raising nLevels and '(' lowering it, and going below
                // 0 finds the enclosing '('; for 'F(a, G(b), ' the steps are ')' 1, '(' 0, then
                // the '(' of F gives -1.
                if (tokenText == "," || tokenText == "(")
                {
                    bool bParameterFound = tokenText == "(";
                    int nLevels = 0;
                    while (!bParameterFound)
                    {
                        tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                        // Reaching the buffer start without an enclosing '(' gives an empty path.
                        if (tokenCurrent == null)
                        {
                            break;
                        }

                        tokenText = GetTokenText(syned, nLineCurrent, tokenCurrent);
                        if (tokenText == "(")
                        {
                            nLevels--;
                            if (nLevels < 0)
                            {
                                bParameterFound = true;
                                break;
                            }
                        }
                        if (tokenText == ")")
                        {
                            nLevels++;
                        }
                    }
                    if (bParameterFound)
                    {
                        // The path is parsed ending at the token just before the '(', the name of
                        // the called block.
                        tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                        return GetInstancePathAtPosition(syned, tokenCurrent, nLineCurrent);
                    }
                }
            }
            return string.Empty;
        }

        private string GetInstancePathAtPosition(SynEdControl syned, int nPosition)
        {
            // Null when no token exists at nPosition; the line is derived from the offset.
            Token token = syned.GetToken(nPosition);
            int nLine = syned.Buffer.FindLineByOffset(nPosition);
            if (token == null)
            {
                return null;
            }
            return GetInstancePathAtPosition(syned, token, nLine);
        }

        private string GetInstancePathAtPosition(SynEdControl syned, Token tokenCurrent, int nLineCurrent)
        {
            try
            {
                // Declaration editors ask the reverse scanner for names only; any exception from
                // it becomes an empty path.
                bool isNameOnly = _textEditor is IECTextEditor textEditor && textEditor.IsDeclarationEditor();
                return ReverseInstancePathScanner.ParseReverseInstancePath(syned, isNameOnly, tokenCurrent, nLineCurrent);
            }
            catch
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Called when intellisense item should be replaced by user
        /// </summary>
        /// <param name="syned">Current <see cref="SynEdControl" /> instance</param>
        /// <param name="token">Token <see cref="Token" /> which should be replaced</param>
        /// <returns>True if selected item should replace given token</returns>
        public override bool ReplaceIntelliSenseToken(SynEdControl syned, Token token)
        {
            // The line comes from the list's start position, and the token is replaced only if its
            // text still reads as an identifier.
            int nLine = syned.Buffer.FindLineByOffset(syned.IntelliSensePosition);
            return IsPartOfIdentifier(GetTokenText(syned, nLine, token));
        }

        /// <summary>
        /// Determines if given string is part of an identifier according to ST specification
        /// </summary>
        /// <param name="stHelp">String to check</param>
        /// <returns>True if given string is a part of an identifier</returns>
        private static bool IsPartOfIdentifier(string stHelp)
        {
            // A new scanner is created for every check. The text counts if it scans as exactly one
            // Identifier token, or failing that if every character is a letter, digit or
            // underscore; so '1abc' passes the fallback, 'a.b' fails at '.', and an empty string
            // passes.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stHelp, true, true, true, true);
            APEnvironment.CreateLineScanner().ScanLine(scanner, stHelp, null, true, out var tokens);
            if (tokens != null && tokens.Length == 1 && tokens != null && tokens[0].Type == TokenType.Identifier)
            {
                return true;
            }
            foreach (char ch in stHelp)
            {
                if (!Char.IsLetterOrDigit(ch) && ch != '_')
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Called when a key event (KeyDown) was handled. This method can be used to handle additional
        /// specialized functionality e.g. specialized intellisense functionality.
        /// </summary>
        /// <param name="syned">Current instance of <see cref="SynEdControl" /></param>
        /// <param name="e">Current instance of <see cref="KeyEventArgs" /></param>
        /// <returns>True if key has been handled by this instance. In this case no default handling is required.</returns>
        public override bool AfterKeyDown(SynEdControl syned, KeyEventArgs e)
        {
            //Close intellisense if start position is no longer visible
            if (syned.IntelliSense != null && syned.IntelliSensePosition > 0 && syned.IntelliSensePosition != syned.CaretPosition)
            {
                //Close intellisense if start postion is in another screen line
                if (syned.IntelliSensePosition > syned.CaretPosition ||
                    syned.FindScreenLineByOffset(syned.IntelliSensePosition) != syned.FindScreenLineByOffset(syned.CaretPosition))
                {
                    // Force Close intelliSense if start position is not inside the current Line
                    syned.CloseIntelliSense(true);
                    // A list anchored at offset 0 is not checked here; every path of this method
                    // returns false, so default key handling always runs.
                    return false;
                }
            }

            //Handle Ctrl-Enter
            if (e.KeyCode == Keys.Return && e.Control && _textEditor.EnableAutoTransformDeclLine)
            {
                Token tokenCurrent = syned.CaretPosition > 0 ? syned.GetToken(syned.CaretPosition - 1) : null;
                if (tokenCurrent != null &&
                    tokenCurrent.Id != Token.COMMENT &&
                    tokenCurrent.Id != Token.PRAGMA)
                {
                    string stLine = syned.Buffer.GetLineText(syned.CaretLine);
                    stLine = TransformDecl(stLine);
                    try
                    {
                        // Remove and insert run inside one compound action; the finally block
                        // always ends it, and exceptions from the edit are swallowed.
                        syned.Buffer.BeginCompoundAction();
                        syned.Buffer.Remove(syned.Buffer.GetLineStartOffset(syned.CaretLine), syned.Buffer.GetLineLength(syned.CaretLine));
                        syned.Buffer.Insert(syned.Buffer.GetLineStartOffset(syned.CaretLine), stLine + "\n");
                    }
                    catch
                    { }
                    finally
                    {
                        syned.Buffer.EndCompoundAction();
                    }
                }
            }
            return false;
        }

        private static string TransformDecl(string stLine)
        {
            string stHelp;
            string stIdent;
            Operator opDataType;

            // Whole-line, case-insensitive abbreviations 'v', 'ev', 'vi', 'vo' and 'vio' become
            // the matching VAR section keyword.
            if (string.Compare(stLine, "v", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return "VAR";
            }
            if (string.Compare(stLine, "ev", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return "END_VAR";
            }
            if (string.Compare(stLine, "vi", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return "VAR_INPUT";
            }
            if (string.Compare(stLine, "vo", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return "VAR_OUTPUT";
            }
            if (string.Compare(stLine, "vio", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return "VAR_IN_OUT";
            }
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stLine, true, true, true, true);
            Debug.Assert(scanner != null);

            int cnIdent = 0;
            stHelp = null;
            stIdent = null;
            IToken tokenDefValue = null;
            IToken tokenDefValueMin = null;
            // Output starts with a tab. Scanning stops at the end or at ':='; each new identifier
            // pushes the previous one into the builder, with ', ' from the third on, so stIdent
            // always holds the last one, the type candidate.
            System.Text.StringBuilder sb = new System.Text.StringBuilder("\t");

            while (true)
            {
                TokenType type = scanner.GetNext(out IToken token);
                if ((type == TokenType.EndScan) ||
                    (token.Type == TokenType.Operator && scanner.GetOperator(token) == Operator.AssignmentInit))
                {
                    break;
                }

                switch (token.Type)
                {
                    // Trace 'a b i 5': a sets stIdent, b appends 'a', i appends ', b', and 5
                    // becomes the default value; 'i' with cnIdent 3 maps to INT, giving '\ta, b:
                    // INT := 5;' plus any trailing comment.
                    case TokenType.Identifier:
                        if (cnIdent > 1)
                        {
                            sb.Append(", ");
                        }
                        if (cnIdent > 0)
                        {
                            sb.Append(stIdent);
                        }
                        stIdent = scanner.GetTokenText(token);
                        cnIdent++;
                        break;
                    default:
                        break;
                    case TokenType.Operator:
                        switch (scanner.GetOperator(token))
                        {
                            // Type keywords arrive as operators and are collected like
                            // identifiers, so 'x INT' works as well as 'x i'.
                            case Operator.BOOL:
                            case Operator.INT:
                            case Operator.REAL:
                            case Operator.STRING:
                            case Operator.BOOL_allowFormal:
                            case Operator.STRING_allowFormal:
                                if (cnIdent > 1)
                                {
                                    sb.Append(", ");
                                }
                                if (cnIdent > 0)
                                {
                                    sb.Append(stIdent);
                                }
                                stIdent = scanner.GetTokenText(token);
                                cnIdent++;
                                break;
                        }
                        break;
                    // A VariableType token's text is kept and emitted as ' AT <text>' before the
                    // colon.
                    case TokenType.VariableType:
                        stHelp = scanner.GetTokenText(token);
                        break;
                    case TokenType.ValueDefault:
                    case TokenType.Number:
                    case TokenType.FloatNumber:
                        tokenDefValue = token;
                        break;
                    // A string after an earlier value moves that value into tokenDefValueMin,
                    // which the STRING case uses as the length.
                    case TokenType.String:
                        if (tokenDefValue != null)
                        {
                            tokenDefValueMin = tokenDefValue;
                        }
                        tokenDefValue = token;
                        break;
                }
            }

            // A one-letter abbreviation counts only with at least two identifiers, while the full
            // type name matches on its own, because && binds before ||; 'x r' yields REAL.
            if (cnIdent >= 2 && string.Compare(stIdent, "B", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(stIdent, "BOOL", StringComparison.OrdinalIgnoreCase) == 0)
            {
                opDataType = Operator.BOOL;
            }
            else if (cnIdent >= 2 && string.Compare(stIdent, "D", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(stIdent, "DINT", StringComparison.OrdinalIgnoreCase) == 0)
            {
                opDataType = Operator.DINT;
            }
            else if (cnIdent >= 2 && string.Compare(stIdent, "I", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(stIdent, "INT", StringComparison.OrdinalIgnoreCase) == 0)
            {
                opDataType = Operator.INT;
            }
            else if (cnIdent >= 2 && string.Compare(stIdent, "L", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(stIdent, "LINT", StringComparison.OrdinalIgnoreCase) == 0)
            {
                opDataType = Operator.LINT;
            }
            else if (cnIdent >= 2 && string.Compare(stIdent, "R", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(stIdent, "REAL", StringComparison.OrdinalIgnoreCase) == 0)
            {
                opDataType = Operator.REAL;
            }
            else if (cnIdent >= 2 && string.Compare(stIdent, "S", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(stIdent, "STRING", StringComparison.OrdinalIgnoreCase) == 0)
            {
                opDataType = Operator.STRING;
            }
            else if (cnIdent >= 2 && string.Compare(stIdent, "T", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(stIdent, "TIME", StringComparison.OrdinalIgnoreCase) == 0)
            {
                opDataType = Operator.TIME;
            }
            else if (cnIdent >= 2 && string.Compare(stIdent, "U", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(stIdent, "UINT", StringComparison.OrdinalIgnoreCase) == 0)
            {
                opDataType = Operator.UINT;
            }
            else if (cnIdent >= 2 && string.Compare(stIdent, "W", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(stIdent, "WORD", StringComparison.OrdinalIgnoreCase) == 0)
            {
                opDataType = Operator.WORD;
            }
            else if (cnIdent == 0)
            {
                // A line without identifiers is returned unchanged.
                return stLine;
            }
            else
            {
                // With no recognized type the last identifier is emitted as one more variable and
                // BOOL is assumed, so 'x y' becomes '\tx, y: BOOL;'.
                if (cnIdent >= 2)
                {
                    sb.Append(", ");
                }

                sb.Append(stIdent);
                opDataType = Operator.BOOL;
            }

            if (stHelp != null)
            {
                sb.AppendFormat(" AT {0}", stHelp);
            }

            sb.Append(": ");

            switch (opDataType)
            {
                case Operator.BOOL:
                    // BOOL: a numeric default of 0 gives FALSE and any other number TRUE; a
                    // ValueDefault token is copied verbatim.
                    if (tokenDefValue != null && tokenDefValue.Type == TokenType.Number)
                    {
                        if (scanner.GetTokenText(tokenDefValue) == "0")
                        {
                            sb.Append("BOOL := FALSE;");
                        }
                        else
                        {
                            sb.Append("BOOL := TRUE;");
                        }
                    }
                    else if (tokenDefValue != null && tokenDefValue.Type == TokenType.ValueDefault)
                    {
                        sb.AppendFormat("BOOL := {0};", scanner.GetTokenText(tokenDefValue));
                    }
                    else
                    {
                        sb.Append("BOOL;");
                    }
                    break;

                case Operator.DINT:
                    if (tokenDefValue != null)
                    {
                        sb.AppendFormat("DINT := {0};", scanner.GetTokenText(tokenDefValue));
                    }
                    else
                    {
                        sb.Append("DINT;");
                    }
                    break;

                case Operator.INT:
                    if (tokenDefValue != null)
                    {
                        sb.AppendFormat("INT := {0};", scanner.GetTokenText(tokenDefValue));
                    }
                    else
                    {
                        sb.Append("INT;");
                    }
                    break;

                case Operator.LINT:
                    if (tokenDefValue != null)
                    {
                        sb.AppendFormat("LINT := {0};", scanner.GetTokenText(tokenDefValue));
                    }
                    else
                    {
                        sb.Append("LINT;");
                    }
                    break;

                case Operator.REAL:
                    // REAL: an integer default gets '.0' appended, so 5 becomes 'REAL := 5.0;';
                    // float defaults are copied as they are.
                    if (tokenDefValue != null && tokenDefValue.Type == TokenType.Number)
                    {
                        sb.AppendFormat("REAL := {0}.0;", scanner.GetTokenText(tokenDefValue));
                    }
                    else if (tokenDefValue != null && tokenDefValue.Type == TokenType.FloatNumber)
                    {
                        sb.AppendFormat("REAL := {0};", scanner.GetTokenText(tokenDefValue));
                    }
                    else
                    {
                        sb.Append("REAL;");
                    }
                    break;

                case Operator.STRING:
                    // STRING: a number followed by a string gives 'STRING(n) := s', a lone number
                    // is taken as the length and a lone string as the initial value.
                    if (tokenDefValueMin != null && tokenDefValueMin.Type == TokenType.Number && tokenDefValue != null && tokenDefValue.Type == TokenType.String)
                    {
                        sb.AppendFormat("STRING({0}) := {1};", scanner.GetTokenText(tokenDefValueMin), scanner.GetTokenText(tokenDefValue));
                    }
                    else if (tokenDefValue != null && tokenDefValue.Type == TokenType.Number)
                    {
                        sb.AppendFormat("STRING({0});", scanner.GetTokenText(tokenDefValue));
                    }
                    else if (tokenDefValue != null && tokenDefValue.Type == TokenType.String)
                    {
                        sb.AppendFormat("STRING := {0};", scanner.GetTokenText(tokenDefValue));
                    }
                    else
                    {
                        sb.Append("STRING;");
                    }
                    break;

                case Operator.TIME:
                    // TIME: a plain number is read as milliseconds, so 100 becomes 'TIME :=
                    // T#100ms;'.
                    if (tokenDefValue != null && tokenDefValue.Type == TokenType.Number)
                    {
                        sb.AppendFormat("TIME := T#{0}ms;", scanner.GetTokenText(tokenDefValue));
                    }
                    else if (tokenDefValue != null && tokenDefValue.Type == TokenType.Identifier2)
                    {
                        sb.AppendFormat("TIME := {0};", scanner.GetTokenText(tokenDefValue));
                    }
                    else
                    {
                        sb.AppendFormat("TIME;");
                    }
                    break;

                case Operator.UINT:
                    if (tokenDefValue != null)
                    {
                        sb.AppendFormat("UINT := {0};", scanner.GetTokenText(tokenDefValue));
                    }
                    else
                    {
                        sb.Append("UINT;");
                    }
                    break;

                case Operator.WORD:
                    if (tokenDefValue != null)
                    {
                        sb.AppendFormat("WORD := {0};", scanner.GetTokenText(tokenDefValue));
                    }
                    else
                    {
                        sb.Append("WORD;");
                    }
                    break;
            }

            // Whatever follows the scanner's stop offset, trimmed and stripped of a leading '(*'
            // and trailing '*)', is appended after a tab as a '//' comment.
            string stComment = stLine.Substring(scanner.SourceOffset).Trim();
            if (stComment.StartsWith("(*"))
            {
                stComment = stComment.Substring(2);
            }
            if (stComment.EndsWith("*)"))
            {
                stComment = stComment.Substring(0, stComment.Length - 2);
            }
            if (stComment.Length > 0)
            {
                sb.AppendFormat("\t// {0}", stComment);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Determines whether QuickTip should remain open. Called when the mouse pointer has moved.
        /// </summary>
        /// <param name="syned">Instance of <see cref="SynEdControl" /></param>
        /// <param name="position">Position in buffer</param>
        /// <param name="quickTipData">(out) Instance of <see cref="QuickTipData" /></param>
        /// <param name="quickTipPosition">(out) Position in buffer for QuickTip</param>
        /// <returns>True if QuickTip should remain open</returns>
        public override bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition)
        {
            // The tip stays open only while the same analysis still finds tip data at the new
            // position.
            return GetQuickTipForPosition(syned, position, out quickTipData, out quickTipPosition);
        }

        /// <summary>
        /// Checks if we should display any quick-tip
        /// </summary>
        /// <param name="syned">Instance of <see cref="SynEdControl" /></param>
        /// <param name="position">Position in buffer</param>
        /// <param name="quickTipData">(out) Instance of <see cref="QuickTipData" /></param>
        /// <param name="quickTipPosition">(out) Position in buffer for QuickTip</param>
        /// <returns>True if QuickTip should be displayed</returns>
        private bool GetQuickTipForPosition(SynEdControl syned, int position, out QuickTipData quickTipData, out int quickTipPosition)
        {
            // Starts one character before position and moves back to the nearest token, then walks
            // backward counting ')' up and '(' down, with ';' ending the search; each '(' that
            // drives the count below zero is an enclosing call tried for tip data.
            int txtPos = position;
            position--;
            int nBracketCount = 0;
            int nLine = syned.Buffer.FindLineByOffset(position);
            if (nLine >= 0)
            {
                int nOffset = syned.Buffer.GetLineStartOffset(nLine);
                int nLineOffset = position - nOffset;
                Token token = syned.GetToken(nLine, nLineOffset);
                while (token == null && position >= 0)
                {
                    position--;
                    nLine = syned.Buffer.FindLineByOffset(position);
                    nLineOffset = position - syned.Buffer.GetLineStartOffset(nLine);
                    token = syned.GetToken(nLine, nLineOffset);
                }

                while (token != null)
                {
                    int nOffsetInBuffer = syned.Buffer.GetLineStartOffset(nLine) + token.Offset;
                    string curText = syned.Buffer.GetText(nOffsetInBuffer, token.Length);
                    if (curText == ")")
                    {
                        nBracketCount++;
                    }
                    else if (curText == "(")
                    {
                        nBracketCount--;
                        if (nBracketCount < 0)
                        {
                            // The instance path is taken right after the '('; an empty path or a
                            // bare '.' is not treated as a call.
                            if (GetInstancePath(syned, nOffsetInBuffer + token.Length, out string stInstancePath, out bool fParameter, out Token tokenDummy))
                            {
                                if (!string.IsNullOrEmpty(stInstancePath) && stInstancePath != ".")
                                {
                                    Guid guidObject = Guid.Empty;
                                    if (_textEditor is IECTextEditor editor)
                                    {
                                        guidObject = editor.ObjectGuid;
                                    }
                                    string stTxtBeforePos = syned.Buffer.GetText(nOffset, txtPos - nOffset);
                                    // The text from line start to the original position lets
                                    // FB_Init handling and structure initialization adjust the
                                    // path, and FB_Init paths take their tip from
                                    // GetQuickTipDataFBInit.
                                    bool isFB_Init = FB_InitInputsIntelliSenseBuilder.Instance.IsFunctionBlockWithFB_InitMethod(_textEditor, guidObject, ref stInstancePath, stTxtBeforePos);
                                    // If it is a struct with FB_Init members we are adjusting the path the same way as in IntelliSenseBuilder.AddFB_InitInputsIntelliSenseMembers
                                    NestedInitializationIntelliSenseBuilder.Instance.AdjustAccessPathInCaseOfStructureInitialization(_textEditor, guidObject, ref stInstancePath, stTxtBeforePos);
                                    ISignature signature = null;

                                    QuickTipData tipData = isFB_Init ? _textEditor.GetQuickTipDataFBInit(stInstancePath) : _textEditor.GetQuickTipData(stInstancePath, out signature);
                                    if (tipData != null)
                                    {
                                        quickTipData = tipData;
                                        // The tip is anchored at the start of the called name: the
                                        // '(' offset minus the path length, e.g. '(' at 10 after
                                        // 'Foo' gives 7.
                                        quickTipPosition = syned.Buffer.GetLineStartOffset(nLine) + token.Offset - stInstancePath.Length;
                                        return true;
                                    }
                                    // With no tip but a known signature the walk continues outward
                                    // so an enclosing call may supply the tip; with neither it
                                    // stops.
                                    if (signature == null)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (curText == ";")
                    {
                        //found ';' return false;
                        break;
                    }
                    token = GetNextToken(syned, token, ref nLine, false);
                }
            }
            // Failure leaves null data and position -1.
            quickTipData = null;
            quickTipPosition = -1;
            return false;
        }

        /// <summary>
        /// Opens a QuickTip for a provided position
        /// </summary>
        /// <param name="syned">Instance of <see cref="SynEdControl" /></param>
        /// <param name="position">Position in buffer for QuickTip</param>
        public override void QueryStartQuickTip(SynEdControl syned, int position)
        {
            if (GetQuickTipForPosition(syned, position, out QuickTipData tipData, out int tipPosition))
            {
                syned.DisplayQuickTip(tipData, tipPosition);
            }
        }

        private static int GetMatchesCount(IntelliSenseItem[] intellisenseItems, string preselection)
        {
            int nCount = 0;
            // Counts items whose MainText starts with the prefix, ignoring case, and stops at 2;
            // 'ab' against 'ABC', 'abd', 'x' stops on 'abd'. An empty prefix gives 0.
            if (preselection.Length > 0)
            {
                for (int i = 0; i < intellisenseItems.Length; i++)
                {
                    if (String.Compare(
                        intellisenseItems[i].MainText,
                        0,
                        preselection,
                        0,
                        preselection.Length,
                        StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        nCount++;
                        if (nCount > 1)
                        {
                            break;
                        }
                    }
                }
            }

            return nCount;
        }

        /// <summary>
        /// Gets if the string <paramref name="st"/> is a pragma keyword according to the IEC 61131-3.
        /// </summary>
        /// <param name="st">Check string</param>
        /// <returns>True when the string is a pragma keyword, otherwise false.</returns>
        public static bool IsPragmaKeyword(string st)
        {
            // Null returns false; otherwise the lookup in the static set ignores case.
            return (st != null) && s_pragmaKeywords.Contains(st);
        }
        #endregion
    }
}
