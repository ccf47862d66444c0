// Stand-in for the host compiler's contracts that the x86-64 code generators (264: V351410, V351500 and the
// compiler-version proxy) implement and call, and placeholders for the host namespaces they name only in using lines.
// Called members only; the host's compiler itself is not rebuilt.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The integer properties a compiler asks of a code generator.</summary>
   public enum CodegeneratorIntProperty
   {
      SizeOfVectorRegister = 7900,
      SIMDMemoryAlignment = 7901,
      cgpVectorRegisterSize = SizeOfVectorRegister,
      cgpMaxVectorRegisterSize = 7902,
      cgpLargestPrimitiveType = 7903,
      SIMDVarsizeAlignment = 7904,
   }

   [ReleasedInterface]
   public interface ICodeAdapter3 : ICodeAdapter2
   {
      /// <summary>The data areas of the application, those of its child applications included.</summary>
      IArea[] GetAreasRecursive();
   }

   [ReleasedInterface]
   public interface ICodegenerator9 : ICodegenerator8 {
      // The members the x86-64 compiler-version proxy (264) forwards.
      void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am, bool bMisaligned);
   }

   [ReleasedInterface]
   public interface ICodegenerator11 : ICodegenerator10, ICodegenerator9
   {
      bool TryGetIntProperty(CodegeneratorIntProperty cgpProperty, out int value);
   }

   /// <summary>A vector type (VECTOR OF a real type): its element type and its number of elements.</summary>
   [ReleasedInterface]
   public interface IVectorType : ICompiledType
   {
      IType Base { get; }

      int DimensionInt(IScope scope, out bool bIsVariableBound);
   }

   /// <summary>The x86-64 code generator that the compiler creates by its type guid.</summary>
   [ReleasedInterface]
   public interface IX8664Codegenerator : ICodegenerator11, IDisassembler2, ISubroutineCodegenerator { }
}

namespace PELTELOR.ElreVia.Core.Spy { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Element { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Parameter { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Breakpoint { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.BinaryFile { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.OnlineEx { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Halt { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.LanguageManagement { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.LanguageModelAccess { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.SourceDebugger { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.SequentialCompiler.Codegenerator.CPU { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.HighLevelCompiler.Codegenerator { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.DebuggingEngine { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.CGHelper { public static class Codex86_64NamespaceDoc { } }
namespace TargetSettingsPlugInNamespace { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.TargetSettings { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ObjectStore
{
   /// <summary>A stored object's descriptor, which the x86-64 generator (V351410) names in an alias only.</summary>
   public class ObjectDescriptor { }
}
namespace PELTELOR.ElreVia.Core.Variables { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.IECLanguageModel { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.DeclarationModel { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.CodegenUtilities { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.CompilerSetting { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Codex86 { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.CodeBackend { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.BinaryOperators { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.AsmOptim { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Realization { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ProjectArchive { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Plugins { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Diagnosis { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.CommandLine { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Blocks { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.ErrorManagement { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Codex { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.TargetSystem { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.LowLevelAPI { public static class Codex86_64NamespaceDoc { } }
namespace PELTELOR.ElreVia.CompilerClient2 { public static class Codex86_64NamespaceDoc { } }
