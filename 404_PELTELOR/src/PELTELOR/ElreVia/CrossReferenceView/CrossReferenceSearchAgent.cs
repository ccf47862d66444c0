/*
 * Runs cross-reference searches in the background for the view and reports each result once.
 * Search chooses a search strategy from the search string, and SearchCrossReferencesForSymbols
 * searches given entries. Both go through StartSearch, which cancels the current request, takes
 * one of five semaphore slots and creates a CrossReferenceSearchRequest with callbacks into this
 * agent. Every callback compares its source with _runningRequest, so a superseded request can
 * neither move Progress nor raise Done or Cancelled. OnSearchCompleted frees the slot when a
 * request completes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    internal class CrossReferenceSearchAgent
    {        
        /// <summary>
        /// The only release is in OnSearchCompleted, so a cancelled request still holds its slot
        /// until its completion callback runs.
        /// </summary>
        private readonly SemaphoreSlim _maxParallelSearches = new SemaphoreSlim(5);

        internal Progress Progress { get; } = new Progress();

        /// <summary>
        /// The only request whose callbacks are honoured. It is set in StartSearch and cleared on
        /// the primary thread after that request completes.
        /// </summary>
        private CrossReferenceSearchRequest _runningRequest;

        private WeakMulticastDelegate _searchDone;
        private WeakMulticastDelegate _searchCancelled;

        public event SearchDone Done
        {
            add { _searchDone = WeakMulticastDelegate.CombineUnique(_searchDone, value); }
            remove { _searchDone = WeakMulticastDelegate.Remove(_searchDone, value); }
        }

        public event SearchCancelled Cancelled
        {
            add { _searchCancelled = WeakMulticastDelegate.CombineUnique(_searchCancelled, value); }
            remove { _searchCancelled = WeakMulticastDelegate.Remove(_searchCancelled, value); }
        }

        private void OnSearchCompleted(CrossReferenceSearchRequest source, CrossRefNode[] rootNodes)
        {
            // This is released before the staleness check, so a superseded or cancelled request
            // also returns its slot.
            _maxParallelSearches.Release();

            WeakMulticastDelegate searchDone = _searchDone;
            WeakMulticastDelegate searchCancelled = _searchCancelled;

            if (searchDone != null || _searchCancelled != null)
            {
                // The handlers and the _runningRequest comparison run on the primary thread, and
                // this call waits for them to finish.
                Common.InvokeInPrimaryThreadSync(() =>
                {
                    if (source == _runningRequest)
                    {
                        // A null result counts as a cancellation and raises Cancelled instead of
                        // Done.
                        if (rootNodes != null)
                        {
                            searchDone?.Invoke(new object[] { rootNodes });
                        }
                        else
                        {
                            searchCancelled?.Invoke(new object[0]);
                        }

                        // Progress is stopped only for the current request, so a stale completion
                        // leaves the newer search's progress untouched.
                        Progress.Stop();
                        _runningRequest = null;
                    }
                });
            }
        }

        private void OnProgressAdd(CrossReferenceSearchRequest source, int count)
        {
            if (source == _runningRequest)
            {
                Progress.Add(count);
            }
        }

        private void OnProgressIncrement(CrossReferenceSearchRequest source)
        {
            if (source == _runningRequest)
            {
                Progress.Increment();
            }
        }

        public void CancelSearch()
        {
            if(_runningRequest != null)
            { 
                _runningRequest.Cancel();
            }
        }

        public void Search(string searchString)
        {                        
            // The order matters: a single exactly matching entry wins over everything. Next, a
            // leading '%' selects the address search, then any '*' or '?' selects the wildcard
            // search, and anything else gets a plain symbol search. For example, "Motor*" takes
            // the wildcard path unless it first matched an entry.
            StartSearch(searchString, request =>
            {                
                IEnumerable<Core.LanguageModel.IPreCompileContext> contexts = Common.GetPrecompileContexts();

                SearchEntry matchingSearchEntry = CrossReferenceSearcher.TryGetSingleMatchingEntry(searchString);
                IEnumerable<SearchEntry> symbols = Common.GetSearchEntriesToSearch(matchingSearchEntry);

                if (matchingSearchEntry != null)
                {
                    return CrossReferenceSearcher.FindCrossReferences(symbols, request);
                }

                if (searchString.StartsWith("%"))
                {
                    return CrossReferenceSearcher.FindCrossReferencesForAddress(searchString, request); 
                }
                else if (searchString.Contains('*') || searchString.Contains('?'))
                {
                    return CrossReferenceSearcher.FindCrossReferencesWithWildcards(searchString, contexts, request);
                }
                else
                {
                    return CrossReferenceSearcher.FindCrossReferencesForSymbol(searchString, contexts, request);
                }                            
            });
        }
              
        public void SearchCrossReferencesForSymbols(string searchCaption, IEnumerable<SearchEntry> symbols)
        {
            StartSearch(searchCaption, request =>
            {
                // Distinct drops duplicate entries before the search runs.
                return CrossReferenceSearcher.FindCrossReferences(symbols.Distinct(), request);
            });
        }

        private void StartSearch(string caption, SearchFunction searchFunction)
        {
            if (_runningRequest != null)
            {
                _runningRequest.Cancel();
            }

            // If no slot frees within half a second, no new request starts. The previous request
            // has already been asked to cancel.
            if (!_maxParallelSearches.Wait(System.TimeSpan.FromSeconds(0.5)))
            {
                return;
            }

            // The total starts at 1, and OnProgressAdd grows it as the request reports more work.
            Progress.Start(1);
            _runningRequest = new CrossReferenceSearchRequest(caption, searchFunction, OnSearchCompleted, OnProgressAdd, OnProgressIncrement);
        }
    }
}
