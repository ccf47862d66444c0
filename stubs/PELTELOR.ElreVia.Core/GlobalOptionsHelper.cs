// Stand-in for the platform's global options helper that the EtherCAT editor (035) asks for the literal
// converter of the user's display option; the stand-in keeps no such option and hands out the plain
// (decimal) converter of the language model manager.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
   public static class GlobalOptionsHelper
   {
      public static IConverterToIEC GetCurrentConverterToIEC()
      {
         return (IConverterToIEC)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager14>().GetConverterToIEC(true, true, DisplayMode.Decimal);
      }
   }
}
