/*
 * Turns text typed for an IO-Link parameter into a typed IolParameterListEntryValue, pairing an
 * IoLinkParameter with the MenuEntry that controls how it is shown. Parse picks a reader by the
 * parameter's data type, and the numeric readers then branch on the menu's display format into
 * binary, hexadecimal or scaled-decimal text, undoing offset and gradient and rounding to a
 * decimal count. Numeric results are kept only when GetValidValue finds them in a value range or
 * an allowed-value list, after which the parameter parses the value's text again. The parse paths
 * report failure as null instead of throwing, and the properties forward parameter and menu data,
 * with the menu able to restrict access rights and a fixed unit overriding the menu's unit for two
 * addresses.
 */
using static Iodd.Abstractions.VariableItemDescription;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.Menu;
using System;
using System.Globalization;

namespace Engineering.IoLink.Gui.Parametrization
{
    /// <summary>
    /// represents an parameter list (data dictionary) entry
    /// </summary>
    public class IolParameterListEntry
    {
        #region members

        /// <summary>
        /// Cache for DefaultEntryValue; it stays null until a non-null parameter default has been
        /// wrapped once.
        /// </summary>
        private IolParameterListEntryValue defaultEntryValue;

        #endregion

        #region Constructors

        /// <summary>
        /// constructs a list entry with given Parameter and given Menu entry
        /// </summary>
        /// <param name="parameter">IoLinkParameter</param>
        /// <param name="menuEntry">MenuEntry</param>
        public IolParameterListEntry(IoLinkParameter parameter, MenuEntry menuEntry)
        {
            // Both references are required because the properties and parse paths below
            // dereference them without checking again.
            this.Parameter = parameter ?? throw new ArgumentNullException(nameof(parameter));
            this.MenuEntry = menuEntry ?? throw new ArgumentNullException(nameof(menuEntry));
        }

        #endregion

        #region public methods

        /// <summary>
        /// validates and converts a text to the equivalent value of the list entry/ parameter
        /// </summary>
        /// <param name="text">text which should be parsed to a value</param>
        /// <returns>typed value of the text, null in case of an error</returns>
        public IolParameterListEntryValue Parse(string text)
        {
            // Null text is rejected before dispatch, so no typed reader receives null from here,
            // though each still checks for it.
            if (text == null)
            {
                return null;
            }

            // The data type, not the display format, picks the reader; any type other than the
            // five listed falls through to the parameter's own parsing with no range or
            // allowed-value check.
            switch (this.Parameter.DataType)
            {
                case VariableItemDataType.UInteger:
                    return this.ParseUInteger(text);
                case VariableItemDataType.Integer:
                    return this.ParseInteger(text);
                case VariableItemDataType.Float:
                    return this.ParseFloat(text);
                case VariableItemDataType.String:
                    return this.ParseString(text);
                case VariableItemDataType.OctetString:
                    return this.ParseOctetString(text);
                default:
                    return this.ParseStandard(text);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Delegates wholly to the parameter's Parse overload without a culture argument; a null
        /// result or any exception becomes null, and the result is wrapped without range or
        /// allowed-value validation.
        /// </summary>
        private IolParameterListEntryValue ParseStandard(string text)
        {
            IolParameterListEntryValue convertedValue = null;
            try
            {
                IoLinkParameterValue result = this.Parameter.Parse(text);
                if (result != null)
                {
                    convertedValue = new IolParameterListEntryValue(this, result);
                }
            }
            catch
            {
                return null;
            }

            return convertedValue;
        }

        /// <summary>
        /// Reads an unsigned value in the menu's notation, then lets GetValidValue decide whether
        /// it is allowed. Binary and hexadecimal notation ignore gradient, offset and decimals;
        /// every other format either parses a plain integer or runs the scaled-decimal reader.
        /// </summary>
        private IolParameterListEntryValue ParseUInteger(string text)
        {
            IolParameterListEntryValue convertedValue = null;

            try
            {
                ulong? numericValue;
                switch (this.DisplayFormat)
                {
                    case DisplayFormat.BinaryWithSuffix:
                        numericValue = IolParameterListEntry.ParseUIntFromBinaryString(text);
                        break;
                    case DisplayFormat.HexadecimalWithSuffix:
                        numericValue = IolParameterListEntry.ParseUIntFromHexString(text);
                        break;
                    case DisplayFormat.DecimalWithCaption:
                        numericValue = this.ParseUIntFromDecXString(text, this.Decimals);
                        break;
                    case DisplayFormat.GradientAndOffset:
                    default:
                        // With neither gradient nor offset text the value is taken as a plain
                        // integer, so a fraction such as "2.5" is rejected here instead of being
                        // rounded.
                        if (this.GradientText == null && this.OffsetText == null)
                        {
                            // NumberStyles.Integer allows surrounding white space and a sign, but
                            // no decimal point or group separator.
                            if (!ulong.TryParse(text, NumberStyles.Integer, CultureSettings.RegionalSettings, out ulong gradientOffsetNumericValue))
                            {
                                return null;
                            }

                            numericValue = gradientOffsetNumericValue;
                        }
                        else
                        {
                            // When scaling is defined, the decimal count comes from
                            // IolParameterListEntryValue.GetDecimals rather than the menu's
                            // Decimals property used by DecimalWithCaption.
                            int parseDecimals = IolParameterListEntryValue.GetDecimals(this);
                            numericValue = this.ParseUIntFromDecXString(text, parseDecimals);
                        }

                        break;
                }

                // Each reader signals failure with null, which skips validation and makes the
                // whole parse return null.
                if (numericValue != null)
                {
                    // The number goes to the range check boxed as an object, and its ToString text
                    // is what the parameter parses again once the value is accepted.
                    convertedValue = this.GetValidValue(numericValue.Value, numericValue.Value.ToString());
                }

                return convertedValue;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads binary text such as "1010 0101 b": spaces are removed, one trailing b is dropped,
        /// and any character other than 0 or 1 gives null.
        /// </summary>
        private static ulong? ParseUIntFromBinaryString(string text)
        {
            try
            {
                if (text == null)
                {
                    return null;
                }

                // remove all delimiters
                string numericString = text.Replace(" ", string.Empty);

                // remove suffix
                if (text.EndsWith("b"))
                {
                    // The suffix test uses the original text but cuts from the space-free copy; a
                    // lone "b" is rejected here, while input such as " b" ends up empty and is
                    // rejected by the next check.
                    if (1 < text.Length)
                    {
                        numericString = numericString.Substring(0, numericString.Length - 1);
                    }
                    else
                    {
                        return null;
                    }
                }

                // Empty input, input of only spaces, or spaces plus the suffix end here as null.
                if (string.IsNullOrEmpty(numericString))
                {
                    return null;
                }

                ulong? numericValue = 0;
                ulong exp = 1;
                // Bits are read from the rightmost character, so exp doubles per position; "101b"
                // yields 1 + 4 = 5. exp is a ulong, so more than 64 digits overflow it.
                for (int i = numericString.Length - 1; i >= 0; i--)
                {
                    switch (numericString[i])
                    {
                        case '0':
                            break;
                        case '1':
                            numericValue += exp;
                            break;
                        default:
                            return null;
                    }

                    // Doubling exp after the last digit is harmless because the loop ends; only
                    // bit positions below 64 fit into the ulong.
                    exp *= 2;
                }

                return numericValue;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads hexadecimal text such as "1F h": spaces go, one trailing h is dropped, and the
        /// rest must be hex digits, giving 31 in this case. NumberStyles.HexNumber accepts no 0x
        /// prefix and no sign, and more than sixteen significant digits make TryParse fail, giving
        /// null.
        /// </summary>
        private static ulong? ParseUIntFromHexString(string text)
        {
            try
            {
                if (text == null)
                {
                    return null;
                }

                // remove all delimiters
                string numericString = text.Replace(" ", string.Empty);

                // remove suffix
                if (text.EndsWith("h"))
                {
                    if (1 < text.Length)
                    {
                        numericString = numericString.Substring(0, numericString.Length - 1);
                    }
                    else
                    {
                        return null;
                    }
                }

                if (string.IsNullOrEmpty(numericString))
                {
                    return null;
                }

                if (!ulong.TryParse(numericString, NumberStyles.HexNumber, CultureSettings.RegionalSettings, out ulong numericValue))
                {
                    return null;
                }

                return numericValue;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Turns decimal text back into a raw unsigned value by subtracting the offset, dividing by
        /// the gradient, rounding to the given decimals and converting. Example: "12.5" with offset
        /// 2.5, gradient 0.5 and 1 decimal becomes 10, then 20, stays 20 after rounding, and
        /// returns 20.
        /// </summary>
        private ulong? ParseUIntFromDecXString(string text, int? decimals)
        {
            try
            {
                if (text == null)
                {
                    return null;
                }

                if (!double.TryParse(text, NumberStyles.Float, CultureSettings.RegionalSettings, out double numericValue))
                {
                    return null;
                }

                // Offset and gradient apply only when the menu has both the text and a numeric
                // value; subtracting before dividing treats the input as gradient × raw + offset.
                if (this.OffsetText != null)
                {
                    if (this.Offset.HasValue)
                    {
                        numericValue -= this.Offset.Value;
                    }
                }

                if (this.GradientText != null)
                {
                    if (this.Gradient.HasValue)
                    {
                        // A zero gradient yields infinity or NaN, which Convert.ToUInt64 rejects
                        // with an OverflowException, so the method returns null.
                        numericValue /= this.Gradient.Value;
                    }
                }

                // Rounding to the given decimals goes half away from zero: 2.25 with 1 decimal
                // becomes 22.5, then 23, then 2.3, and the final conversion still has to drop that
                // fraction.
                if (decimals.HasValue)
                {
                    numericValue *= Math.Pow(10, decimals.Value);
                    numericValue = Math.Round(numericValue, MidpointRounding.AwayFromZero);
                    numericValue /= Math.Pow(10, decimals.Value);
                }

                // Convert.ToUInt64 rounds a double to the nearest integer with ties to even, so
                // 2.3 becomes 2 and 2.5 becomes 2; results too large or too negative to round into
                // a ulong throw and come back as null.
                return Convert.ToUInt64(numericValue);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Signed counterpart of ParseUInteger with the same format branches; binary text is read
        /// as two's complement over its own digit count, while hexadecimal text goes through
        /// long.TryParse.
        /// </summary>
        private IolParameterListEntryValue ParseInteger(string text)
        {
            IolParameterListEntryValue convertedValue = null;

            try
            {
                long? numericValue;
                switch (this.DisplayFormat)
                {
                    case DisplayFormat.BinaryWithSuffix:
                        numericValue = IolParameterListEntry.ParseIntFromBinaryString(text);
                        break;
                    case DisplayFormat.HexadecimalWithSuffix:
                        numericValue = IolParameterListEntry.ParseIntFromHexString(text);
                        break;
                    case DisplayFormat.DecimalWithCaption:
                        numericValue = this.ParseIntFromDecXString(text, this.Decimals);
                        break;
                    case DisplayFormat.GradientAndOffset:
                    default:
                        // Same plain-integer fallback as the unsigned path, except that a leading
                        // minus sign now yields a negative value.
                        if (this.GradientText == null && this.OffsetText == null)
                        {
                            if (!long.TryParse(text, NumberStyles.Integer, CultureSettings.RegionalSettings, out long gradientOffsetNumericValue))
                            {
                                return null;
                            }

                            numericValue = gradientOffsetNumericValue;
                        }
                        else
                        {
                            int parseDecimals = IolParameterListEntryValue.GetDecimals(this);
                            numericValue = this.ParseIntFromDecXString(text, parseDecimals);
                        }

                        break;
                }

                if (numericValue != null)
                {
                    convertedValue = this.GetValidValue(numericValue.Value, numericValue.Value.ToString());
                }

                return convertedValue;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads binary text as two's complement whose width is the number of digits left after
        /// spaces and the suffix are removed, not the parameter's BitLength.
        /// </summary>
        private static long? ParseIntFromBinaryString(string text)
        {
            try
            {
                if (text == null)
                {
                    return null;
                }

                // remove all delimiters
                string numericString = text.Replace(" ", string.Empty);

                // remove suffix
                if (text.EndsWith("b"))
                {
                    if (1 < text.Length)
                    {
                        numericString = numericString.Substring(0, numericString.Length - 1);
                    }
                    else
                    {
                        return null;
                    }
                }

                if (string.IsNullOrEmpty(numericString))
                {
                    return null;
                }

                long? numericValue = 0;
                long exp = 1;
                // The loop stops before index 0 so the leftmost digit can be handled as the sign
                // bit afterwards; by then exp equals 2 to the power of the remaining digit count.
                for (int i = numericString.Length - 1; i > 0; i--)
                {
                    switch (numericString[i])
                    {
                        case '0':
                            break;
                        case '1':
                            numericValue += exp;
                            break;
                        default:
                            return null;
                    }

                    exp *= 2;
                }

                // A leading 1 subtracts that weight: "1011b" sums 1 + 2 = 3 from the lower digits,
                // exp ends at 8, giving -8 + 3 = -5, while "0101b" gives 5 and a single "1" gives
                // -1.
                switch (numericString[0])
                {
                    case '1':
                        numericValue = -(long)(exp) + numericValue;
                        break;
                    case '0':
                        break;
                    default:
                        return null;
                }

                return numericValue;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// long.TryParse with HexNumber reads "FFh" as 255, and only a full sixteen-digit pattern
        /// such as FFFFFFFFFFFFFFFF yields a negative number, so the sign is not taken from the
        /// parameter's bit length.
        /// </summary>
        private static long? ParseIntFromHexString(string text)
        {
            try
            {
                if (text == null)
                {
                    return null;
                }

                // remove all delimiters
                string numericString = text.Replace(" ", string.Empty);

                // remove suffix
                if (text.EndsWith("h"))
                {
                    if (1 < text.Length)
                    {
                        numericString = numericString.Substring(0, numericString.Length - 1);
                    }
                    else
                    {
                        return null;
                    }
                }

                if (string.IsNullOrEmpty(numericString))
                {
                    return null;
                }

                if (!long.TryParse(numericString, NumberStyles.HexNumber, CultureSettings.RegionalSettings, out long numericValue))
                {
                    return null;
                }

                return numericValue;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same offset, gradient and rounding steps as ParseUIntFromDecXString, ending in
        /// Convert.ToInt64 so negative results survive; "-3" with offset 1 and gradient 2 gives (-3
        /// - 1) / 2 = -2.
        /// </summary>
        private long? ParseIntFromDecXString(string text, int? decimals)
        {
            try
            {
                if (text == null)
                {
                    return null;
                }

                if (!double.TryParse(text, NumberStyles.Float, CultureSettings.RegionalSettings, out double numericValue))
                {
                    return null;
                }

                if (this.OffsetText != null)
                {
                    if (this.Offset.HasValue)
                    {
                        numericValue -= this.Offset.Value;
                    }
                }

                if (this.GradientText != null)
                {
                    if (this.Gradient.HasValue)
                    {
                        numericValue /= this.Gradient.Value;
                    }
                }

                if (decimals.HasValue)
                {
                    numericValue *= Math.Pow(10, decimals.Value);
                    numericValue = Math.Round(numericValue, MidpointRounding.AwayFromZero);
                    numericValue /= Math.Pow(10, decimals.Value);
                }

                // Ties again round to even, so -2.5 becomes -2; values outside the long range,
                // infinity and NaN throw and give null.
                return Convert.ToInt64(numericValue);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a float in decimal notation and checks it against ranges or allowed values;
        /// display formats other than the three handled leave numericFloat null, so the method
        /// returns null.
        /// </summary>
        private IolParameterListEntryValue ParseFloat(string text)
        {
            float? numericFloat = null;
            IolParameterListEntryValue convertedValue = null;

            try
            {
                switch (this.DisplayFormat)
                {
                    case DisplayFormat.DecimalWithCaption:
                        // The menu's Decimals may be null, in which case the reader skips its
                        // rounding step.
                        numericFloat = this.ParseFloat(text, this.Decimals);
                        break;
                    case DisplayFormat.GradientAndOffset:
                    case DisplayFormat.Decimal:
                        // The other handled formats round to nine decimal places before the value
                        // is narrowed to float.
                        numericFloat = this.ParseFloat(text, 9);
                        break;
                }

                if (numericFloat != null)
                {
                    // The accepted float is written back with the general "G" format and the same
                    // regional settings used for reading, matching the culture GetValidValue
                    // passes to the parameter's re-parse.
                    convertedValue = this.GetValidValue(numericFloat.Value, numericFloat.Value.ToString("G", CultureSettings.RegionalSettings));
                }

                return convertedValue;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same offset, gradient and rounding steps as the integer readers, but the double result
        /// is narrowed with Convert.ToSingle, so digits beyond float precision are lost after
        /// rounding; a zero gradient does not throw here but yields an infinite or NaN float.
        /// </summary>
        private float? ParseFloat(string text, int? decimals)
        {
            try
            {
                if (text == null)
                {
                    return null;
                }

                if (!double.TryParse(text, NumberStyles.Float, CultureSettings.RegionalSettings, out double numericValue))
                {
                    return null;
                }

                if (this.OffsetText != null)
                {
                    if (this.Offset != null)
                    {
                        numericValue = numericValue - this.Offset.Value;
                    }
                }

                if (this.GradientText != null)
                {
                    if (this.Gradient != null)
                    {
                        numericValue = numericValue / this.Gradient.Value;
                    }
                }

                if (decimals != null)
                {
                    numericValue = numericValue * Math.Pow(10, decimals.Value);
                    numericValue = Math.Round(numericValue, MidpointRounding.AwayFromZero);
                    numericValue = numericValue / Math.Pow(10, decimals.Value);
                }

                return Convert.ToSingle(numericValue);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Lets the parameter parse the text in the configured language and accepts it only if its
        /// byte form fits the parameter; BitLength / 8 is integer division, so a 64-bit parameter
        /// admits up to 8 bytes. No range or allowed-value check follows.
        /// </summary>
        private IolParameterListEntryValue ParseString(string text)
        {
            try
            {
                IoLinkParameterValue result = this.Parameter.Parse(text, CultureSettings.Language);
                byte[] uintValue = result?.GetByteArray(false);
                if (uintValue != null && uintValue.Length <= this.Parameter.BitLength / 8)
                {
                    return new IolParameterListEntryValue(this, result);
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike ParseString, the byte form must match BitLength / 8 exactly, so a 32-bit
        /// parameter accepts only a 4-byte result and shorter or longer input gives null.
        /// </summary>
        private IolParameterListEntryValue ParseOctetString(string text)
        {
            try
            {
                IoLinkParameterValue result = this.Parameter.Parse(text, CultureSettings.Language);
                byte[] uintValue = result?.GetByteArray(true);
                if (uintValue != null && uintValue.Length == this.Parameter.BitLength / 8)
                {
                    return new IolParameterListEntryValue(this, result);
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Accepts a candidate if a value range allows it, otherwise if it is identical to an
        /// allowed-value entry; with neither list present, or no match, the result is null. The
        /// accepted value comes from the parameter's own parse of candidateText, not from candidate
        /// itself.
        /// </summary>
        private IolParameterListEntryValue GetValidValue(object candidate, string candidateText)
        {
            IolParameterListEntryValue validatedValue = null;

            // check if a range has been given
            if (this.Parameter.ValueRanges != null)
            {
                // Ranges are tried in order, and the first range that accepts the candidate ends
                // the loop.
                foreach (IoLinkParameterValueRange range in this.Parameter.ValueRanges)
                {
                    if (range.IsValidValue(candidate))
                    {
                        // valid value found
                        IoLinkParameterValue value = this.Parameter.Parse(candidateText, CultureSettings.RegionalSettings);
                        validatedValue = new IolParameterListEntryValue(this, value);
                        break;
                    }
                }
            }

            // else check if an enumeration has been given
            if (validatedValue == null && this.Parameter.AllowedValueList != null)
            {
                // parse the candidate again to get parameter value
                IoLinkParameterValue candidateValue = this.Parameter.Parse(candidateText, CultureSettings.RegionalSettings);
                // The list is searched only when the re-parse succeeds; entries are compared with
                // Identical, and the first identical entry ends the search.
                if (candidateValue != null)
                {
                    foreach (IoLinkParameterValue allowedValue in this.Parameter.AllowedValueList.Values)
                    {
                        if (allowedValue.Identical(candidateValue))
                        {
                            validatedValue = new IolParameterListEntryValue(this, candidateValue);
                            break;
                        }
                    }
                }
            }

            return validatedValue;
        }

        /// <summary>
        /// Returns "ms" only for index 0 with subindex 2 or 3; any other address, or a null
        /// address, gives null so Unit falls back to the menu entry.
        /// </summary>
        private string GetSpecialUnit()
        {
            // Pd cycle time and event cycle time parameters
            if (this.Address != null && this.Address.Index == 0)
            {
                switch (this.Address.SubIndex)
                {
                    case 2:
                    case 3:
                        return "ms";
                    default:
                        return null;
                }
            }

            return null;
        }

        #endregion

        #region properties

        /// <summary>
        /// the corresponding parameter entry in the DataStorage
        /// </summary>
        public IoLinkParameter Parameter { get; }

        /// <summary>
        /// the corresponding menu entry in the DataStorage
        /// </summary>
        public MenuEntry MenuEntry { get; }

        /// <summary>
        /// returns the parameters access rights and in case of a restricted access right, the corresponding value of the menu entry
        /// </summary>
        public Iodd.Abstractions.VariableDescription.AccessRights AccessRights
        {
            get
            {
                // A menu restriction other than Undefined replaces the parameter's access rights
                // outright instead of being combined with them.
                if (this.MenuEntry.AccessRightRestriction == Iodd.Abstractions.VariableDescription.AccessRights.Undefined)
                {
                    return this.Parameter.AccessRights;
                }
                else
                {
                    return this.MenuEntry.AccessRightRestriction;
                }
            }
        }

        /// <summary>
        /// returns the parameters adress (index/subindex)
        /// </summary>
        public IoLinkParameterAddress Address
        {
            get
            {
                return this.Parameter.Address;
            }
        }

        /// <summary>
        /// returns the bit length of the parameter
        /// </summary>
        public int BitLength
        {
            get
            {
                return this.Parameter.BitLength;
            }
        }

        /// <summary>
        /// returns the description of the parameter
        /// </summary>
        public string Description
        {
            get
            {
                return this.Parameter.Description;
            }
        }

        /// <summary>
        /// returns the datatype of the parameter
        /// </summary>
        public VariableItemDataType DataType
        {
            get
            {
                return this.Parameter.DataType;
            }
        }

        /// <summary>
        /// returns the corresponding parameter value as an IolParameterListEntryValue (based on the menu entry display format)
        /// </summary>
        public IolParameterListEntryValue DefaultEntryValue
        {
            get
            {
                // The wrapped default is built once and reused afterwards; a missing default is
                // not cached, so it is looked up again on the next call.
                if (this.defaultEntryValue != null)
                {
                    return this.defaultEntryValue;
                }

                IoLinkParameterValue defaultParameterValue = this.Parameter?.Default;
                if (defaultParameterValue == null)
                {
                    return null;
                }

                this.defaultEntryValue = new IolParameterListEntryValue(this, defaultParameterValue);
                return this.defaultEntryValue;
            }
        }

        /// <summary>
        /// returns the gradient (if defined in conjunction with text) of the menu entry, null if not defined
        /// </summary>
        public float? Gradient
        {
            get
            {
                // The readers use this value only when GradientText is also non-null; the same
                // pairing holds for Offset and OffsetText.
                return this.MenuEntry.Gradient;
            }
        }

        /// <summary>
        /// returns the gradient (as text) of the menu entry, null if not defined
        /// </summary>
        public string GradientText
        {
            get
            {
                return this.MenuEntry.GradientText;
            }
        }

        /// <summary>
        /// returns the offset (if defined in conjunction with text) of the menu entry, null if not defined
        /// </summary>
        public float? Offset
        {
            get
            {
                return this.MenuEntry.Offset;
            }
        }

        /// <summary>
        /// returns the offset (as text) of the menu entry, null if not defined
        /// </summary>
        public string OffsetText
        {
            get
            {
                return this.MenuEntry.OffsetText;
            }
        }

        /// <summary>
        /// returns the display format of the menu entry
        /// </summary>
        public DisplayFormat DisplayFormat
        {
            get
            {
                return this.MenuEntry.DisplayFormat;
            }
        }

        /// <summary>
        /// returns the amount of shown decimals, or multiplier of the menu entry, null if not defined
        /// </summary>
        public int? Decimals
        {
            get
            {
                // Null here makes the DecimalWithCaption paths skip rounding, leaving only the
                // final integer or float conversion.
                return this.MenuEntry.Decimals;
            }
        }

        /// <summary>
        /// the name of the parameter
        /// </summary>
        public string ParameterName
        {
            get
            {
                return this.Parameter.Name;
            }
        }

        /// <summary>
        /// Returns the special unit for Pd cycle time and event cycle time, otherwise the unit given in the menu entry.
        /// </summary>
        public string Unit
        {
            get
            {
                string specialUnit = this.GetSpecialUnit();

                // The address-based unit takes precedence, and the menu's unit is used only when
                // GetSpecialUnit returns null.
                return specialUnit ?? this.MenuEntry.Unit;
            }
        }

        #endregion
    }
}
