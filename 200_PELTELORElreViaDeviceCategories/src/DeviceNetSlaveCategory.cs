using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "DeviceNetSlave" for devices of the category "DeviceNet slave".
	/// </summary>
	[TypeGuid("{F848FAD5-00C0-4377-9B09-40C3EFF9FFB6}")]
	public class DeviceNetSlaveCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="DeviceNetSlaveCategory"/>.
		/// </summary>
		/// <since>3.5.4.40</since>
		public DeviceNetSlaveCategory() : base(49)
		{
 			
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.5.4.40</since>
		public override Guid ParentDeviceCategory
		{
			// Same parent as the DeviceNet scanner. Only the category number 49 differs.
			get { return DeviceNetCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		/// <since>3.5.4.40</since>
		public override Icon SmallIcon
		{
			get
			{
				// The icon is shared with the other DeviceNet and EtherNet/IP categories.
				// Replacing the file changes all of them at once.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
				                                                  "PELTELOR.ElreVia.DeviceCategories.Resources.EthernetIP_Small.ico");
			}
		}
	}
}
