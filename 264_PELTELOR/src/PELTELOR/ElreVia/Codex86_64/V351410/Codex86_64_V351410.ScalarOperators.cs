namespace PELTELOR.ElreVia.Codex86_64.V351410
{
	using System;
	using System.IO;
	using System.Reflection;

	using PELTELOR.ElreVia.Core.LanguageModel;
    
#region class Codex86_64_V351410

	public partial class Codex86_64_V351410 : IX8664Codegenerator, ISubroutineCodegenerator
	{
		/*********************************************************************
			Compile - Functions handling operators
		 *********************************************************************/

		//-**********************************************************************************************************

		private bool GenerateFPUOp(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
		{
			Assert(Adapter.IsReal(op.Operands[0].Type.DeRefType.Class), "Real type expected");

			int nOperands = op.Operands.Length;
			switch (op.Code)
			{	// Unary arithmetic operators
				case Operator.Neg:
				case Operator.Cast:
				case Operator.Set:
				case Operator.Address:
					Assert(nOperands == 1, "Only 1 operand expected");
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					PopAttributes();
					m_cpu.CodeFPUOp(op.Code, false);
					break;

				// BinaryOperators
				case Operator.RealDiv:
				case Operator.RealMul:
				case Operator.Add:
				case Operator.Sub:
				case Operator.Mul:
				case Operator.Div:
				case Operator.LAdd:
				case Operator.LSub:
				case Operator.LMul:
				case Operator.LDiv:
					Assert(nOperands == 2, "2 operands expected");
					bool bAswapedCompare = false;
					// The operand with the greater or equal nesting depth is generated first; on a
					// tie Operands[0] goes first and no swap is flagged.
					if (anNestingDepths[0] >= anNestingDepths[1] )
					{
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						PopAttributes();
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						PopAttributes();
					}
					else
					{
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						PopAttributes();
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						PopAttributes();
						// The swap flag tells CodeFPUOp to reverse non-commutative operators such
						// as Sub and Div, because the operands are now in reverse order on the
						// stack.
						bAswapedCompare = true;	// Last operand is pushed to top of fpu stack
					}

					m_cpu.CodeFPUOp(op.Code, bAswapedCompare);
					break;

				// Computes Operands[0] * Operands[1] / Operands[2], multiplying first and then
				// dividing, with each step on the top of the FPU stack.
				case Operator.MulDiv:
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					PopAttributes();
					PushAttributes();
					Adapter.Generate(op.Operands[1]);		// multiplicator
					PopAttributes();
					m_cpu.CodeFPUOp(Operator.RealMul, false);
					PushAttributes();
					Adapter.Generate(op.Operands[2]);		// divisor
					PopAttributes();
					m_cpu.CodeFPUOp(Operator.RealDiv, false);
					return true;
				
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.Less:
				case Operator.LessOrEqual:
				case Operator.Greater:
				case Operator.GreaterOrEqual:
				case Operator.LGreaterOrEqual:
				case Operator.LLessOrEqual:
				case Operator.LGreater:
				case Operator.LLess:
				case Operator.LEqual:
				case Operator.LNotEqual:
				{
					Assert(nOperands == 2, "2 operands expected");
					bool bOptimizeJump = TopOfStack.OptimizeJump;
					Operator opJump = op.Code;
					 // Operands are emitted deeper-subtree-first; the flag records which one ends
					 // up pushed last, and so whether the relation must be mirrored for the jump.
					 bool bInvertCondition = (anNestingDepths[0] > anNestingDepths[1]);
					// From this version on, the operand order depends only on the relation:
					// Greater-type operators always take the swapped order and Less-type operators
					// never do, while Equal and NotEqual keep the depth-based choice.
					if (bVersionGreaterEqualV35700)
					{
						switch (op.Code)
						{
							case Operator.Greater:
							case Operator.GreaterOrEqual:
							case Operator.LGreaterOrEqual:
							case Operator.LGreater:
								bInvertCondition = true; break;
							case Operator.Less:
							case Operator.LessOrEqual:
							case Operator.LLessOrEqual:
							case Operator.LLess:
								bInvertCondition = false; break;
						}
					} 
					// Here Operands[1] is generated last, so the relation as seen by the FPU
					// compare is mirrored: a > b is tested as b < a, and the jump operator is
					// exchanged to match.
					if (bInvertCondition)
					{
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						PopAttributes();
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						PopAttributes();
						switch(op.Code)
						{
							// exchange < and > conditions because of swapped operands
							case Operator.GreaterOrEqual:
							case Operator.LGreaterOrEqual:
								opJump = Operator.LessOrEqual;
								break;
							case Operator.Greater:
							case Operator.LGreater:
								opJump = Operator.Less;
								break;
							case Operator.LessOrEqual:
							case Operator.LLessOrEqual:
								opJump = Operator.GreaterOrEqual;
								break;
							case Operator.Less:
							case Operator.LLess:
								opJump = Operator.Greater;
								break;
						}
					}									  
					else
					{
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						PopAttributes();
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						PopAttributes();
					}
					
					// Fusing the compare with the jump only applies below the version threshold;
					// newer versions always materialize the result through setcc.
					if (bOptimizeJump && !bVersionGreaterEqualV35700)
					{
						Assert(TopOfStack.Label != null, "Label not known");
						// NegateCondition is applied after the swap, so the jump condition
						// reflects both the operand order and the JumpIfFalse sense.
						if (TopOfStack.JumpIfFalse)
							opJump = Adapter.NegateCondition(opJump);
						
						m_cpu.CodeFPUOp(op.Code, false);
						m_cpu.CodeJump(opJump, false, TopOfStack.Label);
						// compiler must not generate instructions between such operator and the
						// jump which uses the result. If the previous instruction has generated
						// a jump, the current jump must not be generated
						TopOfStack.Register = null;
						TopOfStack.Label = null;
					}
					else
					{
						// Without a fused jump the comparison result becomes a byte in a freshly
						// allocated register, which the caller then reads from
						// TopOfStack.Register.
						m_cpu.CodeFPUOp(op.Code, false);
						Register r = m_cpu.AllocateRegister(false);
						Condition cc = m_cpu.TranslateCondition(opJump, false);
						m_cpu.CodeSetcc(cc, r, bVersionGreaterEqualV35700);
						TopOfStack.Register = r;
					}

					
					break;
				}
				default:
					Assert(false, "Unsupported real operation");
					return false;
			}

			return true;
		}	// GenerateFPUOp()


		//-**********************************************************************************************************
		// Tries to generate reg-mem code for binary operators with its memory operand as operand 2.
		// Returns FALSE if the expression does not match an appropriate reg-mem instruction.

		private bool GenerateRegMemOp(IOperatorExpression op,
									  TypeClass tcOperator)
		{
			if (op.Operands.Length != 2)
				return false;

			// we must find an operand with a direct data location
			IDataLocation location;
			bool bInverseOperator;
			IExpression exprOp;			//operator


			// Bool as tcOperator means there is no common type, so the type of the first operand
			// is used instead.
			TypeClass tcCommonType = tcOperator;	// tcOperator == TypeClass.Bool means no common type for operation
			if (tcCommonType == TypeClass.Bool)
				tcCommonType = op.Operands[0].Type.DeRefType.Class;

			// Literal operand not supported as register operand
			if (op.Operands[0].IsLiteral || op.Operands[1].IsLiteral)
				return false;

			// Only for 32-bit or 64-bit integer/float operations the corresponding 32-bit or 64-bit
			// register instructions of this code generator are correct.
			// Types smaller than 32-bit are aligned to dword in memory and should be accessed
			// via their corresponding register (AL=8-bit, AX=16-bit).
			if (Adapter.GetTypeSize(tcCommonType ) < 32/8 ||
				!Adapter.IsScalar(tcCommonType))
				return false;

			bool bIntOperator = Adapter.IsLInteger(tcCommonType);
			bool bRealOperator = Adapter.IsReal(tcCommonType);

			// Are operatore commutated for Sub- and DivOperator?
			// Memory operator may only be the right operator
			exprOp = null;
			bInverseOperator = false;

			location = null;
			// Limit support to direct memory variables, no indirect addressing
			location = op.Operands[1].DataLocation(Scope);
			// Relative locations are rejected because the instruction encodes only an absolute
			// area and offset.
			if (location != null && !location.IsRelativ)
				exprOp = op.Operands[0];

			if (exprOp == null)
			{
				// Check for commutated operator
				location = op.Operands[0].DataLocation(Scope);
				if (location != null && !location.IsRelativ)
				{
					exprOp = op.Operands[1];
					// The memory operand is now on the left, so non-commutative operators and
					// relations must account for the reversed order.
					bInverseOperator = true;
				}
			}

			if (exprOp == null)
				return false;

			switch (op.Code)
			{
				// ---- Binary arithmetic with accumulator result
				case Operator.Sub:
				case Operator.LSub:
					if (bRealOperator)
					{
						PushAttributes();
						Adapter.Generate(exprOp);
						PopAttributes();
						m_cpu.CodeRegMemOp(op.Code, tcCommonType, null, location.Area, location.Offset, bInverseOperator);
						TopOfStack.Register = null;				
					}
					else
					{
						// Integer a - b with a as the memory operand cannot be done with a single
						// reg-mem subtract, so the caller falls back to the general path.
						if (bInverseOperator)
							return false;

						PushAttributes();
						Adapter.Generate(exprOp);
						Register rRegister = TopOfStack.Register;
						PopAttributes();
						// Distinct between signed / unsigned for correct flag settings
						TypeClass tcEffektiveType = tcCommonType;
						// Pointer minus pointer is emitted as an LWord subtraction from this
						// version on, so the flags follow unsigned semantics.
						if (op.Operands[0].Type.DeRefType.Class == TypeClass.Pointer &&
							op.Operands[1].Type.DeRefType.Class == TypeClass.Pointer &&
							bVersionGreaterEqualV35340)
						{
							tcEffektiveType = TypeClass.LWord;
						}

						// The result stays in the register that held exprOp, so the register is
						// handed to the parent unchanged.
						m_cpu.CodeRegMemOp(op.Code, tcEffektiveType, rRegister, location.Area, location.Offset, false);
						TopOfStack.Register = rRegister;				
					}

					return true;

				// ---- Binary arithmetic with in-place result
				case Operator.Mul:
				case Operator.LMul:
					// Integer multiplication is left to the general path; only the real case is
					// handled here.
					if (bRealOperator)
					{
						PushAttributes();
						Adapter.Generate(exprOp);
						PopAttributes();
						m_cpu.CodeRegMemOp(op.Code, tcCommonType, null, location.Area, location.Offset, false);
						TopOfStack.Register = null;				
						return true;
					}

					return false;

				case Operator.Div:
				case Operator.LDiv:
					if (bRealOperator)
					{
						PushAttributes();
						Adapter.Generate(exprOp);
						PopAttributes();
						m_cpu.CodeRegMemOp(op.Code, tcCommonType, null, location.Area, location.Offset, bInverseOperator);
						TopOfStack.Register = null;				
						return true;
					}

					return false;

				case Operator.Add:
				case Operator.And:
				case Operator.Or:
				case Operator.Xor:
				case Operator.AndBit:
				case Operator.OrBit:
				case Operator.XorBit:
				case Operator.LAdd:
				{
					PushAttributes();
					Adapter.Generate(exprOp);
					Register rRegister = TopOfStack.Register;
					PopAttributes();
							
					if (bRealOperator)
					{
						// Real operands live on the FPU, so the operand generation must not return
						// a general-purpose register.
						Assert(rRegister == null, "Invalid operator");
					}
				
					m_cpu.CodeRegMemOp(op.Code, tcCommonType, rRegister, location.Area, location.Offset, false);
					TopOfStack.Register = rRegister;
					return true;
				}

				// ---- Binary operators with boolean result
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.Less:
				case Operator.LessOrEqual:
				case Operator.Greater:
				case Operator.GreaterOrEqual:
				case Operator.LGreaterOrEqual:
				case Operator.LLessOrEqual:
				case Operator.LGreater:
				case Operator.LLess:
				case Operator.LEqual:
				case Operator.LNotEqual:
				{
					// Real comparisons from this version on are handled here only when SSE2 is
					// available; otherwise the caller falls back.
					if (bVersionGreaterEqualV35700 && Adapter.IsReal(tcCommonType) && !m_bSSE2)
					{
						return false;
					}

					bool bOptimizeJump = TopOfStack.OptimizeJump;
					// Real comparisons always count as unsigned for the condition, because the
					// flags they set follow the unsigned pattern.
					bool bSigned = Adapter.IsSigned(tcCommonType) && !Adapter.IsReal(tcCommonType);
					PushAttributes();
					Adapter.Generate(exprOp);
					Register rRegister = TopOfStack.Register;
					PopAttributes();

					Operator opCode = op.Code;
					// exchange < and > conditions for commutated operands
					if (bInverseOperator)
					{
						switch(op.Code)
						{
							case Operator.LessOrEqual:
							case Operator.LLessOrEqual:
								opCode = Operator.GreaterOrEqual;
								break;
							case Operator.GreaterOrEqual:
							case Operator.LGreaterOrEqual:
								opCode = Operator.LessOrEqual;
								break;
							case Operator.Less:
							case Operator.LLess:
								opCode = Operator.Greater;
								break;
							case Operator.Greater:
							case Operator.LGreater:
								opCode = Operator.Less;
								break;
						}
					}

					if (bOptimizeJump)
					{ 
						Assert(TopOfStack.Label != null, "Label not known");
						if (TopOfStack.JumpIfFalse)
							opCode = Adapter.NegateCondition(opCode);
				
						m_cpu.CodeRegMemOp(opCode, tcCommonType, rRegister, location.Area, location.Offset, false);
						m_cpu.CodeJump(opCode, bSigned, TopOfStack.Label);

						// compiler must not generate instructions between such operator and the
						// jump which uses the result. If the previous instruction has generated
						// a jump, the current jump must not be generated
						TopOfStack.Register = null;
						TopOfStack.Label = null;
						// The integer register is no longer needed once the fused jump is emitted;
						// real compares never held one.
						if (!Adapter.IsReal(tcCommonType))
						{
							m_cpu.FreeRegister(rRegister);
						}
						else
						{
							// There msut be no register for real operators
							Assert(rRegister == null, "Invalid register usage");
						}
						return true;
					}
					else
					{
						// The unswapped op.Code is passed to the compare; only the setcc condition
						// uses the mirrored opCode.
						m_cpu.CodeRegMemOp(op.Code, tcCommonType, rRegister, location.Area, location.Offset, false);

						Condition cc = m_cpu.TranslateCondition(opCode, bSigned);
						// allocate 8-bit register for SDT interface
						if (Adapter.IsReal(tcCommonType))
						{
							Assert(rRegister == null, "Invalid register usage");
							// A real compare leaves no integer register, so one is allocated to
							// receive the setcc byte.
							rRegister = m_cpu.AllocateRegister(false);
						}
						
						m_cpu.CodeSetcc(cc, rRegister);
						TopOfStack.Register = rRegister;
						return true;
					}
				}
				default:
					break;
			}

			return false;

		}	// GenerateRegMemOp()


		//-**************************************************************************************
		// Tries to generate code for binary operators with one operand being a literal.
		// Returns FALSE if the expression does not match an appropriate instruction.

		private bool GenerateConstOp(IOperatorExpression op, ICompiledType type)
		{
			uint dwLiteralValue;
			// For conversion operator we must use source type not target type
			// as basis for this matching operator.
			TypeClass tcCommonType = op.Operands[0].Type.DeRefType.Class;

			// integer operatores only 
			if (Adapter.IsReal(tcCommonType) || !Adapter.IsScalar(tcCommonType))
				return false;

			switch (op.Code)
			{
				// ---- Binary arithmetic with accumulator result
				case Operator.Shl:
				case Operator.Rol:
				case Operator.Ror:
				case Operator.Shr:
				case Operator.Sub:
				case Operator.LSub:
				{
					// Literal 2. operand
					if (op.Operands[1].IsLiteral)
					{
						// GetLiteral fails when the value does not fit the form needed for
						// tcCommonType; in that case the general path is used.
						if (GetLiteral(op.Operands[1].Literal(m_scope), tcCommonType, out dwLiteralValue))
						{
							PushAttributes();
							Adapter.Generate(op.Operands[0]);
							Register rRegister = TopOfStack.Register;
							PopAttributes();

							// A logical shift right of an intermediate result must first have its
							// upper register bits extended to match the type, or stale bits would
							// shift into the value.
							if (op.Code == Operator.Shr && IsIntermediateResult(op.Operands[0]))
							{
								m_cpu.CodeExtendRegister(tcCommonType, rRegister);
							}

							m_cpu.CodeOperatorConst(op.Code, tcCommonType,
													rRegister, dwLiteralValue);
								
							// result is stored in accu
							TopOfStack.Register = rRegister;
						
							return true;
						}
						else
							return false;
					}
				
					// A literal first operand is not handled for shifts or subtraction, since
					// these operators are not commutative.
					break;
				}

				// ---- Commutative binary arithmetic
				case Operator.Add:
				case Operator.And:
				case Operator.Or:
				case Operator.Xor:
				case Operator.AndBit:
				case Operator.OrBit:
				case Operator.XorBit:
				case Operator.LAdd:
				{
					// Case 1: Literal 1. operand
					if (op.Operands[0].IsLiteral && GetLiteral(op.Operands[0].Literal(m_scope), tcCommonType, out dwLiteralValue))
					{
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						Register rRegister = TopOfStack.Register;
						PopAttributes();

						m_cpu.CodeOperatorConst(op.Code, tcCommonType,
												rRegister, dwLiteralValue);

						// result is stored in accu
						TopOfStack.Register = rRegister;

						return true;
					}

					// Case 2: Literal 2. operand
					if (op.Operands[1].IsLiteral && GetLiteral(op.Operands[1].Literal(m_scope), tcCommonType, out dwLiteralValue))
					{
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						Register rRegister = TopOfStack.Register;
						PopAttributes();

						m_cpu.CodeOperatorConst(op.Code, tcCommonType,
												rRegister, dwLiteralValue);

						// result is stored in accu
						TopOfStack.Register = rRegister;

						return true;
					}
					
					break;
				}

				// ---- Binary operators with boolean result
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.Less:
				case Operator.LessOrEqual:
				case Operator.Greater:
				case Operator.GreaterOrEqual:
				case Operator.LGreaterOrEqual:
				case Operator.LLessOrEqual:
				case Operator.LGreater:
				case Operator.LLess:
				case Operator.LEqual:
				case Operator.LNotEqual:
				{
					bool bOptimizeJump = TopOfStack.OptimizeJump;
					bool bSigned;
					bool bSwappedOperands = false;
					Register rRegister;

					// Case 1: Literal 1. operand
					if (op.Operands[0].IsLiteral && GetLiteral(op.Operands[0].Literal(m_scope), tcCommonType, out dwLiteralValue))
					{
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						rRegister = TopOfStack.Register;
						PopAttributes();

						bSigned = Adapter.IsSigned(tcCommonType);
						// The literal is on the left but is encoded as the immediate, so the
						// relation below is mirrored.
						bSwappedOperands = true;
					}
					// Case 2: Literal 2. operand
					else if (op.Operands[1].IsLiteral && GetLiteral(op.Operands[1].Literal(m_scope), tcCommonType, out dwLiteralValue))
					{
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						rRegister = TopOfStack.Register;
						PopAttributes();
						
						bSigned = Adapter.IsSigned(tcCommonType);
					}
					else
						return false;

					Operator opCode = op.Code;
					if (bSwappedOperands)
					{	
						switch(op.Code)
						{
							// exchange < and > conditions because of swapped operands
							case Operator.LessOrEqual:
							case Operator.LLessOrEqual:
								opCode = Operator.GreaterOrEqual;
								break;
							case Operator.GreaterOrEqual:
							case Operator.LGreaterOrEqual:
								opCode = Operator.LessOrEqual;
								break;
							case Operator.Less:
							case Operator.LLess:
								opCode = Operator.Greater;
								break;
							case Operator.Greater:
							case Operator.LGreater:
								opCode = Operator.Less;
								break;
						}
					}

					if (bOptimizeJump)
					{ 
						Assert(TopOfStack.Label != null, "Label not known");
						if (TopOfStack.JumpIfFalse)
							opCode = Adapter.NegateCondition(opCode);
				
						// The compare with the immediate and the jump are emitted together, using
						// the possibly mirrored and negated opCode.
						m_cpu.CodeJump(opCode, tcCommonType, rRegister, dwLiteralValue, TopOfStack.Label);
						// compiler must not generate instructions between such operator and the
						// jump which uses the result. If the previous instruction has generated
						// a jump, the current jump must not be generated
						TopOfStack.Register = null;
						TopOfStack.Label = null;
						m_cpu.FreeRegister(rRegister);

						return true;
					}
					else
					{
						// The compare takes op.Code while setcc uses the mirrored opCode, matching
						// the register-memory path.
						m_cpu.CodeOperatorConst(op.Code, tcCommonType, rRegister, dwLiteralValue);

						Condition cc = m_cpu.TranslateCondition(opCode, bSigned);
						// note: 8-bit register must not automatically be freeed!
						// Use only future register like EAX
						m_cpu.CodeSetcc(cc, rRegister);
						TopOfStack.Register = rRegister;
						return true;
					}
				}
				default:
					break;
			}

			return false;

		}	// GenerateConstOp()
    
        /*********************************************************************
		 * End of Compile functions
		 *********************************************************************/
 	}

#endregion	// class Codex86_64_V351410

}	// namespace PELTELOR.ElreVia.Codex86_64.V351410

/******************************* End of File *******************************/
