/*
 * Provides pulse clocks whose generation is the number of whole intervals elapsed since creation,
 * computed from wall-clock time rather than from counted pulses; ClockRepository shares one
 * enabled clock per interval.
 */
using System.Collections.Concurrent;
using Lanrovel.Common.Tools.Contracts.Timing;

namespace Lanrovel.Common.Tools.Timing;

/// <summary>
/// Counts generations of IntervalMs from its creation; Pulse is raised once per generation while enabled.
/// </summary>
public class Clock : IClock, IDisposable
{
    private readonly DateTime start = DateTime.UtcNow;
    private readonly Timer timer;
    private bool enabled;

    public Clock(int intervalMs)
    {
        // At least 1, so the divisions by IntervalMs never divide by zero.
        IntervalMs = Math.Max(1, intervalMs);
        // This Timer constructor does not start the timer; pulses begin only once Enabled is set
        // to true.
        timer = new Timer(_ => Pulse?.Invoke(this, EventArgs.Empty));
    }

    public event EventHandler Pulse;

    public bool Enabled
    {
        get => enabled;
        set
        {
            enabled = value;
            timer.Change(value ? IntervalMs : Timeout.Infinite, value ? IntervalMs : Timeout.Infinite);
        }
    }

    public long Generation => TimestampToGeneration(DateTime.UtcNow);

    public int IntervalMs { get; }

    /// <summary>
    /// Rounds up: 250 ms at a 100 ms interval gives (250 + 99) / 100 = 3 generations.
    /// </summary>
    public long GetGenerations(int milliseconds) => (milliseconds + IntervalMs - 1) / IntervalMs;

    public TimeSpan GetTimeSince(long generation) => TimeSpan.FromMilliseconds((Generation - generation) * (double)IntervalMs);

    public long TimestampToGeneration(DateTime timestamp) =>
        (long)Math.Floor((timestamp.ToUniversalTime() - start).TotalMilliseconds / IntervalMs);

    public void Dispose() => timer.Dispose();
}

/// <summary>
/// Keeps one running clock per interval.
/// </summary>
public class ClockRepository : IClockRepository, IClockFactory
{
    private readonly ConcurrentDictionary<int, Clock> clocks = new();

    /// <summary>
    /// A clock made here is enabled at once; later calls with the same interval get the same
    /// instance.
    /// </summary>
    public IClock GetClock(int intervalMs) => clocks.GetOrAdd(intervalMs, i => new Clock(i) { Enabled = true });

    IClockTimer IClockFactory.GetClock(int intervalMs) => GetClock(intervalMs);
}
