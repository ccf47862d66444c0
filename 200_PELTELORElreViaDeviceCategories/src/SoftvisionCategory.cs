using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// SoftVision device category
    /// </summary>
    /// <since>3.3.1.50</since>
    [TypeGuid("{90CF1A1B-9545-4b2c-9A7D-223C23161701}")]
    public class SoftVisionCategory : AbstractDeviceCategory
    {
        /// <summary>
        /// Initializes a new instance of the class <see cref="SoftVisionCategory"/>.
        /// </summary>
        /// <since>3.3.1.50</since>
        public SoftVisionCategory()
            : base(2048)
        {
        }
    }
}
