// Stand-in for the platform's method editor contracts (namespace PELTELOR.ElreVia.MethodEditor, declared by no part):
// written from the ST (331) and ladder (587) editor and diff viewer factories, which create them through their
// dependency bags and hand them the editor view, or the diff viewer, of the method's body. Called members only.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.MethodEditor
{
   /// <summary>The editor of a method: a frame around the editor view of the method's implementation.</summary>
   [ReleasedInterface]
   public interface IMethodEditor : IEditorView, IEditor
   {
      void Initialize(IEditorView implementationEditorView);
   }

   /// <summary>The diff viewer of a method: a frame around the diff viewer of the two methods' implementations.</summary>
   [ReleasedInterface]
   public interface IMethodEmbeddedDiffViewer : _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer
   {
      void Initialize(int nLeftProjectHandle, System.Guid leftObjectGuid, int nRightProjectHandle, System.Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer implementationDiffViewer);
   }
}
