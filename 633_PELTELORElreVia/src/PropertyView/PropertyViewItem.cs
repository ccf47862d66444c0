/*
 * Adapts the base property item to the property-view item interfaces. Access and type are cast
 * between the view and base enum families. The view-side object wrapper is mirrored into a
 * base-side adapter so the base item can reach the wrapped object. Renderer and editor factories,
 * the help URL and keyword, and a per-item tag dictionary are plain stored values.
 */
#region

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

#endregion

namespace PELTELOR.ElreVia.PropertyView
{

    public class PropertyViewItem : PropertyItem, IPropertyViewItem3, IPropertyViewItem2, IPropertyViewItem, ICloneable
    {
        IPropertyViewObjectWrapper _viewWrapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyViewItem"/> class.
        /// </summary>
        public PropertyViewItem()
        {

        }

        #region IPropertyViewItem
        public PropertyViewAccess Access
        {
            // Enum casts convert by numeric value, not by name, so each PropertyViewAccess value
            // maps to the PropertyAccess member with the same number.
            get { return (PropertyViewAccess)base.Access; }
            set { base.Access = (PropertyAccess) value; }
        }

        public PropertyViewType Type
        {
            get { return (PropertyViewType)base.Type; }
            set { base.Type = (PropertyType)value; }
        }

        public IPropertyViewObjectWrapper ObjectWrapper
        {
            get
            {
                return _viewWrapper;
            }
            set
            {
                // A null value is ignored, so the previous wrapper and its base adapter stay in
                // place; this setter cannot clear the wrapper.
                if (value == null)
                    return;

                _viewWrapper = value;

                // Wrappers that also implement the second interface get the adapter that forwards
                // IsAllowedValueObject; all others get the plain adapter.
                if (_viewWrapper is IPropertyViewObjectWrapper2 objectWrapper2)
                    base.ObjectWrapper = new GenericPropertyViewToObjectWrapper2(objectWrapper2);
                else
                    base.ObjectWrapper = new GenericPropertyViewToObjectWrapper(_viewWrapper);
            }
        }

        public IPropertyViewRendererFactory RendererFactory
        {
            get; set;
        }

        public IPropertyViewEditorFactory EditorFactory
        {
            get; set;
        }

        #endregion

        #region IPropertyViewItem3
        public string OnlineHelpURL { get; set; }

        public string OnlineHelpKeyword { get; set; }
        #endregion

        /// <summary>
        /// The dictionary is created once per item and never replaced, so callers add and remove
        /// tags through the returned reference.
        /// </summary>
        public IDictionary<string, object> Tags { get { return _tags; } } readonly Dictionary<string, object> _tags = new Dictionary<string, object>();
    }
}
