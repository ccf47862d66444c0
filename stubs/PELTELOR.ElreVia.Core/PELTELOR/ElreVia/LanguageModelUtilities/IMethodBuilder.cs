// Stand-in for the platform's language-model utilities that the trend recording objects (657) call: the method
// builder of a function block's method (the host builds the POU from what is added). Called members only.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>Builds one method of a function block.</summary>
   [ReleasedInterface]
   public interface IMethodBuilder : IPouBuilder
   {
      void SetReturnType(TypeClass type);
   }
}
