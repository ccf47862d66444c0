/*
 * Names the x86-64 general-purpose registers by their hardware numbers and tracks each register's
 * use while code is generated. A Register counts how many holders it has, and records whether it
 * was ever touched and whether it is locked. Use and Free keep that count and emit a push or pop
 * through the CPU when a general register is taken again while busy. Allocate and Deallocate
 * change the count without emitting code. Num and the REX properties give the bits that
 * instruction encoding needs.
 */
namespace PELTELOR.ElreVia.Codex86_64.V351410
{
	public enum Registername
	{
		RAX = 0,
		RCX = 1,
		RDX = 2,
		RBX = 3,
		RSP = 4,
		RBP = 5,
		RSI = 6,
		RDI = 7,
		R8 = 8,
		R9 = 9,
		R10 = 10,
		R11 = 11,
		R12 = 12,
		R13 = 13,
		R14 = 14,
		R15 = 15,
		/// <summary>
		/// Every XMM register shares this name, and its real number is stored in the Register
		/// instance instead.
		/// </summary>
		XMM = 255,
		NONE = 254,

        /// <summary>
        /// The byte-register names sit at 128 and up, so their Num is the value modulo 8 (AL 0, CL
        /// 1, DL 2, BL 3), which matches the hardware encoding of AL, CL, DL, BL.
        /// </summary>
        AL = 128,
        BL = 131,
        CL = 129,
        DL = 130,
	}

    public class Register
    {
        private int m_nUsage;
        private bool m_bEverUsed;
        private Registername m_regName = Registername.NONE;
        private CPUx86_64 m_cpu;
        /// <summary>
        /// 0xFF for a general register. For an XMM register it holds the hardware number that Num
        /// returns.
        /// </summary>
        private byte m_byXMMRegisterNumber = 255;
        private bool m_bLocked = false;

        public Register( Registername regName, CPUx86_64 cpu)
        {
            m_regName = regName;
            m_nUsage = 0;
            m_bEverUsed = false;
            m_cpu = cpu;
            m_byXMMRegisterNumber = 0xFF;
        }

        public Register( Registername regName, byte byXMMRegisterNumber, CPUx86_64 cpu)
        {
            m_regName = regName;
            m_nUsage = 0;
            m_bEverUsed = false;
            m_cpu = cpu;
            m_byXMMRegisterNumber = byXMMRegisterNumber;
        }

        public bool IsXMMReg
        {
            get { return ( m_regName == Registername.XMM ); }
        }

        /// <summary>
        /// Clears the usage count and the ever-used flag but leaves the lock in place.
        /// </summary>
        public void Reset()
        {
            m_nUsage = 0;
            m_bEverUsed = false;
        }

        //return the number of the register as it is needed for the instructions
        public byte Num
        {
            get 
            {
                if (IsXMMReg)
                    return m_byXMMRegisterNumber;
                // For example, R10 (10) gives 2. The missing high bit is supplied by a REX prefix,
                // which NeedsREX reports.
                return (byte)(((byte) m_regName ) % 8); 
            }
        }

        //same as Num-Method, but always modulo 8
        public byte NumMod8
        {
            // Only changes XMM numbers, since general numbers are already below 8. For example,
            // XMM12 gives 4.
            get { return (byte)( Num % 8 ); }
        }

        //get the register name
        public Registername Name
        {
            get 
            {
                // Asserts for XMM registers, because they all share the name XMM and differ only
                // by number.
                if (IsXMMReg)
                    m_cpu.Assert(false, "Invalid register usage");
                return m_regName;
            }
        }

        public void Lock()
        {
            m_bLocked = true;
        }

        public void Unlock()
        {
            m_bLocked = false;
        }

        public bool Locked
        {
            get {return m_bLocked;}
        }

        //Make this register used, save its old value on the stack if needed
        public bool Use()
        {
            // XMM registers never emit a save. They only count and return false.
            if (IsXMMReg) //there are always enough XMM-registers
	        {
		        m_nUsage++;
		        m_bEverUsed = true;
                return false;
	        }

            bool bNeededSaving = false;
            // A second holder pushes the current value first. For example, a usage of 1 emits a
            // push, rises to 2 and returns true.
            if (m_nUsage > 0)
            {
                m_cpu.CodePush( this );
                bNeededSaving = true;
            }

            

            m_nUsage++;
            m_bEverUsed = true;

            return bNeededSaving;
        }

        //Free this register, reload the old value from the stack if needed
        public void Free()
        {
            if( IsXMMReg )
	        {
                m_cpu.Assert(false, "Invalid register usage");
		        return;
	        }
            
            // Mirrors Use in reverse order. Going from usage 2 to 1 pops the first holder's saved
            // value back, while going from 1 to 0 emits nothing.
            if( m_nUsage > 1 )
            {
                m_cpu.CodePop( this ); 
            }
            m_nUsage--;
            m_bEverUsed = true;
        }

        /// <summary>
        /// Count-only versions of Use and Free, with no push or pop emitted.
        /// </summary>
        public void Allocate()
        {
            m_nUsage++;
            m_bEverUsed = true;
        }

        public void Deallocate()
        {
            m_nUsage--;
            m_bEverUsed = true;
        }

        public bool Used
        {
            get { return (m_nUsage > 0); }
        }

        public int Usage
        {
            get { return m_nUsage; }
        }

        public bool EverUsed
        {
            get {return m_bEverUsed;}
            set {m_bEverUsed = value;}
        }

        public bool NeedsREX
        {
            get 
            { 
                if (IsXMMReg)
                    return (m_byXMMRegisterNumber >= 8);
                // True for names numbered 8 and up, such as R9 (9), and for XMM8 and above.
                return (((byte)Name) >= 8);  
            }
        }

        public bool NeedsREXForByteAccess
        {
            get
            {
                if(IsXMMReg)
                    return false;
                // Numbers 4 to 7 (RSP, RBP, RSI, RDI) need a REX prefix for byte access, because
                // without one those encodings select AH, CH, DH and BH.
                if( ((byte) Name ) >= 4 && ((byte) Name) <= 7)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Simply mirrors EverUsed.
        /// </summary>
        public bool UpToDate
	    {
            get { return this.EverUsed; }
        }
    }
}
