using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// A single visitor type that covers both the object structure and box tree nodes.
	/// </summary>
	[ReleasedInterface]
	public interface INWLItemVisitor: IBoxTreeVisitor3
	{
		/// <summary>
		/// Visit overloads are chosen by the static type of the argument.
		/// </summary>
		void Visit(INWLImplementationObject impl);
		void Visit(INetwork inw);
		void Visit(IILStatement iILStatement);
		void Visit(IOperand iop);
	}

	/// <summary>
	/// A visitor of the whole NWL item tree, parallel branches included.
	/// </summary>
	[ReleasedInterface]
	public interface INWLItemVisitor2 : INWLItemVisitor, IBoxTreeVisitor4
	{
	}
}
