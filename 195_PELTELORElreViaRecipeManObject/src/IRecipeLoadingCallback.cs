using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Use this interface together with <c>IRecipeDefinitionFileAccess.LoadRecipe</c> within your copy of the sample loader tool.
	/// <para>The implementation of this interface gets a callback from the recipe manager if specific conditions are given.</para>
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeLoadingCallback
	{
		/// <summary>
		/// <para>Load scenario with variable name matching, the recipe list in the loaded file provides fewer variables
		/// than the project's recipe definition object. This callback is send to the loading object to decide
		/// whether the file loading shall continue or not.</para>
		/// </summary>
		/// <param name="recipeDefinition">The recipe definition object of the current project.</param>
		/// <param name="recipe">The recipe of the loaded file accessed by name.</param>
		/// <param name="missingVars">An enumerator that gives access to the missing recipe variables.</param>
		/// <returns>Whether the recipe manager shall continue the load operation or abort it.</returns>
		bool ContinueWhenVariablesMissing(IRecipeDefinitionObject recipeDefinition, IRecipe2 recipe, IEnumerable<IRecipeVariable3> missingVars);

        /// <summary>
        /// <para>Load scenario with variable name matching, the recipe list in the loaded file provides more variables
        /// than the project's recipe definition object. This callback is send to the loading object to decide
        /// whether the file loading shall continue or not.</para>
        /// </summary>
        /// <param name="recipeDefinition">The recipe definition object of the current project.</param>
        /// <param name="recipe">The recipe of the loaded file accessed by name.</param>
        /// <param name="unknownEntries">Enumerator to access the unknown entries by variable name, type and value.</param>
        /// <returns>Whether the recipe manager shall continue the load operation or abort it.</returns>
        bool ContinueWhenUnknownEntries(IRecipeDefinitionObject recipeDefinition, IRecipe2 recipe, IEnumerable<string> unknownEntries);
	}
}
