/*
 * Picks the connector editor for a PROFINET connector from its role (parent or child) and its
 * module type. Create and GetMatch test the same seven role and module-type pairs: Create builds
 * the matching editor, and GetMatch scores those pairs 100 and anything else -1. A new pair must
 * be added to both methods, or the factory would be matched for a connector it cannot build, or
 * never matched for one it can.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using _3S.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace _3S.ElreVia.ProfinetIO
{
	[TypeGuidAttribute("{8FB9A56D-F7CA-4bcb-9C91-A9F5BFD1DD05}")]
	class DevicePNIOEditorFactory : IConnectorEditorFactory
	{
		/// <summary>
		/// Returns null when no pair fits. Unlike GetMatch, it reads connector without a null
		/// check, and it does not use deviceObject or paramFilter.
		/// </summary>
		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector,
			HideParameterDelegate paramFilter)
		{
			// Master Module
			if(connector.ConnectorRole == ConnectorRole.Parent 
				&& connector.ModuleType == 80)
			{
				return new PNIOMasterConnectorEditor(connector);
			}

			// Slave Module
			if(connector.ConnectorRole == ConnectorRole.Child 
				&& connector.ModuleType == 81)
			{
				return new PNIOSlaveConnectorEditor(connector);
			}

			// IO device
			if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == 82)
			{
				return new PNIOModuleConnectorEditor(connector);
			}

			// Submodule
			if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == 84)
			{
				return new PNIOSubmoduleConnectorEditor(connector);
			}

			// IO Controller
			if(connector.ConnectorRole == ConnectorRole.Parent
				&& connector.ModuleType == 83)
			{
				return new PNIODeviceConnectorEditor(connector);
			}

			// IO Controller module
			if(connector.ConnectorRole == ConnectorRole.Child 
				&& connector.ModuleType == 87)
			{
				// The IO Controller module and submodule editors are built without the connector.
				return new PNIODeviceModuleConnectorEditor();
			}

			// IO Controller submodule
			if (connector.ConnectorRole == ConnectorRole.Child 
				&& connector.ModuleType == 86)
			{
				return new PNIODeviceSubmoduleConnectorEditor();
			}
			return null;
		}

		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			// A null device object or a null connector gives -1, the same score as an unmatched
			// pair.
			if(deviceObject != null && connector != null)
			{
				#region master module
				if(connector.ConnectorRole == ConnectorRole.Parent &&
					connector.ModuleType == 80)
				{
					return 100;
				}
				#endregion

				#region slave module
				if(connector.ConnectorRole == ConnectorRole.Child &&
					connector.ModuleType == 81)
				{
					return 100;
				}
				#endregion

				#region	IO Device
				if (connector.ConnectorRole == ConnectorRole.Child &&
					connector.ModuleType == 82)
				{
					return 100;
				}
				#endregion

				#region Submodule
				if (connector.ConnectorRole == ConnectorRole.Child &&
					connector.ModuleType == 84)
				{
					return 100;
				}
				#endregion

				#region	IO Controller
				if(connector.ConnectorRole == ConnectorRole.Parent &&
					connector.ModuleType == 83)
				{
					return 100;
				}
				#endregion

				#region	IO Controller module
				if(connector.ConnectorRole == ConnectorRole.Child &&
					connector.ModuleType == 87)
				{
					return 100;
				}
				#endregion

				#region	IO Controller submodule
				if (connector.ConnectorRole == ConnectorRole.Child &&
					connector.ModuleType == 86)
				{
					return 100;
				}
				#endregion
			}

			// -1 is the no-match score, against 100 for each handled pair.
			return -1;
		}
	}
}
