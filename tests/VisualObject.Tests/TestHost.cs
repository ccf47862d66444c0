/*
 * Supplies minimal host services for the plug-ins under test. The engine has no frame, message
 * service or resource manager, and it runs delegates synchronously on the calling thread. The
 * message service records the keys of information messages and answers every prompt with the given
 * default result. The SystemInterface attributes name the host interface each class provides.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace VisualObject.Tests
{
   /// <summary>The host engine that the platform hands to its plug-ins (the project archive asks for it): no frame.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine9, IOEMCustomization
   {
      /// <summary>
      /// None of these events is ever raised in this file, so subscribers are never called.
      /// </summary>
      public event EngineStateHandler Initialized;
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      /// <summary>
      /// The engine is its own OEM customization, and it reports no customized values for any
      /// section or key.
      /// </summary>
      public IOEMCustomization OEMCustomization => this;
      public bool HasValue(string stSection, string stKey) => false;
      public object GetValue(string stSection, string stKey) => null;
      /// <summary>
      /// Runs the delegate at once on the caller's thread even when bAsync is true, and returns its
      /// result; exceptions from it arrive wrapped in TargetInvocationException.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;
   }
   /// <summary>The host's message service: the keys of the informations shown are collected for the tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Static and never cleared in this file, so keys accumulate across every test in the
      /// process.
      /// </summary>
      public static readonly System.Collections.Generic.List<string> InformationKeys = new System.Collections.Generic.List<string>();
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Only information keys are recorded; message texts and arguments are dropped, and errors
      /// and warnings leave no trace.
      /// </summary>
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => InformationKeys.Add(stMessageKey);
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// Callers get a null selection, not an empty array.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// Nothing is stored, so there is nothing to reset.
      /// </summary>
      public void ResetStoredResult(string stStoredResultKey) { }
   }
}
