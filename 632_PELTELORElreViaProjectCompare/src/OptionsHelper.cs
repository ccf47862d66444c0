/*
 * Keeps the project-compare options, a file location and four flags, as named values under one sub
 * key of the workspace option root. Each getter checks that a value of the expected type is stored
 * and otherwise falls back to an empty string or false. Setters write straight through.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.ProjectCompare.Properties;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal static class OptionsHelper
    {
        /// <summary>
        /// These are value names inside the sub key returned by OptionKey.
        /// </summary>
        private const string FILE_LOCATION = "FileLocation";
        private const string IGNORE_WHITESPACE = "IgnoreWhitespace";
        private const string IGNORE_COMMENTS = "IgnoreComments";
        private const string IGNORE_PROPERTIES = "IgnoreProperties";
        private const string OPPOSE_CHANGES = "OpposeChanges";
        private const string SUB_KEY = "{1FD5B586-C8A7-438f-8A7D-D0B2C06C38E4}";

        internal static string FileLocation
        {
            get
            {
                // A missing value, or one stored with a different type, reads as string.Empty
                // rather than null.
                if (OptionKey.HasValue(FILE_LOCATION, typeof(string)))
                {
                    return (string)OptionKey[FILE_LOCATION];
                }
                return string.Empty;
            }
            set
            {
                OptionKey[FILE_LOCATION] = value;
            }
        }
        internal static bool IgnoreWhitespace
        {
            get
            {
                // && short-circuits, so the cast runs only when a bool is stored; absent or
                // mistyped values read as false. The other flags follow the same rule.
                return OptionKey.HasValue(IGNORE_WHITESPACE, typeof(bool))
                    && (bool)OptionKey[IGNORE_WHITESPACE];
            }
            set
            {
                OptionKey[IGNORE_WHITESPACE] = value;
            }
        }
        internal static bool IgnoreComments
        {
            get
            {
                return OptionKey.HasValue(IGNORE_COMMENTS, typeof(bool))
                    && (bool)OptionKey[IGNORE_COMMENTS];
            }
            set
            {
                OptionKey[IGNORE_COMMENTS] = value;
            }
        }
        internal static bool IgnoreProperties
        {
            get
            {
                return OptionKey.HasValue(IGNORE_PROPERTIES, typeof(bool))
                    && (bool)OptionKey[IGNORE_PROPERTIES];
            }
            set
            {
                OptionKey[IGNORE_PROPERTIES] = value;
            }
        }
        internal static bool OpposeChanges
        {
            get
            {
                return OptionKey.HasValue(OPPOSE_CHANGES, typeof(bool))
                    && (bool)OptionKey[OPPOSE_CHANGES];
            }
            set
            {
                OptionKey[OPPOSE_CHANGES] = value;
            }
        }

        private static IOptionKey OptionKey
        {
            get
            {
                // No key object is cached. Every get and set resolves the workspace root and the
                // sub key again.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Workspace)
                    .CreateSubKey(SUB_KEY);
            }
        }
    }
}
