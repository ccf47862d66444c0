namespace PELTELOR.ElreVia.Safety
{
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LanguageModelUtilities;

	/// <summary>
	/// Interface for Updates
	/// </summary>
	[ReleasedInterface()]
	public interface ISafetyVarDeclObject : IEmbeddedObject, ILanguageModelSnippetProvider
	{
		/// <summary>
		/// Get all declaration entries
		/// </summary>
		new List<ISafetyDeclarationTableEntry> TableEntries { get; }

		/// <summary>
		/// Inserts Entry at index.
		/// </summary>
		/// <param name="nAtIndex">The index to insert at.</param>
		/// <param name="entry">The entry to insert.</param>
		void InsertEntry(int nAtIndex, ISafetyDeclarationTableEntry entry);

		/// <summary>
		/// Replaces Entry at index.
		/// </summary>
		/// <param name="nAtIndex">The index of the entry to update.</param>
		/// <param name="newEntry">The new entry.</param>
		void ReplaceEntry(int nAtIndex, ISafetyDeclarationTableEntry newEntry);

		/// <summary>
		/// Removes entry at index.
		/// </summary>
		/// <param name="nAtIndex">The index of the entry to remove.</param>
		void RemoveEntry(int nAtIndex);

		/// <summary>
		/// Gets the declarations for printing.
		/// </summary>
		/// <value>The final result of the print is a list of a list of strings: One list for each output page containing several output lines (strings)</value>
		List<List<string>> DeclarationsForPrinting { get; }

		/// <summary>
		/// Get entry id from position id using an external translation list
		/// </summary>
		/// <param name="lPositionId">PositionId</param>
		/// <returns>The affected entry's id, -1 in case of error or a declaration id given the position is in the declaration region but not in a specific entry</returns>
		long GetEntryIdFromPositionId(long lPositionId);
	}
}
