/// <summary>
/// Holds two integers in public, writable fields; as a struct, assignment copies both.
/// </summary>
internal struct IntPair
{
    public int First;
    public int Second;
}
