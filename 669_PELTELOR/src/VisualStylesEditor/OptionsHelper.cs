using System.Collections.Generic;
using PELTELOR.ElreVia.VisualTools;

namespace PELTELOR.VisualStylesEditor
{
    /// <summary>
    /// The editor's options (dialog states, recent files and folders), kept under its own key of the user
    /// options. In no part: written from its callers (the start-up, the commands and the new-style dialog).
    /// </summary>
    internal class OptionsHelper : OptionsHelperBase
    {
        private const string RECENT_NEW_STYLE_FOLDERS = "RecentNewStyleFolders";

        internal static readonly OptionsHelper Instance = new OptionsHelper();

        protected override string SubKey
        {
            get { return "{7A3D61C2-0E59-4F4B-9C1A-5B8E2D7F4A63}"; }
        }

        internal IEnumerable<string> RecentNewStyleFolders
        {
            get
            {
                return OptionKey.HasValue(RECENT_NEW_STYLE_FOLDERS, typeof(string[])) ? (string[])OptionKey[RECENT_NEW_STYLE_FOLDERS] : new string[0];
            }
        }

        /// <summary>Moves the folder to the front of the recent new-style folders.</summary>
        internal void AddNewRecentStylesFolder(string folder)
        {
            OptionKey[RECENT_NEW_STYLE_FOLDERS] = AddItemToListOfItems(folder, RecentNewStyleFolders, 100).ToArray();
        }
    }
}
