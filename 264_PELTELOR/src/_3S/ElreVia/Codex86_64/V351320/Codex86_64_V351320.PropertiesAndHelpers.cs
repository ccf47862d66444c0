/*
 * Decides, for each type conversion, whether the generated x86-64 code must call a runtime helper
 * and which one. It also answers the capability queries the compiler puts to this code generator.
 * Small helpers cover turning literals into 32-bit immediates, storing per-expression attributes
 * through the code adapter, and signature checks gated by version. Many answers depend on instance
 * state shared across the class: the bVersionGreaterEqual flags, the runtime version and feature
 * flag, the SSE2 setting and the CPU object. Attribute setters create the attribute object on
 * first write, so getters return null until a setter has run for that expression.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Codex86_64.V351400;
using PELTELOR.ElreVia.Codex86_64;

namespace PELTELOR.ElreVia.Codex86_64.V351320
{
    public partial class Codex86_64_V351320 :
        IX8664Codegenerator,
        ICodegenerator11,
        ICodegenerator10,
        ICodegenerator9,
        ICodegenerator8,
        ICodegenerator7,
        ICodegenerator6,
        ICodegenerator5,
        ICodegenerator4,
        ICodegenerator3,
        ICodegenerator2,
        ICodegenerator,
        IDisassembler2,
        IDisassembler,
        ISubroutineCodegenerator
    {
        /// <summary>
        /// Returns true when a helper call is needed, putting its name in stFunctionName and, for
        /// helpers that need the non-string or integer operand type, that type in tcWithType.
        /// Checks run in a fixed order: string conversions first, then conversions from REAL/LREAL,
        /// then to REAL/LREAL, then 64-bit values to TIME_OF_DAY. Example: String to DInt falls to
        /// the inner default, giving string_to_any32 with tcWithType = DInt.
        /// </summary>
        public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
        {
            TypeClass from = conv.From;
            TypeClass to = conv.To;

            // On this early return both ref outputs keep whatever the caller passed in, because
            // the reset below runs only when the method goes past this check.
            if (from == to || (m_codeadapter.IsReal(from) && m_codeadapter.IsReal(to)))
            {
                return false;
            }

            // From here on every path starts from a blank name and TypeClass.None, so a false
            // result after this point leaves these reset values.
            stFunctionName = string.Empty;
            tcWithType = TypeClass.None;

            // 1. Conversions with one participating STRING or WSTRING
            switch (from)
            {
                // Every target reaching this branch returns true. Any target not named here, such
                // as Int or Time, goes to the generic 32-bit helper with the target type attached.
                case TypeClass.String:
                    switch (to)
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

                        // LWord, LInt, ULInt and LTime form the 64-bit group throughout this
                        // method, and each gets a *_any64 helper. All other integer-like types are
                        // handled by *_any32 helpers.
                        case TypeClass.LWord:
                        case TypeClass.LInt:
                        case TypeClass.ULInt:
                        case TypeClass.LTime:
                            tcWithType = to;
                            stFunctionName = CGConstants.string_to_any64;
                            return true;

                        default:
                            tcWithType = to;
                            stFunctionName = CGConstants.string_to_any32;
                            return true;
                    }

                // Mirrors the String branch. WString to WString never gets here because identical
                // types return false at the top.
                case TypeClass.WString:
                    switch (to)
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
                            tcWithType = to;
                            stFunctionName = CGConstants.wstring_to_any64;
                            return true;

                        default:
                            tcWithType = to;
                            stFunctionName = CGConstants.wstring_to_any32;
                            return true;
                    }

                // With no string source, only string targets are handled in this block. Any other
                // target reaches the break and goes on to the numeric sections below.
                default:
                    switch (to)
                    {
                        case TypeClass.String:
                            switch (from)
                            {
                                // REAL to STRING always uses the new_ helper, while REAL to
                                // WSTRING picks its helper by runtime version below.
                                case TypeClass.Real:
                                    tcWithType = from;
                                    stFunctionName = CGConstants.new_real32_to_string;
                                    return true;

                                case TypeClass.LReal:
                                    tcWithType = from;
                                    stFunctionName = CGConstants.real64_to_string;
                                    return true;

                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                    tcWithType = from;
                                    stFunctionName = CGConstants.any64_to_string;
                                    return true;

                                default:
                                    tcWithType = from;
                                    stFunctionName = CGConstants.any32_to_string;
                                    return true;
                            }

                        case TypeClass.WString:
                            switch (from)
                            {
                                case TypeClass.Real:
                                    tcWithType = from;
                                    // Targets with the V35400 flag get the new REAL-to-WSTRING
                                    // helper; older targets keep the earlier one.
                                    if (this.bVersionGreaterEqualV35400)
                                    {
                                        stFunctionName = CGConstants.new_real32_to_wstring;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_to_wstring;
                                    }
                                    return true;

                                case TypeClass.LReal:
                                    tcWithType = from;
                                    stFunctionName = CGConstants.real64_to_wstring;
                                    return true;

                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                    tcWithType = from;
                                    stFunctionName = CGConstants.any64_to_wstring;
                                    return true;

                                default:
                                    tcWithType = from;
                                    stFunctionName = CGConstants.any32_to_wstring;
                                    return true;
                            }
                    }
                    // Reached only when neither side is a string, which is the precondition for
                    // sections 2 to 4.
                    break;
            }

            // 2. Conversions from REAL or LREAL
            if (from == TypeClass.Real)
            {
                switch (to)
                {
                    case TypeClass.LWord:
                    case TypeClass.LInt:
                    case TypeClass.ULInt:
                    case TypeClass.LTime:
                        // LTime is passed to the helper as LWord, so the helper sees a plain
                        // 64-bit word. For example, Real to LTime gives real32_to_any64 with
                        // tcWithType = LWord.
                        tcWithType = (to == TypeClass.LTime) ? TypeClass.LWord : to;
                        stFunctionName = CGConstants.real32_to_any64;
                        return true;

                    case TypeClass.LReal:
                        return false;

                    // Every other target, including 32-bit integers, TIME and TIME_OF_DAY, goes
                    // through real32_to_any32 with the target type.
                    default:
                        tcWithType = to;
                        stFunctionName = CGConstants.real32_to_any32;
                        return true;
                }
            }

            if (from == TypeClass.LReal)
            {
                switch (to)
                {
                    case TypeClass.LWord:
                    case TypeClass.LInt:
                    case TypeClass.ULInt:
                    case TypeClass.LTime:
                        // Same LTime-to-LWord mapping as the REAL case, using the 64-bit-source
                        // helpers.
                        tcWithType = (to == TypeClass.LTime) ? TypeClass.LWord : to;
                        stFunctionName = CGConstants.real64_to_any64;
                        return true;

                    case TypeClass.Real:
                        return false;

                    default:
                        tcWithType = to;
                        stFunctionName = CGConstants.real64_to_any32;
                        return true;
                }
            }

            // 3. Conversions to REAL or LREAL
            if (to == TypeClass.Real)
            {
                switch (from)
                {
                    case TypeClass.LWord:
                    case TypeClass.LInt:
                    case TypeClass.ULInt:
                    case TypeClass.LTime:
                        // 64-bit integer sources always need a helper here; LTime is again
                        // reported as LWord.
                        tcWithType = (from == TypeClass.LTime) ? TypeClass.LWord : from;
                        stFunctionName = CGConstants.any64_to_real32;
                        return true;

                    default:
                        // Native conversion of signed values if SSE2 is enabled
                        if (this.m_bSSE2 && m_codeadapter.IsSigned(from))
                        {
                            return false;
                        }
                        tcWithType = from;
                        stFunctionName = CGConstants.any32_to_real32;
                        return true;
                }
            }

            if (to == TypeClass.LReal)
            {
                switch (from)
                {
                    case TypeClass.LWord:
                    case TypeClass.LInt:
                    case TypeClass.ULInt:
                    case TypeClass.LTime:
                        tcWithType = (from == TypeClass.LTime) ? TypeClass.LWord : from;
                        stFunctionName = CGConstants.any64_to_real64;
                        return true;

                    default:
                        // Native conversion of signed values if SSE2 is enabled
                        if (this.m_bSSE2 && m_codeadapter.IsSigned(from))
                        {
                            return false;
                        }
                        tcWithType = from;
                        stFunctionName = CGConstants.any32_to_real64;
                        return true;
                }
            }

            // 4. 64 bit values to TIME_OF_DAY
            if ((from == TypeClass.LWord || from == TypeClass.LInt || from == TypeClass.ULInt || from == TypeClass.LTime) && to == TypeClass.TimeOfDay)
            {
                tcWithType = to;
                stFunctionName = CGConstants.int64_to_any32;
                return true;
            }

            // Pairs not matched above, such as DInt to Int or Word to DWord, need no helper.
            return false;
        }

        public string[] FunctionsToLinkAlways
        {
            // A new empty array is returned on each call, so no helper is forced into the link.
            get { return new string[0]; }
        }

        public bool SupportSetNextStatement
        {
            get
            {
                if (m_bRuntimeFeatureSetNextStatement == false)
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

        public int RegisterSize
        {
            // Size in bytes of a general-purpose register on x86-64.
            get { return 8; }
        }

        /// <summary>
        /// Only ChangeVarInputSizeAvailable is reported as supported; every other property gives
        /// false.
        /// </summary>
        public bool GetProperty(CodegeneratorProperties cgpProperty)
        {
            if (cgpProperty == CodegeneratorProperties.ChangeVarInputSizeAvailable)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// No integer properties are offered: value is set to -1 and the method reports failure.
        /// </summary>
        public bool TryGetIntProperty(CodegeneratorIntProperty cgpProperty, out int value)
        {
            value = -1;
            return false;
        }

        /// <summary>
        /// The V351000 flag is tested first, so when it is set the result is 8 whatever the V35900
        /// flag says. The result is -1 only when V35900 is set without V351000, and it is 8 when
        /// neither flag is set. The index and variable arguments play no part in the result.
        /// </summary>
        public int GetExternalInputSize(int iIndexInput, IVariable varInput)
        {
            if (this.bVersionGreaterEqualV351000)
            {
                return 8;
            }

            if (this.bVersionGreaterEqualV35900)
            {
                return -1;
            }

            return 8;
        }

        /// <summary>
        /// Forwards to the CPU object's Assert, so assertion handling is the same in both places.
        /// </summary>
        public void Assert(bool bAssert, string stError)
        {
            this.m_cpu.Assert(bAssert, stError);
        }

        /// <summary>
        /// SSE instructions apply only to real types, and only when the bSSE2 property is set.
        /// </summary>
        private bool UseSSE(TypeClass tc)
        {
            return this.bSSE2 && this.m_codeadapter.IsReal(tc);
        }

        /// <summary>
        /// Returns the literal's raw 64-bit pattern: a signed Integer is reinterpreted, so -1
        /// becomes 0xFFFFFFFFFFFFFFFF. Unknown kinds raise an assertion and yield ulong.MaxValue.
        /// </summary>
        private ulong GetLiteral(ILiteralValue literal)
        {
            switch (literal.KindOf)
            {
                case KindOfLiteral.Integer:
                    return (ulong)literal.SignedLong;

                case KindOfLiteral.DirectUnsignedLong:
                    return (ulong)literal.UnsignedLong;

                default:
                    this.Assert(false, "Unknown literal!");
                    return ulong.MaxValue;
            }
        }

        /// <summary>
        /// Returns true only when the literal can be encoded as a 32-bit immediate for type tc. On
        /// false, uiImmediate stays 0 and the caller must use another encoding.
        /// </summary>
        private bool GetLiteral(ILiteralValue literal, TypeClass tc, out uint uiImmediate)
        {
            uiImmediate = 0;
            switch (literal.KindOf)
            {
                // A Bool literal becomes 1 or 0 and is always encodable.
                case KindOfLiteral.Bool: // Literal is actually a bool!?!?
                    if (literal.Bool)
                    {
                        uiImmediate = 1;
                    }
                    return true;

                case KindOfLiteral.Integer:
                    // Some functions (RUNTIMEDEF_Xchk_Array...) require the upper bits to be 0.
                    // This is only secured, if literal is declared as LINT/ULINT/LWORD.
                    // If literal is declared as (U)DINT/(L)WORD the assured value range is limited to int32_t...
                    if (m_codeadapter.IsLInteger(tc))
                    {
                        // For 64-bit integer types the value must pass the CPU's
                        // FitsIn32BitsSignedUL check on its full 64-bit pattern, or the literal is
                        // rejected.
                        if (!this.m_cpu.FitsIn32BitsSignedUL((ulong)(literal.SignedLong)))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // attention direct assignment of "/SignedLong" to "uiImmediate" kills the upper on purpose, therefore the explicit range check
                        if ((literal.SignedLong > Int32.MaxValue) || (literal.SignedLong < Int32.MinValue))
                        {
                            return false;
                        }
                    }

                    uiImmediate = (uint)literal.SignedLong;
                    return true;

                case KindOfLiteral.DirectUnsignedLong:
                    if (m_codeadapter.IsLInteger(tc))
                    {
                        // Same 64-bit-type check as for signed literals, applied to the unsigned
                        // value's bit pattern.
                        if (!this.m_cpu.FitsIn32BitsSignedUL((ulong)(literal.UnsignedLong)))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // attention direct assignment of "/UnsignedLong" to "uiImmediate" kills the upper on purpose
                        if (literal.UnsignedLong > UInt32.MaxValue)
                        {
                            return false;
                        }
                    }

                    uiImmediate = (uint)literal.UnsignedLong;
                    return true;

                // Real and string literals never become integer immediates through this method.
                case KindOfLiteral.Real:
                    return false;

                case KindOfLiteral.String:
                    return false;

                default:
                    Assert(false, "Unknown literal!");
                    return false;
            }
        }

        private ExpressionAttribures GetCGAttributes(IExprement expr)
        {
            // The code adapter stores one attribute object per expression. The as-cast yields null
            // when none is stored or when the stored object is of another type.
            return this.m_codeadapter.GetCGAttributes(expr) as ExpressionAttribures;
        }

        private void SetCGAttributes(IExprement expr, ExpressionAttribures attr)
        {
            this.m_codeadapter.SetCGAttributes(expr, attr);
        }

        /// <summary>
        /// The first write to any attribute creates and registers the shared ExpressionAttribures
        /// object. Later writes through this method, SetRegSwitch or SetLabel then update the same
        /// object.
        /// </summary>
        private void OverwriteAccessMode(IExpression expr, AccessModeFlags am)
        {
            ExpressionAttribures attr = GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new ExpressionAttribures();
                SetCGAttributes(expr, attr);
            }

            attr.OverwriteAM = am;
        }

        private void SetRegSwitch(IExprement expr, Register RegSwitch)
        {
            ExpressionAttribures attr = GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new ExpressionAttribures();
                SetCGAttributes(expr, attr);
            }

            attr.RegSwitch = RegSwitch;
        }
        /// <summary>
        /// Returns null when no attribute object exists yet for the expression, as well as when
        /// RegSwitch was never set.
        /// </summary>
        private Register GetRegSwitch(IExprement expr)
        {
            ExpressionAttribures attr = GetCGAttributes(expr);
            if (attr == null)
            {
                return null;
            }

            return attr.RegSwitch;
        }

        private void SetLabel(IExprement expr, string stLabel)
        {
            ExpressionAttribures attr = GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new ExpressionAttribures();
                SetCGAttributes(expr, attr);
            }

            attr.Label = stLabel;
        }
        /// <summary>
        /// Returns null when the expression has no attribute object yet.
        /// </summary>
        private string GetLabel(IExprement expr)
        {
            ExpressionAttribures attr = GetCGAttributes(expr);
            if (attr == null)
            {
                return null;
            }

            return attr.Label;
        }

        /// <summary>
        /// The property is read only from V35100 on and only if the adapter implements
        /// ICodeAdapter6. A null or non-bool property value counts as false.
        /// </summary>
        public bool IsIntermediateResult(IExpression expr)
        {
            if (this.bVersionGreaterEqualV35100 && this.m_codeadapter is ICodeAdapter6)
            {
                object objInterim = ((ICodeAdapter6)this.m_codeadapter).GetExpressionProperty
                    (ExpressionProperties.IsIntermediateResult, expr);

                if (objInterim != null && objInterim is bool)
                {
                    return (bool)objInterim;
                }
            }

            return false;
        }

        public bool GenerateExceptionInfo(ISignature signToCall)
        {
            // Short-circuit evaluation ensures the cast to ICodeAdapter6 only runs after the
            // version and type checks pass.
            return this.bVersionGreaterEqualV35100 && this.m_codeadapter is ICodeAdapter6 &&
                ((ICodeAdapter6)this.m_codeadapter).GenerateExceptionInfo(signToCall);
        }

        /// <summary>
        /// All four must hold: the V35600 flag, the C calling convention attribute, a program or
        /// function POU, and the external declaration flag.
        /// </summary>
        public bool CCallingConvention(ISignature sign)
        {
            if (this.bVersionGreaterEqualV35600 && sign.HasAttribute(CompileAttributes.ATTRIBUTE_C_CALLING_CONVENTION))
            {
                if ((sign.POUType == Operator.POUProgram || sign.POUType == Operator.POUFunction) && sign.GetFlag(SignatureFlag.DeclarationFlag_External))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike CCallingConvention there is no version gate. The attribute plus a program or
        /// function POU is enough.
        /// </summary>
        public bool CPPCompatible(ISignature sign)
        {
            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE))
            {
                if (sign.POUType == Operator.POUProgram || sign.POUType == Operator.POUFunction)
                {
                    return true;
                }
            }

            return false;
        }

        public bool CPPExternal(ISignature sign)
        {
            // Same rule as CPPCompatible, using the CPPEXTERNAL attribute.
            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL))
            {
                if (sign.POUType == Operator.POUProgram || sign.POUType == Operator.POUFunction)
                {
                    return true;
                }
            }

            return false;
        }

        public bool DisassembleCode(ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, TextWriter textwriter)
        {
            // Disassembles the raw code buffer, passing the breakpoint list, POU and service
            // provider through to the disassembler, whose result is returned unchanged.
            return Codex86_64Disassembler.DisassembleCodeBuffer(code.GetCode(), bplist, cpou, textwriter, this.LmServiceProvider);
        }

        public bool GenerateDisassembleCode
        {
            set
            {
                m_bDisassemble = value;
            }

            get
            {
                return m_bDisassemble;
            }
        }

        public void GenerateProgramCounter()
        {
            // not required on this processor
        }

        public bool FPUSupport
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Forwards to the five-argument overload, which takes no misalignment flag, so bMisaligned
        /// has no effect on the result.
        /// </summary>
        public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
        {
            return this.GenerateInstanceAccess(deref, nOffset, indexinfo, ctype, am);
        }

        /// <summary>
        /// Same forwarding as GenerateInstanceAccess: bMisaligned is not passed on.
        /// </summary>
        public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
        {
            return this.Generate(deref, nOffset, indexinfo, ctype, am);
        }

        /// <summary>
        /// No type on this target is reported as needing an atomic-access call, for reads or
        /// writes.
        /// </summary>
        public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
        {
            return false;
        }

        public int FloatingGPRegister
        {
            // The name of the CPU's floating general-purpose register is cast to byte and returned
            // as an int.
            get { return (byte)this.m_cpu.R_GP_FLOATING.Name; }
        }

        /// <summary>
        /// Minimum runtime version for SupportSetNextStatement.
        /// </summary>
        private static Version s_runtimeVersion_351200 = new Version(3, 5, 12, 0);
    }
    // end of class Codex86_64_V351320
}
// end of namespace PELTELOR.ElreVia.Codex86_64.V351320
