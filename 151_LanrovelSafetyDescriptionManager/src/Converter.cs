/*
 * Turns parameter data type names and their string values into the byte arrays and type numbers
 * that CRCCalculator passes to the checksum service.
 */
using System;

namespace Lanrovel.Safety.DescriptionManager
{
    /// <summary>
    /// Contains extension methods for converting
    /// objects to bytes and vice versa.
    /// </summary>
    internal static class Converter
    {
        /// <summary>
        /// Converts a string to a byte array based on the
        /// specified data type.
        /// </summary>
        /// <param name="dataTypeValue">Data type value string.</param>
        /// <param name="value">Value to convert.</param>
        /// <returns>Byte array of converted value.</returns>
        public static byte[] ConvertToByteArray(string dataTypeValue, string value)
        {
            // The result stays null for a null value, an unrecognised data type string, or text
            // that fails to parse for the type, such as "256" for UNSIGNED_8 or "1.5" for any
            // integer type.
            byte[] result = null;

            if (value != null)
            {
                // The match is exact and case-sensitive, so "boolean" or "Integer_16" falls
                // through and yields null.
                switch (dataTypeValue)
                {
                    case "BOOLEAN":
                        // Only the exact string "1" counts as true; "true", "0" or anything else
                        // becomes false, encoded as BitConverter's single byte.
                        result = BitConverter.GetBytes(value == "1");
                        break;

                    case "UNSIGNED_8":
                        // These TryParse overloads use the current culture's integer rules, which
                        // allow surrounding whitespace and a sign.
                        if (byte.TryParse(value, out var out8Value))
                        {
                            // Widened to short, so an 8-bit value is encoded in two bytes; "200"
                            // becomes the bytes of 200 as a 16-bit number.
                            result = BitConverter.GetBytes((short)out8Value);
                        }

                        break;

                    case "UNSIGNED_16":
                        if (ushort.TryParse(value, out var out16Value))
                        {
                            result = BitConverter.GetBytes(out16Value);
                        }

                        break;

                    case "UNSIGNED_32":
                        if (uint.TryParse(value, out var out32Value))
                        {
                            result = BitConverter.GetBytes(out32Value);
                        }

                        break;

                    case "UNSIGNED_64":
                        if (ulong.TryParse(value, out var out64Value))
                        {
                            result = BitConverter.GetBytes(out64Value);
                        }

                        break;

                    case "INTEGER_16":
                        if (short.TryParse(value, out var in16Value))
                        {
                            result = BitConverter.GetBytes(in16Value);
                        }

                        break;

                    case "INTEGER_32":
                        if (int.TryParse(value, out var in32Value))
                        {
                            result = BitConverter.GetBytes(in32Value);
                        }

                        break;

                    case "INTEGER_64":
                        if (long.TryParse(value, out var in64Value))
                        {
                            result = BitConverter.GetBytes(in64Value);
                        }

                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Converts data type value to data type number.
        /// </summary>
        /// <param name="value">Data type value.</param>
        /// <returns>Data type number.</returns>
        public static short ConvertDataType(string value)
        {
            short result = 0;

            // The numbers are in neither alphabetical nor declaration order, and every parameter
            // CRC includes them. Changing one changes the CRC of every parameter of that type.
            switch (value)
            {
                case "BOOLEAN":
                    result = 1;
                    break;

                case "UNSIGNED_8":
                    result = 2;
                    break;

                case "INTEGER_16":
                    result = 3;
                    break;

                case "INTEGER_32":
                    result = 4;
                    break;

                case "INTEGER_64":
                    result = 5;
                    break;

                case "UNSIGNED_16":
                    result = 6;
                    break;

                case "UNSIGNED_32":
                    result = 7;
                    break;

                case "UNSIGNED_64":
                    result = 8;
                    break;

                default:
                    // Any unknown or null type string maps to 0.
                    result = 0;
                    break;
            }

            return result;
        }
    }
}
