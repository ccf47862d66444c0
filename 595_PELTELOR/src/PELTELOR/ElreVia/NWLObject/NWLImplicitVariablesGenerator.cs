/*
 * Collects the implicit variables a network needs, recording each as an (action name, element id,
 * index) entry in the ImplicitVariablesList exposed through Vars. One public constructor scans an
 * instruction-list network line by line. A few flags and a parenthesis stack track whether a
 * loaded value is left unconsumed before a jump, return, call or the network end. The other public
 * constructor walks a box tree as its visitor, passing a top-level flag and the top-level
 * assignment down so each element knows whether it sits directly under the root. Both run the
 * private constructor first, and the list is complete once a constructor returns.
 */
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DocumentEngine;


using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.NWLObject
{
  #region NWLImplicitVariablesGenerator

  public class NWLImplicitVariablesGenerator : IBoxTreeVisitor4
  {
    /// <summary>
    /// True only until the first element below the root is visited; each visit method clears it
    /// before descending, so nested elements see false.
    /// </summary>
    private bool _bTopLevelElement;
    private INWLImplementationObject _implObj;
    /// <summary>
    /// Parenthesis stack for the IL scan; each entry saves the flags at an opening "(" so the
    /// matching ")" can restore them.
    /// </summary>
    private LStack<ILStackEntry> _stack = new LStack<ILStackEntry>();
    private ImplicitVariablesList _implVars = new ImplicitVariablesList(); 
    private string _stActionName;
    private bool _bTransition;
    /// <summary>
    /// Set by a top-level VisitAssign just before its right-hand side is visited, then read and
    /// cleared at once by VisitBox, so only a box that is the direct right-hand side of a top-level
    /// assignment sees it.
    /// </summary>
    private IBoxTreeAssign _ibtaTopLevel;

    public NWLImplicitVariablesGenerator(INetworkWithIL inwil, INWLImplementationObject implObj) : this(implObj)
    {
      // Replaces the name set by the private constructor: only an action owner keeps a name, its
      // meta object name, and any other owner gets null.
      if (_implObj != null && _implObj.OwnerObject != null && typeof(PELTELOR.ElreVia.ActionObject.IActionObject).IsAssignableFrom(_implObj.OwnerObject.GetType()))
        _stActionName = _implObj.OwnerObject.MetaObject.Name;
      else
        _stActionName = null;
      _implVars.RemoveAll();

      // A transition owner gets no implicit variables from IL, so the list stays empty.
      if (_implObj != null && _implObj.OwnerObject != null && typeof(PELTELOR.ElreVia.TransitionObject.ITransitionObject).IsAssignableFrom(_implObj.OwnerObject.GetType()))
        return;
      
      // bOnStack means a loaded value is pending, bBlockStart means that value has been stored or
      // otherwise used, bInCal means inside a call's parameter list, and bLastInFix means the
      // enclosing "(" followed an operator.
      bool bInCal = false;
      bool bOnStack = false;
      bool bBlockStart = false;
      bool bLastInFix = false;
      
      IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
      for (int iLine = 0; iLine < inwil.ILLineCount; iLine++)
      {
        IILStatement stmt = inwil.GetILLine(iLine);
        string stOp = String.Empty;
        string stOpd = String.Empty;
        if (stmt.Operator != null)
          stOp = stmt.Operator.ToUpperInvariant().Trim();
        if (stmt.Operand != null && stmt.Operand.OperandExpr != null)
          stOpd = stmt.Operand.OperandExpr.Trim();

        // A line with no operator, no operand text and no prefix changes no state.
        if (stOp == "" && (stmt.Operand == null || stmt.Operand.OperandExpr == null || stmt.Operand.OperandExpr.TrimEnd(new char[0]) == "") && (stmt.PreFix == null || stmt.PreFix.TrimEnd(new char[0]) == ""))
          continue;
        if (stOp == "LD" || stOp == "LDN")
        {
          bOnStack = true;
          bBlockStart = false;
        }
        else if (stOp == "ST" || stOp == "STN" || stOp == "S" || stOp == "R")
          bBlockStart = true;
        else if (stOp == "JMP" || stOp == "RET")
        {
          // An unconsumed value before an unconditional jump needs a hidden variable. For example,
          // LD a then JMP l adds one entry for the JMP line, while LD a, ST b, JMP l adds none
          // because ST set bBlockStart.
          if (bOnStack && !bBlockStart)
            _implVars.Add(_stActionName, stmt.Id, 0); //Nebenratio
          bBlockStart = false;
          bOnStack = false;
        }
        else if (stOp == "JMPC" || stOp == "JMPCN" || stOp == "RETC" || stOp == "RETCN")
        {
          bBlockStart = false;
          bOnStack = false;
        }
        else if (stOp == "CAL")
        {
          if (bOnStack && !bBlockStart)
            _implVars.Add(_stActionName, stmt.Id, 0); //Nebenratio
          bInCal = true;
          bBlockStart = false;
          bOnStack = false;
        }
        else if (stOp == "CALC" || stOp == "CALCN")
        {
          bInCal = true;
          bBlockStart = false;
          bOnStack = false;
        }
        else if (stmt.PreFix == ":=" || stmt.PreFix == "=>")
          ;
        else if (stmt.PreFix == ")")
        {
          if (_stack.Count > 0)
          {
            ILStackEntry ptd = _stack.Pop();
            // A non-empty string in the entry stands for true, so this restores the flags saved at
            // the matching "(".
            bOnStack = !String.IsNullOrEmpty(ptd.CurrentLine);
            bLastInFix = !String.IsNullOrEmpty(ptd.LastInFixOperator);
            bBlockStart = !String.IsNullOrEmpty(ptd.LastAssign);
          }
        }
        else if (stOp == "")
        {
          // A bare "(" saves the outer state, and the inner expression starts with a value on the
          // stack.
          if (stmt.PreFix == "(")
          {
            if (!bLastInFix)
              bOnStack = true;
            ILStackEntry e = new ILStackEntry(bOnStack ? "statement" : String.Empty, bLastInFix ? "lastinfix" : String.Empty,
                                              "-1", bBlockStart ? "assigned" : String.Empty, false);
            _stack.Push(e);
            bLastInFix = false;
            bOnStack = true;
            bBlockStart = false;
          }
          bOnStack = true;
        }
        else if (stOp.Length > 0)
        {
          // An operator with "(" saves the outer state together with the operator name; inside, a
          // value is pending only if the line has an operand.
          if (stmt.PreFix == "(")
          {
            if (!bLastInFix) //Nebenratio
              bOnStack = true;
            ILStackEntry e = new ILStackEntry(bOnStack ? "statement" : String.Empty, stOp,
                                              "-1", bBlockStart ? "assigned" : String.Empty, false);
            _stack.Push(e);
            bLastInFix = false;
            bOnStack = !String.IsNullOrEmpty(stOpd);
            bBlockStart = false;
          }
          else
          {
            bOnStack = true;
            // When the operator scans as an identifier token, the pending value counts as used and
            // later yields no entry.
            scanner.Initialize(stOp);
            IToken ptdop;
            if (scanner.GetNext(out ptdop) == TokenType.Identifier)
            {
              bBlockStart = bOnStack;
            }
          }
        }
        // A closing ")" while inside a call ends its parameter list and leaves no value pending.
        if (stmt.PostFix == ")")
        { //offene Funktion schließen
          if (bInCal)
          {
            bInCal = false;
            bBlockStart = false;
            bOnStack = false;
          }
        }
      }
      // A value still pending at the end gets one entry under the network's own id rather than a
      // line id.
      if (bOnStack && !bBlockStart)
        _implVars.Add(_stActionName, inwil.Id, 0); //Nebenratio
    }

    public NWLImplicitVariablesGenerator(IBoxTree ibt, INWLImplementationObject implObj) : this(implObj)
    {
      _bTopLevelElement = true;
      _ibtaTopLevel = null;
      _implVars.RemoveAll();
      // The root starts as the top-level element with no top-level assignment, and the tree then
      // calls back the visit methods below.
      ibt.Visit(this);
    }

    private NWLImplicitVariablesGenerator(INWLImplementationObject implObj)
    {
      _implObj = implObj;
      if (implObj != null && implObj.OwnerObject != null)
      {
        bool editAddress, forceVar, forceVarEditable;
        // Fills _stActionName and _bTransition from the owner; the other outputs are ignored.
        // Without an owner both keep their defaults.
        AdIdentifyObject.GetObjectType(implObj.OwnerObject, out _stActionName, out _bTransition, out editAddress, out forceVar, out forceVarEditable);
      }
    }
    
    public ImplicitVariablesList Vars
    {
      get
      {
        return _implVars;
      }
    }

    #region IBoxTreeVisitor2 Members

    public void VisitOperand(IBoxTreeOperand ibto)
    {
    }

    /// <summary>
    /// If the box has EN, that input is item 0 and is visited first, so the later input loops start
    /// at index 1.
    /// </summary>
    public void VisitBox(IBoxTreeBox ibtb)
    {
      IBoxTree[] items = ibtb.InputItemList;
      IOperand[] outputs = ibtb.Outputs.List;
      bool topLevel = _bTopLevelElement;
      IBoxTreeAssign assign = _ibtaTopLevel;
      _ibtaTopLevel = null;
      bool opLikeCall = Common.OperatorLikeCall(ibtb);
      bool bNotOperator = ibtb.CallType == Operator.none;
      bool opEn = Common.GetEnByPropertyOrParam(ibtb);
      bool opEno = Common.GetEnoByPropertyOrParam(ibtb);
      
      bool bHasEnoAndNoJump = opEn && opEno;
      int i = 0;


      // Applies only to the direct right-hand side of a top-level assignment that has EN but no
      // ENO, is not a comparison, and only within the compiler version range the helper checks.
      if ((Common.CompilerVersionInVersionsRangeB() && assign != null) && opEn && !opEno && !Common.IsComparisonOperator(ibtb))
      {
        //versteckte Variable auf Top-Level ohne Outputs bei FBs
        _implVars.Add(_stActionName, ibtb.Id, 0);
      }

      if (opEn)
      {
        i = 1;
        _bTopLevelElement = false;
        items[0].Visit(this);
      }
      
      int? mainOutputIndex = Common.GetBoxMainOutputIndex(ibtb);

      // With both EN and ENO, each missing output after the first adds one entry with the box id,
      // so two missing outputs add two.
      if (bHasEnoAndNoJump)
      {
        for (int j = 1; j < outputs.Length; j++)
        {
          if (outputs[j] == null)
          { //wird am anderen OP/FB gemacht
            _bTopLevelElement = false;
            _implVars.Add(_stActionName, ibtb.Id, 0);
          }
        }
      }

      // At top level a box with EN or ENO gets an entry; both branches add the same entry.
      if (topLevel)
      {
        if (opEno)
        { //implvar bei EN und ENO
          _implVars.Add(_stActionName, ibtb.Id, 0);
        }
        else if (opEn && !opEno)
        {
          _implVars.Add(_stActionName, ibtb.Id, 0);
        }
      }
      if ((opLikeCall && Common.GetOperator(ibtb) != null) || bNotOperator)
      { //einen FB durchschreiten oder op mit ein ausgang, mit zweitem ausgang jump
        bool emptyOutps = Common.IsEmptyOperand(outputs, true);
        // A top-level box whose outputs are all empty needs a hidden variable for its result,
        // except a Jmpc call.
        if (topLevel && emptyOutps)
        {
          _bTopLevelElement = false;
          if (ibtb.CallType != Operator.Jmpc)
            _implVars.Add(_stActionName, ibtb.Id, 0);
        }
        if (bHasEnoAndNoJump && ibtb.Outputs.List.Length > 1)
        {
          IOperand ibto = ibtb.Outputs.List[1];
          if (ibto != null)
          {
            // A second output that is blank or a "?" placeholder gets an entry under that output's
            // own id.
            if (ibto.OperandExpr.Trim().StartsWith("?") || ibto.OperandExpr.Trim() == "")
            {
              _implVars.Add(_stActionName, ibto.Id, 0); //Nebenratio
            }
          }
        }

        // Unlike the later path, this visits blank operand inputs too.
        for (int outp = i; outp < items.Length; outp++)
          items[outp].Visit(this); //zweigeben

        return;
      }
      else
        _bTopLevelElement = false;

      if (bHasEnoAndNoJump && ibtb.Outputs.List.Length > 1)
      {
        if (ibtb.CallType == Operator.jcn || ibtb.CallType == Operator.jc)
        {
          IOperand ibto = ibtb.Outputs.List[1];
          if (ibto != null && ibto.OperandExpr.Trim().StartsWith("?"))
          {
            _implVars.Add(_stActionName, ibto.Id, 0); //Nebenratio
          }
        }
      }

      // For a conditional jump whose main output is not the first, the entry carries the main
      // output index instead of 0.
      if (mainOutputIndex != null && mainOutputIndex > 0)
      {
        if (ibtb.CallType == Operator.jcn || ibtb.CallType == Operator.jc) //Jump=>Opcode ohne Box-Zeichnung
        {
          _implVars.Add(_stActionName, ibtb.Id, mainOutputIndex.Value); //Nebenratio
        }
      }

      for (int outp = i; outp < items.Length; outp++)
      {
        IBoxTreeOperand bto = items[outp] as IBoxTreeOperand;
        // Visits non-null non-operand inputs and operand inputs that have text; null items and
        // blank operands are skipped, because && binds before ||.
        if (items[outp] != null && bto == null || bto != null && bto.Operand.OperandExpr.Trim().Length != 0)
          items[outp].Visit(this);
      }
    }

    public void VisitAssign(IBoxTreeAssign ibta)
    {
      bool bHasBrotherVars = _bTopLevelElement;
      if (_bTopLevelElement)
        _bTopLevelElement = false;
      IOperand[] outputs = ibta.Outputs.List;
      if (outputs != null)
      {
        // A top-level assignment with a single output adds no entry for itself; a nested one, or
        // one with several outputs, does.
        if (outputs.Length > 1 || !bHasBrotherVars)
          _implVars.Add(_stActionName, ibta.Id, 0);    // second output is always an implicit definition //Nebenratio

        for (int i = 0; i < outputs.Length; i++)
        {
          IOperand ibto = outputs[i];
          // Return and jump outputs never get an entry, even when blank.
          if (ibto.Flags.Return || ibto.Flags.Jump)
            continue; //nicht den Ausgang des Dem und Mux nehmen
          // Each blank or "?" output gets an entry with its position as the index.
          if (ibto.OperandExpr.Trim().StartsWith("?") || ibto.OperandExpr.Trim() == "")
            _implVars.Add(_stActionName, ibto.Id, i); //Nebenratio
        }
      }
      // Only a top-level assignment hands itself on to the box on its right-hand side.
      if (bHasBrotherVars)
        _ibtaTopLevel = ibta;
      else
        _ibtaTopLevel = null;

      ibta.RValue.Visit(this);
    }

    public void VisitDemux(IBoxTreeDemux ibtdm)
    {
      _bTopLevelElement = false;
      _ibtaTopLevel = null;
      if (ibtdm.Input != null)
        ibtdm.Input.Visit(this);
    }

    public void VisitMux(IBoxTreeMux ibtm)
    {
    }

    #endregion

    #region IBoxTreeVisitor3 Members

    public void Visit(IBoxTreeTerminator ibtt)
    {
    }
    #endregion

    #region IBoxTreeVisitor4 Members

    /// <summary>
    /// The input is visited first as non-top-level. If the parallel itself was top-level, it then
    /// gets one entry, and every branch tree is visited afterwards, also as non-top-level.
    /// </summary>
    public void Visit(IBoxTreeParallel ibtp)
    {
      bool bForceDem = _bTopLevelElement;
      _ibtaTopLevel = null;
      _bTopLevelElement = false;
      if (ibtp.Input != null)
        ibtp.Input.Visit(this);
      if (bForceDem)
        _implVars.Add(_stActionName, ibtp.Id, 0); //Demunicator am Anfang //Nebenratio
      foreach (IBoxTree ibt in ibtp.Trees)
        ibt.Visit(this);
    }
    #endregion
  }
  #endregion
}
