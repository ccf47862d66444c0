/*
 * Captures one text list row together with its language texts as name/value pairs, so
 * TextListItemsDiffNode can rebuild rows after a merge. One constructor reads the pairs from the
 * languages group of a diff item node; the other reads them from a live text list object and row.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TextList
{
	class TextListItemInformationDiff
	{
    private ITextListRow _textListRow;

    private LanguageNameAndValue[] _languageValues;

    internal TextListItemInformationDiff(TextListItemNode node)
    {
      Debug.Assert(node != null);
      _textListRow = node.TextListRow;

      List<LanguageNameAndValue> languageValueList 
        = new List<LanguageNameAndValue>();

      foreach (IDiffGenericNode childNode in node.ChildNodes)
      {
        if (childNode is LanguagesDiffNode)
        {
          // Each language child must hold its value node as its first child; a pair takes the
          // language name and the string form of the value.
          foreach (LanguageDiffNode languageDiffNode in childNode.ChildNodes)
          {
            LanguageValueNode languageValueNode = languageDiffNode.ChildNodes[0] as LanguageValueNode;
            languageValueList.Add(new LanguageNameAndValue(languageDiffNode.GetString(), languageValueNode.Value.ToString()));
          }
        }
      }
      _languageValues = languageValueList.ToArray();
    }

    internal TextListItemInformationDiff(ITextListObject textListObject, ITextListRow textListRow)
    {
      Debug.Assert(textListObject != null);
      Debug.Assert(textListRow != null);

      _textListRow = textListRow;
      System.Collections.ArrayList languages = textListObject.Languages;
      int index = 0;

      List<LanguageNameAndValue> valueList = new List<LanguageNameAndValue>();

      // Pairs languages and row texts by position, so the row needs at least as many texts as the
      // list has languages.
      foreach (string sLanguage in languages)
      {
        string sText= (string)textListRow.LanguageTexts[index];
        valueList.Add(new LanguageNameAndValue(sLanguage, sText));
        index++;
      }
      _languageValues = valueList.ToArray();
    }

    public ITextListRow TextListRow
    {
      get { return _textListRow; }
    }

    public LanguageNameAndValue[] LanguageValues
    {
      get { return _languageValues; }
    }
	}
}
