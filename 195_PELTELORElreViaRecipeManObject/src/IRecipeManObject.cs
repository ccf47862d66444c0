using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// <para>This interface represents a recipe manager object, the parent of the recipe definition objects.</para>
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeManObject : IObject
	{
	}
}
