using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// Builds the code snippet text for cross-reference entries, either from the textual source
    /// line or from the assignment expression at the access position.
    /// </summary>
    public sealed class TextualCodeSnippetProvider
    {
        /********************************************************************************************************/
        //   Singleton 
        private static TextualCodeSnippetProvider s_Instance;

		private TextualCodeSnippetProvider()
		{
		}

        internal static TextualCodeSnippetProvider Instance
        {
            get
            {
                // Lazy creation without locking; the instance is expected to be used from one
                // thread.
                if (s_Instance == null)
                {
                    s_Instance = new TextualCodeSnippetProvider();
                }
                return s_Instance;
            }
        }
        /********************************************************************************************************/

        private const int MAX_WIDTH = 40;

        /// <summary>
        /// maximum number of characteres per code snippet
        /// </summary>
        private int _iMaxWidth = MAX_WIDTH;

        internal int MaxWidth
        {
            get
            {
                return _iMaxWidth;
            }
            set
            {
                _iMaxWidth = value;
                // Widths below 20 are raised to 20, which keeps the truncation windows from
                // becoming too small to hold the match and its ellipses.
                if (_iMaxWidth < 20)
                {
                    _iMaxWidth = 20;
                }
            }
        }

        /// <summary>
        /// Returns the snippet without width truncation; any failure, or an assignment with errors,
        /// yields "-".
        /// </summary>
        internal string GetPlainCompleteCodeSnippet(ICrossReferenceNode node)
        {
            string returnMe = "-";
            try
            {
                if (HasTextualEditor(node.ProjectHandle, node.ObjectGuid))
                {
                    returnMe = RetrieveContentString(node);
                }
                else
                {
                    IPreCompileContext context = null;
                    // Objects without a textual editor are looked up through the language model so
                    // assignments can be shown as left side, operator and right side.
                    IExprement exprem = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(node.AccessInfo.Position, WhatToFind.FindDataReferences, out context);
                    if (exprem is IAssignmentExpression)
                    {
                        string prefix; string match; string suffix;
                        if (GetSnippetForAssignmentExpression(node, exprem, out prefix, out match, out suffix))
                        {
                            returnMe = prefix + match + suffix;
                        }
                    }
                    else
                    {
                        returnMe = RetrieveContentString(node);
                    }
                }
            } 
            catch
            {
                returnMe = "-";
            }
            return returnMe;
        }

        /// <summary>
        /// formats the textual code snippet of a node so it fits into the available width.
        /// </summary>
        /// <param name="node">the node that specifies the textual representation</param>
        /// <param name="highlightPosition">offset within the string to highlight</param>
        /// <param name="highlightLength">length of the range to highlight</param>
        /// <returns>the FormattedString instance</returns>
        internal FormattedString GetCodeSnippetFormatted(ICrossReferenceNode node, int highlightPosition, int highlightLength)
        {
            // Stays null on any failure or empty content and is then replaced by "-" below, so
            // callers never get null.
            FormattedString formatString = null;
            try
            {
                // get the string only from the textual editor
                if (HasTextualEditor(node.ProjectHandle, node.ObjectGuid))
                {
                    string stPrefix; string stMatch; string stSuffix;
                    if (SplitLine(RetrieveContentString(node), node.PositionOffset, node.Length, out stPrefix, out stMatch, out stSuffix))
                    {
                        // check the total length to reduce the string to the necessary part.
                        TruncateIfNecessary(highlightPosition, highlightLength, ref stPrefix, ref stMatch, ref stSuffix, MaxWidth);
                        formatString = FormattedString.CreateInstance(stPrefix, stMatch, stSuffix);
                    }
                }
                else
                {
                    // check matches that are assignment experiments for presentation form <leftSide> <operator> <rightSide>
                    IPreCompileContext context = null;
                    IExprement exprem = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(node.AccessInfo.Position,
                                                                                                      WhatToFind.FindDataReferences,
                                                                                                      out context);
                    if (exprem is IAssignmentExpression)
                    {
                        string stPrefix; string stMatch; string stSuffix;
                        if (GetSnippetForAssignmentExpression(node, exprem, out stPrefix, out stMatch, out stSuffix))
                        {
                            // check the total length to reduce the string to the necessary part.
                            TruncateIfNecessary(highlightPosition, highlightLength, ref stPrefix, ref stMatch, ref stSuffix, MaxWidth);
                            formatString = FormattedString.CreateInstance(stPrefix, stMatch, stSuffix);
                        }
                    }
                    else
                    {
                        // standard treatment
                        string stPrefix; string stMatch; string stSuffix;
                        if (SplitLine(RetrieveContentString(node), node.PositionOffset, node.Length, out stPrefix, out stMatch, out stSuffix))
                        {
                            // check the total length to reduce the string to the necessary part.
                            TruncateIfNecessary(highlightPosition, highlightLength, ref stPrefix, ref stMatch, ref stSuffix, MaxWidth);
                            formatString = FormattedString.CreateInstance(stPrefix, stMatch, stSuffix);
                        }
                    }
                }
            }
            catch
            {
            }

            if (formatString == null)
            {
                 formatString = FormattedString.CreateInstance("-");
            }
            return formatString;
        }

        /// <summary>
        /// returns pretty-printed content string of the assignment experiment
        /// </summary>
        /// <param name="node">the cross reference node</param>
        /// <param name="experiment">the assignment expression</param>
        /// <param name="prefix">the part before the match</param>
        /// <param name="match">the matching part</param>
        /// <param name="suffix">the part after the match</param>
        /// <returns>false if the expression contains errors</returns>
        private Boolean GetSnippetForAssignmentExpression(ICrossReferenceNode node, IExprement experiment, out string prefix, out string match, out string suffix)
        {
            IAssignmentExpression assignmentExperiment = (IAssignmentExpression)experiment;
            IExpression leftSide = assignmentExperiment.LValue;
            IExpression rightSide = assignmentExperiment.RValue;

            // The marker text is checked before touching the sides, because an erroneous
            // expression may have a null side.
            if (assignmentExperiment.ToString().Contains("!!!'ERROR'!!!"))
            {
                // chances are that leftSide or rightSide of the experiment are null
                prefix = match = suffix = null;
                return false;
            }

            if (node.AccessInfo.Access == AccessFlag.AF_Write)
            {
                string representation = leftSide.ToString();
                // For writes the node offset is taken inside the left side's text; an offset
                // beyond that text makes Substring throw, and the callers turn that into "-".
                prefix = representation.Substring(0, node.PositionOffset);
                match = representation.Substring(node.PositionOffset);
                // The suffix rebuilds the assignment as "<operator> <right side>" with single
                // spaces, independent of the source formatting.
                suffix = " " + GetAssignOpStringRepresentation(assignmentExperiment.KindOf) + " " + rightSide;
            }
            else
            {
                string representation = experiment.ToString();
                // Read accesses show the whole expression, cut at the front to keep its end.
                // Example: MaxWidth 40 and a 55-character expression give the ellipsis plus the
                // last 39 characters, 40 in total.
                if (_iMaxWidth < representation.Length)
                {
                    string first = "…";
                    int rest = _iMaxWidth - first.Length;
                    representation = first + representation.Substring(representation.Length - rest, rest);
                }
                prefix = suffix = string.Empty;
                match = representation;
            }
            return true;
        }
        
        private string GetAssignOpStringRepresentation(Operator op)
        {
            string returnMe = null;
            switch (op)
            {
                case Operator.Assignment:
                    returnMe = ":=";
                    break;
                case Operator.AssignmentWithFormalCall:
                    returnMe = "=>";
                    break;
                case Operator.SAssignment:
                    returnMe = "S=";
                    break;
                case Operator.RAssignment:
                    returnMe = "R=";
                    break;
                case Operator.ReferenceAssignment:
                    returnMe = "REF=";
                    break;
                case Operator.ReverseAssignment:
                    returnMe = "=:";
                    break;
                default:
                    // Operators without a known symbol fall back to the enum name so the snippet
                    // still shows something.
                    returnMe = op.ToString();
                    break;
            }
            return returnMe;
        }


        private static string RetrieveContentString(ICrossReferenceNode node)
        {
            IObject realObject = APEnvironment.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid).Object;
            
            // The node position is passed by reference and may be moved by GetContentString; the
            // node itself is not changed.
            long lOffset = node.Position;
            int iOffset = 0;
            return realObject.GetContentString(ref lOffset, ref iOffset, false);
        }
        
        /// <summary>
        /// limits the string of an unformatted data based on the match offset of the crossref node.
        /// </summary>
        /// <param name="stLine">string to limit and split</param>
        /// <param name="matchOffset">offset of the match</param>
        /// <param name="matchLength">length of the match</param>
        /// <param name="stPrefix">the part of the string that goes before the match</param>
        /// <param name="stMatch">the matching part of the string</param>
        /// <param name="stSuffix">the part of the string afte the match</param>
        private static bool SplitLine(string stLine, int matchOffset, int matchLength, out string stPrefix, out string stMatch, out string stSuffix)
        {
            // Empty or null content gives no snippet. Otherwise offset and length must lie within
            // the line or Substring throws.
            if (string.IsNullOrEmpty(stLine))
            {
                stPrefix = null;
                stMatch = null;
                stSuffix = null;
                return false;
            }

            stPrefix = stLine.Substring(0, matchOffset);
            stMatch = stLine.Substring(matchOffset, matchLength);
            stSuffix = stLine.Substring(matchOffset + matchLength);
            return true;
        }

        /// <summary>
        /// Reduces the length of the code snippet according to the available space. If the total available
        /// width is too small the string will be truncated.
        /// Description of the algorithm see SCAD-1769.
        /// 1. All matches fit, prefix and/or suffix truncated if necessary
        /// 2. all matches don’t fit.
        ///  2.1: match does not contain match at is truncated at its end.
        ///  2.2: match contains match: Truncate match at front and end. Prefix and suffix are truncated as needed to fit and enable to match to get displayed centered.
        /// 3. In case of truncation prefix and/or suffix are all replacing the first/last characters with "…"
        /// </summary>
        /// <param name="stringToKeepOffset">Offset of the string that must not be truncated relative to the begin of the entry (start of prefix)</param>
        /// <param name="stringToKeepLength">Length of the string that must not be truncated.</param>
        /// <param name="stPrefix">In/OUT field: prefix string.</param>
        /// <param name="stMatch">In/OUT field: match string</param>
        /// <param name="stSuffix">In/OUT field: suffix string.</param>
        /// <param name="targetWidth">Available width in characters.</param>
        public static void TruncateIfNecessary(int stringToKeepOffset, int stringToKeepLength, ref string stPrefix, ref string stMatch, ref string stSuffix, int targetWidth)
        {
            const string truncationMark = "…";

            // return if prefix, match and suffix fit into the target width.
            int currentWidth = stPrefix.Length + stMatch.Length + stSuffix.Length;
            // Nothing is cut when the three parts together fit; all three strings must be non-null
            // here or Length throws.
            if (targetWidth >= currentWidth)
            {
                return;
            }

            int startOfFinalString = 0;
            int lengthOfFinalString = 0;
            // Case 1: the kept range plus one trailing ellipsis fits, so the window starts at 0
            // and keeps targetWidth minus one character. Example: width 40, keep offset 10 length
            // 5 gives 10+5+1 < 40, so the window is characters 0 to 38 and the suffix gets the
            // ellipsis.
            if (stringToKeepOffset + stringToKeepLength + truncationMark.Length < targetWidth)
            {
                // EXAMPLES see SCAD-1769
            
                // 1. Mark string from the beginning until one ellipsis.
                startOfFinalString = 0;
                lengthOfFinalString = targetWidth - truncationMark.Length;
            }
            else if (currentWidth - stringToKeepOffset + truncationMark.Length <= targetWidth)
            {
                // 2. Mark string till the end; the ellipsis goes at the beginning of the string.
                lengthOfFinalString = targetWidth - truncationMark.Length;
                // Case 2: the window is anchored at the end of the text so only a leading ellipsis
                // is needed. Example: currentWidth 60, targetWidth 40 gives start 21 and length
                // 39, ending exactly at 60.
                startOfFinalString = currentWidth - targetWidth + truncationMark.Length;
            }
            else 
            {
                // 3. middle of the truncated string is the middle of the match.
                // there are no ellipsis needed if matched part is longer than targetWidth - truncationMarkLength.
                int rest = targetWidth - stringToKeepLength - 2 * truncationMark.Length;
                startOfFinalString = stringToKeepOffset - rest/2;
                lengthOfFinalString = targetWidth - 2 * truncationMark.Length;
            }

            // cut suffix
            int startCut; int lengthCut;
            // The suffix is cut first while stPrefix and stMatch still have their original
            // lengths, because its absolute start is computed from them; cutting the prefix or
            // match first would shift that start.
            if (IntersectAndCut(ref stSuffix, stPrefix.Length + stMatch.Length , startOfFinalString, lengthOfFinalString, out startCut, out lengthCut))
            {
                // The ellipsis is appended only when the kept part of the suffix stops short of
                // the end of the full text. If the suffix lies wholly outside the window it
                // becomes empty and gets the ellipsis as well.
                if (startCut + lengthCut != currentWidth)
                {
                    stSuffix = stSuffix + truncationMark;
                }
            }
            // cut match
            int startMatch; int lengthMatch;
            // The match is cut without a mark; it is placed relative to the unmodified prefix
            // length, so the prefix must still be uncut here.
            IntersectAndCut(ref stMatch, stPrefix.Length, startOfFinalString, lengthOfFinalString, out startMatch, out lengthMatch);
            // cut prefix
            if (IntersectAndCut(ref stPrefix, 0, startOfFinalString, lengthOfFinalString, out startCut, out lengthCut))
            {
                // A leading ellipsis is added only when the kept part does not start at the
                // beginning of the text. A prefix wholly outside the window yields startCut 0, so
                // it is emptied without a mark.
                if (startCut != 0)
                {
                    stPrefix = truncationMark + stPrefix;
                }
            }
        }

        /// <summary>
        /// Binary cut operation. Tests weather there is an intersection of the part and the final string.
        /// if there is an intersection the part is cut at front and rear according to the overlap. If this 
        /// was performed true is returned. Thisfor the caller may check it against the original part length 
        /// to find out weather there was an actual modification of the part.
        /// </summary>
        /// <param name="currentPart">part to cut</param>
        /// <param name="currentPartStartPosition">startposition of the part</param>
        /// <param name="finalStringStart">final startpos</param>
        /// <param name="finalStringLength">final length</param>
        /// <param name="finalPartStart">the start position of latched part</param>
        /// <param name="finalPartLength">the length of the latched part</param>
        /// <returns>true if the part was modified</returns>
        private static bool IntersectAndCut(ref string currentPart, int currentPartStartPosition, int finalStringStart, int finalStringLength, out int finalPartStart, out int finalPartLength)
        {
            if (Intersect(currentPartStartPosition, currentPart.Length, finalStringStart, finalStringLength, out finalPartStart, out finalPartLength))
            {
                if (finalPartLength != currentPart.Length)
                {
                    // The cut is taken from the part's local coordinates, so the absolute
                    // intersection start is shifted by the part's own start position.
                    currentPart = currentPart.Substring(finalPartStart - currentPartStartPosition, finalPartLength);
                    return true;
                }
            }
            else
            {
                // A part with no overlap, including an empty part, is replaced by an empty string
                // and reported as modified.
                currentPart = string.Empty;
                return true;
            }
            return false;
        }

        /// <summary>
        /// returns the intersection of two number sequences sequences. if the sequences do not intersect
        /// intersection will be 0.
        /// </summary>
        /// <param name="startA">beginning of the first sequence</param>
        /// <param name="lenA">length of the first sequence</param>
        /// <param name="startB">beginning of the second sequence</param>
        /// <param name="lenB">length of the second sequence</param>
        /// <param name="startFinal">first number of intersection</param>
        /// <param name="lenFinal">length of intersection</param>
        /// <returns>true of there is an intersection which is longer than 0 chars</returns>
        public static bool Intersect(int startA, int lenA, int startB, int lenB, out int startFinal, out int lenFinal)
        {
            // Empty or negative lengths never intersect.
            if (lenA <= 0 || lenB <= 0)
            {
                startFinal = 0;
                lenFinal = 0;
                return false;
            }

            // The intersection is the later start up to the earlier end. Example: [5,15) and
            // [10,30) give start 10, length 5; touching ranges give length 0 and false.
            startFinal = startA < startB ? startB : startA;
            int endFinal = startA + lenA > startB + lenB ? startB + lenB : startA + lenA;
            lenFinal = Math.Max(0, endFinal - startFinal);
            return lenFinal > 0;
        }

        // *********************
        // ***   helper      ***
        // *********************

        /// <summary>
        /// indentifies if an object is covered by a textual editor of a certain language.
        /// </summary>
        private static Boolean HasTextualEditor(int iProjectHandle, Guid gdObject)
        {
            // An object that cannot be read is treated as having no textual editor.
            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdObject);
            if (metaObj == null)
            {
                return false;
            }

            POUObject.IPOUObject pouObj = metaObj.Object as POUObject.IPOUObject;
            if (pouObj != null)
            {
                // Only ST implementations count as textual for these object kinds; other languages
                // go through the expression path.
                return pouObj.Implementation is STObject.ISTImplementationObject;
            }

            MethodObject.IPOUMethodObject methodObj = metaObj.Object as MethodObject.IPOUMethodObject;
            if (methodObj != null)
            {
                return methodObj.Implementation is STObject.ISTImplementationObject;
            }

            ActionObject.IActionObject actionObj = metaObj.Object as ActionObject.IActionObject;
            if (actionObj != null)
            {
                return actionObj.Implementation is STObject.ISTImplementationObject;
            }

            TransitionObject.ITransitionObject transitionObj = metaObj.Object as TransitionObject.ITransitionObject;
            if (transitionObj != null)
            {
                return transitionObj.Implementation is STObject.ISTImplementationObject;
            }

            PropertyObject.IPropertyAccessorObject paObj = metaObj.Object as PropertyObject.IPropertyAccessorObject;
            if (paObj != null)
            {
                return paObj.Implementation is STObject.ISTImplementationObject;
            }
            // Objects of any other kind are treated as textual, so their content string is split
            // directly.
            return true;
        }

    }
    /// <summary>
    /// represents a combined string usefull for string manipulations in WinForms
    /// </summary>
    internal interface IFormattedStringToken
    {
        /// <summary>
        /// indicates weath the token has a string representation
        /// </summary>
        bool HasStringRepresentation { get; }

        /// <summary>
        /// draws the token
        /// </summary>
        /// <param name="g">GDI-Graphics</param>
        /// <param name="bounds">area to draw at</param>
        /// <param name="font">font to draw (given by reference)</param>
        /// <param name="foreColor">color to draw (given by reference)</param>
        /// <param name="flags">Text formatting flags</param>
        void DrawText(Graphics g, ref Rectangle bounds, ref Font font, ref Color foreColor, TextFormatFlags flags);

        int[] MeasureString(ref Font font);
    }

    /// <summary>
    /// Specifies which parts of a cross reference entry are considered by the textual filter.
    /// </summary>
    [Flags]
    internal enum ECrossRefTextualFilter : uint
    {
        /// <summary>
        /// No flags are set
        /// </summary>
        None = 0,
        /// <summary>
        /// the symbol
        /// </summary>
        Symbol = (1 << 0),
        /// <summary>
        /// containing pou
        /// </summary>
        POU = (1 << 1),
        /// <summary>
        /// variable
        /// </summary>
        Variable = (1 << 2),
        /// <summary>
        /// read write access
        /// </summary>
        Access = (1 << 4),
        /// <summary>
        /// type of the variable
        /// </summary>
        Type = (1 << 5),
        /// <summary>
        /// assignment of representation to topological appearance
        /// </summary>
        Address = (1 << 6),
        /// <summary>
        /// the path decl:<POU name> impl:<POU name> ...
        /// </summary>
        Object = (1 << 7),
        /// <summary>
        /// context like declaration, implementation, body, inline…
        /// </summary>
        Context = (1 << 8),
        /// <summary>
        /// all flags
        /// </summary>
        All = Symbol | POU | Variable | Access | Type | Address | Object | Context
    }

    internal interface IUptoDateTest
    {
        bool IsUpToDate();
    }

    internal delegate void ConstructionDone();

    internal delegate void SearchDone(CrossRefNode[] rootNodes);

    internal delegate void SearchCancelled();

    internal delegate void Cancelled();

    internal delegate void ProgressUpdated();

    internal delegate ICrossReferenceNode[] SearchFunction(CrossReferenceSearchRequest request);
}
