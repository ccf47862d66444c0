// Stand-in for the transition object's contracts (namespace PELTELOR.ElreVia.TransitionObject): the transition object
// plug-in is in no part. The monitoring type of a transition, as the SFC object's ICommonHelper (358) names it.
namespace PELTELOR.ElreVia.TransitionObject
{
   /// <summary>How a transition object is monitored; no part gives its values.</summary>
   public enum TransitionMonitoringType
   {
   }
}
