using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using _3S.ElreVia.Safety.NWLImplementation;
using _3S.ElreVia.SafetyEditor;
using System.Diagnostics.CodeAnalysis;

namespace _3S.ElreVia.Safety.NWLImplementation
{
  /// <summary>
  /// Visitor that builds the network tree; an instance holds per-build state (frame stack,
  /// remembered operand), so one instance serves one build.
  /// </summary>
  public class NetworkBuilder : IExprVisitor
  {
    #region NetworkBuilderStackContent class

    /// <summary>
    /// One stack frame holding the partial result of the node visited in that frame; null means the
    /// node produced nothing.
    /// </summary>
    private class NetworkBuilderStackContent
    {
      public IBoxTree CurrentBoxTree { get; set; }

      public NetworkBuilderStackContent()
      {
        CurrentBoxTree = null;
      }

    }

    #endregion //NetworkBuilderStackContent class


    /// <summary>
    /// Frame stack; every Push in a visit is matched by a Pop before the visit returns, so after a
    /// build only the base frame from the constructor remains.
    /// </summary>
    LStack<NetworkBuilderStackContent> _stackAttributes = new LStack<NetworkBuilderStackContent>();

    /// <summary>
    /// Held per builder instance, so the remembered operand survives between statements of one
    /// build until a RETURN or jump without condition consumes it and sets it back to null.
    /// </summary>
    IOperand s_iopLastIntermediate = null;

    /// <summary>
    /// Identifies the POU whose signature and identifier info visit(ICallExpression) looks up to
    /// resolve callees.
    /// </summary>
    Guid _guidSignature = Guid.Empty;

    /// <summary>
    /// The base frame must exist before any visit, because every visit writes to TopOfStack and
    /// GetTree reads it.
    /// </summary>
    public NetworkBuilder(Guid guidSignature)
    {
      // push initial content on stack
      Push();
      _guidSignature = guidSignature;

    }


    /// <summary>
    /// Returns whatever the base frame holds after the build: in a sequence that is the tree of the
    /// last statement that set one, or null if none did or a RETURN or jump cleared it.
    /// </summary>
    public IBoxTree GetTree()
    {
      IBoxTree tree = TopOfStack.CurrentBoxTree;
      return tree;
    }

    /// <summary>
    /// Opens a child frame whose result starts as null, so a child that produces nothing can be
    /// told apart from an earlier result.
    /// </summary>
    public void Push()
    {
      _stackAttributes.Push(new NetworkBuilderStackContent());
    }

    /// <summary>
    /// Drops the child frame; its result must be read before this call, because it is lost
    /// afterwards.
    /// </summary>
    public void Pop()
    {
      _stackAttributes.Pop();
    }

    /// <summary>
    /// Frame the current visit writes its result into.
    /// </summary>
    private NetworkBuilderStackContent TopOfStack
    {
      get
      {
        NetworkBuilderStackContent head = _stackAttributes.Peek();
        return head;
      }
    }

    #region IExprVisitor Member

    /// <summary>
    /// Empty visits like this one leave the frame's tree unchanged, so the surrounding sequence
    /// keeps its previous result.
    /// </summary>
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IWhileStatement whilst)
    {
      // no support for iterations
      // already checked by IEC checks

    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IRepeatStatement repeat)
    {
      // no support for iterations
      // already checked by IEC checks
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IForStatement forloop)
    {
      // no support for iterations
      // already checked by IEC checks
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IExitStatement exit)
    {
      // no support for iterations
      // already checked by IEC checks
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IContinueStatement cont)
    {
      // no support for iterations
      // already checked by IEC checks
    }

    /// <summary>
    /// Statements share the caller's frame instead of each getting its own, so each statement that
    /// sets a tree replaces the previous one and the remembered intermediate operand can link an
    /// assignment to a later RETURN or jump.
    /// </summary>
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(ISequenceStatement seq)
    {
      IStatement[] statements = seq.Statements;
      foreach (IStatement stat in statements)
      {
        ((IExprement)stat).AcceptVisitor(this);
      }
    }

    /// <summary>
    /// Builds an assignment node whose RValue is the right side's tree and whose outputs are the
    /// assigned operands. It does nothing if the right side yields no tree or the left side is not
    /// an operand, with one exception: assigning literal TRUE to a call.
    /// </summary>
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IAssignmentExpression assign)
    {

      BoxTreeAssign assigntree = new BoxTreeAssign();
      // Right side is visited in its own frame so its tree does not replace the frame's current
      // result.
      Push();
      ((IExprement)assign.RValue).AcceptVisitor(this);
      assigntree.RValue = TopOfStack.CurrentBoxTree;

      Pop();

      if (assigntree.RValue != null)
      {
        // A chained assignment such as a := b := x arrives as an assignment node; it is flattened
        // so the new node takes x as RValue and lists b's output before a's, giving one node with
        // two outputs.
        if (assigntree.RValue is BoxTreeAssign)
        {
          BoxTreeAssign bta = assigntree.RValue as BoxTreeAssign;
          assigntree.RValue = bta.RValue;
          foreach (IOperand o in bta.Outputs.List)
            assigntree.Outputs.AppendOutputItem(o);

        }
        // Left side is visited in its own frame too; an operand reference yields a BoxTreeOperand,
        // a call yields a box.
        Push();
        ((IExprement)assign.LValue).AcceptVisitor(this);
        IBoxTree lvalue = TopOfStack.CurrentBoxTree;
        Pop();

        // When literal TRUE (Bool with value 1) is assigned to a call, the call's box replaces the
        // assignment entirely, so no assignment node is built.
        if (assign.RValue is ILiteralExpression && assign.LValue is ICallExpression)
        {
          ILiteralExpression litx = assign.RValue as ILiteralExpression;
          if (litx.ConstantType == TypeClass.Bool && litx.LongValue == 1)
          {
            TopOfStack.CurrentBoxTree = lvalue;
            return;
          }
        }
        // Left sides that are not operand trees, or operands without an Operand, add no output and
        // leave the frame's tree unchanged.
        IBoxTreeOperand iboplvalue = lvalue as BoxTreeOperand;
        if (iboplvalue != null && iboplvalue.Operand != null)
        {
          assigntree.Outputs.AppendOutputItem(iboplvalue.Operand);

          // Operands whose expression starts with this prefix are remembered, so that a following
          // unconditional RETURN or jump renames this output instead of building its own node.
          if (iboplvalue.Operand.OperandExpr.StartsWith("_B00"))
          {
            s_iopLastIntermediate = iboplvalue.Operand;
          }
          TopOfStack.CurrentBoxTree = assigntree;
        }
      }
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IIfStatement ifst)
    {
      // no support for if now
      // already checked by IEC checks
    }

    /// <summary>
    /// Builds an assignment node whose single output is flagged Return, with the condition as
    /// RValue. Without a condition the RValue is TRUE, unless an intermediate operand is
    /// remembered, which is then turned into the return itself.
    /// </summary>
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IReturnStatement returnst)
    {
      BoxTreeAssign assigntree = new BoxTreeAssign();


      if (returnst.Condition != null)
      {
        // Condition is visited in a child frame; if it yields no tree, the node is still built
        // with RValue left unset.
        Push();
        ((IExprement)returnst.Condition).AcceptVisitor(this);
        if (TopOfStack.CurrentBoxTree != null)
          assigntree.RValue = TopOfStack.CurrentBoxTree;
        Pop();
      }
      else
      {
        // No remembered operand: an unconditional return is modelled as TRUE driving the Return
        // output.
        if (s_iopLastIntermediate == null)
        {
          IBoxTreeOperand iboptree = new BoxTreeOperand();
          iboptree.Operand.OperandExpr = "TRUE";
          assigntree.RValue = iboptree;
        }
        else
        {
          //set RETURN flag to last intermediate operand
          s_iopLastIntermediate.Flags.Return = true;
          // The remembered operand is changed in place, so the assignment output that holds it now
          // reads RETURN; the frame's tree is cleared and the stored reference reset so it is used
          // only once.
          s_iopLastIntermediate.OperandExpr = "RETURN";
          s_iopLastIntermediate = null;
          TopOfStack.CurrentBoxTree = null;  //forget last TreeAssign
          return;
        }
      }
      // The Return output keeps no expression text; only its flag marks it.
      IOperand op = new Operand();
      op.Flags.Return = true;

      assigntree.Outputs.AppendOutputItem(op);
      TopOfStack.CurrentBoxTree = assigntree;

    }

    /// <summary>
    /// Mirrors visit(IReturnStatement), but the output is flagged Jump and carries the target label
    /// as its expression.
    /// </summary>
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IJumpStatement gotost)
    {
      BoxTreeAssign assigntree = new BoxTreeAssign();

      if (gotost.Condition != null)
      {
        Push();
        ((IExprement)gotost.Condition).AcceptVisitor(this);
        if (TopOfStack.CurrentBoxTree != null)
          assigntree.RValue = TopOfStack.CurrentBoxTree;
        Pop();
      }
      else
      {
        if (s_iopLastIntermediate == null)
        {
          IBoxTreeOperand iboptree = new BoxTreeOperand();
          iboptree.Operand.OperandExpr = "TRUE";
          assigntree.RValue = iboptree;
        }
        else
        {
          //set Jump flag to last intermediate operand
          s_iopLastIntermediate.Flags.Jump = true;
          // The remembered output becomes the jump target: its expression is replaced by the label
          // text and it is consumed so a later RETURN or jump cannot reuse it.
          s_iopLastIntermediate.OperandExpr = gotost.Label;
          s_iopLastIntermediate = null;
          TopOfStack.CurrentBoxTree = null;  //forget last TreeAssign
          return;
        }
      }
      IOperand op = new Operand();
      // Example: a jump to label L1 with condition x gives a node with RValue x and one output
      // "L1" flagged Jump.
      op.OperandExpr = gotost.Label;

      op.Flags.Jump = true;
      assigntree.Outputs.AppendOutputItem(op);
      TopOfStack.CurrentBoxTree = assigntree;

    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(ILabelStatement label)
    {

    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(ICommentStatement comment)
    {

    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IPragmaStatement pragma)
    {
      // no pragma support in network language
    }

    /// <summary>
    /// The expression is visited in the current frame, so its tree becomes this statement's result.
    /// </summary>
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IExpressionStatement expstat)
    {
      ((IExprement)expstat.Expr).AcceptVisitor(this);
    }

    /// <summary>
    /// Builds a box for a function, function block instance or operator call. Its type and output
    /// slots come from the callee's signature when it can be resolved. Each input assignment,
    /// matched by position, gives one input item.
    /// </summary>
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(ICallExpression call)
    {
      BoxTreeBox boxtree = new BoxTreeBox();

      // Starts with the callee text as box type and no instance; both may be replaced once the
      // callee resolves to a function block instance.
      boxtree.BoxType = call.Callee.ToString();

      boxtree.Instance.OperandExpr = null;
      IPreCompileContext pccx;
      // The precompile scope is created only after pccx is known to be non-null.
      ISignature iSignatureOfPou = APEnvironment.LanguageModelMgr.FindSignature(_guidSignature, out pccx);
      ISignature funcblocksignature = null;
      if (pccx != null)
      {
        IPrecompileScope pcscopex = pccx.CreatePrecompileScope(Guid.Empty);
        IIdentifierInfo[] iio = pccx.GetIdentifierInfo(_guidSignature, call.Callee.ToString());
        if (iio != null && iio.Length > 0)
        {
          // A callee of custom type is an instance: for callee inst of type MyFb, Instance becomes
          // "inst", BoxType becomes "MyFb" and the signature is looked up globally as "MYFB".
          if (iio[0].Type != null && iio[0].Type.Class == TypeClass.Custom)
          {
            boxtree.Instance.OperandExpr = boxtree.BoxType;
            boxtree.BoxType = iio[0].Type.ToString();
            funcblocksignature = pcscopex.FindSignatureGlobal(boxtree.BoxType.ToUpperInvariant());
          }
          else if (iio[0].Signature != null && iio[0].Signature.POUType == Operator.Call)
            funcblocksignature = iio[0].Signature;
        }
        if (funcblocksignature != null)
        {
          // Only outputs that are not in-out variables get a slot. The first slot is null and each
          // later one is an operand with empty text, so three such outputs give [null, "", ""].
          // Named output parameters are added only for call types other than Call and
          // FunctionBlockCall.
          boxtree.CallType = funcblocksignature.POUType;
          bool isfirst = true;
          foreach (IVariable ivar in funcblocksignature.AllOutputs)
          {
            if (!ivar.HasFlag(VarFlag.InOutVar))
            {
              if (boxtree.CallType != Operator.Call && boxtree.CallType != Operator.FunctionBlockCall)
                boxtree.OutputParams.AppendParam(ivar.OrgName, ivar.Type.ToString());
              if (!isfirst)
              {
                IOperand op = new Operand();
                op.OperandExpr = "";
                boxtree.Outputs.AppendOutputItem(op);
              }
              else
              {
                boxtree.Outputs.AppendOutputItem(null);
                isfirst = false;
              }
            }

          }
        }
      }
      IAssignmentExpression[] inputitems = call.InputAssigns;
      IVariable[] inputs = new IVariable[0];
      IVariable[] inouts = new IVariable[0];
      if (funcblocksignature != null)
      {
        inputs = funcblocksignature.Inputs;
        inouts = funcblocksignature.InOuts;
      }
      // Count is the larger of the formal input count and the actual input assignments. With 2
      // inputs, 1 in-out and 3 assignments, Count is 3: slots 0 and 1 take input names and slot 2
      // the in-out name. With only 2 assignments the in-out gets no parameter.
      int Count = inputs.Length;
      if (inputitems.Length > Count)
        Count = inputitems.Length;
      for (int i = 0; i < Count; i++)
      {
        if (i < inputs.Length)
        {
          IVariable ivar = inputs[i];
          boxtree.InputParams.AppendParam(ivar.OrgName, ivar.Type.ToString());
        }

        else if (i >= inputs.Length && i < inputs.Length + inouts.Length)
        {
          IVariable ivar = inouts[i - inputs.Length];
          boxtree.InputParams.AppendParam(ivar.OrgName, ivar.Type.ToString());
        }

        // Pairing is by position, not by parameter name. A missing, null or "!!!ERROR!!!" actual,
        // or one yielding no tree, still gets an empty operand so input items stay aligned with
        // parameters.
        if (i < inputitems.Length && inputitems[i].RValue != null && ((IExprement)inputitems[i].RValue).ToString() != "!!!ERROR!!!")
        {
          Push();
          ((IExprement)inputitems[i].RValue).AcceptVisitor(this);
          if (TopOfStack.CurrentBoxTree != null)
            boxtree.AppendInputItem(TopOfStack.CurrentBoxTree);
          else
          {
            IBoxTreeOperand iocopy = new BoxTreeOperand();
            iocopy.Operand.OperandExpr = "";
            boxtree.AppendInputItem(iocopy);
          }
          Pop();
        }
        else
        {
          IBoxTreeOperand iocopy = new BoxTreeOperand();
          iocopy.Operand.OperandExpr = "";
          boxtree.AppendInputItem(iocopy);
        }
      }
      // The call box becomes this frame's result even when the callee could not be resolved.
      TopOfStack.CurrentBoxTree = boxtree;
    }


    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IDefineReference defref)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IVariableReference varref)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(ITypeReference typeref)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IPouReference pouref)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IDefinedExpression defexp)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IPragmaOperatorExpression popexp)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IPragmaIfStatement pifst)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IDefineStatement defstate)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IHasTypeExpression hastype)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IHasAttributeExpression hasattribute)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IHasValueExpression hasvalue)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }
    
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IPragmaAssertion assertion)
    {
      // no preprocessing done anymore at the time of languagemodel assignment
    }

    #endregion

    #region helper functions

    /// <summary>
    /// Operators whose boxes accept any number of inputs; visit(IOperatorExpression) uses this to
    /// merge nested boxes of the same type.
    /// </summary>
    public bool IsExtensible(Operator op)
    {
      switch(op)
      {
        case Operator.And:
        case Operator.Or:
        case Operator.Add:
        case Operator.Mul:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Maps operators to box type names; operators not listed fall back to the upper-cased enum
    /// name, so Operator.And gives "AND".
    /// </summary>
    public string GetTextOfOperator(Operator op)
    {
      switch (op)
      {
        case Operator.Add:
          return "ADD";
        case Operator.Sub:
          return "SUB";
        case Operator.Mul:
          return "MUL";
        case Operator.Div:
          return "DIV";
        case Operator.Lt:
          return "LT";
        case Operator.LtEq:
          return "LE";
        case Operator.Eq:
          return "EQ";
        case Operator.NEq:
          return "NE";
        case Operator.Gt:
          return "GT";
        case Operator.GtEq:
          return "GE";
        case Operator.Pow:
          return "EXPT";
      }
      return op.ToString().ToUpperInvariant();
    }

    #endregion //helper functions

    #region IExprVisitor Member

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IOperatorExpression op)
    {
      // Negation builds no box: the single operand is visited in the current frame and its tree is
      // flagged Negation2, so NOT x becomes x with a negation mark; any other operand count leaves
      // the frame unchanged.
      if (op.Code == Operator.Neg)
      {
        IExpression[] operands = op.Operands;
        if (operands.Length != 1)
          return;
        ((IExprement)operands[0]).AcceptVisitor(this);
        IBoxTree iboptreex = TopOfStack.CurrentBoxTree;
        if (iboptreex != null)
         (iboptreex.Flags as IFlags2).Negation2 = true;
        return;
      }   
      BoxTreeBox boxtree = new BoxTreeBox();

      boxtree.BoxType = GetTextOfOperator(op.Code);
      boxtree.Instance.OperandExpr = null;
      IExpression[] inputitems = op.Operands;
      IBoxTree firstitem = null;
      // Each operand is visited in its own frame and its tree becomes one input of the box, in
      // operand order.
      foreach (IExpression iexp in inputitems)
      {
        Push();
        ((IExprement)iexp).AcceptVisitor(this);
        firstitem = TopOfStack.CurrentBoxTree;
        Pop();
        // For AND, OR, ADD and MUL a nested, not negated box of the same kind is merged by taking
        // over its inputs, so a + (b + c) becomes one ADD box with three inputs.
        if (IsExtensible(op.Code) && firstitem is BoxTreeBox)
        {
          BoxTreeBox bxt = firstitem as BoxTreeBox;
          IFlags2 bxtflags = bxt.Flags as IFlags2;
          if (bxt.BoxType == boxtree.BoxType && (bxtflags == null || !bxtflags.Negation2))
          {
            foreach (IBoxTree ibxt in bxt.InputItemList)
              boxtree.AppendInputItem(ibxt);
            continue;
          }
        }

        // If any operand yields no tree, the whole box is dropped and the frame keeps its earlier
        // result.
        if (firstitem == null)
          return;
        boxtree.AppendInputItem(firstitem);
      }
      TopOfStack.CurrentBoxTree = boxtree;
    }


    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IConversionExpression conv)
    {
      // Box type is built from the upper-cased type class names, with DateTime shortened to DT and
      // DateTimeOfDay to TOD, so Bool to DateTime gives "BOOL_TO_DT".
      string from = conv.From.ToString().ToUpperInvariant();
      if (conv.From == TypeClass.DateTime)
        from = "DT";
      if (conv.From == TypeClass.DateTimeOfDay)
        from = "TOD";
      string to = conv.To.ToString().ToUpperInvariant();
      if (conv.To == TypeClass.DateTime)
        to = "DT";
      if (conv.To == TypeClass.DateTimeOfDay)
        to = "TOD";
      BoxTreeBox boxtree = new BoxTreeBox();

      boxtree.BoxType = from + "_TO_" + to;
      boxtree.Instance.OperandExpr = null;
      Push();
      ((IExprement)conv.Exp).AcceptVisitor(this);
      IBoxTree firstitem = TopOfStack.CurrentBoxTree;
      Pop();
      // If the converted expression yields no tree, no conversion box is built and the frame keeps
      // its earlier result.
      if (firstitem == null)
        return;
      boxtree.AppendInputItem(firstitem);
      TopOfStack.CurrentBoxTree = boxtree;
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IThisExpression thisexp)
    {
      // This and the following leaf visits turn the expression's text into a single operand with
      // no inputs.
      IBoxTreeOperand iboptree = new BoxTreeOperand();
      iboptree.Operand.OperandExpr = thisexp.ToString();
      TopOfStack.CurrentBoxTree = iboptree;
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IBaseExpression baseexp)
    {
      IBoxTreeOperand iboptree = new BoxTreeOperand();
      iboptree.Operand.OperandExpr = baseexp.ToString();
      TopOfStack.CurrentBoxTree = iboptree;
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(ILiteralExpression literal)
    {
      // Literal text becomes the operand; visit(IAssignmentExpression) checks literal type and
      // value, not this text, when it spots a TRUE assignment to a call.
      IBoxTreeOperand iboptree = new BoxTreeOperand();
      iboptree.Operand.OperandExpr = literal.ToString();
      TopOfStack.CurrentBoxTree = iboptree;
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IAddressExpression address)
    {
      IBoxTreeOperand iboptree = new BoxTreeOperand();
      iboptree.Operand.OperandExpr = address.ToString();
      TopOfStack.CurrentBoxTree = iboptree;
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IVariableExpression variable)
    {
      IBoxTreeOperand iboptree = new BoxTreeOperand();
      iboptree.Operand.OperandExpr = variable.ToString();
      TopOfStack.CurrentBoxTree = iboptree;
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IIndexAccessExpression indexaccess)
    {
      IBoxTreeOperand iboptree = new BoxTreeOperand();
      // The whole indexed access, index expression included, becomes one operand; the index is not
      // split into boxes.
      iboptree.Operand.OperandExpr = indexaccess.ToString();
      TopOfStack.CurrentBoxTree = iboptree;
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(ICompoAccessExpression compo)
    {
      IBoxTreeOperand iboptree = new BoxTreeOperand();
      iboptree.Operand.OperandExpr = compo.ToString();
      TopOfStack.CurrentBoxTree = iboptree;
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IDeRefAccessExpression deref)
    {
      IBoxTreeOperand iboptree = new BoxTreeOperand();
      iboptree.Operand.OperandExpr = deref.ToString();
      TopOfStack.CurrentBoxTree = iboptree;
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IGlobalScopeExpression globexp)
    {
      IBoxTreeOperand iboptree = new BoxTreeOperand();
      iboptree.Operand.OperandExpr = globexp.ToString();
      TopOfStack.CurrentBoxTree = iboptree;
    }

    #endregion

    #region Not supported


    /// <summary>
    /// Unsupported constructs below produce no tree and leave the frame's current result as it was.
    /// </summary>
    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IEmptyStatement empty)
    {

    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(ICaseRangeExpression caserange)
    {

    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(ICaseLabelStatement caselabel)
    {
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(ICaseStatement casest)
    {
    }

    [SuppressMessage("AP.Naming", "MethodName")]
    public void visit(IBreakPointStatement bpstate)
    {
      // no more breakpoints in languagemodel
    }

    #endregion

  }


}
