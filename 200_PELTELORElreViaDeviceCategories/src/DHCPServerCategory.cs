using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "DHCPServerCategory" for devices of the category "Dynamic Host Configuration Protocol Serverr".
	/// </summary>
	[TypeGuid("{1362D283-3752-4488-B103-EA1A6D93249B}")]
	public class DHCPServerCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="DHCPServerCategory"/>.
		/// </summary>
        /// <since>3.5.4.10</since>
		public DHCPServerCategory()
			: base ( 224 )
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.5.4.10</since>
		public override Guid ParentDeviceCategory
		{
			// EthernetProtocolsCategory is referenced as the parent, so its TYPEGUID has to match
			// its TypeGuid attribute.
			get { return EthernetProtocolsCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		/// <since>3.5.4.10</since>
		public override Icon SmallIcon
		{
			// Null means no icon, which the SmallIcon contract allows.
			get	{ return null; }		// no devicecategory icon
		}
	}
}
