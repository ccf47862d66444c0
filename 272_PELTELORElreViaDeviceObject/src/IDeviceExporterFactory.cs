using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// Factory for creating device exporter instances.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceExporterFactory
    {
        /// <summary>
        /// Returns an exporter for the named format.
        /// </summary>
        IDeviceExporter CreateExporter(string format);
    }
}
