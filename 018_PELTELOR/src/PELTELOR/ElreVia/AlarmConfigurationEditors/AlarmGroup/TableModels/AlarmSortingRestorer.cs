/*
 * Puts alarm rows back into a previously captured order. The constructor records each node's
 * position in the given array, and Compare orders two nodes by those positions. Nodes not in the
 * array get Int32.MaxValue, so they sort after every recorded node and compare equal to one
 * another.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
  internal sealed class AlarmSortingRestorer : IComparer
  {
    private Dictionary<AlarmTreeTableNode, int> _mapNodesToSortFlag = null;

    internal AlarmSortingRestorer(AlarmTreeTableNode[] nodes)
    {
      _mapNodesToSortFlag = new Dictionary<AlarmTreeTableNode, int>();
      if (nodes != null)
      {
        for (int i = 0; i < nodes.Length; i++)
        {
          // Dictionary.Add throws if the same node appears twice in the array.
          _mapNodesToSortFlag.Add(nodes[i], i);
        }
      }
    }

    #region IComparer Members

    public int Compare(object x, object y)
    {
      AlarmTreeTableNode xObject = (AlarmTreeTableNode)x;
      AlarmTreeTableNode yObject = (AlarmTreeTableNode)y;

      int iCompare = 0;

      int xIdx = 0;
      int yIdx = 0;
      if (!_mapNodesToSortFlag.TryGetValue(xObject, out xIdx))
        xIdx = Int32.MaxValue;
      if (!_mapNodesToSortFlag.TryGetValue(yObject, out yIdx))
        yIdx = Int32.MaxValue;

      if (xIdx < yIdx)
      {
        iCompare = -1;
      }
      else if (xIdx > yIdx)
      {
        iCompare = 1;
      }
      else
      {
        iCompare = 0;
      }

      return iCompare;
    }

    #endregion
  }
}
