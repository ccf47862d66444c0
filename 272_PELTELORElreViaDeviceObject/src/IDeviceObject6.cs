using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject6</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject6 : IDeviceObject5
	{
		#region string table

		/// <summary>
		/// <para>Return the current string table of the device</para>
		/// </summary>
		IStringTable2 StringTable
		{
			// Returns the older IStringTable2 view; IDeviceObject7 adds StringTable3 for the newer
			// IStringTable3 view.
			get;
		}

		#endregion

		#region add-ons

		/// <summary>
		/// <para>string representation of user management</para>
		/// </summary>
		string UserManagement
		{
			// User and rights management are kept as plain strings; no format check is declared
			// here.
			get;
			set;
		}

		/// <summary>
		/// <para>string representation of rights management</para>
		/// </summary>
		string RightsManagement
		{
			get;
			set;
		}

		#endregion
	}
}
