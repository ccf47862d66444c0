/*
 * Holds the library mapping table as a flat list of rows, each a source library with its target,
 * kept in step with APEnvironment.ManagedLibraryMgr. Row edits update the manager where the row
 * has a source, then replace the row with a new MappingNode. After each change the rows are sorted
 * by source and a blank row is kept at the end for entering a new mapping.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	class MappingModel : AbstractTreeTableModel
	{
		public MappingModel()
		{
			string stFilter = Strings.LibrarySelectionFilter2;
			string stTitle = Strings.SelectLibrary;
			// Columns are added source first and target second, so their positions match
			// COLIDX_SOURCE and COLIDX_TARGET used by MappingNode.
			UnderlyingModel.AddColumn(
				Strings.SourceLibrary,
				HorizontalAlignment.Left,
				new SourceLibraryLabelTreeTableViewRenderer(),
				new FileTreeTableViewEditor(stFilter, stTitle),
				true);

			UnderlyingModel.AddColumn(
				Strings.TargetLibrary,
				HorizontalAlignment.Left,
				new TargetLibaryLabelTreeTableViewRenderer(),
				new TargetLibraryLabelTreeTableViewEditor(),
				true);

			String[] souces = APEnvironment.ManagedLibraryMgr.GetLibraryMappingSources();
			Debug.Assert(souces != null);
			String target = null;
			foreach (String source in souces)
			{
				APEnvironment.ManagedLibraryMgr.GetLibraryMappingTarget(source, out target);
				MappingNode node = new MappingNode(this, source, target);
				UnderlyingModel.AddRootNode(node);
			}
			SortAndEnsureEmptyLine();
		}

		public void SetMappingSource(MappingNode node, String stSource)
		{
			// The old source's mapping is dropped first. A non-blank new source is then mapped to
			// the node's current target, so a target picked on the blank row before any source is
			// kept. Clearing the source to blank or spaces deletes the mapping.
			APEnvironment.ManagedLibraryMgr.RemoveLibraryMappingTarget(node.Source);
			UnderlyingModel.RemoveRootNode(node);
			if (stSource.Trim().Length > 0)
			{
				APEnvironment.ManagedLibraryMgr.SetLibraryMappingTarget(stSource, node.Target);
				UnderlyingModel.AddRootNode(new MappingNode(this, stSource, node.Target));
			}

			SortAndEnsureEmptyLine();
		}

		public void SetMappingTarget(MappingNode node, String stTarget)
		{
			// On the blank row there is no source to map yet, so only the row changes; the target
			// reaches the manager once a source is entered through SetMappingSource.
			if (node.Source.Trim().Length > 0)
				APEnvironment.ManagedLibraryMgr.SetLibraryMappingTarget(node.Source, stTarget);
			UnderlyingModel.RemoveRootNode(node);
			UnderlyingModel.AddRootNode(new MappingNode(this, node.Source, stTarget));

			SortAndEnsureEmptyLine();
		}

		public void RemoveMappings(MappingNode[] nodes)
		{
			if (nodes == null)
				throw new ArgumentNullException("nodes");

			foreach (MappingNode node in nodes)
			{
				APEnvironment.ManagedLibraryMgr.RemoveLibraryMappingTarget(node.Source);
				UnderlyingModel.RemoveRootNode(node);
			}

			SortAndEnsureEmptyLine();
		}

		/// <summary>
		/// After sorting, empty sources are last; if the table is empty or its last row has a
		/// source, a fresh blank row is appended, which also restores it after RemoveMappings
		/// deleted it.
		/// </summary>
		private void SortAndEnsureEmptyLine()
		{
			Sort(Sentinel, true, Comparer.Singleton);
			if (UnderlyingModel.Sentinel.ChildCount == 0
				|| ((MappingNode)UnderlyingModel.Sentinel.GetChild(UnderlyingModel.Sentinel.ChildCount - 1)).Source.Trim().Length > 0)
				UnderlyingModel.AddRootNode(new MappingNode(this, String.Empty, String.Empty));
		}

		public const int COLIDX_SOURCE = 0;
		public const int COLIDX_TARGET = 1;

		private class Comparer : IComparer
		{
			/// <summary>
			/// Equal sources give 0, an empty source sorts after any other, and the rest compare
			/// ordinally ignoring case; for example "b", "", "A" sort to "A", "b", "".
			/// </summary>
			public int Compare(object x, object y)
			{
				MappingNode node1 = (MappingNode)x;
				MappingNode node2 = (MappingNode)y;
				if (node1.Source == node2.Source) return 0;
				if (node1.Source.Length == 0) return 1;
				if (node2.Source.Length == 0) return -1;

				return String.Compare(node1.Source, node2.Source, StringComparison.OrdinalIgnoreCase);
			}

			public static readonly IComparer Singleton = new Comparer();
		}
	}
}
