/*
 * Text-only entry created by CompiledCode.AppendComment and AppendError. It takes zero bytes and
 * writes nothing, so offsets and distances are unchanged, yet its text shows in disassembly.
 * During Generate, the text of error entries is added to the parse tree as errors.
 */
using System;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
    public class StringEntry : ICompiledCodeEntry
    {
        private String m_stText = String.Empty;
        private bool m_bError = true;

        public StringEntry(bool bError, String st)
        {
            m_bError = bError;
            m_stText = st;
        }

        // ICompiledCodeEntry Members
        public UInt32 CodeSize
        {
            get
            {
                // Zero size keeps the entries before and after it at the same offsets.
                return 0;
            }
        }
 
        public void WriteCode(BinaryWriter bw)
        {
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
            // The text is printed as stored; AppendComment and AppendError have already prefixed
            // it with ';'.
            sb.Append(m_stText);
            return true;
        }

        #region ICompiledCodeEntry Members


        public bool IsBranch()
        {
            return false;
        }

        #endregion

        #region StringEntry methods

        public string Text
        {
            get
            {
                return m_stText;
            }
        }

        public bool IsError()
        {
            return m_bError;
        }

        #endregion
    }
}
