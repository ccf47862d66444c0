/*
 * Declares a public enum backed by sbyte whose single member equals -1.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    public enum SByteEnum : sbyte
    {
        Value = -1,
    }
}
