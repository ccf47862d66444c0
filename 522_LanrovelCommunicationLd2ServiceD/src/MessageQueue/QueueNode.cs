/*
 * A singly linked node holding one request. Insert walks forward from a starting node to either
 * append a new node or merge it into an existing one, and Dissolve detaches the whole chain into a
 * list in queue order. Subclasses supply execution and disposal.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.MessageQueue {
  public abstract class QueueNode : IDisposable {
    #region Constructors

    protected QueueNode (IMessageRequest request) {
      Key = request;
    }

    #endregion Constructors

    #region Properties

    public IMessageRequest Key { get; }

    public QueueNode Next { get; private set; }

    #endregion Properties

    #region Methods

    public abstract void Dispose ();

    public abstract System.Threading.Tasks.Task ExecuteAsync (System.Threading.CancellationToken cancel);

    public List<QueueNode> Dissolve () {
      var list = new List<QueueNode> ();
      Dissolve (list);
      return list;
    }

    /// <summary>
    /// Each node passed whose request is of another kind moves root to e, so later inserts cannot
    /// merge across it. With Read A and Write W queued and the border at W, a new Read A is not
    /// merged with the first one; it is appended and becomes the border.
    /// </summary>
    public QueueNode Insert (QueueNode e, ref QueueNode root, out bool wasAdded) {
      if (ReferenceEquals (this, e) || e == null) {
        wasAdded = false;
        return this;
      }
      if (Key.IsMergePossible (e.Key)) {
        wasAdded = false;
        // The duplicate node is disposed and the existing node is returned, so both callers share
        // one execution.
        e.Dispose ();
        return this;
      }
      if (Key.IsMergeBorder (e.Key)) {
        root = e;
      }

      if (Next != null) return Next.Insert (e, ref root, out wasAdded);

      wasAdded = true;
      return Next = e;
    }

    /// <summary>
    /// The method is recursive, so stack depth grows with list length; clearing Next after the
    /// recursion returns leaves every node detached.
    /// </summary>
    private void Dissolve (ICollection<QueueNode> list) {
      list.Add (this);
      if (Next == null) return;

      Next.Dissolve (list);
      Next = null;
    }

    #endregion Methods
  }
}
