/*
 * Numbers each distinct CodeInfo in order of first sight, 1, 2, 3 and so on, and reports each new
 * number through the callback. While Enabled is false, GetId returns 0 and stores nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging.Hierarchy;

public class LogRowIdStorage
{
    private readonly ConcurrentDictionary<CodeInfo, int> dic;
    private readonly Action<CodeInfo, int> infoAddedCallback;
    private int globalCounter;

    public bool Enabled { get; set; } = true;

    public LogRowIdStorage (Action<CodeInfo, int> cb)
    {
        infoAddedCallback = cb;
        dic = new ConcurrentDictionary<CodeInfo, int>();
    }

    public int Count => dic.Count;

    public int GetId (CodeInfo ci)
    {
        return Enabled ? dic.GetOrAdd(ci, CreateNewEntry) : 0;
    }

    private int CreateNewEntry (CodeInfo ci)
    {
        // The empty CodeInfo is cached as 0 without using a counter value or firing the callback.
        if (ci == CodeInfo.Empty) return 0;

        var newCounter = Interlocked.Increment(ref globalCounter);
        infoAddedCallback?.Invoke(ci, newCounter);
        return newCounter;
    }
}
