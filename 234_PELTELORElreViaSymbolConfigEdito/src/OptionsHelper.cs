/*
 * Stores the symbol configuration editor's display options in a sub key under the CuKu option root
 * and exposes them as static properties. The three Show flags are read lazily into nullable caches
 * and fall back to defaults when the stored value is absent or not Boolean, and their setters
 * write through to the key. The first access to OptionKey opens the sub key and hooks the
 * storage's change and delete events. Those handlers clear the affected caches through Refresh and
 * raise PropertyChanged with the option name, so listeners re-read the property. The column widths
 * skip the caches and read the key on every access.
 */
using System;
using PELTELOR.ElreVia.Core.Options;
using System.ComponentModel;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    /// <summary>
    /// Helper class for the options of the symbol configuration editor.
    /// </summary>
    static class OptionsHelper
    {
        #region Members

        /// <summary>
        /// Names refreshed when the sub key is deleted or when a change event carries an empty
        /// value name. It can reference the constants declared below because const fields are
        /// compile-time values, not initialized in textual order.
        /// </summary>
        private static readonly String[] ALL_PROPERTIES = new String[] { SHOW_ALL, SHOW_LIBRARIES };

        /// <summary>
        /// Show libraries
        /// </summary>
        internal const String SHOW_LIBRARIES = "ShowLibraries";

        /// <summary>
        /// Show all
        /// </summary>
        internal const String SHOW_ALL = "ShowAll";

        /// <summary>
        /// Show attribute exported (e.g. through calls in always build)
        /// </summary>
        internal const String SHOW_ATTRIBUTE_EXPORTED = "ShowAttributeExported";

        /// <summary>
        /// Width of the symbol group column
        /// </summary>
        private static readonly String SYMBOLGROUP_COLUMN_WIDTH = "SymbolGroupColumnWidth";

        /// <summary>
        /// Width of the add/remove column
        /// </summary>
        private static readonly String SYMBOLADDREMOVE_COLUMN_WIDTH = "SymbolAddRemoveColumnWidth";

        /// <summary>
        /// Option sub key
        /// </summary>
        private const String SUB_KEY = "{166B68FD-5FAE-46cf-96DE-414DF9C1C532}";

        /// <summary>
        /// Opened lazily by OptionKey and set back to null when the storage reports this key
        /// deleted, so the next access reopens it.
        /// </summary>
        private static IOptionKey s_option_key;

        /// <summary>
        /// Null means not yet read or cleared by Refresh, and the matching getter then reloads from
        /// the key.
        /// </summary>
        private static bool? s_show_libraries;
        private static bool? s_show_all;
        private static bool? s_show_attribute_exported;

        /// <summary>
        /// Raised from Refresh with the option value name as the property name. The Show constants
        /// equal the property names, so a handler can match them directly.
        /// </summary>
        internal static event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Get/Set if symbol libraries are shown in symbol configuration editor
        /// </summary>
        public static bool ShowLibraries
        {
            get
            {
                if (!s_show_libraries.HasValue)
                {
                    // A missing value, or one stored with another type, yields false; that default
                    // is cached but not written to the key.
                    if (OptionKey.HasValue(SHOW_LIBRARIES, typeof(Boolean)))
                        s_show_libraries = (Boolean)OptionKey[SHOW_LIBRARIES];
                    else
                        s_show_libraries = false;
                }
                return s_show_libraries.Value;
            }
            set
            {
                // An unread cache is null and so differs from any value, which means the first set
                // always writes. The assignment expression updates the cache and the key in one
                // step.
                if (s_show_libraries != value)
                    OptionKey[SHOW_LIBRARIES] = (s_show_libraries = value);
            }
        }

        /// <summary>
        /// Get/Set if ShowAll/ShowInvalid is used in symbol configuration editor
        /// </summary>
        public static Boolean ShowAll
        {
            get
            {
                if (!s_show_all.HasValue)
                {
                    // The default here is true, unlike the other two flags.
                    if (OptionKey.HasValue(SHOW_ALL, typeof(Boolean)))
                        s_show_all = (Boolean)OptionKey[SHOW_ALL];
                    else
                        s_show_all = true;
                }
                return s_show_all.Value;
            }
            set
            {
                if (s_show_all != value)
                    OptionKey[SHOW_ALL] = (s_show_all = value);
            }
        }

        /// <summary>
        /// Get/Set if Attribute Exported is shown in symbol configuration editor
        /// </summary>
        public static Boolean ShowAttributeExported
        {
            get
            {
                if (!s_show_attribute_exported.HasValue)
                {
                    if (OptionKey.HasValue(SHOW_ATTRIBUTE_EXPORTED, typeof(Boolean)))
                        s_show_attribute_exported = (Boolean)OptionKey[SHOW_ATTRIBUTE_EXPORTED];
                    else
                        s_show_attribute_exported = false;
                }
                return s_show_attribute_exported.Value;
            }
            set
            {
                if (s_show_attribute_exported != value)
                    OptionKey[SHOW_ATTRIBUTE_EXPORTED] = (s_show_attribute_exported = value);
            }
        }

        /// <summary>
        /// Getter OptionKey.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                if (s_option_key == null)
                {
                    // Opening the key and subscribing to the storage events happen together, so
                    // the handlers are attached whenever a key is opened.
                    s_option_key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CuKu).CreateSubKey(SUB_KEY);
                    APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OptionStorage_OptionChanged);
                    APEnvironment.OptionStorage.OptionDeleted += new OptionEventHandler(OptionStorage_OptionDeleted);
                }
                return s_option_key;
            }
        }


        /// <summary>
        /// Called if the option key was deleted
        /// </summary>
        private static void OptionStorage_OptionDeleted(object sender, OptionEventArgs e)
        {
            // The storage raises these events for any option key, so events for other keys are
            // ignored; != on the interface compares references.
            if (e.OptionKey != s_option_key)
                return;
            s_option_key = null;
            Refresh(sender, ALL_PROPERTIES);
        }


        /// <summary>
        /// Called if an option has changed
        /// </summary>
        private static void OptionStorage_OptionChanged(object sender, OptionEventArgs e)
        {
            if (e.OptionKey != s_option_key)
                return;

            // An empty value name is treated as a change to the whole key. Otherwise only the
            // named value is refreshed: for example "ShowAll" clears s_show_all and raises
            // PropertyChanged("ShowAll").
            if (String.IsNullOrEmpty(e.Value))
                Refresh(sender, ALL_PROPERTIES);
            else
                Refresh(sender, e.Value);
        }


        /// <summary>
        /// Resets the cached values and raises the event for the changed properties
        /// </summary>
        private static void Refresh(Object sender, params String[] properties)
        {
            // Copying the delegate to a local means a handler removed during the loop cannot turn
            // the invocation into a null call.
            PropertyChangedEventHandler pceh = PropertyChanged;
            foreach (String p in properties)
            {
                if (SHOW_ALL.Equals(p))
                    s_show_all = null;
                else if (SHOW_LIBRARIES.Equals(p))
                    s_show_libraries = null;
                else if (SHOW_ATTRIBUTE_EXPORTED.Equals(p))
                    s_show_attribute_exported = null;

                // The event is raised for every name passed, including names with no cache such as
                // the column widths.
                if (pceh != null)
                    pceh(sender, new PropertyChangedEventArgs(p));
            }
        }


        internal static int SymbolGroupColumnWidth
        {
            get
            {
                // Not cached: each read queries the key and returns 128 when the value is absent
                // or not an int. The setter writes unconditionally.
                if (OptionKey.HasValue(SYMBOLGROUP_COLUMN_WIDTH, typeof(int)))
                    return (int)OptionKey[SYMBOLGROUP_COLUMN_WIDTH];
                else
                    return (int)128;
            }
            set
            {
                OptionKey[SYMBOLGROUP_COLUMN_WIDTH] = value;
            }
        }
        internal static int SymbolAddRemoveColumnWidth
        {
            get
            {
                if (OptionKey.HasValue(SYMBOLADDREMOVE_COLUMN_WIDTH, typeof(int)))
                    return (int)OptionKey[SYMBOLADDREMOVE_COLUMN_WIDTH];
                else
                    return (int)128;
            }
            set
            {
                OptionKey[SYMBOLADDREMOVE_COLUMN_WIDTH] = value;
            }
        }
        #endregion
    }
}
