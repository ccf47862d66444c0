/*
 * Declares a public enum backed by int whose single member equals -3.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    public enum Int32Enum : int
    {
        Value = -3,
    }
}
