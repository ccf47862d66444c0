// Namespaces that the tool's files name only in using lines and that no part declares (its own AlleTro.NWL, and
// POUObject, PLCOpen.Xml and MachineService): empty placeholders so the namespaces exist. They stay in this assembly,
// since a global POUObject namespace in the platform would clash with the POUObject aliases of other parts.
namespace AlleTro.NWL { internal static class NamespacePlaceholder { } }
namespace POUObject { internal static class NamespacePlaceholder { } }
namespace PLCOpen.Xml { internal static class NamespacePlaceholder { } }
namespace MachineService { internal static class NamespacePlaceholder { } }
