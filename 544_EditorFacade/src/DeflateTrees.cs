// Written from DeflateTables' use of them: a symbol's canonical Huffman code and its bit length,
// and the literal/length and distance trees built from a set of codes.
internal struct SymbolCode
{
    internal int Code;
    internal int Length;
}

internal sealed class DeflateTrees
{
    internal TreeNode LiteralTree;
    internal TreeNode DistanceTree;
}
