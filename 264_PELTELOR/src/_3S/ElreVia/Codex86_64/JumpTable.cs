/*
 * Holds a table of 32-bit offsets, one for each value in the inclusive range lStart..lEnd, emitted
 * as inline data. AddLabel assigns a label to each value. UseLabels registers this entry as a
 * usage of every label. CompiledCode.ResolveReferences then calls ResolveLabel to fill in the
 * offsets. Because IsInstruction is false, GetDistance's search for the next instruction passes
 * over it. It carries no breakpoint and no relocation.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
    public class JumpTable : ICompiledCodeEntry
    {
        private Int64 m_lStart, m_lEnd;
        private String[] m_arLabels;
        private Int32[] m_arOffsets;
        private TypeClass m_tc;
        
        #region JumpTable methods

        public JumpTable(TypeClass tc, Int64 lStart, Int64 lEnd)
        {
            m_tc = tc;
            m_lStart = lStart;
            m_lEnd = lEnd;
            // One slot per value, ends included: a range of 3..7 gives 5 slots, or 20 bytes of
            // code.
            m_arLabels = new String[m_lEnd - m_lStart + 1];
            m_arOffsets = new Int32[m_lEnd - m_lStart + 1];
        }

        // ICompiledCodeEntry Members
        public bool IsInstruction()
        {
            return false;
        }

        public bool IsNOP
        {
            get
            {
                return false;
            }
        }

        public void WriteCode(BinaryWriter bw)
        {
            // BinaryWriter writes each Int32 as 4 bytes, which matches CodeSize.
            for (int count = 0; count < m_arOffsets.Length; count ++)
            {
                bw.Write(m_arOffsets[count]);
            }
        }

        public UInt32 CodeSize
        {
            get
            {
                return (UInt32)this.Length * 4; // sizeof(Int32)
            }
        }

        public void AddRelocations(RelocationList rl, Int32 nCurrentOffset)
        {
        }

        public void AddBreakpointSuccessors(Int32 nCurrentOffset, Int32 nSuccessorOffset, ICompilerVersionManager6 compilerVersionMgr)
        {
        }

        public bool IsBranch()
        {
            return false;
        }

        public IBreakpoint Breakpoint
        {
            get
            {
                return null;
            }
            set
            {
                // Generate only reads Breakpoint, and this entry cannot hold one.
                throw new NotImplementedException();
            }
        }

        public void AddLabel(String stLabel, Int64 lValue)
        {
            // lValue must lie in Start..End; any other value indexes outside the array.
            int index = (int)(lValue - m_lStart);
            m_arLabels[index] = stLabel;
        }

        public void UseLabels(CompiledCode cc)
        {
            for (int count = 0; count < m_arLabels.Length; count ++)
            {
                // Adds a usage for every slot, so each slot needs a label from AddLabel first. A
                // label shared by several slots is recorded once per slot, and resolving it again
                // rewrites the same offsets.
                cc.UseLabel(m_arLabels[count]);
            }
        }

        public bool ResolveLabel(Int32 nDistance, String stLabel)
        {
            // The distance does not include this table, so adding the table size gives an offset
            // from the table start. For example, a 20-byte table with a label 12 bytes after it
            // stores 32. A label before the table yields a negative offset.
            UInt32 uiJmpTableStart = this.CodeSize;
            bool bFound = false;

            for (int count = 0; count < m_arLabels.Length; count++)
            {
                // Every slot holding this label is filled, so slots that share it get the same offset.
                if (m_arLabels[count] == stLabel)
                {
                    m_arOffsets[count] = (Int32)(uiJmpTableStart + nDistance);
                    bFound = true;
                }
            }
            return bFound;
        }

        public UInt32 Start 
        {
            get 
            {
                return (UInt32) m_lStart;
            }
        }

        public Int64 End
        {
            get
            {
                return m_lEnd;
            }
        }

        public TypeClass TypeClass
        {
            get
            {
                return m_tc;
            }
        }

        public UInt32 Length
        {
            get
            {
                return (UInt32) (m_lEnd - m_lStart + 1);
            }
        }

        #region ICompiledCodeEntry Members

        public bool Disassemble(UInt32 uiStartAddress, System.Text.StringBuilder sb)
        {
            string stLine = string.Format(";Begin jumptable: {0} - {1}", Start, End);
            sb.Append(stLine + System.Environment.NewLine);

            UInt32 dwAddress = uiStartAddress;

            for (int i = 0; i < this.Length; i++)
            {
                // Each row shows the slot address, the stored offset and the target address it
                // points to.
                sb.AppendFormat("{0:X8}\t{1:X8}\t(@{2:X8})\r\n", dwAddress, m_arOffsets[i], uiStartAddress + m_arOffsets[i]);
                dwAddress += 4;
            }
            sb.Append(";End jumptable");

            return true;
        }

        #endregion
        #endregion
    }
}
