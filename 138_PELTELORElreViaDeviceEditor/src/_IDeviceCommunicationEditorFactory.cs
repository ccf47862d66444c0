/*
 * Declares factories that rate a device object with GetMatch and create its communication editor.
 * The second version also takes the device editor frame.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Factory returning a communication editor for a device.
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceCommunicationEditorFactory
	{
    int GetMatch(IDeviceObject deviceObject);
    ICommunicationEditor Create(IDeviceObject deviceObject);
  }

	[ReleasedInterface]
	public interface IDeviceCommunicationEditorFactory2 : IDeviceCommunicationEditorFactory
	{
		/// <summary>
		/// Overload next to the inherited Create(IDeviceObject).
		/// </summary>
		ICommunicationEditor Create(IDeviceObject deviceObject, IDeviceEditorFrame deviceEditorFrame);
	}

}
