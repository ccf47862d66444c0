/*
 * Sorts, in place, the task mapping lists whose IO provider's meta object GUID appears in the
 * local adapter, local module or remote adapter device buffers. Each matching list is ordered by
 * parameter ID and then by bit offset, and all other lists are left as they are. The rootDevice,
 * bIsInput and taskGuid arguments are not read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Mapping;

namespace _3S.ElreVia.DeviceEditorCIP.Mapping
{
  [TypeGuid("{E1004435-EF58-4458-96B9-1645EAE9D3DB}")]
  public class EnipSortTaskMapFactory : ISortTaskMapFactory
  {
    public void SortTaskMappings(
      IDeviceObject rootDevice,
      Dictionary<ITaskMappingInfo, List<ITaskMapping>> taskmapList,
      bool bIsInput,
      Guid taskGuid)
    {
      // Entries whose provider is null or has no meta object are dropped before the GUID check, so
      // their lists are never sorted.
      IEnumerable<List<ITaskMapping>> mappingLists =
        from keyValuePair in taskmapList
        let taskMappingInfo = keyValuePair.Key
        let taskMappingList = keyValuePair.Value
        let metaObject = taskMappingInfo.IoProvider?.GetMetaObject()
        where metaObject != null
        let guid = metaObject.ObjectGuid
        where APEnvironment.ENIPAdapterNotification.LocalAdapterBuffer.DeviceGuids.Contains(guid) || APEnvironment.ENIPAdapterNotification.LocalModuleBuffer.DeviceGuids.Contains(guid) || APEnvironment.CIPNotification.RemoteAdapterBuffer.DeviceGuids.Contains(guid)
        select taskMappingList;
      foreach (List<ITaskMapping> source in mappingLists)
        source.Sort((IComparer<ITaskMapping>) new EnipSortTaskMapFactory.MappingComparer());
    }

    internal class MappingComparer : IComparer<ITaskMapping>
    {
      public int Compare(ITaskMapping x, ITaskMapping y)
      {
        // A null on either side compares as equal instead of throwing, so nulls get no defined
        // position.
        if (x == null || y == null)
          return 0;
        // Example: (ParameterId 5, offset 8) sorts before (5, 16), and both sort before (6, 0).
        return x.ParameterId != y.ParameterId ? x.ParameterId.CompareTo(y.ParameterId) : x.ParameterBitOffset.CompareTo(y.ParameterBitOffset);
      }
    }
  }
}
