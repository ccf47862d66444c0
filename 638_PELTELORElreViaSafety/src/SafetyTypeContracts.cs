// Written from its callers (no part declares it): the mark of a safety data type, which the safety type provider's
// types carry and the safety NWL editor (640) asks for to paint an operand as safe.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Safety
{
   [ReleasedInterface]
   public interface ISafetyType : IType
   {
   }
}
