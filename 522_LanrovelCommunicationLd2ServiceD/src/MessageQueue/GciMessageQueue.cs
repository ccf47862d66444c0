/*
 * Runs requests one at a time. Callers enqueue a request with a callback and get back a task for
 * its result, while one long-running loop takes the whole pending list at once and runs each node
 * in turn. The linked list is shared under a single lock, and mergeBorder marks where the trailing
 * run of mergeable requests begins, so a duplicate found there joins the existing node instead of
 * adding a new one. An auto-reset event wakes the loop on enqueue, on enable and on dispose.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.MessageQueue {
  public class GciMessageQueue : IDisposable {
    private readonly AsyncAutoResetEvent autoReset;
    private readonly System.Threading.CancellationTokenSource cancelOnDispose;
    private readonly IClockTimer clock;
    private readonly Random rnd;
    private readonly object rootLock;
    private bool enable;
    private QueueNode mergeBorder;
    private int queueLength;
    private QueueNode root;

    #region Constructors

    public GciMessageQueue (IClockTimer clock) {
      rnd = new ();
      this.clock = clock;
      enable = true;
      rootLock = new ();
      autoReset = new ();
      cancelOnDispose = new ();
    }

    #endregion Constructors

    #region Properties

    public int Count => queueLength;

    public bool Enable {
      get => enable;
      set {
        enable = value;
        if (enable) {
          autoReset.Set ();
        }
        else {
          // Disabling empties the list and disposes every node still pending, so none of them runs
          // later.
          var list = DissolveNodeList ();
          list.ForEach (n => n.Dispose ());
        }
      }
    }

    #endregion Properties

    #region Methods

    public async System.Threading.Tasks.Task DequeueAllAndRunAsync () {
      var token = cancelOnDispose.Token;
      while (!token.IsCancellationRequested) {
        var disabled = !Enable;
        // Sleeps only when disabled or idle, for a random 1500 to 2999 ms or until Set is called;
        // while requests keep arriving the loop does not wait.
        if (disabled || IsEmpty ()) await autoReset.Wait (rnd.Next (1500, 3000)).ConfigureAwait (false);

        // A disabled queue still wakes periodically so cancellation is noticed, but it runs
        // nothing.
        if (disabled) continue;

        // Detaching the list under the lock and running it outside lets Enqueue build a fresh list
        // while these nodes execute one after another.
        var list = DissolveNodeList ();
        foreach (var node in list) {
          await node.ExecuteAsync (token).ConfigureAwait (false);
          node.Dispose ();
        }
      }
    }

    public void Dispose () {
      cancelOnDispose.Cancel ();
      // Set wakes a loop parked in Wait so it sees the cancellation without waiting out its
      // timeout.
      autoReset.Set ();
      cancelOnDispose.Dispose ();
    }

    public System.Threading.Tasks.Task<RoundtripResult<TResponse>> Enqueue<TRequest, TResponse> (
      TRequest request, int timeoutWaitMs, int timeoutRunMs,
      Func<TRequest, System.Threading.CancellationToken, System.Threading.Tasks.Task<RoundtripResult<TResponse>>> callbackAsync
    ) where TRequest : IMessageRequest<TResponse> where TResponse : IMessageResponse {
      // A disabled queue answers at once with an Offline result and does not queue the request.
      if (! Enable) return System.Threading.Tasks.Task.FromResult<RoundtripResult<TResponse>>(new(default, ResponseState.Offline));

      System.Threading.Tasks.Task<RoundtripResult<TResponse>> result;
      lock (rootLock) {
        // GetOrAddNode takes rootLock again; Monitor locks are reentrant, so the nesting does not
        // block. When the request merges, the returned node is the earlier one, and this caller
        // waits on its result.
        var e = GetOrAddNode (new TaskCollectionQueueNode<TRequest, TResponse> (request, callbackAsync, clock));
        result = e.WaitAsync (timeoutWaitMs, timeoutRunMs);
      }
      // Signalling after the lock is released wakes the loop only once the node is already linked
      // in.
      autoReset.Set ();
      return result;
    }

    private List<QueueNode> DissolveNodeList () {
      lock (rootLock) {
        // An empty queue yields an empty list rather than null, so callers can iterate it
        // directly.
        if (root == null) return new ();
        var list = root.Dissolve ();
        root = null;
        mergeBorder = null;
        queueLength = 0;
        return list;
      }
    }

    private TaskCollectionQueueNode<TRequest, TResponse> GetOrAddNode<TRequest, TResponse> (
      TaskCollectionQueueNode<TRequest, TResponse> val
    ) where TRequest : IMessageRequest<TResponse> where TResponse : IMessageResponse {
      lock (rootLock) {
        if (root != null && mergeBorder != null) {
          // Insert starts at the merge border, not at root, and may move mergeBorder forward to
          // the new node.
          var e = (TaskCollectionQueueNode<TRequest, TResponse>)mergeBorder.Insert (val, ref mergeBorder, out var wasAdded);
          if (wasAdded) {
            queueLength++;
          }

          return e;
        }

        // On an empty list the new node becomes both head and merge border.
        root = val;
        mergeBorder = val;
        return val;
      }
    }

    private bool IsEmpty () {
      lock (rootLock) {
        return root == null;
      }
    }

    #endregion Methods
  }
}
