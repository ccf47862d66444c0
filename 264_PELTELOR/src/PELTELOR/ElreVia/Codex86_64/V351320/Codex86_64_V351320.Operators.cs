/*
 * Emits x86-64 code for operator expressions and leaves each result's register in
 * TopOfStack.Register. Each operand is generated through Adapter.Generate between PushAttributes
 * and PopAttributes, and its register is read from TopOfStack before the pop. Generate tries the
 * cases in a fixed order: the operand-less LTick and MemoryBarrier, then the control-flow
 * operators (Noop/Plus forwarding, Negate, AddOffset, Mux, Sel, short circuit), then the SSE2,
 * register-memory, x87 and constant paths, and finally the generic integer code. Relational
 * operators either become a conditional jump to TopOfStack.Label when OptimizeJump is set, or a
 * value made by setcc.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Codex86_64.V351400;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.CompilerClient2;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Codex86_64.V351320
{ 
	public partial class Codex86_64_V351320 : IX8664Codegenerator
	{
		#region IX8664Codegenerator implementation

		/// <summary>
		/// Returns true once code has been emitted, and false only for an unknown operator after
		/// the assert. anNestingDepths holds one depth per operand. Whenever two operands are
		/// evaluated in a data-dependent order, the deeper one goes first and ties go to operand 0.
		/// </summary>
		public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type)
		{
			const string szNeedsExternalCall = "Operator needs external function call";
			string szReason = "";
			TypeClass tcResult = TypeClass.T_UNKNOWN;
			// Operators that need an external function call must not reach this method. szReason
			// and tcResult are output-only here and are discarded.
			Assert(!NeedsExternalFunctionCall(op, op.Type, ref szReason, ref tcResult), szNeedsExternalCall);
			switch (op.Code)
			{
				case Operator.LTick:
				{			
					// LTick is allowed only when m_bLTick is set. The result register comes
					// straight from the CPU helper, and no operand is evaluated.
					Assert(m_bLTick, "__GetLTick not supported");
					TopOfStack.Register = m_cpu.CodeGetLTick();
					return true;
				}
				case Operator.MemoryBarrier:
				{			
					TopOfStack.Register = m_cpu.CodeMemoryBarrier();
					return true;
				}
			}

			// Reads Operands[0], so every operator below this point needs at least one operand.
			// The class comes from the dereferenced first operand and is used as the comparison
			// type for relational operators, unlike type.Class, which is the result type.
			TypeClass tcOperands = op.Operands[0].Type.DeRefType.Class;
			int n = op.Operands.Length;

			switch (op.Code)
			{
				//**********************
				//* Unary Operators    *
				//**********************
				case Operator.Noop:
				case Operator.Plus:
					// the unary noop operator is simply forwarded
				{
					// The register is read from TopOfStack before PopAttributes and then written
					// back after it, so the result ends up in this expression's own stack entry,
					// not the operand's.
					PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					Register r = TopOfStack.Register;
					PopAttributes();
					TopOfStack.Register = r;
					return true;
				}
				case Operator.Negate:
				{
					PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					Register r = TopOfStack.Register;
					PopAttributes();
					// Negation works in place on the operand register, using the result type's
					// class.
					m_cpu.CodeOperator(op.Code, type.Class, r, null);
					TopOfStack.Register = r;
					return true;
				}
				case Operator.AddOffset:
				{
					// address first
					PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					Register rAddress = TopOfStack.Register;
					PopAttributes();

					// then the value to add
					PushAttributes();
					this.Adapter.Generate(op.Operands[1]);
					Register rValue = TopOfStack.Register;
					PopAttributes();

					// Loads the 64-bit value stored at the address in rAddress, adds rValue to it
					// and stores it back. The value register is released, and the address register
					// becomes the result.
					Register rTemp = m_cpu.AllocateRegister(false);
					m_cpu.CodeLoad(TypeClass.T_LWORD, rAddress, null, 2, rTemp, -1);
					m_cpu.CodeOperator(Operator.Add, TypeClass.T_LWORD, rTemp, rValue);
					m_cpu.CodeStore(TypeClass.T_LWORD, rAddress, null, 2, rTemp, -1);
					m_cpu.FreeRegister(rTemp);
					m_cpu.FreeRegister(rValue);
					TopOfStack.Register = rAddress;
					return true;
				}
				case Operator.Mux:
				{
					// selector
					PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					Register rSelector = TopOfStack.Register;
					PopAttributes();

					// Operand 0 is the selector, and input i is taken when the selector equals
					// i-1. The last input gets no compare and acts as the fall-through. Example:
					// n=4 tests 0 for operand 1 and 1 for operand 2, so any other selector yields
					// operand 3.
					string szLabelEnd = this.Adapter.MakeUniqueLabel(Operator.Mux.ToString() + "_END");
					string szLabelNextBase = Operator.Mux.ToString() + "_NEXT";
					string szLabelNext = "";
					TypeClass tcInputs = op.Operands[1].Type.Class;
					bool bReal = Adapter.IsReal(tcInputs);
					Register rResult = null;
					// A result register exists only for integers or for reals under SSE2. With x87
					// reals, rResult stays null and the value is left on the FPU stack.
					if (!bReal || bSSE2)
						rResult = m_cpu.AllocateRegister(bReal);
					// Only one branch runs at run time, so every branch must start from the same
					// x87 stack depth. The saved count is restored before each input is generated.
					int nFPUEntries = m_cpu.FPUEntries;

					for (int i = 1; i < n; i++)
					{
						// The label of the previous compare is defined here, so a selector
						// mismatch lands at the start of this branch's test.
						if (i > 1)
							m_cpu.DefineLabel(szLabelNext);
						if (i < n - 1)
						{
							szLabelNext = this.Adapter.MakeUniqueLabel(szLabelNextBase + i.ToString());
							m_cpu.CodeJump(Operator.NE, TypeClass.T_DINT, rSelector, (uint)(i - 1), szLabelNext);
						}
						m_cpu.FPUEntries = nFPUEntries;

						PushAttributes();
						this.Adapter.Generate(op.Operands[i]);
						Register rInput = TopOfStack.Register;
						PopAttributes();

						// Each input is moved into the shared result register, so whichever branch
						// runs leaves the value in the same place.
						if (!bReal || bSSE2)
						{
							m_cpu.CodeMove(rInput, rResult, tcInputs);
							m_cpu.FreeRegister(rInput);
						}
						// The last branch needs no jump, because it falls straight through to the
						// end label.
						if (i < n - 1)
							m_cpu.CodeJump(szLabelEnd);
					}
					m_cpu.DefineLabel(szLabelEnd);
					m_cpu.FreeRegister(rSelector);
					TopOfStack.Register = rResult;
					return true;
				}
				case Operator.Sel:
				{
					// The jump goes to NEXT when the condition is nonzero, so operand 1 is the
					// FALSE value and operand 2 is the TRUE value.
					TypeClass tcInputs = op.Operands[1].Type.Class;
					bool bReal = Adapter.IsReal(tcInputs);

					// condition
					PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					Register rCondition = TopOfStack.Register;
					PopAttributes();

					string szLabelEnd = this.Adapter.MakeUniqueLabel(Operator.Sel.ToString() + "_END");
					string szLabelNext = this.Adapter.MakeUniqueLabel(Operator.Sel.ToString() + "_NEXT");
					m_cpu.CodeJump(Operator.NE, TypeClass.T_BOOL, rCondition, 0u, szLabelNext);
					m_cpu.FreeRegister(rCondition);
					int nFPUEntries = m_cpu.FPUEntries;

					// condition is FALSE
					PushAttributes();
					this.Adapter.Generate(op.Operands[1]);
					Register rIn0 = TopOfStack.Register;
					PopAttributes();
					// The FALSE branch leaves its value in rIn0. The TRUE branch below copies its
					// value into that same register, so both paths agree on where the result is.
					m_cpu.CodeJump(szLabelEnd);

					// condition is TRUE
					m_cpu.DefineLabel(szLabelNext);
					m_cpu.FPUEntries = nFPUEntries;
					PushAttributes();
					this.Adapter.Generate(op.Operands[2]);
					Register rIn1 = TopOfStack.Register;
					PopAttributes();
					if (!bReal || bSSE2)
						m_cpu.CodeMove(rIn1, rIn0, tcInputs);

					m_cpu.DefineLabel(szLabelEnd);
					// With x87 reals no register is recorded, and the result stays on the FPU
					// stack.
					if (!bReal || bSSE2)
					{
						m_cpu.FreeRegister(rIn1);
						TopOfStack.Register = rIn0;
					}
					return true;
				}
				case Operator.AndThen:
				case Operator.OrElse:
					// Both short-circuit operators go to GenerateShortCircuit, which sets the
					// result itself.
					GenerateShortCircuit(op, type);
					return true;
			}

			// Operand classes that use SSE go to the SSE2 generator. GenerateRegMemOp and
			// GenerateConstOp return true when they handle the operator, and any real class left
			// over is handled by the x87 generator.
			if (UseSSE(tcOperands))
				return GenerateSSE2Op(op, anNestingDepths, type.Class);
			if (GenerateRegMemOp(op, type.Class))
				return true;
			if (Adapter.IsReal(tcOperands))
				return GenerateFPUOp(op, anNestingDepths, type.Class);
			if (GenerateConstOp(op, type))
				return true;

			switch (op.Code)
			{
				//**********************
				//* Binary Operator    *
				//**********************
				case Operator.Min:
				case Operator.Max:
				case Operator.Mask:
				case Operator.Add:
				case Operator.Sub:
				case Operator.And:
				case Operator.Or:
				case Operator.Xor:
				case Operator.AndN:
				case Operator.OrN:
				case Operator.XorN:
				case Operator.AddAssign:
				case Operator.SubAssign:
				{
					Assert(op.Operands.Length == 2, "Only 2 operands exptected!");

					Register r0 = null;
					Register r1 = null;

					// The operand with the larger nesting depth is generated first; on a tie,
					// operand 0 goes first.
					if (anNestingDepths[0] >= anNestingDepths[1])
					{
						// parse operand 0 first
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						r0 = TopOfStack.Register;
						PopAttributes();

						// parse operand 1 next
						PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						r1 = TopOfStack.Register;
						PopAttributes();
					}
					else	// parse operand 1 first
					{
						// parse operand 1 first
						PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						r1 = TopOfStack.Register;
						PopAttributes();

						// parse operand 0 next
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						r0 = TopOfStack.Register;
						PopAttributes();
					}

					var _typeC = type.Class;
					if(op.Code == Operator.Sub || op.Code == Operator.SubAssign)
                    {
                        // Subtracting one pointer from another is computed as T_LWORD when
                        // bVersionGreaterEqualV35340 is set.
                        if ((op.Operands[0].Type.DeRefType.Class == TypeClass.T_POINTER) && (op.Operands[1].Type.DeRefType.Class == TypeClass.T_POINTER) && bVersionGreaterEqualV35340)
							_typeC = TypeClass.T_LWORD;
                    }

					// The result overwrites r0, and the second operand's register is released.
					m_cpu.CodeOperator(op.Code, _typeC, r0, r1);
					m_cpu.FreeRegister(r1);
					TopOfStack.Register = r0;
					return true;
				}
				// The operator is emitted with R_RAX as the first operand, and r1 must not be RDX.
				// On x86, DIV and IDIV take their dividend from RDX:RAX and write the remainder
				// into RDX.
				case Operator.Div:
				case Operator.Mod:
				case Operator.ModAssign:
				{
					Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
					
					Register r0 = null;
					Register r1 = null;
					bool saved = false;
					
					if(anNestingDepths[0] >= anNestingDepths[1])
					{
						// parse operand 0 first
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						r0 = TopOfStack.Register;
						PopAttributes();
						// A register whose Name is 0 is treated as RAX here. Otherwise the
						// dividend is copied into RAX, and Use() keeps RAX reserved while operand
						// 1 is generated; saved requests the copy back afterwards.
						if (r0.Name != 0)
						{
							m_cpu.R_RAX.Use();
							m_cpu.CodeMove(r0, m_cpu.R_RAX, type.Class);
							saved = true;
						}

						// parse operand 1 next
						PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						r1 = TopOfStack.Register;
						PopAttributes();
					}
					else	// parse operand 1 first
					{
						// parse operand 1 first
						PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						r1 = TopOfStack.Register;
						PopAttributes();

						// parse operand 0 next
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						r0 = TopOfStack.Register;
						PopAttributes();
						if (r0.Name != 0)
						{
							// If the divisor already sits in RAX, the two registers are exchanged,
							// so the dividend ends up in RAX without an extra move.
							if (r1.Name == 0)
							{
								m_cpu.CodeExchange(r0, r1, Adapter.IsLInteger(type.Class));
								Register r = r1;
								r1 = r0;
								r0 = r;
							}
							else
							{
								m_cpu.R_RAX.Use();
								m_cpu.CodeMove(r0, m_cpu.R_RAX, type.Class);
								saved = true;
							}
						}
					}
					// Example: if the divisor was placed in RDX, it is moved to a freshly
					// allocated register first, and the RDX register is freed.
					if (r1.Name  == Registername.RDX)
					{
						Register r = m_cpu.AllocateRegister(false);
						m_cpu.CodeMove(r1, r, type.Class);
						m_cpu.FreeRegister(r1);
						r1 = r;
					}
					m_cpu.CodeOperator(op.Code, type.Class, m_cpu.R_RAX, r1);
					m_cpu.FreeRegister(r1);
					// The result is copied from RAX back into r0's register, and RAX is released.
					if (saved)
					{
						m_cpu.CodeMove(m_cpu.R_RAX, r0, type.Class);
						m_cpu.R_RAX.Free();
					}

					TopOfStack.Register = r0;
					return true;
				}
				case Operator.Mul:
				case Operator.MulAssign:
				{
					Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
					
					Register r0 = null;
					Register r1 = null;
					
					if(anNestingDepths[0] >= anNestingDepths[1])
					{
						// parse operand 0 first
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						r0 = TopOfStack.Register;
						PopAttributes();

						// parse operand 1 next
						PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						r1 = TopOfStack.Register;
						PopAttributes();
					}
					else	// parse operand 1 first
					{
						// parse operand 1 first
						PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						r1 = TopOfStack.Register;
						PopAttributes();

						// parse operand 0 next
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						r0 = TopOfStack.Register;
						PopAttributes();
					}

					// swap
					Register a = r0;
					Register b = r1;
					bool bTrashA = false;
					// If operand 1 is in RAX, the roles are swapped so that a is the RAX operand.
					// If neither operand is in RAX, r0 is copied into RAX, the multiply runs there
					// and the result is moved back into r0. If r0 is already RAX, nothing changes.
					if(r1.Name == 0)
					{
						a = r1;
						b = r0;
					}
					else if((r0.Name != 0) && (r1.Name != 0))
					{
						m_cpu.R_RAX.Use();
						m_cpu.CodeMove(r0, m_cpu.R_RAX, type.Class);
						a = m_cpu.R_RAX;
						b = r1;
						bTrashA = true;
					}

					m_cpu.CodeOperator(op.Code, type.Class, a, b);
					if(bTrashA)
					{
						m_cpu.CodeMove(m_cpu.R_RAX, r0, type.Class);
						a = r0;
						m_cpu.R_RAX.Free();
					}
					m_cpu.FreeRegister(b);
					TopOfStack.Register = a;
					return true;
				}
				case Operator.SHL:
				case Operator.SHR:
				case Operator.ROL:
				case Operator.ROR:
				{
					Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
					
					Register r0 = null;
					Register r1 = null;
					
					if(anNestingDepths[0] >= anNestingDepths[1])
					{
						// parse operand 0 first
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						r0 = TopOfStack.Register;
						PopAttributes();
						// For ROR, an operand that IsIntermediateResult flags goes through
						// CodeExtendRegister for type.Class before the rotate.
						if (op.Code == Operator.ROR && IsIntermediateResult(op.Operands[0]))
						{
							m_cpu.CodeExtendRegister(type.Class, r0);
						}

						// parse operand 1 next
						PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						r1 = TopOfStack.Register;
						PopAttributes();

						// The shift count must be in RCX. If the value landed in RCX instead, the
						// two registers are exchanged; otherwise the count is moved into a
						// reserved RCX.
						if (r1.Name != Registername.RCX)
						{
							if (r0.Name == Registername.RCX)
							{
								m_cpu.CodeExchange(r0, r1, Adapter.IsLInteger(type.Class));
								Register r = r1;
								r1 = r0;
								r0 = r;
							}
							else
							{
								m_cpu.R_RCX.Use();
								m_cpu.CodeMove(r1, m_cpu.R_RCX, type.Class);
								m_cpu.FreeRegister(r1);
								r1 = m_cpu.R_RCX;
							}
						}
					}
					else	// parse operand 1 first
					{
						// parse operand 1 first
						PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						r1 = TopOfStack.Register;
						PopAttributes();

						// The count is placed in RCX before operand 0 is generated. Use() keeps
						// RCX reserved, so operand 0 cannot be allocated there.
						if (r1.Name != Registername.RCX)
						{
							m_cpu.R_RCX.Use();
							m_cpu.CodeMove(r1, m_cpu.R_RCX, type.Class);
							m_cpu.FreeRegister(r1);
							r1 = m_cpu.R_RCX;
						}

						// parse operand 0 next
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						r0 = TopOfStack.Register;
						PopAttributes();
						if (op.Code == Operator.ROR && IsIntermediateResult(op.Operands[0]))
						{
							m_cpu.CodeExtendRegister(type.Class, r0);
						}
					}

					m_cpu.CodeOperator(op.Code, type.Class, r0, r1);
					r1.Free();
					TopOfStack.Register = r0;
					return true;
				}
				
				//**********************
				//* Unary Operators    *
				//**********************
				case Operator.Not:
				{
					PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					Register r = TopOfStack.Register;
					PopAttributes();
					m_cpu.CodeOperator(op.Code, type.Class, r , null);
					// For BOOL and BIT, the result is masked to bit 0. Example: NOT of 1 sets
					// every bit except bit 0, and AND 1 then gives 0. Other types pass through
					// CodeExtend with false.
					if (type.Class == TypeClass.T_BOOL || type.Class == TypeClass.T_BIT)
						m_cpu.CodeOperatorConst(Operator.And, type.Class, r, 1);
					else
						m_cpu.CodeExtend(r, type.Class, false);
					TopOfStack.Register = r;
					return true;
				}
				case Operator.Abs:
				{
					PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					Register r = TopOfStack.Register;
					PopAttributes();
					TopOfStack.Register = r;
					// The operator is emitted only for signed operand classes, so unsigned values
					// pass through unchanged.
					if (Adapter.IsSigned(tcOperands))
						m_cpu.CodeOperator(op.Code, tcOperands, r, null);
					return true;
				}

				//**********************
				//* Ternary Operator   *
				//**********************
				case Operator.Limit:
				{
					// lower bound
					PushAttributes();
					// Computes Min(Max(lower, value), upper) in the lower bound's register.
					// Example: lower 0, value 15, upper 10 gives Max 15 and then Min 10.
					this.Adapter.Generate(op.Operands[0]);
					Register rResult = TopOfStack.Register;
					PopAttributes();

					// value
					PushAttributes();
					this.Adapter.Generate(op.Operands[1]);
					Register rValue = TopOfStack.Register;
					PopAttributes();
					m_cpu.CodeOperator(Operator.Max, type.Class, rResult, rValue);
					m_cpu.FreeRegister(rValue);

					// upper bound
					PushAttributes();
					this.Adapter.Generate(op.Operands[2]);
					Register rUpper = TopOfStack.Register;
					PopAttributes();
					m_cpu.CodeOperator(Operator.Min, type.Class, rResult, rUpper);
					m_cpu.FreeRegister(rUpper);
					TopOfStack.Register = rResult;
					return true;
				}

				//**********************
				//* Relational         *
				//**********************
				case Operator.EQ:
				case Operator.NE:
				case Operator.LT:
				case Operator.GT:
				case Operator.LE:
				case Operator.GE:
				case Operator.EQ_aVec:
				case Operator.NE_aVec:
				case Operator.LT_aVec:
				case Operator.GT_aVec:
				case Operator.LE_aVec:
				case Operator.GE_aVec:
					// Relational operators leave the switch and are handled by the shared code
					// below.
					break;
				default:
					Assert(false, "Code386: Unknown operator");
					return false;
			}

			//***********************************
			//* code generation for             *
			//* relational operators            *
			//***********************************
			{
				// OptimizeJump is read before the operands are generated, because their own
				// PushAttributes/PopAttributes would otherwise stand between this entry and the
				// read.
				bool bOptimizeJump = TopOfStack.OptimizeJump;

				Register r0 = null;
				Register r1 = null;

				if(anNestingDepths[0] >= anNestingDepths[1])
				{
					// parse operand 0 first
					PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					r0 = TopOfStack.Register;
					PopAttributes();

					// parse operand 1 next
					PushAttributes();
					this.Adapter.Generate(op.Operands[1]);
					r1 = TopOfStack.Register;
					PopAttributes();
				}
				else	// parse operand 1 first
				{
					// parse operand 1 first
					PushAttributes();
					this.Adapter.Generate(op.Operands[1]);
					r1 = TopOfStack.Register;
					PopAttributes();

					// parse operand 0 next
					PushAttributes();
					this.Adapter.Generate(op.Operands[0]);
					r0 = TopOfStack.Register;
					PopAttributes();
				}


				if (bOptimizeJump)
				{
					Assert(TopOfStack.Label != null, "Label not known");
					bool bJumpIfFalse = TopOfStack.JumpIfFalse;
					Operator oppDestTest = op.Code;
					if (bJumpIfFalse)
						//if (cond)  then QQQ;  falls cond==FALSE, dann jump qqq
						oppDestTest = Adapter.NegateCondition(oppDestTest);
					// The jump uses the operand class, with the condition negated through
					// Adapter.NegateCondition when JumpIfFalse is set. No value register is
					// produced, and both the register and the label are cleared.
					m_cpu.CodeJump(oppDestTest, tcOperands, r0, r1, TopOfStack.Label);
					TopOfStack.Register = null;
					TopOfStack.Label    = null;
					m_cpu.FreeRegister(r0);
					m_cpu.FreeRegister(r1);
				}
				else
				{
					// The compare is followed by setcc into r0. The condition is translated using
					// the signedness of the operand class, not of the result type.
					m_cpu.CodeOperator(op.Code, tcOperands, r0, r1);
					Condition condition = m_cpu.TranslateCondition(op.Code, Adapter.IsSigned(tcOperands));
					m_cpu.CodeSetcc(condition, r0);
					m_cpu.FreeRegister(r1);
					TopOfStack.Register = r0; 
				}
				return true;
			}
		}
		#endregion
	}
}
