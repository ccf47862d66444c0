/*
 * Static checks on whether a function block instance may be declared in a given place: by the
 * types of the containing and instantiated objects, by the variable's scope and modifier, and by
 * the usage of the instantiated type. Each check returns a bool and puts a message key in an out
 * parameter for the caller to report. An unexpected enum value throws InternalLogicErrorException.
 * MayInstantiateAs produces the external and local declaration flags that UsageAllowsFbinstInAndAs
 * takes as input.
 */
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{
  [ConditionalActivateMessagesAttribute("AP.Safety")]
  internal static class RestrictFbinst
  {
    /// <summary>
    /// A Task context may only instantiate a Program, and any other context may only instantiate a
    /// FunctionBlock. For example, Task with FunctionBlock returns false with the task key and a
    /// null stWhat, while a Program instantiated outside a Task returns false with the Program
    /// phrase. Outside a Task the error key is set even when the result is true.
    /// </summary>
    internal static bool MayInstantiateObjectInObject(SafetyObjectType otypeContext, SafetyObjectType otypeType, out string errkeyObjXWhatY, out string stWhat)
    {
      errkeyObjXWhatY = stWhat = null; // avoid Compiler Warning
      if (otypeContext == SafetyObjectType.Task)
      {
        if (otypeType == SafetyObjectType.Program) 
          return true;
        errkeyObjXWhatY = "A45_TaskCallsNonProgramX";
        return false;
      }
      errkeyObjXWhatY = "L23_I01_YXUsedAsFbType";
      switch (otypeType)
      {
        case SafetyObjectType.App:
          stWhat = Phrases._application_;
          return false;
        case SafetyObjectType.Task:
          stWhat = Phrases._task_;
          return false;
        case SafetyObjectType.Config:
          stWhat = Phrases._protocolConfig_;
          return false;
        case SafetyObjectType.Mapping:
          stWhat = Phrases._logicalDevice_;
          return false;
        case SafetyObjectType.GVL:
          stWhat = Phrases._GVL_;
          return false;
        case SafetyObjectType.Program:
          stWhat = Phrases._Program;
          return false;
        case SafetyObjectType.FunctionBlock:
          return true; // by recursion to Fb to copy code
        default:
          throw new InternalLogicErrorException(CodesClass.ObjectTypes);
      }
    }

    internal static bool UserMustCallInstancesOnceOrNone(AbstractObjectProvider oproInstType) 
    {
      // A null provider gives false, which also keeps PObject from being dereferenced.
      return oproInstType != null && oproInstType.PObject.ObjectMetaInfo.Useage == SafetyUseage.IoapiOnly;
    }

    internal static bool ReadRequiresCallItsAggregate(DeclarationAttributes attr) 
    {
      string s;
      // True only if reading the value as a call output pin is not forbidden, a sub-aggregate
      // reference exists and its definition's modifier is not IOAPI; the null test comes before
      // PDefn is accessed.
      return (RestrictAccess.ReadableByScope(ReadType.CallOutPin, attr, out s) != Access.EForbidden &&
              attr.VarSubAggregateRef != null &&
              attr.VarSubAggregateRef.PDefn.Modifier != ScopeModifier.IOAPI);
    }

    internal static bool MayInstantiateAs(FullScope scopeVar, out string errkeyScopeXVarYTypeZ, out bool bDeclExternal, out bool bDeclLocal)
    {
      errkeyScopeXVarYTypeZ = null;
      bDeclExternal = false;
      bDeclLocal = false;
      // Input, output and sub scopes are rejected here, before the modifier is looked at; every
      // other scope goes on to the modifier check.
      switch (scopeVar.BaseScope)
      {
        case ScopeBase.VAR_INPUT:
        case ScopeBase.VAR_OUTPUT:
        case ScopeBase.VAR_SUB:
          errkeyScopeXVarYTypeZ = "V42_V43_ScopeXFBInstYNotAllowed";
          return false;
        case ScopeBase.VAR_STATIC:
        case ScopeBase.VAR:
          bDeclLocal = true;
          break;
        case ScopeBase.VAR_IN_OUT:
        case ScopeBase.VAR_GLOBAL:
        case ScopeBase.VAR_GLOBAL_OUTSIGN:
          break;
        case ScopeBase.VAR_EXTERNAL:
          bDeclExternal = true;
          break;
        default:
          throw new InternalLogicErrorException(CodesClass.Scopes);
      }
      // The modifier check overwrites the error key, but the flags set above are kept. For
      // example, VAR_EXTERNAL with CONSTANT returns false with bDeclExternal still true.
      return MyModifierAllowsAnyFbinst(scopeVar.Modifier, out errkeyScopeXVarYTypeZ);
    }

    private static bool MyModifierAllowsAnyFbinst(ScopeModifier mod, out string errkeyScopeXVarY)
    {
      errkeyScopeXVarY = null;
      switch (mod)
      {
        // CONSTANT, IOIN and IOOUT are rejected with the same key; NORMAL, IOAPI and SYSONLY are
        // accepted.
        case ScopeModifier.CONSTANT:
          errkeyScopeXVarY = "V42_V43_ScopeXFBInstYNotAllowed";
          return false;
        case ScopeModifier.IOIN:
        case ScopeModifier.IOOUT:
          errkeyScopeXVarY = "V42_V43_ScopeXFBInstYNotAllowed"; 
          return false;
        case ScopeModifier.NORMAL:
        case ScopeModifier.IOAPI:
        case ScopeModifier.SYSONLY:
          return true;
        default:
          throw new InternalLogicErrorException(CodesClass.Scopes);
      }
    }

    static internal bool UsageAllowsFbinstInAndAs(SafetyUseage usageContext, bool bDeclExternal, bool bDeclLocal, ScopeModifier modDecl, SafetyUseage usageType, out string errkeyObjX, out Encode encErr)
    {
      errkeyObjX = null;
      encErr = Encode.UnproduceableInternalFlagsCombination;
      // Dispatches on the usage of the instantiated type. NoCall is always rejected with only
      // encErr set. Unlimited is always accepted. Callonce needs a local declaration inside a
      // Callonce context. IoapiOnly is accepted as an external declaration, or otherwise only in
      // an IoapiOnly context with the IOAPI modifier.
      switch (usageType)
      {
        case SafetyUseage.NoCall:
          encErr = Encode.UnproduceableInternalFlagsCombination;
          return false;

        case SafetyUseage.Unlimited:
          return true;
       
        case SafetyUseage.Callonce:
          if (bDeclLocal)
          {
            errkeyObjX = "V45b_plcopen_CallonceFbXOnlyInCallonceContext";
            // For example, a Callonce block declared locally in an Unlimited context returns false
            // with the local-declaration key.
            return usageContext == SafetyUseage.Callonce;
          }
          errkeyObjX = "V45a_plcopen_CallonceFbXOnlyAsVar";
          return false;
        case SafetyUseage.IoapiOnly:
          if (bDeclExternal)
            return true;
          else
          {
            errkeyObjX = "V44_s3s_TypeXOnlyVarExternal";
            return usageContext == SafetyUseage.IoapiOnly && modDecl == ScopeModifier.IOAPI;
          }
      }
      // Reached only by a usage value that no case handles.
      throw new InternalLogicErrorException(CodesClass.ObjectTypes);
    }

  }
}
