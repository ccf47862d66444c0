// Stand-in placeholder for the host namespace that the x86-64 generator names only in using lines. It stands here and not
// in stubs/PELTELOR.ElreVia.Core, where a namespace named Object would hide System.Object from the host's own namespaces.
namespace PELTELOR.ElreVia.Core.Object { internal static class Codex86_64NamespaceDoc { } }
