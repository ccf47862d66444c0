// Stand-in for host pieces the EtherCAT editor (035) names: placeholders for host namespaces named only
// in using lines.

namespace PELTELOR.ElreVia.LinqAdditionals { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.LinqAdditionals.DeviceObject { public static class NamespaceDoc { } }
