// Stand-in for the IDE platform host (not rebuilt): the compile events of the language model
// manager that the OPC UA mapping editor plug-in (part 626) hooks, before and after the code of an
// application is generated. Called members only.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface ILanguageModelManagerCompileEvents : ILanguageModelManager12
   {
      event CompileEventHandler AfterGenerateCode;

      event CompileEventHandler BeforeGenerateCompiledCode;
   }
}
