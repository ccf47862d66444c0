/*
 * Applies or reverts one batch of library parameter edits as an undoable editor action. Redo
 * writes the values held in the captured library lists into the parameter tables of the object
 * being edited. Undo writes back the old value tables that the caller passed in, keyed by library
 * key. In both directions, every parameter table the step did not write is cleared afterwards, so
 * the object ends up holding only the values this step set. The edited lists are copied to an
 * array once, in the constructor.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    class ChangeLibraryParameterAction : AbstractLibManAction
    {
        readonly IEnumerable<LibraryWithParameterList> _allParameterLists;
        readonly IDictionary<string, Dictionary<string, IExpression>> _oldValues;


        internal ChangeLibraryParameterAction(LibManCtrl.ILibManUndoRedoPerformer undoRedoPerformer, IEnumerable<LibraryWithParameterList> editedParameterLists, IDictionary<string, Dictionary<string, IExpression>> oldValues)
            : base(undoRedoPerformer)
        {
            // ToArray runs the incoming sequence once, so a lazy query is not run again on each
            // Redo.
            _allParameterLists = editedParameterLists.ToArray();
            _oldValues = oldValues;
        }


        /// <summary>
        /// Empties the table, then fills it from every edited list of the library. If two lists
        /// hold a variable with the same name, the later list's value wins.
        /// </summary>
        void PerformAction(IDictionary<string, IExpression> parameterTable, LibraryWithParameterList lwpl)
        {
            parameterTable.Clear();

            foreach (EditedParameterList editedParameterList in lwpl.EditedParameterLists)
            {
                foreach (VariableInfo vi in editedParameterList.EditedParameters)
                {
                    IExpression expValue = vi.ExpInitialValue;
                    parameterTable[vi.Variable.Name] = expValue;
                }
            }
        }

        object PerformAction(bool bRedo)
        {
            ILibManObject11 allParameterLists = (ILibManObject11)this.UndoRedoPerformer.ViewListener.GetEditor().GetObjectToModify().Object;
            // Starts from every library key that has parameter values. Keys written in this step
            // are removed below, and whatever is left is cleared at the end.
            var val = allParameterLists.GetAllLibrariesWithParameterValues().ToHashSet();

            if(bRedo)
            {
                foreach (var parameterList in _allParameterLists)
                {
                    var guidLibrary = parameterList.LibManItem.GetKeyForRetrievingParameterTable();
                    // The library item's own key selects which parameter table to overwrite, and
                    // the same key is then struck from the clear set.
                    PerformAction(allParameterLists.GetParameterValues(guidLibrary), parameterList);

                    val.Remove(guidLibrary);
                }
            }
            else
            {
                foreach (var pair in _oldValues)
                {
                    var parameterTable = allParameterLists.GetParameterValues(pair.Key);

                    parameterTable.Clear();
                    foreach (var oldParameterValue in pair.Value)
                    {
                        parameterTable[oldParameterValue.Key] = oldParameterValue.Value;
                    }

                    // Removing the key keeps the restored table from being cleared by the loop below.
                    val.Remove(pair.Key);
                }
            }

            // A library that has values in the object but does not appear in the snapshot ends
            // with an empty table.
            foreach(var r in val)
            {
                allParameterLists.GetParameterValues(r).Clear();
            }

            return null;
        }

        public override object Redo()
        {
            return PerformAction(true);
        }

        public override object Undo()
        {
            return PerformAction(false);
        }
    }   // class ChangeLibraryParameterAction
}
