// Stand-in for the IDE platform host (not rebuilt): the host types that the task configuration interfaces (197) name.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
   /// <summary>
   /// The target settings of one device: values read by their path, with the default the caller
   /// gives where the device description sets no value.
   /// </summary>
   [ReleasedInterface]
   public partial interface ITargetSettings
   {
      bool GetBoolValue(string stPath, bool bDefault);
      int GetIntValue(string stPath, int nDefault);
      string GetStringValue(string stPath, string stDefault);
      /// <summary>The raw text of a CDATA setting; empty where the target sets none.</summary>
      string GetCDATAValue(string stPath);
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>
   /// An object that hands the compiler its declarations as a language model (XML text).
   /// </summary>
   [ReleasedInterface]
   public interface ILanguageModelProvider
   {
      string GetLanguageModel();
   }
}
