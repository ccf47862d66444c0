/*
 * Emits 32-bit x86 code that reads, writes, sets or resets variables reached through an EBP/ESP
 * frame offset, an absolute address, a dereferenced base pointer, a base pointer in EBX, or a
 * single bit. The access methods other than the bit ones wrap their work in HandleIndexPreLoad and
 * HandleIndexPostLoad, which supply an index register and a literal index part that every load and
 * store adds into its address. Scalar values travel in EAX, two-register values in EAX (low dword)
 * and ECX (dword at offset + 4), and SSE classes in the top-of-stack XMM register. Set and Reset
 * store only when a value register passes a test, and version flags choose between instruction
 * forms.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Objects.TargetSettings;
using PELTELOR.ElreVia.Core.Symbol;
using PELTELOR.ElreVia.Core.VirtualTree;

namespace PELTELOR.ElreVia.Code386
{
    public partial class Code386 :
        ICodegenerator8,
        ICodegenerator7,
        ICodegenerator6,
        ICodegenerator5,
        ICodegenerator4,
        ICodegenerator3,
        ICodegenerator2,
        ICodegenerator,
        IDisassembler3,
        IDisassembler2,
        IDisassembler,
        ISubroutineCodegenerator
    {
        #region ICodegenerator3 Member

        /// <summary>
        /// Emits a read or a conditional write of one bit of a variable. Set, Reset and Write take
        /// their condition from EDX, which GenerateBitAccess fills from EAX before calling here.
        /// </summary>
        public void CodeBitAccess(Access access, TypeClass tc, int nBitNr)
        {
            // The bit number is reduced modulo the type width in bits, e.g. a 2-byte type with
            // nBitNr 19 gives 19 % 16 = 3.
            int iSize = this.Adapter.GetTypeSize(tc);
            if (iSize > 0)
            {
                nBitNr %= (iSize << 3);
            }
            else
            {
                // A size of zero or less only raises the debug assertion, and nBitNr is then used
                // unreduced.
                this.DebugAssert(false, "Bitoperation on invalid size");
            }
            if (access == Access.Read)
            {
                this.m_cpu.CodeReadBit((byte)nBitNr);
            }
            else
            {
                if (access == Access.Set || access == Access.Reset || access == Access.Write)
                {
                    // The label marks the point reached when the EDX test sets the zero flag, so
                    // the bit-changing code placed before it is skipped.
                    string sLabelOn = this.Adapter.MakeUniqueLabel("SR_END");
                    // The version flag selects a byte-wide Bool form of the EDX test instead of
                    // the dword-wide integer form.
                    if (this.bVersionGreaterEqualV3202)
                    {
                        this.m_cpu.CodeByteOp(Operator.NotEqual, TypeClass.Bool, Register.EDX, Register.EDX);
                    }
                    else
                    {
                        this.m_cpu.CodeIntOp(Operator.NotEqual, TypeClass.DWord, Register.EDX, Register.EDX);
                    }
                    this.GenerateJump(Condition.Z, sLabelOn, false);
                    if (access == Access.Set)
                    {
                        // Set writes a one bit only when the jump is not taken and leaves the bit
                        // as it was otherwise. Reset below does the same with a zero bit.
                        this.m_cpu.CodeWriteBit((byte)nBitNr, true);
                        this.m_cpu.DefineLabel(sLabelOn);
                    }
                    if (access == Access.Reset)
                    {
                        this.m_cpu.CodeWriteBit((byte)nBitNr, false);
                        this.m_cpu.DefineLabel(sLabelOn);
                    }
                    if (access == Access.Write)
                    {
                        // Write always changes the bit: the fall-through path writes one and jumps
                        // over the label, and the jump target writes zero. The bit thus copies the
                        // truth of EDX.
                        this.m_cpu.CodeWriteBit((byte)nBitNr, true);
                        string sLabelEnd = this.Adapter.MakeUniqueLabel("WRITE_END");
                        this.GenerateJump(sLabelEnd);
                        this.m_cpu.DefineLabel(sLabelOn);
                        this.m_cpu.CodeWriteBit((byte)nBitNr, false);
                        this.m_cpu.DefineLabel(sLabelEnd);
                    }
                    return;
                }
                // Reached only for access values other than Read, Set, Reset and Write, for
                // example Access.NONE from BitAccess.
                this.DebugAssert(false, "Unknown bit access");
            }
        }

        /// <summary>
        /// Loads a literal as the value of a variable expression, into a fresh XMM register for SSE
        /// classes or into EAX otherwise.
        /// </summary>
        public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal)
        {
            TypeClass tc = varexp.Type.Class;
            if (this.bVersionGreaterEqualV34200)
            {
                // Under this version flag the class is taken from the dereferenced type instead of
                // the expression type itself.
                tc = varexp.Type.DeRefType.Class;
            }
            if (this.m_bSSE2)
            {
                // The top-of-stack slot must not already own an XMM register, since it is
                // overwritten below without being released.
                this.DebugAssert(this.TopOfStack.XMMRegister == null, "Register already allocated");
            }
            if (this.UseSSE(tc))
            {
                this.TopOfStack.XMMRegister = this.m_SSE2Unit.AllocateRegister();
                this.m_SSE2Unit.LoadLiteral(this.TopOfStack.XMMRegister, literal, tc);
            }
            else
            {
                this.LoadLiteral(literal, tc, Register.EAX);
            }
        }

        /// <summary>
        /// Accesses a field at nOffset from a base address held in EBX, optionally indexed. Values
        /// move through EAX, EAX:ECX or the top-of-stack XMM register, and the method returns true
        /// on every path.
        /// </summary>
        public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
        {
            Register regIndexPart = Register.NONE;
            int nLiteralIndexPart = 0;
            // Computes the register and literal index parts that each load and store below adds to
            // EBX + nOffset. Register.NONE and 0 are the starting values of those outputs.
            this.HandleIndexPreLoad(indexinfo, am, ctype, out regIndexPart, out nLiteralIndexPart);
            // The combined Read|Address mode is tested before plain Read, so an address request
            // yields the effective address in EAX and no value is loaded.
            if (am.GetAccessMode(AccessModeFlags.Read | AccessModeFlags.Address))
            {
                this.m_cpu.CodeLoadRelativeAddress(Register.EAX, Register.EBX, nOffset, regIndexPart, nLiteralIndexPart);
            }
            else
            {
                if (am.GetAccessMode(AccessModeFlags.Read))
                {
                    if (this.UseSSE(ctype.Class))
                    {
                        this.TopOfStack.XMMRegister = this.m_SSE2Unit.AllocateRegister();
                        this.m_SSE2Unit.CodeLoadRelative(this.TopOfStack.XMMRegister, Register.EBX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart);
                    }
                    else if (this.Use2Reg(ctype.Class))
                    {
                        // With the version flag and the 64-bit atomic setting, both halves are
                        // loaded by a single atomic 64-bit load instead of two dword loads.
                        if (this.bVersionGreaterEqualV351100 && this._bAtomicReadWrite64)
                        {
                            this.m_cpu.CodeLoadRelativeAtomic64(Register.EBX, nOffset, regIndexPart, nLiteralIndexPart);
                        }
                        else
                        {
                            // Two dword loads fill ECX from offset + 4 and EAX from offset.
                            this.m_cpu.CodeLoadRelative(Register.ECX, Register.EBX, TypeClass.DWord, nOffset + 4, regIndexPart, nLiteralIndexPart);
                            this.m_cpu.CodeLoadRelative(Register.EAX, Register.EBX, TypeClass.DWord, nOffset, regIndexPart, nLiteralIndexPart);
                        }
                    }
                    else
                    {
                        this.m_cpu.CodeLoadRelative(Register.EAX, Register.EBX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart);
                    }
                }
                else
                {
                    if (am.GetAccessMode(AccessModeFlags.Write))
                    {
                        if (this.UseSSE(ctype.Class))
                        {
                            this.m_SSE2Unit.CodeStoreRelative(this.TopOfStack.XMMRegister, Register.EBX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart);
                        }
                        else if (this.Use2Reg(ctype.Class))
                        {
                            if (this.bVersionGreaterEqualV351100 && this._bAtomicReadWrite64)
                            {
                                // EDI is reserved to hold the target address for the atomic 64-bit
                                // store and released right after it.
                                this.m_cpu.UseReg(Register.EDI);
                                this.m_cpu.CodeLoadRelativeAddress(Register.EDI, Register.EBX, nOffset, regIndexPart, nLiteralIndexPart);
                                this.m_cpu.CodeStoreRelativeAtomic64(Register.EDI);
                                this.m_cpu.FreeReg(Register.EDI);
                            }
                            else
                            {
                                // The non-statement flag is passed as false for both halves,
                                // whereas single-register stores pass IsStatement().
                                this.m_cpu.CodeStoreRelative(Register.EAX, Register.EBX, TypeClass.DWord, nOffset, regIndexPart, nLiteralIndexPart, false);
                                this.m_cpu.CodeStoreRelative(Register.ECX, Register.EBX, TypeClass.DWord, nOffset + 4, regIndexPart, nLiteralIndexPart, false);
                            }
                        }
                        else
                        {
                            this.m_cpu.CodeStoreRelative(Register.EAX, Register.EBX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart, this.IsStatement());
                        }
                    }
                    else if (!am.GetAccessMode(AccessModeFlags.Set) && !am.GetAccessMode(AccessModeFlags.Reset))
                    {
                        // Reached when the mode is none of Read, Write, Set or Reset.
                        this.DebugAssert(false, "AccessMode not defined!");
                    }
                    else
                    {
                        // Set/Reset: EAX is tested and, when the jump on Z is not taken, Set
                        // stores EAX itself while Reset stores zero.
                        string sLabelOn = this.Adapter.MakeUniqueLabel("SETRESET_END");
                        if (this.bVersionGreaterEqualV33020)
                        {
                            this.m_cpu.CodeByteOp(Operator.NotEqual, TypeClass.Bool, Register.EAX, Register.EAX);
                        }
                        else
                        {
                            this.m_cpu.CodeIntOp(Operator.NotEqual, TypeClass.DWord, Register.EAX, Register.EAX);
                        }
                        this.GenerateJump(Condition.Z, sLabelOn, false);
                        if (am.GetAccessMode(AccessModeFlags.Set))
                        {
                            this.m_cpu.CodeStoreRelative(Register.EAX, Register.EBX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart, this.IsStatement());
                        }
                        else
                        {
                            // Reset needs a zero register, so EDX is reserved, loaded with 0, used
                            // for the store and released, leaving EAX unchanged.
                            this.m_cpu.UseReg(Register.EDX);
                            this.m_cpu.CodeLoadConstant(0UL, Register.EDX);
                            this.m_cpu.CodeStoreRelative(Register.EDX, Register.EBX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart, this.IsStatement());
                            this.m_cpu.FreeReg(Register.EDX);
                        }
                        this.m_cpu.DefineLabel(sLabelOn);
                    }
                }
            }
            // Releases whatever HandleIndexPreLoad set up, after the last use of the index parts.
            this.HandleIndexPostLoad(indexinfo);
            return true;
        }

        /// <summary>
        /// Emits a single-bit access of a variable. The variable is generated in Read|Address mode
        /// and CodeBitAccess then reads or writes the bit chosen by nBitNr.
        /// </summary>
        public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr)
        {
            Access bitAccess = this.BitAccess(am, nBitNr);
            // BitAccess maps the access mode and bit number to an Access value, and NONE here
            // means no known bit operation.
            this.DebugAssert(bitAccess != Access.NONE, "Unknown bit access");
            if (bitAccess != Access.Read)
            {
                this.m_cpu.UseReg(Register.EDX);
                // For writes the value to store is in EAX, but generating the variable below uses
                // EAX. The value is therefore parked in EDX, which is also the register
                // CodeBitAccess tests.
                this.m_cpu.CodeMove(Register.EDX, Register.EAX);
            }
            this.SetAccessMode(varexp, AccessModeFlags.Read | AccessModeFlags.Address);
            this.AdapterGenerate(varexp);
            // The bit number is reduced against the size of the dereferenced type class, not the
            // outer type.
            this.CodeBitAccess(bitAccess, ctype.DeRefType.Class, nBitNr);
            if (bitAccess != Access.Read)
            {
                // The written value is moved back into EAX as the result of the expression, and
                // EDX is released.
                this.m_cpu.CodeMove(Register.EAX, Register.EDX);
                this.m_cpu.FreeReg(Register.EDX);
            }
        }

        /// <summary>
        /// Accesses a field at nOffset from a pointer produced by generating deref.Base, with that
        /// pointer ending up in EAX. Values to store are saved first because generating the base
        /// overwrites EAX. The method returns true on every path.
        /// </summary>
        public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
        {
            Register regIndexPart = Register.NONE;
            int nLiteralIndexPart = 0;
            this.HandleIndexPreLoad(indexinfo, am, ctype, out regIndexPart, out nLiteralIndexPart);
            // When the expression is a statement under this version flag, nothing uses its result,
            // so the stored value is not moved back into EAX/ECX afterwards.
            bool noPopNeeded = this.IsStatement() && this.bVersionGreaterEqualV34300;
            bool pushedEsi = false;
            // Save previous value in struct index operator case
            if (am.GetAccessMode(AccessModeFlags.Write) || am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
            {
                // FPU reals and SSE values are not held in EAX, so only integer-register values
                // are saved. EDX receives the value, or its low dword.
                if (!this.m_cpu.IsRealWithFPU(ctype.Class) && !this.UseSSE(ctype.Class))
                {
                    this.m_cpu.UseReg(Register.EDX);
                    this.m_cpu.CodeMove(Register.EDX, Register.EAX);
                    // For 64-bit writes under this version flag the high dword in ECX is also
                    // preserved, because generating the base may change ECX.
                    if (this.bVersionGreaterEqualV33220 && (am.GetAccessMode(AccessModeFlags.Write) && this.Use2Reg(ctype.Class)))
                    {
                        if (this.bVersion351080_OR351130)
                        {
                            // For the two versions named by this flag, ECX goes on the machine
                            // stack instead of straight into ESI, and it is popped into ESI once
                            // the base has been generated.
                            this.m_cpu.CodePush(Register.ECX);
                            pushedEsi = true;
                        }
                        else
                        {
                            this.m_cpu.UseReg(Register.ESI);
                            this.m_cpu.CodeMove(Register.ESI, Register.ECX);
                        }
                    }
                }
            }
            // Generate base var
            this.AdapterGenerate(deref.Base);
            // Restores the high dword that was pushed before base generation, now in ESI where the
            // store code below expects it.
            if (pushedEsi)
            {
                this.m_cpu.UseReg(Register.ESI);
                this.m_cpu.CodePop(Register.ESI);
            }
            // From here on EAX holds the base pointer, so every address is formed as EAX + nOffset
            // plus the index parts.
            if (am.GetAccessMode(AccessModeFlags.Read | AccessModeFlags.Address))
            {
                this.m_cpu.CodeLoadRelativeAddress(Register.EAX, Register.EAX, nOffset, regIndexPart, nLiteralIndexPart);
            }
            else if (am.GetAccessMode(AccessModeFlags.Read))
            {
                if (this.UseSSE(ctype.Class))
                {
                    this.TopOfStack.XMMRegister = this.m_SSE2Unit.AllocateRegister();
                    this.m_SSE2Unit.CodeLoadRelative(this.TopOfStack.XMMRegister, Register.EAX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart);
                }
                else if (this.Use2Reg(ctype.Class))
                {
                    if (this.bVersionGreaterEqualV351100 && this._bAtomicReadWrite64)
                    {
                        this.m_cpu.CodeLoadRelativeAtomic64(Register.EAX, nOffset, regIndexPart, nLiteralIndexPart);
                    }
                    else
                    {
                        // ECX is loaded first from offset + 4, because the next load overwrites
                        // EAX, which is also the base pointer.
                        this.m_cpu.CodeLoadRelative(Register.ECX, Register.EAX, TypeClass.DWord, nOffset + 4, regIndexPart, nLiteralIndexPart);
                        this.m_cpu.CodeLoadRelative(Register.EAX, Register.EAX, TypeClass.DWord, nOffset, regIndexPart, nLiteralIndexPart);
                    }
                }
                else
                {
                    this.m_cpu.CodeLoadRelative(Register.EAX, Register.EAX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart);
                }
            }
            else
            {
                if (am.GetAccessMode(AccessModeFlags.Write))
                {
                    if (this.UseSSE(ctype.Class))
                    {
                        this.m_SSE2Unit.CodeStoreRelative(this.TopOfStack.XMMRegister, Register.EAX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart);
                    }
                    else if (this.Use2Reg(ctype.Class))
                    {
                        if (this.bVersionGreaterEqualV351100 && this._bAtomicReadWrite64)
                        {
                            // The atomic 64-bit store expects its value in EAX:ECX and its target
                            // in EDI. EDI receives the address, and EAX and ECX are pushed. The
                            // saved halves are moved in from EDX and ESI, and the pops restore EAX
                            // and ECX in reverse push order.
                            this.m_cpu.UseReg(Register.EDI);
                            this.m_cpu.CodeLoadRelativeAddress(Register.EDI, Register.EAX, nOffset, regIndexPart, nLiteralIndexPart);
                            this.m_cpu.CodePush(Register.EAX);
                            this.m_cpu.CodePush(Register.ECX);
                            this.m_cpu.CodeMove(Register.EAX, Register.EDX);
                            this.m_cpu.CodeMove(Register.ECX, Register.ESI);
                            this.m_cpu.CodeStoreRelativeAtomic64(Register.EDI);
                            this.m_cpu.CodePop(Register.ECX);
                            this.m_cpu.CodePop(Register.EAX);
                            this.m_cpu.FreeReg(Register.EDI);
                        }
                        else
                        {
                            // The low dword comes from EDX, where it was saved before base
                            // generation.
                            this.m_cpu.CodeStoreRelative(Register.EDX, Register.EAX, TypeClass.DWord, nOffset, regIndexPart, nLiteralIndexPart, false);
                            if (this.bVersionGreaterEqualV33220)
                            {
                                // The high dword comes from ESI when the version flag saved it
                                // there, otherwise straight from ECX.
                                this.m_cpu.CodeStoreRelative(Register.ESI, Register.EAX, TypeClass.DWord, nOffset + 4, regIndexPart, nLiteralIndexPart, false);
                            }
                            else
                            {
                                this.m_cpu.CodeStoreRelative(Register.ECX, Register.EAX, TypeClass.DWord, nOffset + 4, regIndexPart, nLiteralIndexPart, false);
                            }
                        }
                    }
                    else
                    {
                        this.m_cpu.CodeStoreRelative(Register.EDX, Register.EAX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart, this.IsStatement());
                    }
                    // This check matches the one that reserved EDX, so EDX (and ESI for 64-bit
                    // values) is released here. Unless noPopNeeded, the stored value is first
                    // copied back into EAX (and ECX) as the expression result.
                    if (!this.m_cpu.IsRealWithFPU(ctype.Class) && !this.UseSSE(ctype.Class))
                    {
                        if (this.bVersionGreaterEqualV33220 && this.Use2Reg(ctype.Class))
                        {
                            if (!noPopNeeded)
                            {
                                this.m_cpu.CodeMove(Register.ECX, Register.ESI);
                            }
                            this.m_cpu.FreeReg(Register.ESI);
                        }
                        if (!noPopNeeded)
                        {
                            this.m_cpu.CodeMove(Register.EAX, Register.EDX);
                        }
                        this.m_cpu.FreeReg(Register.EDX);
                    }
                }
                else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
                {
                    // Set/Reset tests the value saved in EDX and skips the store when the jump on
                    // Z is taken. Set stores EDX itself.
                    string sLabelOn = this.Adapter.MakeUniqueLabel("SETRESET_END");
                    if (this.bVersionGreaterEqualV33020)
                    {
                        this.m_cpu.CodeByteOp(Operator.NotEqual, TypeClass.Bool, Register.EDX, Register.EDX);
                    }
                    else
                    {
                        this.m_cpu.CodeIntOp(Operator.NotEqual, TypeClass.DWord, Register.EDX, Register.EDX);
                    }
                    this.GenerateJump(Condition.Z, sLabelOn, false);
                    if (am.GetAccessMode(AccessModeFlags.Set))
                    {
                        this.m_cpu.CodeStoreRelative(Register.EDX, Register.EAX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart, this.IsStatement());
                    }
                    else
                    {
                        // Reset loads zero into a scratch register, ECX under the newer version
                        // flag and ESI otherwise, so the saved value in EDX is not disturbed.
                        if (this.bVersionGreaterEqualV352010)
                        {
                            this.m_cpu.UseReg(Register.ECX);
                            this.m_cpu.CodeLoadConstant(0UL, Register.ECX);
                            this.m_cpu.CodeStoreRelative(Register.ECX, Register.EAX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart, this.IsStatement());
                            this.m_cpu.FreeReg(Register.ECX);
                        }
                        else
                        {
                            this.m_cpu.UseReg(Register.ESI);
                            this.m_cpu.CodeLoadConstant(0UL, Register.ESI);
                            this.m_cpu.CodeStoreRelative(Register.ESI, Register.EAX, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart, this.IsStatement());
                            this.m_cpu.FreeReg(Register.ESI);
                        }
                    }
                    this.m_cpu.DefineLabel(sLabelOn);
                    // Unless noPopNeeded, the saved value returns to EAX as the result, and EDX is
                    // released.
                    if (!this.m_cpu.IsRealWithFPU(ctype.Class))
                    {
                        if (!noPopNeeded)
                        {
                            this.m_cpu.CodeMove(Register.EAX, Register.EDX);
                        }
                        this.m_cpu.FreeReg(Register.EDX);
                    }
                }
                else
                {
                    this.DebugAssert(false, "AccessMode not defined!");
                }
            }
            this.HandleIndexPostLoad(indexinfo);
            return true;
        }

        /// <summary>
        /// Accesses a local or static variable at nOffset from a frame register, with the same
        /// Read, Write, Set and Reset branches as the other accessors.
        /// </summary>
        public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
        {
            Register BaseReg = Register.EBP;
            Register regIndexPart = Register.NONE;
            int nLiteralIndexPart = 0;
            this.HandleIndexPreLoad(indexinfo, am, ctype, out regIndexPart, out nLiteralIndexPart);
            // Static access switches the base register from EBP to ESP.
            if (am.GetAccessMode(AccessModeFlags.Static))
            {
                BaseReg = Register.ESP;
            }
            // Load value to register
            if (am.GetAccessMode(AccessModeFlags.Read))
            {
                if (am.GetAccessMode(AccessModeFlags.Address))
                {
                    this.m_cpu.CodeLoadRelativeAddress(Register.EAX, BaseReg, nOffset, regIndexPart, nLiteralIndexPart);
                }
                else if (this.UseSSE(ctype.Class))
                {
                    this.TopOfStack.XMMRegister = this.m_SSE2Unit.AllocateRegister();
                    this.m_SSE2Unit.CodeLoadRelative(this.TopOfStack.XMMRegister, BaseReg, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart);
                }
                else if (this.Use2Reg(ctype.Class))
                {
                    // Here the base is EBP or ESP, not EAX, so EAX can take the low dword first
                    // and ECX the dword at offset + 4.
                    this.m_cpu.CodeLoadRelative(Register.EAX, BaseReg, TypeClass.DWord, nOffset, regIndexPart, nLiteralIndexPart);
                    this.m_cpu.CodeLoadRelative(Register.ECX, BaseReg, TypeClass.DWord, nOffset + 4, regIndexPart, nLiteralIndexPart);
                }
                else
                {
                    this.m_cpu.CodeLoadRelative(Register.EAX, BaseReg, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Write))
            {
                if (this.UseSSE(ctype.Class))
                {
                    this.m_SSE2Unit.CodeStoreRelative(this.TopOfStack.XMMRegister, BaseReg, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart);
                }
                else if (this.Use2Reg(ctype.Class))
                {
                    // The two halves are stored from EAX and ECX as two separate dword stores.
                    this.m_cpu.CodeStoreRelative(Register.EAX, BaseReg, TypeClass.DWord, nOffset, regIndexPart, nLiteralIndexPart, false);
                    this.m_cpu.CodeStoreRelative(Register.ECX, BaseReg, TypeClass.DWord, nOffset + 4, regIndexPart, nLiteralIndexPart, false);
                }
                else
                {
                    this.m_cpu.CodeStoreRelative(Register.EAX, BaseReg, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart, this.IsStatement());
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
            {
                // Set/Reset tests EAX, Set stores it, and Reset stores zero from a reserved EDX.
                // Both are skipped when the jump on Z is taken.
                string sLabelOn = this.Adapter.MakeUniqueLabel("SETRESET_END");
                if (this.bVersionGreaterEqualV33020)
                {
                    this.m_cpu.CodeByteOp(Operator.NotEqual, TypeClass.Bool, Register.EAX, Register.EAX);
                }
                else
                {
                    this.m_cpu.CodeIntOp(Operator.NotEqual, TypeClass.DWord, Register.EAX, Register.EAX);
                }
                this.GenerateJump(Condition.Z, sLabelOn, false);
                if (am.GetAccessMode(AccessModeFlags.Set))
                {
                    this.m_cpu.CodeStoreRelative(Register.EAX, BaseReg, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart, this.IsStatement());
                }
                else
                {
                    this.m_cpu.UseReg(Register.EDX);
                    this.m_cpu.CodeLoadConstant(0UL, Register.EDX);
                    this.m_cpu.CodeStoreRelative(Register.EDX, BaseReg, ctype.Class, nOffset, regIndexPart, nLiteralIndexPart, this.IsStatement());
                    this.m_cpu.FreeReg(Register.EDX);
                }
                this.m_cpu.DefineLabel(sLabelOn);
            }
            else
            {
                this.DebugAssert(false, "Unknwon access mode");
            }
            this.HandleIndexPostLoad(indexinfo);
        }

        /// <summary>
        /// Forwards to GenerateVarAbsolut with no variable expression and no index info, so the
        /// variable-based atomic checks there never apply.
        /// </summary>
        public void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am)
        {
            this.GenerateVarAbsolut(null, iArea, nAddress, null, ctype, nTypeSize, am);
        }
        
        /// <summary>
        /// Accesses a variable at absolute address nAddress in area iArea. For 64-bit values it can
        /// choose atomic access based on settings and the variable's own flags.
        /// </summary>
        public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
        {
            Register regIndexPart = Register.NONE;
            int nLiteralIndexPart = 0;
            this.HandleIndexPreLoad(indexinfo, am, ctype, out regIndexPart, out nLiteralIndexPart);
            if (am.GetAccessMode(AccessModeFlags.Read))
            {
                if (am.GetAccessMode(AccessModeFlags.Address))
                {
                    this.m_cpu.CodeLoadAbsoluteAddress(nAddress, iArea, Register.EAX, regIndexPart, nLiteralIndexPart);
                }
                else if (this.UseSSE(ctype.Class))
                {
                    this.TopOfStack.XMMRegister = this.m_SSE2Unit.AllocateRegister();
                    this.m_SSE2Unit.CodeLoadAbsolute(nAddress, iArea, ctype.Class, this.TopOfStack.XMMRegister, regIndexPart, nLiteralIndexPart);
                }
                else if (this.Use2Reg(ctype.Class))
                {
                    bool done = false;
                    // The atomic path requires a variable expression and this version flag.
                    // Otherwise the value is loaded as two dwords from nAddress and nAddress + 4.
                    if (varexp != null && this.bVersionGreaterEqualV35700)
                    {
                        IVariable var = varexp.GetVariable(this.Scope);
                        // Atomic load is chosen when the global 64-bit atomic setting holds for a
                        // variable not flagged volatile, or whenever the variable has the
                        // atomic-read-write attribute. For example, a variable with that attribute
                        // is loaded atomically even while _bAtomicReadWrite64 is false.
                        if ((this.bVersionGreaterEqualV351100 && this._bAtomicReadWrite64 && !var.GetFlag(VarFlag.VAR_VOLATILE)) || var.HasAttribute("atomic-read-write"))
                        {
                            done = true;
                            this.m_cpu.CodeLoadAbsoluteAtomic64(nAddress, iArea, regIndexPart, nLiteralIndexPart);
                        }
                    }
                    if (!done)
                    {
                        this.m_cpu.CodeLoadAbsolute(nAddress, iArea, TypeClass.DWord, Register.EAX, regIndexPart, nLiteralIndexPart);
                        this.m_cpu.CodeLoadAbsolute(nAddress + 4, iArea, TypeClass.DWord, Register.ECX, regIndexPart, nLiteralIndexPart);
                    }
                }
                else
                {
                    this.m_cpu.CodeLoadAbsolute(nAddress, iArea, ctype.Class, Register.EAX, regIndexPart, nLiteralIndexPart);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Write))
            {
                if (this.UseSSE(ctype.Class))
                {
                    this.m_SSE2Unit.CodeStoreAbsolute(nAddress, iArea, ctype.Class, this.TopOfStack.XMMRegister, regIndexPart, nLiteralIndexPart);
                }
                else if (this.Use2Reg(ctype.Class))
                {
                    bool done = false;
                    if (varexp != null && this.bVersionGreaterEqualV35700)
                    {
                        IVariable var = varexp.GetVariable(this.Scope);
                        // Unlike the load, the store condition does not look at the volatile flag,
                        // so with the global setting on every such variable is stored atomically.
                        if ((this.bVersionGreaterEqualV351100 && this._bAtomicReadWrite64) || var.HasAttribute("atomic-read-write"))
                        {
                            done = true;
                            this.m_cpu.CodeStoreAbsoluteAtomic64(nAddress, iArea, regIndexPart, nLiteralIndexPart, this.IsStatement());
                        }
                    }
                    if (!done)
                    {
                        // The low dword is stored from EAX and the high dword from ECX, each at
                        // its own address.
                        this.m_cpu.CodeStoreAbsolute(nAddress, iArea, TypeClass.DWord, Register.EAX, regIndexPart, nLiteralIndexPart, false);
                        this.m_cpu.CodeStoreAbsolute(nAddress + 4, iArea, TypeClass.DWord, Register.ECX, regIndexPart, nLiteralIndexPart, false);
                    }
                }
                else
                {
                    this.m_cpu.CodeStoreAbsolute(nAddress, iArea, ctype.Class, Register.EAX, regIndexPart, nLiteralIndexPart, this.IsStatement());
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
            {
                // Set/Reset tests EAX, then stores EAX (Set) or zero from a reserved EDX (Reset)
                // at the absolute address. Both stores are skipped when the jump on Z is taken.
                string sLabelOn = this.Adapter.MakeUniqueLabel("SETRESET_END");
                if (this.bVersionGreaterEqualV33020)
                {
                    this.m_cpu.CodeByteOp(Operator.NotEqual, TypeClass.Bool, Register.EAX, Register.EAX);
                }
                else
                {
                    this.m_cpu.CodeIntOp(Operator.NotEqual, TypeClass.DWord, Register.EAX, Register.EAX);
                }
                this.GenerateJump(Condition.Z, sLabelOn, false);
                if (am.GetAccessMode(AccessModeFlags.Set))
                {
                    this.m_cpu.CodeStoreAbsolute(nAddress, iArea, ctype.Class, Register.EAX, regIndexPart, nLiteralIndexPart, this.IsStatement());
                }
                else
                {
                    this.m_cpu.UseReg(Register.EDX);
                    this.m_cpu.CodeLoadConstant(0UL, Register.EDX);
                    this.m_cpu.CodeStoreAbsolute(nAddress, iArea, ctype.Class, Register.EDX, regIndexPart, nLiteralIndexPart, this.IsStatement());
                    this.m_cpu.FreeReg(Register.EDX);
                }
                this.m_cpu.DefineLabel(sLabelOn);
            }
            else
            {
                this.DebugAssert(false, "AccessMode not defined!");
            }
            this.HandleIndexPostLoad(indexinfo);
        }
        #endregion
    }
}
