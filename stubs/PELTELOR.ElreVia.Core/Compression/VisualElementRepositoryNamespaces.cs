// Stand-in for host namespaces that the visual element repository (664/665) names only in using lines: no part
// declares them, and nothing of them is called (placeholders so that the using lines stand).
namespace PELTELOR.ElreVia.Core.Compression { public static class VisualElementRepositoryNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.DBOptionsAccess { public static class VisualElementRepositoryNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.LibraryAccess { public static class VisualElementRepositoryNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.OEMAccess { public static class VisualElementRepositoryNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.PlugIns { public static class VisualElementRepositoryNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.SecurityAccess { public static class VisualElementRepositoryNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.TypeAccess { public static class VisualElementRepositoryNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Exceptions { public static class VisualElementRepositoryNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ImagePool { public static class VisualElementRepositoryNamespaceDoc { } }
namespace PELTELOR.ElreVia.VisualObjectUtilities { public static class VisualElementRepositoryNamespaceDoc { } }
namespace PELTELOR.ElreVia.OEMAccess { public static class VisualElementRepositoryNamespaceDoc { } }
namespace PELTELOR.ElreVia.ExpressionDpHandlingTable { public static class VisualElementRepositoryNamespaceDoc { } }

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>A system instance (such as the OEM customization) that the host does not have; callers that can do
   /// without it catch this (the element repository's profile sorting, 665).</summary>
   public class SystemInstanceNotFound : System.Exception
   {
      public SystemInstanceNotFound(string stMessage)
         : base(stMessage)
      {
      }
   }
}
