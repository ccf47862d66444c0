// Platform namespaces that part 574 (library manager plug-in) names in using lines, with no type of them used yet
// (the host assemblies they belong to are not rebuilt). Placeholders only, so the using lines resolve.

namespace PELTELOR.ElreVia.Core.Session
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ObjectStorage
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Engine
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.PersistentData
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LanguageModel
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LibManager
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.TargetSettings
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ProjectConversion
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.PlaceholderResolution
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ManagedLibraryInternal
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.DebugTrace
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.LibManObject
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.PlcLogic
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LibraryManagerObject
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Components.Intf
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Components.Manager
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.TemplateModelManager
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Container
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.PlugIn
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LibMan
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.IEC.FileSystem
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ManagedLibraryManager
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.VersionCompatibilityManager
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Utilities.ExceptionFramework
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Utilities.LockFramework
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.OrganizerHandlerService
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.DeviceObject
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Events
{
   public static class NamespaceDoc { }
}

namespace CmpLibraryManager
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ObjectManager
{
   public static class NamespaceDoc { }
}
