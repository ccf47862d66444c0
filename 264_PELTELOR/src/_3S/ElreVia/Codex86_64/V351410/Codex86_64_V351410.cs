/*
 * Emits x86-64 code for a single operator expression by dispatching on its operator code. Each
 * operand is produced through Adapter.Generate, and its register is read from TopOfStack.Register
 * inside a PushAttributes/PopAttributes pair; the result register is then stored in the outer
 * TopOfStack. Operators without operands, the conditional selections SEQ and SEL, short-circuit
 * logic and an LWORD add through an address are handled first. Every other operator is offered in
 * turn to the SSE2, register-memory, x87 FPU and constant-operand generators before falling back
 * to plain integer sequences. Those sequences shuffle values into RAX or RCX and back wherever an
 * x86 instruction needs a fixed register.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.DeclarationModel;
using PELTELOR.ElreVia.Core.IECLanguageModel;
using PELTELOR.ElreVia.CompilerSetting;


namespace PELTELOR.ElreVia.Codex86_64.V351410
{
	public partial class Codex86_64_V351410 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler2, IDisassembler, ISubroutineCodegenerator
	{
		/// <summary>
		/// Returns true when code was produced; the only false return is the unknown-operator
		/// branch. anNestingDepths holds one depth per operand and decides which of two operands is
		/// generated first. type is the expression's result type, whose class drives most
		/// arithmetic.
		/// </summary>
		public bool Generate(PELTELOR.ElreVia.Core.LanguageModel.IOperatorExpression op, int[] anNestingDepths, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType type)
		{
			// strResult and rType are only written by the external-call check below and are not
			// read afterwards.
			string strResult = "";
			TypeClass rType = TypeClass.T_NONE;
			/* no of operands */

			int iLen;

			/* basic type of operands */

			TypeClass typeClass;

			// Operators reaching this method must be codable inline, so a need for an external
			// function call fails the assertion.
			Assert(!NeedsExternalFunctionCall(op, op.Type, ref strResult, ref rType), "Operator needs external function call");

			/* operators without operands */
			switch (op.Code)
			{
				// The two operand-less operators return the register supplied by m_cpu before
				// op.Operands is touched, so their operand array may be empty.
				case Operator.GETLTICK:
					Assert(m_bLTick, "__GetLTick not supported");
					TopOfStack.Register = m_cpu.CodeGetLTick();
					return true;

				case Operator.MEMORY_BARRIER:
					TopOfStack.Register = m_cpu.CodeMemoryBarrier();
					return true;
			}

			/* get no of operands */
			iLen = op.Operands.Length;

			/* get type of operands */
			typeClass = op.Operands[0].Type.DeRefType.Class;

			// typeClass is the first operand's dereferenced class. It differs from type.Class for
			// comparisons, where the result is boolean but the compare itself must use the
			// operands' class and signedness.
			switch (op.Code)
			{
				// Both conditional-jump operators only evaluate their condition; the register
				// holding it is passed up unchanged in TopOfStack.
				case Operator.JMP_FALSE:
				case Operator.JMP_TRUE:
					{
						/* nothing to do - operand PushAttribute is true */
						PushAttributes();
						// The operand register is read before PopAttributes and assigned to the
						// restored outer frame after it, the same pattern every case below uses.
						Adapter.Generate(op.Operands[0]);
						Register regFlag;
						regFlag = TopOfStack.Register;
						PopAttributes();
						TopOfStack.Register = regFlag;
						break;
					}

				// The inverse is computed in place, so the operand's register is also the result
				// register.
				case Operator.NOT_BOOL:
					{
						/* calculate operand */
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						Register regOperand = TopOfStack.Register;
						PopAttributes();
						/* output inverse comparison result */
						m_cpu.CodeOperator(op.Code, type.Class, regOperand, null);
						/* return result register */
						TopOfStack.Register = regOperand;
						break;
					}

				// SEQ selects operand i when the selector in operand 0 equals i-1. With four
				// operands and selector 1, the test at i=1 jumps to the next label, the test at
				// i=2 does not jump, operand 2 is computed, and the jump to the end label skips
				// operand 3.
				case Operator.SEQ:
					{
						/* calculate first operand */
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						Register regRight = TopOfStack.Register;
						PopAttributes();

						string strEnd;
						string strNext;
						string strNextOld;
						Register regValueOld;

						/* generate jump label for ending sel */
						strEnd = Adapter.MakeUniqueLabel(Operator.SEQ + "_END");

						/* generate jump label for next var */
						strNext = Operator.SEQ + "_NEXT";

						/* no old label at first */
						strNextOld = "";

						TypeClass actionTypeClass = op.Operands[1].Type.Class;

						bool isReal = Adapter.IsReal(actionTypeClass);
						regValueOld = null;
						// A shared result register is only allocated for non-real values or when
						// SSE2 is on. Real values without SSE2 stay on the x87 stack, regValueOld
						// stays null, and null is what TopOfStack finally receives.
						if (!isReal || bSSE2)
                        {
							/* generate registers for storing temporary values */
							regValueOld = m_cpu.AllocateRegister(isReal);
						}

						/* save FPU count before process */
						int iOldFPUEntries = m_cpu.FPUEntries;

						/* generate tests for operands */
						for (int i = 1; i < iLen; i++)
						{

							/* generate old label if required */
							if (i > 1)
							{
								// Defines the label that the previous test's NE jump targets, so a
								// mismatch falls through to the next test.
								m_cpu.DefineLabel(strNextOld);
							}

							/* generate current label if required */
							if (i < (iLen - 1))
							{
								// The last operand gets no test, so it is taken for any selector
								// that matched no earlier index.
								strNextOld = Adapter.MakeUniqueLabel(strNext + i);

								/* jump if operand not equal register no */
								m_cpu.CodeJump(Operator.NE, TypeClass.T_DINT, regRight, (uint)(i - 1), strNextOld);
							}

							/* restore FPU count before process */
							m_cpu.FPUEntries = iOldFPUEntries;

							// The FPU entry count was reset just above, so each alternative is
							// compiled from the same x87 stack depth; at run time only one
							// alternative executes.
							PushAttributes();
							Adapter.Generate(op.Operands[i]);
							Register regValue = TopOfStack.Register;
							PopAttributes();
							if (!isReal || bSSE2)
							{
								// Every alternative copies its value into the shared register, so
								// the code after the end label finds the result in one place
								// whichever branch ran.
								m_cpu.CodeMove(regValue, regValueOld, actionTypeClass);
								m_cpu.FreeRegister(regValue);
							}

							if (i < (iLen - 1))
							{
								// The last alternative falls through to the end label, so it needs
								// no jump.
								m_cpu.CodeJump(strEnd);
							}
						}

						/* define end label */
						m_cpu.DefineLabel(strEnd);

						// The selector register is held until all tests are emitted because each
						// test compares against it.
						m_cpu.FreeRegister(regRight);
						TopOfStack.Register = regValueOld;
						break;
					}

				// SEL yields operand 1 when the flag in operand 0 is zero and operand 2 otherwise,
				// because the jump below goes to the second alternative whenever the flag is
				// non-zero.
				case Operator.SEL:
					{
						TypeClass actionTypeClass = op.Operands[1].Type.Class;

						bool isReal = Adapter.IsReal(actionTypeClass);
						/* calculate first operand */
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						Register regFlag = TopOfStack.Register;
						PopAttributes();

						string strNext;
						string strEnd;
						// Both labels are made unique so several SEL expressions in one routine do
						// not share a jump target.
						strEnd = Adapter.MakeUniqueLabel(Operator.SEL + "_END");
						strNext = Adapter.MakeUniqueLabel(Operator.SEL + "_NEXT");

						/* jump if operand not equal register no */
						m_cpu.CodeJump(Operator.NE, TypeClass.T_BOOL, regFlag, 0u, strNext);
						// The flag register can be released right after the jump because neither
						// alternative reads it.
						m_cpu.FreeRegister(regFlag);

						/* save FPU count before process */
						int iOldFPUEntries = m_cpu.FPUEntries;

						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						Register regValueExit = TopOfStack.Register;
						PopAttributes();
						// The first alternative's register becomes the result; after that
						// alternative the code jumps past the second one.
						m_cpu.CodeJump(strEnd);

						/* generate label for next var */
						m_cpu.DefineLabel(strNext);

						/* restore FPU count before process */
						m_cpu.FPUEntries = iOldFPUEntries;

						PushAttributes();
						Adapter.Generate(op.Operands[2]);
						Register regValueNext = TopOfStack.Register;
						PopAttributes();
						// The second alternative copies its value into regValueExit so both paths
						// end with the result there. For real values without SSE2 no move is made,
						// and no result register is assigned below.
						if (!isReal || bSSE2)
						{
							/* store result */
							m_cpu.CodeMove(regValueNext, regValueExit, actionTypeClass);
						}

						/* end label*/
						m_cpu.DefineLabel(strEnd);
						if (!isReal || bSSE2)
						{
							/* teardown result */
							m_cpu.FreeRegister(regValueNext);
							TopOfStack.Register = regValueExit;
						}
						break;
					}

				// Loads an LWORD through regOperand into a scratch register, adds regAddend, and
				// stores the sum back the same way. regOperand, not the sum, becomes the result.
				case Operator.PLUS_ASSIGN:
					{
						/* calculate operand */
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						Register regOperand = TopOfStack.Register;
						PopAttributes();

						/* calculate operand */
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						Register regAddend = TopOfStack.Register;
						PopAttributes();

						Register regExtension = m_cpu.AllocateRegister(false);


						m_cpu.CodeLoad(TypeClass.T_LWORD, regOperand, null, 2, regExtension,-1);


						m_cpu.CodeOperator(Operator.PLUS, TypeClass.T_LWORD, regExtension, regAddend);


						m_cpu.CodeStore(TypeClass.T_LWORD, regOperand, null, 2, regExtension, -1);

						m_cpu.FreeRegister(regExtension);
						m_cpu.FreeRegister(regAddend);
						TopOfStack.Register = regOperand;
						break;
					}

				// Short-circuit operators are emitted entirely by GenerateShortCircuit, which also
				// receives the result type.
				case Operator.AND_THEN:
				case Operator.OR_ELSE:
					{
						GenerateShortCircuit(op, type);
						break;
					}

				default:
					{
						/* determine the type class for the operation */

						if (UseSSE(typeClass))
						{
							// SSE2 takes the whole operator when UseSSE accepts the first
							// operand's class, and its result is returned as is.
							return GenerateSSE2Op(op, anNestingDepths, type.Class);
						}

						// A register-memory form is tried next and ends the method only when it
						// succeeds. Real classes not taken by SSE2 then go to the FPU generator,
						// whose result is returned either way.
						if (GenerateRegMemOp(op, type.Class))
						{
							return true;
						}

						if (Adapter.IsReal(typeClass))
						{
							return GenerateFPUOp(op, anNestingDepths, type.Class);
						}

						/* check for OP ! CONST */
						if (GenerateConstOp(op, type))
						{
							return true;
						}

						// Real operand classes never reach this switch, since both real paths
						// above return.
						switch (op.Code)
						{
							/* binary operations with unsigned/signed integer operands */
							case Operator.MIN:
							case Operator.MAX:
							case Operator.INDEX:
							case Operator.PLUS:
							case Operator.MINUS:
							case Operator.AND:
							case Operator.OR:
							case Operator.XOR:
							case Operator.AND_BOOL:
							case Operator.OR_BOOL:
							case Operator.XOR_BOOL:
							case Operator.PLUS_UNSIGNED:
							case Operator.MINUS_UNSIGNED:
								{
									Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
									// The operand with the greater nesting depth is generated
									// first. For depths {3, 1} operand 0 goes first; equal depths
									// also keep source order.
									Register regLeft = null;
									Register regRight = null;

									/* calculate the deeper operand first */
									if (anNestingDepths[0] >= anNestingDepths[1])
									{
										PushAttributes();
										Adapter.Generate(op.Operands[0]);
										regLeft = TopOfStack.Register;
										PopAttributes();

										PushAttributes();
										Adapter.Generate(op.Operands[1]);
										regRight = TopOfStack.Register;
										PopAttributes();
									}
									else
									{
										PushAttributes();
										Adapter.Generate(op.Operands[1]);
										regRight = TopOfStack.Register;
										PopAttributes();

										PushAttributes();
										Adapter.Generate(op.Operands[0]);
										regLeft = TopOfStack.Register;
										PopAttributes();
									}

									// Subtracting two pointers yields an LWORD difference instead
									// of the result type's class, but only when
									// bVersionGreaterEqualV35340 is set.
									TypeClass resultClass = type.Class;
									if (op.Code == Operator.MINUS || op.Code == Operator.MINUS_UNSIGNED)
									{
										/* difference of two pointers */
										if (op.Operands[0].Type.DeRefType.Class == TypeClass.T_POINTER && op.Operands[1].Type.DeRefType.Class == TypeClass.T_POINTER && bVersionGreaterEqualV35340)
										{
											resultClass = TypeClass.T_LWORD;
										}
									}
									// The operator is emitted two-address style into regLeft,
									// which becomes the result, so regRight is released.
									m_cpu.CodeOperator(op.Code, resultClass, regLeft, regRight);
									m_cpu.FreeRegister(regRight);
									TopOfStack.Register = regLeft;
									break;
								}

							case Operator.DIV:
							case Operator.MOD:
							case Operator.DIV_UNSIGNED:
								{
									Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
									// x86 division takes its dividend in RAX. When the dividend
									// lands elsewhere it is moved there, and fDividendNotInRAX
									// records that the result must be moved back.
									Register regDividend = null;
									Register regDivisor = null;
									bool fDividendNotInRAX = false;

									if (anNestingDepths[0] >= anNestingDepths[1])
									{
										PushAttributes();
										Adapter.Generate(op.Operands[0]);
										regDividend = TopOfStack.Register;
										PopAttributes();

										/* dividend must be in RAX */
										if (regDividend.Name != Registername.RAX)
										{
											m_cpu.R_RAX.Use();
											m_cpu.CodeMove(regDividend, m_cpu.R_RAX, type.Class);
											fDividendNotInRAX = true;
										}

										PushAttributes();
										Adapter.Generate(op.Operands[1]);
										regDivisor = TopOfStack.Register;
										PopAttributes();
									}
									else
									{
										PushAttributes();
										Adapter.Generate(op.Operands[1]);
										regDivisor = TopOfStack.Register;
										PopAttributes();

										PushAttributes();
										Adapter.Generate(op.Operands[0]);
										regDividend = TopOfStack.Register;
										PopAttributes();

										/* dividend must be in RAX */
										if (regDividend.Name != Registername.RAX)
										{
											// When the divisor already sits in RAX, exchanging the
											// two registers puts the dividend there without
											// claiming RAX, and the local names are swapped to
											// follow the values.
											if (regDivisor.Name == Registername.RAX)
											{
												m_cpu.CodeExchange(regDividend, regDivisor, Adapter.IsLInteger(type.Class));
												Register regTemp = regDivisor;
												regDivisor = regDividend;
												regDividend = regTemp;
											}
											else
											{
												m_cpu.R_RAX.Use();
												m_cpu.CodeMove(regDividend, m_cpu.R_RAX, type.Class);
												fDividendNotInRAX = true;
											}
										}
									}

									/* RDX is used by the division itself */
									if (regDivisor.Name == Registername.RDX)
									{
										// x86 division also writes RDX, so a divisor held in RDX
										// is first copied to a fresh register.
										Register regCopy = m_cpu.AllocateRegister(false);
										m_cpu.CodeMove(regDivisor, regCopy, type.Class);
										m_cpu.FreeRegister(regDivisor);
										regDivisor = regCopy;
									}

									m_cpu.CodeOperator(op.Code, type.Class, m_cpu.R_RAX, regDivisor);
									m_cpu.FreeRegister(regDivisor);

									/* move result back to the register of the dividend */
									if (fDividendNotInRAX)
									{
										// The value CodeOperator left in RAX is copied into the
										// dividend's own register and RAX is released, so the
										// caller finds the result where the dividend was.
										m_cpu.CodeMove(m_cpu.R_RAX, regDividend, type.Class);
										m_cpu.R_RAX.Free();
									}
									TopOfStack.Register = regDividend;
									break;
								}

							case Operator.MUL:
							case Operator.MUL_UNSIGNED:
								{
									Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
									Register regLeft = null;
									Register regRight = null;

									if (anNestingDepths[0] >= anNestingDepths[1])
									{
										PushAttributes();
										Adapter.Generate(op.Operands[0]);
										regLeft = TopOfStack.Register;
										PopAttributes();

										PushAttributes();
										Adapter.Generate(op.Operands[1]);
										regRight = TopOfStack.Register;
										PopAttributes();
									}
									else
									{
										PushAttributes();
										Adapter.Generate(op.Operands[1]);
										regRight = TopOfStack.Register;
										PopAttributes();

										PushAttributes();
										Adapter.Generate(op.Operands[0]);
										regLeft = TopOfStack.Register;
										PopAttributes();
									}

									// One-operand x86 multiplication uses RAX as one factor, so
									// whichever factor already sits in RAX becomes regResult. If
									// neither does, the left factor is moved into RAX and the
									// product is moved back afterwards.
									Register regResult = regLeft;
									Register regOther = regRight;
									bool fLeftNotInRAX = false;

									/* one factor must be in RAX */
									if (regRight.Name == Registername.RAX)
									{
										regResult = regRight;
										regOther = regLeft;
									}
									else if (regLeft.Name != Registername.RAX && regRight.Name != Registername.RAX)
									{
										m_cpu.R_RAX.Use();
										m_cpu.CodeMove(regLeft, m_cpu.R_RAX, type.Class);
										regResult = m_cpu.R_RAX;
										regOther = regRight;
										fLeftNotInRAX = true;
									}

									m_cpu.CodeOperator(op.Code, type.Class, regResult, regOther);

									/* move result back to the register of the first factor */
									if (fLeftNotInRAX)
									{
										m_cpu.CodeMove(m_cpu.R_RAX, regLeft, type.Class);
										regResult = regLeft;
										m_cpu.R_RAX.Free();
									}
									// Only the other factor is released; regResult stays allocated
									// as the expression's value.
									m_cpu.FreeRegister(regOther);
									TopOfStack.Register = regResult;
									break;
								}

							case Operator.SHL:
							case Operator.ROL:
							case Operator.ROR:
							case Operator.SHR:
								{
									// x86 shifts and rotates take a variable count only in CL, so
									// the count is placed in RCX; the value is generated first or
									// last according to nesting depth.
									Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
									Register regValue = null;
									Register regCount = null;

									if (anNestingDepths[0] >= anNestingDepths[1])
									{
										PushAttributes();
										Adapter.Generate(op.Operands[0]);
										regValue = TopOfStack.Register;
										PopAttributes();

										// For SHR on an intermediate result, the value register is
										// extended to the result class first, so the upper
										// register bits match the type before they are shifted
										// down.
										if (op.Code == Operator.SHR && IsIntermediateResult(op.Operands[0]))
										{
											m_cpu.CodeExtendRegister(type.Class, regValue);
										}

										PushAttributes();
										Adapter.Generate(op.Operands[1]);
										regCount = TopOfStack.Register;
										PopAttributes();

										/* shift count must be in RCX */
										if (regCount.Name != Registername.RCX)
										{
											// If the value already occupies RCX, one exchange
											// moves the count into RCX and the value out of it.
											if (regValue.Name == Registername.RCX)
											{
												m_cpu.CodeExchange(regValue, regCount, Adapter.IsLInteger(type.Class));
												Register regTemp = regCount;
												regCount = regValue;
												regValue = regTemp;
											}
											else
											{
												m_cpu.R_RCX.Use();
												m_cpu.CodeMove(regCount, m_cpu.R_RCX, type.Class);
												m_cpu.FreeRegister(regCount);
												regCount = m_cpu.R_RCX;
											}
										}
									}
									else
									{
										// When the count is deeper it is generated first and moved
										// into RCX before the value is generated, so the value's
										// code runs while RCX is already in use.
										PushAttributes();
										Adapter.Generate(op.Operands[1]);
										regCount = TopOfStack.Register;
										PopAttributes();

										/* shift count must be in RCX */
										if (regCount.Name != Registername.RCX)
										{
											m_cpu.R_RCX.Use();
											m_cpu.CodeMove(regCount, m_cpu.R_RCX, type.Class);
											m_cpu.FreeRegister(regCount);
											regCount = m_cpu.R_RCX;
										}

										PushAttributes();
										Adapter.Generate(op.Operands[0]);
										regValue = TopOfStack.Register;
										PopAttributes();

										if (op.Code == Operator.SHR && IsIntermediateResult(op.Operands[0]))
										{
											m_cpu.CodeExtendRegister(type.Class, regValue);
										}
									}

									m_cpu.CodeOperator(op.Code, type.Class, regValue, regCount);
									// The count register is RCX in every path here and is freed
									// directly.
									regCount.Free();
									TopOfStack.Register = regValue;
									break;
								}

							case Operator.NOT:
								{
									PushAttributes();
									Adapter.Generate(op.Operands[0]);
									Register regOperand = TopOfStack.Register;
									PopAttributes();

									m_cpu.CodeOperator(op.Code, type.Class, regOperand, null);
									// For BOOL and BIT, AND 1 keeps only bit 0 of the inverted
									// register. A 1 inverts to all ones except bit 0 and masks to
									// 0; a 0 masks to 1. Other classes are extended to their width
									// instead.
									if (type.Class == TypeClass.T_BOOL || type.Class == TypeClass.T_BIT)
									{
										/* keep only the lowest bit */
										m_cpu.CodeOperatorConst(Operator.AND, type.Class, regOperand, 1u);
									}
									else
									{
										m_cpu.CodeExtend(regOperand, type.Class, false);
									}
									TopOfStack.Register = regOperand;
									break;
								}

							case Operator.EQ:
							case Operator.NE:
							case Operator.LESS:
							case Operator.GREATER:
							case Operator.LESS_EQ:
							case Operator.GREATER_EQ:
							case Operator.EQ_UNSIGNED:
							case Operator.NE_UNSIGNED:
							case Operator.LESS_UNSIGNED:
							case Operator.GREATER_UNSIGNED:
							case Operator.LESS_EQ_UNSIGNED:
							case Operator.GREATER_EQ_UNSIGNED:
								{
									// OptimizeJump is read from the current frame before any
									// operand frame is pushed.
									bool fOptimizeJump = TopOfStack.OptimizeJump;
									Register regLeft = null;
									Register regRight = null;

									if (anNestingDepths[0] >= anNestingDepths[1])
									{
										PushAttributes();
										Adapter.Generate(op.Operands[0]);
										regLeft = TopOfStack.Register;
										PopAttributes();

										PushAttributes();
										Adapter.Generate(op.Operands[1]);
										regRight = TopOfStack.Register;
										PopAttributes();
									}
									else
									{
										PushAttributes();
										Adapter.Generate(op.Operands[1]);
										regRight = TopOfStack.Register;
										PopAttributes();

										PushAttributes();
										Adapter.Generate(op.Operands[0]);
										regLeft = TopOfStack.Register;
										PopAttributes();
									}

									// When a jump is requested, the compare branches straight to
									// TopOfStack.Label, negated if JumpIfFalse is set, and no
									// boolean is materialised. Register and Label are cleared
									// because both have been consumed.
									if (fOptimizeJump)
									{
										/* jump directly to the label instead of storing the result */
										Assert(TopOfStack.Label != null, "Label not known");
										bool fJumpIfFalse = TopOfStack.JumpIfFalse;
										Operator jumpOperator = op.Code;
										if (fJumpIfFalse)
										{
											jumpOperator = Adapter.NegateCondition(jumpOperator);
										}
										m_cpu.CodeJump(jumpOperator, typeClass, regLeft, regRight, TopOfStack.Label);
										TopOfStack.Register = null;
										TopOfStack.Label = null;
										m_cpu.FreeRegister(regLeft);
										m_cpu.FreeRegister(regRight);
										break;
									}

									// Otherwise the compare is followed by a setcc into regLeft.
									// The condition is chosen from the operator and the operands'
									// signedness, so regLeft holds the boolean result.
									m_cpu.CodeOperator(op.Code, typeClass, regLeft, regRight);
									Condition condition = m_cpu.TranslateCondition(op.Code, Adapter.IsSigned(typeClass));
									m_cpu.CodeSetcc(condition, regLeft);
									m_cpu.FreeRegister(regRight);
									TopOfStack.Register = regLeft;
									break;
								}

							case Operator.NEG:
								{
									PushAttributes();
									Adapter.Generate(op.Operands[0]);
									Register regOperand = TopOfStack.Register;
									PopAttributes();
									// Negation is only emitted for signed classes; an unsigned
									// operand is returned unchanged.
									TopOfStack.Register = regOperand;

									/* unsigned operands stay unchanged */
									if (Adapter.IsSigned(typeClass))
									{
										m_cpu.CodeOperator(op.Code, typeClass, regOperand, null);
									}
									break;
								}

							case Operator.LIMIT:
								{
									/* LIMIT(MN, IN, MX) = MIN(MAX(MN, IN), MX) */
									PushAttributes();
									Adapter.Generate(op.Operands[0]);
									Register regResult = TopOfStack.Register;
									PopAttributes();

									PushAttributes();
									Adapter.Generate(op.Operands[1]);
									Register regInput = TopOfStack.Register;
									PopAttributes();

									// For MN = 0, IN = 15, MX = 10, MAX leaves 15 in regResult,
									// and MIN with 10 then gives 10. The input register is freed
									// before the maximum is generated.
									m_cpu.CodeOperator(Operator.MAX, type.Class, regResult, regInput);
									m_cpu.FreeRegister(regInput);

									PushAttributes();
									Adapter.Generate(op.Operands[2]);
									Register regMaximum = TopOfStack.Register;
									PopAttributes();

									m_cpu.CodeOperator(Operator.MIN, type.Class, regResult, regMaximum);
									m_cpu.FreeRegister(regMaximum);
									TopOfStack.Register = regResult;
									break;
								}

							case Operator.COMPARE_EXCHANGE:
								{
									// RAX is locked only while the variable operand is generated.
									// It is unlocked before the compare value, which x86
									// compare-exchange needs in RAX.
									m_cpu.RegMan.R_RAX.Lock();

									PushAttributes();
									Adapter.Generate(op.Operands[0]);
									Register regVariable = TopOfStack.Register;
									PopAttributes();

									/* free locked R_RAX */
									m_cpu.RegMan.R_RAX.Unlock();

									/* calculate compare value */
									PushAttributes();
									Adapter.Generate(op.Operands[1]);
									Register regOld = TopOfStack.Register;
									PopAttributes();
									bool fOldNotInRAX = false;
									if (regOld.Name != Registername.RAX)
									{
										/* compare value must be in RAX */
										if (regVariable.Name == Registername.RAX)
										{
											// When the variable landed in RAX, a 64-bit exchange
											// swaps it with the compare value and the local names
											// follow.
											m_cpu.CodeExchange(regVariable, regOld, true);
											Register rzt = regVariable;
											regVariable = regOld;
											regOld = rzt;
										}
										else
										{
											m_cpu.R_RAX.Use();
											m_cpu.CodeMove(regOld, m_cpu.R_RAX, TypeClass.T_LWORD);
											fOldNotInRAX = true;
										}
									}

									/* calculate desired value */
									PushAttributes();
									Adapter.Generate(op.Operands[2]);
									Register regNew = TopOfStack.Register;
									PopAttributes();

									// x86 compare-exchange leaves the previous memory value in
									// RAX. That register, or regOld after RAX is copied back into
									// it, is the result.
									m_cpu.CodeCompareAndSwap(typeClass, regVariable, regNew);
									/* reloacte calculated result */
									m_cpu.FreeRegister(regVariable);
									m_cpu.FreeRegister(regNew);

									/* retore initial value */
									if (fOldNotInRAX)
									{
										m_cpu.CodeMove(m_cpu.R_RAX, regOld, TypeClass.T_LWORD);
										m_cpu.R_RAX.Free();
									}

									/* return claculated result */
									TopOfStack.Register = regOld;

									break;
								}
							// Emits the operator with operand 0's base-type class. Operand 1's
							// register becomes the result and operand 0's is released.
							case Operator.GROUP:
								{
									PushAttributes();
									Adapter.Generate(op.Operands[0]);
									Register regOperand = TopOfStack.Register;
									PopAttributes();

									PushAttributes();
									Adapter.Generate(op.Operands[1]);
									Register regAddend = TopOfStack.Register;
									PopAttributes();
									m_cpu.CodeOperator(op.Code, op.Operands[0].Type.BaseType.Class, regOperand, regAddend);
									m_cpu.FreeRegister(regOperand);
									TopOfStack.Register = regAddend;

									break;
								}

							default:
								{
									// Any other operator code fails the assertion and returns
									// false.
									Assert(false, "Code386: Unknown operator");
									return false;
								}
						}
						break;
					}
			}
			// Every case that breaks out of the switches reports success.
			return true;
		}
	}
}
