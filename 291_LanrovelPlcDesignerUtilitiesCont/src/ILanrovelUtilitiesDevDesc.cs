/*
 * Reads the IDevDescCustomItemsPlc switches of a device description, chosen by device guid or
 * device object.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  public interface ILanrovelUtilitiesDevDesc
  {
    IDevDescCustomItemsPlc ReadDevDescCustomItemsPlc(
      Guid guidDevice);

    IDevDescCustomItemsPlc ReadDevDescCustomItemsPlc(
      IDeviceObject devObj);
  }
}
