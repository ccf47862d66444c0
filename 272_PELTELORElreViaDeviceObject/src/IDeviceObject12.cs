using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject12	</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>

	[ReleasedInterface]
	public interface IDeviceObject12 : IDeviceObject11
	{
		#region online help url

		/// <summary>
		/// <para>complete url to online help for this device</para>
		/// </summary>
		string OnlineHelpUrl { get; }

		#endregion

		/// <summary>
		/// Set a scan-information object on the device
		/// </summary>
		/// <param name="scaninfo">the scan-information with which to update the device</param>
		void UpdateScanInformation( IScanInformation scaninfo );
	}
}
