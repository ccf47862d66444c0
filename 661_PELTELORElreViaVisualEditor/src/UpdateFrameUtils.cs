using PELTELOR.ElreVia.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Static helpers for the update-frame feature that work on the primary project's object tree
    /// and on the parameter tree nodes.
    /// </summary>
    public static class UpdateFrameUtils
    {
        /// <summary>
        /// Orders object GUIDs by the name of their meta object stub in one project, so the sorted
        /// result depends on names, not on GUID values.
        /// </summary>
        private class ObjectByNameComparer : IComparer<Guid>
        {
            private int _nProjectHandle;

            public ObjectByNameComparer(int nProjectHandle)
            {
                _nProjectHandle = nProjectHandle;
            }

            /// <summary>
            /// Looks up both stubs on every comparison, so sorting n objects costs about n log n
            /// stub lookups; the name compare is culture-sensitive.
            /// </summary>
            public int Compare(Guid x, Guid y)
            {
                IMetaObjectStub mosX = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, x);
                IMetaObjectStub mosY = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, y);
                return String.Compare(mosX.Name, mosY.Name);
            }
        }

        /// <summary>
        /// Returns all Visualizations in primary project (optionally sorted alphabetically).
        /// </summary>
        /// <param name="bAlphabetically">If true, the visualizations are sorted by name</param>
        /// <returns>Array of Guids of all Visualization objects in primary project.</returns>
        public static Guid[] GetAllVisualizationsInPrimaryProject(bool bAlphabetically)
        {
            // Everything here works on the primary project only; objects of other open projects
            // are never listed.
            int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] gs = APEnvironment.ObjectMgr.GetAllObjects(nHandle);
            List<Guid> glVis = new List<Guid>();
            foreach (Guid g in gs)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, g);
                // Filters by the object type of the stub, so any type assignable to IVisualObject
                // counts, not just one concrete class.
                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    glVis.Add(g);
            }

            // Without sorting, the order is whatever GetAllObjects returns.
            if (bAlphabetically)
                glVis.Sort(new ObjectByNameComparer(nHandle));

            return glVis.ToArray();
        }

        /// <summary>
        /// Checks if the given visualization references("Contains") another visualization
        /// </summary>
        /// <param name="vo">The visualization to check</param>
        /// <param name="mosOtherVisu">The other visualization</param>
        /// <param name="searchContext">Context to be used when checking for the path</param>
        /// <param name="referencingElements">Guids of VisualElements referencing the visualization (if any)</param>
        /// <returns>True, if visualization referenciation another visualization</returns>
        public static bool VisualizationReferencesVisu(IVisualObject vo, IMetaObjectStub mosOtherVisu,
            ObjectEntry searchContext, out Guid[] referencingElements)
        {
            if (vo == null)
                throw new ArgumentNullException("vo");
            if (mosOtherVisu == null)
                throw new ArgumentNullException("mosOtherVisu");
            if (searchContext == null)
                throw new ArgumentNullException("searchContext");

            // The path is resolved relative to the search context, so the same target screen can
            // produce a different path string depending on the context passed in.
            string stVisuPath = APEnvironment.CreateVisualizationAlgorithmHelper()
                .GetVisualizationPathWithContext(mosOtherVisu.ProjectHandle, mosOtherVisu.ObjectGuid,
                                                 searchContext.ProjectHandle, searchContext.ObjectGuid);

            List<Guid> glReferences = new List<Guid>();
            // Nested elements are checked too when a flat list is available, so frames inside
            // groups are found.
            System.Collections.IEnumerable aveFrames = Utilities.GetElementListFlatIfPossible(vo);
            foreach (IVisualElem ve in aveFrames)
            {
                if (ve.IsFrame)
                {
                    IVisualFrameInfo vfi = ve.FrameInformation;
                    Debug.Assert(vfi != null);

                    // A frame can embed several screens; the element is recorded once even if it
                    // lists the target path more than once.
                    foreach (string s in vfi.ContainedVisualizations)
                    {
                        if (String.Compare(s, stVisuPath, StringComparison.OrdinalIgnoreCase) == 0)   // Compare case insensitive to be sure (should be case sensitive same anyway as we've just read the value)
                        {
                            glReferences.Add(ve.Identification);
                            break;
                        }
                    }

                }
            }

            // The out array is always assigned, and is empty rather than null when nothing
            // matches.
            referencingElements = glReferences.ToArray();
            return referencingElements.Length > 0; 
        }

        /// <summary>
        /// Finds all visualization nodes (recursive) contained in given list of roots. The root itself 
        /// is also included in the search
        /// </summary>
        /// <param name="roots">The nodes to search</param>
        /// <returns>All visualization nodes contained in given list of roots.</returns>
        public static IVisualizationNode[] FindAllVisualizationNodes(ITypeNode[] roots)
        {
            // The order of the result is depth-first pre-order over the roots in the given order.
            List<IVisualizationNode> searchResults = new List<IVisualizationNode>();

            foreach (ITypeNode tn in roots)
                FindAllVisualizationNodesRec(tn, searchResults);

            return searchResults.ToArray();
        }

        /// <summary>
        /// Tries to find the parent visualization node above the given node.
        /// Note that the node itself is also checked whether it's a visualization node.
        /// Only if the node itself is not visualization node, the parents are searched.
        /// </summary>
        /// <param name="nodeChild">The node which's parent should be found</param>
        /// <returns>The visualization node which's (direct or indirect) child is given node. Or null if no visualization node is a parent.</returns>
        public static UpdateFrameParametersVisuNode FindParentVisualizationNode(UpdateFrameParametersNodeBase nodeChild)
        {
            if (nodeChild == null)
                throw new ArgumentNullException("nodeChild");

            // The walk stops at the first parent that is not an UpdateFrameParametersNodeBase, so
            // a visualization node above such a parent is never reached.
            for (UpdateFrameParametersNodeBase parent = nodeChild; parent != null; parent = parent.Parent as UpdateFrameParametersNodeBase)
                if (parent is UpdateFrameParametersVisuNode)
                    return (UpdateFrameParametersVisuNode)parent;

            return null;
        }

        /// <summary>
        /// Recursion depth equals tree depth; a node is added before its children.
        /// </summary>
        private static void FindAllVisualizationNodesRec(ITypeNode root, List<IVisualizationNode> lVisNodes)
        {
            if (root is IVisualizationNode)
                lVisNodes.Add((IVisualizationNode)root);

            foreach (ITypeNode itn in root)
                FindAllVisualizationNodesRec(itn, lVisNodes);
        }

        /// <summary>
        /// Checks if the visualization node is visible.
        /// </summary>
        /// <param name="tn">The node to check</param>
        /// <returns>True if the node is visible, false if visible == False</returns>
        public static bool IsNodeVisible(ITypeNode tn)
        {
            if (tn == null)
                throw new ArgumentNullException("tn");

            // A node with no Visible attribute counts as visible; only the value "False", in any
            // letter case, hides it.
            return !tn.Attributes.HasAttribute("Visible") ||
                String.Compare(tn.Attributes.GetAttributeValue("Visible"),
                "False", StringComparison.OrdinalIgnoreCase) != 0;
        }
    }
}
