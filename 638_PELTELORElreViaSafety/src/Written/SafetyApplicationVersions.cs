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

      /// <summary>The binary path of a symbolic path in the application's code.</summary>
      int[] GetBinaryInstancePath(string stSymbolicPath);

      /// <summary>The code parts of the application as they are downloaded, by their index.</summary>
      System.Collections.Generic.Dictionary<int, byte[]> GetDownloadInfo();

      /// <summary>Takes the values of a monitoring cycle.</summary>
      void UpdateMonitoredValues(ulong ulCurrentCycle);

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
