// Stand-in for the host pieces the PROFINET IO configuration (279) names: placeholders for host namespaces
// named only in using lines.

namespace PELTELOR.ElreVia.Core.Advanced.Math.Arithmetics { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.DeviceDescriptionAcc { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Types { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceObject.PropertyPageUI { public static class NamespaceDoc { } }
