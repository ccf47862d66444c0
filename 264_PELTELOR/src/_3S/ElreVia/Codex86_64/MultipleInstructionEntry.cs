/*
 * Groups several InstructionEntry objects into one code entry. Its size, bytes and disassembly are
 * those of its members, in order. It counts as an instruction but never as a NOP, so GetDistance's
 * padding scan stops at it. It records no relocations for its members and cannot carry a
 * breakpoint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
    class MultipleInstructionEntry : ICompiledCodeEntry
    {
        private List<InstructionEntry> m_alInstructions = new List<InstructionEntry>();
        
        // ICompiledCodeEntry Members

        public UInt32 CodeSize
        {
            get
            {
                uint nCodeSize = 0;
                foreach (InstructionEntry entry in m_alInstructions)
                {
                    // The size is the sum of the members' sizes; members of 3 and 2 bytes give 5.
                    nCodeSize += entry.CodeSize;
                }
                return nCodeSize;
            }
        }

        public void WriteCode(BinaryWriter bw)
        {
            foreach (InstructionEntry entry in m_alInstructions)
            {
                entry.WriteCode(bw);
            }
        }

        public bool Disassemble(UInt32 uiStartAddress, StringBuilder sb)
        {
            bool bResult = true;

            for (int i = 0; i < m_alInstructions.Count; i++)
            {
                InstructionEntry entry = m_alInstructions[i];

                // Each member is disassembled at its own running address, with no breakpoint mark.
                if (!Codex86_64Disassembler.DisassembleInstruction(entry.Instruction, uiStartAddress, false, sb))
                {
                    bResult = false;
                }

                // A separator is added only between members, because GenerateDisassembly's
                // WriteLine ends the last line.
                if (i != (m_alInstructions.Count - 1))
                {
                    sb.Append("\r\n");
                }

                uiStartAddress += entry.CodeSize;
            }

            return bResult;
        }

        public void AddRelocations(RelocationList rl, Int32 nCurrentOffset)
        {
        }

        public void AddBreakpointSuccessors(Int32 nCurrentOffset, Int32 nSuccessorOffset, ICompilerVersionManager6 compilerVersionMgr)
        {
            // No Breakpoints possible for MultipleInstructions!
        }

        public bool IsInstruction()
        {
            return true;
        }

        public bool IsNOP
        {
            get
            {
                return false;
            }
        }

        public IBreakpoint Breakpoint
        {
            get
            {
                return null;
            }
            set
            {
                // Generate only reads Breakpoint, and a grouped entry cannot hold one.
                throw new NotImplementedException();
            }
        }

        public void Add(InstructionEntry ie)
        {
            m_alInstructions.Add(ie);
        }

        #region ICompiledCodeEntry Members


        public bool IsBranch()
        {
            return false;
        }

        #endregion
    }
}
