using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
	/// <summary>What the compiled code and its jump entries ask of a version's CPU.</summary>
	public interface ICPUx86_64
	{
		/// <summary>The bytes a breakpoint takes.</summary>
		int BPLength { get; }

		void Assert(bool bCondition, string stMessage);

		void AppendNops(int nSizeBytes);

		/// <summary>The bytes of a jump on the condition over nDistance bytes; a long jump where bForce32 is set.</summary>
		byte[] MakeJump(Condition condition, int nDistance, bool bForce32);
	}

	/// <summary>One entry of compiled code: an instruction, a jump, a string or an error text.</summary>
	public interface ICompiledCodeEntry
	{
		uint CodeSize { get; }

		void WriteCode(BinaryWriter bw);

		bool Disassemble(uint uiStartAddress, StringBuilder sb);

		void AddRelocations(RelocationList rl, int nCurrentOffset);

		void AddBreakpointSuccessors(int nCurrentOffset, int nSuccessorOffset, ICompilerVersionManager6 compilerVersionMgr);

		bool IsInstruction();

		bool IsNOP { get; }

		IBreakpoint Breakpoint { get; set; }

		bool IsBranch();
	}

	/// <summary>The storage versions of the generator's stored objects.</summary>
	internal static class Versions
	{
		public const string V3_4_2_0 = "3.4.2.0";
	}
}
