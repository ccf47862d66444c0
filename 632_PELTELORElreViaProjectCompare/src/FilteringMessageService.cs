/*
 * Wraps another message service and silences any keyed message whose key is in a fixed set, while
 * passing everything else through to the wrapped service. A keyed call whose key matches returns
 * at once: notices return nothing, prompts return an answer built from the choice alone by
 * DefaultPromptResult, and multiple-choice prompts return 0. Otherwise each call checks which
 * richer interfaces the wrapped service supports, in the order IMessageService5, then
 * IMessageService4 or IMessageService3, then IMessageService2, then plain IMessageService. It
 * forwards to the first one that has a matching method, and drops the parameters the lesser
 * interface lacks. Calls without a message key are never filtered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Wrapper around an <see cref="IMessageService"/> that filters keyed messages by a filtered key list by
	/// simply not showing them if their key is in the list and it provides the default result for prompts. 
	/// </summary>
	internal class FilteringMessageService : IMessageService5
	{
		/// <summary>
		/// The wrapped service. Every call ends here, either directly or through one of its richer
		/// interfaces found by an "as" cast.
		/// </summary>
		private readonly IMessageService m_msOrig;
		/// <summary>
		/// Message keys to suppress. It is filled once in the constructor and only read with
		/// Contains afterwards.
		/// </summary>
		private readonly LHashSet<string> m_filteredKeys;

		public FilteringMessageService(IMessageService msOrig, IEnumerable<string> filteredKeys)
		{
			// The assert only fires in debug builds. In a release build a null msOrig fails on the
			// first forwarded call, and null filteredKeys fails in the set constructor.
			Debug.Assert(msOrig != null && filteredKeys != null);
			m_msOrig = msOrig;
			m_filteredKeys = new LHashSet<string>(filteredKeys);
		}

		/// <summary>
		/// The unkeyed "WithDetails" overloads do no filtering. If the wrapped service lacks
		/// IMessageService5, the details click handler and its args are dropped and only the text
		/// reaches Error, Warning or Information.
		/// </summary>
		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			var msNew = m_msOrig as IMessageService5;
			if (msNew != null)
				msNew.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			else
				m_msOrig.Error(stMessage);
		}

		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			var msNew = m_msOrig as IMessageService5;
			if (msNew != null)
				msNew.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			else
				m_msOrig.Warning(stMessage);
		}

		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			var msNew = m_msOrig as IMessageService5;
			if (msNew != null)
				msNew.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			else
				m_msOrig.Information(stMessage);
		}

		/// <summary>
		/// Unkeyed prompt. It passes defaultResult through, and when it falls back to the plain
		/// Prompt, the details handler is dropped.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			var msNew = m_msOrig as IMessageService5;
			if (msNew != null)
				return msNew.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs);
			return m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

	    public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
	    {
            var msNew = m_msOrig as IMessageService5;
            if (msNew != null)
                return msNew.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs);
            return m_msOrig.Prompt(stMessage, items, choice, defaultResult, out selection);
	    }

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			var msNew = m_msOrig as IMessageService5;
		    if (msNew != null)
		        return msNew.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs);

		    // Without IMessageService5, the stored-result text and key survive only if the wrapped
		    // service is an IMessageService2. A plain IMessageService gets a bare Prompt, so no
		    // answer is remembered under stStoredResultKey.
		    var msf2 = m_msOrig as IMessageService2;
            if (msf2 != null)
                return msf2.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);

		    return m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

        /// <summary>
        /// The keyed overloads below all check the filter before any forwarding, so a suppressed
        /// message reaches no level of the wrapped service.
        /// </summary>
        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
                return;
            var msNew = m_msOrig as IMessageService5;
            if (msNew != null)
                msNew.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            else
            {
                // Second fallback level. IMessageService3 still keeps the key and arguments but
                // has no details handler, so only the last step loses the key as well.
                var ms3 = m_msOrig as IMessageService3;
                if (ms3 != null)
                    ms3.Error(stMessage, stMessageKey, messageArguments);
                else
                    m_msOrig.Error(stMessage);
            }
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
                return;
            var msNew = m_msOrig as IMessageService5;
            if (msNew != null)
                msNew.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            else
            {
                var ms3 = m_msOrig as IMessageService3;
                if (ms3 != null)
                    ms3.Warning(stMessage, stMessageKey, messageArguments);
                else
                    m_msOrig.Warning(stMessage);
            }
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
                return;
            var msNew = m_msOrig as IMessageService5;
            if (msNew != null)
                msNew.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            else
            {
                var ms3 = m_msOrig as IMessageService3;
                if (ms3 != null)
                    ms3.Information(stMessage, stMessageKey, messageArguments);
                else
                    m_msOrig.Information(stMessage);
            }
        }

        /// <summary>
        /// Keyed prompt. It tries IMessageService5, then IMessageService3, then plain Prompt, and
        /// each step drops more of the arguments.
        /// </summary>
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // A suppressed prompt ignores the caller's defaultResult: the answer comes only from
            // the choice. For example, YesNoCancel gives No even if the caller passed Yes as the
            // default.
            if (m_filteredKeys.Contains(stMessageKey))
                return DefaultPromptResult(choice);
            var msNew = m_msOrig as IMessageService5;
            if (msNew != null)
                return msNew.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            var ms3 = m_msOrig as IMessageService3;
            if (ms3 != null)
                return ms3.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
            return m_msOrig.Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Maps a prompt choice to the answer used when its message is filtered out. Only the
        /// choice counts, and each case picks one of the buttons that the choice offers.
        /// </summary>
        private static PromptResult DefaultPromptResult(PromptChoice choice)
        {
            switch (choice)
            {
                case PromptChoice.OK:
                case PromptChoice.OKCancel:
                    return PromptResult.OK;
                case PromptChoice.YesNo:
                case PromptChoice.YesNoCancel:
                    // For Yes/No prompts, a filtered message is answered No, even when Cancel is
                    // offered.
                    return PromptResult.No;
                case PromptChoice.RetryCancel:
                    return PromptResult.Cancel;
                case PromptChoice.AbortRetryIgnore:
                    // For AbortRetryIgnore, Ignore is returned, so a filtered prompt lets the
                    // caller carry on rather than stop.
                    return PromptResult.Ignore;
                default:
                    // Any other choice value falls back to OK, the same as the OK cases above.
                    return PromptResult.OK;
            }
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
            {
                // An out parameter must be assigned before return. An empty array means no item is
                // marked as selected, whatever items held.
                selection = new bool[0];
                return DefaultPromptResult(choice);
            }
            var msNew = m_msOrig as IMessageService5;
            if (msNew != null)
                return msNew.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            var ms3 = m_msOrig as IMessageService3;
            if (ms3 != null)
                return ms3.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
            return m_msOrig.Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
                return DefaultPromptResult(choice);
            var msNew = m_msOrig as IMessageService5;
            if (msNew != null)
                return msNew.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            var ms3 = m_msOrig as IMessageService3;
            if (ms3 != null)
                return ms3.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
            var ms2 = m_msOrig as IMessageService2;
            if (ms2 != null)
                return ms2.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
            return m_msOrig.Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Multiple-choice prompts have no IMessageService3 or IMessageService2 form. The chain
        /// here is IMessageService5, then IMessageService4, then nothing.
        /// </summary>
        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
                return 0;
            var msNew = m_msOrig as IMessageService5;
            if (msNew != null)
                return msNew.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            var ms4 = m_msOrig as IMessageService4;
            if (ms4 != null)
                return ms4.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
            // Neither IMessageService5 nor IMessageService4 is available, so no prompt is shown
            // and index 0 is returned.
            return 0;
        }

        /// <summary>
        /// Same filtering as above, but the chain starts at IMessageService4 because this overload
        /// has no details handler.
        /// </summary>
        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
                return 0;
            var ms4 = m_msOrig as IMessageService4;
            if (ms4 != null)
                return ms4.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
            return 0;
        }

        /// <summary>
        /// IMessageService3-level keyed notices skip the IMessageService5 check entirely and go
        /// straight to IMessageService3 or the plain method.
        /// </summary>
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
                return;
            var ms3 = m_msOrig as IMessageService3;
            if (ms3 != null)
                ms3.Error(stMessage, stMessageKey, messageArguments);
            else
                m_msOrig.Error(stMessage);
        }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
                return;
            var ms3 = m_msOrig as IMessageService3;
            if (ms3 != null)
                ms3.Warning(stMessage, stMessageKey, messageArguments);
            else
                m_msOrig.Warning(stMessage);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
                return;
            var ms3 = m_msOrig as IMessageService3;
            if (ms3 != null)
                ms3.Information(stMessage, stMessageKey, messageArguments);
            else
                m_msOrig.Information(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
                return DefaultPromptResult(choice);
            var ms3 = m_msOrig as IMessageService3;
            if (ms3 != null)
                return ms3.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
            return m_msOrig.Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
            {
                // Same as the details overload: a filtered list prompt reports an empty selection
                // together with the choice-derived answer.
                selection = new bool[0];
                return DefaultPromptResult(choice);
            }
            var ms3 = m_msOrig as IMessageService3;
            if (ms3 != null)
                return ms3.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
            return m_msOrig.Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        /// <summary>
        /// Keyed prompt with a stored result. If the wrapped service is not an IMessageService3,
        /// this goes straight to the plain Prompt and does not try IMessageService2, so the
        /// stored-result arguments are lost.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            if (m_filteredKeys.Contains(stMessageKey))
                return DefaultPromptResult(choice);
            var ms3 = m_msOrig as IMessageService3;
            if (ms3 != null)
                return ms3.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
            return m_msOrig.Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Unkeyed prompt with a stored result. It is not filtered and uses IMessageService2 when
        /// available.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            var ms2 = m_msOrig as IMessageService2;
            if (ms2 != null)
                return ms2.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
            return m_msOrig.Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Does nothing when the wrapped service is not an IMessageService2, since there is then no
        /// stored result to reset.
        /// </summary>
        public void ResetStoredResult(string stStoredResultKey)
        {
            var ms2 = m_msOrig as IMessageService2;
            if (ms2 != null)
                ms2.ResetStoredResult(stStoredResultKey);
        }

        /// <summary>
        /// The plain IMessageService members below forward as they are, with no key and so no
        /// filtering.
        /// </summary>
        public void Error(string stMessage)
        {
            m_msOrig.Error(stMessage);
        }

        public void Warning(string stMessage)
        {
            m_msOrig.Warning(stMessage);
        }

        public void Information(string stMessage)
        {
            m_msOrig.Information(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            return m_msOrig.Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            return m_msOrig.Prompt(stMessage, items, choice, defaultResult, out selection);
        }
    }
}
