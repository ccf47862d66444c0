namespace Lanrovel.Common.Tools.Contracts.Timing;

/// <summary>
/// A clock that raises Pulse every IntervalMs while enabled and counts its pulses in Generation.
/// </summary>
public interface IClockTimer
{
    event EventHandler Pulse;

    bool Enabled { get; set; }

    long Generation { get; }

    int IntervalMs { get; }
}

/// <summary>
/// Hands out one shared clock per interval.
/// </summary>
public interface IClockFactory
{
    IClockTimer GetClock(int intervalMs);
}

/// <summary>
/// A pulse clock that also converts milliseconds and wall-clock times into its generations.
/// </summary>
public interface IClock : IClockTimer
{
    long GetGenerations(int milliseconds);

    TimeSpan GetTimeSince(long generation);

    long TimestampToGeneration(DateTime timestamp);
}

/// <summary>
/// Hands out one shared clock per interval.
/// </summary>
public interface IClockRepository
{
    IClock GetClock(int intervalMs);
}
