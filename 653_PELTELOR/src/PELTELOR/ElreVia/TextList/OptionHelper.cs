/*
 * Reads and writes text list settings kept in the platform option storage, mostly remembered
 * values of the import and export dialog. Every setting lives under one sub-key beneath either the
 * global or the user root, reached through the OptionKey and OptionKeyUser properties. Each getter
 * first checks that a value of the expected type exists and otherwise returns a fixed default, so
 * callers never see a missing entry. The exception is LastColumnWidths, which yields null. Only
 * GlobalTextListFilePath consults the global root, and it is read-only here.
 */
using PELTELOR.ElreVia.Core.Options;
using System;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Defines the global options related to the <see cref="ITextList"/> and the <see cref="ITextLanguage"/> interfaces.
    /// Use this helper to read and write global as well as user options.
    /// </summary>
    abstract class OptionHelper
    {
        /// <summary>
        /// The same sub-key name is used under both the global and the user root, so a value name
        /// such as GLOBAL_TEXT_LIST_FILE_PATH can exist in each independently.
        /// </summary>
        private const string SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";
        private const string TEXT_LIST_FILES_WITHOUT_PATH = "TextListFilesWithoutPath";
        private const string GLOBAL_TEXT_LIST_FILE_PATH = "GlobalTextListFilePath";

        /// <summary>
        /// Names of the remembered dialog values; each of these is stored only under the user root.
        /// </summary>
        private const string LAST_TEXT_LIST_IMPORT_FILE_NAME = "LastTextListImportFileName";
        private const string LAST_TEXT_LIST_EXPORT_FILE_NAME = "LastTextListExportFileName";
        private const string LAST_TEXT_LIST_IMPORT_EXPORT_TYPE = "LastTextListImportExportType";
        private const string LAST_TEXT_LIST_QUALIFIED_PATH = "LastTextListQualifiedPath";
        private const string LAST_COLUMN_WIDTHS = "LastColumnWidths";
        private const string LAST_TEXT_LIST_DIRECTORY = "LastTextListDirectory";
        private const string LAST_TEXT_LIST_EXPORT_ONE_FILE_PER_TEXTLIST = "LastTextListExportOneFilePerTextlist";
        private const string LAST_SORTING_COLUMN_IMPORT_EXPORT_DIALOG = "LastSortingColumnImportExportDialog";

        #region Global Options

        /// <summary>
        /// If Global.TextListFilesWithoutPath == true: Each new text list gets a filename without path by default.
        /// </summary>
        public static Boolean TextListFilesWithoutPath
        {
            // The short-circuit makes a missing value, or one stored with a type other than
            // Boolean, read as false without attempting the cast.
            get { return OptionKeyUser.HasValue(TEXT_LIST_FILES_WITHOUT_PATH, typeof(Boolean)) && (Boolean)OptionKeyUser[TEXT_LIST_FILES_WITHOUT_PATH]; }
            set { OptionKeyUser[TEXT_LIST_FILES_WITHOUT_PATH] = value; }
        }

        /// <summary>
        /// Global.GlobalTextListFilePath: Default filename if Options.TextListFilesWithoutPath == true.
        /// </summary>
        public static string GlobalTextListFilePath
        {
            // Prefers a non-empty global value, then a non-empty user value, and otherwise falls
            // back to the current-directory path; for example, an empty global value and a user
            // value of "lists\" return "lists\".
            get
            {
                string stSystem = String.Empty;
                string stUser   = String.Empty;

                // Each root is only read when it holds a String value, so a value of another type
                // counts as absent rather than failing the cast.
                if (OptionKey.HasValue(GLOBAL_TEXT_LIST_FILE_PATH, typeof(String)))
                {
                    stSystem = (String)OptionKey[GLOBAL_TEXT_LIST_FILE_PATH];
                }
                if (OptionKeyUser.HasValue(GLOBAL_TEXT_LIST_FILE_PATH, typeof(String)))
                {
                    stUser = (String)OptionKeyUser[GLOBAL_TEXT_LIST_FILE_PATH];
                }

                // IsNullOrEmpty treats a stored empty string like an absent value, letting the
                // next source win.
                if (!string.IsNullOrEmpty(stSystem))
                    return stSystem;
                if (!string.IsNullOrEmpty(stUser))
                    return stUser;

                // Returned when neither root holds a non-empty string.
                return @".\";
            }
        }

        /// <summary>
        /// Option LastTextListFileName: Last overall file name. Default filename if Options.TextListFilesWithoutPath == false and no previous name.
        /// </summary>
        public static String LastTextListImportFileName
        {
            get
            {
                // An absent value, or one stored with another type, reads as String.Empty.
                if (OptionKeyUser.HasValue(LAST_TEXT_LIST_IMPORT_FILE_NAME, typeof(String)))
                    return (String)OptionKeyUser[LAST_TEXT_LIST_IMPORT_FILE_NAME];
                else
                    return String.Empty;
            }
            set
            {
                OptionKeyUser[LAST_TEXT_LIST_IMPORT_FILE_NAME] = value;
            }
        }

        public static String LastTextListExportFileName
        {
            get
            {
                // Uses its own value name, so the export name is remembered separately from the
                // import name.
                if (OptionKeyUser.HasValue(LAST_TEXT_LIST_EXPORT_FILE_NAME, typeof(String)))
                    return (String)OptionKeyUser[LAST_TEXT_LIST_EXPORT_FILE_NAME];
                else
                    return String.Empty;
            }
            set
            {
                OptionKeyUser[LAST_TEXT_LIST_EXPORT_FILE_NAME] = value;
            }
        }

        /// <summary>
        /// Option LastTextListDirectory: Last overall directory.
        /// </summary>
        public static String LastTextListDirectory
        {
            get
            {
                // Same pattern as the file names: absent or wrongly typed values read as
                // String.Empty.
                if (OptionKeyUser.HasValue(LAST_TEXT_LIST_DIRECTORY, typeof(String)))
                    return (String)OptionKeyUser[LAST_TEXT_LIST_DIRECTORY];
                else
                    return String.Empty;
            }
            set
            {
                OptionKeyUser[LAST_TEXT_LIST_DIRECTORY] = value;
            }
        }

        /// <summary>
        /// Option LastTextListImportExportType: Last import and export dialog settings chosen.
        /// </summary>
        public static UInt32 LastTextListImportExportType
        {
            get
            {
                // Returns 0 when nothing of type UInt32 was stored; a value saved as another
                // integer type is also treated as absent.
                if (OptionKeyUser.HasValue(LAST_TEXT_LIST_IMPORT_EXPORT_TYPE, typeof(UInt32)))
                    return (UInt32)OptionKeyUser[LAST_TEXT_LIST_IMPORT_EXPORT_TYPE];
                else
                    return 0;
            }
            set
            {
                OptionKeyUser[LAST_TEXT_LIST_IMPORT_EXPORT_TYPE] = value;
            }
        }

        /// <summary>
        /// Option LastTextListQualifiedPath: Last import and export dialog setting "export with qualified path".
        /// </summary>
        public static Boolean LastTextListQualifiedPath
        {
            get
            {
                // Unlike the other Boolean options, this one defaults to true when no value is
                // stored.
                if (OptionKeyUser.HasValue(LAST_TEXT_LIST_QUALIFIED_PATH, typeof(Boolean)))
                    return (Boolean)OptionKeyUser[LAST_TEXT_LIST_QUALIFIED_PATH];
                else
                    return true;
            }
            set
            {
                OptionKeyUser[LAST_TEXT_LIST_QUALIFIED_PATH] = value;
            }
        }

        /// <summary>
        /// Option LastTextListExportOneFilePerTextlist: Last import and export dialog setting "export all pou texts in one file".
        /// </summary>
        public static Boolean LastTextListExportOneFilePerTextlist
        {
            get
            {
                // Defaults to false through the same short-circuit as TextListFilesWithoutPath.
                return OptionKeyUser.HasValue(LAST_TEXT_LIST_EXPORT_ONE_FILE_PER_TEXTLIST, typeof(Boolean)) && (Boolean)OptionKeyUser[LAST_TEXT_LIST_EXPORT_ONE_FILE_PER_TEXTLIST];
            }
            set
            {
                OptionKeyUser[LAST_TEXT_LIST_EXPORT_ONE_FILE_PER_TEXTLIST] = value;
            }
        }

        /// <summary>
        /// Option LastSortingColumnImportExportDialog: Last sorting column of the import and export dialog.
        /// </summary>
        public static int LastSortingColumnImportExportDialog
        {
            get
            {
                // A missing value yields column 0.
                if (OptionKeyUser.HasValue(LAST_SORTING_COLUMN_IMPORT_EXPORT_DIALOG, typeof(int)))
                    return (int)OptionKeyUser[LAST_SORTING_COLUMN_IMPORT_EXPORT_DIALOG];
                else
                    return 0;
            }
            set
            {
                OptionKeyUser[LAST_SORTING_COLUMN_IMPORT_EXPORT_DIALOG] = value;
            }
        }

        /// <summary>
        /// Option LastColumnWidthsTextLists: Column widths of text lists list box.
        /// </summary>
        public static int[] LastColumnWidths
        {
            get
            {
                // Returns null when nothing is stored, so callers must handle null rather than an
                // empty array.
                if (OptionKeyUser.HasValue(LAST_COLUMN_WIDTHS, typeof(int[])))
                    return (int[])OptionKeyUser[LAST_COLUMN_WIDTHS];
                else
                    return null;
            }
            set
            {
                OptionKeyUser[LAST_COLUMN_WIDTHS] = value;
            }
        }
        #endregion

        /// <summary>
        /// Key under the global root; only the GlobalTextListFilePath getter reads it.
        /// </summary>
        private static IOptionKey OptionKey
        {
            // The root and sub-key are looked up again on every property access; nothing is cached
            // in this class.
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Global).CreateSubKey(SUB_KEY); }
        }

        private static IOptionKey OptionKeyUser
        {
            // Key under the user root, used by every other option for both reads and writes.
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
        }
    }
}
