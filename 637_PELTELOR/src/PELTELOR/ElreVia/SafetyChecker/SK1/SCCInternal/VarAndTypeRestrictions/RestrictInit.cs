/*
 * Static rules for initial values: one check tells whether a declaration scope may carry an
 * initial value, and the other tells whether it may omit one. Each returns a bool and a message
 * key, and an unlisted scope throws InternalLogicErrorException.
 */
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{
  [ConditionalActivateMessagesAttribute("AP.Safety")]
  static internal class RestrictInit
  {
    internal static bool ScopeAllowsInit(ScopeBase scopeDecl, ScopeBase scopeDefn, out string errkeyVarX, out Encode encErr)
    {
      // Preset so the out value is set on every return path; only the VAR_SUB case relies on it.
      encErr = Encode.ImplicitDeclLMMStructInitXOnlyInput; // avoid CompilerWarning: use non-fatal code
      switch (scopeDecl)
      {
        case ScopeBase.VAR_STATIC:
        case ScopeBase.VAR:
        case ScopeBase.VAR_INPUT:
        case ScopeBase.VAR_OUTPUT:
        case ScopeBase.VAR_GLOBAL:
        case ScopeBase.VAR_GLOBAL_OUTSIGN:
          errkeyVarX = null;
          return true;
        case ScopeBase.VAR_SUB:
          errkeyVarX = null;
          encErr = Encode.ImplicitDeclLMMStructInitXOnlyInput;
          // A sub-variable may be initialized only when its defining scope is VAR_INPUT.
          return scopeDefn == ScopeBase.VAR_INPUT;
        case ScopeBase.VAR_IN_OUT:
          errkeyVarX = "V62b_NoInitialForInOutX";
          return false;
        case ScopeBase.VAR_EXTERNAL:
          errkeyVarX = "V62a_iec_LMMNoInitialForExternalX";
          return false;
      }
      throw new InternalLogicErrorException(CodesClass.Scopes);
    }
    internal static bool ScopeAllowsNoInit(FullScope scope, out string errkeyVarX)
    {
      errkeyVarX = null;
      // External, in-out and sub scopes may omit the initial value; all other listed scopes
      // require one. VAR_SUB appears in both checks, so its initial value is optional, and allowed
      // only for an input definition.
      switch (scope.BaseScope)
      {
        case ScopeBase.VAR_EXTERNAL:
        case ScopeBase.VAR_IN_OUT:
        case ScopeBase.VAR_SUB:
          return true;
        case ScopeBase.VAR_STATIC:
        case ScopeBase.VAR:
        case ScopeBase.VAR_INPUT:
        case ScopeBase.VAR_OUTPUT:
        case ScopeBase.VAR_GLOBAL:
        case ScopeBase.VAR_GLOBAL_OUTSIGN:
          errkeyVarX = "V61_I14_NoInitialValueForX";
          return false;
      }
      throw new InternalLogicErrorException(CodesClass.Scopes);
    }
  }
}
