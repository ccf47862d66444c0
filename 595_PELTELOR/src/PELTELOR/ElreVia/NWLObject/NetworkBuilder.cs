using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Builds a box tree from ST statements and expressions
	/// </summary>
	public class NetworkBuilder : IExprVisitor {
		/// <summary>
		/// Held per builder instance, so the last intermediate result persists between statements
		/// of one build until a RETURN or jump consumes it.
		/// </summary>
		private IOperand s_iopLastIntermediate;

		/// <summary>
		/// Stack of result frames; the bottom frame is pushed by the constructor, so GetTree and
		/// TopOfStack have a frame to read before any visit.
		/// </summary>
		private LStack<NetworkBuilderStackContent> _stackAttributes = new LStack<NetworkBuilderStackContent>();
		/// <summary>
		/// Identifies the POU whose declarations are used to resolve called names into signatures
		/// in visit(ICallExpression).
		/// </summary>
		private Guid _guidSignature = Guid.Empty;

		public NetworkBuilder(Guid guidSignature) {
			Push();
			_guidSignature = guidSignature;
		}

		/// <summary>
		/// Returns the tree held by the current top frame; after visiting a sequence this is the
		/// tree of the last statement that set one, because statements in a sequence share one
		/// frame.
		/// </summary>
		public IBoxTree GetTree() {
			return TopOfStack.CurrentBoxTree;
		}

		/// <summary>
		/// Push and Pop must stay balanced around each child visit, otherwise a parent reads a
		/// child's frame or loses its own.
		/// </summary>
		public void Push() {
			_stackAttributes.Push(new NetworkBuilderStackContent());
		}

		public void Pop() {
			_stackAttributes.Pop();
		}

		private NetworkBuilderStackContent TopOfStack {
			get { return _stackAttributes.Peek(); }
		}

		/// <summary>
		/// Visitors with an empty body produce no tree and leave the current frame's tree exactly
		/// as it was, including a tree set by an earlier statement.
		/// </summary>
		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IWhileStatement whilst) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IRepeatStatement repeat) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IForStatement forloop) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IExitStatement exit) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IContinueStatement cont) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(ISequenceStatement seq) {
			// All statements are visited in the same frame, so each one that produces a tree
			// replaces the one before it.
			foreach (IStatement statement in seq.Statements) {
				statement.AcceptVisitor(this);
			}
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IAssignmentExpression assign) {
			BoxTreeAssign boxAssign = new BoxTreeAssign();

			// The right side is built in its own frame; if it yields no tree the assignment
			// produces nothing and the current frame is left untouched.
			Push();
			assign.RValue.AcceptVisitor(this);
			boxAssign.RValue = TopOfStack.CurrentBoxTree;
			Pop();
			if (boxAssign.RValue == null) {
				return;
			}

			// chained assignment: take over the outputs of the inner assignment
			if (boxAssign.RValue is BoxTreeAssign) {
				// For a := b := x the inner assignment already carries b as output, so the outer
				// box takes over x as its value and b as an output, and a is appended later,
				// giving one box with two outputs.
				BoxTreeAssign innerAssign = boxAssign.RValue as BoxTreeAssign;
				boxAssign.RValue = innerAssign.RValue;
				foreach (IOperand output in innerAssign.Outputs.List) {
					boxAssign.Outputs.AppendOutputItem(output);
				}
			}

			Push();
			assign.LValue.AcceptVisitor(this);
			// The left side is visited after the right side, so its outputs come after those taken
			// from an inner assignment.
			IBoxTree lvalueTree = TopOfStack.CurrentBoxTree;
			Pop();

			// a call assigned to TRUE is shown as the call box alone
			if (assign.RValue is ILiteralExpression && assign.LValue is ICallExpression) {
				ILiteralExpression literal = assign.RValue as ILiteralExpression;
				if (literal.ConstantType == TypeClass.Bool && literal.LongValue == 1L) {
					// The right-side tree built above is dropped here; only the call tree from the
					// left side becomes the result.
					TopOfStack.CurrentBoxTree = lvalueTree;
					return;
				}
			}

			IBoxTreeOperand lvalueOperand = lvalueTree as BoxTreeOperand;
			// Only a left side that resolves to a plain operand with a value gives an output;
			// otherwise the current frame keeps its previous tree and the built box is discarded.
			if (lvalueOperand != null && lvalueOperand.Operand != null) {
				boxAssign.Outputs.AppendOutputItem(lvalueOperand.Operand);
				if (lvalueOperand.Operand.OperandExpr.StartsWith("_B00")) {
					// Remembers an operand whose text begins with that prefix so that a following
					// RETURN or jump without condition can reuse it instead of building a new box.
					s_iopLastIntermediate = lvalueOperand.Operand;
				}
				TopOfStack.CurrentBoxTree = boxAssign;
			}
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IIfStatement ifst) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IReturnStatement returnst) {
			BoxTreeAssign boxAssign = new BoxTreeAssign();

			// With a condition, the condition tree becomes the value of the assignment box; if it
			// yields no tree the box has no value but still gets the RETURN output.
			if (returnst.Condition != null) {
				Push();
				returnst.Condition.AcceptVisitor(this);
				if (TopOfStack.CurrentBoxTree != null) {
					boxAssign.RValue = TopOfStack.CurrentBoxTree;
				}
				Pop();
			}
			else if (s_iopLastIntermediate == null) {
				// An unconditional RETURN with nothing pending is drawn as TRUE assigned to the
				// return output.
				IBoxTreeOperand trueOperand = new BoxTreeOperand();
				trueOperand.Operand.OperandExpr = "TRUE";
				boxAssign.RValue = trueOperand;
			}
			else {
				// the last intermediate result becomes the return
				s_iopLastIntermediate.Flags.Return = true;
				// The pending operand is turned into the return target in place and cleared, so a
				// second RETURN without condition falls back to the TRUE case; this frame's tree
				// is set to null, so no new box is produced.
				s_iopLastIntermediate.OperandExpr = "RETURN";
				s_iopLastIntermediate = null;
				TopOfStack.CurrentBoxTree = null;
				return;
			}

			// The output operand gets no text here; only its Return flag marks it as the return
			// target.
			IOperand returnOperand = new Operand();
			returnOperand.Flags.Return = true;
			boxAssign.Outputs.AppendOutputItem(returnOperand);
			TopOfStack.CurrentBoxTree = boxAssign;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IJumpStatement gotost) {
			BoxTreeAssign boxAssign = new BoxTreeAssign();

			// Follows the same three cases as visit(IReturnStatement), with the jump label as the
			// target text instead of RETURN.
			if (gotost.Condition != null) {
				Push();
				gotost.Condition.AcceptVisitor(this);
				if (TopOfStack.CurrentBoxTree != null) {
					boxAssign.RValue = TopOfStack.CurrentBoxTree;
				}
				Pop();
			}
			else if (s_iopLastIntermediate == null) {
				IBoxTreeOperand trueOperand = new BoxTreeOperand();
				trueOperand.Operand.OperandExpr = "TRUE";
				boxAssign.RValue = trueOperand;
			}
			else {
				// the last intermediate result becomes the jump
				s_iopLastIntermediate.Flags.Jump = true;
				// The pending operand takes the label as its text and the Jump flag, then is
				// cleared so it is used only once.
				s_iopLastIntermediate.OperandExpr = gotost.Label;
				s_iopLastIntermediate = null;
				TopOfStack.CurrentBoxTree = null;
				return;
			}

			IOperand jumpOperand = new Operand();
			// Unlike the return output, the jump output carries the label text alongside the Jump
			// flag.
			jumpOperand.OperandExpr = gotost.Label;
			jumpOperand.Flags.Jump = true;
			boxAssign.Outputs.AppendOutputItem(jumpOperand);
			TopOfStack.CurrentBoxTree = boxAssign;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(ILabelStatement label) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(ICommentStatement comment) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IPragmaStatement pragma) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IExpressionStatement expstat) {
			// The expression is visited in the current frame without a push, so its tree becomes
			// the statement's tree.
			expstat.Expr.AcceptVisitor(this);
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(ICallExpression call) {
			BoxTreeBox box = new BoxTreeBox();
			// Starts with the callee text as box type and no instance; both are replaced below
			// when the callee is a function block instance.
			box.BoxType = call.Callee.ToString();
			box.Instance.OperandExpr = null;

			IPreCompileContext context;
			APEnvironment.LanguageModelMgr.FindSignature(_guidSignature, out context);
			// Without a context no signature is found, so the box keeps the callee name and gets
			// only the parameters and inputs derived from the call itself.
			IPrecompileScope scope = context != null ? context.CreatePrecompileScope(Guid.Empty) : null;
			ISignature signature = null;

			if (context != null) {
				IIdentifierInfo[] infos = context.GetIdentifierInfo(_guidSignature, call.Callee.ToString());
				if (infos != null && infos.Length != 0) {
					// Only the first identifier info found is examined; a user-defined type means
					// the callee names an instance, so the instance name moves to the instance
					// field and the type name becomes the box type.
					if (infos[0].Type != null && infos[0].Type.Class == TypeClass.Userdef) {
						// call of a function block instance
						box.Instance.OperandExpr = box.BoxType;
						box.BoxType = infos[0].Type.ToString();
						// The type name is upper-cased for the global signature lookup; if that
						// lookup fails the box keeps the new type but gets no outputs or
						// parameters.
						signature = scope.FindSignatureGlobal(box.BoxType.ToUpperInvariant());
					}
					else if (infos[0].Signature != null && infos[0].Signature.POUType == Operator.Function) {
						signature = infos[0].Signature;
					}
				}

				if (signature != null) {
					box.CallType = signature.POUType;
					bool bFirstOutput = true;
					foreach (IVariable output in signature.AllOutputs) {
						if (!output.HasFlag(VarFlag.Hidden)) {
							// Named output parameters are listed only for callees other than
							// functions and methods, whose single value leaves the box unnamed.
							if (box.CallType != Operator.Function && box.CallType != Operator.Method) {
								box.OutputParams.AppendParam(output.OrgName, output.Type.ToString());
							}
							// One output slot is added per visible output: the first is a null
							// slot and every further one an empty operand, so three visible
							// outputs give null, empty, empty.
							if (!bFirstOutput) {
								IOperand emptyOperand = new Operand();
								emptyOperand.OperandExpr = "";
								box.Outputs.AppendOutputItem(emptyOperand);
							}
							else {
								box.Outputs.AppendOutputItem(null);
								bFirstOutput = false;
							}
						}
					}
				}
			}

			IAssignmentExpression[] inputAssigns = call.InputAssigns;
			// Empty arrays keep the loop below working when no signature was found; then each
			// argument gets an input item but no parameter name.
			IVariable[] inputs = new IVariable[0];
			IVariable[] inOuts = new IVariable[0];
			if (signature != null) {
				inputs = signature.Inputs;
				inOuts = signature.InOuts;
			}

			// The loop runs over whichever is longer, the declared inputs or the given arguments;
			// with 2 inputs and 3 arguments it runs 3 times.
			int paramCount = inputs.Length;
			if (inputAssigns.Length > paramCount) {
				paramCount = inputAssigns.Length;
			}

			for (int i = 0; i < paramCount; i++) {
				if (i < inputs.Length) {
					IVariable input = inputs[i];
					box.InputParams.AppendParam(input.OrgName, input.Type.ToString());
				}
				else if (i >= inputs.Length && i < inputs.Length + inOuts.Length) {
					IVariable inOut = inOuts[i - inputs.Length];
					box.InputParams.AppendParam(inOut.OrgName, inOut.Type.ToString());
				}

				// Arguments that are missing, have no value or whose text equals that marker get
				// an empty operand, so each position always gets exactly one input item.
				if (i < inputAssigns.Length && inputAssigns[i].RValue != null && inputAssigns[i].RValue.ToString() != "!!!ERROR!!!") {
					// Each argument is built in its own frame so it cannot overwrite the call box
					// being assembled.
					Push();
					inputAssigns[i].RValue.AcceptVisitor(this);
					if (TopOfStack.CurrentBoxTree != null) {
						box.AppendInputItem(TopOfStack.CurrentBoxTree);
					}
					else {
						BoxTreeOperand emptyArg = new BoxTreeOperand();
						emptyArg.Operand.OperandExpr = "";
						box.AppendInputItem(emptyArg);
					}
					Pop();
				}
				else {
					BoxTreeOperand emptyInput = new BoxTreeOperand();
					emptyInput.Operand.OperandExpr = "";
					box.AppendInputItem(emptyInput);
				}
			}

			TopOfStack.CurrentBoxTree = box;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IDefineReference defref) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IVariableReference varref) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(ITypeReference typeref) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IPouReference pouref) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IDefinedExpression defexp) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IPragmaOperatorExpression popexp) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IPragmaIfStatement pifst) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IDefineStatement defstate) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IHasTypeExpression hastype) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IHasAttributeExpression hasattribute) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IHasValueExpression hasvalue) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IPragmaAssertion assertion) {
		}

		/// <summary>
		/// Operators listed here may take more than two inputs, which lets
		/// visit(IOperatorExpression) merge nested boxes of the same kind into one.
		/// </summary>
		public bool IsExtensible(Operator op) {
			switch (op) {
				case Operator.And:
				case Operator.Or:
				case Operator.Plus:
				case Operator.Mul:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Operators with explicit names map to their box names; any other operator uses its enum
		/// name upper-cased, so Operator.And gives AND.
		/// </summary>
		public string GetTextOfOperator(Operator op) {
			switch (op) {
				case Operator.Plus:
					return "ADD";
				case Operator.Minus:
					return "SUB";
				case Operator.Mul:
					return "MUL";
				case Operator.Div:
					return "DIV";
				case Operator.Lt:
					return "LT";
				case Operator.Le:
					return "LE";
				case Operator.Eq:
					return "EQ";
				case Operator.Ne:
					return "NE";
				case Operator.Gt:
					return "GT";
				case Operator.Ge:
					return "GE";
				case Operator.Expt:
					return "EXPT";
				default:
					return op.ToString().ToUpperInvariant();
			}
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IOperatorExpression op) {
			// NOT builds no box of its own; its operand is visited in the current frame and the
			// resulting tree is marked as negated.
			if (op.Code == Operator.Not) {
				// NOT is shown as negation of the operand
				IExpression[] notOperands = op.Operands;
				// A NOT without exactly one operand produces nothing and leaves the current frame
				// unchanged.
				if (notOperands.Length != 1) {
					return;
				}
				notOperands[0].AcceptVisitor(this);
				IBoxTree negated = TopOfStack.CurrentBoxTree;
				if (negated != null) {
					(negated.Flags as IFlags2).Negation2 = true;
				}
				return;
			}

			BoxTreeBox box = new BoxTreeBox();
			box.BoxType = GetTextOfOperator(op.Code);
			box.Instance.OperandExpr = null;

			IExpression[] operands = op.Operands;
			IBoxTree operandTree = null;
			// Each operand is built in its own frame so the box under construction is kept aside
			// until all inputs are collected.
			foreach (IExpression operand in operands) {
				Push();
				operand.AcceptVisitor(this);
				operandTree = TopOfStack.CurrentBoxTree;
				Pop();

				// merge nested boxes of the same extensible operator
				if (IsExtensible(op.Code) && operandTree is BoxTreeBox) {
					BoxTreeBox innerBox = operandTree as BoxTreeBox;
					// For a + b + c, the inner ADD(a, b) is flattened, giving ADD(a, b, c) instead
					// of two boxes; a negated inner box is kept.
					IFlags2 innerFlags = innerBox.Flags as IFlags2;
					if (innerBox.BoxType == box.BoxType && (innerFlags == null || !innerFlags.Negation2)) {
						foreach (IBoxTree input in innerBox.InputItemList) {
							box.AppendInputItem(input);
						}
						continue;
					}
				}

				// If any operand yields no tree the whole operator is abandoned and the current
				// frame keeps its previous tree.
				if (operandTree == null) {
					return;
				}
				box.AppendInputItem(operandTree);
			}

			TopOfStack.CurrentBoxTree = box;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IConversionExpression conv) {
			string fromType = conv.From.ToString().ToUpperInvariant();
			// Date-and-time and time-of-day types use their short names, so a conversion from
			// DateAndTime to TimeOfDay gives the box type DT_TO_TOD.
			if (conv.From == TypeClass.DateAndTime) {
				fromType = "DT";
			}
			if (conv.From == TypeClass.TimeOfDay) {
				fromType = "TOD";
			}

			string toType = conv.To.ToString().ToUpperInvariant();
			if (conv.To == TypeClass.DateAndTime) {
				toType = "DT";
			}
			if (conv.To == TypeClass.TimeOfDay) {
				toType = "TOD";
			}

			BoxTreeBox box = new BoxTreeBox();
			// Other types use their upper-cased type class name on each side of _TO_, and the box
			// gets the converted expression as its only input.
			box.BoxType = fromType + "_TO_" + toType;
			box.Instance.OperandExpr = null;

			Push();
			conv.Exp.AcceptVisitor(this);
			IBoxTree input = TopOfStack.CurrentBoxTree;
			Pop();
			// A conversion whose expression yields no tree produces nothing and leaves the current
			// frame unchanged.
			if (input == null) {
				return;
			}

			box.AppendInputItem(input);
			TopOfStack.CurrentBoxTree = box;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IThisExpression thisexp) {
			// Leaf expressions become a single operand whose text is the expression's own text,
			// and they build no further subtree.
			BoxTreeOperand operand = new BoxTreeOperand();
			operand.Operand.OperandExpr = thisexp.ToString();
			TopOfStack.CurrentBoxTree = operand;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IBaseExpression baseexp) {
			BoxTreeOperand operand = new BoxTreeOperand();
			operand.Operand.OperandExpr = baseexp.ToString();
			TopOfStack.CurrentBoxTree = operand;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(ILiteralExpression literal) {
			BoxTreeOperand operand = new BoxTreeOperand();
			operand.Operand.OperandExpr = literal.ToString();
			TopOfStack.CurrentBoxTree = operand;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IAddressExpression address) {
			BoxTreeOperand operand = new BoxTreeOperand();
			operand.Operand.OperandExpr = address.ToString();
			TopOfStack.CurrentBoxTree = operand;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IVariableExpression variable) {
			BoxTreeOperand operand = new BoxTreeOperand();
			operand.Operand.OperandExpr = variable.ToString();
			TopOfStack.CurrentBoxTree = operand;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IIndexAccessExpression indexaccess) {
			BoxTreeOperand operand = new BoxTreeOperand();
			operand.Operand.OperandExpr = indexaccess.ToString();
			TopOfStack.CurrentBoxTree = operand;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(ICompoAccessExpression compo) {
			BoxTreeOperand operand = new BoxTreeOperand();
			operand.Operand.OperandExpr = compo.ToString();
			TopOfStack.CurrentBoxTree = operand;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IDeRefAccessExpression deref) {
			BoxTreeOperand operand = new BoxTreeOperand();
			operand.Operand.OperandExpr = deref.ToString();
			TopOfStack.CurrentBoxTree = operand;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IGlobalScopeExpression globexp) {
			BoxTreeOperand operand = new BoxTreeOperand();
			operand.Operand.OperandExpr = globexp.ToString();
			TopOfStack.CurrentBoxTree = operand;
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IEmptyStatement empty) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(ICaseRangeExpression caserange) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(ICaseLabelStatement caselabel) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(ICaseStatement casest) {
		}

		[SuppressMessage("AP.Naming", "MethodName", Justification = "required by interface IExprVisitor")]
		public void visit(IBreakPointStatement bpstate) {
		}

		/// <summary>
		/// One frame on the builder stack; it holds the single tree produced by the most recent
		/// visit made while it was on top.
		/// </summary>
		private class NetworkBuilderStackContent {
			public NetworkBuilderStackContent() {
				CurrentBoxTree = null;
			}

			public IBoxTree CurrentBoxTree { get; set; }
		}
	}
}
