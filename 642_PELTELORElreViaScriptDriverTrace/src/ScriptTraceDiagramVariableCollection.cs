using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.ScriptDriverTraceObject.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    /// <summary>
    /// The ScriptTraceDiagramVariableCollection represents a collection of 
    /// <see cref="ScriptTraceDiagramVariable"> ScriptTraceDiagramVariables</see> within a 
    /// <see cref="ScriptTraceDiagram">ScriptTraceDiagram</see> within a 
    /// <see cref="ScriptTraceObject">ScriptTraceObject</see>. 
    /// Use <see cref="add">add</see> to add a <see cref="ScriptTraceVariable"> ScriptTraceVariable</see> 
    /// to the ScriptTraceDiagramVariableCollection. 
    /// Iterate over the list using a for or foreach and get access to individual 
    /// <see cref="ScriptTraceDiagramVariable"> ScriptTraceDiagramVariables</see> within the collection. <br/>
    /// The ScriptTraceDiagramVariableCollection can not be created by a script.
    /// </summary>
    public class ScriptTraceDiagramVariableCollection : IEnumerable<ScriptTraceDiagramVariable>
    {
        /// <summary>
        /// The trace object is kept next to the diagram because add and the indexer setter check
        /// that a variable belongs to this same trace object.
        /// </summary>
        private readonly ScriptTraceObject scriptTraceObject;
        private readonly ScriptTraceDiagram scriptTraceDiagram;

        private ScriptTraceDiagramVariableCollection(ScriptTraceObject scriptTraceObject, ScriptTraceDiagram scriptTraceDiagram)
        {
            this.scriptTraceObject = scriptTraceObject;
            this.scriptTraceDiagram = scriptTraceDiagram;
        }

        internal static ScriptTraceDiagramVariableCollection CreateScriptTraceDiagramVariableCollection(ScriptTraceObject scriptTraceObject, ScriptTraceDiagram scriptTraceDiagram)
        {
            return new ScriptTraceDiagramVariableCollection(scriptTraceObject, scriptTraceDiagram);
        }

        /// <summary>
        /// Each step returns a new wrapper holding only the related Guid, so two wrappers for the
        /// same entry are different objects.
        /// </summary>
        public IEnumerator<ScriptTraceDiagramVariable> GetEnumerator()
        {
            ITraceDiagramVariableCollection varCollection = scriptTraceDiagram.GetReadable<ITraceDiagram>().Variables;
            foreach (ITraceDiagramVariable diagramVariable in varCollection)
            {
                yield return ScriptTraceDiagramVariable.CreateScriptTraceDiagramVariable(scriptTraceDiagram, diagramVariable.RelatedVariableIdentification);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Reads the variables through the trace object's current readable state rather than
        /// through a cached collection.
        /// </summary>
        private ITraceDiagramVariableCollection GetReadable()
        {
            return scriptTraceDiagram.GetDiagramChecked<ITraceDiagram>(scriptTraceObject.GetReadable()).Variables;
        }

        private void Modify(Action<ITraceDiagramVariableCollection> modifier)
        {
            scriptTraceDiagram.Modify((ITraceDiagram d, ITraceObject6 o) => { modifier(d.Variables); });
        }


        /// <summary>
        /// Indexer for getting access to individual 
        /// <see cref="ScriptTraceDiagramVariable"> ScriptTraceDiagramVariables</see> within the collection 
        /// with given index.
        /// The function __len__ 
        /// tells you how many ScriptTraceDiagramVariables are contained within the 
        /// ScriptTraceDiagramVariableCollection.
        /// Negative index is not allowed. First element has index 0.
        /// </summary>
        public ScriptTraceDiagramVariable this[int index]
        {
            get
            {
                ITraceDiagramVariableCollection v = GetReadable();
                return ScriptTraceDiagramVariable.CreateScriptTraceDiagramVariable(scriptTraceDiagram, v[index].RelatedVariableIdentification);
            }

            // The value is accepted only if its related variable's Guid is still in this trace
            // object's variable list; otherwise the same error as add is thrown.
            set
            {
                if ((scriptTraceObject.GetReadable().Record.VariableList as ITraceVariableList2).IndexOf(value.relatedScriptTraceVariableGuid) != -1)
                {
                    Modify(delegate(ITraceDiagramVariableCollection dvColl)
                    {
                        // The stored entry is the one the value's GetReadable finds by Guid in the
                        // readable state, not a fresh diagram variable.
                        dvColl[index] = value.GetReadable() as ITraceDiagramVariable;
                    });
                }
                else
                {
                    throw new InvalidOperationException("ScriptTraceVariable could not be added to ScriptTraceDiagraminto ScriptTraceDiagram, because it was not created as part of the same TraceObject.");
                }
            }
        }

        /// <summary>
        /// Add a diagram variable to the ScriptTraceDiagramVariableCollection of the ScriptTraceDiagram. 
        /// The ScriptTraceVariable must have been created within the same 
        /// <see cref="ScriptTraceObject">ScriptTraceObject</see>.
        /// Adding as <see cref="ScriptTraceDiagramVariable"> ScriptTraceDiagramVariable</see>,
        /// so it can also be removed again with the <see cref="ScriptTraceDiagramVariableCollection.remove">remove</see>
        /// function from the ScriptTraceDiagramVariableCollection.
        /// </summary>
        /// <param name="variable">A ScriptTraceVariable to be added to the ScriptTraceDiagramVariableCollection of the ScriptTraceDiagram.</param> 
        /// <returns>The added ScriptTraceDiagramVariable.</returns>
        public ScriptTraceDiagramVariable add(ScriptTraceVariable variable)
        {
            // This check runs before the ownership test, so its exception wins even for a variable
            // from another trace object.
            scriptTraceObject.CheckApplicationtraceonlyAction();
            // Ownership needs both the object Guid and the project handle to match, since the same
            // object Guid alone does not identify the trace object.
            if (variable.scriptTraceObject.objectGuid == this.scriptTraceObject.objectGuid && variable.scriptTraceObject.projectHandle == this.scriptTraceObject.projectHandle)
            {
                // Everything is done on one modifiable copy; if anything throws before Commit,
                // nothing is committed.
                using (Modifyable<ITraceObject6> m = new Modifyable<ITraceObject6>(scriptTraceObject))
                {
                    ITraceDiagram scriptTraceDiagram = this.scriptTraceDiagram.GetDiagramChecked<ITraceDiagram>(m.Object);
                    // The diagram variable is built from the trace variable found in the
                    // modifiable copy, so it refers to the same entry that is saved.
                    ITraceDiagramVariable newVariable = scriptTraceDiagram.Variables.CreateVar(variable.GetVariableChecked<ITraceVariable>(m.Object));
                    scriptTraceDiagram.Variables.Add(newVariable);
                    // The wrapper is made before Commit but stores only the Guid, so it stays
                    // valid after the copy is committed.
                    ScriptTraceDiagramVariable addedVariable = ScriptTraceDiagramVariable.CreateScriptTraceDiagramVariable(this.scriptTraceDiagram, newVariable.RelatedVariableIdentification);
                    m.Commit();
                    return addedVariable;
                }
            }
            else
            {
                throw new InvalidOperationException("ScriptTraceVariable could not be added to ScriptTraceDiagraminto ScriptTraceDiagram, because it was not created as part of the same TraceObject.");
            }
        }

        /// <summary>
        /// Returns the number of variables contained within the ScriptTraceDiagramVariableCollection.
        /// </summary>
        ///<returns>The number of variables contained within the ScriptTraceDiagramVariableCollection.</returns>
        public int __len__()
        {
            return GetReadable().Count;
        }

        /// <summary>
        /// Removes a ScriptTraceDiagramVariable from the ScriptTraceDiagramVariableCollection 
        /// with given index from the table of the trace editor object
        /// </summary>
        /// <param name ="index">The index of the ScriptTraceDiagramVariable within the ScriptTraceDiagramVariableCollection 
        /// to be removed.
        /// The first variable has the index 0. A negative index is not allowed.</param>
        public void remove(int index)
        {
            Modify(delegate(ITraceDiagramVariableCollection dvc)
            {
                dvc.RemoveAt(index);
            });
        }
        /// <summary>
        /// Removes the given ScriptTraceDiagramVariable from the ScriptTraceDiagramVariableCollection 
        /// from the table of the trace editor object.
        /// </summary>
        /// <param name ="diagramVariable">The ScriptTraceDiagramVariable to be removed from the 
        /// ScriptTraceDiagramVariableCollection.</param>
        public void remove(ScriptTraceDiagramVariable diagramVariable)
        {
            // The index is looked up before the modification; if the variable is not found it is
            // -1, and RemoveAt then receives -1.
            int index = GetReadable().IndexOf(diagramVariable.GetReadable());
            Modify(delegate(ITraceDiagramVariableCollection dvc)
            {
                dvc.RemoveAt(index);
            });
        }

        /// <summary>
        /// Removes all variables from the ScriptTraceDiagramVariableCollection.
        /// </summary>
        public void clear()
        {
            Modify(delegate(ITraceDiagramVariableCollection dvc)
            {
                dvc.Clear();
            });
        }

        /// <summary>
        /// Returns the index of the given ScriptTraceDiagramVariable, which can be 
        /// used to access the ScriptTraceDiagramVariable in the ScriptTraceDiagramVariableCollection.
        /// Returns -1 if the variable is not in the ScriptTraceDiagramVariableCollection. 
        /// </summary>
        /// <param name="diagramVariable">ScriptTraceDiagramVariable to get index of</param>
        /// <returns>The index of the given ScriptTraceDiagramVariable, which can be 
        /// used to access the ScriptTraceDiagramVariable in the ScriptTraceDiagramVariableCollection.
        /// Returns -1 if the variable is not in the ScriptTraceDiagramVariableCollection.</returns>      
        public int index_of(ScriptTraceDiagramVariable diagramVariable)
        {
            // Matches by the object that the variable's GetReadable returns; a variable that is
            // not in the diagram makes GetReadable throw rather than return -1.
            return GetReadable().IndexOf(diagramVariable.GetReadable());
        }

        /// <summary>
        /// Checks weather the ScriptTraceDiagramVariableCollection contains the 
        /// given ScriptTraceDiagramVariables.
        /// </summary>
        /// <param name="diagramVariable">The ScriptTraceDiagramVariable to check wether 
        /// it is contained in the ScriptTraceDiagramVariableCollection.</param>
        /// <returns>True, if the ScriptTraceDiagramVariable is contained 
        /// within the ScriptTraceDiagramVariableCollection. False, if not.</returns>
        public bool __contains__(ScriptTraceDiagramVariable diagramVariable)
        {
            return contains(diagramVariable);
        }

        /// <summary>
        /// Checks weather the ScriptTraceDiagramVariableCollection contains the 
        /// given ScriptTraceDiagramVariables.
        /// </summary>
        /// <param name="diagramVariable">The ScriptTraceDiagramVariable to check wether 
        /// it is contained in the ScriptTraceDiagramVariableCollection.</param>
        /// <returns>True, if the ScriptTraceDiagramVariable is contained 
        /// within the ScriptTraceDiagramVariableCollection. False, if not.</returns>
        public bool contains(ScriptTraceDiagramVariable diagramVariable)
        {
            // Like index_of, this throws instead of returning false when no diagram variable
            // refers to the Guid.
            return GetReadable().Contains(diagramVariable.GetReadable());
        }
    }
}
