using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "BuildingCategory" for devices of the category "Building system interface".
	/// </summary>
	[TypeGuid("{A96F34AC-ADE1-4C44-9371-5C91A51E087D}")]
	public class BuildingCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="BuildingCategory"/>.
		/// </summary>
        /// <since>3.5.3.0</since>
        public BuildingCategory()
            : base(240)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.5.3.0</since>
		public override Guid ParentDeviceCategory
		{
			// The building interface category sits directly under the general fieldbus category,
			// with number 240.
			get { return FieldbusDeviceCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is defined.
		/// </summary>
		/// <since>3.5.3.0</since>
		public override Icon SmallIcon
		{
			get
			{
				// Building_Small.ico must exist as an embedded resource under this exact name.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Building_Small.ico");
			}
		}
	}
}
