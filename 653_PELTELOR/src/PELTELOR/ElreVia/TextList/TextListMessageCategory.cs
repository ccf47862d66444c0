/*
 * A message category for text list messages, shared through one static instance; it supplies a
 * localized name from Strings and no icon.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;

namespace PELTELOR.ElreVia.TextList
{
  [TypeGuid("{6769F986-973F-4A94-BF1C-E95153742657}")]
  public class TextListMessageCategory : IMessageCategory
  {
    public static readonly IMessageCategory Singleton = new TextListMessageCategory();

    #region IMessageCategory Members

    public Icon Icon
    {
      get { return null; }
    }

    public string Text
    {
      get { return Strings.TextList_Name; }
    }

    #endregion
  }
}
