using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by the device info element
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceInfo
    {
        string Name { get;}
        string Description { get;}
        string Vendor { get;}
        string OrderNumber { get;}
        Icon Icon { get;}
        Image Image{ get;}
        /// <summary>
        /// Category ids match IDeviceCategory.Category.
        /// </summary>
        int[] Categories{ get;}
        IRepositoryFileReferenceCollection AdditionalFiles{ get;}
        /// <summary>
        /// Family names relate to IDeviceFamily entries.
        /// </summary>
        string[] Families { get; }
        string Custom { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceInfo2:IDeviceInfo
    {
        /// <summary>
        /// Gets the default instance name specified in the device description. If the attribute in the device description is not set, or this interface is not implemented the vendor specified in IDeviceInfo should be used as instance name by the host.
        /// </summary>
        string DefaultInstanceName { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceInfo3:IDeviceInfo2
    {
        /// <summary>
        /// Releases the cached icon and image resources.
        /// </summary>
        void DestroyIcon();
        void DestroyImage();
    }
}
