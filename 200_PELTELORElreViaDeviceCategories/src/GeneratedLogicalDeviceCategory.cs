using System;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// This class defines a device category "GeneratedLogicalDevice" for devices of the category "Generated logical device"
    /// </summary>
    /// <since>3.4.3.0</since>
    [TypeGuid("{94E77E39-D6B4-4f06-9F1A-25098510DFD2}")]
    public class GeneratedLogicalDeviceCategory : AbstractDeviceCategory
    {
        /// <summary>
        /// Initializes a new instance of the class <see cref="GeneratedLogicalDeviceCategory"/>.
        /// </summary>
        /// <since>3.4.3.0</since>
        public GeneratedLogicalDeviceCategory()
            : base(151)
        {
        }

        /// <summary>
        /// The device category GUID of the parent category
        /// </summary>
        /// <since>3.4.3.0</since>
        public override Guid ParentDeviceCategory
        {
            // Sibling of the generic logical device category under the same parent.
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
                // Null means no icon. The tree shows this category without one.
                return null;
            }
        }
    }
}
