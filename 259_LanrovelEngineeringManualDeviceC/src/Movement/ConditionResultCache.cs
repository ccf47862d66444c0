using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Movement
{
    /// <summary>
    /// Keeps the last result of every precondition, per precondition type, in the order the
    /// strategy gave them, so a change event can be told apart from a repeat.
    /// </summary>
    public class ConditionResultCache
    {
        private readonly object syncRoot = new object();

        private readonly Dictionary<PreconditionType, List<Entry>> entries = new Dictionary<PreconditionType, List<Entry>>();

        /// <summary>
        /// Evaluates the preconditions, replaces the cached results of the type with them and
        /// returns them; a precondition that throws counts as failed with that error.
        /// </summary>
        public IConditionResult[] SetResults(PreconditionType type, IEnumerable<IPrecondition> preconditions)
        {
            var list = new List<Entry>();
            foreach (var precondition in preconditions ?? Enumerable.Empty<IPrecondition>())
            {
                bool ok;
                Exception error = null;
                try
                {
                    ok = precondition.GetResult();
                }
                catch (Exception exception)
                {
                    ok = false;
                    error = exception;
                }

                list.Add(new Entry(precondition.Id, new ConditionResult(precondition.DisplayTitle, ok, error)));
            }

            lock (this.syncRoot)
            {
                this.entries[type] = list;
                return list.Select(e => e.Result).ToArray();
            }
        }

        /// <summary>
        /// Stores the result that the event reports; returns true, with all results of its type,
        /// only when it differs from the cached one.
        /// </summary>
        public bool UpdateResult(PreconditionChangedEventArgs e, out IConditionResult[] results)
        {
            lock (this.syncRoot)
            {
                if (!this.entries.TryGetValue(e.Type, out var list))
                {
                    list = new List<Entry>();
                    this.entries[e.Type] = list;
                }

                var index = list.FindIndex(entry => entry.Id == e.Identifier);
                var old = index < 0 ? null : list[index].Result;
                var changed = old == null || old.IsOk != e.Result || !Equals(old.Error, e.Error);
                if (changed)
                {
                    var title = e.ChangedPrecondition?.DisplayTitle ?? old?.DisplayTitle;
                    var entry = new Entry(e.Identifier, new ConditionResult(title, e.Result, e.Error));
                    if (index < 0)
                    {
                        list.Add(entry);
                    }
                    else
                    {
                        list[index] = entry;
                    }
                }

                results = list.Select(entry => entry.Result).ToArray();
                return changed;
            }
        }

        private sealed class Entry
        {
            public Entry(Guid id, IConditionResult result)
            {
                this.Id = id;
                this.Result = result;
            }

            public Guid Id { get; }

            public IConditionResult Result { get; }
        }
    }
}
