/*
 * Supplies an extra user control for a connector's status page. The second version adds flags
 * about what else the page shows.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditor
{
  /// <summary>
  /// Interface providing to add additional controls to the status page 
  /// </summary>
  [ReleasedInterface]
  public interface IStatusPageAdditionalControl
  {
    /// <summary>
    /// Both are settable, so the status page can give the control its connector and frame.
    /// </summary>
    int ConnectorId { get; set;}
    IConnectorEditorFrame ConnectorEditorFrame { get; set; }
    System.Windows.Forms.UserControl GetControl();
  }

  [ReleasedInterface]
  public interface IStatusPageAdditionalControl2 : IStatusPageAdditionalControl
  {
    bool ShowOnlyAdditionalControl { get;}
    bool ShowOnlyDiagConnector { get; }
    bool HideDiagParameter { get; }
    bool HideDiagAckParameter { get; }
  }
}
