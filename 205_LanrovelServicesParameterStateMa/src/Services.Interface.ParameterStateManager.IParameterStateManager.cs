namespace Lanrovel.Services.ParameterStateManager {
  using System;

  /// <summary>
  /// Defines the methods required to implement the <see cref="ParameterStateManager"/>
  /// Provides interface for Parameter Save State Manager Service
  /// </summary>
  public interface IParameterStateManager {  
    /// <summary>
    /// Occurs when [parameters saved state changed].
    /// </summary>
    event EventHandler<ParametersSavedStateChangedEventArgs> ParametersSavedStateChanged;

    /// <summary>
    /// Occurs when [parameter set save requested]
    /// </summary>
    event EventHandler<ParametersetSaveRequestEventArgs> ParameterSetSaveRequest;
  }//End of Interface IParameterStateManager
}//End of Namespace Lanrovel.Services.ParameterStateManager
