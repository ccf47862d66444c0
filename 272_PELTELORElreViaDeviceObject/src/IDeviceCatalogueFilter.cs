using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface defines a device filter that is used in the device catalog
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogueFilter
    {
        /// <summary>
        /// Performs the match.
        /// </summary>
        /// <param name="device">The (visible) device.</param>
        /// <returns><code>true</code> if the device should be shown, <code>false</code> if not</returns>
        bool Match(IDeviceDescription device);

    }

    /// <summary>
    /// A device rejected by the default criteria is never shown; this overload can only narrow the
    /// set further.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogueFilter2:IDeviceCatalogueFilter
    {
        /// <summary>
        /// Performs the match.
        /// </summary>
        /// <param name="device">The (visible) device.</param>
        /// <param name="bUseDefaultFilter">if the filter returns true in this parameter </param>
        /// <returns><code>true</code> if the device should be shown, <code>false</code> if not</returns>
        /// <remarks>
        ///This method kann be only used to filter out devices which are not matching to an additional filter criterion. Devices
        /// which do not fulfill the criterions in the default filter should never be shown. return false is defined in those cases.
        /// The device should be shown if this Filter allows to match the device and provides also true in the parameter <code>bUseDefaultFilter</code>.
        /// This filter can be used for the "sample device" feature.
        /// </remarks>
        bool Match(IDeviceDescription device, out bool bUseDefaultFilter);
    }
}
