/*
 * Plain settable data classes for ladder symbol lookup: a block's call type, input and output
 * parameters and image; a parameter's name and type; an operand's comment and address. None of
 * them validates or copies what is assigned.
 */
using System;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Drawing;

namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
  public sealed class BlockSymbolInformation : PELTELOR.ELREVIA.LadderObject.LanguageModel.IBlockSymbolInformation
  {
    public Operator CallType { get; set; }

    public PELTELOR.ELREVIA.LadderObject.LanguageModel.IParameter[] Inputs { get; set; }

    public PELTELOR.ELREVIA.LadderObject.LanguageModel.IParameter[] Outputs { get; set; }

    public Image Image { get; set; }
  }

  public sealed class Parameter : PELTELOR.ELREVIA.LadderObject.LanguageModel.IParameter
  {
    public string Name { get; set; }

    public string Type { get; set; }
  }
  public sealed class OperandSymbolInformation : IOperandSymbolInformation
  {
    public string Comment { get; set; }

    public string Address { get; set; }
  }
}
