using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// This interface represents a variable, that is made globally available for recipe setpoints.
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeVariable
	{
		/// <summary>
		/// The variable name of the recipe variable.
		/// </summary>
		string VariableName
		{
			// VariableName is the program variable, while Name is the displayed name; the two are
			// set separately.
			get;
			set;
		}

		/// <summary>
		/// The name of the recipe variable.
		/// </summary>
		string Name
		{
			get;
			set;
		}

		/// <summary>
		/// The type of the variable
		/// </summary>
		PELTELOR.ElreVia.Core.LanguageModel.TypeClass Type
		{
			// No setter: the type follows the variable and changes only through the
			// implementation, for example by UpdateVariableType in IRecipeVariable6.
			get;
		}

		/// <summary>
		/// The type of the variable as string constant.
		/// </summary>
		string TypeAsString
		{
			// String form of the type, read-only like Type.
			get;
		}

		/// <summary>
		/// <para>Creates instance to represent boundaries object of type <c>IRecipeVariableBoundaries</c>.</para>
		/// </summary>
		/// <returns>Boundaries object for this variable.</returns>
		IRecipeVariableBoundaries CreateBoundaries();

		/// <summary>
		/// The boundaries of the recipe variable. Is NULL if boundaries are unbounded.
		/// </summary>
		IRecipeVariableBoundaries Boundaries
		{
			// Null means the variable is unbounded, so callers must check for null before reading
			// LowerBound or UpperBound.
			get;
			// Boundaries of an incompatible type are rejected with
			// InvalidTypeForBoundariesException; build matching ones with CreateBoundaries.
			set;
		}
	}

	/// <summary>
	/// This interface represents a variable, that is made globally available for recipe setpoints.
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeVariable2 : IRecipeVariable
	{
		/// <summary>
		/// The comment of the variable
		/// </summary>
		string Comment
		{
			// Comment exists only from IRecipeVariable2 on; callers holding the base interface
			// must cast to reach it.
			get;
			set;
		}
	}

	/// <summary>
	/// <para>This interface represents a variable, that is made globally available for recipe setpoints.</para>
	/// <para>This interface extents <see cref="IRecipeVariable2"/> by <see cref="Id"/> property.</para>
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeVariable3 : IRecipeVariable2
	{
        /// <summary>
        /// Id of making variable unique and additionally used to provide order of recipe and recipe variables while using
        /// lists of type <see cref="IRecipeList2"/> and <see cref="IRecipeVariableList3"/>. To access by this id use 
        /// <see cref="IRecipeList2.GetRecipeById">GetRecipeById</see> or <see cref="IRecipeVariableList2.GetVariableById">GetVariableById</see>. The indexing operator (item property) 
        /// in these list class uses only the index of the list object and does not consider these ids.
        /// </summary>
        int Id { get; }
    }

	/// <summary>
	/// <para>This interface represents a variable, that is made globally available for recipe setpoints.</para>
    /// <para>This interface extends <see cref="IRecipeVariable3"/> by a variable name property.</para>
    /// </summary>
	[ReleasedInterface()]
	public interface IRecipeVariable4 : IRecipeVariable3
	{
        /// <summary>
		/// <para>Get or sets the name of this recipe variable to be used at recipe management runtime.</para>
        /// <para>This variable name is usually matching the <see cref="IRecipeVariable.VariableName"/> but may be changed in order to resolve
        /// variable names of the same variable times while matching variable names while loading recipes. This variable name
        /// corresponds to the homogenized variable.</para>
        /// </summary>
		string VariableNameInternal {get;set;}
    }

	/// <summary>
	/// <para>This interface represents a variable, that is made globally available for recipe setpoints.</para>
    /// <para>This interface extends <see cref="IRecipeVariable4"/> by a user defined type as string property.</para>
    /// </summary>
	[ReleasedInterface()]
	public interface IRecipeVariable5 : IRecipeVariable4
	{
		/// <summary>
		/// <para>The user defined type of the variable as string constant if applicable. For example STRING(255) of type declaration var : STRING(255).</para>
		/// </summary>
		string UserDefTypeAsString {get;set;}
	}

	/// <summary>
	/// <para>This interface represents a variable, that is made globally available for recipe setpoints.</para>
	/// <para>This interface adds method <c>UpdateVariableType</c> as an helper method for boundaries creation.</para>
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeVariable6 : IRecipeVariable5
	{
		/// <summary>
		/// <para>This method asks the PLC of the actual type in case of user defined types and updates all the varible type specific like
		/// type state and boundaries.</para>
		/// </summary>
		void UpdateVariableType();
	}
}
