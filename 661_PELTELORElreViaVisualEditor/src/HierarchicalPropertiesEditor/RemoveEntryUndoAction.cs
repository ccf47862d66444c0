/*
 * Undo action that deletes a set of entries, each recorded with its parent id and index, from the
 * configuration and the view. Redo keeps clones of the entries that still exist before removing
 * them. Undo reinserts each clone below its recorded parent at its recorded index, in the order
 * the entries were removed.
 */
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	public class RemoveEntryUndoAction : AbstractUndoAction
	{
		private readonly HierarchicalPropertyAndLocation[] _entriesToDelete;
		private IHierarchicalPropertiesNodeBase[] _entries;

		public RemoveEntryUndoAction(HierarchicalPropertiesEditor editor, HierarchicalPropertyAndLocation[] entries) : base(editor)
		{
			Guard.NotNull(entries, "entries");
			_entriesToDelete = entries;
		}

		protected override object DoRedo()
		{
			var modifiableConfiguration = GetModifiableConfiguration();
			if (modifiableConfiguration == null)
			{
				return null;
			}

			var entriesToRemove = new List<IHierarchicalPropertiesNodeBase>();

			foreach (var entryLoc in _entriesToDelete)
			{
				var entry = modifiableConfiguration.GetEntry(entryLoc.Id);
				if (entry != null)
				{
					entriesToRemove.Add((IHierarchicalPropertiesNodeBase)entry.Clone());
				}

				modifiableConfiguration.RemoveEntry(entryLoc.Id);
				Editor.RemoveNodeFromView(entryLoc.Id);
			}
			_entries = entriesToRemove.ToArray();

			return null;
		}

		protected override object DoUndo()
		{
			var modifiableConfiguration = GetModifiableConfiguration();
			if (modifiableConfiguration == null)
			{
				return null;
			}

			for (var i = 0; i < _entries.Length; i++)
			{
				// Matches each stored clone back to its location record by node id to get the
				// parent and index for reinsertion.
				var deletedEntry = Fun.Find<HierarchicalPropertyAndLocation>(entry => entry.Node.Id == _entries[i].Id, _entriesToDelete);
				modifiableConfiguration.InsertEntryBelow(_entries[i], deletedEntry.ParentID, deletedEntry.Index);
				Editor.AddNodeBelowToView(_entries[i], deletedEntry.ParentID, deletedEntry.Index);
			}

			return null;
		}
	}
}
