/// <summary>
/// Holds two tree nodes together as one object, first and second.
/// </summary>
internal sealed class NodePair
{
    internal TreeNode first;
    internal TreeNode second;
}
