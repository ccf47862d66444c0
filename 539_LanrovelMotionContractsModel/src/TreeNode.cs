/// <summary>
/// Binary tree node holding a flag, a 16-bit symbol and two children.
/// </summary>
internal sealed class TreeNode
{

    internal bool IsMarked;

    internal ushort Symbol;

    internal TreeNode Left;

    internal TreeNode Right;

    public TreeNode()
    {
    }
}
