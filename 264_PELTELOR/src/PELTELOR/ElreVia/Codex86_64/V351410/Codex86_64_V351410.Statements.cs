/*
 * Emits x86-64 code for statement nodes and decides which operators become calls to runtime helper
 * functions. Each Generate method first writes a disassembly comment when that mode is on.
 * Sub-expressions go to Adapter.Generate inside a PushAttributes/PopAttributes pair, and the
 * result register is read from TopOfStack before the frame is popped. Assignments evaluate the
 * right side first, then either copy memory for non-scalar types or pass the value register down
 * into the left-side generation for scalars. NeedsExternalFunctionCall maps tick operators and
 * real math operators to helper names chosen by operand width.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64.V351410
{
	/// <summary>
	/// Class <b>Codex86_64_V351410</b>: ELREVIA Codegenerator for 64-Bit Intel platforms,
	/// Version 3.5.14.10 and higher.
	/// </summary>
	public partial class Codex86_64_V351410 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10,
		ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5,
		ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler2,
		IDisassembler, ISubroutineCodegenerator
	{
		/// <summary>
		/// StatementMethods
		/// </summary>
		#region Statement

		/// <summary>
		/// <see cref="ICodegenerator.Generate(IAssignmentExpression)"/>
		/// </summary>
		public bool Generate(IAssignmentExpression assign)
		{
			if (m_bDisassemble)
			{
				string comment = assign.ToString();
				AppendComment(comment);
			}

			TypeClass t = assign.LValue.Type.Class;
			Register reg = null;
			Register regDest = null;
			// Read before any push, so it reflects the caller's frame; when set, only the right
			// side is generated and its register is returned.
			bool rvalueonly = TopOfStack.RValueOnly;

			if (!Adapter.IsScalar(t))
			{
				PushAttributes();	//cleared all.
				Adapter.Generate(assign.RValue);
				// The register has to be taken before PopAttributes, which discards the frame that
				// holds it.
				reg = TopOfStack.Register;
				PopAttributes();
				if (!rvalueonly)
				{
					PushAttributes();
					Adapter.Generate(assign.LValue);
					regDest = TopOfStack.Register;
					PopAttributes();
					// The copy length is the smaller of the two pointed-to sizes: a source of 8
					// bytes and a destination of 16 copies 8, and a source of 16 and a destination
					// of 8 also copies 8.
					uint from = (uint)(assign.RValue.Type).DeRefType.Size(Scope);
					uint to = (uint)(assign.LValue.Type).DeRefType.Size(Scope);

					//destination larger than source
					if (from <= to) to = from;

					m_cpu.CodeMemcopy(reg, regDest, to, t);
					// Only the destination register is freed; the source register stays in reg and
					// reaches the caller through TopOfStack.
					m_cpu.FreeRegister(regDest);
				}
			}
			else
			{
				bool bStatement = this.IsStatement();

				PushAttributes();
				Adapter.Generate(assign.RValue);
				reg = TopOfStack.Register;
				PopAttributes();

				if (!rvalueonly)
				{
					// For scalars the value register and the statement flag are pushed into the
					// frame, so the store happens while the left side is generated rather than
					// through a separate copy here.
					PushAttributes(reg, bStatement);
					Adapter.Generate(assign.LValue);
					PopAttributes();
				}
			}
			// Both branches return the right-side register, so an assignment can also serve as an
			// expression value.
			TopOfStack.Register = reg;
			return true;
		}

		/// <summary>
		/// <see cref="ICodegenerator.Generate(IJumpStatement)"/>
		/// </summary>
		public bool Generate(IJumpStatement gotost)
		{
			if (m_bDisassemble)
			{
				AppendComment(gotost.ToString());
			}
			if (gotost.Condition == null)
			{
				//code jump
				m_cpu.CodeJump(gotost.Label);
			}
			else
			{
				GenerateConditionalJump(gotost.Condition, gotost.Label, false);
			}
			return true;
		}

		/// <summary>
		/// <see cref="ICodegenerator.Generate(ILabelStatement)"/>
		/// </summary>
		public bool Generate(ILabelStatement label)
		{
			//define label
			m_cpu.DefineLabel(label.Text);
			return true;
		}

		/// <summary>
		/// <see cref="ICodegenerator.Generate(ICommentStatement)"/>
		/// </summary>
		public bool Generate(ICommentStatement comment)
		{
			if (m_bDisassemble)
			{
				// The comment text is wrapped in (* and *) before it is emitted.
				string strComment = "(*" + comment.Text + "*)";
				AppendComment(strComment);
			}
			return true;
		}

		/// <summary>
		/// <see cref="ICodegenerator.Generate(IPragmaStatement)"/>
		/// </summary>
		public bool Generate(IPragmaStatement pragma)
		{
			return true;
		}

		/// <summary>
		/// <see cref="ICodegenerator.Generate(IExpressionStatement)"/>
		/// </summary>
		public bool Generate(IExpressionStatement expstat)
		{
			// at statement level FPU stack must be empty
			m_cpu.CheckRegisterManager();
			PushAttributes(true);	//cleared all
			Adapter.Generate(expstat.Expr);
			// Whatever register the expression left is released, because a statement discards its
			// value.
			FreeLeftOverRegister();
			PopAttributes();
			m_cpu.CheckRegisterManager();

			if (m_cpu.FPUEntries > 0)
			{
				// Exactly one FPU entry is popped, so if more than one was left the following
				// assertion fails.
				m_cpu.CodePopFPUEntry();
				// can pe a lack of caller/called: still entries in FPU stack
				// if a call can be made from an action - the compiler doesn't
				// warn against this - the code gets useless since the FPU stack gets
				// not cleared, furthtermore the action called function doesn't make
				// the correct return
				Assert(m_cpu.FPUEntries == 0, "FPU stack not clear");
			}
			return true;
		}
		#endregion

		/// <summary>
		/// GenericMethods
		/// </summary>
		#region Generic

		/// <summary>
		/// <see cref="ICodegenerator.NeedsExternalFunctionCall(IOperatorExpression, ICompiledType, ref string,ref TypeClass)"/>
		/// </summary>
		public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type,
			ref string stFunctionName, ref TypeClass tcWithType)
		{
			// Reset to ANY on every call, and no path below changes it.
			tcWithType = TypeClass.ANY;
			if (op.Code == Operator.Assignment)
				return false;

			if (op.Code == Operator.TypeOf)
			{
				// With m_bLTick set, TypeOf is handled without a helper; otherwise it uses the
				// ltime helper like LTick.
				if (m_bLTick) return false;
				stFunctionName = CGConstants.get_ltime;
				return true;
			}
			if (op.Code == Operator.Tick)
			{
				stFunctionName = CGConstants.get_time;
				return true;
			}
			if (op.Code == Operator.LTick)
			{
				stFunctionName = CGConstants.get_ltime;
				return true;
			}

			// The helper width comes from the first operand's dereferenced type: LREAL selects the
			// 64-bit helper and any other real class selects the 32-bit one.
			TypeClass tc = op.Operands[0].Type.DeRefType.Class;
			bool bReal = Adapter.IsReal(tc);
			bool bReal64 = tc == TypeClass.LREAL;
			if (bReal)
			{
				switch (op.Code)
				{
				case Operator.Trunc:
					if (bReal64)
						stFunctionName = CGConstants.real64_trunc;
					else
						stFunctionName = CGConstants.real32_trunc;
					return true;
				case Operator.Tan:
					if (bReal64)
						stFunctionName = CGConstants.real64_tan;
					else
						stFunctionName = CGConstants.real32_tan;
					return true;
				case Operator.Arctan:
					if (bReal64)
						stFunctionName = CGConstants.real64_atan;
					else
						stFunctionName = CGConstants.real32_atan;
					return true;
				case Operator.Arcsin:
					if (bReal64)
						stFunctionName = CGConstants.real64_asin;
					else
						stFunctionName = CGConstants.real32_asin;
					return true;
				case Operator.Arccos:
					if (bReal64)
						stFunctionName = CGConstants.real64_acos;
					else
						stFunctionName = CGConstants.real32_acos;
					return true;
				case Operator.NaturalLog:
					if (bReal64)
						stFunctionName = CGConstants.real64_ln;
					else
						stFunctionName = CGConstants.real32_ln;
					return true;
				case Operator.Logarithm:
					if (bReal64)
						stFunctionName = CGConstants.real64_log;
					else
						stFunctionName = CGConstants.real32_log;
					return true;
				case Operator.NaturalExp:
					if (bReal64)
						stFunctionName = CGConstants.real64_exp;
					else
						stFunctionName = CGConstants.real32_exp;
					return true;
				case Operator.Power:
					if (bReal64)
						stFunctionName = CGConstants.real64_expt;
					else
						stFunctionName = CGConstants.real32_expt;
					return true;
				}
			}
			// Non-real operands and real operators not listed stay inline, and stFunctionName is
			// left unchanged.
			return false;
		}

		#endregion
	}
}
