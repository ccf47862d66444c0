/*
 * Holds the type-conversion lookup and several small helpers of the Code386 partial class.
 * NeedsExternalFunctionCall looks at the source and target type classes of a conversion and
 * decides whether the generated code must call a named runtime routine. If so, it also returns the
 * routine name and the type class to pass with it, and it uses the FPU, SSE2 and version flags to
 * pick the routine. The AdapterGenerate overloads run the adapter's expression generation inside a
 * pushed attribute frame and read back the XMM register left on the top of the stack, which
 * FreeLeftOverRegister can later return to the SSE2 unit. The remaining members forward to other
 * overloads or to the disassembler, or report fixed capabilities.
 */
namespace PELTELOR.ElreVia.Code386
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using System;

    public partial class Code386 : ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler3, IDisassembler2, IDisassembler, ISubroutineCodegenerator
    {
        /// <summary>
        /// Returns true when the conversion needs a runtime call, with stFunctionName set to that
        /// routine and tcWithType set to the type the routine must be told about (T_NONE when it
        /// needs none). Source types are checked before target types, so the first matching switch
        /// decides the result.
        /// </summary>
        public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
        {
            // Despite the names, toTc holds the source type (conv.From) and tcTo holds the target
            // (conv.To).
            TypeClass toTc = conv.From;
            TypeClass tcTo = conv.To;
                // A conversion to the same type needs nothing. On this return and the next, the
                // ref arguments keep whatever values the caller passed in.
                if (toTc == tcTo)
                    return false;

                // When m_cpu reports both sides as reals handled by the FPU, the conversion is
                // emitted inline and no routine is named.
                if (m_cpu.IsRealWithFPU(toTc) && m_cpu.IsRealWithFPU(tcTo))
                    return false;

                // Reset before any lookup, so routines that need no type argument report T_NONE,
                // and the false paths below report an empty name.
                stFunctionName = string.Empty;
                tcWithType = TypeClass.T_NONE;
                // Every STRING or WSTRING source returns true inside this switch, so none of the
                // later switches ever sees a string source.
                switch (toTc)
                {
                    case TypeClass.T_STRING:
                    switch (tcTo)
                    {
                        case TypeClass.T_REAL:
                            stFunctionName = CGConstants.string_to_real32;
                            return true;
                        case TypeClass.T_LREAL:
                            stFunctionName = CGConstants.string_to_real64;
                            return true;
                        case TypeClass.T_WSTRING:
                            stFunctionName = CGConstants.string_to_wstring;
                            return true;
                        // Targets that are 64 bits wide go to the any64 routine with the target
                        // type attached; for example STRING to LINT gives string_to_any64 with
                        // tcWithType LINT.
                        case TypeClass.T_LWORD:
                        case TypeClass.T_LINT:
                        case TypeClass.T_ULINT:
                        case TypeClass.T_LTIME:
                        case TypeClass.T_LDATE:
                        case TypeClass.T_LDT:
                        case TypeClass.T_LTOD:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.string_to_any64;
                            return true;
                    }
                    // Every other target, such as INT or DINT, uses the 32-bit routine, with the
                    // target type telling it what to produce.
                    tcWithType = tcTo;
                    stFunctionName = CGConstants.string_to_any32;
                    return true;

                    // Mirrors the STRING case using the wstring routine names, with STRING as the
                    // cross-string target.
                    case TypeClass.T_WSTRING:
                    switch (tcTo)
                    {
                        case TypeClass.T_REAL:
                            stFunctionName = CGConstants.wstring_to_real32;
                            return true;
                        case TypeClass.T_LREAL:
                            stFunctionName = CGConstants.wstring_to_real64;
                            return true;
                        case TypeClass.T_STRING:
                            stFunctionName = CGConstants.wstring_to_string;
                            return true;
                        case TypeClass.T_LWORD:
                        case TypeClass.T_LINT:
                        case TypeClass.T_ULINT:
                        case TypeClass.T_LTIME:
                        case TypeClass.T_LDATE:
                        case TypeClass.T_LDT:
                        case TypeClass.T_LTOD:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.wstring_to_any64;
                            return true;
                    }
                    tcWithType = tcTo;
                    stFunctionName = CGConstants.wstring_to_any32;
                    return true;
                }

                // Handles non-string sources converted into strings. Here tcWithType is the source
                // type, because the routine has to know what value it is reading.
                switch (tcTo)
                {
                    case TypeClass.T_STRING:
                        switch (toTc)
                        {
                            case TypeClass.T_REAL:
                                // With the V3200 flag, REAL gets its own 32-bit routine. Without
                                // it, REAL falls through to real64_to_string, just like LREAL.
                                if (bVersionGreaterEqualV3200)
                                {
                                    tcWithType = toTc;

                                    // The whole condition is true whenever either the V35000 flag
                                    // or the V34570 flag is set, and it then picks the new routine
                                    // variant.
                                    if ((bVersionGreaterEqualV35000 == true) || (bVersionGreaterEqualV34570 == true) && (bVersionGreaterEqualV35000 == false))
                                    {
                                        stFunctionName = CGConstants.new_real32_to_string;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_to_string;
                                    }

                                    return true;
                                }

                                tcWithType = toTc;
                                stFunctionName = CGConstants.real64_to_string;
                                return true;

                            case TypeClass.T_LREAL:
                                tcWithType = toTc;
                                stFunctionName = CGConstants.real64_to_string;
                                return true;

                            case TypeClass.T_LWORD:
                            case TypeClass.T_LINT:
                            case TypeClass.T_ULINT:
                            case TypeClass.T_LTIME:
                            case TypeClass.T_LDATE:
                            case TypeClass.T_LDT:
                            case TypeClass.T_LTOD:
                                tcWithType = toTc;
                                stFunctionName = CGConstants.any64_to_string;
                                return true;
                        }
                        // All remaining sources, such as DINT or TIME, are formatted by the any32
                        // routine, with the source type attached.
                        tcWithType = toTc;
                        stFunctionName = CGConstants.any32_to_string;
                        return true;

                    // Same choices as the STRING target, with wstring routine names.
                    case TypeClass.T_WSTRING:
                        switch (toTc)
                        {
                            case TypeClass.T_REAL:
                                if (bVersionGreaterEqualV3200)
                                {
                                    tcWithType = toTc;

                                    if ((bVersionGreaterEqualV35000 == true) || (bVersionGreaterEqualV34570 == true) && (bVersionGreaterEqualV35000 == false))
                                    {
                                        stFunctionName = CGConstants.new_real32_to_wstring;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_to_wstring;
                                    }

                                    return true;
                                }

                                tcWithType = toTc;
                                stFunctionName = CGConstants.real64_to_wstring;
                                return true;

                            case TypeClass.T_LREAL:
                                tcWithType = toTc;
                                stFunctionName = CGConstants.real64_to_wstring;
                                return true;

                            case TypeClass.T_LWORD:
                            case TypeClass.T_LINT:
                            case TypeClass.T_ULINT:
                            case TypeClass.T_LTIME:
                            case TypeClass.T_LDATE:
                            case TypeClass.T_LDT:
                            case TypeClass.T_LTOD:
                                tcWithType = toTc;
                                stFunctionName = CGConstants.any64_to_wstring;
                                return true;

                        }
                        tcWithType = toTc;
                        stFunctionName = CGConstants.any32_to_wstring;
                        return true;
                }
                // Handles real sources converted into non-string targets.
                switch (toTc)
                {
                    case TypeClass.T_REAL:
                        if (tcTo == TypeClass.T_LREAL)
                        {
                            // Widening REAL to LREAL needs a routine only when neither m_bFPU nor
                            // bSSE2 is set. Otherwise it is done inline, and the method returns
                            // false with the name still empty.
                            if (!m_bFPU && !bSSE2)
                            {
                                stFunctionName = CGConstants.real32_to_real64;
                                return true;
                            }
                            return false;
                        }
                        switch (tcTo)
                        {
                            case TypeClass.T_LWORD:
                            case TypeClass.T_LINT:
                            case TypeClass.T_ULINT:
                                tcWithType = tcTo;
                                stFunctionName = CGConstants.real32_to_any64;
                                return true;
                            // The 64-bit time and date targets are passed as T_LWORD rather than
                            // their own type. For example REAL to LTIME gives real32_to_any64 with
                            // tcWithType T_LWORD.
                            case TypeClass.T_LTIME:
                            case TypeClass.T_LDATE:
                            case TypeClass.T_LDT:
                            case TypeClass.T_LTOD:
                                tcWithType = TypeClass.T_LWORD;
                                stFunctionName = CGConstants.real32_to_any64;
                                return true;
                        }
                        // Any other target, such as INT, uses the 32-bit routine, with the target
                        // type attached.
                        tcWithType = tcTo;
                        stFunctionName = CGConstants.real32_to_any32;
                        return true;

                    case TypeClass.T_LREAL:
                        // Narrowing LREAL to REAL follows the same FPU and SSE2 rule as the
                        // widening case above.
                        if (tcTo == TypeClass.T_REAL)
                        {
                            if (!m_bFPU && !bSSE2)
                            {
                                stFunctionName = CGConstants.real64_to_real32;
                                return true;
                            }
                            return false;
                        }
                        switch (tcTo)
                        {
                            case TypeClass.T_LWORD:
                            case TypeClass.T_LINT:
                            case TypeClass.T_ULINT:
                                tcWithType = tcTo;
                                stFunctionName = CGConstants.real64_to_any64;
                                return true;
                            case TypeClass.T_LTIME:
                            case TypeClass.T_LDATE:
                            case TypeClass.T_LDT:
                            case TypeClass.T_LTOD:
                                tcWithType = TypeClass.T_LWORD;
                                stFunctionName = CGConstants.real64_to_any64;
                                return true;
                        }
                        tcWithType = tcTo;
                        stFunctionName = CGConstants.real64_to_any32;
                        return true;
                }
                // Handles integer and time sources converted into REAL or LREAL; the string and
                // real sources never reach this point.
                switch (tcTo)
                {
                    case TypeClass.T_REAL:
                        switch (toTc)
                        {
                            case TypeClass.T_LWORD:
                            case TypeClass.T_LINT:
                            case TypeClass.T_ULINT:
                                tcWithType = toTc;
                                stFunctionName = CGConstants.any64_to_real32;
                                return true;
                            case TypeClass.T_LTIME:
                            case TypeClass.T_LDATE:
                            case TypeClass.T_LDT:
                            case TypeClass.T_LTOD:
                                // As on the real-source side, 64-bit time and date sources are
                                // reported as T_LWORD.
                                tcWithType = TypeClass.T_LWORD;
                                stFunctionName = CGConstants.any64_to_real32;
                                return true;
                        }
                        // With SSE2, a signed 32-bit source converts inline and gets no call. An
                        // unsigned source, where Adapter.IsSigned is false, still goes through
                        // any32_to_real32.
                        if (m_bSSE2)
                        {
                            if (Adapter.IsSigned(toTc))
                                return false;
                            tcWithType = toTc;
                            stFunctionName = CGConstants.any32_to_real32;
                            return true;
                        }
                        // Without SSE2, a routine is named only when the V34400 flag is clear.
                        // Otherwise the break below leads to a false result, because the final
                        // switch can only match 64-bit sources, and those have already returned.
                        if (!this.bVersionGreaterEqualV34400)
                        {
                            tcWithType = toTc;
                            stFunctionName = CGConstants.any32_to_real32;
                            return true;
                        }
                        break;

                    case TypeClass.T_LREAL:
                        switch (toTc)
                        {
                            case TypeClass.T_LWORD:
                            case TypeClass.T_LINT:
                            case TypeClass.T_ULINT:
                                tcWithType = toTc;
                                stFunctionName = CGConstants.any64_to_real64;
                                return true;
                            case TypeClass.T_LTIME:
                            case TypeClass.T_LDATE:
                            case TypeClass.T_LDT:
                            case TypeClass.T_LTOD:
                                tcWithType = TypeClass.T_LWORD;
                                stFunctionName = CGConstants.any64_to_real64;
                                return true;
                        }
                        // Same SSE2 and version rule as the REAL target, using the any32_to_real64
                        // routine.
                        if (m_bSSE2)
                        {
                            if (Adapter.IsSigned(toTc))
                                return false;
                            tcWithType = toTc;
                            stFunctionName = CGConstants.any32_to_real64;
                            return true;
                        }
                        if (!this.bVersionGreaterEqualV34400)
                        {
                            tcWithType = toTc;
                            stFunctionName = CGConstants.any32_to_real64;
                            return true;
                        }
                        break;
                }

                // Among integer-to-integer conversions, only a 64-bit source converted to TOD
                // needs a routine. For example LINT to TOD gives int64_to_any32 with tcWithType
                // TOD, while LINT to DINT returns false.
                switch (toTc)
                {
                    case TypeClass.T_LWORD:
                    case TypeClass.T_LINT:
                    case TypeClass.T_ULINT:
                    case TypeClass.T_LTIME:
                        if (tcTo == TypeClass.T_TOD)
                        {
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.int64_to_any32;
                            return true;
                        }
                        break;
                }
                // Every conversion not matched above, such as DINT to INT, is emitted inline, and
                // the name stays empty.
                return false;
        }

        /// <summary>
        /// Reports no routines that must always be linked; the empty array is never null, so
        /// callers can iterate it directly.
        /// </summary>
        public string[] FunctionsToLinkAlways
        {
            get
            {
                return Array.Empty<string>();
            }
        }

        /// <summary>
        /// Does nothing whether firstCall is true or false.
        /// </summary>
        public void Initialize(bool firstCall)
        {
        }

        public bool SupportSetNextStatement
        {
            get
            {
                return true;
            }
        }

        public int RegisterSize
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Reads the compiled code as a stream and passes null as the compile context to the
        /// disassembler. The overload below supplies one instead.
        /// </summary>
        public bool DisassembleCode(ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, System.IO.TextWriter textwriter)
        {
            System.IO.Stream codeBuffer = code.GetCode();
            return Codex86_32Disassembler.DisassembleCodeBuffer(null, codeBuffer, bplist, cpou, textwriter);
        }

        public bool DisassembleCode(ICompileContext12 comcon, ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, System.IO.TextWriter textwriter)
        {
            System.IO.Stream codeBuffer = code.GetCode();
            return Codex86_32Disassembler.DisassembleCodeBuffer(comcon, codeBuffer, bplist, cpou, textwriter);
        }

        /// <summary>
        /// Exposes the FPU member as this generator's floating-point capability.
        /// </summary>
        public bool FPUSupport
        {
            get
            {
                return FPU;
            }
        }

        /// <summary>
        /// With SSE2, generation runs inside its own attribute frame so the XMM register holding
        /// the result can be read from the top of the stack before the frame is popped. Without
        /// SSE2, no frame is pushed and null is returned.
        /// </summary>
        private XMMRegister AdapterGenerate(IExprement expr)
        {
            XMMRegister register = null;
            if (m_bSSE2)
            {
                // The push and pop must stay paired around Adapter.Generate; otherwise the
                // attribute stack would be left unbalanced for the code that follows.
                PushAttributes();
                Adapter.Generate(expr);
                register = TopOfStack.XMMRegister;
                PopAttributes();
            }
            else
            {
                Adapter.Generate(expr);
            }
            return register;
        }

        /// <summary>
        /// Unlike the overload above, this one always pushes a frame, marked with the statement
        /// flag, and reads the register back whether or not SSE2 is in use.
        /// </summary>
        private XMMRegister AdapterGenerate(IExprement expr, bool bIsStatement)
        {
            PushAttributes(bIsStatement);
            Adapter.Generate(expr);
            XMMRegister register = TopOfStack.XMMRegister;
            PopAttributes();
            return register;
        }

        /// <summary>
        /// A null register, as returned on the non-SSE2 path, is ignored. Any other register is
        /// handed back to m_SSE2Unit, and the debug assertion requires SSE2 to be active at that
        /// point.
        /// </summary>
        private void FreeLeftOverRegister(XMMRegister reg)
        {
            if (reg != null)
            {
                DebugAssert(bSSE2, "Invalid SSE usage");
                m_SSE2Unit.FreeRegister(reg);
            }
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits. The adapter is cast and asked only when the V35600
        /// flag is set and m_codeadapter implements ICodeAdapter6, and false is returned in every
        /// other case.
        /// </summary>
        private bool GenerateExceptionInfo(ISignature signToCall)
        {
            return (bVersionGreaterEqualV35600 == true)
                && (m_codeadapter is ICodeAdapter6)
                && ((ICodeAdapter6)m_codeadapter).GenerateExceptionInfo(signToCall);
        }

        /// <summary>
        /// The misalignment flag is ignored, and the call is forwarded to the five-argument
        /// overload.
        /// </summary>
        public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
        {
            return this.GenerateInstanceAccess(deref, nOffset, indexinfo, ctype, am);
        }

        /// <summary>
        /// Also drops bMisaligned and forwards to the five-argument overload.
        /// </summary>
        public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
        {
            return this.Generate(deref, nOffset, indexinfo, ctype, am);
        }

        /// <summary>
        /// Reports no atomic-access call for any type class, whether reading or writing.
        /// </summary>
        public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
        {
            return false;
        }

        /// <summary>
        /// One frame of the attribute stack used around adapter generation. It carries whether the
        /// expression is a statement and which XMM register holds the result.
        /// </summary>
        private class Attributes
        {
            /// <summary>
            /// Stays false unless it is set through the bool constructor or the property.
            /// </summary>
            private bool m_bIsStatement;
            /// <summary>
            /// Null until a register is supplied through the constructor or the property;
            /// FreeLeftOverRegister treats null as nothing to free.
            /// </summary>
            private XMMRegister m_XMMRegister;

            public Attributes()
            {
            }

            public Attributes(bool bIsStatement)
            {
                this.m_bIsStatement = bIsStatement;
            }

            public Attributes(XMMRegister reg)
            {
                this.m_XMMRegister = reg;
            }

            public bool IsStatement
            {
                get
                {
                    return this.m_bIsStatement;
                }
                set
                {
                    this.m_bIsStatement = value;
                }
            }

            public XMMRegister XMMRegister
            {
                get
                {
                    return this.m_XMMRegister;
                }
                set
                {
                    this.m_XMMRegister = value;
                }
            }
        }
    }
}
