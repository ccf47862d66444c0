using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "FdtGatewayDtm" for devices of the category "Fdt gateway DTM".
	/// </summary>
	/// <since>3.4.2.6</since>
	[TypeGuid("{72205321-9752-457d-A248-AF53BB287D8D}")]
	public class FdtGatewayDtmCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="FdtGatewayDtmCategory"/>.
		/// </summary>
        /// <since>3.4.2.6</since>
        public FdtGatewayDtmCategory()
            : base(4056)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.4.2.6</since>
		public override Guid ParentDeviceCategory
		{
            // Same parent as the other DTM categories. Number 4056 identifies the gateway.
            get { return FdtCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is defined.
		/// </summary>
		/// <since>3.4.2.6</since>
		public override Icon SmallIcon
		{
			get
			{
				// The icon is shared with the other FDT categories.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Fdt_Small.ico");
			}
		}
	}
}
