/*
 * Owns one context's register pool: a general-purpose list and an XMM-family list, both filled by
 * the Add methods in insertion order. Allocate hands out the first free register of the requested
 * type, trying a preferred register set through NextRegister first. Reset clears every flag
 * between uses, and Merge folds another manager's ever-used marks into this one by position. It
 * also maps the first four parameters to their argument registers.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Codex86_64.V351400
{
    public class Registermanager
    {
        public Register R_RAX;
        public Register R_RDX;
        public Register R_RCX;
        public Register R_RDI;

        public Register R_FIRST_PARAM;

        public Register R_XMM_RETURNVALUE;

        CPUx86_64 _cpu;
        public CPUx86_64 CPU { get { return _cpu; } }

        /// <summary>
        /// The preferred register is not cleared after a successful allocation, so it stays in
        /// effect until replaced or Reset.
        /// </summary>
        Register _regNext = null;

        List<Register> _regs = new List<Register>();
        List<Register> _gpregs = new List<Register>();

        public Registermanager(CPUx86_64 cpu)
        {
            _cpu = cpu;
        }

        /// <summary>
        /// Setting Used to false zeroes each use count outright, so any outstanding nested pushes
        /// are forgotten.
        /// </summary>
        public void Reset()
        {
            _regNext = null;

            foreach (Register reg in _gpregs)
            {
                reg.Used = false;
                reg.EverUsed = false;
                reg.Locked = false;
            }

            foreach (Register reg in _regs)
            {
                reg.Used = false;
                reg.EverUsed = false;
                reg.Locked = false;
            }
        }

        public Register Allocate()
        {
            return Allocate(RegisterType.GP);
        }


        /// <summary>
        /// Tries _regNext only when its type matches, then scans in insertion order. GP requests
        /// search only the GP list, and the three XMM kinds search the XMM list filtered by exact
        /// type. Any other type, or an exhausted list after the assertion, yields null.
        /// </summary>
        public Register Allocate(RegisterType part)
        {
            if (_regNext != null && _regNext.Type == part)
            {
                if (_regNext.Allocate())
                    return _regNext;
            }

            if (part == RegisterType.GP)
            {
                foreach (Register reg in _gpregs)
                {
                    if (reg.Allocate())
                        return reg;
                }
                _cpu.Assert(false, "Can't allocate register");

            }
            else if (part == RegisterType.SCALAR_XMM ||
                     part == RegisterType.VECTOR_XMM ||
                     part == RegisterType.VECTOR_YMM
                )
            {
                foreach (Register reg in _regs)
                {
                    if (part == reg.Type)
                    {
                        if (reg.Allocate())
                            return reg;
                    }
                }
                _cpu.Assert(false, "Can't allocate xmm register.");
            }
            return null;
        }


        public Register AddXMMRegister(byte id, RegisterType part)
        {
            Register reg = new Register(CPU, id, Registername.XMM, part);
            _regs.Add(reg);
            return reg;
        }


        /// <summary>
        /// Num keeps the low three bits of the name value, so a name value of 9 gets Num 1, and
        /// NeedsREX recovers the high bit from Name.
        /// </summary>
        public Register AddGPRegister(Registername name)
        {
            Register reg = new Register(CPU, (byte)((byte)name % 8), name, RegisterType.GP);
            _gpregs.Add(reg);

            return reg;
        }



        public Register GetXMMRegister(byte num, RegisterType type)
        {
            foreach (Register reg in _regs)
            {
                if (reg.Num == num && reg.Type == type)
                {
                    return reg;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves an allocation to the XMM register with the same number but the new type. If none
        /// exists it asserts and returns null, leaving r allocated.
        /// </summary>
        public Register ChangeType(Register r, RegisterType newType)
        {
            Register newReg = GetXMMRegister(r.Num, newType);
            if (newReg != null)
            {
                r.Deallocate();
                newReg.Allocate();
            }
            else CPU.Assert(false, "Can't change register type.");

            return newReg;
        }


        #region Helpers

        /// <summary>
        /// Examines only the XMM list; general-purpose registers are not checked.
        /// </summary>
        public bool CheckState()
        {
            foreach (Register reg in _regs)
            {
                if (reg.Used)
                {
                    return false;
                }
            }

            return true;
        }

        public int UsedGPRegisterCount
        {
            get
            {
                int n = 0;
                foreach (Register reg in _gpregs)
                {
                    if (reg.Used)
                    {
                        n++;
                    }
                }
                return n;
            }
        }

        public int UsedXMMRegisterCount
        {
            get
            {
                int n = 0;
                foreach (Register reg in _regs)
                {
                    if (reg.Used && !_gpregs.Contains(reg))
                    {
                        n++;
                    }
                }
                return n;
            }
        }

        public int UsedTotalRegisterCount
        {
            get
            {
                int n = 0;
                foreach (Register reg in _regs)
                {
                    if (reg.Used)
                    {
                        n++;
                    }
                }
                return n;
            }
        }
        #endregion

        /// <summary>
        /// Registers are matched by index, so both managers must list the same registers in the
        /// same order, and regman must not have more entries than this one. Merge only sets
        /// EverUsed, never clears it.
        /// </summary>
        public void Merge(Registermanager regman)
        {
            for (int i = 0; i < regman.GPRegisters.Count; i++)
            {
                if (regman.GPRegisters[i].EverUsed)
                {
                    _gpregs[i].EverUsed = true;
                }
            }

            for (int i = 0; i < regman.XMMRegisters.Count; i++)
            {
                if (regman.XMMRegisters[i].EverUsed)
                {
                    _regs[i].EverUsed = true;
                }
            }
        }


        public Register NextRegister
        {
            set
            {
                _regNext = value;
            }
        }

        public List<Register> XMMRegisters
        {
            get { return _regs; }
        }

        public List<Register> GPRegisters
        {
            get { return _gpregs; }
        }

        /// <summary>
        /// Returns null for parameter numbers outside 0 to 3. Real parameters map to the scalar XMM
        /// register whose Num equals the index, others to RCX, RDX, R8 and R9 in order; for example
        /// parameter 2 is XMM number 2 or R8.
        /// </summary>
        public Register GetParameterRegister(int iParameterNumber, bool bReal)
        {
            if (bReal)
            {
                foreach (Register reg in _regs)
                {
                    if (iParameterNumber < 4 && reg.Num == iParameterNumber && reg.Type == RegisterType.SCALAR_XMM)
                    {
                        return reg;
                    }
                }
            }
            else
            {
                foreach (Register reg in _gpregs)
                {
                    if (iParameterNumber == 0 && reg.Name == Registername.RCX) return reg;
                    if (iParameterNumber == 1 && reg.Name == Registername.RDX) return reg;
                    if (iParameterNumber == 2 && reg.Name == Registername.R8) return reg;
                    if (iParameterNumber == 3 && reg.Name == Registername.R9) return reg;
                }
            }
            return null;
        }

        /// <summary>
        /// True for the same four GP registers GetParameterRegister returns, regardless of their
        /// allocation state.
        /// </summary>
        public static bool IsCPPParameterRegister(Register reg)
        {
            if (reg.Name == Registername.RCX) return true;
            if (reg.Name == Registername.RDX) return true;
            if (reg.Name == Registername.R8) return true;
            if (reg.Name == Registername.R9) return true;
            return false;
        }
    }
}
