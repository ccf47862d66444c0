// Platform namespaces that part 038 (device scan) names in using lines, with no type of them used yet.
// A namespace only exists in an assembly through a public type, so each holds this one note class.
namespace PELTELOR.ElreVia.Core.Settings
{
   /// <summary>The platform settings namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Project
{
   /// <summary>The platform project namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.IoMapping
{
   /// <summary>The platform I/O mapping namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.DeviceIdentification
{
   /// <summary>The platform device identification namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Scanner
{
   /// <summary>The platform scanner namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Access
{
   /// <summary>The platform access namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Command
{
   /// <summary>The platform command namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Command.OnlineCommands
{
   /// <summary>The platform online commands namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Preferences
{
   /// <summary>The platform preferences namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.OnlineDialog
{
   /// <summary>The platform online dialog namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Help
{
   /// <summary>The platform help namespace.</summary>
   public static class NamespaceDoc { }
}
