// Stand-in for the IDE platform (the host, not rebuilt): the display path of a parameter location, which the
// host's parameter helper gives (the trace element's code generation of the visual object (666), the trace element's
// editors (663) and the trace call (670) show a parameter location by it). A helper of this version implements
// IParamHelperVisibleName; the extension hands the call on to it.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using PELTELOR.ElreVia.Core.Components;

   [ReleasedInterface]
   public interface IParamHelperVisibleName : IParamHelper
   {
      /// <summary>The display path of the parameter location (its flag is false at every caller).</summary>
      string VisibleName(string stParamLoc, bool bFlag);
   }
}

namespace PELTELOR.ElreVia
{
   public static class ParamHelperVisibleName
   {
      /// <summary>The display path of a parameter location, through a helper of the version that gives it.</summary>
      public static string VisibleName(this PELTELOR.ElreVia.LanguageModelUtilities.IParamHelper helper, string stParamLoc, bool bFlag)
      {
         return ((PELTELOR.ElreVia.LanguageModelUtilities.IParamHelperVisibleName)helper).VisibleName(stParamLoc, bFlag);
      }
   }
}
