using System.Collections;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Summary description for IRecipeList.
	/// </summary>
    [ReleasedInterface()]
    public interface IRecipeList: ICollection
	{
		/// <summary>
		/// Add one item of type <see cref="IRecipe"/> within inherited and overloaded remove methods.
		/// </summary>
        void Add(IRecipe recipe);
		/// <summary>
		/// Remove one item of type <see cref="IRecipe"/> within inherited and overloaded remove methods.
		/// The item is removed by using it's object reference.
		/// </summary>
		void Remove(IRecipe recipe);
		/// <summary>
		/// returns the recipe defined at the given index.
		/// </summary>
        IRecipe this[int iIndex] {get;}
		/// <summary>
		/// Returns the index of a recipe in the internal Hashtable or -1 if not found by using it's object reference.
		/// </summary>
		int IndexOf(IRecipe recipe);
	}
}
