/*
 * A diff-tree list node that groups LanguageDiffNode children and writes merged language
 * insertions and deletions back to a text list object. It always matches flatly, so the comparison
 * pairs the two sides' groups and works on their language children. InsertAndDeleteFromList asks
 * the parent viewer for the parent node pair. Under a CategoryDiffNode it rebuilds the list's
 * language set; otherwise it only writes inserted texts into one row. The rebuild keys each
 * current language by its child's virtual index, adds insertions and removes deletions, then
 * removes and inserts languages on the list until the two match.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TextList
{
	#region LanguagesDiffNode
	sealed internal class LanguagesDiffNode : IconStringDiffNode, IDiffGenericListNode, IDiffGenericListMemberNode, IDiffGenericListComparisonDisableOpposeChanges
	{
    internal LanguagesDiffNode(IDiffGenericContentProviderBase provider)
      : base(provider, Strings.Languages, Icons.LanguagesSmall)
    { }
    public override bool EqualsFlat(IDiffGenericNode other)
    {
      return true; // so equal that Compare does not even descend when finding an equal node one level below
    }
    public override string GetString()
    {
      return Strings.Languages;
    }

    /// <summary>
    /// -1 until it is set; list comparers order members by it.
    /// </summary>
    int _virtualIndex = -1; // _iIndex will be different when sorting
    public int VirtualIndex
    {
      get { return _virtualIndex; }
      set { _virtualIndex = value; }
    }

    /// <summary>
    /// Orders members by ascending virtual index, with null before any node; for example, indices 2
    /// and 5 give -3.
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
      ArrayList languages = textList.Languages;

      bool bInsertLanguage = false;

      // The parent pair picks the mode: a category parent changes the languages of the whole list,
      // and an item parent changes only one row's texts.
      IDiffGenericNodePair parentPair 
        = ((TextListDiffContentProvider)_provider).ParentViewer.GetParentNode(this);

      if ((parentPair.Left != null && parentPair.Left is CategoryDiffNode)
        || (parentPair.Right != null && parentPair.Right is CategoryDiffNode)) // insert language
      {
        bInsertLanguage = true;
      }
      else // only assign the languages for the TextListRow itself
      {
        // Only the right-side item node selects the row, which is matched by ID against the rows
        // of the target list.
        TextListItemNode itemNode = null;
        if (parentPair.Right != null && parentPair.Right is TextListItemNode)
        {
          itemNode = parentPair.Right as TextListItemNode;
        }

        ITextListRow textListRow = null;
        ArrayList languageList = textList.Languages;

        for (int i = 0; i < textList.Count; i++)
        {
          ITextListRow tmpTextListRow = textList.GetTextListRowAt(i);
          if (tmpTextListRow.ID == itemNode.TextListRow.ID)
          {
            textListRow = tmpTextListRow;
            break;
          }
        }

        // For each inserted language already in the list, the text of its value child goes into
        // the row slot at that language's position. For example, with languages [en, de] an
        // inserted de node sets LanguageTexts[1]. A language the list lacks is not added here.
        foreach (IDiffGenericListMemberNode insert in insertions)
        {
          LanguageDiffNode member = insert as LanguageDiffNode;

          int index = 0;
          foreach (string lng in languages)
          {
            if (member.Language == lng)
            {
              LanguageValueNode valNode = member.ChildNodes[0] as LanguageValueNode;

              Debug.Assert(textListRow.LanguageTexts.Count == languages.Count,"textListRow.LanguageTexts.Count == languageList.Count");
              textListRow.LanguageTexts[index] = valNode.Value.ToString();

            }
            index++;
          }
        }
        // Returns before the rebuild, so the row branch never adds or removes languages.
        return;
      }

      SortedList<int, string> virtIndex2Language = new SortedList<int, string>();
      // The languages as they were before any change, used to tell original languages from new
      // ones.
      List<string> languageList1 = new List<string>();

      foreach (string lng in languages)
        languageList1.Add(lng);

      // Throws InvalidOperationException if a current language has no child node, and this happens
      // before the list is modified.
      InsertLanguagesAtVirtualIndex(textList, virtIndex2Language);
      
      // Each inserted language joins at its own virtual index; if that key is already taken,
      // SortedList.Add throws.
      foreach (IDiffGenericListMemberNode inserted in insertions)
      {
        Debug.Assert(!virtIndex2Language.ContainsKey(inserted.VirtualIndex), "!virtIndex2Language.ContainsKey(inserted.VirtualIndex)");
        LanguageDiffNode languageNode = inserted as LanguageDiffNode;
        Debug.Assert(languageNode != null, "languageNode != null");
        virtIndex2Language.Add(inserted.VirtualIndex, languageNode.Language);
      }

      // Removing a key that is not present does nothing in a SortedList.
      foreach (IDiffGenericListMemberNode deleted in deletions)
      {
        virtIndex2Language.Remove(deleted.VirtualIndex);
      }


      // Every original language that is missing from the merged values is removed from the list.
      foreach (string str in languageList1)
      {
        bool bExist = false;

        foreach (string str2 in virtIndex2Language.Values)
        {
          if (str == str2)
          {
            bExist = true;
          }
        }

        if (!bExist)
        {
          textList.RemoveLanguage(str);
        }
      }

      // Walks the merged languages in virtual-index order and inserts each new one at its
      // position. For example, merged [en, fr, de] with original [en, de] inserts fr at index 1.
      if (bInsertLanguage)
      {
        int index = 0;
        foreach (string str in virtIndex2Language.Values)
        {
          if (!languageList1.Contains(str))
          {
            textList.InsertLanguage(str, index);
          }
          index++;
        }
      }
    }

    /// <summary>
    /// Fills the map from the list's current languages, each keyed by the virtual index taken from
    /// this node's children.
    /// </summary>
    void InsertLanguagesAtVirtualIndex(ITextListObject textList,
      SortedList<int, string> virtIndex2Language)
    {
      Debug.Assert(textList != null, "textList != null");
      Debug.Assert(virtIndex2Language != null, "virtIndex2Language != null");

      foreach (string stLanguage in textList.Languages)
      {
        int iVirtualIndex = DeriveVirtualIndex(stLanguage);
        Debug.Assert(!virtIndex2Language.ContainsKey(iVirtualIndex), "!virtIndex2Language.ContainsKey(index)");
        virtIndex2Language.Add(iVirtualIndex, stLanguage);
      }
    }

    /// <summary>
    /// A linear search of the children by language name. If no child matches, Debug.Fail runs and
    /// then InvalidOperationException is thrown.
    /// </summary>
    int DeriveVirtualIndex(string stLanguage)
    {
      Debug.Assert(stLanguage != null, "stLanguage != null");
      for (int nIndex = 0; nIndex < ChildNodes.Count; nIndex++)
      {
        LanguageDiffNode languageNode = ChildNodes[nIndex] as LanguageDiffNode;
        Debug.Assert(languageNode != null, "languageNode != null");
        if (languageNode.Language == stLanguage)
          return languageNode.VirtualIndex;
      }

      Debug.Fail("Unexpected language for deriving virtual index");
      throw new System.InvalidOperationException("Unexpected language for deriving virtual index");
    }
  }
	#endregion LanguagesDiffNode
}
