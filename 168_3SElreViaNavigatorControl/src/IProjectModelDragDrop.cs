using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.NavigatorControl
{
  [ReleasedInterface]
  public interface IProjectModelDragDrop
  {
    /// <summary>
    /// This sets whether a copy or a move may drop on destinationGuid. If bHandled is false, the
    /// control presumably falls back to its own drag handling.
    /// </summary>
    void DragOver(Guid destinationGuid, IDataObject dataObject, bool bNodeSelected,
      out bool bAllowCopy, out bool bAllowMove, out bool bHandled);

    /// <summary>
    /// called at the end of a drag'n'drop (copy or move) to finally apply the effective GUIDs for children objects
    /// </summary>
    /// <param name="destinationGuid">destination parent GUID</param>
    /// <param name="dataObject">copy or move object</param>
    /// <param name="bMove">true for move</param>
    /// <param name="bHasBeenEffective">MIX: out also == true in case of MOVE === GUIDs have changed
    /// CP: out == false in case of  COPY === GUIDs not changed</param>
    /// <param name="bHandled">handeled or not</param>
    /// <returns>MIX: list with young children object guids (also in case of MOVE)
    /// CP: list with old children object guids (only in case of COPY)</returns>
    Guid[] DragDrop(Guid destinationGuid, IDataObject dataObject, bool bMove,
      out bool bHasBeenEffective, out bool bHandled);

  }
}
