/*
 * Declares an editor view that switches between plain text and textlist editing through Mode; the
 * second version also exposes the editor currently active.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.TextList
{
    [ReleasedInterface]
    public interface ISwitchableTextListEnumerationEditor : IEditorView, IEditor
    {
        SwitchableTextListEnumerationEditorMode Mode { get; set; }
    }

    /// <summary>
    /// The two values Mode can take.
    /// </summary>
    public enum SwitchableTextListEnumerationEditorMode
    {
        [ReleasedEnumMember]
        Text,

        [ReleasedEnumMember]
        Textlist,
    }

    [ReleasedInterface]
    public interface ISwitchableTextListEnumerationEditor2 : ISwitchableTextListEnumerationEditor
    {
        IEditor ActiveEditor { get; }
    }
}
