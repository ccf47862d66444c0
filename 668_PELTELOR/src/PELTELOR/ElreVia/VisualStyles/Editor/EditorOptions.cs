/*
 * Persists per-user state of the styles editor under one sub key of the user option root. The
 * styles view type and tab index are stored as plain integers. Selection, focus, localization and
 * profile data are stored per file as dictionaries keyed by file name. Every setter for per-file
 * data does a read-modify-write: it loads the dictionary if a value of exactly that dictionary
 * type exists, otherwise starts empty, changes only the given file's entry, and stores the whole
 * dictionary again. Selection and focus entries are kept as colon-separated strings made by the
 * ToString methods of the classes below and read back with their TryParse methods, which drop
 * unreadable strings instead of throwing.
 */
namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Options;
    using NullGuard;
    using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

    internal static partial class EditorOptions
    {
        /// <summary>
        /// Resolved again on every access. CreateSubKey means the sub key exists before the first
        /// read or write, and every member below reads and writes through it.
        /// </summary>
        private static IOptionKey UserRootKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
        }

        internal static StyleControlStylesModelType LastUsedStylesViewType
        {
            get
            {
                // The value is stored as an Int32, so a missing value, or one of another type,
                // yields Hierarchical.
                if (UserRootKey.HasValue(LAST_USED_STYLESVIEWTYPE, typeof (Int32)))
                {
                    return (StyleControlStylesModelType) (Int32) UserRootKey[LAST_USED_STYLESVIEWTYPE];
                }
                return StyleControlStylesModelType.Hierarchical;
            }
            // The enum is stored as its integer value, matching the Int32 check in the getter.
            set { UserRootKey[LAST_USED_STYLESVIEWTYPE] = (Int32) value; }
        }

        //last selected tab in styles editor
        internal static Int32 LastSelectedTabIndex
        {
            get
            {
                // Falls back to index 0 when no Int32 value is stored.
                if ( UserRootKey.HasValue( LAST_SELECTED_TAB_INDEX, typeof( Int32 ) ) )
                {
                    return (Int32)UserRootKey[ LAST_SELECTED_TAB_INDEX ];
                }
                return 0;
            }
            set { UserRootKey[ LAST_SELECTED_TAB_INDEX ] = value; }
        }

        /// <summary>
        /// Returns the selection stored for stFileName as parsed entries. When there is no stored
        /// dictionary or no entry for the file, it returns an empty array, so callers never get
        /// null.
        /// </summary>
        internal static IEnumerable<SelectionEntry> GetSelectedEntries(String stFileName)
        {
            String[] stArr;
            if (UserRootKey.HasValue(LAST_SELECTED_ENTRIES, typeof (Dictionary<String, String[]>)))
            {
                Dictionary<String, String[]> dict = UserRootKey[LAST_SELECTED_ENTRIES] as Dictionary<String, String[]>;
                if (dict.TryGetValue(stFileName, out stArr))
                {
                    List<SelectionEntry> lstEntries = new List<SelectionEntry>();
                    foreach (String st in stArr)
                    {
                        // Strings that do not parse give null and are left out, so the result can
                        // be shorter than the stored array. Examples are "Colors.Back" with no
                        // ":type" part, or "Colors.Back:x".
                        SelectionEntry sel = SelectionEntry.TryParse(st);
                        if (sel != null)
                        {
                            lstEntries.Add(sel);
                        }
                    }
                    return lstEntries;
                }
            }
            return new SelectionEntry[0];
        }

        /// <summary>
        /// Replaces the whole stored selection of fileName and keeps the entries of other files. An
        /// empty selection stores an empty array; it does not remove the file.
        /// </summary>
        internal static void SetSelectedEntries(String fileName, IEnumerable<SelectionEntry> selection)
        {
            Dictionary<String, String[]> dict;
            if (UserRootKey.HasValue(LAST_SELECTED_ENTRIES, typeof (Dictionary<String, String[]>)))
            {
                dict = UserRootKey[LAST_SELECTED_ENTRIES] as Dictionary<String, String[]>;
            }
            else
            {
                dict = new Dictionary<String, String[]>();
            }

            List<String> lstSel = new List<String>();
            foreach (SelectionEntry sel in selection)
            {
                // Each entry becomes "path:type"; for example, path "Fonts.Title" with type value
                // 2 gives "Fonts.Title:2".
                lstSel.Add(sel.ToString());
            }
            dict[fileName] = lstSel.ToArray();
            // The updated dictionary is written back as a whole under the same value name. This
            // stores the change through the option key.
            UserRootKey[LAST_SELECTED_ENTRIES] = dict;
        }

        /// <summary>
        /// Returns null when nothing is stored for fileName or when the stored string does not
        /// parse as "path:type:column".
        /// </summary>
        internal static FocusEntry GetFocusedEntry(String fileName)
        {
            String stEntry;
            if (UserRootKey.HasValue(LAST_FOCUSED_ENTRIES, typeof (Dictionary<String, String>)))
            {
                Dictionary<String, String> dict = UserRootKey[LAST_FOCUSED_ENTRIES] as Dictionary<String, String>;
                if (dict.TryGetValue(fileName, out stEntry))
                {
                    return FocusEntry.TryParse(stEntry);
                }
            }
            return null;
        }

        internal static void SetFocusedEntry(String fileName, FocusEntry focus)
        {
            Dictionary<String, String> dict;
            if (UserRootKey.HasValue(LAST_FOCUSED_ENTRIES, typeof (Dictionary<String, String>)))
            {
                dict = UserRootKey[LAST_FOCUSED_ENTRIES] as Dictionary<String, String>;
            }
            else
            {
                dict = new Dictionary<String, String>();
            }

            // A null focus removes the file's entry instead of storing an empty value, so
            // GetFocusedEntry then returns null for that file.
            if (focus != null)
            {
                // Stored as "path:type:column"; for example, "Fonts.Title:2:1".
                dict[fileName] = focus.ToString();
            }
            else
            {
                dict.Remove(fileName);
            }
            UserRootKey[LAST_FOCUSED_ENTRIES] = dict;
        }

        /// <summary>
        /// Stores the given localization keys unchanged and replaces any earlier list for the file.
        /// Other files keep their lists.
        /// </summary>
        internal static void SetSelectedLocalizations(String fileName, IEnumerable<string> selection)
        {
            Dictionary<String, String[]> dict;
            if (UserRootKey.HasValue(LAST_SELECTED_LOCALIZATIONS, typeof (Dictionary<String, String[]>)))
            {
                dict = UserRootKey[LAST_SELECTED_LOCALIZATIONS] as Dictionary<String, String[]>;
            }
            else
            {
                dict = new Dictionary<String, String[]>();
            }

            // The sequence is enumerated into an array here, so later changes to the caller's
            // collection do not reach the stored value.
            List<String> lstSel = new List<String>(selection);
            dict[fileName] = lstSel.ToArray();
            UserRootKey[LAST_SELECTED_LOCALIZATIONS] = dict;
        }

        /// <summary>
        /// Returns the stored array itself, or an empty array when nothing is stored for the file.
        /// </summary>
        internal static IEnumerable<String> GetSelectedLocalizations(String fileName)
        {
            String[] stArr;
            if (UserRootKey.HasValue(LAST_SELECTED_LOCALIZATIONS, typeof (Dictionary<String, String[]>)))
            {
                Dictionary<String, String[]> dict = UserRootKey[LAST_SELECTED_LOCALIZATIONS] as Dictionary<String, String[]>;
                if (dict.TryGetValue(fileName, out stArr))
                {
                    return stArr;
                }
            }
            return new String[0];
        }

        /// <summary>
        /// keyIfFocus may be null, and null removes the file's entry. Otherwise the key and column
        /// are stored in the text form produced by FocusLocalization.ToString.
        /// </summary>
        internal static void SetFocusedLocalization(String fileName, [AllowNull] String keyIfFocus, int columnIndex)
        {
            Dictionary<String, String> dict;
            if (UserRootKey.HasValue(LAST_FOCUSED_LOCALIZATIONS, typeof (Dictionary<String, String>)))
            {
                dict = UserRootKey[LAST_FOCUSED_LOCALIZATIONS] as Dictionary<String, String>;
            }
            else
            {
                dict = new Dictionary<String, String>();
            }

            if (keyIfFocus != null)
            {
                dict[fileName] = new FocusLocalization(keyIfFocus, columnIndex).ToString();
            }
            else
            {
                dict.Remove(fileName);
            }
            UserRootKey[LAST_FOCUSED_LOCALIZATIONS] = dict;
        }

        internal static FocusLocalization GetFocusedLocalization(String fileName)
        {
            String stEntry;
            if (UserRootKey.HasValue(LAST_FOCUSED_LOCALIZATIONS, typeof (Dictionary<String, String>)))
            {
                Dictionary<String, String> dict = UserRootKey[LAST_FOCUSED_LOCALIZATIONS] as Dictionary<String, String>;
                if (dict.TryGetValue(fileName, out stEntry))
                {
                    // Returns null when FocusLocalization.TryParse rejects the stored string.
                    return FocusLocalization.TryParse(stEntry);
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps one profile name per path. A later call for the same path overwrites the name, and
        /// entries for other paths are kept.
        /// </summary>
        internal static void SetLastUsedVisualizationProfile(String path, String name)
        {
            Dictionary<String, String> dict;
            if (UserRootKey.HasValue(LAST_USED_VISUPROFILE, typeof (Dictionary<String, String>)))
            {
                dict = UserRootKey[LAST_USED_VISUPROFILE] as Dictionary<String, String>;
            }
            else
            {
                dict = new Dictionary<String, String>();
            }
            dict[path] = name;
            UserRootKey[LAST_USED_VISUPROFILE] = dict;
        }

        /// <summary>
        /// Name of the sub key under the user option root. The constants that follow are the value
        /// names inside it.
        /// </summary>
        private const String SUB_KEY = "{6D6E805E-0EF4-4F5F-99B6-D88F26697A4C}";
        private const String LAST_USED_STYLESVIEWTYPE = "LastUsedStylesViewType";
        private const String LAST_SELECTED_TAB_INDEX = "LastSelectedTabIndex";
        private const String LAST_SELECTED_ENTRIES = "LastSelectedEntries";
        private const String LAST_FOCUSED_ENTRIES = "LastFocusedEntries";
        private const String LAST_SELECTED_LOCALIZATIONS = "LastSelectedLocalizations";
        private const String LAST_FOCUSED_LOCALIZATIONS = "LastFocusedLocalizations";
        private const String LAST_USED_VISUPROFILE = "LastUsedVisuProfile";
    }

    /// <summary>
    /// Pairs a string with an integer and converts them to and from the text form "string:int" used
    /// by the stored selections.
    /// </summary>
    internal class KeyIntAsStringTuple
    {
        internal KeyIntAsStringTuple(String st, Int32 intValue)
        {
            _st = st;
            _int = intValue;
        }

        internal String StringValue
        {
            get { return _st; }
        }

        internal Int32 IntValue
        {
            get { return _int; }
        }

        public override String ToString()
        {
            // For example, ("Fonts.Title", 2) gives "Fonts.Title:2".
            return _st + ":" + _int;
        }

        /// <summary>
        /// Splits on every colon but reads only the first two parts, so "a:1:7" gives ("a", 1) and
        /// leaves the third part for FocusEntry. Returns null when there are fewer than two parts
        /// or when Int32.Parse rejects the second part. Null input also ends in null, because the
        /// exception from Split is caught.
        /// </summary>
        internal static KeyIntAsStringTuple TryParse(String st)
        {
            try
            {
                String[] parts = st.Split(':');
                if (parts.Length >= 2)
                {
                    return new KeyIntAsStringTuple(parts[0], Int32.Parse(parts[1]));
                }
            }
            catch
            {
            }
            return null;
        }

        private String _st;
        private Int32 _int;
    }

    /// <summary>
    /// Identifies a style entry by path and entry type. Both are kept in a KeyIntAsStringTuple, so
    /// ToString yields "path:type".
    /// </summary>
    internal class SelectionEntry
    {
        internal SelectionEntry(String path, VisualizationStyleEntryType type)
        {
            _dataTuple = new KeyIntAsStringTuple(path, (Int32) type);
        }

        internal String Path
        {
            get { return _dataTuple.StringValue; }
        }

        internal VisualizationStyleEntryType Type
        {
            // An enum cast checks no range, so any stored integer becomes a type value.
            get { return (VisualizationStyleEntryType) _dataTuple.IntValue; }
        }

        public override String ToString()
        {
            return _dataTuple.ToString();
        }

        internal static SelectionEntry TryParse(String st)
        {
            try
            {
                KeyIntAsStringTuple tuple = KeyIntAsStringTuple.TryParse(st);

                if (tuple != null)
                {
                    // The tuple's integer is cast back to the entry type, the reverse of the cast
                    // in the constructor.
                    return new SelectionEntry(tuple.StringValue, (VisualizationStyleEntryType)tuple.IntValue);
                }
            }
            catch
            {
            }
            return null;
        }

        private KeyIntAsStringTuple _dataTuple;
    }

    /// <summary>
    /// Extends a selection entry with a column index, which is appended as a third colon-separated
    /// part.
    /// </summary>
    internal class FocusEntry : SelectionEntry
    {
        internal FocusEntry(String path, VisualizationStyleEntryType type, Int32 columnIndex)
            : base(path, type)
        {
            _columnIndex = columnIndex;
        }

        internal Int32 ColumnIndex
        {
            get { return _columnIndex; }
        }

        public override String ToString()
        {
            return base.ToString() + ":" + _columnIndex;
        }

        /// <summary>
        /// Hides the base TryParse and needs at least three parts. SelectionEntry.TryParse reads
        /// the path and type from the first two parts, and the third is parsed as the column. So
        /// "Fonts.Title:2:1" gives column 1, while "Fonts.Title:2" yields null.
        /// </summary>
        internal new static FocusEntry TryParse(String st)
        {
            try
            {
                String[] parts = st.Split(':');

                if (parts.Length >= 3)
                {
                    SelectionEntry sel = SelectionEntry.TryParse(st);
                    if (sel != null)
                    {
                        return new FocusEntry(sel.Path, sel.Type, int.Parse(parts[2]));
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        private Int32 _columnIndex;
    }
}
