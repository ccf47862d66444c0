// Namespaces that 668's files name only in using lines and that no part declares (no type is read from them):
// empty placeholders so that the namespaces exist.
namespace PELTELOR.ElreVia.Components { internal static class NamespaceDoc_sty { } }
namespace PELTELOR.ElreVia.StyleEngine { internal static class NamespaceDoc_sty { } }
namespace PELTELOR.ElreVia.Objects { internal static class NamespaceDoc_sty { } }
namespace PELTELOR.ElreVia.VisualObject.LAFInterfaces { internal static class NamespaceDoc_sty { } }
namespace PELTELOR.ElreVia.VisualStyles.UndoOperations { internal static class NamespaceDoc_sty { } }
namespace PELTELOR.ElreVia.VisualObject.XmlSerializable { internal static class NamespaceDoc_sty { } }
namespace PELTELOR.ElreVia.VisualStyles.LibraryProvider { internal static class NamespaceDoc_sty { } }
