/*
 * Describes a device category with the fixed number 1 and Guid.Empty as its parent. Its name and
 * description come from the engine's resource manager under fixed keys, and its icons come from
 * fixed resource names. Each value is fetched again on every property read, and nothing is cached.
 * The TypeGuid attribute gives the type a fixed GUID.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{

	[TypeGuid("{47E48844-9D80-4388-9A7A-2FA2B13C3966}")]
	public class ProgrammableDeviceCategory : IDeviceCategory
	{
		#region IDeviceCategory Members

		public int Category
		{
			get { return 1; }
		}

		public Guid ParentDeviceCategory
		{
			get { return Guid.Empty; }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProgrammableDeviceCategory_Name"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProgrammableDeviceCategory_Description"); }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico"); }
		}

		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconLarge.ico");
			}
		}
		#endregion
	}
}
