/*
 * Tracks one general-purpose or XMM register for the code generator: its hardware number, how many
 * users currently hold it, whether it was ever used, a lock flag and, for vectors spread over
 * several XMM registers, the link to the next register. For general-purpose registers, Use and
 * Free nest: taking an occupied register again emits a push, and ending a nested use emits a pop.
 * Use, Allocate, Deallocate and Reset all clear the vector link and flag, so a reused register
 * carries no stale chain.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64.V351500
{
    public class Register
    {
        int m_nUsage;
        bool m_bEverUsed;
        CPUx86_64 m_cpu;
        bool m_bLocked;
        Registername m_regName = Registername.NONE;
        /// <summary>
        /// 0xFF marks a general-purpose register. XMM registers carry their number here because
        /// they all share Registername.XMM.
        /// </summary>
        byte m_byXMMRegisterNumber = 0xFF;

        public Register(Registername regName, CPUx86_64 cpu)
        {
            m_regName = regName;
            m_nUsage = 0;
            m_bEverUsed = false;
            m_cpu = cpu;
            m_byXMMRegisterNumber = 0xFF;
        }

        public Register(Registername regName, byte byXMMRegisterNumber, CPUx86_64 cpu)
        {
            m_regName = regName;
            m_nUsage = 0;
            m_bEverUsed = false;
            m_cpu = cpu;
            m_byXMMRegisterNumber = byXMMRegisterNumber;
        }
        
        public bool IsXMMReg
        {
            get
            {
                return m_regName == Registername.XMM;
            }
        }

        public void Reset()
        {
            m_nUsage = 0;
            m_bEverUsed = false;
            PartnerReg = null;
            IsVectorReg = false;
        }
        /// <summary>
        /// Returns the hardware number. For XMM registers this is the stored number, which can
        /// exceed 7. Otherwise it is the enum value modulo 8, so registers 8 to 15 map onto 0 to 7
        /// and their high bit goes into REX.
        /// </summary>
        public byte Num
        {
            get
            {
                if (IsXMMReg)
                {
                    return m_byXMMRegisterNumber;
                }
                else
                {
                    return (byte)((byte)m_regName % 8);
                }
            }
        }
        public byte NumMod8 // 8 registers expressable without REX
        {
            get
            {
                return (byte)(this.Num % 8);
            }
        }
        /// <summary>
        /// Asserts for XMM registers, since their shared name alone does not identify them.
        /// </summary>
        public Registername Name
        {
            get
            {
                if(IsXMMReg)
                {
                    m_cpu.Assert(false,"Invalid register usage");
                }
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
            get
            {
                return m_bLocked;
            }
        }
        /// <summary>
        /// Example for a general-purpose register: the first Use returns false with usage 1. A
        /// second Use pushes the register, returns true and raises usage to 2, and the matching
        /// Free pops it and brings usage back to 1. XMM registers only count and never push.
        /// </summary>
        public bool Use()
        {
            PartnerReg = null;
            IsVectorReg = false;
            if (IsXMMReg)
            {
                m_nUsage++;
                m_bEverUsed = true;
                return false;
            }
            bool bPushedBefore = false;
            if (m_nUsage > 0)
            {
                m_cpu.CodePush(this);
                bPushedBefore = true;
            }
            m_nUsage++;
            m_bEverUsed = true;
            return bPushedBefore;
        }
        /// <summary>
        /// Only for general-purpose registers. It pops only when an outer user still holds the
        /// register.
        /// </summary>
        public void Free()
        {
            if (IsXMMReg)
            {
                m_cpu.Assert(false, "Invalid register usage");
                return;
            }
            if (m_nUsage > 1)
            {
                m_cpu.CodePop(this);
            }
            m_nUsage--;
            m_bEverUsed = true;
        }
        public void Allocate()
        {
            m_nUsage++;
            m_bEverUsed = true;
            PartnerReg = null;
            IsVectorReg = false;
        }
        public void Deallocate()
        {
            m_nUsage--;
            m_bEverUsed = true;
            PartnerReg = null;
            IsVectorReg = false;
        }
        public bool Used
        {
            get
            {
                return m_nUsage > 0;
            }
        }
        public int Usage
        {
            get
            {
                return m_nUsage;
            }
        }
        public bool EverUsed
        {
            get
            {
                return m_bEverUsed;
            }
            set
            {
                m_bEverUsed = value;
            }
        }
        public bool NeedsREX
        {
            get
            {
                if (IsXMMReg)
                {
                    return m_byXMMRegisterNumber >= 8;
                }
                return (byte)this.Name >= 8;
            }
        }
        /// <summary>
        /// Registers numbered 4 to 7 need a REX prefix to address their low byte. XMM registers
        /// return false.
        /// </summary>
        public bool NeedsREXForByteAccess
        {
            get
            {
                if (IsXMMReg)
                {
                    return false;
                }
                return (byte)this.Name >= 4 && (byte)this.Name <= 7;
            }
        }
        public bool UpToDate
        {
            get
            {
                return this.EverUsed;
            }
        }
        //holds vector state of register
        public bool IsVectorReg { get; set; }

        //next register of a vector that spans several registers
        public Register PartnerReg { get; set; }
    }
}
