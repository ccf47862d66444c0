// Stand-in for the platform's expression namespace PELTELOR.ElreVia.Core.Expressions, which the safety
// contracts (638) name only in using lines: an empty placeholder so the namespace exists.
namespace PELTELOR.ElreVia.Core.Expressions
{
   internal static class NamespacePlaceholder
   {
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The language model manager version the safety implementation (639) asks the component manager for.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface ILanguageModelManager19 : ILanguageModelManager17
   {
   }
}
