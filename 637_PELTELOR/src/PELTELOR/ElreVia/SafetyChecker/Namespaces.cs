// The safety checker's own namespaces that its files name only in using lines and no part declares:
// empty placeholders so the namespaces exist.
namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker.Finding { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Analysis { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Database { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Execution { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Semantic { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Semantics { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.StaticChecking { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Syntax { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions.Restrictions { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.XlsMessages { internal static class NamespacePlaceholder { } }
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.MetaData { internal static class NamespacePlaceholder { } }
namespace AP.Util { internal static class NamespacePlaceholder { } }
