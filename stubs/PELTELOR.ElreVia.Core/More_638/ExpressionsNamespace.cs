// Stand-in for the platform's expression namespace PELTELOR.ElreVia.Core.Expressions, which the safety
// contracts (638) name only in using lines: an empty placeholder so the namespace exists.
namespace PELTELOR.ElreVia.Core.Expressions
{
   internal static class NamespacePlaceholder
   {
   }
}
