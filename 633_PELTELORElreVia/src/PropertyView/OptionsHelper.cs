/*
 * Reads and writes persisted property view settings under a fixed sub key of the engine option
 * root. Column widths are stored separately for the online and offline views. The color editor's
 * custom colors get their own sub key for each persistence GUID. Every access resolves the key
 * again through APEnvironment.OptionStorage, so nothing is cached here.
 */
using PELTELOR.ElreVia.Core.Options;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.PropertyView
{
    static class OptionsHelper
    {
        public const string SUB_KEY = @"{4FE70FD1-0489-4716-BF82-20C55BE3DC64}";
        #region Constants
        const string COLUMN_WIDTHS = "ColumnWidths";
        const string CUSTOM_COLORS = "CustomColors";
        #endregion

        #region Column Widths
        public static int[] GetColumnWidths(bool online)
        {
            //! Append "Online" if online view is requested
            string stColumnWidths = COLUMN_WIDTHS + (online ? "Online" : "");
            // When no int[] is stored the method returns an empty array, never null.
            return OptionKey.HasValue(stColumnWidths, typeof(int[])) ? (int[])OptionKey[stColumnWidths] : (Array.Empty<int>());
        }

        public static void SetColumnWidths(bool online, int[] value)
        {
            //! Append "Online" if online view is requested
            string stColumnWidths = COLUMN_WIDTHS + (online ? "Online" : "");
            OptionKey[stColumnWidths] = value;
        }
        #endregion

        #region Custom Colors for Color Editor
        [SuppressMessage("Major Code Smell", "S1168:Empty arrays and collections should be returned instead of null", Justification = "Required by caller")]
        public static int[] GetColorEditorCustomColors(Guid persistenceGuid)
        {
            IOptionKey key = GetColorEditorCustomColorsEntriesKey(persistenceGuid);
            Debug.Assert(key != null, "key != null");
            // Unlike the column widths, a missing entry yields null here, as the suppression above
            // states the caller needs.
            return key.HasValue(CUSTOM_COLORS, typeof(int[])) ? (int[])key[CUSTOM_COLORS] : null;
        }
        public static void SetColorEditorCustomColors(Guid persistenceGuid, int[] customColors)
        {
            // A null array is rejected, so a stored entry is always an actual array.
            if (customColors == null)
            { throw new ArgumentNullException(nameof(customColors)); }

            IOptionKey key = GetColorEditorCustomColorsEntriesKey(persistenceGuid);
            Debug.Assert(key != null, "key != null");
            key[CUSTOM_COLORS] = customColors;
        }
        private static IOptionKey GetColorEditorCustomColorsEntriesKey(Guid persistenceGuid)
        {
            // Format "B" writes the GUID in braces, matching the style of SUB_KEY, and each
            // persistence GUID gets its own sub key.
            return OptionKey.CreateSubKey(persistenceGuid.ToString("B"));
        }
        #endregion

        #region Option Storage Key
        /// <summary>
        /// Being an expression-bodied property, this walks the root key and calls CreateSubKey on
        /// every use.
        /// </summary>
        static IOptionKey OptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.ENGINE).CreateSubKey(SUB_KEY);
        #endregion
    }
}
