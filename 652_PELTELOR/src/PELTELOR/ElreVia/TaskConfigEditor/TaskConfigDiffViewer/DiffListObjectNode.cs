using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskConfigDiffViewer
{
	/// <summary>
	/// Represents a generic node in a tree containing diff nodes for each object
	/// </summary>
	class DiffListObjectNode : IDiffGenericListMemberNode
	{
		private readonly object _object;
		private readonly string _name;
		private readonly LList<IDiffGenericNode> _children;
		private readonly IEqualityComparer<object> _comparer;

		/// <summary>
		/// Construct the DiffListObjectNode
		/// </summary>
		/// <param name="name">the name of the node</param>
		/// <param name="o">the containing object</param>
		public DiffListObjectNode(string name, object o)
			: this(name, o, null)
		{
		}

		/// <summary>
		/// Construct the DiffListObjectNode
		/// </summary>
		/// <param name="name">the name of the node</param>
		/// <param name="o">the containing object</param>
		/// <param name="comparer">Comparer that is used to evaluate equality of objects stored in LIST_GUIDS etc.</param>
		public DiffListObjectNode(string name, object o, IEqualityComparer<object> comparer)
		{
			// -1 means no position in the list has been assigned yet.
			VirtualIndex = -1;
			_name = name;
			_object = o;
			_children = new LList<IDiffGenericNode>();
			_comparer = comparer;
		}

        /// <summary>
        /// Get the object that we designate
        /// </summary>
        public object Object
        {
            get { return this._object; }
        }
        
		#region IDiffGenericListMemberNode Members

		/// <summary>
		/// This has equal names to the other
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool EqualsFlat(IDiffGenericNode other)
		{
			// Flat comparison: child nodes are ignored. The other node must be a
			// DiffListObjectNode with the same name (case-sensitive), and its object must be
			// equal, using the comparer when one is given and object.Equals otherwise.
			DiffListObjectNode dlon = other as DiffListObjectNode;
			if (dlon == null)
				return false;
			else
				if (!dlon.GetString().Equals(this._name))
					return false;
				else
				{
					if (this._comparer != null)
						return this._comparer.Equals(this._object, dlon.Object);
					else
						return this._object.Equals(dlon.Object);
				}
		}

		/// <summary>
		/// Virtual Index in List
		/// </summary>
		public int VirtualIndex { get; set; }

		#endregion

		#region IDiffGenericNode Members

		/// <summary>
		/// The child notes
		/// </summary>
		public IList<IDiffGenericNode> ChildNodes
		{
			get { return this._children; }
		}

		public Icon Icon
		{
			// List object nodes have no icon.
			get { return null; }
		}

		/// <summary>
		/// Returns the name of the node
		/// </summary>
		/// <returns></returns>
		public string GetString()
		{
			return this._name;
		}
		#endregion

		/// <summary>
		/// Add a child node
		/// </summary>
		/// <param name="node">the child</param>
		internal void AddChild(IDiffGenericNode node)
		{
			System.Diagnostics.Debug.Assert(node != null);
			this._children.Add(node);
		}

        /// <summary>
        /// List object nodes carry no value of their own, so assigning and reading a value both
        /// throw NotSupportedException.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            throw new NotSupportedException();
        }

        public object Value
        {
            get { throw new NotSupportedException(); }
        }
    }
}
