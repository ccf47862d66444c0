/*
 * Emits a constant as raw bytes inside the code stream; its size is the byte count. It is not an
 * instruction, so GetDistance skips over it. CompiledCode.Generate extends a breakpoint's range
 * across the StringConstantEntry entries that follow it. Disassembly prints the text form, then a
 * hex dump in rows of 4 bytes.
 */
using System;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
    /// <summary>
    /// Represents any constants which can not be represented by the CalculatorValue Class
    /// Therefore Constants with more than 8 Bytes are stored here.
    /// During disassembling this values can be shown as it is, since they are mostly
    /// readable strings -> comments.
    /// </summary>
    public class StringConstantEntry : ICompiledCodeEntry
    {
        private byte[] m_byConstant;
        /// <summary>
        /// The text appears only in the disassembly and is never written to the code.
        /// </summary>
        private string m_st;
        
        //---- Constructor --------------------------------------------------------

        public StringConstantEntry(string st, byte[] bytes)
        {
            m_st = st;
            m_byConstant = bytes;
        }

        // ICompiledCodeEntry Members
        public UInt32 CodeSize
        {
            get
            {
                return (UInt32)m_byConstant.Length;
            }
        }
 
        public void WriteCode(BinaryWriter bw)
        {
            bw.Write(m_byConstant);
        }

        public void AddRelocations(RelocationList rl, Int32 nCurrentOffset)
        {
        }

        public void AddBreakpointSuccessors(Int32 nCurrentOffset, Int32 nSuccessorOffset, ICompilerVersionManager6 compilerVersionMgr)
        {
        }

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

        public IBreakpoint Breakpoint
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public bool Disassemble(UInt32 uiStartAddress, StringBuilder sb)
        {
            sb.Append(";Begin constant:\r\n");
            sb.Append(";" + m_st + "\r\n");
            string stLine;

            UInt32 dwAddress = uiStartAddress;
            string stHex = String.Empty;
            int nCount = 0;
            for (int i = 0; i < this.m_byConstant.Length; i++)
            {
                // Each byte becomes two hex digits. After every fourth byte, a row is printed at
                // the address of its first byte.
                stHex += String.Format("{0:X2}", this.m_byConstant[i]);
                nCount++;
                if (nCount == 4)
                {
                    stLine = String.Format("{0:X8}\t{1}\r\n", dwAddress, stHex);
                    sb.Append(stLine);
                    stHex = String.Empty;
                    dwAddress += 4;
                    nCount = 0;
                }
            }
            // This prints a partial last row: 10 bytes give rows at the start, at +4, and a 2-byte
            // row at +8.
            if (stHex.Length > 0)
            {
                stLine =  String.Format("{0:X8}\t{1}\r\n", dwAddress, stHex);
                sb.Append(stLine);
            }

            sb.Append(";End constant");
            return true;
        }

        #region ICompiledCodeEntry Members


        public bool IsBranch()
        {
            return false;
        }

        #endregion
    }
}
