using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Interface for an object that can search elements by ids in a network.
	/// </summary>
	[ReleasedInterface]
	public interface INWLElementExplorer: INWLItemVisitor2, IBoxTreeVisitor4
	{
		/// <summary>
		/// Finds an element with the specified <paramref name="idToFind"/> in the specified network.
		/// </summary>
		/// <param name="idToFind">ID to search.</param>
		/// <param name="inw">Network to search.</param>
		/// <returns><c>True</c> if element was found.</returns>
		bool Find(long idToFind, INetwork inw);

		/// <summary>
		/// Finds an element with the specified <paramref name="idToFind"/> in the specified CFC implementation object.
		/// </summary>
		/// <param name="idToFind">ID to search.</param>
		/// <param name="implObj">Implementation object to search.</param>
		/// <returns><c>True</c> if element was found.</returns>
		bool Find(long idToFind, INWLImplementationObject2 implObj);

		/// <summary>
		/// Finds the specified element in the specified network.
		/// </summary>
		/// <param name="itemToFind">Item to search.</param>
		/// <param name="inw">Network to search.</param>
		/// <returns><c>True</c> if element was found.</returns>
		bool Find(INWLItem itemToFind, INetwork inw);

		/// <summary>Finds the specified element in the specified CFC implementation object.</summary>
		/// <param name="itemToFind">Item to search.</param>
		/// <param name="implObj">Implementation object to search.</param>
		/// <returns><c>True</c> if element was found.</returns>
		bool Find(INWLItem itemToFind, INWLImplementationObject2 implObj);

		/// <summary>
		/// Valid only after a Find call returns true; before that the value is undefined.
		/// </summary>
		INWLItem Element { get; }           // Found item
		/// <summary>
		/// Parent and ParentParent are needed to replace or remove the found item in its container.
		/// </summary>
		INWLItem Parent { get; }            // Parent node of found item
		INWLItem ParentParent { get; }      // Parent node of parent node of found item
		/// <summary>
		/// Index in the parent's child list; it is used together with Parent.
		/// </summary>
		int IndexInParent { get; }          // Index of found item in parent node
		int IndexInParentParent { get; }    // Index of parent node in parent node of parent node of found item

		/// <summary>
		/// The network that holds the found item, which can differ from the one being searched when
		/// a whole object is searched.
		/// </summary>
		INetwork Network { get; } // Network containing the found item
		int NetworkItemIndex { get; } // Index of network item containing the found item
	}
}
