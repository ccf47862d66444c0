/*
 * Declares a generic delegate that takes and returns a value of the same type.
 */
namespace _3S.ElreVia.ProfinetIO.RecordDataEditor
{
    internal delegate TInput Increment<TInput>(TInput input);
}
