using System;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin;


namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Represents a input assistant item node.
    /// </summary>
    class InputAssistantItemNode : ITreeTableNode, IComparable
	{
		#region constructor
		/// <summary>
		/// This constructor initializes a new instance of the <see cref="InputAssistantItemNode" /> class.
		/// </summary>
		/// <param name="parent">Represents the parent node of this node.</param>
		/// <param name="item">This object implements the IinputAssistantItem interface.</param>
		/// <param name="model">VirtualTreeTableModel is an implementation of the interface ITreeTableModel.</param>
		public InputAssistantItemNode(InputAssistantItemNode parent, IInputAssistantItem item, InputAssistantItemModel model)
		{
			// Both the item and the model are required.
			if( item != null && model != null )
			{
				_item = item;
				_parent = parent;	
				_model = model;
			} // if
			else
				throw new System.ArgumentNullException("item");
		}
		#endregion

		#region members
		/// <summary>The input assistant item</summary>
		IInputAssistantItem _item;
		/// <summary>The parent node</summary>
		InputAssistantItemNode _parent;
		/// <summary>The children elements</summary>
		InputAssistantItemNode[] _children;
		/// <summary>The model stores information about the columns</summary>
		InputAssistantItemModel _model;
		#endregion

		#region properties
		/// <summary>
		/// The input assistant item
		/// </summary>
		public IInputAssistantItem Item
		{
			get{ return _item; }
		}
		#endregion


		#region ITreeTableNode Members

		/// <summary>
		/// Does this elemen have childs?
		/// </summary>
		public bool HasChildren
		{
			get { return ChildCount > 0; }
		}

		/// <summary>
		/// The number of children of this node.
		/// </summary>
		public int ChildCount
		{
			get
			{
				// Children are built the first time they are needed, and every child accessor goes
				// through FillChildren. Only the parts of the tree that are actually visited get
				// expanded.
				FillChildren();
				return _children.Length;
			}
		}

		/// <summary>
		/// The parent of this element 
		/// </summary>
		public ITreeTableNode Parent
		{
			get{return _parent; }
		}

		/// <summary>
		/// Gets an Object instance or string which represents the node's value in the
		/// appropriate column
		/// </summary>
		/// <param name="nColumnIndex">Index of column</param>
		/// <returns>the value from the desired column</returns>
		public object GetValue(int nColumnIndex)
		{
			// Column 0 hands over the item itself so the renderer can draw its name and icon.
			if( nColumnIndex == 0 )
			{
				return _item;
			}

			string stOrigin = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Origin");
			string stAddress = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Address");

			// Columns are identified by comparing the header text with the localized strings, so
			// the header names must stay the same. Any other column is treated as the type column.
			if( _model.GetColumnName(nColumnIndex) == stOrigin )
			{
				IInputAssistantItem3 item3 = _item as IInputAssistantItem3;
				if( item3 != null && item3.Origin != null )
					return item3.Origin;

				return String.Empty;
			}
				
			if( _model.GetColumnName(nColumnIndex) == stAddress )
			{
				IInputAssistantItem5 item5 = _item as IInputAssistantItem5;
				if( item5 != null && item5.Address != null )
					return item5.Address.ToString();
				
				return String.Empty;
			}

			if( !string.IsNullOrEmpty(_item.Type) )
				return _item.Type;

			return String.Empty;
		}

		/// <summary>
		/// Sets an Object instance or string which represents the node's value in the
		/// appropriate column
		/// </summary>
		/// <param name="nColumnIndex">Index of column</param>
		/// <param name="value">New value</param>
		public void SetValue(int nColumnIndex, object value)
		{
			// Nodes are read-only, which matches IsEditable returning false.
			throw new System.InvalidOperationException();
		}


		/// <summary>
		/// Gets the zero-based index of the node within the receiver.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>Return the index of a child node node.</returns>
		public int GetIndex(ITreeTableNode node)
		{
			FillChildren();
			ITreeTableNode[] nodes = _children;

			return Array.IndexOf(nodes, node);
		}

		/// <summary>
		/// Swap the children in the array 
		/// </summary>
		/// <param name="nIndex1">index of an element</param>
		/// <param name="nIndex2">index of a second element</param>
        public void SwapChildren(int nIndex1, int nIndex2)
		{
			FillChildren();
			InputAssistantItemNode node = _children[nIndex1];

			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = node;
		}
        
		/// <summary>
		/// Returns the child at the given index from within the receiver.  Null if out of bounds.
		/// </summary>
		/// <param name="nIndex">The zero-based index of the node to retrieve</param>
		/// <returns>a node which is a child of this object</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			FillChildren();
			return _children[nIndex];
		}

		/// <summary>
		/// Indicates whether a particular column is editable or not.
		/// </summary>
		/// <param name="nColumnIndex">Index of column</param>
		/// <returns>Always false, the nodes are not editable</returns>
		public bool IsEditable(int nColumnIndex)
		{	
			return false;
		}
		#endregion

		#region IComparable Members

		/// <summary>
		/// Compares the current instance with another object of the same type.
		/// </summary>
		/// <param name="obj">An object to compare with this instance.</param>
		/// <returns>A signed number indicating the relative values of this instance and the value parameter.</returns>
		public int CompareTo(object obj)
		{
			// Orders nodes by item name using string.CompareTo, which is culture-sensitive. The
			// cast requires the other object to be an InputAssistantItemNode too.
			string stPLCObjName = _item.Name;
			string stObjName = ((InputAssistantItemNode)(obj))._item.Name;

			return stPLCObjName.CompareTo(stObjName);
		}

		#endregion

		#region public functions
		/// <summary>
		/// Fills the children of this node tree-recursive.
		/// </summary>
		private void FillChildren()
		{
			// The children are built and sorted only once. Items that change later are not
			// reflected in this node.
			if(_children == null)
			{
				IInputAssistantItem[] items = _item.GetItems();

				if( items != null && items.Length > 0 )
				{
					_children = new InputAssistantItemNode[items.Length];

					for(int i = 0; i < items.Length; i++)
						_children[i] = new InputAssistantItemNode(this, items[i], _model);
				} // if
				else
					_children = new InputAssistantItemNode[0];

				// stables sort the items
				Fun.StableSort(_children);
			}
		}

		/// <summary>
		/// Searches for a input assistant ITEM in the children of this item
		/// </summary>
		/// <param name="item">tha ITEM to serch</param>
		/// <returns>true if it is found, else false</returns>
		public bool HasChildItem(IInputAssistantItem item)
		{
			// Only children that have already been built are checked. This does not trigger
			// FillChildren, so the result is false before the node has been expanded.
			if (null != _children)
			{
				foreach (InputAssistantItemNode child in _children)
				{
					if (child.Item == item)
						return true;
				}
			}
			return false;
		}
		#endregion
	}
}
