// Stand-in for the IDE platform host (not rebuilt): the language-model and online manager calls in the
// form the i5xx device family plug-in (part 617) makes them, handed on to the stand-in's interface
// versions that hold them. Called members only.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
   public static class LanguageModelManagerUpToDate
   {
      /// <summary>
      /// Whether the application's compiled code is up to date; bUpToDate tells the same. False where
      /// the manager cannot tell (a version without the check).
      /// </summary>
      public static bool IsUpToDate(this ILanguageModelManager12 manager, Guid guidApplication, out bool bUpToDate)
      {
         bUpToDate = manager is ILanguageModelManager30 manager30 && manager30.IsUpToDate(guidApplication);
         return bUpToDate;
      }
   }

   public static class OnlineManagerGatewayList
   {
      /// <summary>The gateways of the host's gateway configuration; none where the manager has no gateway list.</summary>
      public static IGateway[] GetGateways(this IOnlineManager manager)
      {
         return (manager as IOnlineManager3)?.GetGateways() ?? new IGateway[0];
      }
   }
}
