/*
 * Ordered collection of recipes that keeps every recipe's values in step with a variable list.
 * AttachToVariableList subscribes to that list's add, insert and remove events, and each handler
 * forwards the change to every recipe at the matching index. Recipes can be found and removed by
 * position, by object or by id, and id lookups scan the list in order. InsertRecipeAt stores a
 * clone with a new id taken from ParentObject, so that property must be set before it is called.
 */
using System;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
namespace PELTELOR.ElreVia.RecipeManObject
{
	#region RecipeList

	[TypeGuid ("{361612E3-B6F9-4397-98A8-756875B9E479}")]
	[StorageVersion("3.3.0.0")]
	public class RecipeList : GenericObject2, IRecipeList2
	{
		[DefaultSerialization("Recipes")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ArrayList _alBase = new ArrayList();
		private RecipeVariableList _variableList;
		private RecipeDefinitionObject _parentObject;


		public RecipeList()
		{
		}

		internal RecipeDefinitionObject ParentObject
		{
			get { return _parentObject; }
			set { _parentObject = value; }
		}

		internal void AttachToVariableList(RecipeVariableList variableList)
		{
			if (variableList == null)
				throw new ArgumentNullException("variableList");

			// The previous list is unsubscribed first, so re-attaching leaves one set of handlers
			// and later changes to the old list no longer alter these recipes.
			if (_variableList != null)
			{
				_variableList.VariableAdded -= new VariableAddedEventHandler(OnVariableAdded);
				_variableList.VariableInserted -= new VariableInsertedEventHandler(OnVariableInserted);
				_variableList.VariableRemoved -= new VariableRemovedEventHandler(OnVariableRemoved);
			}

			_variableList = variableList;

			variableList.VariableAdded += new VariableAddedEventHandler(OnVariableAdded);
			variableList.VariableInserted += new VariableInsertedEventHandler(OnVariableInserted);
			variableList.VariableRemoved += new VariableRemovedEventHandler(OnVariableRemoved);
		}

		private void OnVariableRemoved(object sender, VariableRemovedEventArgs args)
		{
			// Every element must be a Recipe because each one is cast before its values are
			// adjusted; the same removed index is applied to each recipe.
			foreach(object recipeAsObject in _alBase)
			{
				Recipe recipe = (Recipe)recipeAsObject;
				recipe.VariableRemoved(args.RemovedVarIndex);
			}
		}

		private void OnVariableInserted(object sender, VariableInsertedEventArgs args)
		{
			foreach(object recipeAsObject in _alBase)
			{
				Recipe recipe = (Recipe)recipeAsObject;
				recipe.VariableAdded(args.InsertionIndex, args.InsertedVariable);
			}

		}

		private void OnVariableAdded(object sender, VariableAddedEventArgs args)
		{
			foreach(Recipe recipe in _alBase)
				recipe.VariableAdded(recipe.RecipeValues.Length, args.AddedVar);
		}


		/// <summary>
		/// Property giving access to the managed objects (recipes).
		/// </summary>
		public IRecipe this[int iIndex]
		{
			get { return (IRecipe)_alBase[iIndex]; }
		}

		public void Remove(IRecipe recipe)
		{
			int index = _alBase.IndexOf(recipe);
			// Throws when the recipe is not in the list, unlike Remove(int), which ignores an
			// unknown id.
			if (index == -1)
				throw new System.ArgumentOutOfRangeException("recipe");
			else
				_alBase.RemoveAt(index);
		}

		public void Add(IRecipe recipe)
		{
			// Stores the recipe as given; the event handlers and id lookups later cast every
			// element to Recipe.
			_alBase.Add(recipe);
		}

		public int IndexOf(IRecipe recipe)
		{
			return _alBase.IndexOf(recipe);
		}

		//
		// ICollection Implementation
		//
		public bool IsSynchronized
		{
			get { return _alBase.IsSynchronized; }
		}

		public int Count
		{
			get{ return _alBase.Count; }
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

		#region IRecipeList2 Implementation
		public void SetRecipeId(IRecipe recipe, int id)
		{
			if (recipe == null)
				throw new ArgumentNullException("recipe");

			if (! (recipe is Recipe))
				throw new ArgumentException("recipe");

			// An id already held by a different recipe is rejected, but re-setting a recipe's own
			// id passes. If the recipe with id 7 sits at index 2 and is given 7 again, the entry
			// found is the same object.
			int existingIndexForId = FindIndexById(id);
			if (existingIndexForId >= 0 && _alBase[existingIndexForId] != recipe)
				throw new InvalidOperationException("Cannot reuse a id");

			// Only members of this list may have their id changed.
			if (_alBase.IndexOf(recipe) < 0)
				throw new InvalidOperationException("Cannot modify the id of a recipe from another IRecipeList");

			((Recipe)recipe).Id = id;
		}

		public IRecipe2 GetRecipeById(int id)
		{
			int index = FindIndexById(id);
			if (index >= 0)
				return (IRecipe2)_alBase[index];

			return null;
		}

		/// <summary>
		/// An unknown id is ignored without an error.
		/// </summary>
		public void Remove(int id)
		{
			int index = FindIndexById(id);
			if (index >= 0)
				_alBase.RemoveAt(index);
		}

		public IRecipe2 InsertRecipeAt(IRecipe2 recipe, int iInsertIndex)
		{
			// ParentObject supplies the new id, so it has to be set before any insertion.
			Debug.Assert(_parentObject != null);

			if (recipe == null)
				throw new ArgumentNullException("recipe");

			// The list stores a clone rather than the argument, and the clone gets a fresh id from
			// the parent instead of the source's id. Callers must use the returned object.
			Recipe insertRecipe = (Recipe)((Recipe)recipe).Clone();
			insertRecipe.Id = (int)_parentObject.NextId();

			_alBase.Insert(iInsertIndex, insertRecipe);

			return insertRecipe;
		}

		private int FindIndexById(int id)
		{
			// Linear scan that returns the first matching position, or -1 when no recipe has the
			// id.
			for (int index = 0; index < Count; ++index)
				if (((Recipe)_alBase[index]).Id == id)
					return index;

			return -1;
		}
		#endregion
	}

	#endregion
}
