using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Extends specified range of text report line breaks and original start and end offset
    /// if necessary.
    /// </summary>
    internal class SnippetExtender
    {
        /// <summary>
        /// Kept so the scans can look at the first character of comment tokens.
        /// </summary>
        private readonly string _text;
        /// <summary>
        /// Token ranges in ascending offset order as the scanner yields them; IndexSearchBinary
        /// relies on this order.
        /// </summary>
        private readonly LList<Range> _parsed = new LList<Range>();

        public SnippetExtender(string text)
        {
            _text = text;
            IScanner2 scanner = (IScanner2)APEnvironment.LanguageModelMgr.CreateScanner(text, true,
                true, true, true);
            scanner.AllowMultipleUnderlines = true;
            scanner.Initialize(text);
            // Sentinel over offset -1 of kind Separator. A leftward scan that reaches the start of
            // the text stops here, as if a ';' preceded the span.
            _parsed.Add(new Range(-1, 1, TokenKind.Separator));
            TokenType tokenType;
            do
            {
                IToken sourceToken;
                tokenType = scanner.GetNext(out sourceToken);
                TokenKind tokenKind;
                switch (tokenType)
                {
                    // Both comment styles share one kind; the right-hand scans tell them apart
                    // later by the comment's first character.
                    case TokenType.MultiLineComment:
                    case TokenType.SingleLineComment:
                        tokenKind = TokenKind.Comment;
                        break;
                    case TokenType.Pragma:
                        tokenKind = TokenKind.Pragma;
                        break;
                    case TokenType.EndOfLine:
                        tokenKind = TokenKind.LineBreak;
                        break;
                    case TokenType.WhiteSpace:
                        tokenKind = TokenKind.WhiteSpace;
                        break;
                    case TokenType.Operator:
                        var op = scanner.GetOperator(sourceToken);
                        // Only ';' and ',' end a declaration or argument; every other operator
                        // counts as ordinary code.
                        if (op == Operator.Semicolon || op == Operator.Comma)
                            tokenKind = TokenKind.Separator;
                        else
                            tokenKind = TokenKind.Other;
                        break;
                    case TokenType.EndOfInput:
                        tokenKind = TokenKind.End;
                        break;
                    default:
                        tokenKind = TokenKind.Other;
                        break;
                }
                var newRange = new Range(sourceToken.SourceOffset, sourceToken.Length, tokenKind);
                _parsed.Add(newRange);
            }
            while (tokenType != TokenType.EndOfInput);
            // Extra End marker at the text length, after the scanner's own end token, so rightward
            // scans always meet a stopping token.
            _parsed.Add(new Range(text.Length, 1, TokenKind.End));
        }

        /// <summary>
        /// needToEnsureLineBreaks is only ever raised here and never cleared, so a caller can
        /// gather the flag over several spans. Example: a span ending after 'a : INT;' that is
        /// followed by ' // note' and a line break grows to the end of that line break.
        /// </summary>
        internal void ExtendDeclarationWithContext(int originalStartOffset, int originalLength,
            out int newStartOffset, out int newEndOffset, out int newLength,
            ref Boolean needToEnsureLineBreaks)
        {
            newStartOffset = TryToExtendDeclarationLeft(originalStartOffset);
            var originalEndOffset = originalStartOffset + originalLength;
            newEndOffset = TryToExtendDeclarationRight(originalEndOffset, ref needToEnsureLineBreaks);
            newLength = newEndOffset - newStartOffset;
        }

        /// <summary>
        /// Checks, if end has offset behind a comment
        /// </summary>
        private int TryToExtendDeclarationRight(int originalEndOffset, ref bool needToEnsureLineBreaks)
        {
            // When the span ends exactly on a token border, this finds the first token after the
            // span.
            var newEndOffsetIndex = IndexSearchBinary(originalEndOffset);
            Trace.Assert(_parsed[newEndOffsetIndex].MaxOffset > originalEndOffset);
            // Fallback end is the end of that whole token, so a range ending inside a token never
            // cuts it in half; a token that starts right at the end is left out.
            var simpleEndOfs = _parsed[newEndOffsetIndex].MinOffset == originalEndOffset
                ? originalEndOffset : _parsed[newEndOffsetIndex].MaxOffset;
            bool isSingleLineComment = false;
            // Skips whitespace and comments. A line break ends the scan, and the span then
            // includes any trailing comment and the break itself.
            for (var i = newEndOffsetIndex; ; ++i)
            {
                var entry = _parsed[i];
                switch (entry.TokenKind)
                {
                    case TokenKind.Comment:
                        // A comment starting with '/' is treated as single-line; only the last
                        // comment seen decides the flag.
                        isSingleLineComment = _text[entry.MinOffset] == '/';
                        break;
                    case TokenKind.LineBreak:
                        return entry.MaxOffset;
                    case TokenKind.WhiteSpace:
                        break;
                    default:
                        // Code follows on the same line, so the span keeps its plain end.
                        // needToEnsureLineBreaks is raised when the last comment passed was
                        // single-line.
                        needToEnsureLineBreaks |= isSingleLineComment;
                        return simpleEndOfs; 
                }
            }
        }

        /// <summary>
        /// Checks, whether start has offset behind a comment
        /// </summary>
        private int TryToExtendDeclarationLeft(int startOffset)
        {
            var newStartOffsetIndex = IndexSearchBinary(startOffset);
            Trace.Assert(_parsed[newStartOffsetIndex].MinOffset <= startOffset);
            var newStartOffset = _parsed[newStartOffsetIndex].MinOffset;
            var simpleStartOfs = newStartOffset;
            var behindPragmOfs = newStartOffset;
            var behindCommentOfs = newStartOffset;
            bool afterRealSeperator = false;
            int trackingBehindLineBreak = 0;
            for (var i = newStartOffsetIndex - 1; ; --i)
            {
                var entry = _parsed[i];
                switch (entry.TokenKind)
                {
                    case TokenKind.WhiteSpace:
                        continue;
                    case TokenKind.LineBreak:
                        afterRealSeperator = true;
                        ++trackingBehindLineBreak;
                        if (trackingBehindLineBreak <= 2)
                        {
                            // only the two line breaks nearest to the entry are taken into account,
                            // further empty lines above stay untouched
                            simpleStartOfs = entry.MaxOffset;
                        }
                        continue;
                    case TokenKind.Pragma:
                        behindPragmOfs = entry.MinOffset;
                        trackingBehindLineBreak = 0;
                        continue;
                    case TokenKind.Comment:
                        behindCommentOfs = entry.MinOffset;
                        trackingBehindLineBreak = 0;
                        continue;
                    case TokenKind.Separator:
                        if (afterRealSeperator)
                            newStartOffset = simpleStartOfs;
                        else
                            newStartOffset = behindCommentOfs;
                        if (behindPragmOfs < newStartOffset)
                            newStartOffset = behindPragmOfs;
                        return newStartOffset;
                    case TokenKind.Other:
                        break;
                    case TokenKind.End:
                        break;
                    default:
                        continue;
                }
                newStartOffset = simpleStartOfs;

                if (behindPragmOfs < simpleStartOfs)
                    newStartOffset = behindPragmOfs;

                if (behindCommentOfs < simpleStartOfs)
                    newStartOffset = behindCommentOfs;

                return newStartOffset;
            }
        }



        /// <summary>
        /// Checks, if end has offset behind a comment
        /// </summary>
        private int TryToExtendCallRight(int originalEndOffset, out int commapos, out bool containsComma, out bool needToEnsureLineBreaks)
        {
            // Works like the declaration variant, but it also reports where the first ',' or ';'
            // after the argument lies and whether one was met.
            var newEndOffsetIndex = IndexSearchBinary(originalEndOffset);
            Trace.Assert(_parsed[newEndOffsetIndex].MaxOffset >= originalEndOffset);
            var isSingleLineComment = false;
            int? commaStart = null;
            int? singleLineCommentEnd = null;
            // Whitespace is skipped, the first separator's start is remembered, and
            // singleLineCommentEnd holds the end of the latest comment of either style.
            for (var i = newEndOffsetIndex; ; ++i)
            {
                var entry = _parsed[i];
                switch (entry.TokenKind)
                {
                    case TokenKind.WhiteSpace:
                        break;
                    case TokenKind.Comment:
                        isSingleLineComment = _text[entry.MinOffset] == '/';
                        singleLineCommentEnd = entry.MaxOffset;
                        break;
                    case TokenKind.Separator:
                        if(commaStart == null)
                            commaStart = entry.MinOffset;
                        break;
                    // Line break: the span extends through the break, and commapos and
                    // containsComma report any separator met on the way. Example: in 'f(a, // c\n
                    // b)' the span 'a' grows to the end of the break, with commapos at the ','.
                    case TokenKind.LineBreak:
                        commapos = commaStart ?? originalEndOffset;
                        containsComma = commaStart != null;
                        needToEnsureLineBreaks = false;
                        return entry.MaxOffset;
                    // Code continues on the same line. Without a comment the end stays unchanged.
                    // A comment that ends before any separator is taken along, so 'a (*c*), b'
                    // grows to the end of '(*c*)'. A separator before the comment keeps the
                    // original end. In every branch here, containsComma is false and commapos is
                    // the original end.
                    default:
                        if (singleLineCommentEnd == null)
                        {
                            commapos = originalEndOffset;
                            containsComma = false;
                            needToEnsureLineBreaks = false;
                            return originalEndOffset; // We don't want to cut anything
                        }

                        if (commaStart == null)
                        {
                            commapos = originalEndOffset;
                            containsComma = false;
                            needToEnsureLineBreaks = isSingleLineComment;
                            return singleLineCommentEnd.Value;
                        }

                        if (singleLineCommentEnd.Value < commaStart)
                        {
                            commapos = originalEndOffset;
                            containsComma = false;
                            needToEnsureLineBreaks = isSingleLineComment;
                            return singleLineCommentEnd.Value;
                        }

                        commapos = originalEndOffset;
                        containsComma = false;
                        needToEnsureLineBreaks = false;
                        return originalEndOffset; // We don't want to cut anything

                }
            }
        }

        /// <summary>
        /// Checks, whether start has offset behind a comment
        /// </summary>
        private int TryToExtendCallLeft(int startOffset)
        {
            // Same leftward scan, with the same rules, as TryToExtendDeclarationLeft.
            var newStartOffsetIndex = IndexSearchBinary(startOffset);
            Trace.Assert(_parsed[newStartOffsetIndex].MinOffset <= startOffset);
            var newStartOffset = _parsed[newStartOffsetIndex].MinOffset;
            var simpleStartOfs = newStartOffset;
            var behindPragmOfs = newStartOffset;
            var behindCommentOfs = newStartOffset;
            bool afterRealSeperator = false;
            int trackingBehindLineBreak = 0;
            for (var i = newStartOffsetIndex - 1; ; --i)
            {
                var entry = _parsed[i];
                switch (entry.TokenKind)
                {
                    case TokenKind.WhiteSpace:
                        continue;
                    case TokenKind.LineBreak:
                        afterRealSeperator = true;
                        ++trackingBehindLineBreak;
                        if (trackingBehindLineBreak <= 2)
                        {
                            // only the two line breaks nearest to the entry are taken into account,
                            // further empty lines above stay untouched
                            simpleStartOfs = entry.MaxOffset;
                        }
                        continue;
                    case TokenKind.Pragma:
                        behindPragmOfs = entry.MinOffset;
                        trackingBehindLineBreak = 0;
                        continue;
                    case TokenKind.Comment:
                        behindCommentOfs = entry.MinOffset;
                        trackingBehindLineBreak = 0;
                        continue;
                    case TokenKind.Separator:
                        if (afterRealSeperator)
                            newStartOffset = simpleStartOfs;
                        else
                            newStartOffset = behindCommentOfs;
                        if (behindPragmOfs < newStartOffset)
                            newStartOffset = behindPragmOfs;
                        return newStartOffset;
                    case TokenKind.Other:
                        break;
                    case TokenKind.End:
                        break;
                    default:
                        continue;
                }
                newStartOffset = simpleStartOfs;

                if (behindPragmOfs < simpleStartOfs)
                    newStartOffset = behindPragmOfs;

                if (behindCommentOfs < simpleStartOfs)
                    newStartOffset = behindCommentOfs;

                return newStartOffset;
            }
        }

        /// <summary>
        /// Call-argument counterpart of ExtendDeclarationWithContext. Here needToEnsureLineBreaks
        /// is an out value set by the right-hand scan, not accumulated across calls.
        /// </summary>
        internal void ExtendCallWithContext(int originalStartOffset, int originalLength,
            out int newStartOffset, out int newEndOffset, out int newLength, out int commapos, out Boolean containsComma,
            out Boolean needToEnsureLineBreaks)
        {
            newStartOffset = TryToExtendCallLeft(originalStartOffset);
            var originalEndOffset = originalStartOffset + originalLength;
            newEndOffset = TryToExtendCallRight(originalEndOffset, out commapos, out containsComma, out needToEnsureLineBreaks);
            newLength = newEndOffset - newStartOffset;
        }

        /// <summary>
        /// Token classes the scans distinguish. Other stops a scan, and End marks the text end.
        /// </summary>
        internal enum TokenKind
        {
            WhiteSpace = 1,
            LineBreak,
            Pragma,
            Comment,
            Separator,
            Other,
            End
        };

        /// <summary>
        /// Where an offset lies relative to a Range: before it, inside it, or at or after its end.
        /// </summary>
        internal enum RangeMatch
        {
            ToSmall,
            Match,
            ToBig
        }

        /// <summary>
        /// Half-open token span [MinOffset, MaxOffset). Only End ranges may be empty, and MinOffset
        /// -1 is allowed for the leading sentinel.
        /// </summary>
        internal struct Range
        {
            internal readonly int MinOffset;
            internal readonly int MaxOffset;
            internal readonly int Length;
            internal readonly TokenKind TokenKind;

            internal Range(int minOffset, int length, TokenKind tokenType)
            {
                MinOffset = minOffset;
                Length = length;
                MaxOffset = minOffset + length;
                TokenKind = tokenType;

                Trace.Assert(length > 0 || tokenType == TokenKind.End);
                Trace.Assert(minOffset >= -1);
                // Ensures MaxOffset cannot overflow int.
                Trace.Assert(int.MaxValue - Length > minOffset);
                Trace.Assert(MaxOffset > minOffset || (tokenType == TokenKind.End && MaxOffset == minOffset));
            }

            internal RangeMatch Compare(int offset)
            {
                if (offset < MinOffset)
                    return RangeMatch.ToSmall;
                if (offset >= MaxOffset)
                    return RangeMatch.ToBig;
                return RangeMatch.Match;
            }
        }

        /// <summary>
        /// Searches every range, sentinels included.
        /// </summary>
        internal int IndexSearchBinary(int startOffset)
        {
            return IndexSearchBinary(startOffset, 0, _parsed.Count - 1);
        }

        /// <summary>
        /// Binary search over ranges that are sorted and do not overlap. It returns the index of
        /// the range holding the offset, or the nearest index where the search halts. When the
        /// offset lies before the range it examines, it narrows the search toward lower indexes.
        /// </summary>
        private int IndexSearchBinary(int startOffset, int min, int max)
        {
            // Example with ranges sentinel, [0,3) 'abc', [3,4) ';', [4,4) End and [4,5) End,
            // searching offset 3. Middle index 2 matches, so max becomes 2. Index 1 is ToBig, so
            // min becomes 1. Index 1 is ToBig again with min equal to it, so index 2, the ';', is
            // returned.
            while (min < max)
            {
                var currentIndex = (min + max) / 2;
                var entry = _parsed[currentIndex];
                var match = entry.Compare(startOffset);
                if (match == RangeMatch.Match)
                {
                    if (max == currentIndex)
                        return currentIndex;
                    max = currentIndex;
                }
                else if (match == RangeMatch.ToBig)
                {
                    // An offset at or past the end of the lowest candidate belongs to the next
                    // range.
                    if (min == currentIndex)
                        return currentIndex + 1;
                    min = currentIndex;
                }
                else
                    max = currentIndex;
            }
            return min;
        }

        /// <summary>
        /// Returns the larger of two optional values, treating null as absent; the result is null
        /// only when both are null.
        /// </summary>
        private static int? MaxValueNullable(int? a, int? b)
        {
            if (a == null)
                return b;
            if (b == null)
                return a;
            return Math.Max(a.Value, b.Value);
        }
    }
}
