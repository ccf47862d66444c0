/*
 * Builds an undoable step that adds one variable name to a trace-manager packet on Redo and
 * removes it again on Undo. It keeps only the dropped element, that element's numeric Id and the
 * variable name. On every Undo and Redo it resolves the object to modify, the current element and
 * the packet again through the handler, by calling DetermineInstancesForModification. Both
 * directions copy the packet's variables into a list, edit that list, assign it back as a new
 * array, and finally return the object to the object manager with a dirty flag that says whether
 * anything changed.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.DnD
{
    internal sealed class AddTraceMgrVariableAction : IUndoableAction
    {
        /// <summary>
        /// Id taken from the element at construction, so each Undo/Redo looks the element up in the
        /// editor again rather than reusing the held reference.
        /// </summary>
        private int _nId;
        /// <summary>
        /// Passed only to the handler's GetObjectToModify; every other step uses the element found
        /// by Id.
        /// </summary>
        private IVisualElem _elemDropped;
        private string _stVariable;
        private TraceMgrPacketElementDragDropHandler _traceMgrPacketElementDragDropHandler;

        internal AddTraceMgrVariableAction(TraceMgrPacketElementDragDropHandler traceMgrPacketElementDragDropHandler, IVisualElem elem, string stVariable)
        {
            _elemDropped = elem;
            _nId = ((IVisualElem6)elem).Id;
            _stVariable = stVariable;
            _traceMgrPacketElementDragDropHandler = traceMgrPacketElementDragDropHandler;
        }

        /// <summary>
        /// Returns true only when the object to modify, the element and the packet are all found;
        /// on false, lstVariables and traceMgrPacket stay null while elem may already be set, and
        /// any object already acquired is handed back unchanged with a false dirty flag.
        /// </summary>
        private bool DetermineInstancesForModification(out IMetaObject moObjectToModify, out IVisualElem elem, out List<ITraceMgrVariable> lstVariables, out ITraceMgrPacket traceMgrPacket)
        {
            bool bResult = false;

            elem = null;
            lstVariables = null;
            traceMgrPacket = null;

            moObjectToModify = _traceMgrPacketElementDragDropHandler.GetObjectToModify(_elemDropped);
            if (moObjectToModify != null)
            {
                elem = _traceMgrPacketElementDragDropHandler.FindElementById(_nId);
                if (elem != null)
                {
                    traceMgrPacket = this._traceMgrPacketElementDragDropHandler.GetTraceMgrPacketToModify(moObjectToModify, elem);
                    if(traceMgrPacket != null)
                    {
                        // A copy, so the variables can be edited freely and then written back as a
                        // whole new array.
                        lstVariables = new List<ITraceMgrVariable>();
                        lstVariables.AddRange(traceMgrPacket.Variables);
                        bResult = true;
                    }
                }
            }
            if (!bResult)
            {
                if (moObjectToModify != null)
                {
                    APEnvironment.ObjectMgr.SetObject(moObjectToModify, false);
                }
            }

            return bResult;
        }

        #region IUndoableAction Members
        
        public object Undo()
        {
            IMetaObject moObjectToModify;
            IVisualElem elem;
            List<ITraceMgrVariable> lstVariables;
            ITraceMgrPacket traceMgrPacket;
            
            if (this.DetermineInstancesForModification(out moObjectToModify, out elem, out lstVariables, out traceMgrPacket))
            {
                bool bDirty = false;
                try
                {
                    bool bfound = false;
                    // Searches from the end, so the last entry with a matching name is removed;
                    // for variables [a, b, a] and name a, index 2 goes and [a, b] remains.
                    // string.Equals makes the match case-sensitive.
                    int i = lstVariables.Count - 1;
                    while(!bfound && i >= 0)
                    {
                        bfound = lstVariables[i].VariableName.Equals(this._stVariable);
                        if (!bfound)
                        {
                            --i;
                        }
                    }
                    // If no entry matches, the packet is left as it was and bDirty stays false.
                    if(bfound)
                    {
                        lstVariables.RemoveAt(i);
                        traceMgrPacket.Variables = lstVariables.ToArray();
                        bDirty = true;
                    }
                }
                finally
                {
                    // Runs even when the edit throws, so the object is always handed back, marked
                    // dirty only if the packet was actually rewritten.
                    if (moObjectToModify != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(moObjectToModify, bDirty);
                    }
                }
            }
            // Returns the element found by Id, or null when it could not be resolved.
            return elem;
        }

        /// <summary>
        /// Appends a new variable at the end of the list; names that are already present are not
        /// checked, so the same name can occur twice.
        /// </summary>
        public object Redo()
        {
            IMetaObject moObjectToModify;
            IVisualElem elem;
            List<ITraceMgrVariable> lstVariables;
            ITraceMgrPacket traceMgrPacket;
            
            if (this.DetermineInstancesForModification(out moObjectToModify, out elem, out lstVariables, out traceMgrPacket))
            {
                bool bDirty = false;
                try
                {
                    ITraceMgrVariable variable = APEnvironment.CreateTraceMgrVariable();
                    // If no variable can be created, nothing is written and the object is handed
                    // back unmodified.
                    if (variable != null)
                    {
                        variable.VariableName = this._stVariable;
                        lstVariables.Add(variable);
                        traceMgrPacket.Variables = lstVariables.ToArray();
                        bDirty = true;
                    }
                }
                finally
                {
                    if (moObjectToModify != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(moObjectToModify, bDirty);
                    }
                }
            }
            return elem;
        }

        public string Description
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Never merges, so each drop stays its own undo step.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
}
