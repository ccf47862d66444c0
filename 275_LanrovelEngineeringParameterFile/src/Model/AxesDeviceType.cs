namespace Lanrovel.Engineering.ParameterFileManager.Contracts.Model
{
  /// <summary>
  /// Decides whether an axis number matters when reading or writing a parameter file.
  /// </summary>
  public enum AxesDeviceType
  {
    SingleAxisDevice,

    MultipleAxesDevice,

    /// <summary>
    /// No axis information: no parameter file extension for the device, or none in the file.
    /// </summary>
    None,
    Undefined = None,
    // The i500 parameter set extension's (132) name.
    Singleaxis = SingleAxisDevice,
    // The I900 parameter file extension's (327) name.
    SingleAxis = SingleAxisDevice,
    // The LES adapter's (623) names: a parameter file of a controller or of its axes.
    Plc = SingleAxisDevice,
    Axes = MultipleAxesDevice
  }
}
