/*
 * Walks a box tree as a visitor and appends hidden declarations of the implicit variables the tree
 * needs to a shared string builder. These cover R_TRIG/F_TRIG instances for edge-flagged items and
 * pins, EN and ENO helpers for boxes, demux buffers, and in/out variables for parallel branches.
 * All the work runs in the constructor, which first classifies the owner object and then visits
 * the tree. _bFirst is copied from the caller's ref flag and written back, so the VAR or VAR_STAT
 * header with {implicit on} is emitted only before the first declaration, even across several
 * providers. Names carry the action name as a prefix whenever the owner yields one.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.NWLObject
{
  ///<exclude/> 
  public class NWLLanguageImplicitDeclarationProvider : IBoxTreeVisitor4
  {
    #region private members

    private LStringBuilder _stringbuilder;

    /// <summary>
    /// True until something is declared; each declaring path opens the section only while it is
    /// true and then clears it.
    /// </summary>
    private bool _bFirst;

    private IObject _ownerObject;
    private string _stActionName;
    private bool _bTransition;
    private bool _bPouMethod;
    private bool _bPropertyAccessor;
    private bool _bFunction;
    private bool _bParentObjectIsFunctionBlock;
    private bool _bAction;
    private bool _bInstanceVarAttributeDeclared;

    /// <summary>
    /// True until the first box, assign or parallel is visited; no element after that counts as top
    /// level.
    /// </summary>
    private bool _bTopLevelElement;
    /// <summary>
    /// Set only while visiting the right side of the top-level assign, so a box directly under it
    /// still counts as top level for the EN declaration.
    /// </summary>
    private IBoxTreeAssign _ibtaTopLevel;

    #endregion

    #region public methods

    /// <summary>
    /// bFirst is written back after the visit so that later providers writing into the same builder
    /// do not repeat the section header.
    /// </summary>
    public NWLLanguageImplicitDeclarationProvider(LStringBuilder stringbuilder, IBoxTree ibt,
                                                  IObject owner, ref bool bFirst)
    {
      _stringbuilder = stringbuilder;
      _ownerObject = owner;
      _bInstanceVarAttributeDeclared = false;
      _bTopLevelElement = true;
      _ibtaTopLevel = null;
      _stActionName = null;

      IAdapterFormatCheck ifc = new AdapterFormatCheck();
      // With a null owner every flag stays false and the action name stays null, so declarations
      // get plain names and only the 'hide' attribute.
      if (owner != null)
      {
        Guid guidobject = owner.MetaObject.ObjectGuid;
        int nProjectHandle = owner.MetaObject.ProjectHandle;
        ifc.Initialize(nProjectHandle, guidobject);
        AdIdentifyObject.GetObjectType(owner, out _stActionName, out _bTransition, out _bPouMethod,
                                       out _bPropertyAccessor, out _bAction);
        _bFunction = AdIdentifyObject.IsPOUFunction(owner);
        // The function block parent check is made only for these three kinds; for any other owner
        // the flag stays false.
        if (_bTransition || _bPouMethod || _bPropertyAccessor)
        {
          _bParentObjectIsFunctionBlock = AdIdentifyObject.IsMyParentAFunctionBlock(owner);
        }
      }
      _bFirst = bFirst;
      ibt.Visit(this);
      bFirst = _bFirst;
    }

    private void DeclareTrigger(IBoxTree ibt)
    {
      if (ibt.Flags.Rtrig || ibt.Flags.Ftrig)
      {
        // A method, transition or accessor whose parent is not a function block opens a VAR_STAT
        // section instead of VAR.
        if (!_bParentObjectIsFunctionBlock && (_bPouMethod || _bTransition || _bPropertyAccessor))
        {
          if (_bFirst)
          {
            _stringbuilder.Append("VAR_STAT\r\n\t{implicit on}\r\n");
          }
        }
        else if (_bFirst)
        {
          _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
        }
        string atribute = "{attribute 'hide'} ";

        if (_ownerObject != null)
        {
          // Trace: a method gets 'instancevar' only under a function block; a non-function
          // accessor or transition also gets it only under a function block; any other owner gets
          // just 'hide'.
          if (_bPouMethod)
          {
            if (_bParentObjectIsFunctionBlock)
            {
              atribute = atribute + "{attribute 'instancevar'} ";
              _bInstanceVarAttributeDeclared = true;
            }
          }
          else if (!_bFunction)
          {
            if (_bPouMethod || _bPropertyAccessor || _bTransition)
            {
              if (_bParentObjectIsFunctionBlock || (!_bPropertyAccessor && !_bTransition))
              {
                atribute = atribute + "{attribute 'instancevar'} ";
                _bInstanceVarAttributeDeclared = true;
              }
            }
          }
        }
        string stTypeVarName;
        string stType;
        if (ibt.Flags.Rtrig)
        {
          stTypeVarName = "_RT";
          stType = "R_TRIG";
        }
        else
        {
          stTypeVarName = "_FT";
          stType = "F_TRIG";
        }
        // Example: an R_TRIG item with Id 7 becomes "__RT7 : R_TRIG", or "__A__RT7" when the
        // action name is "A".
        if (string.IsNullOrEmpty(_stActionName))
        {
          _stringbuilder.Append("\t" + atribute + "_" + stTypeVarName + ((INWLItem)ibt).Id.ToString() +
                                " : " + stType + ";\r\n");
        }
        else
        {
          _stringbuilder.Append("\t" + atribute + "__" + _stActionName + "_" + stTypeVarName + 
                              ((INWLItem)ibt).Id.ToString() + " : " + stType + ";\r\n");
        }
        _bFirst = false;
      }
    }
    
    /// <summary>
    /// Per-pin variant; an index at or past the end of InputFlags declares nothing. Example: box Id
    /// 7 with F_TRIG on pin 2 becomes "__FT7_2 : F_TRIG".
    /// </summary>
    private void DeclareTrigger(IBoxTreeBox6 ibtb, int nInputPinIndex)
    {
      if (ibtb == null)
      {
        throw new ArgumentNullException("ibtb");
      }
      if (nInputPinIndex < ibtb.InputFlags.Length)
      {
        IFlags2 flags = ibtb.InputFlags[nInputPinIndex];
        if (flags.Rtrig || flags.Ftrig)
        {
          if (!_bParentObjectIsFunctionBlock && (_bPouMethod || _bTransition || _bPropertyAccessor))
          {
            if (_bFirst)
            {
              _stringbuilder.Append("VAR_STAT\r\n\t{implicit on}\r\n");
            }
          }
          else if (_bFirst)
          {
            _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
          }
          string atribute = "{attribute 'hide'} ";
          if (_ownerObject != null)
          {
            // Unlike the overload above, a method gets 'instancevar' here whatever its parent is.
            // The check below then gives it only to an accessor or a transition whose parent is
            // a function block.
            if (_bPouMethod)
            {
              atribute = atribute + "{attribute 'instancevar'} ";
              _bInstanceVarAttributeDeclared = true;
            }
            else if (!_bFunction)
            {
              if (_bPouMethod || _bPropertyAccessor || _bTransition)
              {
                if (_bParentObjectIsFunctionBlock || (!_bPropertyAccessor && !_bTransition))
                {
                  atribute = atribute + "{attribute 'instancevar'} ";
                  _bInstanceVarAttributeDeclared = true;
                }
              }
            }
          }
          string stTypeVarName;
          string stType;
          if (flags.Rtrig)
          {
            stTypeVarName = "_RT";
            stType = "R_TRIG";
          }
          else
          {
            stTypeVarName = "_FT";
            stType = "F_TRIG";
          }
          if (string.IsNullOrEmpty(_stActionName))
          {
            _stringbuilder.Append("\t" + atribute + "_" + stTypeVarName + ((INWLItem)ibtb).Id.ToString() + "_" 
                                  + nInputPinIndex.ToString() + " : " + stType + ";\r\n");
          }
          else
          {
            _stringbuilder.Append("\t" + atribute + "__" + _stActionName + "_" + stTypeVarName +
                                  ((INWLItem)ibtb).Id.ToString() + "_" + nInputPinIndex.ToString() +
                                  " : " + stType + ";\r\n");
          }
          _bFirst = false;
        }
      }
    }

    #endregion


    #region IBoxTreeVisitor2 Members

    public void VisitOperand(IBoxTreeOperand ibto)
    {
      DeclareTrigger(ibto);
    }

    /// <summary>
    /// Saves the top-level state, then clears _ibtaTopLevel so boxes nested under this one are no
    /// longer seen as top level.
    /// </summary>
    public void VisitBox(IBoxTreeBox ibtb)
    {
      IBoxTree[] inputItemList = ibtb.InputItemList;
      bool bTopLevelElement = _bTopLevelElement;
      IBoxTreeAssign ibtaTopLevel = _ibtaTopLevel;
      _ibtaTopLevel = null;

      DeclareTrigger(ibtb);
      bool en = Common.GetEnByPropertyOrParam(ibtb);
      bool eno = Common.GetEnoByPropertyOrParam(ibtb);
      // A __LAZY EN helper is declared only when the compiler version is in range, EN is on, ENO
      // is off, the box is not a comparison, and the box is top level or sits directly under the
      // top-level assign.
      if (Common.CompilerVersionInVersionsRangeB() && en && !eno && !Common.IsComparisonOperator(ibtb) && 
            (ibtaTopLevel != null || bTopLevelElement))
      {
        if (_bFirst)
        {
          _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
        }
        _stringbuilder.Append("\t{attribute 'hide'} ");
        if (_stActionName != null)
        {
          _stringbuilder.Append("__" + _stActionName);
        }
        _stringbuilder.Append("__EN");
        _stringbuilder.Append(((INWLItem)ibtb).Id.ToString());
        _stringbuilder.Append(" : __LAZY;\r\n");
        _bFirst = false;
      }
      // A box with ENO always gets a BOOL named from Common.EnEno and its Id, whatever the
      // compiler version.
      if (eno) 
      {
        if (_bFirst)
        {
          _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
        }
        if (_stActionName != null)
        {
          _stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + Common.EnEno +
                                ((INWLItem)ibtb).Id.ToString() + " : BOOL;\r\n");
        }
        else
        {
          _stringbuilder.Append("\t{attribute 'hide'} " + Common.EnEno +
                                ((INWLItem)ibtb).Id.ToString() + " : BOOL;\r\n");
        }
        _bFirst = false;
      }
      _bTopLevelElement = false;

      // Each input pin is checked, and each edge-flagged pin gets its own trigger through the
      // per-pin overload.
      IBoxTreeBox6 ibtb6 = ibtb as IBoxTreeBox6;
      for (int nPinIndex = 0; nPinIndex < ibtb6.InputFlags.Length; nPinIndex++)
      {
        IFlags2 flags = ibtb6.InputFlags[nPinIndex];
        if (flags.Rtrig || flags.Ftrig)
        {
          DeclareTrigger(ibtb6, nPinIndex);
        }
      }


      // Children are visited after this box's own declarations, so the output lists parents before
      // their inputs.
      for (int i = 0; i < inputItemList.Length; i++)
      {
        inputItemList[i].Visit(this);
      }
    }

    /// <summary>
    /// Only an assign reached while _bTopLevelElement is still set records itself as the top-level
    /// assign.
    /// </summary>
    public void VisitAssign(IBoxTreeAssign ibta)
    {
      bool bTopLevelElement = _bTopLevelElement;
      if (_bTopLevelElement)
      {
        _bTopLevelElement = false;
      }

      DeclareTrigger(ibta);
      if (bTopLevelElement)
      {
        _ibtaTopLevel = ibta;
      }
      else
      {
        _ibtaTopLevel = null;
      }
      ibta.RValue.Visit(this);
    }

    /// <summary>
    /// A demux with an input gets a "__B&lt;VarId&gt;" __LAZY buffer before its input is visited;
    /// without an input it declares nothing. Only the input is walked.
    /// </summary>
    public void VisitDemux(IBoxTreeDemux ibtdm)
    {
      _ibtaTopLevel = null;

      if (ibtdm.Input != null)
      {
        if (_bFirst)
        {
          _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
        }
        if (string.IsNullOrEmpty(_stActionName))
        {
          _stringbuilder.Append("\t{attribute 'hide'} __B" + ibtdm.VarId.ToString() + " : __LAZY;\r\n");
        }
        else
        {
          _stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__B" + ibtdm.VarId.ToString() + " : __LAZY;\r\n");
        }
        _bFirst = false;
        ibtdm.Input.Visit(this);
      }
    }


    /// <summary>
    /// Mux nodes and terminators declare nothing and do not descend further.
    /// </summary>
    public void VisitMux(IBoxTreeMux ibtm)
    {
    }

    public void Visit(IBoxTreeTerminator ibtt)
    {
    }

    /// <summary>
    /// Clears both top-level markers, so no box inside a parallel gets the EN helper.
    /// </summary>
    public void Visit(IBoxTreeParallel ibtp)
    {
      _ibtaTopLevel = null;
      _bTopLevelElement = false;

      if (ibtp.Input != null)
      {
        ibtp.Input.Visit(this);
      }

      // Runs a separate analyzer on each branch and stops at the first branch that has a callable
      // box; only then are P_IN/P_OUT declared.
      bool bAtLeastOnePathContainsBox = false;
      foreach (IBoxTree ibt in ibtp.Trees)
      {
        NWLItemBoxedAnalyzer nwlibAnalyzer = new NWLItemBoxedAnalyzer();
        ibt.Visit(new NWLItemVisitor(nwlibAnalyzer));
        if (nwlibAnalyzer.HasCallableBox)
        {
          bAtLeastOnePathContainsBox = true;
          break;
        }
      }
      if (bAtLeastOnePathContainsBox)
      {
        if (_bFirst)
        {
          _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
        }
        if (string.IsNullOrEmpty(_stActionName))
        {
          _stringbuilder.Append("\t{attribute 'hide'} __P_IN" + ((INWLItem)ibtp).Id.ToString() + " : __LAZY;\r\n");
          _stringbuilder.Append("\t{attribute 'hide'} __P_OUT" + ((INWLItem)ibtp).Id.ToString() + " : __LAZY;\r\n");
        }
        else
        {
          _stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__P_IN" + ((INWLItem)ibtp).Id.ToString() + " : __LAZY;\r\n");
          _stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__P_OUT" + ((INWLItem)ibtp).Id.ToString() + " : __LAZY;\r\n");
        }
        _bFirst = false;
      }

      // The branches are visited with this provider after the parallel's own variables are
      // declared.
      foreach (IBoxTree ibt in ibtp.Trees)
      {
        ibt.Visit(this);
      }
    }

    #endregion



    #region public properties

    /// <summary>
    /// Becomes true once any trigger receives 'instancevar' and is never reset.
    /// </summary>
    public bool AttributeInstanceVarDeclared
    {
      get
      {
        return _bInstanceVarAttributeDeclared;
      }
    }

    #endregion
  }
}
