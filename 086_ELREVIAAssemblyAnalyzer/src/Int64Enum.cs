/*
 * Declares a public enum backed by long whose single member equals -4.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    public enum Int64Enum : long
    {
        Value = -4,
    }
}
