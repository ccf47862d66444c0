/*
 * Property item that exposes the base PropertyItem under the PropertyView interfaces. Access and
 * Type convert between the view enums and the base enums by casting. Setting ObjectWrapper also
 * installs an adapter on the base, so the base sees the same wrapper through its own interface. It
 * also carries help URL and keyword values and a string-keyed tag dictionary.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;

namespace PELTELOR.ElreVia.PropertyView2
{
  public class PropertyViewItem : PropertyItem, IPropertyViewItem, IPropertyViewItem2, IPropertyViewItem3
  {
    #region IPropertyViewItem
    public new PropertyViewAccess Access 
    {
      get { return (PropertyViewAccess)base.Access; }
      set { base.Access = (PropertyAccess)value; }
    }
    
    public new PropertyViewType Type
    {
      get { return (PropertyViewType)base.Type; }
      set { base.Type = (PropertyType)value; }
    }
    
    /// <summary>
    /// A null assignment is ignored and leaves both the view wrapper and the base wrapper
    /// unchanged.
    /// </summary>
    public new IPropertyViewObjectWrapper ObjectWrapper 
    {
      get { return _viewWrapper; }
      set
      {
        if (value != null)
        {
          _viewWrapper = value;
          IPropertyViewObjectWrapper2 wrapper2 = _viewWrapper as IPropertyViewObjectWrapper2;
          // Choose the richer adapter when the wrapper supports IsAllowedValueObject, so the base
          // can query it.
          if (wrapper2 != null)
          {
            base.ObjectWrapper = new GenericPropertyViewToObjectWrapper2(wrapper2);
          }
          else
          {
            base.ObjectWrapper = new GenericPropertyViewToObjectWrapper(_viewWrapper);
          }
        }
      }
    }

    /// <summary>
    /// The caller's original wrapper, returned as-is by the getter. The base holds only the adapter
    /// built around it.
    /// </summary>
    private IPropertyViewObjectWrapper _viewWrapper;

    public IPropertyViewRendererFactory RendererFactory { get; set; }
    public IPropertyViewEditorFactory EditorFactory { get; set; }

    #endregion

    #region IPropertyViewItem2

    public string OnlineHelpURL { get; set; }
    public string OnlineHelpKeyword { get; set; }
    
    /// <summary>
    /// Created once per item. The Tags getter hands out this same instance, so callers edit it in
    /// place.
    /// </summary>
    readonly Dictionary<string, object> _tags = new Dictionary<string, object>();
    public IDictionary<string, object> Tags
    {
      get { return _tags; }
    }

    #endregion
  }
}
