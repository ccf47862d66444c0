// Stand-in for the host pieces the CIP device editor (034) names: placeholders for host namespaces
// named only in using lines.

namespace PELTELOR.ElreVia.Core.Log { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.MultiLanguage { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.NonDeviceReferenceManager { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Shell { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Framework { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ObjectConstants { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.OnlineManager { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Controls.UndoManager { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.TaskConfiguration { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.HardwareInformation { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ObjectList { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.CmpCIPObjects { public static class NamespaceDoc { } }
namespace PELTELOR.WFC.Controls.PropertyView { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceEditor.Command { public static class NamespaceDoc { } }

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The platform's group box whose header expands and collapses its content (here a plain
    /// group box that keeps the expanded height and header tool tip).</summary>
    public class ExpandableGroupBox : System.Windows.Forms.GroupBox
    {
        public int ExpandedHeight { get; set; }
        public string HeaderTooltip { get; set; }
    }
}
