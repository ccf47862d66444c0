using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// <para>Recipe definition object file interface to load and store recipes textually or binary.</para>
	/// </summary>
    [ReleasedInterface()]
    public interface IRecipeDefinitionFileAccess
	{
		/// <summary>
		/// <para>Asks the user to get an path to save a recipe file to or to get from.</para>
		/// </summary>
		/// <param name="bOpen">Set to <c>true</c> if the path is to loaded from a recipe file otherwise to save to.</param>
		/// <param name="stTitle">The title of the dialog.</param>
		/// <param name="gdStatePersistency">The GUID of the dialog. Leave it empty if leaving file dialog state persistency is not needed.</param>
		/// <returns>The entered file path to load recipe from or save to. An empty string in failure.</returns>
        string AskForRecipeFile(bool bOpen, string stTitle, Guid gdStatePersistency);

		/// <summary>
		/// <para>Loads the whole recipe including recipe values from a textual or binary file.</para>
		/// </summary>
		/// <param name="stRecipeName">The recipe name to be loaded.</param>
		/// <param name="stRecipeFilePath">The file path to be used for loading.</param>
		/// <param name="optEditor">The editor to be used for updating the recipes. Leave it empty to use default editor.</param>
		/// <param name="optCallback">A callback object to control the loading behavior. Leave it empty to use default callback.</param>
        void LoadRecipe(string stRecipeName, string stRecipeFilePath, IRecipeDefinitionEditor optEditor, IRecipeLoadingCallback optCallback);

		/// <summary>
		/// <para>Stores a single recipe to a textual or binary file.</para>
		/// </summary>
		/// <param name="stRecipeName">The recipe name to be stored.</param>
		/// <param name="stRecipeFilePath">The file path to write to.</param>
		/// <param name="iTimeoutMs">The timeout in milliseconds.</param>
        void SaveRecipe(string stRecipeName, string stRecipeFilePath, int iTimeoutMs);
	}
}
