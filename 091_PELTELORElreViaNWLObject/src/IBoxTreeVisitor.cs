using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// BoxTreeVisitor defines operations on <see cref="IBoxTree"/> implementations.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeVisitor
	{
		/// <summary>
		/// Called once for each operand node that is visited.
		/// </summary>
		void VisitOperand(IBoxTreeOperand ibto);
		void VisitBox(IBoxTreeBox ibtb);
		void VisitAssign(IBoxTreeAssign ibta);
	}
}
