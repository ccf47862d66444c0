/*
 * Provides the host components the project archive tests need, marked with SystemInterface or
 * TypeGuid attributes. The category's TypeGuid is the one the archive test passes to
 * CreateInstance. There is a minimal engine, a message service, a text file archive category, a
 * plain selected item, and a library manager and device repository whose members all throw
 * NotSupportedException. Most engine and message members return null, a default or nothing. Errors
 * sent to the message service become exceptions, so an error the archive code reports fails the
 * test with its text. TextFileCategory saves from its static source folder but extracts beside
 * whatever project file path it is given, so archiving and extraction can use different folders.
 */
using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectArchive;

namespace ProjectArchive.Tests
{
   /// <summary>The host engine at the level the project archive asks for.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine8")]
   public class TestEngine : IEngine8
   {
      /// <summary>
      /// Frame, MessageService, ResourceManager and OEMCustomization all return null, so code that
      /// reaches the message service through the engine gets null rather than TestMessageService.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      /// <summary>
      /// Runs the delegate at once on the calling thread whatever bAsync says, and returns its
      /// result; DynamicInvoke wraps an exception thrown by the delegate in a
      /// TargetInvocationException.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// The argument is dropped, so MessageService stays null.
      /// </summary>
      public void SetMessageService(IMessageService messageService) { }
      public void ReportConsoleReady() { }
      /// <summary>
      /// The event accessors discard every handler, so subscribers are never kept or called.
      /// </summary>
      public event EngineStateHandler ConsoleReady { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
      public event ExitingEventHandler Exiting { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Throws with the message text only; the key and the arguments are dropped.
      /// </summary>
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => throw new InvalidOperationException(stMessage);
      /// <summary>
      /// Warnings and information messages are discarded without a record.
      /// </summary>
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Answers with the caller's default result, so a question never blocks the test.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// Sets selection to null rather than an array, and returns the default result.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      /// <summary>
      /// Nothing is stored, which is why ResetStoredResult below has nothing to do.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>A project archive category plug-in: each item is a text file in the project's folder.</summary>
   [TypeGuid("{6B1F0C7A-3D52-4E8B-A9C1-2F4E7D6B8C05}")]
   public class TextFileCategory : IProjectArchiveCategory
   {
      /// <summary>
      /// Shared by all instances. It must be set before GetArchiveItemIds, because
      /// Directory.GetFiles throws ArgumentNullException for a null path.
      /// </summary>
      public static string SourceFolder;
      public string Name => "Text files";
      public string Description => "Text files of the project";
      public bool SelectByDefault => true;
      /// <summary>
      /// Ignores the project handle and returns full paths of the files directly in SourceFolder;
      /// subfolders are not searched.
      /// </summary>
      public System.Collections.Generic.IEnumerable<string> GetArchiveItemIds(int nProjectHandle) => Directory.GetFiles(SourceFolder);
      public string GetArchiveItemDisplayName(string stArchiveItemId) => Path.GetFileName(stArchiveItemId);
      public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
      {
         // With a bare id such as "notes 100%.txt" this opens the file in SourceFolder, while a
         // full-path id is opened as it stands because Path.Combine keeps a rooted second part.
         using (var file = File.OpenRead(Path.Combine(SourceFolder, stArchiveItemId)))
            file.CopyTo(stream);
      }
      /// <summary>
      /// Writes the item into the folder of the project file path, creating or overwriting it, so
      /// "...\extracted\Demo.project" and "notes 100%.txt" give "...\extracted\notes 100%.txt". The
      /// notify handler is not used, and the method returns true once the copy finishes.
      /// </summary>
      public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
      {
         using (var file = File.Create(Path.Combine(Path.GetDirectoryName(stProjectFilePath), stArchiveItemId)))
            stream.CopyTo(file);
         return true;
      }
      /// <summary>
      /// No finishing step is needed because each item was already written whole.
      /// </summary>
      public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds) { }
   }

   /// <summary>An item the user selected for the archive, as the save dialog hands it on.</summary>
   public class SelectedItem : IProjectArchiveItem
   {
      public IProjectArchiveCategory Category { get; set; }
      public string Id { get; set; }
   }

   [SystemInterface("PELTELOR.ElreVia.LibManObject.IManagedLibraryManager")]
   public class TestManagedLibraryManager : IManagedLibraryManager
   {
      /// <summary>
      /// Every member is an explicit interface implementation, so it can only be called through
      /// IManagedLibraryManager, and each one throws.
      /// </summary>
      IManagedLibraryRepository IManagedLibraryManager.GetRepository(int nIndex) => throw new NotSupportedException();
      IManagedLibraryRepository[] IManagedLibraryManager.GetAllRepositories() => throw new NotSupportedException();
      int IManagedLibraryManager.FindRepository(IManagedLibraryRepository repos) => throw new NotSupportedException();
      IManagedLibraryRepository IManagedLibraryManager.InsertRepository(int nIndex, string stRootFolder, string stName) => throw new NotSupportedException();
      void IManagedLibraryManager.InsertRepository(int nIndex, IManagedLibraryRepository repos) => throw new NotSupportedException();
      void IManagedLibraryManager.RemoveRepository(IManagedLibraryRepository repos, bool bDestroy) => throw new NotSupportedException();
      void IManagedLibraryManager.MoveRepository(IManagedLibraryRepository repos, int nNewIndex) => throw new NotSupportedException();
      int IManagedLibraryManager.GetLibraryCount(IManagedLibraryRepository repos) => throw new NotSupportedException();
      IManagedLibrary IManagedLibraryManager.GetLibrary(IManagedLibraryRepository repos, string stDisplayName) => throw new NotSupportedException();
      IManagedLibrary[] IManagedLibraryManager.GetAllLibraries(IManagedLibraryRepository repos) => throw new NotSupportedException();
      IManagedLibrary IManagedLibraryManager.InstallLibrary(IManagedLibraryRepository repos, string stPath, bool bOverwrite) => throw new NotSupportedException();
      void IManagedLibraryManager.UninstallLibrary(IManagedLibraryRepository repos, IManagedLibrary managedLibrary) => throw new NotSupportedException();
      /// <summary>
      /// The out parameter is assigned before the throw because C# requires it to be assigned on
      /// every path that could return.
      /// </summary>
      IManagedLibrary IManagedLibraryManager.FindLibrary(string stDisplayName, out IManagedLibraryRepository repos) { repos = default; throw new NotSupportedException(); }
      IManagedLibrary[] IManagedLibraryManager.GetAllLibraries(bool bExcludeShadowedLibs) => throw new NotSupportedException();
      string IManagedLibraryManager.GetFilePath(IManagedLibrary managedLibrary) => throw new NotSupportedException();
      bool IManagedLibraryManager.CheckConsistency(IManagedLibraryRepository repos, out string[] messages) { messages = default; throw new NotSupportedException(); }
      bool IManagedLibraryManager.CheckConsistency(string stRootFolder, out string[] messages) { messages = default; throw new NotSupportedException(); }
      /// <summary>
      /// Even reading the repository count throws.
      /// </summary>
      int IManagedLibraryManager.RepositoryCount { get => throw new NotSupportedException(); }
   }

   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceRepository")]
   public class TestDeviceRepository : IDeviceRepository
   {
      /// <summary>
      /// Every member of this repository throws, so any device lookup during archiving fails the
      /// test at once.
      /// </summary>
      public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => throw new NotSupportedException();
      public IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId) => throw new NotSupportedException();
      public IRepositorySourceCollection Sources => throw new NotSupportedException();
      public IDeviceIdentification ImportDevice(string stFile, IRepositorySource src) => throw new NotSupportedException();
      public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath) => throw new NotSupportedException();
      public IVendorDescription ImportVendorDescription(string stFile, IRepositorySource src) => throw new NotSupportedException();
      public IVendorDescription ImportVendorDescription(Stream stream, IRepositorySource src, string stSourcePath) => throw new NotSupportedException();
      public void RemoveDevice(IDeviceIdentification device, IRepositorySource src) => throw new NotSupportedException();
      public void RemoveVendorDescription(int nVendorId, IRepositorySource src) => throw new NotSupportedException();
      public void AddReference(IDeviceIdentification device, Guid guidObject) => throw new NotSupportedException();
      public void RemoveReference(IDeviceIdentification device, Guid guidObject) => throw new NotSupportedException();
      public IDeviceDescription GetDevice(IDeviceIdentification device) => throw new NotSupportedException();
      public IDeviceDescription GetDevice(IDeviceIdentification device, out IRepositorySource source) => throw new NotSupportedException();
      public IVendorDescription GetVendorDescription(int nVendorId) => throw new NotSupportedException();
      public IVendorDescription GetVendorDescription(int nVendorId, out IRepositorySource source) => throw new NotSupportedException();
      public IDeviceCollection GetAllDevices() => throw new NotSupportedException();
      public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => throw new NotSupportedException();
      public IDeviceCollection GetAllDevices(IRepositorySource source) => throw new NotSupportedException();
      public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId, IRepositorySource source) => throw new NotSupportedException();
      public IVendorDescription[] GetAllVendorDescriptions() => throw new NotSupportedException();
      public IVendorDescription[] GetAllVendorDescriptions(IRepositorySource source) => throw new NotSupportedException();
      public XmlReader GetXmlDeviceDescription(IDeviceIdentification device) => throw new NotSupportedException();
      public XmlNode GetXmlDeviceNode(IDeviceIdentification device) => throw new NotSupportedException();
      public XmlNode GetXmlGlobalNode(IDeviceIdentification device, string stNodeName) => throw new NotSupportedException();
      public IDeviceCategory GetDeviceCategory(Guid typeGuid) => throw new NotSupportedException();
      public IDeviceCategory GetDeviceCategory(int nDeviceCategory) => throw new NotSupportedException();
      public IDeviceFamily GetDeviceFamily(string stFamily) => throw new NotSupportedException();
   }
}
