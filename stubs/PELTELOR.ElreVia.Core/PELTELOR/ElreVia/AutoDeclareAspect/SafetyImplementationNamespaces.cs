// Stand-in for IDE platform namespaces that the safety implementation (part 639) opens with a using line and
// that no part declares: the host assemblies they belong to are not rebuilt. Placeholders only, so the using lines resolve.
namespace PELTELOR.ElreVia.AutoDeclareAspect
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Automation.DeviceEditor
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.CommandObject
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.CompilerInterface
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ComponentModelCommon
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.DependenceInfoService
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.DeviceTemplatePool
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.EditorHelpers
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.FileManagement
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.MessageStore
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.ProjectComparison
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.StandardToolPlugin
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.UndoExtensions
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.UndoManagement
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.CrossReferenceUsage
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LicenseManagementObject
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.LogicalIO
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.MessageStoreUtilities
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.MessageStoreWin
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.NWLInterfaceList.Model
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.NetworkVariablesObject
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.ObjectsUtilities.Components
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.OnlineCommon
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.OnlineControl
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.OnlineUICommon
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.OptionStorageExtensionMethods
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.PLCLogicObject
{
   public static class NamespaceDoc { }
}

