/*
 * Provides the type-restriction answers of the extended subset as one shared instance behind
 * Delta. Each check returns an error-message key, or null when the case is allowed. In this subset
 * only time variables are restricted: the forbidden-scope property always gives a key, and global
 * non-I/O time variables are rejected unless they are constant definitions. Every word, byte and
 * dword check returns null.
 */
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.StaticChecking;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using IDBC = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis.IDetailsBearerContainer;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas
{ 
  [ConditionalActivateMessages("AP.Safety")]
  internal class ExtendedVarTypes : ISubsetVarTypes
  {
    //---------------------------------------------------------------------------
    // Singleton pattern
    //---------------------------------------------------------------------------

    //-------------------------------
    private ExtendedVarTypes() : base()
    {
    } 

    //-------------------------------
    private static ISubsetVarTypes s_singleton = new ExtendedVarTypes();

    //-------------------------------
    public static ISubsetVarTypes Delta
    {
      // Returns the single instance created during type initialization; the private constructor
      // prevents others.
      get 
      {
        return s_singleton;
      }
    }//public static ISubsetVarTypes Delta

    //---------------------------------------------------------------------------
    // ISubsetVarTypes member implementation
    //---------------------------------------------------------------------------

    //-------------------------------
    public string ChkNumericVarNonsubDecl(bool bConstDefn)
    {
      return null;
    }//public string ChkNumericVarNonsubDecl(bool bConstDefn)

    //-------------------------------
    public string ChkTimeVarForbiddenScope
    {
      get 
      {
        // Always a key, so a time variable in a forbidden scope is rejected regardless of
        // arguments.
        return "V56_ext_TimeOnlyConstFbInOrInternal_XMustBeCIV";
      }
    }//public string ChkTimeVarForbiddenScope

    //-------------------------------
    public string ChkTimeVarGlobalAtIO()
    {
      return null;
    }//public string ChkTimeVarGlobalAtIO()

    //-------------------------------
    public string ChkTimeVarGlobalNonIO(bool bConstDefn)
    {
      // A constant definition passes with null; any other global non-I/O time variable gets the
      // same key as the forbidden scope.
      return bConstDefn ? null : "V56_ext_TimeOnlyConstFbInOrInternal_XMustBeCIV";
    }//public string ChkTimeVarGlobalNonIO(bool bConstDefn)

    //-------------------------------
    public string ChkTimeVarLocal(bool bConstDefn)
    {
      return null;
    }//public string ChkTimeVarLocal(bool bConstDefn)

    //-------------------------------
    public string ChkTimeVarAccessOutput(bool bConstDefn)
    {
      return null;
    }//public string ChkTimeVarAccessOutput(bool bConstDefn)

    //-------------------------------
    public string ChkTimeVarAccessInput(bool bAssignConst)
    {
      return null;
    }//public string ChkTimeVarAccessInput(bool bAssignConst)

    //-------------------------------
    public string ChkWordVarForbiddenScope
    {
      get 
      {
        // Null means word variables have no forbidden scope in this subset.
        return null;
      }
    }//public string ChkWordVarForbiddenScope

    //-------------------------------
    public string ChkWordVarGlobalAtIO(bool bAtOut)
    {
      return null;
    }//public string ChkWordVarGlobalAtIO(bool bAtOut)

    //-------------------------------
    public string ChkWordVarGlobalNonIO(bool bConstDefn)
    {
      return null;
    }//public string ChkWordVarGlobalNonIO(bool bConstDefn)

    //-------------------------------
    public string ChkWordVarLocal(bool bConstDefn)
    {
      return null;
    }//public string ChkWordVarLocal(bool bConstDefn)
    
    //-------------------------------
    public string ChkWordVarOwnInput()
    {
      return null;
    }//public string ChkWordVarOwnInput()

    //-------------------------------
    public string ChkWordVarAccessInput()
    {
      return null;
    }//public string ChkWordVarAccessInput()

    //-------------------------------
    public string ChkByteDwordVarNonsubDecl(bool bAtIO)
    {
      // Byte and dword declarations and sub-accesses are unrestricted here as well.
      return null;
    }//public string ChkByteDwordVarNonsubDecl(bool bAtIO)

    //-------------------------------
    public string ChkByteDwordVarAccessSub()
    {
      return null; 
    }//public string ChkByteDwordVarAccessSub()
  }//internal class ExtendedVarTypes : ISubsetVarTypes
}
