using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  /// <summary> Utility class with common functionality of TextList plugin. </summary>
  public class LanrovelErrorListUtilities
  {
    #region Public Methods

    /// <summary>
    /// Gets all meta object stubs of type ILanrovelErrorListObject (actually any IMetaObjectStub of a sub-type of ILanrovelErrorListObject).
    /// </summary>
    /// <param name="nProjectHandle">The project handle.</param>
    /// <returns>All meta object stubs of type ILanrovelErrorListObject.</returns>
    public static IMetaObjectStub[] GetAllLanrovelErrorListStubs(int nProjectHandle)
    {   
      return GetAllMetaObjectStubsOfType(nProjectHandle, typeof (ILanrovelErrorListObject));
    }

    /// <summary>
    /// Gets all meta object stubs of a specific type from a specfic project.
    /// </summary>
    /// <param name="nProjectHandle">The project to get the stubs from.</param>
    /// <param name="type">Type to look for.</param>
    /// <returns>List of stubs matching the requested type.</returns>
    private static IMetaObjectStub[] GetAllMetaObjectStubsOfType(int nProjectHandle, Type type)
    {
      var objectManger = (IObjectManager)APEnvironment.ObjectMgr;
      var rguidObjects = objectManger.GetAllObjects(nProjectHandle);

      List<IMetaObjectStub> stubList = new List<IMetaObjectStub>();
      foreach (var guidInst in rguidObjects)
      {
        var ms = objectManger.GetMetaObjectStub(nProjectHandle, guidInst);
        if (type.IsAssignableFrom(ms.ObjectType))
          stubList.Add(ms);
      }

      return stubList.ToArray();
    }

    /// <summary>
    /// Adds new project languages to text list that where not available during the loading process.
    /// Only applicable if text list language names are also stored in format4.
    /// </summary>
    /// <param name="textList">Text list on which the new languages must be added.</param>
    /// <param name="newLanguages">List of project languages that are not yet known by the text list.</param>
    public static void AddNewLanguages(LanrovelErrorListObject textList, List<string> newLanguages)
    {
      for (int iIdxCurrentLanguage = 0; iIdxCurrentLanguage < newLanguages.Count; iIdxCurrentLanguage++)
      {
        var stNewLanguage = newLanguages[iIdxCurrentLanguage];

        // Inserts each new language at its position unless the same name is already there, or
        // appends it once the existing list is exhausted. With Languages ["DE"] and new
        // ["DE","GB"], only "GB" is appended.
        if (iIdxCurrentLanguage < textList.Languages.Count)
        {
          if (!textList.Languages[iIdxCurrentLanguage].Equals(stNewLanguage))
            textList.InsertLanguage(stNewLanguage, iIdxCurrentLanguage);
        }
        else
        {
          textList.AddLanguage(stNewLanguage);
        }
      }
    }

    /// <summary>
    /// Adds a list of language texts to the row, depending on the loaded languages.
    /// </summary>
    /// <param name="row">The row to modify.</param>
    /// <param name="stTextComponents">The text components.</param>
    /// <param name="stLoadedLanguages">The loaded languages.</param>
    /// <param name="alTextListLanguages">The text list languages.</param>
    /// <param name="nStartIndex">The start index.</param>
    public static void AddLanguageTexts(LanrovelErrorListRow row, string[] stTextComponents, 
      List<string> stLoadedLanguages, ArrayList alTextListLanguages, int nStartIndex)
    {
      // Fills one text per text-list language, in text-list order. Matching of names ignores case.
      // A language missing from the file, or a line too short for it, gives an empty text. The
      // count therefore always equals alTextListLanguages.Count.
      foreach (string stLanguage in alTextListLanguages)
      {
        bool bLanguageFound = false;
        for (int i = 0; i < stLoadedLanguages.Count; i++)
        {
          if (string.Compare(stLoadedLanguages[i], stLanguage, StringComparison.OrdinalIgnoreCase) == 0)
          {
            bLanguageFound = true;

            // nStartIndex skips the leading fields of the line, such as the ID and default
            // columns.
            row.LanguageTexts.Add((stTextComponents.Length > i + nStartIndex) 
              ? stTextComponents[i + nStartIndex] 
              : string.Empty);

            break;
          }
        }

        if (!bLanguageFound)
          row.LanguageTexts.Add(string.Empty);
      }
    }

    /// <summary>
    /// Merges the text list rows.
    /// </summary>
    /// <param name="rowFrom">The row containing text to be used.</param>
    /// <param name="rowTo">The row to add the text to</param>
    /// <param name="bMergeDefault">if set to <c>true</c> the default text from rowFrom is always used.</param>
    /// <returns>The merged row to which we added text from rowFrom</returns>
    public static LanrovelErrorListRow MergeTextListRows(LanrovelErrorListRow rowFrom, LanrovelErrorListRow rowTo, bool bMergeDefault)
    {
      bool bEqual = rowFrom.Default == rowTo.Default && rowFrom.LanguageTexts.Count == rowTo.LanguageTexts.Count;
      
      if (bEqual)
      {
        for (int l = 0; l < rowFrom.LanguageTexts.Count; l++)
        {
          // Language texts are compared with Equals, so a null entry in rowFrom throws.
          bEqual = bEqual && rowFrom.LanguageTexts[l].Equals(rowTo.LanguageTexts[l]);
        }
      }

      if (bEqual)
      {
        // Identical rows are reset to unchanged on both sides.
        rowFrom.Changed = rowTo.Changed = false;
        return rowFrom;
      }

      // Rows with different language counts are not merged; rowFrom comes back unchanged.
      if (rowFrom.LanguageTexts.Count != rowTo.LanguageTexts.Count)
        return rowFrom;

      // Normally the default text is always correct (at least better as empty)
      if (bMergeDefault)
        rowTo.Default = rowFrom.Default;

      // A non-empty text in rowFrom overwrites rowTo. An empty one is filled from rowTo, so both
      // rows leave with the same language texts.
      for (int l = 0; l < rowFrom.LanguageTexts.Count; l++)
      {
        if (((string) rowFrom.LanguageTexts[l]).Length == 0)
        {
          rowFrom.LanguageTexts[l] = rowTo.LanguageTexts[l];
        }
        else
        {
          rowTo.LanguageTexts[l] = rowFrom.LanguageTexts[l];
        }
      }

      return rowTo;
    }

    #endregion
  }
}
