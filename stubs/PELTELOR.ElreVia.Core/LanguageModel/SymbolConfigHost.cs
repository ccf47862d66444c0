// Stand-in for the IDE platform's language-model interfaces that the symbol configuration object
// contracts (429) name: the later compile context and variable versions (the host that loads the
// plug-in parts is not rebuilt). Called members only; the contracts call none of their own.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface ICompileContext17 : ICompileContext16
   {
   }

   [ReleasedInterface]
   public partial interface IVariable4 : IVariable3
   {
   }
}
