/// <summary>
/// Contains interfaces to implement a property view.
/// </summary>
namespace PELTELOR.ElreVia.PropertyView2
{
	/// <summary>
	/// Describes a row in the TreeTable.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface ITreeTableNode
	{
		/// <summary>
		/// Gets whether the node has children
		/// </summary>
		bool HasChildren{get;}
		/// <summary>
		/// Gets the number of children of this node
		/// </summary>
		int ChildCount{get;}
		/// <summary>
		/// Returns the child of this node at the specified index
		/// </summary>
		/// <param name="nIndex">The index of the child</param>
		/// <returns>The child of this node at the specified index</returns>
		ITreeTableNode GetChild(int nIndex);
		/// <summary>
		/// Returns the parent node, null if this node is the sentinel (root node)
		/// </summary>
		ITreeTableNode Parent{get;}
		/// <summary>
		/// Returns the index of the specified node or -1 of it is not a child of this node.
		/// </summary>
		/// <param name="node">the node whose index to search</param>
		int GetIndex(ITreeTableNode node);
		/// <summary>
		/// Shows if the node is editable by mouse click or not.
		/// </summary>
		/// <param name="nColumnIndex">column of cell.</param>
		bool IsEditable(int nColumnIndex);
		/// <summary>
		/// Returns the column content of this node
		/// </summary>
		object GetValue(int nColumnIndex);
		/// <summary>
		/// Sets the value for the specified column of this node
		/// </summary>
		/// <param name="value">the value</param>
		/// <param name="nColumnIndex">the column index</param>
		void SetValue(int nColumnIndex, object value);
		/// <summary>
		/// Changes the order of the children
		/// </summary>
		void SwapChildren(int nIndex1, int nIndex2);
	}
}
