/*
 * Gives the recipe script driver's texts by name: one ResourceManager for the embedded Strings
 * resources is made on first read and kept, and each text property looks its name up in it under
 * Culture.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.ScriptDriverRecipe
{
	/// <summary>
	/// The recipe script driver's texts, read from Strings.resx (no part holds them; the names are those
	/// its callers read).
	/// </summary>
	internal static class Strings
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
				{
					resourceManager = new ResourceManager("PELTELOR.ElreVia.ScriptDriverRecipe.Strings", typeof(Strings).Assembly);
				}

				return resourceManager;
			}
		}

		/// <summary>
		/// Left null, ResourceManager.GetString looks up the current UI culture's texts; set it to
		/// fix one culture for every text.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		internal static string NoRecipeDefinitionAllowed => ResourceManager.GetString("NoRecipeDefinitionAllowed", Culture);

		internal static string NoRecipeDefinitionObjectFactories => ResourceManager.GetString("NoRecipeDefinitionObjectFactories", Culture);

		internal static string RecipeNameAlreadyExisting => ResourceManager.GetString("RecipeNameAlreadyExisting", Culture);

		internal static string VariableNameAlreadyExisting => ResourceManager.GetString("VariableNameAlreadyExisting", Culture);
	}
}
