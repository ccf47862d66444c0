using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.ScriptDriverTraceObject.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    /// <summary>
    /// The ScriptTraceVariableList represents the list of ScriptTraceVariables within a ScriptTraceConfiguration.
    /// Iterate over the list using a for or foreach and get access to individual ScriptTraceVariables within the 
    /// ScriptTraceVariableList. Use [index] to access one variable within the list or use add() to add a ScriptTraceVariable to
    /// the list. Use len() to get the number of ScriptTraceVariables. The variables can be removed with remove() from the list.
    /// The ScriptTraceVariableList can not be created by a script.
    /// </summary>
    public class ScriptTraceVariableList : IEnumerable<ScriptTraceVariable>
    {
        /// <summary>
        /// Only the owning object is held; all counts and entries are read again on each call.
        /// </summary>
        private readonly ScriptTraceObject scriptTraceObject;

        private ScriptTraceVariableList(ScriptTraceObject scriptTraceObject)
        {
            this.scriptTraceObject = scriptTraceObject;
        }

        internal static ScriptTraceVariableList CreateScriptTraceVariableList(ScriptTraceObject scriptTraceObject)
        {
            return new ScriptTraceVariableList(scriptTraceObject);
        }

        public IEnumerator<ScriptTraceVariable> GetEnumerator()
        {
            // The list is read once when enumeration starts; changes made during the loop are not
            // reflected in the snapshot.
            ITraceVariableList traceVariableList = scriptTraceObject.GetReadable().Record.VariableList;
            foreach (ITraceVariable traceVariable in traceVariableList)
            {
                yield return ScriptTraceVariable.CreateScriptTraceVariable(scriptTraceObject, traceVariable.guid);
            }
        }


        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void ModifyVariableList<O>(Action<ITraceVariableList2, O> modify) where O : class, ITraceObject6
        {
            using (Modifyable<O> m = new Modifyable<O>(scriptTraceObject))
            {
                // Assumes the variable list also implements ITraceVariableList2; otherwise the
                // callback receives null.
                modify(m.Object.Record.VariableList as ITraceVariableList2, m.Object);
                m.Commit();
            }
        }

        /// <summary>
        /// Indexer for getting access to individual ScriptTraceVariables within the list of ScriptTraceVariables. 
        /// The function __len__ tells you how many ScriptTraceVariables are contained within the 
        /// ScriptTraceVariableList. Negative index is not allowed. First element has index 0.
        /// </summary>
        public ScriptTraceVariable this[int index]
        {
            get
            {
                Guid variableGuid = scriptTraceObject.GetReadable().Record.VariableList[index].guid;
                return ScriptTraceVariable.CreateScriptTraceVariable(scriptTraceObject, variableGuid);
            }

            set
            {
                ScriptTraceVariable scriptTraceVariable =  value;
                // A null value falls into the else branch and gets the ownership error rather than
                // a NullReferenceException.
                if(scriptTraceVariable != null && scriptTraceVariable.scriptTraceObject.objectGuid == this.scriptTraceObject.objectGuid && scriptTraceVariable.scriptTraceObject.projectHandle == this.scriptTraceObject.projectHandle)
                {
                    using(Modifyable<ITraceObject7> m = new Modifyable<ITraceObject7>(this.scriptTraceObject))
                    {
                        // The variable is read from the readable state and placed into the
                        // modifiable copy, so the same entry may end up at two indices.
                        m.Object.Record.VariableList[index] = scriptTraceVariable.GetVariableChecked<ITraceVariable>(this.scriptTraceObject.GetReadable());
                        m.Commit();
                    }
                }
                else
                {
                    throw new InvalidOperationException("ScriptTraceVariable could not be inserted into ScriptTraceVariableList, because it was not created as part of this TraceObject.");
                }
            }
        }

        /// <summary>
        /// Add a new (empty) ScriptTraceVariable to the ScriptTraceVariableList to be filled with name and values.
        /// </summary>
        /// <returns>The added ScriptTraceVariable.</returns>        
        public ScriptTraceVariable add()
        {
            // Checked before anything is changed, so a rejected call leaves the list as it was.
            scriptTraceObject.CheckApplicationtraceonlyAction();
            using (Modifyable<ITraceObject7> m = new Modifyable<ITraceObject7>(this.scriptTraceObject))
            {
                ITraceVariable4 variable = APEnvironment.CreateTraceVariable();
                // A new variable gets a random colour from the palette so that new curves are not
                // all the same colour.
                variable.nGraphColor = APEnvironment.TraceVariableColorPalette.GetRandomColor();
                m.Object.Record.VariableList.Add(variable);
                m.Commit();
                // Only the Guid is kept; the wrapper finds the committed variable again by it.
                return ScriptTraceVariable.CreateScriptTraceVariable(scriptTraceObject, variable.guid);
            }
        }
        

        /// <summary>
        /// Returns the number of variables contained within the ScriptTraceVariableList.
        /// </summary>
        ///<returns>The number of variables contained within the ScriptTraceVariableList.</returns>
        public int __len__()
        {
            return scriptTraceObject.GetReadable().Record.VariableList.Count;
        }

        /// <summary>
        /// Removes a ScriptTraceVariable from the ScriptTraceVariableList with given indexfrom the table of the trace editor object
        /// The ScriptTraceVariableList contains the list of variables within the ScriptTraceConfiguration.
        /// To access a variable use len() and loop over the variables. 
        /// </summary>
        /// <param name="index">The index of the variable to be removed from the ScriptTraceVariableList. 
        /// The first variable has the index 0.</param>
        public void remove(int index)
        {
            // An index out of range throws from RemoveAt before Commit, so nothing is changed.
            using (Modifyable<ITraceObject7> m = new Modifyable<ITraceObject7>(scriptTraceObject))
            {
                m.Object.Record.VariableList.RemoveAt(index);
                m.Commit();
            }
        }

        /// <summary>
        /// Removes a given ScriptTraceVariable from the ScriptTraceVariableList with given indexfrom the table of the trace editor object
        /// The ScriptTraceVariableList contains the list of variables within the ScriptTraceConfiguration.
        /// </summary>
        /// <param name="traceVariable">The ScriptTraceVariable to be removed from the ScriptTraceVariableList.</param>
        public void remove(ScriptTraceVariable traceVariable)
        {
            ModifyVariableList<ITraceObject6>(delegate(ITraceVariableList2 l, ITraceObject6 o)
            {
                // The index is looked up inside the modification, so it matches the copy being
                // changed.
                int index = l.IndexOf(traceVariable.variableGuid);
                if (index != -1)
                {
                    l.RemoveAt(index);
                }
                else
                {
                    // Unlike index_of and contains, a missing variable raises an error here
                    // instead of giving -1 or false.
                    throw new InvalidOperationException("ScriptTraceVariable could not be removed, because it could not be found in the ScriptTraceVariableList.");
                }
            });
        }

        /// <summary>
        /// Removes all variables from the ScriptTraceVariableList.
        /// </summary>
        public void clear()
        {
                ModifyVariableList<ITraceObject6>(delegate(ITraceVariableList2 l, ITraceObject6 o)
                {
                    l.Clear();
                });
        }

        /// <summary>
        /// Returns the index of the given ScriptTraceVariable, which can be used to access the ScriptTraceVariable in the ScriptTraceVariableList.
        /// Returns -1 if the variable is not in the ScriptTraceVariableList.  
        /// </summary>
        /// <param name="variable">ScriptTraceVariable to get index of.</param>
        /// <returns>The index of the given ScriptTraceVariable, which can be used to access the ScriptTraceVariable in the ScriptTraceVariableList.
        /// Returns -1 if the variable is not in the ScriptTraceVariableList.</returns>      
        public int index_of(ScriptTraceVariable variable)
        {
            return (scriptTraceObject.GetReadable().Record.VariableList as ITraceVariableList2).IndexOf(variable.variableGuid);
        }

        /// <summary>
        /// Checks weather the ScriptTraceVariableList contains the given ScriptTraceVariable.
        /// </summary>
        /// <param name="variable">The ScriptTraceVariable to check wether it is contained in the ScriptTraceVariableList.</param>
        /// <returns>True, if the ScriptTraceVariable is contained within the ScriptTraceVariableList. False, if not.</returns>
        public bool __contains__(ScriptTraceVariable variable)
        {
          return contains(variable);
        }

        /// <summary>
        /// Checks weather the ScriptTraceVariableList contains the given ScriptTraceVariable.
        /// </summary>
        /// <param name="variable">The ScriptTraceVariable to check wether it is contained in the ScriptTraceVariableList.</param>
        /// <returns>True, if the ScriptTraceVariable is contained within the ScriptTraceVariableList. False, if not.</returns>
        public bool contains(ScriptTraceVariable variable)
        {
            return (scriptTraceObject.GetReadable().Record.VariableList as ITraceVariableList2).IndexOf(variable.variableGuid) != -1;
        }

    }
}
