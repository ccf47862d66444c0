/*
 * Item processor that records whether any visited box counts as callable. A box qualifies when
 * both En and Eno are set to true, or when Common.OperatorLikeCall2 returns false for it. The flag
 * is never cleared, so HasCallableBox reports the result over every item processed so far.
 */
namespace PELTELOR.ElreVia.NWLObject
{
  //==============================================================

  internal class NWLItemBoxedAnalyzer : AbstractItemProcessor
  {
    //------------------------------------------------------------

    #region Private Variables

    private bool _bHasCallableBox;

    #endregion

    //------------------------------------------------------------

    #region Constructor

    public NWLItemBoxedAnalyzer()
    {
    }

    #endregion

    //------------------------------------------------------------

    #region NWLItemVisitor

    public override void Process(INWLItem inwlItem)
    {
      if (inwlItem is IBoxTreeBox)
      {
        var box5 = inwlItem as IBoxTreeBox5;

        if (box5 != null)
        {
          if (box5.En.HasValue)
          {
            if (box5.En.Value)
            {
              if (box5.Eno.HasValue)
              {
                if (box5.Eno.Value)
                {
                  // Both nullable flags must hold a value and be true; a missing or false value on
                  // either one leaves the flag as it was.
                  _bHasCallableBox = true;
                }
              }
            }
          }
        }

        if (!Common.OperatorLikeCall2(box5))
        {
          _bHasCallableBox = true;
        }
      }
    }

    #endregion

    //------------------------------------------------------------

    #region Properties

    public bool HasCallableBox => _bHasCallableBox;

    #endregion
  }
}
