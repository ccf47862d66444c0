using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// <para>This interface represents the definition of a set of recipes, includes the variables and recipes.</para>
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeDefinitionObject3 : IRecipeDefinitionObject2
    {
        /// <summary>
        /// Creates new,unique ids for all recipe variables. You should
        /// only use this method if you load a recipeDefinition from a file or
        /// a source code that does not support explicit ids for description variables.
        /// If you use this method you must also ensure that your recipes are reordered
        /// so that the default values match the order of the recipe variables!
        /// </summary>
        void CreateUniqueIDsForRecipeVariables();

    }
}
