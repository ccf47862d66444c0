/*
 * Holds the test that hides empty text list rows, plus fixed command GUIDs.
 */
using System;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList
{
    using PELTELOR.ElreVia.TextList;

    static class Utilities
    {
        /// <summary>
        /// True only when both are null or empty: an empty ID with a null Default counts as empty,
        /// an empty ID with Default "x" does not.
        /// </summary>
        internal static bool IsEmptyItem(ITextListRow row)
        {
            return string.IsNullOrEmpty(row.ID) && string.IsNullOrEmpty(row.Default);
        }

        /// <summary>
        /// Static readonly, so each GUID is parsed once when the class initializes.
        /// </summary>
        public static readonly Guid UpdateTextIdsCommand = new Guid("{808087AD-CAFF-4c87-9D7A-EC417B14F904}");
        public static readonly Guid RemoveUnusedTextListItemsCommand = new Guid("{8F79C0EA-8087-42bc-B1EA-7A68481CBDEA}");
        public static readonly Guid CheckTextIdsCommand = new Guid("{297B936C-BA12-438c-AE3F-D65E24B1E369}");
        public static readonly Guid GeneralImportExportTextListCommand = new Guid("{D75434A7-7D1A-4add-8F10-7CFF82D18CF6}");
    }
}
