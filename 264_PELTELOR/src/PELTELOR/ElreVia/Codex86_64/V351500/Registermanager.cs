namespace PELTELOR.ElreVia.Codex86_64.V351500
{
    using System.Collections.Generic;

    /**
     * \ingroup CodeGeneratorX86_64
     * \class Registermanager
     *
     * The registermanager manages the allocation of registers (general purpose and SSE2).
     */
    public class Registermanager
    {
	    public Register R_RAX;
	    public Register R_RDX;
	    public Register R_RCX;
	    public Register R_RDI;

        public Register R_FIRST_PARAM;
        public Register R_XMM_RETURNVALUE;

	    private CPUx86_64 m_cpu;
        private bool m_bSSE2;

	    private List<Register> m_alGPRegisters = new List<Register>();
	    private List<Register> m_alXMMRegisters;

	    private Register m_regNext;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// @param[in] cpu The cpu class for assertion.
        /// @param[in] bSSE2 Specifies if SSE2 registers are managed.
	    public Registermanager(CPUx86_64 cpu, bool bSSE2)
	    {
		    this.m_cpu = cpu;
            // The XMM list is created only when bSSE2 is true; every XMM access below is guarded
            // by m_bSSE2 or an assert on it.
            if (bSSE2)
            {
                m_bSSE2 = bSSE2;
                m_alXMMRegisters = new List<Register>();
            }
	    }

        /// <summary>
        /// Resets all registers: There will be no allocated registers after the reset.
        /// </summary>
	    public void Reset()
	    {
		    this.m_regNext = null;

		    // Clears the preferred register and every register, so CheckState holds true again
		    // afterwards.
		    foreach (Register regit in m_alGPRegisters)
				    regit.Reset();

            if (m_bSSE2)
                foreach (Register regit in m_alXMMRegisters)
                    regit.Reset();
	    }

        /// <summary>
        /// Checks, if all registers are deallocated.
        /// </summary> 
	    public bool CheckState()
	    {
            foreach (Register regit in m_alGPRegisters)
                if (regit.Usage != 0)
                    return false;

            if (m_bSSE2)
                foreach (Register regit in m_alXMMRegisters)
                    if (regit.Usage != 0)
                        return false;

		    return true;
	    }

        /// <summary>
        /// Adds a register to the register manager.
        /// </summary>
        /// @param[in] Reg The new register.
	    public void AddRegister(Register Reg)
	    {
	        if (Reg.IsXMMReg)
	        {
	            // XMM registers are accepted only when SSE2 is managed, since the XMM list exists
	            // only then.
	            m_cpu.Assert(m_bSSE2, "Invalid register usage");
	            m_alXMMRegisters.Add(Reg);
	            return;
	        }

	        m_alGPRegisters.Add(Reg);
	    }

        /// <summary>
        /// Allocates a (free) register.
        /// </summary>
        /// @param[in] bSSE2Register true, if it should be a SSE2 register, otherwise false.
        /// @param[in] bExcludeCPPParameterRegister true, if the CPP parameter registers must not be allocated.
	    public Register AllocateRegister(bool bSSE2Register, bool bExcludeCPPParameterRegister = false)
	    {
		    // A pending next register is honoured only when its kind matches the request;
		    // otherwise it is ignored and the normal scan runs, and it stays set until it is
		    // overwritten or Reset clears it.
		    if (m_regNext != null)
		    {
			    if (bSSE2Register && m_regNext.IsXMMReg)
			    {
				    foreach (Register regit in m_alXMMRegisters)
					    if (regit.Num == m_regNext.Num && !regit.Used && !regit.Locked)
					    {
						    // The preferred register is taken with Use rather than Allocate,
						    // unlike the scan below.
						    regit.Use();
						    return regit;
					    }
			    }
			    else if (!bSSE2Register && !m_regNext.IsXMMReg)
			    {
				    foreach (Register regit in m_alGPRegisters)
					    if (regit.Num == m_regNext.Num && regit.Name == m_regNext.Name && !regit.Used && !regit.Locked)
					    {
						    regit.Use();
						    return regit;
					    }
			    }
		    }

		    if (bSSE2Register)
		    {
			    m_cpu.Assert(this.m_bSSE2, "Invalid register usage");
			    foreach (Register regit in m_alXMMRegisters)
			    {
				    if (!regit.Used && !regit.Locked)
				    {
					    regit.Allocate();
					    return regit;
				    }
			    }
		    }
		    else
		    {
			    foreach (Register regit in m_alGPRegisters)
			    {
				    // The exclusion applies only to general-purpose registers; the SSE2 branch
				    // never skips parameter registers.
				    if (bExcludeCPPParameterRegister && IsCPPParameterRegister(regit))
					    continue;

				    if (!regit.Used && !regit.Locked)
				    {
					    regit.Allocate();
					    return regit;
				    }
			    }
		    }

		    // Reached when every candidate is used, locked or excluded. If the assert does not
		    // abort, the first general-purpose register is returned even when an SSE2 register was
		    // requested.
		    m_cpu.Assert(false, "Expression too complex: Use temporary results!");
		    return m_alGPRegisters[0];
	    }

        /// <summary>
        /// Deallocates a register.
        /// </summary>
        /// @param[in] Reg The register that should be deallocated.
	    public void FreeRegister(Register Reg)
	    {
		    if (Reg.IsXMMReg)
		    { 
			    m_cpu.Assert(m_bSSE2, "Invalid register usage");
		    }
		    Reg.Deallocate();
		    // Deallocate may not release the register at once, for example when a usage count is
		    // still above zero; this assert requires it to end up unused.
		    m_cpu.Assert(!Reg.Used, "Internal error: Register not freed");
	    }

        /// <summary>
        /// Get the general purpose registers of this register manager.
        /// </summary>
        /// @return The general purpose registers.
	    public List<Register> GPRegisters
	    {
		    get { return m_alGPRegisters; }
	    }

        /// <summary>
        /// Get the SSE2 registers of this register manager.
        /// </summary>
        /// @return The SSE2 registers.
        public List<Register> XMMRegisters
	    {
		    get { return m_alXMMRegisters; }
	    }

        /// <summary>
        /// Gets the count of used SSE2 registers.
        /// </summary>
        /// @return The count of used SSE2 registers.
        public int UsedXMMRegisterCount
	    {
		    get
		    {
	            // Calling this without SSE2 trips the assert, and the XMM list is null then.
	            m_cpu.Assert(m_bSSE2, "Invalid register usage");

			    int iUsedCount = 0;
                foreach (Register regit in m_alXMMRegisters)
                    if (regit.Used)
					    iUsedCount += 1;

			    return iUsedCount;
		    }
	    }

        /// <summary>
        /// Merge two register managers. 
        /// This step is used to set all registers of this register managers to used, if they are used in another register manager.
        /// </summary>
        /// @param[in] regman The second register manager.
	    public void Merge(Registermanager regman)
	    {
		    // Registers are matched by list position, so both managers must have added their
		    // registers in the same order, and this one needs at least as many as regman.
		    for (int i = 0; i < regman.GPRegisters.Count; i++)
                if (regman.GPRegisters[i].EverUsed)
                    m_alGPRegisters[i].EverUsed = true;

            if (m_bSSE2)
            {
		            // When this manager has no SSE2, XMM usage in regman is not carried over.
		            for (int i = 0; i < regman.XMMRegisters.Count; i++)
		                if (regman.XMMRegisters[i].EverUsed)
		                    m_alXMMRegisters[i].EverUsed = true;
            }
	    }

        /// <summary>
        /// Set the next register. If there is a valid next register, it has priority in the register allocation.
        /// </summary>
	    public Register NextRegister
	    {
		    set { m_regNext = value; }
	    }

        /// <summary>
        /// Gets the register for a given CPP parameter number corrsponding to the CPP registers.
        /// </summary>
        /// @param[in] iParameterNumber The number of the parameter.
        /// @param[in] bReal true, if the SSE2 parameter register is requested.
        /// @return The parameter register.
	    public Register GetParameterRegister(int iParameterNumber, bool bReal)
	    {
		    if (bReal)
		    {
			    m_cpu.Assert(m_bSSE2, "Invalid register usage");
			    foreach (Register regit in m_alXMMRegisters)
			    {
				    // XMM parameter registers are matched by Num, so parameter n (0 to 3) maps to
				    // the XMM register whose Num equals n.
				    if (iParameterNumber < 4 && regit.Num == iParameterNumber)
					    return regit;
			    }
		    }
		    else
		    {
			    foreach (Register regit in m_alGPRegisters)
			    {
				    // The integer parameter order is RCX, RDX, R8, R9 for indices 0 to 3; any
				    // other index, or a register that was never added, gives null.
				    if (iParameterNumber == 0 && (regit.Name == Registername.RCX))		    return regit;
				    if (iParameterNumber == 1 && (regit.Name == Registername.RDX))		    return regit; 
				    if (iParameterNumber == 2 && (regit.Name == Registername.R8))		    return regit;
				    if (iParameterNumber == 3 && (regit.Name == Registername.R9))		    return regit;
			    }
		    }

		    return null;
	    }
	
        /// <summary>
        /// Checks, if a given register is a CPP Parameter register (RCX, RDX, R8, R9).
        /// </summary>
        /// @param[in] reg The register to check for.
        /// @return True, if the register is a CPP parameter register, otherwise false.
	    public static bool IsCPPParameterRegister(Register reg)
	    {
		    // AllocateRegister uses this to keep call argument registers free when asked to.
		    if (reg.Name == Registername.RCX ||
			    reg.Name == Registername.RDX ||
			    reg.Name == Registername.R8 ||
			    reg.Name == Registername.R9)
			    return true;

		    return false;
	    }
	
        /// <summary>
        /// Allocates a partnered register, this method allocates the count of registers needed to form the partner chain and returns 
        /// the first register of this list.
        /// </summary>
        /// @param[in] count The count of registers to allocate.
        /// @param[in] bReal Set this parameter to true, if you want to allocate SSE2 registers.
        /// @return The first register in the list.
	    public Register AllocateRegisterTuple(int count, bool bReal)
	    {
		    // Each member is allocated in turn, so the tuple need not be contiguous or in
		    // register-number order. Example: count 3 gives A -> B -> C with C.PartnerReg null,
		    // and A is returned. A count of 0 or 1 still allocates one register.
		    Register FirstReg = this.AllocateRegister(bReal);
		    Register ReturnReg = FirstReg;
		    for (int i = 1; i < count; i++)
		    {
			    Register NextReg = AllocateRegister(bReal);
			    // A freshly allocated register must not carry a stale link, or the chain would
			    // join into another tuple.
			    m_cpu.Assert(NextReg.PartnerReg == null, "Internal error: Unallocated register has partner");
			    ReturnReg.PartnerReg = NextReg;
			    ReturnReg = NextReg;
		    }
		    return FirstReg;
	    }

        /// <summary>
        /// Frees a partnered register, this method deallocates the given register and all its partners.
        /// </summary>
        /// @param[in] Reg The partnered register.
	    public void FreeRegisterAndPartners(Register Reg)
	    {
		    // The next link is read before the current register is freed and its PartnerReg
		    // cleared; otherwise the rest of the chain would be lost.
		    for (Register regCurrent = Reg, regNext = null; regCurrent != null; regCurrent = regNext)
		    {
			    regNext = regCurrent.PartnerReg;
			    regCurrent.Deallocate();
			    m_cpu.Assert(!regCurrent.Used, "Internal error: Register not freed");
			    // The link is cleared so the register can join a new tuple without tripping the
			    // assert in AllocateRegisterTuple.
			    regCurrent.PartnerReg = null;
		    }
	    }
    }
}
