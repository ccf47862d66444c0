// Stand-in for host pieces the ladder editor (587) names and no part declares: the extended type class names its
// watch box compares an online expression's type class with.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public enum XTypeClass
   {
      Enumeration = TypeClass.Enum
   }
}
