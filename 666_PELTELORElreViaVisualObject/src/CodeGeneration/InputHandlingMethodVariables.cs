// InputHandlingMethodVariables.cs

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Collects the variables and array declarations the input actions of a visualization need
    /// </summary>
    internal class InputHandlingMethodVariables
    {
        /// <summary>
        /// True once any action added through AddDefaultEditTypeInfo has the default type; a later
        /// action with a non-default type does not reset it.
        /// </summary>
        private bool _bVariableForEditTypeDefault;
        /// <summary>
        /// The variables exactly as each action returned them, before any merging of equal sets.
        /// </summary>
        private Dictionary<IInputAction, IVariableToDeclare[]> _action2Variables = new Dictionary<IInputAction, IVariableToDeclare[]>();
        private List<InputHandlingArrayDeclaration> _arrayDecls = new List<InputHandlingArrayDeclaration>();
        /// <summary>
        /// Merges equal variable sets, so identical sets from different actions can be declared
        /// only once.
        /// </summary>
        private CompactVarDeclInformation _compactInfo = new CompactVarDeclInformation();

        public InputHandlingMethodVariables()
        {
        }

        public bool NeedsVariableforEditTypeDefault
        {
            get { return _bVariableForEditTypeDefault; }
        }

        /// <summary>
        /// The action must not be null; its ActionTypeIsDefault is read directly.
        /// </summary>
        public void AddDefaultEditTypeInfo(IInputActionTypeDefault action)
        {
            _bVariableForEditTypeDefault |= action.ActionTypeIsDefault;
        }

        /// <summary>
        /// Prefers IInputActionHasDeclaration3, which also receives the project handle and owning
        /// object, and otherwise falls back to the element-only overload. Each action may be added
        /// only once: the assert checks this in debug builds, and Dictionary.Add throws on a
        /// duplicate.
        /// </summary>
        public void AddInputActionDeclarations(IInputActionHasDeclaration2 action, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
        {
            Debug.Assert(!_action2Variables.ContainsKey((IInputAction)action));

            IInputActionHasDeclaration3 action3 = action as IInputActionHasDeclaration3;
            IVariableToDeclare[] vars;
            if (action3 != null)
            {
                vars = action3.GetVariablesToDeclare(nProjectHandle, gdOwningObject, elem);
            }
            else
            {
                vars = action.GetVariablesToDeclare(elem);
            }

            // The set is merged into the compact information before being stored per action, and
            // CombineVariables skips a null set.
            _compactInfo.CombineVariables(vars);
            _action2Variables.Add((IInputAction)action, vars);
        }

        public void AddArrayDecl(InputHandlingArrayDeclaration decl)
        {
            if (decl == null)
            {
                throw new ArgumentNullException("decl");
            }
            _arrayDecls.Add(decl);
        }

        /// <summary>
        /// An action that was never added gets an empty array rather than an exception.
        /// </summary>
        public IVariableToDeclare[] GetVariablesToDeclare(IInputAction action)
        {
            IVariableToDeclare[] vars;
            if (!_action2Variables.TryGetValue(action, out vars))
            {
                vars = new IVariableToDeclare[0];
            }
            return vars;
        }

        /// <summary>
        /// With GE_V33_0_10 this returns one copy of each distinct variable set. Otherwise it
        /// concatenates every action's set, so equal sets appear once per action. Each read builds
        /// a new list.
        /// </summary>
        public ICollection<IVariableToDeclare> AllVariablesToDeclare
        {
            get
            {
                if (CompilerVersions.GE_V33_0_10)
                {
                    return _compactInfo.AllVariablesToDeclare;
                }

                List<IVariableToDeclare> result = new List<IVariableToDeclare>();
                foreach (IVariableToDeclare[] vars in _action2Variables.Values)
                {
                    result.AddRange(vars);
                }
                return result;
            }
        }

        /// <summary>
        /// Expects a variable taken from the deduplicated set and throws KeyNotFoundException for
        /// any other.
        /// </summary>
        public ICollection<IVariableToDeclare> GetAllEquivalentVariables(IVariableToDeclare varsAsDeclared)
        {
            return _compactInfo.GetEquivalentVariables(varsAsDeclared);
        }

        /// <summary>
        /// Returns the live internal list, not a copy.
        /// </summary>
        public ICollection<InputHandlingArrayDeclaration> ArrayDeclarations
        {
            get { return _arrayDecls; }
        }

        /// <summary>
        /// Declares equal variable sets only once and keeps track of the variables mapped onto them
        /// </summary>
        private class CompactVarDeclInformation
        {
            /// <summary>
            /// Checksum to the first variable set seen with that checksum. Under GE_V35_1 a
            /// SortedDictionary is used, so AllVariablesToDeclare lists the sets in ascending
            /// checksum order. The plain Dictionary gives no defined order.
            /// </summary>
            private IDictionary<long, IVariableToDeclare[]> _dictVarsByChecksum;
            /// <summary>
            /// Each declared variable maps to every variable, from any action, that it stands for,
            /// including itself.
            /// </summary>
            private Dictionary<IVariableToDeclare, List<IVariableToDeclare>> _dictAllEqualVarsByDeclaredVar = new Dictionary<IVariableToDeclare, List<IVariableToDeclare>>();

            internal CompactVarDeclInformation()
            {
                if (CompilerVersions.GE_V35_1)
                {
                    _dictVarsByChecksum = new SortedDictionary<long, IVariableToDeclare[]>();
                    return;
                }
                _dictVarsByChecksum = new Dictionary<long, IVariableToDeclare[]>();
            }

            /// <summary>
            /// Example: action A returns [a: Count 1, INT] and action B returns [b: Count 1, INT].
            /// Both give the same checksum, so a is kept as declared and a maps to [a, b].
            /// Variables are paired by position, which needs equal lengths; the assert checks this.
            /// </summary>
            public void CombineVariables(IVariableToDeclare[] newVars)
            {
                if (newVars == null)
                {
                    return;
                }

                long lChecksum = CalculateVariablesChecksum(newVars);
                IVariableToDeclare[] declaredVars;
                if (!_dictVarsByChecksum.TryGetValue(lChecksum, out declaredVars))
                {
                    declaredVars = newVars;
                    _dictVarsByChecksum.Add(lChecksum, newVars);
                }

                Debug.Assert(newVars.Length == declaredVars.Length);
                for (int i = 0; i < newVars.Length; i++)
                {
                    AddVariableMapping(declaredVars[i], newVars[i]);
                }
            }

            /// <summary>
            /// Flattens the stored sets in dictionary order into a new list.
            /// </summary>
            public ICollection<IVariableToDeclare> AllVariablesToDeclare
            {
                get
                {
                    List<IVariableToDeclare> result = new List<IVariableToDeclare>();
                    foreach (IVariableToDeclare[] vars in _dictVarsByChecksum.Values)
                    {
                        result.AddRange(vars);
                    }
                    return result;
                }
            }

            private void AddVariableMapping(IVariableToDeclare varDecl, IVariableToDeclare varOrg)
            {
                List<IVariableToDeclare> equalVars;
                if (!_dictAllEqualVarsByDeclaredVar.TryGetValue(varDecl, out equalVars))
                {
                    equalVars = new List<IVariableToDeclare>();
                    _dictAllEqualVarsByDeclaredVar.Add(varDecl, equalVars);
                }
                equalVars.Add(varOrg);
            }

            /// <summary>
            /// Throws KeyNotFoundException for a variable that is not in the declared sets.
            /// </summary>
            public ICollection<IVariableToDeclare> GetEquivalentVariables(IVariableToDeclare varDeclared)
            {
                return _dictAllEqualVarsByDeclaredVar[varDeclared];
            }

            /// <summary>
            /// Builds a text of the set's length on its own line, then one line per variable made
            /// of "Count,Type," followed by the initial values. Variable names are not part of it,
            /// so sets that differ only in names get the same checksum. Example: one variable with
            /// Count 1, Type INT and initial value "5" gives "1", a line break, then "1,INT,5" and
            /// a line break.
            /// </summary>
            private long CalculateVariablesChecksum(IVariableToDeclare[] vars)
            {
                StringBuilder sb = new StringBuilder();
                if (vars == null)
                {
                    sb.Append("null");
                }
                else
                {
                    sb.AppendLine(vars.Length.ToString());
                    foreach (IVariableToDeclare var in vars)
                    {
                        sb.Append(string.Format("{0},{1},", var.Count, var.Type));
                        if (var.InitialValues != null)
                        {
                            foreach (string stInitialValue in var.InitialValues)
                            {
                                sb.Append(stInitialValue);
                            }
                        }
                        sb.AppendLine();
                    }
                }

                // The CRC is computed over the UTF-8 bytes of that text.
                Crc32 crc = new Crc32();
                byte[] data = Encoding.UTF8.GetBytes(sb.ToString());
                crc.Update(data);
                return crc.Value;
            }
        }
    }
}
