/*
 * Declares a public enum backed by ulong whose single member equals 4.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    public enum UInt64Enum : ulong
    {
        Value = 4,
    }
}
