// Written: the safety flow tag contract, in no part, which the safety online part (641) implements and the safety NWL
// editor (640) reads.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety
{
   /// <summary>The flow value of a monitored safety variable, set as the monitoring expression's flow tag.</summary>
   [ReleasedInterface]
   public interface ISafetyFlowTag
   {
   }
}
