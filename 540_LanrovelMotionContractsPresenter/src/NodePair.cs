/// <summary>
/// Holds two TreeNode references together and has no behavior of its own.
/// </summary>
internal sealed class NodePair
{

    internal TreeNode First;

    internal TreeNode Second;
}
