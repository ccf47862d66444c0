namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  using System;

  /// <summary>
  /// Periodische Zeitablösung.
  /// </summary>
  public interface ITimer
  {
    /// <summary>
    /// Gets or sets the interval.
    /// </summary>
    int Interval { get; set; }

    /// <summary>
    /// Gets or sets if active.
    /// </summary>
    bool Enabled { get; set; }

    /// <summary>
    /// Tick event.
    /// </summary>
    event EventHandler Tick;

    /// <summary>
    /// Timer starten.
    /// </summary>
    void Start();

    /// <summary>
    /// Timer beenden.
    /// </summary>
    void Stop();
  }
}
