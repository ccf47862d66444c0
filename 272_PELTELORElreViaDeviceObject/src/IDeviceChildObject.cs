using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by the device child objects
    /// </summary>
    /// <remarks>
    /// <para lang="de"><b>Anmerkung:</b>Ein Hauptger&#228;t muss das Interface '<see cref="T:PELTELOR.ElreVia.DeviceObject.IDeviceObject"/>' bereitstellen und kann auf beliebige Kind-Plug-In-Objekte zugreifen, die das Interface '<see cref="T:PELTELOR.ElreVia.DeviceObject.IDeviceChildObject"/>' bereitstellen. Es wird von einem Ger&#228;te-Kind-Plug-In-Objekt bereitgestellt.</para>
    /// </remarks>
    [ReleasedInterfaceAttribute]
    public interface IDeviceChildObject
    {
        /// <summary>
        /// When true, this child object is kept when its parent device is replaced.
        /// </summary>
        bool SurviveReplaceDevice { get; }
    }
}
