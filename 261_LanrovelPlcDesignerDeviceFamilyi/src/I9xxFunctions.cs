/*
 * Keeps the task cycle time parameter of an i9xx PLC in step with the bus task cycle time of its
 * motion axis, and Plugin calls it from its before-compile handler. It finds the application's PLC
 * and takes its first sub-device that matches the axis Type and Id. It reads the bus task cycle
 * time from that axis's first child connector. It then compares that value as text with the
 * parameter on each PLC connector of the matching module type, and writes it on the first
 * mismatch.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.ProjectCompare;
using System;

namespace Lanrovel.PlcDesigner.DeviceFamilyi9xx.Plugin
{
  internal class I9xxFunctions
  {
    /// <summary>
    /// Type and Id must both match for a sub-device to count as the axis, and only the first match
    /// is processed because the loop breaks or returns after it.
    /// </summary>
    private const int TARGET_TYPE_I900_MOTION_AXIS = 33201;
    private const int CONNECTOR_ID_I900 = 33202;
    private const string TARGET_ID_I900_MOTION_AXIS = "1028 0100";
    private const long PAR_ID_TASK_CYCLE_TIME = 0x80000007L;

    /// <summary>Checks whether I900 connector BusTask of first Axis is changed and ProgrammlCycleTime of I-900 device connector is not changed. 
    /// Before downloading project: make SetParamCyleTime adapted by BusTask</summary>
    /// <param name="applicationGuid">GUId of application Object</param>
    internal static void SetIoDriverCycleTime(Guid applicationGuid)
    {
      IDeviceObject deviceObjectPlc = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(applicationGuid);
      if (deviceObjectPlc == null)
      {
        return;
      }
      if (!APEnvironment.LanrovelI9xx.IsI9xxProgrammableDevice(deviceObjectPlc))
      {
        return;
      }

      int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      foreach (var subGuid in deviceObjectPlc.MetaObject.SubObjectGuids)
      {
        // Sub-objects that are not devices, or that differ in Type or Id, are skipped.
        if ((!(APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, subGuid).Object is IDeviceObject mergeDeviceObject))
            || (mergeDeviceObject.DeviceIdentification.Type != TARGET_TYPE_I900_MOTION_AXIS)
            || (mergeDeviceObject.DeviceIdentification.Id != TARGET_ID_I900_MOTION_AXIS))
        {
          continue;
        }
        foreach (IConnector connector in mergeDeviceObject.Connectors)
        {
          if (connector.ConnectorRole != ConnectorRole.Child)
          {
            continue;
          }
          long busTaskCycleTime = APEnvironment.LanrovelUtilities.Tasks.GetBusTaskCycleTime(connector);
          foreach (IConnector deviceConnector in deviceObjectPlc.Connectors)
          {
            if (deviceConnector.ModuleType != CONNECTOR_ID_I900)
            {
              continue;
            }
            else
            {
              IParameter parameter = deviceConnector.HostParameterSet.GetParameter(PAR_ID_TASK_CYCLE_TIME);
              if (parameter == null)
              {
                return;
              }
              // The comparison is by text: a bus task cycle time of 4000 is written only if the
              // parameter does not already read "4000", and equal values fall through to the next
              // matching connector.
              if (parameter.Value != busTaskCycleTime.ToString())
              {
                IMetaObject deviceAsMetaObject = null;
                bool modified = false;
                try
                {
                  // The read copy is not changed; the PLC is reopened for modification and its
                  // connector is looked up again on that copy.
                  deviceAsMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, deviceObjectPlc.MetaObject.ObjectGuid);
                  if (deviceAsMetaObject == null)
                  {
                    return;
                  }
                  foreach (IConnector ioDriverConnector in ((IDeviceObject)deviceAsMetaObject.Object).Connectors)
                  {
                    if (ioDriverConnector.ModuleType == CONNECTOR_ID_I900)
                    {
                      ioDriverConnector.HostParameterSet.GetParameter(PAR_ID_TASK_CYCLE_TIME).Value = busTaskCycleTime.ToString();
                      modified = true;
                      break;
                    }
                  }
                  return;
                }
                catch (Exception ex)
                {
                  // A CannotModifyWhileComparingException ends the update silently; any other
                  // failure is reported as an error message and is not rethrown.
                  if (ex is not CannotModifyWhileComparingException)
                  {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                  }
                  return;
                }
                finally
                {
                  // Runs on success and failure alike, so an opened object is handed back;
                  // modified stays false if no connector matched or an exception came before the
                  // write.
                  if (deviceAsMetaObject != null)
                  {
                    APEnvironment.ObjectMgr.SetObject(deviceAsMetaObject, modified, null);
                  }
                }
              }
            }
          }
          return;
        }
        break;
      }
    }   
  }
}
