using System;
using System.IO;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// The <code>IRecipeStreamWriter</code> interface describes a storage strategy for the values of a <code>IRecipeDefinitionObject</code>
    /// and their boundaries. Different recipe readers may support different storage methods.
    /// </summary>
	public interface IRecipeStreamWriter
	{
		/// <summary>
		/// Initializes the RecipeSaver for a stream.
		/// </summary>
		/// <param name="strDestination">Stream. The given parameter must be initialized
		/// Flags: Must be FileAccess.Write!</param>
        /// <param name="iTimeoutMs">value to restore the <code>Timeout</code> property of strDestination after writing 
        /// finished (see <see cref="Finish"/>)</param>
        void Initalize(Stream strDestination, int iTimeoutMs);

		/// <summary>
		/// Finish the writer. This call must be performed when all data has been written to give the stream the chance to
		/// clean up.
		/// </summary>
		void Finish();

		/// <summary>
		/// Store stuff into the stream that stores the recipe variable
		/// </summary>
		/// <param name="rdo">the recipe definition</param>
		/// <param name="var">the variable to store</param>
		/// <param name="recipe">the recipe to store the variable data in</param>
        /// <param name="nVarIndex">index of <code>var</code> in recipedefinition <code>rdo</code></param>
        void WriteRecipeVariable(IRecipeDefinitionObject rdo, IRecipeVariable var, IRecipe2 recipe, int nVarIndex);
	}
}
