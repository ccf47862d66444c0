// Stand-in for host pieces of the platform (in no part) that the safety parts 639 and 641 name.
namespace PELTELOR.ElreVia.Core.Commands
{
   /// <summary>Marks a command customization that replaces the original command tightly (the host's marker).</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IIsTightCommandCustomization
   {
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using System;

   /// <summary>The language model manager's download calls as the safety online application (641) makes them, on the
   /// manager versions that hold them.</summary>
   public static class SafetyOnlineLanguageModelMembers
   {
      /// <summary>The download ids of the application's code and data; empty ones where the manager has none.</summary>
      public static void GetDownloadIds(this ILanguageModelManager21 manager, Guid guidApplication, out Guid codeId, out Guid dataId)
      {
         codeId = dataId = Guid.Empty;
         if (manager is ILanguageModelManager30 manager30)
            manager30.GetDownloadIds(guidApplication, out codeId, out dataId);
      }

      /// <summary>Whether the application's compiled code is up to date; bUpToDate tells the same.</summary>
      public static bool IsUpToDate(this ILanguageModelManager21 manager, Guid guidApplication, out bool bUpToDate)
      {
         bUpToDate = manager is ILanguageModelManager30 manager30 && manager30.IsUpToDate(guidApplication);
         return bUpToDate;
      }

      /// <summary>Brings the application's download context up to date, leaving its write context as it is.</summary>
      public static void UpdateDownloadContextWithoutWriteContext(this ILanguageModelManager25 manager, Guid guidApplication)
      {
         if (manager is ILanguageModelManager30 manager30)
            manager30.UpdateDownloadContext(guidApplication);
      }
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   using System;

   /// <summary>The online manager's calls as the safety online part (641) makes them.</summary>
   public static class SafetyOnlineManagerMembers
   {
      /// <summary>The online device of a device object.</summary>
      public static IOnlineDevice CreateOnlineDevice(this IOnlineManager manager, Guid guidDeviceObject)
      {
         return manager.GetOnlineDevice(guidDeviceObject);
      }
   }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   using System.Linq;

   public static class SafetyOnlineMessageMembers
   {
      /// <summary>The messages of a category that have a severity.</summary>
      public static IMessage[] GetMessages(this IMessageStorage storage, IMessageCategory category, Severity severity)
      {
         return storage.GetMessages(category).Where(m => m.Severity == severity).ToArray();
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class SafetyOnlineEditorManagerMembers
   {
      /// <summary>Saves all editors; bPromptUser asks the user first (not silent).</summary>
      public static void SaveAllEditors(this IEditorManager manager, bool bPromptUser)
      {
         manager.SaveAllEditors(!bPromptUser);
      }
   }
}
