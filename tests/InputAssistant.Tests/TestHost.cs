/*
 * Serves the host interfaces the input assistant resolves through the component manager. Each
 * class carries a SystemInterface name and implements one interface explicitly by forwarding every
 * member to one Moq mock, kept per interface type in TestHost. Each forwarder reads that mock
 * through its static T property on every call and keeps no state of its own. So all instances of a
 * class share one mock, and a setup a test makes before or after the component is created applies
 * to later calls. Mocks are made on first request and live for the whole test run, so setups from
 * earlier tests stay until a newer setup of the same call takes precedence.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using Moq;

namespace InputAssistant.Tests
{
   /// <summary>
   /// The host pieces the input assistant asks the component manager for (the compiler's language model, the engine,
   /// the services; not rebuilt): each class the component manager creates hands every call on to the test's mock of
   /// its interface, so a test sets up only what the job it follows reads.
   /// </summary>
   public static class TestHost
   {
      /// <summary>
      /// One mock per interface type, added on first request by Mock&lt;T&gt;. Nothing in this
      /// class removes an entry, so a mock and its setups persist for the process.
      /// </summary>
      private static readonly Dictionary<Type, Mock> s_mocks = new Dictionary<Type, Mock>();

      /// <summary>
      /// Returns the shared mock for T and creates it on the first call. DefaultValue.Mock makes a
      /// member without a setup return a further mock where Moq can mock the return type. A chain
      /// such as PrimaryProject.Handle or PreCompileService.GetPrecompileSetOfSignature can then be
      /// set up in one expression, and unconfigured calls from the code under test get an object
      /// rather than null for such types.
      /// </summary>
      public static Mock<T> Mock<T>() where T : class
      {
         if (!s_mocks.TryGetValue(typeof(T), out Mock mock))
            s_mocks[typeof(T)] = mock = new Mock<T> { DefaultValue = DefaultValue.Mock };
         // The cast holds because the only store into the dictionary puts a Mock<T> under
         // typeof(T).
         return (Mock<T>)mock;
      }
   }

   /// <summary>
   /// Names the interface the component manager resolves to this class; it matches the interface
   /// the class implements.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine
   {
      /// <summary>
      /// Static and read on each access, so every TestEngine instance forwards to the same mock
      /// object from TestHost.
      /// </summary>
      private static IEngine T => TestHost.Mock<IEngine>().Object;
      IFrame IEngine.Frame { get => T.Frame; }
      /// <summary>
      /// With no setup, DefaultValue.Mock hands back a mock message service rather than null.
      /// </summary>
      IMessageService IEngine.MessageService { get => T.MessageService; }
      IResourceManager IEngine.ResourceManager { get => T.ResourceManager; }
      /// <summary>
      /// Subscriptions are added to and removed from the mock, which keeps the handlers, so a test
      /// can fire the event with Moq's Raise on TestHost.Mock&lt;IEngine&gt;().
      /// </summary>
      event EngineStateHandler IEngine.UIReady { add => T.UIReady += value; remove => T.UIReady -= value; }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22")]
   public class TestLanguageModelManager : ILanguageModelManager22
   {
      /// <summary>
      /// Every member below, of both interface levels, ends on this one mock of
      /// ILanguageModelManager22.
      /// </summary>
      private static ILanguageModelManager22 T => TestHost.Mock<ILanguageModelManager22>().Object;
      /// <summary>
      /// Forwards the argument unchanged; the answer is whatever the test set up for that
      /// precompile id, or a default mock.
      /// </summary>
      ISignature6 ILanguageModelManager22.GetSignatureForPrecompileID(Int32 p0) => T.GetSignatureForPrecompileID(p0);
      IPreCompileContext ILanguageModelManager22.GetPrecompileContextOfSignature(ISignature p0) => T.GetPrecompileContextOfSignature(p0);
      Guid ILanguageModelManager22.GetApplicationGuidByName(String p0) => T.GetApplicationGuidByName(p0);
      /// <summary>
      /// Void members forward too, so a test can check with Verify that the call happened and with
      /// which argument.
      /// </summary>
      void ILanguageModelManager22.SaveToProject(Int32 p0) { T.SaveToProject(p0); }
      void ILanguageModelManager22.ClearAll(Boolean p0) { T.ClearAll(p0); }
      void ILanguageModelManager22.RemoveLanguageModelOfProject(String p0) { T.RemoveLanguageModelOfProject(p0); }
      IPreCompileContext ILanguageModelManager22.GetLibraryPrecompileContext(String p0) => T.GetLibraryPrecompileContext(p0);
      IPreCompileContext ILanguageModelManager22.CheckInterfaceLibraryCompatibility(IPreCompileContext p0, IPreCompileContext p1) => T.CheckInterfaceLibraryCompatibility(p0, p1);
      /// <summary>
      /// All six arguments, the completion callback included, go to the mock. The callback is only
      /// run if a test's setup runs it.
      /// </summary>
      void ILanguageModelManager22.EnqueueSetLibraryPreCompileContextFromArchive(Stream p0, Guid p1, String p2, ISharedDataStorage p3, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> p4, Object p5) { T.EnqueueSetLibraryPreCompileContextFromArchive(p0, p1, p2, p3, p4, p5); }
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader p0, String p1) { T.SetLibraryPreCompileContextFromArchive(p0, p1); }
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader2 p0, String p1, ISharedDataStorage p2) { T.SetLibraryPreCompileContextFromArchive(p0, p1, p2); }
      /// <summary>
      /// Events of ILanguageModelManager22 forward their subscriptions in the same way as the
      /// engine's.
      /// </summary>
      event EventHandler ILanguageModelManager22.AfterClearAll { add => T.AfterClearAll += value; remove => T.AfterClearAll -= value; }
      event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> ILanguageModelManager22.SetLibraryPreCompileContextCompletionPostProcess { add => T.SetLibraryPreCompileContextCompletionPostProcess += value; remove => T.SetLibraryPreCompileContextCompletionPostProcess -= value; }
      /// <summary>
      /// Members of the base interface ILanguageModelManager21 must be implemented under that
      /// interface's name. The cast sends the call to the same mock object through the base
      /// interface. The tests' setups of GetAllVariables and AllPreCompileContexts are written
      /// against Mock&lt;ILanguageModelManager22&gt; and reach these members this way.
      /// </summary>
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => ((ILanguageModelManager21)T).CreateLanguageModelBuilder();
      IScanner ILanguageModelManager21.CreateScanner(String p0, Boolean p1, Boolean p2, Boolean p3, Boolean p4) => ((ILanguageModelManager21)T).CreateScanner(p0, p1, p2, p3, p4);
      IParser ILanguageModelManager21.CreateParser(IScanner p0) => ((ILanguageModelManager21)T).CreateParser(p0);
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid p0, Int32 p1, Boolean p2, Boolean p3) => ((ILanguageModelManager21)T).CreateTypifier(p0, p1, p2, p3);
      /// <summary>
      /// Each Guid-keyed lookup goes to the mock as is. Without a setup for that guid, the default
      /// mock answers.
      /// </summary>
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid p0) => ((ILanguageModelManager21)T).GetCompileContext(p0);
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid p0) => ((ILanguageModelManager21)T).GetPrecompileContext(p0);
      /// <summary>
      /// The out parameter is passed straight through, so whatever the mock assigns to it reaches
      /// the caller.
      /// </summary>
      ISignature ILanguageModelManager21.FindSignature(Guid p0, out IPreCompileContext p1) => ((ILanguageModelManager21)T).FindSignature(p0, out p1);
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 p0) => ((ILanguageModelManager21)T).GetAllVariables(p0);
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(Boolean p0, Boolean p1) => ((ILanguageModelManager21)T).AllPreCompileContexts(p0, p1);
      Boolean ILanguageModelManager21.IsExcludedFromBuild(Int32 p0, Guid p1) => ((ILanguageModelManager21)T).IsExcludedFromBuild(p0, p1);
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider p0, Boolean p1) { ((ILanguageModelManager21)T).PutLanguageModel(p0, p1); }
      void ILanguageModelManager21.RemoveLanguageModelOfObject(Int32 p0, Guid p1) { ((ILanguageModelManager21)T).RemoveLanguageModelOfObject(p0, p1); }
      void ILanguageModelManager21.ForceRebuildAll(Guid p0) { ((ILanguageModelManager21)T).ForceRebuildAll(p0); }
      void ILanguageModelManager21.ClearDownloadContext(Guid p0) { ((ILanguageModelManager21)T).ClearDownloadContext(p0); }
      Boolean ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid p0) => ((ILanguageModelManager21)T).ExecutionpointLoggingEnabled(p0);
      ICompileContext ILanguageModelManager21.GetReferenceContextIfAvailable(Guid p0) => ((ILanguageModelManager21)T).GetReferenceContextIfAvailable(p0);
      String ILanguageModelManager21.GetApplicationNameByGuid(Guid p0) => ((ILanguageModelManager21)T).GetApplicationNameByGuid(p0);
      /// <summary>
      /// Property getters forward the same way; with no setup the count of pending libraries comes
      /// back as 0, Moq's default for Int32.
      /// </summary>
      Int32 ILanguageModelManager21.PendingLibrariesInLoadQueue { get => ((ILanguageModelManager21)T).PendingLibrariesInLoadQueue; }
      ITypeInfo ILanguageModelManager21.TypeInfo { get => ((ILanguageModelManager21)T).TypeInfo; }
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts { get => ((ILanguageModelManager21)T).LibraryContexts; }
      /// <summary>
      /// Signature and compile events of the base interface are subscribed on the mock through the
      /// same cast.
      /// </summary>
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add => ((ILanguageModelManager21)T).SignatureInserted += value; remove => ((ILanguageModelManager21)T).SignatureInserted -= value; }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add => ((ILanguageModelManager21)T).SignatureChanged += value; remove => ((ILanguageModelManager21)T).SignatureChanged -= value; }
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add => ((ILanguageModelManager21)T).BeforeCompile += value; remove => ((ILanguageModelManager21)T).BeforeCompile -= value; }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add => ((ILanguageModelManager21)T).AfterLazyLibraryLoad += value; remove => ((ILanguageModelManager21)T).AfterLazyLibraryLoad -= value; }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider
   {
      /// <summary>
      /// The tests set up PreCompileService.GetPrecompileSetOfSignature on this mock; the service
      /// object reaches the caller through the getter below.
      /// </summary>
      private static ILMServiceProvider T => TestHost.Mock<ILMServiceProvider>().Object;
      /// <summary>
      /// Each service getter returns the mock's object for that service, a default mock unless a
      /// test set it up.
      /// </summary>
      ILMCachingService ILMServiceProvider.CachingService { get => T.CachingService; }
      ILMDownloadedApplicationService ILMServiceProvider.DownloadedApplicationService { get => T.DownloadedApplicationService; }
      ILMCreatorService ILMServiceProvider.CreatorService { get => T.CreatorService; }
      ILMPreCompileService ILMServiceProvider.PreCompileService { get => T.PreCompileService; }
      ILMCompileService ILMServiceProvider.CompileService { get => T.CompileService; }
      ILMLanguageModelProviderService ILMServiceProvider.LanguageModelProviderService { get => T.LanguageModelProviderService; }
      ILMPreCompileSmartCodingService ILMServiceProvider.PreCompileSmartCodingService { get => T.PreCompileSmartCodingService; }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6")]
   public class TestCompilerVersionManager : ICompilerVersionManager6
   {
      /// <summary>
      /// With no setup, CompilerVersionGreaterEq answers false for every version, Moq's default for
      /// Boolean.
      /// </summary>
      private static ICompilerVersionManager6 T => TestHost.Mock<ICompilerVersionManager6>().Object;
      Boolean ICompilerVersionManager6.CompilerVersionGreaterEq(Int32 p0, Int32 p1, Int32 p2, Int32 p3) => T.CompilerVersionGreaterEq(p0, p1, p2, p3);
      event EventHandler<CompilerVersionChangedEventArgs> ICompilerVersionManager6.CompilerVersionChanged { add => T.CompilerVersionChanged += value; remove => T.CompilerVersionChanged -= value; }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Errors, warnings and information go only to the mock, which records the calls for Verify;
      /// nothing is displayed.
      /// </summary>
      private static IMessageServiceWithKeys T => TestHost.Mock<IMessageServiceWithKeys>().Object;
      void IMessageServiceWithKeys.Error(String p0, String p1, Object[] p2) { T.Error(p0, p1, p2); }
      void IMessageServiceWithKeys.Warning(String p0, String p1, Object[] p2) { T.Warning(p0, p1, p2); }
      void IMessageServiceWithKeys.Information(String p0, String p1, Object[] p2) { T.Information(p0, p1, p2); }
      /// <summary>
      /// The three Prompt overloads each forward to the overload with the same parameters. Without
      /// a setup, the answer is the mock's default PromptResult.
      /// </summary>
      PromptResult IMessageServiceWithKeys.Prompt(String p0, PromptChoice p1, PromptResult p2, String p3, Object[] p4) => T.Prompt(p0, p1, p2, p3, p4);
      PromptResult IMessageServiceWithKeys.Prompt(String p0, Object[] p1, PromptChoice p2, PromptResult p3, out Boolean[] p4, String p5, Object[] p6) => T.Prompt(p0, p1, p2, p3, out p4, p5, p6);
      PromptResult IMessageServiceWithKeys.Prompt(String p0, PromptChoice p1, PromptResult p2, String p3, String p4, String p5, Object[] p6) => T.Prompt(p0, p1, p2, p3, p4, p5, p6);
      /// <summary>
      /// Resetting a stored result only reaches the mock; no stored prompt answers exist in this
      /// class.
      /// </summary>
      void IMessageServiceWithKeys.ResetStoredResult(String p0) { T.ResetStoredResult(p0); }
   }

   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.IToolTipService2")]
   public class TestToolTipService : IToolTipService2
   {
      /// <summary>
      /// Without a setup, the conversion returns Moq's default value for String, not the input
      /// text.
      /// </summary>
      private static IToolTipService2 T => TestHost.Mock<IToolTipService2>().Object;
      String IToolTipService2.ConvertReStructuredTextDocuCommentToPlainText(String p0) => T.ConvertReStructuredTextDocuCommentToPlainText(p0);
   }

   [SystemInterface("PELTELOR.ElreVia.LibManEditor.ILibraryUIServices3")]
   public class TestLibraryUIServices : ILibraryUIServices3
   {
      /// <summary>
      /// Only DisplayAddLibraryDialog is declared in ILibraryUIServices3 itself.
      /// </summary>
      private static ILibraryUIServices3 T => TestHost.Mock<ILibraryUIServices3>().Object;
      IEnumerable<String> ILibraryUIServices3.DisplayAddLibraryDialog(IWin32Window p0, Int32 p1, Guid p2) => T.DisplayAddLibraryDialog(p0, p1, p2);
      /// <summary>
      /// This and the next member come from ILibraryUIServices. They reach the mock through T
      /// without a cast because ILibraryUIServices3 includes them.
      /// </summary>
      Boolean ILibraryUIServices.ExportLibrary(IWin32Window p0, PELTELOR.ElreVia.LibManObject.IManagedLibrary p1) => T.ExportLibrary(p0, p1);
      PELTELOR.ElreVia.LibManObject.IManagedLibrary ILibraryUIServices.ConvertAndInstallLibrary(IWin32Window p0, PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository p1, String p2, Guid p3) => T.ConvertAndInstallLibrary(p0, p1, p2, p3);
   }

   [SystemInterface("PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities3")]
   public class TestObjectManagerUtilities : IObjectManagerUtilities3
   {
      /// <summary>
      /// The four-argument FindObject and the three HaveSameParent overloads are members of
      /// IObjectManagerUtilities3; the rest belong to its base interfaces.
      /// </summary>
      private static IObjectManagerUtilities3 T => TestHost.Mock<IObjectManagerUtilities3>().Object;
      IMetaObjectStub IObjectManagerUtilities3.FindObject(Int32 p0, Type p1, String p2, ICollection<Type> p3) => T.FindObject(p0, p1, p2, p3);
      String IObjectManagerUtilities3.GetFullApplicationName(IMetaObjectStub p0) => T.GetFullApplicationName(p0);
      Boolean IObjectManagerUtilities3.HaveSameParent(IMetaObjectStub p0, IMetaObjectStub p1, Type p2) => T.HaveSameParent(p0, p1, p2);
      /// <summary>
      /// The HaveSameParent overloads differ only in object versus stub arguments; each forwards to
      /// the overload of the same types.
      /// </summary>
      Boolean IObjectManagerUtilities3.HaveSameParent(IMetaObject p0, IMetaObject p1, Type p2) => T.HaveSameParent(p0, p1, p2);
      Boolean IObjectManagerUtilities3.HaveSameParent(IMetaObject p0, IMetaObjectStub p1, Type p2) => T.HaveSameParent(p0, p1, p2);
      /// <summary>
      /// Members of IObjectManagerUtilities and IObjectManagerUtilities2 are reached through casts
      /// to the interface that declares them, matching their explicit implementation here.
      /// </summary>
      IMetaObjectStub IObjectManagerUtilities.FindOwningObject(Int32 p0, Guid p1, Type p2) => ((IObjectManagerUtilities)T).FindOwningObject(p0, p1, p2);
      List<IObject> IObjectManagerUtilities.GetAllObjects(Int32 p0, Type p1) => ((IObjectManagerUtilities)T).GetAllObjects(p0, p1);
      List<IObject> IObjectManagerUtilities.GetAllObjects(Int32 p0, Type p1, Guid p2) => ((IObjectManagerUtilities)T).GetAllObjects(p0, p1, p2);
      /// <summary>
      /// Both GetAllMetaObjectStubs overloads forward their arguments as given; the variant with a
      /// Guid goes to the matching overload of the mock.
      /// </summary>
      List<IMetaObjectStub> IObjectManagerUtilities.GetAllMetaObjectStubs(Int32 p0, Type p1) => ((IObjectManagerUtilities)T).GetAllMetaObjectStubs(p0, p1);
      List<IMetaObjectStub> IObjectManagerUtilities.GetAllMetaObjectStubs(Int32 p0, Type p1, Guid p2) => ((IObjectManagerUtilities)T).GetAllMetaObjectStubs(p0, p1, p2);
      Int32 IObjectManagerUtilities.GetChildObjectCount(IObject p0, Type p1) => ((IObjectManagerUtilities)T).GetChildObjectCount(p0, p1);
      /// <summary>
      /// The three-argument FindObject returns IMetaObject, unlike the four-argument overload
      /// above, which returns IMetaObjectStub.
      /// </summary>
      IMetaObject IObjectManagerUtilities.FindObject(Int32 p0, Type p1, String p2) => ((IObjectManagerUtilities)T).FindObject(p0, p1, p2);
      Boolean IObjectManagerUtilities2.HasParent(IMetaObjectStub p0, IMetaObjectStub p1) => ((IObjectManagerUtilities2)T).HasParent(p0, p1);
      Boolean IObjectManagerUtilities2.HasParent(IMetaObject p0, IMetaObjectStub p1) => ((IObjectManagerUtilities2)T).HasParent(p0, p1);
      List<IMetaObjectStub> IObjectManagerUtilities2.FindOwningObjects(Int32 p0, Guid p1, Type p2) => ((IObjectManagerUtilities2)T).FindOwningObjects(p0, p1, p2);
   }

   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// The variables tests set PrimaryProject.Handle on this mock to the handle of the project
      /// they loaded.
      /// </summary>
      private static IProjectManager T => TestHost.Mock<IProjectManager>().Object;
      /// <summary>
      /// Any handle without a setup returns a default mock project.
      /// </summary>
      IProject IProjectManager.GetProjectByHandle(Int32 p0) => T.GetProjectByHandle(p0);
      IProject IProjectManager.PrimaryProject { get => T.PrimaryProject; }
      IProject[] IProjectManager.Projects { get => T.Projects; }
      /// <summary>
      /// Project-switch events are subscribed on the mock, so a test can raise them through Moq.
      /// </summary>
      event PrimaryProjectSwitchedEventHandler IProjectManager.PrimaryProjectSwitched { add => T.PrimaryProjectSwitched += value; remove => T.PrimaryProjectSwitched -= value; }
      event PrimaryProjectSwitchedEventHandler IProjectManager.BeforePrimaryProjectSwitched { add => T.BeforePrimaryProjectSwitched += value; remove => T.BeforePrimaryProjectSwitched -= value; }
      event PrimaryProjectSwitchedEventHandler IProjectManager.AfterPrimaryProjectSwitched { add => T.AfterPrimaryProjectSwitched += value; remove => T.AfterPrimaryProjectSwitched -= value; }
   }

}
