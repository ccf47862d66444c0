using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "OblerioSBusDevice" for devices of the category "Oblerio S Bus Channel".
	/// </summary>
    /// <since>3.0</since>
	[TypeGuid("{CE1739E1-D2A2-4341-96FD-04C4C4EA0CBA}")]
	public class OblerioSBusDeviceCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="OblerioSBusDeviceCategory"/>.
		/// </summary>
		/// <since>3.5.3.00</since>
		public OblerioSBusDeviceCategory()
			: base ( 140 )
		{
		}

        /// <summary>
        /// The device category GUID of the parent category
        /// </summary>
        /// <since>3.5.3.00</since>
        public override Guid ParentDeviceCategory
        {
            // This category is placed directly under the general fieldbus category rather than
            // under a protocol-specific parent.
            get { return FieldbusDeviceCategory.TYPEGUID; }
        }

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		/// <since>3.5.3.00</since>
		public override Icon SmallIcon
		{
			get
			{
				// OblerioSBus_Small.ico must exist as an embedded resource under this exact name.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.OblerioSBus_Small.ico");
			}
		}
	}
}
