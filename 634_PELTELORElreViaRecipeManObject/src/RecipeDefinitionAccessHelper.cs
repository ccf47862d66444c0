namespace PELTELOR.ElreVia.RecipeManObject
{
	using System;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LanguageModelUtilities;

	#region Class RecipeDefinitionAccessHelper

	/// <summary>
	/// Class which helps accessing the RecipeDefinitionObject.
	/// </summary>
	class RecipeDefinitionAccessHelper
	{
		private IRecipeList2 _recipes;
		private IRecipeVariableList2 _variables;
		private int _nProjectHandle;
		private Guid _objectGuid;

		/// <summary>
		/// Instantiation of a new accesshelper class with the recipe definition objects project handle
		/// and its guid (ObjectGuid).
		/// Here the object will be accessed only to read.
		/// </summary>
		public RecipeDefinitionAccessHelper(Int32 nProjectHandle, Guid gdRecipeDefinition)
		{
			// This opens the object for reading only, so changes go through
			// AssignRecipeValuesWithoutEditor, which reopens it for modification.
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdRecipeDefinition);
			Initialize((IRecipeDefinitionObject)mo.Object);
		}

		/// <summary>
		/// Instantiation of a new accesshelper class with the recipe definition object.
		/// This instantiation should be used if the object is already accessed to modify in a meta object.
		/// (MetaObject).
		/// </summary>
		public RecipeDefinitionAccessHelper(IRecipeDefinitionObject rdo)
		{
			if (rdo == null)
				throw new ArgumentNullException("rdo");

			Initialize(rdo);
		}

		internal Int32 ProjectHandle
		{
			get { return _nProjectHandle; }
		}//_nProjectHandle


		internal Guid ObjectGuid
		{
			get { return _objectGuid; }
		}//_objectGuid


		/// <summary>
		/// Initializes the instance of the Accesshelper.
		/// </summary>
		private void Initialize(IRecipeDefinitionObject rdo)
		{
			System.Diagnostics.Debug.Assert(rdo != null, "rdo != null");
			System.Diagnostics.Debug.Assert(rdo.MetaObject != null, "rdo.MetaObject != null");

			// The casts assume the lists implement the "2" interfaces and throw
			// InvalidCastException otherwise.
			_recipes = (IRecipeList2)rdo.Recipes;
			_variables = (IRecipeVariableList2)rdo.Variables;
			_nProjectHandle = rdo.MetaObject.ProjectHandle;
			_objectGuid = rdo.MetaObject.ObjectGuid;
		}//initialize



		/// <summary>
		/// Gets recipe of the assigned recipe definitions object.
		/// </summary>
		internal IRecipeList2 Recipes
		{
			get { return _recipes; }
		}

		/// <summary>
		/// Finds the recipe with the given id in the recipe list of the assigned
		/// recipe definition object.
		/// </summary>
		internal IRecipe2 FindRecipeId(Int32 iId)
		{
			return _recipes.GetRecipeById(iId);
		}

		/// <summary>
		/// Gets number of variables of the assigned recipe definitions object.
		/// </summary>
		internal Int32 VariableCount
		{
			get { return _variables.Count; }
		}

		/// <summary>
		/// Finds the index of the variable with the id in the variable list of
		/// the assigend recipe definitions object.
		/// </summary>
		internal Int32 GetVariableIndexById(Int32 iId)
		{
			IRecipeVariable3 var = (IRecipeVariable3)_variables.GetVariableById(iId);
			if (var == null)
				return -1;

			// Returns the position in the variable list. RecipeValues is indexed by this same
			// position, not by id.
			return _variables.IndexOf(var);
		}


		internal IRecipeVariable GetVariableById(Int32 iId)
		{
			return _variables.GetVariableById(iId);
		}

		/// <summary>
		/// Finds the recipe with the given name in the recipe list of the assigend recipe
		/// definitions object.
		/// (Name Comparison is done without changing cases (exact string comparison)).
		/// </summary>
		internal IRecipe2 FindRecipeByName(string stRecipeName)
		{
			System.Diagnostics.Debug.Assert(stRecipeName != null, "stRecipeName != null");

			for (Int32 i = 0; i < _recipes.Count; i++)
			{
				// The first exact, case-sensitive match wins, so duplicate names after the first
				// are never returned.
				if (_recipes[i].Name == stRecipeName)
					return (IRecipe2)_recipes[i];
			}

			return null;
		}

		/// <summary>
		/// Assigns the values from the <paramref name="dictVarId2Value"/> to the recipe meta object specified
		/// by <paramref name="recipe"/> - the meta object after this call will be invalid.
		/// </summary>
		/// <param name="recipe"></param>
		/// <param name="dictVarId2Value"></param>
		internal void AssignRecipeValuesWithoutEditor(IRecipe2 recipe, Dictionary<Int32, IRecipeLoadedEntry> dictVarId2Value, IRecipeManagerStorageSettings storageSettings)
		{
			System.Diagnostics.Debug.Assert(recipe != null, "recipe != null");
			if (recipe == null)
				throw new ArgumentNullException("reicpe");

			System.Diagnostics.Debug.Assert(dictVarId2Value != null, "dictVarId2Value != null");
			if (dictVarId2Value == null)
				throw new ArgumentNullException("dictVarId2Value");

			IMetaObject mo = null;
			Boolean bDirty = false;
			try
			{
				// grep the current recipe definition object in modify mode
				mo = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				// A second helper wraps the object opened for modification, so ids resolve against
				// that copy.
				RecipeDefinitionAccessHelper accessHelp = new RecipeDefinitionAccessHelper((IRecipeDefinitionObject)mo.Object);

				// grep the recipe with the given id
				IRecipe recModify = accessHelp.FindRecipeId(recipe.Id);
				if (recModify == null)
					throw new System.Exception(String.Format(Strings.RecipeNotFound_Error, recipe.Name));

				foreach (KeyValuePair<Int32, IRecipeLoadedEntry> kvp in dictVarId2Value)
				{
					// grep the variable with the given id in the recipe definition
					Int32 nIndex = accessHelp.GetVariableIndexById(kvp.Key);
					// Any unknown variable id aborts the whole assignment. bDirty then stays
					// false, and SetObject releases the object without committing.
					if (nIndex < 0)
						throw new System.Exception(Strings.VariableNotFound_Error);

					// grep the complete variable (and assign the new value)
					IRecipeVariable varUpdate = accessHelp.GetVariableById(kvp.Key);

					IRecipeLoadedEntry recLoadedValue = kvp.Value;
					recModify.RecipeValues[nIndex].Value = recLoadedValue.Value;
					if (varUpdate is IRecipeVariable3)
					{
						IRecipeVariable3 recVar3 = varUpdate as IRecipeVariable3;
						// ColumnList is searched as text for the digits "3" to "6", which select
						// the name, comment, min and max columns.
						if(storageSettings.ColumnList.Contains("3"))
							recVar3.Name = recLoadedValue.Name;
						if(storageSettings.ColumnList.Contains("4"))
							recVar3.Comment = recLoadedValue.Comment;
						if(storageSettings.ColumnList.Contains("5"))
							recVar3.Boundaries.LowerBound = recLoadedValue.MinVal;
						if(storageSettings.ColumnList.Contains("6"))
							recVar3.Boundaries.UpperBound = recLoadedValue.MaxVal;
					}
				}//inner for - iterate over variables to find in the dictionary

				bDirty = true;
			}
			finally
			{
				// SetObject always runs so the object is never left locked. Only a loop that
				// finished commits the changes.
				if (mo != null)
					APEnvironment.ObjectMgr.SetObject(mo, bDirty, null);
			}//finally
		}

		/// <summary>
		/// Assigns the values from the <paramref name="dictVarId2Value"/> to the recipe meta object specified
		/// by <paramref name="recipe"/> - the meta object after this call will be invalid.
		/// </summary>
		/// <param name="recipe"></param>
		/// <param name="dictVarId2Value"></param>
		internal void AssignRecipeValuesWithoutEditor(IRecipe2 recipe, Dictionary<Int32, String> dictVarId2Value)
		{
			System.Diagnostics.Debug.Assert(recipe != null, "recipe != null");
			if (recipe == null)
				throw new ArgumentNullException("reicpe");

			System.Diagnostics.Debug.Assert(dictVarId2Value != null, "dictVarId2Value != null");
			if (dictVarId2Value == null)
				throw new ArgumentNullException("dictVarId2Value");

			IMetaObject mo = null;
			Boolean bDirty = false;
			try
			{
				// grep the current recipe definition object in modify mode
				mo = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				RecipeDefinitionAccessHelper accessHelp = new RecipeDefinitionAccessHelper((IRecipeDefinitionObject)mo.Object);

				// grep the recipe with the given id
				IRecipe recModify = accessHelp.FindRecipeId(recipe.Id);
				if (recModify == null)
					throw new System.Exception(String.Format(Strings.RecipeNotFound_Error, recipe.Name));

				foreach (KeyValuePair<Int32, String> kvp in dictVarId2Value)
				{
					// grep the variable with the given id in the recipe definition
					Int32 nIndex = accessHelp.GetVariableIndexById(kvp.Key);
					if (nIndex < 0)
						throw new System.Exception(Strings.VariableNotFound_Error);


					// set the new value
					recModify.RecipeValues[nIndex].Value = kvp.Value;
				}//inner for - iterate over variables to find in the dictionary

				bDirty = true;
			}
			finally
			{
				if (mo != null)
					APEnvironment.ObjectMgr.SetObject(mo, bDirty, null);
			}//finally
		}


	}//class RecipeDefinitionAccessHelper

	#endregion Class RecipeDefinitionAccessHelper

}
