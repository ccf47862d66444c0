// Stand-in for platform namespaces that the device-communication plug-in (part 059) opens with using lines,
// with no type of them used (the host assemblies they belong to are not rebuilt): placeholders only, so the
// using lines resolve. A namespace only exists in an assembly through a public type, so each holds one note class.

namespace PELTELOR.ElreVia.BreakpointsService
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Commands
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Controls.SystemHelper
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Commanding
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Communication
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ConfigInterfaces
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Device.Security
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Gui
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Guids
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Icons
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Language
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.NamingPolicy
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Online2
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.PropertyWindowing
{
   public static class NamespaceDoc { }
}


namespace PELTELOR.ElreVia.Device.Security
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.DeviceIdentificationTab
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LicenseManagement.UI
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ModuleUtilities
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ObjectsLib
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.SandBar
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Specialized.DeviceSecurity
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Utilities.HelperFunctions
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Utilities.Winforms
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.WindowsPInvoke
{
   public static class NamespaceDoc { }
}

namespace ELREVIA.Compiler
{
   public static class NamespaceDoc { }
}

namespace ELREVIA.Compiler.LanguageResources
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Utilities.ExceptionHelper
{
   public static class NamespaceDoc { }
}

namespace serialize
{
   public static class NamespaceDoc { }
}
