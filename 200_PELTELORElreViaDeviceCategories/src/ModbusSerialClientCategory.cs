using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "ModbusClient" for devices of the category "Modbus serial client".
	/// </summary>
	/// <since>3.3.0.0</since>
	[TypeGuid("{7E2DDA4F-B35B-4ce5-8816-43E91EE6CD54}")]
	public class ModbusSerialClientCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="ModbusSerialClientCategory"/>.
		/// </summary>
		/// <since>3.3.0.0</since>
        public ModbusSerialClientCategory()
            : base(90)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.3.7.0</since>
		public override Guid ParentDeviceCategory
		{
			// All Modbus serial and Modbus TCP categories (88 to 92, 94 and 115) share
			// ModbusCategory as their parent GUID.
			get { return ModbusCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		/// <since>3.2.10.0</since>
		public override Icon SmallIcon
		{
			// All Modbus categories display the same Modbus icon.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Modbus_Small.ico"); }
		}
	}
}
