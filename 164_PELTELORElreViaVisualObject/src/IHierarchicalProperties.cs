using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// A tree of property nodes, each addressed by a long id.
	/// </summary>
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHierarchicalProperties
	{

		/// <summary>Returns all properties of this visualization.</summary>
		IEnumerable<IHierarchicalPropertiesNodeBase> Entries { get; }

		/// <summary>Returns all standard properties of this visualization.</summary>
		IEnumerable<IHierarchicalPropertiesNodeBase> StandardEntries { get; }

		/// <summary>Returns standard properties as A-properties of this visualization.</summary>
		IEnumerable<IHierarchicalPropertiesNodeBase> StandardPropertyEntries { get; }

		/// <summary>Returns all properties of this visualization that which have no children.</summary>
		IEnumerable<IHierarchicalPropertiesNodeBase> EntriesFlat { get; }

        /// <summary>Gets the specified property as fresh copy.</summary>
		IHierarchicalPropertiesNodeBase GetEntry(long id);

		/// <summary>Adds a new property to this visualization</summary>
		long AddEntry(IHierarchicalPropertiesNodeBase newEntry, long lParentId = -1);

		/// <summary>Inserts a property to this visualization at the specified position.</summary>
		long InsertEntry(IHierarchicalPropertiesNodeBase newEntry, int iInsertPosition);

		/// <summary>Adds the property below a certain properties in this visualization.</summary>
		long AddEntryBelow(IHierarchicalPropertiesNodeBase newEntry, long lParentId);

		/// <summary>Inserts the property at a certain position and on a certain level of embedding.</summary>
		long InsertEntryBelow(IHierarchicalPropertiesNodeBase newEntry, long lParentId, int iInsertPosition);

		/// <summary>
		/// Removes the node with this id.
		/// </summary>
		void RemoveEntry(long id);
        /// <summary>
        /// Gives the node the id passed in and returns the resulting node.
        /// </summary>
        IHierarchicalPropertiesNodeBase RestoreId(IHierarchicalPropertiesNodeBase node, long lNewId);
		
        #region text document methods
        /// <summary>
        /// These text methods serve text search inside the properties, walking them by position.
        /// </summary>
        string GetPositionText(long nPosition);
        /// <summary>
        /// nPosition and Length are passed by reference and updated to the match that is found.
        /// </summary>
        string GetContentString(ref long nPosition, ref int Length, bool bWord);
        #endregion

		bool IsEqual(IHierarchicalProperties other);

        ITextDocument GetTextDocument();
    }
}
