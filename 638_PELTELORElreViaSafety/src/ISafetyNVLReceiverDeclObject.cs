namespace PELTELOR.ElreVia.Safety
{
  using System.Collections.Generic;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.LanguageModelUtilities;

  /// <summary>
  /// ISafetyNVLReceiverDeclObject interface
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyNVLReceiverDeclObject : IEmbeddedObject, ILanguageModelSnippetProvider
  {
    /// <summary>
    /// Declaration Table Entries
    /// </summary>
    new List<ISafetyNVLReceiverTableEntry> TableEntries { get; }

    /// <summary>
    /// Insert Entry
    /// </summary>
    /// <param name="nAtIndex">Insert at this index</param>
    /// <param name="entry">The entry to insert</param>
    void InsertEntry(int nAtIndex, ISafetyNVLReceiverTableEntry entry);

    /// <summary>
    /// Remove entry
    /// </summary>
    /// <param name="nAtIndex">The entry at this index will be removed</param>
    void RemoveEntry(int nAtIndex);

    /// <summary>
    /// Replace entry
    /// </summary>
    /// <param name="nAtIndex">The entry at this index will be removed</param>
    /// <param name="newEntry">Replacement entry</param>
    void ReplaceEntry(int nAtIndex, ISafetyNVLReceiverTableEntry newEntry);

    /// <summary>
    /// Gets the declarations for printing.
    /// </summary>
    /// <value>The declarations for printing.</value>
    List<List<string>> DeclarationsForPrinting { get; }

    /// <summary>
    /// Get entry id from position id using an external translation list
    /// </summary>
    /// <param name="lPositionId">PositionId</param>
    /// <returns>The affected entry's id, -1 in case of error or a declaration id given the position is in the declaration region but not in a specific entry</returns>
    long GetEntryIdFromPositionId(long lPositionId);
  }
}
