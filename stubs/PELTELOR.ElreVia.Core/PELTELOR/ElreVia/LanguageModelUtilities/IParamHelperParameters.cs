// Stand-in for the IDE platform (the host, not rebuilt): the parameter helper's look-ups that the trace
// configuration dialogs (663's record and variable settings) ask for: whether a parameter location exists and its
// type. A helper of this version implements IParamHelperParameters; the extensions hand the call on to it.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using PELTELOR.ElreVia.Core.Components;
   using PELTELOR.ElreVia.Core.LanguageModel;

   [ReleasedInterface]
   public interface IParamHelperParameters : IParamHelper
   {
      /// <summary>Whether the parameter location names a parameter of the device.</summary>
      bool ParameterExists(string stParamLoc);

      /// <summary>The type of the parameter at the location; null where there is none.</summary>
      IType GetParamType(string stParamLoc);
   }
}

namespace PELTELOR.ElreVia
{
   public static class ParamHelperParameters
   {
      public static bool ParameterExists(this PELTELOR.ElreVia.LanguageModelUtilities.IParamHelper helper, string stParamLoc)
      {
         return ((PELTELOR.ElreVia.LanguageModelUtilities.IParamHelperParameters)helper).ParameterExists(stParamLoc);
      }

      public static PELTELOR.ElreVia.Core.LanguageModel.IType GetParamType(this PELTELOR.ElreVia.LanguageModelUtilities.IParamHelper helper, string stParamLoc)
      {
         return ((PELTELOR.ElreVia.LanguageModelUtilities.IParamHelperParameters)helper).GetParamType(stParamLoc);
      }
   }
}
