using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
  /// <summary>
  /// Factory returning a logger page filter.
  /// Allows to filter the logger entries in the logger parameter editor.
  /// </summary>
  /// <seealso cref="PELTELOR.ElreVia.DeviceEditor.ILoggerPageFilter"/>
  [ReleasedInterface]
  public interface ILoggerPageFilterFactory
  {
    /// <summary>
    /// Creates a filter for the logger page of the given connector.
    /// </summary>
    ILoggerPageFilter CreateLoggerPageFilter(IConnector connector);
  }
}
