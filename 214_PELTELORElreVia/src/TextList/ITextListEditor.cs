/*
 * Declares a textlist editor view that is given its textlist object provider from outside; the
 * second version exposes the textlist currently edited.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.TextList
{
    [ReleasedInterface]
    public interface ITextListEditor : IEditorView, IEditor
    {
        void SetTextListObjectProvider(ITextListObjectProvider TextListObjectProvider);
    }

    [ReleasedInterface]
    public interface ITextListEditor2 : ITextListEditor
    {
        ITextListObject CurrentTextList { get; }
    }
}
