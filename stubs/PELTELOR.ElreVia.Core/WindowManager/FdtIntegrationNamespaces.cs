// The platform's window manager namespace, which part 450 (FDT integration) names in a using line with no type of it
// used yet. A namespace only exists in an assembly through a public type, so it holds this one note class.
namespace PELTELOR.ElreVia.Core.WindowManager
{
   /// <summary>The platform window manager namespace.</summary>
   public static class NamespaceDoc { }
}
