/*
 * Builds trees of visualization call-tree nodes that mirror how frame elements nest
 * visualizations, for the datasource code generators. CreateFrameTable scans every object of a
 * project. It collects visualization stubs and the start visualization names from visualization
 * managers, then CreateFrameTableForVisualizations adds one top-level node per visualization of
 * the matching application. CreateFrameVisusForVisualObject fills a node by adding a frame node
 * per frame element, and CreateFrameVisus resolves each contained visualization name and calls
 * back into it. This mutual recursion makes the tree depth follow the nesting of frames.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
    /// <summary>Some helper methods used by the code generation.</summary>
    internal static class CommonDatasourcesUtilities
    {
        /// <summary> Access to the list of visu elements (flat view). This means all subgroups will be resolved in the returned result.</summary>
        /// <param name="elems">The element list which is used to create the flat view.</param>
        /// <returns>A collection of elements (flat view). Groups are not also inserted.</returns>
        internal static IEnumerable<IVisualElem> GetVisuElemsFlat(IVisualElemList elems)
        {
            Debug.Assert(elems != null, "elems != null");
            // The wrapper is created empty and is only usable after Initialize is called through
            // the IFlatVisualElementList interface; the wrapper itself is then returned as the
            // enumerable.
            var pouComponentObjectElements = new FlatVisualElementWrapper();
            ((IFlatVisualElementList)pouComponentObjectElements).Initialize(elems);
            return pouComponentObjectElements;
        }

        /// <summary>Calls GetVisuElemsFlat with the visu elements of the given visu.</summary>
        /// <param name="vo">The visu.</param>
        /// <returns>The visu elements. See GetVisuElemsFlat</returns>
        internal static IEnumerable<IVisualElem> GetVisuElems(IVisualObject vo)
        {
            Debug.Assert(vo != null, "vo != null");
            
            return GetVisuElemsFlat(vo.VisualElemList);
        }

        /// <summary>Gets the StartVisu names of all visualizations in the project that is 
        /// referenced by the two parameters.</summary>
        /// <param name="projectHandleDataSource">The handle to the project where the target visualization is located.</param>
        /// <param name="mos">The target-visualization or WebVisualization-manager meta object.</param>
        /// <param name="startVisus">The start visu result.</param>
        internal static void GetStartVisus(int projectHandleDataSource, IMetaObjectStub mos, List<string> startVisus)
        {
            // Each direct sub-object of the manager is loaded and tested against three
            // visualization kinds in turn; the first match contributes its ViewSettings.StartVisu
            // and other sub-objects add nothing. Results are appended, so entries already in
            // startVisus are kept and the same start name can appear more than once.
            foreach (var subObjectGuid in mos.SubObjectGuids)
            {
                var subObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandleDataSource, subObjectGuid);
                
                var targetVisu = subObject.Object as ITargetVisualizationObject;
                if(targetVisu != null)
                {
                    startVisus.Add(targetVisu.ViewSettings.StartVisu);    
                }
                else
                {
                    var webVisu = subObject.Object as IWebVisualizationObject;
                    if(webVisu != null)
                    {
                        startVisus.Add(webVisu.ViewSettings.StartVisu);
                    }
                    else
                    {
                        var remoteTargetVisu = subObject.Object as IRemoteTargetVisualizationObject;
                        if(remoteTargetVisu != null)
                        {
                            startVisus.Add(remoteTargetVisu.ViewSettings.StartVisu);    
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a visualization name to its meta object stub through the search algorithm. The
        /// out values start as the searching handle and application GUID, so with a negative handle
        /// or no algorithm the method returns null and hands the inputs back unchanged. Otherwise
        /// FindVisualization assigns both outs even when it reports no match, and only a match
        /// leads to a stub lookup.
        /// </summary>
        public static IMetaObjectStub FindMetaObjectStubInAllProjectsByFullname(string stObjectName, int nSearchingProjectHandle, Guid gdVisuSearchApplication, 
            IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, out int iProjHandle, out Guid gdObj)
        {
            iProjHandle = nSearchingProjectHandle;
            gdObj = gdVisuSearchApplication;
            IMetaObjectStub result = null;

            if (nSearchingProjectHandle >= 0 && visualObjectSearchAlgorithms2 != null)
            {
                if (visualObjectSearchAlgorithms2.FindVisualization(stObjectName, nSearchingProjectHandle,gdVisuSearchApplication, out iProjHandle, out gdObj))
                {
                    result = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjHandle, gdObj);
                }
            }

            return result;
        }
    }

    /// <summary>The common code for datasource code generators.</summary>
    internal static class CommonDatasources
    {
        /// <summary>Creates a frame visualization element for all visualization elements in the given visualization.</summary>
        /// <param name="visualObject">The visualization where the visualization elements will be taken from.</param>
        /// <param name="node">The visu which is used to add new frame visualization elements.</param>
        /// <param name="iProjectHandle">The project handle.</param>
        /// <param name="appGuid">The GUID of the application object.</param>
        /// <param name="visualObjectSearchAlgorithms2">The visualization search algorithm which is used to locate a visualization.</param>
        public static void CreateFrameVisusForVisualObject(IVisualObject visualObject, IVisualCallTreeNode node, 
            int iProjectHandle, Guid appGuid, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2)
        {
            IEnumerable<IVisualElem> visuElems = CommonDatasourcesUtilities.GetVisuElems(visualObject);

            // Frames inside groups are found too because the flat view is iterated; elements that
            // are not frames are skipped.
            foreach (var elem in visuElems)
            {
                if (elem.IsFrame)
                {
                    IVisualFrameInfo frameInfo = elem.FrameInformation;
                    // The frame node is attached to node before its contained visualizations are
                    // resolved, so their nodes hang below the frame node rather than directly
                    // below node.
                    IVisualCallTreeNode child = CreateFrameCalltreeNode(node, elem);
                    var containedVisus = frameInfo.ContainedVisualizations;
                    // The searching project handle and application GUID are passed on unchanged
                    // for the name lookups of the contained visualizations.
                    CreateFrameVisus(child, containedVisus,iProjectHandle, appGuid, visualObjectSearchAlgorithms2);
                }
            }
        }

        /// <summary>Creates a frame visualization element for all given visualization names.</summary>
        /// <param name="parent">The visu which is used to add new frame visualization elements.</param>
        /// <param name="frameVisus">The visu names which are used to add new frame visualization elements.</param>
        /// <param name="nSearchingProjectHandle">The project handle.</param>
        /// <param name="gdVisuSearchApplication">The GUID of the application object.</param>
        /// <param name="visualObjectSearchAlgorithms2">The visualization search algorithm which is used to locate a visualization.</param>
        public static void CreateFrameVisus(IVisualCallTreeNode parent, string[] frameVisus, 
            int nSearchingProjectHandle, Guid gdVisuSearchApplication, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2)
        {
            // Case-insensitive set of names already used under parent, so two children never get
            // names that differ only in case.
            HashSet<string> set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string visu in frameVisus)
            {
                Guid gdObj;
                int iProjHandle;
                var mos = CommonDatasourcesUtilities.FindMetaObjectStubInAllProjectsByFullname(visu, nSearchingProjectHandle, gdVisuSearchApplication, visualObjectSearchAlgorithms2, out iProjHandle, out gdObj);
                // Names that cannot be resolved, or whose object cannot be read, are skipped
                // without adding a node.
                if (mos != null)
                {
                    var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                    if (metaObject != null)
                    {
                        IVisualObject visualObject = (IVisualObject)metaObject.Object;
                        string visuName = metaObject.Name;

                        // The suffix counter restarts for every name. Example: three entries
                        // resolving to an object named Main give Main, Main_1 and Main_2, because
                        // the third tries Main and Main_1 before Main_2 is free.
                        int i = 1;

                        while (set.Contains(visuName))
                        {
                            visuName = metaObject.Name + "_" + i++;
                        }

                        set.Add(visuName);

                        IVisualCallTreeNode child = new VisuVisualCallTreeNode(visuName);
                        parent.AddNode(child);
                        // The handle returned by the search is passed down, so nested names are
                        // searched from the project that holds this visualization.
                        CreateFrameVisusForVisualObject(visualObject, child, iProjHandle, gdVisuSearchApplication, visualObjectSearchAlgorithms2);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the path used to name a top-level call-tree node. When algorithms also implements
        /// IVisualObjectSearchAlgorithms2, the overload that takes the application handle and GUID
        /// is used; otherwise the path is looked up by project handle and object GUID alone.
        /// </summary>
        public static string GetVisualizationPath(IMetaObject metaObject, int nProjectHandleApp, Guid gdApp, IVisualObjectSearchAlgorithms algorithms)
        {
            if (metaObject == null)
                throw new ArgumentNullException("metaObject");

            if (algorithms == null)
                throw new ArgumentNullException("algorithms");

            var algorithms2 = algorithms as IVisualObjectSearchAlgorithms2;
            if (algorithms2 != null)
            {
                return algorithms2.GetVisualizationPathWithContext(metaObject.ProjectHandle, metaObject.ObjectGuid, nProjectHandleApp, gdApp);
            }

            return algorithms.GetVisualizationPath(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }
        
        /// <summary>
        /// Builds the top-level call-tree nodes for the application that owns the given datasources
        /// object. Every object in the project is inspected once: visualizations are kept for
        /// later, and visualization managers supply start visualization names.
        /// </summary>
        public static IVisualCallTreeNode[] CreateFrameTable(int projectHandleDataSource, Guid objectGuidDataSources, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2)
        {
            Guid[] rgObjectGuid = APEnvironment.ObjectMgr.GetAllObjects(projectHandleDataSource);

            Guid gdApp = Utilities.GetApplicationGuid(projectHandleDataSource, objectGuidDataSources);
            List<IVisualCallTreeNode> nodes = new List<IVisualCallTreeNode>();

            List<IMetaObjectStub> mosVisuList = new List<IMetaObjectStub>();
            List<string> startVisus = new List<string>();

            foreach (var objectGuid in rgObjectGuid)
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandleDataSource, objectGuid);
                // The two type checks are independent, so an object type that matches both is
                // handled by both branches.
                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                {
                    mosVisuList.Add(mos);
                }

                if (typeof(IVisualManagerObject2).IsAssignableFrom(mos.ObjectType))
                {
                    IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandleDataSource, mos.ObjectGuid);

                    var vmo = metaObject.Object as IVisualManagerObject2;
                    if (vmo != null)
                    {
                        // The display variants are requested for the manager's project handle and
                        // the application GUID found above.
                        var displayVariants = ((IVisualInformationService2)new VisualizationInformationService()).
                            GetCurrentDisplayVariants(vmo.MetaObject.ProjectHandle, gdApp);

                        //if it's an embedded visu-Mgr or an web-visu => return
                        if ((displayVariants & EDisplayVariant.NOT_USE_VISUTREE) != 0)
                        {
                            // Nodes are only added after the loop, so this exit returns an empty
                            // array and no frame table is built for the project.
                            return nodes.ToArray();
                        }

                        CommonDatasourcesUtilities.GetStartVisus(projectHandleDataSource, mos, startVisus);                        
                    }
                }
            }

            // Start visualizations from all managers are gathered first, so that visualizations
            // reachable only through them can be added after the project's own ones.
            CreateFrameTableForVisualizations(projectHandleDataSource, objectGuidDataSources, visualObjectSearchAlgorithms2, mosVisuList, nodes, gdApp, startVisus);

            return nodes.ToArray();
        }

        /// <summary>
        /// Adds one top-level node per visualization: first for each collected stub of appGuid,
        /// then for visualizations reachable from start visualizations that are not yet included.
        /// visualizationsSet is used as a set keyed by project handle and object GUID; its values
        /// stay null.
        /// </summary>
        public static void CreateFrameTableForVisualizations(int projectHandleDataSource, Guid objectGuidDataSources, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, 
            List<IMetaObjectStub> mosVisuList, List<IVisualCallTreeNode> nodes, Guid appGuid, List<string> startVisus)
        {
            var visualizationsSet = new Dictionary<ProjectObjectKey, VisualizationReference>();
            // Any exception from the lookups or node creation is caught and dropped here, so nodes
            // keeps the entries added before it.
            try
            {
                //Collect all visualizations of this project
                foreach (var mos in mosVisuList)
                {
                    Guid gdApp = Utilities.GetApplicationGuid(mos.ProjectHandle, mos.ObjectGuid);
                    // Stubs with an empty application GUID or a different application are left
                    // out.
                    if (gdApp != Guid.Empty && gdApp == appGuid)
                    {
                        visualizationsSet.Add(new ProjectObjectKey(mos.ProjectHandle, mos.ObjectGuid), null);
                        CreateFrameTableForVisualization(projectHandleDataSource, objectGuidDataSources, visualObjectSearchAlgorithms2, mosVisuList, nodes, appGuid, mos);
                        
                    }
                }
                
                var visusToAdd = new List<VisualizationReference>();
                
                foreach (var startVisu in startVisus)
                {
                    int handle;
                    Guid visuGuid;

                    if (visualObjectSearchAlgorithms2.FindVisualization(startVisu, projectHandleDataSource, appGuid, out handle, out visuGuid))
                    {
                        // A start visualization that is already in the set is not collected from,
                        // so its reachable visualizations come in only through other start
                        // visualizations.
                        if (!visualizationsSet.ContainsKey(new ProjectObjectKey(handle, visuGuid)))
                        {
                            var visualizationCollector = new VisualizationCollector(projectHandleDataSource, appGuid, handle, visuGuid);
                            
                            // References collected from different start visualizations may
                            // overlap; the next loop filters duplicates.
                            visusToAdd.AddRange(visualizationCollector.AllVisualizations);
                        }
                    }
                }

                foreach (var visu in visusToAdd)
                {
                    // The set is updated inside this loop, so a visualization listed several times
                    // in visusToAdd gets a single node.
                    if(!visualizationsSet.ContainsKey(new ProjectObjectKey(visu.ProjectHandle, visu.ObjectGuid)))
                    {
                        var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(visu.ProjectHandle, visu.ObjectGuid);

                        visualizationsSet.Add(new ProjectObjectKey(visu.ProjectHandle, visu.ObjectGuid), null);
                        CreateFrameTableForVisualization(projectHandleDataSource, objectGuidDataSources, visualObjectSearchAlgorithms2, mosVisuList, nodes, appGuid, mos);
                    }
                }
            }
            catch (Exception) 
            {                
            }
        }

        public static void CreateFrameTableForVisualization(int projectHandleDataSource, Guid objectGuidDataSources, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, List<IMetaObjectStub> mosVisuList, List<IVisualCallTreeNode> nodes, Guid appGuid, IMetaObjectStub mos)
        {
            // A stub whose object cannot be read produces no node.
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            if (metaObject != null)
            {
                string visuPath = GetVisualizationPath(metaObject, projectHandleDataSource, appGuid, visualObjectSearchAlgorithms2);
                IVisualObject visu = (IVisualObject)metaObject.Object;
                // The top-level node is named by the visualization path, whereas nested nodes from
                // CreateFrameVisus use the object name with an optional numeric suffix.
                IVisualCallTreeNode node = new VisuVisualCallTreeNode(visuPath);
                nodes.Add(node);
                // Frames are resolved starting from the project that holds this visualization,
                // taken from its meta object.
                CreateFrameVisusForVisualObject(visu, node, visu.MetaObject.ProjectHandle, appGuid, visualObjectSearchAlgorithms2);
            }
        }

        /// <summary>
        /// Creates the call-tree node for one frame element, named by its instance name and
        /// carrying every visualization node found in its description tree, and attaches it to
        /// nodeParent.
        /// </summary>
        private static IVisualCallTreeNode CreateFrameCalltreeNode(IVisualCallTreeNode nodeParent, IVisualElem elem)
        {
            Debug.Assert(nodeParent != null, "nodeParent != null");
            Debug.Assert(elem.IsFrame, "elem.IsFrame");

            var replacementList = new List<IVisualizationNode>();
            ExtractVisualizationNodes(elem, replacementList);

            var frameNode = new FrameVisualCallTreeNode(elem.InstanceName, replacementList);
            nodeParent.AddNode(frameNode); //Add the frame element to the current visu

            return frameNode;
        }

        /// <summary>
        /// Walks each top-level type node of the element's description tree, then calls Update on
        /// the element with the DescriptionTree flag.
        /// </summary>
        private static void ExtractVisualizationNodes(IVisualElem elem, List<IVisualizationNode> replacementList)
        {
            Debug.Assert(elem != null, "elem != null");
            Debug.Assert(replacementList != null, "replacementList != null");

            foreach (var node in elem.DescriptionTree.TypeNodes)
            {
                ExtractVisualizationNodesRecursive(node, replacementList);
            }

            elem.Update(VisualUpdateFlags.DescriptionTree);
        }

        /// <summary>
        /// Depth-first, parent before children: a matching node is added and its children are still
        /// searched. Example: a tree A(B, C(D)) in which A and D are visualization nodes yields A,
        /// then D.
        /// </summary>
        private static void ExtractVisualizationNodesRecursive(ITypeNode current, List<IVisualizationNode> replacementList)
        {
            IVisualizationNode node = current as IVisualizationNode;
            if (node != null)
            {
                replacementList.Add(node);
            }

            foreach (ITypeNode node1 in current)
            {
                ExtractVisualizationNodesRecursive(node1, replacementList);
            }
        }
    }
}
