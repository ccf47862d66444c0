// Stand-ins for host namespaces that the safety NWL implementation (639) names only in using lines and no
// part declares: empty placeholders so the namespaces exist.
namespace PELTELOR.ElreVia.CompilerTargetUtilities { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Core.DeclEditor { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Core.I18n { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Core.IECUnit { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Core.ObjectManage { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.DeviceObject.WizInternals { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Search { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SearchEngine { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Targetsettings { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.Core.ObjectPath { internal static class NamespacePlaceholder { } }
namespace ST.Core.Ast.Tokens { internal static class NamespacePlaceholder { } }
