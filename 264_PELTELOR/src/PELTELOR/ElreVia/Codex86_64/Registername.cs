namespace PELTELOR.ElreVia.Codex86_64
{
	/// <summary>
	/// The x86-64 general registers by their encoding number (the low three bits go into ModRM, the high bit into
	/// REX), and XMM for a vector register, whose number a register keeps apart.
	/// </summary>
	public enum Registername : byte
	{
		RAX, RCX, RDX, RBX, RSP, RBP, RSI, RDI,
		R8, R9, R10, R11, R12, R13, R14, R15,
		XMM,
		NONE = byte.MaxValue
	}
}
