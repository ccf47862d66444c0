/*
 * Exposes the base tree node through the property-view node interface by casting the item, the
 * parent and each child between the view and base interface types. Setting Item stores a clone of
 * the given item, while ItemNoClone stores the given instance itself. SortFlag, AdditionalFlag and
 * the Id accessors pass straight through to the base.
 */
#region

using System;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

#endregion

namespace PELTELOR.ElreVia.PropertyView {
     public class PropertyViewNode : PropertyNode, IPropertyViewNode5 {
          public IPropertyViewItem Item {
               get { return (IPropertyViewItem)PropertyItem; }
               // Because of the clone, later changes to the caller's item do not reach this node.
               // The value must implement ICloneable and its clone must be an IPropertyItem, or
               // the casts throw; a null value throws on Clone.
               set { PropertyItem = (IPropertyItem)((ICloneable)value).Clone(); }
          }

          public IPropertyViewItem ItemNoClone {
               get { return (IPropertyViewItem)PropertyItem; }
               set { PropertyItem = (IPropertyItem)value; }
          }

          public IPropertyViewNode ParentNode {
               // If the parent is not also a view node, this cast throws InvalidCastException; a
               // null parent is returned as null.
               get { return (IPropertyViewNode)base.ParentNode; }
               set { base.ParentNode = (IPropertyNode)value; }
          }

          public void AppendChild(IPropertyViewNode node) {
               base.AppendChild((IPropertyNode)node);
          }

          public IPropertyViewNode GetChild(string stName) {
               return (IPropertyViewNode)base.GetChild(stName);
          }

          public IPropertyViewNode GetChild(int iIndex) {
               return (IPropertyViewNode)base.GetChild(iIndex);
          }

          public PropertyViewModel Model
          {
               // Reading Model throws if the stored model is not a PropertyViewModel; a null model
               // is returned as null.
               get { return (PropertyViewModel)_model; }
               set { _model = value; }
          }

          public new int SortFlag {
               get { return base.SortFlag; }
               set { base.SortFlag = value; }
          }

          public string GetId() {
               return base.Id;
          }

          public void SetId(string stId) {
               base.Id = stId;
          }

          public new int AdditionalFlag
          {
               get { return base.AdditionalFlag; }
               set { base.AdditionalFlag = value; }
          }
     }
}
