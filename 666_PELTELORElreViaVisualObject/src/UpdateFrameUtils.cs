using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	#region UpdateFrameUtils

    /// <summary>
    /// This class contains some utilities that are useful when traversing the graph representation of the instance
    /// hierarchy.
    /// </summary>
    public static class UpdateFrameUtils
    {
        #region Methods

        /// <summary>
        /// Finds all instances of IVisualizationNode in the given hierarchy of ITypeNode objects.
        /// </summary>
        /// <param name="roots">root elements</param>
        /// <returns>found instances of IVisualizationNode</returns>
        public static IVisualizationNode[] FindAllVisualizationNodes(ITypeNode[] roots)
        {
            List<IVisualizationNode> lVisNodes = new List<IVisualizationNode>();

            // Nodes are collected depth first, parent before children, roots in the given order;
            // roots must not be null.
            foreach (ITypeNode rootNode in roots)
            {
                FindAllVisualizationNodesRec(rootNode, lVisNodes);
            }

            return lVisNodes.ToArray();
        }

        /// <summary>Collects visualization node recursively.</summary>
        /// <param name="root">root node to start from</param>
        /// <param name="lVisNodes">collected visualization nodes</param>
        static void FindAllVisualizationNodesRec(ITypeNode root, List<IVisualizationNode> lVisNodes)
        {
            if (root is IVisualizationNode)
                lVisNodes.Add((IVisualizationNode)root);

            // Each node is cast to IEnumerable to reach its children, so every ITypeNode passed
            // here must be enumerable or an InvalidCastException follows. The recursion depth
            // equals the tree depth.
            foreach (ITypeNode child in (IEnumerable)root)
            {
                FindAllVisualizationNodesRec(child, lVisNodes);
            }
        }
        #endregion Methods

    }

	#endregion

}
