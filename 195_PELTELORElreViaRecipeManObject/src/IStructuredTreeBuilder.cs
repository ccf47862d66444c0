using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Interface of the structured recipe variable tree builder.
	/// </summary>
	[ReleasedInterface()]
	public interface IStructuredTreeBuilder
    {
		/// <summary>
		/// Initializes the build from the recipe variable list of the recipe definition object.
		/// </summary>
		/// <param name="rdo">The recipe definition object to base the tree build on.</param>
		void Initialize(IRecipeDefinitionObject rdo);

		/// <summary>
		/// Gets a Enumerable that represents the tree root nodes.
		/// </summary>
		IEnumerable<IRecipeVariableTreeTableNode> RootNodes
		{get;}
    }
}
