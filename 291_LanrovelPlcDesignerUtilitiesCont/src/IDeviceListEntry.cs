/*
 * Node of the device lists from ILanrovelUtilitiesDeviceObjects: a device object plus nested child
 * entries.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  public interface IDeviceListEntry
  {
    bool IsChild { get; }

    IDeviceObject DeviceObject { get; }

    List<IDeviceListEntry> Childs { get; }
  }
}
