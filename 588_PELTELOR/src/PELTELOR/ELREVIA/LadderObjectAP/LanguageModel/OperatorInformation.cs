/*
 * Describes an operator for the ladder language model: whether it compares, and its allowed input
 * pin range. A second constructor parses a conversion text into source and target operator texts.
 * From and To stay null unless that constructor is used.
 */
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using _3S.ELREVIA.LadderObjectAP.Util;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
  public sealed class OperatorInformation : IOperatorInformation
  {
    public Operator Operator { get; }

    public bool IsComparisonOperator { get; }

    public int MinInputPinCount { get; }

    public int MaxInputPinCount { get; }

    public string From { get; }
    
    public string To { get; }

    public OperatorInformation(Operator op, int minInputPinCount, int maxInputPinCount)
    {
      Operator = op;
      // Only the six relational operators count as comparisons; And, Add and all others fall to
      // default.
      switch (op)
      {
        case Operator.Lower:
        case Operator.Greater:
        case Operator.LowerOrEqual:
        case Operator.GreaterOrEqual:
        case Operator.Equal:
        case Operator.Unequal:
          IsComparisonOperator = true;
          break;

        default:
          IsComparisonOperator = false;
          break;
      }
      MinInputPinCount = minInputPinCount;
      MaxInputPinCount = maxInputPinCount;
    }

    /// <summary>
    /// A conversion starts as a single-input OperatorMove, with min and max both 1, before the text
    /// is parsed.
    /// </summary>
    public OperatorInformation(string conversion) : this(Operator.OperatorMove, 1, 1)
    {
      var scanner = APEnvironment.LanguageModelMgr.CreateScanner(conversion, false, false, false, false);
      IToken token;
      // Only the first token is read; anything after it in the conversion text is not scanned.
      scanner.GetNext(out token);
      Operator op1;
      Operator op2;
      scanner.GetConversion(token, out op1, out op2);
      From = scanner.GetOperatorText(op1);
      To = scanner.GetOperatorText(op2);
    }
  }
}
