/*
 * Keeps the general-purpose and XMM Register objects added by the CPU and hands out ones that are
 * free and unlocked. AllocateRegister first tries the register set by NextRegister, then falls
 * back to the first free one in the order the registers were added. FreeRegister releases one
 * holder. Merge carries ever-used flags over from another manager with the same register order.
 * GetParameterRegister maps the first four parameter slots to RCX, RDX, R8 and R9, or to XMM0 to
 * XMM3.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Codex86_64.V351410
{
    public class Registermanager
    {
        private List<Register> m_alGPRegisters = new List<Register>();
        /// <summary>
        /// Only created when SSE2 is enabled. Otherwise it stays null, and the XMM paths assert on
        /// m_bSSE2 first.
        /// </summary>
        private List<Register> m_alXMMRegisters;

        public Register R_RAX;
        public Register R_RDX;
        public Register R_RCX;
        public Register R_RDI;
        public Register R_FIRST_PARAM;
        public Register R_XMM_RETURNVALUE;

        private CPUx86_64 m_cpu;
        private bool m_bSSE2 = false;
        /// <summary>
        /// A preference hint that AllocateRegister does not clear. It stays set until Reset or the
        /// next assignment.
        /// </summary>
        private Register m_regNext;

        //Constructor
        public Registermanager(CPUx86_64 cpu, bool bSSE2)
        {
            m_cpu = cpu;
            if (bSSE2)
            {
                m_bSSE2 = bSSE2;
                m_alXMMRegisters = new List<Register>();
            }
        }

        //Reset
        public void Reset()
        {
            // Clears the hint and each register's counts, but not the locks.
            m_regNext = null;
            foreach (Register reg in m_alGPRegisters)
                reg.Reset();

            if (m_bSSE2)
            {
                foreach (Register reg in m_alXMMRegisters)
                    reg.Reset();
            }
        }

        //Description: Used in Debug mode(according to strict), to check proper release of all registers
        public bool CheckState()
        {
            // True only when every register's usage count is back to zero.
            foreach (Register reg in m_alGPRegisters)
            {
                if (reg.Usage != 0)
                    return false;
            }

            if (m_bSSE2)
            {
                foreach (Register reg in m_alXMMRegisters)
                {
                    if (reg.Usage != 0)
                        return false;
                }
            }
            return true;
        }

        //Description: Add a newly found register to its list
        public void AddRegister(Register reg)
        {
            // The order in which registers are added fixes both the allocation preference and the
            // index matching that Merge relies on.
            if (reg.IsXMMReg)
            {
                m_cpu.Assert(m_bSSE2, "Invalid register usage");
                m_alXMMRegisters.Add(reg);
            }
            else
                m_alGPRegisters.Add(reg);
        }

        //Descrition: Return a register which can be used now
        public Register AllocateRegister( bool bSSE2Register )
        {
            if (m_regNext != null)
            {
                // Taken only when the hint's kind matches the request. The chosen register is
                // unused here, so Use emits no push and works like Allocate.
                if (bSSE2Register && m_regNext.IsXMMReg)
                {
                    foreach (Register reg in m_alXMMRegisters)
                    {
                        if( reg.Num != m_regNext.Num)
                            continue;

                        if (!reg.Used && !reg.Locked)
                        {
                            reg.Use();
                            return reg;
                        }
                    }
                }
                else if(!bSSE2Register && !m_regNext.IsXMMReg)
                {
                    foreach (Register reg in m_alGPRegisters)
                    {
                        if (reg.Num != m_regNext.Num)
                            continue;

                        // For general registers, Num alone cannot tell RAX from R8 (both 0), so
                        // the name is compared too.
                        if( reg.Name != m_regNext.Name )
                            continue;

                        if (!reg.Used && !reg.Locked)
                        {
                            reg.Use();
                            return reg;
                        }
                    }
                }
            }

            // Falls back to the first free, unlocked register in list order.
            if (bSSE2Register)
            {
                m_cpu.Assert(m_bSSE2, "Invalid register usage");
                foreach (Register reg in m_alXMMRegisters)
                {
                    if( ! reg.Used && ! reg.Locked)
			        {
				        reg.Allocate();
				        return reg;
			        }
                }
            }
            else
            {
                foreach (Register reg in m_alGPRegisters)
                {
                    if (!reg.Used && !reg.Locked)
                    {
                        reg.Allocate();
                        return reg;
                    }
                }
            }

            // Reached only when every register of the requested kind is busy or locked.
            m_cpu.Assert(false, "Expression too complex: Use temporary results!");

            //avoid compiler warning
            return m_alGPRegisters[0];
        }

        //Description: free a register (no register saving occurs)
        public void FreeRegister(Register reg)
        {
            if (reg.IsXMMReg)
            {
                m_cpu.Assert(m_bSSE2, "Invalid register usage");
            }
            // Releases one holder without a pop, then asserts that the count reached zero. A usage
            // of 1 passes, while a usage of 2 drops to 1 and triggers the assert.
            reg.Deallocate();

            m_cpu.Assert(!reg.Used, "Internal error: Register not freed");
        }

        //Description: get a const list of all general purpose registers
        public List<Register> GPRegisters 
        {
            get {return m_alGPRegisters;}
        }

        //Description: get a const list of all XMMRegisters
        public List<Register> XMMRegisters
        {
            get { return m_alXMMRegisters; }
        }

        public int UsedXMMRegisterCount
        {
            get
            {
                m_cpu.Assert(m_bSSE2, "Invalid register usage");
                int iCount = 0;
                foreach (Register reg in m_alXMMRegisters)
                {
                    if (reg.Used)
                        iCount++;
                }
                return iCount;
            }
        }

        //Description: Merge the state of two registermanagers 
        public void Merge(Registermanager regman)
        {
            //m_bEverUsed just passes to its successor in merge-state

            for (int i = 0; i < regman.GPRegisters.Count; i++)
            {
                // Matches registers by index and only ever sets EverUsed to true. Usage counts are
                // left alone. For example, if the other manager used RBX, this manager's RBX is
                // marked as ever used.
                if (regman.GPRegisters[i].EverUsed)
                    m_alGPRegisters[i].EverUsed = true;
            }

            if (m_bSSE2)
            {
                for (int i = 0; i < regman.XMMRegisters.Count; i++)
                {
                    if (regman.XMMRegisters[i].EverUsed)
                        m_alXMMRegisters[i].EverUsed = true;
                }
            }
        }

        //NextRegister-Property
        public Register NextRegister
        {
            set { m_regNext = value; }
        }

        public Register GetParameterRegister(int iParameterNumber, bool bReal)
        {
            if (bReal)
            {
                m_cpu.Assert(m_bSSE2, "Invalid register usage");
                foreach (Register reg in m_alXMMRegisters)
                {
                    // Returns the XMM register whose number equals the slot. Slots 4 and above
                    // fall through to null.
                    if (iParameterNumber < 4 && reg.Num == iParameterNumber)
                        return reg;
                }
            }
            else
            {
                foreach (Register reg in m_alGPRegisters)
                {
                    // Slots 0 to 3 map to RCX, RDX, R8 and R9. Any other slot returns null.
                    if (iParameterNumber == 0 && reg.Name == Registername.RCX)
                        return reg;
                    if (iParameterNumber == 1 && reg.Name == Registername.RDX)
                        return reg;
                    if (iParameterNumber == 2 && reg.Name == Registername.R8)
                        return reg;
                    if (iParameterNumber == 3 && reg.Name == Registername.R9)
                        return reg;
                }
            }
            return null;
        }

        public static bool IsCPPParameterRegister( Register reg )
        {
            // Reads Name, which asserts when given an XMM register.
            if (reg.Name == Registername.RCX || reg.Name == Registername.RDX ||
                reg.Name == Registername.R8 || reg.Name == Registername.R9 )
                return true;

            return false;
        }
    }
}
