/*
 * Turns a parsed program unit into 32-bit x86 machine code, working through a CPU386 emitter and a
 * code adapter that walks the parse tree. Setup reads target settings and caches compiler-version
 * checks into flags. Initialize binds the adapter and scope and builds the CPU386. Generate then
 * creates a fresh CompiledCode, emits the prolog, main routine, epilog and any subroutines, and
 * finalizes the code. A stack of Attributes entries carries per-expression data such as an XMM
 * register and a statement marker between calls; it is cleared at the start of each unit and
 * asserted empty at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Kernel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Objects.Variables;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Compiler.ELF;
using PELTELOR.ElreVia.Compiler.ELF.Disassembler;

namespace PELTELOR.ElreVia.Code386
{
    [TypeGuid("{C746DD9C-011F-4ab9-A555-EB14C69F50CF}")]
    public partial class Code386 : ICodegenerator8, IDisassembler3, ISubroutineCodegenerator
    {
        /// <summary>
        /// Set only by Initialize; Generate hands the main routine, subroutines, statements and
        /// expressions to it.
        /// </summary>
        private ICodeAdapter m_codeadapter;
        private IScope m_scope;
        /// <summary>
        /// Reset to 0 at the start of every Generate call, so scratch space is counted per unit.
        /// </summary>
        private int m_nScratchOffset;
        /// <summary>
        /// Replaced on every Generate call; the same instance is handed to the compiled unit and to
        /// m_cpu so both write into one code buffer.
        /// </summary>
        private CompiledCode m_code;
        /// <summary>
        /// Built in Initialize. Generate, GenerateFramePointer and the label helpers dereference
        /// it, so Initialize must run before any of them.
        /// </summary>
        private CPU386 m_cpu;
        private string m_stExitLabel;
        private string m_stContinueLabel;
        /// <summary>
        /// Setup turns this flag on only inside the block that also creates m_SSE2Unit, so the unit
        /// exists whenever Setup enabled SSE2.
        /// </summary>
        private bool m_bSSE2;
        SSE2Unit m_SSE2Unit;
        /// <summary>
        /// Reported by GetProperty when asked for StackAlignment; Setup only ever sets it to true.
        /// </summary>
        private bool m_bCDECL;
        private bool m_b16ByteStackAlignment;
        /// <summary>
        /// Passed to the CPU386 constructor in Initialize, so only the value read before Initialize
        /// takes effect.
        /// </summary>
        private bool m_bWindowsStackAllocation;
        private bool m_bGenerateBreakpointMarkAfterExternalCall;
        /// <summary>
        /// Read from the target settings in Setup, and forced to true in Initialize when the scope
        /// defines LTICK on a new enough compiler.
        /// </summary>
        private bool m_bLTick;
        private bool m_bMemcopyBytewise;
        private bool m_bDisassemble;
        private bool _bAtomicReadWrite64;

        /// <summary>
        /// Each version flag caches one CompilerVersionManager answer from UpdateCompilerVersions;
        /// all stay false if Setup is never called or is called with null settings.
        /// </summary>
        private bool _bVersionGreaterEqualV3200;
        private bool _bVersionGreaterEqualV3202;
        private bool _bVersionGreaterEqualV3211;
        private bool _bVersionGreaterEqualV33020;
        private bool _bVersionGreaterEqualV33220;
        private bool _bVersionGreaterEqualV33270;
        private bool _bVersionGreaterEqualV34000;
        private bool _bVersionGreaterEqualV34100;
        private bool _bVersionGreaterEqualV34200;
        private bool _bVersionGreaterEqualV34300;
        private bool _bVersionGreaterEqualV34400;
        private bool _bVersionGreaterEqualV34420;
        private bool _bVersionGreaterEqualV34500;
        private bool _bVersionGreaterEqualV34570;
        private bool _bVersionGreaterEqualV35000;
        private bool _bVersionGreaterEqualV35100;
        private bool _bVersionGreaterEqualV35200;
        private bool _bVersionGreaterEqualV35300;
        private bool _bVersionGreaterEqualV35340;
        private bool _bVersionGreaterEqualV35500;
        private bool _bVersionGreaterEqualV35600;
        private bool _bVersionGreaterEqualV35620;
        private bool _bVersionGreaterEqualV35700;
        private bool _bVersionGreaterEqualV35800;
        private bool _bVersionGreaterEqualV35910;
        private bool _bVersionGreaterEqualV35960;
        private bool _bVersionGreaterEqualV351000;
        private bool _bVersionGreaterEqualV351010;
        private bool _bVersionGreaterEqualV351080;
        private bool _bVersionGreaterEqualV351100;
        private bool _bVersionGreaterEqualV351130;
        private bool _bVersionGreaterEqualV351300;
        private bool _bVersionGreaterEqualV351400;
        private bool _bVersionGreaterEqualV351500;
        private bool _bVersionGreaterEqualV351600;
        private bool _bVersionGreaterEqualV351700;
        private bool _bVersionGreaterEqualV352010;
        private bool _bVersionGreaterEqualV352100;
		
		/// <summary>
		/// Queried only in UpdateCompilerVersions.
		/// </summary>
		private readonly ICompilerVersionManager6 CompilerVersionManager;
		/// <summary>
		/// Wraps the settings provider and gives typed access to the individual target settings
		/// that Setup reads.
		/// </summary>
		private readonly LocalTargetSettings LocalTargetSettings;
        
		#region Properties
        public CPU386 CPU
		{
			get { return m_cpu; }
		}

        public bool FPU
		{
			get { return m_bFPU; }
		}

        public bool bSSE2
        {
            get { return m_bSSE2; }
        }

        public bool Align16
        {
            get { return m_b16ByteStackAlignment; }
        }

        public bool MemcopyBytewise
        {
            get { return m_bMemcopyBytewise; }
        }

        public bool SupportMultiCore { get { return _bSupportMultiCore; } }

        public ICodeAdapter Adapter
        {
            get { return m_codeadapter; }
        }

        private ICodeAdapter5 Adapter5
        {
            get
            {
                return m_codeadapter as ICodeAdapter5;
            }
        }
        
        private IScope Scope
        {
            get { return m_scope; }
        }

        private int ScratchOffset
        {
            get { return m_nScratchOffset; }
            set { m_nScratchOffset = value; }
        }

		private readonly Codex86_32Disassembler Codex86_32Disassembler;
		#endregion

		#region ICodeGenerator
		/// <summary>
		/// Answers only StackAlignment, and does so with the CDECL flag rather than the 16-byte
		/// alignment flag; every other property returns false.
		/// </summary>
		public bool GetProperty(CodegeneratorProperties cgpProperty)
		{
			if (cgpProperty == CodegeneratorProperties.StackAlignment)
				return m_bCDECL;
			return false;
		}
		#endregion

		public Code386() : this(APEnvironment.LMServiceProvider, APEnvironment.CompilerVersionMgr, APEnvironment.TargetSettingsProvider)
		{}
		
		/// <summary>
		/// Defaults to true until Setup runs; Setup turns it off whenever SSE2 is enabled, so x87
		/// and SSE2 code are never both selected.
		/// </summary>
		private bool m_bFPU = true;
		/// <summary>
		/// Breakpoint length handed to each new CompiledCode. Setup clamps it to 0..5: a setting of
		/// 8 becomes 5, and -1 becomes 0.
		/// </summary>
		private int m_nBPLength = 5;

        /// <summary>
        /// Defaults to true; Setup reads it from the settings only on newer compiler versions.
        /// </summary>
        private bool _bSupportMultiCore = true;

        public bool LockBitWriteAccess { get; set; } = true;

        /// <summary>
        /// Non-generic stack of Attributes entries. Generate clears it and asserts it empty at the
        /// end, so every push needs a matching pop within the same unit.
        /// </summary>
        private Stack m_AttributStack = new Stack();

        /// <summary>
        /// Builds the disassembler and the settings wrapper; all target-dependent flags stay at
        /// their defaults until Setup is called.
        /// </summary>
        public Code386(ILMServiceProvider lmServiceProvider, ICompilerVersionManager6 compilerVersionManager, ITargetSettingsProvider targetSettingsProvider)
		{
			Codex86_32Disassembler = new Codex86_32Disassembler(lmServiceProvider);
            CompilerVersionManager = compilerVersionManager;
            LocalTargetSettings = new LocalTargetSettings(targetSettingsProvider);
		}
		
		/// <summary>
		/// With null settings this returns at once and leaves every flag, including the version
		/// flags, as it was.
		/// </summary>
		public void Setup(ITargetSettings targetSettings)
		{
            if (targetSettings == null) return;

            m_bFPU = LocalTargetSettings.FloatingPointUnit.GetBoolValue(targetSettings);
            m_nBPLength = LocalTargetSettings.BreakpointSize.GetIntValue(targetSettings);
            if(m_nBPLength > 5)
                m_nBPLength = 5;
            if(m_nBPLength < 0)
                m_nBPLength = 0;
            m_bWindowsStackAllocation = LocalTargetSettings.WindowsStackAllocation.GetBoolValue(targetSettings);
            m_bGenerateBreakpointMarkAfterExternalCall = LocalTargetSettings.BreakpointMarkAfterExternalCall.GetBoolValue(targetSettings);
            m_bLTick = LocalTargetSettings.LTick.GetBoolValue(targetSettings);

            // Must run before the version checks below, because they read the cached version
            // flags.
            UpdateCompilerVersions();
            if (bVersionGreaterEqualV351010 || (bVersionGreaterEqualV35960 && !bVersionGreaterEqualV351000))
            {
                m_bMemcopyBytewise = LocalTargetSettings.MemcopyBytewise.GetBoolValue(targetSettings);
            }
			// The upper-casing makes the match case-insensitive, so "cdecl" and "Cdecl" also
			// select CDECL.
			if (bVersionGreaterEqualV35100 && LocalTargetSettings.CCallingConvention.GetStringValue(targetSettings).ToUpperInvariant() == "CDECL")
			{
				m_bCDECL = true;
			}
			if (bVersionGreaterEqualV35200)
			{
				// Enabling SSE2 disables the x87 path and creates the helper unit that Generate
				// uses for XMM register bookkeeping.
				m_bSSE2 = LocalTargetSettings.SSE2Unit.GetBoolValue(targetSettings);
				if (m_bSSE2)
				{
					m_bFPU = false;
                    m_SSE2Unit = new SSE2Unit(this);
				}
			}
			if (bVersionGreaterEqualV351100)
			{
                int stackAlignment = LocalTargetSettings.StackAlignment.GetIntValue(targetSettings);
				// Only a value of exactly 16 enables 16-byte alignment; 4 or 8 leave it false.
				m_b16ByteStackAlignment = stackAlignment == 16;
			}
            _bAtomicReadWrite64 = LocalTargetSettings.AtomicReadWrite64.GetBoolValue(targetSettings);
            // Reset to true first, so older versions always support multicore, whatever the
            // setting holds.
            _bSupportMultiCore = true;
            if (bVersionGreaterEqualV351500)
                _bSupportMultiCore = LocalTargetSettings.SupportMulticore.GetBoolValue(targetSettings);

            LockBitWriteAccess = LocalTargetSettings.LockBitWriteAccess.GetBoolValue(targetSettings);
		}
		/// <summary>
		/// Caches every version comparison once per Setup so that later checks do not query the
		/// version manager again.
		/// </summary>
		private void UpdateCompilerVersions()
		{
			_bVersionGreaterEqualV3200 = CompilerVersionManager.CompilerVersionGreaterEq(3, 2, 0, 0);
			_bVersionGreaterEqualV3202 = CompilerVersionManager.CompilerVersionGreaterEq(3, 2, 0, 2);
			_bVersionGreaterEqualV3211 = CompilerVersionManager.CompilerVersionGreaterEq(3, 2, 1, 1);
			_bVersionGreaterEqualV33020 = CompilerVersionManager.CompilerVersionGreaterEq(3, 3, 0, 20);
			_bVersionGreaterEqualV33220 = CompilerVersionManager.CompilerVersionGreaterEq(3, 3, 2, 20);
			_bVersionGreaterEqualV33270 = CompilerVersionManager.CompilerVersionGreaterEq(3, 3, 2, 70);
			_bVersionGreaterEqualV34000 = CompilerVersionManager.CompilerVersionGreaterEq(3, 4, 0, 0);
			_bVersionGreaterEqualV34100 = CompilerVersionManager.CompilerVersionGreaterEq(3, 4, 1, 0);
			_bVersionGreaterEqualV34200 = CompilerVersionManager.CompilerVersionGreaterEq(3, 4, 2, 0);
			_bVersionGreaterEqualV34300 = CompilerVersionManager.CompilerVersionGreaterEq(3, 4, 3, 0);
			_bVersionGreaterEqualV34400 = CompilerVersionManager.CompilerVersionGreaterEq(3, 4, 4, 0);
			_bVersionGreaterEqualV34420 = CompilerVersionManager.CompilerVersionGreaterEq(3, 4, 4, 20);
			_bVersionGreaterEqualV34500 = CompilerVersionManager.CompilerVersionGreaterEq(3, 4, 5, 0);
			_bVersionGreaterEqualV34570 = CompilerVersionManager.CompilerVersionGreaterEq(3, 4, 5, 70);
			_bVersionGreaterEqualV35000 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 0, 0);
			_bVersionGreaterEqualV35100 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 1, 0);
			_bVersionGreaterEqualV35200 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 2, 0);
			_bVersionGreaterEqualV35300 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 3, 0);
			_bVersionGreaterEqualV35340 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 3, 40);
			_bVersionGreaterEqualV35500 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 5, 0);
			_bVersionGreaterEqualV35600 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 6, 0);
			_bVersionGreaterEqualV35620 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 6, 20);
			_bVersionGreaterEqualV35700 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 7, 0);
			_bVersionGreaterEqualV35800 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 8, 0);
			_bVersionGreaterEqualV35910 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 9, 10);
			_bVersionGreaterEqualV35960 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 9, 60);
			_bVersionGreaterEqualV351000 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 10, 0); ;
			_bVersionGreaterEqualV351010 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 10, 10);
			_bVersionGreaterEqualV351080 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 10, 80);
			_bVersionGreaterEqualV351100 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 11, 0);
			_bVersionGreaterEqualV351130 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 11, 30);
			_bVersionGreaterEqualV351300 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 13, 0);
			_bVersionGreaterEqualV351400 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 14, 0);
			_bVersionGreaterEqualV351500 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 15, 0);
			_bVersionGreaterEqualV351600 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 16, 0);
			_bVersionGreaterEqualV351700 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 17, 0);
			_bVersionGreaterEqualV352010 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 20, 10);
			_bVersionGreaterEqualV352100 = CompilerVersionManager.CompilerVersionGreaterEq(3, 5, 21, 0);
        }

        /// <summary>
        /// Must follow Setup: the CPU386 is created here with the Windows stack-allocation flag
        /// that Setup read, and the LTICK check depends on the version flags Setup cached.
        /// </summary>
        public void Initialize(ICodeAdapter codeadapter, IScope scope)
        {
            m_codeadapter = codeadapter;
            m_scope = scope;
            m_cpu = new CPU386(this, Adapter, m_bWindowsStackAllocation);
            
            if (_bVersionGreaterEqualV35620 && scope.IsDefined("LTICK"))
			{
                m_bLTick = true;
			}
        }

        /// <summary>
        /// Only stores the flag; it has no other effect in the code shown.
        /// </summary>
        public bool GenerateDisassembleCode
        {
            get
            {
                return m_bDisassemble;
            }
            set
            {
                m_bDisassemble = value;
            }
        }

        #region Version Properties
        public bool bVersionGreaterEqualV3200 { get { return _bVersionGreaterEqualV3200; } }
        public bool bVersionGreaterEqualV3202 { get { return _bVersionGreaterEqualV3202; } }
        public bool bVersionGreaterEqualV3211 { get { return _bVersionGreaterEqualV3211; } }
        public bool bVersionGreaterEqualV33020 { get { return _bVersionGreaterEqualV33020; } }

        public bool bVersionGreaterEqualV33220 { get { return _bVersionGreaterEqualV33220; } }
        public bool bVersionGreaterEqualV33270 { get { return _bVersionGreaterEqualV33270; } }
        public bool bVersionGreaterEqualV34000 { get { return _bVersionGreaterEqualV34000; } }
        public bool bVersionGreaterEqualV34100 { get { return _bVersionGreaterEqualV34100; } }
        public bool bVersionGreaterEqualV34200 { get { return _bVersionGreaterEqualV34200; } }
        public bool bVersionGreaterEqualV34300 { get { return _bVersionGreaterEqualV34300; } }
        public bool bVersionGreaterEqualV34400 { get { return _bVersionGreaterEqualV34400; } }
        public bool bVersionGreaterEqualV34420 { get { return _bVersionGreaterEqualV34420; } }
        public bool bVersionGreaterEqualV34500 { get { return _bVersionGreaterEqualV34500; } }
        public bool bVersionGreaterEqualV34570 { get { return _bVersionGreaterEqualV34570; } }
        public bool bVersionGreaterEqualV35000 { get { return _bVersionGreaterEqualV35000; } }
        public bool bVersionGreaterEqualV35100 { get { return _bVersionGreaterEqualV35100; } }
        public bool bVersionGreaterEqualV35200 { get { return _bVersionGreaterEqualV35200; } }
        public bool bVersionGreaterEqualV35300 { get { return _bVersionGreaterEqualV35300; } }

        public bool bVersionGreaterEqualV35340 { get { return _bVersionGreaterEqualV35340; } }
        public bool bVersionGreaterEqualV35500 { get { return _bVersionGreaterEqualV35500; } }
        public bool bVersionGreaterEqualV35600 { get { return _bVersionGreaterEqualV35600; } }
        public bool bVersionGreaterEqualV35700 { get { return _bVersionGreaterEqualV35700; } }
        public bool bVersionGreaterEqualV35800 { get { return _bVersionGreaterEqualV35800; } }
        public bool bVersionGreaterEqualV35910 { get { return _bVersionGreaterEqualV35910; } }
        public bool bVersionGreaterEqualV35960 { get { return _bVersionGreaterEqualV35960; } }
        public bool bVersionGreaterEqualV351000 { get { return _bVersionGreaterEqualV351000; } }
        public bool bVersionGreaterEqualV351010 { get { return _bVersionGreaterEqualV351010; } }
        public bool bVersion351080_OR351130 { get { return (_bVersionGreaterEqualV351080 && !_bVersionGreaterEqualV351100) || _bVersionGreaterEqualV351130; } }

        public bool bVersionGreaterEqualV351100 { get { return _bVersionGreaterEqualV351100; } }
        public bool bVersionGreaterEqualV351130 { get { return _bVersionGreaterEqualV351130; } }
        public bool bVersionGreaterEqualV351300 { get { return _bVersionGreaterEqualV351300; } }
        public bool bVersionGreaterEqualV351400 { get { return _bVersionGreaterEqualV351400; } }
        public bool bVersionGreaterEqualV351500 { get { return _bVersionGreaterEqualV351500; } }
        public bool bVersionGreaterEqualV351600 { get { return _bVersionGreaterEqualV351600; } }
        public bool bVersionGreaterEqualV351700 { get { return _bVersionGreaterEqualV351700; } }
        public bool bVersionGreaterEqualV352010 { get { return _bVersionGreaterEqualV352010; } }
        public bool bVersionGreaterEqualV352100 { get { return _bVersionGreaterEqualV352100; } }
        #endregion

        public void StartGeneration()
        {}
        
        public void EndGeneration()
        {}

        public bool PritatroByteOrder { get { return false; } }
		
		/// <summary>
		/// Uses the unit's parse tree as the main routine; if that tree is not an
		/// ISequenceStatement, the routine passed on is null. No subroutines are passed.
		/// </summary>
		public void Generate(ICompiledPOU cpou, bool bKeepCodeList)
		{
            Generate(cpou, cpou.ParseTree as ISequenceStatement, bKeepCodeList, null);
		}

        /// <summary>
        /// The order is fixed: reset per-unit state, prolog, main routine, epilog, then
        /// subroutines, so the subroutines follow the epilog. CPU finalization comes before
        /// CompiledCode.Generate, which builds the result for the unit.
        /// </summary>
        public void Generate(ICompiledPOU cpou, ISequenceStatement mainRoutine, bool bKeepCodeList, IEnumerable<ISubroutineStatement> subroutines)
        {
            m_AttributStack.Clear();
            m_code = new CompiledCode(this, m_nBPLength);
            cpou.CompiledCode = m_code;
            // The CPU must write into the same CompiledCode that the unit holds, or the emitted
            // instructions would not end up in the unit's result.
            m_cpu.CompiledCode = m_code;
            m_nScratchOffset = 0;

            m_cpu.StartGeneration();
            //POU Prolog generieren
            GeneratePOUProlog(cpou, false);

            Adapter.Generate(mainRoutine);

            //POU Epilog generieren
            GeneratePOUEpilog(cpou, false);
            // Null means the unit has no subroutines; the main routine is still generated.
            if (subroutines != null)
            {
                foreach (ISubroutineStatement subroutine in subroutines)
                {
                    Adapter.Generate(subroutine);
                }
            }

            m_cpu.EndGeneration(cpou as ICompiledPOU5);

            // A leftover entry here means some expression pushed Attributes without popping them.
            DebugAssert(m_AttributStack.Count == 0, "Attributstack not clear!");
            m_code.Generate(cpou, bKeepCodeList);
        }

        /// <summary>
        /// Writes into the current m_code, so it only works while a Generate call is running. It
        /// passes true to the prolog and epilog to mark them as belonging to a try subroutine.
        /// </summary>
        public void GenerateTrySubroutine(ICompiledPOU cpou, ISequenceStatement seq)
        {
            m_code.DefineBreakpoint(seq, m_codeadapter);
            GeneratePOUProlog(cpou, true);
            Generate(seq);
            GeneratePOUEpilog(cpou, true);
        }

        public bool SupportsTryCatch { get { return true; } }

        /// <summary>
        /// Copies EBP into EAX, with the destination named first as in the other CodeMove calls.
        /// </summary>
        public void GenerateFramePointer()
        {
            m_cpu.CodeMove(Register.EAX, Register.EBP); // Framepointer An EAX = Stack-Anfgangsadresse
        }
		/// <summary>
		/// Always -1, whatever the input index and variable.
		/// </summary>
		public int GetExternalInputSize(int iIndexInput, PELTELOR.ElreVia.Core.LanguageModel.IVariable varInput)
		{
			return -1;
		}
        
		/// <summary>
        /// Creates and pushes a new Attributes instance on the attribute stack.
		/// </summary>
        private void PushAttributes()
        {
            m_AttributStack.Push(new Attributes());
        }

        /// <summary>
        /// The flag marks the entry as belonging to a statement; IsStatement reads it back.
        /// </summary>
        private void PushAttributes(bool bIsStatement)
        {
            m_AttributStack.Push(new Attributes(bIsStatement));
        }

        /// <summary>
        /// Records the XMM register that holds an expression result, so that callers can free it
        /// later through TopOfStack.
        /// </summary>
        private void PushAttributes(XMMRegister reg)
        {
            m_AttributStack.Push(new Attributes(reg));
        }

		/// <summary>
        /// Deletes the Attributes instance top of the attribute stack.
		/// </summary>
		private void PopAttributes()
		{
			m_AttributStack.Pop();
		}

        /// <summary>
        /// Returns the Attributes instance top of the attribute stack.
        /// </summary>
        private Attributes TopOfStack
        {
            get
            {
                if (m_AttributStack.Count == 0)
                    return null;
                return m_AttributStack.Peek() as Attributes;
            }
        }

		/// <summary>
        /// Returns whether the expression at top of the attribute stack is a statement.
		/// </summary>
		/// <returns>bool: the expression at top of the attribute stack is a statement</returns>
		private bool IsStatement()
		{
			if(m_AttributStack.Count == 0)
			    return false;
            return (m_AttributStack.Peek() as Attributes).IsStatement;
		}

		/// <summary>
        /// Defines a new label for a label string defined in an IL program.
		/// </summary>
		/// <param name="stLabel">label string in IL</param>
        /// <returns>the new label</returns>
		private string DefineLabel(string stLabel)
		{
			return m_cpu.DefineLabel(stLabel);
		}

		/// <summary>
        /// Gets the already defined label for a label string defined in an IL program.
		/// </summary>
		/// <param name="stLabel">label string in IL</param>
		/// <returns>the already defined label</returns>
		private string UseLabel(string stLabel)
		{
			return m_cpu.UseLabel(stLabel);
		}

        public void DebugAssert(bool bAssert, string stMessage)
        {
            m_cpu.DebugAssert(bAssert, stMessage);
        }

        private int AppendComment(string stComment)
        {
            return m_cpu.AppendComment(stComment);
        }

        public int StackDisplacement { get { return 8; } }
        public int ParameterDisplacement { get { return 0; } }

		/// <summary>
		/// Uses the StatementList of ISequenceStatement3 when available, otherwise Statements. For
		/// each statement it checks the SSE2 registers, defines a breakpoint, generates the
		/// statement and frees any XMM register left over. It then asserts that the x87 stack is
		/// empty and checks the SSE2 registers again, so no register state carries from one
		/// statement into the next.
		/// </summary>
		public void Generate(ISequenceStatement seq)
		{
            IEnumerable<IStatement> statements = null;
            if (seq is ISequenceStatement3)
                statements = (seq as ISequenceStatement3).StatementList;
            else
                statements = seq.Statements;
            foreach (IStatement stat in statements)
            {
                if (bSSE2)
                {
                    m_SSE2Unit.CheckRegisterManager();
                }
                // defines a breakpoint and generates a nop		 
                m_cpu.DefineBreakpoint(stat);

                XMMRegister reg = AdapterGenerate(stat);
                FreeLeftOverRegister(reg);
                this.DebugAssert(m_cpu.FPUEntries == 0, "FPU stack not clear");
                if (bSSE2)
                {
                    m_SSE2Unit.CheckRegisterManager();
                }
            }
		}

        /// <summary>
        /// Generates an expression whose value is discarded. On newer versions it pushes a
        /// statement-marked Attributes entry first, so that code generated for the expression can
        /// tell it is at statement level. Any XMM result is then freed and a value left on the x87
        /// stack is popped. Always returns true.
        /// </summary>
        public bool Generate(IExpressionStatement expstat)
		{
            if (bSSE2)
            {
                m_SSE2Unit.CheckRegisterManager();
            }

            if (bVersionGreaterEqualV34100)
            {
                //Bug 30291: Das IL SSE2-Modell hatte das Problem, dass man erst erkennen konnte, ob ein Ergebnis auf den FPU-Stack oder in ein XMM-Register gelegt wird,
                //           nachdem man den Code des Ergebnisses generiert hat. Um den Aufrufcode ST-rdl zu erstellen, muss man aber auch den Zielcode generieren.
                //           Dies konnte man nicht tun, ohne dass sich der Linecontrol-Zustand evtl. ändert.
                //           Dies führte dazu, dass der Aufrufcode nicht mit der IIL gematcht hatte. -> Wenn der FPU-Stack nicht leer ist und der Returnwert nicht auf dem Fpu-Stack liegt, dann wurde ein Breakpointbefehl fehlerhaft reseriert (s. Reservemarkierung) (13.09.10)
                //           Intern speichert man nun immer den Merker, ob eine Anweisung ist
                PushAttributes(true);
            }
			//Generate the code (only a nonvoid expression will generate code)
			//A cast will do the widening of the result type also
            Adapter.Generate(expstat.Expr);
            if (m_bSSE2)
            {
                // Reads the XMM register recorded in the top Attributes entry, which must still be
                // there, so this runs before the pop below.
                FreeLeftOverRegister(TopOfStack.XMMRegister);
            }
            if (bVersionGreaterEqualV34100)
                PopAttributes();
            // A discarded x87 result would otherwise stay on the FPU stack; popping it restores
            // the empty stack that Generate(seq) asserts after each statement.
            if (m_cpu.FPUEntries > 0 && m_bFPU)
            {
                m_cpu.PopFPUEntry();
                DebugAssert(m_cpu.FPUEntries == 0, "FPU stack not clear");
            }
            if (bSSE2)
            {
                m_SSE2Unit.CheckRegisterManager();
            }
            return true;
        }
        
        /// <summary>
        /// Only records a breakpoint and emits no other code; always returns true.
        /// </summary>
        public bool Generate(IBreakPointStatement bpstate)
        {
            m_cpu.DefineBreakpoint(bpstate);
            return true;
        }

        /// <summary>
        /// Generates the substitute expression in place of the this-expression; the returned XMM
        /// register is not freed here.
        /// </summary>
        public bool Generate(IThisExpression thisexp, PELTELOR.ElreVia.Core.LanguageModel.IExpression expInstead)
        {
            var reg = AdapterGenerate(expInstead);
            return true;
        }

        /// <summary>
        /// Returns false when the adapter lacks ICodeAdapter4, on older versions, or when the
        /// type's class is already scalar; otherwise the adapter decides.
        /// </summary>
        private bool IsLikeScalar(ICompiledType type)
        {
            if (!(Adapter is ICodeAdapter4))
                return false;
            if (!bVersionGreaterEqualV34100)
                return false;

            if (Adapter.IsScalar(type.Class))
                return false;
            return (Adapter as ICodeAdapter4).IsLikeScalar(type);
        }
		
		/// <summary>
		/// A pair of calls that must come in order. On write access it reserves EDI, copies EAX
		/// into it and records EDI as the value location. A later read copies EDI back into EAX and
		/// asserts that the recorded location is still EDI, so EDI must stay untouched between the
		/// two calls.
		/// </summary>
		public void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp)
		{
			if (callinstexp.WriteAccess)
			{
				m_cpu.UseReg(Register.EDI);
				m_cpu.CodeMove(Register.EDI, Register.EAX);
                callinstexp.IntermediateValueLocation.ValueLocation = Register.EDI;
			} else {
                Register reg = (Register)callinstexp.IntermediateValueLocation.ValueLocation;
				DebugAssert(reg == Register.EDI,"GenerateCallInstanceAccess");
				
				m_cpu.CodeMove(Register.EAX, Register.EDI);
			}
		}
    }
}
