/*
 * Provides the smaller members of the x86-64 code generator: jump-table emission for case
 * statements, the choice of runtime helper functions for type conversions, capability and
 * version-gated feature queries, literal-to-immediate extraction and per-expression attribute
 * storage. The attribute helpers keep one ExpressionAttribures object per expression through the
 * Adapter, create it on the first write and return null on a read when none exists.
 * GenerateJumpTable relies on SetLabel to tie each case entry to its generated label. Several
 * answers depend on the class's version flags and its bSSE2/bAVX flags, and many members simply
 * forward to m_cpu, the Adapter or shorter overloads.
 */
using System;
using System.IO;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64.V351400
{
    public partial class Codex86_64_V351400 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler2, IDisassembler, ISubroutineCodegenerator
    {
        private static Version s_runtimeVersion_351200 = new Version(3, 5, 12, 0);

        /// <summary>
        /// Has the Adapter split the case statement into one or more jump tables (passing 5), fills
        /// each table with a label per case entry, records that label on the entry through SetLabel
        /// so GetLabel can read it back, then has m_cpu emit a dispatch on RegSwitch for each table
        /// in turn.
        /// </summary>
        void GenerateJumpTable(ICaseStatement casest, Register RegSwitch)
        {
            TypeClass tcSwitch = casest.Switch.Type.Class;
            IJumpTable[] jumptables = Adapter.MakeJumpTables(casest, 5);
            for (int i = 0; i < jumptables.Length; i++)
            {
                // Each table is typed by the switch expression's class and covers only its own
                // Start..End range.
                Codex86_64.JumpTable jumptable = new Codex86_64.JumpTable(tcSwitch, jumptables[i].Start, jumptables[i].End);
                for (int j = 0; j < jumptables[i].Count; j++)
                {
                    // The unique base plus the table index keeps labels distinct across tables; an
                    // entry of table 1 gets "<unique JT label>_1".
                    string stLabel = Adapter.MakeUniqueLabel("JT") + "_" + i.ToString();
                    // GetLiteral returns signed values as their 64-bit pattern, so the (long)
                    // casts below recover the sign: -3 becomes 0xFFFFFFFFFFFFFFFD and casts back
                    // to -3.
                    ulong ulJtEntry = GetLiteral(jumptables[i][j].Literal(m_scope));
                    // Reports through m_cpu.Assert if an entry's value falls outside the table it
                    // was grouped into.
                    Assert((long)ulJtEntry >= jumptables[i].Start && (long)ulJtEntry <= jumptables[i].End,
                        "Unknown jumptable entry");
                    SetLabel(jumptables[i][j], stLabel);

                    jumptable.AddLabel(stLabel, (long)ulJtEntry);
                }
                // Emitted once per table, after all of its labels have been added.
                m_cpu.CodeJumpTable(RegSwitch, jumptable);
            }
        }

        #region ICodegenerator8 Members

        /// <summary>
        /// Breakpoint definition is handed to m_cpu, and success is reported unconditionally.
        /// </summary>
        public bool Generate(IBreakPointStatement bpstate)
        {
            m_cpu.DefineBreakpoint(bpstate);
            return true;
        }

        #endregion // ICodegenerator8 Members

        # region ICodegenerator7 Members

        /// <summary>
        /// Returns true when a conversion must call a runtime helper, whose name is placed in
        /// stFunctionName, with tcWithType naming the class passed along or TYPECLASS_NONE; returns
        /// false when no helper is used. On the early return below, both ref arguments keep the
        /// caller's values.
        /// </summary>
        public bool NeedsExternalFunctionCall(
            IConversionExpression conv,
            ref string stFunctionName, ref TypeClass tcWithType)
        {
            TypeClass tcFrom = conv.From;
            TypeClass tcTo = conv.To;

            // Identical classes, or two real classes, need no helper.
            if (tcFrom == tcTo || Adapter.IsReal(tcFrom) && Adapter.IsReal(tcTo))
                // avoid redundant conversions
                return false;
            // Cleared here so every later false result leaves an empty name and TYPECLASS_NONE.
            stFunctionName = string.Empty;
            tcWithType = TypeClass.TYPECLASS_NONE;

            switch (tcFrom)
            {
                // From STRING, real targets and WSTRING have dedicated helpers with no type
                // argument; other targets use an any64 or any32 helper, with tcWithType carrying
                // the target class.
                case TypeClass.TYPECLASS_STRING:    // From STRING
                    switch (tcTo)
                    {
                        case TypeClass.TYPECLASS_REAL:
                            stFunctionName = CGConstants.string_to_real32;
                            return true;
                        case TypeClass.TYPECLASS_LREAL:
                            stFunctionName = CGConstants.string_to_real64;
                            return true;
                        case TypeClass.TYPECLASS_WSTRING:
                            stFunctionName = CGConstants.string_to_wstring;
                            return true;

                        // LWORD, LINT, ULINT and LTIME form the group that selects the 64-bit
                        // helper variants throughout this method.
                        case TypeClass.TYPECLASS_LWORD:
                        case TypeClass.TYPECLASS_LINT:
                        case TypeClass.TYPECLASS_ULINT:
                        case TypeClass.TYPECLASS_LTIME:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.string_to_any64;
                            return true;

                        // Any target class not listed above takes the 32-bit helper.
                        default:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.string_to_any32;
                            return true;
                    }

                // WSTRING sources mirror the STRING cases with the wstring helper names.
                case TypeClass.TYPECLASS_WSTRING:    // From WSTRING
                    switch (tcTo)
                    {
                        case TypeClass.TYPECLASS_REAL:
                            stFunctionName = CGConstants.wstring_to_real32;
                            return true;
                        case TypeClass.TYPECLASS_LREAL:
                            stFunctionName = CGConstants.wstring_to_real64;
                            return true;
                        case TypeClass.TYPECLASS_STRING:
                            stFunctionName = CGConstants.wstring_to_string;
                            return true;

                        case TypeClass.TYPECLASS_LWORD:
                        case TypeClass.TYPECLASS_LINT:
                        case TypeClass.TYPECLASS_ULINT:
                        case TypeClass.TYPECLASS_LTIME:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.wstring_to_any64;
                            return true;

                        default:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.wstring_to_any32;
                            return true;
                    }

                // Neither side is STRING or WSTRING at the source; string targets are handled
                // first, and there tcWithType names the source class instead of the target.
                default:    // ANY_REAL, ANY_INT - much more difficult
                    switch (tcTo)
                    {
                        case TypeClass.TYPECLASS_STRING:    // To STRING
                            switch (tcFrom)
                            {
                                case TypeClass.TYPECLASS_REAL:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.new_real32_to_string;
                                    return true;
                                case TypeClass.TYPECLASS_LREAL:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.real64_to_string;
                                    return true;
                                case TypeClass.TYPECLASS_LWORD:
                                case TypeClass.TYPECLASS_LINT:
                                case TypeClass.TYPECLASS_ULINT:
                                case TypeClass.TYPECLASS_LTIME:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_string;
                                    return true;
                                default:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_string;
                                    return true;
                            }

                        case TypeClass.TYPECLASS_WSTRING:    // To WSTRING
                            switch (tcFrom)
                            {
                                case TypeClass.TYPECLASS_REAL:
                                    tcWithType = tcFrom;
                                    // Only this REAL to WSTRING case chooses its helper by
                                    // bVersionGreaterEqualV35400; REAL to STRING uses
                                    // new_real32_to_string with no version check.
                                    if (bVersionGreaterEqualV35400)
                                        stFunctionName = CGConstants.new_real32_to_wstring;
                                    else
                                        stFunctionName = CGConstants.real32_to_wstring;
                                    return true;
                                case TypeClass.TYPECLASS_LREAL:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.real64_to_wstring;
                                    return true;
                                case TypeClass.TYPECLASS_LWORD:
                                case TypeClass.TYPECLASS_LINT:
                                case TypeClass.TYPECLASS_ULINT:
                                case TypeClass.TYPECLASS_LTIME:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_wstring;
                                    return true;
                                default:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_wstring;
                                    return true;
                            }

                        // Numeric to numeric: real sources are tried first, then real targets,
                        // then the 64-bit to TIMEOFDAY case.
                        default:    // ANY_REAL, ANY_INT - not to and from string
                            if (tcFrom == TypeClass.TYPECLASS_REAL)
                            {
                                switch (tcTo)
                                {
                                    case TypeClass.TYPECLASS_LWORD:
                                    case TypeClass.TYPECLASS_LINT:
                                    case TypeClass.TYPECLASS_ULINT:
                                    case TypeClass.TYPECLASS_LTIME:
                                        // An LTIME target is passed to the helper as LWORD; the
                                        // other 64-bit classes pass through unchanged.
                                        tcWithType = tcTo == TypeClass.TYPECLASS_LTIME ? TypeClass.TYPECLASS_LWORD : tcTo;
                                        stFunctionName = CGConstants.real32_to_any64;
                                        return true;
                                    case TypeClass.TYPECLASS_LREAL:
                                        // REAL to LREAL reports no helper, with the outputs
                                        // already cleared.
                                        return false;
                                    default:
                                        tcWithType = tcTo;
                                        stFunctionName = CGConstants.real32_to_any32;
                                        return true;
                                }
                            }
                            else if (tcFrom == TypeClass.TYPECLASS_LREAL)
                            {
                                switch (tcTo)
                                {
                                    case TypeClass.TYPECLASS_LWORD:
                                    case TypeClass.TYPECLASS_LINT:
                                    case TypeClass.TYPECLASS_ULINT:
                                    case TypeClass.TYPECLASS_LTIME:
                                        tcWithType = tcTo == TypeClass.TYPECLASS_LTIME ? TypeClass.TYPECLASS_LWORD : tcTo;
                                        stFunctionName = CGConstants.real64_to_any64;
                                        return true;
                                    case TypeClass.TYPECLASS_REAL:
                                        return false;
                                    default:
                                        tcWithType = tcTo;
                                        stFunctionName = CGConstants.real64_to_any32;
                                        return true;
                                }
                            }

                            // Non-real source converted to REAL: 64-bit sources use
                            // any64_to_real32, narrower ones any32_to_real32.
                            if (tcTo == TypeClass.TYPECLASS_REAL)
                            {
                                switch (tcFrom)
                                {
                                    case TypeClass.TYPECLASS_LWORD:
                                    case TypeClass.TYPECLASS_LINT:
                                    case TypeClass.TYPECLASS_ULINT:
                                    case TypeClass.TYPECLASS_LTIME:
                                        tcWithType = tcFrom == TypeClass.TYPECLASS_LTIME ? TypeClass.TYPECLASS_LWORD : tcFrom;
                                        stFunctionName = CGConstants.any64_to_real32;
                                        return true;
                                    default:
                                        // With SSE2 or AVX, a signed narrow source returns false
                                        // and gets no helper; an unsigned one still falls through
                                        // to the helper.
                                        if (bSSE2 || bAVX)
                                        {
                                            if (Adapter.IsSigned(tcFrom))
                                                return false;
                                        }
                                        tcWithType = tcFrom;
                                        stFunctionName = CGConstants.any32_to_real32;
                                        return true;
                                }
                            }
                            else if (tcTo == TypeClass.TYPECLASS_LREAL)
                            {
                                switch (tcFrom)
                                {
                                    case TypeClass.TYPECLASS_LWORD:
                                    case TypeClass.TYPECLASS_LINT:
                                    case TypeClass.TYPECLASS_ULINT:
                                    case TypeClass.TYPECLASS_LTIME:
                                        // As with real sources, an LTIME source is reported as
                                        // LWORD.
                                        tcWithType = tcFrom == TypeClass.TYPECLASS_LTIME ? TypeClass.TYPECLASS_LWORD : tcFrom;
                                        stFunctionName = CGConstants.any64_to_real64;
                                        return true;
                                    default:
                                        if (bSSE2 || bAVX)
                                        {
                                            if (Adapter.IsSigned(tcFrom))
                                                return false;
                                        }
                                        tcWithType = tcFrom;
                                        stFunctionName = CGConstants.any32_to_real64;
                                        return true;
                                }
                            }

                            // Only 64-bit sources converted to TIMEOFDAY need int64_to_any32,
                            // typed by the TIMEOFDAY target.
                            if ((tcFrom == TypeClass.TYPECLASS_LWORD
                                || tcFrom == TypeClass.TYPECLASS_LINT
                                || tcFrom == TypeClass.TYPECLASS_ULINT
                                || tcFrom == TypeClass.TYPECLASS_LTIME)
                                && tcTo == TypeClass.TYPECLASS_TIMEOFDAY)
                            {
                                tcWithType = tcTo;
                                stFunctionName = CGConstants.int64_to_any32;
                                return true;
                            }
                            // Any other numeric pair falls out to the final false.
                            break;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Returns a new empty array on every read, so nothing is linked unconditionally.
        /// </summary>
        public string[] FunctionsToLinkAlways
        {
            get { return new string[0]; }
        }

        /// <summary>
        /// Requires both the runtime feature flag and a runtime version of at least
        /// s_runtimeVersion_351200.
        /// </summary>
        public bool SupportSetNextStatement
        {
            get
            {
                if (!(m_bRuntimeFeatureSetNextStatement))
                    return false;
                else if (m_runtimeVersion < s_runtimeVersion_351200)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Reports 8 for the register size.
        /// </summary>
        public int RegisterSize
        {
            get { return 8; }
        }

        # endregion // ICodegenerator7 Members

        /// <summary>
        /// Only CGP_GENERATE_ADDRESS and CGP_HAS_FPU are recognized; the FPU answer follows the
        /// AVX/SSE2 flags, unlike FPUSupport, which returns true, and any other property yields
        /// false.
        /// </summary>
        public bool GetProperty(CodegeneratorProperties cgpProperty)
        {
            if (cgpProperty == CodegeneratorProperties.CGP_GENERATE_ADDRESS)
                return true;

            if (cgpProperty == CodegeneratorProperties.CGP_HAS_FPU)
                return (bAVX || bSSE2);

            return false;
        }
        /// <summary>
        /// Both arguments are ignored; the result depends only on the flags in this order:
        /// bVersionGreaterEqualV351000 gives 8, otherwise bVersionGreaterEqualV35900 gives -1,
        /// otherwise 8.
        /// </summary>
        public int GetExternalInputSize(int iIndexInput, IVariable varInput)
        {
            if (bVersionGreaterEqualV351000)
                return 8;
            else if (bVersionGreaterEqualV35900)
                return -1;

            return 8;
        }
        /// <summary>
        /// Forwards to m_cpu so assertions here and in the CPU layer are reported the same way.
        /// </summary>
        public void Assert(bool bAssert, string stError)
        {
            m_cpu.Assert(bAssert, stError);
        }
        /// <summary>
        /// Needs bSSE2 specifically; bAVX alone does not make this true.
        /// </summary>
        bool UseSSE(TypeClass tc)
        {
            return bSSE2 && Adapter.IsReal(tc);
        }

        /// <summary>
        /// Integer literals only; a signed value keeps its bit pattern, and any other kind asserts
        /// and yields ulong.MaxValue.
        /// </summary>
        private ulong GetLiteral(ILiteralValue literal)
        {
            switch (literal.KindOf)
            {
                case KindOfLiteral.LT_SIGNED_INTEGER: return (ulong)literal.SignedLong;
                case KindOfLiteral.LT_UNSIGNED_INTEGER: return literal.UnsignedLong;
                default:
                    Assert(false, "Unknown literal!");
                    return ulong.MaxValue;
            }
        }

        /// <summary>
        /// Returns whether the literal can be encoded as a 32-bit immediate for class tc; on false,
        /// uiImmediate stays 0.
        /// </summary>
        private bool GetLiteral(ILiteralValue literal, TypeClass tc, out uint uiImmediate)
        {
            uiImmediate = 0;

            switch (literal.KindOf)
            {
                case KindOfLiteral.LT_BOOL:
                    // A true BOOL becomes 1 and false stays 0; BOOL literals are always accepted.
                    if (literal.Bool)
                        uiImmediate = 1;
                    return true;
                case KindOfLiteral.LT_SIGNED_INTEGER:
                    // For the classes Adapter.IsLInteger accepts, the 64-bit pattern must pass
                    // m_cpu.FitsIn32BitsSignedUL; for others, the value must lie in the int range,
                    // so 2147483648 is rejected.
                    if (Adapter.IsLInteger(tc))
                    {
                        if (!m_cpu.FitsIn32BitsSignedUL((ulong)literal.SignedLong))
                            return false;
                    }
                    else
                    {
                        if (literal.SignedLong > int.MaxValue || literal.SignedLong < int.MinValue)
                            return false;
                    }
                    // Keeps the low 32 bits, so -1 is stored as 0xFFFFFFFF.
                    uiImmediate = (uint)literal.SignedLong;
                    return true;
                case KindOfLiteral.LT_UNSIGNED_INTEGER:
                    if (Adapter.IsLInteger(tc))
                    {
                        if (!m_cpu.FitsIn32BitsSignedUL(literal.UnsignedLong))
                            return false;
                    }
                    else
                    {
                        // Outside the IsLInteger classes an unsigned literal may use the full uint
                        // range, so 0xFFFFFFFF is accepted here.
                        if (literal.UnsignedLong > uint.MaxValue)
                            return false;
                    }
                    uiImmediate = (uint)literal.UnsignedLong;
                    return true;
                // LIST and STRUCTURE literals cannot form an immediate; they return false without
                // asserting.
                case KindOfLiteral.LT_LIST: return false;
                case KindOfLiteral.LT_STRUCTURE: return false;
                default:
                    Assert(false, "Unknown literal!");
                    return false;
            }
        }

        /// <summary>
        /// The as cast yields null both when nothing is stored and when the stored object is of
        /// another type.
        /// </summary>
        private ExpressionAttribures GetCGAttributes(IExprement expr)
        {
            return Adapter.GetCGAttributes(expr) as ExpressionAttribures;
        }

        void SetCGAttributes(IExprement expr, ExpressionAttribures attr)
        {
            Adapter.SetCGAttributes(expr, attr);
        }

        /// <summary>
        /// Like SetRegSwitch and SetLabel, creates and attaches the attribute object on first use
        /// so one object carries every attribute of the expression.
        /// </summary>
        void OverwriteAccessMode(IExpression expr, AccessModeFlags am)
        {
            ExpressionAttribures cga = GetCGAttributes(expr);
            if (cga == null)
            {
                cga = new ExpressionAttribures();
                SetCGAttributes(expr, cga);
            }
            cga.OverwriteAM = am;
        }

        void SetRegSwitch(IExprement expr, Register RegSwitch)
        {
            ExpressionAttribures cga = GetCGAttributes(expr);
            if (cga == null)
            {
                cga = new ExpressionAttribures();
                SetCGAttributes(expr, cga);
            }
            cga.RegSwitch = RegSwitch;
        }

        /// <summary>
        /// Returns null when the expression has no attributes yet, as GetLabel does.
        /// </summary>
        Register GetRegSwitch(IExprement expr)
        {
            ExpressionAttribures cga = GetCGAttributes(expr);
            if (cga == null)
                return null;
            return cga.RegSwitch;
        }

        void SetLabel(IExprement expr, string stLabel)
        {
            ExpressionAttribures cga = GetCGAttributes(expr);
            if (cga == null)
            {
                cga = new ExpressionAttribures();
                SetCGAttributes(expr, cga);
            }
            cga.Label = stLabel;
        }

        string GetLabel(IExprement expr)
        {
            ExpressionAttribures cga = GetCGAttributes(expr);
            if (cga == null)
                return null;
            return cga.Label;
        }

        /// <summary>
        /// Asks the code adapter only when bVersionGreaterEqualV35100 is set and the adapter
        /// implements ICodeAdapter6; a null or non-bool answer counts as false.
        /// </summary>
        public bool IsIntermediateResult(IExpression expr)
        {
            if (bVersionGreaterEqualV35100 && m_codeadapter is ICodeAdapter6)
            {
                object res = ((ICodeAdapter6)m_codeadapter).GetExpressionProperty(ExpressionProperties.EXP_PROP_IS_INTERMEDIATE_RESULT, expr);
                if (res != null && res is bool)
                    return (bool)res;
            }

            return false;
        }

        /// <summary>
        /// Short-circuits, so the adapter is queried only under the same version and interface
        /// conditions as IsIntermediateResult.
        /// </summary>
        public bool GenerateExceptionInfo(ISignature signToCall)
        {
            return bVersionGreaterEqualV35100 && m_codeadapter is ICodeAdapter6 && ((ICodeAdapter6)m_codeadapter).GenerateExceptionInfo(signToCall);
        }

        /// <summary>
        /// True only when bVersionGreaterEqualV35600 is set, the signature has the C calling
        /// convention attribute, is an action or program, and has the timer-interval flag.
        /// </summary>
        public bool CCallingConvention(ISignature sign)
        {
            if (bVersionGreaterEqualV35600)
            {
                if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_C_CALLING_CONVENTION) &&
                    (sign.POUType == Operator.POU_ACTION || sign.POUType == Operator.POU_PROGRAM))
                {
                    if (sign.GetFlag(SignatureFlag.SFLAG_TIMER_INTERVAL))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same action-or-program restriction as CPPExternal, tested with the CPPCOMPATIBLE
        /// attribute.
        /// </summary>
        public bool CPPCompatible(ISignature sign)
        {
            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE) &&
                (sign.POUType == Operator.POU_ACTION || sign.POUType == Operator.POU_PROGRAM))
                return true;

            return false;
        }

        public bool CPPExternal(ISignature sign)
        {
            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL) &&
                (sign.POUType == Operator.POU_ACTION || sign.POUType == Operator.POU_PROGRAM))
                return true;

            return false;
        }

        /// <summary>
        /// Disassembles the raw buffer from code.GetCode(), passing the breakpoint list, the
        /// compiled POU, the writer and the service provider.
        /// </summary>
        public bool DisassembleCode(ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, TextWriter textwriter)
        {
            return Codex86_64Disassembler.DisassembleCodeBuffer(code.GetCode(), bplist, cpou, textwriter, LmServiceProvider);
        }

        /// <summary>
        /// Plain accessor over m_bDisassemble.
        /// </summary>
        public bool GenerateDisassembleCode
        {
            get { return m_bDisassemble; }
            set { m_bDisassemble = value; }
        }

        /// <summary>
        /// Emits nothing.
        /// </summary>
        public void GenerateProgramCounter()
        {
        }

        public bool FPUSupport { get { return true; } }

        /// <summary>
        /// bMisaligned is dropped; the five-argument overload does the work.
        /// </summary>
        public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
        {
            return GenerateInstanceAccess(deref, nOffset, indexinfo, ctype, am);
        }

        /// <summary>
        /// As above, bMisaligned is not forwarded.
        /// </summary>
        public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
        {
            return Generate(deref, nOffset, indexinfo, ctype, am);
        }

        /// <summary>
        /// Returns false for every type class and access direction, so no atomic access call is
        /// requested.
        /// </summary>
        public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
        {
            return false; // no atomic access for Codex
        }

        /// <summary>
        /// Exposes the name of m_cpu.R_GP_FLOATING as an int.
        /// </summary>
        public int FloatingGPRegister { get { return (int)m_cpu.R_GP_FLOATING.Name; } }
    }
}
