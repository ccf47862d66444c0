using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.Core
{
  [TypeGuid("{C599ECA7-9DDD-4BB9-ABE7-233A124934F4}"), RelocatedType(KindOfCache.General)]
  internal class MessageServiceWithKeys : IMessageServiceWithKeys2
  {
    #region Private

    /// <summary>
    /// The engine message service
    /// </summary>
    private IMessageService MessageService
    {
      // Read from the engine on every call rather than cached, so each method works against the
      // host's current message service.
      get { return APEnvironment.Engine.MessageService; }
    }

    /// <summary>
    /// Some message services may support additional features
    /// </summary>
    private IMessageService2 MessageService2
    {
      // Returns null when the host's service lacks this interface; callers test for null and fall
      // back to an older interface.
      get { return APEnvironment.Engine.MessageService as IMessageService2; }
    }

    /// <summary>
    /// Some message services may support additional features
    /// </summary>
    private IMessageService3 MessageService3
    {
      get { return APEnvironment.Engine.MessageService as IMessageService3; }
    }

    /// <summary>
    /// Some message services may support additional features
    /// </summary>
    private IMessageService4 MessageService4
    {
      get { return APEnvironment.Engine.MessageService as IMessageService4; }
    }

    /// <summary>
    /// Some message services may support additional features
    /// </summary>
    private IMessageService5 MessageService5
    {
      get { return APEnvironment.Engine.MessageService as IMessageService5; }
    }

    /// <summary>
    /// Some message services may support additional features
    /// </summary>
    private IMessageService6 MessageService6
    {
      get { return APEnvironment.Engine.MessageService as IMessageService6; }
    }

    #endregion Private

    #region IMessageServiceWithKeys

    /// <summary>
    /// Falls back to the plain message when the host cannot take translation keys, so the key and
    /// arguments are dropped.
    /// </summary>
    public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService3 != null) {
        MessageService3.Error(stMessage, stMessageKey, messageArguments);
      } else {
        MessageService.Error(stMessage);
      }
    }

    public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService3 != null) {
        MessageService3.Warning(stMessage, stMessageKey, messageArguments);
      } else {
        MessageService.Warning(stMessage);
      }
    }

    public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService3 != null) {
        MessageService3.Information(stMessage, stMessageKey, messageArguments);
      } else {
        MessageService.Information(stMessage);
      }
    }

    /// <summary>
    /// Without IMessageService3 the key and arguments are dropped and a plain yes/no style prompt
    /// is shown.
    /// </summary>
    public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService3 != null) {
        return MessageService3.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
      } else {
        return MessageService.Prompt(stMessage, choice, defaultResult);
      }
    }

    /// <summary>
    /// The selection array comes from whichever service answers, so its contents depend on the host
    /// in both branches.
    /// </summary>
    public PromptResult Prompt(string stMessage, Object[] items, PromptChoice choice, PromptResult defaultResult, out Boolean[] selection, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService3 != null) {
        return MessageService3.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
      } else {
        return MessageService.Prompt(stMessage, items, choice, defaultResult, out selection);
      }
    }

    /// <summary>
    /// Tries three levels in turn: keys and a remembered answer, then a remembered answer without
    /// keys, then a plain prompt with neither.
    /// </summary>
    public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService3 != null) {
        return MessageService3.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
      } else if (MessageService2 != null) {
        return MessageService2.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
      } else {
        // On the last fallback the answer is not stored, so the user is asked again each time.
        return MessageService.Prompt(stMessage, choice, defaultResult);
      }
    }

    /// <summary>
    /// Defines whether the message service supports multiple choice prompts
    /// </summary>
    public bool SupportsMultipleChoicePrompt
    {
      // Callers should check this before MultipleChoicePrompt, which has no fallback and throws
      // without IMessageService4.
      get { return MessageService4 != null; }
    }

    /// <summary>
    /// Returns message box with multiple button choice (not only yes, no, cancel)
    /// </summary>
    /// <param name="stMessage">message shown in the box</param>
    /// <param name="options">list of buttons</param>
    /// <param name="nInitialSelection">index of button that should be programmatically selected</param>
    /// <param name="bCancellable">Provide ability to close message box without choice</param>
    /// <param name="stMessageKey">Message key for translation</param>
    /// <param name="messageArguments">arguments used for translation</param>
    /// <returns>index of selected button</returns>
    public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey,
      params object[] messageArguments)
    {
      if (MessageService4 != null) {
        return MessageService4.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
      } else {
        // No simpler dialog can return a button index, so this throws instead of degrading.
        throw new NotImplementedException("MultipleChoicePrompt is not implemented");
      }
    }

    /// <summary>
    /// Same as Error but with details button.
    /// </summary>
    /// <param name="stMessage">short error message displayed to user</param>
    /// <param name="detailsClickHandler">handler for button to show additional info</param>
    /// <param name="detailsClickArgs">args for clickHandler</param>
    public void ErrorWithDetails(string stMessage, System.EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService5 != null) {
        MessageService5.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
      } else {
        // Goes through this class's Error, so without IMessageService5 it still prefers keys via
        // IMessageService3 and only then a plain error; the details button is lost.
        Error(stMessage, stMessageKey, messageArguments);
      }
    }

    /// <summary>
    /// Same as Warning but with details button.
    /// </summary>
    /// <param name="stMessage">short error message displayed to user</param>
    /// <param name="detailsClickHandler">handler for button to show additional info</param>
    /// <param name="detailsClickArgs">args for clickHandler</param>
    public void WarningWithDetails(string stMessage, System.EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService5 != null) {
        MessageService5.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
      } else {
        Warning(stMessage, stMessageKey, messageArguments);
      }
    }

    /// <summary>
    /// Same as Information but with details button.
    /// </summary>
    /// <param name="stMessage">short error message displayed to user</param>
    /// <param name="detailsClickHandler">handler for button to show additional info</param>
    /// <param name="detailsClickArgs">args for clickHandler</param>
    public void InformationWithDetails(string stMessage, System.EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService5 != null) {
        MessageService5.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
      } else {
        Information(stMessage, stMessageKey, messageArguments);
      }
    }

    /// <summary>
    /// Same as Prompt but with details button.
    /// </summary>
    /// <param name="stMessage">short error message displayed to user</param>
    /// <param name="choice">Which response are valid</param>
    /// <param name="defaultResult">valid result which should be used when user press Enter</param>
    /// <param name="detailsClickHandler">handler for button to show additional info</param>
    /// <param name="detailsClickArgs">args for clickHandler</param>
    /// <returns>The pressed button</returns>
    public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, System.EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService5 != null) {
        return MessageService5.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
      } else {
        // The details handler is never called on this path, so callers must not rely on it to show
        // needed information.
        return Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
      }
    }

    /// <summary>
    /// Prompt with details and item selection
    /// </summary>
    public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, System.EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService5 != null) {
        return MessageService5.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
      } else {
        // Without IMessageService5 this falls back to the item prompt, which may in turn drop the
        // keys.
        return Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
      }
    }

    /// <summary>
    /// Prompt with details and with ability to store the result for next message prompts
    /// </summary>
    public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, System.EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService5 != null) {
        return MessageService5.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
      } else {
        // Falls back through the three-level stored-result prompt, so the answer may still be
        // remembered via IMessageService2.
        return Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
      }
    }

    /// <summary>
    /// Same as MultipleChoicePrompt but with details button.
    /// </summary>
    /// <param name="stMessage">message shown in the box</param>
    /// <param name="options">list of buttons</param>
    /// <param name="nInitialSelection">index of button that should be programmatically selected</param>
    /// <param name="bCancellable">Provide ability to close message box without choice</param>
    /// <param name="detailsClickHandler">handler for button to show additional info</param>
    /// <param name="detailsClickArgs">args for clickHandler</param>
    /// <returns>index of selected button</returns>
    public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, System.EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService5 != null) {
        return MessageService5.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
      } else {
        // Without IMessageService5 this still needs IMessageService4 and throws
        // NotImplementedException if neither is present.
        return MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
      }
    }

    /// <summary>
    /// Together with stStoredResultKey from PromptWithDetails
    /// </summary>
    public void ResetStoredResult(string stStoredResultKey)
    {
      // Does nothing when the host lacks IMessageService2, which is also the only case in which no
      // answer could have been stored.
      if (MessageService2 != null) {
        MessageService2.ResetStoredResult(stStoredResultKey);
      }
    }

    /// <summary>
    /// Add custom controls in prompt windows
    /// </summary>
    /// <param name="stMessage">short error message displayed to user</param>
    /// <param name="choice">Which response are valid</param>
    /// <param name="defaultResult">valid result which should be used when user press Enter</param>
    /// <param name="detailsClickHandler">handler for button to show additional info</param>
    /// <param name="detailsClickArgs">args for clickHandler</param>
    /// <returns>The pressed button</returns>
    public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, System.EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      if (MessageService6 != null) {
        return MessageService6.PromptWithCustomControls(stMessage, controlProvider, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
      } else {
        // The custom controls and details handler are both dropped on this path, so any values the
        // controls would collect are never gathered.
        return Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
      }
    }

    #endregion IMessageServiceWithKeys
  }
}
