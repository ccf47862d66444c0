// Test helper: the host services that the external file object's dependency bag requires (the IDE
// host is not rebuilt). No project is open.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace ExternalFile.Tests
{
   /// <summary>
   /// An engine with no frame, message service or resource manager. SetMessageService discards its
   /// argument, so MessageService stays null.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine2")]
   public class TestEngine : IEngine2
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      /// <summary>
      /// The accessors are empty, so UIReady handlers are dropped and never raised.
      /// </summary>
      public event EngineStateHandler UIReady { add { } remove { } }
      public void SetMessageService(IMessageService messageService) { }
   }

   /// <summary>
   /// Errors, warnings and information are discarded. Every Prompt overload returns the default
   /// result its caller passes, so no prompt ever waits for a user.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// The selection comes back as null, so a caller must not index it.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>
   /// Behaves as if no project is open: PrimaryProject and lookups by handle return null, Projects
   /// is empty, and the switch events drop their handlers.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      public IProject PrimaryProject => null;
      public IProject[] Projects => new IProject[0];
      public IProject GetProjectByHandle(int nProjectHandle) => null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }
}
