using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceInfo5</para>
	/// <para>extended DeviceInfo interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceInfo5 : IDeviceInfo4
	{
		/// <summary>
		/// <para>sub type categories of the device</para>
		/// </summary>
		IList<ISubTypeCategory> SubTypeCagegories
		{
			// Only a getter is declared, so the list object itself cannot be replaced through this
			// interface; its entries may still be editable.
			get;
		}
	}
}
