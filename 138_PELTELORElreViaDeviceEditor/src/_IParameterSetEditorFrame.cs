namespace PELTELOR.ElreVia.DeviceEditor
{
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.DeviceObject;

  /// <summary>
  /// Notifies about changes of the parameters in the edited parameter set.
  /// </summary>
  [ReleasedInterface]
  public interface IParameterSetEditorFrame
  {
    /// <summary>
    /// Raised when a parameter is added to the edited parameter set.
    /// </summary>
    event ParameterEventHandler ParameterAdded;
    event ParameterEventHandler ParameterRemoved;
    /// <summary>
    /// Raised when a parameter value in the edited parameter set changes.
    /// </summary>
    event ParameterChangedEventHandler ParameterChanged;

  }

  [ReleasedInterface]
  public interface IParameterSetEditorFrame2 : IParameterSetEditorFrame
  {
    /// <summary>
    /// Rebuilds the pages of the given editor.
    /// </summary>
    void UpdatePages(IBaseDeviceEditor editor);
  }

  /// <summary>
  /// Notifies about changes of the parameter sections in the edited parameter set.
  /// </summary>
  [ReleasedInterface]
  public interface IParameterSetEditorFrame3 : IParameterSetEditorFrame2
  {
    /// <summary>
    /// Raised when a parameter section changes.
    /// </summary>
    event ParameterSectionChangedEventHandler ParameterSectionChanged;
  }


}
