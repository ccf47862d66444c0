using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "FdtDeviceDtm" for devices of the category "Fdt device DTM".
	/// </summary>
	[TypeGuid("{8A5971AC-5361-4883-99A2-E4B133C7B87C}")]
	public class FdtDeviceDtmCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="FdtDeviceDtmCategory"/>.
		/// </summary>
        /// <since>3.4.2.0</since>
        public FdtDeviceDtmCategory()
            : base(4057)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.4.2.0</since>
		public override Guid ParentDeviceCategory
		{
            // Same parent as the other DTM categories. Number 4057 identifies the device DTM.
            get { return FdtCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is defined.
		/// </summary>
		/// <since>3.4.2.0</since>
		public override Icon SmallIcon
		{
			get
			{
                // The icon is shared with the other FDT categories.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Fdt_Small.ico");
			}
		}
	}
}
