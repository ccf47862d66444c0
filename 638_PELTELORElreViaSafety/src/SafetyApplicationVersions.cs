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
      /// <summary>The network and its stack position of a flow variable at an offset of an instance.</summary>
      void GetNetworkAndStackPosition(long lOffset, string stInstance, out int iNetworkIx, out int iStackPosition);

      /// <summary>Takes the values of a flow control cycle.</summary>
      void UpdateFlowValues();

      event MonitoringCycleCompletedEventHandler CycleCompleted;

      event MonitoringCycleCompletedEventHandler FlowCycleCompleted;
   }

   [ReleasedInterface]
   public interface ISafetyApplicationObject4 : ISafetyApplicationObject3
   {
   }
}
