using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using IDBC = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis.IDetailsBearerContainer;
using MD = PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.MetaData;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
  /// <summary>Class for checking the instructions of a code object</summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal class InstructionChecker : AbstractInstructionChecker
  {
    //---------------------------------------------------------------------------

    private IAppContextProvider _appcontext;
    private Reporter _rep;

    /// <summary>
    /// Errors are still reported for implicit code; only warnings are dropped.
    /// </summary>
    private bool _bImplicitCode;//warnings are suppressed for implicit code
    private IPositionProvider _ppInstr;

    //---------------------------------------------------------------------------

    internal InstructionChecker(CheckerParams conf, AbstractObjectProvider oproContext, Reporter rep, IAppContextProvider appcontext)
      : base(conf, oproContext)
    {
      _rep = rep;
      _appcontext = appcontext;

      ICodeObject iprog = oproContext.PObject as ICodeObject;
      // The context object is assumed to be an ICodeObject; any other object makes this cast null
      // and throws.
      _bImplicitCode = iprog.ObjectMetaInfo.Level == SafetyCodeLevel.Implicit;
    }//internal InstructionChecker(CheckerParams conf, AbstractObjectProvider oproContext, Reporter rep, IAppContextProvider appcontext)

    //---------------------------------------------------------------------------
    #region Elementary handlers

    /// <summary>Include another instruction</summary>
    internal void CheckInstruction(InstructionCursor icur, DeclarationCursor dcurAttributed)
    {
      // Saved before checking so that InstructionError and InstructionPosition refer to the
      // current instruction.
      _ppInstr = icur;
      
      //handle op code
      InternalCheckInstruction(icur, dcurAttributed, _rep);
    }//internal void CheckInstruction(InstructionCursor icur, DeclarationCursor dcurAttributed)

    #endregion Elementary handlers

    //---------------------------------------------------------------------------
    #region Abstraktion of context

    public override ObjectCursor AllObjects
    {
      get { return _appcontext.AllObjects; }
    }

    public override AbstractObjectProvider FindFirstObjectAlternativeMatch(string stObj, bool bAlsoOutcommented)
    {
      return _appcontext.FindFirstObjectAlternativeMatch(stObj, bAlsoOutcommented);
    }

    #endregion Abstraktion of context

    //---------------------------------------------------------------------------
    #region Abstraktion of diagnosis output

    protected override IPositionProvider InstructionPosition
    {
      get { return _ppInstr; }
    }

    protected override void AssertAlreadyNotOk()
    {
      // Called where an error must already have been reported; a reporter that is still Ok means
      // one was lost.
      if (_rep.Ok)
        throw new InternalLogicErrorException();
    }

    /// <summary>
    /// Marking the operand makes later type checks on it quiet, so one bad operand gives one error
    /// only.
    /// </summary>
    protected override void OperandError(IOperand op, string errkey, params object[] ast)
    {
      //mark operand as reported
      op.OpReported = true;

      _rep.UserError(op, errkey, ast);
    }//protected override void OperandError(IOperand op, string errkey, params object[] ast)

    protected override void OperandWarning(Warn warn, IOperand op, string errkey, params object[] ast)
    {
      // Warnings are dropped for implicit code so users don't see warnings about code they did not
      // write.
      if (_bImplicitCode)
        return;

      _rep.UserWarning(warn, op, errkey, ast);
    }//protected override void OperandWarning(Warn warn, IOperand op, string errkey, params object[] ast)

    protected override void ReportRelatedPos(IPositionProvider pp, string errkey, params object[] ast)
    {
      _rep.AddDetails(pp, errkey, ast);
    }//protected override void ReportRelatedPos(IPositionProvider pp, string errkey, params object[] ast)

    protected override void InstructionError(string errkey, params object[] ast)
    {
      _rep.UserError(_ppInstr, errkey, ast);
    }//protected override void InstructionError(string errkey, params object[] ast)

    protected override void InstructionWarning(Warn warn, string errkey, params object[] ast)
    {
      if (_bImplicitCode)
        return;

      _rep.UserWarning(warn, _ppInstr, errkey, ast);
    }//protected override void InstructionWarning(Warn warn, string errkey, params object[] ast)

    //---------------

    public override void UserError(IPositionProvider pp, string errkey, params object[] ast)
    {
      _rep.UserError(pp, errkey, ast);
    }//public override void UserError(IPositionProvider pp, string errkey, params object[] ast)

    public override void UserWarning(Warn warn, IPositionProvider pp, string errkey, params object[] ast)
    {
      if (_bImplicitCode)
        return;

      _rep.UserWarning(warn, pp, errkey, ast);
    }//public override void UserWarning(Warn warn, IPositionProvider pp, string errkey, params object[] ast)

    #endregion Abstraktion of diagnosis output
  }//class InstructionChecker : AbstractInstructionChecker
}
