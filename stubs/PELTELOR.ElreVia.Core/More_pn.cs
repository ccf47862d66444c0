// Stand-in for the host pieces the PROFINET IO configuration (279) names beside those in More_279: placeholders
// for host namespaces named only in using lines.

namespace PELTELOR.ElreVia.NamedConstants { public static class NamespaceDoc { } }
