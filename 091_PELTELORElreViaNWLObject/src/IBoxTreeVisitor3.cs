using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// BoxTreeVisitor3 defines operations on <see cref="IBoxTree"/> implementations.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeVisitor3: IBoxTreeVisitor2
	{
		/// <summary>
		/// Added in a later version, so older visitors do not see terminator nodes.
		/// </summary>
		void Visit(IBoxTreeTerminator ibtt);
	}
}
