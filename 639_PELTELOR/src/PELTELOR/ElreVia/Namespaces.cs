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
namespace PELTELOR.ElreVia.CoreSafety { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Safety.FBNetwork.DropObject { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyAPI { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.InputAssistant { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.SafetyViews { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyCheckerInterface.Service { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyEditor.OnlineDownload { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyEditor.PLCHandling { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyEditor.SafetyChecker.Diagnostics { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyVersionPlugin { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Safety.POU { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Safety.VarDecl { internal static class NamespacePlaceholder { } }
