// Namespaces of this part that its files name in using lines and that hold none of their classes.
namespace PELTELOR.ElreVia.DeviceEditorCIP.CANopen { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceEditorCIP.Devices { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP.GenericModule { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceEditorCIP.Resources { internal static class NamespaceDoc { } }
