using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "ModbusTCPServer" for devices of the category "Modbus/TCP server".
	/// </summary>
	/// <since>3.2.7.0</since>
	[TypeGuid("{B1C26D82-A8C6-47d5-9D31-E4E169C8687A}")]
	public class ModbusTCPServerCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="ModbusTCPServerCategory"/>.
		/// </summary>
		/// <since>3.2.7.0</since>
        public ModbusTCPServerCategory()
            : base(89)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.3.7.0</since>
		public override Guid ParentDeviceCategory
		{
			// Same parent as the TCP client. Number 89 distinguishes the server.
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
