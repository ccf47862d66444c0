/*
 * Base for nodes of a tree table: each node keeps its model, parent and child list. Every
 * insertion or removal of a child raises the matching event on the model so the view can follow.
 * Children added through the AbstractTreeNode overloads take over this node's model and get this
 * node as parent; the parameterless constructor leaves both unset.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
	/// <summary>
	/// Common interface of configuration item
	/// </summary>
	public abstract class AbstractTreeNode : ITreeTableNode
	{
		protected ITreeTableModel _model;
		protected ITreeTableNode _parent;
		protected List<ITreeTableNode> _children = new List<ITreeTableNode>();

		public AbstractTreeNode(ITreeTableModel treeTableModel, ITreeTableNode parent)
		{
			_model = treeTableModel;
			_parent = parent;
		}

		/// <summary>
		/// Returns the live child list, so changes made through it raise no model events.
		/// </summary>
		internal List<ITreeTableNode> ChildNodes {
			get {return _children;}
		}
		
		public AbstractTreeNode()
		{
		}

		public void AddChild(AbstractTreeNode child)
		{
			child._model = _model;
			child._parent = this;
			AddChild((ITreeTableNode)child);
		}
		
		/// <summary>
		/// Raises on _model, so this node must have a model by now; the index reported is the
		/// child's first position in the list.
		/// </summary>
		public void AddChild(ITreeTableNode child)
		{
			_children.Add(child);
			TreeTableModelEventArgs llArgs = new TreeTableModelEventArgs(this, GetIndex(child), child);
			_model.RaiseInserted(llArgs);
		}

		public void InsertChild(int index, AbstractTreeNode child)
		{
			child._model = _model;
			child._parent = this;
			_children.Insert(index, child);
			TreeTableModelEventArgs llArgs = 
				new TreeTableModelEventArgs(this, GetIndex(child), child);
			_model.RaiseInserted(llArgs);
		}
		
		internal void RemoveChild(ITreeTableNode child)
		{
			// The index is taken before removal because the removed event reports where the child
			// was. An unknown child changes nothing and raises nothing.
			int llIndex = GetIndex(child);
			if(llIndex >= 0)
			{
				_children.Remove(child);
				TreeTableModelEventArgs llArgs = new TreeTableModelEventArgs(
					this, llIndex, child);
				_model.RaiseRemoved(llArgs);
			}
		}
		
		public bool HasChildren
		{
			get { 
				return ChildCount > 0; 
			}
		}
		
		public int ChildCount
		{
			get
			{ 
				return _children.Count; 
			}
		}

		/// <summary>
		/// An index outside 0 to ChildCount-1 throws.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}
		
		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}

		public virtual bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		
		public ITreeTableNode Parent
		{
			get {
				return _parent;
			}
		}
		
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			
		}
		
		#region ITreeTableNode Members
		
		public abstract object GetValue(int nColumnIndex);
		
		#endregion
		
		#region ITreeTableNode Members
		
		public abstract void SetValue(int nColumnIndex, object value);
		
		#endregion
	}
}
