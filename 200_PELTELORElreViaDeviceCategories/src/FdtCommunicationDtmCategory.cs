using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "FdtCommunicationDtm" for devices of the category "Fdt communication DTM".
	/// </summary>
	[TypeGuid("{EC42EC8B-8CDC-4650-9C89-A9E45B987376}")]
	public class FdtCommunicationDtmCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="FdtCommunicationDtmCategory"/>.
		/// </summary>
        /// <since>3.4.2.0</since>
        public FdtCommunicationDtmCategory()
            : base(4055)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.4.2.0</since>
		public override Guid ParentDeviceCategory
		{
            // The communication, gateway and device DTM categories (4055, 4056, 4057) all share
            // FdtCategory as their parent.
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
				// All three FDT categories use one icon.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Fdt_Small.ico");
			}
		}
	}
}
