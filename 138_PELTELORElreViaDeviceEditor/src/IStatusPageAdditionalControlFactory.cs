using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditor
{
  /// <summary>
  /// Factory returning the additional control for the status page 
  /// </summary>
  [ReleasedInterface]
  public interface IStatusPageAdditionalControlFactory
  {
    /// <summary>
    /// Only returns whether this factory supplies a control; unlike the editor factories there is
    /// no Match score.
    /// </summary>
    bool GetMatch(IDeviceObject deviceObject, IConnector connector);
    /// <summary>
    /// Creates the control that is added to the status page of the connector.
    /// </summary>
    IStatusPageAdditionalControl GetAddtionalControl(IDeviceObject deviceObject, IConnector connector);
  }
}
