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
