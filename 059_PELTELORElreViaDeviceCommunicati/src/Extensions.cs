using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.Contracts;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
	/// Extension methods.
	/// </summary>
	internal static class Extensions
	{
		#region Constants

		/// <summary>
		/// Each 'A' takes one input character, and every other character is a literal separator.
		/// </summary>
		public const string TICKET_MASK_STRING = "AAAAA-AAAAA-AAAAA-AAAAA-AAAAA";

		#endregion

		#region Methods

		/// <summary>
		/// Converts an ArrayList to a IList<T/>.
		/// </summary>
		/// <typeparam name="T">type</typeparam>
		/// <param name="arrayList">array list</param>
		/// <returns>converted list</returns>
		public static IList<T> ToList<T>(this ArrayList arrayList)
		{
			// A null element cannot be cast to a value type T and throws. An element of any other
			// type throws an InvalidCastException.
			LList<T> result = new LList<T>(arrayList.Count);
			foreach (T element in arrayList)
			{
				result.Add(element);
			}

			return result;
		}

        /// <summary>
        /// Formats the input string with the specified mask.
        /// </summary>
        /// <param name="input">input string</param>
        /// <param name="mask">mask (e.g. AAAAA-AAAAA-AAAAA-AAAAA)</param>
        /// <returns>formatted string (no mask will be applied if the input is null or empty)</returns>		
        public static string FormatWithMask(this string input, string mask)
        {
            // Null and empty input are returned unchanged.
            if (String.IsNullOrEmpty(input))
                return input;

            string result = string.Empty;
            int idxInput = 0;
            foreach (char maskSym in mask)
            {
                // Surplus input characters beyond the mask's 'A' slots are dropped. Missing ones
                // leave the mask's separators only, e.g. "ABCDEFG" with "AAAAA-AAAAA" gives
                // "ABCDE-FG".
                if (maskSym == 'A')
                {
                    if (idxInput < input.Length)
                    {
                        result += input[idxInput].ToString();
                        ++idxInput;
                    }
                }
                else if (idxInput < input.Length && maskSym == input[idxInput])
                {
                    result += maskSym.ToString();
                    ++idxInput;
                }
                else
                {
                    // The separator is inserted without consuming input.
                    result += maskSym.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Extension method to get high word of uint type. 	
        /// </summary>		
        public static System.UInt16 GetHighWord(this uint uintValue)
        {
            // 0x12345678 gives 0x1234.
            return (System.UInt16)(uintValue >> 16);
        }

        /// <summary>
        /// Extension method to get low word of uint type. 	
        /// </summary>	
        public static System.UInt16 GetLowWord(this uint uintValue)
        {
            // 0x12345678 gives 0x5678.
            return (System.UInt16)(uintValue & 0xFFFF);            
        }
        #endregion
    }
}
