/*
 * Declares shared types of the visual editor. These are a value assignment delegate, and enums for
 * tab pages, drag phase, frame kind and alignment commands. There are also interfaces for diff
 * snippets, standard commands on tab pages, paste offsets, element creation and commands run on a
 * visual object.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal delegate void AssignmentDelegate(IVisualObject vo, object value);

    /// <summary>The tab pages of the compound visual editor.</summary>
    public enum CompoundEditorTabPages
    {
        /// <summary>
        /// Explicit numbers fix each page's integer value, so reordering the members does not
        /// change what an int cast gives.
        /// </summary>
        Interface = 0,
        Hotkeys = 1,
        VisualElemList = 2,
        FrameInterface = 3
    }

    public enum DragType
    {
        IDLE,
        START,
        MOVE
    }

    public enum FrameType
    {
        None,
        Frame,
        TabControl
    }

    /// <summary>Alignment and sizing commands applied to the selected elements.</summary>
    public enum VisualCommandType
    {
        MakeVerticalSpacingEqual,
        MakeHorizontalSpacingEqual,
        IncreaseHorizontalSpacing,
        DecreaseHorizontalSpacing,
        RemoveHorizontalSpacing,
        IncreaseVerticalSpacing,
        DecreaseVerticalSpacing,
        RemoveVerticalSpacing,
        MakeSameWidth,
        MakeSameHeigth,
        MakeSameSize,
        SizeToGrid
    }

    public interface IDiffVisualElemSnippetProvider
    {
        bool IsDirty();
        void Finish(IObject obj, bool commit);
    }

    public interface IDiffVisualNodeWithSimpleValue : IDiffGenericNodeWithSimpleValue
    {
        void AssignValue(IObject modifiableObject, object value, bool bUseGivenValue);
    }

    internal interface ITabPageEditorAccess
    {
        bool CanExecuteStandardCommand(Guid gd);
        void ExecuteStandardCommand(Guid gd);
    }

    internal interface IVisualEditorCopyPasteCounter
    {
        void ResetPasteOffset();
    }

    internal interface IVisualElementCreator
    {
        /// <summary>
        /// Builds an element from an identifier string and a numeric id, together with the editor
        /// context, a default-initialization switch and the hotkey sources.
        /// </summary>
        IVisualElem Create(string stElemIdentifer, int nId, IVisualElemEditiorContext context, bool bInitByDefault, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig);
    }

    public interface IVisualObjectCommand
    {
        void Execute(IVisualObject obj);
        /// <summary>
        /// LenghtyOperation and LenghtyOperationTitle keep this spelling, and implementations must
        /// match it exactly.
        /// </summary>
        bool LenghtyOperation { get; }
        string LenghtyOperationTitle { get; }
        bool RefreshLanguageModelOnly { get; }
    }
}
