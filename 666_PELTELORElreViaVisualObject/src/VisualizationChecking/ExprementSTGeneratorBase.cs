using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.VisualizationChecking
{
  /// <summary>
  /// Generates code for an IExprement expression.
  /// </summary>
  /// <remarks>Intended to overcome weaknesses of ExprementSTGenerator in the scope of <see cref="ElementChecker"/></remarks>
  internal class ExprementSTGeneratorBase : IExprVisitor
  {
    protected StringBuilder _sbResult = new StringBuilder();
    /// <summary>
    /// Each entry records whether the current node is emitted inside a call or statement context
    /// (no parentheses around assignments) and whether it is the leftmost part of a basic
    /// expression. An empty stack means neither in a call nor leftmost-suppressed.
    /// </summary>
    private Stack<StackElem> _stack = new Stack<StackElem>();

    /// <summary>
    /// Creates the code generator.
    /// </summary>
    public ExprementSTGeneratorBase()
    {
    }

    /// <summary>
    /// Returns the generated code.
    /// </summary>
    public string Result
    {
      get
      {
        return _sbResult.ToString();
      }
    }

    /// <summary>
    /// Visit a basic expression: Variables and literals
    /// </summary>
    /// <param name="expr">Expression to visit</param>
    /// <remarks>Necessary to provide the neccessary context for visit(IVariableExpression) and visit(ILiteralExpression).</remarks>
    protected void visitBasicExpression(IExpression expr)
    {
      Debug.Assert(expr != null, "expr != null");
      // A variable is pushed as leftmost while a literal is not. The enclosing InCall flag is
      // kept, so an assignment nested below still knows whether to add parentheses.
      if (expr is IVariableExpression)
        Push(InCall, true);
      else
        Push(InCall, false);

      expr.AcceptVisitor(this);

      // Every Push must be matched by a Pop on the same path. Otherwise InCall and LeftMost would
      // leak into sibling nodes visited afterwards.
      Pop();
    }

    /// <summary>
    /// Visits a while statement.
    /// </summary>
    /// <param name="whilst">While statement to visit</param>
    public void visit(IWhileStatement whilst)
    {
      _sbResult.Append("WHILE ");
      whilst.Condition.AcceptVisitor(this);
      _sbResult.AppendLine(" DO");
      whilst.Controlled.AcceptVisitor(this);
      _sbResult.AppendLine("END_WHILE");
    }

    /// <summary>
    /// Visits a repeat statement.
    /// </summary>
    /// <param name="repeat">Repeat statement to visit</param>
    public void visit(IRepeatStatement repeat)
    {
      _sbResult.AppendLine("REPEAT");
      repeat.Controlled.AcceptVisitor(this);
      _sbResult.Append("UNTIL ");
      repeat.Condition.AcceptVisitor(this);
      _sbResult.AppendLine();
      _sbResult.AppendLine("END_REPEAT");
    }

    /// <summary>
    /// Visits a for loop.
    /// </summary>
    /// <param name="forloop">For loop to visit</param>
    public void visit(IForStatement forloop)
    {
      _sbResult.Append("FOR ");
      if (forloop.CounterStart != null)
      {
        IAssignmentExpression assin = forloop.CounterStart as IAssignmentExpression;
        if (assin != null)
        {
          assin.LValue.AcceptVisitor(this);
          _sbResult.Append(" := ");
          assin.RValue.AcceptVisitor(this);
        }
        else
          forloop.CounterStart.AcceptVisitor(this);
      }
      _sbResult.Append(" TO ");
      forloop.UpperBound.AcceptVisitor(this);
      if (forloop.By != null)
      {
        _sbResult.Append(" BY ");
        forloop.By.AcceptVisitor(this);
      }
      _sbResult.AppendLine(" DO");
      forloop.Controlled.AcceptVisitor(this);
      _sbResult.AppendLine("END_FOR");
    }

    /// <summary>
    /// Visits an EXIT statement.
    /// </summary>
    /// <param name="exit">Exit statement to visit.</param>
    public void visit(IExitStatement exit)
    {
      _sbResult.AppendLine("EXIT;");
    }

    /// <summary>
    /// Visits a CONTINUE statement.
    /// </summary>
    /// <param name="cont">Continue statement to visit.</param>
    public void visit(IContinueStatement cont)
    {
      _sbResult.AppendLine("CONTINUE;");
    }

    /// <summary>
    /// Visits a statement sequence.
    /// </summary>
    /// <param name="seq">Sequence statement to visit.</param>
    public void visit(ISequenceStatement seq)
    {
      foreach (IStatement st in seq.Statements)
        st.AcceptVisitor(this);
    }

    /// <summary>
    /// Visit an if statement.
    /// </summary>
    /// <param name="ifst">If statement to visit.</param>
    public void visit(IIfStatement ifst)
    {
      _sbResult.Append("IF ");
      ifst.Condition.AcceptVisitor(this);
      _sbResult.AppendLine(" THEN");
      ifst.IfThen.AcceptVisitor(this);

      if (ifst.ElseIf != null)
      {
        foreach (IElseIf elseif in ifst.ElseIf)
        {
          _sbResult.Append("ELSIF ");
          elseif.Condition.AcceptVisitor(this);
          _sbResult.AppendLine(" THEN");
          elseif.Controlled.AcceptVisitor(this);
        }
      }

      if (ifst.IfElse != null)
      {
        _sbResult.AppendLine("ELSE");
        ifst.IfElse.AcceptVisitor(this);
      }
      _sbResult.AppendLine("END_IF");
    }

    /// <summary>
    /// Visit a return statement.
    /// </summary>
    /// <param name="returnst">Return statement to visit.</param>
    public void visit(IReturnStatement returnst)
    {
      _sbResult.Append("RETURN");
      if (returnst.Condition != null)
      {
        _sbResult.Append("(");
        returnst.Condition.AcceptVisitor(this);
        _sbResult.Append(")");
      }
      _sbResult.AppendLine(";");
    }

    /// <summary>
    /// Visit a jump statement.
    /// </summary>
    /// <param name="gotost">Jump statement to visit.</param>
    public void visit(IJumpStatement gotost)
    {
      _sbResult.Append("JMP ");
      if (gotost.Condition != null)
      {
        _sbResult.Append("(");
        gotost.Condition.AcceptVisitor(this);
        _sbResult.Append(") ");
      }
      _sbResult.AppendLine(gotost.Label + ";");
    }

    /// <summary>
    /// Visit a label statement.
    /// </summary>
    /// <param name="label">Label statement to visit.</param>
    public void visit(ILabelStatement label)
    {
      _sbResult.AppendLine(label.Text + ":");
    }

    /// <summary>
    /// Visit a comment statement.
    /// </summary>
    /// <param name="comment">Comment statement to visit.</param>
    public void visit(ICommentStatement comment)
    {
      _sbResult.AppendLine("(*" + comment.Text + "*)");
    }

    /// <summary>
    /// Visit a case range expression.
    /// </summary>
    /// <param name="caserange">Case range to visit.</param>
    public void visit(ICaseRangeExpression caserange)
    {
      caserange.Low.AcceptVisitor(this);
      _sbResult.Append("..");
      caserange.High.AcceptVisitor(this);
    }

    /// <summary>
    /// Visit a case label statement.
    /// </summary>
    /// <param name="caselabel">Case label statement to visit.</param>
    public void visit(ICaseLabelStatement caselabel)
    {
      IExpression[] cases = caselabel.cases;
      for (int i = 0; i < cases.Length; ++i)
      {
        cases[i].AcceptVisitor(this);
        if (i < cases.Length - 1)
        {
          _sbResult.Append(", ");
        }
      }
      _sbResult.AppendLine(":");
    }

    /// <summary>
    /// Visit a case statement.
    /// </summary>
    /// <param name="casest">Case statement to visit.</param>
    public void visit(ICaseStatement casest)
    {
      _sbResult.Append("CASE ");
      casest.Switch.AcceptVisitor(this);
      _sbResult.AppendLine(" OF");
      foreach (ICase kase in casest.Cases)
      {
        kase.Label.AcceptVisitor(this);
        kase.Controlled.AcceptVisitor(this);
      }
      if (casest.Else != null)
      {
        _sbResult.AppendLine("ELSE");
        casest.Else.AcceptVisitor(this);
      }
      // A blank line is written after END_CASE as well.
      _sbResult.AppendLine("END_CASE\r\n");
    }

    /// <summary>
    /// Visit an assignment expression.
    /// </summary>
    /// <param name="assign">Assignment expression to visit.</param>
    public virtual void visit(IAssignmentExpression assign)
    {
      // Outside a call or statement context an assignment is an operand of a larger expression, so
      // it is parenthesised: for example a := b inside an operator becomes (a := b).
      if (!InCall)
        _sbResult.Append("(");

      // Operands of the assignment are visited with InCall false, so an assignment nested inside
      // them gets its own parentheses.
      Push(false, false);
      // For the reverse assignment (=:) the two sides are written in the opposite order from the
      // other assignment kinds, right value first and left value second.
      if (assign.KindOf == Operator.ReverseAssignment)
      {
        visitBasicExpression(assign.RValue);
        _sbResult.Append(" " + s_scanner.GetOperatorText(assign.KindOf) + " ");
        visitBasicExpression(assign.LValue);
      }
      else
      {
        visitBasicExpression(assign.LValue);
        _sbResult.Append(" " + s_scanner.GetOperatorText(assign.KindOf) + " ");
        visitBasicExpression(assign.RValue);
      }
      Pop();

      if (!InCall)
        _sbResult.Append(")");
    }

    /// <summary>
    /// Visit an expression statement.
    /// </summary>
    /// <param name="expstat">Expression statement to visit.</param>
    public virtual void visit(IExpressionStatement expstat)
    {
      // A statement is a call context, so a top-level assignment is written without parentheses
      // and followed by ";".
      Push(true, false);
      visitBasicExpression(expstat.Expr);
      _sbResult.AppendLine(";");
      Pop();
    }

    /// <summary>
    /// Visits an standard function call/expression.
    /// </summary>
    /// <param name="call">Call expression to visit.</param>
    public virtual void visit(ICallExpression call)
    {
      // A conditional call is wrapped as CALC(condition, callee(...)). The closing parenthesis of
      // CALC is appended after the argument list.
      if (call.Condition != null)
      {
        _sbResult.Append("CALC(");
        visitBasicExpression(call.Condition);
        _sbResult.Append(", ");
      }
      visitBasicExpression(call.Callee);
      _sbResult.Append("(");
      bool first = true;
      bool nocheck = true;

      foreach (IAssignmentExpression inp in call.InputAssigns)
      {
        if (!first)
        {
          _sbResult.Append(", ");
        }

        // Named-parameter form (name := value) is used only while every input so far has a
        // variable as its left value. After the first input that fails this, nocheck stays false
        // and the remaining inputs and all outputs are written by value only.
        if (nocheck && inp.LValue != null && inp.LValue is IVariableExpression)
        {
          // InCall true keeps the parameter assignment from being wrapped in parentheses, giving x
          // := 1 rather than (x := 1).
          Push(true, false);
          inp.AcceptVisitor(this);
          Pop();
        }
        else
        {
          nocheck = false;
          visitBasicExpression(inp.RValue);
        }
        first = false;
      } /* foreach (IAssignmentExpression inp in call.InputAssigns) */

      // The separator flag is kept, so when there are inputs the first output is written with a
      // leading ", " after the last input.
      foreach (IAssignmentExpression outp in call.OutputAssigns)
      {
        if (!first)
        {
          _sbResult.Append(", ");
        }

        // Outputs follow the naming decision already made for the inputs. A mix of named and
        // positional inputs therefore also turns all outputs positional.
        if (!nocheck)
          visitBasicExpression(outp.RValue);
        else
        {
          Push(true, false);
          outp.AcceptVisitor(this);
          Pop();
        }
        first = false;
      }
      _sbResult.Append(")");
      if (call.Condition != null)
        _sbResult.Append(")");
    }


    /// <summary>
    /// Visits an IEC operator expression.
    /// </summary>
    /// <param name="op">Operator expression to visit.</param>
    public virtual void visit(IOperatorExpression op)
    {
      string strOp;
      // Operators in the "FUNC" list are written as a name followed by a comma-separated argument
      // list, for example ADD(a, b). All others are written infix, for example (a + b).
      if (IsPrefixOperator(op.Code))
      {
        _sbResult.Append(s_scanner.GetOperatorText(op.Code));
        strOp = ", ";
      }
      else
      {
        strOp = " " + s_scanner.GetOperatorText(op.Code) + " ";
      }

      Debug.Assert(strOp != null, "stOp != null");
      // Operands are always enclosed in parentheses, so the source needs no precedence handling. A
      // prefix operator with operands a and b yields OP(a, b).
      _sbResult.Append("(");
      bool first = true;
      foreach (IExpression o in op.Operands)
      {
        if (!first)
          _sbResult.Append(strOp);

        visitBasicExpression(o);
        first = false;
      }
      _sbResult.Append(")");
    }


    /// <summary>
    /// These four type classes use the short conversion prefixes instead of their enum names. Every
    /// other class uses its enum name in upper case.
    /// </summary>
    private string GetConversionOperationType(TypeClass tc)
    {
      if (tc == TypeClass.T_DATE_AND_TIME)
        return "DT";
      if (tc == TypeClass.T_TIME_OF_DAY)
        return "TOD";
      if (tc == TypeClass.T_LDATE_AND_TIME)
        return "LDT";
      if (tc == TypeClass.T_LTIME_OF_DAY)
        return "LTOD";

      return tc.ToString().ToUpperInvariant();
    }

    /// <summary>
    /// Visit a conversion expression.
    /// </summary>
    /// <param name="conv">Conversion expression to visit.</param>
    public virtual void visit(IConversionExpression conv)
    {
      // A conversion to the same type class adds no function call, so only the inner expression is
      // written.
      if (conv.From == conv.To)
      {        
        visitBasicExpression(conv.Exp);
        return;
      }
      // For example, a conversion from the DATE_AND_TIME class to a class whose upper-case name is
      // DINT is written as DT_TO_DINT(expr).
      _sbResult.Append(GetConversionOperationType(conv.From));
      _sbResult.Append("_TO_");
      _sbResult.Append(GetConversionOperationType(conv.To));
      _sbResult.Append("(");
      visitBasicExpression(conv.Exp);
      _sbResult.Append(")");
    }

    /// <summary>
    /// Visits a pointer access to the 'this' variable.
    /// </summary>
    /// <param name="thisexp">Expression to visit.</param>
    public virtual void visit(IThisExpression thisexp)
    {
      _sbResult.Append("THIS");
    }

    /// <summary>
    /// Visit a 'SUPER' variable expression.
    /// </summary>
    /// <param name="baseexp">Expression to visit.</param>
    public virtual void visit(IBaseExpression baseexp)
    {
      _sbResult.Append("SUPER");
    }

    /// <summary>
    /// Visit a literal.
    /// </summary>
    /// <param name="literal">Literal to visit.</param>
    public virtual void visit(ILiteralExpression literal)
    {
      _sbResult.Append(literal.ToString());
    }

    /// <summary>
    /// Visit an address expression.
    /// </summary>
    /// <param name="address">Address expression to visit.</param>
    public virtual void visit(IAddressExpression address)
    {
      _sbResult.Append(address.ToString());
    }

    /// <summary>
    /// Visit a variable expression.
    /// </summary>
    /// <param name="variable">Variable expression to visit.</param>
    public virtual void visit(IVariableExpression variable)
    {
      _sbResult.Append(variable.Name);
    }

    /// <summary>
    /// Visit an array access expression.
    /// </summary>
    /// <param name="indexaccess">Array access expression to visit.</param>
    public virtual void visit(IIndexAccessExpression indexaccess)
    {
      visitBasicExpression(indexaccess.Var);
      _sbResult.Append("[");

      IExpression[] accesses = indexaccess.Accesses;
      for (int i = 0; i < accesses.Length; ++i)
      {
        visitBasicExpression(accesses[i]);
        if (i < accesses.Length - 1)
        {
          _sbResult.Append(", ");
        }
      }
      _sbResult.Append("]");
    }

    /// <summary>
    /// Visit a component access expression.
    /// </summary>
    /// <param name="compo">Component access expression to visit.</param>
    public virtual void visit(ICompoAccessExpression compo)
    {
      visitBasicExpression(compo.Left);
      _sbResult.Append(".");
      // The right side of a component access is visited directly rather than through
      // visitBasicExpression, so it is not marked leftmost. Only the left side is.
      Push(InCall, false);
      compo.Right.AcceptVisitor(this);
      Pop();
    }

    /// <summary>
    /// Visit a dereferencing expression.
    /// </summary>
    /// <param name="deref">Derefencing expression to visit.</param>
    public virtual void visit(IDeRefAccessExpression deref)
    {
      visitBasicExpression(deref.Base);
      _sbResult.Append("^");
    }

    /// <summary>
    /// Visit global scope expression.
    /// </summary>
    /// <param name="globexp">Expression to visit.</param>
    public virtual void visit(IGlobalScopeExpression globexp)
    {
      // A leading "." selects global scope, so for example .x refers to the global x.
      _sbResult.Append(".");
      visitBasicExpression(globexp.Base);
    }

    /// <summary>
    /// Visit an empty statement. 
    /// </summary>
    /// <param name="empty">Empty statement to visit.</param>
    public virtual void visit(IEmptyStatement empty)
    {
      _sbResult.Append(";" + System.Environment.NewLine);
    }	

    #region Not used
    /// <summary>
    /// These node kinds produce no output, so a statement of one of these kinds disappears from the
    /// result.
    /// </summary>
    public void visit(IBreakPointStatement bpstate)
    {
      // Nothing to do here.
    }

    public void visit(IPragmaStatement pragma)
    {
      // Nothing to do here.
    }

    public void visit(IDefineReference defref)
    {
      // Nothing to do here.
    }

    public void visit(IVariableReference varref)
    {
      // Nothing to do here.
    }

    public void visit(ITypeReference typeref)
    {
      // Nothing to do here.
    }

    public void visit(IPouReference pouref)
    {
      // Nothing to do here.
    }

    public void visit(IDefinedExpression defexp)
    {
      // Nothing to do here.
    }

    public void visit(IPragmaOperatorExpression popexp)
    {
      // Nothing to do here.
    }

    public void visit(IPragmaIfStatement pifst)
    {
      // Nothing to do here.
    }

    public void visit(IDefineStatement defstate)
    {
      // Nothing to do here.
    }

    public void visit(IHasTypeExpression hastype)
    {
      // Nothing to do here.
    }

    public void visit(IHasAttributeExpression hasattribute)
    {
      // Nothing to do here.
    }

    public void visit(IHasValueExpression hasvalue)
    {
      // Nothing to do here.
    }

    public void visit(IPragmaAssertion assertion)
    {
      // Nothing to do here.
    }
    #endregion

    #region Context Stack

    protected void Push(bool bInCall, bool bIsLeftMost)
    {
      _stack.Push(new StackElem(bInCall, bIsLeftMost));
    }

    protected void Pop()
    {
      _stack.Pop();
    }

    class StackElem
    {
      public bool bInCall;
      public bool bIsLeftMost;
      public StackElem(bool bInCallParam, bool bIsLeftMostParam)
      {
        bInCall = bInCallParam;
        bIsLeftMost = bIsLeftMostParam;
      }
    }
    #endregion

    StackElem TopOfStack
    {
      get
      {
        if (_stack.Count == 0)
          return null;
        return _stack.Peek();
      }
    }

    protected bool LeftMost
    {
      get
      {
        // With an empty stack the expression counts as leftmost.
        return TopOfStack == null || TopOfStack.bIsLeftMost;
      }
    }

    protected bool InCall
    {
      get
      {
        // With an empty stack nothing counts as in a call, so a top-level assignment visited
        // directly is parenthesised.
        return TopOfStack != null && TopOfStack.bInCall;
      }
    }

    /// <summary>
    /// Returns true only for the operators listed first. The second group falls through to break
    /// and, like the default case, yields false, which gives infix output.
    /// </summary>
    private static bool IsPrefixOperator(Operator op)
    {
      switch (op)
      {
        // FUNC operators
        case Operator.Or:
        case Operator.Xor:
        case Operator.And:
        case Operator.Less:
        case Operator.Greater:
        case Operator.GreaterEqual:
        case Operator.LessEqual:
        case Operator.Equal:
        case Operator.NotEqual:
        case Operator.Add:
        case Operator.Sub:
        case Operator.Mul:
        case Operator.Div:
        case Operator.Mod:
        case Operator.Expt:
        case Operator.BoolOr:
        case Operator.BoolAnd:
        case Operator.BoolXor:
        case Operator.Plus:
        case Operator.Minus:
        case Operator.STPlusPlus:
        case Operator.STEqv:
        case Operator.STIs:
        case Operator.STIs0:
        case Operator.Not:
        case Operator.ArrayElement:
        case Operator.Ref:
        case Operator.Deref:
        case Operator.NoOp:
        case Operator.ActionQUALIFIER_end:
        case Operator.Defined:
        case Operator.Assignment:             // :=
        case Operator.ReverseAssignment:      // =:
        case Operator.ReferenceAssignment:    // REF=
          return true;

        // NO FUNC operators
        case Operator.STPointStar:
        case Operator.Separator:
        case Operator.LBracket:
        case Operator.Semicolon:
        case Operator.Colon:
        case Operator.LeftParen:
        case Operator.AssignmentWithFormalCall:           // =>
        case Operator.SystemValue:            // $$
        case Operator.CommentedOutLongComment:
        case Operator.CommentedOutShortComment:
        case Operator.IncludeFile:
        case Operator.Defonly:

        case Operator.DivSign1:
        case Operator.UnkownOperator:
        case Operator.STAssignMoveExtRef:
        case Operator.STIsString:
        case Operator.STLParenthStar:
        case Operator.STLSquarePast:
        case Operator.STNE0:
          break;

        default:
          return false;
      }
      return false;
    }

    /// <summary>
    /// A single scanner shared by all instances, used only to map Operator values to their source
    /// text.
    /// </summary>
    private static IScanner s_scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner("", false, false, false, false);
  }
}
