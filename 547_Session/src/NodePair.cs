/// <summary>
/// Holds two tree nodes together as a first and second pair.
/// </summary>
internal sealed class NodePair {
	internal TreeNode First;

	internal TreeNode Second;
}
