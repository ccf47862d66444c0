// Stand-in for the IDE platform host (not rebuilt): further host members that part 574 (library manager plug-in)
// calls and the earlier stand-ins lack: the language model manager's library pre-compile contexts, target-settings
// sections, the editors of an object, the language-model builder and pre-compile services, a name-based guid of a
// chosen version, the project-attribute guids of library projects and an empty OEM customization. Called members only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ILanguageModelManager22
   {
      /// <summary>Raised after the language model was cleared as a whole.</summary>
      event EventHandler AfterClearAll;

      /// <summary>Raised for each queued library pre-compile context once it was applied.</summary>
      event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> SetLibraryPreCompileContextCompletionPostProcess;

      /// <summary>The pre-compile context of the library project with that id; null if none is loaded.</summary>
      IPreCompileContext GetLibraryPrecompileContext(string stProjectId);

      /// <summary>Merges a library's interface (master) with a client context; the result carries the compatibility messages.</summary>
      IPreCompileContext CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client);

      /// <summary>Reads the library's pre-compile context from the archive stream later, in the load queue.</summary>
      void EnqueueSetLibraryPreCompileContextFromArchive(Stream stream, Guid archiveReaderTypeGuid, string stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData);

      void SetLibraryPreCompileContextFromArchive(IArchiveReader reader, string stProjectId);

      void SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, string stProjectId, ISharedDataStorage sharedDataStorage);
   }

   public partial interface IPreCompileContext
   {
      /// <summary>The messages the pre-compilation of the context produced.</summary>
      IMessage[] Messages { get; }
   }

   /// <summary>Creates the language-model builders.</summary>
   [ReleasedInterface]
   public interface ILMCreatorService
   {
      ILanguageModelBuilder CreateLanguageModelBuilder();

      /// <summary>The compiler's type information (the OPC UA data model (479) asks it for IEC type names).</summary>
      ITypeInfo TypeInfo { get; }

      /// <summary>A scanner of IEC text (the OPC UA data model (479) checks identifiers with it).</summary>
      IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4);
   }

   /// <summary>The pre-compile service.</summary>
   [ReleasedInterface]
   public partial interface ILMPreCompileService
   {
   }

   /// <summary>A pre-compile service that waits for registered preconditions before it pre-compiles.</summary>
   [ReleasedInterface]
   public interface ILMPreCompileCheckerService2 : ILMPreCompileService
   {
      void RegisterPrecompilePreCondition(IPrecompilePrecondition precondition);
   }

   public partial interface ILMServiceProvider
   {
      ILMCreatorService CreatorService { get; }

      ILMPreCompileService PreCompileService { get; }
   }

   public static class CompilerVersionOfPrimaryProject
   {
      /// <summary>The compiler version the primary project is set to use; null where no project is open.</summary>
      public static Version CompilerVersionToUse(this ICompilerVersionManager7 manager)
      {
         IProject project = ComponentManager.Singleton.GetSystemInstance<IProjectManager>().PrimaryProject;
         return project != null ? manager.CompilerVersionToUse(project.Handle) : null;
      }
   }

   public static partial class GuidHelper
   {
      /// <summary>The name-based guid versions of RFC 4122.</summary>
      public enum UUIDVersion
      {
         Version5 = 5,
         NameBasedSHA1 = Version5,
         SHA1 = Version5,
         NameBased_SHA1 = Version5,
         // Read by the data sources object (299).
         Five = Version5,
         UUIDV5_NameBasedSHA1 = Version5,
         UUID_VERSION_5 = Version5,
         // Read by the project-info object (150).
         FivePerSHA1 = Version5,
         // Read by the trend recording objects (657).
         v5 = Version5
      }

      /// <summary>A name-based guid of the given version (version 5, SHA-1, the one CreateNameBasedGuid makes).</summary>
      public static Guid CreateNameBasedGuid(Guid namespaceGuid, string stName, UUIDVersion version)
      {
         if (version != UUIDVersion.Version5)
            throw new ArgumentOutOfRangeException(nameof(version));
         return CreateNameBasedGuid(namespaceGuid, stName);
      }
   }
}

namespace PELTELOR.ElreVia.Core.TargetSettings
{
   public partial interface ITargetSettings
   {
      /// <summary>The top-level sections of the settings.</summary>
      ITargetSectionCollection Sections { get; }
   }

   /// <summary>Sections by name; null for a name that no section has.</summary>
   public interface ITargetSectionCollection : IEnumerable<ITargetSection>
   {
      ITargetSection this[string stName] { get; }
   }

   /// <summary>A section of the target settings: its subsections and its settings.</summary>
   public interface ITargetSection
   {
      string Name { get; }

      ITargetSectionCollection SubSections { get; }

      ITargetSettingCollection Settings { get; }
   }

   /// <summary>The settings of a section, by index and by name.</summary>
   public interface ITargetSettingCollection : IEnumerable<ITargetSetting>
   {
      int Count { get; }

      ITargetSetting this[int nIndex] { get; }

      /// <summary>The setting of the name; null where the section has none.</summary>
      ITargetSetting this[string stName] { get; }
   }

   /// <summary>One setting of a section.</summary>
   public partial interface ITargetSetting
   {
      string Name { get; }

      string Value { get; }

      /// <summary>The value, typed as the device description declares it.</summary>
      object DefaultValue { get; }

      // The declared type (read by the online manager, 481).
      SettingType Type { get; }

      string TypeName { get; }
   }

   /// <summary>The types a device description declares its settings with.</summary>
   public enum SettingType
   {
      Boolean,
      Integer,
      String,
      Guid,
      Other
   }

   /// <summary>The settings given for a device whose description is not installed (all values are defaults).</summary>
   public interface IStubTargetSettings : ITargetSettings
   {
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IBuildProperty
   {
      /// <summary>The object is implemented outside the project (external implementation), so it is not compiled.</summary>
      bool External { get; set; }
   }

   /// <summary>An archive reader that reads data shared between archives.</summary>
   [ReleasedInterface]
   public interface IArchiveReader2 : IArchiveReader
   {
   }

   /// <summary>A meta object that knows whether its object was read back completely.</summary>
   [ReleasedInterface]
   public interface IMetaObject5 : IMetaObject
   {
      bool DeserializedIncompletely { get; }
   }

   /// <summary>A root object of a project source.</summary>
   public interface IProjectSourceNode : IVirtualPSNode
   {
      IObject GetObject();
   }

   public partial interface IProjectSource
   {
      System.Collections.Generic.ICollection<IProjectSourceNode> RootObjects { get; }
   }

   public partial class PromptEncryptionPasswordEventArgs
   {
      /// <summary>The name of the stream that is to be decrypted.</summary>
      public string StreamName { get; set; }

      /// <summary>The password handed in by Proceed; null while none is.</summary>
      public string Password { get; private set; }

      /// <summary>Goes on with the password.</summary>
      public void Proceed(string stPassword)
      {
         Password = stPassword;
      }
   }

   public static class EditorsOfObject
   {
      /// <summary>The open editors of that object.</summary>
      public static IEditor[] GetEditors(this IEditorManager manager, int nProjectHandle, Guid objectGuid)
      {
         return manager.GetEditors().Where(editor => editor.ProjectHandle == nProjectHandle && editor.ObjectGuid == objectGuid).ToArray();
      }
   }
}

namespace PELTELOR.ElreVia.Core.External
{
   public partial interface IFileReference : IDisposable
   {
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class LibraryProjectAttributes
   {
      extension(ProjectAttributes attribute)
      {
         /// <summary>The attribute as the guid a project is opened with.</summary>
         public Guid Guid => attribute == ProjectAttributes.Library ? new Guid("{3E1F7A52-6C0B-4B8E-9F6D-2A5C1B7E4D04}") : new Guid("{3E1F7A52-6C0B-4B8E-9F6D-2A5C1B7E4D05}");
      }
   }

   /// <summary>The OEM customization of the installation: this host installs none, so it holds no values.</summary>
   public sealed class HostOEMCustomization : IOEMCustomization
   {
      public bool HasValue(string stSection, string stKey) => false;

      public object GetValue(string stSection, string stKey) => null;
   }

   public static class ProjectFromSource
   {
      extension(IProjectManager projects)
      {
         /// <summary>Creating a project from a project source needs the platform's project storage, which this host does not hold.</summary>
         public IProject CreateProject(string stFolder, string stName, string stProfileName, Profile profile, IProjectSource source, Guid[] attributes) => throw new NotSupportedException("The project storage of the platform is not hosted.");
      }
   }
}
