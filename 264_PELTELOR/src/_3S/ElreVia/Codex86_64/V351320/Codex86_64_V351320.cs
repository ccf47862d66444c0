using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Codex86_64.V351400;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Codex86_64.V351320
{
	public partial class Codex86_64_V351320 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler2, IDisassembler, ISubroutineCodegenerator
	{
		/// <summary>
		/// Generates code for an assignment and sets the ResultRegister to the value assigned.
		/// </summary>
		/// <param name="assign">The assignment expression.</param>
		/// <returns>true, if code could be generated, false, otherwise.</returns>
		public bool Generate(IAssignmentExpression assign)
		{
			if (m_bDisassemble)
			{
				string stComment = assign.ToString();
				AppendComment(stComment);
			}
			TypeClass tc = assign.LValue.Type.Class;
			Register reg = null;
			Register regRValue = null;
			// Read before any PushAttributes call, because the pushes below replace TopOfStack and
			// the flag must come from the caller's context.
			bool bIsRValueOnly = TopOfStack.RValueOnly;
			if (!Adapter.IsScalar(tc))
			{
				// non-scalar assignment
				PushAttributes();
				Adapter.Generate(assign.RValue);
				reg = TopOfStack.Register;
				PopAttributes();
				// When only the value is needed, the copy is skipped and reg alone is returned.
				if (!bIsRValueOnly)
				{
					PushAttributes();
					Adapter.Generate(assign.LValue);
					// Despite its name, this register holds the result of generating the LValue.
					// It is freed after the copy, while reg stays as the expression result.
					regRValue = TopOfStack.Register;
					PopAttributes();
					// Only as many bytes as the smaller of the two dereferenced types are copied.
					// For example, a 10-byte RValue into an 8-byte LValue copies 8 bytes, and a
					// 6-byte RValue into an 8-byte LValue copies 6.
					uint uiRight = (uint)assign.RValue.Type.DeRefType.Size(Scope);
					uint uiLeft = (uint)assign.LValue.Type.DeRefType.Size(Scope);
					if (uiRight <= uiLeft)
						uiLeft = uiRight;
					m_cpu.CodeMemcopy(reg, regRValue, uiLeft, tc);
					m_cpu.FreeRegister(regRValue);
				}
			}
			else
			{
				// scalar assignment
				bool bIsStatement = IsStatement();
				PushAttributes();
				Adapter.Generate(assign.RValue);
				reg = TopOfStack.Register;
				PopAttributes();
				if (!bIsRValueOnly)
				{
					// If an assignment is used as expression, we must load the result in a new register 
					// otherwise it will be overwritten with the next expression.
					PushAttributes(reg, bIsStatement);
					Adapter.Generate(assign.LValue);
					PopAttributes();
				}
			}
			// In both branches the assignment yields the RValue register, so an enclosing
			// expression can use the assigned value.
			TopOfStack.Register = reg;
			return true;
		}

		/// <summary>
		/// Generates code for unconditional and conditional jumps.
		/// </summary>
		/// <param name="gotost">Is the goto-statement.</param>
		/// <returns><code>true</code> if code could be generated; otherwise, <code>false</code>.</returns>
		public bool Generate(IJumpStatement gotost)
		{
			if (m_bDisassemble)
			{
				AppendComment(gotost.ToString());
			}
			// A jump without a condition is always emitted as an unconditional jump to the label.
			if (gotost.Condition == null)
				m_cpu.CodeJump(gotost.Label);
			else
				GenerateConditionalJump(gotost.Condition, gotost.Label, false);
			return true;
		}

		/// <summary>
		/// Generates code for a label statement.
		/// </summary>
		/// <param name="label">is the label statement.</param>
		/// <returns><code>true</code> if code could be generated; otherwise, <code>false</code>.</returns>
		public bool Generate(ILabelStatement label)
		{
			// The label is bound to the current code position, so later jumps to this text land
			// here.
			m_cpu.DefineLabel(label.Text);
			return true;
		}

		/// <summary>
		/// Generates code for a comment statement.
		/// </summary>
		/// <param name="comment">is the comment statement.</param>
		/// <returns><code>true</code> if code could be generated; otherwise, <code>false</code>.</returns>
		public bool Generate(ICommentStatement comment)
		{
			if (m_bDisassemble)
			{
				// The text is wrapped in (* *) so the disassembly listing shows it as a source
				// comment.
				AppendComment(@"(*" + comment.Text + @"*)");
			}
			return true;
		}

		/// <summary>
		/// Generates code for a pragma statement.
		/// </summary>
		/// <param name="pragma">is the pragma statement.</param>
		/// <returns><code>true</code> if code could be generated; otherwise, <code>false</code>.</returns>
		public bool Generate(IPragmaStatement pragma)
		{
			// just for info or special emulations
			return true;
		}

		/// <summary>
		/// Generates code for an expression statement; an expression which is used as statement.
		/// </summary>
		/// <param name="expstat">is the expression statement.</param>
		/// <returns><code>true</code> if code could be generated; otherwise, <code>false</code>.</returns>
		/// <remarks>This one differs from the expression one with setting <c>TopOfStack.IsStatement</c> to true.</remarks>
		public bool Generate(IExpressionStatement expstat)
		{
			// The register manager is checked before and after, so registers left allocated by the
			// expression are caught here.
			m_cpu.CheckRegisterManager();
			PushAttributes(true);
			Adapter.Generate(expstat.Expr);
			// A statement's value is discarded, so any register the expression left behind is
			// released before the attributes are popped.
			FreeLeftOverRegister();
			PopAttributes();
			m_cpu.CheckRegisterManager();
			// Add FPU stack check (if last FPU maneuvre was not cleaned up (CodePopFPUEntry has not been called in all exit points of expression))
			if (m_cpu.FPUEntries > 0)
			{
				// Only one entry is popped. If more than one remained, the assertion below fires.
				m_cpu.CodePopFPUEntry();
				Assert(m_cpu.FPUEntries == 0, "FPU stack not clear");
			}
			return true;
		}

		/// <summary>
		/// Determines whether an operator expression must be converted to an external function call to generate code for it.
		/// </summary>
		/// <param name="op">The operator expression.</param>
		/// <param name="type">The type of the left/ unary operand of the operator expression as it is supported on this target.</param>
		/// <param name="stFunctionName">The ElreVia library function.</param>
		/// <param name="tcWithType"> If converted to a function call with a left/ unary operand of type with this type class.</param>
		/// <returns>true, if function call is necessary.</returns>
		/// <remarks>The type returned here is intended for calculation of the result type of the function call. <br/>
		/// The argument given in is the type that is supported on this target.<br/>
		/// So, it must be compared to the real type of the operator expression to decice which type must be emulated. <br/>
		/// On ix86, this emulation may be e.g. nessecary for an operator expression LREAL is also supported as REAL even if the type in the operator expression is LREAL, 
		/// what will cause this method to return true. If then the application is compiled with this target selected, code generation for that expression will return a function 
		/// call to this external function. If the application is e.g. compiled for LREAL target, this method will return false for the same expression.</remarks>
		public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType)
		{
			// Reset on every path. No branch shown sets it to anything else, so callers always get
			// Unknown.
			tcWithType = TypeClass.Unknown;
			// Exception for methods like TON: => VAR XXX and Exceptions for SFC.StepTime :=> ltime and SFC.TonTime and SFC.TnextTime: :=>time
			if (op.Code == Operator.ColonEquals)
				return false;
			if (op.Code == Operator.SFC_MultiTime)
			{
				// v3.5.6.50 no exception for native SFC timers
				if (m_bLTick)
					return false;
				stFunctionName = CGConstants.get_ltime;
				return true;
			}
			if (op.Code == Operator.SFC_MultiTimeDT)
			{
				stFunctionName = CGConstants.get_time;
				return true;
			}
			if (op.Code == Operator.SFC_MultiTimeTOD)
			{
				stFunctionName = CGConstants.get_ltime;
				return true;
			}
			// Only the first operand's dereferenced type decides. For a binary operator this is
			// the left operand.
			TypeClass tc = op.Operands[0].Type.DeRefType.Class; // unary or rvalue
			// tc is the type on which the the operation will actually proceed 
			bool bIsReal = Adapter.IsReal(tc);
			// Only LReal selects the 64-bit functions. Every other real class uses the 32-bit
			// ones.
			bool bIs64Bit = (tc == TypeClass.LReal);
			if (bIsReal)
			{
				// something like DivReal (int x, real y) has to be done 
				// with the emulation as well, but gives the same result
				switch (op.Code)
				{
					case Operator.Trunc:
						stFunctionName = bIs64Bit ? CGConstants.real64_trunc : CGConstants.real32_trunc;
						break;
					case Operator.Tan:
						stFunctionName = bIs64Bit ? CGConstants.real64_tan : CGConstants.real32_tan;
						break;
					case Operator.Actan:
						stFunctionName = bIs64Bit ? CGConstants.real64_atan : CGConstants.real32_atan;
						break;
					case Operator.Arc:
						stFunctionName = bIs64Bit ? CGConstants.real64_asin : CGConstants.real32_asin;
						break;
					case Operator.ArcCos:
						stFunctionName = bIs64Bit ? CGConstants.real64_acos : CGConstants.real32_acos;
						break;
					case Operator.LogN:
						stFunctionName = bIs64Bit ? CGConstants.real64_ln : CGConstants.real32_ln;
						break;
					case Operator.Log:
						stFunctionName = bIs64Bit ? CGConstants.real64_log : CGConstants.real32_log;
						break;
					case Operator.Exp:
						stFunctionName = bIs64Bit ? CGConstants.real64_exp : CGConstants.real32_exp;
						break;
					case Operator.Exponentiate:
						stFunctionName = bIs64Bit ? CGConstants.real64_expt : CGConstants.real32_expt;
						break;
					// Real operators not listed here are generated inline.
					default:
						return false;
				}
				return true;
			}
			return false;
		}

	}
}
