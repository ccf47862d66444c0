// The property accessor editor's contract (namespace PELTELOR.ElreVia.PropertyEditor), declared by no part: written
// from the PropertyAccessorEditor that implements it and from the ST (331) and ladder (587) editor factories that
// create it through their dependency bags and hand it the editor view of the accessor's body.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PropertyEditor
{
   /// <summary>The editor of a property accessor: its declaration above the editor view of its implementation.</summary>
   [ReleasedInterface]
   public interface IPropertyAccessorEditor : IEditorView, IEditor
   {
      void Initialize(IEditorView implementationEditorView);

      IEditorView InterfaceEditorView { get; }

      IEditorView ImplementationEditorView { get; }
   }
}

namespace PELTELOR.ElreVia.PropertyEditor
{
   /// <summary>The diff viewer of a property accessor: the diff viewers of its declaration and of its implementation.</summary>
   [ReleasedInterface]
   public interface IPropertyAccessorEmbeddedDiffViewer : _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer2
   {
      _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer InterfaceDiffViewer { get; }

      _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer ImplementationDiffViewer { get; }

      /// <summary>Compares the two accessors: their declarations itself, their implementations in the given viewer (331 calls it).</summary>
      void Initialize(int nLeftProjectHandle, System.Guid leftObjectGuid, int nRightProjectHandle, System.Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer implementationDiffViewer);
   }
}
