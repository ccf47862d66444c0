/*
 * Reads one Boolean option, UnicodeStrings, from a fixed subkey under the machine-wide option root
 * of APEnvironment.OptionStorage, and returns false when no Boolean value is stored there.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete.Trace
{
    using System;

    using PELTELOR.ElreVia.Core.Options;

    internal static class OptionHelper
    {
        private const String UNICODE_STRINGS = "UnicodeStrings";
        private const String SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";

        /// <summary>
        /// The key is fetched anew on each access, and UnicodeStrings accesses it twice: once to
        /// test for the value and once to read it.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                var optionRoot = APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKLocalMachine);
                return optionRoot.CreateSubKey(SUB_KEY);
            }
        }

        internal static Boolean UnicodeStrings
        {
            get
            {
                var unicodeStrings = false;
                // The type check comes before the cast, so a value of another type yields false
                // instead of an invalid cast.
                if (OptionKey.HasValue(UNICODE_STRINGS, typeof(Boolean)))
                {
                    unicodeStrings = (Boolean)OptionKey[UNICODE_STRINGS];
                }
                return unicodeStrings;
            }
        }
    }
}
