using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using System.Diagnostics;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;

namespace ELREVIA.OpcUaDataModel.UI.Model.UaInformationModel
{
	/// <summary>
	/// Implements a tree node for a type.
	/// </summary>
	[DebuggerDisplay("Name: {_stName}")]
	class TypeNode : ITreeTableNode
	{
		/// <summary>
		/// Object Type Column
		/// </summary>
		internal const int COL_OBJECT_TYPE = 0;
		/// <summary>
		/// Element Column
		/// </summary>
		internal const int COL_ELEMENT_TYPE = 1;
		/// <summary>
		/// Modeling Rule Column
		/// </summary>
		internal const int COL_MODELLING_RULE = 2;

		private readonly string _stName;
		/// <summary>
		/// Children keep insertion order; there is no removal, and the parent is never set on them
		/// by this class.
		/// </summary>
		private readonly List<ITreeTableNode> _children = new();

		/// <summary>
		/// Creates a new type node.
		/// </summary>
		/// <param name="stName">The type name</param>
		internal TypeNode(string stName)
		{
			_stName = stName;
		}

		/// <summary>
		/// Adds a child to this type node.
		/// </summary>
		/// <param name="child">A child underlying type</param>
		internal void AddChild(ITreeTableNode child)
		{
			_children.Add(child);
		}

		/// <summary>
		/// ITreeTable implementation.
		/// </summary>
		public int ChildCount => _children.Count;

		/// <summary>
		/// ITreeTable implementation.
		/// </summary>
		public bool HasChildren => ChildCount > 0;

		/// <summary>
		/// Gets the parent tree node.
		/// </summary>
		public ITreeTableNode Parent { get; private set; }

		/// <summary>
		/// Gets a tree child at a certain position.
		/// </summary>
		/// <param name="nIndex">A child index</param>
		/// <returns>The node at index nIndex</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		/// <summary>
		/// Gets the index of a certain node.
		/// </summary>
		/// <param name="node">A child node</param>
		/// <returns>The index of the node</returns>
		public int GetIndex(ITreeTableNode node) => -1;

		/// <summary>
		/// Gets the value of a column.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column, 0-based</param>
		/// <returns>The value</returns>
		public object GetValue(int nColumnIndex) => nColumnIndex == COL_OBJECT_TYPE ? _stName : string.Empty;
		
		/// <summary>
		/// Gets the first column editable.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column, 0-based</param>
		/// <returns>Whether the column is editable</returns>
		public bool IsEditable(int nColumnIndex) => false;

		/// <summary>
		/// Sets a value. This function is not implemented.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column, 0-based</param>
		/// <param name="value">The value to set</param>
		public void SetValue(int nColumnIndex, object value) { }

		/// <summary>
		/// Does nothing. Ordering is done by default.
		/// </summary>
		/// <param name="nIndex1">The first column index, 0-based</param>
		/// <param name="nIndex2">The second column index, 0-based</param>
		public void SwapChildren(int nIndex1, int nIndex2) { }
	}
}
