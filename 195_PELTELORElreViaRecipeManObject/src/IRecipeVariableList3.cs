using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// This interface extends the <see cref="IRecipeVariableList"/>.
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeVariableList2 : IRecipeVariableList
    {
        /// <summary>
        /// Sets the id of a variable instance which is in the variable list.
        /// </summary>
        void SetVariableId(IRecipeVariable variable, int id);

        /// <summary>
        /// Inserts a recipe variable into list at specific index.
        /// </summary>
        /// <param name="var">Variable to insert into list.</param>
        /// <param name="iInsertIndex">Index of insert position.</param>
        /// <returns> The new created and inserted recipe variable. The id is automatically determined.</returns>
        IRecipeVariable3 InsertVariableAt(IRecipeVariable var, int iInsertIndex);

        /// <summary>
        /// Removes a variable with specific id.
        /// </summary>
        /// <param name="id">The id of the variable.</param>
        void Remove(int id);
        
        /// <summary>
        /// Gets a variable by specific id.
        /// </summary>
        /// <param name="id">The id of the variable.</param>
        /// <returns>The variable with the given id.</returns>
        IRecipeVariable3 GetVariableById(int id);

    }

    /// <summary>
    /// This interface extends the <see cref="PELTELOR.ElreVia.RecipeManObject.IRecipeVariableList2"/>.
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeVariableList3 : IRecipeVariableList2
    {
		/// <summary>
		/// <para>Removes a variable with specific id and returns the index of the removed element.</para>
		/// </summary>
		/// <param name="id">The id of the variable.</param>
		/// <returns>The index where the id was found before removing the element.</returns>
		int RemoveAndReturnIndex(int id);

        /// <summary>
        /// <para>Sorts the variable booleans first and then by name and returns the result as an enumerator.</para>
        /// <para>The result is determined once and buffered afterwards. Since <see cref="IRecipeVariableList"/> is not allowed
        /// to be changed once it is attached to an Object you can be sure that changing this list is not possible. Instead you should
        /// fire a recipes re-loading and this method will reset its buffed variable list.</para>
        /// </summary>
        /// <returns>An enumerator that represents the sorted variable list.</returns>
        IEnumerable<IRecipeVariable> SortRecipeVariableListForStructuredView();
    }

    /// <summary>
    /// This interface extends the <see cref="PELTELOR.ElreVia.RecipeManObject.IRecipeVariableList3"/>.
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeVariableList4 : IRecipeVariableList3
    {
        /// <summary>
        /// Determines whether this list already contains variable with specifi name or not.
        /// </summary>
        bool ContainsVariableName(string variableName);
    }

    /// <summary>
    /// This interface extends the <see cref="PELTELOR.ElreVia.RecipeManObject.IRecipeVariableList4"/>.
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeVariableList5 : IRecipeVariableList4
    {
        /// <summary>
        /// Returns the list index of the specific variable id.
        /// </summary>
        /// <param name="id">Variable id</param>
        /// <returns>The index of the variable id in for loop.</returns>
        int GetIndexById(int id);

        /// <summary>
        /// <para>Removes the variables by index contents in list.</para>
        /// </summary>
        void RemoveVarsByIndex(IEnumerable<int> indexes, bool bRecreateVariableNames = true);
        /// <summary>
        /// <para>Inserts a single variable by index,recreates its name and updates ID.</para>
        /// </summary>
        IRecipeVariable3 InsertVariablesAndUpdateId(IRecipeVariable3 recipeVariable, int iIndex, int iId);

        /// <summary>
        /// <para>Updates caches of the <see cref="IRecipeVariableList"/> object during setting the new typtes of recipe variables.</para>
        /// </summary>
        void UpdateCaches(bool bRecreateVariableNames = true);
    }
}
