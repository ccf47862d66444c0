using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "EthernetIPSlave" for devices of the category "EthernetIP slave".
	/// </summary>
	/// <since>3.4.5.0</since>
	[TypeGuid("{4C8D754E-8DD4-49f1-BAF8-6342B83721C7}")]
	public class EthernetIPSlaveDeviceCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="EthernetIPSlaveDeviceCategory"/>.
		/// </summary>
		/// <since>3.5.4.50</since>
		public EthernetIPSlaveDeviceCategory()
			: base ( 120 )
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.5.4.50</since>
		public override Guid ParentDeviceCategory
		{
			// This is a separate category from EthernetIPSlaveCategory (number 101). Its own
			// number, 120, and its own GUID must not be reused elsewhere.
			get { return EthernetIPCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		/// <since>3.5.4.50</since>
		public override Icon SmallIcon
		{
			get
			{
				// The icon is shared with all EtherNet/IP categories.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.EthernetIP_Small.ico");
			}
		}
	}
}
