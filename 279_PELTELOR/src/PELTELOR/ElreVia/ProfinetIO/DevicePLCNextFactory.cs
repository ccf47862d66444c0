/*
 * Connector editor factory that claims parent connectors whose module type equals
 * PLCNextConstants.MODULE_TYPE. For those it returns score 100 and a PLCNextModuleEditor; for all
 * others it returns -1 and null.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProfinetIO
{
  [TypeGuid("{5C3573A2-6317-4330-8D07-BE45162CF382}")]
  internal class DevicePLCNextFactory : IConnectorEditorFactory
  {    
    /// <summary>
    /// Only the connector is passed to the editor; deviceObject and paramFilter are not used by it.
    /// </summary>
    public IConnectorEditor Create( IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter )
    {
		if (connector.ConnectorRole == ConnectorRole.Parent && connector.ModuleType == PLCNextConstants.MODULE_TYPE)
			return new PLCNextModuleEditor(connector);
		return null;
	}

    public int GetMatch( IDeviceObject deviceObject, IConnector connector )
    {
		if ((deviceObject != null) && (connector != null) && connector.ConnectorRole == ConnectorRole.Parent && connector.ModuleType == PLCNextConstants.MODULE_TYPE)
		  return 100;
		return -1;
    }

  }
}
