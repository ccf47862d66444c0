// Stand-in for the IDE platform's language-model interfaces that parts 325 (OPC UA symbol publishing contracts)
// and 479 (OPC UA data model plug-in) name. The compiler host is not rebuilt. Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface IScope5 : IScope
   {
   }

   [ReleasedInterface]
   public partial interface ILanguageModelBuilder3 : ILanguageModelBuilder
   {
      /// <summary>A pragma statement with the given text, e.g. "attribute 'no_check'".</summary>
      IStatement CreatePragmaStatement2(ISourcePosition position, string stPragma);
   }
}
