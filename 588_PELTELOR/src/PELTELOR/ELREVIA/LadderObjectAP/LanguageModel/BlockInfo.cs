/*
 * Mutable holder pairing a block's call type with its instance.
 */
namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
  public sealed class BlockInfo
  {
    public PELTELOR.ElreVia.Core.LanguageModel.Operator CallType { get; set; }

    public Instance Instance { get; set; }
  }
}
