/*
 * Runs one cross-reference search on a background task and reports its outcome through the owner's
 * callbacks. The constructor starts the search immediately. A continuation then converts the found
 * nodes and passes them to the completion callback, or passes null if the request has been
 * cancelled. The search function receives the request itself, so it can report progress and poll
 * IsCancellationRequested.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    internal sealed class CrossReferenceSearchRequest
    {
        private readonly String _requestId;
        /// <summary>
        /// Holds the continuation task, not the search itself, so Status and Wait in Cancel track
        /// whether FinishSearch has finished.
        /// </summary>
        private readonly Task _searchTask;
        private readonly CancellationTokenSource _cts;

        private readonly Action<CrossReferenceSearchRequest, CrossRefNode[]> _onSearchCompleted;
        private readonly Action<CrossReferenceSearchRequest, Int32> _onProgressAdd;
        private readonly Action<CrossReferenceSearchRequest> _onProgressIncrement;

        public Boolean IsCancellationRequested => _cts.IsCancellationRequested;

        public CrossReferenceSearchRequest(
            String requestId,
            SearchFunction searchFunction,
            Action<CrossReferenceSearchRequest, CrossRefNode[]> onSearchCompleted,
            Action<CrossReferenceSearchRequest, Int32> onProgressAdd,
            Action<CrossReferenceSearchRequest> onProgressIncrement)
        {
            _requestId = requestId;
            _onSearchCompleted = onSearchCompleted;
            _onProgressAdd = onProgressAdd;
            _onProgressIncrement = onProgressIncrement;

            // One token source guards both the search and its continuation. If it is cancelled
            // before the continuation starts, FinishSearch never runs and no completion callback
            // fires.
            _cts = new CancellationTokenSource();
            _searchTask = Task.Factory.StartNew(() =>
            {
                // Set culture of this thread
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = ComponentManager.Singleton.EffectiveCulture;
                Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
                try
                {
                    return searchFunction(this);
                }
                catch (Exception ex)
                {
                    // A failing search is reported on the primary thread and treated as having
                    // found nothing, so the continuation still reports a result.
                    Common.InvokeInPrimaryThreadSync(() => APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance, new CrossRefMessage(String.Format(Strings.InternalError, ex.Message))));
                    return Array.Empty<ICrossReferenceNode>();
                }
            }, _cts.Token).ContinueWith((tt) =>
            {
                // Set culture of this thread
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = ComponentManager.Singleton.EffectiveCulture;
                Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
                FinishSearch(tt.IsCompleted ? tt.Result : Array.Empty<ICrossReferenceNode>());
            }, _cts.Token);

            // Observe exceptions of _searchTask
            _searchTask.ContinueWith((t) => { _ = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private void FinishSearch(ICrossReferenceNode[] nodesFound)
        {
            var nodes = CrossReferenceSearcher.ConvertToCrossRefNodes(this, nodesFound);
            // The nodes are converted even when the request was cancelled, but the callback then
            // receives null instead of them.
            _onSearchCompleted(this, _cts.IsCancellationRequested ? null : nodes);
        }

        public void OnProgressAdd(Int32 count) => _onProgressAdd(this, count);

        public void OnProgressIncrement() => _onProgressIncrement(this);

        public void Cancel()
        {
            // Repeated calls do nothing.
            if (_cts.IsCancellationRequested)
                return;

            _cts.Cancel();
            // A faulted continuation, for example one whose completion callback threw, is reported
            // as an internal error instead of being waited on.
            if (_searchTask.Status == TaskStatus.Faulted)
            {
                Common.InvokeInPrimaryThreadSync(() => APEnvironment.MessageStorage.AddMessage(CrossRefMessageCategory.Instance, new CrossRefMessage(String.Format(Strings.InternalError, _searchTask.Exception.Message))));
                return;
            }
            try
            {
                // After 500 ms Wait returns false without throwing, and the search may still be
                // running.
                _searchTask.Wait(500); // calling thread waits 500 ms
            }
            catch (AggregateException aggregatedEx)
            {
                // Handle swallows cancellation exceptions and rethrows any other inner error in a
                // new AggregateException.
                aggregatedEx.Handle(ex => ex is OperationCanceledException); // do not show "The operation was cancelled"
            }
        }

        public override String ToString() => _requestId;
    }
}
