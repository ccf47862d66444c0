// The safety checker's parameters as CheckerParams implements them and copies them from another set: the
// target's safety execution version, the warnings to give and the checker's limits.
namespace PELTELOR.ElreVia.Safety
{
   public interface ICheckerParams
   {
      uint TgtExecVersion { get; set; }
      bool WarnMissingObjectComments { get; set; }
      bool WarnObjectUseage { get; set; }
      bool WarnVarOrLabelUseage { get; set; }
      bool WarnOutCommented { get; set; }
      bool WarningsAsErrors { get; set; }
      int MaxNumSignificantCharacters { get; set; }
      int MaxNumUserDeclarations { get; set; }
      int MaxNumNetworks { get; set; }
      int MaxNumCalls { get; set; }
   }
}
