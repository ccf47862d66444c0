using System;
using System.Collections.Generic;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions{

/////////////////////////////////////////////////////////////////////
/// <summary>
/// Implements FB-call handler and nested stack for operands on VAROP.
/// </summary>
[ConditionalActivateMessages("AP.Safety")]
abstract internal class AbstractFbcallCheckerAndOpstackVarop
  : AbstractAccessChecker{
  /// <summary>
  /// In nested FB-calls, the operands must only be available for the innermost FB-call level.
  /// Outer access phases (e.g. output access phase of outer  FBC nested in input access phase of inner FBC)
  ///   use outer nesting level.
  /// Additionally, we need call nesting level info.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  private class CallNestingEntry{
    /// <summary>
    /// member nesting level: available call input assigns, mapped by input decl. variable
    /// If null, the input access phase is complete; then no more input assigns is possible.
    /// </summary>
    internal Dictionary<AbstractDeclarationProvider,IOperand> CallInputAssigns= null;
    /// <summary>
    /// Operand to FB/program on POU API
    /// </summary>
    internal VarOperand CalleeOp;
    /// <summary>
    /// FB (variable), program (unused)
    /// </summary>
    internal AbstractObjectProvider CalledPou;
    /// <summary>
    /// Member of nesting level: available operands.
    /// </summary>
    internal Stack<IOperand> StackOfOpsInNesting= new Stack<IOperand>();
    internal CallNestingEntry(){
    }
  }// CallNestingEntry.
  #region Data members
  private Stack<CallNestingEntry> _fbcallNesting;
  #endregion
  #region Constructors
/////////////////////////////////////////////////////////////////////
/// <summary>
/// Contructor.
/// </summary>
  internal AbstractFbcallCheckerAndOpstackVarop(){
    // The bottom nesting level is never popped and keeps CallInputAssigns and CalleeOp null, so a
    // stack count of 1 means "outside any FB call" for CheckInsideFbcall and OnNetworkBoundary.
    var nestinit= new CallNestingEntry();
    this._fbcallNesting= new Stack<CallNestingEntry>();
    this._fbcallNesting.Push(nestinit);
  }
  #endregion Constructors
  #region Properties impl. CheckerForGeneric etc.
/////////////////////////////////////////////////////////////////////
/// <summary>
/// CheckerForOpstackVarop impl.
/// </summary>
protected override Stack<IOperand> Opstack{
  get{
    // Only the innermost call level's operands are visible, so operands pushed inside a nested
    // call cannot be consumed by the enclosing call until OnFbcallEnd hands one back.
    var retval= this.CurNest.StackOfOpsInNesting;
    return retval;
  }
}// Opstack.
/////////////////////////////////////////////////////////////////////
/// <summary>
/// Refers to innermost configured FBC nesting level .
/// </summary>
CallNestingEntry CurNest{get{
  var retval= this._fbcallNesting.Peek();
  return retval;
}}
/////////////////////////////////////////////////////////////////////
/// <summary>
/// Return var name for (dummy or invalid) diagnostic display.
/// </summary>
string CurCalleeDisplay{get{
  var fbcallnest= this.CurNest;
  var retval
    = fbcallnest.CalleeOp!=null ? fbcallnest.CalleeOp.Display
    : fbcallnest.CalledPou!=null
      ? fbcallnest.CalledPou.PObject.ObjectMetaInfo.ObjectName
      : "?";
  return retval;
}}
  #endregion
  #region Overrides impl. CheckerForGeneric etc.
/////////////////////////////////////////////////////////////////////
/// <summary>
/// CheckerForGeneric override
/// </summary>
protected override void OnNetworkBoundary(AbstractInstructionProvider iproMayBeOutcommented){
  base.OnNetworkBoundary(iproMayBeOutcommented);
  // Every FBCALL_BEGIN must be closed by its end within the same network; any level above the
  // bottom one left open here is an unterminated call.
  if(this._fbcallNesting.Count!=1){
    throw new ObjectEncodingException(iproMayBeOutcommented,Encode.FbcallUnterminated,this.CurCalleeDisplay);
  }
}// OnNetworkBoundary.
/////////////////////////////////////////////////////////////////////
/// <summary>
/// If "bPinCheck" is specified, checks ALWAYS cross-checking input assignment to corresponding FB, 
///  even in resolution mode Same.DefinitionAndTypes .
/// </summary>
protected override AbstractDeclarationProvider OnReferencing(AbstractDeclarationProvider dpro,bool bPinCheck){
  dpro= base.OnReferencing(dpro,bPinCheck);
  if (dpro == null) return dpro;

  AbstractDeclarationProvider dproMatch;
  string stErrCalled;
  IPositionProvider ippErrScope;
  // Without a pin check or a known callee, the declaration is accepted as referenced, and the
  // error text names its own aggregate type.
  if(!bPinCheck ||this.CurNest.CalledPou==null){
  // no pin cross-check, or no called POU known: use the declaration as referenced.
  //     CAUTION: Do not use assignment-specific diag keys here. Different callers use either L59_LMMXIsNoInputOfY or L54_L59_LMMXIsNoOutputOfY
    dproMatch   = dpro;
    stErrCalled = ((dpro.PAttribs.VarSubAggregateRef!=null) ?dpro.PAttribs.VarSubAggregateRef.PTypename : dpro.PCompoAggregateRef);
    ippErrScope = dpro.PAttribs.VarSubPositionInAggregateType;
  }else{
  // relative to FB implementation.
  // "CalledPou" refers to any referred FB in general.
    bool bRefsFbOfCallee= object.ReferenceEquals(this.CurNest.CalledPou, dpro.PAttribs.VarSubTypeOfAggregate);
    // check reference of callee datastruct.: re-use resolved cursor.

    if(bRefsFbOfCallee){
      dproMatch= dpro;
    }else{// if FBs are available: resolve relatively
      // A declaration taken from another FB of the same type is mapped onto the callee's
      // declaration; a null result is reported as "no such pin" below.
      dproMatch= MockSubDeclarationProvider.FindRelPou(dpro,this.CurNest.CalledPou);
    }

    stErrCalled= this.CurNest.CalledPou.PObject.ObjectMetaInfo.ObjectName;
    ippErrScope= (dproMatch!=null && dproMatch.PAttribs.VarSubPositionInAggregateType!=null
      ?dproMatch.PAttribs.VarSubPositionInAggregateType
      :this.CurNest.CalledPou.PPosDeclpart);
  }

// error compose - match not found
  if(dproMatch==null || RestrictAccess.SubMissesVisibleElement(dproMatch,dproMatch.ContextObjectMetaInfo.Level)){
    // The error key depends on the phase: while inputs are still being collected the name is
    // reported as a missing input, otherwise as a missing output.
    string stErrKey= this.CurNest.CallInputAssigns!=null 
      ? "I66a_L59_LMMXIsNoInputOfY" : "I67a_L54_L59_LMMXIsNoOutputOfY";
    string stVarRef= dpro.PCompoElementRef;

    this.InstructionError(stErrKey,stVarRef,stErrCalled);
    this.ReportRelatedPos(ippErrScope,"_seeReferredFbtype");
    return null;
  }else{// match against matrix
    return dproMatch;
  }
}// OnReferencing.
/////////////////////////////////////////////////////////////////////
/// <summary>
/// CheckerForOpstackVarop override.
/// </summary>
protected override void OnCalling(SafetyCodeLevel level, VarOperand opCallee,
  string stPou,IAppContextProvider appcontext){
  base.OnCalling(level, opCallee,stPou,appcontext);
  this.CheckInsideFbcall();
  if(this.CurNest.CallInputAssigns==null){
    throw new InternalLogicErrorException();
  }
  if(opCallee==null){// operand ref invalid, error already reported
    throw new InternalLogicErrorException();
  }

// retrieve POU for callee - multiple instances support
// only program, FB instances; no external FB on project-wide level
  AbstractObjectProvider opouCalledFb=null;
  // When the operand type does not match the named POU, the user is told once and the POU is
  // looked up by name in the application context without searching the whole project.
  bool bCalleuInsttypeMatches
    = (XIdentifier.IsSameResolution(opCallee.PTypename , stPou));
  if(bCalleuInsttypeMatches){
    opouCalledFb= opCallee.PInsttype;
  }else{// must be violation in application...
  // not an instance of: user error;
    if(!opCallee.OpReported){// but do not double-complain with internal error
      this.OperandError(opCallee,"I64_LMMXNotAnInstanceOfY",opCallee.Display,stPou);
    }
    bool bWithProjectsearch=false;
    opouCalledFb= appcontext.FindFirstObjectAlternativeMatch(stPou,bWithProjectsearch);
  }
  // CalleeOp and CalledPou must be set before the assignment loop below, because OnReferencing
  // with a pin check resolves inputs relative to CalledPou.
  this.CurNest.CalleeOp  = opCallee;
  this.CurNest.CalledPou = opouCalledFb;

// check input deliveries:
// - variables exist, but can be of similar struct type (like "<REF>compoDot.element").
  if(opCallee.DeclarationIfFound==null){
    if(!opCallee.OpReported){
      throw new InternalLogicErrorException();
    }
  }else{
    var dprofb_decl       =opCallee.DeclarationIfFound;
    List<string> arErrnameFoundInput= new List<string>();//mixed "missing" and "no match"
    foreach(var kv in this.CurNest.CallInputAssigns){
      AbstractDeclarationProvider dprofb_prefix =kv.Key;
      IOperand opProvidedAssigned=kv.Value;

      // Every collected pin must belong to the called instance itself; a pin of a different
      // variable is an encoding error, not a user error.
      if(!dprofb_decl.PIdentifier.IsMatchingIec(Same.Resolution,dprofb_prefix.PCompoAggregateRef)){
        throw new ObjectEncodingException(this.CurNest.CalleeOp,Encode.FbcallInputAssignToOtherVars,dprofb_prefix.PVarname);
      }

      // Pins added with a null operand are not counted as assigned, so they fall under the
      // missing-input check below.
      if(opProvidedAssigned!=null){
        arErrnameFoundInput.Add(dprofb_prefix.PCompoElementKey);
      }else{// no data: will complain about missing input
      }
    }// collected all input pin assignments.

  // iterate over callee variables
    if(opouCalledFb!=null){
      //
      // assign inputs - handlers may have to resolve the reference, e.g. for arrays subscription
      //
      foreach(var kv in this.CurNest.CallInputAssigns){
        AbstractDeclarationProvider dproCalledInput=kv.Key;
        IOperand op=kv.Value;
        // The pin check is forced here so that each input is resolved against the callee even in
        // the Same.DefinitionAndTypes mode.
        AbstractDeclarationProvider dprorefInput= this.OnReferencing(dproCalledInput,true);//cross check
        this.OnAssigning(level,AssignType.CallInPin, dprorefInput,op);
      }

      // check that all writeable inputs of the callee were passed.
      var cursorCallee= new DeclarationCursor(opouCalledFb);
      cursorCallee.MoveNext(false);
      while(cursorCallee.Valid){
        string stErrCategory;
        // Only declarations that scope rules allow as inputs at this level are required; others
        // are skipped whether assigned or not.
        if(Access.WRequired==RestrictAccess.InputAssignableByDefnScope(level,cursorCallee.PDecl.BaseScope, out stErrCategory)){// type state check
          if(!arErrnameFoundInput.Contains(cursorCallee.PVarnameKey)){
            string descErrCtxt; 
            Encode obkey;
            bool bWriteAllowed= RestrictScopes.IsBaseScopeAllowed(cursorCallee.PDecl.BaseScope
              ,   opouCalledFb.PObject.ObjectMetaInfo.Type
              ,   opouCalledFb.PObject.ObjectMetaInfo.Level
              ,    out descErrCtxt
              ,    out obkey );
            // An unassigned input raises an error only if its base scope may be written for this
            // callee's object type and level.
            if(bWriteAllowed){// writeable input not assigned
              throw new ObjectEncodingException(opCallee,Encode.ImplicitCodeLMMInOutXNotAssigned,cursorCallee.PVarname);
            }
          }else{
          //user is assigning a value for the input
          }
        }else{
        //not an assignable input
        }
        cursorCallee.MoveNext(false);
      }

    }else{// not OK
    //no called POU available: inputs are not assigned
    }

  }//of check variables exist, assign inputs

  // Nulling the dictionary ends the input access phase: a later FbcallAddInput or a second
  // OnCalling on this level then throws an internal error, and OnReferencing switches to the
  // output error key.
  this.CurNest.CallInputAssigns=null;// input access phase concluded: poison further attempts

  // CalleeOp was set from the non-null opCallee above, so this holds unless that assignment is
  // moved or removed.
  if(!this.FbcallIsOutputAccessPhase()){
    throw new InternalLogicErrorException();
  }
}// OnCalling.
/////////////////////////////////////////////////////////////////////
/// <summary>
/// CheckerForOpstackVarop override.
/// </summary>
protected override void OnReading(SafetyCodeLevel level,VarOperand opSrc){
  base.OnReading(level,opSrc);
  if(opSrc.DeclarationIfFound==null){
    if(!opSrc.OpReported){
      throw new InternalLogicErrorException();
    }
  }else{
    // After the call, reads inside this nesting level may only fetch elements of the called
    // instance, such as its outputs.
    if(this.FbcallIsOutputAccessPhase()){
      var opcall=this.CurNest.CalleeOp;
      var declFbcall=opcall.DeclarationIfFound;
      if(declFbcall==null){
        if(!opcall.OpReported){
          throw new InternalLogicErrorException();
        }
      }else{
   // verify operand resolution: the read variable must be an element of the called FB instance.
          var pref= opSrc.DeclarationIfFound.PCompoAggregateRef;
          // A read variable with no aggregate reference cannot be an element of the callee and is
          // rejected the same way.
          if(pref==null || !declFbcall.PIdentifier.IsMatchingIec(Same.Resolution,pref)){
            throw new ObjectEncodingException(opSrc,Encode.FbcallOutputReadFromOtherVars
              ,opSrc.DeclarationIfFound.PVarname);
          }
      }

    }else{

    }
  }//of valid operand?
}// OnReading
  #endregion Overrides impl. CheckerForGeneric etc.
/////////////////////////////////////////////////////////////////////
/// <summary>
/// Opens a new FB-call nesting level in input access phase.
/// </summary>
protected void OnFbcallBegin(){
  var nestnew= new CallNestingEntry();
  nestnew.CallInputAssigns= new Dictionary<AbstractDeclarationProvider,IOperand>();
  this._fbcallNesting.Push(nestnew);
}// OnFbcallBegin
/////////////////////////////////////////////////////////////////////
/// <summary>
/// FBCALL_END: closes the innermost FB-call nesting level.
/// A single remaining operand must be a FB output and is passed on to the outer level;
///  if no operand remains, the callee operand is passed on.
/// </summary>
/////////////////////////////////////////////////////////////////////
protected override IOperand OnFbcallEnd(){
  this.CheckInsideFbcall();
  var fbcallpopped= this._fbcallNesting.Pop();
  // A level may only be closed after OnCalling has concluded its input phase; a non-null
  // dictionary means the call instruction never ran.
  if(fbcallpopped.CallInputAssigns!=null){
    throw new InternalLogicErrorException();
  }
    
  IOperand retopLast;
  // At most one operand may remain: either one FB output read after the call, or none, for example
  // after an error or when nothing was read.
  switch(fbcallpopped.StackOfOpsInNesting.Count){// Might be "0" after error reporting, or normal call completion.
  case 1:
    retopLast=fbcallpopped.StackOfOpsInNesting.Pop();
    if(retopLast.Usage!=OpUse.UseableOptFbOutput){
      throw new ObjectEncodingException(retopLast,Encode.FbcallNonOutAsVal,this.CurCalleeDisplay);
    }
    // The output value moves to the enclosing level's stack, where the next instruction consumes
    // it like any other operand.
    this.CurNest.StackOfOpsInNesting.Push(retopLast);
    break;
  case 0:
    if(fbcallpopped.CalleeOp!=null){
      // With no output read, the callee operand itself is pushed back but marked so that it cannot
      // be used as a value.
      fbcallpopped.CalleeOp.Usage=OpUse.UnuseableCallNoOutput;
      this.CurNest.StackOfOpsInNesting.Push(fbcallpopped.CalleeOp);
    }else{// empty CALL; may be no instance etc.
    //no push-back: just leave current stack entry alone
    }
    break;
  default:// > 1, unexpected
    throw new ObjectEncodingException(fbcallpopped.CalleeOp,Encode.FbcallAmbigVal,fbcallpopped.CalleeOp.Display);
  }
  return fbcallpopped.CalleeOp;
}// OnFbcallEnd
/////////////////////////////////////////////////////////////////////
/// <summary>
/// Checker concept:
///  Checks for correct execution nesting: throws unless inside a FB-call.
/// </summary>
protected void CheckInsideFbcall(){
  // Count 1 is the bottom level only, so any call instruction here lacks its matching
  // FBCALL_BEGIN.
  if(this._fbcallNesting.Count<=1){
    throw new ObjectEncodingException(this.CurNest.CalleeOp,Encode.FbcallInvokeWithoutCallBegin,0);
  }
}// CheckInsideFbcall
/////////////////////////////////////////////////////////////////////
///<summary>
/// _vpou, "LMM_CALLL/R" and "LMM_VARIN/OUT(___Y)" and "LMM_CALLEND": fbcall access phase tracking
///</summary>
protected bool FbcallIsOutputAccessPhase(){
// uses unique callee reference member in call nesting
// still participate in opstack while in input phase: assignment uses of output register
// certain checking must not done among in input access phase.
  bool retval= this.CurNest.CalleeOp!=null;
  return retval;
}
/////////////////////////////////////////////////////////////////////
/// <summary>
/// "LMM_INPUT(___Y)" section:
/// <list type="number">
/// <item> the actual operation implementation with pins<br />
/// Inputs can be added manually if e.g. compiler-generated, using the 
///  pin declarations from called FB (look up FB first, perhaps with resolution).
///  </item>
/// <item> default input initialization occurs on CALL_END.<br />
/// </item>
/// </list>
/// </summary>
protected void FbcallAddInput(AbstractDeclarationProvider dproTgt, IOperand opSrc){
  if(dproTgt==null)return;
  if(this.CurNest.CallInputAssigns ==null){
    throw new InternalLogicErrorException();
  }
  foreach(var key in this.CurNest.CallInputAssigns.Keys){
    // Duplicates are detected by variable name key, not by declaration object, because two
    // distinct providers for the same pin would both pass Dictionary.Add.
    if(dproTgt.PVarnameKey==key.PVarnameKey){
      throw new ObjectEncodingException(this.InstructionPosition,Encode.FbcallUniquePinsI65,dproTgt.PVarname);
    }
  }

  this.CurNest.CallInputAssigns.Add(dproTgt,opSrc);
}

    }

    /// <summary>
    /// Checker for variable access instructions operations. 
    /// operations outside initialization do not point into locations, only reads and writes values.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    abstract internal class AbstractAccessChecker:AbstractOpstackChecker{
      protected AbstractDeclarationProvider GetDeclarationInObject(int nVarRef,IStringTable strtab,Reporter rep,DeclarationCursor dcurLocal){
// there was a free variable reference. handle error:
// variable must be known: must have a declaration in current SC context.
        var cursoclone= dcurLocal.GetNew();
        // A reference equal to ushort.MaxValue means no identifier was supplied, and it is
        // reported instead of being looked up.
        if(nVarRef==ushort.MaxValue){//i.e. 65535
          string stErrKey="L01aef_I35_I41_LMMIdentifierExpectedX";
          string stErrCompoRef="";
          this.InstructionError(stErrKey,stErrCompoRef);
          return null;
        }
// locate declaration or apply generic error object
        bool bFoundMatch= cursoclone.MoveToVarnameID(nVarRef,false);
        if(!bFoundMatch){
          string sVarInstruction=strtab.GetString(nVarRef);
          XIdentifier varident=new XIdentifier(sVarInstruction,dcurLocal.ContextObjectMetaInfo.ObjectName,dcurLocal.SignificantCharacters);
          Helper.ErrorInstructionOnUnknownNonblankVar(dcurLocal,this,nVarRef,varident,rep,new PositionProvider(this.InstructionPosition));
          return null;// Error handling will shut down the checker.
        }
        return cursoclone;
      }
      protected override void OnAddressing(SafetyCodeLevel level,VarOperand varop) {
        base.OnAddressing(level, varop);
        if(varop.DeclarationIfFound==null){
          if(!varop.OpReported){
            throw new InternalLogicErrorException();
          }
          return;
        }
// observe var usage restrictions - see membership for error handling delegates:
// there may be severe reasons to prohibit address access of a variable access.
// look up error coude and matching user action:
        string descErrCtxt;
// Some errors are in fact not specific to the call instruction op, as from error key "I22_L59_LMMXIsNoLocalY".
        if(RestrictAccess.NormalAssignableByScope(level,varop.DeclarationIfFound,out descErrCtxt)==Access.EForbidden){
          // In implicit code a forbidden address access is an encoding error; at other levels it
          // is a user error with the scope-specific key.
          if(level==SafetyCodeLevel.Implicit){
            throw new ObjectEncodingException(varop,Encode.ImplicitCodeLMMLValueForVarinout,varop.DeclarationIfFound.PVarname);
          }else{
            this.OperandError(varop,descErrCtxt , varop.DeclarationIfFound.PCompoElementRef,varop.DeclarationIfFound.PDisplayElementOf);
          }
        }
      }// OnAddressing  - LMM_ADR
      protected override void OnReading(SafetyCodeLevel level,VarOperand opSrc){
        base.OnReading(level,opSrc);
        if(opSrc.DeclarationIfFound==null){
          if(!opSrc.OpReported){
            throw new InternalLogicErrorException();
          }
          return;
        }
// permitted reader contexts is based on the notion of "abstract data flow direction", taking
//  PLCopen constraints into account as well
        var dproReferenced  = opSrc.DeclarationIfFound; // LMM_READ, fetch general abstract data flow direction
        string descErrCtxt;
        // Compiler-generated subscription variables bypass all read restrictions, including the
        // scope, FB-as-value and PLCopen checks.
        if(dproReferenced.PDefn.BaseScope== ScopeBase.VAR_SUB){
        // no base right or PLCopen constraints restriction is needed with comipler-generated subscriptions.
          return;
        }else if(RestrictAccess.ReadableByScope(opSrc.Readtype,dproReferenced,out descErrCtxt)==Access.EForbidden){
          this.MyAccessError(opSrc,descErrCtxt,dproReferenced);
        }else if(!dproReferenced.PIsElementary){// retrieve a non-mock FB
          this.OperandError(opSrc,"I40_FbInstanceXofYUsedAsValue",dproReferenced.PVarname,dproReferenced.PTypename);
        }else if(!Plcopen.PredeftypeAllowsVarUse(level,VarUse.OtherReadWrite,dproReferenced,dproReferenced.PTypeclass,out descErrCtxt)){
          this.OperandError(opSrc,descErrCtxt,dproReferenced.PVarname,dproReferenced.PTypename);
        }

      }// OnReading
      protected override void OnAssigning(SafetyCodeLevel level,AssignType assigntype,AbstractDeclarationProvider dproTgt,IOperand opSrc){
        base.OnAssigning(level,assigntype,dproTgt,opSrc);
        if(dproTgt==null)return;
        var posErrOp= this.InstructionPosition;
        // When there is no source operand, input-related errors point at the instruction itself.
        var posErrInput= opSrc!=null? ((IPositionProvider)new PositionProvider(opSrc.PPosition)) :posErrOp;

// STAGE 1: can we assign the data to a candidate target variable?
        string descErrCtxt;
        if(RestrictAccess.AssignableByScope(assigntype,level,dproTgt,out descErrCtxt
              )==Access.EForbidden){
          this.MyAccessError(posErrOp,descErrCtxt,dproTgt);
        }else if(    !dproTgt.PIsElementary
                  && dproTgt.PDefn.BaseScope!=ScopeBase.VAR_IN_OUT//by reference...
          ){
          this.UserError(posErrOp,"I71_I72_I73b_LMMXIsNoLValue",dproTgt.PVarname);
        }else{
          // Type checks in stage 2 need a valid source; an already reported operand is not checked
          // again, to avoid follow-up errors.
          if(opSrc==null || opSrc.OpReported){
            return;//no source, or error already in progress: stop handling...
          }
// STAGE 2: can we assign the data to the target variable?
        // The assignable entry type is "cross-checked" against the type of operand not to OpUse.
        // typesystem determines this compatibility by entry in matrix "PPredefinedtype",
        //  but these entries depend on SafetyCodeLevel "level"...
        //context: read off value => allow if input entry in table (from restrictAccess), or #constant input could default-init pin
          var varusage= (((assigntype==AssignType.CallInPin) && opSrc.IsConstantValue) 
            ? VarUse.CallInPinAssignDefaultInit
            : VarUse.OtherReadWrite
            );

          string descErrCtxtPlcopen;
          if(!Plcopen.PredeftypeAllowsVarUse(level,varusage,dproTgt,dproTgt.PTypeclass, out descErrCtxtPlcopen)){
            this.UserError(posErrOp,descErrCtxtPlcopen ,dproTgt.PVarname,dproTgt.PTypename);
          }

          if(dproTgt.PDefn.BaseScope==ScopeBase.VAR_IN_OUT){
          // select entry from matrix LMM_REFVARBYREFINOUT
            if(!opSrc.IsReferenceToVar){
              throw new ObjectEncodingException(posErrInput,Encode.ImplicitCodeLMMLValueForVarinout,dproTgt.PVarname);
            }
            if(!FlowRules.IsReferenceTypeMatch(opSrc,dproTgt)){
              throw new ObjectEncodingException(posErrInput,Encode.ImplicitCodeLMMInOutParamNotEqual,dproTgt.PVarname);
            }
            // By this point the source has passed the reference checks, so anything other than a
            // resolved and assignable variable operand is an inconsistency in the checker.
            if(!(opSrc is VarOperand)){
              throw new InternalLogicErrorException();
            }else if(((VarOperand)opSrc).DeclarationIfFound==null){
              throw new InternalLogicErrorException();
            }else if(RestrictAccess.NormalAssignableByScope( level,
                  ((VarOperand)opSrc).DeclarationIfFound,out descErrCtxt
                )==Access.EForbidden){
              throw new InternalLogicErrorException();
            }
          }else{
            // A value target must not receive an address; only the typeclasses are then compared
            // for assignability.
            if(opSrc.IsReferenceToVar){
              throw new ObjectEncodingException(posErrInput,Encode.ImplicitAdrUsedAsValue,dproTgt.PVarname);
            }
            // select entry from matrix LMM_VALVALASSIGNABLE
            if(!FlowRules.IsValueAssignableTo(opSrc.PTypeclass,dproTgt.PTypeclass)){
              this.UserError(posErrInput,"I80a_LMMTypeMismatchXtoY",opSrc.PTypename,dproTgt.PTypename);
            }
          }// LMM_VAR_INOUT
        }//LMM,assignStore
      }// OnAssigning



      private void MyAccessError(IPositionProvider pp,string errkeyElemXOfY,AbstractDeclarationProvider dpro){
      // Make uniform error texts for all sorts of element violations:
      // error codes in the order of state access base checking (LMM-ADR first in overriden OnAddressing()
      //    "LMMElementXofYWriteNotAccessibleHere"       > " state-ordered if CodeLevel==POU or FBCALL, else ordering by non-stack-based call nesting"
      //      "LMMElementXofYReadNotAccessibleHere",       "L22_L40_LMMElementXofYReadNotAccessibleHere"
      //      "LMMElementXofYWriteNotAccessibleHere",      "L22_L40_LMMElementXofYReadNotAccessibleHere"
      //      "LMMElementXofYNotAStaticParameter"          "I69_L19_L40_LMMElementXofYNotAStaticParameter"
      //    "LMMElementXofYNotAccessibleHereBasescope"   > " variable-kind based on scope"
      //      "LMMBaseXOfElementYRefNotAccessibleHere"     "L22_L41_LMMBaseXOfElementYRefNotAccessibleHere"
      //      "LMMBaseXOfElementYNotAccessibleHere",       "L19_L41_LMMBaseXOfElementYNotAccessibleHere"
      //    "LMM_DataTypeNotAllowedInPlcopen"            > " data type based on PLCopen"
            // "i46_PlcopenNotGlobalForY"
            // "i47_PlcopenVarnotglobalForWritesY"
      //
      // there were context-related restrictions on access:
        this.UserError(pp,errkeyElemXOfY,dpro.PCompoElementRef,dpro.PDisplayElementOf);
      // need to point to some additional position only if original declaration was from foreign FB context
        if(dpro.PAttribs.VarSubPositionInAggregateType!=null){
          this.ReportRelatedPos(dpro.PAttribs.VarSubPositionInAggregateType,"_seeReferredFbtype");
        }
      }// MyAccessError
    }//class
}//ns
