// Stand-in for host members the FAST plug-in (620) uses: the language model builder version whose
using PELTELOR.ElreVia.Core.Components;

// language models the error lists build.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface ILanguageModelBuilder12 : ILanguageModelBuilder11
   {
   }
}
