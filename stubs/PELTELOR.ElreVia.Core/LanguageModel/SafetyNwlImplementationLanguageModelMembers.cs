// Stand-in for host pieces of the platform (in no part) that the safety NWL implementation (639) names.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The language model manager's calls as the safety NWL implementation (639) makes them on the manager
   /// version it holds.</summary>
   public static class SafetyNwlImplementationLanguageModelMembers
   {
      /// <summary>A new language model builder, where the manager's version creates them; else null.</summary>
      public static ILanguageModelBuilder CreateLanguageModelBuilder(this ILanguageModelManager19 manager)
      {
         ILanguageModelManager21 manager21 = manager as ILanguageModelManager21;
         return manager21 != null ? manager21.CreateLanguageModelBuilder() : null;
      }
   }
}
