using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// Contains Information about the DeviceNet scanner category.
	/// </summary>
	[TypeGuid("{DF5455E2-4F26-4876-AB7F-D326CCDB8521}")]
	public class DeviceNetScannerCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="DeviceNetScannerCategory"/>.
		/// </summary>
		public DeviceNetScannerCategory()
            : base(48)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.3.7.0</since>
		public override Guid ParentDeviceCategory
		{
			// The scanner and the DeviceNet slave both hang under DeviceNetCategory. The category
			// number passed to the base (48 here, 49 for the slave) is what tells them apart.
			get { return DeviceNetCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		public override Icon SmallIcon
		{
			// DeviceNet categories reuse the EtherNet/IP icon, the same one DeviceNetCategory
			// itself returns.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.EthernetIP_Small.ico"); }
		}
	}
}
