using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
   internal abstract class SmartCodingOptionsHelper
   {
      /// <summary>
      /// Gets a flag if the AutoCrossRef feature is enabled. If no value is stored then the feature is enabled.
      /// </summary>
      public static bool EnableAutoCrossRef
      {
         get
         {
            //if EnableAutoCrossRef is not set then the feature is enabled by default
            return !OptionKey.HasValue(ENABLE_AUTOCROSSREF, typeof(bool)) || (bool)OptionKey[ENABLE_AUTOCROSSREF];
         }
      }

      /// <summary>
      /// Sub-key under the current user's settings root that holds this plug-in's options; the GUID
      /// string must stay unchanged or stored values are no longer found.
      /// </summary>
      private static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";
      private static readonly string ENABLE_AUTOCROSSREF = "EnableAutoCrossRef";

      /// <summary>
      /// Opens the sub-key on every access, so each read sees the currently stored option values.
      /// </summary>
      private static IOptionKey OptionKey
      {
         get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrUsrSettings).CreateSubKey(SUB_KEY); }
      }
   }
}
