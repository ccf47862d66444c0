using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// This interface represents the definition of a set of recipes, includes the variables and recipes.
	/// </summary>
    [ReleasedInterface()]
    public interface IRecipeDefinitionObject : IObject, System.ICloneable, System.IComparable, IGenericObject, IArchivable
	{
		/// <summary>
		/// <para>Creates a new variable with is member of this recipe definition object.
		/// After successful insert into list of variables the <see cref="IRecipeVariableList.VariableAdded"/> event gets fired.</para>
		/// </summary>
		/// <returns>The new created variable.</returns>
        IRecipeVariable CreateVariable();

        /// <summary>
		/// Variablecount of the recipe definitionobject not including the additional moni_var
		/// </summary>
		IRecipeVariableList Variables {get;}

		/// <summary>
		/// Creates a new recipe with the specified name and assigns it exatly one <see cref="IRecipeValue"/> for each defined <see cref="IRecipeVariable"/>
		/// </summary>
		/// <param name="stName">the name of the new recipe or an empty string, if there shall be no initial name.</param>
        IRecipe CreateRecipe(string stName);

		/// <summary>
		/// the list of recipes defined for the RecipeDefinitionObject
		/// </summary>
		IRecipeList Recipes{get;}

        /// <summary>
        /// Gets the object for converting positions in the source to recipe, recipe values and recipe variables and back.
        /// </summary>
        ISourcePositionHelper SourcePositionHelper { get; }
	}
}
