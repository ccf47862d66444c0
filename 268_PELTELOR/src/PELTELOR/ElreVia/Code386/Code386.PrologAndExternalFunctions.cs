/*
 * Emits the x86 entry and exit code for compiled POUs and try blocks, and decides which operators
 * are turned into calls of external runtime routines. GeneratePOUProlog and GeneratePOUEpilog look
 * up the POU's signature by id and pass it to CodeFunctionProlog and CodeFunctionEpilog. These two
 * must be used as a pair with the same signature, scratch size and try flag, because the epilog
 * undoes the prolog's register pushes, stack allocation and EBX reservation in reverse order.
 * Shared state includes ScratchOffset, which the prolog sets when it allocates locals,
 * m_stExitLabel, which both POU wrappers clear, and the version flags that switch individual
 * steps. NeedsExternalFunctionCall does not depend on the frame code: it inspects an operator and
 * an operand type class, and reports through a ref parameter the routine to call when the
 * operation is not generated inline.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.StandardOperators;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.Code386
{
	/// <summary>
	/// Code generator for Intel x86-compatible CPUs (e.g. Intel Pentium, AMD Athlon). Addresses registers
	/// according to the '386 instruction set.
	/// </summary>
	public partial class Code386 : ICodegenerator8, IDisassembler3, ISubroutineCodegenerator
	{
        #region Code Generation POU Prolog / Epilog

        /// <summary>
        /// This function generates a function prolog that allocates room for the local variables,
        /// pushes callee saved registers and sets the value of EBP
        /// </summary>
        /// <param name="signature">Defines, which parts of parameter passing are in registers and which have been pushed 
        /// onto the stack. Use null, if there is no parameter to be passed.
        /// </param>
        private void CodeFunctionProlog(ISignature signature, int nScratchSize, bool bTryCatchProlog)
        {
            // Both variants first save the caller's EBP. Every exit of CodeFunctionEpilog restores
            // it, either with LEAVE or, for try blocks, with an explicit POP.
            m_cpu.CodePush(Register.EBP);
            // Try-block variant: EBP is not taken from ESP. It is loaded from the slot 8 bytes
            // above the EBP just pushed, which on x86 lies past the saved EBP and the return
            // address, so the try block works through the pointer found there. RecordCodeGenStack
            // receives 4, the size of that push. No locals are allocated in this variant, which is
            // why the matching epilog restores EBP with POP instead of LEAVE.
            if (bTryCatchProlog)
            {
                m_cpu.RecordCodeGenStack(4);
                m_cpu.CodeLoadRelative(Register.EBP, Register.ESP, TypeClass.POINTER,
                    8, Register.NONE, 0);
            }
            else
            {
                // standard procedure prolog

                m_cpu.CodeMove(Register.EBP, Register.ESP);
            }

            // allocate stack space for locals and scratch space
            if (signature != null && bTryCatchProlog == false)
            {
                // Locals and scratch space are reserved as one block, with scratch starting right
                // after the callee area. With CalleeSize 24 and nScratchSize 8, 32 bytes are
                // reserved and ScratchOffset becomes 24. A null signature or a try block allocates
                // nothing, and CodeFunctionEpilog applies the same test before releasing the
                // stack.
                m_cpu.CodeAllocateStack(signature.CalleeSize + nScratchSize, false);

                // This is the location where temp space can be allocated.
                ScratchOffset = signature.CalleeSize;
            }

            // the compatibility mode conditions
            bool bOmitEDXIncompatible = false;
            // EDX is left unsaved only when all of these hold: the V35500 flag is set, the
            // signature has ATTRIBUTE_CPPCOMPATIBLE, the POU is a function block or function, and
            // Use2Reg accepts its first output's type. In that case the epilog returns the value
            // in EAX and EDX, and restoring the caller's EDX would overwrite the upper half. The
            // epilog tests the same conditions, which keeps pushes and pops balanced; changing one
            // test without the other misaligns the stack.
            if (bVersionGreaterEqualV35500 && signature != null && signature.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE))
            {
                if (signature.POUType == Operator.Fub || signature.POUType == Operator.Function)
                {
                    if (signature.Outputs.Length != 0 && Use2Reg(signature.Outputs[0].Type.Class))
                    {
                        bOmitEDXIncompatible = true;
                    }
                }
            }
         
            // Registers are pushed in the order EBX, EDX, EDI, ESI. The epilog pops them in
            // exactly the reverse order, so a register added here must be added at the mirrored
            // position there.
            m_cpu.CodePush(Register.EBX);
            if (!bOmitEDXIncompatible)
            {
                m_cpu.CodePush(Register.EDX);
            }
            m_cpu.CodePush(Register.EDI);
            m_cpu.CodePush(Register.ESI);


            // For a function block, the instance pointer is read from its parameter slot into EBX,
            // where it stays for the body. This happens after the pushes, so the caller's EBX has
            // already been saved.
            if (signature != null && signature.POUType == Operator.Fub)
            {
                int nInstancePtrOffset = 0;
                // The offset is relative to the EBP set up above, and Adapter derives it from the
                // signature.
                nInstancePtrOffset = Adapter.GetInstancePtrOffset (signature);

                /* get the instance address into ebx */
                if (bVersionGreaterEqualV35700 && bTryCatchProlog == false) {
                    // From V35700 the generator's register bookkeeping marks EBX as in use, so the
                    // body does not allocate it while it holds the instance pointer.
                    // CodeFunctionEpilog frees it under the same version and try-block tests. Try
                    // blocks skip this reservation.
                    m_cpu.UseReg(Register.EBX);
                }
                m_cpu.CodeLoadRelative(Register.EBX, Register.EBP, TypeClass.USIGNED_INT, nInstancePtrOffset, Register.NONE, 0);

                /* adjust the instance pointer and store it back */
                if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE))
                {
                    // C++-compatible function blocks: the instance's first word is read as an
                    // address, and the word 4 bytes before that address is subtracted from the
                    // instance pointer. The result is kept in EBX and written back to the
                    // parameter slot. For example, an instance at 0x1000 whose first word is
                    // 0x2004, with 0x10 stored at 0x2000, becomes 0xFF0. EAX is used as a
                    // temporary and is not saved by this prolog.
                    m_cpu.CodeLoadRelative(Register.EAX, Register.EBX, TypeClass.USIGNED_INT, 0, Register.NONE, 0);
                    m_cpu.CodeLoadRelative(Register.EAX, Register.EAX, TypeClass.USIGNED_INT, -4, Register.NONE, 0);
                    m_cpu.CodeIntOp(Operator.Subtraction, TypeClass.USIGNED_INT, Register.EBX, Register.EAX);
                    m_cpu.CodeStoreRelative(Register.EBX, Register.EBP, TypeClass.USIGNED_INT, nInstancePtrOffset, Register.NONE, 0, false);
                }
            }      
        }

        /// <summary>
        /// This function generates a function epilog that pops callee saved registers, cleans up
        /// stack space and resets EBP.
        /// </summary>
        /// <param name="signature">Defines, which parts of parameter passing are in registers and which have been pushed 
        /// onto the stack. Use null, if there is no parameter to be passed.
        /// </param>
        private void CodeFunctionEpilog(ISignature signature, int nScratchSize, bool bTryCatchEpilog)
        {
            // count tallies instructions for the padding below. The four register pops, the EBP
            // restore and RET start it at six, and the stack release adds one.
            int count = 6; // EDI, ESI, EDX, EBX, EBP via leave or pop, RET

            // This flag selects the C++-compatible return path, in which the first output is
            // copied from its frame slot into EAX (and EDX) before the registers are restored. It
            // requires at least one output, so Outputs[0] is never read for an empty output list.
            bool bCustomCompatibility = signature != null && signature.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE) &&
				(signature.POUType == Operator.Fub || signature.POUType == Operator.Function) &&
                signature.Outputs.Length != 0;
            
            // This flag decides whether EDX is popped below. It is cleared under exactly the
            // conditions for which the prolog skipped the EDX push.
            bool bDoPushEDX = true;

            // load the return value registers
            if (bCustomCompatibility)
            {
                IVariable pReturnVariable = signature.Outputs[0];
                if (Use2Reg(pReturnVariable.Type.Class))
                {
                    // A two-register value is loaded as two 32-bit halves: the word at the
                    // output's offset goes to EAX and the word at offset + 4 goes to EDX. For an
                    // output at offset -16, EAX is read from EBP-16 and EDX from EBP-12.
                    m_cpu.CodeLoadRelative(Register.EAX, Register.EBP, TypeClass.USIGNED_INT, pReturnVariable.DataLocation.Offset, Register.NONE, 0);
                    m_cpu.CodeLoadRelative(Register.EDX, Register.EBP, TypeClass.USIGNED_INT, pReturnVariable.DataLocation.Offset + 4, Register.NONE, 0);

                    // Below V35500 the prolog saved EDX, so EDX is popped again and the loaded
                    // upper half is replaced by the saved value.
                    if (bVersionGreaterEqualV35500)
                    {
                        bDoPushEDX = false;
                    }
                }
                else
                {
                    // For single-register results, tcType sets the width of the EAX load. From
                    // V351400 on, scalar-like types load a full unsigned 32-bit word, arrays load
                    // only their base type, and other types use their own class. Older versions
                    // use the class of the dereferenced type.
                    TypeClass tcType = TypeClass.NONE;

                    if (_bVersionGreaterEqualV351400) {
                        if (IsLikeScalar(pReturnVariable.CompiledType)) {
                            tcType = TypeClass.USIGNED_INT;
                        }
                        else if (pReturnVariable.CompiledType.Class == TypeClass.ARRAY) {
                            /* We must not load all elements of an array to edx,eax,... */
                            tcType = pReturnVariable.CompiledType.BaseType.Class;
                        }
                        else {
                            tcType = pReturnVariable.CompiledType.Class;
                        }
                    }
                    else {
                        tcType = pReturnVariable.CompiledType.DeRefType.Class;
                    }
                    m_cpu.CodeLoadRelative(Register.EAX, Register.EBP, tcType, pReturnVariable.DataLocation.Offset, Register.NONE, 0);
                }
                
                // For a result type that IsRealWithFPU accepts, m_cpu's count of FPU entries is
                // reduced by one. This adjustment happens only in the C++-compatible return path.
                if (m_cpu.IsRealWithFPU(pReturnVariable.CompiledType.Class))
                {
                    m_cpu.DecrementFPUEntries(1);
                }
            }

            // restore the registers
            m_cpu.CodePop(Register.ESI);
            // The pops come after the return registers are loaded. EAX is never saved, so it keeps
            // the result; EDX keeps its half only when its pop is skipped.
            m_cpu.CodePop(Register.EDI);
            if (bDoPushEDX)
            {
                m_cpu.CodePop(Register.EDX);
            }
            m_cpu.CodePop(Register.EBX);

            // reduce stack space allocated for locals
            if (signature != null && bTryCatchEpilog == false)
            {
                // The release uses the same sum as the prolog's allocation and is skipped when
                // that sum is zero. For example, CalleeSize 0 with nScratchSize 0 emits no ADD and
                // leaves count at 6.
                int nAllocatedStackSize = signature.CalleeSize + nScratchSize;
                if (nAllocatedStackSize > 0)
                {
                    m_cpu.CodeClearStack(nAllocatedStackSize, false);
                    count++; // ADD ESP, n
                }
            }

            // A try block restores EBP by POP because its EBP was loaded from the stack rather
            // than copied from ESP. LEAVE would first move ESP to that loaded pointer.
            if (bTryCatchEpilog)
            {
                m_cpu.CodePop(Register.EBP);
            }
            else
            {
				// code: leave = mov esp, ebp + pop ebp
				m_cpu.CodeLeave ();
            }

            // return to the caller
            m_cpu.CodeRet();

            // pad the epilog with NOPs up to twice the breakpoint length
            {
            	// Padding is added only when m_nBPLength is positive and the difference is
            	// positive. With m_nBPLength 5 and count 7 (stack released), 2 * 5 - 7 = 3 is
            	// passed to CodeNops after the RET. With m_nBPLength 3 and count 6, nothing is
            	// added.
            	if (m_nBPLength > 0)
	            {
					int nLen = 2 * m_nBPLength - count;
					if (nLen > 0)
					{
						m_cpu.CodeNops(nLen);
					}
            	}
            }

            // This releases the EBX reservation made by the function-block prolog, under the same
            // version and try-block tests, so EBX stays reserved for the whole body.
            if (signature != null && signature.POUType == Operator.Fub)
            {
                if (bVersionGreaterEqualV35700 && !bTryCatchEpilog)
                {
                    m_cpu.FreeReg(Register.EBX);
                }
            }
        }

        /// <summary>
        /// This function generates the prolog of a POU.
        /// </summary>
        /// <param name="cpou"><see cref="ICompiledPOU"/>.</param>
        private void GeneratePOUProlog(ICompiledPOU cpou, bool bTryCatch)
        {
            // m_stExitLabel is cleared at the start and at the end of each POU, so no exit label
            // carries over from a previously generated POU or try block.
            m_stExitLabel = null;

            // With disassembly enabled, a header comment goes before the prolog code. Try blocks
            // get a fixed text instead of the POU name.
            if (m_bDisassemble)
            {
                if (bTryCatch)
                {
                    AppendComment("Begin of TryBlock");
                }
                else
                {
                    AppendComment(string.Format("Code for {0}", cpou.Name));
                }
            }

            // The signature is looked up by id, and the same ScratchSize and try flag must reach
            // GeneratePOUEpilog for the frame to unwind correctly. A null signature gives a frame
            // with no local allocation, no EDX omission and no function-block handling.
            ISignature pSignature = Adapter.FindSignature(cpou.SignatureId);
            CodeFunctionProlog(pSignature, cpou.ScratchSize, bTryCatch);
        }

        /// <summary>
        /// This function generates the epilog of a POU.
        /// </summary>
        /// <param name="cpou"><see cref="ICompiledPOU"/>.</param>
        private void GeneratePOUEpilog(ICompiledPOU cpou, bool bTryCatch)
        {
            m_stExitLabel = null;

            // Same lookup as in the prolog. The closing disassembly comment is appended after the
            // RET and any NOP padding.
            ISignature pSignature = Adapter.FindSignature(cpou.SignatureId);
            CodeFunctionEpilog(pSignature, cpou.ScratchSize, bTryCatch);

            if (m_bDisassemble)
            {
                if (bTryCatch)
                {
                    AppendComment("End of TryBlock");
                }
                else
                {
                    AppendComment(string.Format("End of {0}", cpou.Name));
                }
            }
        }
        #endregion

        #region external functions

        /// <summary>
        /// Overwritten from the ICodeGenerator-Interface.
        /// </summary>
        /// <param name="op">The opertor expression that is about to be generated.</param>
        /// <param name="ctype">The compiled type of the operator expression.</param>
        /// <param name="stFunctionName">The name of external function.</param>
        /// <param name="tcWithType">The type class the external function is called with.</param>
        public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType ctype, ref string stFunctionName, 
            ref TypeClass tcWithType)
        {
            // The cast requires op to implement _IOperatorExpression, otherwise it throws
            // InvalidCastException. Its operand list supplies the operand type wherever the
            // operator's own type is not used.
            _IOperatorExpression internalOp = (_IOperatorExpression)op;

            // tcWithType always comes back as NONE. stFunctionName is written only on the paths
            // that return true, so on false it keeps the caller's value.
            tcWithType = TypeClass.NONE;
            if (op.Code == Operator.Assignment)
            {
                return false;
            }

            // LTIME becomes a get_ltime call unless m_bLTick is set, in which case no call is
            // requested. TIME and LtimeStd always request their routines, and LtimeStd shares
            // get_ltime.
            if (op.Code == Operator.Ltime)
            {
                if (m_bLTick)
                {
                    return false;
                }
                stFunctionName = CGConstants.get_ltime;
                return true;
            }

            if (op.Code == Operator.Time)
            {
                stFunctionName = CGConstants.get_time;
                return true;
            }

            if (op.Code == Operator.LtimeStd)
            {
                stFunctionName = CGConstants.get_ltime;
                return true;
            }

            // Let's see, whether the code generator has to produces external functions for double integer operations. 
            TypeClass tcOp1 = TypeClass.NONE;

            // Due to Type mutation problems in 3.2 (see M26853) we need to obtain the correct 
            // operand type by dereferencing the operator type
            if (bVersionGreaterEqualV35000)
            {
                // From V35000 the operator's dereferenced type decides. The exceptions are
                // conversions and comparisons, whose result type can differ from the operand type,
                // so the first operand's dereferenced class is used instead. A comparison of two
                // REAL64 values must therefore pick the real64 routine even though its result is
                // not a real.
                tcOp1 = ctype.DeRefType.Class;
                
                // for conversions and comparisons the type of the first operand decides
                switch (op.Code)
                {
                    case Operator.Conversion:
                    case Operator.Equal:
                    case Operator.Neq:
                    case Operator.GrE:
                    case Operator.Grt:
                    case Operator.Leq:
                    case Operator.Les:
                    case Operator.StdLess:
                    case Operator.StdGreat:
                    case Operator.StdLessOrEqual:
                    case Operator.StdGreatOrEqual:
                    case Operator.StdEqual:
                    case Operator.StdNeq:
                        tcOp1 = internalOp._OperandsList[0].Type.DeRefType.Class;
                        break;
                }
            }
            else if (bVersionGreaterEqualV3211)
            {
                // Between V3211 and V35000 the first operand's dereferenced class is used for
                // every operator. Older versions take the operand's class without dereferencing.
                tcOp1 = internalOp._OperandsList[0].Type.DeRefType.Class;
            }
            else
            {
                tcOp1 = internalOp._OperandsList[0].Type.Class;
            }


            // we must check for the operand type (DINT, etc.) instead of operator-type
            // in versions < 3.2 (M26853)
            if (Adapter.IsReal(tcOp1))
            {
                // Any real class other than REAL64 selects the real32 routine name.
                bool bIsReal64TC = tcOp1 == TypeClass.REAL64;
                switch (op.Code)
                {
                    // For reals, conversion (using the trunc routines), tangent, the arc
                    // functions, logarithms, exp and expt always become external calls, regardless
                    // of FPU or SSE2 support.
                    case Operator.Conversion:
                        if (bIsReal64TC)
                        {
                            stFunctionName = CGConstants.real64_trunc;
                        }
                        else
                        {
                            stFunctionName = CGConstants.real32_trunc;
                        }
                        return true;
                    case Operator.Tan:
                        if (bIsReal64TC)
                        {
                            stFunctionName = CGConstants.real64_tan;
                        }
                        else
                        {
                            stFunctionName = CGConstants.real32_tan;
                        }
                        return true;
                    case Operator.Atan:
                        if (bIsReal64TC)
                        {
                            stFunctionName = CGConstants.real64_atan;
                        }
                        else
                        {
                            stFunctionName = CGConstants.real32_atan;
                        }
                        return true;
                    case Operator.Asin:
                        if (bIsReal64TC)
                        {
                            stFunctionName = CGConstants.real64_asin;
                        }
                        else
                        {
                            stFunctionName = CGConstants.real32_asin;
                        }
                        return true;
                    case Operator.Acos:
                        if (bIsReal64TC)
                        {
                            stFunctionName = CGConstants.real64_acos;
                        }
                        else
                        {
                            stFunctionName = CGConstants.real32_acos;
                        }
                        return true;
                    case Operator.ln:
                        if (bIsReal64TC)
                        {
                            stFunctionName = CGConstants.real64_ln;
                        }
                        else
                        {
                            stFunctionName = CGConstants.real32_ln;
                        }
                        return true;
                    case Operator.log:
                        if (bIsReal64TC)
                        {
                            stFunctionName = CGConstants.real64_log;
                        }
                        else
                        {
                            stFunctionName = CGConstants.real32_log;
                        }
                        return true;
                    case Operator.exp:
                        if (bIsReal64TC)
                        {
                            stFunctionName = CGConstants.real64_exp;
                        }
                        else
                        {
                            stFunctionName = CGConstants.real32_exp;
                        }
                        return true;
                    case Operator.expt:
                        if (bIsReal64TC)
                        {
                            stFunctionName = CGConstants.real64_expt;
                        }
                        else
                        {
                            stFunctionName = CGConstants.real32_expt;
                        }
                        return true;
                    default:
                        // The remaining real operators need routines only when m_bFPU is false;
                        // with an FPU they reach the break and return false. Without an FPU, bSSE2
                        // keeps each of them inline. For example, REAL32 Sin with neither an FPU
                        // nor SSE2 yields real32_sin, while either one being present returns
                        // false. Operators not listed in either switch also return false.
                        if (!m_bFPU)
                        {
                            switch (op.Code)
                            {
                                case Operator.Abs:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_abs;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_abs;
                                    }
                                    return true;
                                case Operator.Sin:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_sin;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_sin;
                                    }
                                    return true;
                                case Operator.Cos:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_cos;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_cos;
                                    }
                                    return true;
                                case Operator.sqrt:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_sqrt;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_sqrt;
                                    }
                                    return true;
                                case Operator.Subtraction:
                                case Operator.StdSubtraction:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_sub;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_sub;
                                    }
                                    return true;
                                case Operator.Addition:
                                case Operator.StdAddition:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_add;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_add;
                                    }
                                    return true;
                                case Operator.Multiplication:
                                case Operator.StdMultiplication:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_mul;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_mul;
                                    }
                                    return true;
                                case Operator.Division:
                                case Operator.StdDivision:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_div;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_div;
                                    }
                                    return true;
                                case Operator.Equal:
                                case Operator.StdEqual:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_eq;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_eq;
                                    }
                                    return true;
                                case Operator.Neq:
                                case Operator.StdNeq:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_ne;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_ne;
                                    }
                                    return true;
                                case Operator.Les:
                                case Operator.StdLess:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_lt;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_lt;
                                    }
                                    return true;
                                case Operator.Min:
                                        if (bSSE2)
                                            return false;
                                        if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_min;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_min;
                                    }
                                    return true;
                                case Operator.Max:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_max;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_max;
                                    }
                                    return true;
                                case Operator.Limit:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_limit;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_limit;
                                    }
                                    return true;
                                case Operator.Leq:
                                case Operator.StdLessOrEqual:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_le;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_le;
                                    }
                                    return true;
                                case Operator.Grt:
                                case Operator.StdGreat:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_gt;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_gt;
                                    }
                                    return true;
                                case Operator.GrE:
                                case Operator.StdGreatOrEqual:
                                    if (bSSE2)
                                        return false;
                                    if (bIsReal64TC)
                                    {
                                        stFunctionName = CGConstants.real64_ge;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_ge;
                                    }
                                    return true;
                            }
                        }
                        break;
                }
                return false;
            }
            else if (Use2Reg(tcOp1))
            {
                // Types for which Use2Reg is true are split by signedness. Addition, Min, Max and
                // all comparisons return false. Subtraction has no case and also reaches the final
                // false.
                bool bSigned = Adapter.IsSigned (tcOp1);

                switch (op.Code)
                {
                    case Operator.Addition:
                    case Operator.StdAddition:
                    case Operator.Max:
                    case Operator.Min:
                    case Operator.Les:
                    case Operator.Leq:
                    case Operator.Grt:
                    case Operator.GrE:
                    case Operator.Equal:
                    case Operator.Neq:
                    case Operator.StdNeq:
                    case Operator.StdEqual:
                    case Operator.StdGreatOrEqual:
                    case Operator.StdGreat:
                    case Operator.StdLessOrEqual:
                    case Operator.StdLess:
                        return false;
                    // Division, Mod and Multiplication pick the uint64 routine and switch to the
                    // int64 one for signed classes.
                    case Operator.Division:
                    case Operator.StdDivision:
                        {
                            stFunctionName = CGConstants.uint64_div;
                            if (bSigned)
                            {
                                stFunctionName = CGConstants.int64_div;
                            }
                            return true;
                        }
                    case Operator.Mod:
                        {
                            stFunctionName = CGConstants.uint64_mod;
                            if (bSigned)
                            {
                                stFunctionName = CGConstants.int64_mod;
                            }
                            return true;
                        }
                    case Operator.Multiplication:
                    case Operator.StdMultiplication:
                        {
                            stFunctionName = CGConstants.uint64_mul;
                            if (bSigned)
                            {
                                stFunctionName = CGConstants.int64_mul;
                            }
                            return true;
                        }
                    // Abs calls int64_abs only for signed operands. An unsigned value is its own
                    // absolute value, so that case breaks out and returns false.
                    case Operator.Abs:
                        {
                            if (bSigned)
                            {
                                stFunctionName = CGConstants.int64_abs;
                                return true;
                            }
                            break;
                        }
                    // Right shift is the only shift with separate signed and unsigned routines.
                    // Left shift and both rotations always use the uint64 names, whatever the
                    // sign.
                    case Operator.ShiftRight:
                            stFunctionName = CGConstants.uint64_shr;
                            if (bSigned)
                                stFunctionName = CGConstants.int64_shr;
                        return true;
                    case Operator.ShiftLeft:
                        {
                            stFunctionName = CGConstants.uint64_shl;
                            return true;
                        }
                    case Operator.RotationLeft:
                        {
                            stFunctionName = CGConstants.uint64_rol;
                            return true;
                        }
                    case Operator.RotationRight:
                        {
                            stFunctionName = CGConstants.uint64_ror;
                            return true;
                        }
                    // Limit selects int64_limit for signed operands and uint64_limit otherwise.
                    case Operator.Limit:
                        {
                            stFunctionName = CGConstants.uint64_limit;

                            if (bSigned)
                            {
                                stFunctionName = CGConstants.int64_limit;
                            }
                            return true;
                        }
                }
                return false;
            }

            // Operand classes that are neither real nor accepted by Use2Reg never request an
            // external routine here.
            return false;
        }
        #endregion
    }
}
