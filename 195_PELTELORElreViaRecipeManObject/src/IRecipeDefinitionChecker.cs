using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// This interface can be used to perform different checks on the RecipeDefinitionObject.
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeDefinitionChecker
	{
		/// <summary>
		/// Check the content of the recipe definition object for message types
		/// that are not supported by the message storage class. The Recipe Manager
		/// will generate one warning for each invalid variable.
		/// </summary>
		/// <param name="recipeDefinition">The definition object of the recipe manager</param>
		/// <returns>true, if one recipe variable is of invalid type.</returns>
		bool CheckForInvalidTypesToMessageStorage(IRecipeDefinitionObject recipeDefinition);
	}
}
