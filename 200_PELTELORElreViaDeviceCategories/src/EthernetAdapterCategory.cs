using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "EthernetAdapter" for devices of the category "Ethernet field bus I/O modules".
	/// </summary>
    /// <since>3.0</since>
	[TypeGuid("{B29B026F-7B19-4084-8D14-E50C852F9184}")]
	public class EthernetAdapterCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="EthernetAdapterCategory"/>.
		/// </summary>
		/// <since>3.5.3.0</since>
		public EthernetAdapterCategory()
			: base ( 110 )
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.5.3.0</since>
		public override Guid ParentDeviceCategory
		{
			// Ethernet adapters hang directly under the general fieldbus category, alongside the
			// protocol categories.
			get { return FieldbusDeviceCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		/// <since>3.5.3.0</since>
		public override Icon SmallIcon
		{
			get
			{
				// Unlike most categories here, this icon name has no "_Small" suffix. The string
				// must match the actual resource file.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
				                                                  "PELTELOR.ElreVia.DeviceCategories.Resources.NetworkAdapter.ico");
			}
		}
	}
}
