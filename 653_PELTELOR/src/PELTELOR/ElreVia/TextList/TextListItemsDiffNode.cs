/*
 * A diff-tree list node that groups TextListItemNode children and writes merged row insertions and
 * deletions back to a text list object. It always matches flatly, so both sides' groups pair up
 * and the comparison works on the rows. InsertAndDeleteFromList takes every current row under its
 * child's virtual index, adds inserted rows and drops deleted ones. It then empties the list and
 * reinserts the rows in virtual-index order. Each reinserted row gets its texts rebuilt to match
 * the list's languages by name.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TextList
{
	#region TextListItemsDiffNode
	sealed internal class TextListItemsDiffNode : IconStringDiffNode, IDiffGenericListNode, IDiffGenericListComparisonDisableOpposeChanges
	{
    internal TextListItemsDiffNode(IDiffGenericContentProviderBase provider)
      : base(provider, Strings.TextListItems, Icons.TextListSmall)
    { }

    public override bool EqualsFlat(IDiffGenericNode other)
    {
      return true; // so equal that Compare does not even descend when finding an equal node one level below
    }

    public override string GetString()
    {
      return Strings.TextListItems;
    }

    /// <summary>
    /// Orders members by ascending virtual index, with null before any node.
    /// </summary>
    private class SortByVirtualIndexComparer : IComparer<IDiffGenericListMemberNode>
    {

      public int Compare(IDiffGenericListMemberNode x, IDiffGenericListMemberNode y)
      {
        if (x == y)
          return 0; // both null or references to same instance

        if (x != null && y == null)
          return 1;

        if (x == null && y != null)
          return -1;

        return x.VirtualIndex - y.VirtualIndex;
      }
    }


    public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
    {
      ITextListObject2 textList = ProviderIntern.GetTextListObject(obj) as ITextListObject2;
      Debug.Assert(textList != null, "textList != null");

      SortedList<int, TextListItemInformationDiff> virtIndex2TextListItem = new SortedList<int, TextListItemInformationDiff>();

      // Throws InvalidOperationException if a row has no child with the same ID, and this happens
      // before the list is changed.
      InsertTextListItemsAtVirtualIndex(textList, virtIndex2TextListItem);

      foreach (IDiffGenericListMemberNode inserted in insertions)
      {
        
        Debug.Assert(!virtIndex2TextListItem.ContainsKey(inserted.VirtualIndex), "!virtIndex2hotkey.ContainsKey(inserted.VirtualIndex)");
        TextListItemNode itemNode = inserted as TextListItemNode;
        Debug.Assert(itemNode != null, "rvNode != null");
        // An inserted row carries its texts as language name/value pairs taken from the node's
        // language children.
        virtIndex2TextListItem.Add(inserted.VirtualIndex, new TextListItemInformationDiff(itemNode));
      }

      foreach (IDiffGenericListMemberNode deleted in deletions)
      {
        virtIndex2TextListItem.Remove(deleted.VirtualIndex);
      }

      // The list is emptied and rebuilt rather than patched, so the final row order follows the
      // sorted keys. For example, keys 0, 2 and 3 left after deleting 1 give three rows in that
      // order.
      while (textList.Count > 0)
        textList.RemoveRow(0);

      int nVariableIndex = 0;

      foreach (TextListItemInformationDiff textListInformation in virtIndex2TextListItem.Values)
      {
        textList.InsertRow(textListInformation.TextListRow, textList.Count);
        // Texts are assigned after InsertRow, against the list's languages at that moment.
        AssignLanguagesToTextListRow(textListInformation.TextListRow, textList.Languages, textListInformation.LanguageValues, nVariableIndex++, _provider as TextListBaseDiffContentProvider);
      }
    }

    /// <summary>
    /// Builds the row's texts in the list's language order, matched by language name.
    /// Names the list does not have go to the provider as additional values. Missing entries are
    /// filled with empty strings.
    /// </summary>
    void AssignLanguagesToTextListRow(ITextListRow textListRow, ArrayList languages, LanguageNameAndValue[] languageValues, int nVariableIndex, TextListBaseDiffContentProvider provider)
    {
      Debug.Assert(languages != null);
      Debug.Assert(languageValues != null);
      // Starts with one empty string per list language, so every slot exists even when no pair
      // matches it.
      ArrayList languageTexts = new ArrayList();
      for (int nLanguage = 0; nLanguage < languages.Count; nLanguage++)
        languageTexts.Add("");

      foreach (LanguageNameAndValue languageValue in languageValues)
      {
        bool bExist = false;
        for (int nLanguage = 0; nLanguage < languages.Count; nLanguage++)
        {
          if ((string)languages[nLanguage] == languageValue.LanguageName)
          {
            languageTexts[nLanguage] = languageValue.Value;
            bExist = true;
            break;
          }
        }

        // For example, with languages [en, de] and pairs for en and fr, en fills slot 0, fr goes
        // to the provider with the row ID, and slot 1 stays empty.
        if (!bExist)
        {
          provider.AddAdditionalLanguageValue(new AdditionalLanguageValues(languageValue.LanguageName, textListRow.ID, languageValue.Value));
        }
      }
      textListRow.LanguageTexts = languageTexts;
      while (textListRow.LanguageTexts.Count < languages.Count)
        textListRow.LanguageTexts.Add("");
    }


    /// <summary>
    /// Captures each row with its texts before the list is cleared, keyed by the virtual index of
    /// the child that has the same ID.
    /// </summary>
    void InsertTextListItemsAtVirtualIndex(ITextListObject textListObject, SortedList<int, TextListItemInformationDiff> virtIndex2TextListItem)
    {
      Debug.Assert(textListObject != null, "textListObject != null");
      Debug.Assert(virtIndex2TextListItem != null, "virtIndex2TextListItem != null");
      for (int iIndex = 0; iIndex < textListObject.Count; iIndex++)
      {
        ITextListRow textListRow = textListObject.GetTextListRowAt(iIndex);
        int iVirtualIndex = DeriveVirtualIndex(textListRow);
        Debug.Assert(!virtIndex2TextListItem.ContainsKey(iVirtualIndex), "!virtIndex2TextListItem.ContainsKey(index)");
        virtIndex2TextListItem.Add(iVirtualIndex, new TextListItemInformationDiff(textListObject, textListRow));
      }
    }

    /// <summary>
    /// A linear search by row ID; if IDs repeat, the first matching child wins.
    /// </summary>
    int DeriveVirtualIndex(ITextListRow textListRow)
    {
      Debug.Assert(textListRow != null, "textListRow != null");
      for (int nIndex = 0; nIndex < ChildNodes.Count; nIndex++)
      {
        TextListItemNode itemNode = ChildNodes[nIndex] as TextListItemNode;
        Debug.Assert(itemNode != null, "itemNode != null");
        if (itemNode.TextListRow.ID == textListRow.ID)
          return itemNode.VirtualIndex;
      }

      Debug.Fail("Unexpected text list row for deriving virtual index");
      throw new System.InvalidOperationException("Unexpected text list row for deriving virtual index");
    }
  }
	#endregion TextListItemsDiffNode
}
