using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace DataSources.Tests
{
   /// <summary>The host engine: no frame, no resources.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine5, IEngine9
   {
      /// <summary>
      /// Empty add and remove bodies drop every handler, so Initialized, Exiting and UIReady never
      /// reach a subscriber.
      /// </summary>
      public event EngineStateHandler Initialized { add { } remove { } }
      /// <summary>
      /// Frame, MessageService, ResourceManager and OEMCustomization are all null; code under test
      /// that dereferences one of them gets a NullReferenceException.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      /// <summary>
      /// Runs the delegate at once on the calling thread and ignores bAsync, so even an
      /// asynchronous request returns the delegate's result; an exception thrown inside it arrives
      /// wrapped in a TargetInvocationException from DynamicInvoke.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
   }
}

namespace DataSources.Tests
{
   /// <summary>The user and password control of the data sources editor (488, not in the build; not used by these jobs).</summary>
   [TypeGuid("{5D8E0B3A-7F41-4C2E-9A61-3B2F7C9D1E05}")]
   public class TestCredentialsControl : PELTELOR.ElreVia.DataSourcesObject.Provider.IProviderCredentialsControl
   {
      /// <summary>
      /// Every member throws, so any path that opens the credentials control fails at its first
      /// call.
      /// </summary>
      public void Initialize(PELTELOR.ElreVia.DataSourcesObject.Provider.IProviderCredentialsControlHost host) => throw new NotSupportedException();
      public void Reload() => throw new NotSupportedException();
      public System.Windows.Forms.Control Control => throw new NotSupportedException();
   }
}

namespace DataSources.Tests
{
   using System.Drawing;
   using System.Windows.Forms;
   using PELTELOR.ElreVia.Core.LanguageModel;
   using PELTELOR.ElreVia.Core.TargetSettings;
   using PELTELOR.ElreVia.Core.Views;
   using PELTELOR.ElreVia.IECTextEditor;
   using PELTELOR.ElreVia.InputAssistant;

   /// <summary>The host's DPI adapter: controls keep their size.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Views.IDpiAdapter")]
   public class TestDpiAdapter : IDpiAdapter
   {
      /// <summary>
      /// Both overloads leave the control untouched, and the ref size keeps the value the caller
      /// passed in.
      /// </summary>
      public void AdaptControl(Control control) { }
      public void AdaptControl(Control control, ref Size size) { }
   }

   /// <summary>The host's registered target settings (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
   public class TestTargetSettingsProvider : ITargetSettingsProvider
   {
      /// <summary>
      /// Either lookup throws, whatever the path or default value.
      /// </summary>
      public IRegisteredTargetSetting GetSetting(string path) => throw new NotSupportedException();
      public IRegisteredTargetSetting GetSetting(string path, object ovrDefaultValue) => throw new NotSupportedException();
   }

   /// <summary>The host's compiler version: the project compiles with the newest compiler.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager6
   {
      /// <summary>
      /// Answers true for every version, so each check against a minimum compiler version takes the
      /// newer-compiler branch.
      /// </summary>
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => true;
      /// <summary>
      /// No handler is kept, so a version change is never announced.
      /// </summary>
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
   }

   /// <summary>The input assistant dialog (512's implementation is not built; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IInputAssistantService")]
   public class TestInputAssistantService : IInputAssistantService
   {
      /// <summary>
      /// Opening the dialog throws, so no test can depend on a value picked in it.
      /// </summary>
      public string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, IWin32Window owner) => throw new NotSupportedException();
   }

   /// <summary>The input assistant's variables (not used by these jobs).</summary>
   [TypeGuid("{8C1F5E2A-3B7D-4E90-A1C4-6D2E9F0B7A13}")]
   public class TestVariablesCategory : IVariablesInputAssistantCategory
   {
      /// <summary>
      /// Reading Name throws, while writing it is silently ignored.
      /// </summary>
      public string Name { get => throw new NotSupportedException(); set { } }
      public bool EnableStructuredView => false;
      public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
      public bool Sorted => false;
      public bool GetFlag(CategoryFlags cfFlag) => false;
      public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      /// <summary>
      /// Reports the category as empty for any project handle and object, so a caller that checks
      /// IsEmpty before GetItems never reaches the throwing GetItems.
      /// </summary>
      public bool IsEmpty(int nProjectHandle, Guid objectGuid) => true;
      /// <summary>
      /// The three write-only members accept and discard their values.
      /// </summary>
      public TypeClass[] typeClasses { set { } }
      public AcceptSignatureEventHandler CallbackSignature { set { } }
      public AcceptVariableEventHandler CallbackVariable { set { } }
   }

   /// <summary>The input assistant's item lookup (512's implementation is not built; not used by these jobs).</summary>
   [TypeGuid("{4F0A8C27-9D3E-4B61-B5F2-1E7C3A9D6B84}")]
   public class TestIntelliSenseBuilder : IIntelliSenseBuilder
   {
      /// <summary>
      /// Categories are accepted and discarded; item lookup throws.
      /// </summary>
      public IInputAssistantCategory[] Categories { set { } }
      public IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
   }
}
