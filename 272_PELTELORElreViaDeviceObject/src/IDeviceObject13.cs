using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject13</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>

	[ReleasedInterface]
	public interface IDeviceObject13 : IDeviceObject12
	{
		/// <summary>
		/// Returns true if the device and all parents are disabled
		/// </summary>
		bool InheritedDisable
		{
			// True only when this device and every parent are disabled; the Disable flag of one
			// level alone does not decide it.
			get;
		}

		/// <summary>
		/// Get the active login mode of this device object
		/// </summary>
		InteractiveLoginMode LoginMode
		{
			// Read-only; the mode can be changed only through SetLoginMode.
			get;
		}

		/// <summary>
		/// Set the login mode of this device object
		/// </summary>
		/// <param name="mode">the login mode to set</param>
		void SetLoginMode( InteractiveLoginMode mode );
	}
}
