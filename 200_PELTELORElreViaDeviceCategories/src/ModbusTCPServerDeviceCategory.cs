using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "ModbusTCPServerDevice" for devices of the category "Modbus/TCP server device".
	/// </summary>
	[TypeGuid("{E103CE9E-383D-4890-9C20-5718D5804187}")]
	public class ModbusTCPServerDeviceCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="ModbusTCPServerDeviceCategory"/>.
		/// </summary>
        /// <since>3.4.5.20</since>
        public ModbusTCPServerDeviceCategory()
            : base(115)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.4.5.20</since>
		public override Guid ParentDeviceCategory
		{
			// The server device uses number 115, which sits outside the 88 to 94 range of the
			// other Modbus categories, yet it still hangs under ModbusCategory.
			get { return ModbusCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		/// <since>3.4.5.20</since>
		public override Icon SmallIcon
		{
			// The icon is shared with every Modbus category.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Modbus_Small.ico"); }
		}
	}
}
