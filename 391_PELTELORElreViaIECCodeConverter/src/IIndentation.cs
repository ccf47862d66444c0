/*
 * Tracks indentation depth, settable directly or stepped up and down, and returns the matching
 * indent text.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IIndentation
    {
        string Indent { get; }
        int IndentDepth { get; set; }
        void IncrementIndentation();
        void DecrementIndentation();
    }
}
