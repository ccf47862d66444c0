using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation.VisualObject
{
    /// <summary>
    /// Calculates the element count of visual elements and visualizations. Provides support for frames
    /// </summary>
    [TypeGuid("{E4CFE700-B8C8-4436-8E84-4B2681441747}")]
    internal sealed class ElementCountUtilities : IElementCounter2, IElementCounter
    {
        /// <summary>
        /// Must be set in the ctor for reuse.
        /// </summary>
        IVisualObjectSearchAlgorithms2 _visualObjectSearchAlgorithms2 = null;

        /// <summary>
        /// Is optional, when used from outside.
        /// If set recursion will stop, if projecthandle + visualization guid is already registered in cache
        /// </summary>
        IElementCountCache _optElementCountCache;

        /// <summary>
        /// Calculates maximum number of elements in the specified element.
        /// In case of a complex element an element count greater than 1 is possible.
        /// VERY SLOW!!!
        /// Operation causes fully loaded meta objects dependent from the visu search
        /// application configuration.
        /// </summary>
        /// <param name="elem">Visual element</param>
        /// <param name="nSearchingProjectHandle">Project handle required for search of missing meta objects.</param>
        /// <param name="gdVisuSearchApplication">Visu search application required for search of missing meta objects.</param>
        /// <returns>Number of IDs (elements) of elem</returns>
        private int CalculateMaximalElementCountInElement(IVisualElem elem, int nSearchingProjectHandle, Guid gdVisuSearchApplication, Stack objStack)
        {
            // Null is rejected up front because the frame check below dereferences the element.
            if (elem == null)
                throw new ArgumentNullException("elem");

            // The cast targets the older interface, so elements that implement only the older
            // interface are counted as groups here too.
            IVisualElem5 elem5 = elem as IVisualElem5;

            if (elem.IsFrame)
            {

                // Frames are checked before nested elements, so a frame is never counted as a
                // group even if it has children.
                return CalculateMaxElementCountOfFrame(elem, nSearchingProjectHandle, gdVisuSearchApplication, objStack);

            }
            else
                if ((elem5 is IVisualElem5) && (elem5.NestedElements != null) && (elem5.NestedElements.Length > 0))  // elements with child elements (includes group)
                {
                    return CalculateMaxElementCountOfGroupedElement(nSearchingProjectHandle, gdVisuSearchApplication, elem5, objStack);
                }
                else
                {
                    // A plain element, or a group with no children, counts as exactly one ID.
                    return 1;
                }
        }

        /// <summary>
        /// A frame needs room for its largest contained visualization, not their sum, because only
        /// one is shown at a time. Example: contents of 5 and 8 elements give 8 + 1 = 9.
        /// </summary>
        private int CalculateMaxElementCountOfFrame(IVisualElem elem, int nSearchingProjectHandle, Guid gdVisuSearchApplication, Stack objStack)
        {
            int nMaxNormalCount = 0;
            Debug.Assert((elem.FrameInformation != null) || (elem.FrameInformation.ContainedVisualizations != null));

            foreach (string stObjectName in elem.FrameInformation.ContainedVisualizations)
            {
                IMetaObjectStub stub = FindMetaObjectStubInAllProjectsByFullname(stObjectName,
                    nSearchingProjectHandle, gdVisuSearchApplication);

                // Names that cannot be resolved are skipped, so a frame whose visualizations are
                // all missing counts as 1.
                if (stub != null)
                {
                    IMetaObject meta = ObjectManagerAccess.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
                    IVisualObject visualizationObject = (IVisualObject)meta.Object;

                    // With a negative search handle the search is disabled, so -1 is kept as the
                    // project handle and is also used as the cache key.
                    int nUsedProjectHandle = nSearchingProjectHandle >= 0 ? meta.ProjectHandle : -1;    // alle gefundenen beachten
                    nMaxNormalCount = Math.Max(CalculateMaximalElementCountInObject(
                        visualizationObject, nUsedProjectHandle, gdVisuSearchApplication, objStack), nMaxNormalCount);
                }
            }

            return nMaxNormalCount + 1; // plus Frame selbst
        }

        private int CalculateMaxElementCountOfGroupedElement(int nSearchingProjectHandle, Guid gdVisuSearchApplication, IVisualElem5 elem5, Stack objStack)
        {
            // The group itself takes one ID plus the IDs of all its children.
            int nResult = 1;
            for (int i = 0; i < elem5.NestedElements.Length; i++)
            {
                // The current stack is passed on, so cycle detection continues inside each
                // nested element.
                nResult += CalculateMaximalElementCountInElement(elem5.NestedElements[i], nSearchingProjectHandle, gdVisuSearchApplication, objStack);
            }
            return nResult;
        }

        /// <summary>
        /// Calculates maximum number of ID number used in the visualization.
        /// VERY SLOW!!!!
        /// </summary>
        /// <param name="visualObject">Visualization object</param>
        /// <returns>maximum number of IDs used in the visualization</returns>
        private int CalculateMaximalElementCountInObject(IVisualObject visualObject, 
            int nSearchProjectHandle, Guid gdSearchApplication, Stack objStack)
        {
            if (visualObject == null)
                throw new ArgumentNullException("visualObject");
            if (objStack == null)
                objStack = new Stack();

            // A guid already on the stack means a visualization embeds itself directly or through
            // frames; counting it would never end.
            if (objStack.Contains(visualObject.MetaObject.ObjectGuid))
                throw new InvalidOperationException("Recursion in embedded Visualizations");

            Guid gThisVisualization = visualObject.MetaObject.ObjectGuid;
            // Push and Pop must stay paired. An exception thrown inside leaves the guid on the
            // stack, but that stack is then discarded by the caller.
            objStack.Push(gThisVisualization);   // visu recursion security only

            int nMaxCount = 0;
            // A cache hit skips the element walk entirely; on a miss nMaxCount starts at zero and
            // is summed.
            if (_optElementCountCache == null || !_optElementCountCache.TryGetElementCount(nSearchProjectHandle,
                gThisVisualization, out nMaxCount))
            {

                // The flat list already contains nested children as separate entries, and groups
                // below add their children again.
                FlatVisualElementList dctEntries = new FlatVisualElementList(visualObject.VisualElemList);

                for (int i = 0; i < dctEntries.Count; i++)
                {
                    IVisualElem elem = dctEntries.GetEntry(i).Element;
                    nMaxCount += CalculateMaximalElementCountInElement(elem, nSearchProjectHandle, gdSearchApplication, objStack);
                }

                if (_optElementCountCache != null)
                {
                    // The cache uses Add, so each (project, guid) pair must be stored only once; a
                    // miss followed by a store keeps that true.
                    _optElementCountCache.StoreElementCount(nSearchProjectHandle, gThisVisualization, nMaxCount);
                }
            }
            Debug.Assert((Guid)objStack.Peek() == visualObject.MetaObject.ObjectGuid);
            objStack.Pop();

            return nMaxCount;
        }

        /// <summary>
        /// Searches in all referenced projects and the container project for an visualization with the 
        /// specified object name.
        /// </summary>
        /// <param name="stObjectName">Object name</param>
        /// <param name="nSearchingProjectHandle">Project to start with search (references are used)</param>
        /// <param name="gdVisuSearchApplication">Applikation</param>
        /// <returns>Meta object stub - or null if not found</returns>
        IMetaObjectStub FindMetaObjectStubInAllProjectsByFullname(string stObjectName, int nSearchingProjectHandle, Guid gdVisuSearchApplication)
        {
            IMetaObjectStub stub = null;

            // Without Initialize, or with a negative handle, every lookup returns null and frames
            // count only themselves.
            if (nSearchingProjectHandle >= 0 && _visualObjectSearchAlgorithms2 != null) // otherwise: not initialized with search algorithms
            {
                if (FindVisualization(stObjectName, nSearchingProjectHandle, gdVisuSearchApplication,
                    out Guid gdObject, out int nProjectHandle))
                {
                    stub = ObjectManagerAccess.GetMetaObjectStub(nProjectHandle, gdObject);
                }
            }

            return stub;
        }

        #region Searching 

        /// <summary>
        /// Finds the requested visualization in the specified search and returns a value, which tells
        /// whether the visualization were found or not.
        /// </summary>
        /// <param name="stObjectName">Full object name</param>
        /// <param name="nSearchingProjectHandle">Projecthandle to start searching the visualization</param>
        /// <param name="gdVisuSearchApplication">Application to start searching the visualization</param>
        /// <param name="gdObj">If found, contains the class guid of the visualization object, otherwise Guid.Empty</param>
        /// <param name="iProjHandle">If found, contains the projecthandle of the visualization object, otherwise -1</param>
        /// <returns>True = Found, otherwise not found</returns>
        bool FindVisualization(string stObjectName, int nSearchingProjectHandle, Guid gdVisuSearchApplication,
            out Guid gdObj, out int iProjHandle)
        {
            // The cache key includes the searching project and application, because the same name
            // may resolve differently from different starting points.
            bool bFound = FindVisualizationFromCache(stObjectName, nSearchingProjectHandle, gdVisuSearchApplication, 
                out iProjHandle, out gdObj);

            if (!bFound)
            {
                bFound = _visualObjectSearchAlgorithms2.FindVisualization(stObjectName, nSearchingProjectHandle, gdVisuSearchApplication,
                    out iProjHandle, out gdObj);
                if (bFound)
                {
                    // Only successful searches are cached; a failed name is searched again on
                    // every call.
                    AddVisualizationToCache(stObjectName, nSearchingProjectHandle, gdVisuSearchApplication, iProjHandle, gdObj);
                }
            }

            return bFound;
        }

        /// <summary>
        /// Holds the relation from fullname of visualization -> guid of visualization
        /// </summary>
        private readonly Dictionary<StringObjectEntry, ObjectEntry> _htVisuToProjectGuid = new Dictionary<StringObjectEntry, ObjectEntry>();

        /// <summary>
        /// Tries to find the requested visualization stored in the internal cache and returns a value, which tells
        /// whether the visualization were found or not.
        /// </summary>
        /// <param name="stObjectName">Full object name</param>
        /// <param name="nSearchingProjectHandle">Projecthandle to start searching the visualization</param>
        /// <param name="gdVisuSearchApplication">Application to start searching the visualization</param>
        /// <param name="gdObj">If found, contains the class guid of the visualization object, otherwise Guid.Empty</param>
        /// <param name="iProjHandle">If found, contains the projecthandle of the visualization object, otherwise -1</param>
        /// <returns>True = Found in cache, otherwise false</returns>
        bool FindVisualizationFromCache(string stObjectName, int nSearchingProjectHandle, Guid gdVisuSearchApplication,
            out int iProjHandle, out Guid gdObj)
        {
            // On a miss the outputs are left at -1 and Guid.Empty.
            iProjHandle = -1;
            gdObj = Guid.Empty;

            bool bFound = _htVisuToProjectGuid.TryGetValue(new StringObjectEntry(stObjectName, nSearchingProjectHandle,
                gdVisuSearchApplication), out ObjectEntry visuEntry);

            if (bFound)
            {
                iProjHandle = visuEntry.ProjectHandle;
                gdObj = visuEntry.ObjectGuid;
            }

            return bFound;
        }

        /// <summary>
        /// Adds the specified visualization into the cache
        /// </summary>
        /// <param name="stObjectName"></param>
        /// <param name="nSearchingProjectHandle"></param>
        /// <param name="gdVisuSearchApplication"></param>
        /// <param name="iProjHandle"></param>
        /// <param name="gdObj"></param>
        void AddVisualizationToCache(string stObjectName, int nSearchingProjectHandle, Guid gdVisuSearchApplication,
            int iProjHandle, Guid gdObj)
        {
            // Add throws on a duplicate key; this is safe only because the cache is checked first,
            // and only from a single thread.
            _htVisuToProjectGuid.Add(new StringObjectEntry(stObjectName, nSearchingProjectHandle, gdVisuSearchApplication),
                new ObjectEntry(iProjHandle, gdObj));
        }


        #endregion

        #region IElementCounter Members

        /// <summary>
        /// Public entry point; it always starts with a fresh recursion stack.
        /// </summary>
        public int CalculateMaximalElementCountInElement(IVisualElem elem, int nSearchingProjectHandle, Guid gdVisuSearchApplication)
        {
            int nCount = CalculateMaximalElementCountInElement(elem, nSearchingProjectHandle, gdVisuSearchApplication, null);
            return nCount;
        }

        #endregion

        /// <summary>
        /// Must be constructed/initialized
        /// </summary>
        public ElementCountUtilities()
        {

        }

        #region IElementCounterFactory Members

        /// <summary>
        /// Initializes the Visulizationers utilities with the interface of finding visualizations in a project structure
        /// </summary>
        /// <param name="visualObjectSearchAlgorithms2">Must not be null</param>
        public void Initialize(IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2)
        {
            if (visualObjectSearchAlgorithms2 == null)
                throw new ArgumentNullException("visualObjectSearchAlgorithms2: instance of IVisualObjectSearchAlgorithms2 required for building an instance of " + GetType().Name);
            _visualObjectSearchAlgorithms2 = visualObjectSearchAlgorithms2;
        }

        /// <summary>
        /// Initializes the Visulizationers utilities with the interface of finding visualizations in a project structure
        /// </summary>
        /// <param name="visualObjectSearchAlgorithms2">Must not be null</param>
        /// <param name="elementCountCache">Must not be null. if exists and has cache hit, is not recalculated</param>
        public void Initialize(IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, IElementCountCache elementCountCache)
        {
            // Search algorithms are validated first; a null cache is accepted and simply disables
            // caching.
            Initialize(visualObjectSearchAlgorithms2);
            _optElementCountCache = elementCountCache;
        }

        #endregion

    }

    /// <summary>
    /// Caches element count for visualizations, which are called by other visualizations
    /// </summary>
    internal class ElementCountCache : IElementCountCache
    {
        /// <summary>
        /// Holds the count of visualization elements for one visualization
        /// </summary>
        private readonly Dictionary<ObjectEntry, int> _htElementCountOfVisualizations = new Dictionary<ObjectEntry, int>();


        #region IVisualizationCache Members

        public void StoreElementCount(int nProjectHandle, Guid gdObjectGuid, int iCount)
        {
            // Add throws if the key is already present; callers store only after a failed TryGet.
            _htElementCountOfVisualizations.Add(new ObjectEntry(nProjectHandle, gdObjectGuid), iCount);
        }

        public bool TryGetElementCount(int nProjectHandle, Guid gdObjectGuid, out int iCount)
        {
            return _htElementCountOfVisualizations.TryGetValue(new ObjectEntry(nProjectHandle, gdObjectGuid), out iCount);
        }

        #endregion
    }
}
