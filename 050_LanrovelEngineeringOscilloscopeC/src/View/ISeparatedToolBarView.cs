namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Übergibt mit der Anwendung down/up von Angezeigten Buttons.
  /// </summary>
  public interface ISeparatedToolBarView : IToolBarView, IOscilloscopeStateDependentView
  {
    /// <summary>
    /// Bisheriger Besitzer der Toolbar, leere wenn keiner.
    /// </summary>
    IToolBarView OwnerView { get; set; }
  }
}
