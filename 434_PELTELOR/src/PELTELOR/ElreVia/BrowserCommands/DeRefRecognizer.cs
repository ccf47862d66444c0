/*
 * Walks a selected expression with a visitor that flattens it into a list of path components:
 * variables, references, dereferences, base/this markers, integer literals, separator text and
 * invalid markers. CheckReferenceOrDeRefPointerCall reads that list to mark the selection as valid
 * and as a dereference or reference call on a pointer or reference variable. The two
 * DetermineEffectiveCallExpression methods rebuild text from the leading components, resolve it to
 * a variable reference and wrap it in a pointer online variable reference. One shared instance
 * owns the list, and each entry method clears it and revisits the expression before reading it.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>
    /// Only the visit methods for variables, index, component, dereference and global-scope access,
    /// operators, conversions, calls, literals, base and this add components; every other node adds
    /// nothing.
    /// </summary>
    internal sealed class DeRefRecognizer : IExprVisitor
    {
        /// <summary>
        /// Filled in visiting order, so index 0 is the leftmost part of the selected expression and
        /// the last entry is its rightmost part.
        /// </summary>
        System.Collections.Generic.List<ExpressionPathComponent.IExpressionPathComponent> _lstExpressionPath;
        /// <summary>
        /// Created lazily by Instance and then shared by every caller, together with its component
        /// list.
        /// </summary>
        static DeRefRecognizer s_Instance;

        private DeRefRecognizer()
        {
            _lstExpressionPath = new System.Collections.Generic.List<ExpressionPathComponent.IExpressionPathComponent>();
        }

        /// <summary>
        /// The first read creates the instance; every later read returns that same object.
        /// </summary>
        internal static DeRefRecognizer Instance
        {
            get
            {
                if (null == s_Instance)
                {
                    s_Instance = new DeRefRecognizer();
                }

                return s_Instance;
            }
        }


        /// <summary>
        /// Check whether the current selection is a reference or deref call or none.
        /// </summary>
        internal void CheckReferenceOrDeRefPointerCall(CurrentSelectionDescription selectionDescription)
        {
            // Start at the root of the expression path determining.
            _lstExpressionPath.Clear();
            // Refills the component list for this selection; the checks below only read it.
            selectionDescription.Expr.AcceptVisitor(this);

            // Decide whether the the pattern matches <x>.deref - and not ---> <y>.Base.deref.
            bool bDeRefPointerCall = ExistsDeRef();

            // Decide whether a reference component exists.
            bool bRefCall = Exists(ExpressionPathComponent.EExpressionPathComponent.Reference);

            // Also insist that the instance is a POINTER or REFERENCE variable.
            int i = _lstExpressionPath.Count - 1;
            // A visit that produced no components cannot be resolved, so the selection is invalid.
            if (0 > i)
            {
                // An empty list makes the selection invalid and neither a dereference nor a
                // reference call.
                selectionDescription.Valid = false;
                selectionDescription.DeRefPointerCall = false;
                selectionDescription.ReferenceCall = false;
                return;
            }
            // The rightmost component decides whether the call is made on a pointer or reference
            // variable.
            ExpressionPathComponent.IExpressionPathComponent c = _lstExpressionPath[i];
            bool bPointerOrReferenceVariable = ExpressionPathComponent.EExpressionPathComponent.Variable == c.KindOf;

            if (bPointerOrReferenceVariable)
            {
                // If the cast yields null, the kind check above stands alone and the flag stays
                // true.
                ExpressionPathComponent.VariableExpressionPathComponent v = (c as ExpressionPathComponent.VariableExpressionPathComponent);
                if (null != v)
                {
                    IVariableExpression var = v.Variable;
                    bPointerOrReferenceVariable = !(-1 == var.SignatureId);     // If no signature id is set, then it cannot be a pointer or reference variable.
                    if (bPointerOrReferenceVariable)
                    {
                        // With a signature id present, the flag stays true only if no variable id
                        // is set or the selection is a property.
                        bPointerOrReferenceVariable = (-1 == var.VariableId || selectionDescription.Property);    
                    }
                }
            }

            // Now determine whether this expression path description is valid begin with.
            bool bValid = false;
            // Scans every component; a single Invalid component, such as one from an operator, a
            // call or a non-integer literal, is enough.
            i = 0;
            for (; i < _lstExpressionPath.Count; i++)
            {
                if (ExpressionPathComponent.EExpressionPathComponent.Invalid == _lstExpressionPath[i].KindOf)
                {
                    // Despite its name, this flag records that an Invalid component was found, so
                    // Valid is assigned its negation.
                    bValid = true;
                    break;
                }
            }

            selectionDescription.Valid = (!bValid);
            // Both call kinds also need the rightmost component to qualify as a pointer or
            // reference variable.
            selectionDescription.DeRefPointerCall = (bDeRefPointerCall && bPointerOrReferenceVariable);
            selectionDescription.ReferenceCall = (bRefCall && bPointerOrReferenceVariable);
        }

        /// <summary>
        /// Determines the total effective expression for the call .
        /// Does NOT return just the value bee be dereferenced bot the expression up to the actual deref expression
        /// </summary>
        internal IPointerOnlineVarRef DetermineEffectiveCallExpressionForDeref(CurrentSelectionDescription selectionDescription, OnlineVarRefEventHandler eventHandler)
        {
            // Start at the root of the expression path determining.
            _lstExpressionPath.Clear();
            // Rebuilds the component list from scratch, so this method does not depend on an
            // earlier CheckReferenceOrDeRefPointerCall.
            selectionDescription.Expr.AcceptVisitor(this);

            IPointerOnlineVarRef pointerOnlineVarRef = null;

            // Uses the rightmost dereference; with none, the method returns null.
            int iLastPos = GetLastOccurrence(ExpressionPathComponent.EExpressionPathComponent.DeRef);
            if (0 <= iLastPos)
            {
                // Joins components 0 to iLastPos - 1, which stops just before the dereference. For
                // [p, DeRef, ".", x] the last dereference is at 1, so only p's text is used. A
                // dereference at index 0 yields an empty expression.
                string strExpression = GetBeginningSubExpression(iLastPos- 1);
                string path = Helper.GetCurrentEditorViewInstancePath();
                // Resolves the text in the current editor view's instance path, the active
                // application, the primary project and the selection's owning POU.
                IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(Helper.ActiveApplication, path, strExpression, APEnvironment.Engine.Projects.PrimaryProject.Handle, selectionDescription.GuidOfOwningPou);

                pointerOnlineVarRef = this.CreatePointerOnlineVarRef(selectionDescription, eventHandler, varRef);
            }

            return pointerOnlineVarRef;
        }

        /// <summary>
        /// Determines the total effective expression for the call .
        /// </summary>
        internal IPointerOnlineVarRef DetermineEffectiveCallExpressionForReference(CurrentSelectionDescription selectionDescription, OnlineVarRefEventHandler eventHandler)
        {
            // Start at the root of the expression path determining.
            _lstExpressionPath.Clear();
            // Rebuilds the component list from scratch for this selection.
            selectionDescription.Expr.AcceptVisitor(this);

            // Do not return just the value to be dereferenced but the expression up to the actual ".deref" expression - both for lacking types in libraries and for OnlineChange scenario.
            IPointerOnlineVarRef pointerOnlineVarRef = null;

            int iLastPos = GetLastOccurrence(ExpressionPathComponent.EExpressionPathComponent.Reference);
            if (0 <= iLastPos)
            {
                // Unlike the dereference case, the joined text includes the reference component
                // itself, running from index 0 through iLastPos.
                string strExpression = GetBeginningSubExpression(iLastPos);
                string path = Helper.GetCurrentEditorViewInstancePath();
                IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(Helper.ActiveApplication, path, strExpression, APEnvironment.Engine.Projects.PrimaryProject.Handle, selectionDescription.GuidOfOwningPou);

                // Defaults to 4 bytes when the selection's reference context does not implement
                // ICompileContext10.
                int iPointerSize = 4;
                ICompileContext10 ccx = selectionDescription.ReferenceContext as ICompileContext10;
                if (null != ccx)
                {
                    iPointerSize = ccx.PointerSize;     // For OnlineChange scenarios the pointer size is a dedicated value, for regular appl. scenarios the platform default value is used - the calc method picks up the correct value automatically.
                }

                // The wrapper takes the resolved reference together with the pointer size chosen
                // above.
                varRef = new PlainReference.PlainReferenceVarRef(varRef, iPointerSize);     // But now "undo" the reference operator.
                pointerOnlineVarRef = this.CreatePointerOnlineVarRef(selectionDescription, eventHandler, varRef);
            }

            return pointerOnlineVarRef;
        }


        /// <summary>
        /// Shared by both DetermineEffectiveCallExpression methods. It reads the active
        /// application's data area addresses before initializing the new online reference with
        /// them. The handler is subscribed to ReferencedInstanceAvailable, and the selection is
        /// stored as the tag when the object supports IOnlineVarRef2.
        /// </summary>
        private IPointerOnlineVarRef CreatePointerOnlineVarRef(CurrentSelectionDescription selectionDescription, OnlineVarRefEventHandler eventHandler, IVarRef varRef)
        {
            // The helper has to hold the data area addresses before Initialize receives it below.
            IInterfaceMonitoringHelper imh = APEnvironment.CreateInterfaceMonitoringHelper();
            imh.ReadAllDataAreaAddresses(Helper.ActiveApplication);

            IPointerOnlineVarRef pointerOnlineVarRef = APEnvironment.CreatePointerOnlineVarRef();

            pointerOnlineVarRef.Initialize(imh, varRef, Helper.ActiveApplication);
            // The caller's handler is added to the event and is not removed anywhere in this
            // class.
            pointerOnlineVarRef.ReferencedInstanceAvailable += eventHandler;
            IOnlineVarRef2 ovr = pointerOnlineVarRef as IOnlineVarRef2;
            if (null != ovr)
            {
                ovr.Tag = selectionDescription;     // Needed to appropriately return caller with frame handling (in ReferencedInstanceDelegate)
            }

            return pointerOnlineVarRef;
        }


        /// <summary>
        /// Concatenates the string representations of components 0 through iLastPos in order. An
        /// argument of -1 returns an empty string.
        /// </summary>
        string GetBeginningSubExpression(int iLastPos)
        {
            LStringBuilder strb = new LStringBuilder();
            for (int i = 0; i <= iLastPos; i++)
            {
                strb.Append(_lstExpressionPath[i].StringRepresentation);
            }

            return strb.ToString();
        }


        /// <summary>
        /// Scans the list backwards and returns the index of the rightmost component of the given
        /// kind. It returns -1 for an empty list or when no component of that kind exists.
        /// </summary>
        int GetLastOccurrence(ExpressionPathComponent.EExpressionPathComponent eKindOf)
        {
            int iLastPos = -1;

            if (0 < _lstExpressionPath.Count)
            {
                bool bFound = false;
                // Starts at the end, so the first match found is the rightmost one.
                int i = _lstExpressionPath.Count - 1;
                while (0 <= i && !bFound)
                {
                    // On a match the loop ends without decrementing, leaving iLastPos at that
                    // index.
                    bFound = (eKindOf == _lstExpressionPath[i].KindOf);
                    if (bFound)
                    {
                        iLastPos = i;
                    }
                    else
                    {
                        i--;
                    }
                }
            }

            return iLastPos;
        }

        /// <summary>
        /// True when at least one component of the given kind is present.
        /// </summary>
        bool Exists(ExpressionPathComponent.EExpressionPathComponent eKindOf)
        {
            return 0 <= GetLastOccurrence(eKindOf);
        }


        /// <summary>
        /// Looks only at the rightmost dereference and at the component just before it.
        /// </summary>
        bool ExistsDeRef()
        {
            // Check whether the pattern matches <x>.unary_deref - and not --- <y>.Base.unary_deref.
            int iLastPos = GetLastOccurrence(ExpressionPathComponent.EExpressionPathComponent.DeRef);
            // A dereference at index 0 never counts, because no component precedes it. For [Base,
            // DeRef] or [This, DeRef] the result is false. For [p, DeRef] it is true.
            return (0 < iLastPos && (ExpressionPathComponent.EExpressionPathComponent.Base != _lstExpressionPath[iLastPos - 1].KindOf && !(ExpressionPathComponent.EExpressionPathComponent.This == _lstExpressionPath[iLastPos - 1].KindOf)));
        }


        #region IExprementVisitor Members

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

        public void visit(IAssignmentExpression assign)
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

        /// <summary>
        /// A variable whose type is a reference to a user-defined type becomes a Reference
        /// component. All other variables, including references to non-user-defined types, become
        /// Variable components.
        /// </summary>
        public void visit(IVariableExpression variable)
        {
            bool bReference = false;
            if (TypeClass.Reference == variable.Type.Class)
            {
                bReference = (TypeClass.Userdef == variable.Type.DeRefType.Class);     // A reference to a user defined type.
            }

            ExpressionPathComponent.IExpressionPathComponent c = null;
            if (bReference)
            {
                c = new ExpressionPathComponent.ReferenceExpressionPathComponent(variable);
            }
            else
            {
                c = new ExpressionPathComponent.VariableExpressionPathComponent(variable);
            }

            // Leaf node: it adds exactly one component and visits no children.
            _lstExpressionPath.Add(c);
        }

        /// <summary>
        /// Adds components in text order. For a[1,2] the components are a, "[", 1, "]", "[", 2,
        /// "]", so each index gets its own bracket pair.
        /// </summary>
        public void visit(IIndexAccessExpression indexaccess)
        {
            // Visit the object of which an element shall be retrieved first.
            indexaccess.Var.AcceptVisitor(this);

            // ... then iterate over the indexes.
            foreach (IExpression curExpr in indexaccess.Accesses)
            {
                _lstExpressionPath.Add(new ExpressionPathComponent.SimpleTextProvidingExpressionPathComponent("["));
                curExpr.AcceptVisitor(this);
                _lstExpressionPath.Add(new ExpressionPathComponent.SimpleTextProvidingExpressionPathComponent("]"));
            }
        }

        public void visit(ICompoAccessExpression compo)
        {
            compo.Left.AcceptVisitor(this);
            // The separator sits between the left and right components, keeping the list in source
            // order.
            _lstExpressionPath.Add(new ExpressionPathComponent.SimpleTextProvidingExpressionPathComponent("."));
            compo.Right.AcceptVisitor(this);
        }

        /// <summary>
        /// The base is visited first, so the DeRef component follows everything it dereferences.
        /// </summary>
        public void visit(IDeRefAccessExpression deref)
        {
            deref.Base.AcceptVisitor(this);
            _lstExpressionPath.Add(new ExpressionPathComponent.DeRefExpressionPathComponent());
        }

        public void visit(IGlobalScopeExpression globexp)
        {
            // The separator is added before the base, so it leads that part of the path.
            _lstExpressionPath.Add(new ExpressionPathComponent.SimpleTextProvidingExpressionPathComponent("."));
            globexp.Base.AcceptVisitor(this);
        }

        /// <summary>
        /// Operator operands are not visited; the whole operator becomes one Invalid component,
        /// which makes the selection invalid.
        /// </summary>
        public void visit(IOperatorExpression op)
        {
            _lstExpressionPath.Add(new ExpressionPathComponent.InvalidExpressionPathComponent(op));
        }

        public void visit(IConversionExpression conv)
        {
            _lstExpressionPath.Add(new ExpressionPathComponent.InvalidExpressionPathComponent(conv));
        }

        public void visit(ICallExpression call)
        {
            _lstExpressionPath.Add(new ExpressionPathComponent.InvalidExpressionPathComponent(call));
        }

        /// <summary>
        /// Only signed and unsigned integer literals become text; any other literal kind makes the
        /// path invalid.
        /// </summary>
        public void visit(ILiteralExpression literal)
        {
            ILiteralValue val = literal.LiteralValue;
            switch (val.KindOf)
            {
                case KindOfLiteral.SIGNED:
                    {
                        _lstExpressionPath.Add(new ExpressionPathComponent.SimpleTextProvidingExpressionPathComponent(val.SignedLong.ToString()));
                    }
                    break;
                case KindOfLiteral.UNSIGNED:
                    {
                        _lstExpressionPath.Add(new ExpressionPathComponent.SimpleTextProvidingExpressionPathComponent(val.UnsignedLong.ToString()));
                    }
                    break;
                default:
                    {
                        _lstExpressionPath.Add(new ExpressionPathComponent.InvalidExpressionPathComponent(literal));
                    }
                    break;
            }
        }

        /// <summary>
        /// Checked by ExistsDeRef so that a dereference directly after it is not treated as a
        /// dereference call.
        /// </summary>
        public void visit(IBaseExpression baseexp)
        {
            _lstExpressionPath.Add(new ExpressionPathComponent.BaseExpressionPathComponent());
        }

        public void visit(IThisExpression thisexp)
        {
            _lstExpressionPath.Add(new ExpressionPathComponent.ThisExpressionPathComponent());
        }

        #endregion
    }
}
