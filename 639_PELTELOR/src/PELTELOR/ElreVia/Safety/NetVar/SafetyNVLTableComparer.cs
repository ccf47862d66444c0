/*
 * Compares an older list of safety NVL receiver entries with the current editor nodes and marks
 * each node's line and column flags for a diff view. Rows are matched by RemoteName in a single
 * forward pass. Gaps on either side become inserted rows or counts of deleted rows. The first
 * class is a separate pairwise comparer that matches entries by RemoteName.
 */
namespace PELTELOR.ElreVia.Safety.NetVar
{
	using System;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Compiler;
	using PELTELOR.ElreVia.AutoDeclareAspect;
	

	public class SafetyNVLDeclEntryComparer : _3S.ElreVia.ProjectCompare.IDiffComparer
	{
		public SafetyNVLDeclEntryComparer()
		{
		}

		/// <summary>
		/// Both items are cast to the entry interface, so any other type throws
		/// InvalidCastException. Matching uses only an ordinal, case-sensitive RemoteName check,
		/// and the three ignore flags are unused.
		/// </summary>
		public bool Equals( object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties )
		{
			ISafetyNVLReceiverTableEntry oldEntry = (ISafetyNVLReceiverTableEntry)leftItem;
			ISafetyNVLReceiverTableEntry currentEntry = (ISafetyNVLReceiverTableEntry)rightItem;
			return oldEntry.RemoteName == currentEntry.RemoteName;
		}

		/// <summary>
		/// Builds one string from OutCommented, the lowercased Scope, Name, Type and RemoteName,
		/// and InitialValue and Comment unchanged, then hashes it. The ignore flags are unused here
		/// too.
		/// </summary>
		public int GetHashCode( object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties )
		{
			ISafetyNVLReceiverTableEntry safetyNVLDeclEntry = (ISafetyNVLReceiverTableEntry)item;
			string temp = safetyNVLDeclEntry.OutCommented.ToString()
				+ safetyNVLDeclEntry.Scope.ToLowerInvariant()
				+ safetyNVLDeclEntry.Name.ToLowerInvariant()
				+ safetyNVLDeclEntry.Type.ToLowerInvariant()
				+ safetyNVLDeclEntry.InitialValue
				+ safetyNVLDeclEntry.Comment
				+ safetyNVLDeclEntry.RemoteName.ToLowerInvariant();
			return temp.GetHashCode();
		}
	}



	public class SafetyNVLReceiverTreeTableComparer
	{
		/// <summary>
		/// The old entries and the current nodes are held by reference, so Compare reads the
		/// caller's lists and writes flags onto the caller's nodes.
		/// </summary>
		List<ISafetyNVLReceiverTableEntry>	_oldEntries; 
		List<ISafetyNVLEditorTableNode>		_currentNodes;

		public SafetyNVLReceiverTreeTableComparer( List<ISafetyNVLReceiverTableEntry> oldEntries, List<ISafetyNVLEditorTableNode> currentNodes )
		{
			_oldEntries = oldEntries;
			_currentNodes = currentNodes;
		}
		
		// returns true even if RowsDeleted() must be called later on!
		public bool Compare()
		{
			// Set to false by any changed, inserted or shifted row. When the only difference is
			// missing entries after the last match, it stays true.
			bool result = true;

			int indexOldEntries = 0;
			// Old entries skipped since the last match; the next matching node receives this count
			// as DeletedBefore.
			int skipped	= 0;		// Number of _oldEntries that was not found anymore (deleted)

			int indexNodes = 0;
			while(indexNodes < _currentNodes.Count)
			{
				ISafetyNVLEditorTableNode node = _currentNodes[indexNodes];
				ISafetyNVLReceiverTableEntry nodeEntry = _currentNodes[indexNodes].DeclarationEntry;

				// Once every old entry has been consumed, each remaining node is flagged as
				// inserted.
				if (indexOldEntries >= _oldEntries.Count)		// last entry is new
				{
					node.LineFlags.Inserted = true;
					node.SetFlags(false, true);

					indexNodes++;
				}
				else
				{
					if (nodeEntry.RemoteName == _oldEntries[indexOldEntries].RemoteName)
					{
						// A matched row starts from cleared flags, so flags left by an earlier run
						// do not carry over.
						node.ResetAllFlags();
						if (nodeEntry.OutCommented != _oldEntries[indexOldEntries].OutCommented)
						{
							result = false;
							node.LineFlags.Changed = true;
							node.SetFlags(true, false);
						}

						//for each column
						StringWithCompareFlags[] newEntryContents = node.GetColumnContentsToCompare();
						
						string[] currEntryContents = nodeEntry.GetColumnContents();
						string[] oldEntryContents = _oldEntries[indexOldEntries].GetColumnContents();

						System.Diagnostics.Debug.Assert(newEntryContents.Length == currEntryContents.Length);
						System.Diagnostics.Debug.Assert(currEntryContents.Length == oldEntryContents.Length);

						// Columns are compared by position, so both arrays must have the same
						// layout. For example, if only column 2 differs, only newEntryContents[2]
						// is marked Changed.
						for (int i = 0; i < currEntryContents.Length; i++)
						{
							if (currEntryContents[i] != oldEntryContents[i])
							{
								result = false;
								node.LineFlags.Changed = true;
								newEntryContents[i].Changed = true;
							}
						}

						if (skipped > 0)
						{
							node.LineFlags.DeletedBefore = skipped;
							skipped = 0;
						}
						
						indexNodes++;
						indexOldEntries++;
					}
					else
					{
						// row deleted or inserted?
						result = false;

						// look for 'nodeEntry.RemoteName' in _oldEntries starting at 'next'
						int next = indexOldEntries;
						// Searches forward for this node's RemoteName among the old entries not
						// yet consumed.
						while (next < _oldEntries.Count)
						{
							if (_oldEntries[next].RemoteName == nodeEntry.RemoteName)
								break;
							next++;
						}
						
						if (next < _oldEntries.Count)	// was found
						{
							// For example, with indexOldEntries 2 and a match at 5, skipped
							// becomes 3. indexNodes does not advance, so the next pass matches
							// this node against old entry 5 and records DeletedBefore 3.
							skipped = next - indexOldEntries;
							indexOldEntries = next;		// skip all row that had been deleted	
						}
						else	// entry was not found --> currentNode is a insertion
						{
							node.LineFlags.DeletedBefore = skipped;

							// next entry with name = _oldEntries[indexOldEntries].RemoteName
							int nextNode = indexNodes;
							// The node is new, so this looks ahead for the node that carries the
							// current old entry's RemoteName.
							while (nextNode < _currentNodes.Count)
							{
								if (_oldEntries[indexOldEntries].RemoteName == ((ISafetyNVLReceiverTableEntry)((ISafetyTableNode)_currentNodes[nextNode]).Entry).RemoteName)
									break;
								nextNode++;
							}

							// Every node before that match is flagged as inserted, and the loop
							// then resumes at the match.
							if (nextNode < _currentNodes.Count)
							{
								// set flags for all nodes up to 'nextNode'
								while (indexNodes < nextNode)
								{
									_currentNodes[indexNodes].SetFlags(false, true);
									_currentNodes[indexNodes].LineFlags.Changed = false;
									_currentNodes[indexNodes].LineFlags.Inserted = true;
									_currentNodes[indexNodes].LineFlags.DeletedAfter = 0;

									indexNodes++;
								}
							}
							else
							{
								// Neither side has a later counterpart, so the node and the old
								// entry are paired as a changed row and both indexes advance.
								node.SetFlags(true, false);
								node.LineFlags.Changed = true;
								node.LineFlags.Inserted = false;
								node.LineFlags.DeletedAfter = 0;
								indexNodes++;
								indexOldEntries++;
							}
						}
					}
				}
			}

			// Old entries left over after the loop go to the last node as DeletedAfter; for
			// example, 5 old entries with indexOldEntries at 3 gives 2.
			if (indexOldEntries < _oldEntries.Count && _currentNodes.Count > 0)
			{
				_currentNodes[_currentNodes.Count - 1].LineFlags.DeletedAfter = _oldEntries.Count - indexOldEntries;
			}

			return result;
		}
	}
}
