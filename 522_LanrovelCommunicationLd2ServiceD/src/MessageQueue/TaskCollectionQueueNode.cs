/*
 * Lets several callers wait on one request that is sent only once. WaitAsync adds a TaskNode and
 * returns its task. On each clock pulse, nodes that have not started and have passed their wait
 * timeout fail with a TimeoutException. ExecuteAsync marks the open nodes as started, then runs
 * the callback with a timeout equal to the largest execution timeout, linked to the caller's
 * token. Complete then gives all open nodes the result, the error or a Cancelled state, on
 * thread-pool threads. The waitTasks list is shared by all of these and guarded by locking on
 * itself, and isComplete stops further use once it is set.
 */
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using Lanrovel.Common.Tools.Contracts.Timing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.MessageQueue
{
    /// <summary>
    /// Queue node implementation which also collects tasks waiting for the roundtrip result.
    /// </summary>
    /// <typeparam name="TRequest">The request type inheriting from <see cref="IMessageRequest{TResponse}"/>.</typeparam>
    /// <typeparam name="TResponse">The response type inheriting from <see cref="IMessageResponse"/>.</typeparam>
    public class TaskCollectionQueueNode<TRequest, TResponse> : QueueNode
        where TRequest : IMessageRequest<TResponse>
        where TResponse : IMessageResponse
    {

        private readonly Func<TRequest, CancellationToken, Task<RoundtripResult<TResponse>>> callbackAsync;
        private readonly IClockTimer clock;
        /// <summary>
        /// Every read or change of this list happens inside lock(waitTasks), because clock pulses,
        /// callers and the executing task touch it from different threads.
        /// </summary>
        private readonly List<TaskNode<RoundtripResult<TResponse>>> waitTasks = new List<TaskNode<RoundtripResult<TResponse>>>();
        /// <summary>
        /// Set by Complete or Dispose; after that, WaitAsync throws and both ExecuteAsync and
        /// Clock_Pulse return at once.
        /// </summary>
        private bool isComplete = false;


        /// <summary>
        /// Initializes a new instance of the <see cref="TaskCollectionQueueNode{TRequest, TRespones}"/> class.
        /// </summary>
        /// <param name="request">The encapuslated request.</param>
        /// <param name="callbackAsync">The asynchronous callback function.</param>
        /// <param name="clock">An instance of <see cref="IClockTimer"/> to calculate the timeouts.</param>
        public TaskCollectionQueueNode(TRequest request, Func<TRequest, CancellationToken, Task<RoundtripResult<TResponse>>> callbackAsync, IClockTimer clock) : base(request)
        {

            Request = request;
            this.callbackAsync = callbackAsync;
            this.clock = clock;

            // manage wait timeouts
            this.clock.Pulse += Clock_Pulse;
        }

        /// <summary>
        /// Gets the associated request.
        /// </summary>
        public TRequest Request { get; }

        /// <inheritdoc/>
        public override void Dispose()
        {
            isComplete = true;
            // Only Dispose detaches the pulse handler; Complete leaves it attached, and the
            // handler then returns early because isComplete is set.
            clock.Pulse -= Clock_Pulse;
            lock (waitTasks)
            {
                // Waiters still open get a result in the Cancelled state, not a cancelled task, so
                // their awaits return normally.
                waitTasks.Where(n => !n.IsClosed).ToList()
                    .ForEach(wt => ThreadPool.QueueUserWorkItem(_ => wt.TaskCompletion.SetResult(new RoundtripResult<TResponse>(default, ResponseState.Cancelled))));
                waitTasks.Clear();
            }
        }

        /// <inheritdoc/>
        public override async Task ExecuteAsync(CancellationToken cancel)
        {
            if (isComplete) return;

            int exeTimeout;
            lock (waitTasks)
            {
                long now = clock.Generation;
                // Setting StartedGen takes these nodes out of the wait-timeout check in
                // Clock_Pulse.
                var open = waitTasks.Where(n => !n.IsClosed).ToList();
                if (open.Any())
                {
                    open.ForEach(n => n.StartedGen = now);
                    // For example, with open waiters whose execution timeouts are 500 and 2000 ms,
                    // the callback gets a token that fires after 2000 ms.
                    exeTimeout = open.Max(n => n.ExecutionTimeoutMs);
                }
                else
                {
                    // If no waiter is still open, the request is never sent.
                    return;
                }
            }

            using CancellationTokenSource timeoutCancel = new CancellationTokenSource(exeTimeout);
            using CancellationTokenSource linkedCancel = CancellationTokenSource.CreateLinkedTokenSource(cancel, timeoutCancel.Token);
            try
            {

                var res = await callbackAsync.Invoke(Request, linkedCancel.Token).ConfigureAwait(false);
                // The linked token is passed on so that a timeout or outside cancellation that has
                // fired by now turns the result into Cancelled.
                Complete(linkedCancel.Token, result: res);
            }
            catch (Exception e)
            {
                // an error occurred
                Complete(linkedCancel.Token, error: e);
            }
        }

        /// <inheritdoc/>
        public override string ToString() => Request.ToString();

        /// <summary>
        /// Adds a waiting task for the result.
        /// </summary>
        /// <param name="waitTimeout">The timeout in milliseconds.</param>
        /// <param name="exeTimeout">The execution timeout in milliseconds.</param>
        public Task<RoundtripResult<TResponse>> WaitAsync(int waitTimeout, int exeTimeout)
        {
            if (isComplete) throw new InvalidOperationException("The queue is complete.");

            var ts = new TaskNode<RoundtripResult<TResponse>>(clock.Generation, waitTimeout, exeTimeout);
            lock (waitTasks)
            {
                waitTasks.Add(ts);
            }
            return ts.TaskCompletion.Task;
        }

        private void Clock_Pulse(object sender, EventArgs e)
        {
            if (isComplete) return;
            long now = clock.Generation;
            lock (waitTasks)
            {
                foreach (var wt in waitTasks.ToArray())
                {
                    // The wait timeout is turned into clock generations by integer division. For
                    // example, with a 100 ms interval, a 250 ms timeout and CreatedGen 10, the
                    // limit is 10 + 2 = 12, so the node expires on the first pulse where
                    // Generation is 13 or more.
                    if (!wt.IsStarted && (wt.CreatedGen + (wt.WaitTimeoutMs / clock.IntervalMs)) < now)
                    {
                        // The node is removed first, so later completion loops no longer see it.
                        waitTasks.Remove(wt);
                        ThreadPool.QueueUserWorkItem(_ => wt.TaskCompletion.SetException(
                            new TimeoutException(String.Format(TextData.ErrorGciTransportWaitTimeout, wt, wt.WaitTimeoutMs))));
                    }
                }
            }
        }

        private void Complete(CancellationToken cancel, RoundtripResult<TResponse> result = null, Exception error = null)
        {
            isComplete = true;
            lock (waitTasks)
            {
                foreach (var wt in waitTasks.Where(n => !n.IsClosed).ToArray())
                {
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        // Cancellation is checked first, so it wins over both a result and an
                        // error.
                        if (cancel.IsCancellationRequested)
                        {
                            wt.TaskCompletion.SetResult(new RoundtripResult<TResponse>(default, ResponseState.Cancelled));
                            return;
                        }
                        if (error != null)
                        {
                            // Setting an error does not throw if the task was already finished;
                            // the two SetResult calls do throw in that case.
                            wt.TaskCompletion.TrySetException(error);
                        }
                        else
                        {
                            wt.TaskCompletion.SetResult(result);
                        }
                    });
                }
                // Clearing the list means a second Complete or Dispose call finds no waiters to
                // finish.
                waitTasks.Clear();
            }

        }
    }

    /// <summary>
    /// Holds one caller's wait: when it was created, its two timeouts in milliseconds, when it was
    /// started, and the completion source behind the returned task.
    /// </summary>
    internal class TaskNode<T>
    {
        public TaskNode(long created, int waitTimeout, int executionTimeout)
        {
            CreatedGen = created;
            WaitTimeoutMs = waitTimeout;
            ExecutionTimeoutMs = executionTimeout;
            // A value of -1 means not started yet; IsStarted checks for values of zero or more.
            StartedGen = -1L;
            // Continuations run asynchronously, so code awaiting the task does not run inside the
            // thread that sets the result.
            TaskCompletion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        }
        public long CreatedGen { get; }
        public int ExecutionTimeoutMs { get; }
        /// <summary>
        /// True once the task has reached any final state: completed, faulted or cancelled.
        /// </summary>
        public bool IsClosed
        {
            get => TaskCompletion.Task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion
                   || TaskCompletion.Task.Status == System.Threading.Tasks.TaskStatus.Faulted
                   || TaskCompletion.Task.Status == System.Threading.Tasks.TaskStatus.Canceled;
        }
        public bool IsStarted { get => StartedGen >= 0L; }
        public long StartedGen { get; set; }
        public TaskCompletionSource<T> TaskCompletion { get; }
        public int WaitTimeoutMs { get; }
        public override string ToString() => String.Format(TextData.ToStringTaskNode, CreatedGen, IsStarted, IsClosed);
    }
}
