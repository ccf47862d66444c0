/*
 * Builds, once per process in the static constructor, a fixed table of standard keys that maps
 * each canonical name to a display name and to a numeric key code, plus an alphabetically sorted
 * array of all the names. Instance members only read these static tables, so every instance
 * reports the same keys and the Shift, Ctrl and Alt modifiers. Lookups by name throw on null. For
 * unknown names they fall back to the name itself for display, or to -1 for the key code.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.Hotkeys
{
    /// <summary>Provider for all keys</summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{CB73A13E-6CCC-4bc6-8859-F5AA98BB116B}")]
    public class AllStandardKeysHotkeyProvider : IAvailableHotkeysProvider, IAvailableTargetProvider
    {

        /// <summary>
        /// Holds the display name for each canonical name. Keys without a localization map to their
        /// own canonical name.
        /// </summary>
        private static Dictionary<string, string> s_dictLocalization;
        private static Dictionary<string, int> s_dictKeyCodes;
        /// <summary>
        /// Built once after all keys are registered and sorted with the default string comparer,
        /// because dictionary enumeration order is not guaranteed.
        /// </summary>
        private static string[] s_allKeys;

        static AllStandardKeysHotkeyProvider()
        {
            s_dictLocalization = new Dictionary<string, string>();
            s_dictKeyCodes = new Dictionary<string, int>();

            // letters, function keys and digits are displayed with their canonical name
            for (int iChar = 'A'; iChar <= 'Z'; iChar++)
                AddStandardKey(((char)iChar).ToString(), null, iChar);
            // The code is 111 plus the number, so F1 gets 112 and F12 gets 123.
            for (int iFunc = 1; iFunc <= 12; iFunc++)
                AddStandardKey(string.Format("F{0}", iFunc), null, 111 + iFunc);
            // Top-row digits start at 48 and keypad digits at 96, so 5 gets 53 and NUM5 gets 101.
            for (int iDigit = 0; iDigit <= 9; iDigit++)
            {
                AddStandardKey(iDigit.ToString(), null, 48 + iDigit);
                AddStandardKey(string.Format("NUM{0}", iDigit), null, 96 + iDigit);
            }

            AddStandardKey("BACKSPACE", KeyLocalizations.BACKSPACE, 8);
            AddStandardKey("TAB", KeyLocalizations.TAB, 9);
            AddStandardKey("RETURN_KEY", KeyLocalizations.RETURN, 13);
            AddStandardKey("PAUSE", KeyLocalizations.PAUSE, 19);
            AddStandardKey("ESCAPE", KeyLocalizations.ESCAPE, 27);
            AddStandardKey("SPACE", KeyLocalizations.SPACE, 32);
            AddStandardKey("END", KeyLocalizations.END, 35);
            AddStandardKey("HOME", KeyLocalizations.HOME, 36);
            AddStandardKey("LEFT", KeyLocalizations.LEFT, 37);
            AddStandardKey("UP", KeyLocalizations.UP, 38);
            AddStandardKey("RIGHT", KeyLocalizations.RIGHT, 39);
            AddStandardKey("DOWN", KeyLocalizations.DOWN, 40);
            AddStandardKey("PRINT", KeyLocalizations.PRINT, 42);
            AddStandardKey("INSERT", KeyLocalizations.INSERT, 45);
            AddStandardKey("DELETE", KeyLocalizations.DELETE, 46);
            // The keypad operator keys display as their symbol instead of a localized word.
            AddStandardKey("MULTIPLY", "*", 106);
            AddStandardKey("ADDITION", "+", 107);
            AddStandardKey("SUBTRACT", "-", 109);
            AddStandardKey("COMMA", ",", 110);
            AddStandardKey("DIVIDE", "/", 111);

            // Must run after every AddStandardKey call, or later keys would be missing from
            // AvailableKeys.
            s_allKeys = new string[s_dictLocalization.Keys.Count];
            s_dictLocalization.Keys.CopyTo(s_allKeys, 0);
            Array.Sort<string>(s_allKeys);
        }

        /// <summary>Registers a key of the standard key set</summary>
        /// <param name="stCanonicalName">Canonical key name</param>
        /// <param name="stOptLocalization">Localized name, or null to display the canonical name</param>
        /// <param name="iKeyCode">The key code</param>
        private static void AddStandardKey(string stCanonicalName, string stOptLocalization, int iKeyCode)
        {
            // Dictionary.Add throws on a duplicate canonical name. Thrown inside the static
            // constructor, that makes the whole type unusable, so each name may be registered only
            // once.
            s_dictLocalization.Add(stCanonicalName, stOptLocalization ?? stCanonicalName);
            s_dictKeyCodes.Add(stCanonicalName, iKeyCode);
        }

        #region [public]

        /// <summary>Globally unique Id of the hotkey provider</summary>
        public static Guid Guid
        {
            get
            {
                Type type = typeof(AllStandardKeysHotkeyProvider);
                // Reads the TypeGuid attribute by reflection on each access. Indexing [0] throws
                // if the attribute is removed from the class.
                PELTELOR.ElreVia.Core.Components.TypeGuidAttribute attr = (PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)type.GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0];
                return attr.Guid;
            }
        }

        /// <summary>The available modifiers</summary>
        public HotkeyModifiers AvailableModifiers => HotkeyModifiers.Shift | HotkeyModifiers.Ctrl | HotkeyModifiers.Alt;

        /// <summary>The available keys</summary>
        public string[] AvailableKeys
        {
            get
            {
                // Returns the shared static array itself, so a caller that writes into it changes
                // the list for every instance.
                return s_allKeys;
            }
        }
        
        /// <summary>Localized name of the key for displaying to user</summary>
        /// <param name="stCanonicalKeyName">Canonical key name</param>
        /// <returns>Localized name of the key</returns>
        public string GetLocalizedKeyName(string stCanonicalKeyName)
        {
            if (stCanonicalKeyName == null)
                throw new ArgumentNullException(nameof(stCanonicalKeyName));
            string retName;
            // Names not in the table are returned unchanged, so the caller always gets a
            // displayable string.
            if(s_dictLocalization.TryGetValue(stCanonicalKeyName, out retName))
                return retName;
            return stCanonicalKeyName;
        }
        
        /// <summary>Returns a numerical key code (in the terms of Windows Forms)</summary>
        /// <param name="stCanonicalKeyName">Canonical key name</param>
        public int GetKeyCodeByCanonicalKeyName(string stCanonicalKeyName)
        {
            if (stCanonicalKeyName == null)
                throw new ArgumentNullException(nameof(stCanonicalKeyName));
            int iKeyCode;
            // -1 marks a name that is not part of the standard set.
            if (s_dictKeyCodes.TryGetValue(stCanonicalKeyName, out iKeyCode))
                return iKeyCode;
            return -1;
        }

        #endregion

    }
}
