using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// The OutputItems of a function block are mapped onto a list whose items are <see cref="IOperand"/>
	/// items. This strategy allows omission of output items and indexing holes in the list.
	/// It it suffices to define an ordinary linkable list providing the basic get/set, insert,
	/// append and remove methods.
	/// </summary>
	[ReleasedInterface]
	public interface IOutputItemList
	{
		/// <summary>
		/// The array may contain gaps for omitted outputs, so entries can be null.
		/// </summary>
		IOperand[] List { get; }
		void AppendOutputItem(IOperand iop);

		/// <summary>
		/// Inserting at position i shifts the indexes of the later outputs up by one.
		/// </summary>
		void InsertOutputItem(int i, IOperand iop);

		void RemoveOutputItem(int i);
	}
}
