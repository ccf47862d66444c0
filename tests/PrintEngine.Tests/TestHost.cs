// Test helper: the host engine and message service the print engine (451) asks for (the IDE host is not rebuilt).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PrintEngine.Tests
{
   /// <summary>
   /// Registered under the IEngine8 interface name. Every service property returns null, including
   /// OEMCustomization.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine8")]
   public class TestEngine : IEngine8
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      /// <summary>
      /// The delegate always runs synchronously on the calling thread, whatever bAsync says.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public void SetMessageService(IMessageService messageService) { }
      public void ReportConsoleReady() { }
      /// <summary>
      /// The event accessors store nothing, so subscribing has no effect and no handler is ever
      /// raised.
      /// </summary>
      public event EngineStateHandler ConsoleReady { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
      public event ExitingEventHandler Exiting { add { } remove { } }
   }

   /// <summary>
   /// Registered under the IMessageServiceWithKeys interface name.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Error throws InvalidOperationException with the reported text, so an error the print
      /// engine reports fails the running test with that message. Warnings and information are
      /// dropped.
      /// </summary>
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => throw new InvalidOperationException(stMessage);
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Every prompt returns the caller's default result without asking anyone.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// Selection is set to null, not to an array, and the default result is returned.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }
}
