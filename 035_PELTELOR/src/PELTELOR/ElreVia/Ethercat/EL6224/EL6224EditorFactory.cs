/*
 * Decides whether the EL6224 editor handles a connector. GetMatch returns 1000 only for a
 * connector of module type 162 or 163 whose grandparent I/O provider is a module-type-65 connector
 * with a device id starting "2_", "54B_" or "24_"; every other case gives -1. Create ignores its
 * arguments and returns a new EL6224ConnectorEditor.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Ethercat.EL6224
{
	[TypeGuid("{6AC51038-26C6-45cf-AE84-8BAD4908AB05}")]
	public class EL6224EditorFactory : IConnectorEditorFactory
	{
		#region IConnectorEditorFactory Members

		public int GetMatch(DeviceObject.IDeviceObject deviceObject, DeviceObject.IConnector connector)
		{
			if (connector.ModuleType != 162
                && connector.ModuleType != 163)
				return -1;
			// find parent ioprovider connector (should be a bus coupler)
			DeviceObject.IIoProvider ioprov = (connector as DeviceObject.IIoProvider)?.Parent?.Parent as DeviceObject.IIoProvider;
			DeviceObject.IConnector parentConn = ioprov as DeviceObject.IConnector;
			if (parentConn != null && parentConn.ModuleType == 65)
			{
				DeviceObject.IDeviceObject5 parentObj = ioprov.GetMetaObject().Object as DeviceObject.IDeviceObject5;
				if (parentObj != null)
				{
					if (parentObj.DeviceIdentificationNoSimulation.Id.StartsWith("2_")
					    || parentObj.DeviceIdentificationNoSimulation.Id.StartsWith("54B_")
					    || parentObj.DeviceIdentificationNoSimulation.Id.StartsWith("24_"))
						return 1000;
				}
			}
			return -1;
		}

		public DeviceEditor.IConnectorEditor Create(DeviceObject.IDeviceObject deviceObject, DeviceObject.IConnector connector, HideParameterDelegate paramFilter)
		{
			return new EL6224ConnectorEditor();
		}
		#endregion
	}
}
