namespace Lanrovel.Services.ParameterStateManager {
  using System;

  /// <summary>
  /// contains the save state of the parameters
  /// </summary>
  public class ParametersSavedStateChangedEventArgs : EventArgs {

    /// <summary>
    /// Gets or sets the ParameterSetSavedState for the given parameter set. True if the state is Saved and False for the State Unsaved.
    /// </summary>
    public bool ParameterSetSavedState {
      // Defaults to false, which reads as Unsaved when the property is never set.
      get; set;
    }
  }
}
