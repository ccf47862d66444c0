/*
 * Implements helper members of the x86-64 code generator: choosing the runtime helper routine a
 * type conversion needs, reporting capabilities and version-gated features, and turning literals
 * into 32-bit immediates. Many answers depend on flags such as bVersionGreaterEqualV35400, m_bSSE2
 * and m_runtimeVersion, which are set elsewhere in the class, so the same input can get different
 * results on different runtime targets. Per-expression code generation data (access mode override,
 * register switch, label) is kept in an ExpressionAttribures object attached through Adapter. The
 * setters create that object the first time they need it, and the getters return null while it is
 * absent.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Variables;
using PELTELOR.ElreVia.BinaryOperators;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Device;
using PELTELOR.ElreVia.Codex86;
using PELTELOR.ElreVia.CodeBackend;

namespace PELTELOR.ElreVia.Codex86_64.V351410 {
    public partial class Codex86_64_V351410 : IX8664Codegenerator,
                            ICodegenerator11, ICodegenerator10,
                            IDisassembler2, ISubroutineCodegenerator  {

        /// <summary>
        /// Returns true when a conversion must call a runtime helper, putting its name in
        /// stFunctionName. tcWithType is filled only when the helper needs to know the non-string,
        /// non-real side of the conversion. A false result means the caller converts inline.
        /// </summary>
        public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType) {
            TypeClass tcFrom = conv.From;
            TypeClass tcTo = conv.To;
            // Identical types, and conversions between two real types, return here before the ref
            // arguments are touched, so they keep whatever the caller passed in.
            if(tcFrom == tcTo || (Adapter.IsReal(tcFrom) && Adapter.IsReal(tcTo))) return false;

            // After this reset, every later false return leaves an empty name and T_DEFAULT, not
            // values left over from the caller.
            stFunctionName = string.Empty;
            tcWithType = TypeClass.T_DEFAULT;
            // Cases are tried in this order: string source, then string target, then real source,
            // then real target, then the remaining integer-like pairs.
            switch(tcFrom) {
                case TypeClass.T_STRING:
                    switch(tcTo) {
                        // The helper name already fixes the real result type, so tcWithType stays
                        // T_DEFAULT here.
                        case TypeClass.T_REAL:
                            stFunctionName = CGConstants.string_to_real32;
                            return true;
                        case TypeClass.T_LREAL:
                            stFunctionName = CGConstants.string_to_real64;
                            return true;
                        case TypeClass.T_WSTRING:
                            stFunctionName = CGConstants.string_to_wstring;
                            return true;
                        // 64-bit targets share one helper and are told apart through tcWithType;
                        // for example STRING to LINT gives string_to_any64 with tcWithType T_LINT.
                        case TypeClass.T_LWORD:
                        case TypeClass.T_LINT:
                        case TypeClass.T_ULINT:
                        case TypeClass.T_LTIME:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.string_to_any64;
                            return true;
                        // Every other target, such as BOOL, goes to the any32 helper, which is
                        // told the target type. STRING to STRING never gets here because the
                        // equality check above returns first.
                        default:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.string_to_any32;
                            return true;
                    } // end of switch(tcTo)
                case TypeClass.T_WSTRING:
                    switch(tcTo) {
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
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.wstring_to_any64;
                            return true;
                        default:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.wstring_to_any32;
                            return true;
                    } // end of switch(tcTo)
                // From here on the source is neither STRING nor WSTRING.
                default:
                    switch(tcTo) {
                        // For conversions into a string, tcWithType carries the source type,
                        // because that is the side the helper has to interpret.
                        case TypeClass.T_STRING:
                            switch(tcFrom) {
                                case TypeClass.T_REAL:
                                    tcWithType = tcFrom;
                                    // REAL to STRING always uses the new_ helper, while REAL to
                                    // WSTRING picks its helper by runtime version.
                                    stFunctionName = CGConstants.new_real32_to_string;
                                    return true;
                                case TypeClass.T_LREAL:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.real64_to_string;
                                    return true;
                                case TypeClass.T_LWORD:
                                case TypeClass.T_LINT:
                                case TypeClass.T_ULINT:
                                case TypeClass.T_LTIME:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_string;
                                    return true;
                                default:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_string;
                                    return true;
                            } // end of switch(tcFrom)
                        case TypeClass.T_WSTRING:
                            switch(tcFrom) {
                                case TypeClass.T_REAL:
                                    tcWithType = tcFrom;
                                    if (bVersionGreaterEqualV35400)
                                        stFunctionName = CGConstants.new_real32_to_wstring;
                                    else
                                        stFunctionName = CGConstants.real32_to_wstring;
                                    return true;
                                case TypeClass.T_LREAL:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.real64_to_wstring;
                                    return true;
                                case TypeClass.T_LWORD:
                                case TypeClass.T_LINT:
                                case TypeClass.T_ULINT:
                                case TypeClass.T_LTIME:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_wstring;
                                    return true;
                                default:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_wstring;
                                    return true;
                            } // end of switch(tcFrom)
                        // Neither side is a string from here on, so only numeric or time
                        // conversions remain.
                        default:
                            switch(tcFrom) {
                                case TypeClass.T_REAL:
                                    switch(tcTo) {
                                        case TypeClass.T_LREAL:
                                            // REAL to LREAL is already rejected by the
                                            // real-to-real check at the top, so this returns false
                                            // with the name reset.
                                            return false;
                                        case TypeClass.T_LWORD:
                                        case TypeClass.T_LINT:
                                        case TypeClass.T_ULINT:
                                        case TypeClass.T_LTIME:
                                            // LTIME is passed to the helper as LWORD, and the
                                            // other 64-bit types as themselves. For example, REAL
                                            // to LTIME gives real32_to_any64 with tcWithType
                                            // T_LWORD.
                                            if(tcTo == TypeClass.T_LTIME) tcWithType = TypeClass.T_LWORD; else tcWithType = tcTo;
                                            stFunctionName = CGConstants.real32_to_any64;
                                            return true;
                                        default:
                                            tcWithType = tcTo;
                                            stFunctionName = CGConstants.real32_to_any32;
                                            return true;
                                    } // end of switch(tcTo)
                                case TypeClass.T_LREAL:
                                    switch(tcTo) {
                                        case TypeClass.T_REAL:
                                            return false;
                                        case TypeClass.T_LWORD:
                                        case TypeClass.T_LINT:
                                        case TypeClass.T_ULINT:
                                        case TypeClass.T_LTIME:
                                            if (tcTo == TypeClass.T_LTIME) tcWithType = TypeClass.T_LWORD; else tcWithType = tcTo;
                                            stFunctionName = CGConstants.real64_to_any64;
                                            return true;
                                        default:
                                            tcWithType = tcTo;
                                            stFunctionName = CGConstants.real64_to_any32;
                                            return true;
                                    } // end of switch(tcTo)
                                // Neither side is REAL or LREAL at the outer level here; the
                                // branches below handle integer-like sources going into reals or
                                // into other integer-like types.
                                default:
                                    switch (tcTo)
                                    {
                                        // An integer-like source converted to REAL; 64-bit sources
                                        // always need a helper, with LTIME again passed as LWORD.
                                        case TypeClass.T_REAL:
                                            switch (tcFrom)
                                            {
                                                case TypeClass.T_LWORD:
                                                case TypeClass.T_LINT:
                                                case TypeClass.T_ULINT:
                                                case TypeClass.T_LTIME:
                                                    if (tcFrom == TypeClass.T_LTIME) tcWithType = TypeClass.T_LWORD; else tcWithType = tcFrom;
                                                    stFunctionName = CGConstants.any64_to_real32;
                                                    return true;
                                                default:
                                                    // With SSE2 enabled, a signed non-64-bit source
                                                    // converts inline, so false is returned. Unsigned
                                                    // sources still go through any32_to_real32.
                                                    if (m_bSSE2 && Adapter.IsSigned(tcFrom))
                                                        return false;
                                                    tcWithType = tcFrom;
                                                    stFunctionName = CGConstants.any32_to_real32;
                                                    return true;
                                            }
                                        case TypeClass.T_LREAL:
                                            switch (tcFrom)
                                            {
                                                case TypeClass.T_LWORD:
                                                case TypeClass.T_LINT:
                                                case TypeClass.T_ULINT:
                                                case TypeClass.T_LTIME:
                                                    if (tcFrom == TypeClass.T_LTIME) tcWithType = TypeClass.T_LWORD; else tcWithType = tcFrom;
                                                    stFunctionName = CGConstants.any64_to_real64;
                                                    return true;
                                                default:
                                                    // Same SSE2 rule as the REAL case: signed non-64-bit
                                                    // sources convert inline, and unsigned ones call
                                                    // any32_to_real64.
                                                    if (m_bSSE2 && Adapter.IsSigned(tcFrom))
                                                        return false;
                                                    tcWithType = tcFrom;
                                                    stFunctionName = CGConstants.any32_to_real64;
                                                    return true;
                                            }
                                        // Neither side is real or string. Only a 64-bit source
                                        // converted to TOD needs a helper (int64_to_any32); all
                                        // other pairs convert inline.
                                        default:
                                            switch (tcFrom)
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
                                                    // A 64-bit source with any target other than TOD
                                                    // breaks out to the shared false return below.
                                                    break;
                                            }
                                            return false;
                                    } // end of switch(tcTo)
                            } // end of switch(tcFrom)
                    } //end of switch(tcTo)
            } // end of switch(tcFrom)
        }

        /// <summary>
        /// No helper is forced into every link; each read returns a new empty array.
        /// </summary>
        public String[] FunctionsToLinkAlways {
            get {
                return new string[] { };
            }
        }
        #region ISetNextStatement Members

        /// <summary>
        /// Lowest runtime version that can support set-next-statement; compared against
        /// m_runtimeVersion below.
        /// </summary>
        static System.Version s_runtimeVersion_351200 = new System.Version(3, 5, 12, 0);

        /// <summary>
        /// Both conditions must hold: the runtime reports the feature, and its version is at least
        /// 3.5.12.0.
        /// </summary>
        public bool SupportSetNextStatement {
            get {
                if (!m_bRuntimeFeatureSetNextStatement) return false;
                if (m_runtimeVersion < s_runtimeVersion_351200) return false;
                return true;
            }
        }

        #endregion

        /// <summary>
        /// General purpose registers on this target are 8 bytes wide.
        /// </summary>
        public int RegisterSize {
            get {
                return 8;
            }
        }

        /// <summary>
        /// PositiveEnums is the only property this generator reports as true; every other
        /// CodegeneratorProperties value gives false.
        /// </summary>
        public bool GetProperty(CodegeneratorProperties cgpProperty) {
            if (cgpProperty == CodegeneratorProperties.PositiveEnums) return true;

            return false;
        }

        /// <summary>
        /// No integer properties are supplied: value is set to -1 and false tells the caller to use
        /// its own default.
        /// </summary>
        public bool TryGetIntProperty(CodegeneratorIntProperty cgpProperty, out int value) {
            value = -1;
            return false;
        }

        public int GetExternalInputSize(int iIndexInput, IVariable varInput) {
            if (bVersionGreaterEqualV351000) return 8;
            if (bVersionGreaterEqualV35900) return -1;
            return 8;
        }
        /// <summary>
        /// Passes the check and message to m_cpu.Assert, so failure handling is whatever the CPU
        /// helper does.
        /// </summary>
        public void Assert(bool bAssert, string stError) {
            m_cpu.Assert(bAssert, stError);
        }
        /// <summary>
        /// Real types go to SSE registers only when bSSE2 is set; integer types never do.
        /// </summary>
        private Boolean UseSSE(TypeClass tc) {
            return bSSE2 && Adapter.IsReal(tc);
        }

        /// <summary>
        /// Returns the literal's raw 64-bit pattern. Signed values are cast with two's complement
        /// wrap, so -1 becomes 0xFFFFFFFFFFFFFFFF. Other literal kinds raise an assert and then
        /// return UInt64.MaxValue.
        /// </summary>
        private UInt64 GetLiteral(ILiteralValue literal) {
            switch(literal.KindOf) {
                case KindOfLiteral.Signed:
                    return (UInt64)literal.SignedLong;
                case KindOfLiteral.Unsigned:
                    return literal.UnsignedLong;
            }
            Assert(false, "Unknown literal!");
            return UInt64.MaxValue;
        }
        /// <summary>
        /// Tries to encode the literal as a 32-bit immediate for an operand of type tc. False means
        /// the value cannot be used this way, and the caller must load it another way.
        /// </summary>
        private bool GetLiteral(ILiteralValue literal, TypeClass tc, out UInt32 uiImmediate) {
            uiImmediate = 0;
            switch(literal.KindOf) {
                // Booleans always fit in an immediate: TRUE becomes 1 and FALSE becomes 0.
                case KindOfLiteral.Bool:
                    if (literal.Bool)
                        uiImmediate = 1;
                    else
                        uiImmediate = 0;
                    return true;
                case KindOfLiteral.Signed:
                    // For 64-bit integer types, the decision rests on m_cpu.FitsIn32BitsSignedUL
                    // applied to the 64-bit pattern. Other types need the value to lie within the
                    // Int32 range.
                    if (Adapter.IsLInteger(tc)) {
                        if (!m_cpu.FitsIn32BitsSignedUL((UInt64)literal.SignedLong)) return false;
                    } else {
                        if (literal.SignedLong > Int32.MaxValue || literal.SignedLong < Int32.MinValue) return false;
                    }
                    // unchecked keeps the low 32 bits, so -1 becomes 0xFFFFFFFF.
                    uiImmediate = unchecked((UInt32)literal.SignedLong);
                    return true;
                case KindOfLiteral.Unsigned:
                    // Unsigned literals of 64-bit types also go through FitsIn32BitsSignedUL.
                    // Narrower types accept anything up to UInt32.MaxValue, so 0xFFFFFFFF is
                    // accepted for a 32-bit type.
                    if (Adapter.IsLInteger(tc)) {
                        if (!m_cpu.FitsIn32BitsSignedUL(literal.UnsignedLong)) return false;
                    } else {
                        if (literal.UnsignedLong > UInt32.MaxValue) return false;
                    }
                    uiImmediate = (UInt32)literal.UnsignedLong;
                    return true;
                // Real literals are never turned into integer immediates here.
                case KindOfLiteral.Real:
                case KindOfLiteral.LReal:
                    return false;
                default:
                    Assert(false, "Unknown literal!");
                    return false;
            }
        }


       

        /// <summary>
        /// The 'as' cast returns null both when no attributes are attached and when the attached
        /// object is of another type.
        /// </summary>
        private ExpressionAttribures GetCGAttributes(IExprement expr) {
            return Adapter.GetCGAttributes(expr) as ExpressionAttribures;    
        }

        private void SetCGAttributes(IExprement expr, ExpressionAttribures attr) {
            Adapter.SetCGAttributes(expr, attr);
        }

        /// <summary>
        /// Create-if-absent pattern, shared with SetRegSwitch and SetLabel: the attributes object
        /// is attached before its field is set, so later getters on the same expression will find
        /// it.
        /// </summary>
        private void OverwriteAccessMode(IExpression expr, AccessModeFlags am) {
            ExpressionAttribures attr = GetCGAttributes(expr);
            if(attr == null) {
                attr = new ExpressionAttribures();
                SetCGAttributes(expr, attr);
            }
            attr.OverwriteAM = am;
        }

        private void SetRegSwitch(IExprement expr, Register RegSwitch) {
            ExpressionAttribures attr = GetCGAttributes(expr);
            if(attr == null) {
                attr = new ExpressionAttribures();
                SetCGAttributes(expr, attr);
            }
            attr.RegSwitch = RegSwitch;
        }

        /// <summary>
        /// Returns null when the expression has no attributes yet, the same as when no register
        /// switch was stored.
        /// </summary>
        private Register GetRegSwitch(IExprement expr) {
            ExpressionAttribures attr = GetCGAttributes(expr);
            if(attr == null) return null;
            return attr.RegSwitch;
        }

        private void SetLabel(IExprement expr, string stLabel) {
            ExpressionAttribures attr = GetCGAttributes(expr);
            if(attr == null) {
                attr = new ExpressionAttribures();
                SetCGAttributes(expr, attr);
            }
            attr.Label = stLabel;
        }

        /// <summary>
        /// Returns null when no attributes or no label have been stored.
        /// </summary>
        private string GetLabel(IExprement expr) {
            ExpressionAttribures attr = GetCGAttributes(expr);
            if(attr == null) return null;
            return attr.Label;
        }

        #region ICodeAdapter2 methods
        public bool IsIntermediateResult(IExpression expr) {
            if (bVersionGreaterEqualV35100 && (m_codeadapter is ICodeAdapter6) ) {
                object obj =  ((ICodeAdapter6)m_codeadapter).GetExpressionProperty(ExpressionProperties.IsIntermediateResult, expr);
                if (obj != null && obj is System.Boolean)
                    return (System.Boolean)obj;
            }
            return false;
        }
        /// <summary>
        /// The conditions short-circuit, so the adapter is asked only when the version and
        /// interface checks pass; otherwise the result is false.
        /// </summary>
        public bool GenerateExceptionInfo(ISignature signToCall) {
            return bVersionGreaterEqualV35100 && (m_codeadapter is ICodeAdapter6) && ((ICodeAdapter6)m_codeadapter).GenerateExceptionInfo(signToCall);
        }
        #endregion

        #region ICodeAdapter4 methods
        public bool CCallingConvention(ISignature sign) {
            if (bVersionGreaterEqualV35600 && sign.HasAttribute(CompileAttributes.ATTRIBUTE_C_CALLING_CONVENTION))
                if (sign.POUType == Operator.FunctionBlockCall || sign.POUType == Operator.FunctionCall)
                    if(sign.GetFlag(SignatureFlag.IsExternal))
                        return true;
            return false;
        }
        #endregion

        /// <summary>
        /// Unlike CCallingConvention, there is no version or external check here: the attribute and
        /// a function or function block call are enough.
        /// </summary>
        public bool CPPCompatible(ISignature sign) {
            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE))
                if (sign.POUType == Operator.FunctionBlockCall || sign.POUType == Operator.FunctionCall)
                    return true;
            return false;
        }

        /// <summary>
        /// Same rule as CPPCompatible, but keyed on the CPPEXTERNAL attribute.
        /// </summary>
        public bool CPPExternal(ISignature sign) {
            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL))
                if (sign.POUType == Operator.FunctionBlockCall || sign.POUType == Operator.FunctionCall)
                    return true;
            return false;
        }

        #region IDisassembler methods
        /// <summary>
        /// Disassembles the raw buffer from code.GetCode(), passing along the breakpoint list, the
        /// compiled POU and the service provider.
        /// </summary>
        public bool DisassembleCode(ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, TextWriter textwriter) {
            return Codex86_64Disassembler.DisassembleCodeBuffer(code.GetCode(), bplist, cpou, textwriter, LmServiceProvider);
        }

        /// <summary>
        /// Reads and writes m_bDisassemble.
        /// </summary>
        public bool GenerateDisassembleCode {
            get {
                return m_bDisassemble;
            }
            set {
                m_bDisassemble = value;
            }
        }
        #endregion

        #region ICodegenerator10 Members

        /// <summary>
        /// Emits nothing on this target.
        /// </summary>
        public void GenerateProgramCounter() {
            
        }

        public bool FPUSupport {
            get {
                return true;
            }
        }

        /// <summary>
        /// bMisaligned is ignored; the call goes to the overload that takes no misalignment flag.
        /// </summary>
        public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned) {
            return GenerateInstanceAccess(deref, nOffset, indexinfo, ctype, am);
        }

        /// <summary>
        /// As above, bMisaligned is dropped and the call goes to the shorter overload.
        /// </summary>
        public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned) {
            return Generate(deref, nOffset, indexinfo, ctype, am);
        }

        #endregion

        /// <summary>
        /// No type is reported as needing an atomic-access helper call, for reads or writes.
        /// </summary>
        public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
        {
            return false;
        }

        /// <summary>
        /// Reports the numeric id of the CPU's floating general purpose register by casting its
        /// Name to byte and then widening it to int.
        /// </summary>
        public int FloatingGPRegister {
            get {
                return (byte)m_cpu.R_GP_FLOATING.Name;
            }
        }
    }

}
