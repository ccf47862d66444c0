namespace Lanrovel.Services.ParameterStateManager {

  using System;

  /// <summary>
  /// Is required to publish the Bool property CancelDeletion
  /// so that subscriber can request deleting devices to be cancelled
  /// </summary>
  [Serializable]
  public class DeviceDeletedEventArgs : EventArgs {

    #region Properties
    /// <summary>
    /// Specifies whether subscribers request the deletion to be cancelled
    /// </summary>
    public bool CancelDeletion {
      // Defaults to false, so deletion goes ahead unless a subscriber sets it; a later subscriber
      // can also clear it again.
      get;set;
    }
    #endregion Properties
  }
}
