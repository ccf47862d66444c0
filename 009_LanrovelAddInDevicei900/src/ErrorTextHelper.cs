/*
 * Turns a device's 32-bit event numbers into display text. An event number is split into its high
 * and low 16-bit words to form an "Err_high.low" code, which is matched against the RID entries of
 * the device's LXD error list. GetResult then picks the default, German or French text for the
 * current UI language, and GetErrorTermStoreId maps the same code to a numeric TID.
 * ReplaceParameters fills printf-like placeholders in such text from the event monitor's
 * parameters, formatting each one through GetString. An 's' placeholder on an error-code parameter
 * resolves that code's text through the same lookup. The description services are fetched once in
 * the constructor and reused for lookups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Controls;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using DorsaVo; // the LXD document classes stand in 318
using Lanrovel.Engineering.Ldp;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;

namespace Lanrovel.AddIn.DeviceI900
{
    /// <summary>
    /// class ErrorTextHelper
    /// </summary>
    public class ErrorTextHelper
    {
        /// <summary>
        /// LxdDescriptionManager
        /// </summary>
        private ILxdDescriptionManager LxdDescriptionManager;

        /// <summary>
        /// Device Description Manager
        /// </summary>
        private IDescriptionManager DescriptionManager;

        /// <summary>
        /// _device
        /// </summary>
        private IDevice Device;

        /// <summary>
        /// contructor
        /// </summary>
        /// <param name="device">device</param>
        public ErrorTextHelper(IDevice device)
        {
            // Both services are resolved once here; if either is null, GetLdpForDevice returns
            // null and GetResult yields null for every code.
            LxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            DescriptionManager = SystemManager.GetService<IDescriptionManager>();
            Device = device;
        }

        /// <summary>
        /// Getting Error text
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>the error text</returns>
        public string GetErrorText(uint value)
        {
            string errCode = GetErrorCode(value);
            return GetResult(errCode);
        }

        /// <summary>
        /// Gets the Error Code
        /// </summary>
        /// <param name="value">event number</param>
        /// <returns>Error Code</returns>
        public string GetErrorCode(uint value)
        {
            // BitConverter uses the machine byte order both to split and to read back, so on a
            // little-endian machine offset 2 holds the high word and offset 0 the low word.
            // Example: 0x00020005 gives valueB 2, valueA 5 and the code "Err_2.5".
            byte[] valueArray = BitConverter.GetBytes(value);
            ushort valueB = BitConverter.ToUInt16(valueArray, 2);
            ushort valueA = BitConverter.ToUInt16(valueArray, 0);

            // InvariantCulture keeps the digits independent of regional settings, so the code
            // compares by exact string equality with RID values.
            var errorCode = string.Format(CultureInfo.InvariantCulture, "Err_{0}.{1}", valueB, valueA);
            return errorCode;
        }

        /// <summary>
        /// Gets the Error Term Store Id
        /// </summary>
        /// <param name="value">Event Id</param>
        /// <returns>Term Store Id</returns>
        public int GetErrorTermStoreId(uint value)
        {
            int id = 0;
            // The LXD is fetched through SystemManager on each call rather than through the cached
            // field; a null description, a missing error list or an empty list all return 0.
            LXDDevice deviceLxd = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(this.Device);

            var res = GetErrorCode(value);

            if (deviceLxd == null)
            {
                return id;
            }

            if (deviceLxd.ErrorList == null)
            {
                return id;
            }

            if (deviceLxd.ErrorList.Errors == null || deviceLxd.ErrorList.Errors.Count == 0)
            {
                return id;
            }

            // The first entry whose RID equals the code replaces res with its TID; later entries
            // with the same RID are ignored.
            foreach (var item in deviceLxd.ErrorList.Errors)
            {
                if (res == item.RID)
                {
                    res = item.TID;
                    break;
                }
            }

            // When no RID matched, res still holds the "Err_x.y" text, which fails to parse, so 0
            // is returned; a TID that is not an integer also gives 0.
            if (!int.TryParse(res, out id))
            {
                id = 0;
            }

            return id;
        }

        /// <summary>
        /// Method to replace the parameters automatically
        /// </summary>
        /// <param name="text">Text containing placeholders</param>
        /// <param name="dataEventMonitor">Event Monitor</param>
        /// <returns>String replaced with actual parameters</returns>
        public string ReplaceParameters(string text, DataEventMonitor dataEventMonitor)
        {
            // Parameters are consumed strictly left to right, one per recognised placeholder, with
            // parami as the cursor.
            var paraList = dataEventMonitor.Parameters.ToList();
            // 'f' is recognised and consumes a parameter, but GetString has no case for it and
            // returns the placeholder text unchanged.
            var formats = new[] { 'c', 'd', 'x', 'u', 's', 'f', 'X' };
            var parami = 0;
            var start = 0;
            var str = new StringBuilder();
            // Each pass finds the next '%' at or after start; once start reaches the end the step
            // yields -1 and the loop stops. Example: "Axis %d at %x" with an Int16 3 and a UInt16
            // 255 gives "Axis 3 at ff".
            for (var i = text.IndexOf("%", StringComparison.OrdinalIgnoreCase); i >= 0; i = start < text.Length ? text.IndexOf("%", start, StringComparison.OrdinalIgnoreCase) : -1)
            {
                str.Append(text.Substring(start, i - start));

                string placeholder = null;

                // A '%' that is the last character is copied as is; start then becomes Length + 1,
                // which ends the loop and skips the tail copy.
                if (i + 1 >= text.Length)
                {
                    str.Append("%");
                }
                else if (formats.Contains(text[i + 1]))
                {
                    placeholder = text.Substring(i, 2);
                }
                else
                {
                    // don't verify %2, %3, ... where no parameter follows
                    str.Append(text.Substring(i, 2));
                }

                // Only the seven format letters reach this point; any other two-character sequence
                // such as "%%" or "%2" was already copied verbatim without consuming a parameter.
                if (placeholder != null)
                {
                    Parameter param = null;

                    // When parameters run out, the placeholder stays in the output as written,
                    // e.g. the second "%d" in "%d %d" with one parameter.
                    if (paraList.Count > parami)
                    {
                        param = paraList[parami++];
                    }

                    if (param != null)
                    {
                        str.Append(GetString(param, text.Substring(i, 2), dataEventMonitor));
                    }
                    else
                    {
                        str.Append(text.Substring(i, 2));
                    }
                }

                // Every branch handled two characters, the '%' and the one after it.
                start = i + 2;
            }

            // Copies any text after the last '%' sequence; start equals Length when a placeholder
            // ends the string, so nothing is appended then.
            if (start < text.Length)
            {
                str.Append(text.Substring(start));
            }

            return str.ToString();
        }

        /// <summary>
        /// Formats one parameter according to the placeholder letter and the parameter's DataType;
        /// any letter and type pair without a case, and any exception during conversion (for
        /// example a Value array shorter than the type needs), returns the placeholder text so the
        /// message keeps its marker.
        /// </summary>
        private string GetString(Parameter parameter, string placeHolder, DataEventMonitor dataEventMonitor)
        {
            // Numbers are formatted with the user's regional culture, unlike the invariant error
            // codes built by GetErrorCode.
            CultureInfo eCulture = CultureSettings.RegionalSettings;

            if (string.IsNullOrEmpty(placeHolder))
            {
                return placeHolder;
            }

            // The format letter is taken after a leading '%', or as the first character otherwise;
            // a lone "%" leaves c as '\0' and is returned unchanged.
            char c = '\0';
            if (placeHolder.StartsWith("%"))
            {
                if (placeHolder.Length > 1)
                {
                    c = placeHolder[1];
                }
            }
            else
            {
                c = placeHolder[0];
            }

            if (c == '\0')
            {
                return placeHolder;
            }

            string str;
            try
            {
                switch (c)
                {
                    case 'c':
                        // Only Boolean parameters map to 'c'; the first byte decides, giving
                        // "True" or "False".
                        if (parameter.DataType == ParameterDataType.Boolean)
                        {
                            bool value = BitConverter.ToBoolean(parameter.Value, 0);
                            str = value.ToString();
                        }
                        else
                        {
                            str = placeHolder;
                        }

                        break;
                    // 'd' accepts only signed types, so an unsigned parameter falls to the default
                    // and keeps the marker; 'u' mirrors this for unsigned types.
                    case 'd':
                        switch (parameter.DataType)
                        {
                            case ParameterDataType.Byte:
                                str = parameter.Value[0].ToString(eCulture);
                                break;
                            case ParameterDataType.Int16:
                                str = BitConverter.ToInt16(parameter.Value, 0).ToString(eCulture);
                                break;
                            case ParameterDataType.Int32:
                                str = BitConverter.ToInt32(parameter.Value, 0).ToString(eCulture);
                                break;
                            case ParameterDataType.Int64:
                                str = BitConverter.ToInt64(parameter.Value, 0).ToString(eCulture);
                                break;
                            default:
                                str = placeHolder;
                                break;
                        }

                        break;
                    case 'u':
                        switch (parameter.DataType)
                        {
                            case ParameterDataType.UByte:
                                str = parameter.Value[0].ToString(eCulture);
                                break;
                            case ParameterDataType.UInt16:
                                str = BitConverter.ToUInt16(parameter.Value, 0).ToString(eCulture);
                                break;
                            case ParameterDataType.UInt32:
                                str = BitConverter.ToUInt32(parameter.Value, 0).ToString(eCulture);
                                break;
                            case ParameterDataType.UInt64:
                                str = BitConverter.ToUInt64(parameter.Value, 0).ToString(eCulture);
                                break;
                            default:
                                str = placeHolder;
                                break;
                        }

                        break;
                    // Hex output accepts both signed and unsigned types; negative signed values
                    // print their two's-complement digits, e.g. Int16 -1 gives "ffff".
                    case 'x':
                        switch (parameter.DataType)
                        {
                            case ParameterDataType.Byte:
                                str = parameter.Value[0].ToString("x", eCulture);
                                break;
                            case ParameterDataType.Int16:
                                str = BitConverter.ToInt16(parameter.Value, 0).ToString("x", eCulture);
                                break;
                            case ParameterDataType.Int32:
                                str = BitConverter.ToInt32(parameter.Value, 0).ToString("x", eCulture);
                                break;
                            case ParameterDataType.Int64:
                                str = BitConverter.ToInt64(parameter.Value, 0).ToString("x", eCulture);
                                break;
                            case ParameterDataType.UByte:
                                str = parameter.Value[0].ToString("x", eCulture);
                                break;
                            case ParameterDataType.UInt16:
                                str = BitConverter.ToUInt16(parameter.Value, 0).ToString("x", eCulture);
                                break;
                            case ParameterDataType.UInt32:
                                str = BitConverter.ToUInt32(parameter.Value, 0).ToString("x", eCulture);
                                break;
                            case ParameterDataType.UInt64:
                                str = BitConverter.ToUInt64(parameter.Value, 0).ToString("x", eCulture);
                                break;
                            default:
                                str = placeHolder;
                                break;
                        }

                        break;
                    // Same as 'x' with upper-case digits, e.g. UInt16 255 gives "FF".
                    case 'X':
                        switch (parameter.DataType)
                        {
                            case ParameterDataType.Byte:
                                str = parameter.Value[0].ToString("X", eCulture);
                                break;
                            case ParameterDataType.Int16:
                                str = BitConverter.ToInt16(parameter.Value, 0).ToString("X", eCulture);
                                break;
                            case ParameterDataType.Int32:
                                str = BitConverter.ToInt32(parameter.Value, 0).ToString("X", eCulture);
                                break;
                            case ParameterDataType.Int64:
                                str = BitConverter.ToInt64(parameter.Value, 0).ToString("X", eCulture);
                                break;
                            case ParameterDataType.UByte:
                                str = parameter.Value[0].ToString("X", eCulture);
                                break;
                            case ParameterDataType.UInt16:
                                str = BitConverter.ToUInt16(parameter.Value, 0).ToString("X", eCulture);
                                break;
                            case ParameterDataType.UInt32:
                                str = BitConverter.ToUInt32(parameter.Value, 0).ToString("X", eCulture);
                                break;
                            case ParameterDataType.UInt64:
                                str = BitConverter.ToUInt64(parameter.Value, 0).ToString("X", eCulture);
                                break;
                            default:
                                str = placeHolder;
                                break;
                        }

                        break;
                    case 's':
                        switch (parameter.DataType)
                        {
                            case ParameterDataType.String:
                                str = System.Text.Encoding.UTF8.GetString(parameter.Value);
                                break;
                            case ParameterDataType.UTF16String:
                                str = System.Text.Encoding.ASCII.GetString(parameter.Value).TrimEnd(new char[] { '\0' });
                                break;

                            // Both types carry an error code: the B variant packs the high and low
                            // words into one 32-bit value, while the W variant takes the high word
                            // from the event monitor and the whole value as the low part. Example:
                            // B with 0x00030007 gives "Err_3.7".
                            case ParameterDataType.UIntegerB_HDetails_LLetter:
                            case ParameterDataType.UIntegerW_HDetails_LLetter:
                                uint bitField = BitConverter.ToUInt32(parameter.Value, 0);
                                uint evInitialNumber_LL = parameter.DataType == ParameterDataType.UIntegerW_HDetails_LLetter ? BitConverter.ToUInt32(parameter.Value, 0) : bitField & 0xFFFF;
                                uint evInitialNumber_HL = parameter.DataType == ParameterDataType.UIntegerW_HDetails_LLetter ? dataEventMonitor.EventNumberHighWord : bitField >> 16;

                                // The code is looked up as its own error text; when no entry
                                // matches, GetErrorText returns null and the placeholder is kept.
                                string errCode = String.Format(eCulture, "Err_{0}.{1}", evInitialNumber_HL, evInitialNumber_LL);
                                string errText = GetErrorText(errCode);

                                if (errText != null)
                                {
                                    str = errText;
                                }
                                else
                                {
                                    str = placeHolder;
                                }

                                break;
                            default:
                                str = placeHolder;
                                break;
                        }

                        break;
                    default:
                        return placeHolder;
                }
            }
            catch
            {
                str = placeHolder;
            }

            return str;
        }

        /// <summary>
        /// Getting Error Text
        /// </summary>
        /// <param name="errorCode">RID in Term Store</param>
        /// <returns>Error Text</returns>
        public string GetErrorText(string errorCode)
        {
            // Entry point for a code already in "Err_x.y" form, also used by GetString for codes
            // carried in parameters.
            return GetResult(errorCode);
        }

        /// <summary>
        /// Returns null when no LDP is available, when the device has no error list or when no RID
        /// equals errCode; otherwise returns the text for the UI language, with "%s:" removed when
        /// placeholder substitution is off or the code is "Err_0.0".
        /// </summary>
        private string GetResult(string errCode)
        {
            // For "Err_0.0" the "%s:" marker is stripped even when the placeholder feature is on.
            bool isZero = errCode.Equals("Err_0.0");
            bool isSySubstituteEventTextPlaceholder = SubstituteEventTextPlaceholder.CheckPlaceholderFeature(Device);
            string toLiteral = null;

            LDP ldp = GetLdpForDevice();
            if (ldp != null)
            {
                // A missing description or error list gives null, as in GetErrorTermStoreId.
                LXDDevice deviceLxd = this.LxdDescriptionManager.GetLxd(Device);

                // The per-culture dictionary is built on every call that has an LDP, before the
                // error list is checked.
                Dictionary<CultureInfo, LXD> cultureLxdDictionary = GetCultureLxdDictionary(ldp);

                // Any tests the same predicate first, so the FirstOrDefault below finds an entry.
                if (deviceLxd != null && deviceLxd.ErrorList != null && deviceLxd.ErrorList.Errors != null && deviceLxd.ErrorList.Errors.Count > 0 && deviceLxd.ErrorList.Errors.Any(o => o.RID == errCode))
                {
                    var error = deviceLxd.ErrorList.Errors.Where(o => o.RID == errCode).FirstOrDefault();
                    // The CDATA text serves English and is the fallback; German and French come
                    // from the culture string tables and are empty when missing.
                    string errorTextDefault = error.CDATA;
                    string errorTextDeDE = GetLocalisedStringFromDictionary(cultureLxdDictionary, LXD.CiDeDe, error.RID);
                    string errorTextFrFR = GetLocalisedStringFromDictionary(cultureLxdDictionary, LXD.CiFrFr, error.RID);

                    // The three language checks are independent ifs, and at most one matches the
                    // two-letter UI language name. Replace removes every "%s:" in the text, not
                    // only the leading one, before trimming.
                    if (CultureSettings.Language.TwoLetterISOLanguageName == "en")
                    {
                        if (errorTextDefault.StartsWith("%s:") && (!isSySubstituteEventTextPlaceholder || isZero))
                        {
                            toLiteral = errorTextDefault.Replace("%s:", "").Trim();
                        }
                        else
                        {
                            toLiteral = errorTextDefault;
                        }
                    }

                    if (CultureSettings.Language.TwoLetterISOLanguageName == "de")
                    {
                        if (errorTextDeDE.StartsWith("%s:") && (!isSySubstituteEventTextPlaceholder || isZero))
                        {
                            toLiteral = errorTextDeDE.Replace("%s:", "").Trim();
                        }
                        else
                        {
                            toLiteral = errorTextDeDE;
                        }
                    }

                    if (CultureSettings.Language.TwoLetterISOLanguageName == "fr")
                    {
                        if (errorTextFrFR.StartsWith("%s:") && (!isSySubstituteEventTextPlaceholder || isZero))
                        {
                            toLiteral = errorTextFrFR.Replace("%s:", "").Trim();
                        }
                        else
                        {
                            toLiteral = errorTextFrFR;
                        }
                    }

                    // Any other language, or an empty German or French text, falls back to the
                    // default text under the same stripping rule. Example: UI language "it" leaves
                    // toLiteral null and uses CDATA.
                    if (string.IsNullOrEmpty(toLiteral))
                    {
                        if (errorTextDefault.StartsWith("%s:") && (!isSySubstituteEventTextPlaceholder || isZero))
                        {
                            toLiteral = errorTextDefault.Replace("%s:", "").Trim();
                        }
                        else
                        {
                            toLiteral = errorTextDefault;
                        }
                    }
                }
            }

            return toLiteral;
        }

        private LDP GetLdpForDevice()
        {
            // A missing service gives null, which makes GetResult return null for every code.
            if (DescriptionManager == null || LxdDescriptionManager == null)
            {
                return null;
            }

            IDeviceDescription device = DescriptionManager.GetDescription(Device);
            return LxdDescriptionManager.GetLdp(device);
        }

        /// <summary>
        /// Getting the culture lxd dictionary
        /// </summary>
        /// <param name="ldp">LDP</param>
        /// <returns>Returns a dictionary object</returns>
        private Dictionary<CultureInfo, LXD> GetCultureLxdDictionary(LDP ldp)
        {
            Dictionary<CultureInfo, LXD> cultureLxdDictionary = new Dictionary<CultureInfo, LXD>();

            // Only the first main document is used; each culture with a string table gets its own
            // LXD loaded with just that culture, and Dictionary.Add throws if a culture is
            // repeated.
            string lxdName = ldp.GetMainDocumentNames()[0];
            foreach (CultureInfo culture in ldp.GetCulturesOfStringTables(lxdName))
            {
                LXD lxd = ldp.GetLXD(lxdName, new List<CultureInfo> { culture });
                cultureLxdDictionary.Add(culture, lxd);
            }

            return cultureLxdDictionary;
        }

        /// <summary>
        /// Getting localised string from dictionary by using culture and rid
        /// </summary>
        /// <param name="cultureLxdDictionary">cultureLxdDictionary</param>
        /// <param name="culture">culture</param>
        /// <param name="rid">rid</param>
        /// <returns>Returns the localised string</returns>
        private string GetLocalisedStringFromDictionary(Dictionary<CultureInfo, LXD> cultureLxdDictionary, CultureInfo culture, string rid)
        {
            string localisedString = string.Empty;

            // A culture with no string table, or a lookup returning null, yields an empty string,
            // so GetResult can call StartsWith on the result.
            if (cultureLxdDictionary.ContainsKey(culture))
            {
                localisedString = cultureLxdDictionary[culture].GetLocalizedStringFromDictionary(rid, culture);
            }

            return localisedString ?? string.Empty;
        }
    }
}
