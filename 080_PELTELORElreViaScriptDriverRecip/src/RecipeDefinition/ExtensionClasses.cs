/*
 * Exposes a recipe definition object to scripts through wrappers: a marker for definitions that
 * hold no recipe, list wrappers for variables and recipes, wrappers for a single variable or
 * recipe, and a disposable edit scope. The wrappers store only the ScriptRecipeDefinitionObject
 * plus a key, which is a variable Id or a recipe name. They look up the underlying object again on
 * every access through GetReadable, so they follow later changes. Each write opens a Modifyable
 * from GetModifyable, changes its Object and then calls Commit. Leaving the using block without
 * Commit hands the object back through Dispose with commit false. Name lookups in this code ignore
 * case by comparing ToLowerInvariant forms.
 */
using System;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptDriverRecipe.RecipeDefinition
{
 
    /// <summary>
    /// Besteht ein Recipedefinition Object nicht aus einem Recipe-Object, dann kommt dieses Objekt zum Einsatz.
    /// </summary>
    internal class NoRecipeDefinitionObject : IScriptRecipeDefinitionMarker
    {
        /// <summary>
        /// The private constructor leaves Singleton as the only instance, so callers share it
        /// rather than allocating new ones.
        /// </summary>
        private NoRecipeDefinitionObject()
        {
        }

        /// <summary>
        /// Always false, so code testing the marker can tell this case apart from a real recipe
        /// definition.
        /// </summary>
        public bool is_recipedefinition
        {
            get { return false; }
        }
        internal readonly static NoRecipeDefinitionObject Singleton = new NoRecipeDefinitionObject();
    }


    /// <summary>
    /// Implementation of IScriptRecipeVariableList.
    /// </summary>
    internal class ScriptRecipeVariableList : IScriptRecipeVariableList
    {
        /// <summary>
        /// Owner of the recipe definition; every read goes through its GetReadable and every write
        /// through its GetModifyable.
        /// </summary>
        private readonly ScriptRecipeDefinitionObject _base;

        internal ScriptRecipeVariableList(ScriptRecipeDefinitionObject baseObject)
        {
            _base = baseObject;
        }

        /// <summary>
        /// Wraps by variable Id rather than by reference, so the returned wrapper resolves the
        /// variable again on each later access.
        /// </summary>
        private IScriptRecipeVariable Wrap(IRecipeVariable6 recipeVariable)
        {
            return new ScriptRecipeVariable(_base, recipeVariable.Id);
        }

        private bool RecipeVariableNameExists(IRecipeDefinitionObject2 recipeDefinition, string variableName)
        {
            return ((IRecipeVariableList4)recipeDefinition.Variables).ContainsVariableName(variableName);
        }

        /// <summary>
        /// Linear search on lowercased names, so "Speed" matches "SPEED". Returns the first match,
        /// or null when none matches; a null variableName throws NullReferenceException at
        /// ToLowerInvariant.
        /// </summary>
        internal static IRecipeVariable FindRecipeVariableByName(IRecipeVariableList recipeVariableList, string variableName)
        {
            for (int i = 0; i < recipeVariableList.Count; i++)
            {
                if (recipeVariableList[i].VariableName.ToLowerInvariant().Equals(variableName.ToLowerInvariant()))
                {
                    return recipeVariableList[i];
                }
            }
            return null;
        }

        public IScriptRecipeVariable add(string variableName)
        {
            // An empty name is reported with ArgumentNullException too, not only null.
            if (string.IsNullOrEmpty(variableName)) { throw new ArgumentNullException("variableName"); }

            // The duplicate check runs on the readable object before any edit scope is opened.
            IRecipeDefinitionObject2 recipe = _base.GetReadable();
            if (RecipeVariableNameExists(recipe, variableName))
            {
                throw new ArgumentException(string.Format(Strings.VariableNameAlreadyExisting, variableName));
            }

            using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
            {
                // The definition object creates the variable, but it only becomes part of the
                // definition once added to Variables; Commit then stores the change.
                IRecipeVariable newVariable = modifyable.Object.CreateVariable();
                newVariable.VariableName = variableName;
                modifyable.Object.Variables.Add(newVariable);
                modifyable.Commit();
                // Wrap takes only the Id of newVariable, so the wrapper keeps nothing from the
                // edit scope after the using block disposes it.
                return Wrap((IRecipeVariable6)newVariable);
            }
        }

        public IScriptRecipeVariable insert_at(string variableName, int index)
        {
            if (string.IsNullOrEmpty(variableName)) { throw new ArgumentNullException("variableName"); }

            IRecipeDefinitionObject2 recipe = _base.GetReadable();
            if (RecipeVariableNameExists(recipe,variableName))
            {
                throw new ArgumentException(string.Format(Strings.VariableNameAlreadyExisting, variableName));
            }

            using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
            {
                IRecipeVariable newVariable = modifyable.Object.CreateVariable();
                newVariable.VariableName = variableName;
                ((IRecipeVariableList2)modifyable.Object.Variables).InsertVariableAt(newVariable, index);
                modifyable.Commit();
                return Wrap((IRecipeVariable6)newVariable);
            }
        }
        /// <summary>
        /// Matches the name case-insensitively. When nothing matches, the lookup yields null, and
        /// what Remove does with null depends on that list.
        /// </summary>
        public void remove(string variableName)
        {
            using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
            {
                var variableList = modifyable.Object.Variables;
                var removeVariable = FindRecipeVariableByName(variableList, variableName);
                variableList.Remove(removeVariable);
                modifyable.Commit();
            }
        }
        public void remove_at(int index)
        {
            using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
            {
                var variableList = modifyable.Object.Variables;
                // The index is read from the list held by the edit scope, so that list's indexer
                // handles an out-of-range value.
                var removeVariable = variableList[index];
                variableList.Remove(removeVariable);
                modifyable.Commit();
            }
        }

        public IScriptRecipeVariable this[int index]
        {
            get
            {
                // Both bounds are checked here, giving ArgumentOutOfRangeException instead of
                // whatever the underlying list would throw.
                if (index < 0) { throw new ArgumentOutOfRangeException("index"); }
                if (index >= __len__()) { throw new ArgumentOutOfRangeException("index"); }
                return Wrap((IRecipeVariable6)_base.GetReadable().Variables[index]);
            }
        }
        /// <summary>
        /// Counts the variables of the current readable definition, recomputed on every call.
        /// </summary>
        public int __len__()
        {
            return _base.GetReadable().Variables.Count;
        }

        public IEnumerator<IScriptRecipeVariable> GetEnumerator()
        {
            // Count and element are read again through GetReadable on each step, so the loop
            // follows additions and removals made while it runs. If an item is removed mid-loop,
            // the items after it shift down by one.
            for (int i = 0; i < _base.GetReadable().Variables.Count; i++)
            {
                var variableList = _base.GetReadable().Variables[i];
                yield return Wrap((IRecipeVariable6)variableList);
            }
        }

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both paths give the same
        /// items.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Implementation of IScriptRecipeList.
    /// </summary>
    internal class ScriptRecipeList : IScriptRecipeList
    {
        private readonly ScriptRecipeDefinitionObject _base;

        internal ScriptRecipeList(ScriptRecipeDefinitionObject baseObject)
        {
            _base = baseObject;
        }

        /// <summary>
        /// Keyed by recipe Name; ScriptRecipe finds the recipe again by a case-insensitive name
        /// search on every access.
        /// </summary>
        private IScriptRecipe Wrap(IRecipe recipe)
        {
            return new ScriptRecipe(_base, recipe.Name);
        }

        public int __len__()
        {
            return _base.GetReadable().Recipes.Count;
        }
        public IScriptRecipe this[int index]
        {
            get
            {
                if (index < 0) { throw new ArgumentOutOfRangeException("index"); }
                if (index >= __len__()) { throw new ArgumentOutOfRangeException("index"); }
                return Wrap(_base.GetReadable().Recipes[index]);
            }
        }

        public IScriptRecipe create(string recipeName)
        {
            if (string.IsNullOrEmpty(recipeName)) { throw new ArgumentNullException("recipeName"); }
            // The check is case-insensitive, so an existing "Batch1" rejects a new "BATCH1".
            if (ScriptRecipe.RecipeNameExists(_base.GetReadable().Recipes,recipeName))
            {
                throw new ArgumentException(string.Format(Strings.RecipeNameAlreadyExisting, recipeName));
            }

            using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
            {
                // The name is passed to CreateRecipe; the recipe joins Recipes, and is saved, only
                // through the Add and Commit that follow.
                IRecipe newRecipe = modifyable.Object.CreateRecipe(recipeName);
                modifyable.Object.Recipes.Add(newRecipe);
                modifyable.Commit();
                return Wrap(newRecipe);
            }
        }
        
        public void remove(string recipeName)
        {
            // The lookup and removal both run on the object held by the edit scope; a name that
            // matches nothing passes null to Remove.
            using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
            {
                var recipeList = modifyable.Object.Recipes;
                var removeRecipe = ScriptRecipe.FindRecipeByName(recipeList,recipeName);
                recipeList.Remove(removeRecipe);
                modifyable.Commit();
            }
        }

        public IEnumerator<IScriptRecipe> GetEnumerator()
        {
            for (int i = 0; i < _base.GetReadable().Recipes.Count; i++)
            {
                var recipeList = _base.GetReadable().Recipes[i];
                yield return Wrap(recipeList);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Implementation of IScriptRecipeVariable.
    /// </summary>
    internal class ScriptRecipeVariable : IScriptRecipeVariable
    {
        private readonly ScriptRecipeDefinitionObject _base;
        /// <summary>
        /// Stable key for this variable; each property resolves the variable from it through
        /// GetVariableById.
        /// </summary>
        private readonly int _id;

        internal ScriptRecipeVariable(ScriptRecipeDefinitionObject baseObject, int id)
        {
            _base = baseObject;
            _id = id;
        }

        private IRecipeVariable3 RecipeVariableToRead
        {
            get
            {
                // Resolved again on every get, so a getter that reads it twice, as min_value does,
                // performs two lookups.
                return ((IRecipeVariableList2)_base.GetReadable().Variables).GetVariableById(_id);
            }
        }

        private IRecipeVariable3 RecipeVariableToModify(Modifyable<IRecipeDefinitionObject2> modifyable)
        {
            // Looks up the variable in the object held by the edit scope, so changes reach the
            // object that Commit hands back.
            return ((IRecipeVariableList2)modifyable.Object.Variables).GetVariableById(_id);
        }

        public string variablename
        {
            get
            {
                return RecipeVariableToRead.VariableName;
            }
        }
        public string type
        {
            get
            {
                return RecipeVariableToRead.TypeAsString;
            }
        }
        public string name
        {
            get
            {
                return RecipeVariableToRead.Name;
            }
            set
            {
                // Each setter opens and commits its own scope, so setting name and comment one
                // after the other commits twice.
                using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
                {
                    RecipeVariableToModify(modifyable).Name = value;
                    modifyable.Commit();
                }
            }
        }
        public string comment
        {
            get
            {
                return RecipeVariableToRead.Comment;
            }
            set
            {
                using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
                {
                    RecipeVariableToModify(modifyable).Comment = value;
                    modifyable.Commit();
                }
            }
        }
        public string min_value
        {
            get
            {
                // Returns an empty string, not null, when the variable has no boundaries.
                if (RecipeVariableToRead.Boundaries == null) { return string.Empty; }
                return RecipeVariableToRead.Boundaries.LowerBound;
            }
            set
            {
                using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
                {
                    var recipeVariableToModify = RecipeVariableToModify(modifyable);
                    // The first bound set creates the Boundaries object. For example, setting
                    // min_value to "0" on a variable without boundaries creates one with
                    // LowerBound "0", and UpperBound keeps whatever CreateBoundaries gave it.
                    if (recipeVariableToModify.Boundaries == null)
                    {
                        var boundaries = recipeVariableToModify.CreateBoundaries();
                        boundaries.LowerBound = value;
                        recipeVariableToModify.Boundaries = boundaries;
                    }
                    else
                    {
                        recipeVariableToModify.Boundaries.LowerBound = value;
                    }
                    modifyable.Commit();
                }
            }
        }
        public string max_value
        {
            get
            {
                if (RecipeVariableToRead.Boundaries == null) { return string.Empty; }
                return RecipeVariableToRead.Boundaries.UpperBound;
            }
            set
            {
                using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
                {
                    var recipeVariableToModify = RecipeVariableToModify(modifyable);
                    // Mirrors min_value: creates Boundaries on first use and otherwise changes
                    // only UpperBound.
                    if (recipeVariableToModify.Boundaries == null)
                    {
                        var boundaries = recipeVariableToModify.CreateBoundaries();
                        boundaries.UpperBound = value;
                        recipeVariableToModify.Boundaries = boundaries;
                    }
                    else
                    {
                        recipeVariableToModify.Boundaries.UpperBound = value;
                    }
                    modifyable.Commit();
                }
            }
        }
    }

    /// <summary>
    /// Implementation of IScriptRecipe.
    /// </summary>
    internal class ScriptRecipe : IScriptRecipe
    {
        private readonly ScriptRecipeDefinitionObject _base;
        /// <summary>
        /// Key used to find the recipe again on each access; recipename returns this stored value,
        /// not one read from the definition.
        /// </summary>
        private readonly String _recipeName;

        internal ScriptRecipe(ScriptRecipeDefinitionObject baseObject, String recipeName)
        {
            _base = baseObject;
            _recipeName = recipeName;
        }
        /// <summary>
        /// Same case-insensitive comparison as FindRecipeByName; stops at the first match.
        /// </summary>
        internal static bool RecipeNameExists(IRecipeList recipeList, string recipeName)
        {
            for (int i = 0; i < recipeList.Count; i++)
            {
                if (recipeList[i].Name.ToLowerInvariant().Equals(recipeName.ToLowerInvariant()))
                {
                    return true;
                }
            }
            return false;
        }

        internal static IRecipe FindRecipeByName(IRecipeList recipeList, string recipeName)
        {
            for (int i = 0; i < recipeList.Count; i++)
            {
                if (recipeList[i].Name.ToLowerInvariant().Equals(recipeName.ToLowerInvariant()))
                {
                    return recipeList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when no recipe with _recipeName exists in the definition.
        /// </summary>
        private IRecipe RecipeToRead(IRecipeDefinitionObject2 recipeDefinition)
        {
            return FindRecipeByName(recipeDefinition.Recipes,_recipeName);
        }

        private IRecipe RecipeToModify(Modifyable<IRecipeDefinitionObject2> modifyable)
        {
            return FindRecipeByName(modifyable.Object.Recipes, _recipeName);
        }
        public String recipename
        {
            get { return _recipeName; }
        }

        public String get_value(String variableName)
        {
            IRecipeDefinitionObject2 readable = _base.GetReadable();
            IRecipe rr = RecipeToRead(readable);
            // Values are stored by variable position. If variable "Temp" sits at index 2 in
            // Variables, its value for this recipe is RecipeValues[2].
            IRecipeVariableList rvList = readable.Variables;
            IRecipeVariable recipeVar = ScriptRecipeVariableList.FindRecipeVariableByName(rvList, variableName);
            // The position comes from IndexOf on the same readable Variables list that the name
            // search used, so both refer to one snapshot of the order.
            return rr.RecipeValues[rvList.IndexOf(recipeVar)].Value;
        }

        public String get_value_at(int index)
        {
            IRecipeDefinitionObject2 readable = _base.GetReadable();
            // The index goes straight to RecipeValues with no bound check here; it is the
            // variable's position in Variables.
            return RecipeToRead(readable).RecipeValues[index].Value;
        }

        public void set_value(String variableName, String value)
        {
            using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
            {
                IRecipe rr = RecipeToModify(modifyable);
                // Uses the Variables list of the modifiable object, so the position matches the
                // RecipeValues that are being written.
                IRecipeVariableList rvList = modifyable.Object.Variables;
                IRecipeVariable recipeVar = ScriptRecipeVariableList.FindRecipeVariableByName(rvList, variableName);
                rr.RecipeValues[rvList.IndexOf(recipeVar)].Value = value;
                modifyable.Commit();
            }
        }

        public void set_value_at(int index, String value)
        {
            using (Modifyable<IRecipeDefinitionObject2> modifyable = _base.GetModifyable())
            {
                IRecipe rr = RecipeToModify(modifyable);
                // Writes by position, without checking that a variable exists at that index.
                rr.RecipeValues[index].Value = value;
                modifyable.Commit();
            }
        }
    }

    /// <summary>
    /// helper to aviod try-finaly
    /// </summary>
    internal sealed class Modifyable<T> : IDisposable
    {
        /// <summary>
        /// Holds the meta object for the edit; Object casts the meta object's Object to T on every
        /// access.
        /// </summary>
        internal Modifyable(IMetaObject meta)
        {
            MetaObject = meta;
        }
        private IMetaObject MetaObject { get; set; }
        public T Object
        {
            // Throws InvalidCastException if the held object is not a T. After Commit or Dispose,
            // MetaObject is null and this getter throws NullReferenceException.
            get { return (T)MetaObject.Object; }
        }
        /// <summary>
        /// After Commit this does nothing, because Commit cleared MetaObject. Otherwise it hands
        /// the object back with commit false, and a second call also does nothing.
        /// </summary>
        public void Dispose()
        {
            if (MetaObject != null)
            {
                APEnvironment.ObjectMgr.SetObject(MetaObject, false, null);
                MetaObject = null;
            }
        }
        /// <summary>
        /// Clearing MetaObject means only the first Commit reaches the object manager and stops the
        /// later Dispose from calling SetObject a second time.
        /// </summary>
        public void Commit()
        {
            if (MetaObject != null)
            {
                // even if parameter commit is false, the object manager will check for changes.
                APEnvironment.ObjectMgr.SetObject(MetaObject, true, null);
                MetaObject = null;
            }
        }
    }
}
