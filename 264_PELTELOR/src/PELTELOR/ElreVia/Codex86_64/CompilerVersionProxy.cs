/*
 * Stands in as the x86-64 code generator and picks, once at construction, a version-specific
 * generator based on the compiler version reported by the version manager. Every member but
 * Generate(IIfStatement) forwards to that generator, casting it to the interface that declares the
 * member, so callers see one type whatever version is active.
 */
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Codex86_64
{
	[TypeGuid("{976AE257-C47E-4874-B5E9-5090FB4B8D5B}")]
    public class CompilerVersionProxy : IX8664Codegenerator
	{
        /// <summary>
        /// Readonly and set only in the constructor, so the generator chosen when the proxy is
        /// created stays for the proxy's lifetime.
        /// </summary>
        readonly IX8664Codegenerator _codeGen;

        /// <summary>
        /// Takes the three services from APEnvironment, whose first read triggers their injection.
        /// </summary>
        public CompilerVersionProxy()
            :this(APEnvironment.CompilerVersionMgr, APEnvironment.TargetSettingsProvider, APEnvironment.LMServiceProvider)
        {
        }

        /// <summary>
        /// Versions are tested newest first and the first match wins; the three services go
        /// unchanged to the chosen generator.
        /// </summary>
        public CompilerVersionProxy(ICompilerVersionManager6 compilerVersionMgr, ITargetSettingsProvider targetSettingsProvider, ILMServiceProvider lmServiceProvider)
        {
            if (compilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0))
            {
                _codeGen = new PELTELOR.ElreVia.Codex86_64.V351500.Codex86_64_V351500(compilerVersionMgr, targetSettingsProvider, lmServiceProvider);
            }
			else if (compilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 10) && !compilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0))
			{
                _codeGen = new PELTELOR.ElreVia.Codex86_64.V351410.Codex86_64_V351410(compilerVersionMgr, targetSettingsProvider, lmServiceProvider);
			}
			else if (compilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0) && !compilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 20))
			{
                _codeGen = new PELTELOR.ElreVia.Codex86_64.V351400.Codex86_64_V351400(compilerVersionMgr, targetSettingsProvider, lmServiceProvider);
			}
			else
			{
                _codeGen = new PELTELOR.ElreVia.Codex86_64.V351320.Codex86_64_V351320(compilerVersionMgr, targetSettingsProvider, lmServiceProvider);
			}
        }

        /// <summary>
        /// Each cast names the interface that declares the member; if the selected generator does
        /// not implement it, the cast throws InvalidCastException when the member is used.
        /// </summary>
        public int FloatingGPRegister { get { return ((ICodegenerator10)_codeGen).FloatingGPRegister; } }
        /// <summary>
        /// FPUSupport, GenerateFramePointer and GenerateTrySubroutine all come from
        /// ICodegenerator6.
        /// </summary>
        public bool FPUSupport { get { return ((ICodegenerator6)_codeGen).FPUSupport; } }
        public string[] FunctionsToLinkAlways { get { return ((ICodegenerator)_codeGen).FunctionsToLinkAlways; } }
        /// <summary>
        /// Both get and set go to IDisassembler2, so the flag is held by the generator and not by
        /// the proxy.
        /// </summary>
        public bool GenerateDisassembleCode { get { return ((IDisassembler2)_codeGen).GenerateDisassembleCode; } set { ((IDisassembler2)_codeGen).GenerateDisassembleCode = value; } }
        public bool PritatroByteOrder { get { return ((ICodegenerator)_codeGen).PritatroByteOrder; } }
        public int ParameterDisplacement { get { return ((ICodegenerator)_codeGen).ParameterDisplacement; } }
        /// <summary>
        /// RegisterSize and GetProperty both come from ICodegenerator3.
        /// </summary>
        public int RegisterSize { get { return ((ICodegenerator3)_codeGen).RegisterSize; } }
        public int StackDisplacement { get { return ((ICodegenerator)_codeGen).StackDisplacement; } }
        /// <summary>
        /// The only member that goes through ICodegenerator2.
        /// </summary>
        public bool SupportSetNextStatement { get { return ((ICodegenerator2)_codeGen).SupportSetNextStatement;	} }
        /// <summary>
        /// SupportsTryCatch and the bMisaligned overloads of Generate and GenerateInstanceAccess
        /// come from ICodegenerator7.
        /// </summary>
        public bool SupportsTryCatch { get { return ((ICodegenerator7)_codeGen).SupportsTryCatch; } }

        /// <summary>
        /// The generator disassembles the compiled code through its IDisassembler implementation.
        /// </summary>
        public bool DisassembleCode(ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, TextWriter textwriter) { return ((IDisassembler)_codeGen).DisassembleCode(code, bplist, cpou, textwriter); }
        public void EndGeneration() { ((ICodegenerator)_codeGen).EndGeneration(); }
        public bool Generate(ICommentStatement comment) { return ((ICodegenerator)_codeGen).Generate(comment); }
        public bool Generate(IPragmaStatement pragma) { return ((ICodegenerator)_codeGen).Generate(pragma); }
        public bool Generate(ICaseRangeExpression caserange) { return ((ICodegenerator)_codeGen).Generate(caserange); }
        public bool Generate(ICaseLabelStatement caselabel) { return ((ICodegenerator)_codeGen).Generate(caselabel); }
        public bool Generate(ILabelStatement label) { return ((ICodegenerator)_codeGen).Generate(label); }
        public bool Generate(IJumpStatement gotost) { return ((ICodegenerator)_codeGen).Generate(gotost); }
        /// <summary>
        /// No version's generator generates an IF itself (none has that member): it stays with the compiler, which
        /// lowers it to the conditional jumps and labels the generators do generate.
        /// </summary>
        public bool Generate(IIfStatement ifst) { return false; }
        /// <summary>
        /// The statement and expression Generate overloads around here use ICodegenerator and pass
        /// its result back unchanged.
        /// </summary>
        public bool Generate(IWhileStatement whilst) { return ((ICodegenerator)_codeGen).Generate(whilst); }
        public void Generate(ISequenceStatement seq) { ((ICodegenerator)_codeGen).Generate(seq); }
        public bool Generate(IRepeatStatement repeat) { return ((ICodegenerator)_codeGen).Generate(repeat); }
        public bool Generate(IExitStatement exit) { return ((ICodegenerator)_codeGen).Generate(exit); }
        public bool Generate(IAssignmentExpression assign) { return ((ICodegenerator)_codeGen).Generate(assign); }
        public bool Generate(IContinueStatement cont) { return ((ICodegenerator)_codeGen).Generate(cont); }
        public bool Generate(IForStatement forloop) { return ((ICodegenerator)_codeGen).Generate(forloop); }
        public bool Generate(IExpressionStatement expstat) { return ((ICodegenerator)_codeGen).Generate(expstat); }
        public bool Generate(IConversionExpression conv) { return ((ICodegenerator)_codeGen).Generate(conv); }
        public bool Generate(ICaseStatement casest) { return ((ICodegenerator)_codeGen).Generate(casest); }
        public bool Generate(IBreakPointStatement bpstate) { return ((ICodegenerator)_codeGen).Generate(bpstate); }
        public bool Generate(IEmptyStatement empty) { return ((ICodegenerator)_codeGen).Generate(empty); }
        public bool Generate(IThisExpression thisexp, IExpression expInstead) { return ((ICodegenerator)_codeGen).Generate(thisexp, expInstead); }
        /// <summary>
        /// Generation of a whole POU; the overload taking a main routine and subroutines goes
        /// through another interface.
        /// </summary>
        public void Generate(ICompiledPOU cpou, bool bKeepCompileInformation) { ((ICodegenerator)_codeGen).Generate(cpou, bKeepCompileInformation); }
        public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type) { return ((ICodegenerator)_codeGen).Generate(op, anNestingDepths, type); }
        /// <summary>
        /// The only member forwarded to ISubroutineCodegenerator.
        /// </summary>
        public void Generate(ICompiledPOU cpou, ISequenceStatement seqMainRoutine, bool bKeepCompileInformation, IEnumerable<ISubroutineStatement> subroutines) { ((ISubroutineCodegenerator)_codeGen).Generate(cpou, seqMainRoutine, bKeepCompileInformation, subroutines); }
        public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am) { return ((ICodegenerator)_codeGen).Generate(deref, nOffset, indexinfo, ctype, am); }
        /// <summary>
        /// The overload with bMisaligned goes to ICodegenerator7 and the one without it to
        /// ICodegenerator; GenerateVarRelative splits the same way between ICodegenerator and
        /// ICodegenerator9.
        /// </summary>
        public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned) { return ((ICodegenerator7)_codeGen).Generate(deref, nOffset, indexinfo, ctype, am, bMisaligned); }
        public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr) { ((ICodegenerator)_codeGen).GenerateBitAccess(varexp, ctype, am, nBitNr); }
        public void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget) { ((ICodegenerator)_codeGen).GenerateCall(call, signToCall, calltype, expCallTarget); }
        /// <summary>
        /// GenerateCall2 and GenerateCallInstanceAccess come from ICodegenerator4, while plain
        /// GenerateCall comes from ICodegenerator.
        /// </summary>
        public void GenerateCall2(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget, IAssignmentExpression expInstanceAssignment) { ((ICodegenerator4)_codeGen).GenerateCall2(call, signToCall, calltype, expCallTarget, expInstanceAssignment); }
        public void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp) { ((ICodegenerator4)_codeGen).GenerateCallInstanceAccess(callinstexp); }
        public void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am) { ((ICodegenerator)_codeGen).GenerateDirectAddress(addr, iArea, nAddress, ctype, nTypeSize, am); }
        public void GenerateFramePointer() { ((ICodegenerator6)_codeGen).GenerateFramePointer(); }
        public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am) { return ((ICodegenerator)_codeGen).GenerateInstanceAccess(deref, nOffset, indexinfo, ctype, am); }
        public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned) { return ((ICodegenerator7)_codeGen).GenerateInstanceAccess(deref, nOffset, indexinfo, ctype, am, bMisaligned); }
        public void GenerateLiteral(ILiteralExpression literal) { ((ICodegenerator)_codeGen).GenerateLiteral(literal); }
        public void GenerateTrySubroutine(ICompiledPOU cpou, ISequenceStatement seq) { ((ICodegenerator6)_codeGen).GenerateTrySubroutine(cpou, seq); }
        public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am) { ((ICodegenerator)_codeGen).GenerateVarAbsolut(varexp, iArea, nAddress, indexinfo, ctype, nTypeSize, am); }
        public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal) { ((ICodegenerator)_codeGen).GenerateVarConstant(varexp, literal); }
        public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am) { ((ICodegenerator)_codeGen).GenerateVarRelative(varexp, nOffset, indexinfo, ctype, nTypeSize, am); }
        public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am, bool bMisaligned) { ((ICodegenerator9)_codeGen).GenerateVarRelative(varexp, nOffset, indexinfo, ctype, nTypeSize, am, bMisaligned); }
        /// <summary>
        /// The only member forwarded to ICodegenerator5.
        /// </summary>
        public int GetExternalInputSize(int iIndexInput, IVariable varInput) { return ((ICodegenerator5)_codeGen).GetExternalInputSize(iIndexInput, varInput); }
        public bool GetProperty(CodegeneratorProperties cgpProperty) { return ((ICodegenerator3)_codeGen).GetProperty(cgpProperty); }
        public void Initialize(ICodeAdapter codapt, IScope globalScope) { ((ICodegenerator)_codeGen).Initialize(codapt, globalScope); }
        /// <summary>
        /// The only member forwarded to ICodegenerator8.
        /// </summary>
        public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite) { return ((ICodegenerator8)_codeGen).NeedsAtomicAccessCall(tc, bWrite); }
        /// <summary>
        /// The ref parameters are passed straight through, so whatever the generator writes to
        /// stFunctionName and tcWithType reaches the caller.
        /// </summary>
        public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType) { return ((ICodegenerator)_codeGen).NeedsExternalFunctionCall(conv, ref stFunctionName, ref tcWithType); }
        public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType) { return ((ICodegenerator)_codeGen).NeedsExternalFunctionCall(op, type, ref stFunctionName, ref tcWithType); }
        /// <summary>
        /// The proxy holds no state besides the generator, so the generator alone sets any required
        /// order among Setup, Initialize, StartGeneration and EndGeneration.
        /// </summary>
        public void Setup(ITargetSettings targetSettings) { ((ICodegenerator)_codeGen).Setup(targetSettings); }
        public void StartGeneration() { ((ICodegenerator)_codeGen).StartGeneration(); }
        /// <summary>
        /// The only member forwarded to ICodegenerator11; value is whatever that implementation
        /// assigns.
        /// </summary>
        public bool TryGetIntProperty(CodegeneratorIntProperty cgpProperty, out int value) { return ((ICodegenerator11)_codeGen).TryGetIntProperty(cgpProperty, out value); }
    }   
}
