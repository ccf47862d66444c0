// Host stand-in (the platform's language model manager): the pre-compile contexts as the obsolete table
// element's constant evaluator (663) reads them through the older manager interface it holds.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class LanguageModelManager21PrecompileContexts
   {
      extension(ILanguageModelManager21 manager)
      {
         /// <summary>The pre-compile contexts of the pool, the applications and the libraries.</summary>
         public IPreCompileContext[] PrecompileContexts => ((ILanguageModelManager23)manager).PrecompileContexts;
      }
   }
}
