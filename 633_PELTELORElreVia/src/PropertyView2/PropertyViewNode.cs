/*
 * Property-tree node that presents the base PropertyNode through the PropertyView node interfaces.
 * Most members cast between the view and base interfaces and delegate to the base. Item stores a
 * clone of the assigned item, while ItemNoClone stores the given reference. Both getters return
 * the same stored PropertyItem.
 */
using System;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView;
#pragma warning disable 618

namespace PELTELOR.ElreVia.PropertyView2
{
  public class PropertyViewNode : PropertyNode, IPropertyViewNode, IPropertyViewNode2, IPropertyViewNode3, IPropertyViewNode4, IPropertyViewNode5
  {
    public new IPropertyViewItem Item
    {
      get { return (IPropertyViewItem)PropertyItem; }
      // Requires an ICloneable value: a non-cloneable item throws InvalidCastException and null
      // throws NullReferenceException. Later changes to the caller's object do not reach this
      // node.
      set { PropertyItem = (IPropertyItem)((ICloneable)value).Clone();}
    }
    
    #region IPropertyNode2

    public new IPropertyViewItem ItemNoClone
    {
      get { return (IPropertyViewItem)PropertyItem; }
      // Stores the caller's reference itself, so edits to that item show up in this node.
      set { PropertyItem = (IPropertyItem)value; }
    }
    
    #endregion
    
    #region IPropertyViewNode
    
    public new IPropertyViewNode ParentNode
    {
      // The cast throws if the base parent is not an IPropertyViewNode.
      get { return (IPropertyViewNode)base.ParentNode; }
      set { base.ParentNode = (IPropertyNode)value; }
    }

    public void AppendChild(IPropertyViewNode node)
    {
      base.AppendChild((IPropertyNode)node);
    }

    public IPropertyViewNode GetChild(string stName)
    {
      return (IPropertyViewNode)base.GetChild(stName);
    }

    public IPropertyViewNode GetChild(int iIndex)
    {
      return (IPropertyViewNode)base.GetChild(iIndex);
    }

    #endregion

    #region IPropertyViewNode2
    
    public new PropertyViewModel Model
    {
      // Throws InvalidCastException if the stored model is a PropertyModel that is not a
      // PropertyViewModel.
      get { return (PropertyViewModel)this._model; }
      set { this._model = value; }
    }

    public new int SortFlag
    {
      get { return base.SortFlag; }
      set { base.SortFlag = value; }
    }

    #endregion
    
    #region IPropertyViewNode3
    
    public string GetId()
    {
      return Id;
    }

    public void SetId(string stId)
    {
      Id = stId;
    }

    #endregion
    
    #region IPropertyViewNode4
    public new int AdditionalFlag
    {
      get { return base.AdditionalFlag; }
      set { base.AdditionalFlag = value; }
    }
    #endregion
  }
}
