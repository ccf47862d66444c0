// Stand-in for platform namespaces that the online manager (part 481) opens with using lines, with no type of
// them used (the host assemblies they belong to are not rebuilt): placeholders only, so the using lines resolve.
// A namespace only exists in an assembly through a public type, so each holds one note class.

namespace PELTELOR.ElreVia.AccessManagerIntegration
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Communication
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Communication.Gateway
{
   public static class NamespaceDoc { }
}


namespace PELTELOR.ElreVia.Core.ApplicationCommon
{
   public static class NamespaceDoc { }
}


namespace PELTELOR.ElreVia.Core.EngineWin
{
   public static class NamespaceDoc { }
}


namespace PELTELOR.ElreVia.Core.ObjectsWin
{
   public static class NamespaceDoc { }
}



namespace PELTELOR.ElreVia.Core.OnlineWin
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ProjectStructure
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.CoreHelpers
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.DebugUI
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Downloads
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Gateway
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LanguageModelUtilityObject
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LogicalObject
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Online.AddressInfo
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Online.COM
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.OnlineObjects
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ProjectManagement
{
   public static class NamespaceDoc { }
}


namespace PELTELOR.ElreVia.SecurityWin
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.TargetSettings.Communication
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Tools
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.UserManagementModule
{
   public static class NamespaceDoc { }
}

namespace ElreVia.Online.CDSascii
{
   public static class NamespaceDoc { }
}
