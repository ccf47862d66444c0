using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel.Design;
using System.Windows.Forms;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObjectAP;

namespace PELTELOR.ELREVIA.LadderEditor
{
    #region ITextMeasurementService

    internal class TextMeasurementService : ITextMeasurementService
    {
        private readonly CharSizeCache _charSizeCache;
        private readonly float _maxCharWidth;

        /// <summary>
        /// Measuring the alphabet and digits first fills the cache, so the line height, average and
        /// maximum char width below are computed from a non-empty set of sizes.
        /// </summary>
        public TextMeasurementService(Graphics g, Font font)
        {
            _charSizeCache = new CharSizeCache(g, font);
            // The outputs of this warm-up call are discarded; only the cache side effect matters.
            string[] _; float __, ___; // just to cache chars
            FitText("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", null, null, null, out _, out __, out ___);

            LineHeight = _charSizeCache.GetLineHeight();
            AverageCharWidth = _charSizeCache.GetAverageCharWidth();
            _maxCharWidth = _charSizeCache.GetMaxCharWidth();
        }

        #region Nested types

        /// <summary>
        /// Caches one size per character, measured once with the Graphics and Font given at
        /// construction.
        /// </summary>
        private sealed class CharSizeCache
        {
            private readonly Graphics _g;
            private readonly Font _font;

            private readonly Dictionary<char, SizeF> _charSizes =
                new Dictionary<char, SizeF>();

            public CharSizeCache(Graphics g, Font font)
            {
                _g = g;
                _font = font;
            }

            /// <summary>
            /// Measures the input character with the proportional font used in the editor.
            /// Returns the width of the character. The measured size is cached per character.
            /// Since the used measuring algorithm is not very precise, the measured width is adapted a little bit.
            /// </summary>
            /// <param name="c">The character to be measured.</param>
            /// <returns>The width of the input character.</returns>
            public float GetWidth(char c)
            {
                if (!_charSizes.TryGetValue(c, out var charSize))
                {
                    // A run of 32 copies is measured and divided by 32, which spreads the fixed
                    // padding that MeasureString adds around a single glyph.
                    var uniqueStr = new string(c, 32);
                    var measured = _g.MeasureString(uniqueStr, _font, -1, StringFormat.GenericDefault);
                    // The width is rounded up, widened by 15% and never less than 3; e.g. a
                    // measured run of 200 gives ceil(6.25) = 7, times 1.15 = 8.05.
                    var singleCharWidth = (float)Math.Max(1.15 * Math.Ceiling(measured.Width / 32.0), 3.0);
                    charSize = new SizeF(singleCharWidth, measured.Height);
                    _charSizes[c] = charSize;
                }
                return charSize.Width;
            }

            /// <summary>
            /// These aggregates throw on an empty cache, so they must only run after at least one
            /// GetWidth call.
            /// </summary>
            public float GetLineHeight()
            {
                return _charSizes.Values.Max(s => s.Height);
            }

            public float GetAverageCharWidth()
            {
                return _charSizes.Values.Average(s => s.Width);
            }

            public float GetMaxCharWidth()
            {
                return _charSizes.Values.Max(s => s.Width);
            }
        }

        #endregion

        public float LineHeight { get; }
        public float AverageCharWidth { get; }

        /// <summary>
        /// Splits text into lines that fit maxWidth and maxHeight; a null limit means unbounded and
        /// a null delegate allows a break at any position.
        /// </summary>
        public void FitText(
            string text, float? maxWidth, float? maxHeight, CanBreakLineAtPositionDelegate canBreakLineAtPosition,
            out string[] lines, out float width, out float height)
        {
            var charWidths = text.Select(c => _charSizeCache.GetWidth(c)).ToArray();
            // Empty text, or limits smaller than one line or the widest cached or given char,
            // yield no lines and a zero size rather than overflowing output.
            if (text.Length == 0 ||
                (maxHeight != null && maxHeight.Value < LineHeight) ||
                (maxWidth != null && maxWidth.Value  < Math.Max(_maxCharWidth, charWidths.Max())))
            {
                lines = Array.Empty<string>();
                width = 0;
                height = 0;
                return;
            }

            maxWidth ??= int.MaxValue;
            canBreakLineAtPosition ??= (_, __) => true;
            // Only whole lines count, e.g. a maxHeight of 50 with a LineHeight of 16 allows 3
            // lines.
            var maxLines = maxHeight != null
                ? (int)(maxHeight.Value / LineHeight)
                : int.MaxValue;

            var lineList = new List<LineInfo>();
            var pos = 0;
            var somePassedStrategyMatched = false;
            // Text beyond maxLines is dropped, so the returned lines can hold fewer characters
            // than the input.
            while (pos < text.Length && lineList.Count < maxLines)
            {
                var passedStrategyMatched = BreakNextLine(text, maxWidth, canBreakLineAtPosition, charWidths, lineList, ref pos);
                somePassedStrategyMatched |= passedStrategyMatched;
            }

            // It is assured that the returned lines fit into the restrictions provided by the
            // maximum width and height.
            //
            // The algorithm above will try to find suitable break points for each line.
            // BUT this can fail if the text does not contain any blanks at all, in particular any
            // often occurring split positions (most closing brackets like ')', ']', '}', '>', ',', ':', '.', ';', '%', '!', '?', '=', '#', '+', '-')
            // within the last not complete "line".
            //
            //For example:
            // Measurement of String "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz){P.<]};^<?<?>>/|--ôé[{·|_%%¢%" max width "464" and max height "2000" --> 3 lines
            //                  line 0: "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz){P.<]};^<?<?>>/|--" && 239.6z
            //                  line 1: "\ôé[{·|_%%¢%" && 72.0093288773776z

            // Therefore if no line matches the strategy to find a break
            // position over the whole text (somePassedStrategyMatched is false),
            // the last matched line is split in half.
            lines = lineList.Select(lineInfo => lineInfo.Text).ToArray();
            lines = AdaptedLines(lineList, lines, somePassedStrategyMatched);

            // The double format offers a mightier range and "finer" precison
            // than the float format and therefore the possibility to fetch a
            // numerical value that exceeds the value of an original float (layout helper producing Infinity
            // due to autosizing). The explicit cast from double to float is needed since the Max method is not
            // smart with regards to numerical value of two input parameters with different types.
            width = (float)Math.Ceiling(lineList.Max(lineInfo => lineInfo.Width));
            // The height is the number of lines times LineHeight, not the measured glyph height.
            height = lineList.Count * LineHeight;
        }

        /// <summary>
        /// It is assured that the returned last line is never approximately only three times shorter
        /// than the second-to-last line. So only "nearby" lines are adapted to be approximately
        /// equal width.
        /// </summary>
        /// <param name="originalList">The input list of lines with its width.</param>
        /// <param name="lines">The input text lines.</param>
        /// <param name="strategyMatched">The parameter is true if/when any of the medium strategies was successful; false otherwise.</param>
        /// <returns>Text as an array of lines consisting of adapted line breaks.</returns>
        private string[] AdaptedLines(List<LineInfo> originalList, string[] lines, bool strategyMatched)
        {
            // Only the last two lines are rebalanced, and only when no break position was ever
            // found by the delegate.
            if (originalList.Count < 2)
            {
                return lines;
            }

            if (strategyMatched)
            {
                return lines;
            }

            var lastElIndex = originalList.Count - 1;
            var secondToLastElIndex = originalList.Count - 2;

            var secondToLastLine = originalList.ElementAt(secondToLastElIndex);
            var lastLine = originalList.ElementAt(lastElIndex);
            // A last line under a third of the previous width is merged with it and split by
            // character count, so the two halves can differ in pixel width.
            if (lastLine.Width * 3 < secondToLastLine.Width)
            {
                var mergedStr = lines[secondToLastElIndex] + lines[lastElIndex];
                lines[secondToLastElIndex] = mergedStr.Substring(0, mergedStr.Length / 2);
                lines[lastElIndex] = mergedStr.Substring(mergedStr.Length / 2);
                return lines;
            }

            return lines;
        }

        #region Nested types

        private sealed class LineInfo
        {
            public LineInfo(string text, float width)
            {
                Text = text;
                Width = width;
            }

            public string Text { get; }

            public float Width { get; }
        }

        #endregion

        /// <summary>
        /// Adds one line to lineList and advances pos past it; a '\n' ends the line and is consumed
        /// without being included in it.
        /// </summary>
        private static bool BreakNextLine(
            string text, float? maxWidth, CanBreakLineAtPositionDelegate canBreakLineAtPosition,
            float[] charWidths, List<LineInfo> lineList, ref int pos)
        {
            var startPos = pos;
            float offset = 0;
            while (pos < text.Length)
            {
                if (text[pos] == '\n')
                {
                    lineList.Add(new LineInfo(text.Substring(startPos, pos - startPos), offset));
                    ++pos;
                    // A newline counts as a matched break, so text containing one never gets the
                    // halving in AdaptedLines.
                    return true;
                }
                // When the next char would overflow, the line ends before it; at least one char
                // always fits because maxWidth is not below the widest cached char.
                if (offset + charWidths[pos] > maxWidth)
                {
                    var strategyMatched = AdjustLineBreakPosition(startPos, ref pos, ref offset, text, canBreakLineAtPosition, charWidths);
                    lineList.Add(new LineInfo(text.Substring(startPos, pos - startPos), offset));
                    return strategyMatched;
                }
                offset += charWidths[pos];
                ++pos;
            }
            // Reaching the end of the text is not a matched break.
            lineList.Add(new LineInfo(text.Substring(startPos), offset));
            return false;
        }

        /// <summary>
        /// Walks back from the overflow position to the nearest position the delegate accepts; the
        /// line then ends just before that position.
        /// </summary>
        private static bool AdjustLineBreakPosition(
            int startPos, ref int adjustedPos, ref float adjustedOffset,
            string text, CanBreakLineAtPositionDelegate canBreakLineAtPosition, float[] charWidths)
        {
            var originalPos = adjustedPos;
            var originalOffset = adjustedOffset;
            while (adjustedPos > startPos)
            {
                if (canBreakLineAtPosition(text, adjustedPos))
                {
                    return true;
                }

                adjustedOffset -= charWidths[adjustedPos];
                --adjustedPos;
            }

            // With no acceptable position, the hard break at the overflow point is kept and false
            // is returned.
            adjustedPos = originalPos;
            adjustedOffset = originalOffset;
            return false;
        }
    }

    #endregion

    #region ThemeHelper

    internal class ThemeHelper
    {
        public ThemeHelper() { }

        internal bool ThemesEnabled { get; set; }
        private readonly LadderTheme _currentTheme = new LadderTheme();

        /// <summary>
        /// returns the theme of the requesting editor if themes are enabled
        /// </summary>
        /// <returns>the editor instance's theme, or null</returns>
        internal static IThemeLadderGeneralColors GetEditorTheme(LadderEditor requester)
        {
            // Null is returned when themes are off, so callers fall back to the editor's own
            // colours.
            if (requester != null && requester.EnableThemes)
            {
                return requester.EditorThemeHelper.LadderTheme;
            }
            return null;
        }

        /// <summary>
        /// Every read reloads both colour sections from the theme service, so changes made to the
        /// theme while the editor is open are picked up.
        /// </summary>
        internal IThemeLadderGeneralColors LadderTheme
        {
            get
            {
                ReinitThemeDict(_currentTheme);
                return _currentTheme;
            }
        }

        private static void ReinitThemeDict(LadderTheme theme)
        {
            // reinit all theme colors
            var updatedColors = APEnvironment.ThemeService.GetSectionColors("graphical_editor_colors");

            foreach (var updatedColor in updatedColors)
            {
                if (theme.CurrentThemeColors.ContainsKey(updatedColor.Key))
                {
                    theme.CurrentThemeColors[updatedColor.Key] = updatedColor.Value;
                }
                else
                {
                    theme.CurrentThemeColors.Add(updatedColor.Key, updatedColor.Value);
                }
            }

            // This section is loaded second, so on a duplicate key its colour overrides the one
            // from graphical_editor_colors.
            updatedColors = APEnvironment.ThemeService.GetSectionColors("ladder_colors");

            foreach (var updatedColor in updatedColors)
            {
                if (theme.CurrentThemeColors.ContainsKey(updatedColor.Key))
                {
                    theme.CurrentThemeColors[updatedColor.Key] = updatedColor.Value;
                }
                else
                {
                    theme.CurrentThemeColors.Add(updatedColor.Key, updatedColor.Value);
                }
            }
        }
    }

    #endregion
}
