/*
 * Lets an item report whether it is currently consistent.
 */
namespace PELTELOR.ElreVia.Safety.NWLObject
{
	using PELTELOR.ElreVia.Core.Components;

	[ReleasedInterface]
	public interface IConsistent
	{
		bool IsConsistent { get; }
	}
}
