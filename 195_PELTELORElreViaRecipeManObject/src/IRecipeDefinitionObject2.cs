using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// <para>This interface represents the definition of a set of recipes, includes the variables and recipes.</para>
	/// <para>This interface extends <see cref="IRecipeDefinitionObject"/> by two overloads
	/// <c>CreateOnlineAccess</c> and <c>CreateFileAccess</c>.</para>
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeDefinitionObject2 : IRecipeDefinitionObject
	{
		/// <summary>
		/// Extended version of <c>CreateOnlineAccess</c>.
		/// </summary>
		IRecipeDefinitionOnlineAccess CreateOnlineAccess();

		/// <summary>
		/// Extended version of <c>CreateFileAccess</c>.
		/// </summary>
		IRecipeDefinitionFileAccess CreateFileAccess();
	}
}
