/*
 * Holds a per-instance property dictionary and a process-wide Id taken from a static counter, so
 * the first instance gets 1. It also holds an optional parent, kept only weakly so this object
 * does not keep it alive.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging.Hierarchy;

public class MetaInfo : IMetaInfo
{
    private static int globalHandleCounter;
    private readonly ConcurrentDictionary<string, string> settings;
    private WeakReference<object> parent;

    public MetaInfo ()
    {
        Id = Interlocked.Increment(ref globalHandleCounter);
        settings = new ConcurrentDictionary<string, string>();
    }

    public int Id { get; }

    // weak reference
    internal object WeakParent
    {
        get
        {
            // Null when never set, and also null once the target has been collected.
            if (parent == null) return null;

            return parent.TryGetTarget(out var obj)
                ? obj
                : null;
        }
        set => parent = new WeakReference<object>(value);
    }

    public System.Collections.Generic.IDictionary<string, string> Properties => settings;
}
