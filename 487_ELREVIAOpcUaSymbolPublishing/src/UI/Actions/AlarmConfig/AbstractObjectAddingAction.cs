/*
 * Base for undoable actions that add objects to a project through the object manager: subclasses
 * call AddObject in Redo and RemoveObject or RemoveObjects with the stored GUID in Undo, all
 * against the project handle fixed at construction.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions.AlarmConfig
{
    internal abstract class AbstractObjectAddingAction
    {
        #region Fields

        protected readonly int _iProjectHandle;

        #endregion


        #region Construction

        protected AbstractObjectAddingAction(int iProjectHandle)
        {
            _iProjectHandle = iProjectHandle;
        }

        #endregion


        #region Operations

        /// <summary>
        /// Removes each GUID in turn; an empty sequence removes nothing.
        /// </summary>
        protected void RemoveObjects(IEnumerable<Guid> objectsToRemove)
        {
            foreach (var gdObjectToRemove in objectsToRemove)
            {
                APEnvironment.ObjectMgr.RemoveObject(_iProjectHandle, gdObjectToRemove);
            }
        }

        protected void RemoveObject(Guid objectToRemove)
        {
            RemoveObjects(new Guid[] { objectToRemove });
        }

        /// <summary>
        /// Passes gdObject as the requested GUID and -1 as the position, and returns the GUID the
        /// object manager reports, which subclasses keep for the later removal.
        /// </summary>
        protected Guid AddObject(IObject obj, Guid gdParentObject, string stObjectName, Guid gdObject)
        {
            gdObject = APEnvironment.ObjectMgr.AddObject(_iProjectHandle, gdParentObject, gdObject, obj, stObjectName, -1);
            return gdObject;
        }

        #endregion


        #region IUndoableAction

        /// <summary>
        /// This action shall not be merged with another action.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
}
