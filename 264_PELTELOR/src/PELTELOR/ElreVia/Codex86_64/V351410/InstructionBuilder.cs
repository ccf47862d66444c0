/*
 * Builds x86-64 machine code in a memory buffer. Callers add the bytes of one instruction in their
 * final order: optional prefix, REX, the 0x0F escape, the opcode, ModRM, SIB and displacement. The
 * ModRM and SIB helpers work out those bytes from Register numbers and an offset. ToArray returns
 * the bytes collected so far and empties the buffer for the next instruction.
 */
using System.IO;

namespace PELTELOR.ElreVia.Codex86_64.V351410
{
    public class InstructionBuilder
    {
        private MemoryStream m_ms;
        private BinaryWriter m_bw;
        private CPUx86_64 m_cpu = null;

        //constructor
        public InstructionBuilder(CPUx86_64 cpu)
        {
            m_ms = new MemoryStream();
            m_bw = new BinaryWriter(m_ms);
            m_cpu = cpu;
        }

        //reset the object (should only be called after ToArray is called)
        public void Init()
        {
            // Expects an empty buffer, which ToArray leaves behind. It asserts otherwise, then
            // clears the buffer anyway.
            if( this.m_ms.Length != 0)
            {
                m_cpu.Assert(false, "IB state" );
            }
	        this.m_ms.SetLength(0);
        }

        /// <summary>
        /// Clears the buffer without the emptiness check that Init makes.
        /// </summary>
        public void XReset()
        {
            m_ms.SetLength(0);
        }

        //ToArray returns all added instructions into a byte array
        public byte[] ToArray()
        {
            m_bw.Flush();
            m_ms.Flush();
            byte[] ret = m_ms.ToArray();
            // Truncates the buffer so the next instruction starts with no leftover bytes.
            m_ms.SetLength(0);
            return ret;
        }

        //AddByte adds an opcode or operand or something to the instruction byte array
        public void AddByte(byte by)
        {
            m_bw.Write(by);
        }

        //write a variable number of bytes on the stream
        public void AddBytes(params byte[] bytes)
        {
            foreach (byte by in bytes)
                m_bw.Write(by);
        }

        //AddUInt adds an UNSIGN int32 to the instruction array
        //(needed for requests to memory addresses)
        public void AddUInt(uint ui)
        {
            // BinaryWriter writes this as 4 little-endian bytes.
            m_bw.Write(ui);
        }

        //AddULong adds an 8 byte long to the instruction array
        public void AddULong(ulong ul)
        {
            // Written as 8 little-endian bytes.
            m_bw.Write(ul);
        }

        //AddModRegRm adds a complete instruction in the manner
        //of the modrm-byte scheme with an Offset (i.E: "[RAX + 0x12345678]" )
        public bool AddModRegRm(bool b16BitOpCode, Register RegBase, Register RegIndex, int nOffset, bool bRegOpREX, byte byRegOperand, int nScale, bool b64BitOperand, params byte[] byOpCode )
	{
	    // With no index register, no SIB byte is needed, so the work is handed to the base-only
	    // overload.
	    if( RegIndex == null)
        {
            return AddModRegRm( b16BitOpCode, RegBase, nOffset, bRegOpREX, byRegOperand, b64BitOperand, byOpCode );
        }
        else
        {
            // Index field value 4 in a SIB byte means "no index", so RSP cannot be an index.
            // Returns false before any byte is written.
            if( RegIndex.Name == Registername.RSP)
                return false;
        }

        byte by = 0;

        // REX.B extends the base, REX.X the index and REX.R the reg operand, and REX.W selects
        // 64-bit operands. The prefix is only written when at least one bit is set.
        if (RegBase.NeedsREX)
            by = CPUx86_64.byREXB_rm;
        if (RegIndex.NeedsREX)
            by |= CPUx86_64.byREXX_SIB;
        if (bRegOpREX)
            by |= CPUx86_64.byREXR_reg;
        if (b64BitOperand)
            by |= CPUx86_64.byREXW_OperandSize;

        if (by != 0)
            AddByte( by );
        // The 0x0F escape goes after REX, because REX must come directly before the opcode bytes.
        if (b16BitOpCode )
            AddByte(0x0F);

        foreach (byte b in byOpCode)
            AddByte( b);

        byte MOD = GetMOD( RegBase, (uint)nOffset);
        byte REG = byRegOperand;
        // An rm value of 4 tells the CPU that a SIB byte follows.
        byte RM = 0x04;
        byte mri = GetModRegRm(MOD, REG, RM);
        AddByte( mri );

        // Scales of zero or below pass this check and are encoded as factor 1 by GetSIB.
        if(nScale > 0 && nScale != 1 && nScale != 2 && nScale != 4 && nScale != 8)
        {
            return false;
        }

        byte byte1 = GetSIB( RegBase, RegIndex, nScale );

	    AddByte( byte1 );

        // Mod 1 takes a one-byte displacement, mod 2 takes four bytes, and mod 0 takes none.
        if( MOD == 0x1)
            AddByte((byte)nOffset);
        else if( MOD == 2 )
            AddUInt((uint)nOffset);

        return true;
    }

        private bool AddModRegRm(bool b16BitOpCode, Register RegBase, int nOffset, bool bRegOpREX, byte byRegOperand, bool b64BitOperand, params byte[] byOpCode)
        {
            byte by = 0;

            if (RegBase.NeedsREX)
                by = CPUx86_64.byREXB_rm;
            if (bRegOpREX)
                by |= CPUx86_64.byREXR_reg;
            if (b64BitOperand)
                by |= CPUx86_64.byREXW_OperandSize;

            if (by != 0)
                AddByte(by);
            if (b16BitOpCode)
                AddByte(0x0F);

            foreach (byte b in byOpCode)
                AddByte(b);

            byte MOD = GetMOD(RegBase, (uint)nOffset);
            byte REG = byRegOperand;
            byte RM = RegBase.Num;
            byte mri = GetModRegRm(MOD, REG, RM );
            AddByte( mri );

            // rm 4 (RSP or R12) means a SIB byte follows, so 0x24 is added: scale 1, no index,
            // base 4.
            if (RegBase.Num == 0x4)
                AddByte( 0x24 );

            if (MOD == 0x1)
                AddByte( (byte)nOffset);
            else if (MOD == 2)
                AddUInt((uint)nOffset);

            return true;
        }

        private byte GetSIB(Register RegBase, Register RegIndex, int nScale)
        {
            // Scale 2, 4 and 8 map to ss 1, 2 and 3. For example, base RAX, index RCX and scale 4
            // give (2<<6)|(1<<3)|0 = 0x88.
            byte ss = 0;

            if (nScale > 1)
            {
                if (nScale == 2)
                    ss = 0x01;
                else if (nScale == 4)
                    ss = 0x02;
                else if (nScale == 8)
                    ss = 0x03;
            }

            return (byte) (((byte) (ss << 6)) | ((byte) (RegIndex.Num << 3) ) | RegBase.Num);
        }

        //calculates the MOD-byte of the modrm(reg/rm)-scheme
        private byte GetMOD( Register RegBase, uint uiOffset)
        {
            byte mod = 0xFF;

            // Mod 0 with a base numbered 5 (RBP or R13) would mean a different addressing form, so
            // a zero offset there uses mod 1 with a zero byte. An offset of 0x12 gives mod 1 when
            // the helper accepts it, and 0x1234 gives mod 2.
            if (uiOffset == 0)
            {
                mod = 0x00;
                if (RegBase.Num == 0x5)
                    mod = 0x01;
            }
            else if (Helper.FitsIn8BitsSigned(uiOffset) )
                mod = 0x01;
            else
                mod = 0x02;

            return mod;
        }

        //This function calculates the modrm-byte
        private byte GetModRegRm(byte byMOD, byte byREG, byte byRM )
        {
            // For example, mod 1, reg 2 and rm 3 give 0x40|0x10|3 = 0x53.
            return (byte) (((byte)(byMOD << 6)) | ((byte)(byREG << 3)) | byRM );
        }

        /// <summary>
        /// Encodes a register-to-register operation (mod 3). The mandatory prefix comes before REX,
        /// and reg1 goes in the reg field with REX.R while reg2 goes in rm with REX.B. REX.W is
        /// never set. For example, reg1 XMM9 and reg2 XMM2 give REX.R and modrm 0xC0|(1&lt;&lt;3)|2
        /// = 0xCA.
        /// </summary>
        public void AddREXEncodedNoMem( bool b16BitOpcode, byte mandantoryPrefix, byte opcode, Register reg1, Register reg2 )
        {
            if( mandantoryPrefix != 0 )
                AddByte(mandantoryPrefix);

            byte byREX = 0;

            if (reg1.NeedsREX)
                byREX |= CPUx86_64.byREXR_reg;
            if (reg2 != null && reg2.NeedsREX)
                byREX |= CPUx86_64.byREXB_rm;

            if (byREX != 0)
                AddByte(byREX);

            byte modrm;
            if (reg2 != null)
                modrm = (byte) (0xC0 | (reg1.NumMod8 << 3) | reg2.NumMod8);
            else
                modrm = (byte)(0xC0 | (reg1.NumMod8 << 3));

            if( b16BitOpcode )
                AddByte(0x0F);

            AddBytes(opcode,modrm);
        }
    }
}
