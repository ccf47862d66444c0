/*
 * Declares a public enum backed by ushort whose single member equals 2.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    public enum UInt16Enum : ushort
    {
        Value = 2,
    }
}
