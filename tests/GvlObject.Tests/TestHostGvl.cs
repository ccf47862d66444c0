// Test helper: the host services that the GVL object's dependency bag asks for beyond the property object tests'
// doubles (the IDE host is not rebuilt). The engine hands out the part's own resources, the project manager a
// primary project in a folder of the test run, the compiler version manager the version a test sets; the
// language model manager records the models put to it. The other members are not reached by the tests.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace GvlObject.Tests
{
   /// <summary>
   /// Engine double that serves as its own resource manager, so resource lookups go to the assembly
   /// of the type that asks.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine3")]
   public class TestEngine3 : IEngine3, IResourceManager
   {
      /// <summary>
      /// There is no frame and no message service; a path that needs a window or a message box gets
      /// null.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => this;
      /// <summary>
      /// Each read creates a new mock, so a setup made on one read is not seen by the next.
      /// </summary>
      public IOEMCustomization OEMCustomization => Mock.Of<IOEMCustomization>();
      /// <summary>
      /// Runs the delegate at once on the calling thread and returns its result, even when bAsync
      /// is true; no thread switch takes place.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Subscriptions are dropped, so these events never fire.
      /// </summary>
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
      /// <summary>
      /// Reads the icon from a manifest resource of the asking type's assembly by its full resource
      /// name; an unknown name gives a null stream, and building the Icon fails.
      /// </summary>
      public Icon GetIcon(Type type, string stName) => new Icon(type.Assembly.GetManifestResourceStream(stName));
      /// <summary>
      /// Bitmaps, cursors and raw objects are not served; asking for one throws
      /// NotSupportedException.
      /// </summary>
      public Bitmap GetBitmap(Type type, string stName) => throw new NotSupportedException();
      public Cursor GetCursor(Type type, string stName) => throw new NotSupportedException();
      public object GetObject(Type type, string stName) => throw new NotSupportedException();
      public object GetObject(Type type, string stName, CultureInfo culture) => throw new NotSupportedException();
      /// <summary>
      /// Uses the current UI culture when the caller gives none.
      /// </summary>
      public string GetString(Type type, string stName) => GetString(type, stName, CultureInfo.CurrentUICulture);
      /// <summary>
      /// A new ResourceManager is created on each call, with the type's full name as base name in
      /// its assembly; GetString(typeof(X), "Name") reads from X.resources and falls back to the
      /// neutral culture.
      /// </summary>
      public string GetString(Type type, string stName, CultureInfo culture) => new ResourceManager(type).GetString(stName, culture);
   }

   /// <summary>The host's projects: the primary project lies in a folder of the test run; no project is a library.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// One folder per test run: the guid in "N" form adds 32 hex digits without hyphens, so runs
      /// do not share files. GvlObjectTests' static constructor creates it.
      /// </summary>
      public static readonly string Folder = Path.Combine(Path.GetTempPath(), "GvlTests" + Guid.NewGuid().ToString("N"));
      /// <summary>The handle of the primary project (a test that opens its project as the primary one sets it).</summary>
      public static int PrimaryHandle;
      /// <summary>
      /// A new mock on every read, carrying the current PrimaryHandle, so a handle set later is
      /// picked up; 0 is reported until a test sets one. The path is Test.project in Folder, and
      /// the project is never a library.
      /// </summary>
      public IProject PrimaryProject => Mock.Of<IProject>(p => p.Handle == PrimaryHandle && p.Path == Path.Combine(Folder, "Test.project") && p.Library == false);
      /// <summary>
      /// Only the primary project is listed.
      /// </summary>
      public IProject[] Projects => new[] { PrimaryProject };
      /// <summary>
      /// Any handle gets a project mock with that handle that is not a library; no path is set up
      /// on it.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Mock.Of<IProject>(p => p.Handle == nProjectHandle && p.Library == false);
      /// <summary>
      /// No host functions exist: each one is reported unavailable, and a call returns null.
      /// </summary>
      public bool IsFunctionAvailable(string stFunction) => false;
      public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument xmlInput) => null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>The language model manager in the version the GVL object asks for: it records the models put to it.</summary>
   [TypeGuid("{3C8E1F52-7A94-4B06-9D21-E5F0A7B3C864}")]
   public class TestLanguageModelManager25 : PropertyObject.Tests.TestLanguageModelManager, ILanguageModelManager25
   {
      /// <summary>
      /// Every provider that is put, in order; a provider put twice appears twice, which lets a
      /// test count repeated puts.
      /// </summary>
      public readonly List<ILanguageModelProvider> PutModels = new List<ILanguageModelProvider>();
      /// <summary>
      /// bUpdate is ignored; only the provider is recorded.
      /// </summary>
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => PutModels.Add(provider);
      /// <summary>
      /// No scanner or parser is made; callers get null.
      /// </summary>
      IScanner ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => null;
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) => null;
      event CompileEventHandler ILanguageModelManager25.AfterLocation { add { } remove { } }
      event EventHandler ILanguageModelManager25.BeforeClearAll { add { } remove { } }
      /// <summary>
      /// Queued library contexts are not processed; reaching this throws.
      /// </summary>
      void ILanguageModelManager25.ProcessQueuedLibraryPreCompileContexts(bool bWait) => throw new NotSupportedException();
   }

   /// <summary>The compiler version of the project, as a test sets it.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager7")]
   public class TestCompilerVersionManager7 : ICompilerVersionManager7
   {
      public static Version Version = new Version(3, 5, 13, 0);
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => Version >= new Version(nMajor, nMinor, nServicePack, nPatch);
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      /// <summary>
      /// The same version for every project handle.
      /// </summary>
      public Version CompilerVersionToUse(int nProjectHandle) => Version;
      public string MapFromInternalToOEMTextSave(Version version) => version.ToString();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager")]
   public class TestTargetSettingsManager : ITargetSettingsManager
   {
      /// <summary>
      /// Target settings are not served; reading Settings throws NotSupportedException.
      /// </summary>
      ITargetSettingsList ITargetSettingsManager.Settings => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
   public class TestTargetSettingsProvider : ITargetSettingsProvider
   {
      /// <summary>
      /// Every lookup throws, with or without a default value.
      /// </summary>
      IRegisteredTargetSetting ITargetSettingsProvider.GetSetting(string path) => throw new NotSupportedException();
      IRegisteredTargetSetting ITargetSettingsProvider.GetSetting(string path, object defaultValue) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IObjectComparer")]
   public class TestObjectComparer : IObjectComparer
   {
      /// <summary>
      /// Object comparison is not served; both calls throw NotSupportedException.
      /// </summary>
      bool IObjectComparer.AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes) => throw new NotSupportedException();
      bool IObjectComparer.CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IGenericEmbeddedObject3WayMerger")]
   public class TestGenericEmbeddedObject3WayMerger : IGenericEmbeddedObject3WayMerger
   {
      /// <summary>
      /// Three-way merging is not served; every member throws NotSupportedException.
      /// </summary>
      bool IGenericEmbeddedObject3WayMerger.AcceptsObjectType(Type[] embeddedObjectTypes) => throw new NotSupportedException();
      MergeFlags IGenericEmbeddedObject3WayMerger.GetSupportedMergeFlags(Type[] embeddedObjectTypes) => throw new NotSupportedException();
      MergeResult IGenericEmbeddedObject3WayMerger.Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject) => throw new NotSupportedException();
      MergeResult IGenericEmbeddedObject3WayMerger.Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities
   {
      /// <summary>
      /// No pre-compile utilities are handed out; reading them throws.
      /// </summary>
      IPreCompileUtilities ILanguageModelUtilities.PreCompileUtils => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveWriter")]
   public class TestArchiveWriter : IArchiveWriter
   {
      /// <summary>
      /// Archives are neither written nor read here; each member throws, so a path that saves or
      /// loads through them fails with NotSupportedException.
      /// </summary>
      public void Initialize(string stFileName, Encoding encoding) => throw new NotSupportedException();
      public void Initialize(Stream stream, Encoding encoding) => throw new NotSupportedException();
      public void Save(IArchivable rootObject) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveReader")]
   public class TestArchiveReader : IArchiveReader
   {
      /// <summary>
      /// Reading an archive throws on every member, like the writer above.
      /// </summary>
      public void Initialize(string stFileName) => throw new NotSupportedException();
      public void Initialize(Stream stream) => throw new NotSupportedException();
      public IArchivable Load() => throw new NotSupportedException();
      public void Fill(IArchivable obj) => throw new NotSupportedException();
   }
   /// <summary>The library loader (the library manager, 574, is not in these tests).</summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader12")]
   public class TestLibraryLoader : ILibraryLoader12
   {
      /// <summary>
      /// Every version of the loader interface, from the base one through 12, is implemented
      /// explicitly; each member throws NotSupportedException.
      /// </summary>
      string ILibraryLoader12.ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool hasBeenRedirected) { resolutionInfo = default; hasBeenRedirected = default; throw new NotSupportedException(); }
      Guid ILibraryLoader12.DefaultPlaceholderResolverTypeGuid { get => throw new NotSupportedException(); }
      void ILibraryLoader4.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bLinkAll) => throw new NotSupportedException();
      /// <summary>
      /// The library-load events of versions 5 and 10 drop their subscriptions, so they never fire.
      /// </summary>
      event LoadLibrariesEventHandler ILibraryLoader5.BeforeLoadingAllLibraries { add { } remove { } }
      event LoadLibrariesEventHandler ILibraryLoader5.AfterLoadingAllLibraries { add { } remove { } }
      string ILibraryLoader6.LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary) => throw new NotSupportedException();
      string ILibraryLoader6.LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader6.UnloadSystemPlaceholderLibrary(string stPlaceholderName, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader7.ResolveAllLibraries(int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      string[] ILibraryLoader8.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution) => throw new NotSupportedException();
      string ILibraryLoader8.LoadTemporaryLibrary(IManagedLibrary library, string stPath, out IFileReference fr) { fr = default; throw new NotSupportedException(); }
      void ILibraryLoader8.UnloadTemporaryLibrary(string stTemporaryLibraryId) => throw new NotSupportedException();
      string ILibraryLoader9.LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bLinkAll) => throw new NotSupportedException();
      event EventHandler<LibrarySetChangedEventArgs> ILibraryLoader10.LibrarySetChanged { add { } remove { } }
      Stream ILibraryLoader11.GetLanguageModelStreamOfCompiledLibrary(int projectHandle) => throw new NotSupportedException();
      ILibraryResolutionContext ILibraryLoader11.CreateResolutionContext() => throw new NotSupportedException();
      void ILibraryLoader.LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary) => throw new NotSupportedException();
      void ILibraryLoader.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      void ILibraryLoader.UnloadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      int ILibraryLoader2.GetProjectHandle(string stPath) => throw new NotSupportedException();
      bool ILibraryLoader3.ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany) { stTitle = default; stVersion = default; stCompany = default; throw new NotSupportedException(); }
      string[] ILibraryLoader3.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany) => throw new NotSupportedException();
      bool ILibraryLoader3.ReplaceLibrary(int nProjectHandle, Guid applicationObjectGuid, string stDisplayNameExisting, string stDisplayNameNew, bool bPromptUser) => throw new NotSupportedException();
   }
}
