// The transition editor's contract (namespace PELTELOR.ElreVia.TransitionEditor), declared by no part: written from
// the TransitionEditor that implements it and from the ladder editor's factory (587) that creates it through its
// dependency bag and hands it the inner editor view.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.TransitionEditor
{
   /// <summary>The editor of a transition: a frame around the editor view of the transition's implementation.</summary>
   [ReleasedInterface]
   public interface ITransitionEditor : IEditorView, IEditor
   {
      void Initialize(IEditorView implementationEditorView);

      IEditorView ImplementationEditorView { get; }
   }
}

namespace PELTELOR.ElreVia.TransitionEditor
{
   /// <summary>
   /// The diff viewer of a transition: a frame around the diff viewer of the transitions' implementations (written
   /// from the ST (331) and ladder (587) diff viewer factories that create it through their dependency bags).
   /// </summary>
   [ReleasedInterface]
   public interface ITransitionEmbeddedDiffViewer : _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer
   {
      void Initialize(int nLeftProjectHandle, System.Guid leftObjectGuid, int nRightProjectHandle, System.Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer implementationDiffViewer);
   }
}
