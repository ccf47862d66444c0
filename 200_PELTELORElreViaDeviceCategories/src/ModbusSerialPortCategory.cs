using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "ModbusPort" for devices of the category "Modbus serial port".
	/// </summary>
	/// <since>3.3.0.0</since>
	[TypeGuid("{4B535B87-160A-4fac-972C-787D1E3616B3}")]
	public class ModbusSerialPortCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="ModbusSerialPortCategory"/>.
		/// </summary>
		/// <since>3.3.0.0</since>
        public ModbusSerialPortCategory()
            : base(92)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.3.7.0</since>
		public override Guid ParentDeviceCategory
		{
			// The serial port (92) sits under the same Modbus parent as the client and server, not
			// beneath them.
			get { return ModbusCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		/// <since>3.3.2.20</since>
		public override Icon SmallIcon
		{
			// The icon is shared with every Modbus category.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Modbus_Small.ico"); }
		}
	}
}
