/*
 * Holds a list of tree-table nodes as clipboard data. AddNode appends nodes in order, GetNode and
 * Count read them back by position, and DataFormat gives the key string for this data.
 */
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
	[TypeGuidAttribute("{A1FFC28A-1397-4D84-B4F2-4BEE463D4CCE}")]
	[StorageVersion("3.5.12.0")]
    public class XYClipboardData : GenericObject2
    {
		private const string KEYWORD_NODES = "XYChartNodesClipData";
		/// <summary>
		/// The node list is serialized under this name and marked for deep duplication.
		/// </summary>
		[DefaultSerialization("XYChartNodes")]
		[StorageVersion("3.5.12.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
    	private ArrayList _nodes = new ArrayList();
    	
        public XYClipboardData() : base()
        {
        }
        
        internal void AddNode(AbstractTreeTableNode node)
        {
        	_nodes.Add(node);
        }
        
        internal AbstractTreeTableNode GetNode(int index)
        {
        	// An index past the end returns null instead of throwing. For example, with 2 nodes,
        	// GetNode(2) returns null.
        	if(index >= _nodes.Count)
        		return null;
        	return _nodes[index] as AbstractTreeTableNode;
        }
        
        internal int Count
        {
        	get {return _nodes.Count; }
        }

		internal static string DataFormat {
			get { return KEYWORD_NODES; }
		}
    }
}
