/*
 * Wraps one language name as a selectable leaf entry for the input assistant, returning that name
 * as both Name and QualifiedName with no children, documentation or type.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.InputAssistant;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// InputAssistentItem for Languages
	/// </summary>
	public class LanguageInputAssistantItem : IInputAssistantItem2
  {
    private string _stLanguage = string.Empty;

    /// <summary>
    /// The empty default is replaced by whatever is passed, null included.
    /// </summary>
    public LanguageInputAssistantItem(string stLanguage)
    {
      _stLanguage = stLanguage;
    }

    #region IInputAssistantItem Members

    public bool Selectable
    {
      get
      {
        return true;
      }
    }

    public string HtmlDocumentation
    {
      get
      {
        return null;
      }
    }

    public IInputAssistantItem[] GetItems()
    {
      return null;
    }

    public string Name
    {
      get
      {
        return _stLanguage;
      }
    }

    public string Type
    {
      get
      {
        return null;
      }
    }

    public Icon Icon
    {
      get
      {
        // The icon is fetched from the resource manager on each read and is located through this
        // item's type.
        return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.LanguageSmall.ico");
      }
    }

    public string QualifiedName
    {
      get
      {
        return _stLanguage;
      }
    }

    bool IInputAssistantItem2.Selectable
    {
      // The value is discarded, so Selectable stays true.
      set
      {
      }
    }

    #endregion

    #region IInputAssistantItem Members

    public string Comment
    {
      get
      {
        return string.Empty;
      }
    }

    #endregion

    public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
    {
      // An existing entry under the same name is kept, so the first item added for a language
      // wins.
      if (!items.ContainsKey(this.Name))
        items[this.Name] = this;
    }
  }
}
