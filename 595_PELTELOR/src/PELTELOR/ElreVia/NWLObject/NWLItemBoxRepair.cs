/*
 * Item processor that turns boxes whose box type names an operator into operator calls. It sets
 * the box's call type to that operator and clears the expression of the box's instance operand;
 * boxes of any other type are left unchanged.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
  //==============================================================

  internal class NWLItemBoxRepair : AbstractItemProcessor
  {
    //------------------------------------------------------------

    public NWLItemBoxRepair()
    {
    }

    //------------------------------------------------------------

    #region NWLItemVisitor

    public override void Process(INWLItem inwlItem)
    {
      if (inwlItem is IBoxTreeBox box)
      {
        var op = Common.GetOperator(box.BoxType);

        if (op != Operator.None)
        {
          box.CallType = op;
          box.Instance.OperandExpr = null;
        }
      }
    }

    #endregion
  }
}
