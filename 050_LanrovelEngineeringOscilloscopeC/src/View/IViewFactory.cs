namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Factory for creating view instances.
  /// </summary>
  public interface IViewFactory
  {
    /// <summary>
    /// View in popup dialog mode.
    /// </summary>
    /// <typeparam name="T">T</typeparam>
    /// <param name="toolBase">Shared tool info.</param>
    /// <returns>The dialog.</returns>
    T CreatePopupDialog<T>(IToolBase toolBase) where T : IPopupDialog;

    /// <summary>
    /// View in popup dialog mode.
    /// </summary>
    /// <typeparam name="T">T</typeparam>
    /// <param name="toolBase">Shared tool info.</param>
    /// <returns>The dialog.</returns>
    T CreatePopupDialogExtended<T>(IToolBase toolBase) where T : IViewContainerPopupDialogExtended;

    /// <summary>
    /// View.
    /// </summary>
    /// <typeparam name="T">T</typeparam>
    /// <param name="toolBase">Shared tool info.</param>
    /// <returns>The view.</returns>
    T CreateView<T>(IToolBase toolBase) where T : IView;

    /// <summary>
    /// Re-scaling of axis.
    /// </summary>
    /// <param name="toolBase">Shared tool info.</param>
    /// <returns>the auto scaling instance.</returns>
    IAutoScaler CreateAutoScaler(IToolBase toolBase);

    /// <summary>
    /// Copy operator into the clipboard.
    /// </summary>
    /// <returns>Worker instance.</returns>
    IClipboardOperator CreateClipboardOperator();

    /// <summary>
    /// Export of image file.
    /// </summary>
    /// <param name="toolBase">Shared tool info.</param>
    /// <returns>Worker instance.</returns>
    IOsciGraphManager CreateOsciGraphManager(IToolBase toolBase);

    /// <summary>
    /// Timing device.
    /// </summary>
    /// <returns>the timer instance.</returns>
    ITimer CreateTimer();
  }
}
