/*
 * Defines five device categories that take no state of their own: each passes a numeric name
 * resource id to the base constructor, reports ModbusCategory.TYPEGUID as its parent, and loads a
 * small icon by embedded resource path. They differ only in their TypeGuid attribute and name
 * resource id, so all five sit side by side under one parent.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCategories
{
	#region class ModbusSerialMasterCategory
	/// <summary>
	/// Each class carries its own GUID here, and the five values in this file are all different
	/// from one another.
	/// </summary>
	[TypeGuid("{7E2DDA4F-B35B-4ce5-8816-43E91EE6CD54}")]
	public class ModbusSerialMasterCategory:AbstractDeviceCategory
	{
		public ModbusSerialMasterCategory()
			:base(90) // resource id of name
		{
		}

		/// <summary>
		/// Because all five classes return the same parent GUID, moving one category elsewhere
		/// means changing only its own override.
		/// </summary>
		public override Guid ParentDeviceCategory
		{	
			get
			{
				return ModbusCategory.TYPEGUID; 
			}
		}
		public override Icon SmallIcon
		{
			get 
			{
				// The resource path is identical in all five classes, so they show the same icon;
				// giving one category its own icon means changing only that class's string.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Modbus_Small.ico"); 
			}
		}
	}
	#endregion

	#region class ModbusSerialSlaveCategory
	[TypeGuid("{1E216387-CD21-43a1-966B-282BE2DD2876}")]
	public class ModbusSerialSlaveCategory:AbstractDeviceCategory
	{
		public ModbusSerialSlaveCategory()
			:base(91) // resource id of name
		{
		}

		public override Guid ParentDeviceCategory
		{	
			get
			{
				return ModbusCategory.TYPEGUID; 
			}
		}
		public override Icon SmallIcon
		{
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Modbus_Small.ico"); 
			}
		}
	}
	#endregion

	#region class ModbusTCPMasterCategory
	[TypeGuid("{3A0BC8AD-B84A-49f3-B3DC-4A021EAA5E59}")]
	public class ModbusTCPMasterCategory:AbstractDeviceCategory
	{
		public ModbusTCPMasterCategory()
			:base(88) // resource id of name
		{
		}

		public override Guid ParentDeviceCategory
		{	
			get
			{
				return ModbusCategory.TYPEGUID; 
			}
		}
		public override Icon SmallIcon
		{
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Modbus_Small.ico"); 
			}
		}
	}
	#endregion

	#region class ModbusTCPSlaveCategory
	[TypeGuid("{B1C26D82-A8C6-47d5-9D31-E4E169C8687A}")]
	public class ModbusTCPSlaveCategory:AbstractDeviceCategory
	{
		public ModbusTCPSlaveCategory()
			:base(89) // resource id of name
		{
		}

		public override Guid ParentDeviceCategory
		{	
			get
			{
				return ModbusCategory.TYPEGUID; 
			}
		}
		public override Icon SmallIcon
		{
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Modbus_Small.ico"); 
			}
		}
	}

	#endregion
	
	
	#region class ModbusTCPSlaveDeviceCategory
	[TypeGuid("{E103CE9E-383D-4890-9C20-5718D5804187}")]
	public class ModbusTCPSlaveDeviceCategory:AbstractDeviceCategory
	{
		/// <summary>
		/// Id 115 sits apart from the 88 to 91 run used by the other four classes, so it is not
		/// part of that sequence.
		/// </summary>
		public ModbusTCPSlaveDeviceCategory()
			:base(115) // resource id of name
		{
		}

		public override Guid ParentDeviceCategory
		{	
			get
			{
				return ModbusCategory.TYPEGUID; 
			}
		}
		public override Icon SmallIcon
		{
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Modbus_Small.ico"); 
			}
		}
	}

	#endregion

}
