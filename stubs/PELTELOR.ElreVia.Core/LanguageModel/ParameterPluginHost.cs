// Stand-in for the IDE platform's language model members the PLC designer's parameter plug-in (627)
// reads (the host is not rebuilt): literal values of initial values and the enumeration type.
// Called members only.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A literal with its value and the type class it was written in.</summary>
   [Components.ReleasedInterface]
   public interface ILiteralExpression2 : ILiteralExpression
   {
      /// <summary>TC_ANYINT, TC_ANYREAL or TC_STRING for a literal without a typed prefix.</summary>
      TypeClass OriginalType { get; }

      double RealValue { get; }

      string StringValue { get; }
   }

   public partial interface IEnumType : ICompiledType
   {
   }

   public partial interface IEnumType2 : IEnumType
   {
   }
}
