/*
 * Groups multiple-usage structures by type name. Each type maps to an ArrayList of structures, and
 * each structure is also stored through the base indexer under its key. Each textual structure
 * records one assignment value per instance path, and renders these values as "instance.path :=
 * value" statements, or as replaced initialization statements. The outer GetAssignments
 * concatenates the statements of every structure of every type. The protected overrides expose
 * type names and per-type structures as copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    internal class MultipleUsageInstances_Textual : MultipleUsageInstances_Base
    {
        protected class MultipleUsageStructure_Textual : MultipleUsageStructure_Base
        {
            /// <summary>
            /// Field initializers run before the base constructor, so this table exists even for
            /// work the base constructor triggers.
            /// </summary>
            protected readonly CaseInsensitiveHashtable _htVarValueMap = new CaseInsensitiveHashtable();

            public MultipleUsageStructure_Textual(ITypeNode tnBase, string stInstanceName, CodeGenContext context)
                : base(tnBase, stInstanceName, context)
            {
                // Init runs after the base constructor has stored its arguments.
                Init (tnBase);
            }
            public IEnumerable<string> GetAssignments()
            {
                List<string> lstAssignments = new List<string>(_htVarValueMap.Count);
                foreach(DictionaryEntry de in _htVarValueMap)
                {
                    // Paths whose value is null produce no statement.
                    if (de.Value != null)
                    {
                        InitializationStatement initStmt = de.Value as InitializationStatement;
                        // InitializationStatement values render their own statement with the
                        // instance name substituted. Other values are written as a plain
                        // assignment.
                        if (initStmt != null)
                            lstAssignments.Add (initStmt.ReplacedStmt(_stInstance));
                        else
                        {
                            string stVarPath = (string)de.Key, stVarValue = ((IAssignmentValue)de.Value).StringRepresentation;
                            // Example: instance "inst1", path "a.b" and value "5" give "inst1.a.b
                            // := 5". The order follows the table's enumeration order.
                            lstAssignments.Add(string.Format ("{0}.{1} := {2}", _stInstance, stVarPath, stVarValue));
                        }
                    }
                }

                return lstAssignments;
            }

            #region AbstractImplementation

            protected override void AssignVariableValue(string instancePath, IAssignmentValue value)
            {
                // A second value for the same path overwrites the first one, so each path yields
                // at most one statement.
                _htVarValueMap[instancePath] = value;
            }

            protected override bool TryGetVariableValue(string instancePath, out IAssignmentValue value)
            {
                if (_htVarValueMap.ContainsKey (instancePath))
                {
                    value = (IAssignmentValue)_htVarValueMap[instancePath];
                    return true;
                }

                value = null;
                return false;
            }

            protected override int VariableValueCount
            {
                get
                {
                    return _htVarValueMap.Count;
                }
            }

            protected override IAssignmentValue GetAssignmentValue(IBasicTypeNode tn)
            {
                // A null result from the visitor means the node gets no assignment value.
                string stValue = VarAssignGeneratorVisitor_Textual.GenerateBasicNodeAssignmentValue(tn, _context.OptionalTypesMap);
                if (stValue == null)
                    return null;

                return new AssignmentValue(stValue);
            }

            #endregion

            private class AssignmentValue : IAssignmentValue
            {
                private string _value = null;

                public AssignmentValue(string value)
                {
                    Debug.Assert(value != null, "value != null");

                    _value = value;
                }

                public string StringRepresentation
                {
                    get { return _value; }
                }

                public void InsertAnyToStringCast()
                {
                    // Replaces the stored text in place with the cast form from
                    // Utilities.DoAnyStringCast. Later reads of StringRepresentation return the
                    // cast version.
                    _value = Utilities.DoAnyStringCast(_value);
                }

                public bool Animation { get; set; }
            }
        }

        internal MultipleUsageInstances_Textual(IUniqueNameProvider namesprov, CodeGenContext context)
            : base(namesprov, context)
        {
        }

        public IEnumerable<string> GetAssignments()
        {
            List<string> lstAssignments = new List<string>();
            foreach (string stType in _htTypeInstanceMap.Keys)
            {
                // The foreach cast to MultipleUsageStructure_Textual holds because
                // CreateMultipleUsageStructure only creates that type.
                foreach (MultipleUsageStructure_Textual mus in this[stType])
                    lstAssignments.AddRange(mus.GetAssignments());
            }

            return lstAssignments;
        }

        protected override MultipleUsageStructure_Base CreateMultipleUsageStructure (ITypeNode tnBase, string stInstanceName)
        {
            return new MultipleUsageStructure_Textual (tnBase, stInstanceName, _context);
        }

        protected override void DoAddInstance(string stType, MultipleUsageStructure_Base mus)
        {
            ArrayList alOfType;
            if (_htTypeInstanceMap.ContainsKey(stType))
            {
                alOfType = (ArrayList)_htTypeInstanceMap[stType];
            }
            else
            {
                alOfType = new ArrayList();
                // The list for a type is created the first time the type is added.
                _htTypeInstanceMap[stType] = alOfType;
            }

            alOfType.Add (mus);
            // The structure is also registered through the base indexer under its type and key, in
            // addition to the per-type list.
            this [stType, mus.Key] = mus;
        }

        protected override IEnumerable<string> Types
        {
            get
            {
                // Returns a snapshot of the keys, so callers can modify the map while enumerating.
                List<string> lstTypes = new List<string>(_htTypeInstanceMap.Count);
                foreach(string s in _htTypeInstanceMap . Keys)
                    lstTypes.Add(s);

                return lstTypes;
            }
        }

        protected override IEnumerable<MultipleUsageStructure_Base> GetByType(string type)
        {
            if (!_htTypeInstanceMap.ContainsKey(type))
                return new MultipleUsageStructure_Base[0];

            ArrayList alOfType = (ArrayList)_htTypeInstanceMap[type];
            MultipleUsageStructure_Base[] result = new MultipleUsageStructure_Base[alOfType.Count];
            // Returns a copy, so changes to the returned array do not affect the stored list.
            alOfType.CopyTo(result);
            return result;
        }

        protected CaseInsensitiveHashtable _htTypeInstanceMap = new CaseInsensitiveHashtable();
    }
}
