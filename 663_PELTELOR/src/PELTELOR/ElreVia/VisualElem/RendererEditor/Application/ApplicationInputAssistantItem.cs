/*
 * Represents one selectable leaf of the application input assistant list, carrying a display name
 * and the application's meta object stub. It has no children, documentation or type. Its
 * QualifiedName joins the name and the application's object guid with a vertical bar.
 */
using System;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  internal sealed class ApplicationInputAssistantItem : IInputAssistantItem
  {
    private IMetaObjectStub    _mosApplication;
    private string             _stQualifiedName = string.Empty;

    internal ApplicationInputAssistantItem(string stQualifiedName, IMetaObjectStub mosApplication)
    {
      this._stQualifiedName = stQualifiedName;
      this._mosApplication  = mosApplication;
    }


    // ----- IInputAssistantItem interface --------------------------------------------------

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
        return _stQualifiedName;
      }
    }

    public string Type
    {
      get 
      { 
        return null;
      }
    }

    public System.Drawing.Icon Icon
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ApplicationSmall.ico");
      }
    }

    public string QualifiedName
    {
      get 
      { 
        // Gives name|guid, with the guid in its default hyphenated form without braces. The
        // tree-table editor's PerformButtonClick splits text of this shape on the bar, accepts
        // only exactly two parts, and wraps the second part in braces before parsing it.
        return _stQualifiedName + "|" + _mosApplication.ObjectGuid.ToString();
      }
    }
  }
}
