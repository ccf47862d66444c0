/*
 * Translates statements and real-number operators into 386 code through the m_cpu emitter, the FPU
 * path and the SSE2 unit. A CASE statement is emitted in this order: evaluate the switch value,
 * build jump tables for dense literal entries, emit a test for each label that no table covers,
 * then emit the bodies behind their labels. The case-label and case-range methods share state
 * through GetLabel/SetLabel: a non-null label on an entry means a jump into that body already
 * exists, and a label cleared to null stops the body pass from defining it again. Loops swap
 * m_stExitLabel and m_stContinueLabel around their body and restore them afterwards. Real
 * operators choose their operand order from the nesting depths, and under the 3.5.7 flag they also
 * normalise comparison direction.
 */
using System;
using System.Resources;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelManager;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Code386
{
#region Code386

	public partial class Code386 : ICodegenerator8
		{
		/// <summary>
		/// Emits nothing but a disassembly comment wrapped in "(*" and "*)", so it has no effect on
		/// the generated code.
		/// </summary>
		public bool Generate(ICommentStatement comment)
			{
			if (m_bDisassemble)
				{ AppendComment("(*"+comment.Text+"*)"); }
			return true;
			}
		public bool Generate(IPragmaStatement pragma)
			{
			return true;
			}

		/// <summary>
		/// Tests the switch value against both bounds of a range. Either out-of-range test jumps to
		/// stEND, which falls through to the next test, and a value inside the range jumps to the
		/// label that Generate(ICaseLabelStatement) put on this range.
		/// </summary>
		public bool Generate(ICaseRangeExpression caserange)
			{
			string stEND = Adapter.MakeUniqueLabel("ENDLABEL");
			TypeClass lType = caserange.Low.Type.Class;
			Int64Union iunion;
			iunion = new Int64Union();

			if (caserange.Low.IsLiteral)
				{
				// A literal bound is compared as an immediate, so no registers have to be saved.
				iunion.m_ulong = GetLiteral(caserange.Low.Literal(m_scope));
				m_cpu.CodeCaseLabel(Operator.Less, lType, iunion, stEND);
				}
			else
				{
				// The switch value sits in EAX (and ECX for two-register types). It is parked in
				// ESI/EDI while the bound is evaluated into EAX, and the exchanges then put the
				// switch value back in EAX and the bound in ESI for the comparison.
				m_cpu.CodeMove(Register.ESI, Register.EAX);
				if (Use2Reg(lType)) { m_cpu.CodeMove(Register.EDI, Register.ECX); }
				AdapterGenerate(caserange.Low);
				m_cpu.CodeExchange(Register.EAX, Register.ESI);
				if (Use2Reg(lType)) { m_cpu.CodeExchange(Register.ECX, Register.EDI); }
				m_cpu.CodeCaseLabel(Operator.Less, lType, stEND);
				}
			lType = caserange.High.Type.Class;
			if (caserange.High.IsLiteral)
				{
				iunion.m_ulong = GetLiteral(caserange.High.Literal(m_scope));
				m_cpu.CodeCaseLabel(Operator.Greater, lType, iunion, stEND);
				}
			else
				{
				m_cpu.CodeMove(Register.ESI, Register.EAX);
				if (Use2Reg(lType)) { m_cpu.CodeMove(Register.EDI, Register.ECX); }
				AdapterGenerate(caserange.High);
				m_cpu.CodeExchange(Register.EAX, Register.ESI);
				if (Use2Reg(lType)) { m_cpu.CodeExchange(Register.ECX, Register.EDI); }
				m_cpu.CodeCaseLabel(Operator.Greater, lType, stEND);
				}

			// Clearing the label after the jump stops Generate(ICaseStatement) from defining it a
			// second time when it walks the entries before each body.
			GenerateJump(GetLabel(caserange));
			SetLabel(caserange, null);
			DefineLabel(stEND);
			return true;
			}
		/// <summary>
		/// Builds the jump tables from the CASE entries and gives each covered literal its own
		/// label. Generate(ICaseLabelStatement) treats a literal that already has a label as
		/// handled and emits no compare for it.
		/// </summary>
		public void GenerateJumpTable(ICaseStatement casest)
			{
			TypeClass lType = casest.Switch.Type.Class;
			IJumpTable[] jumptabs = Adapter.MakeJumpTables(casest, 5);
			for (int iTable = 0; iTable < jumptabs.Length; iTable++)
				{
				CompiledCode.JumpTable t385JumpTable = new CompiledCode.JumpTable(lType, jumptabs[iTable].Start, jumptabs[iTable].End);
				for (int iEntry = 0; iEntry < jumptabs[iTable].Count; iEntry++)
					{
					// The table index is appended so that labels from different tables stay
					// distinct in the listing.
					string stLabel = Adapter.MakeUniqueLabel("JT")+"_"+iTable.ToString();
					Int64Union iunion;
					iunion = new Int64Union();
					iunion.m_ulong  = GetLiteral(jumptabs[iTable][iEntry].Literal(m_scope));

					// The literal is read back as signed through m_long, because the table bounds
					// are signed.
					DebugAssert(iunion.m_long >= t385JumpTable.Start && iunion.m_long <= t385JumpTable.End, "Unknown jumptable entry");

					SetLabel(jumptabs[iTable][iEntry], stLabel);
					t385JumpTable.AddLabel(stLabel, iunion.m_long);
					}
				m_cpu.AppendJumpTable(t385JumpTable);
				}
			}

		/// <summary>
		/// Emits the tests for one case label. Each literal not covered by a jump table, and each
		/// non-literal entry, jumps to stEND when it matches. stEND is attached to the label
		/// statement only if at least one test was emitted.
		/// </summary>
		public bool Generate(ICaseLabelStatement caselabel)
			{
			_ICaseLabelStatement label = (_ICaseLabelStatement)caselabel;
			bool bReqLabel = false;
			string stEND = Adapter.MakeUniqueLabel("CASE");
			for (int i = 0; i < label._cases.Count; i++)
				{
				string stComment = string.Empty;
				if (m_bDisassemble)	{ stComment = label._cases[i].ToString(); }

				TypeClass lType = label._cases[i].Type.Class;
				if (label._cases[i].IsLiteral)
					{
					// A null label means no jump table covers this literal, so an equality test is
					// needed.
					if (GetLabel(label._cases[i])==null)
						{
						if (m_bDisassemble) {AppendComment(stComment);}
						Int64Union iunion;
						iunion = new Int64Union();
						iunion.m_ulong  = GetLiteral(label._cases[i].Literal(m_scope));
						m_cpu.CodeCaseLabel(Operator.Equal, lType, iunion, stEND);
						bReqLabel = true;
						}
					}
				else
					{
					if (m_bDisassemble) {AppendComment(stComment);}
					// A range needs this label during its own generation, as the target of its
					// in-range jump.
					SetLabel(label._cases[i], stEND);
					if (!(label._cases[i] is ICaseRangeExpression))
						{
						// Uses the same ESI/EDI save-and-exchange as
						// Generate(ICaseRangeExpression), so the entry's value ends up in ESI and
						// the switch value stays in EAX.
						m_cpu.CodeMove(Register.ESI, Register.EAX);
						if (Use2Reg(lType)) { m_cpu.CodeMove(Register.EDI, Register.ECX); }
						
						AdapterGenerate(label._cases[i]);
						
						m_cpu.CodeExchange(Register.EAX, Register.ESI);
						if (Use2Reg(lType)) { m_cpu.CodeExchange(Register.ECX, Register.EDI); }
						m_cpu.CodeCaseLabel(Operator.Equal, lType, stEND);
						// The direct compare already jumps to stEND, so the entry label is cleared
						// to keep it from being defined again later.
						SetLabel(label._cases[i], null);
						}
					else
						{ AdapterGenerate(label._cases[i]); }
					bReqLabel = true;
					}
				}

			// If every entry was a table-covered literal, the label stays unset and only the
			// jump-table labels lead into the body.
			if (bReqLabel) { SetLabel(label, stEND); }

			return true;
			}

		/// <summary>
		/// Lays out the whole CASE statement. All the label tests come first and then the else
		/// part, which jumps to END_CASE. After that come the bodies in source order, each one
		/// preceded by every label that can reach it.
		/// </summary>
		public bool Generate(ICaseStatement casest)
			{
			string stCase = Adapter.GetOperatorText(Operator.Case);
			string stOf = Adapter.GetOperatorText(Operator.Of);
			if (m_bDisassemble)
				{
				string s = string.Format("{0} ({1}) {2}", stCase, casest.Switch.ToString(), stOf);
				AppendComment(s);
				}

			string				stEND = Adapter.MakeUniqueLabel("END_CASE");
			// The switch value has to be in registers before the jump tables and label tests run,
			// because they compare against it.
			AdapterGenerate(casest.Switch);
			GenerateJumpTable(casest);
			ICase[] cases = casest.Cases;
			foreach (ICase c in cases)
				{AdapterGenerate(c.Label);}

			if (casest.Else != null)
				{
				if (m_bDisassemble) {AppendComment(Adapter.GetOperatorText(Operator.Else));}
				m_cpu.DefineBreakpoint(casest.Else);
				AdapterGenerate(casest.Else);
				// The branch without an else also jumps to END_CASE, so a switch value that
				// matches nothing never falls into the first body.
				GenerateJump(stEND);
				}
			else
				{ GenerateJump(stEND); }

			for (int i = 0; i < cases.Length; i++)
				{
				ICase c = cases[i];
				string stLabel = GetLabel(c.Label);
				// Defines the label statement's own compare target and then every surviving entry
				// label, which here are the jump-table labels.
				if (stLabel != null) { DefineLabel(stLabel); }
				_ICaseLabelStatement label = (_ICaseLabelStatement)c.Label;
				for (int j = 0; j < label._cases.Count; j++)
					{
					stLabel = GetLabel(label._cases[j]);
					if (stLabel != null) { DefineLabel(stLabel); }
					}
				m_cpu.DefineBreakpoint(c.Controlled);
				AdapterGenerate(c.Controlled);
				// The last body falls straight through to END_CASE, so it needs no jump.
				if (i != cases.Length-1)
					{ GenerateJump(stEND); }
				}

			if (m_bDisassemble)
				{AppendComment(Adapter.GetOperatorText(Operator.EndCase));}
			DefineLabel(stEND);

			return true;
			}
		/// <summary>
		/// Emits a FOR loop. When the version flag is set it hands off to GenerateImprovedForLoop.
		/// Otherwise it tests the condition at the top of every pass, jumps to the end label when
		/// the loop should stop, and jumps back to the top after stepping the counter.
		/// </summary>
		public bool Generate(IForStatement forloop)
			{
			string stFor = Adapter.GetOperatorText(Operator.For);
			string stEndFor = Adapter.GetOperatorText(Operator.EndFor);

			if (m_bDisassemble)
				{
				string stBy = forloop.By != null ? forloop.By.ToString() : "1";
				string s = string.Format("{0} {1} TO {2} BY {3} DO", stFor, forloop.CounterStart.ToString(), forloop.UpperBound.ToString(), stBy);
				AppendComment(s);
				}

			if (_bVersionGreaterEqualV352100)
				{
				return GenerateImprovedForLoop(forloop, stFor, stEndFor);
				}
			XMMRegister xmmResult = AdapterGenerate(forloop.CounterStart);
			FreeLeftOverRegister(xmmResult);

			string stENDFOR = Adapter.MakeUniqueLabel(stEndFor);
			string stFORCNT = Adapter.MakeUniqueLabel(stFor+"__COUNT");
			string stFORCON = DefineLabel(Adapter.MakeUniqueLabel(stFor));

			m_cpu.DefineBreakpoint(forloop.Condition);
			GenerateConditionalJump(forloop.Condition, stENDFOR, true);

			// The exit and continue targets are saved and restored, so that nested loops leave
			// their jumps pointing at the enclosing loop again.
			string stOldLEAVEJumpLabel = m_stExitLabel;
			m_stExitLabel = stENDFOR;
			string stOldCONTINUEJumpLabel = m_stContinueLabel;
			m_stContinueLabel = stFORCNT;
			AdapterGenerate(forloop.Controlled);
			m_stExitLabel = stOldLEAVEJumpLabel;
			m_stContinueLabel = stOldCONTINUEJumpLabel;

			// The continue target is placed before the counter step, so a continue still advances
			// the counter.
			DefineLabel(stFORCNT); 

			if (forloop.By!=null)
				{m_cpu.DefineBreakpoint(forloop.By);}
			xmmResult = AdapterGenerate(forloop.Counter);
			FreeLeftOverRegister(xmmResult);
			GenerateJump(stFORCON);
			DefineLabel(stENDFOR); 
			if (m_bDisassemble) {AppendComment(stEndFor);}
			return true;
			}

		/// <summary>
		/// Places the condition at the bottom of the loop. A single jump first enters the test, and
		/// each later pass costs one conditional jump back to the body. With zero iterations, the
		/// code jumps to stFORBD, the test fails and control falls through to stENDFOR.
		/// </summary>
		private bool GenerateImprovedForLoop(IForStatement forloop, string stFor, string stEndFor)
			{
			XMMRegister xmmResult = AdapterGenerate(forloop.CounterStart);
			FreeLeftOverRegister(xmmResult);

			string stENDFOR = Adapter.MakeUniqueLabel(stEndFor);
			string stFORCNT = Adapter.MakeUniqueLabel(stFor+"__COUNT");
			// Same base text as stFORCNT, but MakeUniqueLabel gives the two labels different
			// names. This one marks the start of the body.
			string stFORCON = Adapter.MakeUniqueLabel(stFor+"__COUNT");
			string stFORBD = Adapter.MakeUniqueLabel(stFor);

			GenerateJump(stFORBD);
			DefineLabel(stFORCON);

			string stOldLEAVEJumpLabel = m_stExitLabel;
			m_stExitLabel = stENDFOR;
			string stOldCONTINUEJumpLabel = m_stContinueLabel;
			m_stContinueLabel = stFORCNT;
			AdapterGenerate(forloop.Controlled);
			m_stExitLabel = stOldLEAVEJumpLabel;
			m_stContinueLabel = stOldCONTINUEJumpLabel;

			DefineLabel(stFORCNT);
			if (forloop.By!=null)
				{m_cpu.DefineBreakpoint(forloop.By);}
			xmmResult = AdapterGenerate(forloop.Counter);
			FreeLeftOverRegister(xmmResult);

			DefineLabel(stFORBD);

			m_cpu.DefineBreakpoint(forloop.Condition);
			// Here the target is the body label and the flag is false, so a passing condition
			// loops back. The older form passes true and targets the end label.
			GenerateConditionalJump(forloop.Condition, stFORCON, false);
			DefineLabel(stENDFOR);
			if (m_bDisassemble) {AppendComment(stEndFor);}
			return true;
			}

		/// <summary>
		/// For non-scalar types it copies memory: the rvalue address moves into ESI and the lvalue
		/// address into EDI. For scalars the rvalue is computed first and the lvalue code stores
		/// it.
		/// </summary>
		public bool Generate(IAssignmentExpression assign)
			{
			if (m_bDisassemble)
				{
				string s = assign.ToString();
				AppendComment(s);
				}

			TypeClass lType = assign.LValue.Type.Class;
			XMMRegister xmmResult = null;
			if (!Adapter.IsScalar(lType))
				{
				AdapterGenerate(assign.RValue);
				m_cpu.UseReg(Register.ESI);
				m_cpu.CodeMove(Register.ESI, Register.EAX);
				AdapterGenerate(assign.LValue);
				m_cpu.UseReg(Register.EDI);
				m_cpu.CodeMove(Register.EDI, Register.EAX);
				uint uSourceSize = (uint)assign.RValue.Type.DeRefType.Size(Scope);
				uint uCopySize = (uint)assign.LValue.Type.DeRefType.Size(Scope);
				// Copies the smaller of the two dereferenced sizes. For example, a 12-byte source
				// and an 8-byte target copy 8 bytes, so the write never runs past the destination.
				if (uSourceSize <= uCopySize) { uCopySize = uSourceSize; }
				m_cpu.CodeMemcopy(Register.EDI, Register.ESI, uCopySize, lType);
				m_cpu.FreeReg(Register.EDI);
				m_cpu.FreeReg(Register.ESI);
				}
			else
				{
				bool bStatement = false;
				// Whether this assignment is a statement is captured before the rvalue is
				// generated, and then pushed as an attribute around the lvalue generation.
				if (bVersionGreaterEqualV34100) { bStatement = IsStatement(); }
				xmmResult = AdapterGenerate(assign.RValue, false);
				if (bVersionGreaterEqualV34100) { PushAttributes(bStatement); }
				// Under SSE2, the lvalue code finds the value to store in the XMM register
				// recorded on TopOfStack.
				if (m_bSSE2) { TopOfStack.XMMRegister = xmmResult; }
				Adapter.Generate(assign.LValue);
				if (bVersionGreaterEqualV34100) { PopAttributes(); }
				}
			if (m_bSSE2) { TopOfStack.XMMRegister = xmmResult; }
			return true;
			}

		/// <summary>
		/// Generates a real operation on the x87 FPU by evaluating the operands and then calling
		/// CodeFPUOp. It returns false, after an assertion, when there is no FPU or the operator is
		/// not supported.
		/// </summary>
		private bool GenerateFPUOp(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
			{
			if (!m_bFPU)
				{ DebugAssert(false, "Unsupported real operation"); return false; }

			_IOperatorExpression myop = (_IOperatorExpression)op;
			int cnt = myop._OperandsList.Count;
			switch(op.Code)
				{
				case Operator.SquareRoot:
				case Operator.Negate:
				case Operator.Sintrigfunction:
				case Operator.Costrigfunction:
					DebugAssert(cnt == 1, "Only 1 operand expected");
					AdapterGenerate(myop._OperandsList[0]);
					m_cpu.CodeFPUOp(op.Code, false);
					break;
				case Operator.Add:
				case Operator.Multiply:
				case Operator.Subtract:
				case Operator.Divide:
				case Operator.Minimum:
				case Operator.Maximum:
				case Operator.AddFunction:
				case Operator.MultiplyFunction:
				case Operator.SubtractFunction:
				case Operator.DivideFunction:
					DebugAssert(cnt == 2, "2 operands expected");
					bool bReverse = false;
					// The deeper operand is evaluated first. For example, depths [1,3] evaluate
					// operand 1 first and set bReverse, so CodeFPUOp knows the operands are in
					// swapped order.
					if (anNestingDepths[0] > anNestingDepths[1])
						{
						AdapterGenerate(myop._OperandsList[0]);
						AdapterGenerate(myop._OperandsList[1]);
						}
					else
						{
						AdapterGenerate(myop._OperandsList[1]);
						AdapterGenerate(myop._OperandsList[0]);
						bReverse = true;
						}
					m_cpu.CodeFPUOp(op.Code, bReverse);
					break;
					
				// Evaluates operand 0 times operand 1, then adds operand 2. Three operands are
				// expected.
				case Operator.Power:
					AdapterGenerate(myop._OperandsList[0]);
					AdapterGenerate(myop._OperandsList[1]);
					m_cpu.CodeFPUOp(Operator.Multiply, false);
					AdapterGenerate(myop._OperandsList[2]);
					m_cpu.CodeFPUOp(Operator.Add, false);
					break;
					
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.GreaterEqual:
				case Operator.Greater:
				case Operator.LessEqual:
				case Operator.Less:
				case Operator.LessThan:
				case Operator.GreaterThan:
				case Operator.LessThanOrEqual:
				case Operator.GreaterThanOrEqual:
				case Operator.EqualTo:
				case Operator.NotEqualTo:
					DebugAssert(cnt == 2, "2 operands expected");

					// By default, the operand order and the condition mapping both follow the
					// nesting depths.
					bool bReversed = anNestingDepths[0] > anNestingDepths[1];
					// Under this flag, Less-type operators always take the source-order path with
					// mirrored conditions, and Greater-type operators always take the swapped
					// path.
					if (bVersionGreaterEqualV35700)
						{
						switch(op.Code)
							{
							case Operator.Less:
							case Operator.LessEqual:
							case Operator.LessThan:
							case Operator.LessThanOrEqual:
								bReversed = true;
								break;
							case Operator.Greater:
							case Operator.GreaterEqual:
							case Operator.GreaterThan:
							case Operator.GreaterThanOrEqual:
								bReversed = false;
								break;
							}
						}
						
					Condition cond = Condition.VOID;
					if (bReversed)
						{
						// In source order the comparison sees the operands mirrored, so Less maps
						// to GT_UNSIGNED, LessEqual to GE_UNSIGNED, and so on. Equality keeps its
						// meaning either way.
						AdapterGenerate(myop._OperandsList[0]);
						AdapterGenerate(myop._OperandsList[1]);
						switch(op.Code)
							{
							case Operator.Equal:
							case Operator.EqualTo:
								cond = Condition.EQ;
								break;
							case Operator.NotEqual:
							case Operator.NotEqualTo:
								cond = Condition.NE;
								break;
							case Operator.Less:
							case Operator.LessThan:
								cond = Condition.GT_UNSIGNED;
								break;
							case Operator.LessEqual:
							case Operator.LessThanOrEqual:
								cond = Condition.GE_UNSIGNED;
								break;
							case Operator.Greater:
							case Operator.GreaterThan:
								cond = Condition.LT_UNSIGNED;
								break;
							case Operator.GreaterEqual:
							case Operator.GreaterThanOrEqual:
								cond = Condition.LE_UNSIGNED;
								break;
							default:
								DebugAssert(false, "Illegal Operator");
								break;
							}
						}
					else
						{
						AdapterGenerate(myop._OperandsList[1]);
						AdapterGenerate(myop._OperandsList[0]);
						cond = m_cpu.TranslateCondition(op.Code, false);
						}
					m_cpu.CodeFPUOp(op.Code, false);
					// Unless the jump optimisation applies, the result is materialised as 0/1 in
					// AL. With the optimisation, the condition is stored for the consuming jump.
					// Under the 3.5.7 flag, AL is always set.
					if (!GetOptimizeJump(op)|| bVersionGreaterEqualV35700)
						{
						m_cpu.CodeSetcc(cond, Register.AL, bVersionGreaterEqualV35700);
						}
					else { SetCondition(op, cond); }
					break;
					
				default:
					DebugAssert(false, "Unsupported real operation"); return false;
				}
			
			return true;
			}

		/// <summary>
		/// Generates a real operation with the SSE2 unit and leaves the result XMM register on
		/// TopOfStack for the consumer. Comparisons free both registers, because their result lives
		/// in AL or in a stored condition.
		/// </summary>
		private bool GenerateSSE2Op(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
			{
			_IOperatorExpression myop = (_IOperatorExpression)op;
			DebugAssert(m_bSSE2, "Unsupported real operation");
			TypeClass lType = myop._OperandsList[0].Type.DeRefType.Class;
			DebugAssert(Adapter.IsReal(lType), "Invalid real operation");

			// When GenerateSSE2RegMemOp succeeds it has produced all the code, and the
			// register-register path is skipped.
			if (GenerateSSE2RegMemOp(op, tcOperator)) { return true; }
			XMMRegister xmmResult = null;

			int cnt = myop._OperandsList.Count;
			switch(op.Code)
				{
				case Operator.Negate: 
					DebugAssert(cnt == 1, "Only 1 operand expected");
					xmmResult = AdapterGenerate(myop._OperandsList[0]);
					// Negation passes the same register as both source and destination.
					m_SSE2Unit.CodeRROp(op.Code, lType, xmmResult, xmmResult);
					TopOfStack.XMMRegister = xmmResult; 
					break;
				case Operator.Add: case Operator.Multiply: case Operator.Subtract: case Operator.Divide: case Operator.Minimum:
				case Operator.Maximum: case Operator.AddFunction: case Operator.MultiplyFunction: case Operator.SubtractFunction: case Operator.DivideFunction:
					DebugAssert(cnt == 2, "2 operands expected");
					XMMRegister xmmFirst = null, xmmSecond = null;
					if (anNestingDepths[0] > anNestingDepths[1])
						{
						xmmFirst = AdapterGenerate(myop._OperandsList[0]);
						xmmSecond = AdapterGenerate(myop._OperandsList[1]);
						}
					else
						{
						xmmSecond = AdapterGenerate(myop._OperandsList[1]);
						xmmFirst = AdapterGenerate(myop._OperandsList[0]);
						}
					// The result lands in xmmFirst, so only xmmSecond is released. The operand
					// that was evaluated first depends on the nesting depths, as in the FPU path.
					m_SSE2Unit.CodeRROp(op.Code, lType, xmmFirst, xmmSecond);
					m_SSE2Unit.FreeRegister(xmmSecond); 
					TopOfStack.XMMRegister = xmmFirst;
					break;
					
				case Operator.Power:
					XMMRegister xmmPBase = AdapterGenerate(myop._OperandsList[0]);
					XMMRegister xmmPExp = AdapterGenerate(myop._OperandsList[1]);
					m_SSE2Unit.CodeRROp(Operator.Multiply, lType, xmmPBase, xmmPExp);
					m_SSE2Unit.FreeRegister(xmmPExp);
					XMMRegister xmmPOff = AdapterGenerate(myop._OperandsList[2]);
					m_SSE2Unit.CodeRROp(Operator.Add, lType, xmmPBase, xmmPOff);
					m_SSE2Unit.FreeRegister(xmmPOff);
					TopOfStack.XMMRegister = xmmPBase;
					break;

				case Operator.Equal: case Operator.NotEqual: case Operator.GreaterEqual:
				case Operator.Greater: case Operator.LessEqual: case Operator.Less:
				case Operator.LessThan: case Operator.GreaterThan: case Operator.LessThanOrEqual:
				case Operator.GreaterThanOrEqual: case Operator.EqualTo: case Operator.NotEqualTo:
					DebugAssert(cnt == 2, "2 operands expected");
					XMMRegister xmmFirstC = null;
					XMMRegister xmmResultC = null;
					if (anNestingDepths[0] > anNestingDepths[1])
						{
						xmmFirstC = AdapterGenerate(myop._OperandsList[0]);
						xmmResultC = AdapterGenerate(myop._OperandsList[1]);
						}
					else
						{
						xmmResultC = AdapterGenerate(myop._OperandsList[1]);
						xmmFirstC = AdapterGenerate(myop._OperandsList[0]);
						}

					Operator opCode = op.Code;
					// Under this flag, Less and LessEqual are rewritten as Greater and
					// GreaterEqual with the operands swapped. For example, a<b is evaluated as
					// b>a, so only greater-type conditions have to be translated.
					if (bVersionGreaterEqualV35700)
						{
						switch (op.Code)
							{
							case Operator.Less: case Operator.LessThan:
								opCode = Operator.Greater;
								XMMRegister xmmTemp = xmmFirstC;
								xmmFirstC = xmmResultC;
								xmmResultC = xmmTemp;
								break;
							case Operator.LessEqual: case Operator.LessThanOrEqual:
								opCode = Operator.GreaterEqual;
								xmmTemp = xmmFirstC;
								xmmFirstC = xmmResultC;
								xmmResultC = xmmTemp;
								break;
							default:
								break;
							}
						}
					m_SSE2Unit.CodeRROp(op.Code, lType, xmmFirstC, xmmResultC);
					// The condition is taken from the possibly rewritten opCode, so it matches the
					// swapped register order.
					Condition cond = m_cpu.TranslateCondition(opCode, false);
					if (!GetOptimizeJump(op) || bVersionGreaterEqualV35700)
						{
						m_cpu.CodeSetcc(cond, Register.AL, bVersionGreaterEqualV35700);
						}
					else { SetCondition(op, cond); }
					m_SSE2Unit.FreeRegister(xmmFirstC);
					m_SSE2Unit.FreeRegister(xmmResultC);
					break;
				
				case Operator.SquareRoot: case Operator.Sintrigfunction: case Operator.Costrigfunction:
					DebugAssert(cnt == 1, "Only 1 operand expected");
					xmmResult = AdapterGenerate(myop._OperandsList[0]);
					// These operations take one source operand, so null is passed as the second
					// register and the result stays in xmmResult.
					m_SSE2Unit.CodeRROp(op.Code, lType, xmmResult, null);
					TopOfStack.XMMRegister = xmmResult;
					break;
								
				default: DebugAssert(false, "Unsupported real operation"); return false;
				}
			
			return true;
			}
		}
	#endregion
}
