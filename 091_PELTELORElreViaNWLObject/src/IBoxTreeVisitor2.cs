using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// BoxTreeVisitor defines operations on <see cref="IBoxTree"/> implementations.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeVisitor2: IBoxTreeVisitor
	{
		/// <summary>
		/// Visitors that only implement the base interface cannot handle demux and mux nodes.
		/// </summary>
		void VisitDemux(IBoxTreeDemux ibtdm);
		void VisitMux  (IBoxTreeMux ibtm);
	}
}
