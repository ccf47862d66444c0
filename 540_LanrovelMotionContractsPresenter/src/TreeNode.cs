/// <summary>
/// A tree node with a red flag, a ushort weight, and left and right child links.
/// </summary>
internal sealed class TreeNode
{

    internal bool IsRed;

    internal ushort Weight;

    internal TreeNode Left;

    internal TreeNode Right;
}
