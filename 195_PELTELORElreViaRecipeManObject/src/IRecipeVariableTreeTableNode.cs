using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Interface of a node of the structured recipe variable tree.
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeVariableTreeTableNode
	{
		/// <summary>
		/// The number of child nodes.
		/// </summary>
		int ChildCount
		{get;}

		/// <summary>
		/// Whether this node has child nodes.
		/// </summary>
		bool HasChildren
		{get;}

		/// <summary>
		/// The parent node or NULL for a root node.
		/// </summary>
		IRecipeVariableTreeTableNode RecipeVariableParent
		{get;}

		/// <summary>
		/// Gets the child node at the given index.
		/// </summary>
		/// <param name="nIndex">The index of the child node.</param>
		/// <returns>The child node.</returns>
		IRecipeVariableTreeTableNode GetRecipeVariableChild(int nIndex);

		/// <summary>
		/// Gets the value displayed in the given column.
		/// </summary>
		/// <param name="nColumnIndex">The index of the column.</param>
		/// <returns>The value of the column.</returns>
		object GetValue(int nColumnIndex);

		/// <summary>
		/// The id of the recipe variable of this node.
		/// </summary>
		int VariableId
		{get;}

		/// <summary>
		/// The kind of this node.
		/// </summary>
		StructuredNodeType NodeType
		{get;}

		/// <summary>
		/// The variable name of this node.
		/// </summary>
		string VariableName
		{get;}

		/// <summary>
		/// The variable path leading to this node.
		/// </summary>
		string VariablePathToNode
		{get;}

		/// <summary>
		/// The index of this node within its parent.
		/// </summary>
		long IndexInParent
		{get;set;}
	}

	/// <summary>
	/// This enum determines the kind of a structured tree node.
	/// </summary>
	[ReleasedEnum]
	public enum StructuredNodeType : int
	{
		/// <summary>
		/// <para>The node is no array node.</para>
		/// </summary>
		[ReleasedEnumMember]
		None = 0,

		/// <summary>
		/// <para>The node is the main node of an array.</para>
		/// </summary>
		[ReleasedEnumMember]
		ArrayMainNode = 1,

		/// <summary>
		/// <para>The node is an element node of an array.</para>
		/// </summary>
		[ReleasedEnumMember]
		ArrayChildNode = 2
	}
}
