using PELTELOR.ElreVia.Utilities;
#if DEBUG
using System;
using System.Diagnostics;
#endif

namespace PELTELOR.ElreVia.NWLObject
{
  //==============================================================

  /// <summary>
  /// Verifies and corrects that ids of implementation object's nwl-items are unique.
  /// </summary>
  public class NWLItemIdVerifier : AbstractItemProcessor
  {
    //------------------------------------------------------------

    #region Public

    public NWLItemIdVerifier()
    {
      ids = new LHashSet<long>();
      bCorrupted = false;
    }

    /// <summary>
    /// Returns true if ids of items were not unique and the wrong ones were reset (<c>Id=-1</c>)
    /// </summary>
    public bool Corrupted => bCorrupted;

    #endregion

    //------------------------------------------------------------

    #region NWLItemVisitor

    public override void Process(INWLItem inwlItem)
    {
      if (inwlItem == null)
      {
        return;
      }

      if (ids.Contains(inwlItem.Id))
      {
        inwlItem.Id = -1L;
        bCorrupted = true;
        return;
      }

      ids.Add(inwlItem.Id);
    }

    #endregion

    //------------------------------------------------------------

    #region Private

    private LHashSet<long> ids;
    private bool bCorrupted;

    #endregion
  }
}
