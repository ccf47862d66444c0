// Stand-in placeholders for the host namespaces that the x86-64 code generator (264) names only in using lines.
namespace PELTELOR.ElreVia.Core.Objects.ObjectMgmt { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Objects.Querying { public static class Codex86_64NamespaceDoc { } }
