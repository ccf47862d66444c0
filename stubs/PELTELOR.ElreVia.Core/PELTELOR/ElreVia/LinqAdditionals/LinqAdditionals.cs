// Stand-in for host pieces the EtherCAT editor (035) names: placeholders for host namespaces named only
// in using lines (also those of its editor, converter, export and online pieces).

namespace PELTELOR.ElreVia.LinqAdditionals { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.LinqAdditionals.DeviceObject { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ConstConversionHelper { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ControlsContrib.Common { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ControlsContributions { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Application.Objects { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ApplicationService { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Declaration { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Extensions { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Gui.Dialogs { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.IEC61131_3 { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.MessageStorage { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceDescriptionOverlay { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceDescriptionTokens { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceInterfaces { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceObject.DevDescr { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceObject.Help { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceObject.Tokens { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceUtilities { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceUtilities.Commands { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.FieldbusConstConversionHelper { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.FoeNameSpace { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.IEC61131Utilities { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.LogicalDeviceEntities { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ModularEthercatDevice { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ObjectInfo { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Utilities.Components { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Utilities.ContribUtilities { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.XmlSerializerHelper { public static class NamespaceDoc { } }
namespace PELTELOR.ElreViaWin { public static class NamespaceDoc { } }
