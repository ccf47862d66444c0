// Stand-in for the IDE platform's members that the default navigators (part 372) name and that no part declares
// (the host is not rebuilt): the language-model build-properties control of an object type, adding an object
// under a structured-view node, the structured-view guid of a root object type, the online manager's login and
// application-state events, the integrity-changes state of CheckRelationships, and platform namespaces 372 names in using lines with no type of them used (placeholders only, so the using lines resolve).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>Which of the build properties of an object the property page lets the user change.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface ILanguageModelBuildPropertiesControl
   {
      bool ExcludeFromBuildEnabled { get; }
      bool ExternalEnabled { get; }
      bool EnableSystemCallEnabled { get; }
      bool LinkAlwaysEnabled { get; }
      bool CompilerDefinesEnabled { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>What a relationship check changed; the object manager's CheckRelationships answers it as int.</summary>
   [System.Flags]
   public enum IntegrityChangesState
   {
      None = 0
   }

   public partial interface IStructuredView
   {
      /// <summary>Adds the object at the top level of the view.</summary>
      void AddObject(System.Guid objectGuid, IObject obj, string stName);
   }

   public partial interface ISVNode
   {
      /// <summary>Adds the object under this node, at the index (-1: at the end).</summary>
      void AddObject(System.Guid objectGuid, IObject obj, string stName, int nIndex);
   }
}

namespace PELTELOR.ElreVia.ObjectManager
{
   public partial interface IStructuredViewDeterminator
   {
      System.Guid GetStructuredViewGuidForRootObjectType(System.Type rootObjectType);
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   public partial interface IOnlineManager
   {
      event AfterApplicationLoginEventHandler AfterApplicationLogin;
      event AfterApplicationLogoutEventHandler AfterApplicationLogout;
      event AfterDeviceLoginEventHandler AfterDeviceLogin;
      event AfterDeviceLogoutEventHandler AfterDeviceLogout;
      event ApplicationStateChangedEventHandler ApplicationStateChanged;
   }
}

namespace PELTELOR.ElreVia.Core.Watchpoints
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Compilation
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Text
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Devices
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.References
{
   public static class NamespaceDoc { }
}
