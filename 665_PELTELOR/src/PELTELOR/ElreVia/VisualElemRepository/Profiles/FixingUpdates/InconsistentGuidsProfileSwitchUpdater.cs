namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualElemRepository;
    using PELTELOR.ElreVia.VisualObject;

    /// <summary>
    /// Class to make sure the guids of <see cref="IVisualObject"/>s are consistent to their <see cref="IVisualElem"/>s
    /// </summary>
    internal class InconsistentGuidsProfileSwitchUpdater : IOneTimeProfileSwitchUpdater
    {
        /// <summary>
        /// Maps the <see cref="LanguageModelGuidInfo.VisuInputsFBGuid"/> of visualizations that can contain
        /// <see cref="IVisualElem4.GetElementSpecificLanguageModelGuids"/>,
        /// to the corresponding <see cref="IVisualObject.MetaObject"/>s' <see cref="IMetaObject.ObjectGuid"/>s.
        /// This is used to make sure that no visualizations contain the same <see cref="LanguageModelGuidInfo.VisuInputsFBGuid"/>.
        /// </summary>
        private Dictionary<Guid, List<Guid>> _dictInputsGuid2ObjGuids;

        /// <summary>
        /// Collects, for every object whose type implements IVisualObject5, the object guids per
        /// VisuInputsFBGuid, so IsToUpdate can tell whether two visualizations share one. The map
        /// lives only until EndCheckForUpdate.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1804")]
        public void StartCheckForUpdate(int projectHandle)
        {
            _dictInputsGuid2ObjGuids = new Dictionary<Guid, List<Guid>>();
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                // Only the stub's type is checked first, so objects of other types are never
                // loaded for reading.
                if (typeof(IVisualObject5).IsAssignableFrom(
                    APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid).ObjectType))
                {
                    IVisualObject5 vo
                        = (IVisualObject5)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid).Object;
                    List<Guid> lstObjGuid;
                    // Several objects may map to the same VisuInputsFBGuid; each key gets a list,
                    // and a key with two or more entries marks a duplicate.
                    if (!_dictInputsGuid2ObjGuids.TryGetValue(vo.LanguageModelGuidInfo.VisuInputsFBGuid, out lstObjGuid))
                    {
                        lstObjGuid = new List<Guid>();
                        _dictInputsGuid2ObjGuids.Add(vo.LanguageModelGuidInfo.VisuInputsFBGuid, lstObjGuid);
                    }
                    lstObjGuid.Add(guid);
                }
            }
        }

        /// <summary>
        /// Update assumes the object implements IVisualObject5; IsToUpdate can also return true for
        /// other objects when an element's owner guid differs.
        /// </summary>
        public void Update(IVisualObject vo)
        {
            IVisualObject5 vo5 = vo as IVisualObject5;
            Debug.Assert(vo5 != null, "vo5 != null");

            // This regenerates the object's language model guids, and with them the
            // VisuInputsFBGuid, so a shared one is no longer shared after the update.
            vo5.LanguageModelGuidInfo.Update();

            IFlatVisualElementList flatWrapper = APEnvironment.CreateFlatVisualElementWrapper();
            flatWrapper.Initialize(vo.VisualElemList);
            foreach (IVisualElem ve in flatWrapper)
            {
                // The same elements that IsToUpdate walks, the flat list and sub-elements, are
                // re-owned and re-guided here.
                foreach (IVisualElem subVe in AllVisuElements(ve))
                {
                    subVe.OwningObjectGuid = vo.MetaObject.ObjectGuid;
                }
                IVisualElem4 ve4 = ve as IVisualElem4;
                if (ve4 != null)
                {
                    ve4.UpdateElementSpecificLanguageModelGuids();
                }
            }
        }

        public bool IsToUpdate(IVisualObject vo)
        {
            IVisualObject5 vo5 = vo as IVisualObject5;
            List<Guid> lstObjGuid;
            if (vo5 != null && _dictInputsGuid2ObjGuids != null
                            && _dictInputsGuid2ObjGuids.TryGetValue(vo5.LanguageModelGuidInfo.VisuInputsFBGuid, out lstObjGuid))
            {
                // if there are other objects anywhere in the solution using the same VisuInputsFBGuid,
                // then we need to update
                foreach (Guid guid in lstObjGuid)
                {
                    // The object's own entry in the list does not count; any other guid means the
                    // VisuInputsFBGuid is shared.
                    if (guid != vo.MetaObject.ObjectGuid)
                    {
                        return true;
                    }
                }
            }

            // Element-specific guids must be unique within one visualization; the first repeat is
            // enough to require an update.
            HashSet<Guid> hsetElemGuids = new HashSet<Guid>();
            if (vo.VisualElemList != null)
            {
                IFlatVisualElementList flatWrapper = APEnvironment.CreateFlatVisualElementWrapper();
                flatWrapper.Initialize(vo.VisualElemList);
                foreach (IVisualElem ve in flatWrapper)
                {
                    IVisualElem4 ve4 = ve as IVisualElem4;
                    if (ve4 != null)
                    {
                        foreach (Guid guid in ((IVisualElem3)ve4).GetElementSpecificLanguageModelGuids())
                        {
                            if (!hsetElemGuids.Add(guid))
                            {
                                // the guid is not unique within this visualization which is inconsistent
                                return true;
                            }
                        }
                    }
                    // Each element and its direct sub-elements must name this visualization as
                    // owner.
                    foreach (IVisualElem subVe in AllVisuElements(ve))
                    {
                        if (subVe.OwningObjectGuid != vo.MetaObject.ObjectGuid)
                        {
                            // the owning guid of an element does not correspond with its visualization
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public void EndCheckForUpdate()
        {
            // Dropping the map frees the per-run data; after this call the cross-object check in
            // IsToUpdate is skipped until StartCheckForUpdate runs again.
            _dictInputsGuid2ObjGuids = null;
        }


        public int Ordinal
        {
            get
            {
                // Updaters are called in ascending ordinal order, so this guid repair runs before
                // the meter updaters at 3400 and 3500.
                return 100;
            }
        }

        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            // empty - we don't care about the profiles
        }

        /// <summary>
        /// Yields the element itself, then only one level of sub-elements; deeper nesting is not
        /// visited.
        /// </summary>
        private IEnumerable<IVisualElem> AllVisuElements(IVisualElem elem)
        {
            Debug.Assert(elem != null, "elem != null");
            yield return elem;
            IVisualElem8 ve8 = elem as IVisualElem8;
            if (ve8 != null)
            {
                IVisualElemList lstSub = ve8.GetSubElements();
                if (lstSub != null)
                {
                    foreach (IVisualElem subVe in lstSub)
                    {
                        yield return subVe;
                    }
                }
            }
        }
    }
}
