using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyView2
{
  /// <summary>
  /// this is the standard interface for all tree table view items
  /// </summary>
  [ReleasedInterface]
  public interface ITreeTableViewNode
  {
    /// <summary>
    /// the values contained in the cells
    /// </summary>
    IList CellValues{get;}

    /// <summary>
    /// replace the values contained in the cells
    /// </summary>
    /// <param name="replacementValues">the new values</param>
    void ReplaceCellValues(IList replacementValues);

    /// <summary>
    /// the corresponding view
    /// </summary>
    ITreeTableView View {get;}

    /// <summary>
    /// the index of the node in the model
    /// </summary>
    int Index {get;}

    /// <summary>
    /// the bounds
    /// </summary>
    /// <param name="nModelColumnIndex">the model column index</param>
    /// <param name="portion">the portion of the cell</param>
    /// <returns>the bounds of the cell portion</returns>
    Rectangle GetBounds(int nModelColumnIndex, CellBoundsPortion portion);
 
    /// <summary>
    /// call end editing on this model node
    /// </summary>
    /// <param name="nModelColumnIndex">index of the column that is to be modified</param>
    /// <param name="bCancel">if true, editing will be canceled w/o change to the model</param>
    void EndEdit(int nModelColumnIndex, bool bCancel);
  }
}
