using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by a device category
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceCategory
    {
        /// <summary>
        /// Gets the category id of the device
        /// </summary>
        /// <value>
        /// The numeric category id.
        /// </value>
        int Category { get; }

        /// <summary>
        /// Gets the guid identifying the parent category
        /// </summary>
        /// <value>
        /// The Guid of the parent category.
        /// </value>
        Guid ParentDeviceCategory { get;}

        /// <summary>
        /// Gets the name of the category.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get;}

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get;}

        /// <summary>
        /// Gets the small icon
        /// </summary>
        /// <value>
        /// The small icon.
        /// </value>
        Icon SmallIcon { get;}
        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <value>
        /// The large icon.
        /// </value>
        Icon LargeIcon { get;}
    }
}
