namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Helpers the motor commissioning worker and its report call.
    /// </summary>
    internal static class WizardFunctionLibrary
    {
        /// <summary>
        /// Escapes all characters in given string as RTF unicode sequences.
        /// </summary>
        /// <param name="input">The input string that should be escaped.</param>
        /// <returns>The escaped string; null for null.</returns>
        internal static string GetEscapedUnicode(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            var ret = new StringBuilder();
            foreach (char c in input)
            {
                short symbol = BitConverter.ToInt16(Encoding.Unicode.GetBytes(new[] { c }), 0);
                ret.Append("\\u").Append(symbol.ToString(CultureInfo.InvariantCulture)).Append('?');
            }

            return ret.ToString();
        }
    }
}
