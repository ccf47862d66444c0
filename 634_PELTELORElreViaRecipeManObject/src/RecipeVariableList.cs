/*
 * Keeps a recipe definition's variables in a persisted, ordered ArrayList. Lookups by object, by
 * id and by name go through three lazily built caches: object to index, id to index, and a set of
 * lower-cased names. A null index cache means it is stale, and the next lookup rebuilds it from
 * the list; the name set is sometimes kept across rebuilds and patched on its own. Inserts copy
 * the given variable, give it a fresh id from the parent definition and raise VariableInserted,
 * while adds and removals raise VariableAdded and VariableRemoved. ParentObject must be set before
 * inserting.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
    [TypeGuid("{97841042-FF4F-47B5-923E-538F1387DF5A}")]
    [StorageVersion("3.3.0.0")]
    public class RecipeVariableList : GenericObject2, IRecipeVariableList5
    {
        /// <summary>
        /// The only persisted state; every cache is derived from this list.
        /// </summary>
        [DefaultSerialization("Variables")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private ArrayList _alBase = new ArrayList();

        private RecipeDefinitionObject _parentObject;

        #region Caches
        /// <summary>
        /// Rebuilt from the list on demand; any of them may be null until the next lookup.
        /// </summary>
        private Dictionary<IRecipeVariable, int> _cacheVar2Index;
        private Dictionary<int, int> _cacheId2Index;
        private HashSet<string> _cacheVariableNames;        
        #endregion

        #region internal
        /// <summary>
        /// Static, so the flag applies to every list at once.
        /// </summary>
        static bool _bUsageWithoutEditor;

        internal static bool UsageWithoutEditor
        {
            get { return _bUsageWithoutEditor; }
            set { _bUsageWithoutEditor = value; }
        }

        internal RecipeDefinitionObject ParentObject
        {
            get { return _parentObject; }
            set { _parentObject = value; }
        }
        #endregion

        public IRecipeVariable this[int iIndex]
        {
            get { return (IRecipeVariable)_alBase[iIndex]; }
        }

        /// <summary>
        /// A variable that is not in this list raises ArgumentOutOfRangeException instead of being
        /// ignored.
        /// </summary>
        public void Remove(IRecipeVariable var)
        {
            int iIndex = IndexOf(var);
            if (iIndex == -1)
                throw new ArgumentOutOfRangeException("var");

            RemoveVariableAtIndex(iIndex);
        }

        public int IndexOf(IRecipeVariable var)
        {
            if (var == null) throw new ArgumentNullException("var");
            // The index comes from the dictionary rather than a scan of the list, so it is only
            // correct while the cache matches the list order.
            if (this._cacheVar2Index == null)
            {
                this.FillCaches();
            }

            int iIndex;
            if (this._cacheVar2Index.TryGetValue(var, out iIndex))
            {
                return iIndex;
            }
            else
            {
                return -1;
            }
            }

        public void Add(IRecipeVariable var)
        {
            _alBase.Add(var);

            // Without the editor, the caches are cleared and VariableAdded is not raised; lookups
            // rebuild the caches when they are null.
            if (!_bUsageWithoutEditor)
            {
                // The new variable is last, so its index is Count - 1, and the cache is extended
                // in place instead of being rebuilt.
                this.AddRecipeVariableToCache(var, _alBase.Count-1, true);
                RaiseVariableAdded(var);
            }
            else
            {
                this.InvalidateCaches();
            }
        }

        public event VariableAddedEventHandler VariableAdded;
        public event VariableInsertedEventHandler VariableInserted;
        public event VariableRemovedEventHandler VariableRemoved;

        public bool IsSynchronized
        {
            get { return _alBase.IsSynchronized; }
        }

        public int Count
        {
            get { return _alBase.Count; }
        }

        public void CopyTo(Array array, int index)
        {
            _alBase.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get { return _alBase.SyncRoot; }
        }

        public IEnumerator GetEnumerator()
        {
            return _alBase.GetEnumerator();
        }

        #region Utility
        private void RaiseVariableAdded(IRecipeVariable varAdded)
        {
            if (VariableAdded != null)
            {
                VariableAddedEventArgs e = new VariableAddedEventArgs(this, varAdded);
                VariableAdded(this, e);
            }
        }

        private void RaiseVariableRemoved(IRecipeVariable varRemoved, int iIndex)
        {
            if (VariableRemoved != null)
            {
                VariableRemovedEventArgs e = new VariableRemovedEventArgs(this, varRemoved, iIndex);
                VariableRemoved(this, e);
            }
        }

        private void RaiseVariableInserted(IRecipeVariable varInserted, int iInsertionIndex)
        {
            if (VariableInserted != null)
            {
                VariableInsertedEventArgs e = new VariableInsertedEventArgs(this, varInserted, iInsertionIndex);
                VariableInserted(this, e);
            }
        }

        /// <summary>
        /// Returns -1 for an unknown id; an invalidated cache is rebuilt first.
        /// </summary>
        private int FindIndexById(int id)
        {
            if (_cacheId2Index == null) FillCaches();
            int index ;
            if (_cacheId2Index.TryGetValue(id, out index))
            {
                return index;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// The name set is patched directly, while both index caches are discarded and refilled
        /// without names because every later index shifts down by one. Example: removing index 1 of
        /// [a, b, c] leaves c at index 1 in the rebuilt caches. The event reports the old index.
        /// </summary>
        private void RemoveVariableAtIndex(int iIndex)
        {
            IRecipeVariable variable = this[iIndex];
            _alBase.RemoveAt(iIndex);
            _cacheVariableNames.Remove(variable.VariableName.ToLower());
            this.InvalidateCaches(false);
            FillCaches(false);
            RaiseVariableRemoved(variable, iIndex);
        }

        /// <summary>
        /// Creates only the caches that are missing, so a name set kept from earlier survives.
        /// </summary>
        private void CreateCache()
        {
            if (_cacheVar2Index == null)
            {
                _cacheVar2Index = new Dictionary<IRecipeVariable, int>(this._alBase.Count);
            }

            if (_cacheId2Index == null)
            {
                _cacheId2Index = new Dictionary<int, int>(this._alBase.Count);
            }

            if (_cacheVariableNames == null)
            {
                _cacheVariableNames = new HashSet<string>();
            }
        }

        /// <summary>
        /// With bAddVariableNames false, only the index caches are filled and the name set is left
        /// as it is.
        /// </summary>
        private void FillCaches(bool bAddVariableNames = true)
        {
            CreateCache();

            for (int i = 0; i < this._alBase.Count; i++)
            {
                IRecipeVariable v = (IRecipeVariable)this._alBase[i];
                AddRecipeVariableToCache(v, i, bAddVariableNames);
            }
        }

        private void AddRecipeVariableToCache(IRecipeVariable var, int index, bool bAddVariableNames)
        {
            // When the index caches are null, they are first filled from the list so that the
            // assignments below have dictionaries to write to.
            if (this._cacheVar2Index == null)
            {
                this.FillCaches();
            }

            // Only variables implementing IRecipeVariable3 get an id entry; other variables can be
            // found by object but not by id.
            IRecipeVariable3 v = var as IRecipeVariable3;

            this._cacheVar2Index[var] = index;
            if (v != null)
            {
                this._cacheId2Index[v.Id] = index;
            }

            if (bAddVariableNames)
            {
                // Names are lower-cased, so ContainsVariableName matches regardless of case.
                this._cacheVariableNames.Add(var.VariableName.ToLower());
            }
        }


        /// <summary>
        /// Discards both index caches; the name set is discarded as well unless
        /// bRecreateVariableNames is false.
        /// </summary>
        private void InvalidateCaches(bool bRecreateVariableNames = true)
        {
            this._cacheId2Index = null;
            this._cacheVar2Index = null;
            if (bRecreateVariableNames)
            {
                this._cacheVariableNames = null;
            }
        }

        #endregion Utility

        /// <summary>
        /// Example: if id 7 belongs to the variable at index 2, giving 7 to any other variable
        /// throws, while giving it to that same variable only resets the caches. The variable must
        /// be a RecipeVariable in this list.
        /// </summary>
        public void SetVariableId(IRecipeVariable variable, int id)
        {
            if (variable == null) throw new ArgumentNullException("variable");
            RecipeVariable var = variable as RecipeVariable;
            if (var == null) throw new ArgumentException("variable");

            // make sure the new id is not being used by a different variable
            int index = FindIndexById(id);
            if (index >= 0 && _alBase[index] != variable) throw new InvalidOperationException("Cannot reuse a id");

            // modifying the id property of a variable not existing in this variable list
            if (_alBase.IndexOf(variable) < 0)
            {
                throw new InvalidOperationException("Cannot modify the id of a variable from another IRecipeVariableList");
            }

            // modify the id property of the variable and update caches
            var.Id = id;
            // All caches are dropped, because the old id entry is now stale.
            InvalidateCaches();
        }

        /// <summary>
        /// The argument itself is not inserted. A clone with a new id from the parent and the
        /// parent's object guid goes in, and that clone is returned, so callers must use the
        /// returned object.
        /// </summary>
        public IRecipeVariable3 InsertVariableAt(IRecipeVariable var, int iInsertIndex)
        {
            Debug.Assert(_parentObject != null);
            if (var == null) throw new ArgumentNullException("var");
            // makes a copy, set new unique id and set parent objectguid
            RecipeVariable newVariable = (RecipeVariable)((RecipeVariable)var).Clone();
            newVariable.Id = (int)_parentObject.NextId();
            newVariable.DefinitionObjectGuid = this._parentObject.MetaObject.ObjectGuid;
            _alBase.Insert(iInsertIndex, newVariable);            
            // Inserting shifts later indexes, so the caches are dropped and rebuilt on the next
            // lookup.
            this.InvalidateCaches();
            RaiseVariableInserted(newVariable, iInsertIndex);
            return newVariable;
        }

        /// <summary>
        /// An unknown id is ignored without an exception.
        /// </summary>
        public void Remove(int id)
        {
            int index = FindIndexById(id);
            if (index >= 0)
            {
                RemoveVariableAtIndex(index);
            }
        }

        public IRecipeVariable3 GetVariableById(int id)
        {
            int index = FindIndexById(id);
            
            if (index >=0)
            {
                return (IRecipeVariable3)_alBase[index];
            }

            return null;
        }

        /// <summary>
        /// Returns the index of the removed item or -1 if the index couldn't be found
        /// </summary>
        /// <param name="id"></param>
        /// <returns>the index of the removed item or -1 if the index couldn't be found</returns>
        public int RemoveAndReturnIndex(int id)
        {
            int index = FindIndexById(id);
            if (index >= 0)
            {
                RemoveVariableAtIndex(index);
            }
            return index;
        }

        /// <summary>
        /// Gets a list of IRecipeVariable sorted for the structured view.
        /// </summary>
        /// <returns>The list of IRecipeVariable or null if the ArrayList was not instantiated, or is empty.</returns>
        public IEnumerable<IRecipeVariable> SortRecipeVariableListForStructuredView()
        {
            if (_alBase == null || _alBase.Count == 0)
            {
                return null;
            }

            // Sorting works on a copy, so the stored order is unchanged.
            var listToSort = new List<IRecipeVariable>();
            foreach (IRecipeVariable variable in _alBase)
            {
                listToSort.Add(variable);
            }

            listToSort.Sort(new RecipeComparer());

            return listToSort;
        }

        /// <summary>
        /// A null variableName throws from ToLower; the lookup runs against the lower-cased name
        /// set.
        /// </summary>
        public bool ContainsVariableName(string variableName)
        {
            if (this._cacheVariableNames == null)
            {
                FillCaches();
            }
            return this._cacheVariableNames.Contains(variableName.ToLower());
        }

        // only public for Unit tests
        public int GetIndexById(int id)
        {
            return FindIndexById(id);
        }

        /// <summary>
        /// Each index applies to the list as it stands after the previous removals: indexes {1, 1}
        /// on [a, b, c] remove b and then c. One VariableRemoved event is raised per removal, and
        /// the caches are rebuilt once at the end.
        /// </summary>
        public void RemoveVarsByIndex(IEnumerable<int> indexes, bool bRecreateVariableNames = true)
        {
            foreach (int index in indexes)
            {
                IRecipeVariable variable = this[index];
                _alBase.RemoveAt(index);
                if (_cacheVariableNames != null) _cacheVariableNames.Remove(variable.VariableName.ToLower());
                RaiseVariableRemoved(variable, index);
            }

            this.UpdateCaches(bRecreateVariableNames);
        }

        /// <summary>
        /// Works like InsertVariableAt, except that a non-negative iId replaces the freshly drawn
        /// id, and any variable already holding iId makes the call throw; NextId is still called in
        /// that case. The caches are left unchanged here, and UpdateCaches rebuilds them.
        /// </summary>
        public IRecipeVariable3 InsertVariablesAndUpdateId(IRecipeVariable3 recipeVariable, int iIndex, int iId)
        {
            Debug.Assert(this._parentObject != null);
            if (recipeVariable == null) throw new ArgumentNullException("recipeVariable");

            // makes a copy, set new unique id and set parent objectguid
            RecipeVariable newVariable = (RecipeVariable)((RecipeVariable)recipeVariable).Clone();
            newVariable.Id = (int)_parentObject.NextId();
            newVariable.DefinitionObjectGuid = this._parentObject.MetaObject.ObjectGuid;

            // if the variable id is >= 0 we preserve it
            if (iId >= 0)
            {
                int index = FindIndexById(iId);
                if (index >= 0 && _alBase[index] != newVariable) throw new InvalidOperationException("Cannot reuse a id");
                newVariable.Id = iId;
            }

            _alBase.Insert(iIndex, newVariable);
            RaiseVariableInserted(newVariable, iIndex);
            return newVariable;
        }

        /// <summary>
        /// Rebuilds the index caches from the list; with bRecreateVariableNames false, the name set
        /// is kept and not refilled.
        /// </summary>
        public void UpdateCaches(bool bRecreateVariableNames = true)
        {
            this.InvalidateCaches(bRecreateVariableNames);
            this.FillCaches(bRecreateVariableNames);
        }
    }
}
