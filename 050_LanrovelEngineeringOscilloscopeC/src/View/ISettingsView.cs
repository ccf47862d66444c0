namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

  /// <summary>
  /// User settings view.
  /// </summary>
  public interface ISettingsView : IOscilloscopeStateDependentView
  {
    /// <summary>
    /// Gets or sets the Oscillogram.
    /// </summary>
    IOscillogram Oscillogram { get; set; }

    /// <summary>
    /// Gets or sets the local tool bar view.
    /// </summary>
    ISeparatedToolBarView LocalToolBarView { get; set; }

    /// <summary>
    /// Validate the trigger value, send error message on wrong values.
    /// </summary>
    void ValidateTriggerValue();
  }
}
