// Platform namespaces that parts 370 (PLCopenXML plug-in) and 507 (IEC exchange plug-in) name in using lines, with no type of them used (the host
// assemblies they belong to are not rebuilt). Placeholders only, so the using lines resolve.

namespace PELTELOR.ElreVia.Core.Build
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Engineering
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.MetaProperties
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.PlugInManagement
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.AccessModifiers
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Compiler2.Tasks
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.CompilerSettingsExtension
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Controls.Services
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.DeviceEditorExtension
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.DeviceModel
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Devices
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.DeviceScanner
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Documents
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LibraryManagement
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LibraryManagement.LibRepository
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LinkedObjects
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LinkedObjectsEngine
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.OnlineExtension
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Online
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Plugins
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Utilities.Controls.CommonDialogs
{
   public static class NamespaceDoc { }
}
