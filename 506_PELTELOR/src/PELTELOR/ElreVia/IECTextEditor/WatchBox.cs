/*
 * Draws a small inline box that shows the live value of one watched variable beside a line of code
 * in the text editor, and sizes that box for the surrounding layout. The box width is estimated
 * once from the variable's type class and the display mode, multiplied by an average character
 * width that all instances share, and then scaled by the zoom factor. Painting turns the online
 * value and any prepared value into text, picks colors from the value and flow-control state, and
 * adds a shortening arrow and a forced or triggered badge. Fonts, brushes, pens and the three
 * number converters are static, so every box shares them, and they are rebuilt when a watched
 * option changes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// One inline value box, tied to one line and one variable reference; its cached size and its
    /// online reference are the only per-instance state that changes after construction.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Will be fixed with FENVAVEL-79592")]
    public class WatchBox : IInlineTextBox
    {
        /// <summary>
        /// Editor line the box belongs to, exposed through Line.
        /// </summary>
        private readonly int _nLine;
        private readonly IVarRef _varRef;
        /// <summary>
        /// Not readonly because painting swaps it for a new reference when the online value has
        /// gone out of date.
        /// </summary>
        private IOnlineVarRef _onlineVarRef;
        /// <summary>
        /// Unzoomed width and height of the value part, computed lazily by GetSize and then reused;
        /// Size.Empty means not measured yet.
        /// </summary>
        private Size _size = Size.Empty;
        /// <summary>
        /// Set by Release; once true, painting no longer produces value text.
        /// </summary>
        private bool _bReleased;
        /// <summary>
        /// Display mode after any per-variable attribute has overridden the one passed in.
        /// </summary>
        private readonly DisplayMode _displayMode;
        /// <summary>
        /// One of the three shared converters, chosen from the effective display mode.
        /// </summary>
        private readonly IConverterToIEC _converter;
        /// <summary>
        /// When true, every brush and pen comes from the flow-control scheme (reached or not
        /// reached) instead of the value-based monitoring scheme.
        /// </summary>
        private readonly bool _bFlowControl;

        /// <summary>
        /// Scale applied to widths and to the font size while painting; it is a plain float that
        /// starts at 0, so callers set it before measuring or painting.
        /// </summary>
        internal float ZoomFactor { get; set; }

        /// <summary>
        /// Both references are required. The display mode is resolved before the converter is
        /// picked, so a variable attribute can switch the converter. The theme helper passed in
        /// replaces the static one for every box, and that static helper is what option changes
        /// rebuild from.
        /// </summary>
        public WatchBox(int nLine, IVarRef varRef, IOnlineVarRef onlineVarRef, DisplayMode displayMode, bool bFlowControl, ThemeHelper themeHelper, InlineMonitoring owningInlineMonitoring)
        {
            if (varRef == null)
            {
                throw new ArgumentNullException(nameof(varRef));
            }

            if (onlineVarRef == null)
            {
                throw new ArgumentNullException(nameof(onlineVarRef));
            }

            _nLine = nLine;
            _varRef = varRef;
            _onlineVarRef = onlineVarRef;
            // Must run after _varRef is assigned, because the attribute lookup reads the watch
            // expression.
            _displayMode = GetEffectiveDisplayMode(displayMode);
            _bFlowControl = bFlowControl;
            _owningInlineMonitoring = owningInlineMonitoring;
            // Binary and hexadecimal get their own converters; decimal and any other mode fall
            // back to the decimal converter.
            switch (_displayMode)
            {
                case DisplayMode.Binary: _converter = s_binaryConverter; break;
                case DisplayMode.Hexadecimal: _converter = s_hexadecimalConverter; break;
                default: _converter = s_decimalConverter; break;
            }
            s_themeHelper = themeHelper;
        }

        /// <summary>
        /// Runs once per process. It builds the converters and GDI objects before any instance
        /// exists and subscribes to option changes for the lifetime of the type.
        /// </summary>
        static WatchBox ()
        {
            s_themeHelper = new ThemeHelper();
            // All three converters come from the same factory call with the same two flags; only
            // the display mode differs.
            s_binaryConverter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Binary);
            s_decimalConverter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Decimal);
            s_hexadecimalConverter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            UpdateGdiObjects(s_themeHelper);

            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
        }


        /// <summary>
        /// Shared by all instances; each constructor overwrites it, so the last box created decides
        /// the colors used after an option change.
        /// </summary>
        private static ThemeHelper s_themeHelper;

        /// <summary>
        /// Shared font; Paint replaces it with a zoom-scaled copy on every call.
        /// </summary>
        private static Font s_font;

        private static SolidBrush s_brushMonitoringForeground;
        private static SolidBrush s_brushMonitoringBackground;
        private static SolidBrush s_brushMonitoringBorder;
        /// <summary>
        /// The three Bool brushes give white text on blue for TRUE and on black for FALSE.
        /// </summary>
        private static SolidBrush s_brushMonitoringForegroundBool;
        private static SolidBrush s_brushMonitoringBackgroundBoolTrue;
        private static SolidBrush s_brushMonitoringBackgroundBoolFalse;
        private static Pen s_penMonitoringBorder;

        private static SolidBrush s_brushFlowControlReachedForeground;
        private static SolidBrush s_brushFlowControlReachedForegroundForced;
        private static SolidBrush s_brushFlowControlReachedBackground;
        private static SolidBrush s_brushFlowControlReachedBorder;
        private static Pen s_penFlowControlReachedBorder;

        private static SolidBrush s_brushFlowControlNotReachedForeground;
        private static SolidBrush s_brushFlowControlNotReachedForegroundForced;
        private static SolidBrush s_brushFlowControlNotReachedBackground;
        private static SolidBrush s_brushFlowControlNotReachedBorder;
        private static Pen s_penFlowControlNotReachedBorder;

        /// <summary>
        /// GDI+ format used for the badge letters and the first measuring pass; TextRenderer draws
        /// the value text with the flags below.
        /// </summary>
        private static StringFormat s_stringFormat;
        private static TextFormatFlags s_textFormatFlags;

        /// <summary>
        /// Average glyph size measured from TEST_STRING; emptied whenever the GDI objects are
        /// rebuilt, so the next GetSize measures it again.
        /// </summary>
        private static Size s_avgCharSize = Size.Empty;

        /// <summary>
        /// Triangle buffer reused by every paint so no array is allocated; each use rewrites all
        /// three points first.
        /// </summary>
        private static readonly Point[] s_threePoints = new Point[3];

        /// <summary>
        /// 63 characters (26 lower case, 26 upper case, 10 digits, underscore) whose measured width
        /// divided by 63 gives the average character width.
        /// </summary>
        private const string TEST_STRING = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_";


        private static readonly IConverterToIEC s_binaryConverter;
        private static readonly IConverterToIEC s_decimalConverter;
        private static readonly IConverterToIEC s_hexadecimalConverter;

        /// <summary>
        /// Monitor that owns this box; asked to rebuild the online reference after a download makes
        /// the value stale.
        /// </summary>
        private readonly InlineMonitoring _owningInlineMonitoring;


        /// <summary>
        /// Rebuilds every shared font, brush, pen and format from the theme colors and the
        /// configured font size, then clears the cached average character size. The font is 75% of
        /// the editor font size, e.g. 10 pt gives 7.5 pt. Borders use a darkened version of the
        /// background color.
        /// </summary>
        private static void UpdateGdiObjects(ThemeHelper themeHelper)
        {
            s_font = new Font(FontFamily.GenericSansSerif, 0.75f * OptionsHelper.FontSize);

            s_brushMonitoringForeground = new SolidBrush(themeHelper.MonitoringForegroundColor);
            s_brushMonitoringBackground = new SolidBrush(themeHelper.MonitoringBackgroundColor);
            s_brushMonitoringBorder = new SolidBrush(ControlPaint.Dark(themeHelper.MonitoringBackgroundColor));
            s_penMonitoringBorder = new Pen(ControlPaint.Dark(themeHelper.MonitoringBackgroundColor));
            s_brushMonitoringForegroundBool = new SolidBrush(Color.White);
            s_brushMonitoringBackgroundBoolTrue = new SolidBrush(Color.Blue);
            s_brushMonitoringBackgroundBoolFalse = new SolidBrush(Color.Black);

            s_brushFlowControlReachedForeground = new SolidBrush(themeHelper.FlowControlForegroundColor);
            s_brushFlowControlReachedForegroundForced = new SolidBrush(Color.Red);
            s_brushFlowControlReachedBackground = new SolidBrush(themeHelper.FlowControlBackgroundColor);
            s_brushFlowControlReachedBorder = new SolidBrush(ControlPaint.Dark(themeHelper.FlowControlBackgroundColor));
            s_penFlowControlReachedBorder = new Pen(ControlPaint.Dark(themeHelper.FlowControlBackgroundColor));

            // Not-reached flow control uses fixed gray on white instead of theme colors; forced
            // values use red text in both flow-control states.
            s_brushFlowControlNotReachedForeground = new SolidBrush(Color.Gray);
            s_brushFlowControlNotReachedForegroundForced = new SolidBrush(Color.Red);
            s_brushFlowControlNotReachedBackground = new SolidBrush(Color.White);
            s_brushFlowControlNotReachedBorder = new SolidBrush(Color.Gray);
            // A stock system pen, not one created here.
            s_penFlowControlNotReachedBorder = Pens.Gray;

            s_stringFormat = new StringFormat(StringFormat.GenericDefault)
            {
                Alignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip,
                HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.None
            };

            s_textFormatFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

            s_avgCharSize = Size.Empty;
        }

        public int Line { get { return _nLine; } }

        public IOnlineVarRef OnlineVarRef { get { return _onlineVarRef; } }

        public IVarRef VarRef { get { return _varRef; } }

        public void Release()
        {
            _bReleased = true;
        }

        public bool IsReleased()
        {
            return _bReleased;
        }

        /// <summary>
        /// Returns the zoomed width: the cached box size, widened for a prepared value or a badge,
        /// times ZoomFactor. For example 119 px at zoom 1.5 gives 178 px.
        /// </summary>
        public int CalculateWidth(Graphics gfx)
        {
            return GetSize(gfx).Multiply(ZoomFactor).Width;
        }

        /// <summary>
        /// Central formatter. Unforce markers become "Unf.", REAL and LREAL use the precision
        /// option, strings and enums have their own shorteners, and every other class goes straight
        /// to the converter. bShortened tells the caller whether to draw the arrow.
        /// </summary>
        private string GetValueString(Graphics gfx, TypeClass tc, ICompiledType baseType, object value, IConverterToIEC converter, out bool bShortened)
        {
            bShortened = false;

            if (value == PreparedValues.Unforce || value == PreparedValues.UnforceAndRestore)
            {
                return "Unf.";
            }

            switch (tc)
            {
                case TypeClass.Real:
                case TypeClass.LReal:
                    var stString = GetValueStringForRealTypes(value);
                    var stLiteral = converter.GetLiteralText(value, tc);
                    // A real counts as shortened whenever the precision-limited text differs from
                    // the converter's full literal, e.g. a value whose G6 text is "3.14159" but
                    // whose full literal has more digits.
                    bShortened = stString != stLiteral;
                    return stString;

                case TypeClass.String:
                case TypeClass.WString:
                    return GetValueStringForStringTypes(gfx, tc, value, ref bShortened);

                case TypeClass.Enum: return GetValueStringForEnumType(baseType, value, converter, ref bShortened);

                default: return converter.GetLiteralText(value, tc);
            }
        }

        /// <summary>
        /// Escapes line breaks as $R and $N, quotes with ' for STRING and " for WSTRING, and cuts
        /// to the monitoring length option. With a length of 5, "abcdefg" becomes 'abcde and counts
        /// as shortened. The closing quote is left off a shortened value so the open end shows.
        /// </summary>
        private string GetValueStringForStringTypes(Graphics gfx, TypeClass tc, object value, ref bool bShortened)
        {
            string stValue = (string)value;

            stValue = stValue.Replace("\r", "$R");
            stValue = stValue.Replace("\n", "$N");
            char chQuote = (tc == TypeClass.String) ? '\'' : '\"';

            if (stValue.Length > OptionsHelper.MonitoringStringLength)
            {
                stValue = stValue.Substring(0, OptionsHelper.MonitoringStringLength);
                bShortened = true;
            }

            // Strings with OtherLetter characters, such as ideographs, can be wider than the
            // character estimate, so they are also cut to the zoomed box width by measuring. This
            // needs a Graphics, so it is skipped when gfx is null.
            if (stValue.Any(c => char.GetUnicodeCategory(c) == UnicodeCategory.OtherLetter) && gfx != null)
            {
                var nOrig = stValue.Length;
                stValue = GetTextThatFits(gfx, stValue, _size.Multiply(ZoomFactor).Width);
                if (stValue.Length < nOrig)
                {
                    bShortened = true;
                }
            }

            stValue = chQuote + stValue;

            if (!bShortened)
            {
                stValue += chQuote;
            }

            return stValue;
        }

        /// <summary>
        /// Two paths. A numeric ToString result is turned into a literal through the base type when
        /// the converter supports enums, and the number is shown instead if that literal is longer
        /// than the length option plus 3. Any other text keeps only the part after its last dot,
        /// e.g. "Colors.Red" becomes "Red", and is then cut to the length option.
        /// </summary>
        private static string GetValueStringForEnumType(ICompiledType baseType, object value, IConverterToIEC converter, ref bool bShortened)
        {
            string stLiteral = value.ToString();
            var literalConverter = converter as IConverterToIEC4;
            if (literalConverter != null && baseType != null && baseType.BaseType != null && decimal.TryParse(stLiteral, out var _))
            {
                // the given value is taken from the code generated meta information, 
                // and thus can be converted using the generated meta-informations base-type
                stLiteral = literalConverter.GetLiteralTextForEnum(value, baseType.BaseType.Class);
                if (stLiteral.Length > OptionsHelper.MonitoringStringLength + 3)
                {
                    stLiteral = value.ToString();
                    bShortened = true;
                }
            }
            else
            {
                // toString returned a string, consider to shorten it as it has non-numeric value
                // for example cut the namespaces
                int n = stLiteral.LastIndexOf('.');
                if (n >= 0)
                    stLiteral = stLiteral.Substring(n + 1);

                if (stLiteral.Length > OptionsHelper.MonitoringStringLength)
                {
                    stLiteral = stLiteral.Substring(0, OptionsHelper.MonitoringStringLength);
                    bShortened = true;
                }
            }

            return stLiteral;
        }

        /// <summary>
        /// Floats and doubles use the "G" format with the configured precision in invariant
        /// culture, so precision 6 turns 3.14159265 into "3.14159". Other values use invariant
        /// IConvertible formatting, or plain ToString as a last step.
        /// </summary>
        private static string GetValueStringForRealTypes(object value)
        {
            string stValue;

            if (value is float)
            {
                stValue = ((float)value).ToString("G" + OptionsHelper.MonitoringFloatPrecision, NumberFormatInfo.InvariantInfo);
            }
            else if (value is double)
            {
                stValue = ((double)value).ToString("G" + OptionsHelper.MonitoringFloatPrecision, NumberFormatInfo.InvariantInfo);
            }
            else
            {
                var convertible = value as IConvertible;
                if (convertible != null)
                {
                    stValue = convertible.ToString(NumberFormatInfo.InvariantInfo);
                }
                else
                {
                    stValue = value.ToString();
                }
            }

            return stValue;
        }

        /// <summary>
        /// Unshortened text of the current value, e.g. for a tooltip. Subranges are formatted by
        /// their base class, and enums with a base type go through the enum literal converter when
        /// a value is available. Any exception gives "???".
        /// </summary>
        public string GetValueString()
        {
            try
            {
                TypeClass tc = TypeClass.Void;
                if (_varRef.WatchExpression.Type != null)
                {
                    tc = _varRef.WatchExpression.Type.Class;
                    if (_varRef.WatchExpression.Type.BaseType != null)
                    {
                        if (_varRef.WatchExpression.Type.Class == TypeClass.Subrange)
                        {
                            tc = _varRef.WatchExpression.Type.BaseType.Class;
                        }
                        else if (_varRef.WatchExpression.Type.Class == TypeClass.Enum)
                        {
                            var literalConverter = _converter as IConverterToIEC4;
                            if (literalConverter != null)
                            {
                                var n = SafeGetValue();
                                // With no value (state not Ok), the enum falls through to the
                                // generic converter with class Enum.
                                if (n != null)
                                {
                                    return literalConverter.GetLiteralTextForEnum(n, _varRef.WatchExpression.Type.BaseType.Class);
                                }
                            }
                        }
                    }
                }

                // tc stays Void when the expression has no type.
                return _converter.GetLiteralText(SafeGetValue(), tc);
            }
            catch
            {
                return "???";
            }
        }

        /// <summary>
        /// Runs the same formatter as painting but without a Graphics, so it reports only
        /// length-based and precision-based shortening, never the width-based cut of OtherLetter
        /// strings. Any exception counts as not shortened.
        /// </summary>
        public bool IsShortened()
        {
            try
            {
                TypeClass tc = TypeClass.Void;
                if (_varRef.WatchExpression.Type != null)
                {
                    tc = _varRef.WatchExpression.Type.Class;
                }

                bool bShortened;
                GetValueString(null, tc, _varRef.WatchExpression.Type, SafeGetValue(), _converter, out bShortened);

                return bShortened;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Draws the box vertically centered in a row of nHeight pixels starting at x. The value
        /// text is prepared first, then the font is scaled to the zoom, the box is filled and
        /// outlined, and the shortening arrow, the text and any badge are added.
        /// </summary>
        public void Paint(Graphics gfx, int x, int y, int nHeight, Color backgroundColor)
        {
            if (gfx == null)
            {
                throw new ArgumentNullException(nameof(gfx));
            }

            string stMonitoringValue = string.Empty;
            string stPreparedValue = string.Empty;
            bool bMonitoringValueShortened = false;
            bool bPreparedValueShortened = false;
            Paint_PreProcessMonitoringValue(gfx, ref stMonitoringValue, ref stPreparedValue, ref bMonitoringValueShortened, ref bPreparedValueShortened);

            var oldFont = s_font;
            // The shared font is swapped for a zoom-scaled one and the old one disposed, so later
            // measuring and drawing in this call use the zoomed size.
            s_font = new Font(s_font.FontFamily, 0.75f * OptionsHelper.FontSize*ZoomFactor);
            oldFont.Dispose();
            var size = GetSize(gfx);
            size = size.Multiply(ZoomFactor);
            // Centers vertically, e.g. a row of 20 and a box height of 14 start the box 3 px below
            // y.
            Rectangle rectTotal = new Rectangle(x, y + (nHeight - size.Height) / 2, size.Width, size.Height);
            Rectangle rectValue;
            Rectangle rectForced;
            // Forced or triggered values reserve a square, as wide as the box is high, on the left
            // for the badge, and the value rectangle moves right by that amount.
            if (_onlineVarRef.Forced || _varRef.GetFlag(VarRefFlag.Triggered))
            {
                rectValue = rectTotal;
                rectValue.X += size.Height;
                rectValue.Width -= size.Height;
                rectForced = new Rectangle(x, y + (nHeight - size.Height) / 2, size.Height, size.Height);
            }
            else
            {
                rectValue = rectTotal;
                rectForced = Rectangle.Empty;
            }

            gfx.FillRectangle(GetBackgroundBrush(), rectValue);
            gfx.DrawRectangle(GetBorderPen(), rectValue);

            // The shortening arrow takes one box height off the text area and is drawn as a
            // triangle 4 px wide and 8 px tall, centered on the row midline, at the new right edge
            // of the text area.
            if (bMonitoringValueShortened || bPreparedValueShortened)
            {
                rectValue.Width -= size.Height;
                int cy = y + nHeight / 2;
                int cyTop = cy - 4;
                int cyBot = cy + 4;
                int nx2 = rectValue.Right;
                int nxEnd = nx2 + 4;
                s_threePoints[0].X = nx2;
                s_threePoints[0].Y = cyTop;
                s_threePoints[1].X = nxEnd;
                s_threePoints[1].Y = cy;
                s_threePoints[2].X = nx2;
                s_threePoints[2].Y = cyBot;
                gfx.FillPolygon(GetBorderBrush(), s_threePoints);
            }

            string stText;
            if (!string.IsNullOrEmpty(stPreparedValue))
            {
                // A prepared value is shown after the current one in angle brackets; GetSize
                // doubles the width for this case.
                stText = $"{stMonitoringValue} <{stPreparedValue}>";
            }
            else
            {
                stText = stMonitoringValue;
            }
            TextRenderer.DrawText(gfx, stText, s_font, rectValue, GetForegroundBrush().Color, s_textFormatFlags);

            // Both badges share the same square; when a value is forced and triggered, the green
            // "C" is painted over the dark red "F".
            if (_onlineVarRef.Forced)
            {
                gfx.FillEllipse(Brushes.DarkRed, rectForced);
                gfx.DrawString("F", s_font, Brushes.White, rectForced, s_stringFormat);
            }

            if (_varRef.GetFlag(VarRefFlag.Triggered))
            {
                gfx.FillEllipse(Brushes.Green, rectForced);
                gfx.DrawString("C", s_font, Brushes.White, rectForced, s_stringFormat);
            }
        }

        /// <summary>
        /// Works out the type class used for formatting before the values are fetched. Subranges
        /// use their dereferenced type, and user-defined types whose address info describes a
        /// function use the function's result type.
        /// </summary>
        private void Paint_PreProcessMonitoringValue(Graphics gfx, ref string stMonitoringValue, ref string stPreparedValue, ref bool bMonitoringValueShortened, ref bool bPreparedValueShortened)
        {
            var tc = TypeClass.Void;
            if (_varRef.WatchExpression.Type != null)
            {
                tc = _varRef.WatchExpression.Type.Class;
            }
            if (tc == TypeClass.Subrange)
            {
                tc = _varRef.WatchExpression.Type.DeRefType.Class;
            }
            else if (tc == TypeClass.Userdef)
            {
                var addressInfo = _varRef.AddressInfo as IFunctionAddressInfo;
                if (addressInfo != null)
                {
                    tc = addressInfo.ResultCompiledType.Class;
                }
            }

            Paint_PreProcessMonitoringValue_GetValues(gfx, ref stMonitoringValue, ref stPreparedValue, ref bMonitoringValueShortened, ref bPreparedValueShortened, tc);
        }

        /// <summary>
        /// Fills the value and prepared-value text. Text is produced only after GetSize has cached
        /// a width, and only while the box is not released and the variable was found; otherwise
        /// both stay empty. Any exception shows "???" as the value.
        /// </summary>
        private void Paint_PreProcessMonitoringValue_GetValues(
            Graphics gfx,
            ref string stMonitoringValue,
            ref string stPreparedValue,
            ref bool bMonitoringValueShortened,
            ref bool bPreparedValueShortened,
            TypeClass tc)
        {
            // A reference flagged as not fitting shows three blanks instead of a value.
            if (_varRef.GetFlag(VarRefFlag.DoesNotFit))
            {
                stMonitoringValue = "   ";
                return;
            }

            try
            {
                if (_size.Width > 0 && !_bReleased && (_onlineVarRef.State != VarRefState.NotFound))
                {
                    if (_onlineVarRef.State == VarRefState.Ok)
                    {
                        stMonitoringValue = GetValueString(gfx, tc, _varRef.WatchExpression.Type, SafeGetValue(), _converter, out bMonitoringValueShortened);
                    }
                    else if (VarRefState.ReadOutOfDate == _onlineVarRef.State)
                    {
                        stMonitoringValue = string.Empty;

                        _onlineVarRef = _owningInlineMonitoring.ReCreateOnlineVarRefAfterDownload(_onlineVarRef, _varRef);
                    }
                    else
                    {
                        stMonitoringValue = "???";
                    }

                    // The prepared value is formatted even when the current value is not readable.
                    if (_onlineVarRef.PreparedValue != null)
                    {
                        stPreparedValue = GetValueString(gfx, tc, _varRef.WatchExpression.Type, _onlineVarRef.PreparedValue, _converter, out bPreparedValueShortened);
                    }
                }
            }
            catch
            {
                stMonitoringValue = "???";
            }
        }

        /// <summary>
        /// True only when the online reference supports the extended interface and reports both
        /// flow control and reached.
        /// </summary>
        private bool IsReached
        {
            get
            {
                var onlineVarRef = _onlineVarRef as IOnlineVarRef5;
                return onlineVarRef != null && onlineVarRef.FlowControl && onlineVarRef.Reached;
            }
        }

        /// <summary>
        /// Called on every paint, so it only checks flags and the value type: flow-control boxes
        /// use the flow colors, booleans use white, everything else the theme foreground.
        /// </summary>
        private SolidBrush GetForegroundBrush()
        {
            if (_bFlowControl)
            {
                return GetForegroundBrushFlow();
            }

            // this need to be called in performance critical situatios (paint), dont change this to something resourceintensive/compilated
            if (SafeGetValue() is bool)
            {
                return s_brushMonitoringForegroundBool;
            }

            return s_brushMonitoringForeground;
        }

        private SolidBrush GetForegroundBrushFlow()
        {
            if (IsReached)
            {
                if (_onlineVarRef.Forced)
                {
                    return s_brushFlowControlReachedForegroundForced;
                }

                return s_brushFlowControlReachedForeground;
            }
            else
            {
                if (_onlineVarRef.Forced)
                {
                    return s_brushFlowControlNotReachedForegroundForced;
                }

                return s_brushFlowControlNotReachedForeground;
            }
        }

        /// <summary>
        /// Flow-control boxes are colored by reached state; otherwise TRUE is blue, FALSE black and
        /// any other value, or no value, uses the theme background.
        /// </summary>
        private SolidBrush GetBackgroundBrush()
        {
            if (_bFlowControl)
            {
                if (IsReached)
                {
                    return s_brushFlowControlReachedBackground;
                }

                return s_brushFlowControlNotReachedBackground;
            }

            // it's called in paint message, dont do resource intesive/compilcated things here
            var obVal = SafeGetValue();
            if (obVal is bool)
            {
                var onVal = (bool)obVal;
                return onVal ? s_brushMonitoringBackgroundBoolTrue : s_brushMonitoringBackgroundBoolFalse;
            }

            return s_brushMonitoringBackground;
        }

        /// <summary>
        /// Brush for the shortening arrow; unlike the pen it does not change for booleans.
        /// </summary>
        private SolidBrush GetBorderBrush()
        {
            if (_bFlowControl)
            {
                if (IsReached)
                {
                    return s_brushFlowControlReachedBorder;
                }
                return s_brushFlowControlNotReachedBorder;
            }
            return s_brushMonitoringBorder;
        }

        /// <summary>
        /// Border pen; booleans get a white outline so it stands out on the blue or black fill.
        /// </summary>
        private Pen GetBorderPen()
        {
            if (_bFlowControl)
            {
                if (IsReached)
                {
                    return s_penFlowControlReachedBorder;
                }
                return s_penFlowControlNotReachedBorder;
            }

            // it's called in paint message, dont do resource intesive/compilcated things here
            if (SafeGetValue() is bool)
            {
                return Pens.White;
            }

            return s_penMonitoringBorder;
        }

        /// <summary>
        /// Returns the online value only while the state is Ok and null otherwise, also when
        /// reading throws, so the paint helpers can test the result's type without guarding.
        /// </summary>
        private object SafeGetValue()
        {
            // access to the online object could be dangerous if the user makes a big mess, recover in this case
            try
            {
                return _onlineVarRef.State == VarRefState.Ok ? _onlineVarRef.Value : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Computes the value box size once and caches it in _size. The type class is resolved as
        /// for painting, interface types are sized like pointers, and a sample literal of the
        /// widest value in the current display mode gives a character count nLen. The width is the
        /// average character width times nLen + 1. For INT in decimal "-32767" gives 6, so an
        /// average width of 7 px gives 49 px. Extra width for a prepared value or a badge is added
        /// on every call and never cached.
        /// </summary>
        private Size GetSize(Graphics gfx)
        {
            if (gfx == null)
            {
                throw new ArgumentNullException(nameof(gfx));
            }

            if (_size == Size.Empty)
            {
                var tc = TypeClass.Void;
                if (_varRef.WatchExpression.Type != null)
                {
                    tc = _varRef.WatchExpression.Type.Class;
                }

                if (tc == TypeClass.Subrange)
                {
                    tc = _varRef.WatchExpression.Type.DeRefType.Class;
                }
                else
                {
                    bool bResolved = false;
                    if (tc == TypeClass.Userdef)
                    {
                        var addressInfo = _varRef.AddressInfo as IFunctionAddressInfo;
                        if (addressInfo != null)
                        {
                            tc = addressInfo.ResultCompiledType.Class;
                            bResolved = true;
                        }
                    }

                    // A user-defined type that is neither a function result nor resolved above is
                    // looked up by signature id in the application's compile context; interfaces
                    // are then sized as pointers.
                    if (!bResolved && tc == TypeClass.Userdef)
                    {
                        int nId = _varRef.WatchExpression.Type is IUserdefType userDefType ? userDefType.SignatureId : -1;
                        var cc = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetCompileContext(_varRef.ApplicationGuid);
                        var signature = cc != null && nId != -1 ? cc.GetSignatureById(nId) : null;
                        if (signature != null && signature.GetFlag(SignatureFlag.IsInterface))
                        {
                            tc = TypeClass.Pointer;
                        }
                    }
                }

                int nLen = 0;
                // Type classes not listed keep nLen 0, which still leaves one average character of
                // width.
                switch (tc)
                {
                    case TypeClass.Bool:
                    case TypeClass.Bit:
                        // "False" is the longer of the two boolean strings, 5 characters.
                        nLen = Boolean.FalseString.Length;
                        break;

                    case TypeClass.Byte:
                    case TypeClass.USInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nLen = "2#11111111".Length;
                                break;

                            case DisplayMode.Hexadecimal:
                                nLen = "16#FF".Length;
                                break;

                            default:
                            case DisplayMode.Decimal:
                                nLen = "255".Length;
                                break;
                        }
                        break;

                    case TypeClass.Date:
                    case TypeClass.LDate:
                            // The DATE sample gives 12 characters, DT below 26 and LDT 33.
                            nLen = "D#2004-08-13".Length;
                        break;

                    case TypeClass.DT:
                        nLen = "DT#2004-08-13-10:34:57.999".Length;
                        break;

                    case TypeClass.LDT:
                        nLen = "LDT#2004-08-13-10:34:57.999999999".Length;
                        break;

                    case TypeClass.DWord:
                    case TypeClass.DInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nLen = "2#11111111111111111111111111111111".Length;
                                break;

                            case DisplayMode.Hexadecimal:
                                nLen = "16#FFFFFFFF".Length;
                                break;

                            default:
                            case DisplayMode.Decimal:
                                nLen = "-2147483647".Length;
                                break;
                        }
                        break;

                    // Matches the enum limit in GetValueStringForEnumType: the length option plus
                    // 3.
                    case TypeClass.Enum:
                            nLen = (OptionsHelper.MonitoringStringLength + 3);
                        break;

                    case TypeClass.Int:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nLen = "2#1111111111111111".Length;
                                break;

                            case DisplayMode.Hexadecimal:
                                nLen = "16#FFFF".Length;
                                break;

                            default:
                            case DisplayMode.Decimal:
                                nLen = "-32767".Length;
                                break;
                        }
                        break;

                    case TypeClass.LWord:
                    case TypeClass.LInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nLen = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
                                break;

                            case DisplayMode.Hexadecimal:
                                nLen = "16#FFFFFFFFFFFFFFFF".Length;
                                break;

                            default:
                            case DisplayMode.Decimal:
                                nLen = "-18446744073709551615".Length;
                                break;
                        }
                        break;

                    case TypeClass.Real:
                    case TypeClass.LReal:
                            // Precision digits plus 8 for sign, point, exponent and padding;
                            // precision 6 gives 14.
                            nLen = OptionsHelper.MonitoringFloatPrecision + "-.E-308 ".Length;
                        break;

                    case TypeClass.Pointer:
                    case TypeClass.Reference:
                        // Width follows the target's pointer size: "16#" plus two hex digits per
                        // byte, so 8 bytes give 19 characters, the same as the fallback used
                        // without an application.
                        if (_varRef.ApplicationGuid != Guid.Empty)
                        {
                            nLen = "16#".Length + ((ILanguageModelManager25)APEnvironment.LanguageModelMgr).CalculatePointerSize(_varRef.ApplicationGuid) * 2;
                        }
                        else
                        {
                            nLen = "16#FFFFFFFFFFFFFFFF".Length;
                        }
                        break;

                    case TypeClass.SInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nLen = "2#11111111".Length;
                                break;

                            case DisplayMode.Hexadecimal:
                                nLen = "16#FF".Length;
                                break;

                            default:
                            case DisplayMode.Decimal:
                                nLen = "-127".Length;
                                break;
                        }
                        break;

                    case TypeClass.String:
                    case TypeClass.WString:
                            // Room for the length option, two quotes and one blank.
                            nLen = (OptionsHelper.MonitoringStringLength + "'' ".Length);
                        break;

                    case TypeClass.Time:
                        nLen = "T#47d24h60m60s999.999ms".Length;
                        break;

                    case TypeClass.LTime:
                        nLen = "TIME#213503d24h60m60s999ms999us999ns".Length;
                        break;

                    case TypeClass.TOD:
                        nLen = "TOD#23:59:59.999".Length;
                        break;

                    case TypeClass.LTOD:
                        nLen = "LTOD#23:59:59.999999999".Length;
                        break;

                    case TypeClass.UDInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nLen = "2#11111111111111111111111111111111".Length;
                                break;

                            case DisplayMode.Hexadecimal:
                                nLen = "16#FFFFFFFF".Length;
                                break;

                            default:
                            case DisplayMode.Decimal:
                                nLen = "4294967295".Length;
                                break;
                        }
                        break;

                    case TypeClass.Word:
                    case TypeClass.UInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nLen = "2#1111111111111111".Length;
                                break;

                            case DisplayMode.Hexadecimal:
                                nLen = "16#FFFF".Length;
                                break;

                            default:
                            case DisplayMode.Decimal:
                                nLen = "65535".Length;
                                break;
                        }
                        break;

                    case TypeClass.ULInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nLen = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
                                break;

                            case DisplayMode.Hexadecimal:
                                nLen = "16#FFFFFFFFFFFFFFFF".Length;
                                break;

                            default:
                            case DisplayMode.Decimal:
                                nLen = "18446744073709551615".Length;
                                break;
                        }
                        break;
                }

                // Measured once across all boxes: the GDI+ string size bounds the TextRenderer
                // measurement of TEST_STRING, whose width divided by 63 and rounded up gives the
                // average character width; the height is rounded up too.
                if (s_avgCharSize == Size.Empty)
                {
                    Size charSize = gfx.MeasureString(TEST_STRING, s_font, -1, s_stringFormat).ToSize();
                    SizeF total = TextRenderer.MeasureText(TEST_STRING, s_font, charSize, s_textFormatFlags);
                    s_avgCharSize.Width = (int)Math.Ceiling(total.Width / TEST_STRING.Length);
                    s_avgCharSize.Height = (int)Math.Ceiling(total.Height);
                }

                _size = s_avgCharSize;
                _size.Width = _size.Width * (nLen + 1);
            }

            var result = _size;
            // A prepared value doubles the width and adds three characters for the " <" and ">",
            // e.g. 2 × 49 + 3 × 7 = 119.
            if (_onlineVarRef != null && _onlineVarRef.PreparedValue != null)
            {
                result = new Size(2 * _size.Width + 3 * s_avgCharSize.Width, _size.Height);
            }
            // The badge square is as wide as the box is high, so with height 15 the 119 becomes
            // 134.
            if (_onlineVarRef.Forced || _varRef.GetFlag(VarRefFlag.Triggered))
            {
                result.Width += result.Height;
            }

            return result;
        }

        /// <summary>
        /// Measures actual text and adds three heights of padding, matching the room the badge and
        /// arrow take in the box.
        /// </summary>
        private Size GetSize(Graphics gfx, string stText)
        {
            if (gfx == null)
            {
                throw new ArgumentNullException(nameof(gfx));
            }
            Size charSize = gfx.MeasureString(stText, s_font, -1, s_stringFormat).ToSize();
            Size total = TextRenderer.MeasureText(stText, s_font, charSize, s_textFormatFlags);
            total.Width += 3 * total.Height; // padding on left and right, margins for changed etc.
            return total;
        }

        /// <summary>
        /// Drops one character from the end at a time until the measured text, padding included,
        /// fits in nWidth.
        /// </summary>
        private string GetTextThatFits(Graphics gfx, string stTextOriginal, int nWidth)
        {
            string stText = stTextOriginal;
            while (GetSize(gfx, stText).Width > nWidth)
            {
                stText = stText.Substring(0, stText.Length - 1);

            }

            return stText;
        }

        #region =========== options

        /// <summary>
        /// Rebuilds the shared GDI objects from the last theme helper when the changed option key
        /// matches this identifier; other option changes are ignored.
        /// </summary>
        private static void OnOptionChanged(object sender, OptionEventArgs e)
        {
            if (e.OptionKey != null && e.OptionKey.Name == "{E364D5B6-081C-495e-B183-7B798ACF5144}")
            {
                UpdateGdiObjects(s_themeHelper);
            }
        }

        #endregion

        #region ============= DisplayMode

        // if the attribute "displaymode" is set for the given variable, then use it. If not, use the one given from WatchList
        private DisplayMode GetEffectiveDisplayMode(DisplayMode globalDisplayMode)
        {
            try
            {
                if (_varRef == null)
                {
                    return globalDisplayMode;
                }

                var ewv = _varRef.WatchExpression as IExpression3;
                if (ewv == null)
                {
                    return globalDisplayMode;
                }

                var cc = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetCompileContext(_varRef.ApplicationGuid);
                if (cc == null)
                {
                    return globalDisplayMode;
                }

                var scope = cc.CreateGlobalIScope();
                if (scope == null)
                {
                    return globalDisplayMode;
                }

                var vWatch = ewv.GetVariable(scope);
                if (vWatch == null)
                {
                    return globalDisplayMode;
                }

                // Without an attribute on the variable itself, a user-defined type that is a
                // property is checked for the attribute on its signature.
                var atDisplayMode = vWatch.GetAttributeValue("displaymode");
                if (atDisplayMode == null && vWatch.OriginalType != null && vWatch.OriginalType.Class == TypeClass.Userdef)
                {
                    var userDefType = vWatch.OriginalType as IUserdefType;
                    var pr = scope[userDefType.SignatureId];
                    if (pr != null && pr.GetFlag(SignatureFlag.IsProperty))
                    {
                        atDisplayMode = pr.GetAttributeValue("displaymode");
                    }
                }
                if (atDisplayMode == null)
                {
                    return globalDisplayMode;
                }

                // Matching ignores case, so "HEX" and "Hexadecimal" both select hexadecimal;
                // unknown values keep the global mode.
                switch (atDisplayMode.ToLowerInvariant())
                {
                    case "bin": return DisplayMode.Binary;
                    case "binary": return DisplayMode.Binary;
                    case "dec": return DisplayMode.Decimal;
                    case "decimal": return DisplayMode.Decimal;
                    case "hex": return DisplayMode.Hexadecimal;
                    case "hexadecimal": return DisplayMode.Hexadecimal;
                    default: return globalDisplayMode;
                }
            }
            catch
            {
                return globalDisplayMode; // if anything goes foobar when checking the attribute, just use the given one
            }
        }

        #endregion
    }
}
