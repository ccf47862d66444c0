using System;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// This class defines a device category "GenericLogicalDevice" for devices of the category "Generic logical device"
    /// </summary>
    /// <since>3.4.3.0</since>
    [TypeGuid("{5AE03355-98F1-4e94-BC40-492474941B12}")]
    public class GenericLogicalDeviceCategory : AbstractDeviceCategory
    {
        /// <summary>
        /// Initializes a new instance of the class <see cref="GenericLogicalDeviceCategory"/>.
        /// </summary>
        /// <since>3.4.3.0</since>
        public GenericLogicalDeviceCategory()
            : base(150)
        {
        }
        /// <summary>
        /// The device category GUID of the parent category
        /// </summary>
        /// <since>3.4.3.0</since>
        public override Guid ParentDeviceCategory
        {
            // The generic, generated and exchange logical device categories (150 to 152) all hang
            // under LogicalDeviceCategory.
            get { return LogicalDeviceCategory.TYPEGUID; }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.4.3.0</since>
        public override Icon SmallIcon
        {
            get
            {
                // Returns no icon at all, as the summary allows, so callers of SmallIcon must
                // accept null.
                return null;
            }
        }
    }
}
