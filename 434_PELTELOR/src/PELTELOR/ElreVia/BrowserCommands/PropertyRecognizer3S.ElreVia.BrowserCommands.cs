/*
 * Finds property accesses in an expression by visiting it and checking variables that carry the
 * property attribute. IsProperty searches the expression and reports the position offset of the
 * last property variable visited. GetMethodSignature visits the same kind of expression again,
 * reacts only to the variable at a given offset, and returns the setter or getter sub-signature of
 * that property. Whether the setter or getter is chosen depends on whether the variable is reached
 * through an assignment's left side. Everything is kept in fields of one shared instance, so each
 * call resets the fields it relies on before visiting.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>
    /// Checks if passed expression is a property of a POU (true) or not (false).
    /// </summary>
    internal sealed class PropertyRecognizer : IExprVisitor
    {
        #region Fields

        /// <summary>
        /// Compile context used to resolve a variable's signature id, set at the start of each
        /// public call.
        /// </summary>
        ICompileContext _comcon;
        bool _bProperty;
        bool _bGetter;
        /// <summary>
        /// True only while the left side of an assignment is visited; it selects the setter instead
        /// of the getter.
        /// </summary>
        bool _bVisitingLValue;

        /// <summary>
        /// Getter or setter sub-signature of the last property matched.
        /// </summary>
        ISignature _signPropertyGetterOrSetter;

        /// <summary>
        /// In search mode it receives the offset of the last property found. In check mode it holds
        /// the offset to match.
        /// </summary>
        short _sPositionOffset;
        /// <summary>
        /// Switches the variable visit between search mode (false, set by IsProperty) and check
        /// mode (true, set by GetMethodSignature).
        /// </summary>
        bool _bCheckPositionOffset;

        static PropertyRecognizer s_Instance;

        #endregion


        #region Constructor

        private PropertyRecognizer()
        {
        }

        /// <summary>
        /// The first read creates the instance; later reads return the same object and its field
        /// state.
        /// </summary>
        internal static PropertyRecognizer Instance
        {
            get
            {
                if (null == s_Instance)
                {
                    s_Instance = new PropertyRecognizer();
                }

                return s_Instance;
            }
        }

        #endregion


        #region Operations

        /// <summary>
        /// Returns true if any variable visited carries the property attribute. sPositionOffset
        /// then holds the offset of the last such variable in visiting order.
        /// </summary>
        internal bool IsProperty(IExpression expr, ICompileContext comcon, out short sPositionOffset)
        {
            _comcon = comcon;
            _bProperty = false;
            _bCheckPositionOffset = false;

            // The visit writes its results into _bProperty and _sPositionOffset, which are copied
            // out afterwards.
            expr.AcceptVisitor(this);

            sPositionOffset = _sPositionOffset;

            return _bProperty;
        }


        /// <summary>
        /// Finds the variable at sPositionOffset, an offset such as IsProperty returns. It returns
        /// that property's getter or setter sub-signature, and bGetter reports the getter case when
        /// the property is found on an assignment's right side.
        /// </summary>
        internal ISignature GetMethodSignature(IExpression expr, ICompileContext comcon, short sPositionOffset, out bool bGetter)
        {
            _comcon = comcon;
            
            _bGetter = false;
            _bProperty = false;
            _sPositionOffset = sPositionOffset;
            // Check mode: only a variable at exactly this offset can set the result.
            _bCheckPositionOffset = true;

            expr.AcceptVisitor(this);

            bGetter = _bGetter;

            // Only checked in debug builds; a release build can return null here.
            Debug.Assert(!(null == _signPropertyGetterOrSetter));   // The caller should assure a valid situation beforehand.

            return _signPropertyGetterOrSetter;
        }

        #endregion


        #region IExprVisitor Members

        // All of these expressions cannot be properties.
        public void visit(IWhileStatement whilst)
        {
        }

        public void visit(IRepeatStatement repeat)
        {
        }

        public void visit(IForStatement forloop)
        {
        }

        public void visit(IExitStatement exit)
        {
        }

        public void visit(IContinueStatement cont)
        {
        }

        public void visit(ISequenceStatement seq)
        {
        }

        public void visit(IIfStatement ifst)
        {
        }

        public void visit(IReturnStatement returnst)
        {
        }

        public void visit(IJumpStatement gotost)
        {
        }

        public void visit(ILabelStatement label)
        {
        }

        public void visit(ICommentStatement comment)
        {
        }

        public void visit(IPragmaStatement pragma)
        {
        }

        public void visit(IExpressionStatement expstat)
        {
        }

        public void visit(IEmptyStatement empty)
        {
        }

        public void visit(ICaseLabelStatement caselabel)
        {
        }

        public void visit(ICaseStatement casest)
        {
        }

        public void visit(IBreakPointStatement bpstate)
        {
        }

        public void visit(IPragmaIfStatement pifst)
        {
        }

        public void visit(IDefineStatement defstate)
        {
        }

        public void visit(ILiteralExpression literal)
        {
        }

        public void visit(IAddressExpression address)
        {
        }

        public void visit(ICaseRangeExpression caserange)
        {
        }

        public void visit(IDefineReference defref)
        {
        }

        public void visit(IVariableReference varref)
        {
        }

        public void visit(ITypeReference typeref)
        {
        }

        public void visit(IPouReference pouref)
        {
        }

        public void visit(IDefinedExpression defexp)
        {
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
        }

        public void visit(IHasTypeExpression hastype)
        {
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
        }

        public void visit(IHasValueExpression hasvalue)
        {
        }

        public void visit(IPragmaAssertion assertion)
        {
        }

        public void visit(IThisExpression thisexp)
        {
        }

        public void visit(IBaseExpression baseexp)
        {
        }


        public void visit(IVariableExpression variable)
        {
            // Skips variables whose signature id or variable id is -1, because both are needed to
            // look up the variable.
            if (-1 != variable.SignatureId && -1 != variable.VariableId)    // This is not always set.
            {
                ISignature sign = _comcon.GetSignatureById(variable.SignatureId);
                IVariable var = sign[variable.VariableId];
                bool bProperty = false;
                if (_bCheckPositionOffset)
                {
                    // In check mode, _bProperty takes the attribute result of the variable at the
                    // matching offset, whether true or false.
                    if (_sPositionOffset == variable.Position.PositionOffset)
                    {
                        bProperty = var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);
                        _bProperty = bProperty;
                    }
                }
                else
                {
                    bProperty = var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);
                    // The position of the last property visited is kept; variables that are no
                    // property do not overwrite it.
                    if (bProperty)
                    {
                        _bProperty = true;
                        _sPositionOffset = variable.Position.PositionOffset;
                    }
                }

                // The sub-signature is looked up by prefixing the property's original name. A
                // property named Speed reached as an assignment target uses "__setSpeed";
                // otherwise it uses "__getSpeed".
                if (bProperty)
                {
                    if (_bVisitingLValue)
                    {
                        _signPropertyGetterOrSetter = sign.GetSubSignature("__set" + var.OrgName);
                    }
                    else
                    {
                        _signPropertyGetterOrSetter = sign.GetSubSignature("__get" + var.OrgName);
                    }
                }
            }
        }

        /// <summary>
        /// Index values are visited before the indexed object. In search mode this lets a property
        /// on the object override one found in an index.
        /// </summary>
        public void visit(IIndexAccessExpression indexaccess)
        {
            // All explicite index values can be visited for all cases.
            foreach (IExpression curInde in indexaccess.Accesses)
            {
                curInde.AcceptVisitor(this);
            }

            indexaccess.Var.AcceptVisitor(this);    // Only one of the both possibilities succeeds at most.
        }

        /// <summary>
        /// The left side is visited before the right, so in search mode a property on the right
        /// wins.
        /// </summary>
        public void visit(ICompoAccessExpression compo)
        {
            compo.Left.AcceptVisitor(this);     // Only one of the both possibilities succeeds at most.

            compo.Right.AcceptVisitor(this);    // Only one of the both possibilities succeeds at most.
        }

        /// <summary>
        /// The dereference adds nothing itself; only its base can hold a property.
        /// </summary>
        public void visit(IDeRefAccessExpression deref)
        {
            deref.Base.AcceptVisitor(this);
        }

        public void visit(IGlobalScopeExpression globexp)
        {
            globexp.Base.AcceptVisitor(this);
        }

        /// <summary>
        /// The flag is set only around the left side, so properties found there resolve to setters.
        /// </summary>
        public void visit(IAssignmentExpression assign)
        {
            _bVisitingLValue = true;
            assign.LValue.AcceptVisitor(this);
            _bVisitingLValue = false;
            
            // The right side is visited only if the left side gave no property. _bGetter is set
            // only here; outside an assignment it keeps its reset value false.
            if (!_bProperty)
            {
                assign.RValue.AcceptVisitor(this);
                _bGetter = _bProperty;  // If it is not a setter take it for a getter instead.
            }
        }

        /// <summary>
        /// Every operand is visited, so a property anywhere in an operator expression can be found.
        /// </summary>
        public void visit(IOperatorExpression op)
        {
            foreach (IExpression curExpr in op.Operands)
            {
                curExpr.AcceptVisitor(this);
            }
        }

        public void visit(IConversionExpression conv)
        {
            conv.Exp.AcceptVisitor(this);
        }

        /// <summary>
        /// Each input assignment goes through visit(IAssignmentExpression), so its left side is
        /// visited as an assignment target and its right side only if that found no property.
        /// </summary>
        public void visit(ICallExpression call)
        {
            // Only the inputs are checked.
            foreach (IAssignmentExpression curInpAssign in call.InputAssigns)
            {
                curInpAssign.AcceptVisitor(this);
            }
        }

        #endregion
    }
}
