/*
 * Provides a single attribute named "textlistenumeration". The constructor fills the list once,
 * and ProvidedAttributes hands out that same list instead of a copy.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TextList
{
  [TypeGuid("{98F84411-11E0-4D3F-8C23-721DDEEC2F7C}")]
  internal class TextListAttributeProvider : IAttributeProvider
  {
    private readonly LList<IAttribute> _attributes = new LList<IAttribute>();

    public TextListAttributeProvider()
    {
      _attributes.Add(new GenericAttribute("textlistenumeration"));
    }

    public IEnumerable<IAttribute> ProvidedAttributes
    {
      get { return _attributes; }
    }

    /// <summary>
    /// Carries only a name, which is fixed when the attribute is constructed.
    /// </summary>
    private class GenericAttribute : IAttribute
    {
      private readonly string _stName;
      internal GenericAttribute (string stName)
      {
        _stName = stName;
      }

      #region IAttribute Members

      public string Name
      {
        get { return _stName; }
      }
      #endregion
    }
  }
}
