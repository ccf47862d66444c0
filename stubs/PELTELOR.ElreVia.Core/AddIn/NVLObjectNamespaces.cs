// Platform namespaces that part 336 (NVL object) names in using lines, with no type of them used.
// A namespace only exists in an assembly through a public type, so each holds this one note class
// (named for 336, so that another part's note class in the same namespace does not clash).

namespace PELTELOR.ElreVia.Core.AddIn
{
   /// <summary>The platform add-in namespace.</summary>
   public static class NVLObjectNamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Reporting
{
   /// <summary>The platform reporting namespace.</summary>
   public static class NVLObjectNamespaceDoc { }
}

namespace PELTELOR.ElreVia.ObjectsWin.Object
{
   /// <summary>The platform's Windows object namespace.</summary>
   public static class NVLObjectNamespaceDoc { }
}
