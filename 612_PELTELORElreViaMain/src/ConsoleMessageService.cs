/*
 * Writes the application's messages and prompts to the console instead of showing dialogs. Every
 * overload that takes details handlers, message keys, message arguments or stored-result keys
 * drops those extras and forwards to the plain Error, Warning, Information or Prompt method.
 * Errors, warnings and information go to standard error through resource format strings. Prompts
 * read typed input through ConsoleUtils.ReadLine and loop until the input maps to a result. When
 * Silent is set, each prompt returns its default value without printing or reading anything.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Main.Properties;

namespace PELTELOR.ElreVia.Main
{
    /// <summary>
    /// One instance holds a single silent flag that every prompt checks on entry; the three output
    /// methods ignore it and always write.
    /// </summary>
    internal class ConsoleMessageService : IMessageService5, ISilencableMessageService
    {
        /// <summary>
        /// Backing field for Silent; the constructor sets it and the property can change it later.
        /// </summary>
        private bool _bSilent;

        internal ConsoleMessageService(bool bSilent)
        {
            _bSilent = bSilent;
        }
        /// <summary>
        /// The details click handler and its arguments are never invoked on the console, so this
        /// and the other WithDetails overloads pass on only the message text.
        /// </summary>
        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            Error(stMessage);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            Warning(stMessage);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            Information(stMessage);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        /// <summary>
        /// The stored-result text and key are ignored, so the answer is asked for every time and
        /// nothing is remembered under the key.
        /// </summary>
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            Error(stMessage);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            Warning(stMessage);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            Information(stMessage);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Forwards to MultipleChoicePrompt with the message key and arguments, which that method
        /// does not use.
        /// </summary>
        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
        }

        /// <summary>
        /// Returns the zero-based index of the chosen option. It returns nInitialSelection when
        /// Silent is set or the user presses Enter on an empty line, and -1 when a cancellable
        /// prompt is cancelled. For options { "A", "B", "C" } with nInitialSelection 1: typing 2
        /// returns 2, an empty line returns 1, and typing 7 prints the invalid-input message with
        /// highest index 2 and asks again.
        /// </summary>
        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }
            // At least two options are required, because a single option would leave nothing to
            // choose.
            if (options.Length < 2)
            {
                throw new ArgumentException("There must be at least two options.");
            }

            // The silent check comes after the argument checks, so bad options still throw in
            // silent mode.
            if (Silent == true)
            {
                return nInitialSelection;
            }

            Console.WriteLine(stMessage);
            // nInitialSelection indexes options here. The header shows that option as the choice a
            // bare Enter takes.
            Console.WriteLine(Resources.MultipleChoicePromptHeader, options[nInitialSelection]);
            if (bCancellable == true)
            {
                Console.WriteLine(Resources.PromptCancelHeader);
            }
            for (int nIndex = 0; nIndex < options.Length; nIndex++)
            {
                Console.WriteLine("{0}: {1}", nIndex, options[nIndex]);
            }
            while(true)
            {
                Console.Write("->");
                // ReadLine receives the cancellable flag and char.IsNumber as its character
                // filter. A null result counts as a cancel only when cancelling is allowed.
                string stInput = ConsoleUtils.ReadLine(bCancellable, char.IsNumber);
                if ((bCancellable == true) && (stInput == null))
                {
                    return -1;
                }
                if ((stInput != null) && (stInput.Length == 0))
                {
                    return nInitialSelection;
                }
                int nSelection;
                // Input is trimmed before parsing. A number outside 0 to options.Length - 1 falls
                // through to the error line, and the loop prompts again.
                if ((stInput != null) && int.TryParse(stInput.Trim(), out nSelection) && (nSelection >= 0) && (nSelection < options.Length))
                {
                    return nSelection;
                }
                // options.Length - 1 is passed as the highest valid index, for example 2 for three
                // options.
                Console.WriteLine(Resources.PromptInvalidInput, stInput, options.Length - 1);
            }
        }

        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Error(stMessage);
        }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Warning(stMessage);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Information(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// There is nothing to reset, because no prompt overload here stores a result under a key.
        /// </summary>
        public void ResetStoredResult(string stStoredResultKey)
        {
            
        }

        /// <summary>
        /// Error, Warning and Information write to standard error and ignore Silent. Messages
        /// therefore still appear in silent runs, while prompt text goes to standard output.
        /// </summary>
        public void Error(string stMessage)
        {
            Console.Error.WriteLine(Resources.Error, stMessage);
        }

        public void Warning(string stMessage)
        {
            Console.Error.WriteLine(Resources.Warning, stMessage);
        }

        public void Information(string stMessage)
        {
            Console.Error.WriteLine(Resources.Inforrmation, stMessage);
        }

        /// <summary>
        /// Turns a fixed set of results into a numbered list. Each result is localized to its
        /// label, and the position of defaultResult becomes the initial selection. The chosen index
        /// is then mapped back to its result. The list is not cancellable, so no -1 comes back from
        /// a cancel. For YesNo with default No, the options are the Yes and No labels, the initial
        /// selection is 1, and a bare Enter returns PromptResult.No.
        /// </summary>
        private PromptResult PromptInternal(string stMessage, PromptResult defaultResult, params PromptResult[] choices )
        {
            string[] options = Array.ConvertAll(choices, Localize);
            int nInitialSelection = Array.IndexOf(choices, defaultResult);

            int nResult = MultipleChoicePrompt(stMessage, options, nInitialSelection, false, "");
            return choices[nResult];
        }

        /// <summary>
        /// Maps each of the seven handled results to its resource label; any other value throws
        /// ArgumentException.
        /// </summary>
        private string Localize(PromptResult result)
        {
            switch (result)
            {
                case PromptResult.OK:
                    return Resources.Option_OK;
                case PromptResult.Abort:
                    return Resources.Option_Abort;
                case PromptResult.Cancel:
                    return Resources.Option_Cancel;
                case PromptResult.Ignore:
                    return Resources.Option_Ignore;
                case PromptResult.No:
                    return Resources.Option_No;
                case PromptResult.Retry:
                    return Resources.Option_Retry;
                case PromptResult.Yes:
                    return Resources.Option_Yes;
                default:
                    throw new ArgumentException("result");
            }
        }

        /// <summary>
        /// In silent mode this returns defaultResult unchanged. PromptChoice.OK prints the message
        /// as information, waits for Enter and returns OK. The other handled choices become
        /// numbered lists through PromptInternal, in the result order passed there.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            if (Silent == true)
            {
                return defaultResult;
            }
            switch (choice)
            {
                case PromptChoice.OK:
                    Information(stMessage);
                    Console.WriteLine(Resources.EnterToContinue);
                    Console.ReadLine();
                    return PromptResult.OK;
                case PromptChoice.OKCancel:
                    return PromptInternal(stMessage, defaultResult, PromptResult.OK, PromptResult.Cancel);
                case PromptChoice.YesNo:
                    return PromptInternal(stMessage, defaultResult, PromptResult.Yes, PromptResult.No);
                case PromptChoice.YesNoCancel:
                    return PromptInternal(stMessage, defaultResult, PromptResult.Yes, PromptResult.No, PromptResult.Cancel);
                case PromptChoice.RetryCancel:
                    return PromptInternal(stMessage, defaultResult, PromptResult.Retry, PromptResult.Cancel);
                case PromptChoice.AbortRetryIgnore:
                    return PromptInternal(stMessage, defaultResult, PromptResult.Abort, PromptResult.Retry, PromptResult.Ignore);
                default:
                    throw new ArgumentException("choice");
            }
        }
        
        /// <summary>
        /// Lets the user toggle items by index and then answer with a result key. selection gets
        /// one flag per item, all false at the start, and silent mode returns defaultResult with
        /// that all-false array. Only OK, OKCancel, RetryCancel and YesNo are accepted, and
        /// defaultResult must be one of that choice's results.
        /// </summary>
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            if (items == null)
            {
                throw new ArgumentNullException("options");
            }
            if (Silent == true)
            {
                selection = new bool[items.Length];
                return defaultResult;
            }
            selection = new bool[items.Length];

            string[] Keys;
            string[] Help;
            PromptResult[] results;
            switch (choice)
            {
                case PromptChoice.OK:
                    // Keys, Help and results are parallel arrays: the key at index i selects
                    // results[i].
                    Keys = new string[] { Resources.Key_OK };
                    Help = new string[] { Resources.Help_OK };
                    results = new PromptResult[1];
                    break;
                case PromptChoice.OKCancel:
                    Keys = new string[] { Resources.Key_OK, Resources.Key_Cancel };
                    Help = new string[] { Resources.Help_OK, Resources.Help_Cancel };
                    results = new PromptResult[] { PromptResult.OK, PromptResult.Cancel };
                    break;
                case PromptChoice.RetryCancel:
                    Keys = new string[] { Resources.Key_Retry, Resources.Key_Cancel };
                    Help = new string[] { Resources.Help_Retry, Resources.Help_Cancel };
                    results = new PromptResult[] { PromptResult.Retry, PromptResult.Cancel };
                    break;
                case PromptChoice.YesNo:
                    Keys = new string[] { Resources.Key_Yes, Resources.Key_No };
                    Help = new string[] { Resources.Help_Yes, Resources.Help_No };
                    results = new PromptResult[] { PromptResult.Yes, PromptResult.No };
                    break;
                default:
                    throw new ArgumentException("choice");
            }
            if( Array.IndexOf(results, defaultResult) == -1 )
            {
                throw new ArgumentException("defaultResult");
            }
            // Digits allowed when typing an item index: for 10 items, ceil(log10 10) = 1 digit, so
            // indexes 0 to 9 fit; at least one digit is always allowed.
            double numDigits = Math.Ceiling(Math.Log10(Math.Max(selection.Length,2)));
            // Decides each key press. Digits are collected while the buffer is shorter than
            // numDigits and rejected after that. A key matching the first letter of one of Keys,
            // ignoring case, replaces the buffer with that result's enum name and accepts the
            // line. Any other key is collected. With YesNo, pressing the first letter of
            // Resources.Key_No turns the buffer into "No".
            Func<StringBuilder, ConsoleKeyInfo, ConsoleUtils.ProcessState> KeyHandler = delegate(
                    StringBuilder buffer, ConsoleKeyInfo key) {
                        if (Char.IsDigit(key.KeyChar))
                        {
                            return buffer.Length < numDigits ? ConsoleUtils.ProcessState.CollectData : ConsoleUtils.ProcessState.Reject;
                        }
                        for (int i = 0; i < Keys.Length; i++)
                        {
                            if (Char.ToLower(Keys[i][0]) == Char.ToLower(key.KeyChar))
                            {
                                buffer.Clear();
                                buffer.Append(results[i].ToString());
                                return ConsoleUtils.ProcessState.Accept;
                            }
                        }

                        return ConsoleUtils.ProcessState.CollectData;
                    };
            while (true)
            {
                Console.WriteLine(stMessage);
				// With one result, the header shows only the help text and the default. With two
				// or more, it also names the alternative: results[0] when the default is
				// results[1], and results[1] otherwise.
				if (results.Length == 1)
				{
					Console.WriteLine(Resources.MultiSelectHeader, String.Join(" ", Help), Localize(defaultResult));
				}
				else if (results.Length >= 2) // = yes/no or ok/cancel
				{
					Console.WriteLine(Resources.MultiSelectHeaderCancellable, String.Join(" ", Help), Localize(defaultResult), Localize(defaultResult == results[1] ? results[0] : results[1]));
				}
                // Asterisks around the index mark the items selected so far, so the current
                // toggles show on each pass.
                for (int nIndex = 0; nIndex < items.Length; nIndex++)
                {
                    if (selection[nIndex] == true)
                    {
                        Console.WriteLine("*{0}*: {1}", nIndex, items[nIndex]);
                    }
                    else
                    {
                        Console.WriteLine(" {0} : {1}", nIndex, items[nIndex]);
                    }
                }
                Console.Write("->");
                string stInput = ConsoleUtils.ReadLine(results.Length > 1, Char.IsDigit, false, KeyHandler);
                // A cancel returns the result opposite the default. The read can be cancelled only
                // when there are more than one result, so results[1] exists here.
                if (stInput == null)
                {
                    // Invert choice
                    if (defaultResult != results[1]) return results[1];
                    return results[0];
                }
                // An empty line accepts defaultResult as it is; the caller reads the toggled items
                // from selection.
                if (stInput.Length == 0)
                {
                    return defaultResult;
                }
                int nSelection;
                // A number toggles one item and the list is redrawn, so entering the same index
                // twice deselects it.
                if (int.TryParse(stInput, out nSelection) == true)
                {
                    // Numbers outside the item range are rejected with a beep.
                    if ((nSelection >= 0) && (nSelection < selection.Length))
                    {
                        selection[nSelection] = !selection[nSelection];
                    }
                    else
                    {
                        Console.Beep();
                    }
                }
                else
                {
                    PromptResult resultselection;
                    // Non-numeric input is the enum name the key handler put into the buffer, so
                    // Enum.TryParse turns it straight into the returned result.
                    if (Enum.TryParse(stInput, out resultselection) == true)
                    {
                        return resultselection;
                    }
                    else
                    {
                        Console.Beep();
                    }
                }
            }
        }

        #region ISilencalbleMessageService Members
        /// <summary>
        /// Cause the prompt functions of a MessageService to no longer display message boxes
        /// Instread the functions return the default results, like:
        /// PromptResult.OK for PromptChoice.OK
        /// PromptResult.OK for PromptChoice.OKCancel
        /// PromptResult.Retry for PromptChoice.RetryCancel
        /// PromptResult.Yes for PromptChoice.YesNo
        /// </summary>
        public bool Silent
        {
            // Each prompt reads this once on entry, so a change affects the next prompt but not
            // one already waiting for input.
            get
            {
                return _bSilent;
            }
            set
            {
                _bSilent = value;
            }
        }

        #endregion
    }
}
