/*
 * An abstract base that the instruction dispatch reports errors through and signals events to.
 * Context access and reporting are abstract and are implemented in derived classes. The event
 * hooks are virtual: OnFbcallEnd is abstract, OnNop and OnEndSection do nothing, OnReferencing
 * returns the declaration unchanged, and the other defaults only reject null arguments with
 * ArgumentNullException. Overrides are expected to keep these argument rules, since callers pass
 * arguments on the assumption that they hold.
 */
using System;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using IDBC = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis.IDetailsBearerContainer;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions 
{ 
  /// <summary>Base class for instruction checking with overridable event handlers</summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal abstract class HierarchicalCheckerBase : IUserReporter, IAppContextProvider
  {
    //---------------------------------------------------------------------------
    // abstract access to context
    //---------------------------------------------------------------------------

    public abstract ObjectCursor AllObjects 
    { 
      // Cursor over all objects of the application context.
      get;
    }

    /// <summary>
    /// Looks up an object by name; the flag controls whether commented-out objects can match.
    /// </summary>
    public abstract AbstractObjectProvider FindFirstObjectAlternativeMatch(string stObj, bool bAlsoOutcommented);

    //---------------------------------------------------------------------------
    // abstract error report and access to differently structured Reporter
    //---------------------------------------------------------------------------

    protected abstract void AssertAlreadyNotOk(); 

    //-------------------------------
    protected abstract void InstructionError(string errkey, params object[] ast);
    /// <summary>
    /// Reports at the current instruction; InstructionPosition gives that position.
    /// </summary>
    protected abstract void InstructionWarning(Warn warn, string errkey,  params object[] ast);

    //-------------------------------
    protected abstract IPositionProvider InstructionPosition { get; }

    //-------------------------------
    protected abstract void OperandError(IOperand op, string errkey, params object[] ast);
    /// <summary>
    /// Reports against an operand's own position rather than the instruction's.
    /// </summary>
    protected abstract void OperandWarning(Warn warn, IOperand op, string errkey, params object[] ast);

    //-------------------------------
    public abstract void UserError(IPositionProvider pp, string errkey, params object[] ast);
    /// <summary>
    /// Public reporting entry points with an explicit position, used where no operand or current
    /// instruction fits.
    /// </summary>
    public abstract void UserWarning(Warn warn, IPositionProvider pp, string errkey, params object[] ast);

    //-------------------------------
    protected abstract void ReportRelatedPos(IPositionProvider pp, string errkey, params object[] ast);

    //---------------------------------------------------------------------------
    // abstract event handlers
    //---------------------------------------------------------------------------

    /// <summary>Called at a network boundary</summary>
    protected virtual void OnNetworkBoundary(AbstractInstructionProvider iproMayBeOutcommented)
    {
      // A commented network head also reaches here, so overrides must accept commented
      // instructions.
      if(iproMayBeOutcommented == null)
        throw new ArgumentNullException("ipro");
    }

    //-------------------------------
    /// <summary>Called on instructions without effect</summary>
    protected virtual void OnNop()
    {
    }

    //-------------------------------
    /// <summary>Called upon ending of FBCALL</summary>
    protected abstract IOperand OnFbcallEnd();

    //-------------------------------
    /// <summary>Called upon end of code</summary>
    protected virtual void OnEndSection()
    {
    }

    //-------------------------------
    protected virtual void OnPush(IOperand opNew)
    {
      // Every push must carry an operand; the dispatch never pushes null on purpose.
      if(opNew == null)//check to ease debugging
        throw new ArgumentNullException("opNew");
    }

    //-------------------------------
    /// <summary>Lets derived classes replace a declaration before it is used</summary>
    protected virtual AbstractDeclarationProvider OnReferencing(AbstractDeclarationProvider dpro, bool bPinCheck)
    {
      // The bool tells overrides whether the access is a pin access of a call output phase.
      return dpro;
    }

    //-------------------------------
    protected virtual void OnCalling(SafetyCodeLevel level, VarOperand opCallee, string stPou, IAppContextProvider appcontext)
    {
      // All three arguments are required; the checker passes itself as appcontext.
      if (opCallee == null)
        throw new ArgumentNullException("opCallee");

      if (stPou == null)
        throw new ArgumentNullException("stPou");

      if (appcontext == null)
        throw new ArgumentNullException("appcontext");
    }//protected virtual void OnCalling(level, opCallee, stPou, appcontext)

    //-------------------------------
    protected virtual void OnAddressing(SafetyCodeLevel level, VarOperand varop)
    {
      if(varop == null)//check to ease debugging
        throw new ArgumentNullException("varop");
    }

    //-------------------------------
    protected virtual void OnReading(SafetyCodeLevel level, VarOperand opSrc)
    {
      if(opSrc == null)//check to ease debugging
        throw new ArgumentNullException("opSrc");
    }
    
    //-------------------------------
    protected virtual void OnAssigning(SafetyCodeLevel level, AssignType assigntype, AbstractDeclarationProvider dproTgt, IOperand opSrc)
    {
      // A null source is allowed only for AssignType.CallInPin, where a pin has no value.
      if (opSrc == null && assigntype != AssignType.CallInPin)
        throw new ArgumentNullException("opSrc");
    }

    //-------------------------------
    protected virtual void OnJumping(int nLabelID, IStringTable strtab, Reporter rep, InstructionCursor icurAhead)
    {
      // The string table is not checked because a conditional return passes null for it.
      if (rep == null)
        throw new ArgumentNullException("rep");
      if (icurAhead == null)
        throw new ArgumentNullException("icurAhead");
    }

    //-------------------------------
    protected virtual void OnLabeling(int nLabelID, IStringTable strtab, Reporter rep, DeclarationCursor dcur, InstructionCursor icurBack)
    {
      // Labels always need the string table, since their ID is resolved to a name.
      if (strtab == null)
        throw new ArgumentNullException("strtab");
      if (rep == null)
        throw new ArgumentNullException("rep");
      if (dcur == null)
        throw new ArgumentNullException("dcur");
      if (icurBack == null)
        throw new ArgumentNullException("icurBack");
    }
  }//abstract internal class HierarchicalCheckerBase : IUserReporter, IAppContextProvider
}
