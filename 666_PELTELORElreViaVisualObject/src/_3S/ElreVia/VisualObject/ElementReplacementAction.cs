using System;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// An undo action to remove old elements of a visualization and to insert new ones
    /// </summary>
    [TypeGuid("{84889670-B24E-47E5-ABF6-76AF2AFEDA47}")]
    public sealed class ElementReplacementAction : IElementReplacementAction, IUndoableAction
    {
        private ICollection<IVisualElem> _collElemsToDelete;
        private ICollection<IVisualElem> _collElemsToInsert;
        private IMetaObject _moVisu;
        private IVisualObject _visualObject;

        /// <summary>
        /// Keys are the identifications of the elements to delete; the values are unused. Duplicate
        /// identifications among those elements make Add throw.
        /// </summary>
        private Dictionary<Guid, object> _htElementIdentifications;

        /// <summary>
        /// Initializes the action with the meta object which is about to be modified, the collection of elements which will be
        /// deleted in do action and the collection of elements which will be added in do action.
        /// </summary>
        /// <param name="moVisu">Visualization which is about to be changed</param>
        /// <param name="collElemsToDelete"></param>
        /// <param name="collElemsToInsert"></param>
        public void Initialize(IMetaObject moVisu, ICollection<IVisualElem> collElemsToDelete, ICollection<IVisualElem> collElemsToInsert)
        {
            _moVisu = moVisu;
            _collElemsToDelete = collElemsToDelete;
            _collElemsToInsert = collElemsToInsert;
            // The clone taken here is the state that Undo restores as a whole.
            _visualObject = Utilities.CloneVisualization((IVisualObject)moVisu.Object);
            _htElementIdentifications = new Dictionary<Guid, object>();
            foreach (IVisualElem visualElem in collElemsToDelete)
            {
                _htElementIdentifications.Add(visualElem.Identification, null);
            }
            // Every new element must replace an old one with the same identification; otherwise
            // initialization fails.
            foreach (IVisualElem visualElem in collElemsToInsert)
            {
                if (!_htElementIdentifications.ContainsKey(visualElem.Identification))
                {
                    throw new ArgumentException(string.Format("Identification of element {0} not found", visualElem.InstanceName));
                }
            }
        }

        /// <summary>
        /// After a call to Initialize, CountReplacements gets the number of elements which have to be replaced
        /// </summary>
        public int CountReplacements
        {
            get { return _htElementIdentifications.Count; }
        }

        #region IUndoableAction Members

        /// <summary>
        /// Gets the description of the action
        /// </summary>
        public string Description
        {
            get { return string.Format(Strings.ElementReplacementAction_Description, _moVisu.Name); }
        }

        /// <summary>
        /// Undo the replacement of the elements
        /// </summary>
        /// <returns></returns>
        public object Undo()
        {
            IMetaObject moVisuModifiable = null;
            try
            {
                moVisuModifiable = GetModifiableInstance();
                IMetaObject2 mov2 = moVisuModifiable as IMetaObject2;
                if (mov2 != null)
                {
                    mov2.ReplaceObject(_visualObject);
                }
            }
            finally
            {
                // An object the caller already holds for modification is left to the caller to
                // store.
                if (moVisuModifiable != null && !IsMetaObjectFromCallerAlreadyModifiable)
                {
                    APEnvironment.ObjectMgr.SetObject(moVisuModifiable, true, null);
                }
            }
            return 0;
        }

        /// <summary>
        /// Redo the replacement
        /// </summary>
        /// <returns></returns>
        public object Redo()
        {
            IMetaObject moVisuModifiable = null;
            try
            {
                moVisuModifiable = GetModifiableInstance();
                IVisualElemList visualElemList = ((IVisualObject)moVisuModifiable.Object).VisualElemList;
                // Positions are recorded before the list is changed, so each new element takes
                // exactly the index of the element it replaces.
                Dictionary<IVisualElem, int> htElementsToRemove = new Dictionary<IVisualElem, int>();
                int count = visualElemList.Count;
                // first remove elements at the appropriate position
                for (int i = 0; i < count; i++)
                {
                    IVisualElem elem = visualElemList.GetVisualElem(i);
                    if (_htElementIdentifications.ContainsKey(elem.Identification))
                    {
                        htElementsToRemove.Add(elem, i);
                    }
                }
                Dictionary<Guid, IVisualElem> htElementsToInsert = new Dictionary<Guid, IVisualElem>();
                // then add new visual elements to hash table
                foreach (IVisualElem visualElem in _collElemsToInsert)
                {
                    htElementsToInsert.Add(visualElem.Identification, visualElem);
                }
                // Each replacement removes one element and inserts one at the same index, so the
                // recorded indices stay valid.
                foreach(KeyValuePair<IVisualElem, int> de in htElementsToRemove)
                {
                    IVisualElem visualElem = null;
                    if(htElementsToInsert.TryGetValue(de.Key.Identification, out visualElem))
                    {
                        visualElemList.Remove(de.Key);
                        visualElemList.Insert(de.Value, visualElem);
                        htElementsToInsert.Remove(de.Key.Identification);
                    }
                }
                // all visual elems remaining in htElementsToInsert are either in hierarchical elements (frames) or not in this visualization at all
                if (0 < htElementsToInsert.Count)
                {
                    // process all visual elements because some of them could be hierarchical (frames)
                    foreach (IVisualElem visualElem in visualElemList)
                    {
                        ProcessElement(visualElem, htElementsToInsert);
                    }
                }
                // when visual element was not found, maybe it has been deleted manually, so don't check the hashtable any more
                Debug.Assert(htElementsToInsert.Count == 0, "Still remaining elements in hashtable htElementsToInsert");
            }
            finally
            {
                if (moVisuModifiable != null && !IsMetaObjectFromCallerAlreadyModifiable)
                {
                    APEnvironment.ObjectMgr.SetObject(moVisuModifiable, true, null);
                }
            }
            return 0;
        }

        /// <summary>
        /// Undo actions will not be merged
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion

        bool IsMetaObjectFromCallerAlreadyModifiable
        {
            get
            {
                return _moVisu != null && _moVisu.IsToModify;
            }
        }

        /// <summary>
        /// If the first attempt to obtain a modifiable object throws, it is tried once more; a
        /// second failure propagates.
        /// </summary>
        private IMetaObject GetModifiableInstance()
        {
            if (IsMetaObjectFromCallerAlreadyModifiable)
            {
                return _moVisu;
            }
            IMetaObject moVisu = null;
            try
            {
                moVisu = APEnvironment.ObjectMgr.GetObjectToModify(_moVisu);
            }
            catch
            {
                // yes, this is weird. I don't now why but sometimes modification fails. 
                // It seems to be a problem with the ObjectStorage, which is not multi-user capable.
                // So try again if it fails and here it works.
                moVisu = APEnvironment.ObjectMgr.GetObjectToModify(_moVisu);
            }
            return moVisu;
        }

        private bool HasNestedElement(IVisualElem visualElem, out IVisualElem[] nestedElements)
        {
            nestedElements = null;
            IVisualElem5 elem5 = visualElem as IVisualElem5;
            if (elem5 != null)
            {
                nestedElements = elem5.NestedElements;
            }
            return nestedElements != null;
        }

        /// <summary>
        /// Depth-first: the children of an element are processed before the element itself may be
        /// replaced in its parent's array. Matches are removed from the dictionary so each new
        /// element is placed at most once.
        /// </summary>
        private void ProcessElement(IVisualElem visualElem, Dictionary<Guid, IVisualElem> htElementsToInsert)
        {
            IVisualElem[] nestedElements = null;
            if (HasNestedElement(visualElem, out nestedElements))
            {
                int count = nestedElements.Length;
                for (int i = 0; i < count; i++)
                {
                    ProcessElement(nestedElements[i], htElementsToInsert);
                    IVisualElem newVisualElem = null;
                    if (htElementsToInsert.TryGetValue(nestedElements[i].Identification, out newVisualElem))
                    {
                        // Writes into the array returned by NestedElements, which only replaces
                        // the child if that array is the element's own storage.
                        nestedElements[i] = newVisualElem;
                        htElementsToInsert.Remove(nestedElements[i].Identification);
                    }
                }
            }
        }
    }
}
