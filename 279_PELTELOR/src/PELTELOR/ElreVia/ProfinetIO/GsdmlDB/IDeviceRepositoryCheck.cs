namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB
{
  /// <summary>
  /// The system interface under which the component manager creates the GSDML database's device repository check once
  /// (DeviceRepositoryCheck's SystemInterface).
  /// </summary>
  public interface IDeviceRepositoryCheck
  {
  }
}
