// Stand-ins for what the safety online part (641) needs of the host: placeholders for host namespaces that it names
// only in using lines and no part declares (a namespace exists in an assembly only through a type), the tight command
// customization marker and the installation maker's number values.
// (Its using lines of Core.Object, Core.Windows, Core.Compression, Core.Async and Core.PropertyEditor are dropped
// instead: such namespaces would hide the types of those simple names in other parts.)
namespace PELTELOR.ElreVia.AssemblyVersions { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.CompilerUtilities { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.Application.Collections { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.DataObjects { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.Editors { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.IecVisitors { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.IntegratedHelp { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.LanguageModel3 { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.Languages { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.LibraryManagement { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.Outline { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.ServiceManager { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.UIUtilities { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Core.Variables { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.DeviceObjectAppObj { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Dialogs { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.DocumentEditor { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.IECPropEditor { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.LowLevelModElProg { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.ObjectsWin.FindAndReplace { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.OnlineHelpers { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.SafetyCodeGeneration { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.SafetyUtilities.Environment { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.SafetyUtilities.Forms { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.SafetyUtilities.UserIface { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.UserAdministrationControl { internal static class NamespacePlaceholder641 { } }
namespace PELTELOR.ElreVia.Utilities.SourceDocument { internal static class NamespacePlaceholder641 { } }
namespace ElreviaMessageService { internal static class NamespacePlaceholder641 { } }

namespace PELTELOR.ElreVia.Core.Commands
{
   /// <summary>
   /// Marks a customized command (ICustomizedCommand) that replaces its original command tightly: the host
   /// hands every call of the original command to it. The safety online commands (641) and the safety
   /// editor's overridden commands (639) carry it; it has no members.
   /// </summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IIsTightCommandCustomization
   {
   }
}

namespace PELTELOR.ElreVia
{
   /// <summary>
   /// The installation maker's number values, as the safety online part (641) reads them (its monitoring interval), in a
   /// namespace that its files see without a using line.
   /// </summary>
   public static class OEMCustomizationInt641
   {
      public static int GetIntValue(this PELTELOR.ElreVia.Core.IOEMCustomization customization, string stSection, string stKey) => System.Convert.ToInt32(customization.GetValue(stSection, stKey));
   }
}
