using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// <para>Provides the exchange of recipe and recipe variable values between the program and the PLC.</para>
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeDefinitionOnlineAccess : System.IDisposable
	{
		/// <summary>
		/// <para>Gets the online variable of the recipe variable with the given id.</para>
		/// </summary>
		/// <param name="id">The id of the recipe variable.</param>
		/// <returns>The online variable.</returns>
		IRecipeOnlineVariable GetOnlineVariable(int id);

		/// <summary>
		/// <para>Reads all recipe values from the recipe manager object instance within the PLC program 
		/// and writes them into the recipe values of the recipe with the corresponding name (see<c>IRecipe</c>.) 
		/// of the recipe definition object.</para>
		/// </summary>
		/// <param name="stRecipeName">The recipe name to read from the PLC.</param>
		/// <param name="iTimeoutMs">The timeout in milliseconds.</param>
		/// <param name="optEditor">A optional <c>IRecipeDefinitionEditor</c> to control the GUI (Grid view).</param>
        void ReadToRecipe(string stRecipeName, int iTimeoutMs, IRecipeDefinitionEditor optEditor);

		/// <summary>
		/// <para>Writes all recipe values from the <c>RecipeValue</c> Recipe Manager object to the recipe manager object instance
		/// within the PLC program.</para>
		/// </summary>
		/// <param name="stRecipeName">The name of the recipe to write into the PLC program.</param>
		/// <param name="iTimeoutMs">The timeout in write phase.</param>
        /// <param name="bIgnoreSecureOnlineMode">true to ignore secure online change option, otherwise false.</param>
        void WriteRecipe(string stRecipeName, int iTimeoutMs, bool bIgnoreSecureOnlineMode);
	}

}
