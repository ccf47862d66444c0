using System;
using System.Collections.Generic;

namespace Lanrovel.Logging.Logger;

/// <summary>
/// Trades in memory with IO bandwidth. Additionally, IO operates better use of
/// resources because it's is grouped while writing. Earliest entries dropped 
/// when capacity exceeded.
/// </summary>
public class RingBuffer<T> : IDisposable
{
    /// <summary>
    /// All access locks on this queue; DequeueAll keeps the lock until enumeration ends.
    /// </summary>
    private readonly Queue<T> queue;
    private int capacity;

    /// <summary>
    /// Constructs detail queue which want be bigger than specified entry count
    /// </summary>
    public RingBuffer (int capacity)
    {
        this.capacity = capacity;
        queue = new Queue<T>();
    }

    public IEnumerable<T> DequeueAll ()
    {
        lock (queue)
        {
            while (queue.Count > 0)
                yield return queue.Dequeue();
        }
    }

    public void Dispose ()
    {
        lock (queue)
            queue.Clear();
    }

    public void Enqueue (T obj)
    {
        lock (queue)
        {
            queue.Enqueue(obj);
            CutQueue();
        }
    }

    public void Resize (int capacityNew)
    {
        if (capacityNew == capacity) return;
        lock (queue)
        {
            capacity = capacityNew;
            CutQueue();
        }
    }

    /// <summary>
    /// Drops the oldest entries first; a capacity of 0 or less empties the buffer.
    /// </summary>
    private void CutQueue ()
    {
        while (queue.Count > capacity)
            queue.Dequeue();
    }
}
