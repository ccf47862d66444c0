using System.Collections;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by the device catalog object
    /// </summary>
    /// <remarks>
    /// <para lang="de"><b>Anmerkung:</b>Das Interface '<see cref="T:PELTELOR.ElreVia.DeviceObject.IDeviceCollection"/>' ist f&#252;r die Referenzierung der Ger&#228;te-Datenbank erforderlich und wird von dem Katalogobjekt bereitgestellt.</para>
    /// </remarks>
    [ReleasedInterfaceAttribute]
    public interface IDeviceCollection : ICollection
    {
        /// <summary>
        /// Gets all available vendors.
        /// </summary>
        string[] Vendors { get;}

        /// <summary>
        /// Gets a sub collection containing only devices/modules from the given vendor.
        /// </summary>
        /// <param name="stVendor">the vendor</param>
        /// <returns>a device collection retricted to the given vendor</returns>
        IDeviceCollection GetDevicesOfVendor(string stVendor);
    }
}
