// Stand-in for the IDE platform's language-model members that the NVL object (part 336) calls and that no part
// declares: the signature version that names its object, and the language model put through the base manager
// interface. The host's compiler is not rebuilt. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A signature that names the object it was compiled from.</summary>
   [ReleasedInterface]
   public interface ISignature5 : ISignature4
   {
      Guid ObjectGuid { get; }
   }

   public static class NVLObjectLanguageModelExtensions
   {
      /// <summary>Puts the provider's language model, as the manager version that holds the member does.</summary>
      public static void PutLanguageModel(this ILanguageModelManager manager, ILanguageModelProvider provider, bool bUpdate)
      {
         ((ILanguageModelManager17)manager).PutLanguageModel(provider, bUpdate);
      }
   }
}
