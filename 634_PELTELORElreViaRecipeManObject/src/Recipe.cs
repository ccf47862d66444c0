/*
 * Holds one recipe: a name, an integer id, and a list of values kept in the same order as the
 * variables of a variable list, one value per variable. The constructor fills the values from the
 * list. The two internal variable-change methods insert or remove the value at a given position,
 * so value i keeps matching variable i. RecipeValues hands out an array built lazily from the
 * list, and every method that changes the list clears that array first so the next read rebuilds
 * it.
 */
using System;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.RecipeManObject
{
	#region Recipe

	/// ------------------------------------------------------------------------
	/// <summary>
	/// This class represents a single recipe.
	/// </summary>
	/// ------------------------------------------------------------------------
	[TypeGuid("{53080C72-C79F-4271-9865-791F591DCEF8}")]
	[StorageVersion("3.3.0.0")]
	public class Recipe : GenericObject2, IRecipe2
	{


		#region Fields

		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stName;

		[DefaultSerialization("Id")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private int _iId;

		[DefaultSerialization("Values")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ArrayList _alValues = new ArrayList();

		/// <summary>
		/// Snapshot returned by RecipeValues; null means it must be rebuilt. Callers share the same
		/// array instance until the next change to the value list.
		/// </summary>
		private IRecipeValue[] _cachedArray;

		#endregion




		#region Constructors

		internal Recipe(string stName, IRecipeVariableList variableList, long lId)
		{
			_stName = stName;
			// The long id is narrowed to int here because Id stores only an int.
			_iId = (int)lId;

			CreateRecipeValues(variableList);
		}


		/// <summary>
		/// Parameterless constructor for deserialization and other serialization.
		/// </summary>
		public Recipe()
		{
		}

		#endregion




		#region Id

		/// <summary>
		/// Property giving access to the recipe id.
		/// </summary>
		public int Id
		{
			get { return _iId; }
			internal set { _iId = value; }
		}

		#endregion




		#region Name

		/// <summary>
		/// Property giving access to the recipe name.
		/// </summary>
		public string Name
		{
			get { return _stName; }

			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_stName = value;
			}
		}

		#endregion




		#region RecipeValues

		/// <summary>
		/// Property giving access to the recipe value objects.
		/// </summary>
		public IRecipeValue[] RecipeValues
		{
			get
			{
				// Built on the first read after a change; with three values the array has length 3
				// and stays cached until a variable is added or removed.
				if (_cachedArray == null)
				{
					_cachedArray = new IRecipeValue[_alValues.Count];
					_alValues.CopyTo(_cachedArray);
				}
				return _cachedArray;
			}
		}

		#endregion




		#region VariableRemoved

		internal void VariableRemoved(int iIndex)
		{
			// Clearing the cache first means a later read never returns an array that still holds
			// the removed value.
			_cachedArray = null;
			_alValues.RemoveAt(iIndex);
		}

		#endregion




		#region VariableAdded

		internal void VariableAdded(int iInsertionIndex, IRecipeVariable variable)
		{
			_cachedArray = null;
			// A fresh value typed from the variable goes to the variable's own index, so inserting
			// at 1 shifts the old values from index 1 onward up by one.
			_alValues.Insert(iInsertionIndex, new RecipeValue(variable.Type));
		}

		#endregion




		#region CreateRecipeValues

		void CreateRecipeValues(IRecipeVariableList variableList)
		{
			Debug.Assert(variableList != null);

			_cachedArray = null;

			// Appends in list order, so the values start out aligned with the variables by index.
			foreach (IRecipeVariable variable in variableList)
				_alValues.Add(new RecipeValue(variable.Type));
		}

		#endregion


	}

	#endregion



}
