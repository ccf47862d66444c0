namespace PELTELOR.ElreVia.Code386
{
	public enum Access : byte
	{
		Read,
		Write,
		Set,
		Reset,
		NONE = byte.MaxValue,
		// The names the x86-64 generators (264) use: no access, and the assignment of a bit.
		None = NONE, Assign = 4,
		// The names the x86-64 generator V351410 (264) uses: the upper-case ones, the unknown access and the writes of a set or reset.
		READ = Read, WRITE = Write, SET = Set, RESET = Reset, Undefined = NONE, SetWrite = 5, ResetWrite = 6,
		// The set-or-reset access of V351400 (264).
		SETRESET = 7
	}

	public enum Condition : byte
	{
		VOID = (byte)0b0,
		/// <summary>
		/// Values are the x86 condition-code nibbles used in Jcc/SETcc opcodes, e.g. EQ 0b100 gives
		/// JE short 0x74.
		/// </summary>
		EQ = (byte)0b100,
		NE = (byte)0b101,
		LT_SIGNED = (byte)0b1100,
		LT_UNSIGNED = (byte)0b0010,
		LE_SIGNED = (byte)0b1110,
		LE_UNSIGNED = (byte)0b0110,
		GT_SIGNED = (byte)0b1111,
		GT_UNSIGNED = (byte)0b0111,
		GE_SIGNED = (byte)0b1101,
		GE_UNSIGNED = (byte)0b0011,
		P = (byte)0b1010,
		NP = (byte)0b1011,
		FALSE = (byte)0b11110110,
		TRUE = (byte)0b11110111,
		// The names the other half of the generator (src/_3S) uses: zero flag, and jumps on a boolean register.
		Z = EQ,
		NZ = NE,
		ORD_EQUAL = TRUE,
		ORD_UNEQUAL = FALSE,
		RegisterZero = FALSE,
		// The names the x86-64 generator's jump entries (264) use: the unconditional jump, and no condition yet.
		UNCONDITIONALLY = VOID,
		UNDEFINED = byte.MaxValue,
		// The names the x86-64 generators (264) use: the unconditional jump, carry, parity odd.
		ALWAYS = UNCONDITIONALLY, CY = LT_UNSIGNED, PO = NP, NOT_PARITY = NP
	}
	public enum Register : byte
	{
		/// <summary>
		/// Numbering follows the x86 register encoding in ModRM and opcode fields, so values 0-7
		/// must not change.
		/// </summary>
		EAX = 0,
		ECX = 1,
		EDX = 2,
		EBX = 3,
		ESP = 4,
		EBP = 5,
		ESI = 6,
		EDI = 7,
		NONE = byte.MaxValue,
		// The names the generator's files use beside the 32-bit ones: the stack pointer and the low byte of EAX
		// (encoded as EAX).
		SP = ESP,
		AL = EAX
	}

	[System.Flags]
	public enum OperatorFlags
	{
		None = 0,
		AddWithCarry = 2,
		SubtractWithBorrow = 4,
		Reverse = 8
	}
}
