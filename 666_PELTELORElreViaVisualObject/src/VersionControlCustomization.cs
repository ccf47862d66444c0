/*
 * Checks source control selections for commit and rollback so that global text lists, global image
 * pools and visualizations travel together. For each of the select and deselect sides,
 * HandleChangeSet records in a fresh ISelectionModificationInfo which of the three kinds appear
 * among added or modified nodes. CollectNecessaryObjects then walks the whole virtual project tree
 * and yields a RequiredChange for each added or modified node that the recorded state marks as
 * needed. These are passed back as requested selections or deselections, with a causing node and a
 * reason. Per-parent bookkeeping replaces the project-wide one when the project-specific setting
 * asks for it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.RevisionControlHooks;

#endregion

namespace PELTELOR.ElreVia.VisualObject
{
    #region class VersionControlCustomization

    /// <summary>
    /// Selection verification hook registered by type guid; it keeps no state between calls, as
    /// every change set gets its own modification info.
    /// </summary>
    [TypeGuidAttribute("{D94A587F-D72A-4C04-876E-8F5E7F096AB3}")]
    public class VersionControlCustomization : IRcsSelectionVerificationHook
    {
        #region internal class RequiredChange

        /// <summary>
        /// Immutable record of one node that must join the selection or deselection, the node that
        /// caused it and the message shown for it.
        /// </summary>
        private class RequiredChange
        {
            #region Members

            private IRcsVirtualObjectNode _necessaryNode;
            private IRcsVirtualObjectNode _causingNode;
            private String _reason;

            #endregion

            #region Constructors
           
            /// <summary>
            /// All three values are required; the asserts check this only in debug builds.
            /// </summary>
            internal RequiredChange(IRcsVirtualObjectNode necessaryNode, IRcsVirtualObjectNode causingNode, String reason)
            {
                Debug.Assert(necessaryNode != null, "necessaryNode != null");
                Debug.Assert(causingNode != null, "causingNode != null");
                Debug.Assert(!String.IsNullOrEmpty(reason), "!string.IsNullOrEmpty(reason)");

                _necessaryNode = necessaryNode;
                _causingNode = causingNode;
                _reason = reason;
            }

            #endregion

            #region Operations

            internal IRcsVirtualObjectNode NecessaryNode
            {
                get { return _necessaryNode; }
            }

            internal IRcsVirtualObjectNode CausingNode
            {
                get { return _causingNode; }
            }

            internal String Reason
            {
                get { return _reason; }
            }
           
            #endregion
        }

        #endregion
       
        #region internal interface ISelectionModification
       
        /// <summary>
        /// Contract between HandleChangeSet, which reports the change set's contents through the
        /// Set methods, and CollectNecessaryObjects, which asks which nodes are needed and why. The
        /// node arguments matter only to the per-parent implementation; the standard one ignores
        /// them.
        /// </summary>
        private interface ISelectionModificationInfo
        {
            bool GlobalTextListNecessary(IRcsVirtualObjectNode gtlNode);
            bool GlobalImagePoolNecessary(IRcsVirtualObjectNode gipNode);
            bool VisuNecessary(IRcsVirtualObjectNode visuNode);
            IRcsVirtualObjectNode VisusCausingNode(IRcsVirtualObjectNode visuNode);
            String VisuCausingReason(IRcsVirtualObjectNode visuNode);
            IRcsVirtualObjectNode GlobalObjectsCausingNode(IRcsVirtualObjectNode globalObjNode);           

            void SetGlobalObjectsNecessary(IRcsVirtualObjectNode caller);
            void SetGlobalTextListContained(IRcsVirtualObjectNode caller);
            void SetGlobalImagePoolContained(IRcsVirtualObjectNode caller);           
        }

        #endregion

        #region class SelectionModificationInfoStd

        private class SelectionModificationInfoStd : ISelectionModificationInfo
        {
           #region Members
            /// <summary>
            /// First text list or image pool node that made visualizations necessary.
            /// </summary>
            private IRcsVirtualObjectNode _visuCausingNode;
            /// <summary>
            /// Last visual object seen in the change set, reported as the cause for needed global
            /// objects.
            /// </summary>
            private IRcsVirtualObjectNode _globalsCausingNode;
            /// <summary>
            /// Null means neither a visual object nor a text list has been seen yet, true means a
            /// visual object needs the text list, and false means the text list is already in the
            /// change set.
            /// </summary>
            private bool? _gtlNecessary;
            private bool? _gipNecessary;
            /// <summary>
            /// Reason of the latest text list or image pool seen, so it can come from a different
            /// node than _visuCausingNode.
            /// </summary>
            private String _visuReason;
            #endregion
            #region Operations

            #region ISelectionModificationInfo Members

            /// <summary>
            /// Only an explicit true counts; null and false both answer no.
            /// </summary>
            public bool GlobalTextListNecessary(IRcsVirtualObjectNode gtlNode)
            {
                return ( _gtlNecessary != null && _gtlNecessary.Value == true);
            }

            public bool GlobalImagePoolNecessary(IRcsVirtualObjectNode gipNode)
            {
                return (_gipNecessary != null && _gipNecessary.Value == true);                
            }

            public bool VisuNecessary(IRcsVirtualObjectNode visuNode)
            {
                Debug.Assert(_visuCausingNode == null || _visuReason != null, "_visuCausingNode == null || _visuReason != null");
                return (_visuCausingNode != null);
            }

            public IRcsVirtualObjectNode VisusCausingNode(IRcsVirtualObjectNode visuNode)
            {
                return _visuCausingNode;
            }

            public String VisuCausingReason(IRcsVirtualObjectNode visuNode)
            {
                return _visuReason;
            }

            public IRcsVirtualObjectNode GlobalObjectsCausingNode(IRcsVirtualObjectNode visuNode)
            {
                return _globalsCausingNode;
            }
            #endregion

            /// <summary>
            /// Turns only the null states into true, so a text list or image pool already seen
            /// keeps its false. The result does not depend on order: with a visual object and a
            /// text list in the change set, the text list ends as not necessary, while an absent
            /// image pool ends as necessary.
            /// </summary>
            public void SetGlobalObjectsNecessary(IRcsVirtualObjectNode caller)
            {
                Debug.Assert(caller != null, "caller != null");
               
                if (_gtlNecessary == null)
                {
                    _gtlNecessary = true;
                }
                if (_gipNecessary == null)
                {
                    _gipNecessary = true;
                }
                _globalsCausingNode = caller;
            }

            /// <summary>
            /// Marking the text list as contained removes it from the needed global objects and
            /// makes visualizations needed. The first caller stays the cause, while the reason is
            /// overwritten on each call.
            /// </summary>
            public void SetGlobalTextListContained(IRcsVirtualObjectNode caller)
            {
                Debug.Assert(caller != null, "caller != null");

                _gtlNecessary = false;               
                if (_visuCausingNode == null)
                {
                    _visuCausingNode = caller;
                    
                }
                _visuReason = Strings.VisuGlobalTextListSelectionVerificationHook;                               
            }

            public void SetGlobalImagePoolContained(IRcsVirtualObjectNode caller)
            {
                Debug.Assert(caller != null, "caller != null");

                _gipNecessary = false;
                if (_visuCausingNode == null)
                {
                    _visuCausingNode = caller;

                }
                _visuReason = Strings.VisuGlobalImagePoolSelectionVerificationHook;
            }
            #endregion
        }

        #endregion

        #region class SelectionModificationNoPoolObjects

        /// <summary>
        /// Same rules as SelectionModificationInfoStd, but with an independent state per parent
        /// object, so a visual object only pulls in the text list and image pool that share its
        /// parent object. Every call goes through Entry, which picks or creates the state for the
        /// node's parent.
        /// </summary>
        private class SelectionModificationNoPoolObjects : ISelectionModificationInfo
        {
            #region ISelectionModificationInfo Members

            public bool GlobalTextListNecessary(IRcsVirtualObjectNode gtlNode)
            {
                return Entry(gtlNode).GlobalTextListNecessary(gtlNode);
            }

            public bool GlobalImagePoolNecessary(IRcsVirtualObjectNode gipNode)
            {
                return Entry(gipNode).GlobalImagePoolNecessary(gipNode);
            }

            public bool VisuNecessary(IRcsVirtualObjectNode visuNode)
            {
                return Entry(visuNode).VisuNecessary(visuNode);
            }

            public IRcsVirtualObjectNode VisusCausingNode(IRcsVirtualObjectNode visuNode)
            {
                return Entry(visuNode).VisusCausingNode(visuNode);
            }

            public string VisuCausingReason(IRcsVirtualObjectNode visuNode)
            {
                return Entry(visuNode).VisuCausingReason(visuNode);
            }

            public IRcsVirtualObjectNode GlobalObjectsCausingNode(IRcsVirtualObjectNode objNode)
            {
                return Entry(objNode).GlobalObjectsCausingNode(objNode);
            }

            public void SetGlobalObjectsNecessary(IRcsVirtualObjectNode caller)
            {
                Entry(caller).SetGlobalObjectsNecessary(caller);
            }

            public void SetGlobalTextListContained(IRcsVirtualObjectNode caller)
            {
                Entry(caller).SetGlobalTextListContained(caller);
            }

            public void SetGlobalImagePoolContained(IRcsVirtualObjectNode caller)
            {
                Entry(caller).SetGlobalImagePoolContained(caller);
            }

            #endregion

            /// <summary>
            /// Nodes with no object ancestor share the state under Guid.Empty. States are created
            /// on first use, while recording and while querying alike, so querying a node whose
            /// parent saw no change gets a fresh state that answers no.
            /// </summary>
            private SelectionModificationInfoStd Entry(IRcsVirtualObjectNode node)
            {
                Debug.Assert(node != null, "node != null");
                IRcsVirtualObjectNode parentObjNode = RcsUtils.GetParentObjectNode(node);
                Guid parentGuid = (parentObjNode != null) ? parentObjNode.ObjectGuid : Guid.Empty;

                SelectionModificationInfoStd result;
                if (!_parentGuid2Modification.TryGetValue(parentGuid, out result))
                {
                    result = new SelectionModificationInfoStd();
                    _parentGuid2Modification.Add(parentGuid, result);
                }
                return result;
            }

            /// <summary>
            /// One state per parent object Guid, living as long as this instance, which serves a
            /// single change set.
            /// </summary>
            private Dictionary<Guid, SelectionModificationInfoStd> _parentGuid2Modification = new Dictionary<Guid, SelectionModificationInfoStd>();
        }

        #endregion

        #region IRcsSelectionVerificationHook Members

        /// <summary>
        /// Only commit and rollback are checked; other actions pass through with no requests.
        /// Selections and deselections are evaluated separately, each from both the user's and
        /// other hooks' choices, so a deselected visual object pulls its global objects into
        /// deselection rather than selection.
        /// </summary>
        public void VerifySelection(IRcsSelectionVerificationArgs args)
        {            
            if (args.Action == RcsSelectionVerificationAction.Commit || args.Action == RcsSelectionVerificationAction.Rollback)
            {
                IEnumerable<IRcsVirtualProjectNode> changeSet = args.UserWantsToSelect.Concat(args.HooksWantToSelect);
                foreach (RequiredChange required in HandleChangeSet(args, changeSet))
                {
                    args.RequestSelection(required.NecessaryNode, required.CausingNode, required.Reason);
                }

                changeSet = args.UserWantsToDeSelect.Concat(args.HooksWantToDeSelect);
                foreach (RequiredChange required in HandleChangeSet(args, changeSet))
                {
                    args.RequestDeSelection(required.NecessaryNode, required.CausingNode, required.Reason);
                }
            }
        }
        
        #endregion
      
        #region Implementation

        /// <summary>
        /// The change-set loop runs when this method is called, but the tree walk it returns is
        /// lazy and runs only while the caller enumerates it.
        /// </summary>
        private IEnumerable<RequiredChange> HandleChangeSet(IRcsSelectionVerificationArgs args, IEnumerable<IRcsVirtualProjectNode> changeSet)
        {
            Debug.Assert(args != null, "args != null");
            Debug.Assert(changeSet != null, "changeSet != null");

            ISelectionModificationInfo modificationInfo;
            // Uses per-parent bookkeeping when LanguageModelUtils.GetNoPoolObjectsProjectSpecific
            // returns true, otherwise one project-wide state.
            if (LanguageModelUtils.GetNoPoolObjectsProjectSpecific(0, false))
            {
                modificationInfo = new SelectionModificationNoPoolObjects();
            }
            else
            {
                modificationInfo = new SelectionModificationInfoStd();
            }

            // Only added or modified object nodes count, and a type matching none of the three
            // kinds is ignored. The text list test comes first, then image pool, then visual
            // object, so a type implementing several interfaces is handled by its first match.
            foreach (IRcsVirtualProjectNode projectNode in changeSet)
            {
                if (IsRelevantObjectNode(projectNode))
                {
                    IRcsVirtualObjectNode objNode = projectNode as IRcsVirtualObjectNode;
                    Debug.Assert(objNode != null, "objNode != null");
                    IPSNode psNode = objNode.GetPSNode();

                    if (typeof(IGlobalTextListObject).IsAssignableFrom(psNode.ObjectType))
                    {
                        modificationInfo.SetGlobalTextListContained(objNode);
                    }
                    else if (typeof(IGlobalImagePoolObject).IsAssignableFrom(psNode.ObjectType))
                    {
                        modificationInfo.SetGlobalImagePoolContained(objNode);
                    }
                    else if (typeof(IVisualObject).IsAssignableFrom(psNode.ObjectType))
                    {
                        modificationInfo.SetGlobalObjectsNecessary(objNode);
                    }
                }
            }

            // The walk starts at the project root, not at the change set, so nodes outside the
            // change set can also be requested.
            return CollectNecessaryObjects(args.VirtualProject.RootNode, modificationInfo);
        }

        /// <summary>
        /// Depth first, parent before children, yielding at most one RequiredChange per node. Nodes
        /// that are neither added nor modified are never requested, but their children are still
        /// visited.
        /// </summary>
        private IEnumerable<RequiredChange> CollectNecessaryObjects(IRcsVirtualProjectNode node, ISelectionModificationInfo modificationInfo)
        {
            Debug.Assert(node != null, "node != null");
            Debug.Assert(modificationInfo != null, "modificationInfo != null");

            if (IsRelevantObjectNode(node))
            {
                IRcsVirtualObjectNode objNode = (IRcsVirtualObjectNode)node;
                IPSNode psNode = objNode.GetPSNode();
                
                // Test order is text list, visual object, image pool. A text list or image pool is
                // requested with the last visual object as cause; a visualization is requested
                // with the first text list or image pool as cause.
                if ((typeof(IGlobalTextListObject).IsAssignableFrom(psNode.ObjectType)) && modificationInfo.GlobalTextListNecessary(objNode))
                {
                    yield return new RequiredChange(objNode, modificationInfo.GlobalObjectsCausingNode(objNode), Strings.VisuGlobalTextListSelectionVerificationHook);
                }
                else if ((typeof(IVisualObject).IsAssignableFrom(psNode.ObjectType)) && modificationInfo.VisuNecessary(objNode))
                {
                    yield return new RequiredChange(objNode, modificationInfo.VisusCausingNode(objNode), modificationInfo.VisuCausingReason(objNode));
                }
                else if ((typeof(IGlobalImagePoolObject).IsAssignableFrom(psNode.ObjectType)) && modificationInfo.GlobalImagePoolNecessary(objNode))
                {
                    yield return new RequiredChange(objNode, modificationInfo.GlobalObjectsCausingNode(objNode), Strings.VisuGlobalImagePoolSelectionVerificationHook);
                }
            }

            // Children are visited through nested enumerators, one per tree level on the current
            // path.
            foreach (IRcsVirtualProjectNode childNode in node.ChildNodes)
            {
                foreach (RequiredChange requiredChange in CollectNecessaryObjects(childNode, modificationInfo))
                {
                    yield return requiredChange;
                }
            }
        }

        /// <summary>
        /// True for object nodes that are new or whose content changed; non-object nodes and
        /// unchanged objects are skipped.
        /// </summary>
        private bool IsRelevantObjectNode(IRcsVirtualProjectNode node)
        {
            Debug.Assert(node != null, "node != null");
            return (node.IsObjectNode && (node.IsAdded || node.HasModifiedContent));
        }

        #endregion
    }

    /// <summary>
    /// Extension helpers on virtual object nodes used by the hook.
    /// </summary>
    internal static class RcsUtils
    {
        /// <summary>
        /// Looks the node's Guid up in its project's structure; that the node exists there is
        /// checked only by debug asserts.
        /// </summary>
        internal static IPSNode GetPSNode(this IRcsVirtualObjectNode objNode)
        {
            Debug.Assert(objNode != null, "objNode != null");
            IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(objNode.ProjectHandle);
            Debug.Assert(ps != null, "ps != null");
            IPSNode node = ps.FindNode(objNode.ObjectGuid, true);
            Debug.Assert(node != null, "node != null");            
            return node;
        }

        /// <summary>
        /// Starts at the parent, so the node itself is never returned, and skips non-object
        /// ancestors. Returns null when no ancestor is an object node, which Entry maps to
        /// Guid.Empty.
        /// </summary>
        internal static IRcsVirtualObjectNode GetParentObjectNode(this IRcsVirtualObjectNode objNode)
        {
            Debug.Assert(objNode != null, "objNode != null");
            for (IRcsVirtualProjectNode projNode = objNode.ParentNode; projNode != null; projNode = projNode.ParentNode)
            {
                if (projNode.IsObjectNode)
                {
                    return projNode as IRcsVirtualObjectNode;
                }
            }
            return null;
        }
    }

    #endregion
}
