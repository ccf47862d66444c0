/*
 * Host services handed to the code generators under test. The compiler version comes from a static
 * field, and target settings come back with the defaults the generators register. Every
 * language-model service throws NotSupportedException. TestCodeAdapter answers the generators'
 * questions about type sizes and classes, labels, signatures and data areas, and it collects
 * errors. BodyAdapter also sends the POU's parse tree to one body statement and routes each node
 * kind of that statement back into the generator.
 */
using System;
using System.Collections.Generic;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace Compiler.Plugins.Tests
{
   /// <summary>The host's compiler version: the version a test sets, else the newest.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6")]
   public class TestCompilerVersionManager : ICompilerVersionManager6
   {
      public static Version Version = new Version(3, 5, 21, 60);

      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch)
         => Version >= new Version(nMajor, nMinor, nServicePack, nPatch);

      /// <summary>
      /// Handlers are discarded, so a version change is never reported.
      /// </summary>
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
   }

   /// <summary>The target settings the generators register: each path with the default the generator gives.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
   public class TestTargetSettingsProvider : ITargetSettingsProvider
   {
      /// <summary>
      /// A null default means the generator's own default value applies.
      /// </summary>
      public IRegisteredTargetSetting GetSetting(string path) => new RegisteredTargetSetting(path, null);

      public IRegisteredTargetSetting GetSetting(string path, object ovrDefaultValue) => new RegisteredTargetSetting(path, ovrDefaultValue);
   }

   /// <summary>The language-model services (the disassembler's source lookup; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider
   {
      /// <summary>
      /// Any generator path that touches these services ends the test with an exception.
      /// </summary>
      ILMCachingService ILMServiceProvider.CachingService => throw new NotSupportedException();
      ILMDownloadedApplicationService ILMServiceProvider.DownloadedApplicationService => throw new NotSupportedException();
      ILMCreatorService ILMServiceProvider.CreatorService => throw new NotSupportedException();
      ILMPreCompileService ILMServiceProvider.PreCompileService => throw new NotSupportedException();
      ILMCompileService ILMServiceProvider.CompileService => throw new NotSupportedException();
      ILMLanguageModelProviderService ILMServiceProvider.LanguageModelProviderService => throw new NotSupportedException();
      ILMPreCompileSmartCodingService ILMServiceProvider.PreCompileSmartCodingService => throw new NotSupportedException();
   }

   /// <summary>
   /// The host compiler's code adapter for a POU of the test: the type sizes and classes of the 32-bit target, unique
   /// labels, the POU's signature; it hands the generator the statements of the body (the test's bodies are empty).
   /// </summary>
   public class TestCodeAdapter : ICodeAdapter6
   {
      private readonly ISignature m_signature;
      /// <summary>
      /// Counter behind MakeUniqueLabel, per adapter instance.
      /// </summary>
      private int m_nLabel;

      public TestCodeAdapter(ISignature signature) { m_signature = signature; }

      /// <summary>
      /// The x86-64 helper asserts that this list stays empty after generation.
      /// </summary>
      public List<string> Errors { get; } = new List<string>();

      public bool AddError(string stError) { Errors.Add(stError); return true; }

      /// <summary>
      /// The base adapter does not descend into statements, so only the POU's frame is generated.
      /// </summary>
      public void Generate(IExprement expr) { }

      public int GetInstancePtrOffset(ISignature signature) => 0;

      /// <summary>
      /// Sizes are those of the 32-bit target; every class not listed, such as T_DINT, T_REAL or a
      /// user type, is 4 bytes.
      /// </summary>
      public int GetTypeSize(TypeClass tc)
      {
         switch (tc)
         {
            case TypeClass.T_BOOL: case TypeClass.T_BIT: case TypeClass.T_BYTE: case TypeClass.T_SINT: case TypeClass.T_USINT: return 1;
            case TypeClass.T_WORD: case TypeClass.T_INT: case TypeClass.T_UINT: return 2;
            case TypeClass.T_LWORD: case TypeClass.T_LINT: case TypeClass.T_ULINT: case TypeClass.T_LREAL: case TypeClass.LTIME: return 8;
            default: return 4;
         }
      }

      /// <summary>
      /// LTIME is an L-type (next line) but not an L-integer.
      /// </summary>
      public bool IsLInteger(TypeClass tc) => tc == TypeClass.T_LINT || tc == TypeClass.T_ULINT || tc == TypeClass.T_LWORD;

      public bool IsLType(TypeClass tc) => IsLInteger(tc) || tc == TypeClass.LTIME;

      public bool IsReal(TypeClass tc) => tc == TypeClass.T_REAL || tc == TypeClass.T_LREAL;

      /// <summary>
      /// Anything except user types, arrays and the two string classes counts as scalar.
      /// </summary>
      public bool IsScalar(TypeClass tc) => tc != TypeClass.Userdef && tc != TypeClass.T_ARRAY && tc != TypeClass.T_STRING && tc != TypeClass.T_WSTRING;

      /// <summary>
      /// Only the signed integer classes; the real types are not counted.
      /// </summary>
      public bool IsSigned(TypeClass tc) => tc == TypeClass.T_SINT || tc == TypeClass.T_INT || tc == TypeClass.T_DINT || tc == TypeClass.T_LINT;

      /// <summary>
      /// No jump tables are offered for any CASE, whatever the entry count.
      /// </summary>
      public IJumpTable[] MakeJumpTables(ICaseStatement casest, int nMinEntries) => new IJumpTable[0];

      /// <summary>
      /// Calls with "L" give "L_1", then "L_2"; the counter is shared by all bases.
      /// </summary>
      public string MakeUniqueLabel(string stBase) => stBase + "_" + (++m_nLabel);

      /// <summary>
      /// Every id maps to the one signature given in the constructor.
      /// </summary>
      public ISignature FindSignature(int nSignatureId) => m_signature;

      public string GetOperatorText(Operator op) => op.ToString().ToUpperInvariant();

      public ICodeGeneratorAttributes GetCGAttributes(IExprement expr) => expr.CGAttributes;

      public void SetCGAttributes(IExprement expr, ICodeGeneratorAttributes attributes) => expr.CGAttributes = attributes;

      public IBreakpoint SetBreakpoint(IExprement expr, int nOffset, DIFlags flags) => null;

      public bool IsLikeScalar(ICompiledType type) => IsScalar(type.Class);

      /// <summary>
      /// Always ASCII, whatever the class or character size; "AB" with a terminator gives 0x41,
      /// 0x42, 0x00.
      /// </summary>
      public byte[] GetStringBytes(string st, TypeClass tc, bool bAppendTerminator, int nCharSize)
         => System.Text.Encoding.ASCII.GetBytes(bAppendTerminator ? st + "\0" : st);

      public object GetExpressionProperty(ExpressionProperties property, IExprement expr) => null;

      public bool GenerateExceptionInfo(ISignature signature) => false;

      /// <summary>The POU being generated (the x86-64 generators record their stack use in it).</summary>
      public ICompiledPOU CurrentPOU { get; set; }

      /// <summary>The application's data areas: one read-write area, which the x86-64 generators take the stack from.</summary>
      public IArea[] Areas { get; set; } = new IArea[0];

      public IArea[] GetAreasRecursive() => Areas;

      public bool IsString(TypeClass tc) => tc == TypeClass.T_STRING || tc == TypeClass.T_WSTRING;

      /// <summary>
      /// Each comparison maps to its complement (Lt to Ge, Gt to Le); any other operator comes back
      /// unchanged.
      /// </summary>
      public Operator NegateCondition(Operator op)
      {
         switch (op)
         {
            case Operator.Eq: return Operator.Ne;
            case Operator.Ne: return Operator.Eq;
            case Operator.Lt: return Operator.Ge;
            case Operator.Ge: return Operator.Lt;
            case Operator.Gt: return Operator.Le;
            case Operator.Le: return Operator.Gt;
            default: return op;
         }
      }
   }

   /// <summary>The compiler's adapter for a POU whose body is one statement: it hands the generator the nodes of a CASE or of an expression.</summary>
   public class BodyAdapter : TestCodeAdapter, ICodeAdapter, ICodeAdapter2
   {
      private readonly ICodegenerator m_generator;
      private readonly IStatement m_body;

      public BodyAdapter(ISignature signature, ICodegenerator generator, IStatement body) : base(signature)
      {
         m_generator = generator;
         m_body = body;
      }

      /// <summary>
      /// Re-declaring ICodeAdapter makes this explicit method replace the base class's empty
      /// Generate for calls through the interface. The root parse tree is matched by reference and
      /// swapped for the body, which re-enters here and reaches the generator. An operator gets a
      /// zero-filled array with one slot per operand.
      /// </summary>
      void ICodeAdapter.Generate(IExprement expr)
      {
         if (expr == CurrentPOU.ParseTree)
            ((ICodeAdapter)this).Generate(m_body);
         else if (expr is ICaseStatement casest)
            m_generator.Generate(casest);
         else if (expr is ICaseLabelStatement caselabel)
            m_generator.Generate(caselabel);
         else if (expr is ICaseRangeExpression caserange)
            m_generator.Generate(caserange);
         else if (expr is ILiteralExpression literal)
            m_generator.GenerateLiteral(literal);
         else if (expr is IExpressionStatement statement)
            m_generator.Generate(statement);
         else if (expr is IOperatorExpression op)
            m_generator.Generate(op, new int[op.Operands.Length], op.Type);
      }

      /// <summary>
      /// Returns a fresh mock breakpoint where the base class returns null, for generators that
      /// call through ICodeAdapter2.
      /// </summary>
      IBreakpoint ICodeAdapter2.SetBreakpoint(IExprement expr, int nOffset, DIFlags flags) => Mock.Of<IBreakpoint2>();
   }
}
