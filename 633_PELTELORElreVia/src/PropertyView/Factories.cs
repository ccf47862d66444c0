/*
 * Supplies the factories the host uses to build the property view. One creates the view and
 * reports its localized name, description and icons. The other creates the default node and item
 * objects that make up the view's tree. Each create call returns a new instance.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Views;

#endregion

namespace PELTELOR.ElreVia.PropertyView {
     [TypeGuid("{458169A4-3ABD-4340-AB70-8B75496D76AA}")]
     public class PropertyViewFactory : IViewFactory {
          #region IViewFactory Members

          public string Description {
               get { return Strings.PropertyViewFactory_Description; }
          }

          public IView Create() {
               return new PropertyView();
          }

          public string Name {
               get { return Strings.PropertyViewFactory_Name; }
          }

          public System.Drawing.Icon SmallIcon {
               get { return Strings.PropertyViewSmall; }
          }

          public System.Drawing.Icon LargeIcon {
               // The large icon reuses the small one, so both sizes show the same resource.
               get { return SmallIcon; }
          }

          #endregion

          public static Guid TypeGuid {
               get {
                    // Reads the Guid back from this class's own TypeGuid attribute, so the value
                    // matches the attribute declared above; the [0] index relies on that attribute
                    // being present.
                    return ((TypeGuidAttribute)typeof(PropertyViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
               }
          }
     }

     /// <summary>
     /// Factory-Klasse für das Erzeugen eines Standardnodes
     /// </summary>
     [TypeGuid("{2464F36C-FAA7-4680-AB6D-44DA67CA9035}")]
     public class PropertyViewNodeItemFactory : IPropertyViewNodeItemFactory {
          public IPropertyViewNode CreatePropertyViewNode() {
               return new PropertyViewNode();
          }

          public IPropertyViewItem CreatePropertyViewItem() {
               return new PropertyViewItem();
          }
     }
}
