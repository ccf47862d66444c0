using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// The interface <c>IRecipeList2</c> adds new functionality to get, set, sort and delete recipes by using it's id.
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeList2 : IRecipeList
	{
		/// <summary>
		/// Set Id to a recipe.
		/// </summary>
		void SetRecipeId(IRecipe recipe, int id);

		/// <summary>
		/// Gets a recipe by it's id.
		/// </summary>
		IRecipe2 GetRecipeById(int id);

		/// <summary>
		/// Remove a recipe by it's id.
		/// </summary>
		void Remove(int id);

		/// <summary>
		/// Insert a recipe at specific place in list.
		/// </summary>
		IRecipe2 InsertRecipeAt(IRecipe2 recipe, int iInsertIndex);
	}
}
