// Stand-in for the IDE platform's compile attribute names that the library manager editor (573) reads.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_PARAMETERLIST = "parameterlist";
      public const string ATTRIBUTE_ANYTYPECLASS = "anytypeclass";
   }
}
