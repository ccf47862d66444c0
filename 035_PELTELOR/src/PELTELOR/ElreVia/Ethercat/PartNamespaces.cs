// The part's own namespaces that its files name only in using lines and that hold no type of its files.
namespace PELTELOR.ElreVia.DeviceEditorEthercatResources { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Ethercat.DocuInfo { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Ethercat.EtherCATGateway { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Ethercat.ManualConfigNameSpace { internal static class NamespaceDoc { } }
