// Host stand-in (platform): host contracts the visual object (666) names that the stand-in did not give yet.
// Called members only.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using PELTELOR.ElreVia.Core.Components;

   /// <summary>Marks a structured language-model provider that can hand out its model in a delayed (partial) form.</summary>
   [ReleasedInterface]
   public interface IStructuredLanguageModelProviderDelayedSupport { }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using PELTELOR.ElreVia.Core.Components;

   /// <summary>A component access (left.right) in the newer expression form, as the builder hands it out.</summary>
   [ReleasedInterface]
   public interface ICompoAccessExpression2 : ICompoAccessExpression, IExpression2 { }
}
