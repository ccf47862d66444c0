/*
 * Decides whether a base scope may be declared in an object of a given type at a given code level.
 * The object-type test and the level test both have to pass, and the level test only runs if the
 * object test passed. For VAR_STATIC and VAR_GLOBAL_OUTSIGN the key is null, so only an Encode
 * value is returned. Task, App, Mapping and Config objects count as implicit code.
 */
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{
  [ConditionalActivateMessagesAttribute("AP.Safety")]
  static internal class RestrictScopes
  {
    internal static bool IsBaseScopeAllowed(ScopeBase bs, SafetyObjectType otype, SafetyCodeLevel levelDeclcontext, out string errkeyScopeX, out Encode encErr)
    {
      // Short-circuit: when the object test fails, its outputs are kept; otherwise the level test
      // overwrites both out values.
      return (MyScopeAllowedByObject(bs, otype, out errkeyScopeX, out encErr) &&
              MyScopeAllowedByLevel(bs, levelDeclcontext, out errkeyScopeX, out encErr)
             );
    }
    /// <summary>
    /// GVL, Program and FunctionBlock are the non-implicit object types; any other value throws.
    /// </summary>
    private static bool MyIsImplicitCode(SafetyObjectType otype)
    {
      switch (otype)
      {
        case SafetyObjectType.Task:
        case SafetyObjectType.App:
        case SafetyObjectType.Mapping:
        case SafetyObjectType.Config:
          return true;
        case SafetyObjectType.GVL:
        case SafetyObjectType.Program:
        case SafetyObjectType.FunctionBlock:
          return false;
      }
      throw new InternalLogicErrorException(CodesClass.ObjectProperties);
    }
    private static bool MyScopeAllowedByObject(ScopeBase bs, SafetyObjectType otype, out string errkeyScopeX, out Encode encErr)
    {
      errkeyScopeX = "V10b_V11_V12_V13_V17_V25_V27_ScopeXNotAllowedHere";
      encErr = Encode.UnproduceableUserScopeV19;
      // Parameters are allowed only in function blocks, VAR in function blocks and programs,
      // external in programs and implicit code, and global in GVLs and implicit code. Static and
      // global-outsign are allowed only in implicit code. Sub-variables are allowed anywhere.
      switch (bs)
      {
        case ScopeBase.VAR_INPUT:
        case ScopeBase.VAR_OUTPUT:
        case ScopeBase.VAR_IN_OUT:
          return otype == SafetyObjectType.FunctionBlock;

        case ScopeBase.VAR:
          return otype == SafetyObjectType.FunctionBlock || otype == SafetyObjectType.Program;

        case ScopeBase.VAR_EXTERNAL:
          return otype == SafetyObjectType.Program || MyIsImplicitCode(otype);

        case ScopeBase.VAR_GLOBAL:
          return otype == SafetyObjectType.GVL || MyIsImplicitCode(otype);

        case ScopeBase.VAR_GLOBAL_OUTSIGN:
          errkeyScopeX = null;
          encErr = Encode.UnproduceableUserScopeV19;
          return MyIsImplicitCode(otype);
 
        case ScopeBase.VAR_STATIC:
          errkeyScopeX = null;
          encErr = Encode.UnproduceableUserScopeV19;
          return MyIsImplicitCode(otype);

        case ScopeBase.VAR_SUB:
          return true;
      }
      throw new InternalLogicErrorException(CodesClass.Scopes);
    }
    private static bool MyScopeAllowedByLevel(ScopeBase basescope, SafetyCodeLevel level, out string errkeyScopeX, out Encode encErr)
    {
      errkeyScopeX = "V10b_V11_V12_V13_V17_V25_V27_ScopeXNotAllowedHere";
      encErr = Encode.UnproduceableUserScopeV19;
      // In-out is refused at Basic and Extended level. Static and global-outsign need Implicit
      // level, so a VAR_STATIC in a Task passes at Implicit level and fails at External level with
      // a null key. Every other listed scope passes at any level.
      switch (basescope)
      {
        case ScopeBase.VAR_IN_OUT:
          return (level != SafetyCodeLevel.Basic && level != SafetyCodeLevel.Extended);
        case ScopeBase.VAR_STATIC:
        case ScopeBase.VAR_GLOBAL_OUTSIGN:
          errkeyScopeX = null;
          encErr = Encode.UnproduceableUserScopeV19;
          return level == SafetyCodeLevel.Implicit; 
        case ScopeBase.VAR_EXTERNAL:
        case ScopeBase.VAR:
        case ScopeBase.VAR_INPUT:
        case ScopeBase.VAR_OUTPUT:
        case ScopeBase.VAR_SUB:
        case ScopeBase.VAR_GLOBAL:
          return true;
      }  
      throw new InternalLogicErrorException(CodesClass.Scopes);
    }
  }
}
