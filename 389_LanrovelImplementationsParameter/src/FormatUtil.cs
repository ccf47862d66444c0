/*
 * Turns parameter values and their identifiers into the text used in parameter files: hexadecimal
 * strings, index or code pairs, formatted value text and quoted fields, plus helpers that build a
 * CSV file name. All methods are static, and the only shared state is the read-only en-US culture,
 * which fixes the decimal point and number formatting regardless of the machine's regional
 * settings. Methods that take an IParameterValue branch on whether its parameter's Id is a CodeId
 * or an IndexId, or on the parameter's data type and option.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ParameterFileManager
{
    public static class FormatUtil
    {
        // we need en-US for point decimal separator
        private static readonly CultureInfo Culture = new CultureInfo("en-US", false);

        /// <summary>
        /// Gets the device value as hexadecimal text and reshapes it by data type: UTF8 text
        /// without a 0x prefix is re-encoded character by character, Bool becomes "01" or "00", and
        /// types outside the list below have their two-digit groups reversed; OctetString,
        /// DS301ErrorRegister and prefixed UTF8 come back with only the prefix removed.
        /// </summary>
        public static string ComputeHexadecimalValue(IParameterValue rawValueParameter)
        {            
            string valueAsText = rawValueParameter.GetFormattedDeviceValueText(NumberFormat.Hexadecimal);
            //Remove 0x from hexadecimal
            string valueWithOutPrefix = valueAsText.StartsWith("0x", System.StringComparison.Ordinal) ? valueAsText.Remove(0, 2) : valueAsText;
            // Types in this list skip the group reversal further down.
            var dataType = new List<ItemDataType> { ItemDataType.Bool, ItemDataType.OctetString, ItemDataType.DS301ErrorRegister, ItemDataType.UTF8 };
            if (rawValueParameter.Parameter.ItemDataType == Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.UTF8 && !valueAsText.StartsWith("0x", System.StringComparison.Ordinal))
            {
                return ConvertStringToHex(valueAsText);
            }            
            else if (rawValueParameter.Parameter.ItemDataType == Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.Bool)
            {                
                // Compared against the prefix-stripped text, ignoring case; anything else,
                // including an empty string, yields "00".
                if (valueWithOutPrefix.Equals("true", System.StringComparison.OrdinalIgnoreCase))
                {
                    return "01";
                }
                return "00";
            }
            else if (!dataType.Any(p => p.Equals(rawValueParameter.Parameter.ItemDataType)))
            {
                // Walks two-character groups from the end: "1234" appends "34" at i=2, then "12"
                // at i=0, and returns "3412".
                int i = valueWithOutPrefix.Length - 2;
                var valueBuilder = new StringBuilder();
                for (; i >= 0; i = i - 2)
                {
                    valueBuilder.Append(valueWithOutPrefix.Substring(i, 2));
                }

                return valueBuilder.ToString();
            }

            return valueWithOutPrefix;
        }

        /// <summary>
        /// Appends each UTF-16 character's code as uppercase hex with no padding, so "AB" gives 41
        /// then 42, returning "4142".
        /// </summary>
        public static string ConvertStringToHex(string value)
        {
            var hex = new StringBuilder();

            // we need en-US culture for point decimal separator
            foreach (var charValue in value)
            {
                var intValue = System.Convert.ToInt32(charValue);

                hex.Append(intValue.ToString("X", Culture));
            }

            return hex.ToString();
        }

        /// <summary>
        /// Returns the Code or SubCode of a CodeId, or the Index or SubIndex of an IndexId, as
        /// chosen by parameterInformation. int.MinValue marks a null value, an Id of neither type,
        /// or a ParameterInformation value the switch does not handle. CodeId is tested first; a
        /// CodeId that matches no switch case falls through to the IndexId test and then to
        /// int.MinValue.
        /// </summary>
        public static int GetIndexSubIndexOrCodeSubCode(IParameterValue parameterValue, ParameterInformation parameterInformation)
        {
            if (parameterValue == null)
            {
                return int.MinValue;
            }

            var codeId = parameterValue.Parameter.Id as CodeId;
            if (codeId != null)
            {
                switch (parameterInformation)
                {
                    case ParameterInformation.IndexOrCode:
                        return codeId.Code;
                    case ParameterInformation.SubindexOrSubcode:
                        return codeId.SubCode;
                }
            }

            var indexId = parameterValue.Parameter.Id as IndexId;
            if (indexId != null)
            {
                switch (parameterInformation)
                {
                    case ParameterInformation.IndexOrCode:
                        return indexId.Index;
                    case ParameterInformation.SubindexOrSubcode:
                        return indexId.SubIndex;
                }
            }

            return int.MinValue;
        }

        /// <summary>
        /// Same lookup as GetIndexSubIndexOrCodeSubCode, except that a CodeId's Code is returned as
        /// 24575 minus the code, so Code 100 gives 24475; subcodes and all IndexId values pass
        /// through unchanged.
        /// </summary>
        public static int GetIndexSubindexOrCodeSubcode2IndexSubindex(IParameterValue parameterValue, ParameterInformation parameterInformation)
        {
            if (parameterValue == null)
            {
                return int.MinValue;
            }

            var codeId = parameterValue.Parameter.Id as CodeId;
            if (codeId != null)
            {
                switch (parameterInformation)
                {
                    case ParameterInformation.IndexOrCode:
                        return 24575 - codeId.Code;
                    case ParameterInformation.SubindexOrSubcode:
                        return codeId.SubCode;
                }
            }

            var indexId = parameterValue.Parameter.Id as IndexId;
            if (indexId != null)
            {
                switch (parameterInformation)
                {
                    case ParameterInformation.IndexOrCode:
                        return indexId.Index;
                    case ParameterInformation.SubindexOrSubcode:
                        return indexId.SubIndex;
                }
            }

            return int.MinValue;
        }

        /// <summary>
        /// Builds "first;second" text: a CodeId gives "Code;SubCode", and an IndexId adds 65535 to
        /// the index, so Index 4096 with SubIndex 1 gives "69631;1". Null input or any other Id
        /// type gives an empty string.
        /// </summary>
        public static string GetId(IParameterValue parameterValue)
        {
            if (parameterValue == null)
            {
                return string.Empty;
            }

            var codeId = parameterValue.Parameter.Id as CodeId;
            if (codeId != null)
            {
                return string.Format(Culture, "{0};{1}", codeId.Code, codeId.SubCode);
            }

            var indexId = parameterValue.Parameter.Id as IndexId;
            if (indexId != null)
            {
                return string.Format(Culture, "{0};{1}", 65535 + indexId.Index, indexId.SubIndex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Picks the written form of a value through checks in a fixed order, and the first match
        /// returns, so reordering the checks changes the output. A null parameter value, null value
        /// or null parameter gives an empty string.
        /// </summary>
        public static string GetValue(IParameterValue parameterValue)
        {
            if (parameterValue == null)
            {
                return string.Empty;
            }

            object value = parameterValue.Value;
            if (value == null)
            {
                return string.Empty;
            }

            IParameter parameter = parameterValue.Parameter;
            if (parameter == null)
            {
                return string.Empty;
            }

            var byteArray = value as byte[];
            if (byteArray != null)
            {
                // Capacity covers two hex digits per byte plus the suffix; {0x0A, 0x1B} becomes
                // "0A1Bh".
                var valueBuilder = new StringBuilder((byteArray.Length * 2) + 2);
                foreach (byte element in byteArray)
                {
                    valueBuilder.AppendFormat(Culture, "{0:X2}", element);
                }

                return string.Format(Culture, "{0}h", valueBuilder);
            }

            // Bit fields reuse the value's existing text with an h suffix, without reformatting.
            if (parameter.Option is IBitField)
            {
                return string.Format(Culture, "{0}h", parameterValue.ValueText);
            }

            if (parameter.ItemDataType == ItemDataType.Single || parameter.ItemDataType == ItemDataType.Double)
            {
                // ParameterFileDevice Manager will only import Hexadecimals with an "0x" something like "0xF1447E9C5A2B420DB4888D19B67BA7D5E".
                // When parameter value has Single data type, the value saved in controller file appears 1959801910 whereas we are providing "0x4dd9" from UI.
                // Hence to solve this, convert these hex values to their byte array counter part and passing for saving in parameter file.
                if (parameterValue.Value is float)
                {
                    // Bytes come in BitConverter order, which follows the machine's endianness; on
                    // a little-endian machine 1.0f gives 00 00 80 3F, written as "0x0000803Fh".
                    byte[] xByteArray = BitConverter.GetBytes((float)parameterValue.Value);
                    return "0x" + GetString(xByteArray) + "h";
                }

                if (parameterValue.Value is double)
                {
                    byte[] xByteArray = BitConverter.GetBytes((double)parameterValue.Value);
                    return "0x" + GetString(xByteArray) + "h";
                }
            }

            // A double reaching this check belongs to a parameter whose data type is neither
            // Single nor Double, because those returned above; G17 keeps enough digits for the
            // double to round-trip.
            var linearValue = parameter.Option as ILinearValue;
            if (linearValue != null && linearValue.IsCrooked && value is double)
            {
                var valueAsDouble = (double)value;
                return valueAsDouble.ToString("G17", Culture);
            }

            string valueFormat = "{0}";

            if (value is double || value is float)
            {
                var linearOption = parameter.Option as ILinearValue;
                if (linearOption != null)
                {
                    // Doubled braces escape the outer format, so AfterCommaDigits 2 yields
                    // "{0:F2}" and 3.14159 is written as "3.14"; without a linear option the plain
                    // "{0}" form applies.
                    valueFormat = string.Format(Culture, "{{0:F{0}}}", linearOption.AfterCommaDigits);
                }
            }

            return string.Format(Culture, valueFormat, value);
        }

        /// <summary>
        /// Concatenates two uppercase hex digits per byte in array order, with no prefix or suffix;
        /// callers add those.
        /// </summary>
        private static string GetString(byte[] byteArray)
        {
            var valueBuilder = new StringBuilder();

            for (int index = 0; index < byteArray.Length; index++)
            {
                valueBuilder.Append(byteArray[index].ToString("X2", CultureInfo.InvariantCulture));
            }

            return valueBuilder.ToString();
        }

        /// <summary>
        /// Wraps the value in double quotes as it stands; a null value appends nothing, giving just
        /// the two quotes.
        /// </summary>
        public static string AppendInDoubleQuotes(string value)
        {
            try
            {
                var valueBuilder = new StringBuilder();
                valueBuilder.Append("\"");
                valueBuilder.Append(value);
                valueBuilder.Append("\"");
                return valueBuilder.ToString();
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Builds path\project-device.csv, passing both names through GetValidFileName while path
        /// is used unchanged; path "C:\out", device "Dev/1" and project "Proj" give
        /// "C:\out\Proj-Dev_1.csv". A null or empty project or device name returns an empty string
        /// instead of a path.
        /// </summary>
        public static string SetFileName(string path, string devName, string projectName)
        {
            try
            {
                if (string.IsNullOrEmpty(projectName) || string.IsNullOrEmpty(devName))
                {
                    return string.Empty;
                }

                var fileName = new StringBuilder();
                fileName.Append(path);
                fileName.Append("\\");
                fileName.Append(GetValidFileName(projectName));
                fileName.Append("-");
                fileName.Append(GetValidFileName(devName));
                fileName.Append(".");
                fileName.Append("csv");

                return fileName.ToString();
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Replaces every character that Path.GetInvalidFileNameChars reports for the current
        /// platform with an underscore, keeping the length, so "a/b" becomes "a_b".
        /// </summary>
        public static string GetValidFileName(string fileName)
        {
            string validFileName = fileName;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                validFileName = validFileName.Replace(c, '_');
            }
            return validFileName;
        }

        /// <summary>
        /// True only when the value is not null and its parameter's Id is an IndexId; a CodeId or
        /// any other Id gives false.
        /// </summary>
        public static bool IsIndexParameter(IParameterValue parameterValue)
        {
            if ((parameterValue != null) && (parameterValue.Parameter.Id as IndexId != null))
            {
                return true;
            }
            return false;
        }        
    }
}
