/*
 * Per-editor option storage built on OptionsHelperBase: every value lives in OptionKey under the
 * key returned by SubKey, and this class only reads and writes typed entries there. Localization
 * focus and selection are kept per file name in dictionaries that are read, changed and then
 * assigned back whole. The tab index and the recent folder list are stored directly. Each getter
 * first asks HasValue for the expected type and otherwise returns a default, so a missing entry
 * yields that default instead of a failing cast.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;

namespace PELTELOR.Html5ControlEditor
{
   public class OptionsHelper : OptionsHelperBase, IHostLocalizationOptions
   {
      #region constants

     
      /// <summary>
      /// Key names under OptionKey; renaming one leaves values stored under the old name unread.
      /// </summary>
      private const string RECENT_NEW_HTML5_CONTROL_FOLDERS = "RecentNewHtml5ControlFolders";
      private const string LAST_SELECTED_TAB_INDEX_HTML5_CONTROL_EDITOR = "LastSelectedTabIndexHtml5ControlEditor";
      private const string LAST_SELECTED_LOCALIZATIONS = "LastSelectedLocalizations";
      private const string LAST_FOCUSED_LOCALIZATIONS = "LastFocusedLocalizations";

      private OptionsHelper()
      {
      }

      public static OptionsHelper Instance
      {
         // Each access returns a new object; the class keeps no fields, so everything it reports
         // comes from OptionKey.
         get { return new OptionsHelper(); }
      }

      #endregion

      #region key impl.
      /// <summary>
      ///   Key under which the options of this editor are stored.
      /// </summary>
      protected override string SubKey
      {
         get { return "{C3EF02A4-6FD7-4D30-A9B4-91FA8E0FE10B}"; }
      }
      #endregion

      #region IHostLocalizationOptions impl

      public FocusLocalization GetFocusedLocalization(string fileName)
      {
         Debug.Assert(fileName != null, "fileName != null");

         string stFocusInfo;
         // The stored string is only parsed when an entry of the expected dictionary type exists
         // and contains this file name; otherwise the result is null.
         if (OptionKey.HasValue(LAST_FOCUSED_LOCALIZATIONS, typeof(Dictionary<string, string>)) && 
            ((Dictionary<string, string>)OptionKey[LAST_FOCUSED_LOCALIZATIONS]).TryGetValue(fileName, out stFocusInfo))
         {
            return FocusLocalization.TryParse(stFocusInfo);
         }
         return null;
      }

      /// <summary>
      /// Set focused localization by editor based on a specific filename
      /// </summary>
      /// <param name="fileName">the filename the keyIfFocus is linked to</param>
      /// <param name="keyIfFocus">the localization key to focus</param>
      /// <param name="columnIndex">the currently selected language to focus</param>
      public void SetFocusedLocalization(string fileName, string keyIfFocus, int columnIndex)
      {
         Debug.Assert(fileName != null, "fileName != null");

         Dictionary<string, string> focusedLocalizations;
         // Starts from the stored dictionary, or a new one, so entries of other files are kept.
         if (OptionKey.HasValue(LAST_FOCUSED_LOCALIZATIONS, typeof(Dictionary<string, string>)))
         {
            focusedLocalizations = (Dictionary<string, string>)OptionKey[LAST_FOCUSED_LOCALIZATIONS];
         }
         else
         {
            focusedLocalizations = new Dictionary<string, string>();
         }

         // A null key removes the file's entry, so GetFocusedLocalization returns null for it
         // afterwards.
         if (keyIfFocus != null)
         {
            // store focused localization
            focusedLocalizations[fileName] = new FocusLocalization(keyIfFocus, columnIndex).ToString();
         }
         else
         {
            focusedLocalizations.Remove(fileName);
         }
         // Assigned back even when the stored dictionary was changed in place, so the store
         // receives the updated value; e.g. setting focus for a.x and then b.x leaves two entries.
         OptionKey[LAST_FOCUSED_LOCALIZATIONS] = focusedLocalizations;
      }

      /// <summary>
      /// Get selected localization by editor based on a specific filename
      /// </summary>
      /// <param name="fileName">the filename the selection is linked to</param>
      public IEnumerable<string> GetSelectedLocalizations(string fileName)
      {
         Debug.Assert(fileName != null, "fileName != null");

         string[] selectedLocalizations;
         if (OptionKey.HasValue(LAST_SELECTED_LOCALIZATIONS, typeof(Dictionary<string, string[]>)) && 
            ((Dictionary<string, string[]>)OptionKey[LAST_SELECTED_LOCALIZATIONS]).TryGetValue(fileName, out selectedLocalizations))
         {
            return selectedLocalizations;
         }
         // An unknown file yields an empty sequence, never null.
         return new string[0];
      }

      /// <summary>
      /// Set selected localization by editor based on a specific filename
      /// </summary>
      /// <param name="fileName">the filename the selection is linked to</param>
      /// <param name="selection">the localization keys to store</param>
      public void SetSelectedLocalizations(string fileName, IEnumerable<string> selection)
      {
         Debug.Assert(fileName != null, "fileName != null");
         Debug.Assert(selection != null, "selection != null");

         Dictionary<string, string[]> selectedLocalizations;
         if (OptionKey.HasValue(LAST_SELECTED_LOCALIZATIONS, typeof(Dictionary<string, string[]>)))
         {
            selectedLocalizations = (Dictionary<string, string[]>)OptionKey[LAST_SELECTED_LOCALIZATIONS];
         }
         else
         {
            selectedLocalizations = new Dictionary<string, string[]>();
         }

         // The selection is enumerated once into an array here, so a lazy sequence is evaluated
         // now and later changes to it are not stored. An empty selection stores an empty array
         // rather than removing the entry.
         var selectedLocNames = new List<string>(selection);
         selectedLocalizations[fileName] = selectedLocNames.ToArray();

         OptionKey[LAST_SELECTED_LOCALIZATIONS] = selectedLocalizations;
      }

      #endregion

      #region properties

      /// <summary>
      /// Gets the recently used folders for new Html5Controls.
      /// </summary>
      internal IEnumerable<string> RecentNewHtml5ControlFolders
      {
         get
         {
            // Without a stored string array the list is empty.
            if (OptionKey.HasValue(RECENT_NEW_HTML5_CONTROL_FOLDERS, typeof(string[])))
            {
               return (string[])OptionKey[RECENT_NEW_HTML5_CONTROL_FOLDERS];
            }
            return new string[0];
         }
      }

      internal void AddNewRecentStylesFolder(string folder)
      {
         Debug.Assert(folder != null, "folder != null");

         // The base helper AddItemToListOfItems combines the new folder with the current list,
         // taking 100 as its last argument, and the result is stored as an array.
         OptionKey[RECENT_NEW_HTML5_CONTROL_FOLDERS] = AddItemToListOfItems(folder, RecentNewHtml5ControlFolders, 100).ToArray();
      }

      internal int LastSelectedTabIndex
      {
         get 
         {
            // A missing or non-int entry gives 0.
            if(OptionKey.HasValue(LAST_SELECTED_TAB_INDEX_HTML5_CONTROL_EDITOR, typeof (int)))
            {
               return (int) OptionKey[LAST_SELECTED_TAB_INDEX_HTML5_CONTROL_EDITOR];
            }
            return 0; 
         }
         set
         {
            OptionKey[LAST_SELECTED_TAB_INDEX_HTML5_CONTROL_EDITOR] = value;
         }
      }
      #endregion
   }

}
