// The safety application object's interface versions, declared by no part: written from their callers (639's
// application object implements them; 640 and 641 call them), with only the members they call.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety
{
   [ReleasedInterface]
   public interface ISafetyApplicationObject2 : ISafetyApplicationObject
   {
   }

   [ReleasedInterface]
   public interface ISafetyApplicationObject3 : ISafetyApplicationObject2
   {
   }

   [ReleasedInterface]
   public interface ISafetyApplicationObject4 : ISafetyApplicationObject3
   {
   }
}
