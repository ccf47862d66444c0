/*
 * A viewer for generic diff trees, set up from a content provider, two labels and the ignore
 * switches. It maps nodes to left-right pairs, finds pairs by attribute, walks their children and
 * reports the selection.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiffGenericViewer : IEmbeddedDiffViewer3
	{
		void Initialize(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, String stLeftLabel, String stRightLabel);

		bool IgnoreWhitespace { get; }
		bool IgnoreComments { get; }
		IDiffGenericNodePair GetParentNode(IDiffGenericNode child);
		IDiffGenericNodePair GetParentNode(IDiffGenericNodePair child);
		IEnumerable<IDiffGenericNodePair> FindNodes(String stAttribute);
		IEnumerable<IDiffGenericNodePair> GetChildren(IDiffGenericNodePair parent);
		IEnumerable<IDiffGenericNodePair> SelectedNodes { get; }
	}
}
