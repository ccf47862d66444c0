using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    internal class TabControlProfileSwitchUpdater : IOneTimeProfileSwitchUpdater
    {
        private Version _VersionLibOld;

        private Version _VersionLibNew;

        /// <summary>
        /// Versions at which the tab attributes change; a switch across any of them, upward or
        /// downward, requires an update.
        /// </summary>
        private static readonly List<Version> NewVisuStructTabAttributeVersions = new List<Version>
        {
            new Version(3, 5, 9, 0)
        };

        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void Update(IVisualObject vo)
        {
            if (vo != null)
            {
                IFlatVisualElementList flatVisuElemList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElemList.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in flatVisuElemList)
                {
                    if ((elem.DescriptionTree != null) && (elem.DescriptionTree.TypeNodes != null) && (
                        elem.ElementName.Equals("TabControl")))
                    {
                        // Only frame information of the IVisualFrameInfo4 kind exposes references
                        // that can be both read and set.
                        if (elem.FrameInformation is IVisualFrameInfo4 frameInfo)
                        {
                            IEnumerable<IVisualFrameReference> visuFrameRefs = frameInfo.ReferencedVisualizations;
                            UpdateReferencedVisualizations(visuFrameRefs, elem.DescriptionTree.TypeNodes);
                            // The same reference sequence, now holding the cloned tab nodes, is
                            // handed back along with the object's project handle and GUID.
                            frameInfo.SetReferencedVisualizations(visuFrameRefs, vo.MetaObject.ProjectHandle,
                                vo.MetaObject.ObjectGuid);
                        }
                    }
                }
            }
        }

        public bool IsToUpdate(IVisualObject vo)
        {
            IVisualElemList list = vo.VisualElemList;
            if (list != null)
            {
                IFlatVisualElementList flatVisuElemList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElemList.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in flatVisuElemList)
                {
                    if (elem.ElementName.Equals("TabControl"))
                    {
                        if (elem.FrameInformation is IVisualFrameInfo4 frameInfo)
                        {
                            foreach (IVisualFrameReference visuFrameRef in frameInfo.ReferencedVisualizations)
                            {
                                // References whose parameters are not
                                // IVisualFrameReferenceParameters2 are not examined here.
                                if (visuFrameRef.Parameters is IVisualFrameReferenceParameters2 parameters)
                                {
                                    IVisualizationNode visuNode = parameters.VisualizationNode;
                                    if (FindTabNodeInVisNode(visuNode) == null)
                                    {
                                        //if child node TabNode doesn´t exist, it is the legacy version --> Update needed
                                        return true;
                                    }
                                }
                            }
                        }

                        // A library version crossing applies to every TabControl of the object.
                        if (AttributesHaveToBeUpdated())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first structured child of the visualization node whose own first child is a
        /// basic node named "pstTabTitle". Only that first child of each candidate is looked at,
        /// and null means no tab node exists.
        /// </summary>
        IStructuredTypeNode FindTabNodeInVisNode(IVisualizationNode visNode)
        {
            for (int i = 0; i < visNode.ChildCount; i++)
            {
                ITypeNode node = visNode.GetChild(i);
                if (node is IStructuredTypeNode)
                {
                    if (node.ChildCount > 0)
                    {
                        ITypeNode child = node.GetChild(0);
                        if (child is IBasicTypeNode && child.Name == "pstTabTitle")
                        {
                            return node as IStructuredTypeNode;
                        }
                    }
                }
            }
            return null;
        }

        public void EndCheckForUpdate()
        {
        }

        public int Ordinal => 10000;

        /// <summary>
        /// Takes the first library titled "VisuElems" from each profile. A null profile, or a
        /// missing library, leaves the field at its previous value.
        /// </summary>
        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            if (oldProfile != null)
            {
                foreach (SingleLibraryInformation lib in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (lib.Title.Equals("VisuElems"))
                    {
                        _VersionLibOld = lib.Version;
                        break;
                    }
                }
            }
            if (newProfile != null)
            {
                foreach (SingleLibraryInformation lib in newProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (lib.Title.Equals("VisuElems"))
                    {
                        _VersionLibNew = lib.Version;
                        break;
                    }
                }
            }
        }

        bool AttributesHaveToBeUpdated()
        {
            if (_VersionLibNew == null || _VersionLibOld == null)
            {
                return false;
            }

            foreach (Version version in NewVisuStructTabAttributeVersions)
            {
                if ((_VersionLibOld < version && _VersionLibNew >= version) ||
                    (_VersionLibNew < version && _VersionLibOld >= version))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pairs the tab entries with the references by position. The index advances only for
        /// references whose parameters are IVisualFrameReferenceParameters3, so other references
        /// are skipped without using up an entry. For example, with three such references and two
        /// entries, the third reference keeps its tab node.
        /// </summary>
        void UpdateReferencedVisualizations(IEnumerable<IVisualFrameReference> referencedVisus,
            ITypeNode[] descriptionTreeNodes)
        {
            ITypeNode visusTabNode = FindDynamicTabsNode(descriptionTreeNodes);
            if (visusTabNode != null)
            {
                int currentChildIndex = 0;

                foreach (IVisualFrameReference refTo in referencedVisus)
                {
                    if (refTo.Parameters is IVisualFrameReferenceParameters3 refToParams3
                        && visusTabNode.ChildCount > currentChildIndex)
                    {
                        // Each reference receives a clone instead of the node held in the
                        // element's description tree. An entry that is not cloneable still uses up
                        // its index.
                        if (visusTabNode.GetChild(currentChildIndex++) is ICloneable cloneableNode)
                        {
                            if (cloneableNode.Clone() is ITypeNode clonedTabNode)
                            {
                                refToParams3.SetNodeTab(clonedTabNode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the top-level nodes for a structured node named "Tabs" and returns its first
        /// dynamic-array child. A "Tabs" node without such a child is passed over. If null is
        /// returned, Update leaves the references as they are.
        /// </summary>
        ITypeNode FindDynamicTabsNode(ITypeNode[] typeNodes)
        {
            foreach (ITypeNode node in typeNodes)
            {
                if (node is IStructuredTypeNode
                    && node.Name == "Tabs"
                    && node.ChildCount > 0)
                {
                    for (int i = 0; i < node.ChildCount; i++)
                    {
                        ITypeNode dynamicArrayRawNode = node.GetChild(i);
                        if (dynamicArrayRawNode is IDynamicArrayNode)
                        {
                            return dynamicArrayRawNode;
                        }
                    }
                }
            }

            return null;
        }
    }
}
