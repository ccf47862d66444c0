using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DataBuffer;

namespace PELTELOR.ElreVia.DeviceEditor
{
  /// <summary>
  /// Interface passed to the logger page
  /// Allows to filter which logger entries are displayed .
  /// </summary>
  [ReleasedInterface]
  public interface ILoggerPageFilter
  {
    /// <summary>
    /// Returns true to display the entry.
    /// </summary>
    bool ShowLoggerEntry(ILoggerEntries loggerEntry);
  }
}
