using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Codex86_64.V351400;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Codex86_64.V351320 {
	//--------------------------------------------------------------------------
	// This file contains the code generator methods for SSE2 operations,
	// conversions and case statements.
	//--------------------------------------------------------------------------
	public partial class Codex86_64_V351320:IX8664Codegenerator,ICodegenerator11 {

        /// <summary>
        /// This method generates an SSE2 operation
        /// </summary>
		private bool GenerateSSE2Op(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator) {
			Assert(m_bSSE2,"Unsupported real operation");
			TypeClass tcReal = op.Operands[0].Type.DeRefType.Class;
			Assert(Adapter.IsReal(tcReal),"Invalid real operation");

			// Optimized memory operation
			if (GenerateSSE2RegMemOp(op, tcOperator)) return true;

			int nOperands = op.Operands.Length;
			// op.Code has been changed according to adapter
			switch(op.Code) {
				case Operator.UnPlus:
					Assert(nOperands == 1,"Only 1 operand expected");
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					Register regOp = TopOfStack.Register;
					PopAttributes();
					m_cpu.CodeRROpSSE2(op.Code, tcReal, regOp, regOp);
					TopOfStack.Register = regOp;
					break;
				case Operator.Plus:
				case Operator.Mul:
				case Operator.Minus:
				case Operator.Div:
				case Operator.Mod:
				case Operator.Expt:
				case Operator.Min:
				case Operator.Max:
				case Operator.And:
				case Operator.Or:
					Assert(nOperands == 2,"2 operands expected");
					Register regOp0 = null, regOp1 = null;
					// The operand with the greater nesting depth is evaluated first, so the deeper
					// subtree gets registers while fewer are held live. Either way, regOp0 always
					// receives operand 0, which keeps operand order correct for non-commutative
					// operators such as Minus, Div and Mod.
					if (anNestingDepths[0] > anNestingDepths[1]) {
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						regOp0 = TopOfStack.Register;
						PopAttributes();
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						regOp1 = TopOfStack.Register;
						PopAttributes();
					} else {
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						regOp1 = TopOfStack.Register;
						PopAttributes();
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						regOp0 = TopOfStack.Register;
						PopAttributes();
					}
					// The result lands in regOp0, so regOp1 can be released and regOp0 becomes the
					// expression's value.
					m_cpu.CodeRROpSSE2(op.Code, tcReal, regOp0, regOp1);
					m_cpu.FreeRegister(regOp1);
					TopOfStack.Register = regOp0;
					break;
				case Operator.AddMul: {
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					Register rOp0 = TopOfStack.Register;
					PopAttributes();
					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					Register rOp1 = TopOfStack.Register;
					PopAttributes();
					// AddMul computes operand0 * operand1 + operand2 as two separate SSE2 steps,
					// multiplying into rOp0 and then adding into rOp0. The addend is generated
					// only after rOp1 is freed, which keeps at most two registers live at once.
					m_cpu.CodeRROpSSE2(Operator.Mul, tcReal, rOp0, rOp1);
					m_cpu.FreeRegister(rOp1);
					PushAttributes();
					Adapter.Generate(op.Operands[2]);
					Register rOp2 = TopOfStack.Register;
					PopAttributes();
					m_cpu.CodeRROpSSE2(Operator.Plus, tcReal, rOp0, rOp2);
					m_cpu.FreeRegister(rOp2);
					TopOfStack.Register = rOp0;
					break;
				}
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.Greater:
				case Operator.GreaterEqual:
				case Operator.Less:
				case Operator.LessEqual:
				case Operator.TruncTest:
				case Operator.TruncTestNot:
				case Operator.Test:
				case Operator.TestNot:
				case Operator.TestEqual:
				case Operator.TestNotEqual: {
					// Generate the real operation
					Assert(nOperands == 2,"2 operands expected");
					bool bUseLabel = TopOfStack.OptimizeJump;
					Register r0 = null, r1 = null;
					if (anNestingDepths[0] > anNestingDepths[1]) {
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						r0 = TopOfStack.Register;
						PopAttributes();
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						r1 = TopOfStack.Register;
						PopAttributes();
					} else {
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						r1 = TopOfStack.Register;
						PopAttributes();
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						r0 = TopOfStack.Register;
						PopAttributes();
					}
					// Branches directly on the comparison only when the caller asked for a jump
					// and the newer-version flag is off; with the flag on, the result is always
					// materialized through setcc even inside a condition.
					if (bUseLabel && !bVersionGreaterEqualV35700) {
						// The consumer of a fused jump is expected to have set a target label
						// beforehand; after the jump, Register and Label are cleared so the caller
						// knows no value is left on the stack.
						Assert(TopOfStack.Label != null,"Label not known");
						bool bJumpIfFalse = TopOfStack.JumpIfFalse;
						Operator oper = op.Code;
						if (bJumpIfFalse)
							oper = Adapter.NegateCondition(oper);
						m_cpu.CodeJump(oper,tcReal, r0, r1,TopOfStack.Label);
						TopOfStack.Register = null;
						TopOfStack.Label = null;
						m_cpu.FreeRegister(r0);
						m_cpu.FreeRegister(r1);
					} else {
						Operator oper = op.Code;
						// Swap the operands of less comparisons
						if (bVersionGreaterEqualV35700) {
							switch (op.Code) {
							case Operator.LessEqual:
							case Operator.TruncTest:
								oper = Operator.GreaterEqual;
								Register regTemp = r0;
								r0 = r1;
								r1 = regTemp;
								break;
							case Operator.Less:
							case Operator.Test:
								oper = Operator.Greater;
								Register regTemp2 = r0;
								r0 = r1;
								r1 = regTemp2;
								break;
							}
						}
						m_cpu.CodeRROpSSE2(oper, tcReal, r0, r1);
						Register regDest = m_cpu.AllocateRegister(false);
						Condition condition = m_cpu.TranslateCondition(oper, false);
						m_cpu.CodeSetcc(condition, regDest, bVersionGreaterEqualV35700);
						m_cpu.FreeRegister(r0);
						m_cpu.FreeRegister(r1);
						TopOfStack.Register = regDest;
					}
					break;
				}
				case Operator.Round:
				case Operator.Trunc:
				case Operator.NearInt: {
					Assert(nOperands == 1,"Only 1 operand expected");
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					Register rRound = TopOfStack.Register;
					PopAttributes();
					m_cpu.CodeRROpSSE2(op.Code, tcReal, rRound, null);
					TopOfStack.Register = rRound;
					break;
				}
				default: {
					Assert(false,"Unsupported real operation");
					return false;
				}
			}
			return true;
		}

        /// <summary>
        /// Generates code for ssr 2 reg mem operation 
        /// </summary>
		private bool GenerateSSE2RegMemOp(IOperatorExpression op, TypeClass tcOperator) {
			Assert(m_bSSE2,"Unsupported real operation");
			TypeClass tcReal = op.Operands[0].Type.DeRefType.Class;
			Assert(Adapter.IsReal(tcReal),"Invalid real operation");

			// Only binary expressions take the register-memory path; a false return tells the
			// caller to use the register-register path.
			if(op.Operands.Length != 2)
				return false; // only binary operators

			IExpression opReg = null;
			IDataLocation opLoc = null;
			IDataLocation loc = null;

				// Only operand 1 can become the memory operand, and only when it has a
				// non-relative data location. For example, x + globalVar qualifies, while
				// globalVar + x does not.
				loc = op.Operands[1].DataLocation(Scope);
				if(loc != null && !loc.IsRelativ){
					opReg = op.Operands[0];
					opLoc = loc;
				} else {
					return false;
				}

			// op.Code has been changed according to adapter
			switch(op.Code) {
				// This branch cannot be reached, because the operand-count check above already
				// returned false for unary expressions.
				case Operator.UnPlus:
					Assert(op.Operands.Length == 1,"Only 1 operand expected");
					Register rOp = m_cpu.AllocateRegister(true);
					m_cpu.CodeRMemOpSSE2(op.Code, tcReal, rOp, opLoc.Area, opLoc.Offset);
					TopOfStack.Register = rOp;
					return true;
				case Operator.Plus:
				case Operator.Mul:
				case Operator.Minus:
				case Operator.Div:
				case Operator.Mod:
				case Operator.Expt:
				case Operator.Min:
				case Operator.Max:
				case Operator.And:
				case Operator.Or:
					Assert(op.Operands.Length == 2,"2 operands expected");
					PushAttributes();
					Adapter.Generate(opReg);
					Register regOp0 = TopOfStack.Register;
					PopAttributes();
					m_cpu.CodeRMemOpSSE2(op.Code, tcReal, regOp0, opLoc.Area, opLoc.Offset);
					TopOfStack.Register = regOp0;
					return true;
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.Greater:
				case Operator.GreaterEqual:
				case Operator.Less:
				case Operator.LessEqual:
				case Operator.TruncTest:
				case Operator.TruncTestNot:
				case Operator.Test:
				case Operator.TestNot:
				case Operator.TestEqual:
				case Operator.TestNotEqual: {
					// The memory form cannot swap its operands, because the memory operand must
					// stay second, so comparisons that need a swap return false and fall back to
					// the register-register path in GenerateSSE2Op.
					if (bVersionGreaterEqualV35700) {
						// these operands have to be swapped
						switch (op.Code) {
						case Operator.Less:
						case Operator.LessEqual:
						case Operator.TruncTest:
						case Operator.Test:
							return false;
						}
					}

					// Generate the real operation
					bool bUseLabel = TopOfStack.OptimizeJump;
					// Generate first operand on the reg
					PushAttributes();
					Adapter.Generate(opReg);
					regOp0 = TopOfStack.Register;
					PopAttributes();
					// Optimize if
					Operator oper = op.Code;
					if (bUseLabel && !bVersionGreaterEqualV35700) {
						Assert(TopOfStack.Label != null,"Label not known");
						bool bJumpIfFalse = TopOfStack.JumpIfFalse;
						if (bJumpIfFalse)
							oper = Adapter.NegateCondition(oper);
						m_cpu.CodeRMemOpSSE2(oper, tcReal, regOp0, opLoc.Area, opLoc.Offset);
						// The comparison has already set the flags, so this jump only tests the
						// condition and carries no operands.
						m_cpu.CodeJump(oper, false, TopOfStack.Label);
						TopOfStack.Register = null;
						TopOfStack.Label = null;
						m_cpu.FreeRegister(regOp0);
						return true;
					} else {
						// Compute and push the result
						m_cpu.CodeRMemOpSSE2(op.Code, tcReal, regOp0, opLoc.Area, opLoc.Offset);
						Condition c = m_cpu.TranslateCondition(oper, false);
						Register regDest = m_cpu.AllocateRegister(false);
						m_cpu.CodeSetcc(c,regDest,bVersionGreaterEqualV35700);
						TopOfStack.Register = regDest;
						m_cpu.FreeRegister(regOp0);
						return true;
					}
				}
				default:
					return false;
			}
		}
        #region ICodegenerator2 Members

        /// <summary>
        /// This method generates code for a conversion expression.
        /// </summary>
		public bool Generate(IConversionExpression conv) {
			String 		sExternFunc = "";
			TypeClass	tcExtRetType = TypeClass.VOID;
            
			// Conversions that need a runtime helper are expected to be lowered before this point;
			// only inline conversions get here.
			Assert(!NeedsExternalFunctionCall(conv,ref sExternFunc, ref tcExtRetType),"Conversion needs external function call");

			// Copy the stack state to the operand
			SetCGAttributes(conv.Exp,GetCGAttributes(conv));
			// Generate code for exp operand
			PushAttributes();
			Adapter.Generate(conv.Exp);
			Register reg = TopOfStack.Register;
			PopAttributes();
			// Generate code for conversion
			Register s = m_cpu.CodeConvert(reg, conv.From, conv.To, conv.Implicit);
			// Push new top of stack.
			TopOfStack.Register = s;
			// copy stack state from operand to conversion
			SetCGAttributes(conv,GetCGAttributes(conv.Exp));
			return true;
		}

        /// <summary>
        /// This method generates code for a this expression. The current implementation is based on the assumption that this
        /// is only used for explicite access, which handled another way. For unexplicite access this method must be
        /// extended. The current call path is mainly to check that the function has expInstead replaced the this expression and
        /// to handle access to parameters which have not access connections.
        /// </summary>
		///<param name=" thisexp">this expression</param>
        /// <param name="expInstead">The expInstead expression that replaces the this expressions</param>
		public bool Generate(IThisExpression thisexp, IExpression expInstead) {
			PushAttributes();
			Adapter.Generate(expInstead);
			Register reg = TopOfStack.Register;
			PopAttributes();
			TopOfStack.Register = reg;
			return true;
		}

		#endregion

		#region ICodegenerator3 Members

        /// <summary>
        /// This method generates code for case range expression.
        /// </summary>
		///<param name=" caserange">The case range expression</param>
        public bool Generate(ICaseRangeExpression caserange) {
			// A value below Low or above High jumps to sUpper, which skips this range. Only a
			// value within Low..High reaches the unconditional jump to the case label. For
			// example, with the range 3..7, a switch value of 2 or 8 falls through.
			string 	sUpper							= Adapter.MakeUniqueLabel("__CaseRangeEnd__");
			TypeClass tcLow = caserange.Low.Type.Class;
			TypeClass tcHigh = caserange.High.Type.Class;
			Register RegSwitch = GetRegSwitch(caserange);
			string labelCase = GetLabel(caserange);

			Assert(RegSwitch != null,"Case range switch register == null");
			Assert(labelCase != null,"Case range switch label == null");

			uint ulLit;
			// check if low bound expression is a constant integer literal
			if (caserange.Low.IsLiteral && GetLiteral(caserange.Low.Literal(m_scope),tcLow,out ulLit)) {
				// The literal form compares the switch register against ulLit and jumps out when
				// the switch value is below Low.
				m_cpu.CodeJump(Operator.LT,tcLow, RegSwitch, ulLit, sUpper);
			} else {
				PushAttributes();
				Adapter.Generate(caserange.Low);
				Register Reg;
				Reg = TopOfStack.Register;
				PopAttributes();
				m_cpu.CodeJump(Operator.LT,tcLow, RegSwitch, Reg, sUpper);
				m_cpu.FreeRegister(Reg);
			}
			// check if high bound expression is a constant integer literal
			if (caserange.High.IsLiteral && GetLiteral(caserange.High.Literal(m_scope),tcHigh,out ulLit)) {
				m_cpu.CodeJump(Operator.GT,tcHigh, RegSwitch, ulLit, sUpper);
			} else {
				PushAttributes();
				Adapter.Generate(caserange.High);
				Register Reg;
				Reg = TopOfStack.Register;
				PopAttributes();
				m_cpu.CodeJump(Operator.GT,tcHigh, RegSwitch, Reg, sUpper);
				m_cpu.FreeRegister(Reg);
			}
			m_cpu.CodeJump(labelCase);
			m_cpu.DefineLabel(sUpper);
			return true;
		}

        /// <summary>
        /// This method generates code for case label.
        /// </summary>
		///<param name=" caselabel">The case label</param>
        public bool Generate(ICaseLabelStatement caselabel) {
			Register RegSwitch = GetRegSwitch(caselabel);
            Assert(RegSwitch != null, "Case label switch register == null");
			bool bSomeCasesTesting = false;
            int count = caselabel.cases.Length;
            string sCaseLabel = Adapter.MakeUniqueLabel("CASE");
            for (int i = 0; i < count; i++) {
                uint ulLit;
				TypeClass tcTest = caselabel.cases[i].Type.Class;
				// check if case is a constant integer literal
                bool bNext = GetLabel(caselabel.cases[i]) == null;
                if (bNext) {
                    if (m_bDisassemble) {
                        String sComment = caselabel.cases[i].ToString();
                        AppendComment(sComment);
                    }
					if (caselabel.cases[i].IsLiteral && GetLiteral(caselabel.cases[i].Literal(m_scope), tcTest, out ulLit)) {
						m_cpu.CodeJump(Operator.Equal, tcTest, RegSwitch, ulLit, sCaseLabel);
                    } else {
						// A case that is not a literal is generated as a nested expression; the
						// register and label are handed down so that range cases can jump to
						// sCaseLabel themselves.
						ulLit = 0;
						SetRegSwitch(caselabel.cases[i],RegSwitch);
						SetLabel(caselabel.cases[i],sCaseLabel);
						PushAttributes();
						Adapter.Generate(caselabel.cases[i]);
						Register Reg;
						Reg = TopOfStack.Register;
						PopAttributes();
						// A null register means the nested expression has already emitted its own
						// jumps, as case ranges do, so no equality test is needed.
						if(Reg!=null){
							m_cpu.CodeJump(Operator.Equal,tcTest, Reg, RegSwitch, sCaseLabel);
							m_cpu.FreeRegister(Reg);
						}
					}
					bSomeCasesTesting = true;
				}
			}
			// The shared label is recorded only if at least one case emits a test, so that the
			// later label definition happens only when something jumps to it.
			if(bSomeCasesTesting)
				SetLabel(caselabel, sCaseLabel);
			return true;
		}

        /// <summary>
        /// This method generates code for case statement.
        /// </summary>
		///<param name=" casest">The case statement</param>
		public bool Generate(ICaseStatement casest) {
            // Tell comment operators text.
            string sOf = Adapter.GetOperatorText(Operator.Case);
			string sEnd = Adapter.GetOperatorText(Operator.End_case);
			if (m_bDisassemble) {
                String sComment = String.Format("{0} ({1}) {2}", sOf, casest.Switch.ToString(), sEnd);
                AppendComment(sComment);
            }
			// Declare a label for the end jump.
			string 	sCaseHandle = Adapter.GetOperatorText(Operator.CaseHandle);
			string 	sEndJump = Adapter.MakeUniqueLabel(sCaseHandle);
			// Generate code for switch 
			PushAttributes();
			Adapter.Generate(casest.Switch);
			Register RegSwitch;
			RegSwitch = TopOfStack.Register;
			PopAttributes();
            // Generate the jump logic
            GenerateJumpTable(casest, RegSwitch);
			// Generate code for each case
			ICase[] cases = casest.Cases;
			foreach( ICase c in cases) {
				SetRegSwitch(c.Label,RegSwitch);
				PushAttributes();
				Adapter.Generate(c.Label);
				PopAttributes();
			}
			// The switch register is needed only for the dispatch code above, so it can be
			// released before any controlled statements are generated.
			m_cpu.FreeRegister(RegSwitch);
			// Generate code for else clause
			if (casest.Else != null) {
				if (m_bDisassemble) {
					String sComment = Adapter.GetOperatorText(Operator.Else);
					AppendComment(sComment);
				}
				m_cpu.DefineBreakpoint(casest.Else);
				PushAttributes();
				Adapter.Generate(casest.Else);
				PopAttributes();
				m_cpu.CodeJump(sEndJump);
			} else {
				// With no else clause, an unmatched value jumps straight to the end of the case.
				m_cpu.CodeJump(sEndJump);
			}
			// Generate code for each controlled statement
			for( int i = 0; i < cases.Length; i++) {
				ICase cs = cases[i];
                // label
				string sCs = GetLabel(cs.Label);
				if (sCs != null) {
					m_cpu.DefineLabel(sCs);
				}
                // Individual case expressions may carry their own labels, for example jump-table
                // entries or nested ranges, and these must be defined at the same address as the
                // case body.
                foreach (IExpression e in cs.Label.cases) {
                    string sCs2 = GetLabel(e);
                    if (sCs2 != null) {
                        m_cpu.DefineLabel(sCs2);
                    }
                }
                // statements
				m_cpu.DefineBreakpoint(cs.Controlled);
				PushAttributes();
				Adapter.Generate(cs.Controlled);
				PopAttributes();
                // The last case body falls through directly into sEndJump, so it needs no jump.
                if (i != cases.Length - 1) {
					m_cpu.CodeJump(sEndJump);
                }
			}
			if (m_bDisassemble) {
				AppendComment(sCaseHandle);
			}
			m_cpu.DefineLabel(sEndJump);
			return true;
		}

        /// <summary>
        /// This method generates jumptable logic.
        /// </summary>
		///<param name=" casest">The case statement</param>
        ///<param name="RegSwitch">The register to generate switch.</param>
        private void GenerateJumpTable(ICaseStatement casest, Register RegSwitch) {
            TypeClass tc = casest.Switch.Type.Class;
            // The value 5 is passed to MakeJumpTables as is. Each resulting table covers
            // Start..End, and every entry literal must lie inside that interval.
            IJumpTable[] jtarr = Adapter.MakeJumpTables(casest,5);
            for (int i = 0; i < jtarr.Length; i++) {
                JumpTable jt = new JumpTable(tc, jtarr[i].Start, jtarr[i].End);
                // create entries
                for (int j = 0; j < jtarr[i].Count; j++) {
                    // Appending the table index to the unique label keeps entries of different
                    // tables apart in the disassembly.
                    string sLabel = Adapter.MakeUniqueLabel("JT") + "_" + i.ToString();
                    ulong ulLit = GetLiteral(jtarr[i][j].Literal(m_scope));
                    Assert((long)ulLit >= jtarr[i].Start && (long)ulLit <= jtarr[i].End, "Unknown jumptable entry");
                    SetLabel(jtarr[i][j], sLabel);
                    jt.AddLabel(sLabel, (long)ulLit);
                }
                m_cpu.CodeJumpTable(RegSwitch, jt);
            }
        }

        /// <summary>
        /// This method generates code for break point.
        /// </summary>
		///<param name=" bpstate">The break point</param>
        public bool Generate(IBreakPointStatement bpstate) {
			m_cpu.DefineBreakpoint(bpstate);
			return true;
		}

		#endregion
	}
}
