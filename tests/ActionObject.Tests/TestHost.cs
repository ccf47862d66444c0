using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace ActionObject.Tests
{
   /// <summary>The language model manager in the version the action object asks for (not used by these jobs).</summary>
   [TypeGuid("{5E2B7C90-3A41-4D86-B1F7-2C9E8A6D0F35}")]
   public class TestLanguageModelManager24 : PropertyObject.Tests.TestLanguageModelManager, ILanguageModelManager24
   {
   }

   /// <summary>The language model utilities (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities
   {
      IPreCompileUtilities ILanguageModelUtilities.PreCompileUtils => throw new System.NotSupportedException();
   }
}
