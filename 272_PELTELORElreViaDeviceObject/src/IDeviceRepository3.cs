using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>device repository access interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceRepository3 : IDeviceRepository2
	{
		#region events

		/// <summary> Raised after a device description is installed. </summary>
		event DescriptionEventHandler DescriptionInstalled;

		/// <summary> Raised after a device description is updated. </summary>
		event DescriptionEventHandler DescriptionUpdated;

		/// <summary> Raised after a device description is uninstalled. </summary>
		event DescriptionEventHandler DescriptionUninstalled;
		
		#endregion events
	}
}
