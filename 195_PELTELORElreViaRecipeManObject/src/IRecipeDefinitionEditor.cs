using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Unter Verwendung des <c>IRecipeDefinitionEditor</c> kann die GUI eines Rezeptdefinitionsobjektes kontrolliert werden.
	/// </summary>
    [ReleasedInterface()]
    public interface IRecipeDefinitionEditor
	{
		/// <summary>
		/// weist die Werte aus dem <c>Dictionary</c> dem Rezept zu. Der Wert muß entsprechend typkonvertiert werden.
		/// </summary>
		/// <param name="iRecipeId">Identifizierung des Rezeptes.</param>
		/// <param name="dictVarId2Value">Werte, zugeordnet über die Variablenkennung zur Rezeptwertliste. Der Wert als Zeichenkette muß entsprechend
		/// des Wertetyps mit <c>TypeConverter</c> typkonvertiert werden.</param>
		void AssignRecipeValues(int iRecipeId, Dictionary<int, string> dictVarId2Value);
	}

    /// <summary>
    /// <para>Added new overload of <c>AssignRecipeValues</c> with more detailed information.</para>
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeDefinitionEditor2 : IRecipeDefinitionEditor
    {
        /// <summary>
        /// The loaded recipe has succesfully been written into the definition object.
        /// </summary>
        /// <param name="iRecipeId">The id to be used for this new recipe.</param>
        /// <param name="dictVarId2Value">Dictionary which has too much entries and may inlcude invalid entries.</param>
        /// <param name="storageSettings">The storage settings that were used to save the recipe.</param>
        void AssignRecipeValues(int iRecipeId, Dictionary<int, IRecipeLoadedEntry> dictVarId2Value, IRecipeManagerStorageSettings storageSettings);
    }
}
