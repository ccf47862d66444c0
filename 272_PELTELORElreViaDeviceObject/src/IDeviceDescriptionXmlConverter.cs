using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// Reports which devdesc schema version the converter handles.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceDescriptionXmlConverter
    {
        /// <summary>
        /// Gets the devdesc schema version.
        /// </summary>
        string SchemaVersion { get; }

    }
}
