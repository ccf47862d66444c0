using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace AlleTro
{
    /// <summary>
    /// given a instance name string (e.g. FB_MM_ABC) this class will check
    /// if this name shows in any calls in the treelist traverse by use acceptvisitor
    /// e.g. expr.AcceptVisitor() 
    /// </summary>
    class TaskListVisitor:IExprVisitor
    {
        #region Construction Initialization 
        /// <summary>
        /// avoid initialization of caller, all calls going through Method
        /// </summary>
        /// <param name="stInstanceName"></param>
        private TaskListVisitor(string stInstanceName)
        {
            // Each ContainsInstanceCall builds a fresh visitor, so the flag never carries over
            // between searches.
            _stInstanceName = stInstanceName;
            _bInstanceFound = false;
        }
        
        /// <summary>
        /// constructs a TaskListVisitor Object with given instance name. 
        /// Traverses the expression through callback interface and checks for given Instance name.
        /// </summary>
        /// <param name="stInstanceName"></param>
        /// <param name="expr"></param>
        public static bool ContainsInstanceCall(string stInstanceName, IExprement expr)
        {
            TaskListVisitor tlv = new TaskListVisitor(stInstanceName);
            // The root may be a statement or an expression; the visit overloads below decide how
            // far traversal goes.
            expr.AcceptVisitor(tlv);
            return tlv._bInstanceFound;
        }

      #endregion

        #region Overrides and events


        public void visit(ICallExpression call)
        {
            // The match uses the callee's text form with an ordinal, case-insensitive comparison,
            // so "fb_mm_abc" matches "FB_MM_ABC"; the call's arguments are not visited.
            if (String.Equals(call.Callee.ToString(), _stInstanceName, StringComparison.OrdinalIgnoreCase))
            {
                _bInstanceFound = true;
            }
        }

        public void visit(IExpressionStatement expstat)
        {
            // A bare call statement such as "FB_MM_ABC();" reaches visit(ICallExpression) through
            // this overload.
            expstat.Expr.AcceptVisitor(this);
        }

        /// <summary>
        /// Assignments are not descended, so a call on the right-hand side of ":=" is not found.
        /// </summary>
        public void visit(IAssignmentExpression assign)
        {
        }

        public void visit(ISequenceStatement seq)
        {
            foreach (IStatement stat in seq.Statements)
            {
                // Statements are visited in order, and the loop keeps going after a match; the
                // result stays true.
                stat.AcceptVisitor(this);
            }
        }

        public void visit(IPragmaAssertion assertion)
        {
        }


        public void visit(IHasValueExpression hasvalue)
        {
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
        }

        public void visit(IHasTypeExpression hastype)
        {
        }

        public void visit(IDefineStatement defstate)
        {
        }

        public void visit(IPragmaIfStatement pifst)
        {
            pifst.IfThenStatement.AcceptVisitor(this);
            pifst.IfElseStatement.AcceptVisitor(this);
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
        }

        public void visit(IDefinedExpression defexp)
        {
        }

        public void visit(IPouReference pouref)
        {
        }

        public void visit(ITypeReference typeref)
        {
        }

        public void visit(IVariableReference varref)
        {
        }

        public void visit(IDefineReference defref)
        {
        }

        public void visit(IBreakPointStatement bpstate)
        {
        }

        public void visit(ICaseStatement casest)
        {
        }

        public void visit(ICaseLabelStatement caselabel)
        {
        }

        public void visit(ICaseRangeExpression caserange)
        {
        }

        public void visit(IEmptyStatement empty)
        {
        }

        public void visit(IGlobalScopeExpression globexp)
        {
        }

        public void visit(IDeRefAccessExpression deref)
        {
        }

        public void visit(ICompoAccessExpression compo)
        {
        }

        public void visit(IIndexAccessExpression indexaccess)
        {
        }

        public void visit(IVariableExpression variable)
        {
        }

        public void visit(IAddressExpression address)
        {
        }

        public void visit(ILiteralExpression literal)
        {
        }

        public void visit(IBaseExpression baseexp)
        {
        }

        public void visit(IThisExpression thisexp)
        {
        }

        public void visit(IConversionExpression conv)
        {
        }

        public void visit(IOperatorExpression op)
        {
        }

        public void visit(IPragmaStatement pragma)
        {
        }

        public void visit(ICommentStatement comment)
        {
        }

        public void visit(ILabelStatement label)
        {
        }

        public void visit(IJumpStatement gotost)
        {
        }

        public void visit(IReturnStatement returnst)
        {
        }

        /// <summary>
        /// IF statements are not entered, so calls in THEN or ELSE blocks are not found.
        /// </summary>
        public void visit(IIfStatement ifst)
        {
        }

        public void visit(IContinueStatement cont)
        {
        }

        public void visit(IExitStatement exit)
        {
        }

        /// <summary>
        /// FOR bodies, like REPEAT and WHILE below, are not entered either.
        /// </summary>
        public void visit(IForStatement forloop)
        {
        }

        public void visit(IRepeatStatement repeat)
        {
        }

        public void visit(IWhileStatement whilst)
        {
        } 
        #endregion

        #region Properties and member variables

        /// <summary>
        /// The CallName, being search for.
        /// </summary>
        private String _stInstanceName;

        /// <summary>
        /// If false, the Instance is not found in the traversed expression statement.
        /// </summary>
        private Boolean _bInstanceFound;
        #endregion


    }
}
