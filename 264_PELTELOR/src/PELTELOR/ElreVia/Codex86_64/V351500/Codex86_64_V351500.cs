/*
 * Generates x86_64 code for a compiled POU by answering callbacks from the code adapter and
 * forwarding instruction emission to a CPUx86_64 instance. Generate drives one run: it sizes the
 * stack frame from the signature and the scratch size, emits the prolog, lets Adapter.Generate
 * walk the main routine, emits the epilog and any subroutines, then asks the CPU object for the
 * finished code and stores it on the POU. While the adapter walks expressions it calls back into
 * methods such as GenerateLiteral and GenerateVarRelative, and results come back through a stack
 * of Attributes frames. The caller pushes a frame, the callback puts its result register in
 * TopOfStack.Register, and the caller reads it before popping. Initialize must run before Generate
 * because it sets the adapter and scope, while Setup reads the target settings that choose the
 * calling convention, SSE2 use and related switches.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compiler;

using System.Collections.Generic;

namespace PELTELOR.ElreVia.Codex86_64.V351500
{
    public partial class Codex86_64_V351500 : IX8664Codegenerator
    {
        /// <summary>
        /// Emits and collects the machine instructions; created in the constructor and bound to
        /// this generator, the adapter and the scope in Initialize.
        /// </summary>
        private readonly CPUx86_64 m_cpu;
        private ICodeAdapter4 m_codeadapter;
        private IScope m_scope;
        /// <summary>
        /// Cleared at the start of every Generate call.
        /// </summary>
        private string m_stExitLabel;
        private string m_stContinueLabel;
        /// <summary>
        /// Byte distance from the stack pointer to the scratch area. Generate sets it to the
        /// signature's CalleeSize, or to 0 when there is no signature, and GenerateVarRelative adds
        /// it to scratch offsets.
        /// </summary>
        private int m_nScratchOffset;
        private bool m_bGenerateBreakpointMarkAfterExternalCall;
        /// <summary>
        /// Set from the LTICK define in Initialize and replaced by the target setting whenever
        /// Setup runs with a non-null settings object.
        /// </summary>
        private bool m_bLTick;
        private bool m_bRuntimeFeatureSetNextStatement;
        private bool m_bDisassemble;
        /// <summary>
        /// When false, real values go through the separate FPU load and store calls without a
        /// general register; Setup can turn it on only from compiler version 3.5.2.0.
        /// </summary>
        private bool m_bSSE2 = false;
        private System.Version m_runtimeVersion;

        private readonly ICompilerVersionManager6 CompilerVersionMgr;
        private readonly LocalTargetSettings LocalTargetSettings;
        private readonly ILMServiceProvider LmServiceProvider;

        public ICodeAdapter4 Adapter { get { return m_codeadapter; } }
        private IScope Scope { get { return m_scope; } }

        public bool bSSE2 { get { return m_bSSE2; } }

        /// <summary>
        /// Stays true unless Setup reads a different value from the target settings.
        /// </summary>
        public bool LockBitWriteAccess { get; set; } = true;

        public Codex86_64_V351500(ICompilerVersionManager6 compilerVersionMgr, ITargetSettingsProvider targetSettingsProvider, ILMServiceProvider lmServiceProvider)
        {
            CompilerVersionMgr  = compilerVersionMgr;
            LocalTargetSettings = new LocalTargetSettings(targetSettingsProvider);
            LmServiceProvider   = lmServiceProvider;
            m_cpu               = new CPUx86_64(compilerVersionMgr);
        }

        #region Attribut-Handling

        /// <summary>
        /// Holds one Attributes frame per expression or statement being generated. Generate clears
        /// it at the start and asserts it is empty before producing code, so every push must be
        /// matched by a pop.
        /// </summary>
        private readonly Stack m_stackAttributes = new Stack();
        private void PushAttributes()
        {
            Attributes attrib = new Attributes();
            m_stackAttributes.Push(attrib);
        }
        private void PopAttributes()
        {
            m_stackAttributes.Pop();
        }
        /// <summary>
        /// Returns false when no frame is pushed, so a store made outside any frame is treated as a
        /// non-statement.
        /// </summary>
        private bool IsStatement()
        {
            if (m_stackAttributes.Count == 0)
                return false;
            return (m_stackAttributes.Peek() as Attributes).IsStatement;
        }
        /// <summary>
        /// Frame for conditional code: it carries the jump label, whether the jump is taken on
        /// false, and whether jump optimisation is allowed.
        /// </summary>
        private void PushAttributes(bool bOptimizeJump, string stLabel, bool bJumpIfFalse)
        {
            Attributes attrib = new Attributes();
            attrib.OptimizeJump = bOptimizeJump;
            attrib.Label = stLabel;
            attrib.JumpIfFalse = bJumpIfFalse;
            m_stackAttributes.Push(attrib);
        }
        private void PushAttributes(Register Reg, bool bIsStatement)
        {
            Attributes attrib = new Attributes();
            attrib.Register = Reg;
            attrib.IsStatement = bIsStatement;
            m_stackAttributes.Push(attrib);
        }
        private void PushAttributes(bool bIsStatement)
        {
            Attributes attrib = new Attributes();
            attrib.IsStatement = bIsStatement;
            m_stackAttributes.Push(attrib);
        }
        /// <summary>
        /// Returns null on an empty stack. The Generate callbacks below dereference it directly, so
        /// they may only be called while a frame is pushed.
        /// </summary>
        private Attributes TopOfStack
        {
            get
            {
                if (m_stackAttributes.Count == 0)
                    return null;
                return m_stackAttributes.Peek() as Attributes;
            }
        }

        #endregion Attribut-Handling

        #region Initialisierung/Setup
        /// <summary>
        /// The adapter is kept through an as-cast to ICodeAdapter4, so Adapter is null if the
        /// passed object does not implement that interface.
        /// </summary>
        public void Initialize(ICodeAdapter codeadapter, IScope scope)
        {
            m_codeadapter = codeadapter as ICodeAdapter4;
            m_scope       = scope;
            m_cpu.Initialize(this, codeadapter, scope);

            if (bVersionGreaterEqualV35620
                && scope.IsDefined("LTICK"))
                m_bLTick = true;
        }

        /// <summary>
        /// A null settings object leaves every switch at its previous value.
        /// </summary>
        public void Setup(ITargetSettings targetSettings)
        {
            if (targetSettings == null)
                return;

            m_cpu.bWindowsStackAllocation    = LocalTargetSettings.WindowsStackAllocation.GetBoolValue(targetSettings);
            m_bGenerateBreakpointMarkAfterExternalCall = LocalTargetSettings.BreakpointMarkAfterExternalCall.GetBoolValue(targetSettings);
            m_bLTick                         = LocalTargetSettings.LTick.GetBoolValue(targetSettings);
            m_bRuntimeFeatureSetNextStatement = LocalTargetSettings.SetNextStatementSupported.GetBoolValue(targetSettings);
            // Only an exact, case-sensitive match after trimming switches on System V. Either this
            // or the explicit setting turns it on, and neither path turns it off again.
            if (LocalTargetSettings.TrgOperatingSystem.GetStringValue(targetSettings).Trim() == "Linux") // Use System V on Linux
                m_cpu.bSystemVCallingConvention = true;
            if (LocalTargetSettings.SystemVCallingConvention.GetBoolValue(targetSettings))
                m_cpu.bSystemVCallingConvention  = true;
            if (bVersionGreaterEqualV35200)
                m_bSSE2                          = LocalTargetSettings.SSE2Unit.GetBoolValue(targetSettings);
            // The System.Version constructor throws if the setting is not a valid version string,
            // for example one with fewer than two numeric parts.
            m_runtimeVersion                     = new System.Version(LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings));
            LockBitWriteAccess                   = LocalTargetSettings.LockBitWriteAccess.GetBoolValue(targetSettings);
        }

        #endregion Initialisierung/Setup
        #region Codelevel-Abfragen
        /// <summary>
        /// Each property asks the version manager on every access instead of caching;
        /// bVersionGreaterEqualV35620, for instance, passes 3, 5, 6, 20 and is true for that
        /// compiler version or any later one.
        /// </summary>
        public bool bVersionGreaterEqualV35100 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); } }

        public bool bVersionGreaterEqualV35200 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0); } }

        public bool bVersionGreaterEqualV35340 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40); } }

        public bool bVersionGreaterEqualV35400 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); } }

        public bool bVersionGreaterEqualV35500 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); } }

        public bool bVersionGreaterEqualV35600 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); } }

        public bool bVersionGreaterEqualV35620 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 20); } }

        public bool bVersionGreaterEqualV35700 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); } }

        public bool bVersionGreaterEqualV35720 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 20); } }

        public bool bVersionGreaterEqualV35800 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); } }

        public bool bVersionGreaterEqualV35900 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); } }

        public bool bVersionGreaterEqualV351000 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); } }

        public bool bVersionGreaterEqualV351060 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 60); } }
        
        public bool bVersionGreaterEqualV351100 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); } }

        public bool bVersionGreaterEqualV351120 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 20); } }

        public bool bVersionGreaterEqualV351200 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); } }

        public bool bVersionGreaterEqualV351500 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0); } }

        public bool bVersionGreaterEqualV351600 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0); } }

        public bool bVersionGreaterEqualV351700 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0); } }

        public bool bVersionGreaterEqualV351970 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 19, 70); } }

        public bool bVersionGreaterEqualV352100 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 21, 0); } }
        #endregion Codelevel-Abfragen

        #region Generierung von Corecode
        public void StartGeneration()
        {
        }
        public void EndGeneration()
        {
        }

        public bool PritatroByteOrder
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Treats the POU's whole parse tree as the main routine, with no subroutines; if the parse
        /// tree is not an ISequenceStatement, the cast yields null.
        /// </summary>
        public void Generate(ICompiledPOU cpou, bool bKeepCompileInformation)
        {
            Generate(cpou, cpou.ParseTree as ISequenceStatement, bKeepCompileInformation, null);
        }
        public void Generate(ICompiledPOU cpou, ISequenceStatement mainRoutine, bool bKeepCompileInformation, IEnumerable<ISubroutineStatement> subroutines)
        {
            // Drops frames left over from an earlier run, so the final empty-stack assertion
            // reflects only this POU.
            m_stackAttributes.Clear();

            ISignature sign = Adapter.FindSignature(cpou.SignatureId);
            // Decides whether the prolog and epilog save registers. It starts from the POU flag
            // and is forced on for CPP-compatible or CPP-external signatures.
            bool bFlag = cpou.GetFlag(CompiledPOUFlags.ShouldSaveRegisters);
            m_nScratchOffset = 0;
            int nStack = 0;
            if (sign != null)
            {
                // The frame size is the callee area plus the scratch area. For example, CalleeSize
                // 32 and ScratchSize 16 give nStack 48 and place the scratch area at offset 32.
                // Without a signature both stay 0.
                nStack = sign.CalleeSize + cpou.ScratchSize;
                m_nScratchOffset = sign.CalleeSize;

                if (CPPCompatible(sign))
                {
                    bFlag = true;
                }
                if (CPPExternal(sign))
                {
                    bFlag = true;
                }
            }
            m_stExitLabel  = null;

            //find the stack area to use:
            int nStackArea = -1;
            // Takes the first area, in the adapter's recursive order, whose Flags has bit 0 set;
            // any later matches are ignored.
            foreach (IArea area in Adapter.GetAreasRecursive())
                if (((int)area.Flags & 1) != 0)
                {
                    nStackArea = area.Index;
                    break;
                }
            Assert(nStackArea >= 0, "No data area defined");

            // The prolog and epilog receive the same flag and size, so the frame they set up and
            // tear down match.
            m_cpu.GeneratePOUProlog(bFlag, nStack, sign, nStackArea);

            // Main-Routine

            PushAttributes();
            // The main routine is generated inside its own frame, so callbacks reached from it
            // always find a TopOfStack.
            Adapter.Generate(mainRoutine);
            PopAttributes();

            m_cpu.GeneratePOUEpilog(sign, bFlag, nStack);

            // Subroutines are emitted after the epilog, so their code follows the main routine's
            // return path.
            if (subroutines != null)
            {
                foreach (ISubroutineStatement stat in subroutines)
                {
                    Adapter.Generate(stat);
                }
            }

            Assert(m_stackAttributes.Count == 0, "Attributstack not clear!");

            // The CPU object assembles everything emitted since the prolog into the compiled code
            // attached to the POU.
            ICompiledCode3 cc = m_cpu.GenerateCode(cpou, sign);
            cpou.CompiledCode = cc;
            
            // Without the keep flag, the list entries are cleared from the code object after it
            // has been stored on the POU.
            if (!bKeepCompileInformation)
                cc.ClearListEntries();
        }

        /// <summary>
        /// Defines the breakpoint for the sequence before the prolog, then generates the body in
        /// its own attribute frame between the try prolog and the try epilog, bracketed by listing
        /// comments.
        /// </summary>
        public void GenerateTrySubroutine(ICompiledPOU cpou, ISequenceStatement seq)
        {
            m_cpu.DefineBreakpoint(seq);
            AppendComment("Begin of TryBlock");
            m_cpu.GenerateTryProlog();
            PushAttributes();
            Generate(seq);
            PopAttributes();
            m_cpu.GenerateTryEpilog();
            AppendComment("End of TryBlock");
        }

        /// <summary>
        /// Try/catch is offered from compiler version 3.5.16.0.
        /// </summary>
        public bool SupportsTryCatch
        {
            get
            {
                return bVersionGreaterEqualV351600;
            }
        }
        #endregion


        public void GenerateFramePointer()
        {
            // copy frame pointer to an intermediate register, so its value changes
            // if another stack frame is created afterwards
            Register reg = m_cpu.AllocateRegister(false, false);
            m_cpu.CodeMove(m_cpu.FramePointer, reg, TypeClass.POINTER);
            // The result is placed in the current frame, so the caller takes over reg.
            TopOfStack.Register = reg;
        }

        public void GenerateLiteral(ILiteralExpression literalexp)
        {
            LoadLiteral(literalexp.LiteralValue,
                        literalexp.Type.DeRefType.Class);
        }

        public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal)
        {
            LoadLiteral(literal, varexp.Type.DeRefType.Class);
        }

        /// <summary>
        /// Loads a literal into a newly allocated register recorded in the current frame; the frame
        /// must not already hold a register.
        /// </summary>
        private void LoadLiteral(ILiteralValue literal, TypeClass tc)
        {
            Assert(TopOfStack.Register == null, "Register already allocated");
            
            bool fp  = Adapter.IsReal(tc);
            Register r = null;
            // Non-real values always get a register. Real values get one, allocated with the
            // floating-point flag, only when SSE2 is on; otherwise r stays null and
            // TopOfStack.Register is left unset, matching the FPU paths in the variable accessors.
            if (!fp || bSSE2)
            {
                r = m_cpu.AllocateRegister(fp, false);
                TopOfStack.Register = r;
            }

            switch (literal.KindOf)
            {
                case KindOfLiteral.Bool:
                    // A BOOL is loaded as DWORD 1 or 0, whatever tc is.
                    byte by = 0;
                    if (literal.Bool == true)
                        by = 1;
                    m_cpu.CodeLoadConstant((ulong)by, r, TypeClass.DWORD);
                    break;
                case KindOfLiteral.Signed:
                    // The cast keeps the bit pattern, so a signed -1 is passed as
                    // 0xFFFFFFFFFFFFFFFF together with tc.
                    m_cpu.CodeLoadConstant((ulong)literal.SignedLong, r, tc);
                    break;
                case KindOfLiteral.Unsigned:
                    m_cpu.CodeLoadConstant(literal.UnsignedLong, r, tc);
                    break;
                case KindOfLiteral.String:
                    m_cpu.CodeLoadConstant(literal.String, r, tc);
                    break;
                case KindOfLiteral.Float:
                    m_cpu.CodeLoadConstant(literal.Float, r, tc);
                    break;
                default:
                    Assert(false, "Unknown literal!");
                    break;
            }
        }

        /// <summary>
        /// Generates the index expression, if there is one, into its own register and returns that
        /// register with BaseSize as the scale. Without index info, RegIndex is null and nScale is
        /// 0.
        /// </summary>
        private void HandleIndexPreLoad(IIndexInfo indexinfo, IAccessMode am, out Register RegIndex, out int nScale, bool bExtend)
        {
            RegIndex        = null;
            nScale          = 0;
            IExpression indexExpression = null;
            if (indexinfo != null)
            {
                indexExpression = indexinfo.IndexExpression;
                nScale          = indexinfo.BaseSize;
            }
            if (indexExpression != null)
            {
                // A separate frame keeps the index result from overwriting the caller's
                // TopOfStack.Register.
                PushAttributes();
                Adapter.Generate(indexExpression);
                RegIndex = TopOfStack.Register;
                PopAttributes();
                if (bExtend && bVersionGreaterEqualV35800 && !Adapter.IsLInteger(indexExpression.Type.DeRefType.Class))
                {
                    TypeClass tcExtend = TypeClass.DWORD;
                    if (Adapter.IsSigned(indexExpression.Type.DeRefType.Class))
                        tcExtend = TypeClass.DINT;
                    m_cpu.CodeExtendRegister(tcExtend, RegIndex);
                }
            }
        }

        /// <summary>
        /// Frees the index register exactly when HandleIndexPreLoad allocated one, so both must be
        /// called with the same indexinfo.
        /// </summary>
        private void HandleIndexPostLoad(IIndexInfo indexinfo, Register RegIndex)
        {
            if ((indexinfo != null) && (indexinfo.IndexExpression != null))
            {
                // LoadIndex was used
                Assert(RegIndex != null, "No index register!");
                m_cpu.FreeRegister(RegIndex);
            }
        }

        /// <summary>
        /// Direct addresses reuse the absolute-variable path, with no variable expression and no
        /// index.
        /// </summary>
        public void GenerateDirectAddress(IAddressExpression addr,
                                        int iArea, int nAddress,
                                        ICompiledType ctype,
                                        int nTypeSize,
                                        IAccessMode am)
        {
            GenerateVarAbsolut(null, iArea, nAddress, null, ctype, nTypeSize, am);
        }
        /// <summary>
        /// Accesses a variable at a fixed address in a global data area. The access-mode checks run
        /// in the order Read, Write, Overwrite/Reset, so Read wins when several flags are set.
        /// </summary>
        public void GenerateVarAbsolut(IVariableExpression varexp,
                                        int iArea, int nAddress,
                                        IIndexInfo indexinfo,
                                        ICompiledType ctype,
                                        int nTypeSize,
                                        IAccessMode am)
        {
            Register RegIndex;
            int nScale;
            HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale, false);

            // The area's base register is passed, together with the index register, the scale and
            // nAddress, to each load and store below.
            Register RegisterDataPointer = m_cpu.GetGlobalDataPointer(iArea);
            bool bFPU = Adapter.IsReal(ctype.Class);

            if (am.GetAccessMode(AccessModeFlags.Read))
            {
                // An address read produces the variable's address in a new general register
                // instead of its value.
                if (am.GetAccessMode(AccessModeFlags.Address))
                {
                    TopOfStack.Register = m_cpu.AllocateRegister(false, false);
                    m_cpu.CodeLoadAddress(RegisterDataPointer, RegIndex, nAddress, TopOfStack.Register, nScale);
                }
                else if (bFPU && !bSSE2)
                    m_cpu.CodeLoadFPU(ctype.Class, RegisterDataPointer, RegIndex, nAddress, nScale);
                else if (ctype.Class == TypeClass.VECTOR)
                {
                    // Vector values go through LoadVec, and the register it returns becomes the
                    // frame's result.
                    TopOfStack.Register = LoadVec(ctype, RegisterDataPointer, RegIndex, nAddress, nScale);
                }
                else
                {
                    // Any other type, including reals when SSE2 is on, is loaded into a fresh
                    // register allocated with the real flag.
                    TopOfStack.Register = m_cpu.AllocateRegister(bFPU, false);
                    m_cpu.CodeLoad(ctype.Class, RegisterDataPointer, RegIndex, nAddress, TopOfStack.Register, nScale);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Write))
            {
                // A store expects the value to be computed already: in TopOfStack.Register, or,
                // for reals without SSE2, with no register at all, which the assertion checks.
                if (bFPU && !bSSE2)
                {
                    Assert(TopOfStack.Register == null, "Invalid register usage");
                    m_cpu.CodeStoreFPU(ctype.Class, RegisterDataPointer, RegIndex, nAddress, nScale, IsStatement());
                }
                else if (ctype.Class == TypeClass.VECTOR)
                {
                    StoreVec(ctype, RegisterDataPointer, RegIndex, nAddress, nScale, TopOfStack.Register);
                }
                else
                {
                    m_cpu.CodeStore(ctype.Class, RegisterDataPointer, RegIndex, nAddress, TopOfStack.Register, nScale);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Overwrite) || am.GetAccessMode(AccessModeFlags.Reset))
            {
                // Conditional store: the code jumps to a fresh label when TopOfStack.Register is
                // false, so nothing is written in that case. Overwrite writes the condition value
                // itself, and Reset writes 0.
                string stEnd = Adapter.MakeUniqueLabel("SETRESET_END");
                m_cpu.CodeJump(Operator.JMPFALSE, ctype.Class, TopOfStack.Register, 0, stEnd);
                if (am.GetAccessMode(AccessModeFlags.Overwrite))
                {
                    m_cpu.CodeStore(ctype.Class, RegisterDataPointer, RegIndex, nAddress, TopOfStack.Register, nScale);
                }
                else
                {
                    // Reset uses a temporary register holding 0, freed right after the store, so
                    // only the condition register stays allocated.
                    Register reg = m_cpu.AllocateRegister(false, false);
                    m_cpu.CodeLoadConstant((ulong)0, reg, TypeClass.DWORD);
                    m_cpu.CodeStore(ctype.Class, RegisterDataPointer, RegIndex, nAddress, reg, nScale);
                    m_cpu.FreeRegister(reg);
                }
                m_cpu.DefineLabel(stEnd);
                // TopOfStack.Register behaelt seinen Inhalt!
            }
            else
                Assert(false, "AccessMode not defined!");

            // Frees the index register after every load and store that used it.
            HandleIndexPostLoad(indexinfo, RegIndex);
        }

        /// <summary>
        /// Forwards with bMisaligned set to false.
        /// </summary>
        public void GenerateVarRelative(IVariableExpression varexp,
                                            int nOffset,
                                            IIndexInfo indexinfo,
                                            ICompiledType ctype,
                                            int nTypeSize,
                                            IAccessMode am)
        {
            GenerateVarRelative(varexp, nOffset, indexinfo, ctype, nTypeSize, am, false);
        }
        
        
        /// <summary>
        /// Accesses a variable at nOffset from the frame pointer, or from the stack pointer for
        /// scratch variables. Otherwise it follows the same access-mode order and register rules as
        /// GenerateVarAbsolut.
        /// </summary>
        public void GenerateVarRelative(IVariableExpression varexp,
                                        int nOffset,
                                        IIndexInfo indexinfo,
                                        ICompiledType ctype,
                                        int nTypeSize,
                                        IAccessMode am,
                                        bool bMisaligned)
        {
            Register RegIndex;
            int nScale;
            bool bFPU = Adapter.IsReal(ctype.Class);

            Register memLocReg = m_cpu.FramePointer;

            HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale, false);

            // Scratch offsets are relative to the scratch area, which starts m_nScratchOffset
            // bytes from the stack pointer. For example, offset 8 with CalleeSize 32 becomes 40
            // from the stack pointer.
            if (am.GetAccessMode(AccessModeFlags.Scratch))
            {
                memLocReg = m_cpu.StackPointer;
                nOffset += m_nScratchOffset;
            }

            if (am.GetAccessMode(AccessModeFlags.Read))
            {
                if (am.GetAccessMode(AccessModeFlags.Address))
                {
                    TopOfStack.Register = m_cpu.AllocateRegister(false, false);
                    m_cpu.CodeLoadAddress(memLocReg, RegIndex, nOffset, TopOfStack.Register, nScale);
                }
                else if (bFPU && !bSSE2)
                    m_cpu.CodeLoadFPU(ctype.Class, memLocReg, RegIndex, nOffset, nScale);
                else if (ctype.Class == TypeClass.VECTOR)
                {
                    TopOfStack.Register = LoadVec(ctype, memLocReg, RegIndex, nOffset, nScale);
                }
                else
                {
                    TopOfStack.Register = m_cpu.AllocateRegister(bFPU, false);
                    m_cpu.CodeLoad(ctype.Class, memLocReg, RegIndex, nOffset, TopOfStack.Register, nScale);                
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Write))
            {
                if (bFPU && !bSSE2)
                {
                    Assert(TopOfStack.Register == null, "Invalid register usage");
                    m_cpu.CodeStoreFPU(ctype.Class, memLocReg, RegIndex, nOffset, nScale, IsStatement());
                }
                else if (ctype.Class == TypeClass.VECTOR)
                {
                    StoreVec(ctype, memLocReg, RegIndex, nOffset, nScale, TopOfStack.Register);
                }
                else
                {
                    m_cpu.CodeStore(ctype.Class, memLocReg, RegIndex, nOffset, TopOfStack.Register, nScale);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Overwrite) || am.GetAccessMode(AccessModeFlags.Reset))
            {
                // Same conditional store as in the absolute case, against memLocReg plus nOffset.
                string stEnd = Adapter.MakeUniqueLabel("SETRESET_END");
                m_cpu.CodeJump(Operator.JMPFALSE, ctype.Class, TopOfStack.Register, 0, stEnd);
                if (am.GetAccessMode(AccessModeFlags.Overwrite))
                {
                    m_cpu.CodeStore(ctype.Class, memLocReg, RegIndex, nOffset, TopOfStack.Register, nScale);
                }
                else
                {
                    Register reg = m_cpu.AllocateRegister(false, false);
                    m_cpu.CodeLoadConstant((ulong)0, reg, TypeClass.DWORD);
                    m_cpu.CodeStore(ctype.Class, memLocReg, RegIndex, nOffset, reg, nScale);
                    m_cpu.FreeRegister(reg);
                }
                m_cpu.DefineLabel(stEnd);
                // TopOfStack.Register behaelt seinen Inhalt!
            }
            else
                Assert(false, "AccessMode not defined!");

            // Released last, after every use of RegIndex.
            HandleIndexPostLoad(indexinfo, RegIndex);
        }
    }
}
