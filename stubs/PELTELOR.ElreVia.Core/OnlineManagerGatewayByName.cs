// Stand-in for the host's online manager member the HMI project wizard (504) calls on the manager it is given: a
// gateway by its name, handed on to the gateway configuration's own lookup (IOnlineManager3), as GetGateways is.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
   public static class OnlineManagerGatewayByName
   {
      /// <summary>The gateway of that name; null where the manager has no gateway configuration or no gateway of the name.</summary>
      public static IGateway GetGateway(this IOnlineManager manager, string stGatewayName)
      {
         return (manager as IOnlineManager3)?.GetGateway(stGatewayName);
      }
   }
}
