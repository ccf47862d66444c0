using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// BoxTreeVisitor4 defines operations on <see cref="IBoxTree"/> implementations.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeVisitor4 : IBoxTreeVisitor3
	{
		/// <summary>
		/// Visitors that lack this overload cannot traverse parallel branches.
		/// </summary>
		void Visit(IBoxTreeParallel ibtp);
	}
}
