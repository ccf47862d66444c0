using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// This interface represents a recipe, that is a set of setpoints.
	/// </summary>
    [ReleasedInterface()]
    public interface IRecipe
	{
		/// <summary>
		/// the name of the recipe
		/// </summary>
		string Name{get;set;}
        /// <summary>
        /// the values of the recipe
        /// </summary>
        IRecipeValue[] RecipeValues
        {
            // Getter only: the array can be replaced only by the implementation, though its
            // elements' Value stays settable.
            get;
        }
	}

	/// <summary>
	/// <para>This Interface adds an Id-Property to <see cref="IRecipe"/>.</para>
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipe2 : IRecipe
	{
		/// <summary>
		/// Id of succeeded version <see cref="IRecipe"/>.
		/// </summary>
		int Id {get;}
	}
}
