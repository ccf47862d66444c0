/*
 * Colors text in a diff view line by line: a callback reports each line's diff and accept state,
 * and HandleToken turns that into one of the DIFF_* token ids. When UseStandardTokenMarkers is
 * set, the id it was given is kept instead. Tokens containing spaces or tabs are split into
 * one-character tokens, so whitespace gets its own id and is not highlighted. Editing aids such as
 * indentation, bracket matching, IntelliSense and quick tips are overridden as no-ops that report
 * nothing handled.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.IECTextEditor
{
    class DiffTokenMarker : AbstractTokenMarker
    {
        /// <summary>
        /// Token ids this marker hands to the token handler in place of the incoming id for lines
        /// the callback reports as differing.
        /// </summary>
        public const byte DIFF_ADDED = 50;
        public const byte DIFF_CHANGED = 51;
        public const byte DIFF_DELETED = 52;

        private readonly TextDiffCallbackHandler _textDiffCallback;

        internal DiffTokenMarker(TextDiffCallbackHandler textDiffCallback)
        {
            // A null callback is rejected at construction, because HandleToken calls it for every
            // token.
            _textDiffCallback = textDiffCallback ?? throw new ArgumentNullException(nameof(textDiffCallback));
        }

        /// <summary>
        /// When true, the incoming token id passes through unchanged and the diff state is not
        /// applied, though the callback is still invoked.
        /// </summary>
        internal bool UseStandardTokenMarkers { get; set; }

        public override bool AfterKeyDown(SynEdControl syned, System.Windows.Forms.KeyEventArgs e)
        {
            return false;
        }

        public override bool AfterUserInput(SynEdControl control, char ch)
        {
            return false;
        }

        public override string AutoIndent(SynEdControl control, int nLine)
        {
            return string.Empty;
        }

        public override bool BeforeUserInput(SynEdControl control, char ch)
        {
            return false;
        }

        public override void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength)
        {
            // Reports no matching bracket, with offset -1 and length 0.
            nBracketOffset = -1;
            nBracketLength = 0;
        }

        public override Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken)
        {
            nLineToken = -1;
            return null;
        }

        public override int GetIndentForLine(SynEdControl control, int nLine)
        {
            return 0;
        }

        public override bool OpenIntellisenseOnUserInput(SynEdControl syned)
        {
            return false;
        }

        public override bool ReplaceIntelliSenseToken(SynEdControl control, Token token)
        {
            return false;
        }

        protected override void HandleToken(ITokenHandler tokenHandler, byte nId, int nLine, string stLine, int nLineOffset, int nLength, Graphics graphics)
        {
            DiffState diffState;
            AcceptState acceptState;
            // The states describe the whole line, so every token on that line gets the same diff
            // coloring.
            _textDiffCallback(nLine, out diffState, out acceptState);

            if (!UseStandardTokenMarkers)
            {
                nId = HandleToken_GetDiffTokenMarker(nId, diffState, acceptState);
            }

            // Whitespace shall not be highlighted,
            // so we test if the token contains any
            if (stLine.IndexOf(' ', nLineOffset, nLength) >= 0 || stLine.IndexOf('\t', nLineOffset, nLength) >= 0)
            {
                // There is at least one whitespace character
                // so we walk the token one character at a time
                // and output whitespace token for " " and "\t"
                // in case we find any.
                for (int lineOffset = nLineOffset; lineOffset < nLineOffset + nLength; lineOffset++)
                {
                    // For a token "a b" at offset 4 with length 3, this emits the id at 4,
                    // WHITESPACE at 5 and the id at 6, each one character long.
                    switch (stLine[lineOffset])
                    {
                        case '\t':
                            tokenHandler.HandleToken(
                                Token.TAB,
                                lineOffset,
                                1,
                                graphics, null);
                            break;
                        case ' ':
                            tokenHandler.HandleToken(
                                Token.WHITESPACE,
                                lineOffset,
                                1,
                                graphics, null);
                            break;
                        default:
                            tokenHandler.HandleToken(
                                nId,
                                lineOffset,
                                1,
                                graphics);
                            break;
                    }
                }
            }
            else if (nLength > 0)
            {
                // Tokens without whitespace are passed on whole. A zero-length token is dropped,
                // since IndexOf finds nothing in an empty range.
                tokenHandler.HandleToken(
                    nId,
                    nLineOffset,
                    nLength,
                    graphics);
            }
        }

        /// <summary>
        /// Matching lines keep nId. Otherwise Inserted maps to DIFF_DELETED when acceptState is
        /// Right and to DIFF_ADDED for any other state, while Deleted maps the opposite way around
        /// Left. Replaced always maps to DIFF_CHANGED, and any other diff state keeps nId. For
        /// example, an inserted line with acceptState Right is drawn as deleted.
        /// </summary>
        private static byte HandleToken_GetDiffTokenMarker(byte nId, DiffState diffState, AcceptState acceptState)
        {
            if (acceptState != AcceptState.Matching)
            {
                switch (diffState)
                {
                    case DiffState.Inserted:
                        if (acceptState == AcceptState.Right)
                        {
                            nId = DIFF_DELETED;
                        }
                        else
                        {
                            nId = DIFF_ADDED;
                        }
                        break;
                    case DiffState.Replaced:
                        nId = DIFF_CHANGED;
                        break;
                    case DiffState.Deleted:
                        if (acceptState == AcceptState.Left)
                        {
                            nId = DIFF_ADDED;
                        }
                        else
                        {
                            nId = DIFF_DELETED;
                        }
                        break;
                }
            }
            return nId;
        }

        public override bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition)
        {
            return false;
        }

        public override void QueryStartQuickTip(SynEdControl syned, int position)
        {
        }
    }
}
