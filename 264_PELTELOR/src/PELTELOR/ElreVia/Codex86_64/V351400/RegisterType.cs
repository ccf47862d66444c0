namespace PELTELOR.ElreVia.Codex86_64.V351400
{
	/// <summary>
	/// What a register of the generator holds: a general-purpose value, a scalar in an XMM register, or a vector in an
	/// XMM (SSE, 128 bit) or YMM (AVX, 256 bit) register. The XMM registers stand once per kind in the register manager.
	/// </summary>
	public enum RegisterType
	{
		None,
		GP,
		SCALAR_XMM,
		VECTOR_XMM,
		VECTOR_YMM
	}
}
