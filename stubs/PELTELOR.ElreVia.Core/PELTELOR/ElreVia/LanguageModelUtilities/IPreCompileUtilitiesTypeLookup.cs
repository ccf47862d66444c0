// Stand-in for the IDE platform (the host, not rebuilt): the precompile utilities' type look-ups that the visual
// object's (666) frame configuration checker calls (a compiled type by its name, a type's signature in an evaluation
// context, whether a compiled type is primitive). The stand-in's utilities give them where they hold the interface.

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using PELTELOR.ElreVia.Core.LanguageModel;

   /// <summary>The type look-ups of the precompile utilities that hold them.</summary>
   public interface IPreCompileUtilitiesTypeLookup : IPreCompileUtilities
   {
      ISignature2 FindTypeSignature2(IEvaluationContext context, string stTypeName);

      bool IsPrimitiveType(ICompiledType type);
   }

   /// <summary>The look-ups in the form the checker calls them on IPreCompileUtilities5, handed on to the utilities
   /// that hold them: none where they hold none.</summary>
   public static class PreCompileUtilitiesTypeLookup
   {
      public static ICompiledType GetCompiledType(this IPreCompileUtilities5 pcu, string stType)
      {
         IPreCompileUtilities3 pcu3 = pcu as IPreCompileUtilities3;
         return pcu3 != null ? pcu3.GetCompiledType(stType) : null;
      }

      public static ISignature2 FindTypeSignature2(this IPreCompileUtilities5 pcu, IEvaluationContext context, string stTypeName)
      {
         IPreCompileUtilitiesTypeLookup lookup = pcu as IPreCompileUtilitiesTypeLookup;
         return lookup != null ? lookup.FindTypeSignature2(context, stTypeName) : null;
      }

      public static bool IsPrimitiveType(this IPreCompileUtilities5 pcu, ICompiledType type)
      {
         IPreCompileUtilitiesTypeLookup lookup = pcu as IPreCompileUtilitiesTypeLookup;
         return type != null && lookup != null && lookup.IsPrimitiveType(type);
      }
   }
}
