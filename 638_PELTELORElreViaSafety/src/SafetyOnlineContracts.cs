// The safety online contracts, declared by no part: written from their implementers in 641 (its online device,
// application and controller, the flow tag whose value 640's adapter shows, and the keys of the tags). Only the members that callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety
{
   [ReleasedInterface]
   public interface ISafetyOnlineDevice
   {
   }

   [ReleasedInterface]
   public interface ISafetyOnlineApplication
   {
   }

   [ReleasedInterface]
   public interface ISafetyOnlineController
   {
   }

   [ReleasedInterface]
   public interface ISafetyOnlineController2 : ISafetyOnlineController
   {
   }

   /// <summary>The value of a flow variable that a flow control cycle gave.</summary>
   [ReleasedInterface]
   public interface ISafetyFlowTag
   {
      object Value { get; }
   }

   /// <summary>The keys under which the safety online application and the NWL editor keep a monitored expression's
   /// values.</summary>
   public static class AppCommon
   {
      public static readonly string MONITORINGVALUETAG = "SafetyMonitoringValueTag";
      public static readonly string FLOWVALUETAG = "SafetyFlowValueTag";
   }
}
