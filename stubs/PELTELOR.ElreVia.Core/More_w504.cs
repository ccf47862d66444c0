// Stand-in for the host's online manager member the HMI project wizard (504) calls: a gateway by its name.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
   public static class OnlineManagerGatewayByName_w504
   {
      /// <summary>The gateway of the host's gateway list of that name (case-insensitive); null where none has it.</summary>
      public static IGateway GetGateway(this IOnlineManager manager, string stGatewayName)
      {
         return manager.GetGateways()
            .FirstOrDefault(gateway => string.Equals(gateway.Name, stGatewayName, StringComparison.OrdinalIgnoreCase));
      }
   }
}
