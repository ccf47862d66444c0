// Platform namespace that part 238 (GVL editor) names in using lines, with no type of it used.
// A namespace only exists in an assembly through a public type, so it holds this one note class
// (named for 238, so that another part's note class in the same namespace does not clash).

namespace PELTELOR.ElreVia.ObjectsWin.Controls
{
   /// <summary>The platform's Windows object controls namespace.</summary>
   public static class GVLEditorNamespaceDoc { }
}
