/*
 * Keeps a set of implicit variables, each stored under a name generated from an action name, a
 * major id and a minor index, and adds each name at most once. The naming scheme depends on the
 * compiler version reported by CompilerVersionMgr, so the overloads taking the three parts run the
 * same version checks whenever they look up, add or test a name. Failed lookups return null, or an
 * empty string from GetName.
 */
using PELTELOR.ElreVia.Utilities;
using static _3S.ElreVia.SafetyEditor.APEnvironment;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    public class ImplicitVariablesList
    {
        /// <summary>
        /// Keyed by the generated name, which is also the variable's own Name.
        /// </summary>
        private LDictionary<string, ImplicitVariable> _implVariables = new LDictionary<string, ImplicitVariable>();

        public ImplicitVariablesList()
        {
        }

        public LList<ImplicitVariable> List
        {
            get
            {
                // Each call builds a new list from the current values.
                LList<ImplicitVariable> list = new LList<ImplicitVariable>();
                list.AddRange(_implVariables.Values);
                return list;
            }
        }

        public string Add(string stActionName, long lIdMajor, int iIndex)
        {
            string stImplVarName = GetImplicitVariableName(stActionName, lIdMajor, iIndex);
            // A repeated name keeps the existing entry, and the same name is still returned to the
            // caller.
            if (!_implVariables.ContainsKey(stImplVarName))
            {
                _implVariables.Add(stImplVarName, new ImplicitVariable(stImplVarName));
            }
            return stImplVarName;
        }

        public void RemoveAll()
        {
            _implVariables.Clear();
        }

        public ImplicitVariable GetVar(string stImplVarName)
        {
            ImplicitVariable impVar;

            if (!_implVariables.TryGetValue(stImplVarName, out impVar))
                return null;
            return impVar;
        }

        public ImplicitVariable GetVar(string stActionName, long lIdMajor, int nIdMinor)
        {
            ImplicitVariable impVar;
            string stImplVarName = GetImplicitVariableName(stActionName, lIdMajor, nIdMinor);

            if (!_implVariables.TryGetValue(stImplVarName, out impVar))
                return null;
            return impVar;
        }

        public string GetName(string stImplVarName)
        {
            ImplicitVariable impVar = GetVar(stImplVarName);
            // A missing variable yields an empty string, not null.
            return impVar == null ? string.Empty : impVar.Name;
        }


        public string GetName(string stActionName, long lIdMajor, int nIdMinor)
        {
            ImplicitVariable impVar = GetVar(stActionName, lIdMajor, nIdMinor);
            return impVar == null ? string.Empty : impVar.Name;
        }

        public bool Contains(string stImplVarName)
        {
            return _implVariables.ContainsKey(stImplVarName);
        }

        public bool Contains(string stActionName, long lIdMajor, int nIdMinor)
        {
            return _implVariables.ContainsKey(GetImplicitVariableName(stActionName, lIdMajor, nIdMinor));
        }

        private string GetImplicitVariableName(string stActionName, long lIdMajor, int nIdMinor)
        {
            string stVarName = stActionName;
            // A null action name becomes an empty prefix with no underscores added.
            if (stVarName != null)
            {
                if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
                {
                    stVarName = "__" + stVarName;
                }
                else
                {
                    stVarName = stVarName + "__";
                }
            }
            else
                stVarName = string.Empty;
            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
                return nIdMinor == 0 ? string.Format("{0}__ImpVar{1}", stVarName, lIdMajor) : string.Format("{0}__ImpVar{1}", stVarName, lIdMajor) + "_" + nIdMinor.ToString();
            else
                return nIdMinor == 0 ? string.Format("{0}ImpVar__{1}", stVarName, lIdMajor) : string.Format("{0}ImpVar__{1}", stVarName, lIdMajor) + "_" + nIdMinor.ToString();
        }
    }
}
