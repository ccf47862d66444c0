/*
 * Wraps one encoded machine instruction as a code entry. Its byte array sets its size and its
 * output, and it is disassembled through Codex86_64Disassembler. It can carry a breakpoint and a
 * relocation area. During Generate, CompiledCode calls WriteCode, then AddRelocations, then
 * AddBreakpointSuccessors on each entry. GetDistance reads IsInstruction and IsNOP to count
 * trailing NOP padding.
 */
using System;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
    class InstructionEntry : ICompiledCodeEntry
    {
        protected byte[] m_byInstruction;
        private IBreakpoint m_bpBreakpoint;
        private bool m_bNOP;
        /// <summary>
        /// A value of -1 means no relocation area, so AddRelocations adds nothing until Area is set
        /// to 0 or above.
        /// </summary>
        private sbyte m_sbyArea = -1;

        public InstructionEntry(byte[] byInstruction)
        {
            m_byInstruction = byInstruction;
        }

        /// <summary>
        /// The initializer marks the entry as NOP, so CompiledCode.GetDistance adds its bytes as
        /// padding after a label.
        /// </summary>
        public static InstructionEntry CreateNopInstruction(params byte[] byInstruction)
        {
            return new InstructionEntry(byInstruction)
            {
                m_bNOP = true
            };
        }

        // ICompiledCodeEntry Members

        public virtual UInt32 CodeSize
        {
            get
            {
                // Reads the byte array directly, so the bytes must be set first;
                // JumpInstructionEntry overrides this for its unresolved state.
                return (UInt32)m_byInstruction.Length;
            }
        }

        public void WriteCode(BinaryWriter bw)
        {
            bw.Write(m_byInstruction);
        }

        public bool Disassemble(UInt32 uiStartAddress, StringBuilder sb)
        {
            // The breakpoint flag lets the disassembler mark lines that carry a breakpoint.
            return Codex86_64Disassembler.DisassembleInstruction(m_byInstruction, uiStartAddress, m_bpBreakpoint != null, sb);
        }
  
        public void AddRelocations(RelocationList rl, Int32 nCurrentOffset)
        {
            if (m_sbyArea >= 0)
            {
                rl.AddRelocation(m_sbyArea, (int)nCurrentOffset);
            }
        }

        public virtual void AddBreakpointSuccessors(Int32 nCurrentOffset, Int32 nSuccessorOffset, ICompilerVersionManager6 compilerVersionMgr)
        {
            // Generate calls this only when Breakpoint is non-null. The successor is the offset
            // just past the range the breakpoint covers.
            m_bpBreakpoint.AddAssemblySuccessor(nSuccessorOffset);
        }
        
        public bool IsInstruction()
        {
            return true;
        }

        public bool IsNOP
        {
            get
            {
                return m_bNOP;
            }
        }

        public IBreakpoint Breakpoint
        {
            get
            {
                return m_bpBreakpoint;
            }
            set
            {
                m_bpBreakpoint = value;
            }
        }

        public byte[] Instruction
        {
            get
            {
                return m_byInstruction;
            }
            set
            {
                m_byInstruction = value;
            }
        }

        public sbyte Area
        {
            set
            {
                m_sbyArea = value;
            }
        }

        public void AddRelocations(IRiscRelocationList rl, Int32 nCurrentOffset)
        {
            if (m_sbyArea >= 0)
            {
                rl.AddRelocation(m_sbyArea, (int)nCurrentOffset);
            }
        }

        #region ICompiledCodeEntry Members


        public virtual bool IsBranch()
        {
            return false;
        }

        #endregion
    }
}
