/*
 * Keeps a time line that maps each value to one due time and treats the entry with the smallest
 * time as its front. Every change runs through Change, which compares the front entry before and
 * after under the lock and then raises FirstTimeChanged with Added, Changed or Removed.
 * DequeueWhile and SetWhile take entries from the front while a predicate holds, the first
 * removing them and the second moving them to new times.
 */
namespace Lanrovel.Common.Tools.Contracts.Schedule
{
    /// <summary>
    /// A value due at a time stamp.
    /// </summary>
    public interface ITimedEvent<out TValue, out TTime>
    {
        TTime Timestamp { get; }

        TValue Value { get; }
    }

    /// <summary>
    /// How the first (earliest) entry of a time line changed.
    /// </summary>
    public enum FirstEventChangeType
    {
        /// <summary>
        /// Change picks these as follows: Added when the line was empty before, Changed when the
        /// front entry differs in value or time, Removed when the line is empty after.
        /// </summary>
        Added,
        Changed,
        Removed
    }

    public class FirstTimeChangedEventArgs<TValue, TTime> : EventArgs
    {
        public FirstTimeChangedEventArgs(FirstEventChangeType change, TValue value, TTime timestamp)
        {
            Change = change;
            Value = value;
            Timestamp = timestamp;
        }

        public FirstEventChangeType Change { get; }

        public TTime Timestamp { get; }

        public TValue Value { get; }
    }
}

namespace Lanrovel.Common.Tools.Schedule
{
    using Lanrovel.Common.Tools.Contracts.Schedule;

    /// <summary>
    /// Values ordered by their due time; each value stands once. FirstTimeChanged tells when the earliest entry changes.
    /// </summary>
    public class TimeLine<TValue, TTime> where TTime : IComparable<TTime>
    {
        private readonly object sync = new();
        /// <summary>
        /// Values are dictionary keys, so a value stands once and must not be null.
        /// </summary>
        private readonly Dictionary<TValue, TTime> times = new();

        public event EventHandler<FirstTimeChangedEventArgs<TValue, TTime>> FirstTimeChanged;

        public void Set(TValue value, TTime timestamp) => Change(() => times[value] = timestamp);

        /// <summary>
        /// Removing an absent value changes nothing and raises no event.
        /// </summary>
        public void Remove(TValue value) => Change(() => times.Remove(value));

        /// <summary>Removes and returns the entries from the front while they match.</summary>
        public IEnumerable<ITimedEvent<TValue, TTime>> DequeueWhile(Func<ITimedEvent<TValue, TTime>, bool> predicate)
        {
            List<ITimedEvent<TValue, TTime>> taken = null;
            // The final ToList forces the lazy removal to run inside Change, under the lock and
            // before the front is compared again.
            Change(() => taken = TakeWhile(predicate).ToList().Select(e => { times.Remove(e.Value); return e; }).ToList());
            return taken;
        }

        /// <summary>Gives the entries from the front that match a new time and returns them as they were.</summary>
        public IEnumerable<ITimedEvent<TValue, TTime>> SetWhile(Func<ITimedEvent<TValue, TTime>, bool> predicate,
            Func<ITimedEvent<TValue, TTime>, TTime> nextTime)
        {
            List<ITimedEvent<TValue, TTime>> taken = null;
            Change(() =>
            {
                // ToList fixes the entries before any time is rewritten; each TimedEvent copied
                // its time, so the caller gets the old times back.
                taken = TakeWhile(predicate).ToList();
                taken.ForEach(e => times[e.Value] = nextTime(e));
            });
            return taken;
        }

        public bool PeekTimestamp(out TTime timestamp)
        {
            lock (sync)
            {
                var first = Ordered().FirstOrDefault();
                // On an empty line the timestamp is default and the method returns false.
                timestamp = first == null ? default : first.Timestamp;
                return first != null;
            }
        }

        public override string ToString()
        {
            lock (sync)
            {
                return string.Join(", ", Ordered().Select(e => $"{e.Value}@{e.Timestamp}"));
            }
        }

        /// <summary>
        /// Sorts the whole dictionary on each call; entries with equal times follow the
        /// dictionary's enumeration order.
        /// </summary>
        private IEnumerable<ITimedEvent<TValue, TTime>> Ordered() =>
            times.OrderBy(p => p.Value).Select(p => new TimedEvent(p.Key, p.Value));

        private IEnumerable<ITimedEvent<TValue, TTime>> TakeWhile(Func<ITimedEvent<TValue, TTime>, bool> predicate) =>
            Ordered().TakeWhile(predicate);

        private void Change(Action change)
        {
            FirstTimeChangedEventArgs<TValue, TTime> args = null;
            lock (sync)
            {
                var before = Ordered().FirstOrDefault();
                change();
                var after = Ordered().FirstOrDefault();
                // Example: with only A@5, Set(B, 3) makes B@3 the front and raises Changed for B
                // at 3; setting A to 5 again afterwards raises nothing.
                if (after == null && before != null)
                    args = new(FirstEventChangeType.Removed, before.Value, before.Timestamp);
                else if (after != null && before == null)
                    args = new(FirstEventChangeType.Added, after.Value, after.Timestamp);
                else if (after != null && (!Equals(after.Value, before.Value) || after.Timestamp.CompareTo(before.Timestamp) != 0))
                    args = new(FirstEventChangeType.Changed, after.Value, after.Timestamp);
            }

            // Raised after the lock is released, so handlers run without holding it.
            if (args != null) FirstTimeChanged?.Invoke(this, args);
        }

        private class TimedEvent : ITimedEvent<TValue, TTime>
        {
            public TimedEvent(TValue value, TTime timestamp)
            {
                Value = value;
                Timestamp = timestamp;
            }

            public TTime Timestamp { get; }

            public TValue Value { get; }
        }
    }
}
