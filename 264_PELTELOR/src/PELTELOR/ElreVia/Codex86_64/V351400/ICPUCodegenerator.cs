using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64.V351400
{
	/// <summary>
	/// What the CPU asks of the generator that drives it: the floating-point units the target has, the calling
	/// convention of a signature, the frame layout and the compiler versions the code differs by. The generators of
	/// V351400 and V351320 both generate through this CPU.
	/// </summary>
	public interface ICPUCodegenerator
	{
		bool bSSE2 { get; }
		bool bFPU { get; }
		bool bAVX { get; }
		bool bAllowUnalignedVectors { get; }
		int StackDisplacement { get; }
		bool CPPCompatible(ISignature sign);
		bool CPPExternal(ISignature sign);
		bool bVersionGreaterEqualV35100 { get; }
		bool bVersionGreaterEqualV35400 { get; }
		bool bVersionGreaterEqualV35500 { get; }
		bool bVersionGreaterEqualV35600 { get; }
		bool bVersionGreaterEqualV35700 { get; }
		bool bVersionGreaterEqualV35720 { get; }
		bool bVersionGreaterEqualV35800 { get; }
		bool bVersionGreaterEqualV351400 { get; }
	}
}
