using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Toolbar view.
  /// </summary>
  public interface IToolBarView : IOscilloscopeStateDependentView
  {
    /// <summary>
    /// Gets or sets the list of oscillograms.
    /// </summary>
    IOscillogramList Oscillograms { get; set; }

    /// <summary>
    /// Ändert den angabe ob ein Menüeintrag deaktiviert ist.
    /// </summary>
    void SetCommandEnabled(string name, bool enabled);

    /// <summary>
    /// Gibt den Wert zurück ob ein Menüeintrag deaktiviert ist.
    /// </summary>
    /// <returns><c>true</c> wenn aktiviert.</returns>
    bool GetCommandEnabled(string name);

    /// <summary>
    /// Ändert den angabe ob ein Menüeintrag abgehakt ist.
    /// </summary>
    void SetCommandChecked(string name, bool isChecked);

    /// <summary>
    /// Gibt den Wert zurück ob ein Menüeintrag abgehakt ist.
    /// </summary>
    /// <returns><c>true</c> wenn abgehakt.</returns>
    bool GetCommandChecked(string name);

    /// <summary>
    /// Get / Set SettingsChangedHint
    /// </summary>
    bool SettingsChangedHintActive { get; set; }

    /// <summary>
    /// Get / Set if user hint is reactive variable in action event types
    /// </summary>
    bool IsUserHintReactive { get; set; }

    /// <summary>
    /// Assign owner view
    /// </summary>
    void AssignSeparatedToolBarView(ISeparatedToolBarView toolBarView);

    /// <summary>
    /// Remove owner view
    /// </summary>
    void RemoveSeparatedToolBarView(ISeparatedToolBarView toolBarView);
  }
}
