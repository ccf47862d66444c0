// Placeholders for namespaces of this part that its files name only in using lines.

namespace PELTELOR.ElreVia.ProfinetIO.Adv { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.CommDataAcess { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Commands { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Communication { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.ConfigDevice { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Connector { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.ControllerEditor { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.ControllerEditor.IOMapping { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Converter { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Depovisitor { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.DeviceIdentification { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Diagnostics { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.EditorPlugin.Editor { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.FSU { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.GSDML.BinaryData { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.IOControllerWin { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Parameters { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.ProfinetIRTOutputV3 { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Properties { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.Depovisitor { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Tasks { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Text { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.UI { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Utilities { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.Utils.SetupDevice { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ProfinetIO.VPanel { internal static class NamespaceDoc { } }

// Host namespaces named only in using lines, kept out of the host stand-in, where the names Object and Control are types.
namespace PELTELOR.ElreVia.Core.Object { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Control { internal static class NamespaceDoc { } }
