/*
 * Picks the editor for a device connector. Create and GetMatch apply the same test: the two fixed
 * module types always get their own editors and score 100. Any other connector qualifies only if
 * it has an LES adapter and the LES controller device found by the device object's GUID has its
 * product-code editor flag set. In every other case Create returns null and GetMatch returns -1.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
  [TypeGuid("{310004AE-7CEE-46D1-B858-200BDE59C894}")]
  internal class FastEditorFactory : IConnectorEditorFactory, IAppearancePageFactory
  {
    private const int LEM_CONNECTOR_MODULE_TYPE = 33301; // 0x8215	LEM FB16Lem parameters by child connector	
    private const int LHM_CONNECTOR_MODULE_TYPE = 33321; // 0x8229 FB16StartWebVisu

    public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
    {
      // Keep these cases in step with GetMatch, which must report a match for exactly the
      // connectors this method builds an editor for.
      switch (connector.ModuleType)
      {
        case LEM_CONNECTOR_MODULE_TYPE:
          return new LemTargetGroupConnectorEditor(connector, paramFilter);
        case LHM_CONNECTOR_MODULE_TYPE:
          return new LhmStartWebVisuConnectorEditor(connector, paramFilter);
        default:
          if (APEnvironment.LanrovelLesAdapter.HasLesAdapter(connector))
          {
            // The `as` cast yields null when the LES device is not a controller device, and then
            // the code falls through to return null.
            var lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceObject.MetaObject.ObjectGuid) as LESAdapter.Contracts.ILesControllerDevice;

            if (lesControllerDevice != null && lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ShowEditor)
            {
              return new SetProductCodeTAConnectorEditor(deviceObject, connector, paramFilter);
            }
          }

          return null;
      }      
    }

    public int GetMatch(IDeviceObject deviceObject, IConnector connector)
    {
      // Returns 100 for the same cases in which Create returns an editor.
      if (LEM_CONNECTOR_MODULE_TYPE == connector.ModuleType || LHM_CONNECTOR_MODULE_TYPE == connector.ModuleType)
      {
        return 100;
      }
      else if (APEnvironment.LanrovelLesAdapter.HasLesAdapter(connector))
      {
        var lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceObject.MetaObject.ObjectGuid) as LESAdapter.Contracts.ILesControllerDevice;

        if (lesControllerDevice != null && lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ShowEditor)
        {
          return 100;
        }
      }

      return -1;
    }

    /// <summary>
    /// Ignores all its arguments and always sets bShowEditor to true.
    /// </summary>
    public int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
    {
      bShowEditor = true;
      return -1;
    }
  }
}
