/*
 * Extends the document contract so a line's long id can be set by index.
 */
namespace PELTELOR.ElreVia.TextDocument
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute] public interface ITextDocument2 : ITextDocument
    {
        void SetLineId(int line, long lineId);
    }
}
