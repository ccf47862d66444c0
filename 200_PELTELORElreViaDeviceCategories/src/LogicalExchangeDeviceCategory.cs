using System;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// This class defines a device category "LogicalExchangeDevice" for devices of the category "Logical exchange device"
    /// </summary>
    /// <since>3.4.3.0</since>
    [TypeGuid("{03EB889A-541D-4e29-8B1F-AA9C52F04FE4}")]
    public class LogicalExchangeDeviceCategory : AbstractDeviceCategory
    {
        /// <summary>
        /// Initializes a new instance of the class <see cref="LogicalExchangeDeviceCategory"/>.
        /// </summary>
        /// <since>3.4.3.0</since>
        public LogicalExchangeDeviceCategory()
            : base(152)
        {
        }
        /// <summary>
        /// The device category GUID of the parent category
        /// </summary>
        /// <since>3.4.3.0</since>
        public override Guid ParentDeviceCategory
        {
            // Sibling of the generic and generated logical categories.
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
                // Returns null like the other logical device categories, so no resource is needed.
                return null;
            }
        }
    }
}
