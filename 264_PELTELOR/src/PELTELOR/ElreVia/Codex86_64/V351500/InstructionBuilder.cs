/*
 * Assembles x86-64 instruction bytes in a memory buffer through a BinaryWriter, which writes
 * multi-byte values little-endian. Callers add prefix, opcode, ModRM, SIB and displacement bytes
 * through the Add methods, then take the finished bytes with ToArray, which also empties the
 * buffer. AddModRegRm chooses between the SIB form and the plain base-register form. It derives
 * the REX bits, the mod field and the displacement size from the registers and the offset.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System.IO;
using System.Linq;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Codex86_64.V351500
{
    public class InstructionBuilder
    {
        MemoryStream m_ms;
        BinaryWriter m_bw;
        CPUx86_64 m_cpu;

        public InstructionBuilder(CPUx86_64 cpu)
        {
            m_ms = new MemoryStream();
            m_bw = new BinaryWriter(m_ms);
            m_cpu = cpu;
        }
        /// <summary>
        /// Expects an empty buffer, meaning the previous instruction was taken with ToArray or
        /// discarded with XReset. Otherwise it asserts, and it clears the buffer either way.
        /// </summary>
        public void Init()
        {
            if (m_ms.Length != 0)
            {
                m_cpu.Assert(false, "IB state");
            }
            m_ms.SetLength(0);
        }
        public void XReset()
        {
            m_ms.SetLength(0);
        }
        /// <summary>
        /// Flushes the writer before reading the stream so that no written byte is missing, then
        /// clears the buffer for the next instruction.
        /// </summary>
        public byte[] ToArray()
        {
            m_bw.Flush();
            m_ms.Flush();
            
            byte[] ret = m_ms.ToArray();
            m_ms.SetLength(0);
            return ret;
        }
        public void AddByte(byte by)
        {
            m_bw.Write(by);
        }
        public void AddBytes(params byte[] bytes)
        {
            foreach (byte by in bytes)
            {
                m_bw.Write(by);
            }
        }
        public void AddUShort(ushort us)
        {
            m_bw.Write(us);
        }
        public void AddUInt(uint ui)
        {
            m_bw.Write(ui);
        }
        public void AddULong(ulong ul)
        {
            m_bw.Write(ul);
        }
        /// <summary>
        /// Encodes a memory operand of the form base + index * scale + offset; without an index it
        /// falls back to the plain base form. RSP as index is rejected before any byte is written.
        /// Byte order: REX if any bit is set, the 0x0F escape, the opcode bytes, ModRM with rm 4 to
        /// announce the SIB byte, the SIB byte, then an 8- or 32-bit displacement as chosen by
        /// GetMOD.
        /// </summary>
        public bool AddModRegRm(bool b16BitOpCode, Register RegBase, Register RegIndex, int nOffset, bool bRegOpREX, byte byRegOperand, int nScale, bool b64BitOperand, params byte[] byOpCode)
        {
            if (RegIndex == null)
            {
                return AddModRegRm(b16BitOpCode, RegBase, nOffset, bRegOpREX, byRegOperand, b64BitOperand, byOpCode);
            }
            if (RegIndex.Name == Registername.RSP) // stack pointer may not be used as index
            {
                return false;
            }
            byte by = 0;
            if (RegBase.NeedsREX)
            {
                by = (byte)CPUx86_64.byREXB_rm;
            }
            if (RegIndex.NeedsREX)
            {
                by = (byte)(by | (byte)CPUx86_64.byREXX_SIB);
            }
            if (bRegOpREX)
            {
                by = (byte)(by | (byte)CPUx86_64.byREXR_reg);
            }
            if (b64BitOperand)
            {
                by = (byte)(by | (byte)CPUx86_64.byREXW_OperandSize);
            }
            if (by != 0)
                AddByte(by);
            if (b16BitOpCode)
                AddByte(0x0f);
            foreach (byte byO in byOpCode)
            {
                AddByte(byO);
            }
            byte MOD = GetMOD(RegBase, (uint)nOffset),
                 REG = byRegOperand,
                 RM = 4;
            byte modregrm = GetModRegRm(MOD, REG, RM);
            AddByte(modregrm);
            // A scale of 0 or below passes this check and is encoded like a scale of 1.
            if (nScale > 0 && nScale != 1 && nScale != 2 && nScale != 4 && nScale != 8)
            {
                return false;
            }
            byte sib = GetSIB(RegBase, RegIndex, nScale);
            AddByte(sib);
            if (MOD == 0x1)
            {
                AddByte((byte)nOffset);
            }
            else if (MOD == 0x2)
            {
                AddUInt((uint)nOffset);
            }
            return true;
        }
        /// <summary>
        /// Base-register form, where rm holds the base register's number directly.
        /// </summary>
        private bool AddModRegRm(bool b16BitOpCode, Register RegBase, int nOffset, bool bRegOpREX, byte byRegOperand, bool b64BitOperand, params byte[] byOpCode)
        {
            byte by = 0;
            if (RegBase.NeedsREX)
            {
                by = (byte)CPUx86_64.byREXB_rm;
            }
            if (bRegOpREX)
            {
                by = (byte)(by | (byte)CPUx86_64.byREXR_reg);
            }
            if (b64BitOperand)
            {
                by = (byte)(by | (byte)CPUx86_64.byREXW_OperandSize);
            }
            if (by != 0)
                AddByte(by);
            if (b16BitOpCode)
                AddByte(0x0f);
            foreach (byte byO in byOpCode)
            {
                AddByte(byO);
            }
            byte MOD = GetMOD(RegBase, (uint)nOffset),
                 REG = byRegOperand,
                 RM = RegBase.Num;
            byte modregrm = GetModRegRm(MOD, REG, RM);
            AddByte(modregrm);
            // In ModRM, rm 4 always means a SIB byte follows, so a base whose number is 4 needs
            // one even without an index.
            if (RegBase.Num == 4) // 4 = stackpointer
            {
                AddByte(0x24);  // RM Register needs SIB extension
            }
            if (MOD == 0x1)
            {
                AddByte((byte)nOffset);
            }
            else if (MOD == 0x2)
            {
                AddUInt((uint)nOffset);
            }
            return true;
        }

        /// <summary>
        /// Packs the scale (1, 2, 4, 8 as 0 to 3) into bits 6-7, the index into bits 3-5 and the
        /// base into bits 0-2. Example: scale 4, index number 1 and base number 3 give (2 &lt;&lt;
        /// 6) | (1 &lt;&lt; 3) | 3 = 139.
        /// </summary>
        private byte GetSIB(Register RegBase, Register RegIndex, int nScale)
        {
            byte SCALE = 0;
            if (nScale > 1)
            {
                if (nScale == 2)
                {
                    SCALE = 0x1;
                }
                else if (nScale == 4)
                {
                    SCALE = 0x2;
                }
                else if (nScale == 8)
                {
                    SCALE = 0x3;
                }
            }
            return (byte)((((byte)(SCALE << 6)) | (byte)((RegIndex.Num) << 3)) | RegBase.Num);
        }

        /// <summary>
        /// mod 0 means no displacement, 1 an 8-bit one and 2 a 32-bit one. A base with number 5 and
        /// offset 0 still gets mod 1, because mod 0 with rm 5 selects a different addressing form;
        /// a zero 8-bit displacement is written instead.
        /// </summary>
        private byte GetMOD(Register RegBase, uint uiOffset)
        {
            byte ret = 0xFF;
            if (uiOffset == 0x0)
            {
                ret = 0x0;
                if (RegBase.Num == 0x5) // 5 = basepointer
                {
                    ret = 0x1;
                }
            }
            else if (Helper.FitsIn8BitsSigned(uiOffset))
            {
                ret = 0x1;

            }
            else
            {
                ret = 0x2;
            }
            return ret;
        }
        /// <summary>
        /// Example: mod 1, reg 2 and rm 5 give 64 | 16 | 5 = 85.
        /// </summary>
        private byte GetModRegRm(byte byMOD, byte byREG, byte byRM)
        {
            return (byte)(((((byte)(byMOD << 0x6)) /* mod field */| (byte)(byREG << 0x3)) /* reg field */| byRM) /* r/m field */);
        }
        /// <summary>
        /// Encodes a register-to-register instruction with mod 3. The mandatory prefix comes first,
        /// then REX, which must directly precede the opcode bytes, then the 0x0F escape, the opcode
        /// and ModRM. reg1 goes in the reg field with REX.R and reg2 in rm with REX.B; without
        /// reg2, rm is 0.
        /// </summary>
        public void AddREXEncodedNoMem(bool b16BitOpcode, byte mandantoryPrefix, byte opcode, Register reg1, Register reg2)
        {
            if (mandantoryPrefix != 0)
            {
                AddByte(mandantoryPrefix);
            }
            byte byRex = (byte)0;
            if (reg1.NeedsREX)
            {
                byRex |= CPUx86_64.byREXR_reg;
            }
            if (reg2 != null && reg2.NeedsREX)
            {
                byRex |= CPUx86_64.byREXB_rm;
            }
            if (byRex != 0)
            {
                AddByte(byRex);
            }
            byte b7; // modrm
            if (reg2 != null)
            {
                b7 = (byte)(0xC0 // MOD: register (3)
                           | (reg1.NumMod8 << 3)
                           | reg2.NumMod8);
            }
            else
            {
                b7 = (byte)(0xC0 // MOD: register (3)
                           | (reg1.NumMod8 << 3));
            }
            if (b16BitOpcode)
            {
                AddByte(0x0f);
            }
            AddBytes(new byte[] { opcode, b7 });
        }
    }
}
