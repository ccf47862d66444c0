/*
 * Declares a public enum backed by uint whose single member equals 3.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    public enum UInt32Enum : uint
    {
        Value = 3,
    }
}
