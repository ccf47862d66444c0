// Stand-in for the IDE platform host (not rebuilt), the language-model services the project language-model
// provider (244) calls: the language-model service provider with its caching and downloaded-application
// services, and the second-level library placeholder resolution a plug-in offers. Called members only.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface ILMServiceProvider
   {
      ILMCachingService CachingService { get; }

      ILMDownloadedApplicationService DownloadedApplicationService { get; }
   }

   [ReleasedInterface]
   public interface ILMServiceProvider2 : ILMServiceProvider
   {
   }

   /// <summary>
   /// Writes the language model's precompiled state into a stream and reads it back from one; false when
   /// the stream does not hold a usable state.
   /// </summary>
   [ReleasedInterface]
   public interface ILMCachingService
   {
      void StoreCachedLanguageModel(Stream stream);

      bool LoadCachedLanguageModel(Stream stream);
   }

   [ReleasedInterface]
   public interface ILMDownloadedApplicationService
   {
      /// <summary>The typification of the application as it was downloaded.</summary>
      ILMCompiledApplicationTypification GetTypificator(Guid applicationGuid);

      ILMCompiledApplicationSet GetCompiledApplicationSet(Guid applicationGuid);
   }

   [ReleasedInterface]
   public interface ILMDownloadedApplicationService2 : ILMDownloadedApplicationService
   {
      void LoadDownloadedApplicationSetInBackground(Guid applicationGuid);
   }

   /// <summary>
   /// Resolves a library placeholder that the first-level resolver left open; null when it does not know
   /// the placeholder.
   /// </summary>
   [ReleasedInterface]
   public interface ISecondLevelPlaceholderResolution
   {
      string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace);
   }

   [ReleasedInterface]
   public interface ISecondLevelPlaceholderResolution2 : ISecondLevelPlaceholderResolution
   {
      string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo);
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ICompilerVersionManager7
   {
      /// <summary>The compiler version the project is set to use.</summary>
      Version CompilerVersionToUse(int nProjectHandle);
   }

   public partial interface ILanguageModelManager22
   {
      /// <summary>Keeps the language model's state with the project, for its next load.</summary>
      void SaveToProject(int nProjectHandle);

      void ClearAll(bool bClearReferenceContexts);

      void RemoveLanguageModelOfProject(string stProjectId);
   }

   /// <summary>An object whose language model makes others' out of date: these are updated after it.</summary>
   [ReleasedInterface]
   public interface ILanguageModelProviderWithDependencies
   {
      Guid[] ObjectsToUpdate { get; }
   }

   /// <summary>An object whose language model may be put in later, once the project is loaded.</summary>
   [ReleasedInterface]
   public interface IDeferrableLanguageModelProvider
   {
      bool DeferLanguageModelProvision();
   }

   [ReleasedInterface]
   public interface IDeferrableLanguageModelProvider2
   {
      bool DeferLanguageModelProvision(bool bDuringDeferredProvision);
   }

   /// <summary>Objects of such a type update the language model even while the precompiled cache stands in for it.</summary>
   [ReleasedInterface]
   public interface ILanguageModelProviderDespiteCacheUsage
   {
   }
}

namespace PELTELOR.ElreVia.Core
{
   public partial interface IProject
   {
      /// <summary>Whether the project was opened or created with the attribute (see ProjectAttributes).</summary>
      bool HasAttribute(Guid attribute);
   }

   /// <summary>The host's load and save options.</summary>
   public static class LoadAndSaveOptionsHelper
   {
      /// <summary>Whether downloaded applications and libraries are loaded in the background; off unless set.</summary>
      public static bool EnableBackgroundLoading { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>Thrown by the object manager for an object guid it does not hold.</summary>
   [Serializable]
   public partial class InvalidObjectGuidException : ArgumentException
   {
      public InvalidObjectGuidException(Guid objectGuid) : base("No object with guid " + objectGuid) { }
   }

   /// <summary>Thrown by the object manager for a project handle it does not hold.</summary>
   [Serializable]
   public class InvalidProjectHandleException : ArgumentException
   {
      public InvalidProjectHandleException(int nProjectHandle) : base("No project with handle " + nProjectHandle) { }
   }

   /// <summary>The build property of an object: whether it is left out of the build.</summary>
   [ReleasedInterface]
   public partial interface IBuildProperty : IObjectProperty
   {
      /// <summary>Left out, by its own flag or a parent folder's.</summary>
      bool ExcludeFromBuild { get; set; }
   }

   [ReleasedInterface]
   public interface IBuildProperty3 : IBuildProperty
   {
      /// <summary>Left out by the object's own flag.</summary>
      bool ExcludeFromBuildLocal { get; set; }
   }

   [ReleasedInterface]
   public interface IMetaObjectStub2 : IMetaObjectStub
   {
      /// <summary>Changes with every save of the object.</summary>
      long TimeStamp { get; }
   }

   [ReleasedInterface]
   public partial interface IProjectStructure8 : IProjectStructure2
   {
      /// <summary>The top-level nodes.</summary>
      IPSNode[] GetNodes();
   }

   public partial interface IPSNode
   {
      Type ObjectType { get; }

      IPSNode[] GetNodes();
   }

   public partial class ProjectSavingEventArgs
   {
      public ProjectSavingEventArgs(int nProjectHandle)
      {
         ProjectHandle = nProjectHandle;
      }

      public int ProjectHandle { get; private set; }
   }

   public partial class ObjectMovedEventArgs
   {
      public ObjectMovedEventArgs(int nProjectHandle, Guid objectGuid)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
      }

      public int ProjectHandle { get; private set; }

      public Guid ObjectGuid { get; private set; }
   }

   /// <summary>Removal of an object together with the root object whose removal took it along.</summary>
   public class ObjectRemovedEventArgs2 : ObjectRemovedEventArgs
   {
      public ObjectRemovedEventArgs2(int nRootProjectHandle, Guid rootObjectGuid, IMetaObject metaObject) : base(metaObject)
      {
         RootProjectHandle = nRootProjectHandle;
         RootObjectGuid = rootObjectGuid;
      }

      public int RootProjectHandle { get; private set; }

      public Guid RootObjectGuid { get; private set; }
   }
}
