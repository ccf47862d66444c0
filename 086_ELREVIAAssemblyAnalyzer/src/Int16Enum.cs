/*
 * Declares a public enum backed by short whose single member equals -2.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    public enum Int16Enum : short
    {
        Value = -2,
    }
}
