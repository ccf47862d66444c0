// The POU editor's contract (namespace PELTELOR.ElreVia.POUEditor), declared by no part: written from the POU
// editor of 201 (POUEditor) that implements it and from the IEC text editor (506) that calls it. Only the members
// that 506 calls.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.POUEditor
{
   /// <summary>The editor of a POU: its declaration part above its implementation part.</summary>
   [ReleasedInterface]
   public interface IPOUEditor
   {
      IEditorView ImplementationEditorView { get; }
   }
}
