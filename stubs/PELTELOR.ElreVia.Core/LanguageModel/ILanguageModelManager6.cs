// Stand-in for the IDE platform host (see README): the pieces the ESD CAN gateway part (571) names that the
// stand-in lacked.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The language model manager of the version 571's environment asks for.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface ILanguageModelManager6 : ILanguageModelManager2
   {
   }
}
