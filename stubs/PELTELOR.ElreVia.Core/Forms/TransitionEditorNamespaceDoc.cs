// Platform namespace that the transition editor (part 340) names in a using line, with no type of it used.
// A namespace only exists in an assembly through a public type, so it holds this one note class.

namespace PELTELOR.ElreVia.Core.Forms
{
   /// <summary>The platform forms namespace.</summary>
   public static class TransitionEditorNamespaceDoc { }
}
