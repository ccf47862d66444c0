namespace Lanrovel.Engineering.ParameterFileManager.Contracts.Model
{
  /// <summary>
  /// Decides whether an axis number matters when reading or writing a parameter file.
  /// </summary>
  public enum AxesDeviceType
  {
    SingleAxisDevice,

    MultipleAxesDevice
  }
}
