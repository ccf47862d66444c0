using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This interface represents a network in the NWL editor. Every network has a title
	/// a name, a comment, entry and exit data that is defined per implementation.
	/// </summary>
	[ReleasedInterface]
	public interface INetwork: INWLItem
	{
		/// <summary>
		/// Title and Comment may be null or empty, so callers must check for both.
		/// </summary>
		string Title { get; set;}			// Returns the Title of the network - maybe empty, maybe null
		string Comment { get; set; }        // Returns a comment on the network - maybe empty, maybe null
		string Label { get; set; }          // Returns the label of a network
		bool OutCommented { get; set; }     // Returns whether network is out commented

		/// <summary>
		/// Trees and split points share one index range from 0 to NetworkItemCount - 1.
		/// </summary>
		int NetworkItemCount { get; }							// Returns number of network items
		IBoxTree GetTree(int i);								// Returns i-th box tree
		void SetTree(int i, IBoxTree ibt);						// Sets i-th box tree
		/// <summary>
		/// Returns the split point at position i; the item there should be a split point rather
		/// than a tree.
		/// </summary>
		IOperand GetSplitPoint(int i);							// Returns the i-th SplitPoint
		void SetSplitPoint(int i, IOperand iop);				// Sets the i-th SplitPoint

		void AppendTree(IBoxTree ibt);                          // Appends box tree ibt
		void InsertTree(int i, IBoxTree ibt);                   // Inserts box tree at position i
		void AppendSplitPoint(IOperand iop);                    // Appends a SplitPoint at the end
		void InsertSplitPoint(int i, IOperand iop);             // Inserts a SplitPoint before position i

		/// <summary>
		/// Removes any kind of item, so the indexes of the items after it shift down by one.
		/// </summary>
		void RemoveNetworkItem(int i);							// Removes item at position i
		int GetCodeOffsetById(long id);                         // Returns the code offset of an id
		/// <summary>
		/// One code offset can map to several items, which is why this returns a set.
		/// </summary>
		long[] GetIdSetByCodeOffset(int iOffset);				// Returns set of ids that belong to a codeoffset
		INWLItem GetItemById(long id);							// Returns the item with the specified id
		/// <summary>
		/// Returns false and does nothing if the network contains more than one instruction.
		/// </summary>
		bool SetStatement(IStatement state, System.Guid guidObject);				// If network consists of a single instruction then set it and return true else return false
	}
}
