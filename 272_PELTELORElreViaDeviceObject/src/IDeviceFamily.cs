using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by a device family entry
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceFamily
    {
        /// <summary>
        /// Gets the family id of the device
        /// </summary>
        /// <value>
        /// The numeric category id.
        /// </value>
        int Family { get; }

        /// <summary>
        /// Gets the guid identifying the parent family
        /// </summary>
        /// <value>
        /// The Guid of the parent family.
        /// </value>
        string ParentFamily { get; }

        /// <summary>
        /// Gets the name of the family.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; }

        /// <summary>
        /// Gets the small icon
        /// </summary>
        /// <value>
        /// The small icon.
        /// </value>
        Icon SmallIcon { get; }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <value>
        /// The large icon.
        /// </value>
        Icon LargeIcon { get; }

        /// <summary>
        /// Child families form a tree below this family.
        /// </summary>
        IDeviceFamily[] SubFamilies { get; }
    }
}
