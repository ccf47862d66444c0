using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Summary description for IRecipeVariableList.
	/// </summary>
    [ReleasedInterface()]
    public interface IRecipeVariableList : ICollection
	{
		/// <summary>
		/// adds the given variable to the end of the list
		/// </summary>
        void Add(IRecipeVariable var);
		/// <summary>
		/// removes the given variable from the list
		/// </summary>
		void Remove(IRecipeVariable var);
		/// <summary>
		/// the variable in the list at the given index
		/// </summary>
		IRecipeVariable this [int iIndex] {get;}
		/// <summary>
		/// the index of the variable within the list
		/// </summary>
		int IndexOf(IRecipeVariable var);
		/// <summary>
		/// This event signals the addition of a variable to the list
		/// </summary>
		event VariableAddedEventHandler VariableAdded;
		/// <summary>
		/// This event signals the removal of a variable from the list
		/// </summary>
		event VariableRemovedEventHandler VariableRemoved;
	}
}
