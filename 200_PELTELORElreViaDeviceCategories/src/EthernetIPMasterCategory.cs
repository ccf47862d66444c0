using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "EthernetIPMaster" for devices of the category "EthernetIP master".
	/// </summary>
	/// <since>3.2.5.0</since>
	[TypeGuid("{B9AE2271-0F0D-498c-96B7-2BCFC4F93C00}")]
	public class EthernetIPMasterCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="EthernetIPMasterCategory"/>.
		/// </summary>
		/// <since>3.2.5.0</since>
		public EthernetIPMasterCategory()
			: base ( 100 )
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.3.7.0</since>
		public override Guid ParentDeviceCategory
		{
			// Master, slave, module and slave device (numbers 100, 101, 102 and 120) all share
			// EthernetIPCategory as their parent.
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
				// GetType() gives the type whose assembly holds the embedded icon. Subclasses in
				// another assembly would look up the resource there instead.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.EthernetIP_Small.ico");
			}
		}
	}
}
