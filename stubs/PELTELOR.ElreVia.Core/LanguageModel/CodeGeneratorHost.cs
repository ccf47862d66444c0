// Stand-in for the host's compiler contracts that the code generator plug-ins (268 Code386, 264 Codex86_64)
// implement and call: the code-generator, disassembler and compiled-code interface versions, the code adapter
// that walks the language model for a generator, access modes, index information and the relocation list.
// Called members only; the host's compiler itself is not rebuilt.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The names of the runtime's helper functions that the code generators (268, 264) call where the
   /// target has no instruction for an operation (64-bit integer, floating-point and conversion helpers).</summary>
   public static partial class CGConstants
   {
      public const string any32_to_real32 = "any32_to_real32";
      public const string any32_to_real64 = "any32_to_real64";
      public const string any32_to_string = "any32_to_string";
      public const string any32_to_wstring = "any32_to_wstring";
      public const string any64_to_real32 = "any64_to_real32";
      public const string any64_to_real64 = "any64_to_real64";
      public const string any64_to_string = "any64_to_string";
      public const string any64_to_wstring = "any64_to_wstring";
      public const string get_ltime = "get_ltime";
      public const string get_time = "get_time";
      public const string int64_abs = "int64_abs";
      public const string int64_div = "int64_div";
      public const string int64_limit = "int64_limit";
      public const string int64_mod = "int64_mod";
      public const string int64_mul = "int64_mul";
      public const string int64_shr = "int64_shr";
      public const string int64_to_any32 = "int64_to_any32";
      public const string new_real32_to_string = "new_real32_to_string";
      public const string new_real32_to_wstring = "new_real32_to_wstring";
      public const string real32_abs = "real32_abs";
      public const string real32_acos = "real32_acos";
      public const string real32_add = "real32_add";
      public const string real32_asin = "real32_asin";
      public const string real32_atan = "real32_atan";
      public const string real32_cos = "real32_cos";
      public const string real32_div = "real32_div";
      public const string real32_eq = "real32_eq";
      public const string real32_exp = "real32_exp";
      public const string real32_expt = "real32_expt";
      public const string real32_ge = "real32_ge";
      public const string real32_gt = "real32_gt";
      public const string real32_le = "real32_le";
      public const string real32_limit = "real32_limit";
      public const string real32_ln = "real32_ln";
      public const string real32_log = "real32_log";
      public const string real32_lt = "real32_lt";
      public const string real32_max = "real32_max";
      public const string real32_min = "real32_min";
      public const string real32_mul = "real32_mul";
      public const string real32_ne = "real32_ne";
      public const string real32_sin = "real32_sin";
      public const string real32_sqrt = "real32_sqrt";
      public const string real32_sub = "real32_sub";
      public const string real32_tan = "real32_tan";
      public const string real32_to_any32 = "real32_to_any32";
      public const string real32_to_any64 = "real32_to_any64";
      public const string real32_to_real64 = "real32_to_real64";
      public const string real32_to_string = "real32_to_string";
      public const string real32_to_wstring = "real32_to_wstring";
      public const string real32_trunc = "real32_trunc";
      public const string real64_abs = "real64_abs";
      public const string real64_acos = "real64_acos";
      public const string real64_add = "real64_add";
      public const string real64_asin = "real64_asin";
      public const string real64_atan = "real64_atan";
      public const string real64_cos = "real64_cos";
      public const string real64_div = "real64_div";
      public const string real64_eq = "real64_eq";
      public const string real64_exp = "real64_exp";
      public const string real64_expt = "real64_expt";
      public const string real64_ge = "real64_ge";
      public const string real64_gt = "real64_gt";
      public const string real64_le = "real64_le";
      public const string real64_limit = "real64_limit";
      public const string real64_ln = "real64_ln";
      public const string real64_log = "real64_log";
      public const string real64_lt = "real64_lt";
      public const string real64_max = "real64_max";
      public const string real64_min = "real64_min";
      public const string real64_mul = "real64_mul";
      public const string real64_ne = "real64_ne";
      public const string real64_sin = "real64_sin";
      public const string real64_sqrt = "real64_sqrt";
      public const string real64_sub = "real64_sub";
      public const string real64_tan = "real64_tan";
      public const string real64_to_any32 = "real64_to_any32";
      public const string real64_to_any64 = "real64_to_any64";
      public const string real64_to_real32 = "real64_to_real32";
      public const string real64_to_string = "real64_to_string";
      public const string real64_to_wstring = "real64_to_wstring";
      public const string real64_trunc = "real64_trunc";
      public const string string_to_any32 = "string_to_any32";
      public const string string_to_any64 = "string_to_any64";
      public const string string_to_real32 = "string_to_real32";
      public const string string_to_real64 = "string_to_real64";
      public const string string_to_wstring = "string_to_wstring";
      public const string uint64_div = "uint64_div";
      public const string uint64_limit = "uint64_limit";
      public const string uint64_mod = "uint64_mod";
      public const string uint64_mul = "uint64_mul";
      public const string uint64_rol = "uint64_rol";
      public const string uint64_ror = "uint64_ror";
      public const string uint64_shl = "uint64_shl";
      public const string uint64_shr = "uint64_shr";
      public const string wstring_to_any32 = "wstring_to_any32";
      public const string wstring_to_any64 = "wstring_to_any64";
      public const string wstring_to_real32 = "wstring_to_real32";
      public const string wstring_to_real64 = "wstring_to_real64";
      public const string wstring_to_string = "wstring_to_string";
   }

   /// <summary>The attribute names the code generators (268, 264) look for on a signature.</summary>
   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_CPPCOMPATIBLE = "cppcompatible";
      public const string ATTRIBUTE_CPPEXTERNAL = "cppexternal";
      public const string ATTRIBUTE_C_CALLING_CONVENTION = "c_calling_convention";
   }

   [ReleasedInterface]
   public interface ICodegenerator4 : ICodegenerator3 {
      // The members the x86-64 compiler-version proxy (264) forwards.
      void GenerateCall2(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget, IAssignmentExpression expInstanceAssignment);
      void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp);
   }

   [ReleasedInterface]
   public interface ICodegenerator5 : ICodegenerator4 {
      // The members the x86-64 compiler-version proxy (264) forwards.
      int GetExternalInputSize(int iIndexInput, IVariable varInput);
   }

   [ReleasedInterface]
   public interface ICodegenerator6 : ICodegenerator5 {
      // The members the x86-64 compiler-version proxy (264) forwards.
      bool FPUSupport { get; }
      void GenerateFramePointer();
      void GenerateTrySubroutine(ICompiledPOU cpou, ISequenceStatement seq);
   }

   [ReleasedInterface]
   public interface ICodegenerator7 : ICodegenerator6 {
      // The members the x86-64 compiler-version proxy (264) forwards.
      bool SupportsTryCatch { get; }
      bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned);
      bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned);
   }

   [ReleasedInterface]
   public interface ICodegenerator8 : ICodegenerator7 {
      // The members the x86-64 compiler-version proxy (264) forwards.
      bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite);
   }

   [ReleasedInterface]
   public interface IDisassembler2 : IDisassembler {
      // The members the x86-64 compiler-version proxy (264) forwards.
      bool GenerateDisassembleCode { get; set; }
   }

   [ReleasedInterface]
   public interface IDisassembler3 : IDisassembler2 { }

   /// <summary>A code generator that generates a POU's main routine together with its subroutines.</summary>
   [ReleasedInterface]
   public interface ISubroutineCodegenerator {
      // The members the x86-64 compiler-version proxy (264) forwards.
      void Generate(ICompiledPOU cpou, ISequenceStatement seqMainRoutine, bool bKeepCompileInformation, System.Collections.Generic.IEnumerable<ISubroutineStatement> subroutines);
   }

   [ReleasedInterface]
   public interface ISubroutineStatement : IStatement { }

   [ReleasedInterface]
   public interface ICompiledCode2 : ICompiledCode
   {
      /// <summary>The code bytes.</summary>
      System.IO.Stream GetCode();
   }

   [ReleasedInterface]
   public interface ICompiledCode3 : ICompiledCode2
   {
      /// <summary>Drops the entries kept for the listing, once the code is made and no compile information is kept.</summary>
      void ClearListEntries();
   }

   [ReleasedInterface]
   public interface ICompiledCode4 : ICompiledCode3 { }

   [ReleasedInterface]
   public interface ICompiledCode5 : ICompiledCode4 { }

   [ReleasedInterface]
   public interface ICompiledCode6 : ICompiledCode5 { }

   [ReleasedInterface]
   public interface ICompiledPOU5 : ICompiledPOU2
   {
      /// <summary>The scratch memory the POU's temporary values take on the stack.</summary>
      int ScratchSize { get; }

      /// <summary>The most stack the generated code takes for itself.</summary>
      int CodeGeneratorStackSize { get; set; }
   }

   [ReleasedInterface]
   public interface ICallExpression4 : ICallExpression2
   {
      IBreakpoint SetBeforeCallBreakpoint(int nOffset, DIFlags flags);
   }

   public partial interface ICallExpression2
   {
      IBreakpoint SetCallBreakpoint(int nOffset, DIFlags flags);
   }

   public partial interface ICallExpression
   {
      /// <summary>Where the call's temporary values lie in the scratch memory.</summary>
      int ScratchOffset { get; }
   }

   public partial interface ICallInstanceExpression
   {
      bool WriteAccess { get; }

      IIntermediateValueLocation IntermediateValueLocation { get; }
   }

   /// <summary>Where the code generator keeps an intermediate value (a register of its own numbering).</summary>
   [ReleasedInterface]
   public interface IIntermediateValueLocation
   {
      object ValueLocation { get; set; }
   }

   public partial interface IBreakpoint
   {
      void AddAssemblySuccessor(int nOffset);
   }

   public partial interface IScope
   {
      /// <summary>Whether the name is defined in the scope (a compiler define).</summary>
      bool IsDefined(string stName);
   }

   /// <summary>How a breakpoint that a code generator sets is reached.</summary>
   [Flags]
   public enum DIFlags
   {
      NONE = 0,
      NEXT = 0x1
   }

   /// <summary>The properties the code adapter keeps per expression for the code generator.</summary>
   public enum ExpressionProperties
   {
      IntermediateResult,
      // The names the x86-64 code generators (264) read: names of other versions pointed at the same member, the rest their own.
      cgIntermediateResult = IntermediateResult,
      // The names the x86-64 generator V351410 (264) reads: names of other versions pointed at the same member, the rest their own.
      IsIntermediateResult = IntermediateResult,
      // The names the x86-64 generator V351400 (264) reads: names of other versions pointed at the same member, the rest their own.
      EXP_PROP_IS_INTERMEDIATE_RESULT = IntermediateResult
   }

   /// <summary>The constants the code generators (268, 264) write into generated code.</summary>
   public static class CodegeneratorConstants
   {
      /// <summary>The word pushed below a frame so that the runtime finds the frames of the generated code.</summary>
      public const uint STACKMARKER32 = 0x5354414B;

      /// <summary>The stack marker of the 64-bit code generators (264).</summary>
      public const ulong STACKMARKER64 = 0x5354414B5354414B;
   }

   /// <summary>The code adapter: walks the language model for a code generator and hands each node to it.</summary>
   [ReleasedInterface]
   public interface ICodeAdapter
   {
      bool AddError(string stError);

      void Generate(IExprement expr);

      int GetInstancePtrOffset(ISignature signature);

      int GetTypeSize(TypeClass tc);

      bool IsLInteger(TypeClass tc);

      bool IsLType(TypeClass tc);

      bool IsReal(TypeClass tc);

      bool IsScalar(TypeClass tc);

      bool IsSigned(TypeClass tc);

      IJumpTable[] MakeJumpTables(ICaseStatement casest, int nMinEntries);

      string MakeUniqueLabel(string stBase);

      ISignature FindSignature(int nSignatureId);

      string GetOperatorText(Operator op);
   }

   [ReleasedInterface]
   public interface ICodeAdapter2 : ICodeAdapter
   {
      ICodeGeneratorAttributes GetCGAttributes(IExprement expr);

      void SetCGAttributes(IExprement expr, ICodeGeneratorAttributes attributes);

      IBreakpoint SetBreakpoint(IExprement expr, int nOffset, DIFlags flags);
   }

   [ReleasedInterface]
   public interface ICodeAdapter4 : ICodeAdapter3
   {
      bool IsLikeScalar(ICompiledType type);

      /// <summary>The comparison that holds where the given one fails (EQ for NE, LT for GE, ...).</summary>
      Operator NegateCondition(Operator op);
   }

   [ReleasedInterface]
   public interface ICodeAdapter5 : ICodeAdapter4
   {
      byte[] GetStringBytes(string st, TypeClass tc, bool bAppendTerminator, int nCharSize);

      /// <summary>The POU whose code is being generated.</summary>
      ICompiledPOU CurrentPOU { get; }

      bool IsString(TypeClass tc);
   }

   [ReleasedInterface]
   public interface ICodeAdapter6 : ICodeAdapter5
   {
      object GetExpressionProperty(ExpressionProperties property, IExprement expr);

      /// <summary>Whether the call of the signature gets exception information.</summary>
      bool GenerateExceptionInfo(ISignature signature);
   }

   public partial interface ILMPreCompileSmartCodingService
   {
      /// <summary>The node of the kind asked for at the source position, and the pre-compile set it was found in.</summary>
      IExprement FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind what, out ILMPreCompileSet preCompileSet);
   }

   /// <summary>A jump table the code adapter made of a CASE statement's literal labels.</summary>
   [ReleasedInterface]
   public interface IJumpTable
   {
      long Start { get; }

      long End { get; }

      int Count { get; }

      IExpression this[int nIndex] { get; }
   }

   /// <summary>How an expression is accessed.</summary>
   [Flags]
   public enum AccessModeFlags
   {
      Read = 0x1,
      Address = 0x2,
      Write = 0x4,
      Set = 0x8,
      Reset = 0x10,
      Static = 0x20,
      READ = Read,
      WRITE = Write,
      SET = Set,
      RESET = Reset,
      // The names the x86-64 code generators (264) read: names of other versions pointed at the same member, the rest their own.
      Overwrite = 0x40, Scratch = 0x80,
      // The names the x86-64 generator V351410 (264) reads: names of other versions pointed at the same member, the rest their own.
      Load = Read, Store = Write, OnStack = 0x100, SetWrite = 0x200, ResetWrite = 0x400,
      // The names the x86-64 generator V351400 (264) reads: names of other versions pointed at the same member, the rest their own.
      ADDR = Address, Stack = 0x800, TESTRESET = 0x1000, TESTSET = 0x2000,
      // The names the x86-64 generator V351320 (264) reads: names of other versions pointed at the same member, the rest their own.
      InArguments = 0x4000, ReadAddress = 0x8000
   }

   /// <summary>The access mode a code generator is asked to generate an access in.</summary>
   [ReleasedInterface]
   public interface IAccessMode
   {
      bool GetAccessMode(AccessModeFlags flags);
   }

   /// <summary>The index part of a variable access.</summary>
   [ReleasedInterface]
   public interface IIndexInfo
   {
      IExpression IndexExpression { get; }

      int BaseSize { get; }
   }

   [Flags]
   public enum CompiledCodeFlags
   {
      None = 0,
   }

   [ReleasedInterface]
   public interface IRelocationList { }

   /// <summary>
   /// The relocations of a piece of compiled code: the code offsets whose value is an address in a memory area, or the
   /// address of a called signature, to be fixed when the code is placed.
   /// </summary>
   public class RelocationList : IRelocationList, IRiscRelocationList
   {
      private readonly List<Relocation> m_relocations;

      public RelocationList() : this(0) { }

      public RelocationList(int nCapacity)
      {
         m_relocations = new List<Relocation>(nCapacity);
      }

      public IList<Relocation> Relocations => m_relocations;

      public void AddRelocation(int iArea, int nOffset)
      {
         m_relocations.Add(new Relocation(iArea, nOffset, -1));
      }

      public void AddCallRelocation(int iArea, int nOffset, int nSignatureId)
      {
         m_relocations.Add(new Relocation(iArea, nOffset, nSignatureId));
      }

      /// <summary>Moves every relocation by nOffset (the list's code is placed at nOffset of a larger piece).</summary>
      public void AddOffset(int nOffset)
      {
         for (int i = 0; i < m_relocations.Count; i++)
            m_relocations[i] = new Relocation(m_relocations[i].Area, m_relocations[i].Offset + nOffset, m_relocations[i].SignatureId);
      }

      public void Merge(RelocationList other)
      {
         if (other != null)
            m_relocations.AddRange(other.m_relocations);
      }

      /// <summary>A code offset to fix: its area, and the called signature's id for a call (else -1).</summary>
      public struct Relocation
      {
         public Relocation(int iArea, int nOffset, int nSignatureId)
         {
            Area = iArea;
            Offset = nOffset;
            SignatureId = nSignatureId;
         }

         public int Area { get; }

         public int Offset { get; }

         public int SignatureId { get; }
      }
   }

   /// <summary>The versions of the language-model nodes that the code generators (268, 264) call on the older names.</summary>
   public partial interface IExpression2
   {
      IDataLocation DataLocation(IScope scope);
   }

   [ReleasedInterface]
   public interface IExprement2 : IExprement
   {
      IBreakpoint SetBreakpoint(int nOffset, DIFlags flags);

      void AddError(string stMessage);
   }

   public partial interface ISignature3
   {
      /// <summary>The stack the signature's callees take.</summary>
      int CalleeSize { get; }
   }

   public static class CodeGeneratorHostMembers
   {
      /// <summary>The code generator's attributes of each node, kept for as long as the node lives.</summary>
      private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IExprement, ICodeGeneratorAttributes> s_cgAttributes =
         new System.Runtime.CompilerServices.ConditionalWeakTable<IExprement, ICodeGeneratorAttributes>();

      extension(IExprement expr)
      {
         public ICodeGeneratorAttributes CGAttributes
         {
            get => s_cgAttributes.TryGetValue(expr, out ICodeGeneratorAttributes attributes) ? attributes : null;
            set
            {
               s_cgAttributes.Remove(expr);
               if (value != null)
                  s_cgAttributes.Add(expr, value);
            }
         }

         public IBreakpoint SetBreakpoint(int nOffset, DIFlags flags) => ((IExprement2)expr).SetBreakpoint(nOffset, flags);

         public void AddError(string stMessage) => ((IExprement2)expr).AddError(stMessage);
      }

      extension(IExpression expression)
      {
         public IDataLocation DataLocation(IScope scope) => (expression as IExpression2)?.DataLocation(scope);
      }

      extension(ISignature signature)
      {
         public int CalleeSize => ((ISignature3)signature).CalleeSize;
      }

      extension(ICompiledPOU pou)
      {
         public int ScratchSize => ((ICompiledPOU5)pou).ScratchSize;
      }
   }
}

namespace PELTELOR.ElreVia.Compiler.ELF { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.Compiler.ELF.Disassembler { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.CompiledLibrary { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.ImageCompilation { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.ImageCompilationInterface { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.ImageLinking { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.ImageLinking.Interface { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.ImageLinking.Tools { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Kernel { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Strings { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Objects.Variables { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Objects.TargetSettings { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Symbol { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.StandardOperators { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.VirtualTree { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceObject.Base { public static class CodeGeneratorNamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceObject.Properties { public static class CodeGeneratorNamespaceDoc { } }

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
   using System.Collections.Generic;
   using PELTELOR.ElreVia.Core.LanguageModel;

   /// <summary>The compiler's inner view of a node, which the code generators read.</summary>
   [ReleasedInterface]
   public interface _IExpression : IExpression { }

   [ReleasedInterface]
   public interface _IOperatorExpression : IOperatorExpression
   {
      IList<_IExpression> _OperandsList { get; }
   }

   [ReleasedInterface]
   public interface _ICaseLabelStatement : ICaseLabelStatement
   {
      IList<IExpression> _cases { get; }
   }
}
