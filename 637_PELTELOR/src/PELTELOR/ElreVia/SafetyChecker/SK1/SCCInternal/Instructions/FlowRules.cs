using System;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using IDBC = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis.IDetailsBearerContainer;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
  /// <summary>Klasse für zulässige Datenflüsse von Operanden</summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal static class FlowRules
  {
    internal static bool IsValueAssignableTo(TypeClass tcSrc, TypeClass tcTgt)
    {
      // Unresolved types must be filtered out by the caller; reaching here with one is a checker
      // bug.
      if (tcSrc == TypeClass.UnresolvedVarRef || tcTgt == TypeClass.UnresolvedVarRef)
        throw new InternalLogicErrorException();

      // User-defined types are never assignable by value, not even to the same user-defined type.
      if (tcSrc == TypeClass.UserdefType || tcTgt == TypeClass.UserdefType)
        return false;
      
      if (tcSrc == tcTgt)
        return true;

      // A safety-typed source may flow into its standard counterpart, e.g. a safe INT into INT;
      // the reverse is not covered by this rule.
      if (Typeclasses.ToStandard(tcSrc) == tcTgt)
        return true;

      // INT widens to DINT unless this would move non-safe data into a safe target: a safe INT
      // goes to DINT or its safe form, a plain INT goes only to plain DINT.
      if ((Typeclasses.ToStandard(tcSrc) == TypeClass.INT) && (Typeclasses.ToStandard(tcTgt) == TypeClass.DINT) && (Typeclasses.IsSafe(tcSrc) || !Typeclasses.IsSafe(tcTgt)))
        return true;
      
      return false;
    }//internal static bool IsValueAssignableTo(TypeClass tcSrc, TypeClass tcTgt)

    //---------------------------------------------------------------------------

    /// <summary>Return whether the operand has the same type as the target declaration; false if only one of them is elementary</summary>
    internal static bool IsReferenceTypeMatch(IOperand opSrc, AbstractDeclarationProvider dproTgt)
    {
      if (opSrc.OpReported)//operand invalid
        throw new ArgumentOutOfRangeException("opSrc");
      if (!opSrc.IsReferenceToVar)//bad function parameter? counts as internal error
        throw new ArgumentOutOfRangeException("opSrc");

      // IsReferenceToVar was checked above, so the cast should always succeed.
      VarOperand vopSrc = opSrc as VarOperand;
      if (vopSrc == null)//can't happen -- if is ref to var is set then is VarOperand
        throw new InternalLogicErrorException();

      if (vopSrc.PIsElementary && dproTgt.PIsElementary)
        return vopSrc.PTypeclass == dproTgt.PTypeclass;

      // With two non-elementary sides there is no type comparison available, so it is treated as
      // an internal error.
      if (!vopSrc.PIsElementary && !dproTgt.PIsElementary)//can't decide unknown
        throw new InternalLogicErrorException();

      //elementary versus non-elementary counts as type mismatch
      return false;
    }// internal static bool IsReferenceTypeMatch(IOperand opSrc, AbstractDeclarationProvider dproTgt)

    //---------------------------------------------------------------------------
    

    /// <summary>Ask typeclass to result from AND with both</summary>
    internal static TypeClass PlcopenConfirmationAnd(TypeClass tc1, TypeClass tc2)
    {
      // A safe operand dominates AND, so if tc1 is safe it is returned even when tc2 is also safe;
      // tc1 comes back only when neither is safe.
      if (Typeclasses.IsSafe(tc1))
        return tc1;
      
      if (Typeclasses.IsSafe(tc2))
        return tc2;
      
      return tc1;
    }//internal static TypeClass PlcopenConfirmationAnd(TypeClass tc1, TypeClass tc2)

    //---------------------------------------------------------------------------

    /// <summary>Ask common typeclass to result for binary operations</summary>
    internal static bool GetCommonInputType(IOperand opSrc1, IOperand opSrc2, out TypeClass tcCommon)
    {
      TypeClass tc1 = opSrc1.PTypeclass;
      TypeClass tc2 = opSrc2.PTypeclass;

      if (tc1 == tc2)
      {
        tcCommon = tc1;
        return true;
      }
      else if (IsValueAssignableTo(tc1, tc2))
      {
        tcCommon = tc2;
        return true;
      }
      else if (IsValueAssignableTo(tc2, tc1))
      {
        tcCommon = tc1;
        return true;
      }
      else if (IsValueAssignableTo(tc2, TypeClass.DINT) && IsValueAssignableTo(tc1, TypeClass.DINT))
      {
        //int/dint mix is typed to dint
        tcCommon = TypeClass.DINT;
        return true;
      }
      else if (!opSrc1.OpReported && opSrc2.OpReported)
      {
        //op2 already reported
        tcCommon = Typeclasses.SafetyGeneric(tc2, tc1);
        return true;
      }
      else if (opSrc1.OpReported && !opSrc2.OpReported)
      {
        //op1 already reported
        tcCommon = Typeclasses.SafetyGeneric(tc1, tc2);
        return true;
      }
      else if (opSrc1.OpReported && opSrc2.OpReported)
      {
        tcCommon = Typeclasses.SafetyGeneric(tc2, tc1);
        return true;
      }
      else
      {
        // A genuine mismatch: tcCommon still gets a usable type, but false tells the caller to
        // report it.
        tcCommon = Typeclasses.SafetyGeneric(tc2, tc1);
      }

      return false;
    }//internal static bool GetCommonInputType(IOperand opSrc1, IOperand opSrc2, out TypeClass tcCommon)
  }//internal static class FlowRules
}
