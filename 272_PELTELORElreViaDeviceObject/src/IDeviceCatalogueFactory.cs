using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface defines a device filter that is used while creating the device catalog.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogueFactory
    {
#pragma warning disable 1573
        /// <summary>
        /// Defines if the intended device should be shown in the Device Catalogue.
        /// </summary>
        /// <param name="mos">The Metaobject Stub of the device entry </param>
        /// <param name="devdesc">The device description contained in the specified <c>IMetaObjectStub</c></param>
        /// <param name="source">The Repositorysource</param>
        /// <param name="bDoNotShowDevice">Is <see langword="true" /> when the device should not be shown.</param>
        /// <remarks>
        /// Return Values:
        /// true: show device, do not ask other obeservers
        /// false: don't show device, do not ask other obeservers
        /// </remarks>
        bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice);

    }

    /// <summary>
    /// Same contract as Match above, plus the add-device context.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogueFactory2:IDeviceCatalogueFactory
    {
        /// <summary>
        /// Defines if the intended device should be shown in the Device Catalogue.
        /// </summary>
        /// <param name="mos">The Metaobject Stub of the device entry </param>
        /// <param name="devdesc">The device description contained in the specified <c>IMetaObjectStub</c></param>
        /// <param name="source">The Repositorysource</param>
        /// <param name="bDoNotShowDevice">Is <see langword="true" /> when the device should not be shown.</param>
        /// <param name="context">Hold the value of the app. state when the device is intended.</param>
        /// <remarks>
        /// Return Values:
        /// true: show device, do not ask other obeservers
        /// false: don't show device, do not ask other obeservers
        /// </remarks>
        bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context);
    }
}
