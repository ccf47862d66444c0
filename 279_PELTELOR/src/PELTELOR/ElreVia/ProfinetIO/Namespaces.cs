// Host namespaces named only in using lines, kept out of the host stand-in, where the names Object and Control are types.
namespace PELTELOR.ElreVia.Core.Object { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Control { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.VPanel { internal static class NamespaceDoc { } }
