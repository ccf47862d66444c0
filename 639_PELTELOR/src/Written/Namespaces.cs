// The safety implementation's own namespaces that its files name only in using lines and no part declares:
// empty placeholders so the namespaces exist.
namespace PELTELOR.ElreVia.Safety.CppCodeObject { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Safety.Implementation { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Safety.LibraryObject { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Safety.NVLObject { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Safety.NWLImplementation.SafetyNwlView { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Safety.ProjectSafetyAPI { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Safety.SafetyChecker { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Safety.SafetyToolboxObject { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyEditor.Controls { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyEditor.DialogFramework { internal static class NamespacePlaceholder { } }
