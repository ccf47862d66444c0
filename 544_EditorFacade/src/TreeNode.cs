/// <summary>
/// Binary tree node with a leaf flag, a 16-bit symbol and two child links.
/// </summary>
internal sealed class TreeNode
{
	internal bool isLeaf;
	internal ushort symbol;
	///<summary>
	///子节点
	///</summary>
	internal TreeNode left;
	internal TreeNode right;
}
