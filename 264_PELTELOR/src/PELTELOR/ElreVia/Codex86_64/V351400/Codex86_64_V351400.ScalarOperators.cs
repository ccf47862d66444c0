/*
 * Emits x86-64 code for operator expressions through three strategies: real arithmetic and
 * comparisons on the FPU, integer or real operations whose second operand is read straight from a
 * fixed memory address, and integer operations against a literal constant. Each operand is
 * generated inside its own PushAttributes/PopAttributes pair, and a general-register result is
 * read from TopOfStack.Register before the pop. The operator's result is then stored back into
 * TopOfStack.Register, with null marking a result that has no general register. Comparisons either
 * jump to the pending TopOfStack.Label, which is then cleared, or set a register to the
 * condition's value. Every false return from the two reg-mem and constant helpers happens before
 * any operand is generated, so nothing has to be undone.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64.V351400
{
	public partial class Codex86_64_V351400 : IX8664Codegenerator
	{
		#region operations
		/// <summary>
		/// Handles a real-typed expression in one of four forms: unary (Move, Abs, Sqrt, Negation),
		/// binary arithmetic, MulAdd, and relational. Unknown operators assert and return false.
		/// anNestingDepths holds one depth per operand and controls which operand is emitted first.
		/// </summary>
		private bool GenerateFPUOp(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
		{
			this.Assert(this.Adapter.IsReal(op.Operands[0].Type.DeRefType.Class), "Real type expected");
			int nOperands = op.Operands.Length;
			Operator code = op.Code;
			// The four unary operators skip this whole block and are handled by the single-operand
			// tail at the end of the method.
			if (code != Operator.Move && code != Operator.Abs && code != Operator.Sqrt && code != Operator.Negation)
			{
				if (code == Operator.Add || code == Operator.Mul || code == Operator.BinaryPlus || code == Operator.BinaryMinus || code == Operator.Multiplication || code == Operator.Division || code == Operator.BinaryPlus_ZeroSafe || code == Operator.BinaryMinus_ZeroSafe || code == Operator.Multiplication_ZeroSafe || code == Operator.Division_ZeroSafe)
				{
					this.Assert(nOperands == 2, "2 operands expected");
					bool bReverse = false;
					// The operand with the greater nesting depth is generated first. bReverse
					// tells CodeFPUOp that the operands arrived in reverse order, so that Sub and
					// Div still compute operand 0 op operand 1. Equal depths keep source order.
					if (anNestingDepths[0] >= anNestingDepths[1])
					{
						this.PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						this.PopAttributes();
						this.PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						this.PopAttributes();
					}
					else
					{
						this.PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						this.PopAttributes();
						this.PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						this.PopAttributes();
						bReverse = true;
					}
					this.m_cpu.CodeFPUOp(op.Code, bReverse);
					return true;
				}
				// MulAdd is emitted as a multiply followed by an add. Operands 0 and 1 are
				// generated and multiplied first, then operand 2 is generated and added, so the
				// result is op0 * op1 + op2 in that order.
				if (code == Operator.MulAdd)
				{
					this.PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					this.PopAttributes();
					this.PushAttributes();
					this.Adapter.Generate(op.Operands[1]);
					this.PopAttributes();
					this.m_cpu.CodeFPUOp(Operator.Mul, false);
					this.PushAttributes();
					this.Adapter.Generate(op.Operands[2]);
					this.PopAttributes();
					this.m_cpu.CodeFPUOp(Operator.Add, false);
					return true;
				}
				if (code != Operator.RelationalEquation && code != Operator.RelationalInequation && code != Operator.RelationalMore && code != Operator.RelationalMoreOrEqual && code != Operator.RelationalLess && code != Operator.RelationalLessOrEqual && code != Operator.RelationalLessOrEqual_ZeroSafe && code != Operator.RelationalMoreOrEqual_ZeroSafe && code != Operator.RelationalLess_ZeroSafe && code != Operator.RelationalMore_ZeroSafe && code != Operator.RelationalEquation_ZeroSafe && code != Operator.RelationalInequation_ZeroSafe)
				{
					this.Assert(false, "Unsupported real operation");
					return false;
				}
				this.Assert(nOperands == 2, "2 operands expected");
				// OptimizeJump is read before any operand is generated, because generating
				// operands pushes and pops frames on the attribute stack.
				bool optimizeJump = this.TopOfStack.OptimizeJump;
				Operator opCondition = op.Code;
				// By default, mirroring follows nesting depth. A strictly deeper left operand
				// keeps source order and mirrors the condition. Otherwise the operands are emitted
				// right first and the original condition is kept.
				bool bMirrorOperator = anNestingDepths[0] > anNestingDepths[1];
				// On newer versions the Less family is always mirrored and the More family never
				// is, so both reach the comparison as a More-type condition with the operands in
				// the matching order. For example, a < b is emitted as a, then b, with condition
				// More. Equality and inequality keep the depth-based choice.
				if (this.bVersionGreaterEqualV35700)
				{
					Operator codeRelation = op.Code;
					if (codeRelation == Operator.RelationalLess || codeRelation == Operator.RelationalLess_ZeroSafe || codeRelation == Operator.RelationalLessOrEqual || codeRelation == Operator.RelationalLessOrEqual_ZeroSafe)
					{
						bMirrorOperator = true;
					}
					else if (codeRelation == Operator.RelationalMore || codeRelation == Operator.RelationalMore_ZeroSafe || codeRelation == Operator.RelationalMoreOrEqual || codeRelation == Operator.RelationalMoreOrEqual_ZeroSafe)
					{
						bMirrorOperator = false;
					}
				}
				if (bMirrorOperator)
				{
					this.PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					this.PopAttributes();
					this.PushAttributes();
					this.Adapter.Generate(op.Operands[1]);
					this.PopAttributes();
					// The condition is swapped to match the operand order. Equation and Inequation
					// are symmetric and fall through the switch unchanged.
					switch (op.Code)
					{
						case Operator.RelationalLess:
						case Operator.RelationalLess_ZeroSafe:
							opCondition = Operator.RelationalMore;
							break;
						case Operator.RelationalLessOrEqual:
						case Operator.RelationalLessOrEqual_ZeroSafe:
							opCondition = Operator.RelationalMoreOrEqual;
							break;
						case Operator.RelationalMore:
						case Operator.RelationalMore_ZeroSafe:
							opCondition = Operator.RelationalLess;
							break;
						case Operator.RelationalMoreOrEqual:
						case Operator.RelationalMoreOrEqual_ZeroSafe:
							opCondition = Operator.RelationalLessOrEqual;
							break;
					}
				}
				else
				{
					this.PushAttributes();
					this.Adapter.Generate(op.Operands[1]);
					this.PopAttributes();
					this.PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					this.PopAttributes();
				}
				// Jump fusion is only used before V35700. On newer versions a comparison always
				// materialises a value in a register through setcc.
				if (optimizeJump && !this.bVersionGreaterEqualV35700)
				{
					this.Assert(this.TopOfStack.Label != null, "Label not known");
					if (this.TopOfStack.JumpIfFalse)
					{
						opCondition = this.Adapter.NegateCondition(opCondition);
					}
					// The FPU compare receives the original operator. The possibly negated and
					// mirrored opCondition is only used to pick the jump.
					this.m_cpu.CodeFPUOp(op.Code, false);
					this.m_cpu.CodeJump(opCondition, false, this.TopOfStack.Label);
					// The result was consumed by the jump, so the frame ends up with neither a
					// register nor a label.
					this.TopOfStack.Register = null;
					this.TopOfStack.Label = null;
				}
				else
				{
					this.m_cpu.CodeFPUOp(op.Code, false);
					// The FPU comparison leaves no general-register result, so a fresh register is
					// allocated to hold the setcc value.
					Register register = this.m_cpu.AllocateRegister();
					Condition condition = this.m_cpu.TranslateCondition(opCondition, false);
					this.m_cpu.CodeSetcc(condition, register, this.bVersionGreaterEqualV35700);
					this.TopOfStack.Register = register;
				}
				return true;
			}
			// The unary tail generates the single operand and applies the operator to it on the
			// FPU.
			this.Assert(nOperands == 1, "Only 1 operand expected");
			this.PushAttributes();
			this.Adapter.Generate(op.Operands[0]);
			this.PopAttributes();
			this.m_cpu.CodeFPUOp(op.Code, false);
			return true;
		}

		/// <summary>
		/// Tries to emit a binary operation with one operand addressed directly in memory instead
		/// of loading it separately. It returns false, with nothing emitted, when there are not
		/// exactly two operands, when either operand is a literal, when the type is non-scalar or
		/// under 4 bytes, when neither operand has a non-relative data location, or when the
		/// operator or operand layout is not supported.
		/// </summary>
		private bool GenerateRegMemOp(IOperatorExpression op, TypeClass tcOperator)
		{
			if (op.Operands.Length != 2)
			{
				return false;
			}
			// tcOperator overrides the operand type unless it is INVALID, in which case the type
			// of operand 0 is used.
			TypeClass typeClass = tcOperator;
			if (typeClass == TypeClass.INVALID)
			{
				typeClass = op.Operands[0].Type.DeRefType.Class;
			}
			if (op.Operands[0].IsLiteral || op.Operands[1].IsLiteral)
			{
				return false;
			}
			if (this.Adapter.GetTypeSize(typeClass) < 4 || !this.Adapter.IsScalar(typeClass))
			{
				return false;
			}
			this.Adapter.IsLInteger(typeClass);
			bool bRealOperator = this.Adapter.IsReal(typeClass);
			IExpression exprOperand = null;
			bool bReverse = false;
			// Operand 1 in fixed memory is preferred. bReverse is set only when operand 0 is the
			// memory operand, that is, when memory is on the left.
			IDataLocation dataLocation = op.Operands[1].DataLocation(this.Scope);
			// Only locations that are not relative qualify, which means the memory operand can be
			// addressed by its Area and Offset alone.
			if (dataLocation != null && !dataLocation.IsRelativ)
			{
				exprOperand = op.Operands[0];
			}
			if (exprOperand == null)
			{
				dataLocation = op.Operands[0].DataLocation(this.Scope);
				if (dataLocation != null && !dataLocation.IsRelativ)
				{
					exprOperand = op.Operands[1];
					bReverse = true;
				}
			}
			if (exprOperand == null)
			{
				return false;
			}
			switch (op.Code)
			{
				case Operator.BinaryMinus:
				case Operator.BinaryMinus_ZeroSafe:
					// For reals, the other operand is generated onto the FPU and the memory
					// operand is applied with bReverse. This keeps operand 0 minus operand 1
					// correct whichever side sits in memory.
					if (bRealOperator)
					{
						this.PushAttributes();
						this.Adapter.Generate(exprOperand);
						this.PopAttributes();
						this.m_cpu.CodeRegMemOp(op.Code, typeClass, null, dataLocation.Area, dataLocation.Offset, bReverse);
						this.TopOfStack.Register = null;
						return true;
					}
					// Integer subtraction only supports register minus memory. Memory minus
					// register is rejected so the caller can fall back.
					if (bReverse)
					{
						return false;
					}
					this.PushAttributes();
					this.Adapter.Generate(exprOperand);
					Register register = this.TopOfStack.Register;
					this.PopAttributes();
					TypeClass tc = typeClass;
					// Subtracting one DT from another on V35340 or later is coded as a UDINT
					// subtraction rather than with the DT type class.
					if (op.Operands[0].Type.DeRefType.Class == TypeClass.DT && op.Operands[1].Type.DeRefType.Class == TypeClass.DT && this.bVersionGreaterEqualV35340)
					{
						tc = TypeClass.UDINT;
					}
					this.m_cpu.CodeRegMemOp(op.Code, tc, register, dataLocation.Area, dataLocation.Offset, false);
					this.TopOfStack.Register = register;
					return true;
				case Operator.Multiplication:
				case Operator.Multiplication_ZeroSafe:
					if (bRealOperator)
					{
						this.PushAttributes();
						this.Adapter.Generate(exprOperand);
						this.PopAttributes();
						// Multiplication is commutative, so bReverse is ignored and false is
						// passed.
						this.m_cpu.CodeRegMemOp(op.Code, typeClass, null, dataLocation.Area, dataLocation.Offset, false);
						this.TopOfStack.Register = null;
						return true;
					}
					return false;
				case Operator.Division:
				case Operator.Division_ZeroSafe:
					if (bRealOperator)
					{
						this.PushAttributes();
						this.Adapter.Generate(exprOperand);
						this.PopAttributes();
						// Division passes bReverse like subtraction does, because the FPU must
						// know whether memory is the dividend or the divisor.
						this.m_cpu.CodeRegMemOp(op.Code, typeClass, null, dataLocation.Area, dataLocation.Offset, bReverse);
						this.TopOfStack.Register = null;
						return true;
					}
					return false;
				case Operator.RelationalEquation:
				case Operator.RelationalInequation:
				case Operator.RelationalMore:
				case Operator.RelationalMoreOrEqual:
				case Operator.RelationalLess:
				case Operator.RelationalLessOrEqual:
				case Operator.RelationalLessOrEqual_ZeroSafe:
				case Operator.RelationalMoreOrEqual_ZeroSafe:
				case Operator.RelationalLess_ZeroSafe:
				case Operator.RelationalMore_ZeroSafe:
				case Operator.RelationalEquation_ZeroSafe:
				case Operator.RelationalInequation_ZeroSafe:
					// Relational operators break out of the switch into the comparison code below.
					// Every other case returns from inside the switch.
					break;
				case Operator.BinaryPlus:
				case Operator.BinaryAnd:
				case Operator.BinaryOr:
				case Operator.BinaryXor:
				case Operator.BooleanAnd:
				case Operator.BooleanOr:
				case Operator.BooleanXor:
				case Operator.BinaryPlus_ZeroSafe:
					this.PushAttributes();
					this.Adapter.Generate(exprOperand);
					Register registerOperand = this.TopOfStack.Register;
					this.PopAttributes();
					// A real operand lives on the FPU, so no general register may have been
					// produced for it. An integer result is computed in place in the operand's
					// register.
					if (bRealOperator)
					{
						this.Assert(registerOperand == null, "Invalid operator");
					}
					this.m_cpu.CodeRegMemOp(op.Code, typeClass, registerOperand, dataLocation.Area, dataLocation.Offset, false);
					this.TopOfStack.Register = registerOperand;
					return true;
				default:
					return false;
			}
			// On V35700 or later, real comparisons are rejected when bFPU is set, leaving them to
			// GenerateFPUOp.
			if (this.bVersionGreaterEqualV35700 && this.Adapter.IsReal(typeClass) && this.bFPU)
			{
				return false;
			}
			bool optimizeJump = this.TopOfStack.OptimizeJump;
			// Signedness only affects the choice of integer condition codes. Reals are always
			// compared as unsigned.
			bool bSigned = this.Adapter.IsSigned(typeClass) && !this.Adapter.IsReal(typeClass);
			this.PushAttributes();
			this.Adapter.Generate(exprOperand);
			Register registerCompared = this.TopOfStack.Register;
			this.PopAttributes();
			Operator opCondition = op.Code;
			// When memory is on the left, the comparison is emitted as register versus memory, so
			// the condition is mirrored. For example, m >= x becomes x <= m. Equality is symmetric
			// and unchanged.
			if (bReverse)
			{
				switch (op.Code)
				{
					case Operator.RelationalMoreOrEqual:
					case Operator.RelationalMoreOrEqual_ZeroSafe:
						opCondition = Operator.RelationalLessOrEqual;
						break;
					case Operator.RelationalLessOrEqual:
					case Operator.RelationalLessOrEqual_ZeroSafe:
						opCondition = Operator.RelationalMoreOrEqual;
						break;
					case Operator.RelationalMore:
					case Operator.RelationalMore_ZeroSafe:
						opCondition = Operator.RelationalLess;
						break;
					case Operator.RelationalLess:
					case Operator.RelationalLess_ZeroSafe:
						opCondition = Operator.RelationalMore;
						break;
				}
			}
			if (optimizeJump)
			{
				this.Assert(this.TopOfStack.Label != null, "Label not known");
				// With JumpIfFalse the condition is negated, so the jump is taken exactly when the
				// comparison fails.
				if (this.TopOfStack.JumpIfFalse)
				{
					opCondition = this.Adapter.NegateCondition(opCondition);
				}
				this.m_cpu.CodeRegMemOp(opCondition, typeClass, registerCompared, dataLocation.Area, dataLocation.Offset, false);
				this.m_cpu.CodeJump(opCondition, bSigned, this.TopOfStack.Label);
				this.TopOfStack.Register = null;
				this.TopOfStack.Label = null;
				// An integer compare frees its register once the jump has been emitted. A real
				// compare must not have allocated one.
				if (!this.Adapter.IsReal(typeClass))
				{
					this.m_cpu.DeallocateRegister(registerCompared);
				}
				else
				{
					this.Assert(registerCompared == null, "Invalid register usage");
				}
			}
			else
			{
				this.m_cpu.CodeRegMemOp(op.Code, typeClass, registerCompared, dataLocation.Area, dataLocation.Offset, false);
				Condition condition = this.m_cpu.TranslateCondition(opCondition, bSigned);
				// An integer compare reuses the register that held the compared operand for the
				// setcc result. A real compare has none, so it allocates one.
				if (this.Adapter.IsReal(typeClass))
				{
					this.Assert(registerCompared == null, "Invalid register usage");
					registerCompared = this.m_cpu.AllocateRegister();
				}
				this.m_cpu.CodeSetcc(condition, registerCompared);
				this.TopOfStack.Register = registerCompared;
			}
			return true;
		}

		/// <summary>
		/// Emits an integer operation with one literal operand as a register-versus-constant
		/// instruction. Real and non-scalar types, and literals that GetLiteral cannot turn into a
		/// uint for typeClass, return false.
		/// </summary>
		private bool GenerateConstOp(IOperatorExpression op, ICompiledType type)
		{
			TypeClass typeClass = op.Operands[0].Type.DeRefType.Class;
			if (this.Adapter.IsReal(typeClass) || !this.Adapter.IsScalar(typeClass))
			{
				return false;
			}
			switch (op.Code)
			{
				// These operators are not commutative, so only a literal on the right, such as x -
				// 3 or x SHL 2, is handled. A literal on the left falls out of the switch and
				// returns false.
				case Operator.RotateLeft:
				case Operator.RotateRight:
				case Operator.ShiftLeft:
				case Operator.ShiftRight:
				case Operator.BinaryMinus:
				case Operator.BinaryMinus_ZeroSafe:
				{
					uint uiLiteral;
					if (op.Operands[1].IsLiteral && this.GetLiteral(op.Operands[1].Literal(this.m_scope), typeClass, out uiLiteral))
					{
						this.PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						Register register = this.TopOfStack.Register;
						this.PopAttributes();
						// When the left operand is an intermediate result, its register is
						// extended for typeClass before a right shift, because the shift moves the
						// register's upper bits down into the value.
						if (op.Code == Operator.ShiftRight && this.IsIntermediateResult(op.Operands[0]))
						{
							this.m_cpu.CodeExtendRegister(typeClass, register);
						}
						this.m_cpu.CodeOperatorConst(op.Code, typeClass, register, uiLiteral);
						this.TopOfStack.Register = register;
						return true;
					}
					break;
				}
				// These operators are commutative, so a literal is accepted on either side, with
				// the left one checked first. For example, 4 + x and x + 4 both become register
				// plus 4.
				case Operator.BinaryPlus:
				case Operator.BinaryAnd:
				case Operator.BinaryOr:
				case Operator.BinaryXor:
				case Operator.BooleanAnd:
				case Operator.BooleanOr:
				case Operator.BooleanXor:
				case Operator.BinaryPlus_ZeroSafe:
				{
					uint uiLiteral;
					if (op.Operands[0].IsLiteral && this.GetLiteral(op.Operands[0].Literal(this.m_scope), typeClass, out uiLiteral))
					{
						this.PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						Register register = this.TopOfStack.Register;
						this.PopAttributes();
						this.m_cpu.CodeOperatorConst(op.Code, typeClass, register, uiLiteral);
						this.TopOfStack.Register = register;
						return true;
					}
					if (op.Operands[1].IsLiteral && this.GetLiteral(op.Operands[1].Literal(this.m_scope), typeClass, out uiLiteral))
					{
						this.PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						Register register = this.TopOfStack.Register;
						this.PopAttributes();
						this.m_cpu.CodeOperatorConst(op.Code, typeClass, register, uiLiteral);
						this.TopOfStack.Register = register;
						return true;
					}
					break;
				}
				case Operator.RelationalEquation:
				case Operator.RelationalInequation:
				case Operator.RelationalMore:
				case Operator.RelationalMoreOrEqual:
				case Operator.RelationalLess:
				case Operator.RelationalLessOrEqual:
				case Operator.RelationalLessOrEqual_ZeroSafe:
				case Operator.RelationalMoreOrEqual_ZeroSafe:
				case Operator.RelationalLess_ZeroSafe:
				case Operator.RelationalMore_ZeroSafe:
				case Operator.RelationalEquation_ZeroSafe:
				case Operator.RelationalInequation_ZeroSafe:
				{
					bool optimizeJump = this.TopOfStack.OptimizeJump;
					uint uiLiteral = 0u;
					bool bSigned = false;
					bool bMirrorOperator = false;
					Register register = null;
					// A literal on the left is generated as register versus constant. bMirrorOperator
					// records that the operator must be mirrored, for example 5 < x becomes x > 5.
					if (op.Operands[0].IsLiteral && this.GetLiteral(op.Operands[0].Literal(this.m_scope), typeClass, out uiLiteral))
					{
						this.PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						register = this.TopOfStack.Register;
						this.PopAttributes();
						// Signedness is taken from the operand type and only affects how the
						// condition code is chosen.
						bSigned = this.Adapter.IsSigned(typeClass);
						bMirrorOperator = true;
					}
					else
					{
						if (!op.Operands[1].IsLiteral || !this.GetLiteral(op.Operands[1].Literal(this.m_scope), typeClass, out uiLiteral))
						{
							return false;
						}
						this.PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						register = this.TopOfStack.Register;
						this.PopAttributes();
						bSigned = this.Adapter.IsSigned(typeClass);
					}
					Operator opCondition = op.Code;
					if (bMirrorOperator)
					{
						switch (op.Code)
						{
							case Operator.RelationalMoreOrEqual:
							case Operator.RelationalMoreOrEqual_ZeroSafe:
								opCondition = Operator.RelationalLessOrEqual;
								break;
							case Operator.RelationalLessOrEqual:
							case Operator.RelationalLessOrEqual_ZeroSafe:
								opCondition = Operator.RelationalMoreOrEqual;
								break;
							case Operator.RelationalMore:
							case Operator.RelationalMore_ZeroSafe:
								opCondition = Operator.RelationalLess;
								break;
							case Operator.RelationalLess:
							case Operator.RelationalLess_ZeroSafe:
								opCondition = Operator.RelationalMore;
								break;
						}
					}
					// For a fused jump, CodeJump compares the register with the constant and
					// branches to the pending label. After that the result register is no longer
					// needed and is released.
					if (optimizeJump)
					{
						this.Assert(this.TopOfStack.Label != null, "Label not known");
						if (this.TopOfStack.JumpIfFalse)
						{
							opCondition = this.Adapter.NegateCondition(opCondition);
						}
						this.m_cpu.CodeJump(opCondition, typeClass, register, uiLiteral, this.TopOfStack.Label);
						this.TopOfStack.Register = null;
						this.TopOfStack.Label = null;
						this.m_cpu.DeallocateRegister(register);
					}
					else
					{
						// Without a jump, the comparison is emitted and setcc writes the condition
						// into the same register that held the operand. That register becomes the
						// expression's result.
						this.m_cpu.CodeOperatorConst(op.Code, typeClass, register, uiLiteral);
						Condition condition = this.m_cpu.TranslateCondition(opCondition, bSigned);
						this.m_cpu.CodeSetcc(condition, register);
						this.TopOfStack.Register = register;
					}
					return true;
				}
			}
			// Reached when no accepted literal was found for a shift, subtraction or commutative
			// operator, or when the operator is not one of the listed cases.
			return false;
		}

		#endregion
	}
}
