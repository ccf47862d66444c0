/*
 * Emits 386 code for integer operators in two forms: 64-bit values kept as a low half in EAX and a
 * high half in ECX, and 32-bit values in EAX whose literal operand fits a 32-bit immediate. Each
 * AdapterGenerate call is treated as leaving its operand in those registers. When both 64-bit
 * operands are computed, one is pushed, ECX then EAX, so its low half sits at SP+0 and its high
 * half at SP+4, and the other is combined with it through memory-operand instructions before the 8
 * bytes are cleared. Literals are read through the two GetLiteral overloads, either as a full
 * 64-bit pattern or as a 32-bit immediate. When the register ends up holding the right operand,
 * relational operators are mirrored so the register can stay on the left side of the compare.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Code386
{
    /// <summary>
    /// Defines a code generator for the Intel 386 processor family.
    /// </summary>
    public partial class Code386 : PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator8, PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator7, PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator6, PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator5, PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator4, PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator3, PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator2, PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator, PELTELOR.ElreVia.Core.LanguageModel.IDisassembler3, PELTELOR.ElreVia.Core.LanguageModel.IDisassembler2, PELTELOR.ElreVia.Core.LanguageModel.IDisassembler, PELTELOR.ElreVia.Core.LanguageModel.ISubroutineCodegenerator
    {
        /// <summary>
        /// Generates code for an 64Bit operator.
        /// </summary>
        /// <param name="op">The operator.</param>
        /// <param name="anNestingDepths">An array containing the nesting depth of the 2 operands.</param>
        /// <param name="tcOperator">The operatortype.</param>
        /// <returns>TRUE, if the operator has been translated, otherwise FALSE</returns>
        private bool Generate64BitIntOp(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
        {

			// tcFirst is the class of operand 0, taken from the dereferenced type when
			// bVersionGreaterEqualV35000 is set. It sets the signedness of Abs, the relational
			// compares and Min/Max, while tcOperator sets it for Plus and Minus.
			TypeClass tcFirst = ((_IOperatorExpression)op)._OperandsList[0].Type.Class;
            if (bVersionGreaterEqualV35000)
                tcFirst = ((_IOperatorExpression)op)._OperandsList[0].Type.DeRefType.Class;
			
			Operator opCode = op.Code;

            switch (opCode)
            {
                // Unsigned Abs is the operand itself, so only operand 0 is generated before true
                // is returned; for a signed class the case breaks without emitting anything.
                case Operator.Abs:
                    if (!Adapter.IsSigned(tcFirst))
                    {
                        AdapterGenerate(((_IOperatorExpression)op)._OperandsList[0]);
                        return true;
                    }
                    break;

                // Not is applied to each 32-bit half separately, which inverts all 64 bits because
                // no bit crosses between the halves.
                case Operator.Not:
				        AdapterGenerate(((_IOperatorExpression)op)._OperandsList[0]);
                        m_cpu.CodeIntOp(op.Code, TypeClass.CLASS_UNSIGNED, Register.EAX, Register.EAX);
                        m_cpu.CodeIntOp(op.Code, TypeClass.CLASS_UNSIGNED, Register.ECX, Register.ECX);
                    break;

                // The right operand is computed and pushed first, so the left one ends in EAX:ECX.
                // The low subtraction must come before the high one, whose SubtractWithBorrow flag
                // consumes the borrow it leaves. Example: 0x1_00000000 minus 1 gives a low half of
                // 0xFFFFFFFF with a borrow, then a high half of 1-0-1 = 0, so the result is
                // 0x0_FFFFFFFF.
                case Operator.Minus:
                case Operator.AdrMinus:
                    AdapterGenerate(((_IOperatorExpression)op)._OperandsList[1]);
                    m_cpu.CodePush(Register.ECX);
                    m_cpu.CodePush(Register.EAX);
                    AdapterGenerate(((_IOperatorExpression)op)._OperandsList[0]);
                    TypeClass tc = TypeClass.CLASS_UNSIGNED;
                    if (Adapter.IsSigned(tcOperator))
                        tc = TypeClass.CLASS_SIGNED;
                    m_cpu.CodeRegMemOp(op.Code, tc, Register.EAX, Register.SP, 0, OperatorFlags.None);
                    m_cpu.CodeRegMemOp(op.Code, tc, Register.ECX, Register.SP, 4, OperatorFlags.SubtractWithBorrow);
                    // Drops the 8 bytes pushed above; the difference stays in EAX:ECX.
                    m_cpu.CodeClearStack(8, true);
                    break;

                case Operator.Plus:
                case Operator.And:
                case Operator.BoolAnd:
                case Operator.Or:
                case Operator.BoolOr:
                case Operator.Xor:
                case Operator.BoolXor:
                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.GreaterEqual:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.Less:
                case Operator.AdrPlus:
                case Operator.AdrLess:
                case Operator.AdrGreater:
                case Operator.AdrLessEqual:
                case Operator.AdrGreaterEqual:
                case Operator.AdrEqual:
                case Operator.AdrNotEqual:
                    
                    // bInlineAdd means one operand is a literal held in lit and nothing is pushed.
                    // bOptimizeAdd means the registers hold the right operand while the literal or
                    // the stack holds the left one, so relational operators are mirrored further
                    // down.
                    bool bOptimizeAdd = false;
                    bool bInlineAdd = false;
                    Int64Union lit;
                    lit = new Int64Union();

                    // Operand 0 is the literal, so operand 1 goes to the registers and the order
                    // is swapped.
                    if (((_IOperatorExpression)op)._OperandsList[0].IsLiteral)
                    {
                        AdapterGenerate(((_IOperatorExpression)op)._OperandsList[1]);
                        // lit receives the literal's 64-bit pattern and supplies it as two halves,
                        // m_int0 and m_int1, for the immediate forms.
                        lit.m_ulong = GetLiteral(((_IOperatorExpression)op)._OperandsList[0].Literal(m_scope));
                        bOptimizeAdd = true;
                        bInlineAdd = true;
                    }
                    else if (((_IOperatorExpression)op)._OperandsList[1].IsLiteral)
                    {
                        // Operand 1 is the literal, so operand 0 stays in the registers in normal
                        // order.
                        lit.m_ulong = GetLiteral(((_IOperatorExpression)op)._OperandsList[1].Literal(m_scope));
                        AdapterGenerate(((_IOperatorExpression)op)._OperandsList[0]);
                        bInlineAdd = true;
                    }
                    else if (anNestingDepths[0] > anNestingDepths[1])
                    {
                        // With no literal, operand 0 is generated and pushed first when it is
                        // nested deeper. The registers then hold operand 1, which is why
                        // bOptimizeAdd is set here.
                        AdapterGenerate(((_IOperatorExpression)op)._OperandsList[0]);
                        m_cpu.CodePush(Register.ECX);
                        m_cpu.CodePush(Register.EAX);
                        AdapterGenerate(((_IOperatorExpression)op)._OperandsList[1]);
                        bOptimizeAdd = true;
                    }
                    else
                    {
                        // On a tie, or when operand 1 is deeper, operand 1 is pushed and operand 0
                        // lands in the registers in normal order.
                        AdapterGenerate(((_IOperatorExpression)op)._OperandsList[1]);
                        m_cpu.CodePush(Register.ECX);
                        m_cpu.CodePush(Register.EAX);
                        AdapterGenerate(((_IOperatorExpression)op)._OperandsList[0]);
                    }

                    switch (opCode)
                    {
                        // Addition is commutative, so a swapped order needs no handling. Example
                        // with lit = 1 and EAX:ECX = 0xFFFFFFFF:0: the low add wraps to 0 and sets
                        // carry, then the AddWithCarry high add gives 0+0+1 = 1, so the result is
                        // 0x1_00000000.
                        case Operator.Plus:
                        case Operator.AdrPlus:
                            TypeClass tcOperation = TypeClass.CLASS_UNSIGNED;
                            if (Adapter.IsSigned(tcOperator))
                                tcOperation = TypeClass.CLASS_SIGNED;
                            if (bInlineAdd)
                            {
                                m_cpu.CodeConstOp(op.Code, tcOperation, Register.EAX, lit.m_int0, OperatorFlags.None);   // add eax, value.ls_part
                                m_cpu.CodeConstOp(op.Code, tcOperation, Register.ECX, lit.m_int1, OperatorFlags.AddWithCarry);   // add ecx, value.ms_part
                            }
                            else
                            {
                                m_cpu.CodeRegMemOp(op.Code, tcOperation, Register.EAX, Register.SP, 0, OperatorFlags.None);
                                m_cpu.CodeRegMemOp(op.Code, tcOperation, Register.ECX, Register.SP, 4, OperatorFlags.AddWithCarry);
                            }
                            break;

                        // The bitwise and boolean forms act half by half with no carry between
                        // halves; they are commutative, so a swapped order is harmless.
                        case Operator.And:
                        case Operator.BoolAnd:
                        case Operator.Or:
                        case Operator.BoolOr:
                        case Operator.Xor:
                        case Operator.BoolXor:
                            if (bInlineAdd)
                            {
                                m_cpu.CodeConstOp(op.Code, TypeClass.CLASS_UNSIGNED, Register.EAX, lit.m_int0, OperatorFlags.None);
                                m_cpu.CodeConstOp(op.Code, TypeClass.CLASS_UNSIGNED, Register.ECX, lit.m_int1, OperatorFlags.None);
                            }
                            else
                            {
                                m_cpu.CodeRegMemOp(op.Code, TypeClass.CLASS_UNSIGNED, Register.EAX, Register.SP, 0, OperatorFlags.None);
                                m_cpu.CodeRegMemOp(op.Code, TypeClass.CLASS_UNSIGNED, Register.ECX, Register.SP, 4, OperatorFlags.None);
                            }
                            break;

                        // After SetOptimizeJump(op, false), the result is always materialized in
                        // EAX rather than left in the flags.
                        case Operator.Equal:
                        case Operator.NotEqual:
                        case Operator.AdrEqual:
                        case Operator.AdrNotEqual:
                            SetOptimizeJump(op, false);

                            Condition eCondition = Condition.EQ;
                            if (op.Code == Operator.NotEqual || op.Code == Operator.AdrNotEqual)
                                eCondition = Condition.NE;

                            // The low halves are compared first and the result is written into EAX
                            // by setcc. EAX's value is not needed after that compare, so
                            // overwriting it is allowed.
                            if (bInlineAdd)
                            {
                                m_cpu.CodeConstOp(op.Code, TypeClass.CLASS_UNSIGNED, Register.EAX, lit.m_int0, OperatorFlags.None);
                            }
                            else
                            {
                                m_cpu.CodeRegMemOp(op.Code, TypeClass.CLASS_UNSIGNED, Register.EAX, Register.SP, 0, OperatorFlags.None);
                            }

                            m_cpu.CodeSetcc(eCondition, Register.EAX);

                            if (bInlineAdd)
                            {
                                m_cpu.CodeConstOp(op.Code, TypeClass.CLASS_UNSIGNED, Register.ECX, lit.m_int1, OperatorFlags.None);
                            }
                            else
                            {
                                m_cpu.CodeRegMemOp(op.Code, TypeClass.CLASS_UNSIGNED, Register.ECX, Register.SP, 4, OperatorFlags.None);
                            }
                            m_cpu.CodeSetcc(eCondition, Register.ECX);

                            // Equal needs both halves equal, so the two flags are ANDed; NotEqual
                            // holds when either half differs, so they are ORed. Example:
                            // 0x1_00000005 against 0x2_00000005 gives EAX=1 and ECX=0 for Equal,
                            // so the result is 0; under NE the flags are 0 and 1, so NotEqual
                            // gives 1.
                            if (op.Code == Operator.Equal || op.Code == Operator.AdrEqual)
                                m_cpu.CodeIntOp(Operator.And, TypeClass.CLASS_UNSIGNED, Register.EAX, Register.ECX);
                            else
                                m_cpu.CodeIntOp(Operator.Or, TypeClass.CLASS_UNSIGNED, Register.EAX, Register.ECX);
                            break;

                        case Operator.GreaterEqual:
                        case Operator.Greater:
                        case Operator.LessEqual:
                        case Operator.Less:
                        case Operator.AdrLess:
                        case Operator.AdrGreater:
                        case Operator.AdrLessEqual:
                        case Operator.AdrGreaterEqual:
                            SetOptimizeJump(op, false);

                            Operator eOp = op.Code;

                            // When the register holds the right operand, the relation is mirrored
                            // so the compare stays register-against-other. For 5 < x with 5 as the
                            // literal, the register holds x and the test becomes x > 5.
                            if (bOptimizeAdd)
                            {
                                switch (op.Code)
                                {
                                    case Operator.Greater:
                                    case Operator.AdrGreater:
                                        eOp = Operator.Less;
                                        break;
                                    case Operator.Less:
                                    case Operator.AdrLess:
                                        eOp = Operator.Greater;
                                        break;
                                    case Operator.GreaterEqual:
                                    case Operator.AdrGreaterEqual:
                                        eOp = Operator.LessEqual;
                                        break;
                                    case Operator.LessEqual:
                                    case Operator.AdrLessEqual:
                                        eOp = Operator.GreaterEqual;
                                        break;
                                }
                            }

                            bool bSigned = Adapter.IsSigned(tcFirst);
                            TypeClass tcOp = TypeClass.CLASS_UNSIGNED;
			            	if (bSigned) 
			             		tcOp = TypeClass.CLASS_SIGNED;
			           
                            // The high half decides the result unless it is equal, and it uses the
                            // operand's signedness. The low half carries no sign bit, so it is
                            // always compared unsigned.
                            Condition ConditionLess = m_cpu.TranslateCondition(eOp, bSigned);
                            Condition ConditionEqual = m_cpu.TranslateCondition(eOp, false);
                            string strLabel = Adapter.MakeUniqueLabel("__LCompareEnd__");

                            if (bInlineAdd)
                            {
                                m_cpu.CodeConstOp(eOp, tcOp, Register.ECX, lit.m_int1, OperatorFlags.None);
                            }
                            else
                            {
                                m_cpu.CodeRegMemOp(eOp, tcOp, Register.ECX, Register.SP, 4, OperatorFlags.None);
                            }

                            // The NE jump that follows tests the flags from the high compare,
                            // which the setcc in between is relied on to leave intact. When the
                            // high halves differ, the low compare is skipped and the high-half
                            // result stays in ECX.
                            m_cpu.CodeSetcc(ConditionLess, Register.ECX);
                            
                            GenerateJump(Condition.NE, strLabel, false);

                            // Reached only with equal high halves; the unsigned low compare then
                            // overwrites ECX. Example for signed Less: -1 against 0 differs in the
                            // high half, which is signed-less, so ECX=1 and the jump is taken. 1
                            // against 0x80000000 has equal high halves, and the unsigned low
                            // compare gives 1.
                            if (bInlineAdd)
                            {
                                m_cpu.CodeConstOp(eOp, TypeClass.CLASS_UNSIGNED, Register.EAX, lit.m_int0, OperatorFlags.None);
                            }
                            else
                            {
                                m_cpu.CodeRegMemOp(eOp, TypeClass.CLASS_UNSIGNED, Register.EAX, Register.SP, 0,
                                    OperatorFlags.None);
                            }

                            m_cpu.CodeSetcc(ConditionEqual, Register.ECX);
                            m_cpu.DefineLabel(strLabel);

                            // Both paths meet here with the 0/1 result in ECX, and it is moved to
                            // EAX.
                            m_cpu.CodeMove(Register.EAX, Register.ECX);
                            break;

                        default:
                            DebugAssert(false, "Operator not defined");
                            break;
                    }

                    // Only the non-literal paths pushed the 8 bytes, so only they clear them.
                    if (!bInlineAdd) m_cpu.CodeClearStack(8, true);
                    break;
                case Operator.Max:
                case Operator.Min:
                    // Signedness for Min/Max comes from operand 0's class and applies only to the
                    // high-half compare.
                    bool bSigned1 = Adapter.IsSigned(tcFirst);
                    TypeClass tc1 = TypeClass.CLASS_UNSIGNED;

                    if (bSigned1)
                        tc1 = TypeClass.CLASS_SIGNED;
                    
	                Condition CondLess = Condition.VOID;
                    Condition CondGreater = Condition.VOID;
                    if (op.Code == Operator.Min)
                    {
                        // As in the comparisons, the high half uses the signed or unsigned
                        // condition and the low half uses the unsigned one. For Min, the code
                        // jumps to keep the left operand when it is less than the pushed right one.
                        CondLess = m_cpu.TranslateCondition(Operator.Less, bSigned1);
                        CondGreater = m_cpu.TranslateCondition(Operator.Less, false);
                    }
                    else
                    {
	            		CondLess = m_cpu.TranslateCondition(Operator.Greater, bSigned1);
                        CondGreater = m_cpu.TranslateCondition(Operator.Greater, false);
                    }

                    // The right operand is pushed, low half at SP+0 and high half at SP+4, and the
                    // left operand stays in EAX:ECX.
                    AdapterGenerate(((_IOperatorExpression)op)._OperandsList[1]);
		            m_cpu.CodePush(Register.ECX);
        		    m_cpu.CodePush(Register.EAX);
		            AdapterGenerate(((_IOperatorExpression)op)._OperandsList[0]);

                    string strL0 = Adapter.MakeUniqueLabel("__MinMaxOp0__");
                    string strL1 = Adapter.MakeUniqueLabel("__MinMaxOp1__");
                    string strLE = Adapter.MakeUniqueLabel("__MinMaxEnd__");

                    // The high halves are compared first. If the relation holds, the code jumps to
                    // strL0 and keeps the left operand. If they are merely unequal, it jumps to
                    // strL1 and takes the right operand.
                    m_cpu.CodeRegMemOp(Operator.Equal, tc1, Register.ECX, Register.SP, 4, OperatorFlags.None);
                    GenerateJump(CondLess, strL0, false);
                    GenerateJump(Condition.NE, strL1, false);

                    // Reached only when the high halves are equal. The low halves are compared
                    // unsigned, and if the relation holds the left operand is kept. Equal values
                    // fall through to strL1, which loads the same value.
                    m_cpu.CodeRegMemOp(Operator.Equal, TypeClass.CLASS_UNSIGNED, Register.EAX, Register.SP, 0, OperatorFlags.None);
                    GenerateJump(CondGreater, strL0, false);

                    // Taking the right operand: popping EAX and then ECX loads the pushed value
                    // and removes it from the stack. Example for Min with left 0x1_00000000 and
                    // right 0x0_FFFFFFFF: the high halves 1 and 0 are unequal and not less, so
                    // this path yields 0x0_FFFFFFFF.
                    m_cpu.DefineLabel(strL1);
                    m_cpu.CodePop(Register.EAX);
                    m_cpu.CodePop(Register.ECX);
                    GenerateJump(strLE);

                    // On this path the 8 pushed bytes are still on the stack, unlike the strL1
                    // path, which popped them in code emitted just above. RecordCodeGenStack(8) is
                    // issued before those 8 bytes are cleared, leaving the left operand in
                    // EAX:ECX.
                    m_cpu.DefineLabel(strL0);
                    m_cpu.RecordCodeGenStack(8);
                    m_cpu.CodeClearStack(8, true);

                    m_cpu.DefineLabel(strLE);
                    break;

                default:
                    DebugAssert(false, "Operator not defined!");
                    break;
            }

            // Every case except unsigned Abs reaches this return, whether or not it emitted code
            // above.
            return false;
        }

        /// <summary>
        /// Returns the literal's full 64-bit pattern. A signed value is reinterpreted, so -1
        /// becomes 0xFFFFFFFFFFFFFFFF, and both of its halves are 0xFFFFFFFF. Any other kind trips
        /// the debug assertion and yields ulong.MaxValue.
        /// </summary>
        private ulong GetLiteral(ILiteralValue literal)
        {
			switch (literal.KindOf)
			{
				case KindOfLiteral.INT:
					return (ulong)literal.SignedLong;
				case KindOfLiteral.UINT:
					return literal.UnsignedLong;
				default:
					DebugAssert(false, "Unknown literal!");
					return ulong.MaxValue;
			}
        }

        /// <summary>
        /// Tries to fit a literal into a 32-bit immediate and returns false when it cannot;
        /// nImmediate is 0 on every false return. Booleans become 1 or 0, and float and object
        /// literals are never immediates.
        /// </summary>
        private bool GetLiteral(ILiteralValue literal, out int nImmediate)
        {
            nImmediate = 0;
            switch (literal.KindOf)
            {
                case KindOfLiteral.BOOL:
                    if (literal.Bool)
                        nImmediate = 1;
                    return true;
                case KindOfLiteral.INT:
                    // Signed values outside the int range are rejected; for example 2147483648
                    // returns false.
                    if (literal.SignedLong > 2147483647 || literal.SignedLong < -2147483648 ) return false;
                    nImmediate = (int)literal.SignedLong;
                    return true;
                case KindOfLiteral.UINT:
                    // Unsigned values up to 4294967295 are accepted. In an unchecked context the
                    // cast keeps the 32-bit pattern, so 4294967295 becomes -1.
                    if (literal.UnsignedLong > 4294967295 ) return false;
                    nImmediate = (int)literal.UnsignedLong;
                    return true;
                case KindOfLiteral.FLOAT:
                    return false;
                case KindOfLiteral.OBJECT:
                    return false;
                default:
                    DebugAssert(false, "Unknown literal!");
                    return false;
            }
        }

        /// <summary>
        /// Generates code for 32-bit const operators.
        /// </summary>
        /// <param name="op">The operator to generate code for.</param>
        /// <param name="type">The return type of the generation.</param>
        /// <returns>TRUE, if the operator has been generated here, otherwise FALSE</returns>
        private bool Generate32BitConstOp(IOperatorExpression op, ICompiledType type)
        {
			// As in the 64-bit path, tcFirst is operand 0's class, taken from the dereferenced
			// type when bVersionGreaterEqualV35000 is set. It is used even when operand 0 is
			// itself the literal.
			TypeClass tcFirst = ((_IOperatorExpression)op)._OperandsList[0].Type.Class;
            if (bVersionGreaterEqualV35000)
                tcFirst = ((_IOperatorExpression)op)._OperandsList[0].Type.DeRefType.Class;
			            
            // Real types, and types for which Use2Reg holds, are declined. Every false return in
            // this method happens before any code is emitted.
            if (Adapter.IsReal(tcFirst)) return false;
            if (Use2Reg(tcFirst)) return false;

			Operator opCode = op.Code;
			
			switch (opCode)
            {
                // These operators are not commutative, so only a literal right operand that fits
                // an immediate is folded. A literal left operand leads to false.
                case Operator.ShiftLeft:
                case Operator.RotateLeft:
                case Operator.RotateRight:
                case Operator.ShiftRight:
                case Operator.Minus:
                case Operator.AdrMinus:
                    int nImmediate2 = 0;
                    if (((_IOperatorExpression)op)._OperandsList[1].IsLiteral && GetLiteral(((_IOperatorExpression)op)._OperandsList[1].Literal(m_scope), out nImmediate2))
                    {
                        AdapterGenerate(((_IOperatorExpression)op)._OperandsList[0]);

						// A right shift moves upper register bits down into the result, so when
						// operand 0 is an intermediate result, EAX is first extended according to
						// tcFirst.
						if (op.Code == Operator.ShiftRight && IsIntermediateResult(((_IOperatorExpression)op)._OperandsList[0]))
						{
							m_cpu.CodeExtendRegister(tcFirst, Register.EAX);
						}
                        m_cpu.CodeConstOp(op.Code, tcFirst, Register.EAX, nImmediate2, OperatorFlags.None);
                        return true;
                    }
                    break;

                // These operators are commutative, so a fitting literal on either side is folded
                // into the immediate and the other operand is generated into EAX.
                case Operator.Plus:
                case Operator.And:
                case Operator.BoolAnd:
                case Operator.Or:
                case Operator.BoolOr:
                case Operator.Xor:
                case Operator.BoolXor:
                case Operator.AdrPlus:
                    int nImmediate1 = 0;

                    if (((_IOperatorExpression)op)._OperandsList[0].IsLiteral && GetLiteral(((_IOperatorExpression)op)._OperandsList[0].Literal(m_scope), out nImmediate1))
                    {
                    	AdapterGenerate(((_IOperatorExpression)op)._OperandsList[1]);

                        m_cpu.CodeConstOp(op.Code, tcFirst, Register.EAX, nImmediate1, OperatorFlags.None);
						return true;
                    }
                    else if (((_IOperatorExpression)op)._OperandsList[1].IsLiteral && GetLiteral(((_IOperatorExpression)op)._OperandsList[1].Literal(m_scope), out nImmediate1))
                    {
                    	AdapterGenerate(((_IOperatorExpression)op)._OperandsList[0]);

                        m_cpu.CodeConstOp(op.Code, tcFirst, Register.EAX, nImmediate1, OperatorFlags.None);
						return true;
                    }
					break;

				// Comparisons fold a literal from either side; when neither side fits an
				// immediate, false is returned.
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.GreaterEqual:
				case Operator.Greater:
				case Operator.LessEqual:
				case Operator.Less:
				case Operator.AdrLess:
				case Operator.AdrGreater:
				case Operator.AdrLessEqual:
				case Operator.AdrGreaterEqual:
				case Operator.AdrEqual:
				case Operator.AdrNotEqual:

                    int nImmediateOP = 0;
                    bool bSigned2 = false;
                    bool bOptimized = false;

					// A literal on the left puts the right operand in EAX, so bOptimized marks the
					// relation for mirroring. bSigned2 comes from tcFirst in both branches.
					if (((_IOperatorExpression)op)._OperandsList[0].IsLiteral && GetLiteral(((_IOperatorExpression)op)._OperandsList[0].Literal(m_scope), out nImmediateOP))
                    {
                    	AdapterGenerate(((_IOperatorExpression)op)._OperandsList[1]);
                    	bSigned2 = Adapter.IsSigned(tcFirst);
                        bOptimized = true;
                    }
                    else if (((_IOperatorExpression)op)._OperandsList[1].IsLiteral && GetLiteral(((_IOperatorExpression)op)._OperandsList[1].Literal(m_scope), out nImmediateOP))
                    {
                    	AdapterGenerate(((_IOperatorExpression)op)._OperandsList[0]);
                    	bSigned2 = Adapter.IsSigned(tcFirst);
                    }
                    else
                    {
                        // Neither operand is a usable immediate, so nothing is emitted.
                        return false;
                    }

                    Operator eCodeOperator = op.Code;

                    if (bOptimized)
                    {
                        switch (op.Code)
                        {
                            case Operator.Greater:
                            case Operator.AdrGreater:
                                eCodeOperator = Operator.Less;
                                break;
                            case Operator.Less:
                            case Operator.AdrLess:
                                eCodeOperator = Operator.Greater;
                                break;
                            case Operator.GreaterEqual:
                            case Operator.AdrGreaterEqual:
                                eCodeOperator = Operator.LessEqual;
                                break;
                            case Operator.LessEqual:
                            case Operator.AdrLessEqual:
                                eCodeOperator = Operator.GreaterEqual;
                                break;
                        }
                    }

                    // Compares EAX with the immediate, and the condition code takes its signedness
                    // from bSigned2. Example: with 5 < x, the compare is x against 5 under
                    // Greater.
                    m_cpu.CodeConstOp(eCodeOperator, tcFirst, Register.EAX, nImmediateOP, OperatorFlags.None);
					Condition cc = m_cpu.TranslateCondition(eCodeOperator, bSigned2);
					
					// Without jump optimization, setcc stores the 0/1 result in EAX. Otherwise the
					// condition is recorded on op through SetCondition and left in the flags.
					if (!GetOptimizeJump(op))
						m_cpu.CodeSetcc(cc, Register.EAX);
					else
						SetCondition(op, cc);
					
					return true;
			}
			
			return false;
		}
    }
}
