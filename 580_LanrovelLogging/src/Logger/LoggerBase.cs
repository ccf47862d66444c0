/*
 * Base for loggers that write rows either directly or through a background queue, plus a bounded
 * details buffer of held-back rows. Write takes the direct path unless the subclass supports async
 * and AsyncOptions enables it. Otherwise rows enter a concurrent queue that one long-running task
 * drains in blocks, woken by an event or a timeout. Once the queue exceeds MaxQueueLength, the
 * overflow behaviour decides the incoming row's fate, and after Dispose starts new rows are
 * dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.Logging.Contracts;
using Lanrovel.Logging.Hierarchy;

namespace Lanrovel.Logging.Logger;

public abstract class LoggerBase : ILogger
{
    private readonly AutoResetEvent autoReset;
    private readonly RingBuffer<QueueEntry> detailsQueue;
    private readonly CancellationTokenSource disposeCancel;
    private readonly ConcurrentQueue<QueueEntry> queue;

    private readonly MetaInfoTableMute tableDummy;

    private QueueOptions asyncOptions;
    private int detailsQueueLength;
    private Task endlessLoop;
    private bool isFirstClipSet;
    private int loopTaskCreated;

    protected LoggerBase ()
    {
        disposeCancel = new CancellationTokenSource();
        autoReset = new AutoResetEvent(false);
        tableDummy = new MetaInfoTableMute();

        queue = new ConcurrentQueue<QueueEntry>();
        // The details buffer holds up to 10 rows until DetailsQueueLength changes it.
        detailsQueue = new RingBuffer<QueueEntry>(10);
        asyncOptions = new QueueOptions {EnableAsync = false};
    }

    public event EventHandler<OverflowEventArgs> Overflow;

    public abstract ILoggerSettings Settings { get; }
    protected abstract bool IsAsyncSupported { get; }

    public QueueOptions AsyncOptions
    {
        get => asyncOptions;
        set
        {
            if (value == null) return;
            asyncOptions = value;
        }
    }

    public int DetailsQueueLength
    {
        get => detailsQueueLength;
        set
        {
            if (detailsQueueLength == value) return;
            detailsQueueLength = value;
            detailsQueue.Resize(detailsQueueLength);
        }
    }

    public int QueueLength => queue.Count;

    public void AddToDetailedStorage (LogRow row, IMetaInfoTable metaInfoTable)
    {
        detailsQueue.Enqueue(new QueueEntry(row, metaInfoTable));
    }

    public virtual void Dispose ()
    {
        detailsQueue.Dispose();

        disposeCancel.Cancel();
        // The loop is stopped and awaited before FlushQueue, so the remaining queued rows are
        // written by this thread.
        endlessLoop?.Wait();


        FlushQueue();
    }

    public void Write (LogRow row, IMetaInfoTable metaInfoTable)
    {
        if (disposeCancel.IsCancellationRequested) return;

        if (!IsAsyncSupported || AsyncOptions == null || !AsyncOptions.EnableAsync)
        {
            RunWrite(row, metaInfoTable);
            return;
        }

        // Only the first async write starts the drain task. The exchange makes this happen once,
        // even under concurrent writes.
        if (Interlocked.Exchange(ref loopTaskCreated, 1) == 0)
            endlessLoop = Task.Factory.StartNew(DequeueLoop, TaskCreationOptions.LongRunning);

        // count guarded checks for speed
        if (queue.Count > asyncOptions.MaxQueueLength)
        {
            // Example: with MaxQueueLength 1000, this trips when 1001 rows are already waiting.
            HandleOverflow(out var doQuit);

            if (doQuit)
                return;
        }

        queue.Enqueue(new QueueEntry(row, metaInfoTable));
        autoReset.Set();
    }

    public void WriteAllDetails ()
    {
        // Buffered details go through Write, so they follow the same sync or async path and are
        // dropped once Dispose has started.
        foreach (var entry in detailsQueue.DequeueAll())
            Write(entry.Row, entry.MetaInfoTable);
    }

    protected abstract void RunWrite (LogRow row, IMetaInfoTable metaInfoTable);

    private void DequeueLoop ()
    {
        while (!disposeCancel.IsCancellationRequested)
        {
            // Waits for a signal or a timeout of at least 100 ms, then writes at most
            // QueueBlockLength rows and leaves the rest for the next pass. Example: a
            // DelayQueueBlockEmpty of 20 still gives a 100 ms timeout.
            autoReset.WaitOne(Math.Max(100, asyncOptions.DelayQueueBlockEmpty));

            var delta = Math.Min(asyncOptions.QueueBlockLength, queue.Count);
            for (var i = 0; i < delta; i++)
            {
                if (!queue.TryDequeue(out var res))
                    break;

                RunWrite(res.Row, res.MetaInfoTable);
            }
        }
    }

    private void FlushQueue ()
    {
        while (true)
        {
            if (!queue.TryDequeue(out var res))
                break;

            RunWrite(res.Row, res.MetaInfoTable);
        }
    }

    private void HandleOverflow (out bool doQuit)
    {
        Overflow?.Invoke(this, new OverflowEventArgs(asyncOptions, queue.Count));

        doQuit = false;

        switch (asyncOptions.OverflowBehaviour)
        {
            // None only raises the event; the row is still queued and nothing is removed
            // here.
            case QueueOverflowBehaviour.None:
                return;

            case QueueOverflowBehaviour.Clip:
                // The clip warning is written once per logger. Later clipped rows are discarded
                // silently, while rows already queued stay.
                if (!isFirstClipSet)
                {
                    isFirstClipSet = true;
                    RunWrite(new LogRow
                        {
                            Level = LogLevel.Warning,
                            Text = TextData.LoggerBase_ClippingMessage,
                            Scope = 10000
                        },
                        tableDummy);
                }

                doQuit = true;

                return;

            case QueueOverflowBehaviour.Throw:
                // The exception reaches the caller of Write, and the row is not queued.
                throw new InvalidOperationException(string.Format(TextData.LoggerBase_QueueOverflowError,
                    asyncOptions.MaxQueueLength));

            case QueueOverflowBehaviour.SwitchToSync:
                RunWrite(new LogRow
                    {
                        Level = LogLevel.Warning,
                        Text = TextData.LoggerBase_SwitchedToSyncMessage,
                        Scope = 10000
                    },
                    tableDummy);
                // From now on Write goes synchronous. The current row is still queued, and the
                // running loop keeps draining the queue.
                asyncOptions.EnableAsync = false;
                return;
        }
    }
}
