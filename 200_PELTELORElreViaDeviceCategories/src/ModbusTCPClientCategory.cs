using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "ModbusClient" for devices of the category "Modbus/TCP client".
	/// </summary>
	/// <since>3.2.7.0</since>
	[TypeGuid("{3A0BC8AD-B84A-49f3-B3DC-4A021EAA5E59}")]
	public class ModbusTCPClientCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="ModbusTCPClientCategory"/>.
		/// </summary>
		/// <since>3.2.7.0</since>
        public ModbusTCPClientCategory()
            : base(88)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.3.7.0</since>
		public override Guid ParentDeviceCategory
		{
			// Modbus TCP shares the Modbus parent with the serial categories. Only the number 88
			// tells the client apart.
			get { return ModbusCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		/// <since>3.2.10.0</since>
		public override Icon SmallIcon
		{
			// The icon is shared with every Modbus category.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Modbus_Small.ico"); }
		}
	}
}
