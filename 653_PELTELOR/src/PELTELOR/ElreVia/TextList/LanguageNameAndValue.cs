/*
 * An immutable pair of language name and text, built by TextListItemInformationDiff. The
 * two-argument constructor turns null into empty strings, while the parameterless one leaves both
 * fields null.
 */
using System;

namespace PELTELOR.ElreVia.TextList
{
  public class LanguageNameAndValue
  {
    private string _stLanguageName;
    private string _stValue;

    public LanguageNameAndValue()
    {
    }

    public LanguageNameAndValue(string stLanguageName, string stValue)
    {
      if (stLanguageName == null) stLanguageName = String.Empty;
      if (stValue == null) stValue = String.Empty;
      _stLanguageName = stLanguageName;
      _stValue = stValue;
    }

    public string LanguageName
    {
      get { return _stLanguageName; }
    }

    public string Value
    {
      get { return _stValue; }
    }
  }
}
