/*
 * Holds the rules a password must meet: the minimum length, the minimum count of each kind of
 * character, the special characters that count, the number of unique characters required, and
 * whether the user name may appear in it.
 */
using System.Collections.Generic;

namespace Lanrovel.Engineering.Security.Contracts.Model
{
    public class PasswordPolicy
    {
        public int MinimalNumberOfCharacters { get; set; }
        /// <summary>
        /// Fixed at 64 with no setter, so the upper length cannot be changed through this object.
        /// </summary>
        public int MaximalNumbersOfCharacters => 64;
        public int MinimalNumbersOfUppercaseCharacters { get; set; }
        public int MinimalNumbersOfLowercaseCharacters { get; set; }
        public int MinimalNumbersOfDigits { get; set; }
        public int MinimalNumbersOfSpecialCharacters { get; set; }
        public IEnumerable<char> ListOfSpecialCharacters { get; set; }
        public int NumberOfUniqueCharacters { get; set; }
        public bool AllowUserName { get; set; }
    }
}
