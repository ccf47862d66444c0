#region Using Directives
using PELTELOR.ElreVia.Core.Online;
#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Event arguments for the <see cref="SelectOnlineDeviceDialog"/> when a gateway or device node is selected
	/// </summary>
	internal class DeviceNodeEventArgs
	{
		/// <summary>
		/// Fixed at construction and only exposed through the read-only DeviceDescription property,
		/// so a handler cannot replace it.
		/// </summary>
		private readonly ITargetDescription _description;

		/// <summary>
		/// Creates a new instance of the <see cref="DeviceNodeEventArgs"/>
		/// </summary>
		/// <param name="description">Target description of the device</param>
		internal DeviceNodeEventArgs(PELTELOR.ElreVia.Core.Online.ITargetDescription description)
		{
			_description = description;
		}

		/// <summary>
		/// Get the target description of the device
		/// </summary>
		internal ITargetDescription DeviceDescription
		{
			get { return _description; }
		}
	}
}
