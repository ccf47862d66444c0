using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "ASiMasterDevice" for devices of the category "AS-Interface master module".
	/// </summary>
    /// <since>3.0</since>
	[TypeGuid("{198F484A-5EA4-4e9b-95EA-B6EBAA231B1E}")]
	public class ASiMasterCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="ASiMasterCategory"/>.
		/// </summary>
        /// <since>3.5.0.10</since>
		public ASiMasterCategory()
			: base ( 130 )
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.5.0.10</since>
		public override Guid ParentDeviceCategory
		{
			// ASiCategory is referenced as the parent, so its TYPEGUID has to match that class's
			// TypeGuid attribute.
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
				// Master (130) and slave (131) share the AS-i icon.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.ASi_Small.ico");
			}
		}
	}
}
