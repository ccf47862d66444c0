using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
	/// <summary>
	/// This class defines a device category "ModbusServer" for devices of the category "Modbus serial server".
	/// </summary>
	/// <since>3.3.0.0</since>
	[TypeGuid("{1E216387-CD21-43a1-966B-282BE2DD2876}")]
	public class ModbusSerialServerCategory : AbstractDeviceCategory
	{
		/// <summary>
		/// Initializes a new instance of the class <see cref="ModbusSerialServerCategory"/>.
		/// </summary>
		/// <since>3.3.0.0</since>
        public ModbusSerialServerCategory()
            : base(91)
		{
		}

		/// <summary>
		/// The device category GUID of the parent category
		/// </summary>
		/// <since>3.3.7.0</since>
		public override Guid ParentDeviceCategory
		{
			// Same parent as the serial client. The category number 91 distinguishes the server.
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
