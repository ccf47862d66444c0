using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "EthernetIPSlave" for devices of the category "EthernetIP slave".
	/// </summary>
	/// <since>3.2.5.0</since>
	[TypeGuid("{FACE6A46-703C-4483-8085-0D11E7827ABE}")]
	public class EthernetIPSlaveCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="EthernetIPSlaveCategory"/>.
		/// </summary>
		/// <since>3.2.5.0</since>
		public EthernetIPSlaveCategory()
			: base ( 101 )
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.3.7.0</since>
		public override Guid ParentDeviceCategory
		{
			// This category shares its description with EthernetIPSlaveDeviceCategory, but the two
			// stay separate because their TypeGuid and category number (101 and 120) differ.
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
				// The icon is shared with every EtherNet/IP category. Only the category number and
				// TypeGuid tell this one apart.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.EthernetIP_Small.ico");
			}
		}
	}
}
