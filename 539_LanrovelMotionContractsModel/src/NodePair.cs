/// <summary>
/// Plain holder for two tree node references, with no behaviour.
/// </summary>
internal sealed class NodePair
{

    internal TreeNode First;

    internal TreeNode Second;

    public NodePair()
    {
    }
}
