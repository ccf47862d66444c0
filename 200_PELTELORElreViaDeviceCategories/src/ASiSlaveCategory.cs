using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "ASiSlaveDevice" for devices of the category "AS-Interface slave".
	/// </summary>
    /// <since>3.0</since>
	[TypeGuid("{C9C8E1C1-2E30-4ca8-9492-26D5F348E326}")]
	public class ASiSlaveCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="ASiSlaveCategory"/>.
		/// </summary>
		/// <since>3.5.0.10</since>
		public ASiSlaveCategory()
			: base ( 131 )
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.5.0.10</since>
		public override Guid ParentDeviceCategory
		{
			// The slave is a sibling of the master under ASiCategory, not its child.
			get { return ASiCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		/// <since>3.5.0.10</since>
		public override Icon SmallIcon
		{
			get
			{
				// The icon is shared with ASiMasterCategory.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.ASi_Small.ico");
			}
		}
	}
}
