using System;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
	/// This class defines a device category "EthernetIPModuleCategory" for devices of the category "EthernetIP Module".
	/// </summary>
    /// <since>3.2.5.0</since>
    [TypeGuid("{ABFC0ED0-DB7F-41b8-AD42-760071136F82}")]
    public class EthernetIPModulCategory : AbstractDeviceCategory
    {
        /// <summary>
		/// Initializes a new instance of the class <see cref="EthernetIPModulCategory"/>.
        /// </summary>
        /// <since>3.2.5.0</since>
        public EthernetIPModulCategory()
            : base(102)
        {
        }

        /// <summary>
        /// The device category GUID of the parent category
        /// </summary>
        /// <since>3.3.7.0</since>
        public override Guid ParentDeviceCategory
        {
            // Modules are placed directly under EtherNet/IP, not under a master or slave category.
            // Nesting here comes only from this parent GUID.
            get { return EthernetIPCategory.TYPEGUID; }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.2.5.0</since>
        public override Icon SmallIcon
        {
            get
            {
                // The icon path must match the embedded resource name exactly, including case, as
                // it does in the other EtherNet/IP categories.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.EthernetIP_Small.ico");
            }
        }
    }
}
