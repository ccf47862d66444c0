/*
 * Decides whether a scope modifier may be used with a base scope at a given code level. The level
 * check runs first and is the only one that sets a message key. A scope check failure returns only
 * an Encode value with a null key. Unexpected enum values throw InternalLogicErrorException.
 */
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{
  [ConditionalActivateMessagesAttribute("AP.Safety")]
  static internal class RestrictModifiers
  {

    internal static bool IsScopeModifierAllowed(ScopeBase bc, ScopeModifier mod, SafetyCodeLevel level, out string errkeyModXScopeY, out Encode encErr)
    {
      encErr = Encode.UnproduceableScopeCombinationV21xV22xV25xV27;
      errkeyModXScopeY = null;
      // For example, VAR_INPUT with IOIN fails here at Basic level with a key, but at Implicit
      // level it passes and then fails the scope check with a null key.
      if (!MyLevelAllowsModifier(mod, level, out errkeyModXScopeY))
        return false;
      if (!MyScopeAllowsModifier(bc, mod, out encErr))
        return false;
      return true;
    }

    static private bool MyScopeAllowsModifier(ScopeBase basescope, ScopeModifier mod, out Encode encErr)
    {
      encErr = Encode.UnproduceableScopeCombinationV21xV22xV25xV27;
      // Global scopes accept all six listed modifiers and throw on any other. External accepts
      // NORMAL, CONSTANT and SYSONLY. In-out accepts only SYSONLY. Input and output accept NORMAL
      // and SYSONLY. VAR and VAR_STATIC accept every modifier except SYSONLY. Sub-variables accept
      // any modifier.
      switch (basescope)
      {
        case ScopeBase.VAR_GLOBAL:
        case ScopeBase.VAR_GLOBAL_OUTSIGN:
          switch (mod)
          {
            case ScopeModifier.NORMAL:
            case ScopeModifier.CONSTANT:
            case ScopeModifier.IOIN:
            case ScopeModifier.IOOUT:
            case ScopeModifier.IOAPI:
            case ScopeModifier.SYSONLY:
              return true;
            default:
              throw new InternalLogicErrorException(CodesClass.Scopes);
          }
        case ScopeBase.VAR_EXTERNAL:
          switch (mod)
          {
            case ScopeModifier.NORMAL:
            case ScopeModifier.CONSTANT:
            case ScopeModifier.SYSONLY:
              return true;
            default: 
              return false;
          }
        case ScopeBase.VAR_IN_OUT:
          return mod == ScopeModifier.SYSONLY;
          
        case ScopeBase.VAR_INPUT:
        case ScopeBase.VAR_OUTPUT:
          switch (mod)
          {
            case ScopeModifier.NORMAL:
            case ScopeModifier.SYSONLY:
              return true;
            default: 
              return false;
          }
        case ScopeBase.VAR_STATIC:
        case ScopeBase.VAR:
          switch (mod)
          {
            case ScopeModifier.NORMAL:
            case ScopeModifier.CONSTANT:
            case ScopeModifier.IOIN:
            case ScopeModifier.IOOUT:
            case ScopeModifier.IOAPI:
              return true;
            default: 
              return false;
          }
        case ScopeBase.VAR_SUB:
          return true;
      }
      throw new InternalLogicErrorException(CodesClass.Scopes);
    }
    static private bool MyLevelAllowsModifier(ScopeModifier mod, SafetyCodeLevel level, out string errkeyModX)
    {
      errkeyModX = null;
      // SYSONLY and the IO modifiers are allowed only at Implicit or External level. NORMAL and
      // CONSTANT pass at any level without the level being examined.
      switch (mod)
      {
        case ScopeModifier.SYSONLY:
          switch (level)
          {
            case SafetyCodeLevel.Basic:
            case SafetyCodeLevel.Extended:
              errkeyModX = "V10b_V11_V12_V13_V17_V25_V27_ScopeXNotAllowedHere";
              return false;
            case SafetyCodeLevel.Implicit:
            case SafetyCodeLevel.External:
              return true;
            default:
              throw new InternalLogicErrorException(CodesClass.ObjectProperties);
          }
        case ScopeModifier.IOIN:
        case ScopeModifier.IOOUT:
        case ScopeModifier.IOAPI:
          switch (level)
          {
            case SafetyCodeLevel.Basic:
            case SafetyCodeLevel.Extended:
              errkeyModX = "V10b_V11_V12_V13_V17_V25_V27_ScopeXNotAllowedHere";
              return false;
            case SafetyCodeLevel.Implicit:
            case SafetyCodeLevel.External:
              return true;
            default:
              throw new InternalLogicErrorException(CodesClass.ObjectProperties);
          }
        case ScopeModifier.NORMAL:
        case ScopeModifier.CONSTANT:
          return true;
      }
      // Reached only by a modifier value that no case lists.
      throw new InternalLogicErrorException(CodesClass.Scopes);
    }
  }
}
