// Host stand-in pieces for the safety NWL implementation (639): the signature's declarers, which the safety
// application's navigator reads to grey function blocks nothing declares, and all declarations of a precompile scope,
// which the safety NVL helper checks new names against. The host's compiler is not rebuilt: these are the next
// versions of the contracts a language model implements. Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface ISignature9 : ISignature8
   {
      /// <summary>The ids of the signatures that declare an instance of this one.</summary>
      int[] DeclarerIds { get; }
   }

   [ReleasedInterface]
   public interface IPrecompileScope8 : IPrecompileScope7
   {
      /// <summary>Every declaration visible in the scope.</summary>
      IIdentifierInfo[] GetAllDeclarations();
   }
}
