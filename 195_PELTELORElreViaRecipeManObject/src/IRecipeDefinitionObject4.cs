using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// <para>This interface represents the definition of a set of recipes, includes the variables and recipes.</para>
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeDefinitionObject4 : IRecipeDefinitionObject3
    {
        /// <summary>
        /// <para>Add monitoring variable.</para>
        /// </summary>
        void AddMonitoringVariable();
    }
}
