/*
 * Answers the x86-64 code generator's questions and provides its small helpers. It decides which
 * type conversions must call an external runtime helper, and under which helper name and type. It
 * reports capability and size properties, which depend on the SSE2 flags, the version flags and
 * the runtime version. It narrows literals to 32-bit immediates and keeps per-expression codegen
 * attributes (access mode, switch register, label) through Adapter. It tests calling-convention
 * attributes on signatures. It moves SSE2 vector values between memory and tuples of vector
 * registers. The vector helpers rely on MaxVectorDim to size a register tuple and to step through
 * it, so AllocateVectorRegister, LoadVec and StoreVec stay consistent only while all three use it.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CGHelper;
using System.IO;
using PELTELOR.ElreVia.DebuggingEngine;
using PELTELOR.ElreVia.HighLevelCompiler.Codegenerator;
using PELTELOR.ElreVia.SequentialCompiler.Codegenerator.CPU;
using PELTELOR.ElreVia.TargetSettings;

namespace PELTELOR.ElreVia.Codex86_64.V351500
{
    #region codegenerator

    public partial class Codex86_64_V351500 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler2, IDisassembler, ISubroutineCodegenerator
    {
        #region ICodegenerator7 members

        /// <summary>
        /// Returns true with stFunctionName (and for most cases tcWithType) set when a conversion
        /// needs a runtime helper; returns false when it is done inline or needs nothing. For
        /// example, String to LInt yields string_to_any64 with tcWithType LInt, while String to
        /// Real yields string_to_real32 and leaves tcWithType at Void.
        /// </summary>
        public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
        {
            TypeClass tcFrom = conv.From;
            TypeClass tcTo = conv.To;

            // && binds tighter than ||, so this reads "same class, or both real". The method
            // returns here before the reset below, so on this path the caller's ref arguments come
            // back unchanged.
            if (tcFrom == tcTo || Adapter.IsReal(tcFrom) && Adapter.IsReal(tcTo))
            {
                return false;
            }

            // From here on, every false return (including the final one) leaves an empty name and
            // Void, not whatever the caller passed in.
            stFunctionName = string.Empty;
            tcWithType = TypeClass.Void;

            // The first split is on the source: String, WString, or any other class. A string
            // source always returns true, because its inner defaults catch every target.
            switch (tcFrom)
            {
                case TypeClass.String:
                    {
                        switch (tcTo)
                        {
                            case TypeClass.Real:
                                stFunctionName = CGConstants.string_to_real32;
                                return true;
                            case TypeClass.LReal:
                                stFunctionName = CGConstants.string_to_real64;
                                return true;
                            case TypeClass.WString:
                                stFunctionName = CGConstants.string_to_wstring;
                                return true;
                            // All 64-bit-wide targets, including the time and date classes, share
                            // one generic 64-bit parser helper, and tcWithType carries the real
                            // target class with it.
                            case TypeClass.LWord:
                            case TypeClass.LInt:
                            case TypeClass.ULInt:
                            case TypeClass.LTime:
                            case TypeClass.LDate:
                            case TypeClass.LDateAndTime:
                            case TypeClass.LTimeOfDay:
                                tcWithType = tcTo;
                                stFunctionName = CGConstants.string_to_any64;
                                return true;
                            // Every target not named above falls to the 32-bit generic helper,
                            // with the target class passed in tcWithType.
                            default:
                                tcWithType = tcTo;
                                stFunctionName = CGConstants.string_to_any32;
                                return true;
                        }
                    }
                // Mirrors the String case with the wide-string helpers. WString to String gets its
                // own helper, and tcWithType stays Void.
                case TypeClass.WString:
                    {
                        switch (tcTo)
                        {
                            case TypeClass.Real:
                                stFunctionName = CGConstants.wstring_to_real32;
                                return true;
                            case TypeClass.LReal:
                                stFunctionName = CGConstants.wstring_to_real64;
                                return true;
                            case TypeClass.String:
                                stFunctionName = CGConstants.wstring_to_string;
                                return true;
                            case TypeClass.LWord:
                            case TypeClass.LInt:
                            case TypeClass.ULInt:
                            case TypeClass.LTime:
                            case TypeClass.LDate:
                            case TypeClass.LDateAndTime:
                            case TypeClass.LTimeOfDay:
                                tcWithType = tcTo;
                                stFunctionName = CGConstants.wstring_to_any64;
                                return true;
                            default:
                                tcWithType = tcTo;
                                stFunctionName = CGConstants.wstring_to_any32;
                                return true;
                        }
                    }

                // The source is neither String nor WString. The split is now on the target:
                // String, WString, or a numeric or other class.
                default:
                    {
                        switch (tcTo)
                        {
                            // Value to String. In every branch tcWithType records the source
                            // class, so the formatter knows what it receives.
                            case TypeClass.String:
                                {   // value to string
                                    switch (tcFrom)
                                    {
                                        // Real to String always uses the new_ helper, with no
                                        // version check, unlike the WString case below.
                                        case TypeClass.Real:
                                            tcWithType = tcFrom;
                                            stFunctionName = CGConstants.new_real32_to_string;
                                            return true;
                                        case TypeClass.LReal:
                                            tcWithType = tcFrom;
                                            stFunctionName = CGConstants.real64_to_string;
                                            return true;
                                        case TypeClass.LWord:
                                        case TypeClass.LInt:
                                        case TypeClass.ULInt:
                                        case TypeClass.LTime:
                                        case TypeClass.LDate:
                                        case TypeClass.LDateAndTime:
                                        case TypeClass.LTimeOfDay:
                                            tcWithType = tcFrom;
                                            stFunctionName = CGConstants.any64_to_string;
                                            return true;
                                        default:
                                            tcWithType = tcFrom;
                                            stFunctionName = CGConstants.any32_to_string;
                                            return true;
                                    }
                                }
                            case TypeClass.WString:
                                {   // value to wstring
                                    switch (tcFrom)
                                    {
                                        case TypeClass.Real:
                                            tcWithType = tcFrom;
                                            // Only for WString targets does the version flag
                                            // choose between the newer and the older
                                            // Real-to-wide-string helper.
                                            if (bVersionGreaterEqualV35400)
                                            {
                                                stFunctionName = CGConstants.new_real32_to_wstring;
                                            }
                                            else
                                            {
                                                stFunctionName = CGConstants.real32_to_wstring;
                                            }
                                            return true;
                                        case TypeClass.LReal:
                                            tcWithType = tcFrom;
                                            stFunctionName = CGConstants.real64_to_wstring;
                                            return true;
                                        case TypeClass.LWord:
                                        case TypeClass.LInt:
                                        case TypeClass.ULInt:
                                        case TypeClass.LTime:
                                        case TypeClass.LDate:
                                        case TypeClass.LDateAndTime:
                                        case TypeClass.LTimeOfDay:
                                            tcWithType = tcFrom;
                                            stFunctionName = CGConstants.any64_to_wstring;
                                            return true;
                                        default:
                                            tcWithType = tcFrom;
                                            stFunctionName = CGConstants.any32_to_wstring;
                                            return true;
                                    }
                                }
                            // The target is not a string. Real sources are handled first, then
                            // integer sources going to a real, then the one integer-to-TimeOfDay
                            // case.
                            default:
                                {
                                    if (tcFrom == TypeClass.Real)
                                    {
                                        switch (tcTo)
                                        {
                                            // Real to LReal needs no helper, and the reset at 29
                                            // leaves Void and an empty name.
                                            case TypeClass.LReal:
                                                return false;
                                            case TypeClass.LWord:
                                            case TypeClass.LInt:
                                            case TypeClass.ULInt:
                                                tcWithType = tcTo;
                                                stFunctionName = CGConstants.real32_to_any64;
                                                return true;
                                            // For the 64-bit time and date targets the helper is
                                            // told to produce a plain LWord, not the date class
                                            // itself. Real to LDate therefore calls
                                            // real32_to_any64 with LWord.
                                            case TypeClass.LTime:
                                            case TypeClass.LDate:
                                            case TypeClass.LDateAndTime:
                                            case TypeClass.LTimeOfDay:
                                                tcWithType = TypeClass.LWord;
                                                stFunctionName = CGConstants.real32_to_any64;
                                                return true;
                                            // Any other target, for example a 32-bit integer
                                            // class, uses the 32-bit float-to-integer helper and
                                            // receives the target class.
                                            default:
                                                tcWithType = tcTo;
                                                stFunctionName = CGConstants.real32_to_any32;
                                                return true;
                                        }
                                    }
                                    else if (tcFrom == TypeClass.LReal)
                                    {
                                        switch (tcTo)
                                        {
                                            case TypeClass.Real:
                                                return false;
                                            case TypeClass.LWord:
                                            case TypeClass.LInt:
                                            case TypeClass.ULInt:
                                                tcWithType = tcTo;
                                                stFunctionName = CGConstants.real64_to_any64;
                                                return true;
                                            case TypeClass.LTime:
                                            case TypeClass.LDate:
                                            case TypeClass.LDateAndTime:
                                            case TypeClass.LTimeOfDay:
                                                // Same LWord substitution as for Real sources, here
                                                // for 64-bit reals going to time and date classes.
                                                tcWithType = TypeClass.LWord;
                                                stFunctionName = CGConstants.real64_to_any64;
                                                return true;
                                            default:
                                                tcWithType = tcTo;
                                                stFunctionName = CGConstants.real64_to_any32;
                                                return true;
                                        }
                                    }
                                    // Reached only for non-real sources. Integer or time sources
                                    // going to LReal are checked here.
                                    if (tcTo == TypeClass.LReal)
                                    {
                                        switch (tcFrom)
                                        {
                                            case TypeClass.LWord:
                                            case TypeClass.LInt:
                                            case TypeClass.ULInt:
                                                tcWithType = tcFrom;
                                                stFunctionName = CGConstants.any64_to_real64;
                                                return true;
                                            case TypeClass.LTime:
                                            case TypeClass.LDate:
                                            case TypeClass.LDateAndTime:
                                            case TypeClass.LTimeOfDay:
                                                tcWithType = TypeClass.LWord;
                                                stFunctionName = CGConstants.any64_to_real64;
                                                return true;
                                            default:
                                                // With SSE2 (m_bSSE2) a signed 32-bit source is
                                                // converted inline, so no helper is needed. Unsigned
                                                // sources, and any source when SSE2 is off, still
                                                // call any32_to_real64.
                                                if (m_bSSE2 && Adapter.IsSigned(tcFrom))
                                                {
                                                    return false;
                                                }
                                                tcWithType = tcFrom;
                                                stFunctionName = CGConstants.any32_to_real64;
                                                return true;
                                        }
                                    }
                                    else if (tcTo == TypeClass.Real)
                                    {
                                        switch (tcFrom)
                                        {
                                            case TypeClass.LWord:
                                            case TypeClass.LInt:
                                            case TypeClass.ULInt:
                                                tcWithType = tcFrom;
                                                stFunctionName = CGConstants.any64_to_real32;
                                                return true;
                                            case TypeClass.LTime:
                                            case TypeClass.LDate:
                                            case TypeClass.LDateAndTime:
                                            case TypeClass.LTimeOfDay:
                                                tcWithType = TypeClass.LWord;
                                                stFunctionName = CGConstants.any64_to_real32;
                                                return true;
                                            default:
                                                // Same inline rule for Real targets: with SSE2
                                                // enabled, signed 32-bit sources return false.
                                                if (m_bSSE2 && Adapter.IsSigned(tcFrom))
                                                {
                                                    return false;
                                                }
                                                tcWithType = tcFrom;
                                                stFunctionName = CGConstants.any32_to_real32;
                                                return true;
                                        }
                                    }
                                    // Neither side is a string or a real. Only LWord, LInt, ULInt
                                    // or LTime going to TimeOfDay needs int64_to_any32; every
                                    // other pair returns false.
                                    switch (tcFrom)
                                    {
                                        case TypeClass.LWord:
                                        case TypeClass.LInt:
                                        case TypeClass.ULInt:
                                        case TypeClass.LTime:
                                            if (tcTo == TypeClass.TimeOfDay)
                                            {
                                                tcWithType = tcTo;
                                                stFunctionName = CGConstants.int64_to_any32;
                                                return true;
                                            }
                                            break;
                                    }
                                    return false;
                                }
                        }
                    }
            }
        }
        #endregion

        #region ICodegenerator5 members

        /// <summary>
        /// A new empty array on each call, so no helper function is forced into the link.
        /// </summary>
        public string[] FunctionsToLinkAlways
        {
            get { return new string[] { }; }
        }
        #endregion

        #region ICodegenerator4 members

        /// <summary>
        /// Both must hold: the runtime reports the set-next-statement feature, and its version is
        /// at least s_runtimeVersion_351200. Either missing gives false.
        /// </summary>
        public bool SupportSetNextStatement
        {
            get
            {
                if (!m_bRuntimeFeatureSetNextStatement)
                {
                    return false;
                }
                if (m_runtimeVersion < s_runtimeVersion_351200)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// General-purpose registers are 64 bits wide, hence 8 bytes.
        /// </summary>
        public int RegisterSize  // size of integer registers in bytes
        {
            get { return 8; }
        }

        #endregion

        #region ICodegenerator3 members
        /// <summary>
        /// Only three properties are answered here; any other value of CodegeneratorProperties
        /// falls through to false.
        /// </summary>
        public bool GetProperty(CodegeneratorProperties cgpProperty)
        {
            switch (cgpProperty)
            {
                case CodegeneratorProperties.cgItfMethodDirect:
                    {
                        return true;
                    }
                case CodegeneratorProperties.cgVectors:
                    {
                        return this.bSSE2;
                    }
                case CodegeneratorProperties.cgAssemblerBoundaryAlignment:
                    {
                        // Assembler boundary alignment is reported only when the target version
                        // flag for 351600 or later is set.
                        return bVersionGreaterEqualV351600;
                    }
            }
            return false;
        }

        /// <summary>
        /// On success value holds the answer. When the property is unknown, or a vector size is
        /// asked for without SSE2, value is -1 and the result is false.
        /// </summary>
        public bool TryGetIntProperty(CodegeneratorIntProperty cgpProperty, out int value)
        {
            switch (cgpProperty)
            {
                // Both vector-size queries give the same 16-byte answer. Without SSE2 the inner if
                // is skipped and the break leads to the -1/false exit.
                case CodegeneratorIntProperty.cgpMaxVectorRegisterSize:
                    {
                        if (this.bSSE2)
                        {
                            value = this.VectorRegisterSize;
                            return true;
                        }
                    }
                    break;
                case CodegeneratorIntProperty.cgpVectorRegisterSize:
                    {
                        if (this.bSSE2)
                        {
                            value = this.VectorRegisterSize;
                            return true;
                        }
                    }
                    break;
                case CodegeneratorIntProperty.cgpLargestPrimitiveType:
                    {
                        // Reported unconditionally as 32, whatever the SSE2 setting.
                        value = 32;
                        return true;
                    }
            }
            value = -1;
            return false;
        }

        /// <summary>
        /// Both arguments are ignored. The size is 8 except when bVersionGreaterEqualV35900 holds
        /// and bVersionGreaterEqualV351000 does not; in that case -1 is returned.
        /// </summary>
        public int GetExternalInputSize(int iIndexInput, IVariable varInput)
        {
            if (bVersionGreaterEqualV351000) { return 8; }
            else if (bVersionGreaterEqualV35900) { return -1; }
            else { return 8; }
        }
        #endregion

        #region ICodegenerator2 members
        /// <summary>
        /// Assertions are forwarded to the CPU helper object, so the generator and m_cpu report
        /// failures the same way.
        /// </summary>
        public void Assert(bool bAssert, string stError)
        {
            m_cpu.Assert(bAssert, stError);
        }
        #endregion

        #region ICodegenerator members
        /// <summary>
        /// Real arithmetic goes through SSE only when the SSE2 flag is set. Integer classes never
        /// use it, whatever the flag.
        /// </summary>
        private bool UseSSE(TypeClass tc)
        {
            return this.bSSE2 && Adapter.IsReal(tc);
        }

        /// <summary>
        /// Returns the raw 64-bit pattern. A signed value is reinterpreted in two's complement, so
        /// -1 becomes 0xFFFFFFFFFFFFFFFF. Any other kind asserts and also yields UInt64.MaxValue.
        /// </summary>
        private UInt64 GetLiteral(ILiteralValue literal)  // does not check size
        {
            switch (literal.KindOf)
            {
                case KindOfLiteral.kLong:
                    return (UInt64)literal.SignedLong;
                case KindOfLiteral.kULong:
                    return literal.UnsignedLong;
                default:
                    Assert(false, "Unknown literal!");
                    return UInt64.MaxValue;
            }
        }

        /// <summary>
        /// Tries to encode the literal as a 32-bit immediate. It returns false when the value is
        /// out of range or the kind cannot be an immediate (double, string), and uiImmediate is
        /// then left at 0.
        /// </summary>
        private bool GetLiteral(ILiteralValue literal, TypeClass tc, out UInt32 uiImmediate)
        {
            uiImmediate = 0;
            switch (literal.KindOf)
            {
                case KindOfLiteral.kBool:
                    {
                        // TRUE is encoded as 1; FALSE keeps the 0 set above.
                        if (literal.Bool)
                        {
                            uiImmediate = 1;
                        }
                        return true;
                    }
                case KindOfLiteral.kLong:
                    {
                        // For 64-bit integer operand types the range test is left to
                        // m_cpu.FitsIn32BitsSignedUL. Narrower types use the plain signed 32-bit
                        // range check below.
                        if (Adapter.IsLInteger(tc))
                        {
                            if (!m_cpu.FitsIn32BitsSignedUL((UInt64)literal.SignedLong))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // For example -5 passes and is cast below to 0xFFFFFFFB, while
                            // 2147483648 fails and returns false.
                            if ((literal.SignedLong > 0x7FFFFFFF) || (literal.SignedLong < -2147483648))
                            {
                                return false;
                            }
                        }
                        uiImmediate = (UInt32)literal.SignedLong;
                        return true;
                    }
                case KindOfLiteral.kULong:
                    {
                        // An unsigned literal used with a 64-bit integer type goes through the
                        // same CPU check as signed ones, so it is not judged by the unsigned
                        // 32-bit limit below.
                        if (Adapter.IsLInteger(tc))
                        {
                            if (!m_cpu.FitsIn32BitsSignedUL(literal.UnsignedLong))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // For narrower types the whole unsigned 32-bit range is accepted. For
                            // example 0xFFFFFFFF passes unchanged, and 0x100000000 is rejected.
                            if (literal.UnsignedLong > 0xFFFFFFFF)
                            {
                                return false;
                            }
                        }
                        uiImmediate = (UInt32)literal.UnsignedLong;
                        return true;
                    }
                case KindOfLiteral.kDouble:
                case KindOfLiteral.kString:
                    {
                        return false;
                    }
                // An unexpected literal kind is reported through Assert and treated as not
                // encodable.
                default:
                    {
                        Assert(false, "Unknown literal!");
                        return false;
                    }
            }
        }

        /// <summary>
        /// Attributes are stored per expression by Adapter. The as cast gives null both when none
        /// are stored and when the stored object is of another type.
        /// </summary>
        private ExpressionAttribures GetCGAttributes(IExprement expr)
        {
            return Adapter.GetCGAttributes(expr) as ExpressionAttribures;
        }

        private void SetCGAttributes(IExprement expr, ExpressionAttribures attr)
        {
            Adapter.SetCGAttributes(expr, attr);
        }

        /// <summary>
        /// The setters here share one pattern: create and attach an ExpressionAttribures object on
        /// first use, then set one field, so earlier values of the other fields are kept.
        /// </summary>
        private void OverwriteAccessMode(IExpression expr, AccessModeFlags am)
        {
            var attr = this.GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new ExpressionAttribures();
                this.SetCGAttributes(expr, attr);
            }
            attr.OverwriteAM = am;
        }

        private void SetRegSwitch(IExprement expr, Register RegSwitch)
        {
            ExpressionAttribures attr = this.GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new ExpressionAttribures();
                this.SetCGAttributes(expr, attr);
            }
            attr.RegSwitch = RegSwitch;
        }

        /// <summary>
        /// The getters never create attributes. An expression with none yields null rather than a
        /// default register.
        /// </summary>
        private Register GetRegSwitch(IExprement expr)
        {
            ExpressionAttribures attr = this.GetCGAttributes(expr);
            if (attr == null)
            {
                return null;
            }
            return attr.RegSwitch;
        }


        private void SetLabel(IExprement expr, string stLabel)
        {
            ExpressionAttribures attr = this.GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new ExpressionAttribures();
                this.SetCGAttributes(expr, attr);
            }
            attr.Label = stLabel;
        }

        /// <summary>
        /// Returns null both when the expression has no attributes and when no label has been set
        /// on them.
        /// </summary>
        private string GetLabel(IExprement expr)
        {
            ExpressionAttribures attr = this.GetCGAttributes(expr);
            if (attr == null)
            {
                return null;
            }
            return attr.Label;
        }

        /// <summary>
        /// Asked of the adapter only on version 35100 or later and only when it implements
        /// ICodeAdapter6. A null or non-bool answer counts as false.
        /// </summary>
        public bool IsIntermediateResult(IExpression expr)
        {
            if (this.bVersionGreaterEqualV35100 && m_codeadapter is ICodeAdapter6)
            {
                object o = ((ICodeAdapter6)m_codeadapter).GetExpressionProperty(ExpressionProperties.cgIntermediateResult, expr);
                if (o != null && o is bool) return (bool)o;
            }
            return false;
        }

        public bool GenerateExceptionInfo(ISignature signToCall) // CALL
        {
            // Short-circuit order matters: the adapter is cast and queried only after the version
            // flag and the interface test pass.
            return (bVersionGreaterEqualV35100 && m_codeadapter is ICodeAdapter6 && ((ICodeAdapter6)m_codeadapter).GenerateExceptionInfo(signToCall));
        }

        /// <summary>
        /// True only when all of these hold: version 35600 or later, the C calling convention
        /// attribute, a Method or Function POU, and the CPPKeepScopeName flag on the signature.
        /// </summary>
        public bool CCallingConvention(ISignature sign)
        {
            if (this.bVersionGreaterEqualV35600 && sign.HasAttribute(CompileAttributes.ATTRIBUTE_C_CALLING_CONVENTION))
            {
                if (sign.POUType == Operator.Method || sign.POUType == Operator.Function)
                {
                    if (sign.GetFlag(SignatureFlag.CPPKeepScopeName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike CCallingConvention, this has no version gate: the attribute plus a Method or
        /// Function POU type is enough.
        /// </summary>
        public bool CPPCompatible(ISignature sign)
        {
            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE))
            {
                if (sign.POUType == Operator.Method || sign.POUType == Operator.Function)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as CPPCompatible, but keyed on the C++ external attribute.
        /// </summary>
        public bool CPPExternal(ISignature sign)
        {
            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL))
            {
                if (sign.POUType == Operator.Method || sign.POUType == Operator.Function)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisassembleCode(ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, TextWriter textwriter)
        {
            // The raw code buffer from GetCode is decoded by the static disassembler, which gets
            // the breakpoint list and POU and writes its text to textwriter.
            return Codex86_64Disassembler.DisassembleCodeBuffer(code.GetCode(), bplist, cpou, textwriter, this.LmServiceProvider);
        }

        /// <summary>
        /// Only stores the flag in m_bDisassemble; nothing happens at the time of setting.
        /// </summary>
        public bool GenerateDisassembleCode
        {
            get { return m_bDisassemble; }
            set { m_bDisassemble = value; }
        }

        /// <summary>
        /// Intentionally a no-op for this target; callers can invoke it without effect.
        /// </summary>
        public void GenerateProgramCounter()
        {
        }

        public bool FPUSupport
        {
            get { return true; }
        }

        /// <summary>
        /// bMisaligned is dropped; the call goes to the overload without it.
        /// </summary>
        public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
        {
            return GenerateInstanceAccess(deref, nOffset, indexinfo, ctype, am);
        }

        /// <summary>
        /// As above, the misalignment flag is not passed on to Generate.
        /// </summary>
        public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
        {
            return Generate(deref, nOffset, indexinfo, ctype, am);
        }

        #region atomic acess indirect through external static function call
        /// <summary>
        /// Always false: no type class, read or write, is routed through an external atomic-access
        /// function here.
        /// </summary>
        public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
        {
            return false;
        }
        #endregion

        public int FloatingGPRegister
        {
            // The name of m_cpu's floating general-purpose register is narrowed to a byte and
            // returned as an int.
            get { return (byte)m_cpu.R_GP_FLOATING.Name; }
        }
        #endregion

        #region ISIMDVectorExtension Members
        public int VectorRegisterSize
        {
            get
            {
                // One 128-bit XMM register is 16 bytes; without SSE2 the size 0 means no vector
                // registers.
                return this.bSSE2 ? 16 : 0; // return a multiple of 8 bytes; e.g. 16 for SSE2 128-bit
            }
        }

        /// <summary>
        /// Returns how many elements fit in one 16-byte register: 2 for LReal, 4 for Real. Any
        /// other class, or no SSE2, gives 0.
        /// </summary>
        public int MaxVectorDim(TypeClass tc)
        {
            if (this.bSSE2)
            {
                if (tc == TypeClass.LReal) return 2;
                if (tc == TypeClass.Real) return 4;
            }
            return 0;
        }

        public bool IsPartialVector(TypeClass tc, int dimension)
        {
            if (this.bSSE2)
            {
                // Every class other than LReal is taken as 4 bytes. For example Real with
                // dimension 3 gives 12 % 16 = 12, so it is partial, while LReal with dimension 4
                // gives 32, a whole number of registers.
                int nVectorSize = tc == TypeClass.LReal ? 8 : 4;
                return (nVectorSize * dimension % 16) != 0;
            }
            return false;
        }

        #region CPU specific methodes
        /// <summary>
        /// Static: it depends only on the operator, not on SSE2 or the version. Eight pointwise,
        /// product and reduce operators count as vector operators.
        /// </summary>
        public static bool IsVectorOperator(Operator op)
        {
            switch (op)
            {
                case Operator.VectorPointWiseSum: return true;
                case Operator.VectorPointWiseDifference: return true;
                case Operator.VectorPointWiseProduct: return true;
                case Operator.VectorPointWiseQuotient: return true;
                case Operator.VectorPointWiseEquals: return true;
                case Operator.VectorPointWiseUnEquals: return true;
                case Operator.VectorProduct: return true;
                case Operator.VectorReduceSum: return true;
            }
            return false;
        }

        private Register AllocateVectorRegister(TypeClass tc, int dimension)
        {
            // A ceiling division giving the register count. For example Real with dimension 6
            // gives (6 + 3) / 4 = 2 registers. MaxVectorDim must be nonzero here, i.e. SSE2 and a
            // real base class.
            int nVectorRegs = (dimension + this.MaxVectorDim(tc) - 1) / this.MaxVectorDim(tc);
            Register reg = m_cpu.AllocateVectorRegisterTuple(nVectorRegs);
            return reg;
        }

        /// Loads into a tuple of free vector registers by tc, regBase and regIndex
        public Register LoadVec(TypeClass basetc, int dimension, Register regBase, Register regIndex, int nOffset, int nScale)
        {
            // Each loop step loads one register holding MaxVectorDim elements, and the byte offset
            // grows by j * typeSize. For example LReal with dimension 3 loads at nOffset and at
            // nOffset + 16 into two partner registers.
            int typeSize = Adapter.GetTypeSize(basetc);
            Register vecres = this.AllocateVectorRegister(basetc, dimension);
            {
                // The tuple is walked through PartnerReg. The loop runs ceiling(dimension /
                // MaxVectorDim) times, the same count AllocateVectorRegister reserved.
                Register reg = vecres; // first register of tuple
                for (int j = 0; j < dimension; j += this.MaxVectorDim(basetc))
                {
                    m_cpu.CodeSSE2VecLoad(basetc, regBase, regIndex, nOffset + j * typeSize, reg, nScale, false);
                    reg = reg.PartnerReg; // next register of tuple
                }
            }
            return vecres;
        }

        /// Loads into a tuple of free vector registers by ctype, regBase and regIndex
        public Register LoadVec(IType ctype, Register regBase, Register regIndex, int nOffset, int nScale)
        {
            // ctype must be an IVectorType, or the cast gives null and the member access throws.
            // The dimension is resolved in Scope, and the variable-bound flag is not used.
            TypeClass basetc = (ctype as IVectorType).Base.Class;
            int dimension = (ctype as IVectorType).DimensionInt(Scope, out bool bIsVariableBound);
            return LoadVec(basetc, dimension, regBase, regIndex, nOffset, nScale);
        }

        /// Stores tuple of all vector registers at address formed by tc, regBase and regIndex to regSrc
        public void StoreVec(TypeClass basetc, int dimension, Register regBase, Register regIndex, int nOffset, int nScale, Register regSrc)
        {
            // The mirror of LoadVec. regSrc must head a partner-linked tuple with at least
            // ceiling(dimension / MaxVectorDim) registers, such as one returned by LoadVec for the
            // same type.
            int typeSize = Adapter.GetTypeSize(basetc);
            Register reg = regSrc; // first register of tuple
            for (int j = 0; j < dimension; j += this.MaxVectorDim(basetc))
            {
                // Each register's elements go to nOffset + j * typeSize. For example Real with
                // dimension 8 stores at nOffset and at nOffset + 16.
                m_cpu.CodeSSE2VecStore(basetc, regBase, regIndex, nOffset + j * typeSize, reg, nScale, false);
                reg = reg.PartnerReg; // next register of tuple
            }
        }

        /// Stores tuple of all vector registers at address formed by ctype, regBase and regIndex to regSrc
        public void StoreVec(IType ctype, Register regBase, Register regIndex, int nOffset, int nScale, Register regSrc)
        {
            // Same unpacking of the vector type as the IType LoadVec, so a load and a store of one
            // type use the same base class and dimension.
            TypeClass basetc = (ctype as IVectorType).Base.Class;
            int dimension = (ctype as IVectorType).DimensionInt(Scope, out bool bIsVariableBound);
            StoreVec(basetc, dimension, regBase, regIndex, nOffset, nScale, regSrc);
        }
        #endregion
        #endregion
    }

    #endregion
}
