/*
 * Hides the standard "ParameterEditor" page for DAP, submodule and IO-Link connectors of a
 * physical device when any mapped device carries an "IParamCode" custom item. In that case
 * ShowEditor returns 1001 with bShowEditor false. Every other case returns -1 and leaves the page
 * shown.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
  // Hide standard editor if external converter editor is present
  public class ParameterEditorAppearance : IAppearancePageFactory
  {
    public int ShowEditor(int nProjectHandle, System.Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
    {
      if (page != null && page is IEditorPageAppearance)
      {
        IEditorPageAppearance appearance = page as IEditorPageAppearance;
        if (appearance.PageIdentifier == "ParameterEditor" && connector != null)
        {
          ModuleType moduleType = (ModuleType)connector.ModuleType;
          if (moduleType == ModuleType.DAP || moduleType == ModuleType.SubModule || moduleType == ModuleType.IOLink)
          {
            ILogicalDevice device = connector.GetDeviceObject() as ILogicalDevice;
            // Only physical logical devices are checked, and each mapped device is loaded for
            // reading from the project by its GUID.
            if (device != null && device.IsPhysical)
            {
              foreach (IMappedDevice mappedDevice in device.MappedDevices)
              {
                if (mappedDevice.IsMapped)
                {
                  System.Guid guid = mappedDevice.GetMappedDevice;
                  IDeviceObject mappedDeviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object as IDeviceObject;
                  if (mappedDeviceObject != null && mappedDeviceObject.CustomItems is ICustomItemList2)
                  {
                    // One matching custom item is enough: the search stops at the first mapped
                    // device that has one.
                    int[] ret = (mappedDeviceObject.CustomItems as ICustomItemList2).FindCustomItems("IParamCode");
                    if (ret.Length != 0)
                    {
                      bShowEditor = false;
                      return 1001;
                    }
                  }
                }
              }
            }
          }
        }
      }
      bShowEditor = true;
      return -1;
    }
  }
}
