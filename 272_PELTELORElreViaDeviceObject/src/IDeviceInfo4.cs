using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceInfo4</para>
	/// <para>extended DeviceInfo interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceInfo4 : IDeviceInfo3
	{
		/// <summary>
		/// <para>Gets a value indicating whether the name of the device is fixed</para>
		/// </summary>
		bool FixName
		{
			// Read-only, so callers cannot change whether the name is fixed; nothing on this
			// interface enforces the rule when renaming.
			get;
		}
	}
}
