/*
 * Writes the hidden implicit helper-variable declarations that a network's box tree needs into a
 * shared LStringBuilder, as lines of a "VAR {implicit on}" section. The constructor reads the
 * owner's kind (action name, method, property accessor, transition, function) and then walks the
 * given tree at once, with this object as the visitor. Operands, assigns, boxes, box input pins,
 * demuxes and parallels each add their own variables: R_TRIG/F_TRIG instances, __LAZY EN, demux
 * and parallel helpers, and BOOL ENO flags. The compiler version picks the name layout and whether
 * an 'instancevar' attribute is added. _bFirst carries across all of these calls so the VAR header
 * is written once, before the first declaration.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>Provide variable declaration addition based on IBoxTree visiting.</summary>
    public class NWLLanguageImplicitDeclarationProvider : IBoxTreeVisitor4
    {
        #region construction

        /// <summary>Correctly initialize the visitor.</summary>
        ///
        /// <param name="stringbuilder">a string builder to append data</param>
        /// <param name="ibt">a tree item to visit</param>
        /// <param name="owner">interface pointer to owner of <paramref name="ibt" /></param>
        /// <param name="bFirst">indicates if this is the first declaration</param>
        public NWLLanguageImplicitDeclarationProvider(LStringBuilder stringbuilder, IBoxTree ibt, IObject owner, ref bool bFirst)
        {
            _stringbuilder = stringbuilder;
            _ownerObject = owner;
            _bInstanceVarAttributeDeclared = false;
            // Starts true so that the first box reached directly, with no enclosing assign, counts
            // as the top-level element for the EN rule in VisitBox.
            _bTopLevelElement = true;
            _ibtaTopLevel = null;
            _stActionName = null;

            IAdapterFormatCheck adapterCheck = new AdapterFormatCheck();

            if (owner != null)
            {
                var pouGuid = owner.MetaObject.ObjectGuid;
                var nProjHandle = owner.MetaObject.ProjectHandle;

                adapterCheck.Initialize(nProjHandle, pouGuid);


                 // Fills the action name and the transition, method and property-accessor flags
                 // from the owner. With no owner they stay null and false, and _ownerObject being
                 // null also stops any 'instancevar' attribute from being added.
                 AdIdentifyObject.GetObjectType(owner, out _stActionName, out _bTransition, out _bPouMethod, out _bPropertyAccessor);
                _bFunction = AdIdentifyObject.IsPOUFunction(owner);
            }

            // The whole traversal runs inside the constructor. bFirst is copied in and written
            // back, so a caller emitting several trees into one VAR block gets the header only
            // once across them. AttributeInstanceVarDeclared is final as soon as construction
            // returns.
            _bFirst = bFirst;
            ibt.Visit(this);
            bFirst = _bFirst;
        }

        #endregion construction

        #region DeclareTrigger

        ///  <summary>Declare AP-automatically supplied TRIGGER declarations.</summary>
        ///
        /// <param name="ibt">an operand that may require AP-generated variables</param>
        private void DeclareTrigger(IBoxTree ibt)
        {
            // Only operands flagged for rising or falling edge detection need a trigger instance.
            // Other operands add nothing and leave _bFirst unchanged.
            if (ibt.Flags.Rtrig || ibt.Flags.Ftrig)
            {
                // The header opens the section only before the first declaration of the whole run.
                // This class never writes a closing line for it.
                if (_bFirst)
                {
                    _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
                }

                string stAttribute = "{attribute 'hide'} ";

                if (_ownerObject != null)
                {
                    if (_bPouMethod)
                    {
                        if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
                        {
                            stAttribute += "{attribute 'instancevar'} ";
                            _bInstanceVarAttributeDeclared = true;
                        }
                    }
                    else if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30))
                    {
                        if(_bFunction)
                        {
                        }
                        else if (_bPouMethod || _bPropertyAccessor || _bTransition)
                        {
                            stAttribute += "{attribute 'instancevar'} ";
                            _bInstanceVarAttributeDeclared = true;
                        }
                    }
                }

                string stRT_FT;
                string stR_F_TRIG;

                // Rising edge takes precedence, so an operand flagged both ways gets one R_TRIG
                // and no F_TRIG.
                if (ibt.Flags.Rtrig)
                {
                    stRT_FT = "_RT";
                    stR_F_TRIG = "R_TRIG";
                }
                else
                {
                    stRT_FT = "_FT";
                    stR_F_TRIG = "F_TRIG";
                }

                if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
                {
                    if (string.IsNullOrEmpty(_stActionName))
                    {
                        _stringbuilder.Append(
                            "\t" + stAttribute + "_" + stRT_FT + ibt.Id.ToString() + " : " + stR_F_TRIG + ";\r\n");
                    }
                    else
                    {
                        _stringbuilder.Append(
                            "\t" + stAttribute + "__" + _stActionName + "_" + stRT_FT + ibt.Id.ToString() + " : " +
                            stR_F_TRIG + ";\r\n");
                    }
                }
                else
                {
                    string stActionPart = string.IsNullOrEmpty(_stActionName) ? string.Empty : "_" + _stActionName;

                    if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
                    {
                        stRT_FT = "_" + stRT_FT;
                    }

                    _stringbuilder.Append(
                        "\t" + stAttribute + stRT_FT + ibt.Id.ToString() + stActionPart + " : " + stR_F_TRIG + ";\r\n");
                }

                _bFirst = false;
            }
        }

        ///  <summary>Declare AP-automatically supplied TRIGGER declarations.</summary>
        ///
        /// <param name="ibtb">a box whose input pin may require AP-generated trigger variables</param>
        /// <param name="nInputPinIndex">an existing index of an operand's input pin</param>
        private void DeclareTrigger(IBoxTreeBox6 ibtb, int nInputPinIndex)
        {
            // Checks the box only. A pin index at or past the end of InputFlags is ignored without
            // a declaration.
            if (ibtb == null)
            {
                throw new ArgumentNullException("ibtb");
            }

            if (nInputPinIndex < ibtb.InputFlags.Length)
            {
                IFlags2 flags = ibtb.InputFlags[nInputPinIndex];

                if (flags.Rtrig || flags.Ftrig)
                {
                    if (_bFirst)
                    {
                        _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
                    }
                
                    string stAttribute = "{attribute 'hide'} ";

                    if (_ownerObject != null)
                    {
                        // Unlike the operand overload, a method here gets 'instancevar' without a
                        // compiler-version check.
                        if (_bPouMethod)
                        {
                            stAttribute += "{attribute 'instancevar'} ";
                            _bInstanceVarAttributeDeclared = true;
                        }
                        else if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30))
                        {
                            if(_bFunction)
                            {
                            }
                            else if (_bPouMethod || _bPropertyAccessor || _bTransition)
                            {
                                stAttribute += "{attribute 'instancevar'} ";
                                _bInstanceVarAttributeDeclared = true;
                            }
                        }
                    }

                    string stRT_FT;
                    string stR_F_TRIG;

                    if (flags.Rtrig)
                    {
                        stRT_FT = "_RT";
                        stR_F_TRIG = "R_TRIG";
                    }
                    else
                    {
                        stRT_FT = "_FT";
                        stR_F_TRIG = "F_TRIG";
                    }

                    if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
                    {
                        if (string.IsNullOrEmpty(_stActionName))
                        {
                            // The pin index is part of the name so that several edge-triggered
                            // pins on one box stay distinct. For example, box 7, pin 2, falling
                            // edge gives "__FT7_2 : F_TRIG".
                            _stringbuilder.Append("\t" + stAttribute + "_" + stRT_FT + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString() + " : " + stR_F_TRIG + ";\r\n");
                        }
                        else
                        {
                            _stringbuilder.Append("\t" + stAttribute + "__" + _stActionName + "_" + stRT_FT + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString() + " : " + stR_F_TRIG + ";\r\n");
                        }
                    }
                    else
                    {
                        string stActionPart = string.IsNullOrEmpty(_stActionName) ? string.Empty : "_" + _stActionName;

                        if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
                        {
                            stRT_FT = "_" + stRT_FT;
                        }

                        _stringbuilder.Append("\t" + stAttribute + stRT_FT + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString() + stActionPart + " : " + stR_F_TRIG + ";\r\n");
                    }

                    _bFirst = false;
                }
            }
        }

        #endregion DeclareTrigger

        #region IBoxTreeVisitor interface implementation

        /// <summary>Visit box tree object with operand content.</summary>
        ///
        /// <param name="ibto">interface pointer to operand of visited network item.</param>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
	        DeclareTrigger(ibto);
        }

        /// <summary>Visit box tree object with box content.</summary>
        ///
        /// <param name="ibtb">interface pointer to box of visited network item.</param>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            // The inputs, the top-level flag and the remembered assign are read before any state
            // changes. _ibtaTopLevel is then cleared so that only the box directly under a
            // top-level assign sees it, not boxes nested below.
            IBoxTree[] ainputsRecursion = ibtb.InputItemList;
            bool _bTopLevelElement2 = _bTopLevelElement;
            IBoxTreeAssign ibtaTopLevel2 = _ibtaTopLevel;
            _ibtaTopLevel = null;

            // Edge flags on the box's own output are handled like an operand's.
            DeclareTrigger(ibtb);

            bool bEnUsed = Common.GetEnByPropertyOrParam(ibtb);
            // In the EN test below, '|' binds tighter than '&&', so the last two terms form one
            // clause: the box follows a top-level assign or is itself the top-level element.
            // Together with the compiler-range check, EN must be used without ENO and the box must
            // not be a comparison operator.
            bool bEnoUsed = Common.GetEnoByPropertyOrParam(ibtb);

            // Comparison operators get no implicit EN declaration.
            if (Common.CompilerVersionInVersionsRangeB() && bEnUsed && !bEnoUsed && !Common.IsComparisonOperator(ibtb) && ibtaTopLevel2 != null | _bTopLevelElement2)
            {
                if (_bFirst)
                {
                    _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
                }
                // The action prefix is written whenever the action name is non-null. Box 5 in
                // action Act gives "__Act__EN5 : __LAZY".
                _stringbuilder.Append("\t{attribute 'hide'} ");
                if (_stActionName != null)
                    _stringbuilder.Append("__" + _stActionName);
                _stringbuilder.Append("__EN" + ibtb.Id.ToString() + " : __LAZY;\r\n");
                _bFirst = false;
            }

            if (bEnoUsed)
            {
                if (_bFirst)
	                {
		                _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
	                }
                if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
                {
                    if (_stActionName != null)
                        _stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + Common.EnEno + ibtb.Id.ToString() + " : BOOL;\r\n");
                    else
                        _stringbuilder.Append("\t{attribute 'hide'} " + Common.EnEno + ibtb.Id.ToString() + " : BOOL;\r\n");
                }
                else
                {
                    if (_stActionName != null)
	                {
		                _stringbuilder.Append("\t{attribute 'hide'} " + Common.EnEno + ibtb.Id.ToString() +
			                "_" + _stActionName + " : BOOL;\r\n");
	                }
	                else
	                {
		                _stringbuilder.Append("\t{attribute 'hide'} " + Common.EnEno +
			                ibtb.Id.ToString() + " : BOOL;\r\n");
	                }
                }
                _bFirst = false;
            }

            // Everything reached below this box, including its inputs, is no longer top level.
            _bTopLevelElement = false;

            if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) ||
                _3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 40) && !_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
            {
                // support for operators
                IBoxTreeBox6 ibtb6 = ibtb as IBoxTreeBox6;
                // This loop expects the box to implement IBoxTreeBox6 so that its input pin flags
                // can be read.
                for (int nI = 0; nI < ibtb6.InputFlags.Length; nI++)
                {
                    IFlags2 flags = ibtb6.InputFlags[nI];
                    if (flags.Rtrig || flags.Ftrig)
                    {
                        DeclareTrigger(ibtb6, nI);
                    }
                }
            }

            // continue visitation
            for (int nI = 0; nI < ainputsRecursion.Length; ++nI)
            {
                // Recursion uses the input list read at the start. Child declarations therefore
                // follow this box's own lines in the output.
                ainputsRecursion[nI].Visit(this);
            }
        }

        /// <summary>Receiving visitor (double dispatch occurs right when 1st materialized).</summary>
        ///
        /// <param name="ibta">interface pointer to assignment of visited network item.</param>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            // Only the first assign of a traversal is top level. It hands that status over to its
            // right-hand side through _ibtaTopLevel instead of _bTopLevelElement.
            bool bTopLevelElementForAssign = _bTopLevelElement;

            if (_bTopLevelElement)
                _bTopLevelElement = false;

            // Edge flags on the assign itself are handled like an operand's.
            DeclareTrigger(ibta);

            // remember this for VisitBox()
            if (bTopLevelElementForAssign)
                _ibtaTopLevel = ibta;
            else
                _ibtaTopLevel = null;

            // Visiting the right-hand side next lets VisitBox read _ibtaTopLevel before anything
            // else resets it.
            ibta.RValue.Visit(this);
        }

        /// <summary>Receiving visitor (double dispatch occurs right when 1st materialized).</summary>
        ///
        /// <param name="ibtdm">interface pointer to demux of visited network item.</param>
	    public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            // A box under a demux never counts as following a top-level assign.
            _ibtaTopLevel = null;

            // A demux without an input declares nothing and visits nothing. Only its input is
            // traversed, never its outputs.
            if (ibtdm.Input != null)
            {
	            if (_bFirst)
	            {
		            _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
	            }
                if (_3S.ElreVia.SafetyEditor.APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
                {
                    if (string.IsNullOrEmpty(_stActionName))
                        _stringbuilder.Append("\t{attribute 'hide'} __B" + ibtdm.VarId.ToString() + " : __LAZY;\r\n");
                    else
                        _stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__B" + ibtdm.VarId.ToString() + " : __LAZY;\r\n");
                }
                else
                {
                    if (string.IsNullOrEmpty(_stActionName))
                        _stringbuilder.Append("\t{attribute 'hide'} __B" + ibtdm.VarId.ToString() + " : __LAZY;\r\n");
                    else
                        _stringbuilder.Append("\t{attribute 'hide'} __B" + ibtdm.VarId.ToString() + "_" + _stActionName + " : __LAZY;\r\n");
                }
                _bFirst = false;

                // visit inputs only
                ibtdm.Input.Visit(this);
            }
        }

        /// <summary>Receiving visitor (visitation is ignored).</summary>
        ///
        /// <param name="ibtm">interface pointer to mux of visited network item.</param>
        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

        /// <summary>Visit terminator by ignoring visitor.</summary>
        ///
        /// <remarks>
        /// Although the case of visiting lacks business in this place, by the reason of visitor pattern it is implemented.
        /// </remarks>
        ///
        /// <param name="ibtt">interface pointer to terminator of visited network item.</param>
        public void Visit(IBoxTreeTerminator ibtt)
        {
        }

        /// <summary>Visit parallel and declare its helper variables if any branch holds a callable box.</summary>
        ///
        /// <param name="ibtp">interface pointer to parallel of visited network item.</param>
        public void Visit(IBoxTreeParallel ibtp)
        {
            // Nothing inside a parallel is top level for the EN rule.
            _ibtaTopLevel = null;
            _bTopLevelElement = false;

            if (ibtp.Input != null)
            {
                // The common input is visited first, so its declarations come before the
                // parallel's own pair.
                ibtp.Input.Visit(this);
            }

            // Each branch is scanned by a separate analyzer, and the scan stops at the first
            // branch that holds a callable box. Only then are the pair declared.
            bool bCallableBranchFound = false;

            foreach (IBoxTree ibt in ibtp.Trees)
            {
                NWLItemBoxedAnalyzer analyzer = new NWLItemBoxedAnalyzer();
                ibt.Visit(new NWLItemVisitor(analyzer));

                if (analyzer.HasCallableBox)
                {
                    bCallableBranchFound = true;
                    break;
                }
            }

            if (bCallableBranchFound)
            {
                if (_bFirst)
                {
                    _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
                }
                if (string.IsNullOrEmpty(_stActionName))
                {
                    // The pair shares the parallel's Id. For example, Id 4 gives __P_IN4 and
                    // __P_OUT4, or __Act__P_IN4 and __Act__P_OUT4 inside an action.
                    _stringbuilder.Append("\t{attribute 'hide'} __P_IN" + ibtp.Id.ToString() + " : __LAZY;\r\n");
                    _stringbuilder.Append("\t{attribute 'hide'} __P_OUT" + ibtp.Id.ToString() + " : __LAZY;\r\n");
                }
                else
                {
                    _stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__P_IN" + ibtp.Id.ToString() + " : __LAZY;\r\n");
                    _stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__P_OUT" + ibtp.Id.ToString() + " : __LAZY;\r\n");
                }
                _bFirst = false;
            }

            // Every branch is then visited for its own declarations, whether or not a callable box
            // was found.
            foreach (IBoxTree ibt in ibtp.Trees)
            {
                ibt.Visit(this);
            }
        }

        /// <summary>Indicates whether an 'instancevar' attribute was declared.</summary>
        public bool AttributeInstanceVarDeclared
        {
            get
            {
                // Set by either DeclareTrigger overload whenever an 'instancevar' attribute was
                // written. It is never reset after construction.
                return _bInstanceVarAttributeDeclared;
            }
        }

        #endregion IBoxTreeVisitor interface imolementation

        #region private member

        /// <summary>string builder object to append data</summary>
        private LStringBuilder _stringbuilder = null;

        /// <summary>name of the POU action or null</summary>
        private string _stActionName;

        /// <summary>
        /// Used only as a null check; with no owner no 'instancevar' attribute is added.
        /// </summary>
        private IObject _ownerObject;

        /// <summary>Indicates that the owner is a Transition.</summary>
        private bool _bTransition;
        /// <summary>
        /// Set from the owner by the constructor. It decides whether trigger variables get
        /// 'instancevar' and, for functions, rules it out on newer compilers.
        /// </summary>
        private bool _bPouMethod;
        private bool _bPropertyAccessor;
        private bool _bFunction;

        /// <summary>Indicates that the 'instancevar' attribute was added to a generated variable.</summary>
        private bool _bInstanceVarAttributeDeclared;

        /// <summary>tell the Visit(IBoxTreeBox ibtb) routine if we are at the top level of an item "when not going via VisitAssign".</summary>
        private bool _bTopLevelElement = false;

        /// <summary>remember an assign if we are a top level element.</summary>
        private IBoxTreeAssign _ibtaTopLevel = null;

        /// <summary>indicates that the VAR header still has to be written</summary>
        private bool _bFirst = false;

        #endregion private member
    }
}
