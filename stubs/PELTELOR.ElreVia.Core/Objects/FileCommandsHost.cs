// Stand-in for the IDE platform host (not rebuilt), the parts the file commands (270) use: the project
// wizard and converter factories the new/open commands hand on to, the project manager's question whether a
// project is in use elsewhere, a pasted node during a merge, the project update configurator's upgrade and
// unknown-data choices, the workspace setup providers, and the browser control of the
// start page. Called members only.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>A wizard that creates and opens a new project from a template.</summary>
   [ReleasedInterface]
   public interface IProjectWizard
   {
      /// <summary>Creates the project stName in stDirectory and opens it; null where the user cancelled.</summary>
      IProject Execute(string stName, string stDirectory);
   }

   public enum ProjectType
   {
      PROJECT,
      LIBRARY,
      // The names the library manager editor (573) gives them.
      eProject = PROJECT,
      eLibrary = LIBRARY
   }

   /// <summary>A converter that turns a foreign project file into a project or a library.</summary>
   [ReleasedInterface]
   public interface IProjectConverterFactory
   {
      string Name { get; }

      /// <summary>"Name|pattern" as the file dialog takes it.</summary>
      string FileFilter { get; }

      ProjectType ProjectType { get; }
   }

   public partial interface IProjectConverterFactoryManager
   {
      IProjectConverterFactory[] Factories { get; }

      IProjectConverterFactory GetFactory(Guid factoryGuid);
   }

   /// <summary>One object pasted while a project is merged.</summary>
   public partial class StructuredViewPasteNodeEventArgs : EventArgs
   {
      public StructuredViewPasteNodeEventArgs(Guid objectGuid, string name, Exception exception)
      {
         ObjectGuid = objectGuid;
         Name = name;
         Exception = exception;
      }

      public Guid ObjectGuid { get; }

      public string Name { get; }

      /// <summary>Why the paste failed; null where it succeeded.</summary>
      public Exception Exception { get; }
   }

   /// <summary>Prepares the workspace object of a newly created project.</summary>
   [ReleasedInterface]
   public interface INewProjectWorkspaceSetupProvider
   {
      void PrepareWorkspaceObject(int nProjectHandle);
   }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>Raised while a project opens that another user's lock file names; the handler continues or cancels.</summary>
   public class QueryProjectConcurrentlyUsedEventArgs : EventArgs
   {
      public QueryProjectConcurrentlyUsedEventArgs(string userName, string machineName)
      {
         UserName = userName;
         MachineName = machineName;
      }

      public string UserName { get; }

      public string MachineName { get; }

      /// <summary>True once a handler chose to open the project all the same.</summary>
      public bool Continue { get; private set; }

      public void ContinueOpen() { Continue = true; }

      public void CancelOpen() { Continue = false; }
   }

   public delegate void QueryProjectConcurrentlyUsedEventHandler(object sender, QueryProjectConcurrentlyUsedEventArgs e);

   public partial interface IProjects5
   {
      event QueryProjectConcurrentlyUsedEventHandler QueryProjectConcurrentlyUsed;
   }
}

namespace ELREVIA.ProjectUpdateConfigurator
{
   /// <summary>What to do with a project stored in an older format.</summary>
   public enum UpgradeStorageFormatOptions
   {
      NotSet,
      AskUser,
      DoNotUpgradeProject,
      UpgradeProject,
      UndoOperation
   }

   /// <summary>What to do with a project that holds data of unknown types.</summary>
   public enum UnknownDataOptions
   {
      NotSet,
      AskUser,
      CloseProject,
      OpenProject
   }

   public partial interface IProjectUpdateConfigurator
   {
      UpgradeStorageFormatOptions? GetUpgradeStorageFormatOptions();

      void SetUpgradeStorageFormatOptions(UpgradeStorageFormatOptions options);

      UnknownDataOptions? GetUnknownDataOptions();

      void SetUnknownDataOptions(UnknownDataOptions options);
   }
}

namespace ELREVIA.WebView2Wrapper
{
   /// <summary>The embedded browser control (not rebuilt: no browser runs here).</summary>
   [ReleasedInterface]
   public partial interface IWebView2Wrapper
   {
      Control Control { get; }

      /// <summary>The page shown where a page fails to load.</summary>
      string PageLoadErrorHtml { get; set; }

      void OpenUrl(string url);
   }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>The installation's own rule for the name of a new project; null where it has none.</summary>
   [ReleasedDelegate]
   public delegate string ProjectNamingConventionDelegate(string stLocation, string stName, string stTemplate);

   [ReleasedInterface]
   public interface IProject4 : IProject
   {
      /// <summary>Saves the project in the format of the given profile.</summary>
      bool Save(Profile profile, string stProfileName);
   }

   [ReleasedInterface]
   public interface IProjects4 : IProjectManager
   {
      IProject OpenProject(string stPath, bool bReadOnly, Guid[] attributes);
   }

   public partial interface IProject6
   {
      /// <summary>Set once the user saved the project by a command (not by an automatic save).</summary>
      bool ExplicitlySaved { get; set; }
   }

   public static class FileCommandsProjectManager
   {
      extension(IProjectManager projects)
      {
         /// <summary>Converting a foreign project file needs the platform's converters, which this host does not hold.</summary>
         public IProject ImportProject(string stPath, string stNewPath, Guid converterGuid, params Guid[] attributes)
            => throw new NotSupportedException("The project converters are not hosted here.");
      }

      extension(LanguageModel.ILanguageModelManager17 languageModelManager)
      {
         /// <summary>Tells the language model that a project was saved under a new path: the host's language model is not rebuilt, so nothing holds the old path.</summary>
         public void OnSaveProjectAs(string stOldPath, string stNewPath)
         {
         }
      }

      extension(LanguageModel.ICompilerVersionManager5 manager)
      {
         /// <summary>The compiler versions installed here: none, the compiler is not rebuilt.</summary>
         public Version[] AvailableCompilerVersionsOEMFilteredNotReplaced => new Version[0];

         /// <summary>The primary project's compiler version: the compiler is not rebuilt, so there is none to set.</summary>
         public void SetCompilerVersion(Version version)
         {
         }
      }
   }

   /// <summary>The proxy the system is set to use (no browser runs here).</summary>
   public static class ProxyInformation
   {
      /// <summary>The host of the default proxy; null where there is none.</summary>
      public static string GetDefaultWebProxy()
      {
         Uri probe = new Uri("http://localhost/");
         System.Net.IWebProxy proxy = System.Net.WebRequest.DefaultWebProxy;
         if (proxy == null || proxy.IsBypassed(probe))
            return null;
         Uri proxyUri = proxy.GetProxy(probe);
         return proxyUri == probe ? null : proxyUri.Authority;
      }
   }

   /// <summary>The system's credential prompt, which does not exist under Mono: it is never confirmed.</summary>
   public static class Authentication
   {
      public static bool PromptForPassword(IntPtr hwndParent, string stTarget, string stCaption, string stMessage, bool bSaveChecked, bool bShowSave, out string stUserName, out string stPassword)
      {
         stUserName = null;
         stPassword = null;
         return false;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class Profile
   {
      /// <summary>Whether add-ons extend the profile: the stand-in's profiles have none.</summary>
      public bool HasExtensions() => false;
   }
}

namespace PELTELOR.ElreVia.Core.Options
{
   [ReleasedInterface]
   public interface IOptionKey2 : IOptionKey
   {
      /// <summary>A sub-key that is not written to the storage where isTransient is set.</summary>
      IOptionKey CreateSubKey(string stName, bool isTransient);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial class ProjectLoadedEventArgs
   {
      public int ProjectHandle { get; set; }
   }

   public partial class ProjectCreatedEventArgs
   {
      public int ProjectHandle { get; set; }
   }

   public partial class UnknownDataWarningEventArgs
   {
      public int ProjectHandle { get; set; }
   }

   /// <summary>A project holds data that its profile cannot save; the handler may upgrade the profile.</summary>
   public partial class UnserializableDataErrorEventArgs
   {
      public int ProjectHandle { get; set; }

      public bool UpgradeProfile { get; private set; }

      public void SetUpgradeProfile() { UpgradeProfile = true; }
   }

   /// <summary>The same, raised where the operation that led to it can be undone.</summary>
   public class UnserializableDataErrorEventArgs2 : UnserializableDataErrorEventArgs
   {
      public bool UndoOperation { get; private set; }

      public void SetUndoOperation() { UndoOperation = true; }
   }

   public partial class PromptEncryptionPasswordEventArgs
   {
      /// <summary>Why no password was handed in; null while none is.</summary>
      public Exception CancelReason { get; private set; }

      /// <summary>Stops the opening of the encrypted stream.</summary>
      public void Cancel(Exception reason)
      {
         CancelReason = reason;
      }
   }

   [ReleasedInterface]
   public interface ISharedDataStorage2 : ISharedDataStorage
   {
      void CompactTables();
   }

   /// <summary>The password given for an encrypted project is wrong.</summary>
   public class WrongEncryptionPasswordException : Exception
   {
      public WrongEncryptionPasswordException(string stMessage) : base(stMessage) { }
   }

   /// <summary>A project could not be saved; the message says why.</summary>
   public class ProjectSaveException : Exception
   {
      public ProjectSaveException(string stMessage) : base(stMessage) { }
   }

   /// <summary>A project is encrypted with a licence dongle that is not plugged in.</summary>
   public class DongleRequiredException : Exception
   {
      public DongleRequiredException(string stMessage, IDongleEncryption dongleEncryption) : base(stMessage)
      {
         DongleEncryption = dongleEncryption;
      }

      public IDongleEncryption DongleEncryption { get; }
   }

   /// <summary>Another user has the project open.</summary>
   public class ProjectConcurrentlyInUseException : Exception
   {
      public ProjectConcurrentlyInUseException(string stMessage, bool bHandled) : base(stMessage)
      {
         Handled = bHandled;
      }

      /// <summary>True where the user was told already (and chose not to open it).</summary>
      public bool Handled { get; }
   }

   /// <summary>A foreign project could not be converted, or only in part.</summary>
   public partial class ProjectConversionFailedException : Exception
   {
      public ProjectConversionFailedException(string stMessage, bool bPartially) : base(stMessage)
      {
         Partially = bPartially;
      }

      public bool Partially { get; }
   }
}

namespace ELREVIA.ProjectUpdateConfigurator
{
   public partial interface IProjectUpdateConfigurator
   {
      UpgradeStorageFormatOptions? GetUnserializableDataOptions();

      void SetUnserializableDataOptions(UpgradeStorageFormatOptions options);
   }
}
