/*
 * Keeps the implicit variables of one action in a dictionary keyed by a generated name, and builds
 * that name from a prefix taken from the action name plus a marker and id that depend on the kind
 * of variable. Each public Add method turns its ids into a name through a private helper that
 * calls the matching static builder with the stored action name, then passes that name to
 * AddVariable. AddVariable creates the variable only when the name is new and returns null
 * otherwise. Lookups recompute the same names, so a variable can be found from either its name or
 * its major and minor ids. The static builders are public, so other code can predict the names
 * without an instance.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.Safety.NWLImplementation
{
    public class ImplVarList
    {

        /// <summary>
        /// Keys are the full generated names, so two requests that produce the same string count as
        /// duplicates even if they came from different Add methods.
        /// </summary>
        private LDictionary<string, ImplicitVariable> _implVariables = new LDictionary<string, ImplicitVariable>();

        /// <summary>
        /// Prefixes every generated name; null or empty gives no prefix at all.
        /// </summary>
        private string _stActionName = string.Empty;

        public ImplVarList(string stActionName)
        {
            _stActionName = stActionName;
        }

        /// <summary>
        /// A new list is built on each call, so adding to or removing from it leaves the stored set
        /// unchanged, though the variables in it are the same objects.
        /// </summary>
        public LList<ImplicitVariable> List
        {
            get
            {
                LList<ImplicitVariable> allImplVars = new LList<ImplicitVariable>();

                allImplVars.AddRange(_implVariables.Values);

                return allImplVars;
            }
        }

        // return null, when variable with same lIdMajor and nIdMinor already exists
        // otherwise return new ImplicitVariable
        public ImplicitVariable Add(Int64 lIdMajor, int nIdMinor)
        {
            ImplicitVariable implVar = AddVariable(GetImplicitVariableName(lIdMajor, nIdMinor));

            return implVar;
        }

        // return null, when variable with same lIdMajor and nIdMinor already exists
        // otherwise return new ImplicitVariable
        public ImplicitVariable Add(Int64 lIdMajor, int nIdMinor, string stType)
        {
            ImplicitVariable implVar = AddVariable(GetImplicitVariableName(lIdMajor, nIdMinor), stType);

            return implVar;
        }


        // return null, when variable with same id already exists
        // otherwise return new ImplicitVariable
        public ImplicitVariable AddEn(long id)
        {
            // EN and ENENO variables are always created with type BOOL, whatever the caller needs.
            ImplicitVariable implVar = AddVariable(GetImpliciteEnVariableName(id), "BOOL");

            return implVar;
        }


        // return null, when variable with same id already exists
        // otherwise return new ImplicitVariable
        public ImplicitVariable AddEnEno(long id)
        {
            ImplicitVariable implVar = AddVariable(GetImpliciteEnEnoVariableName(id), "BOOL");

            return implVar;
        }

        // return null, when variable with same id already exists
        // otherwise return new ImplicitVariable
        public ImplicitVariable AddTrigger(long id, bool bRTrig)
        {
            // The flag picks both the name marker (__RT or __FT) and the type (R_TRIG or F_TRIG),
            // so both always match.
            ImplicitVariable implVar = AddVariable(GetImplicitTriggerVariableName(id, bRTrig), bRTrig ? "R_TRIG" : "F_TRIG");

            return implVar;
        }

        /// <summary>
        /// Unlike the id-only overload, this name always carries "_" plus the minor id, even when
        /// it is 0: id 42 gives "__RT42" there but "__RT42_0" here, so the two never collide.
        /// </summary>
        public ImplicitVariable AddTrigger(Int64 ldMajor, int nIdMinor, bool bRTrig)
        {
            ImplicitVariable implVar = AddVariable(GetImplicitTriggerVariableName(ldMajor, nIdMinor, bRTrig), bRTrig ? "R_TRIG" : "F_TRIG");

            return implVar;
        }


        public ImplicitVariable AddBranch(int varId)
        {
            // No type is passed, so branch variables get the "__LAZY" default type.
            ImplicitVariable implVar = AddVariable(GetImplicitBranchVariableName(varId));

            return implVar;
        }

        public ImplicitVariable AddLegacyBranch(string stVariable)
        {
            ImplicitVariable implVar = AddVariable(GetImplicitLegacyBranchVariableName(stVariable));

            return implVar;
        }

        public ImplicitVariable AddParallelBranch(long id, bool bInput)
        {
            ImplicitVariable implVar = AddVariable(GetImplicitParallelBranchVariableName(id, bInput), "BOOL");

            return implVar;
        }

        /// <summary>
        /// The name is stored exactly as given, with no action prefix, so it can match a generated
        /// name and then returns null.
        /// </summary>
        public ImplicitVariable AddVerbatim(string stVariable)
        {
            ImplicitVariable implVar = AddVariable(stVariable);

            return implVar;
        }

        /// <summary>
        /// Every Add method ends here; on a duplicate name the stored variable is left untouched
        /// and null is returned, so callers must treat null as "already present", not as a failure.
        /// </summary>
        private ImplicitVariable AddVariable(string stVarName, string stType = "__LAZY")
        {
            ImplicitVariable variable = null;


            if (!_implVariables.ContainsKey(stVarName))
            {
                variable = new ImplicitVariable(stVarName, stType);
                // mark variable as to be hidden
                variable.AddAttribute(new AttributeForImplicitVar("hide", null));

                _implVariables.Add(stVarName, variable);
            }

            return variable;
        }

        /// <summary>
        /// The action name is kept, so later adds produce the same names as before.
        /// </summary>
        public void RemoveAll()
        {
            _implVariables.Clear();
        }

        public ImplicitVariable GetVar(string stImplVarName)
        {
            ImplicitVariable var;

            // Returns null when the name is absent instead of throwing.
            return _implVariables.TryGetValue(stImplVarName, out var) ? var : null;
        }

        public ImplicitVariable GetVar(Int64 lIdMajor, int nIdMinor)
        {
            ImplicitVariable var;
            // The name is rebuilt with the same rule as Add(lIdMajor, nIdMinor), so only variables
            // added that way or with the same verbatim string are found.
            var stImplVarName = GetImplicitVariableName(lIdMajor, nIdMinor);

            return _implVariables.TryGetValue(stImplVarName, out var) ? var : null;
        }

        public string GetName(string stImplVarName)
        {
            ImplicitVariable var = GetVar(stImplVarName);

            // An unknown name yields an empty string, not null.
            return var == null ? string.Empty : var.Name;
        }

        public string GetName(Int64 lIdMajor, int nIdMinor)
        {
            ImplicitVariable var = GetVar(lIdMajor, nIdMinor);

            return var == null ? string.Empty : var.Name;
        }

        public bool Contains(string stImplVarName)
        {
            return _implVariables.ContainsKey(stImplVarName);
        }

        public bool Contains(Int64 lIdMajor, int nIdMinor)
        {
            return _implVariables.ContainsKey(GetImplicitVariableName(lIdMajor, nIdMinor));
        }

        /// <summary>
        /// Forwards the stored action name, so instance and static callers build identical names.
        /// </summary>
        private string GetImplicitVariableName(Int64 lIdMajor, int nIdMinor)
        {
            return GetImplicitVariableName(_stActionName, lIdMajor, nIdMinor);
        }

        private string GetImpliciteEnVariableName(long id)
        {
            return GetImpliciteEnVariableName(_stActionName, id);
        }

        private string GetImpliciteEnEnoVariableName(long id)
        {
            return GetImpliciteEnEnoVariableName(_stActionName, id);
        }

        private string GetImplicitTriggerVariableName(long id, bool bRTrig)
        {
            return GetImplicitTriggerVariableName(_stActionName, id, bRTrig);
        }

        private string GetImplicitTriggerVariableName(Int64 idMajor, int nIdMinor, bool bRTrig)
        {
            return GetImplicitTriggerVariableName(_stActionName, idMajor, nIdMinor, bRTrig);
        }

        private string GetImplicitBranchVariableName(int varId)
        {
            return GetImplicitBranchVariableName(_stActionName, varId);
        }

        private string GetImplicitLegacyBranchVariableName(string stVariable)
        {
            return GetImplicitLegacyBranchVariableName(_stActionName, stVariable);
        }

        private string GetImplicitParallelBranchVariableName(long id, bool bInput)
        {
            return GetImplicitParallelBranchVariableName(_stActionName, id, bInput);
        }

        public static string GetPrefix(string stActionName)
        {
            // "Act" gives "__Act"; null or "" gives "", so names then start with the marker, e.g.
            // "__ImpVar42".
            return string.IsNullOrEmpty(stActionName) ? string.Empty : "__" + stActionName;
        }


        public static string GetImplicitVariableName(string stActionName, Int64 lIdMajor, int nIdMinor)
        {
            var stPrefix = GetPrefix(stActionName);

            // Minor 0 is dropped: action "Act", major 42 gives "__Act__ImpVar42"; minor 3 gives
            // "__Act__ImpVar42_3".
            return nIdMinor == 0 ? string.Format("{0}__ImpVar{1}", stPrefix, lIdMajor) : string.Format("{0}__ImpVar{1}", stPrefix, lIdMajor) + "_" + nIdMinor.ToString();
        }



        public static string GetImpliciteEnEnoVariableName(string stActionName, long id)
        {
            return GetPrefix(stActionName) + "__ENENO" + id.ToString();
        }

        public static string GetImpliciteEnVariableName(string stActionName, long id)
        {
            return GetPrefix(stActionName) + "__EN" + id.ToString();
        }

        public static string GetImplicitTriggerVariableName(string stActionName, long id, bool bRTrig)
        {
            return GetPrefix(stActionName) + (bRTrig ? "__RT" : "__FT") + id.ToString();
        }

        public static string GetImplicitTriggerVariableName(string stActionName, Int64 idMajor, int nIdMinor, bool bRTrig)
        {
            return GetPrefix(stActionName) + (bRTrig ? "__RT" : "__FT") + idMajor.ToString() + "_" + nIdMinor.ToString();
        }

        public static string GetImplicitBranchVariableName(string stActionName, int varId)
        {
            return GetPrefix(stActionName) + "__B" + varId.ToString();
        }

        public static string GetImplicitLegacyBranchVariableName(string stActionName, string stVariable)
        {
            // Only one underscore is added: action "Act" and "x" give "__Act_x", and with no
            // action just "_x".
            return GetPrefix(stActionName) + "_" + stVariable;
        }

        public static string GetImplicitParallelBranchVariableName(string stActionName, long id, bool bInput)
        {
            // Id 7 gives "__P_IN7" for input and "__P_OUT7" otherwise, after the prefix.
            return GetPrefix(stActionName) + (bInput ? "__P_IN" : "__P_OUT") + id.ToString();
        }
    }
}
