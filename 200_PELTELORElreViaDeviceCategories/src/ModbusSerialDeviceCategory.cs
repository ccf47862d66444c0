using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "ModbusSerialdevice" for devices of the category "Modbus serial device".
	/// </summary>
	[TypeGuid("{7D663CAE-6880-4056-840B-C2D410FC1DC6}")]
	public class ModbusSerialDeviceCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="ModbusSerialDeviceCategory"/>.
		/// </summary>
        /// <since>3.4.5.40</since>
        public ModbusSerialDeviceCategory()
            : base(94)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.4.5.40</since>
		public override Guid ParentDeviceCategory
		{
			// The category number 94 leaves 93 unused in this file. Numbers must not collide with
			// other categories.
			get { return ModbusCategory.TYPEGUID; }
		}

		/// <summary>
		/// Returns the small icon of this device category or <c>null</c>, if no small icon is
		/// defined.
		/// </summary>
		/// <since>3.4.5.40</since>
		public override Icon SmallIcon
		{
			// The icon is shared with every Modbus category.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Modbus_Small.ico"); }
		}
	}
}
