// The POU editor's contract (namespace PELTELOR.ElreVia.POUEditor), declared by no part: written from the POU
// editor of 201 (POUEditor) that implements it and from the IEC text editor (506) that calls it. Only the members
// that 506 and 331 call; IPOUEditor2 (called by 021's auto declare) and IPOUEditor3 with the members 201 implements for them;
// IPOUEmbeddedDiffViewer, which 201's POUEmbeddedDiffViewer implements, with the members the project
// compare (632) calls.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.POUEditor
{
   /// <summary>The editor of a POU: its declaration part above its implementation part.</summary>
   [ReleasedInterface]
   public interface IPOUEditor : IEditorView, PELTELOR.ElreVia.Core.Objects.IEditor
   {
      IEditorView ImplementationEditorView { get; }

      /// <summary>Sets the editor view of the implementation part (331's editor factories call it).</summary>
      void Initialize(IEditorView implementationEditorView);
   }

   /// <summary>A POU editor that replaces text in its panes as one undoable step.</summary>
   [ReleasedInterface]
   public interface IPOUEditor2 : IPOUEditor
   {
      bool UndoableReplace(long nPosition, int nLength, string stReplacement);

      /// <summary>Whether the declaration pane is the active one (021's auto declare reworks its text then).</summary>
      bool InterfaceActive { get; }

      IEditorView InterfaceEditorView { get; }
   }

   /// <summary>A POU editor with an instance path in its header and an active pane (0 declaration, 1 implementation).</summary>
   [ReleasedInterface]
   public interface IPOUEditor3 : IPOUEditor2
   {
      void SetInstancePath(string stInstancePath, bool bClickable);

      int ActivePaneIndex { get; set; }

      bool CollapseByDefault { get; }
   }

   /// <summary>The diff viewer of a POU: the diff viewers of its declaration and of its implementation.</summary>
   [ReleasedInterface]
   public interface IPOUEmbeddedDiffViewer : _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer
   {
      _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer InterfaceDiffViewer { get; }

      _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer ImplementationDiffViewer { get; }

      /// <summary>Compares the two POUs: their declarations itself, their implementations in the given viewer (331 calls it).</summary>
      void Initialize(int nLeftProjectHandle, System.Guid leftObjectGuid, int nRightProjectHandle, System.Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer implementationDiffViewer);
   }
}
