/*
 * Holds one row of an error text list: an ID, a default text and one text per language, kept in
 * the same order as the list's languages. Only the three texts are serialized; Used, Changed and
 * the owning list are not. Setting ID or Default notifies the owning list, if one is attached,
 * with the column index and the old and new values. Equals and Merge compare cells ordinally and
 * by position, and Merge updates this row in place.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  [TypeGuid("{0AAB2BBA-8970-4AB4-AA44-56EF4D527D41}")]
  [StorageVersion("3.23.0.0")]
  public class LanrovelErrorListRow : GenericObject2, ICloneable
  {
    #region Fields

    /// <summary>
    /// The ID and Default setters report changes to this list. It stays null until OwningTextList
    /// is set, and while it is null no notification is raised.
    /// </summary>
    private ILanrovelErrorListObject owningTextList;

    [DefaultSerialization("TextID")]
    [StorageVersion("3.23.0.0")]
    [DefaultDuplication(DuplicationMethod.Shallow)]
    private String stId = String.Empty;

    [DefaultSerialization("TextDefault")]
    [StorageVersion("3.23.0.0")]
    [DefaultDuplication(DuplicationMethod.Shallow)]
    private String stDefault = String.Empty;

    [DefaultSerialization("LanguageTexts")]
    [StorageVersion("3.23.0.0")]
    [DefaultDuplication(DuplicationMethod.Shallow)]
    private ArrayList stLanguageTexts = new ArrayList();

    #endregion

    #region Properties

    /// <summary>
    /// Language texts are ignored, so a row holding only translations still counts as empty.
    /// </summary>
    public bool IsEmpty { get { return String.IsNullOrEmpty(stId) && String.IsNullOrEmpty(stDefault); } }

    public bool Used { get; set; }

    public bool Changed { get; set; }

    public String ID
    {
      get { return stId; }
      set
      {
        String stOldId = stId;
        stId = value;
        // Column 0 stands for the ID, and the column title is passed as empty.
        RaiseTextListRowChanged(0, String.Empty, stOldId, stId);
      }
    }

    public String Default
    {
      get { return stDefault; }
      set
      {
        String stOldDefault = stDefault;
        stDefault = value;
        RaiseTextListRowChanged(1, String.Empty, stOldDefault, stDefault);
      }
    }

    public int Count { get { return stLanguageTexts.Count; } }

    /// <summary>
    /// Returns and replaces the live list, so edits made through it change this row without any
    /// notification.
    /// </summary>
    public ArrayList LanguageTexts
    {
      get { return stLanguageTexts; }
      set { stLanguageTexts = value; }
    }

    public ILanrovelErrorListObject OwningTextList { set { owningTextList = value; } }

    #endregion

    #region Methods

    /// <summary>
    /// The copy has no owning list, and its Used and Changed start as false. Every language text
    /// must be a string, or the cast in the loop throws.
    /// </summary>
    public override object Clone()
    {
      var clone = new LanrovelErrorListRow
      {
        stId = String.Copy(stId),
        stDefault = String.Copy(stDefault),
        stLanguageTexts = new ArrayList()
      };

      foreach (String stLanguageText in stLanguageTexts)
      {
        clone.stLanguageTexts.Add(String.Copy(stLanguageText));
      }

      return clone;
    }

    /// <summary>
    /// other must not be null. Texts are matched by position, so the same translations in a
    /// different order compare unequal.
    /// </summary>
    public bool Equals(LanrovelErrorListRow other)
    {
      if (String.Equals(ID, other.ID, StringComparison.Ordinal) &&
           String.Equals(Default, other.Default, StringComparison.Ordinal) &&
           LanguageTexts.Count == other.LanguageTexts.Count)
      {
        for (int iIdxLanguage = 0; iIdxLanguage < LanguageTexts.Count; iIdxLanguage++)
        {
          if (!String.Equals((String) LanguageTexts[iIdxLanguage], (String) other.LanguageTexts[iIdxLanguage],
            StringComparison.Ordinal))
            return false;
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Three-way merge of changedRow into this row against baseRow. A cell takes the changed value
    /// when this row still equals the base and keeps its own value when changedRow still equals
    /// the base. If both changed it differently, the
    /// method returns false. Cells updated before that point stay updated.
    /// </summary>
    public bool Merge(LanrovelErrorListRow changedRow, LanrovelErrorListRow baseRow)
    {
      // merge only if both rows have the same Id
      if (String.Equals(ID, changedRow.ID, StringComparison.Ordinal) &&
          String.Equals(ID, baseRow.ID, StringComparison.Ordinal))
      {
        // If the incoming row equals the base, nothing changed on that side, so this row is left
        // untouched.
        if (changedRow.Equals(baseRow)) // nothing changed in row
          return true;

        // Merge default (Z)
        if (String.Equals(Default, baseRow.Default, StringComparison.Ordinal) ||
            String.Equals(changedRow.Default, baseRow.Default, StringComparison.Ordinal))
        {
          // Example: base "A", this "A", changed "B" gives "B". Base "A", this "C", changed "A"
          // keeps "C".
          if (!String.Equals(changedRow.Default, baseRow.Default, StringComparison.Ordinal))
            Default = changedRow.Default;
        }
        else
        {
          // Both sides changed. Identical edits, such as "B" and "B" against base "A", are
          // accepted; different ones make the merge fail.
          if (!String.Equals(Default, changedRow.Default, StringComparison.Ordinal))
            return false;
        }

        // Merge other language texts (DE, GB 1034, ...)
        for (int iIdxLanguage = 0; iIdxLanguage < LanguageTexts.Count; iIdxLanguage++)
        {
          // changedRow and baseRow are indexed up to this row's count, so both need at least as
          // many language texts. Unlike Default, these assignments raise no change notification.
          if (String.Equals((string) LanguageTexts[iIdxLanguage], (string) baseRow.LanguageTexts[iIdxLanguage],
                StringComparison.Ordinal) ||
              String.Equals((string) changedRow.LanguageTexts[iIdxLanguage], (string) baseRow.LanguageTexts[iIdxLanguage],
                StringComparison.Ordinal))
          {
            if (!String.Equals((string) changedRow.LanguageTexts[iIdxLanguage], (string) baseRow.LanguageTexts[iIdxLanguage],
                  StringComparison.Ordinal))
              LanguageTexts[iIdxLanguage] = changedRow.LanguageTexts[iIdxLanguage];
          }
          else
          {
            if (!String.Equals((string) LanguageTexts[iIdxLanguage], (string) changedRow.LanguageTexts[iIdxLanguage],
              StringComparison.Ordinal))
              return false;
          }
        }

        return true;
      }

      // Rows with different IDs are never merged.
      return false;
    }

    private void RaiseTextListRowChanged(int iColumnIndex, String stColumnTitle, String stOldValue, String stNewValue)
    {
      if (owningTextList != null)
        owningTextList.RaiseTextListRowChanged(iColumnIndex, stColumnTitle, stOldValue, stNewValue);
    }

    #endregion
  }
}
