// Stand-in for the IDE platform members that the action object (part 289) names: the language-model manager
// and utilities versions its environment asks for, the language-model builder, POU and signature members it calls,
// and the static-analysis namespace it uses. The host that
// loads the plug-in parts is not rebuilt. Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface ILanguageModelManager24 : ILanguageModelManager22
   {
   }

   [ReleasedInterface]
   public interface ILanguageModelBuilder8 : ILanguageModelBuilder3
   {
      System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> GetAttributesDefinedAtTopOfSequence(ISequenceStatement sequence);
   }

   public partial interface ILMPOU
   {
      string Name { get; }

      bool Action { get; set; }
   }

   public partial interface ISignature6
   {
      int PrecompileBaseSignatureId { get; }

      int[] PrecompileInterfaceSignatureIds { get; }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>The language-model utilities system instance; the action object calls none of its members.</summary>
   [ReleasedInterface]
   public partial interface ILanguageModelUtilities
   {
   }
}

namespace PELTELOR.ElreVia.Core.StAnalysis
{
   /// <summary>The platform's static analysis; nothing of it is called.</summary>
   internal static class StAnalysisNamespace { }
}
