using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;

namespace _3S.ElreVia.NavigatorControl
{
  #region IProjectModel2
  /// <summary>
  /// This must be cast from an IProjectModel, because the earlier interface lacks these members.
  /// </summary>
  [ReleasedInterface]
  /// <summary>
  /// added CustomizeDataObject and EvaluateDataObject for unified drag and drop
  /// </summary>
  public interface IProjectModel2 : IProjectModel {
    /// <summary>
    /// Adds model-specific formats to an outgoing drag or clipboard object before it leaves the
    /// control.
    /// </summary>
    void CustomizeDataObject(IDataObject dataObject);
    /// <summary>
    /// Reads an incoming data object and returns the object guids it carries.
    /// </summary>
    Guid[] EvaluateDataObject(IDataObject dataObject);
  }
  #endregion IProjectModel2
}
