/*
 * Emits x86-64 code for one operator expression node. Every operand is generated the same way:
 * Adapter.Generate runs between PushAttributes and PopAttributes, and its result register is read
 * from TopOfStack.Register. The operator's own result register is then stored back in
 * TopOfStack.Register for the caller. A few intrinsics and control-flow operators are handled
 * first. Other operators go in turn to the vector, SSE2, register-memory, x87 and constant-operand
 * generators. Whatever none of those accepts falls to plain integer register code, which puts
 * values into RAX for division, multiplication and compare-and-swap, and the shift count into RCX.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Breakpoint;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.BinaryFile;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Gateway;
using PELTELOR.ElreVia.Core.OnlineEx;
using PELTELOR.ElreVia.LanguageModelAccess;

namespace PELTELOR.ElreVia.Codex86_64.V351500
{
	public partial class Codex86_64_V351500 : IX8664Codegenerator, ICodegenerator11
	{
		#region ICodegenerator7 Members

		/// <summary>
		/// Returns true once code is emitted, and false only for an operator the inner switch does
		/// not know. The caller must not pass an operator that needs an external function call; the
		/// mangling and class outputs of that check are discarded.
		/// </summary>
		public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type)
		{
			string aszMangling = "";
			TypeClass nClassOut = TypeClass.T_MAX;
			Assert(!NeedsExternalFunctionCall(op, op.Type, ref aszMangling, ref nClassOut), "Operator needs external function call");

			if (op.Code == Operator.__GetLTick)
			{
				// Neither intrinsic reads any operand, so both return before Operands[0] is
				// touched below.
				Assert(m_bLTick, "__GetLTick not supported");
				this.TopOfStack.Register = m_cpu.CodeGetLTick();
				return true;
			} else if (op.Code == Operator.__MemoryBarrier)
			{
				this.TopOfStack.Register = m_cpu.CodeMemoryBarrier();
				return true;
			}

			// nClass is the class of the dereferenced first operand, not of the result.
			// Comparisons, Abs, compare-and-swap and the SSE decision use it, while most
			// arithmetic uses type.Class.
			TypeClass nClass = op.Operands[0].Type.DeRefType.Class;
			int nOps = op.Operands.Length;

			switch (op.Code)
			{
				case Operator.AND_THEN:
				case Operator.OR_ELSE:
					{
						GenerateShortCircuit(op, type);
						return true;
					}
				case Operator.Brackets:
				case Operator.Plus:
					{
						// The operand's register is read before PopAttributes and written again
						// afterwards, because PopAttributes goes back to the caller's frame; the
						// value passes through without any code being emitted.
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						Register rgtmp1 = TopOfStack.Register;
						PopAttributes();
						TopOfStack.Register = rgtmp1;
						return true;
					}
				case Operator.Minus:
					{
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						Register rg = TopOfStack.Register;
						PopAttributes();
						// Unary form: the operator rewrites rg in place using the result class.
						m_cpu.CodeOperator(op.Code, type.Class, rg);
						TopOfStack.Register = rg;
						return true;
					}
				// Operand 0 is the selector and operands 1 to nOps-1 are the candidates. Trace
				// with nOps = 4: selector 0 picks operand 1 and selector 1 picks operand 2. Any
				// other selector value, compared as unsigned, reaches the last candidate, which
				// has no test of its own.
				case Operator.Mux:
					{
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						Register rg = TopOfStack.Register;
						PopAttributes();
						string aszEnd = Operator.Mux.ToString() + "_END";
						aszEnd = this.Adapter.MakeUniqueLabel(aszEnd);

						string aszNext = Operator.Mux.ToString() + "_NEXT";
						string aszNext2 = "";

						TypeClass nClass2 = op.Operands[1].Type.Class;
						bool bReal = this.Adapter.IsReal(nClass2);
						Register rgDest = null;
						// On the x87 path no destination register is allocated, so rgDest stays
						// null and so does the result register; the value is left on the FPU
						// stack.
						if (!bReal || bSSE2)
						{
							rgDest = m_cpu.AllocateRegister(bReal);
						}

						int nFPUEntries = m_cpu.FPUEntries;
						for (int i = 1; i < nOps; i++)
						{
							// Defines the skip target that the previous iteration's test jumps to.
							if (i > 1) m_cpu.DefineLabel(aszNext2);
							if (i < nOps - 1)
							{
								// aszNext has no unique suffix of its own; appending i and passing
								// it through MakeUniqueLabel keeps labels apart for each candidate
								// and each Mux.
								aszNext2 = this.Adapter.MakeUniqueLabel(aszNext + i.ToString());
								// The jump is taken when the selector differs from i - 1. The names are
								// misleading: the fall-through path evaluates this candidate, and
								// the jump skips to the next test.
								m_cpu.CodeJump(Operator.NE, TypeClass.T_UINT, rg, (uint)(i - 1), aszNext2);
							}
							// Only one candidate runs at run time, so each one must start from the
							// FPU stack depth recorded before the loop.
							m_cpu.FPUEntries = nFPUEntries;

							PushAttributes();
							this.Adapter.Generate(op.Operands[i]);
							Register rg2 = TopOfStack.Register;
							PopAttributes();

							if (!bReal || bSSE2)
							{
								m_cpu.CodeMove(rg2, rgDest, nClass2);
								m_cpu.FreeRegister(rg2);
							}
							// The last candidate falls straight into the end label, so it needs no
							// jump.
							if (i < nOps - 1) m_cpu.CodeJump(aszEnd);
						}
						m_cpu.DefineLabel(aszEnd);

						// The selector register stays held across all candidates, because every
						// test reads it, and is freed only after the end label.
						m_cpu.FreeRegister(rg);
						TopOfStack.Register = rgDest;
						return true;
					}
				case Operator.Sel:
					{
						TypeClass nClass2 = op.Operands[1].Type.Class;
						bool bReal = this.Adapter.IsReal(nClass2);
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						Register rg = TopOfStack.Register;
						PopAttributes();
						string aszEnd = this.Adapter.MakeUniqueLabel(Operator.Sel.ToString() + "_END");
						string aszNext = this.Adapter.MakeUniqueLabel(Operator.Sel.ToString() + "_NEXT");
						// A zero condition jumps to the else branch (operand 2); otherwise operand
						// 1 is evaluated and jumps to the end. The condition register is freed
						// straight after, because nothing later reads it.
						m_cpu.CodeJump(Operator.Eq, TypeClass.T_BOOL, rg, 0, aszNext);
						m_cpu.FreeRegister(rg);
						int nFPUEntries = m_cpu.FPUEntries;
						PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						Register rg2 = TopOfStack.Register;
						PopAttributes();
						m_cpu.CodeJump(aszEnd);

						m_cpu.DefineLabel(aszNext);
						// Resets the FPU depth so the else branch starts from the same stack state
						// as the then branch.
						m_cpu.FPUEntries = nFPUEntries;

						PushAttributes();
						this.Adapter.Generate(op.Operands[2]);
						Register rg3 = TopOfStack.Register;
						PopAttributes();
						if (!bReal || bSSE2)
						{
							// Both paths must end with the value in rg2, so the else result is
							// copied into the register the then branch produced.
							m_cpu.CodeMove(rg3, rg2, nClass2);
						}

						m_cpu.DefineLabel(aszEnd);
						// On the x87 path TopOfStack.Register is left as PopAttributes restored
						// it.
						if (!bReal || bSSE2)
						{
							m_cpu.FreeRegister(rg3);
							TopOfStack.Register = rg2;
						}
						return true;
					}
				case Operator.AddAssign:
					{
						PushAttributes();
						this.Adapter.Generate(op.Operands[0]);
						Register rg = TopOfStack.Register;
						this.PopAttributes();
						this.PushAttributes();
						this.Adapter.Generate(op.Operands[1]);
						Register rg2 = TopOfStack.Register;
						PopAttributes();
						// The value at rg is loaded into a scratch register and added to in
						// pointer class, then the sum is written back through rg. The register
						// returned is rg from operand 0, not the sum.
						Register rg3 = m_cpu.AllocateRegister();
						m_cpu.CodeLoad(TypeClass.T_POINTER, rg, null, 2, rg3);
						m_cpu.CodeOperator(Operator.Add, TypeClass.T_POINTER, rg3, rg2);
						m_cpu.CodeStore(TypeClass.T_POINTER, rg, null, 2, rg3);
						m_cpu.FreeRegister(rg3);
						m_cpu.FreeRegister(rg2);
						TopOfStack.Register = rg;
						return true;
					}
				default:
					{
						// Order matters: the vector operators, then SSE classes, then the
						// register-memory forms, then x87 reals, then constant operands. The first
						// generator that accepts the operator handles it, and only integer cases
						// not taken by those reach the switch below.
						if ((op.Code == Operator.VecSet_VEC4_LREAL) || (op.Code == Operator.VecSet_VEC4_REAL))
						{
							return GenerateOpVecSetSSE2(op, anNestingDepths, type.Class);
						}
						if ((op.Code == Operator.NVecGet_VEC) || (op.Code == Operator.NVecGet_VEC_LREAL))
						{
							return GenerateLoadVecSSE2(op);
						}
						if (op.Code == Operator.NVecSet_VEC)
						{
							return GenerateStoreVecSSE2(op);
						}
						if (IsVectorOperator(op.Code))
						{
							return GenerateOpVecSSE2(op, anNestingDepths, type.Class);
						}
						if (UseSSE(nClass))
						{
							return GenerateSSE2Op(op, anNestingDepths, type.Class);
						}
						if (GenerateRegMemOp(op, type.Class))
						{
							return true;
						}
						if (Adapter.IsReal(nClass))
						{
							return this.GenerateFPUOp(op, anNestingDepths, type.Class);
						}
						if (this.GenerateConstOp(op, type))
						{
							return true;
						}

						switch (op.Code)
						{
							case Operator.Min:
							case Operator.Max:
							case Operator.Expt:
							case Operator.Add:
							case Operator.Sub:
							case Operator.AND:
							case Operator.OR:
							case Operator.XOR:
							case Operator.AND_LG:
							case Operator.OR_LG:
							case Operator.XOR_LG:
							case Operator.Add_EQ:
							case Operator.Sub_EQ:
								{
									Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
									Register rg = null;
									Register rg2 = null;
									// The operand with the greater or equal nesting depth is
									// generated first, so a tie starts with operand 0. rg always
									// holds operand 0 and rg2 operand 1, so the operator still
									// sees them as left and right.
									if (anNestingDepths[0] >= anNestingDepths[1])
									{
										PushAttributes();
										this.Adapter.Generate(op.Operands[0]);
										rg = TopOfStack.Register;
										PopAttributes();
										PushAttributes();
										this.Adapter.Generate(op.Operands[1]);
										rg2 = TopOfStack.Register;
										PopAttributes();
									} else
									{
										PushAttributes();
										this.Adapter.Generate(op.Operands[1]);
										rg2 = TopOfStack.Register;
										PopAttributes();
										PushAttributes();
										this.Adapter.Generate(op.Operands[0]);
										rg = TopOfStack.Register;
										PopAttributes();
									}
									TypeClass nClasse = type.Class;
									if (op.Code == Operator.Sub || op.Code == Operator.Sub_EQ)
									{

										// A difference of two references is computed in pointer
										// class instead of the result class when
										// bVersionGreaterEqualV35340 is set.
										if (op.Operands[0].Type.DeRefType.Class == TypeClass.T_REFERENCE && op.Operands[1].Type.DeRefType.Class == TypeClass.T_REFERENCE && bVersionGreaterEqualV35340)
											nClasse = TypeClass.T_POINTER;
									}
									// Two-operand form: the result overwrites rg, and rg2 is
									// freed.
									m_cpu.CodeOperator(op.Code, nClasse, rg, rg2);
									m_cpu.FreeRegister(rg2);
									TopOfStack.Register = rg;

									break;
								}
							case Operator.Div:
							case Operator.Mod:
							case Operator.Mod_EQ:
								{
									Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
									Register rg = null;
									Register rg2 = null;
									bool bSwapBack = false;
									if (anNestingDepths[0] >= anNestingDepths[1])
									{
										PushAttributes();
										this.Adapter.Generate(op.Operands[0]);
										rg = TopOfStack.Register;
										PopAttributes();
										// The dividend must be in RAX. If it is elsewhere, RAX is
										// claimed and loaded, and bSwapBack notes that the result
										// must be copied back into rg afterwards.
										if (rg.Name != Registername.RAX)
										{
											m_cpu.R_RAX.Use();
											m_cpu.CodeMove(rg, m_cpu.R_RAX, type.Class);
											bSwapBack = true;
										}

										PushAttributes();
										this.Adapter.Generate(op.Operands[1]);
										rg2 = TopOfStack.Register;
										PopAttributes();
									} else
									{
										PushAttributes();
										this.Adapter.Generate(op.Operands[1]);
										rg2 = TopOfStack.Register;
										PopAttributes();
										PushAttributes();
										this.Adapter.Generate(op.Operands[0]);
										rg = TopOfStack.Register;
										PopAttributes();
										if (rg.Name != Registername.RAX)
										{
											// If the divisor was placed in RAX, swapping the two
											// registers and their variables puts the dividend
											// there without claiming RAX separately.
											if (rg2.Name == Registername.RAX)
											{
												m_cpu.CodeExchange(rg, rg2, Adapter.IsLInteger(type.Class));
												Register tmp = rg2;
												rg2 = rg;
												rg = tmp;
											} else
											{
												m_cpu.R_RAX.Use();
												m_cpu.CodeMove(rg, m_cpu.R_RAX, type.Class);
												bSwapBack = true;
											}
										}
									}
									// x86 division uses RDX for the high half of the dividend, so
									// a divisor in RDX is moved to a newly allocated register
									// first.
									if (rg2.Name == Registername.RDX)
									{
										Register rgDest = m_cpu.AllocateRegister(false);
										m_cpu.CodeMove(rg2, rgDest, type.Class);
										m_cpu.FreeRegister(rg2);
										rg2 = rgDest;
									}
									// The operation is emitted with RAX named as the destination,
									// whichever register rg is.
									m_cpu.CodeOperator(op.Code, type.Class, m_cpu.R_RAX, rg2);
									m_cpu.FreeRegister(rg2);

									if (bSwapBack)
									{
										m_cpu.CodeMove(m_cpu.R_RAX, rg, type.Class);
										m_cpu.R_RAX.Free();
									}

									TopOfStack.Register = rg;

									break;
								}
							case Operator.Mul:
							case Operator.Mul_EQ:
								{
									Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
									Register rg = null;
									Register rg2 = null;
									if (anNestingDepths[0] >= anNestingDepths[1])
									{
										PushAttributes();
										this.Adapter.Generate(op.Operands[0]);
										rg = TopOfStack.Register;
										PopAttributes();

										PushAttributes();
										this.Adapter.Generate(op.Operands[1]);
										rg2 = TopOfStack.Register;
										PopAttributes();
									} else
									{
										PushAttributes();
										this.Adapter.Generate(op.Operands[1]);
										rg2 = TopOfStack.Register;
										PopAttributes();
										PushAttributes();
										this.Adapter.Generate(op.Operands[0]);
										rg = TopOfStack.Register;
										PopAttributes();
									}
									Register rg1a = rg;
									Register rg2a = rg2;
									bool bSwapBack = false;
									// Multiplication is commutative. If operand 1 already sits in
									// RAX the roles are swapped, so the result stays in RAX and rg
									// is freed through rg2a. Only when neither operand is in RAX
									// is it claimed, loaded from rg and copied back after.
									if (rg2.Name == Registername.RAX)
									{
										rg1a = rg2;
										rg2a = rg;
									} else if (rg.Name != Registername.RAX && rg2.Name != Registername.RAX)
									{
										m_cpu.R_RAX.Use();
										m_cpu.CodeMove(rg, m_cpu.R_RAX, type.Class);
										rg1a = m_cpu.R_RAX;
										rg2a = rg2;
										bSwapBack = true;
									}
									m_cpu.CodeOperator(op.Code, type.Class, rg1a, rg2a);
									if (bSwapBack)
									{
										m_cpu.CodeMove(m_cpu.R_RAX, rg, type.Class);
										rg1a = rg;
										m_cpu.R_RAX.Free();
									}
									m_cpu.FreeRegister(rg2a);
									TopOfStack.Register = rg1a;
									break;
								}
							case Operator.Shl:
							case Operator.Rol:
							case Operator.Ror:
							case Operator.Shr:
								{
									Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
									Register rg = null;
									Register rg2 = null;
									if (anNestingDepths[0] >= anNestingDepths[1])
									{
										PushAttributes();
										this.Adapter.Generate(op.Operands[0]);
										rg = TopOfStack.Register;
										PopAttributes();
										// For Shr, an intermediate result in operand 0 is first
										// extended with CodeExtendRegister to the result class.
										if (op.Code == Operator.Shr && this.IsIntermediateResult(op.Operands[0]))
										{
											m_cpu.CodeExtendRegister(type.Class, rg);
										}

										PushAttributes();
										this.Adapter.Generate(op.Operands[1]);
										rg2 = TopOfStack.Register;
										PopAttributes();
										// The shift count must end up in RCX. If the value being
										// shifted landed in RCX, the two registers are exchanged;
										// otherwise the count is moved into a claimed RCX.
										if (rg2.Name != Registername.RCX)
										{
											if (rg.Name == Registername.RCX)
											{
												m_cpu.CodeExchange(rg, rg2, Adapter.IsLInteger(type.Class));
												Register tmp = rg2;
												rg2 = rg;
												rg = tmp;
											} else
											{
												m_cpu.R_RCX.Use();
												m_cpu.CodeMove(rg2, m_cpu.R_RCX, type.Class);
												m_cpu.FreeRegister(rg2);
												rg2 = m_cpu.R_RCX;
											}
										}
									} else
									{
										PushAttributes();
										this.Adapter.Generate(op.Operands[1]);
										rg2 = TopOfStack.Register;
										PopAttributes();
										// Here the count is generated first and moved into RCX
										// before operand 0 is generated, so RCX is already claimed
										// while the shifted value is built.
										if (rg2.Name != Registername.RCX)
										{
											m_cpu.R_RCX.Use();
											m_cpu.CodeMove(rg2, m_cpu.R_RCX, type.Class);
											m_cpu.FreeRegister(rg2);
											rg2 = m_cpu.R_RCX;
										}
										PushAttributes();
										this.Adapter.Generate(op.Operands[0]);
										rg = TopOfStack.Register;
										PopAttributes();
										if (op.Code == Operator.Shr && this.IsIntermediateResult(op.Operands[0]))
										{
											m_cpu.CodeExtendRegister(type.Class, rg);
										}
									}
									m_cpu.CodeOperator(op.Code, type.Class, rg, rg2);
									// rg2 may be the R_RCX register itself, so it is released
									// directly rather than through m_cpu.FreeRegister.
									rg2.Free();
									TopOfStack.Register = rg;
									break;
								}
							case Operator.BitNot:
								{
									PushAttributes();
									this.Adapter.Generate(op.Operands[0]);
									Register rg = TopOfStack.Register;
									PopAttributes();
									m_cpu.CodeOperator(op.Code, type.Class, rg);
									// Bool and bit values are masked to their low bit after the
									// NOT, so 1 becomes 0 and 0 becomes 1. Wider classes are
									// passed to CodeExtend for the result class instead.
									if (type.Class == TypeClass.T_BOOL || type.Class == TypeClass.T_BIT)
									{
										m_cpu.CodeOperatorConst(Operator.AND, type.Class, rg, 1);
									} else
									{
										m_cpu.CodeExtend(rg, type.Class, false);
									}
									TopOfStack.Register = rg;
									break;
								}
							case Operator.NE:
							case Operator.Eq:
							case Operator.GT:
							case Operator.GE:
							case Operator.LT:
							case Operator.LE:
							case Operator.Equal:
							case Operator.NotEqual:
							case Operator.Greater:
							case Operator.Less:
								{

									// The caller's jump request is read before any operand frame
									// is pushed.
									bool bOptimizeJump = TopOfStack.OptimizeJump;
									Register rg = null;
									Register rg2 = null;
									if (anNestingDepths[0] >= anNestingDepths[1])
									{
										PushAttributes();
										this.Adapter.Generate(op.Operands[0]);
										rg = TopOfStack.Register;
										PopAttributes();
										PushAttributes();
										this.Adapter.Generate(op.Operands[1]);
										rg2 = TopOfStack.Register;
										PopAttributes();

									} else
									{
										PushAttributes();
										this.Adapter.Generate(op.Operands[1]);
										rg2 = TopOfStack.Register;
										PopAttributes();
										PushAttributes();
										this.Adapter.Generate(op.Operands[0]);
										rg = TopOfStack.Register;
										PopAttributes();
									}
									// With a jump requested, the comparison becomes a conditional
									// jump to the caller's label, negated when JumpIfFalse is set.
									// No value is produced, so Register and Label are cleared and
									// both operand registers are freed.
									if (bOptimizeJump)
									{
										Assert(TopOfStack.Label != null, "Label not known");
										Operator opTmp = op.Code;

										if (TopOfStack.JumpIfFalse == true)
											opTmp = this.Adapter.NegateCondition(opTmp);
										m_cpu.CodeJump(opTmp, nClass, rg, rg2, TopOfStack.Label);
										TopOfStack.Register = null;
										TopOfStack.Label = null;
										m_cpu.FreeRegister(rg);
										m_cpu.FreeRegister(rg2);

										return true;
									}
									m_cpu.CodeOperator(op.Code, nClass, rg, rg2);
									// The condition code depends on whether the operand class is
									// signed. Setcc writes the flag result into rg, which becomes
									// the comparison's value.
									Condition nCC = m_cpu.TranslateCondition(op.Code, Adapter.IsSigned(nClass));
									m_cpu.CodeSetcc(nCC, rg);

									m_cpu.FreeRegister(rg2);
									TopOfStack.Register = rg;
									break;
								}
							case Operator.Abs:
								{
									PushAttributes();
									this.Adapter.Generate(op.Operands[0]);
									Register rg = TopOfStack.Register;
									PopAttributes();
									TopOfStack.Register = rg;
									// An unsigned operand is already its own absolute value, so no
									// code is emitted.
									if (!this.Adapter.IsSigned(nClass))
									{
										break;
									}
									m_cpu.CodeOperator(op.Code, nClass, rg);
									break;
								}
							case Operator.Limit:
								{
									PushAttributes();
									this.Adapter.Generate(op.Operands[0]);
									Register rg = TopOfStack.Register;
									PopAttributes();
									PushAttributes();
									this.Adapter.Generate(op.Operands[1]);
									Register rg2 = TopOfStack.Register;
									PopAttributes();
									// The result is Min(Max(op0, op1), op2), with operands
									// generated in a fixed order. Example: op0 = 0, op1 = 15, op2
									// = 10 gives Max 15, then Min 10. rg2 is freed before op2 is
									// generated.
									m_cpu.CodeOperator(Operator.Max, type.Class, rg, rg2);
									m_cpu.FreeRegister(rg2);
									PushAttributes();
									this.Adapter.Generate(op.Operands[2]);
									Register rg3 = TopOfStack.Register;
									PopAttributes();
									m_cpu.CodeOperator(Operator.Min, type.Class, rg, rg3);
									m_cpu.FreeRegister(rg3);
									TopOfStack.Register = rg;
									break;
								}
							case Operator.__XAdd:
								{
									PushAttributes();
									this.Adapter.Generate(op.Operands[0]);
									Register rg = TopOfStack.Register;
									PopAttributes();
									PushAttributes();
									this.Adapter.Generate(op.Operands[1]);
									Register rg2 = TopOfStack.Register;
									PopAttributes();
									// The class comes from the base type of operand 0. rg is
									// freed, and the register of operand 1 is handed back as the
									// result.
									m_cpu.CodeOperator(op.Code, op.Operands[0].Type.BaseType.Class, rg, rg2);
									m_cpu.FreeRegister(rg);
									TopOfStack.Register = rg2;
									break;
								}
							case Operator.__CompareAndSwap:
								{
									// RAX is locked only while operand 0 is generated, then
									// unlocked before operand 1.
									m_cpu.RegMan.R_RAX.Lock();
									PushAttributes();
									this.Adapter.Generate(op.Operands[0]);
									Register rg = TopOfStack.Register;
									PopAttributes();
									m_cpu.RegMan.R_RAX.Unlock();
									PushAttributes();
									this.Adapter.Generate(op.Operands[1]);
									Register rg2 = TopOfStack.Register;
									PopAttributes();
									bool bSwapBack = false;
									// Compare-and-swap reads the comparand (operand 1) from RAX.
									// It is exchanged with rg if operand 0 sits in RAX; otherwise
									// it is copied into a claimed RAX, and after the instruction
									// RAX is copied back into rg2.
									if (rg2.Name != Registername.RAX)
									{
										if (rg.Name == Registername.RAX)
										{
											m_cpu.CodeExchange(rg, rg2, true);
											Register tmp = rg;
											rg = rg2;
											rg2 = tmp;
										} else
										{
											m_cpu.R_RAX.Use();
											m_cpu.CodeMove(rg2, m_cpu.R_RAX, TypeClass.T_POINTER);
											bSwapBack = true;
										}
									}
									// Operand 2, the new value, is generated only after RAX is
									// settled, and rg3 is freed after the instruction.
									PushAttributes();
									this.Adapter.Generate(op.Operands[2]);
									Register rg3 = TopOfStack.Register;
									PopAttributes();
									m_cpu.CodeCompareAndSwap(nClass, rg, rg3);
									m_cpu.FreeRegister(rg);
									m_cpu.FreeRegister(rg3);
									if (bSwapBack)
									{
										m_cpu.CodeMove(m_cpu.R_RAX, rg2, TypeClass.T_POINTER);
										m_cpu.R_RAX.Free();
									}
									TopOfStack.Register = rg2;
									break;
								}
							default:
								{
									// The only place Generate returns false.
									Assert(false, "Code386: Unknown operator");
									return false;
								}
						}
						// Leaves the outer default case so the method reaches the final return
						// true.
						break;
					}
			}
			return true;
		}
		#endregion
	}
}
