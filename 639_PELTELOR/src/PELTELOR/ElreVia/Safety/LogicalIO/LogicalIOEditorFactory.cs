/*
 * Decides which editor and which editor pages serve a device connector for safety logical IO.
 * GetMatch claims a parent-role connector with the top score 1000 only when the device lies under
 * a safety application object, and otherwise returns -1. Create then builds a
 * SafetyLogicalIOEditor from the device's meta object. ShowEditor is asked once per appearance
 * page. It answers 1000 with a show or hide decision for physical devices that have mappings and
 * for logical devices, and -1 with bShowEditor set to true in every other case.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Commands;
  using PELTELOR.ElreVia.Core.Forms;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Settings;
  using PELTELOR.ElreVia.Core.UndoManager;
  using PELTELOR.ElreVia.Core.Help;
  using PELTELOR.ElreVia.DeviceObject;
  using PELTELOR.ElreVia.DeviceEditor;
  using PELTELOR.ElreVia.SafetyEditor;

  /// <summary>
  /// Summary description for: LogicalIOEditorFactory
  /// </summary>
  [TypeGuid("{E3733F4A-B9EA-4aa7-B652-D1EB5F0DDCE3}")]
  public class LogicalIOEditorFactory : IConnectorEditorFactory, 
    PELTELOR.ElreVia.DeviceEditor.IAppearancePageFactory
  {
    ///<summary> 
    /// Constuctor
    ///</summary> 
    public LogicalIOEditorFactory()
    {
    }


    /// <summary>
    /// Returns a match that tells how well this editor supports editing of the device object.
    /// </summary>
    /// <param name="deviceObject">
    /// IDeviceObject
    /// </param>
    /// <param name="connector">
    /// IConnector
    /// </param>
    /// <returns>
    /// int match result range -1 .. 1000
    /// </returns>
    public int GetMatch(IDeviceObject deviceObject, IConnector connector)
    {
      // If either argument is null, the method returns -1 without any lookup.
      if (deviceObject != null && connector != null)
      {
        // Only the parent side of the connector qualifies, so a child-role connector on the same
        // device gets -1 even under a safety application.
        if (connector.ConnectorRole == ConnectorRole.Parent)
        {
          Safety.Application.SafetyApplicationObject ret = 
            ObjectsCommon.FindParentSafetyAppObject(deviceObject);
          if (ret != null)
            return (1000);
        }
      }
      return (-1);
    }

    /// <summary>
    /// Creates a device editor.
    /// </summary>
    /// <param name="deviceObject">
    /// IDeviceObject
    /// </param>
    /// <param name="connector">
    /// IConnector
    /// </param>
    /// <param name="paramFilter">
    /// HideParameterDelegate
    /// </param>
    /// <returns>
    /// IConnectorEditor
    /// </returns>
    /// 
    public IConnectorEditor Create(IDeviceObject deviceObject, 
      IConnector connector, HideParameterDelegate paramFilter)
    {
      // The meta object supplies the name, guid and project handle for the editor, so a device
      // without one is rejected with a SafetyException before anything is created.
      if (deviceObject.MetaObject == null)
        throw (new SafetyException(StringsSafety.InternalErrorOccured));
      Guid appGuid = deviceObject.MetaObject.ObjectGuid;
      int projectHandle = deviceObject.MetaObject.ProjectHandle;

      IConnectorEditor ret = new SafetyLogicalIOEditor( 
        deviceObject.MetaObject.Name, appGuid, projectHandle);

      return (ret);
    }


    public int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector,
                          IEditorPage page, out bool bShowEditor)
    {
      // Pages that are null or do not implement IEditorPageAppearance skip all checks and fall
      // through to the final show with -1.
      if ((page != null) && (page is IEditorPageAppearance))
      {
        IObject logicalDeviceObject = APEnvironment.ObjectMgr.
          GetObjectToRead(nProjectHandle, objectGuid).Object;
        if (logicalDeviceObject is IDeviceObject && 
          logicalDeviceObject is ILogicalDevice)
        {
          // A device flagged physical is checked first, and the logical branch is reached only
          // when IsPhysical is false.
          if (((ILogicalDevice) logicalDeviceObject).IsPhysical)
          {
            IDeviceObject actDevice = logicalDeviceObject as IDeviceObject;
            // Any other device type ends here with show and -1, the same answer an unmatched page
            // gets, so no page is hidden.
            if (actDevice.DeviceIdentification.Type != 0x21)
            {
              // product type has not been assigned
              bShowEditor = true;
              return -1;
            }
            // A physical device of type 0x21 with an empty MappedDevices list skips the switch and
            // also ends with show and -1.
            if (((ILogicalDevice) logicalDeviceObject).MappedDevices.Count > 0)
            {
              switch (((IEditorPageAppearance) page).PageIdentifier)
              {
                case "DPModuleParametersPage":
                  {
                    bool bShow = true;
                    // Only the first mapping entry is consulted. If its guid is Guid.Empty, no
                    // lookup happens and bShow stays true, while a mapped device that carries a
                    // binary custom item under the iparam code tag sets it to false.
                    Guid mappedGuid = ((ILogicalDevice) logicalDeviceObject).
                      MappedDevices[0].GetMappedDevice;
                    if (mappedGuid != Guid.Empty)
                    {
                      IDeviceObject mappedDevice = APEnvironment.ObjectMgr.
                        GetObjectToRead(nProjectHandle, mappedGuid).Object as IDeviceObject;
                      if (mappedDevice != null)
                      {
                        if (IOHelpers.GetCustomItemFromDeviceObject(mappedDevice, 
                          typeof(byte[]), IOHelpers.TAGNAME_IPARAMCODE, 
                          IOHelpers.FORMATTER_TAGNAME_BINARY) != null)
                          bShow = false;
                      }
                    }
                    bShowEditor = bShow;
                    return 1000;
                  }
                case "IOMappingEditor":
                case "DeviceInformation":
                case "StatusPage":
                  bShowEditor = true;
                  return 1000;
                // Every page not listed above is hidden while the device is physical and mapped.
                default:
                  bShowEditor = false;
                  return 1000;
              }
            }
          }
          else
            if (((ILogicalDevice) logicalDeviceObject).IsLogical)
          {
            switch (((IEditorPageAppearance) page).PageIdentifier)
            {
              case "SafetyLogicalIOCommParamPage":
              case "SafetyLogicalIOMappingPage":
              case "SafetyLogicalIODeviceParamPage":
              case "DeviceInformation":
              case "StatusPage":
                bShowEditor = true;
                return 1000;
              // For a logical device only the five listed pages remain visible, and all others are
              // hidden.
              default:
                bShowEditor = false;
                return 1000;
            }
          }
        }
      }
      bShowEditor = true;
      return -1;
    }
  }
}
