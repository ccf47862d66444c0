using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// This class defines a device category "Drive" for devices of the category "SoftMotion Drive"
    /// </summary>
    /// <since>3.5.0.0</since>
    [TypeGuid("{C142DE4D-DE5C-4677-8C72-15833D1E9897}")]
    public class DriveCategory : AbstractDeviceCategory
    {
        /// <summary>
        /// Initializes a new instance of the class <see cref="DriveCategory"/>.
        /// </summary>
        /// <since>3.4.3.38</since>
        public DriveCategory()
            : base(4099)
        {
        }
        /// <summary>
        /// The device category GUID of the parent category
        /// </summary>
        /// <since>3.4.3.38</since>
        public override System.Guid ParentDeviceCategory
        {
            // Guid.Empty marks a top-level category with no parent. Drives are therefore not
            // nested under SoftMotionCategory, even though both use the SoftMotion icon.
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.4.3.38</since>
        public override System.Drawing.Icon SmallIcon
        {
            // This reuses the SoftMotion icon that SoftMotionCategory also returns.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_Small.ico"); }
        }
    }
}
