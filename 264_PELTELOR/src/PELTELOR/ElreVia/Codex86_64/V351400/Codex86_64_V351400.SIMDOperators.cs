/*
 * Generates x86-64 code for real-number scalar operators and vector-set expressions using AVX or
 * SSE2 instructions, whichever is enabled. Each operand is produced by calling Adapter.Generate
 * between PushAttributes and PopAttributes and then reading the result register from TopOfStack.
 * The register result is handed back to the caller through TopOfStack.Register. GenerateOpAVX_SSE2
 * first tries GenerateRegMemOpAVX_SSE2, which uses a memory operand directly, and only falls back
 * to register-register code when that returns false. The vector-set methods pack literal or
 * computed elements into XMM or YMM registers and chain the registers through PartnerReg.
 * SumReduceVecRegisters_AVX_SSE2 adds such a chain down to one register.
 */
using System;
using System.Linq;
using System.Runtime;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Codex;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Codex86_64.V351400
{
	public partial class Codex86_64_V351400: IX8664Codegenerator
	{
		#region Evaluate AVX/SSE2 Operators

		/// <summary>
		/// Emits a real-typed operator expression and leaves its result register in
		/// TopOfStack.Register, or sets no register when a conditional jump was emitted instead;
		/// returns false only for an operator code it does not handle.
		/// </summary>
		private bool GenerateOpAVX_SSE2(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
		{
			Assert(bAVX || bSSE2, "Unsupported real operation");

			TypeClass tc = op.Operands[0].Type.DeRefType.Class;
			Assert(Adapter.IsReal(tc), "Invalid real operation");

			// A right operand with a fixed data location is folded straight into the instruction,
			// so no register is loaded for it and the generic path below is skipped.
			if (GenerateRegMemOpAVX_SSE2(op, tcOperator))
			{
				return true;
			}

			int n = (int)(op.Operands.Length);
			
			switch (op.Code)
			{
				case Operator.negate:
					{
						Assert(n == 1, "Only 1 operand expected");
						// Each operand is generated inside its own attribute frame; the result
						// register is read from that frame before it is popped, because after the
						// pop TopOfStack is the caller's frame again.
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						Register regR = TopOfStack.Register;
						PopAttributes();

						//R = -R
						if (bSSE2)
						{
							// A single register is passed as both source and destination, so
							// negation happens in place and the operand register becomes the
							// result.
							m_cpu.CodeRROpSSE2(op.Code, tc, regR, regR);
						}
						else
						{
							m_cpu.CodeRROpAVX(op.Code, tc, regR, regR);
						}
						TopOfStack.Register = regR;
					}
					break;

				case Operator.add:
				case Operator.mul:
				case Operator.sub:
				case Operator.div:
				case Operator.min:
				case Operator.max:
				case Operator.logicAND:
				case Operator.logicOR:
				case Operator.logicXOR:
				case Operator.logicANDN:
					{
						Assert(n ==2, "2 operands expected");
						Register regL, regR;
						// The operand with the greater nesting depth is generated first; on a tie
						// the right operand goes first.
						if (anNestingDepths[0] > anNestingDepths[1])
						{
							//left side before right side
							PushAttributes();
							Adapter.Generate(op.Operands[0]);
							regL = TopOfStack.Register;
							PopAttributes();

							PushAttributes();
							Adapter.Generate(op.Operands[1]);
							regR = TopOfStack.Register;
							PopAttributes();
						}
						else
						{
							//right side before left side
							PushAttributes();
							Adapter.Generate(op.Operands[1]);
							regR = TopOfStack.Register;
							PopAttributes();

							PushAttributes();
							Adapter.Generate(op.Operands[0]);
							regL = TopOfStack.Register;
							PopAttributes();
						}

						//L <op>= R
						if (bSSE2)
						{
							// The result overwrites regL, so only regR is freed afterwards and
							// regL is handed up as the result.
							m_cpu.CodeRROpSSE2(op.Code, tc, regL, regR);
						}
						else
						{
							m_cpu.CodeRROpAVX(op.Code, tc, regL, regR);
						}
						m_cpu.DeallocateRegister(regR);
						TopOfStack.Register = regL;
					}
					break;
            
				//combine mult and add
				case Operator.mac:
					{
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						Register regL = TopOfStack.Register;
						PopAttributes();

						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						Register regR = TopOfStack.Register;
						PopAttributes();

						//L = L * R
						if (bSSE2)
						{
							m_cpu.CodeRROpSSE2(Operator.mul, tc, regL, regR);
						}
						else
						{
							m_cpu.CodeRROpAVX(Operator.mul, tc, regL, regR);
						}
						m_cpu.DeallocateRegister(regR);

						PushAttributes();
						Adapter.Generate(op.Operands[2]);
						Register regRtmp = TopOfStack.Register;
						PopAttributes();

						//L = L + Rtmp
						if (bSSE2)
						{
							m_cpu.CodeRROpSSE2(Operator.add, tc, regL, regRtmp);
						}
						else
						{
							m_cpu.CodeRROpAVX(Operator.add, tc, regL, regRtmp);
						}
						m_cpu.DeallocateRegister(regRtmp);

						TopOfStack.Register = regL;
					}
					break;

				case Operator.equal:
				case Operator.notEqual:
				case Operator.lessEqual:
				case Operator.less:
				case Operator.greatEqual:
				case Operator.great:
				case Operator.vecGreat:
				case Operator.vecLess:
				case Operator.vecGreatEqual:
				case Operator.vecLessEqual:
				case Operator.vecEqual:
				case Operator.vecNotEqual:
					{
						Assert(n == 2, "2 operands expected");
						// OptimizeJump is read before the operands are generated, because
						// generating them pushes and pops frames on the same attribute stack.
						bool bOptimizeJump = TopOfStack.OptimizeJump;
						Register regL, regR;
						if (anNestingDepths[0] > anNestingDepths[1])
						{
							//left side before right side
							PushAttributes();
							Adapter.Generate(op.Operands[0]);
							regL = TopOfStack.Register;
							PopAttributes();

							PushAttributes();
							Adapter.Generate(op.Operands[1]);
							regR = TopOfStack.Register;
							PopAttributes();
						}
						else
						{
							//right side before left side
							PushAttributes();
							Adapter.Generate(op.Operands[1]);
							regR = TopOfStack.Register;
							PopAttributes();

							PushAttributes();
							Adapter.Generate(op.Operands[0]);
							regL = TopOfStack.Register;
							PopAttributes();
						}

						// For older target versions a conditional branch replaces the boolean
						// value: the compare-and-jump goes to TopOfStack.Label, with the condition
						// negated when the jump must be taken on false; clearing Register and
						// Label tells the caller that no value and no pending label remain.
						if (bOptimizeJump && !bVersionGreaterEqualV35700)
						{
							Assert(TopOfStack.Label != null, "Label not known");
							Operator opJump = op.Code;
							if (TopOfStack.JumpIfFalse)
							{
								opJump = Adapter.NegateCondition(opJump);
							}
							m_cpu.CodeJump(opJump, tc, regL, regR, TopOfStack.Label);
							TopOfStack.Register = null;
							TopOfStack.Label = null;
							m_cpu.DeallocateRegister(regL);
							m_cpu.DeallocateRegister(regR);
						}
						else
						{
							Operator opCompare = op.Code;
							// From V35700 on, a > b is emitted as b < a and a >= b as b <= a by
							// swapping the operand registers, so only less-type conditions reach
							// the compare instruction.
							if (bVersionGreaterEqualV35700)
							{
								//greater comparisons are done as less comparisons with swapped operands
								switch (op.Code)
								{
									case Operator.great:
									case Operator.vecGreat:
										{
											opCompare = Operator.less;
											Register regSwap = regL;
											regL = regR;
											regR = regSwap;
										}
										break;

									case Operator.greatEqual:
									case Operator.vecGreatEqual:
										{
											opCompare = Operator.lessEqual;
											Register regSwap = regL;
											regL = regR;
											regR = regSwap;
										}
										break;
								}
							}

							if (bSSE2)
							{
								m_cpu.CodeRROpSSE2(opCompare, tc, regL, regR);
							}
							else
							{
								m_cpu.CodeRROpAVX(opCompare, tc, regL, regR);
							}
							// The flag result is turned into a value in a newly allocated general
							// register by setcc; both operand registers are then freed.
							Register regResult = m_cpu.AllocateRegister();
							Condition cond = m_cpu.TranslateCondition(opCompare, false);
							m_cpu.CodeSetcc(cond, regResult, bVersionGreaterEqualV35700);
							m_cpu.DeallocateRegister(regL);
							m_cpu.DeallocateRegister(regR);
							TopOfStack.Register = regResult;
						}
					}
					break;
        
				case Operator.logicNOT:
				case Operator.NPm:
				case Operator.PM:
					{
						Assert(n == 1, "Only 1 operand expected");
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						Register reg = TopOfStack.Register;
						PopAttributes();

						if (bSSE2)
						{
							// These unary operators take no second register, so null is passed as
							// the right operand.
							m_cpu.CodeRROpSSE2(op.Code, tc, reg, null);
						}
						else
						{
							m_cpu.CodeRROpAVX(op.Code, tc, reg, null);
						}
						TopOfStack.Register = reg;
                    }
					break;

				default:
					Assert(false, "Unsupported real operation");
					return false;
            }

			return true;
		}

		/// <summary>
		/// Handles two-operand expressions whose right operand has a non-relative data location by
		/// emitting a register-memory instruction against locR.Area and locR.Offset; returns false
		/// whenever it cannot, leaving the work to the register-register path.
		/// </summary>
		private bool GenerateRegMemOpAVX_SSE2(IOperatorExpression op, TypeClass tcOperator)
		{
			Assert(bAVX || bSSE2, "Unsupported real operation");

			TypeClass tc = op.Operands[0].Type.DeRefType.Class;
			Assert(Adapter.IsReal(tc), "Invalid real operation");

			if (op.Operands.Length != 2)
			{
				return false; 
			}

			IExpression opL = null;
			IDataLocation locR = op.Operands[1].DataLocation(Scope);
			// Only non-relative locations are addressed directly here; a missing or relative
			// location returns false.
			if (locR != null && !locR.IsRelativ)
			{
				opL = op.Operands[0];
			}
			else
			{
				return false;
			}

			switch (op.Code)
			{
				case Operator.negate:
					Assert(op.Operands.Length == 1, "Only 1 operand expected");
					Register regR2 = m_cpu.AllocateRegister(RegisterType.SCALAR_XMM);
					if (bSSE2)
					{
						m_cpu.CodeRMemOpSSE2(op.Code, tc, regR2, locR.Area, locR.Offset);
					}
					else
					{
						m_cpu.CodeRMemOpAVX(op.Code, tc, regR2, locR.Area, locR.Offset);
					}
					TopOfStack.Register = regR2;
					
					return true;

				case Operator.add:
				case Operator.mul:
				case Operator.sub:
				case Operator.div:
				case Operator.min:
				case Operator.max:
				case Operator.logicAND:
				case Operator.logicOR:
				case Operator.logicXOR:
				case Operator.logicANDN:
					Assert(op.Operands.Length == 2, "2 operands expected");


					PushAttributes();
					Adapter.Generate(opL);
					Register regL = TopOfStack.Register;
					PopAttributes();

					if (bSSE2)
					{
						m_cpu.CodeRMemOpSSE2(op.Code, tc, regL, locR.Area, locR.Offset);
					}
					else
					{
						m_cpu.CodeRMemOpAVX(op.Code, tc, regL, locR.Area, locR.Offset);
					}
					TopOfStack.Register = regL;
					
					return true;

				case Operator.equal:
				case Operator.notEqual:
				case Operator.lessEqual:
				case Operator.less:
				case Operator.greatEqual:
				case Operator.great:
				case Operator.vecGreat:
				case Operator.vecLess:
				case Operator.vecGreatEqual:
				case Operator.vecLessEqual:
				case Operator.vecEqual:
				case Operator.vecNotEqual:
					// Swapping operands to turn a greater test into a less test is not possible
					// when the right side is a memory operand, so from V35700 on these comparisons
					// return false and are emitted by the register path, which swaps.
					if (bVersionGreaterEqualV35700)
					{
						Operator opCode = op.Code;
						if (opCode == Operator.greatEqual || opCode == Operator.great || opCode == Operator.vecGreat || opCode == Operator.vecGreatEqual)
						{
							return false;
						}
					}

					bool bOptimizeJump = TopOfStack.OptimizeJump;
					PushAttributes();
					Adapter.Generate(opL);
					Register regCmp = TopOfStack.Register;
					PopAttributes();

					Operator opCompare = op.Code;
					// With jump optimization on older versions, the compare is followed directly
					// by a jump to the pending label, negated for jump-if-false, and the label is
					// consumed.
					if (bOptimizeJump && !bVersionGreaterEqualV35700)
					{
						Assert(TopOfStack.Label != null, "Label not known");
						if (TopOfStack.JumpIfFalse)
						{
							opCompare = Adapter.NegateCondition(opCompare);
						}
						if (bSSE2)
						{
							m_cpu.CodeRMemOpSSE2(op.Code, tc, regCmp, locR.Area, locR.Offset);
						}
						else
						{
							m_cpu.CodeRMemOpAVX(op.Code, tc, regCmp, locR.Area, locR.Offset);
						}
						m_cpu.CodeJump(opCompare, false, TopOfStack.Label);
						TopOfStack.Register = null;
						TopOfStack.Label = null;
						m_cpu.DeallocateRegister(regCmp);
						return true;
					}

					if (bSSE2)
					{
						m_cpu.CodeRMemOpSSE2(op.Code, tc, regCmp, locR.Area, locR.Offset);
					}
					else
					{
						m_cpu.CodeRMemOpAVX(op.Code, tc, regCmp, locR.Area, locR.Offset);
					}
					// The condition is taken from the unswapped operator code, since this path
					// never swaps operands.
					Condition cond = m_cpu.TranslateCondition(opCompare, false);
					Register regResult = m_cpu.AllocateRegister();
					m_cpu.CodeSetcc(cond, regResult, bVersionGreaterEqualV35700);
					TopOfStack.Register = regResult;
					m_cpu.DeallocateRegister(regCmp);

					return true;

				default:
					return false;
            }
		}

		/// <summary>
		/// Builds a vector value from the operand list using SSE2: 4-byte reals are packed four per
		/// XMM register and 8-byte reals two per register, with missing tail elements set to zero;
		/// the registers are chained through PartnerReg and the head is returned in
		/// TopOfStack.Register.
		/// </summary>
		private bool GenerateOpVecSetSSE2(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
		{
			Assert(bSSE2, "Unsupported vector operation.");
			TypeClass tcOperand = op.Operands[0].Type.Class;

			// The vector counts as all zero only if every operand is a literal equal to 0.0; with
			// no operands the flag stays true, so the zero branch runs with a count of 0.
			bool bZero = true;
			foreach (IExpression expr in op.Operands)
			{
				if (!(expr is ILiteralExpression) || ((ILiteralExpression)expr).RealValue != 0.0)
				{
					bZero = false;
					break;
				}
			}
			int nCount = op.Operands.Length;
			Register regRoot = null;

			if (bZero)
			{
				regRoot = AllocateVectorRegister(tcOperand, nCount);
				for (Register reg = regRoot; reg != null; reg = reg.PartnerReg)
				{
					m_cpu.CodeVecSetZero(tcOperand, reg);
				}
			}
			else if (tcOperand == TypeClass.S3TYPE_REAL)
			{
				Register regTail = null;
				Register[] regsHalfOperands = new Register[2];
				Register[] regsWholeOperands = new Register[2];
				// One zeroed register is shared by every zero literal and every padding slot until
				// an instruction writes into it; at that point regZero is set to null so that a
				// fresh zero register is allocated the next time one is needed.
				Register regZero = null;

				// Each step places one element. On odd i, two elements are unpacked into a pair;
				// on every fourth step, two pairs are joined into one register. For example, with
				// 5 operands a..e, steps 0-3 give [a,b,c,d], and steps 4-7 give [e,0,0,0] before
				// the loop breaks.
				for (int i = 0; ; i++)
				{
					if (i < op.Operands.Length)
					{
						if ((op.Operands[i] is ILiteralValue) && ((ILiteralValue)(op.Operands[i])).Float == 0.0)
						{
							if (regZero == null)
							{
								regZero = m_cpu.AllocateRegister(RegisterType.VECTOR_XMM);
								m_cpu.CodeVecSetZero(TypeClass.S3TYPE_REAL, regZero);
							}
							regsHalfOperands[i % 2] = regZero;
						}
						else
						{
							PushAttributes();
							Adapter.Generate(op.Operands[i]);
							regsHalfOperands[i % 2] = TopOfStack.Register;
							PopAttributes();
						}
					}
					else
					{
						if (regZero == null)
						{
							regZero = m_cpu.AllocateRegister(RegisterType.VECTOR_XMM);
							m_cpu.CodeVecSetZero(TypeClass.S3TYPE_REAL, regZero);
						}
						regsHalfOperands[i % 2] = regZero;
					}

					if (i % 2 == 1)
					{
						//CombineBy2HalfOperands
						if (regsHalfOperands[1] == regZero && regsHalfOperands[0] == regZero)
						{
							regsWholeOperands[(i / 2) % 2] = regZero;
						}
						else
						{
							// The unpack writes into regsHalfOperands[0], so if that register is
							// the shared zero while regsWholeOperands[0] still refers to it, a
							// separate zero register is used instead to keep the first pair
							// intact.
							if (i % 4 == 3 && regsHalfOperands[0] == regZero && regsWholeOperands[0] == regZero)
							{
								regsHalfOperands[0] = m_cpu.AllocateRegister(RegisterType.VECTOR_XMM);
								m_cpu.CodeVecSetZero(TypeClass.S3TYPE_REAL, regsHalfOperands[0]);
							}
							//Combine words 0 and 1 to one dword
							m_cpu.CodeSSE2VecUnpack(TypeClass.S3TYPE_REAL, true,
								regsHalfOperands[0], regsHalfOperands[1]);
							if (regsHalfOperands[0] == regZero)
								regZero = null;
							regsWholeOperands[(i / 2) % 2] = regsHalfOperands[0];
							if (regsHalfOperands[1] != regZero)
								m_cpu.DeallocateRegister(regsHalfOperands[1]);
						}
					}

					if (i % 4 == 3)
					{
						//CombineBy2WholeOperands(OPERAND_TYPE_BASE);
						if (regsWholeOperands[0] == regZero && regsWholeOperands[1] == regZero)
						{
							Register reg = m_cpu.AllocateRegister(RegisterType.VECTOR_XMM);
							m_cpu.CodeVecSetZero(tcOperand, reg);

							if (regRoot == null)
							{
								regRoot = regTail = reg;
							}
							else
							{
								regTail.PartnerReg = reg;
								regTail = reg;
							}
						}
						else
						{
							//Combine dwords 0 and 1 to one qword
							m_cpu.CodeSSE2VecMOVLHPS(regsWholeOperands[0], regsWholeOperands[1]);
							if (regsWholeOperands[1] != regZero)
								m_cpu.DeallocateRegister(regsWholeOperands[1]);
							if (regsWholeOperands[0] == regZero)
								regZero = null;
							// The combined register is retyped as a full XMM vector before it is
							// linked to the chain.
							Register reg = m_cpu.RegMan.ChangeType(regsWholeOperands[0], RegisterType.VECTOR_XMM);
							if (regRoot == null)
							{
								regRoot = regTail = reg;
							}
							else
							{
								regTail.PartnerReg = reg;
								regTail = reg;
							}
						}

						if (!(i + 1 < op.Operands.Length))
							break;
					}
				}
				if (regZero != null)
					m_cpu.DeallocateRegister(regZero);
			}
			else if (tcOperand == TypeClass.S3TYPE_LREAL)
			{
				// In this branch regZero is the register being built for the current pair of
				// doubles, not only a zero register: it starts as a zeroed register or as the
				// first generated element, and on odd i it is retyped and appended to the chain.
				Register regTail = null;
				Register regZero = null;

				for (int i = 0; ; i++)
				{
					if (i < op.Operands.Length)
					{
						IExpression expr = op.Operands[i];
						if ((expr is ILiteralValue) && ((ILiteralValue)(expr)).Float == 0.0)
						{
							if (regZero == null)
							{
								regZero = m_cpu.AllocateRegister(RegisterType.VECTOR_XMM);
								m_cpu.CodeVecSetZero(tcOperand, regZero);
							}
						}
						else
						{
							PushAttributes();
							Adapter.Generate(op.Operands[i]);
							if (regZero == null)
							{
								regZero = TopOfStack.Register;
							}
							else
							{
								//combine halfs to one whole
								m_cpu.CodeSSE2VecMOVLHPS(regZero, TopOfStack.Register);
								m_cpu.DeallocateRegister(TopOfStack.Register);
							}
							PopAttributes();
						}
					}
					else if (regZero == null)
					{
						regZero = m_cpu.AllocateRegister(RegisterType.VECTOR_XMM);
						m_cpu.CodeVecSetZero(tcOperand, regZero);
					}

					if (i % 2 == 1)
					{
						//change Register type
						Register regChanged = m_cpu.RegMan.ChangeType(regZero, RegisterType.VECTOR_XMM);
						regZero = null;
						if (regRoot == null)
						{
							regRoot = regTail = regChanged;
						}
						else
						{
							regTail.PartnerReg = regChanged;
							regTail = regChanged;
						}

						// With an odd operand count, one extra step runs past the end so that the
						// last pair is completed with a zero before the loop breaks.
						if (!(i + 1 < op.Operands.Length))
							break;
					}
				}
			}
			else
			{
				return false;
			}
			TopOfStack.Register = regRoot;
			return true;
		}

		/// <summary>
		/// AVX counterpart of the SSE2 vector set: 8-byte reals are packed four per YMM register
		/// and 4-byte reals eight per register, with zero padding, chained through PartnerReg.
		/// </summary>
		private bool GenerateOpVecSetAVX(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
		{
			Assert(bAVX, "Unsupported vector operation.");
			TypeClass tcOperand = op.Operands[0].Type.Class;

			bool bZero = true;
			foreach (IExpression expr in op.Operands)
			{
				if (!(expr is ILiteralExpression) || ((ILiteralExpression)expr).RealValue != 0.0)
				{
					bZero = false;
					break;
				}
			}

			int iLen = op.Operands.Length;
			Register regRoot = null;

			if (bZero)
			{
				//set all to zero
				regRoot = AllocateVectorRegister(tcOperand, iLen);
				for (Register reg = regRoot; reg != null; reg = reg.PartnerReg)
				{
					m_cpu.CodeVecSetZero(tcOperand, reg);
				}
			}
			else if (tcOperand == TypeClass.S3TYPE_LREAL)
			{
				Register regTail = null;
				Register[] regsHalfOperands = new Register[2];
				Register[] regsWholeOperands = new Register[2];
				Register regZero = null;

				for (int i = 0; ; i++)
				{
					if (i < op.Operands.Length)
					{
						if ((op.Operands[i] is ILiteralValue) && ((ILiteralValue)(op.Operands[i])).Float == 0.0)
						{
							if (regZero == null)
							{
								regZero = m_cpu.AllocateRegister(RegisterType.VECTOR_YMM);
								m_cpu.CodeVecSetZero(tcOperand, regZero);
							}
							regsHalfOperands[i % 2] = regZero;
						}
						else
						{
							PushAttributes();
							Adapter.Generate(op.Operands[i]);
							regsHalfOperands[i % 2] = TopOfStack.Register;
							PopAttributes();
						}
					}
					else
					{
						if (regZero == null)
						{
							regZero = m_cpu.AllocateRegister(RegisterType.VECTOR_YMM);
							m_cpu.CodeVecSetZero(tcOperand, regZero);
						}
						regsHalfOperands[i % 2] = regZero;
					}

					if (i % 2 == 1)
					{
						//CombineBy2HalfOperands
						if (regsHalfOperands[1] == regZero && regsHalfOperands[0] == regZero)
						{
							regsWholeOperands[(i / 2) % 2] = regZero;
						}
						else
						{
							//Combine words 0 and 1
							//Combine words 2 and 3
							//Result is combined to dword 0 and dword 1
							//Dword 0 and dword 1 is combined to qword 0
							int iDest = regsHalfOperands[0] == regZero ? 1 : 0;
							m_cpu.CodeAVXVecUnpack(TypeClass.S3TYPE_LREAL, true,
								regsHalfOperands[iDest], regsHalfOperands[0], regsHalfOperands[1]);
							regsWholeOperands[(i / 2) % 2] = regsHalfOperands[iDest];
							if (regsHalfOperands[1 - iDest] != regZero)
								m_cpu.DeallocateRegister(regsHalfOperands[1 - iDest]);
						}
					}

					if (i % 4 == 3)
					{
						if (regsWholeOperands[0] == regZero && regsWholeOperands[1] == regZero)
						{
							Register reg = m_cpu.AllocateRegister(RegisterType.VECTOR_YMM);
							m_cpu.CodeVecSetZero(tcOperand, reg);
							if (regRoot == null)
							{
								regRoot = regTail = reg;
							}
							else
							{
								regTail.PartnerReg = reg;
								regTail = reg;
							}
						}
						else
						{
							//Combine dwords 0 and 1
							//Combine dwords 2 and 3
							//Result is combined to qword 0 and qword 1
							//Qword 0 and qword 1 is combined to 32byte result reg
							m_cpu.CodeAVXVecInsertF128(1, regsWholeOperands[0],
								regsWholeOperands[0], regsWholeOperands[1]);
							if (regsWholeOperands[1] != regZero)
								m_cpu.DeallocateRegister(regsWholeOperands[1]);
							if (regsWholeOperands[0] == regZero)
								regZero = null;
							Register reg = m_cpu.RegMan.ChangeType(regsWholeOperands[0], RegisterType.VECTOR_YMM);
							if (regRoot == null)
							{
								regRoot = regTail = reg;
							}
							else
							{
								regTail.PartnerReg = reg;
								regTail = reg;
							}
						}

						if (!(i + 1 < op.Operands.Length))
							break;
					}
				}
				if (regZero != null)
					m_cpu.DeallocateRegister(regZero);
			}
			else if (tcOperand == TypeClass.S3TYPE_REAL)
			{
				Register regTail = null;
				Register regHalfCombination = null;
				Register regWhole = null;
				// Elements 0-3 of each group of eight are built in regHalfCombination and moved to
				// regWhole on step i%4==3; elements 4-7 are built in a new regHalfCombination; on
				// step i%8==7 the second half goes into the upper 128 bits of regWhole. For
				// example, with 3 operands the steps give [a,b,c,0 | 0,0,0,0].
				for (int i = 0; ; i++)
				{
					if (i < op.Operands.Length)
					{
						IExpression expr = op.Operands[i];
						if ((expr is ILiteralValue) && ((ILiteralValue)expr).Float == 0.0)
						{
							if (regHalfCombination == null)
							{
								regHalfCombination = m_cpu.AllocateRegister(RegisterType.VECTOR_YMM);
								m_cpu.CodeVecSetZero(tcOperand, regHalfCombination);
							}
						}
						else
						{
							PushAttributes();
							Adapter.Generate(op.Operands[i]);
							if (regHalfCombination == null)
							{
								regHalfCombination = TopOfStack.Register;
							}
							else
							{
								//insert the element at its position in the lower 16 bytes
								m_cpu.CodeAVXInsertPS(regHalfCombination, regHalfCombination, TopOfStack.Register, 0, i % 4, 0);
								m_cpu.DeallocateRegister(TopOfStack.Register);
							}
							PopAttributes();
						}
					}
					else if (regHalfCombination == null)
					{
						regHalfCombination = m_cpu.AllocateRegister(RegisterType.VECTOR_YMM);
						m_cpu.CodeVecSetZero(tcOperand, regHalfCombination);
					}

					if (i % 8 == 7)
					{
						//Combine both 16 byte halves to 32byte result reg
						m_cpu.CodeAVXVecInsertF128(1, regWhole, regWhole, regHalfCombination);
						m_cpu.DeallocateRegister(regHalfCombination);
						//Change Type
						Register regNew = m_cpu.RegMan.ChangeType(regWhole, RegisterType.VECTOR_YMM);
						if (regRoot == null)
						{
							regRoot = regTail = regNew;
						}
						else
						{
							regTail.PartnerReg = regNew;
							regTail = regNew;
						}

						regWhole = regHalfCombination = null;

						if (!(i + 1 < op.Operands.Length))
							break;
					}
					else
					{
						if (i % 4 == 3)
						{
							regWhole = regHalfCombination;
							regHalfCombination = null;
						}
					}
				}
			}
			else
			{
				return false;
			}
			TopOfStack.Register = regRoot;
			return true;
		}

		/// <summary>
		/// Chooses AVX when it is enabled, otherwise SSE2, and returns false when neither is
		/// available.
		/// </summary>
		private bool GenerateOpVecSetAVX_SSE2(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
		{
         return bAVX ? GenerateOpVecSetAVX(op, anNestingDepths, tcOperator) : (bSSE2 ? GenerateOpVecSetSSE2(op, anNestingDepths, tcOperator) : false);
		}

		/* <summary>Reduce a number of vector registers from the linked list to 1 register.
		 * 
		 * The registers are added pairwise until only the summation is left.
		 * All intermediate registers are deallocated.
		 * </summary>
		 */
		private Register SumReduceVecRegisters_AVX_SSE2(TypeClass basetc, Register regs)
		{
			// Each outer pass adds neighbouring registers in pairs, roughly halving the chain. For
			// example, A-B-C-D becomes A+B then C+D, and then their sum. With an odd count such as
			// A-B-C, the first pass gives A+B and leaves C unpaired; C is moved to the head,
			// giving C-(A+B), so the next pass pairs it.
			while (regs.PartnerReg != null)
			{
				Register regHead = null;
				Register regNext = null;
				Register regPair = regs;
				while (regPair != null && regPair.PartnerReg != null)
				{
					m_cpu.CodeVecRROp(Operator.vecAdd, basetc, regPair, regPair, regPair.PartnerReg);
					regNext = regPair.PartnerReg.PartnerReg;
					// The partner's link is cleared before it is deallocated, and regPair is
					// relinked past it, so the freed register is no longer part of the chain.
					regPair.PartnerReg.PartnerReg = null;
					m_cpu.DeallocateRegister(regPair.PartnerReg);
					regPair.PartnerReg = regNext;
					regHead = regPair;
					regPair = regNext;
				}
				// This branch applies only when one register is left without a partner after at
				// least one pair was added; that register is detached from the end and placed in
				// front of the chain.
				if (regHead != null && regPair != null && regPair.PartnerReg == null)
				{
					regHead.PartnerReg = null;
					regPair.PartnerReg = regs;
					regs = regPair;
				}
			}
			return regs;
		}
		#endregion
    }
}
