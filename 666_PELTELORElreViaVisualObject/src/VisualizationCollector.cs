// Written from its callers and its interface (in no part): the visual manager's instantiation (VisualManagerObject.Instantiation),
// the target visualization light's program (TargetVisuLightHelper), the data sources' call tree
// (DatasourcesLanguageModelCommon) and the visual editor (661), which asks the host for IVisualizationCollector2 and
// IVisualizationReferenceSearcher(2). It collects the visualizations an application instantiates: its own ones and the
// pool or library ones that always link, with what they reference, by frames and by input actions that open a
// visualization (dialogs apart where asked); the frame references alone; and the pool and library visualizations that
// nothing instantiates.
namespace PELTELOR.ElreVia.VisualObject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VisualElem;

    [TypeGuid("{8E3B51C6-2F0D-4A7E-9C14-6B5D0E2A7F93}")]
    public class VisualizationCollector : IVisualizationCollector2, IVisualizationReferenceSearcher2
    {
        private int _nProjectHandle = -1;
        private Guid _gdApplication;
        private bool _bCollectDialogsSeparately;
        private bool _bIgnoreLibraries;

        // All visualizations reached, in the order found (roots first); the frame references alone from the same roots.
        private readonly Dictionary<ProjectObjectKey, VisualizationReference> _all = new Dictionary<ProjectObjectKey, VisualizationReference>();
        private readonly List<VisualizationReference> _allOrdered = new List<VisualizationReference>();
        private readonly Dictionary<ProjectObjectKey, VisualizationReference> _frameReferenced = new Dictionary<ProjectObjectKey, VisualizationReference>();
        private readonly List<VisualizationReference> _frameReferencedOrdered = new List<VisualizationReference>();

        public VisualizationCollector()
        {
        }

        /// <summary>The visualizations the application instantiates (its own and those always linked), with their references.</summary>
        public VisualizationCollector(int nProjectHandle, Guid gdApplication, bool bCollectDialogsSeparately)
        {
            Initialize(nProjectHandle, gdApplication, true, bCollectDialogsSeparately);
        }

        /// <summary>The visualizations a start visualization reaches, itself included.</summary>
        public VisualizationCollector(int nProjectHandle, Guid gdApplication, int nProjectHandleStartVisu, Guid gdStartVisu)
        {
            Initialize(nProjectHandle, gdApplication, nProjectHandleStartVisu, gdStartVisu, true, false, true);
        }

        /// <summary>The visualizations the given ones reach, they included.</summary>
        public VisualizationCollector(int nProjectHandle, Guid gdApplication, IEnumerable<IMetaObjectStub> startVisus)
        {
            Reset(nProjectHandle, gdApplication, false);
            Collect(startVisus.Where(mos => mos != null).ToList(), true, true);
        }

        #region IVisualizationCollector2

        public void Initialize(int nProjectHandle, Guid gdApplication, bool bIncludeReferences, bool bCollectDialogsSeparately)
        {
            Reset(nProjectHandle, gdApplication, bCollectDialogsSeparately);
            Collect(ApplicationRoots().ToList(), bIncludeReferences, bIncludeReferences);
        }

        public void Initialize(int nProjectHandle, Guid gdApplication, int nProjectHandleStartVisu, Guid gdStartVisu, bool bIncludeReferences, bool bCollectDialogsSeparately, bool bIncludeRootReferences)
        {
            Reset(nProjectHandle, gdApplication, bCollectDialogsSeparately);
            IMetaObjectStub mosStart = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandleStartVisu, gdStartVisu);
            Collect(new List<IMetaObjectStub> { mosStart }, bIncludeRootReferences, bIncludeReferences);
        }

        /// <summary>The visualizations collected; without the dialogs where they are collected separately.</summary>
        public IVisualObjectId[] VisualizationsToInstantiate
        {
            get { return _allOrdered.Where(vr => !_bCollectDialogsSeparately || !IsDialog(vr)).ToArray<IVisualObjectId>(); }
        }

        /// <summary>The dialogs collected, where they are collected separately; else none.</summary>
        public IVisualObjectId[] DialogsToInstantiate
        {
            get { return _bCollectDialogsSeparately ? _allOrdered.Where(IsDialog).ToArray<IVisualObjectId>() : new IVisualObjectId[0]; }
        }

        #endregion

        #region IVisualizationReferenceSearcher2

        /// <summary>The visualizations the start visualization references, directly or through others (not itself).</summary>
        public IVisualObjectId[] GetReferencedVisualizations(int nProjectHandle, Guid gdApplication, int nProjectHandleStartVisu, Guid gdStartVisu)
        {
            return GetReferencedVisualizations(nProjectHandle, gdApplication, nProjectHandleStartVisu, gdStartVisu, false);
        }

        public IVisualObjectId[] GetReferencedVisualizations(int nProjectHandle, Guid gdApplication, int nProjectHandleStartVisu, Guid gdStartVisu, bool bIgnoreLibraries)
        {
            Reset(nProjectHandle, gdApplication, false);
            _bIgnoreLibraries = bIgnoreLibraries;
            IMetaObjectStub mosStart = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandleStartVisu, gdStartVisu);
            Collect(new List<IMetaObjectStub> { mosStart }, true, true);
            return _allOrdered.Where(vr => vr.ProjectHandle != nProjectHandleStartVisu || vr.ObjectGuid != gdStartVisu).ToArray<IVisualObjectId>();
        }

        #endregion

        /// <summary>Every visualization reached, the starts included.</summary>
        public IEnumerable<VisualizationReference> AllVisualizations
        {
            get { return _allOrdered; }
        }

        /// <summary>The starts and the visualizations their frames show, through frames in frames.</summary>
        public IEnumerable<IVisualObjectId> AllFrameReferencedVisualizations
        {
            get { return _frameReferencedOrdered; }
        }

        /// <summary>The visualizations of the project's pool and of the referenced libraries that none of the collected is.</summary>
        public IEnumerable<VisualizationReference> UninstantiatedPoolOrLibVisualizations
        {
            get
            {
                foreach (IMetaObjectStub mos in ObjectUtils.GetAllVisualizations(_nProjectHandle, _gdApplication, false, false))
                {
                    if (!_all.ContainsKey(new ProjectObjectKey(mos.ProjectHandle, mos.ObjectGuid)))
                        yield return new VisualizationReference(mos.ObjectGuid, mos.ProjectHandle, false, false, _gdApplication);
                }
            }
        }

        private void Reset(int nProjectHandle, Guid gdApplication, bool bCollectDialogsSeparately)
        {
            _nProjectHandle = nProjectHandle;
            _gdApplication = gdApplication;
            _bCollectDialogsSeparately = bCollectDialogsSeparately;
            _bIgnoreLibraries = false;
            _all.Clear();
            _allOrdered.Clear();
            _frameReferenced.Clear();
            _frameReferencedOrdered.Clear();
        }

        /// <summary>The application's own visualizations, then the pool or library ones whose build property links them always.</summary>
        private IEnumerable<IMetaObjectStub> ApplicationRoots()
        {
            foreach (IMetaObjectStub mos in Utilities.FindApplicationObjectsByType(_nProjectHandle, typeof(IVisualObject), _gdApplication))
                yield return mos;
            foreach (IMetaObjectStub mos in ObjectUtils.GetAllVisualizations(_nProjectHandle, _gdApplication, false, true))
                yield return mos;
        }

        /// <summary>
        /// Adds the roots (directly referenced) and walks their references breadth first: each visualization once.
        /// The roots' references are followed where bRootReferences is set, the others' where bReferences is set.
        /// </summary>
        private void Collect(List<IMetaObjectStub> roots, bool bRootReferences, bool bReferences)
        {
            Queue<KeyValuePair<VisualizationReference, bool>> pending = new Queue<KeyValuePair<VisualizationReference, bool>>();
            foreach (IMetaObjectStub mos in roots)
            {
                VisualizationReference vr = Add(_all, _allOrdered, mos.ProjectHandle, mos.ObjectGuid, true, false);
                if (vr != null)
                    pending.Enqueue(new KeyValuePair<VisualizationReference, bool>(vr, bRootReferences));
                Add(_frameReferenced, _frameReferencedOrdered, mos.ProjectHandle, mos.ObjectGuid, true, false);
            }
            while (pending.Count > 0)
            {
                KeyValuePair<VisualizationReference, bool> entry = pending.Dequeue();
                if (!entry.Value)
                    continue;
                // A visualization reached by a frame and by no input action is referenced by frames only.
                foreach (IVisualObjectId id in DirectReferences(entry.Key.ProjectHandle, entry.Key.ObjectGuid, true, false))
                {
                    VisualizationReference vr = Add(_all, _allOrdered, id.ProjectHandle, id.VisualObject, false, true);
                    if (vr != null)
                        pending.Enqueue(new KeyValuePair<VisualizationReference, bool>(vr, bReferences));
                }
                foreach (IVisualObjectId id in DirectReferences(entry.Key.ProjectHandle, entry.Key.ObjectGuid, false, true))
                {
                    VisualizationReference known;
                    if (_all.TryGetValue(new ProjectObjectKey(id.ProjectHandle, id.VisualObject), out known))
                    {
                        known.ReferencedByFrameOnly = false;
                        continue;
                    }
                    VisualizationReference vr = Add(_all, _allOrdered, id.ProjectHandle, id.VisualObject, false, false);
                    pending.Enqueue(new KeyValuePair<VisualizationReference, bool>(vr, bReferences));
                }
            }

            // The frame references alone, from the same roots, through frames in frames.
            Queue<VisualizationReference> frames = new Queue<VisualizationReference>(_frameReferencedOrdered);
            while (frames.Count > 0)
            {
                VisualizationReference current = frames.Dequeue();
                foreach (IVisualObjectId id in DirectReferences(current.ProjectHandle, current.ObjectGuid, true, false))
                {
                    VisualizationReference vr = Add(_frameReferenced, _frameReferencedOrdered, id.ProjectHandle, id.VisualObject, false, true);
                    if (vr != null)
                        frames.Enqueue(vr);
                }
            }
        }

        /// <summary>The new reference, or null where the visualization is in the set already.</summary>
        private VisualizationReference Add(Dictionary<ProjectObjectKey, VisualizationReference> set, List<VisualizationReference> ordered,
            int nProjectHandle, Guid gdVisu, bool bDirect, bool bByFrame)
        {
            ProjectObjectKey key = new ProjectObjectKey(nProjectHandle, gdVisu);
            if (set.ContainsKey(key))
                return null;
            VisualizationReference vr = new VisualizationReference(gdVisu, nProjectHandle, bDirect, bByFrame, _gdApplication);
            set.Add(key, vr);
            ordered.Add(vr);
            return vr;
        }

        /// <summary>
        /// The visualizations one visualization names: those its frames show, and those its input actions open. Names
        /// are found from the visualization's own project (a library's visualization names its library's ones).
        /// </summary>
        private IEnumerable<IVisualObjectId> DirectReferences(int nProjectHandle, Guid gdVisu, bool bFrames, bool bInputActions)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdVisu);
            IVisualObject vo = mo != null ? mo.Object as IVisualObject : null;
            if (vo == null || vo.VisualElemList == null)
                yield break;

            // Below compiler version 3.3 the factory hands the older helper, which finds a name from the primary project.
            IVisualObjectSearchAlgorithms search = VisualizationAlgorithmFactory.CreateAlgorithm(_bIgnoreLibraries);
            IVisualObjectSearchAlgorithms2 search2 = search as IVisualObjectSearchAlgorithms2;
            foreach (IVisualElem elem in new FlatVisualElementList(vo.VisualElemList).FlatElements)
            {
                List<string> names = new List<string>();
                if (bFrames && elem.IsFrame && elem.FrameInformation != null && elem.FrameInformation.ContainedVisualizations != null)
                    names.AddRange(elem.FrameInformation.ContainedVisualizations);
                if (bInputActions)
                    names.AddRange(ReferencedByInputActions(elem));

                foreach (string stName in names)
                {
                    int nFoundProjectHandle;
                    Guid gdFound;
                    if (!string.IsNullOrEmpty(stName) && (search2 != null
                        ? search2.FindVisualization(stName, nProjectHandle, _gdApplication, out nFoundProjectHandle, out gdFound)
                        : search.FindVisualization(stName, out nFoundProjectHandle, out gdFound)))
                    {
                        yield return new VisualizationInstantiation.VisualObjectId(nFoundProjectHandle, gdFound);
                    }
                }
            }
        }

        private static IEnumerable<string> ReferencedByInputActions(IVisualElem elem)
        {
            IVisualElem8 elem8 = elem as IVisualElem8;
            IInputEvent[] events = elem8 != null ? elem8.InputEvents : (elem.InputConfiguration != null ? elem.InputConfiguration.InputEvents : null);
            if (events == null)
                yield break;
            foreach (IInputEvent inputEvent in events)
            {
                foreach (IInputAction action in inputEvent.Actions)
                {
                    IInputActionReferencesVisualizations referencing = action as IInputActionReferencesVisualizations;
                    if (referencing != null && referencing.ReferencedVisuNames != null)
                    {
                        foreach (string stName in referencing.ReferencedVisuNames)
                            yield return stName;
                    }
                }
            }
        }

        private static bool IsDialog(VisualizationReference vr)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(vr.ProjectHandle, vr.ObjectGuid);
            return mo != null && Utilities.IsDialogVisualization(Utilities.DeriveUsageType(mo));
        }
    }
}
