/*
 * Collects named metrics: frequency metrics queue timestamped counts and turn them into events per
 * second over their time range, while simple counters hold the last value set. Calculate computes
 * all frequencies at once into a sorted snapshot that GetFrequencies returns until the next
 * Calculate, whereas counter values are read live on each call. Sub-metrics made through the
 * indexer are registered in the same table, so they appear in the snapshot beside their parent.
 */
using System.Collections.Concurrent;
using Lanrovel.Common.Tools.Contracts.Performance;
using Lanrovel.Common.Tools.Contracts.Timing;

namespace Lanrovel.Common.Tools.Contracts.Performance
{
    /// <summary>
    /// Named KPI values: frequencies (events per second over a time range) and simple counters.
    /// Calculate takes a snapshot that the Get methods return; Clock drives the reporting.
    /// </summary>
    public interface IMetrics
    {
        IClock Clock { get; }

        void Calculate();

        IFrequencyMetric FrequencyCounter(string name, TimeSpan timeRange);

        TimeSpan GetCalculationInterval();

        IEnumerable<KeyValuePair<string, long>> GetCountValues();

        IEnumerable<KeyValuePair<string, double>> GetFrequencies();

        IEnumerable<KeyValuePair<string, TimeSpan>> GetTimeValues();

        ISimpleCounter SimpleCounter(string name);
    }

    /// <summary>
    /// Counts events; the indexer gives the sub-metric for one key (for example per channel).
    /// </summary>
    public interface IFrequencyMetric
    {
        IFrequencyMetric this[string key] { get; }

        void Add(int count = 1);
    }

    public interface ISimpleCounter
    {
        void Set(long value);
    }
}

namespace Lanrovel.Common.Tools.Performance
{
    public class Metrics : IMetrics
    {
        private readonly TimeSpan calculationInterval;
        private readonly ConcurrentDictionary<string, Counter> counters = new();
        private readonly ConcurrentDictionary<string, FrequencyMetric> frequencies = new();
        /// <summary>
        /// Empty until the first Calculate; replaced as a whole array, so a reader sees one
        /// complete snapshot.
        /// </summary>
        private KeyValuePair<string, double>[] calculated = Array.Empty<KeyValuePair<string, double>>();

        public Metrics(IClock clock, TimeSpan calculationInterval)
        {
            Clock = clock;
            this.calculationInterval = calculationInterval;
        }

        public IClock Clock { get; }

        public void Calculate()
        {
            var now = DateTime.UtcNow;
            // Sorted by name, and every frequency metric is pruned against the same now.
            calculated = frequencies.OrderBy(f => f.Key)
                .Select(f => new KeyValuePair<string, double>(f.Key, f.Value.GetFrequency(now)))
                .ToArray();
        }

        /// <summary>
        /// A second call with an existing name returns the first metric and ignores its timeRange.
        /// </summary>
        public IFrequencyMetric FrequencyCounter(string name, TimeSpan timeRange) =>
            frequencies.GetOrAdd(name, n => new FrequencyMetric(this, n, timeRange));

        public TimeSpan GetCalculationInterval() => calculationInterval;

        public IEnumerable<KeyValuePair<string, long>> GetCountValues() =>
            counters.OrderBy(c => c.Key).Select(c => new KeyValuePair<string, long>(c.Key, c.Value.Value));

        public IEnumerable<KeyValuePair<string, double>> GetFrequencies() => calculated;

        /// <summary>
        /// No time metric is recorded yet, so this is always empty.
        /// </summary>
        public IEnumerable<KeyValuePair<string, TimeSpan>> GetTimeValues() => Enumerable.Empty<KeyValuePair<string, TimeSpan>>();

        public ISimpleCounter SimpleCounter(string name) => counters.GetOrAdd(name, _ => new Counter());

        private class Counter : ISimpleCounter
        {
            /// <summary>
            /// A field rather than a property so Interlocked.Exchange can take it by ref.
            /// </summary>
            public long Value;

            public void Set(long value) => Interlocked.Exchange(ref Value, value);
        }

        private class FrequencyMetric : IFrequencyMetric
        {
            private readonly ConcurrentQueue<(DateTime time, int count)> events = new();
            private readonly Metrics owner;
            private readonly string name;
            private readonly TimeSpan timeRange;

            public FrequencyMetric(Metrics owner, string name, TimeSpan timeRange)
            {
                this.owner = owner;
                this.name = name;
                this.timeRange = timeRange;
            }

            /// <summary>
            /// For name "reads" and key "ch1" this registers "reads[ch1]" with the same time range.
            /// </summary>
            public IFrequencyMetric this[string key] => owner.FrequencyCounter($"{name}[{key}]", timeRange);

            public void Add(int count = 1) => events.Enqueue((DateTime.UtcNow, count));

            public double GetFrequency(DateTime now)
            {
                // Drops expired events from the front; pruning happens only here, so between
                // calculations the queue keeps every added event.
                while (events.TryPeek(out var e) && now - e.time > timeRange)
                    events.TryDequeue(out _);
                // Example: counts totalling 30 within a 10 s range give 30 / 10 = 3.0 per second.
                return events.Sum(e => e.count) / timeRange.TotalSeconds;
            }
        }
    }
}
