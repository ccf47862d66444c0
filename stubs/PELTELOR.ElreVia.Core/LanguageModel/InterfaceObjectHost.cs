// Stand-in for the IDE platform's namespaces and interfaces that the interface object (part 242) uses and
// that no part declares: the host that loads the plug-in parts is not rebuilt. Called members only.
namespace PELTELOR.ElreVia.Core.Visualization
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using System;

   /// <summary>An expression naming a system scope (e.g. __SYSTEM.x).</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public partial interface ISystemScopeExpression : IExpression
   {
   }

   /// <summary>One POU of a structured language model: its declaration and its body.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public partial interface ILMPOU
   {
      ISequenceStatement Interface { get; set; }

      ISequenceStatement Body { get; set; }
   }

   /// <summary>An embedded object that hands its declaration and body as statements.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IStructuredLanguageModelSnippetProvider
   {
      ISequenceStatement GetStructuredDeclarationSnippet(ILanguageModelBuilder3 builder, out Operator structuringOperator, out string stReturnTypeName);

      ISequenceStatement GetStructuredImplementationSnippet(ILanguageModelBuilder3 builder);
   }

   /// <summary>A child object that declares variables of its parent implicitly, as statements.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IStructuredImplicitDeclarationSnippetProvider
   {
      ISequenceStatement GetStructuredImplicitDeclarationSnippet(ILanguageModelBuilder3 builder);
   }

   public partial interface ILanguageModel
   {
      void AddPou(ILMPOU pou);
   }

   public partial interface ILanguageModelBuilder
   {
      ILMPOU CreatePou(string stName, Guid guidObject);

      ISequenceStatement ParseInterfaceSnippet(string stSnippet, bool bImplicit);

      ISequenceStatement ParseSTSnippet(string stSnippet, bool bBody);
   }
}
