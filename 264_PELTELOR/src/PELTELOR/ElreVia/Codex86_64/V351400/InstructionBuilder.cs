/*
 * Assembles the bytes of one x86-64 instruction at a time into an in-memory buffer that ToArray
 * hands out and then empties. Callers append prefixes, opcodes and immediates through the Add
 * methods. The ModRM helpers derive REX, ModRM, SIB and displacement bytes for base-plus-offset
 * and base-plus-scaled-index memory operands. The VEX methods choose the two- or three-byte VEX
 * prefix before emitting opcode and operand bytes. Init expects an empty buffer, so each
 * instruction should end with ToArray or XReset before the next Init.
 */
using System.IO;

namespace PELTELOR.ElreVia.Codex86_64.V351400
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
        /// Raises a CPU assertion if bytes from an earlier instruction were never collected, then
        /// discards them either way.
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
        /// The writer is flushed first so every appended byte is in the stream; clearing afterwards
        /// lets the next instruction start at length zero.
        /// </summary>
        public byte[] ToArray()
        {
            m_bw.Flush();
            m_ms.Flush();

            byte[] arbyte = m_ms.ToArray();
            m_ms.SetLength(0);
            return arbyte;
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
        public void AddUInt(uint ui)
        {
            m_bw.Write(ui);
        }
        public void AddUShort(ushort ui)
        {
            m_bw.Write(ui);
        }

        public void AddULong(ulong ul)
        {
            m_bw.Write(ul);
        }

        /// <summary>
        /// Encodes a memory operand base + index*scale + offset, delegating to the base-only
        /// overload when there is no index. Byte order is optional REX, optional 0x0F escape,
        /// opcode bytes, ModRM, SIB, then a displacement of zero, one or four bytes.
        /// </summary>
        public bool AddModRegRm(bool b16BitOpCode, Register RegBase, Register RegIndex, int nOffset, bool bRegOpREX, byte byRegOperand, int nScale, bool b64BitOperand, params byte[] byOpCode)
        {
            if (RegIndex == null)
            {
                return AddModRegRm(b16BitOpCode, RegBase, nOffset, bRegOpREX, byRegOperand, b64BitOperand, byOpCode);
            }
            // RSP cannot be encoded as a SIB index, so this returns false before any byte is
            // written.
            if (RegIndex.Name == Registername.RSP)
            {
                return false;
            }

            // B marks an extended base, X an extended index, R a caller-flagged extended reg
            // operand and W a 64-bit operand; the REX byte is written only when at least one of
            // them was set.
            byte rex = 0;
            if (RegBase.NeedsREX)
            {
                rex = CPUx86_64.byREXB_rm;
            }
            if (RegIndex.NeedsREX)
            {
                rex |= CPUx86_64.byREXX_SIB;
            }
            if (bRegOpREX)
            {
                rex |= CPUx86_64.byREXR_reg;
            }
            if (b64BitOperand)
            {
                rex |= CPUx86_64.byREXW_OperandSize;
            }

            if (rex != 0)
            {
                AddByte(rex);
            }

            if (b16BitOpCode)
            {
                AddByte(0xF);
            }
            foreach (byte by in byOpCode)
            {
                AddByte(by);
            }

            byte mod = GetMOD(RegBase.Num, (uint)nOffset);
            byte byReg = byRegOperand;
            // The r/m field takes the ESP encoding because that value tells the CPU a SIB byte
            // follows the ModRM byte.
            byte byRM = (byte)CPUx86_64.ESP_EncodingRM;
            byte modrm = GetModRegRm(mod, byReg, byRM);

            AddByte(modrm);

            if ((nScale > 0) && (nScale != 1) && (nScale != 2) && (nScale != 4) && (nScale != 8))
            {
                return false;   // CPU-specification
            }
            // Example: scale 4, index number 1, base number 3 gives (2<<6)|(1<<3)|3 = 0x8B.
            byte sib = GetSIB(RegBase.Num, RegIndex.Num, nScale);

            AddByte(sib);

            // An 8-bit displacement is the low byte of nOffset, a 32-bit one is written
            // little-endian by AddUInt, and mod zero writes none.
            if (mod == (int)CPUx86_64.MOD.MOD_Offset8Bit)
            {
                AddByte((byte)nOffset);
            }
            else if (mod == (int)CPUx86_64.MOD.MOD_Offset32Bit)
            {
                AddUInt((uint)nOffset);
            }

            return true;
        }

        bool AddModRegRm(bool b16BitOpCode, Register RegBase, int nOffset, bool bRegOpREX, byte byRegOperand, bool b64BitOperand, params byte[] byOpCode)
        {
            byte rex = 0;
            if (RegBase.NeedsREX)
            {
                rex = CPUx86_64.byREXB_rm;
            }
            if (bRegOpREX)
            {
                rex |= CPUx86_64.byREXR_reg;
            }
            if (b64BitOperand)
            {
                rex |= CPUx86_64.byREXW_OperandSize;
            }

            if (rex != 0)
            {
                AddByte(rex);
            }

            if (b16BitOpCode)
            {
                AddByte(0xF);
            }
            foreach (byte by in byOpCode)
            {
                AddByte(by);
            }

            byte mod = GetMOD(RegBase.Num, (uint)nOffset);
            byte byReg = byRegOperand;
            byte byRM = RegBase.Num;

            byte modrm = GetModRegRm(mod, byReg, byRM);

            AddByte(modrm);

            // With the base at the ESP encoding, the r/m value itself announces a SIB byte, so one
            // with no scaled index and this base is appended.
            if (RegBase.Num == (int)CPUx86_64.ESP_EncodingRM)
            {
                AddByte(CPUx86_64.ESP_SIB_no_scaled_index_and_base);
            }

            if (mod == (int)CPUx86_64.MOD.MOD_Offset8Bit)
            {
                AddByte((byte)nOffset);
            }
            else if (mod == (int)CPUx86_64.MOD.MOD_Offset32Bit)
            {
                AddUInt((uint)nOffset);
            }

            return true;
        }

        /// <summary>
        /// Bits 7-6 hold log2 of the scale, bits 5-3 the index and bits 2-0 the base; any scale
        /// other than 2, 4 or 8, including zero and negatives, encodes as factor 1.
        /// </summary>
        byte GetSIB(byte RegBase, byte RegIndex, int nScale)
        {
            byte by_Scale = 0;
            if (nScale > 1)
            {
                if (nScale == 2)
                {
                    by_Scale = 1;
                }
                else if (nScale == 4)
                {
                    by_Scale = 2;
                }
                else if (nScale == 8)
                {
                    by_Scale = 3;
                }
            }
            byte sib = (byte)((by_Scale << 6) | (RegIndex << 3) | RegBase);
            return sib;
        }

        /// <summary>
        /// A zero offset uses the no-displacement mode, offsets that fit a signed byte use the
        /// 8-bit mode and all others the 32-bit mode. The exception is a zero offset with a base
        /// numbered RIP_DisplacementMode, which takes the 8-bit mode so one zero byte is emitted.
        /// </summary>
        byte GetMOD(byte RegBase, uint uiOffset)
        {
            byte by = 0xFF;
            if (uiOffset == 0)
            {
                by = (int)CPUx86_64.MOD.MOD_Offset0Bit;
                if (RegBase == (int)CPUx86_64.RIP_DisplacementMode)
                {
                    by = (int)CPUx86_64.MOD.MOD_Offset8Bit;
                }
            }
            else if (CPUx86_64.FitsIn8BitsSigned(uiOffset))
            {
                by = (int)CPUx86_64.MOD.MOD_Offset8Bit;
            }
            else
            {
                by = (int)CPUx86_64.MOD.MOD_Offset32Bit;
            }
            return by;
        }

        /// <summary>
        /// Example: mod 1, reg 2, rm 5 gives (1&lt;&lt;6)|(2&lt;&lt;3)|5 = 0x55; the inputs are not
        /// masked, so values above 7 would spill into the neighbouring field.
        /// </summary>
        byte GetModRegRm(byte byMOD, byte byREG, byte byRM)
        {
            byte nModRegRm = (byte)(((byMOD << 6) | (byREG << 3)) | byRM);
            return nModRegRm;
        }

        /// <summary>
        /// Emits a VEX instruction with a memory operand: prefix, one opcode byte, ModRM, optional
        /// SIB and displacement. When regVEXOperand2 is given, a trailing byte follows with that
        /// register's number in its high four bits. regVEXOperand fills the VEX register field and
        /// regModRMOperand the ModRM reg field.
        /// </summary>
        public void AddVEXEncoded(byte mapSelect, byte rexWE, Register regVEXOperand, byte length, byte opcodeExtension, byte byOpCode, Register regBase, Register regIndex, int nOffset, Register regModRMOperand, int nScale, Register regVEXOperand2)
        {
            byte rexR = (byte)(regModRMOperand.NeedsREX ? 1 : 0);
            byte rexX = (byte)((regIndex != null && regIndex.NeedsREX) ? 1 : 0);
            byte rexB = (byte)((regBase != null && regBase.NeedsREX) ? 1 : 0);

            // The two-byte C5 form cannot carry X, B, a map other than 1 or a set W, so any of
            // those forces the three-byte C4 form.
            if (rexX == 0 && rexB == 0 && mapSelect == 1 && rexWE == 0)
            {
                AddVEX2Prefix(rexR, regVEXOperand, length, opcodeExtension);
            }
            else
            {
                AddVEX3Prefix(rexR, rexX, rexB, mapSelect, rexWE, regVEXOperand, length, opcodeExtension);
            }

            // Only the low three bits of the reg operand go into ModRM; its fourth bit travels as
            // R in the VEX prefix.
            byte byReg = (byte)(regModRMOperand.Num % 8);
            AddByte(byOpCode);
            if (regIndex == null)
            {
                byte mod = GetMOD(regBase.Num, (uint)nOffset);
                byte byRM = regBase.Num;

                byte modrm = GetModRegRm(mod, byReg, byRM);

                AddByte(modrm);

                if (regBase.Num == (int)CPUx86_64.ESP_EncodingRM)
                {
                    AddByte(CPUx86_64.ESP_SIB_no_scaled_index_and_base);
                }

                if (mod == (int)CPUx86_64.MOD.MOD_Offset8Bit)
                {
                    AddByte((byte)nOffset);
                }
                else if (mod == (int)CPUx86_64.MOD.MOD_Offset32Bit)
                {
                    AddUInt((uint)nOffset);
                }
            }
            else
            {
                byte mod = GetMOD(regBase.Num, (uint)nOffset);
                byte byRM = (byte)CPUx86_64.ESP_EncodingRM;

                byte modrm = GetModRegRm(mod, byReg, byRM);

                AddByte(modrm);

                if ((nScale > 0) && (nScale != 1) && (nScale != 2) && (nScale != 4) && (nScale != 8))
                {
                    m_cpu.Assert(false, "Invalid scale for memory access.");
                    return;   // CPU-specification
                }
                byte sib = GetSIB(regBase.Num, regIndex.Num, nScale);

                AddByte(sib);

                if (mod == (int)CPUx86_64.MOD.MOD_Offset8Bit)
                {
                    AddByte((byte)nOffset);
                }
                else if (mod == (int)CPUx86_64.MOD.MOD_Offset32Bit)
                {
                    AddUInt((uint)nOffset);
                }
            }
            if (regVEXOperand2 != null)
            {
                AddByte((byte)(regVEXOperand2.Num << 4));
            }
        }

        /// <summary>
        /// Register-to-register VEX form: mod is fixed at 11, regOperand1 goes in reg and
        /// regOperand2 in r/m, and their fourth bits travel as VEX R and B. No SIB or displacement
        /// is written.
        /// </summary>
        public void AddVEXEncodedNoMem(byte mapSelect, byte rexWE, Register regVEXOperand, byte length, byte opcodeExtension, byte byOpCode, Register regOperand1, Register regOperand2)
        {
            byte rexR = (byte)(regOperand1.NeedsREX ? 1 : 0);
            byte rexX = (byte)0;
            byte rexB = (byte)(regOperand2.NeedsREX ? 1 : 0);

            if (rexX == 0 && rexB == 0 && mapSelect == 1 && rexWE == 0)
            {
                AddVEX2Prefix(rexR, regVEXOperand, length, opcodeExtension);
            }
            else
            {
                AddVEX3Prefix(rexR, rexX, rexB, mapSelect, rexWE, regVEXOperand, length, opcodeExtension);
            }

            byte modReg = (byte)(regOperand1.Num % 8);
            byte modRM = (byte)(regOperand2.Num % 8);

            AddByte(byOpCode);

            byte modregrm = (byte)(0b11000000 | (modReg << 3) | modRM);

            AddByte(modregrm);
        }

        /// <summary>
        /// Writes C4 and two payload bytes, returning false without writing anything when the
        /// register number exceeds 15, simdExt exceeds 3, or mapSelect is outside 1 to 3. A null
        /// register encodes as number 0.
        /// </summary>
        public bool AddVEX3Prefix(byte rexR, byte rexX, byte rexB, byte mapSelect, byte rexWE, Register reg, byte length, byte simdExt)
        {
            byte regNum = (reg == null) ? (byte)0 : reg.Num;

            if (regNum >= 16)
            {
                return false;
            }
            if (simdExt >= 4)
            {
                return false;
            }
            if (mapSelect == 0 || mapSelect >= 4)
            {
                return false;
            }

            // C4
            AddByte(0xC4);
            
            // 8 bits containing inv. REX.R, inv. REX.X, inv. REX.B and 5-bit map_select
            byte regOpExt = 0;

            // R, X and B are stored inverted, so a zero flag sets its bit; for example rexR 1,
            // rexX 0, rexB 0 and map 1 give 0b01100001 = 0x61.
            if (rexR == 0)
            {
                regOpExt |= 0b10000000;
            }
            if (rexX == 0)
            {
                regOpExt |= 0b01000000;
            }
            if (rexB == 0)
            {
                regOpExt |= 0b00100000;
            }
            regOpExt |= (byte)(mapSelect & 0b00011111);

            AddByte(regOpExt);

            // 8 bits containing REX.W, 1's complement of a 4-bit reg-field and the 2-bit SIMD extension

            byte rest = 0;

            if (rexWE == 1)
            {
                rest |= 0b10000000;
            }

            // The register number is stored inverted in bits 6-3, and only length 1 sets the L
            // bit; for example W 0, register 3, length 1 and simdExt 1 give (12<<3)|4|1 = 0x65.
            rest |= (byte)((~(regNum) & 0b1111) << 3);
            if (length == 1)
            {
                rest |= 0b00000100;
            }
            rest |= (byte)(simdExt & 3);

            AddByte(rest);
            return true;
        }

        /// <summary>
        /// Writes C5 and one byte of inverted R, inverted register number, L and SIMD extension,
        /// returning false without writing when the register number exceeds 15 or simdExt exceeds
        /// 3. Example: rexR 0, null register, length 0 and simdExt 0 give 0x80|0x78 = 0xF8.
        /// </summary>
        public bool AddVEX2Prefix(byte rexR, Register reg, byte length, byte simdExt)
        {
            byte regNum = (reg == null) ? (byte)0 : reg.Num;

            if (regNum >= 16)
            {
                return false;
            }
            if (simdExt >= 4)
            {
                return false;
            }

            // C5
            AddByte(0xC5);

            // 8 bits containing inv. REX.R, 1's complement of a 4-bit reg-field and the 2-bit SIMD extension

            byte rest = 0;

            if (rexR == 0)
            {
                rest |= 0b10000000;
            }

            rest |= (byte)((~(regNum) & 0b1111) << 3);
            if (length == 1)
            {
                rest |= 0b00000100;
            }
            rest |= (byte)(simdExt & 3);

            AddByte(rest);
            return true;
        }
    }
}
