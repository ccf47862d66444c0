/*
 * Turns the online state of a watched variable into display text for the ladder editor's
 * monitoring view. GetMonitoringDetails fills a reusable MonitoringVariableParams from an online
 * reference: the current value, an optional prepared value, the forced and constant flags, and a
 * full-text hint when the text was cut. It falls back to a literal's constant value when there is
 * no online reference. GetEffectiveDisplayMode picks the number base from a "displaymode"
 * attribute on the variable or its user-defined type, or else from the global mode. GetConverter
 * maps that mode to one of three shared converters. Failures become "???" or the global mode
 * instead of exceptions.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Resources;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace PELTELOR.ELREVIA.LadderEditor.Monitoring
{
    /// <summary>
    /// Result holder written by MonitoringHelper; the "???" default marks a value that is not yet
    /// known, and the internal setters keep writes inside this assembly.
    /// </summary>
    public class MonitoringVariableParams
    {
        public bool Released { get; internal set; }
        public bool ShowPreparedValue { get; internal set; }
        public bool FlowControl { get; internal set; }
        public bool Forced { get; internal set; }
        public bool Constant { get; internal set; }
        public string MonitoringValue { get; internal set; }
        public string FullMonitoringValueHint { get; internal set; }
        public string PreparedValue { get; internal set; }
        public bool MonitoringValueShortened { get; internal set; }
        public bool PreparedValueShortened { get; internal set; }

        public MonitoringVariableParams()
        {
            MonitoringValue = "???";
            FullMonitoringValueHint = "";
            PreparedValue = "";
            MonitoringValueShortened = false;
            PreparedValueShortened = false;
            Released = false;
            FlowControl = false;
            Forced = false;
            Constant = false;
        }
    }

    /// <summary>
    /// Bundles the fonts, brushes and pens used when painting monitoring values; the class never
    /// disposes them, so whoever assigns them keeps ownership.
    /// </summary>
    public class MonitoringPaintParams
    {
        public Font MonitoringFont
        {
            get;
            set;
        }
        public StringFormat StringFormat
        {
            get;
            set;
        }
        public Brush TextBrush
        {
            get;
            set;
        }
        public Brush BackgroundBrush
        {
            get;
            set;
        }
        public Brush BoolTrueBrush
        {
            get;
            set;
        }
        public Brush BoolFalseBrush
        {
            get;
            set;
        }
        public Pen BoolTruePen
        {
            get;
            set;
        }
        public Pen BoolFalsePen
        {
            get;
            set;
        }
        public Brush BackgroundBrushDark
        {
            get;
            set;
        }

        public MonitoringPaintParams()
        {
        }
    }


    internal static class MonitoringHelper
    {
        /// <summary>
        /// Created once when the type initializes and shared by every caller; the cast requires the
        /// language model manager to implement ILanguageModelManager21, otherwise type
        /// initialization fails.
        /// </summary>
        private static readonly IConverterToIEC s_binaryConverter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Binary);
        private static readonly IConverterToIEC s_decimalConverter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Decimal);
        private static readonly IConverterToIEC s_hexadecimalConverter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

        /// <summary>
        /// Any mode other than Binary or Hexadecimal, including unknown enum values, falls back to
        /// the decimal converter.
        /// </summary>
        internal static IConverterToIEC GetConverter(DisplayMode currentDisplayMode)
        {
            switch (currentDisplayMode)
            {
                case DisplayMode.Binary:
                    return s_binaryConverter;
                case DisplayMode.Hexadecimal:
                    return s_hexadecimalConverter;
                default:
                    return s_decimalConverter;
            }
        }

        /// <summary>
        /// For a pointer or reference type, the pointed-to class decides the formatting, so value
        /// must already be the dereferenced value; shortend and fullValueHintText are assigned
        /// before the try so they stay valid on the error path.
        /// </summary>
        internal static string GetTextDisplay(object value, ICompiledType type, IConverterToIEC converter, out bool shortend, out string fullValueHintText)
        {
            shortend = false;
            fullValueHintText = "";

            string retText;
            try
            {
                TypeClass deRefTypeClass = type.Class;
                if (deRefTypeClass == TypeClass.Pointer || deRefTypeClass == TypeClass.Reference)
                {
                    deRefTypeClass = type.DeRefType.Class;
                }
                if (deRefTypeClass == TypeClass.Real || deRefTypeClass == TypeClass.LReal)
                {
                    // Float is tested first because a boxed float cannot be unboxed as double; any
                    // other non-double value throws at the double cast and ends as "???".
                    if (value is float)
                    {
                        float valFloat = (float)value;
                        // With a precision of 4, 3.14159f becomes "3.142"; if the converter's
                        // literal text differs from this, the value counts as shortened and the
                        // converter text becomes the hint.
                        retText = valFloat.ToString("G" + OptionsHelper.MonitoringFloatPrecision, NumberFormatInfo.InvariantInfo);

                        string fullMonitoringValue = converter.GetLiteralText(value, deRefTypeClass);
                        if (retText != fullMonitoringValue)
                        {
                            shortend = true;
                            fullValueHintText = fullMonitoringValue;
                        }
                        return retText;
                    }

                    double valDouble = (double)value;
                    retText = valDouble.ToString("G" + OptionsHelper.MonitoringFloatPrecision, NumberFormatInfo.InvariantInfo);

                    string fullMonitoringValueDouble = converter.GetLiteralText(value, deRefTypeClass);
                    if (retText != fullMonitoringValueDouble)
                    {
                        shortend = true;
                        fullValueHintText = fullMonitoringValueDouble;
                    }
                    return retText;
                }

                // STRING uses single quotes and WSTRING double quotes; a null value throws on
                // Length and yields "???".
                if (deRefTypeClass == TypeClass.WString || deRefTypeClass == TypeClass.String)
                {
                    retText = (string)value;
                    char delimiter = deRefTypeClass == TypeClass.String ? '\'' : '"';
                    // With a length limit of 5, "HelloWorld" shows as 'Hello with no closing
                    // quote, which signals the cut, and the hint holds 'HelloWorld'.
                    if (retText.Length > OptionsHelper.MonitoringStringLength)
                    {
                        fullValueHintText = delimiter + retText + delimiter;
                        retText = retText.Substring(0, OptionsHelper.MonitoringStringLength);
                        shortend = true;
                    }
                    retText = delimiter + retText;
                    if (!shortend)
                    {
                        retText += delimiter;
                    }
                    return retText;
                }


                // All other type classes are formatted entirely by the converter and are never
                // marked shortened.
                retText = converter.GetLiteralText(value, deRefTypeClass);
            }
            catch
            {
                // Catches any failure, such as an invalid cast or a format error from the
                // precision option.
                retText = "???";
            }
            return retText;
        }

        /// <summary>
        /// Succeeds only when the watch expression is a literal and its constant value is not null;
        /// the bool branch turns "True" into "TRUE" so that IsBoolMonValue recognizes it.
        /// </summary>
        internal static bool CheckForLiterals(IVarRef varRef, out string value)
        {
            value = null;
            if (varRef?.WatchExpression == null)
            {
                return false;
            }
            // check if literal
            if (varRef.WatchExpression.IsLiteral)
            {
                value = varRef.ConstantValue?.ToString();
                if (value != null)
                {
                    //Convert bool value to uppercase
                    if (varRef.WatchExpression.Type.Class == TypeClass.Bool)
                    {
                        value = value.ToUpper();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The return value says whether the text is a boolean, and isValueTrue says which one; the
        /// comparison ignores case, so "true" counts, and a null val throws.
        /// </summary>
        internal static bool IsBoolMonValue(string val, out bool isValueTrue)
        {
            isValueTrue = false;
            if (val.ToUpper() == "TRUE")
            {
                isValueTrue = true;
                return true;
            }
            else if (val.ToUpper() == "FALSE")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The lookup order is the variable's own attribute first, then the attribute on its
        /// user-defined type's signature, then globalDisplayMode; any missing step or exception
        /// returns globalDisplayMode.
        /// </summary>
        internal static DisplayMode GetEffectiveDisplayMode(DisplayMode globalDisplayMode, IVarRef varRef)
        {
            try
            {
                if (varRef is null)
                {
                    return globalDisplayMode;
                }

                if (!(varRef.WatchExpression is IExpression3 expr))
                {
                    return globalDisplayMode;
                }

                ICompileContext compileContext = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetCompileContext(varRef.ApplicationGuid);
                if (compileContext is null)
                {
                    return globalDisplayMode;
                }

                IScope iScope = compileContext.CreateGlobalIScope();

                if (iScope is null)
                {
                    return globalDisplayMode;
                }

                IVariable variable = expr.GetVariable(iScope);

                if (variable is null)
                {
                    return globalDisplayMode;
                }

                // check attributes
                string displayModeAttr = variable.GetAttributeValue("displaymode");
                if (displayModeAttr is null)
                {
                    // if attr is null - search for attr on type
                    if (!(variable.OriginalType is null) && variable.OriginalType.Class == TypeClass.UserDefined)
                    {
                        IUserdefType type = variable.OriginalType as IUserdefType;
                        ISignature signature = iScope[type.SignatureId];

                        if (!(signature is null) && signature.GetFlag(SignatureFlag.Type))
                        {
                            displayModeAttr = signature.GetAttributeValue("displaymode");
                        }
                    }
                }

                if (displayModeAttr is null)
                {
                    return globalDisplayMode;
                }

                // Matching ignores case, so "HEX" and "Hexadecimal" both select hexadecimal; an
                // unknown value such as "octal" falls through to the global mode.
                switch (displayModeAttr.ToLowerInvariant())
                {
                    case "bin":
                    case "binary":
                        return DisplayMode.Binary;

                    case "dec":
                    case "decimal":
                        return DisplayMode.Decimal;

                    case "hex":
                    case "hexadecimal":
                        return DisplayMode.Hexadecimal;
                }

                return globalDisplayMode;
            }
            catch
            {
                return globalDisplayMode;
            }
        }

        /// <summary>
        /// The fields are reset first because monParams is reused across calls, so a failed call
        /// leaves "???" rather than an old value. The method returns true only when a registered
        /// value or a literal was resolved. A failed or unregistered reference is asked to resume
        /// and returns false for this round. Other states return false unchanged.
        /// </summary>
        internal static bool GetMonitoringDetails(IVarRef varRef, IOnlineVarRef onlineVarRef, IConverterToIEC converter, ref MonitoringVariableParams monParams)
        {
            monParams.MonitoringValue = "???";
            monParams.PreparedValue = "";
            monParams.Forced = false;
            monParams.Constant = false;

            try
            {
                // Read before the online checks so Constant is set even when the method returns
                // false; a null varRef throws here and the method returns false.
                monParams.Constant = varRef.GetFlag(VarRefFlag.Constant);
                if (onlineVarRef != null)
                {
                    if (onlineVarRef.State == VarRefState.Registered)
                    {
                        GetMonitoringDetailsAdaptMonitoringParams(onlineVarRef, converter, ref monParams);
                        return true;
                    }
                    else if (onlineVarRef.State == VarRefState.RegisterFailed || onlineVarRef.State == VarRefState.NotRegistered)
                    {
                        onlineVarRef.ResumeMonitoring();
                    }
                }
                else if (CheckForLiterals(varRef, out string value))
                {
                    monParams.MonitoringValue = value;
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Copies the formatted current value, the forced flag and the prepared value into
        /// monParams; PreparedValue is set only when a prepared value exists.
        /// </summary>
        private static void GetMonitoringDetailsAdaptMonitoringParams(IOnlineVarRef onlineVarRef, IConverterToIEC converter, ref MonitoringVariableParams monParams)
        {
            monParams.MonitoringValue = GetTextDisplay(onlineVarRef.Value, onlineVarRef.Expression.Type, converter, out var monitoringValueShortend, out var fullValue);
            monParams.MonitoringValueShortened = monitoringValueShortend;
            monParams.Forced = onlineVarRef.Forced;
            if (onlineVarRef.PreparedValue != null)
            {
                // The leading space and angle brackets let the prepared value be appended directly
                // after the current value, as in "TRUE <FALSE>".
                monParams.PreparedValue = " <" + GetPreparedValueTextDetailed(onlineVarRef, converter, out var preparedValueShortend, out fullValue) + ">";
                monParams.PreparedValueShortened = preparedValueShortend;
            }

            // A hint is kept only when some text was shortened; otherwise it is cleared so a hint
            // from a previous call is not shown.
            if (monitoringValueShortend || monParams.PreparedValueShortened)
            {
                monParams.FullMonitoringValueHint = fullValue;
            }
            else
            {
                monParams.FullMonitoringValueHint = "";
            }
        }

        /// <summary>
        /// Unforce and UnforceAndRestore are sentinel values shown as localized resource text and
        /// never count as shortened; any other prepared value is formatted with the expression's
        /// type, in the same way as the current value.
        /// </summary>
        private static string GetPreparedValueTextDetailed(IOnlineVarRef onlineVarRef, IConverterToIEC converter, out bool preparedValueShortened, out string fullValueHintText)
        {
            preparedValueShortened = false;
            fullValueHintText = "";
            string retText;
            if (onlineVarRef.PreparedValue == PreparedValues.Unforce)
            {
                retText = Resource.Monitoring_Unforce;
            }
            else if (onlineVarRef.PreparedValue == PreparedValues.UnforceAndRestore)
            {
                retText = Resource.Monitoring_UnforceAndRestore;
            }
            else
            {
                retText = GetTextDisplay(onlineVarRef.PreparedValue, onlineVarRef.Expression.Type, converter, out preparedValueShortened, out fullValueHintText);
            }
            return retText;
        }
    }



}
