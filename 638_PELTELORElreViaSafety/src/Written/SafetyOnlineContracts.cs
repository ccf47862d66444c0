// Written: the safety online contracts that the safety online part (641) implements and the safety NWL
// editor (640) reads, in no part. Only the members that callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety
{
   /// <summary>The safety controller's online device (641's SafetyOnlineDevice).</summary>
   [ReleasedInterface]
   public interface ISafetyOnlineDevice
   {
   }

   /// <summary>The safety controller's online application (641's SafetyOnlineApplication).</summary>
   [ReleasedInterface]
   public interface ISafetyOnlineApplication
   {
   }

   /// <summary>The "safety online" controller component: renames a safety device (641's SafetyOnlineController).</summary>
   [ReleasedInterface]
   public interface ISafetyOnlineController
   {
   }

   /// <summary>Second version of the safety online controller.</summary>
   [ReleasedInterface]
   public interface ISafetyOnlineController2 : ISafetyOnlineController
   {
   }

   /// <summary>The flow value of a monitored safety variable, set as the monitoring expression's flow tag.</summary>
   [ReleasedInterface]
   public interface ISafetyFlowTag
   {
   }
}
