using System;
using System.Collections.Generic;
using System.IO;
using ELREVIA.Engine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace OnlineHelp.Tests
{
   /// <summary>The host engine: the installation's customization values from the tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine9, IOEMCustomization
   {
      /// <summary>
      /// Static and shared by all tests in the process. Keys join section and key with a slash, so
      /// "Help" and "Url" become "Help/Url".
      /// </summary>
      public static readonly Dictionary<string, object> Customization = new Dictionary<string, object>();
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => this;
      public bool HasValue(string stSection, string stKey) => Customization.ContainsKey(stSection + "/" + stKey);
      /// <summary>
      /// An absent key makes the indexer throw KeyNotFoundException; HasValue tells first whether
      /// the key exists.
      /// </summary>
      public object GetValue(string stSection, string stKey) => Customization[stSection + "/" + stKey];
      /// <summary>
      /// Invokes synchronously on the caller's thread and ignores bAsync.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;
      /// <summary>
      /// Handlers are discarded, so this event never fires.
      /// </summary>
      public event EngineStateHandler Initialized { add { } remove { } }
   }

   /// <summary>The host's message service: errors are collected for the tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      public static readonly List<string> Errors = new List<string>();
      /// <summary>
      /// The key and arguments are dropped, and warnings and information are not kept at all.
      /// </summary>
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Errors.Add(stMessage);
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Prompts return the caller's default without asking.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>The sandbox: the common application data folder is a folder of the test run.</summary>
   [SystemInterface("ELREVIA.Engine.ISandboxService")]
   public class TestSandboxService : ISandboxService
   {
      /// <summary>
      /// A fixed path, rebuilt on each read, with no per-run suffix. The folder is not created
      /// here.
      /// </summary>
      public string CommonAppDataPath => Path.Combine(Path.GetTempPath(), "OnlineHelpTests");
      public bool IsSandbox => false;
   }
}
