/*
 * Declares subset checks for numeric, time, word and byte or dword variables. Each check returns a
 * string, and most take a flag for a constant definition, IO placement or a constant input
 * assignment.
 */
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal;


namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas
{
    [ConditionalActivateMessages("AP.Safety")]
    internal interface ISubsetVarTypes
    {
        string ChkNumericVarNonsubDecl(bool bConstDefn);

        /// <summary>
        /// The forbidden-scope checks for time and word variables are parameterless properties,
        /// while the other checks are methods.
        /// </summary>
        string ChkTimeVarForbiddenScope { get; }
        string ChkTimeVarGlobalAtIO();
        string ChkTimeVarGlobalNonIO(bool bConstDefn);
        string ChkTimeVarLocal(bool bConstDefn);
        string ChkTimeVarAccessOutput(bool bConstDefn);
        string ChkTimeVarAccessInput(bool bAssignConst);

        string ChkWordVarForbiddenScope { get; }
        string ChkWordVarGlobalAtIO(bool bAtOut);
        string ChkWordVarGlobalNonIO(bool bConstDefn);
        string ChkWordVarLocal(bool bConstDefn);
        string ChkWordVarOwnInput();
        string ChkWordVarAccessInput();

        string ChkByteDwordVarNonsubDecl(bool bAtIO);
        string ChkByteDwordVarAccessSub();
        }
    }
