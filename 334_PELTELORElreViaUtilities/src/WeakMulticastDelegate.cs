using System;
using System.Collections.Generic;
using System.Reflection;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// A multicast delegate that holds the targets of its handlers weakly, so a subscriber
    /// that is no longer referenced elsewhere is collected and silently dropped. Used as the
    /// backing store of events: <c>add</c> calls <see cref="CombineUnique"/>, <c>remove</c>
    /// calls <see cref="Remove"/>, and the raiser calls <see cref="Invoke"/>.
    /// </summary>
    public sealed class WeakMulticastDelegate
    {
        private readonly List<Entry> _entries = new List<Entry>();

        private sealed class Entry
        {
            public readonly WeakReference Target;
            public readonly MethodInfo Method;

            public Entry(Delegate d)
            {
                Target = d.Target != null ? new WeakReference(d.Target) : null;
                Method = d.Method;
            }

            public bool IsAlive { get { return Target == null || Target.IsAlive; } }

            public bool Matches(Delegate d)
            {
                if (Method != d.Method)
                    return false;
                if (Target == null)
                    return d.Target == null;
                return ReferenceEquals(Target.Target, d.Target);
            }
        }

        /// <summary>
        /// Adds each handler of <paramref name="value"/> that is not in <paramref name="d"/> yet.
        /// Returns the list to store (null when there is nothing to hold).
        /// </summary>
        public static WeakMulticastDelegate CombineUnique(WeakMulticastDelegate d, Delegate value)
        {
            if (value == null)
                return d;
            WeakMulticastDelegate result = d ?? new WeakMulticastDelegate();
            lock (result._entries)
            {
                result._entries.RemoveAll(e => !e.IsAlive);
                foreach (Delegate single in value.GetInvocationList())
                {
                    if (!result._entries.Exists(e => e.Matches(single)))
                        result._entries.Add(new Entry(single));
                }
                return result._entries.Count > 0 ? result : null;
            }
        }

        /// <summary>
        /// Removes the handlers of <paramref name="value"/> from <paramref name="d"/>.
        /// Returns null once no live handler is left.
        /// </summary>
        public static WeakMulticastDelegate Remove(WeakMulticastDelegate d, Delegate value)
        {
            if (d == null)
                return null;
            lock (d._entries)
            {
                if (value != null)
                {
                    foreach (Delegate single in value.GetInvocationList())
                        d._entries.RemoveAll(e => e.Matches(single));
                }
                d._entries.RemoveAll(e => !e.IsAlive);
                return d._entries.Count > 0 ? d : null;
            }
        }

        /// <summary>
        /// Calls every live handler in the order they were added, with <paramref name="args"/>.
        /// An exception thrown by a handler is passed on as it is.
        /// </summary>
        public void Invoke(params object[] args)
        {
            Entry[] entries;
            lock (_entries)
            {
                _entries.RemoveAll(e => !e.IsAlive);
                entries = _entries.ToArray();
            }
            foreach (Entry e in entries)
            {
                object target = e.Target != null ? e.Target.Target : null;
                if (e.Target != null && target == null)
                    continue;
                try
                {
                    e.Method.Invoke(target, args);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }
    }
}
