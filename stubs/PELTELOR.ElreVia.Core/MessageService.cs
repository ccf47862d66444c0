// Stand-in for the IDE platform's message service interfaces (the host that shows messages and
// prompts is not rebuilt). Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
   public enum PromptChoice
   {
      [ReleasedEnumMember]
      OK,
      [ReleasedEnumMember]
      OKCancel,
      // The names the visual styles editor (669) gives them.
      Ok = OK,
      OkCancel = OKCancel,
      [ReleasedEnumMember]
      YesNo,
      [ReleasedEnumMember]
      YesNoCancel,
      [ReleasedEnumMember]
      RetryCancel,
      [ReleasedEnumMember]
      AbortRetryIgnore,
      // The names the online manager (481) reads.
      YESNO = YesNo,
      // The name the security manager (644) reads.
      YES_NO = YesNo,
      // The names the safety online part (641) reads.
      OK_CANCEL = OKCancel, YES_NO_CANCEL = YesNoCancel, RETRY_CANCEL = RetryCancel, ABORT_IGNORE = AbortRetryIgnore
   }

   public enum PromptResult
   {
      [ReleasedEnumMember]
      OK,
      // The name the visual styles editor (669) gives it.
      Ok = OK,
      [ReleasedEnumMember]
      Cancel,
      [ReleasedEnumMember]
      Yes,
      [ReleasedEnumMember]
      No,
      [ReleasedEnumMember]
      Abort,
      [ReleasedEnumMember]
      Retry,
      [ReleasedEnumMember]
      Ignore,
      [ReleasedEnumMember]
      Unknown,
      // The names the online manager (481) reads.
      YES = Yes,
      // The name the security manager (644) reads.
      NO = No,
      // The alarm editors' (018) name of the answer not given yet.
      Ambiguous = Unknown
   }

   /// <summary>
   /// Supplies custom controls that a prompt shows beside its message.
   /// </summary>
   [ReleasedInterface]
   public interface ICustomControlProvider
   {
   }

   [ReleasedInterface]
   public interface IMessageService
   {
      void Error(string stMessage);

      void Warning(string stMessage);

      void Information(string stMessage);

      PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult);

      PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection);
   }

   [ReleasedInterface]
   public interface IMessageService2 : IMessageService
   {
      PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey);

      void ResetStoredResult(string stStoredResultKey);
   }

   [ReleasedInterface]
   public interface IMessageService3 : IMessageService2
   {
      void Error(string stMessage, string stMessageKey, params object[] messageArguments);

      void Warning(string stMessage, string stMessageKey, params object[] messageArguments);

      void Information(string stMessage, string stMessageKey, params object[] messageArguments);

      PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments);

      PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments);

      PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments);
   }

   [ReleasedInterface]
   public interface IMessageService4 : IMessageService3
   {
      int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments);
   }

   [ReleasedInterface]
   public interface IMessageService5 : IMessageService4
   {
      // The overloads without a message key, which the project compare (632) calls and the console message service (612) gives.
      void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

      void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

      void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

      PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

      PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

      PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

      void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);
   }

   [ReleasedInterface]
   public interface IMessageService6 : IMessageService5
   {
      PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);
   }

   /// <summary>
   /// The message service that takes translation keys; served by a plug-in class.
   /// </summary>
   [ReleasedInterface]
   public interface IMessageServiceWithKeys
   {
      void Error(string stMessage, string stMessageKey, params object[] messageArguments);

      void Warning(string stMessage, string stMessageKey, params object[] messageArguments);

      void Information(string stMessage, string stMessageKey, params object[] messageArguments);

      PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments);

      PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments);

      PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments);

      void ResetStoredResult(string stStoredResultKey);
   }

   [ReleasedInterface]
   public interface IMessageServiceWithKeys2 : IMessageServiceWithKeys
   {
      bool SupportsMultipleChoicePrompt { get; }

      int MultipleChoicePrompt(string stMessage, string[] options, int defaultChoiceIndex, bool withCancel, string key, params object[] messageArguments);

      void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

      PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);
   }
}
