using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Lanrovel.Safety.Common;

using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.ParametersetManager
{
    /// <summary>
    /// Utility implementation for formatting
    /// </summary>
    public static class FormatUtility
    {
        /// <summary>
        /// Compute hexadecimal byte by byte of a raw type value
        /// </summary>
        /// <param name="rawValueParameter">Raw value parameter</param>
        /// <returns>returns raw hexadecimal byte by byte of the provided raw parameter</returns>
        internal static string ComputeHexadecimalValue(IParameterValue rawValueParameter)
        {
            // Each comma-separated "0x" item has its hex digit pairs written in reverse order, and
            // items are joined by single spaces. For example, "0x1234,0xAB" gives "3412 AB".
            StringBuilder hexadecimalValue = new StringBuilder();
            if (rawValueParameter != null)
            {
                string valueString = Converter.GetValueString(rawValueParameter.Value);
                string[] values = valueString?.Split(',');

                if (values != null)
                {
                    for (int index = 0; index < values.Length; index++)
                    {
                        string valueinHex;
                        if (values[index].StartsWith("0x", StringComparison.Ordinal))
                        {
                            valueinHex = values[index].Remove(0, 2); // after removing '0x'
                        }
                        else
                        {
                            // If any item lacks the "0x" prefix, the whole unconverted value
                            // string is returned and everything built so far is dropped.
                            return valueString;
                        }

                        // Pairs are taken from the end of the digits towards the start, which
                        // reverses the byte order.
                        for (int len = valueinHex.Length - 2; len >= 0; len = len - 2)
                        {
                            hexadecimalValue.Append(valueinHex.Substring(len, 2));
                        }

                        hexadecimalValue.Append(' ');
                    }
                }
            }

            // The trailing separator is removed. A null parameter or a null value string gives an
            // empty string.
            return hexadecimalValue.ToString().TrimEnd(' ');
        }

        /// <summary>
        /// Gets the index, sub index or code sub code.
        /// </summary>
        /// <param name="parameterValue">The parameter value.</param>
        /// <param name="code">The code.</param>
        /// <param name="subCode">The sub code.</param>
        /// <returns>Result of the operation</returns>
        internal static OperationResult GetIndexSubIndexOrCodeSubCode(IParameterValue parameterValue, out ushort code, out byte subCode)
        {
            // "C<decimal>[.<decimal>]" yields a safety code and sub code. "I0x<hex>[.<decimal>]"
            // yields a profile index parsed as hex with a decimal sub index. For example, "C12.3"
            // gives 12 and 3, and "I0x2000.1" gives 8192 and 1.
            bool isSafetyParameter = false;

            // Assign default values
            code = 0;
            subCode = 0;
            OperationResult result = new OperationResult(true, Resource.Success);

            // Values outside the ushort or byte range, such as "C70000", throw and are reported as
            // invalid input. The code may already be set when only the sub code overflows.
            try
            {
                // Master reads module ID parameter from module itself. But, ParameterManager unable to calulate it
                if (parameterValue.Parameter.Id.Equals("ModulID", StringComparison.OrdinalIgnoreCase))
                {
                    // Success is returned with code and sub code left at 0.
                    return result;
                }

                if (Regex.IsMatch(parameterValue.Parameter.Id, @"^C\d+$") || Regex.IsMatch(parameterValue.Parameter.Id, @"^C\d+\.\d+"))
                {
                    isSafetyParameter = true;
                }

                // Profile index starts with 'I0x', Safety index starts with 'C'
                else if (Regex.IsMatch(parameterValue.Parameter.Id, @"^I0x[\da-fA-F]+$") || Regex.IsMatch(parameterValue.Parameter.Id, @"^I0x[\da-fA-F]+\.\d+"))
                {
                    isSafetyParameter = false;
                }
                else
                {
                    // Any other identifier form fails, and both outputs stay 0.
                    return new OperationResult(false, Resource.ErrorInvalidInput);
                }

                // The sub index patterns are not anchored at the end, so trailing dots and spaces
                // are trimmed first. "C12.3 " yields 12 and 3. Parts after the second are ignored.
                char[] trimchar = { '.', ' ' };
                if (isSafetyParameter)
                {
                    // remove first character [C]
                    string[] index = parameterValue.Parameter.Id.Substring(1).TrimEnd(trimchar).Split('.');
                    code = Convert.ToUInt16(index[0], CultureInfo.InvariantCulture);
                    if (index.Length >= 2)
                    {
                        subCode = Convert.ToByte(index[1], CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    // remove first character [I], hex index keeps its '0x' prefix. e.g. '0x2000'
                    string[] index = parameterValue.Parameter.Id.Substring(1).TrimEnd(trimchar).Split('.');
                    // Convert.ToUInt16 with base 16 accepts the remaining "0x" prefix.
                    code = Convert.ToUInt16(index[0], 16);
                    if (index.Length >= 2)
                    {
                        subCode = Convert.ToByte(index[1], CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception)
            {
                // If exception occured
                result = new OperationResult(false, Resource.ErrorInvalidInput);
            }

            return result;
        }
    }
}
