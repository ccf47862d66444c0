/*
 * Emits 32-bit x86 code for operator expressions, conversions and literals. Results are left in
 * EAX, in EDX:EAX for two-register values, on the FPU stack, or in an XMM register attached to
 * TopOfStack. The operator generator first handles operators that need special control flow or
 * atomics, then tries the SSE2, register/memory, FPU, constant-operand and 64-bit generators in
 * turn, and finally falls back to a generic path. That path evaluates operands into EAX and parks
 * earlier results in EDX or ECX. The index helpers reserve EDI in HandleIndexPreLoad, and
 * HandleIndexPostLoad must free it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Code386
{
	public partial class Code386 : ICodegenerator8, IDisassembler3, ISubroutineCodegenerator
	{
		#region ICodegenerator Members


		public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type)
		{
			//CDTVS-588, UNICODE support for ELREVIA V3.3: Assert if the compare operation needs an external function call (because the external function would delete the CG attributes)
			String dummystring = "";
			TypeClass tcDummyClass = TypeClass.None;
			// The asserted query fills two locals that are otherwise unused; only its boolean
			// result matters here.
			DebugAssert(!this.NeedsExternalFunctionCall(op, op.Type, ref dummystring, ref tcDummyClass), "Operator needs external function call");
			switch (op.Code)
			{
				// These two cases come before the operand list is read, so they work even when the
				// expression has no operands.
				case Operator.GetLTick:
					DebugAssert(m_bLTick, "__GetLTick not supported");
					return m_cpu.CodeGetLTick();

				case Operator.MemoryBarrier:
					m_cpu.CodeMemoryBarrier();
					return true;
			}
			IList<_IExpression> operands = ((_IOperatorExpression)op)._OperandsList;
			TypeClass tc = operands[0].Type.Class;
			// Under this version flag a reference-typed first operand is classified by its target
			// type, so the choices below follow the referenced value.
			if (this.bVersionGreaterEqualV35000)
				tc = operands[0].Type.DeRefType.Class;
			switch (op.Code)
			{
				// Nothing extra is emitted; the result stays wherever the operand's own code left
				// it.
				case Operator.Adr:
				case Operator.Paren:
					AdapterGenerate(operands[0]);
					return true;

				case Operator.TestAndSet:
					AdapterGenerate(operands[0]);
					m_cpu.CodeTestAndSet();
					return true;

				case Operator.AndThen:
				case Operator.OrElse:
					GenerateShortCircuit(op, type);
					return true;

				// Operand 0 is a selector in EAX, and operand i is chosen when EAX equals i-1,
				// with the last operand as the default. With 4 operands: EAX=0 runs operand 1,
				// EAX=1 runs operand 2, and any other value runs operand 3.
				case Operator.LogicalOr:
				{
					AdapterGenerate(operands[0]);
					String endLabel = this.Adapter.MakeUniqueLabel(Operator.LogicalOr.ToString() + "_END");
					String nextLabel = Operator.LogicalOr.ToString() + "_NEXT";
					String setLabel = "";
					TypeClass realTypeClass = operands[1].Type.Class;
					bool sse2 = this.UseSSE(realTypeClass);
					XMMRegister tmp = null;
					// With SSE, each branch moves its XMM result into tmp, so every path leaves
					// the value in the same register at endLabel.
					if (sse2)
						tmp = this.m_SSE2Unit.AllocateRegister();
					// Each branch should start from this FPU depth. Under the newer flag the depth
					// is reset before every branch; otherwise it is corrected once after endLabel.
					int fpuCount = this.m_cpu.FPUEntries;
					int nCount = operands.Count;
					for (int i = 1; i < nCount; i++)
					{
						if (i > 1)
						{
							m_cpu.DefineLabel(setLabel);
						}
						// The last operand gets no compare and no jump to endLabel, because it is
						// the fall-through default.
						if (i < nCount - 1)
						{
							setLabel = this.Adapter.MakeUniqueLabel(nextLabel + i.ToString());
							m_cpu.CodeCompareConst(Register.EAX, i - 1);
							GenerateJump(Condition.NZ, setLabel, false);
						}
						if (this.bVersionGreaterEqualV34100)
							this.m_cpu.FPUEntries = fpuCount;
						XMMRegister valueRegister = this.AdapterGenerate(operands[i]);
						if (sse2)
						{
							this.m_SSE2Unit.CodeMove(valueRegister, tmp, realTypeClass);
							this.m_SSE2Unit.FreeRegister(valueRegister);
						}

						if (i < nCount - 1)
							GenerateJump(endLabel);
					}
					m_cpu.DefineLabel(endLabel);
					if (!this.bVersionGreaterEqualV34100)	// CDTVS-233, Gesamter Codegenerierungscode für FPU-Stackbereinigung V3.3SP5 -> 34SP6N
					{
                        if (m_cpu.IsRealWithFPU(type.Class))
						    this.m_cpu.DecrementFPUEntries(nCount - 2);
					}
					if (this.m_bSSE2) //CDTVS-508, TF/FENVAVEL: code generation assignment and shiften - restore the stored XMM register
						this.TopOfStack.XMMRegister = tmp;
					return true;
				}
				
				//ternary
				case Operator.Ternary:
				{
					//get condition
					AdapterGenerate(operands[0]);
					String endLabel  = this.Adapter.MakeUniqueLabel(Operator.Ternary.ToString() + "_END");
					String nextLabel = this.Adapter.MakeUniqueLabel(Operator.Ternary.ToString() + "_NEXT");
					//if Zero jump over next operand
					m_cpu.CodeJump(Condition.RegisterZero, nextLabel, Register.EAX); 
					TypeClass realTypeClass = operands[1].Type.Class;
					bool sse2 = this.UseSSE(realTypeClass);
					int fpuCount = this.m_cpu.FPUEntries;
					// The second operand's XMM register is kept as the common result; the third
					// operand's result is moved into it on the other path.
					XMMRegister tmp = this.AdapterGenerate(operands[1]);
					GenerateJump(endLabel);
					m_cpu.DefineLabel(nextLabel);
					if (this.bVersionGreaterEqualV34100)
						this.m_cpu.FPUEntries = fpuCount;
					XMMRegister reg = this.AdapterGenerate(operands[2]);
					if (sse2)
						this.m_SSE2Unit.CodeMove(reg, tmp, realTypeClass);
					m_cpu.DefineLabel(endLabel);
					if (!this.bVersionGreaterEqualV34100)	// CDTVS-233, Gesamter Codegenerierungscode für FPU-Stackbereinigung V3.3SP5 -> 34SP6N
					{
                        if (m_cpu.IsRealWithFPU(type.Class))
						    this.m_cpu.DecrementFPUEntries(1);
					}
					if (sse2)
					{
						this.m_SSE2Unit.FreeRegister(reg);
						this.TopOfStack.XMMRegister = tmp;
					}
					return true;
				}
				
				case Operator.Spec:     
				{
					AdapterGenerate(operands[0]); //adr
					// EDX must keep the address while the second operand is evaluated into EAX,
					// and ECX holds the loaded dword, so both are reserved first.
					m_cpu.UseReg(Register.EDX);
					m_cpu.UseReg(Register.ECX);
					m_cpu.CodeMove(Register.EDX, Register.EAX);
					m_cpu.CodeLoadRelative(Register.ECX, Register.EDX, TypeClass.DWord, 0, Register.NONE, 0); // old value
					AdapterGenerate(operands[1]);
					m_cpu.CodeIntOp(Operator.Assignment, tc, Register.ECX, Register.EAX); // store new value

					m_cpu.CodeStoreRelative(Register.ECX, Register.EDX, TypeClass.DWord, 0, Register.NONE, 0, false); // return actual value
					m_cpu.FreeReg(Register.ECX);
					m_cpu.FreeReg(Register.EDX);
					return true;
				}
				
				// The order matters: real types go to SSE2 when available, then the
				// register/memory, FPU, constant-operand and 64-bit generators each get a chance
				// before the generic 32-bit code below.
				default:
					if (Adapter.IsReal(tc) && bSSE2)
						return GenerateSSE2Op(op, anNestingDepths, type.Class);

					//no register/memory fiddling needed
					if (GenerateRegMemOp(op, type.Class))
						return true;

					else if (Adapter.IsReal(tc))
						return GenerateFPUOp(op, anNestingDepths, type.Class);
					//other ops with constant left operand allowed?
					else if (Generate32BitConstOp(op, type))
						return true;
					else if (Use2Reg(tc))
						return Generate64BitIntOp(op, anNestingDepths, type.Class);
					else
					{
						switch(op.Code)
						{
							case Operator.Or:
							case Operator.Xor:
							case Operator.Nor:
								//CDTVS-411, Spare Parts - Letter accounting: Unnecessary push/pop operations
								if(anNestingDepths[1] >= anNestingDepths[0])
								{
									AdapterGenerate(operands[1]);
									m_cpu.CodePush(Register.EAX);
									AdapterGenerate(operands[0]);
									m_cpu.UseReg(Register.ECX);
									m_cpu.CodePop(Register.ECX);
								}
								else
								{
									AdapterGenerate(operands[0]);
									m_cpu.CodePush(Register.EAX);
									AdapterGenerate(operands[1]);
									m_cpu.UseReg(Register.ECX);
									m_cpu.CodeMove(Register.ECX, Register.EAX);
									m_cpu.CodePop(Register.EAX);
								}
								m_cpu.CodeIntOp(op.Code, type.Class, Register.EAX, Register.ECX);
								m_cpu.FreeReg(Register.ECX);
								break;

							case Operator.Shl:
							case Operator.Shr:
							case Operator.Assignment:
							case Operator.And:
							case Operator.RotL:
							case Operator.RotR:
							case Operator.Mul:
							case Operator.Mod:
							case Operator.XAdd:
							case Operator.Minus:
							case Operator.Plus:
							case Operator.Div:
							case Operator.Min:
							case Operator.Max:
								DebugAssert(operands.Count == 2, "Only 2 operands exptected!");
								//CDTVS-429, Customer message in respect of the elrevia (V2.3 SP5 P1) built-in compiler: Wrong code generation for 16 bit unsigned calculation - the second operand has to be generated at first, for example div.
								if (anNestingDepths[0] > anNestingDepths[1])
								{
									AdapterGenerate(operands[0]);
									m_cpu.UseReg(Register.EDX);
									m_cpu.CodeMove(Register.EDX, Register.EAX);
									AdapterGenerate(operands[1]);
									if (op.Code == Operator.Div || op.Code == Operator.Mod || op.Code == Operator.Minus
										|| op.Code == Operator.Shl || op.Code == Operator.Shr || op.Code == Operator.RotL || op.Code == Operator.RotR)
										m_cpu.CodeExchange(Register.EDX, Register.EAX);
								}
								else
								{
									AdapterGenerate(operands[1]);
									m_cpu.UseReg(Register.EDX);
									m_cpu.CodeMove(Register.EDX, Register.EAX);
									AdapterGenerate(operands[0]);
								}								
								m_cpu.CodeIntOp(op.Code, type.Class, Register.EAX, Register.EDX);
								m_cpu.FreeReg(Register.EDX);
								break;

							case Operator.BoolToByte:
								AdapterGenerate(operands[0]);
								m_cpu.CodeIntOp(op.Code, type.Class, Register.EAX, Register.EAX);
								// Bool and Bit results are masked to the lowest bit; other result
								// types are zero-extended to the result size.
								if (type.Class == TypeClass.Bool || type.Class == TypeClass.Bit)	// CDTVS-499 Code generation rule BOOL
									m_cpu.CodeConstOp(Operator.And, type.Class, Register.EAX, 1, OperatorFlags.None);
								else
									m_cpu.CodeZeroExtend(Register.EAX, type.Size(Scope));
								break;

							case Operator.LT:
							case Operator.LE:
							case Operator.GT:
							case Operator.GE:
							case Operator.NE:
							case Operator.EQ:
							case Operator.BoolLE:
							case Operator.BoolGE:
							case Operator.BoolGT:
							case Operator.BoolLT:
							case Operator.BoolNE:
							case Operator.BoolEQ:
								//CDTVS-411, Spare Parts - Letter accounting: Unnecessary push/pop operations
								if(anNestingDepths[1] > anNestingDepths[0])
								{
									AdapterGenerate(operands[1]);
									m_cpu.UseReg(Register.EDX);
									m_cpu.CodeMove(Register.EDX, Register.EAX);
									AdapterGenerate(operands[0]);
									m_cpu.CodeIntOp(op.Code, tc, Register.EAX, Register.EDX);
								}
								else
								{
									AdapterGenerate(operands[0]);
									m_cpu.UseReg(Register.EDX);
									m_cpu.CodeMove(Register.EDX, Register.EAX);
									AdapterGenerate(operands[1]);
									m_cpu.CodeIntOp(op.Code, tc, Register.EDX, Register.EAX);
								}
								bool bSigned = Adapter.IsSigned(tc);
								Condition condition = m_cpu.TranslateCondition(op.Code, bSigned);
								// Without jump optimisation, the condition is materialised as 0/1
								// in EAX. Otherwise it is recorded so a following jump can use the
								// flags directly.
								if (GetOptimizeJump(op) == false)
									m_cpu.CodeSetcc(condition, Register.EAX);
								else
									SetCondition(op, condition);

								m_cpu.FreeReg(Register.EDX);
								break;

							case Operator.INI:
								DebugAssert(false, "Operator INI not defined!");
								break;
							
							case Operator.TIME:
								DebugAssert(false, "Operator TIME needs external function call");
								break;

							case Operator._T:
								AdapterGenerate(operands[0]);
								// Only signed operand classes emit an instruction; for unsigned
								// classes the operand value is left unchanged in EAX.
								if (Adapter.IsSigned(tc))
									m_cpu.CodeIntOp(op.Code, tc, Register.EAX, Register.EAX);
								break;

							case Operator.Weak:
							case Operator.Ptr:
							case Operator.Ref:
							case Operator.Deref:
								AdapterGenerate(operands[0]);
								// An intermediate Deref result is first extended to the full
								// register width before it is saved in EDX.
								if ((op.Code == Operator.Deref) && (this.IsIntermediateResult(operands[0])))
									m_cpu.CodeExtendRegister(tc, Register.EAX);
								m_cpu.UseReg(Register.EDX);
								m_cpu.CodeMove(Register.EDX, Register.EAX);
								AdapterGenerate(operands[1]);
								m_cpu.UseReg(Register.ECX);
								m_cpu.CodeMove(Register.ECX, Register.EAX);
								// Operand 0 is restored to EAX, so the operation sees EAX=operand
								// 0 and ECX=operand 1.
								m_cpu.CodeMove(Register.EAX, Register.EDX);
								m_cpu.CodeIntOp(op.Code, tc, Register.EAX, Register.ECX);
								m_cpu.FreeReg(Register.ECX);
								m_cpu.FreeReg(Register.EDX);
								break;
							
							case Operator.CompareAndSwap:
								AdapterGenerate(operands[0]);
								m_cpu.UseReg(Register.EDX);
								m_cpu.CodeMove(Register.EDX, Register.EAX);
								// Operand 2 is evaluated before operand 1. The final layout before
								// the swap is EDX=operand 0, ECX=operand 2, EAX=operand 1.
								AdapterGenerate(operands[2]);
								m_cpu.UseReg(Register.ECX);
								m_cpu.CodeMove(Register.ECX, Register.EAX);

								AdapterGenerate(operands[1]);
								m_cpu.CodeCompareAndSwap(tc);

								m_cpu.FreeReg(Register.EDX);
								m_cpu.FreeReg(Register.ECX);
								break;

							case Operator.GetAndAdd:
								AdapterGenerate(operands[0]);
								m_cpu.UseReg(Register.EDX);
								m_cpu.CodeMove(Register.EDX, Register.EAX);
								AdapterGenerate(operands[1]);
								// The operand size comes from the base type of operand 0's type,
								// not from the result type.
								m_cpu.CodeXAdd(operands[0].Type.BaseType.Class);
								m_cpu.FreeReg(Register.EDX);
								break;

							case Operator.Sel:
							{
								ICompiledType tBit = operands[0].Type;
								AdapterGenerate(operands[0]);
								m_cpu.UseReg(Register.EDX);
								m_cpu.CodeMove(Register.EDX, Register.EAX);
								AdapterGenerate(operands[1]);
								// Operand 0 is the second register of a Shr on operand 1 in the
								// result class. That result then becomes the second register of a
								// Shl on operand 2, in operand 0's class.
								m_cpu.CodeIntOp(Operator.Shr, type.Class, Register.EAX, Register.EDX);
								m_cpu.CodeMove(Register.EDX, Register.EAX);
								AdapterGenerate(operands[2]);
								m_cpu.CodeIntOp(Operator.Shl, tBit.Class, Register.EAX, Register.EDX);
								m_cpu.FreeReg(Register.EDX);
								break;
							}

							default: 
								DebugAssert(false, "Code386: Unknown operator"); 
								// Only unknown operators report failure; every handled case breaks
								// out and returns true below.
								return false;
						}
					}
					return true;
			}
			
		}

		public bool Generate(IConversionExpression conv)
		{
			//CDTVS-588, UNICODE support for ELREVIA V3.3: Assert if the compare operation needs an external function call (because the external function would delete the CG attributes)
			String dummystring = "";
			TypeClass tcDummyClass = TypeClass.None;
			if (this.NeedsExternalFunctionCall(conv, ref dummystring, ref tcDummyClass))
				DebugAssert(false, "Conversion needs external function call");
			// The inner expression receives the conversion's CG attributes before it is generated.
			// The conversion takes the inner attributes back afterwards, so both carry the same
			// state.
			SetCGAttributes(conv.Exp, GetCGAttributes(conv));
			XMMRegister reg = AdapterGenerate(conv.Exp);
			if (UseSSE(conv.From) || UseSSE(conv.To))
			{
				// When either side is real under SSE2, the converted XMM register replaces the one
				// attached to TopOfStack.
				XMMRegister tmp = this.m_SSE2Unit.CodeConvert(reg, conv.From, conv.To);
				this.TopOfStack.XMMRegister = tmp;
			}
			else if (!conv.Implicit || Adapter.IsLType(conv.From) || Adapter.IsLType(conv.To) || (this.bVersionGreaterEqualV34400 && m_cpu.IsRealWithFPU(conv.To)) || ((this.bVersionGreaterEqualV351100 && conv.From == TypeClass.Bool)))
				//CDTVS-587, UNICODE support for new targets: Ignore the implicit BOOL conversion for V3.5 SP11 because V3.5 SP11 does not handle the newly introduced implicit BOOL conversion.
				m_cpu.CodeConvert(conv.From, conv.To, conv.Implicit);
			SetCGAttributes(conv, GetCGAttributes(conv.Exp));
			return true;
		}

		public void GenerateLiteral(ILiteralExpression literalexp)
		{
			TypeClass tc = ((IType)literalexp.Type).Class;
			if (this.bVersionGreaterEqualV34200)
				tc = literalexp.Type.DeRefType.Class;
			// No XMM register may be attached yet, because a literal starts a fresh result.
			if (m_bSSE2)
				DebugAssert(TopOfStack.XMMRegister == null, "Register already allocated");
			if (UseSSE(tc))
			{
				TopOfStack.XMMRegister = m_SSE2Unit.AllocateRegister();
				m_SSE2Unit.LoadLiteral(TopOfStack.XMMRegister, literalexp.LiteralValue, tc);
			}
			else
			{
				LoadLiteral(literalexp.LiteralValue, tc, Register.EAX);
			}
		}

		#endregion

		/// <summary>
		/// LReal needs a register pair only when neither an FPU nor SSE2 is available; otherwise
		/// long types decide.
		/// </summary>
		public bool Use2Reg(TypeClass tc)
		{
			if (tc == TypeClass.LReal)
				return !m_bFPU && !this.bSSE2; //CDTVS-467, FPU Banking
			return Adapter.IsLType(tc);
		}

		public bool UseSSE(TypeClass tc)
		{
			return this.bSSE2 && Adapter.IsReal(tc);
		}

		void LoadLiteral(ILiteralValue literal, TypeClass tc, Register byRegDest)
		{
			if (Use2Reg(tc))
			{
				// Int literals take the signed value, so the sign reaches the high half. For
				// example, -1 gives all ones in both 32-bit halves.
				ulong l = literal.UnsignedLong;
				if (literal.KindOf == KindOfLiteral.Int)
					l = (ulong) (literal.SignedLong); //load 64 bit
				Int64Union i64 = new Int64Union();
				i64.m_ulong = l;

				// The low 32 bits go to the destination register and the high 32 bits always go to
				// EDX.
				m_cpu.CodeLoadConstant(i64.m_uint0, byRegDest);
				m_cpu.CodeLoadConstant(i64.m_uint1, Register.EDX);
			}
			else if (!m_bFPU && tc == TypeClass.Real)
			{
				ulong l = literal.UnsignedLong;
				if (literal.KindOf == KindOfLiteral.Int)
					l = (ulong) (literal.SignedLong); //load 64 bit
				Int64Union i64 = new Int64Union();
				i64.m_ulong = l;
				// Without an FPU, a Real literal is loaded as the low 32 bits of the literal's raw
				// 64-bit pattern, taken from the same union as the two-register case.
				m_cpu.CodeLoadConstant(i64.m_uint0, byRegDest);
			}
			else
			{
				switch(literal.KindOf)
				{
					case KindOfLiteral.Bool:
						byte bLiteral = 0;
						if (literal.Bool)
							bLiteral = 1;
						m_cpu.CodeLoadConstant(bLiteral, byRegDest);
						break;

					case KindOfLiteral.Int:
						m_cpu.CodeLoadConstant(literal.SignedLong, byRegDest, tc);
						break;
						
					case KindOfLiteral.UInt:
						// PTS0029022 CAA samples: LW_FORCE - DINT <> UDINT?
						m_cpu.CodeLoadConstant(literal.UnsignedLong, byRegDest);
						break;
						
					case KindOfLiteral.String:
						//CDTVS-338, UNICODE support for new targets
						if (this.bVersionGreaterEqualV34500 && this.Adapter5 != null)
						{
							Byte[] stringBytes = this.Adapter5.GetStringBytes(literal.String, tc, false, 1);
							m_cpu.CodeLoadConstant(stringBytes, byRegDest);
						}
						else if (tc == TypeClass.String)
						{
							m_cpu.CodeLoadConstant(literal.String, System.Text.Encoding.Default, byRegDest);
						}
						else
						{
							m_cpu.CodeLoadConstant(literal.String, System.Text.Encoding.Unicode, byRegDest);
						}
                        break;

					case KindOfLiteral.Float:
						m_cpu.CodeLoadConstant(literal.Float, tc, byRegDest);
						break;
						
					default:
						DebugAssert(false, "Unknown literal!");
						break;
				}
			}
		}

		/// <summary>
		/// Evaluates the index into EDI and returns the element size as scale. With no index
		/// expression, it returns Register.NONE and 0 and reserves nothing. EDI stays reserved
		/// until HandleIndexPostLoad.
		/// </summary>
		void HandleIndexPreLoad(IIndexInfo indexinfo, IAccessMode am, ICompiledType ctype, out Register byRegIndex, out int nScale)
		{
			byRegIndex = Register.NONE;
			nScale = 0;
			IExpression indexExp = null;
			if (indexinfo != null)
			{
				indexExp = indexinfo.IndexExpression;
				nScale = indexinfo.BaseSize;
			}
			if (indexExp != null)
			{
				byRegIndex = Register.EDI;
				m_cpu.UseReg(Register.EDI);

				bool saveAddress = false;
				bool allaccessmodes = am.GetAccessMode(AccessModeFlags.WRITE) || am.GetAccessMode(AccessModeFlags.SET) || am.GetAccessMode(AccessModeFlags.RESET); //CDTVS-415 Code generation for unsigned types in ELREVIA V3.5 (upgrade from FENVAVEL V3.4 SP5?)
				// Under the listed version ranges, Set and Reset accesses also preserve the
				// address in EAX; otherwise only Write does.
				if (this.bVersionGreaterEqualV34300 || this.bVersionGreaterEqualV33270 && !this.bVersionGreaterEqualV34000)
					saveAddress = allaccessmodes;
				else
					saveAddress = am.GetAccessMode(AccessModeFlags.WRITE);
				
				if (saveAddress)
				{
					// The address in EAX is parked in EDI while the index expression overwrites
					// EAX.
					m_cpu.CodeMove(byRegIndex, Register.EAX);
					// For two-register types under these versions, the high half in EDX is pushed
					// now and popped into ECX after the index is generated.
					if (this.Use2Reg(ctype.Class) && this.bVersion351080_OR351130)	//CDTVS-415 Code generation for unsigned types in ELREVIA V3.5 (upgrade from FENVAVEL V3.4 SP5?)
						m_cpu.CodePush(Register.EDX);
				}

				AdapterGenerate(indexExp);

				if (saveAddress)
				{
					if (this.Use2Reg(ctype.Class) && this.bVersion351080_OR351130)	//CDTVS-415 Code generation for unsigned types in ELREVIA V3.5 (upgrade from FENVAVEL V3.4 SP5?)
					{
						m_cpu.CodePop(Register.ECX);
					}
					//EXCHANGE EDI <-> EAX
					m_cpu.CodeExchange(byRegIndex, Register.EAX);
				}
				else
				{
					m_cpu.CodeMove(byRegIndex, Register.EAX);
				}
			}
		}

		void HandleIndexPostLoad(IIndexInfo indexinfo)
		{
			// Uses the same test as HandleIndexPreLoad, so EDI is freed only when it was reserved
			// there.
			if ((indexinfo != null) && (indexinfo.IndexExpression != null))
				m_cpu.FreeReg(Register.EDI);
		}

		public Access BitAccess(IAccessMode am, int nBitNr)
		{
			// A bit number of -1 means no bit access.
			if (nBitNr == -1)
				return Access.NONE;
		
			Access a = Access.NONE;
			// When several flags are set, the precedence is Set, then Reset, then Write, then
			// Read. If none is set, an assert fires and Access.NONE is returned.
			if (am.GetAccessMode(AccessModeFlags.SET))
				a = Access.Set;
			else if (am.GetAccessMode(AccessModeFlags.RESET))
				a = Access.Reset;
			else if (am.GetAccessMode(AccessModeFlags.WRITE))
				a = Access.Write;
			else if (am.GetAccessMode(AccessModeFlags.READ))
				a = Access.Read;
			else 
				DebugAssert(false, "Bit access mode?");
			return a;
		}
	}
}
