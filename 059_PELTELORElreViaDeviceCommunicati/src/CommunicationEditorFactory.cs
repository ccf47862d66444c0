/*
 * Offers a device communication editor for any device object that allows direct communication, and
 * builds it without a logger filter, either standalone or inside a given editor frame.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[TypeGuid("{9b787fc7-e6d5-4af3-9317-ee531a45193e}")]
	public class CommunicationEditorFactory : IDeviceCommunicationEditorFactory2
	{
		#region IDeviceCommunicationEditorFactory Members

		public int GetMatch(IDeviceObject deviceObject)
		{
			// Scores 0 as a match when direct communication is allowed, and -1 to decline the
			// device.
			if (deviceObject.AllowsDirectCommunication)
			{
				return 0;
			}
			return -1;
		}

		public ICommunicationEditor Create(IDeviceObject deviceObject)
		{			
			return new DeviceCommunicationEditor(deviceObject, false, null, null);
		}

		public ICommunicationEditor Create(IDeviceObject deviceObject, IDeviceEditorFrame deviceEditorFrame)
		{
			return new DeviceCommunicationEditor(deviceObject, false, null, deviceEditorFrame);
		}

		#endregion
	}
}
