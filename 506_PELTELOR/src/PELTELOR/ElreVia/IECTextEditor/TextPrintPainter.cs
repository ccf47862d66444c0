/*
 * Renders an IEC text document for printing with syntax colouring. The constructor builds a style
 * table from theme defaults and scans the document line by line. It maps each token type to a
 * style id and splits the token text into whitespace and non-whitespace chunks tagged with their
 * line index. It then picks the printed line range, either the whole document or the lines covered
 * by a position and length, and hands chunks, styles and range to a SynPrint. PrintPage only
 * forwards to that SynPrint.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal class TextPrintPainter : IPrintPainter
    {
        /// <summary>
        /// Stays null when the line of the given position cannot be found; PrintPage then prints
        /// nothing.
        /// </summary>
        private readonly SynPrint _synPrint;

        /// <summary>
        /// nPosition packs a line id and a character offset, which PositionHelper.SplitPosition
        /// separates. An nPosition of -1 or an nLength of 0 prints the whole document.
        /// </summary>
        public TextPrintPainter(ITextDocument textDocument, long nPosition, int nLength)
        {
            PELTELOR.ElreVia.Controls.Controls.Properties synProperties = new PELTELOR.ElreVia.Controls.Controls.Properties();
            {
                // Each token class gets its theme default foreground, background and font style.
                // The chunks built below refer to these entries by the same Token ids.
                synProperties.Font = OptionsHelper.Font;
                synProperties.SyntaxStyles[Token.BOOLEAN] = new SyntaxStyle(synProperties, ThemeHelper.DefaultBooleanForegroundColor, ThemeHelper.DefaultBooleanBackgroundColor, ThemeHelper.DefaultBooleanFontStyle);
                synProperties.SyntaxStyles[Token.DATE] = new SyntaxStyle(synProperties, ThemeHelper.DefaultDateForegroundColor, ThemeHelper.DefaultDateBackgroundColor, ThemeHelper.DefaultDateFontStyle);
                synProperties.SyntaxStyles[Token.DATE_AND_TIME] = new SyntaxStyle(synProperties, ThemeHelper.DefaultDateAndTimeForegroundColor, ThemeHelper.DefaultDateAndTimeBackgroundColor, ThemeHelper.DefaultDateAndTimeFontStyle);
                synProperties.SyntaxStyles[Token.DURATION] = new SyntaxStyle(synProperties, ThemeHelper.DefaultDurationForegroundColor, ThemeHelper.DefaultDurationBackgroundColor, ThemeHelper.DefaultDurationFontStyle);
                synProperties.SyntaxStyles[Token.TIME_OF_DAY] = new SyntaxStyle(synProperties, ThemeHelper.DefaultTimeOfDayForegroundColor, ThemeHelper.DefaultTimeOfDayBackgroundColor, ThemeHelper.DefaultTimeOfDayFontStyle);
                synProperties.SyntaxStyles[Token.DOUBLEBYTESTRING] = new SyntaxStyle(synProperties, ThemeHelper.DefaultDoubleByteStringForegroundColor, ThemeHelper.DefaultDoubleByteStringBackgroundColor, ThemeHelper.DefaultDoubleByteStringFontStyle);
                synProperties.SyntaxStyles[Token.SINGLEBYTESTRING] = new SyntaxStyle(synProperties, ThemeHelper.DefaultSingleByteStringForegroundColor, ThemeHelper.DefaultSingleByteStringBackgroundColor, ThemeHelper.DefaultSingleByteStringFontStyle);
                synProperties.SyntaxStyles[Token.INTEGER] = new SyntaxStyle(synProperties, ThemeHelper.DefaultIntegerForegroundColor, ThemeHelper.DefaultIntegerBackgroundColor, ThemeHelper.DefaultIntegerFontStyle);
                synProperties.SyntaxStyles[Token.REAL] = new SyntaxStyle(synProperties, ThemeHelper.DefaultRealForegroundColor, ThemeHelper.DefaultRealBackgroundColor, ThemeHelper.DefaultRealFontStyle);
                synProperties.SyntaxStyles[Token.COMMENT] = new SyntaxStyle(synProperties, ThemeHelper.DefaultCommentForegroundColor, ThemeHelper.DefaultCommentBackgroundColor, ThemeHelper.DefaultCommentFontStyle);
                synProperties.SyntaxStyles[Token.DOC_COMMENT] = new SyntaxStyle(synProperties, ThemeHelper.DefaultDocCommentForegroundColor, ThemeHelper.DefaultDocCommentBackgroundColor, ThemeHelper.DefaultDocCommentFontStyle);
                synProperties.SyntaxStyles[Token.PRAGMA] = new SyntaxStyle(synProperties, ThemeHelper.DefaultPragmaForegroundColor, ThemeHelper.DefaultPragmaBackgroundColor, ThemeHelper.DefaultPragmaFontStyle);
                synProperties.SyntaxStyles[Token.REGION_PRAGMA] = new SyntaxStyle(synProperties, ThemeHelper.DefaultRegionPragmaForegroundColor, ThemeHelper.DefaultRegionPragmaBackgroundColor, ThemeHelper.DefaultRegionPragmaFontStyle);
                synProperties.SyntaxStyles[Token.DIRECTVARIABLE] = new SyntaxStyle(synProperties, ThemeHelper.DefaultDirectVariableForegroundColor, ThemeHelper.DefaultDirectVariableBackgroundColor, ThemeHelper.DefaultDirectVariableFontStyle);
                synProperties.SyntaxStyles[Token.IDENTIFIER] = new SyntaxStyle(synProperties, ThemeHelper.DefaultIdentifierForegroundColor, ThemeHelper.DefaultIdentifierBackgroundColor, ThemeHelper.DefaultIdentifierFontStyle);
                synProperties.SyntaxStyles[Token.OPERATOR] = new SyntaxStyle(synProperties, ThemeHelper.DefaultOperatorForegroundColor, ThemeHelper.DefaultOperatorBackgroundColor, ThemeHelper.DefaultOperatorFontStyle);
                synProperties.SyntaxStyles[Token.KEYWORD] = new SyntaxStyle(synProperties, ThemeHelper.DefaultKeywordForegroundColor, ThemeHelper.DefaultKeywordBackgroundColor, ThemeHelper.DefaultKeywordFontStyle);
                synProperties.SyntaxStyles[Token.ERROR] = new SyntaxStyle(synProperties, ThemeHelper.DefaultErrorForegroundColor, ThemeHelper.DefaultErrorBackgroundColor, ThemeHelper.DefaultErrorFontStyle);
                synProperties.SyntaxStyles[Token.UNUSED] = new SyntaxStyle(synProperties, ThemeHelper.DefaultUnusedForegroundColor, ThemeHelper.DefaultUnusedBackgroundColor, ThemeHelper.DefaultUnusedFontStyle);
            }

            // Chunks are collected in document order for every line, even when only a range is
            // printed later.
            List<PELTELOR.ElreVia.Controls.Controls.SynPrintChunk> synPrintChunks = new List<PELTELOR.ElreVia.Controls.Controls.SynPrintChunk>();

            // The scanner covers the full text, but ScanLine is fed one line at a time.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(textDocument.Text, true, true, true, true);
            Debug.Assert(scanner != null);
            StringReader reader = new StringReader(textDocument.Text);
            ILineScanner lineScanner = APEnvironment.CreateLineScanner();
            Debug.Assert(lineScanner != null);
            // The context returned for one line is passed into the next, so scanner state left
            // open at a line's end carries over. null starts the first line fresh.
            ILineScannerContext context = null;
            String text;
            // Zero-based line index stored in every chunk, counted once per line returned by
            // ReadLine.
            int line = 0;
            while ((text = reader.ReadLine()) != null)
            {
                ILineScannerToken[] tokenList;
                // Each token gives an offset and a length within the current line text, which the
                // cases below use to cut out its text.
                context = lineScanner.ScanLine(scanner, text, context, true, out tokenList);
                Debug.Assert(tokenList != null);
                foreach (ILineScannerToken token in tokenList)
                {
                    // Several scanner types share a style. SFC action qualifiers print like direct
                    // variables, long durations like durations, wide single-byte strings like
                    // single-byte strings, and preprocessor text like whitespace.
                    switch (token.Type)
                    {
                        case TokenType.BOOLEAN:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.BOOLEAN, line));
                            break;
                        case TokenType.COMMENT:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.COMMENT, line));
                            break;
                        case TokenType.COMMENT_DOC:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.DOC_COMMENT, line));
                            break;
                        case TokenType.COMMENT_PRAGMA:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.PRAGMA, line));
                            break;
                        case TokenType.DATE:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.DATE, line));
                            break;
                        case TokenType.DATE_AND_TIME:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.DATE_AND_TIME, line));
                            break;
                        case TokenType.DIRECTVARIABLE:
                        case TokenType.SFCACTION_QUALIFIER:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.DIRECTVARIABLE, line));
                            break;
                        case TokenType.DOUBLEBYTESTRING:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.DOUBLEBYTESTRING, line));
                            break;
                        case TokenType.DURATION:
                        case TokenType.LDURATION:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.DURATION, line));
                            break;
                        case TokenType.INTEGER:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.INTEGER, line));
                            break;
                        case TokenType.KEYWORD:
                            // Keyword tokens that begin with a letter get keyword style; those
                            // beginning with a symbol get operator style.
                            if (char.IsLetter(text.Substring(token.LineOffset, token.Length), 0))
                            {
                                synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.KEYWORD, line));
                            }
                            else
                            {
                                synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.OPERATOR, line));
                            }
                            break;
                        case TokenType.REAL:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.REAL, line));
                            break;
                        case TokenType.SINGLEBYTESTRING:
                        case TokenType.WIDE_SINGLEBYTESTRING:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.SINGLEBYTESTRING, line));
                            break;
                        case TokenType.TIME_OF_DAY:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.TIME_OF_DAY, line));
                            break;
                        case TokenType.WHITESPACE:
                        case TokenType.PREPROCESS:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.WHITESPACE, line));
                            break;
                        case TokenType.ERROR:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.ERROR, line));
                            break;
                        case TokenType.UNUSED:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.UNUSED, line));
                            break;
                        // Every type not listed above, identifiers included, falls back to
                        // identifier style.
                        default:
                            synPrintChunks.AddRange(CreateSynPrintChunks(text.Substring(token.LineOffset, token.Length), PELTELOR.ElreVia.Controls.Controls.Token.IDENTIFIER, line));
                            break;
                    }
                }
                // ReadLine drops the line break, so one is added as a whitespace chunk to end each
                // printed line.
                synPrintChunks.AddRange(CreateSynPrintChunks("\r\n", PELTELOR.ElreVia.Controls.Controls.Token.WHITESPACE, line));

                line++;
            }

            // A range is printed only when a position was supplied and the length is non-zero.
            if (nPosition != -1 && nLength != 0)
            {
                long lineId;
                short charPos;
                PositionHelper.SplitPosition(nPosition, out lineId, out charPos);
                // Turns the line id into the current line index. A negative result means the line
                // is not found, so nothing will print.
                int nLine1 = textDocument.FindLineById(lineId);
                if (nLine1 < 0)
                {
                    _synPrint = null;
                    return;
                }

                // The end offset is the first line's start plus the column plus the length. For
                // example, a line start of 100, column 4 and length 30 give offset 134, and the
                // line holding that offset is the last line printed.
                int nLine2StartOffset = textDocument.GetLineStartOffset(nLine1) + charPos + nLength;
                // Clamped so that an offset past the end still names the last line.
                int nLine2 = Math.Min(textDocument.FindLineByOffset(nLine2StartOffset), textDocument.LineCount - 1);
                // Min and max keep the start line at or before the end line, whichever index came
                // out larger.
                _synPrint = new PELTELOR.ElreVia.Controls.Controls.SynPrint(synPrintChunks.ToArray(), synProperties, Math.Min(nLine1, nLine2), Math.Max(nLine1, nLine2));
            }
            else
            {
                // Whole document: the first line through LineCount - 1.
                _synPrint = new PELTELOR.ElreVia.Controls.Controls.SynPrint(synPrintChunks.ToArray(), synProperties, 0, textDocument.LineCount - 1);
            }
        }

        /// <summary>
        /// Splits text into alternating runs of whitespace and non-whitespace, all with the same
        /// style id and line. For example, 'a  b' yields 'a', '  ', 'b', and empty text yields
        /// nothing. The method is lazy, so the chunks are made when AddRange enumerates them.
        /// </summary>
        private static IEnumerable<SynPrintChunk> CreateSynPrintChunks(string text, byte id, int line)
        {
            if (text.Length > 0)
            {
                bool inWhitespace = char.IsWhiteSpace(text[0]);
                int startPos = 0;
                // A new run begins whenever a character's whitespace status differs from the
                // current run.
                for (int pos = 1; pos < text.Length; pos++)
                {
                    if (char.IsWhiteSpace(text[pos]) && !inWhitespace ||
                        !char.IsWhiteSpace(text[pos]) && inWhitespace)
                    {
                        yield return new PELTELOR.ElreVia.Controls.Controls.SynPrintChunk(text.Substring(startPos, pos - startPos), id, line);
                        startPos = pos;
                        inWhitespace = !inWhitespace;
                    }
                }
                // The last run is never emitted inside the loop, so it is emitted here. startPos
                // only takes values of pos, so it is below Length at this point.
                if (startPos < text.Length)
                {
                    yield return new PELTELOR.ElreVia.Controls.Controls.SynPrintChunk(text.Substring(startPos), id, line);
                }
            }
        }

        /// <summary>
        /// Returns whatever SynPrint.PrintPage reports, along with the height it used. Without a
        /// SynPrint it reports zero height and false.
        /// </summary>
        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            if (_synPrint != null)
            {
                return _synPrint.PrintPage(g, pageRect, out nConsumedHeight);
            }
            nConsumedHeight = 0;
            return false;
        }
    }
}
