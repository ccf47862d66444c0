/*
 * Reads and writes three boolean PLCopenXML settings stored under a fixed sub-key of the Tools
 * option root. Each property access looks the key up again through OptionKey, so nothing is cached
 * and every change goes straight to the storage. A missing or non-bool value falls back to a
 * default: false for plain-text declarations, true for both folder-structure flags.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.PLCopenXML
{
    static class OptionsHelper
    {
        static readonly string EXPORT_DECLARATIONS_AS_PLAIN_TEXT = "ExportDeclarationsAsPlainText";
        static readonly string EXPORT_FOLDER_STRUCTURE = "ExportFolderStructure";
        static readonly string IMPORT_FOLDER_STRUCTURE = "ImportFolderStructure";

        static readonly string SUB_KEY = "{27C9B424-F52C-4230-B077-10FF570E6070}";

        static IOptionKey OptionKey
        {
            get
            {
                // Called on every get and set; a getter that finds the value evaluates this twice.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Tools).CreateSubKey(SUB_KEY);
            }
        }

        internal static bool ExportDeclarationsAsPlainText
        {
            get
            {
                // Defaults to false: the stored value is read only when HasValue confirms a bool
                // is present.
                return OptionKey.HasValue(EXPORT_DECLARATIONS_AS_PLAIN_TEXT, typeof(bool)) && (bool)OptionKey[EXPORT_DECLARATIONS_AS_PLAIN_TEXT];
            }
            set
            {
                OptionKey[EXPORT_DECLARATIONS_AS_PLAIN_TEXT] = value;
            }
        }

        internal static bool ExportFolderStructure
        {
            get
            {
                // Defaults to true when the value is absent or not a bool.
                return !OptionKey.HasValue(EXPORT_FOLDER_STRUCTURE, typeof(bool)) || (bool)OptionKey[EXPORT_FOLDER_STRUCTURE];
            }
            set
            {
                OptionKey[EXPORT_FOLDER_STRUCTURE] = value;
            }
        }

        internal static bool ImportFolderStructure
        {
            get
            {
                return !OptionKey.HasValue(IMPORT_FOLDER_STRUCTURE, typeof(bool)) || (bool)OptionKey[IMPORT_FOLDER_STRUCTURE];
            }
            set
            {
                OptionKey[IMPORT_FOLDER_STRUCTURE] = value;
            }
        }

    }
}
